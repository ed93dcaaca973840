using System.Web.UI.WebControls;
using Utility;

namespace ZALDENO.ValidationW
{
    /// <summary>
    /// Utility.Validation's checks applied to what a web control holds: a TextBox's Text or a
    /// DropDownList's SelectedValue.
    /// </summary>
    public static class ValidationW
    {
        public static int? zToInt(TextBox txt)
        {
            return txt.Text.zToInt();
        }

        public static int? zToInt(DropDownList ddl)
        {
            return ddl.SelectedValue.zToInt();
        }

        public static decimal? zToDecimal(TextBox txt)
        {
            return txt.Text.zToDecimal();
        }

        public static bool zIsDecimal(TextBox txt, bool AllowNegative)
        {
            return txt.Text.zIsDecimal(AllowNegative);
        }

        public static bool zIsSelect(DropDownList ddl)
        {
            return ddl.SelectedValue.zIsSelect();
        }
    }
}
