using System.Web.UI.WebControls;
using Utility;

namespace ZALDENO.ValidationW
{
    /// <summary>
    /// Utility.Validation's checks applied to what a web control holds: a TextBox's or Label's Text
    /// or a DropDownList's SelectedValue. As extensions they take the place of Utility's object
    /// ones, which would check the control's type name, for calls such as txtInput.zIsEmail().
    /// </summary>
    public static class ValidationW
    {
        public static int? zToInt(this System.Web.UI.ITextControl txt)
        {
            return txt.Text.zToInt();
        }

        public static int? zToInt(DropDownList ddl)
        {
            return ddl.SelectedValue.zToInt();
        }

        public static decimal? zToDecimal(this TextBox txt)
        {
            return txt.Text.zToDecimal();
        }

        public static bool zIsDecimal(this TextBox txt, bool AllowNegative)
        {
            return txt.Text.zIsDecimal(AllowNegative);
        }

        public static bool zIsNumber(this TextBox txt)
        {
            return txt.Text.zIsNumber();
        }

        public static bool zIsEmail(this TextBox txt)
        {
            return txt.Text.zIsEmail();
        }

        public static bool zIsURL(this TextBox txt)
        {
            return txt.Text.zIsURL();
        }

        public static bool zIsMobile(this TextBox txt)
        {
            return txt.Text.zIsMobile();
        }

        public static bool zIsDate(this TextBox txt)
        {
            return txt.Text.zIsDate();
        }

        public static bool zIsSelect(DropDownList ddl)
        {
            return ddl.SelectedValue.zIsSelect();
        }
    }
}
