/*
 * Holds one ChequeSetting row: where each printed item goes, as paired Left and Top integers, plus
 * box size, date format and spacing, and print and status flags. Every column is listed for
 * insert, select, delete and update, and none is marked identity, so there is no generated key
 * among these members.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ChequeSetting table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ChequeSetting", true)]
    public class ChequeSetting : IModel
    {
        /// <summary>
        /// AmountLeft and AmountTop form one pair, and each later item follows the same Left/Top
        /// naming; this class does not fix the units of these integers.
        /// </summary>
        [ModelPropertyAttribute("AmountLeft", "insert-select-delete-update")]
        public int? AmountLeft { get; set; }

        [ModelPropertyAttribute("AmountTop", "insert-select-delete-update")]
        public int? AmountTop { get; set; }

        [ModelPropertyAttribute("AmountWordLeft", "insert-select-delete-update")]
        public int? AmountWordLeft { get; set; }

        [ModelPropertyAttribute("AmountWordTop", "insert-select-delete-update")]
        public int? AmountWordTop { get; set; }

        [ModelPropertyAttribute("BearerLeft", "insert-select-delete-update")]
        public int? BearerLeft { get; set; }

        /// <summary>
        /// BearerPrint, like OtherPrint, is an int? rather than a bool, so any flag meaning rests
        /// on the values stored in the column.
        /// </summary>
        [ModelPropertyAttribute("BearerPrint", "insert-select-delete-update")]
        public int? BearerPrint { get; set; }

        [ModelPropertyAttribute("BearerTop", "insert-select-delete-update")]
        public int? BearerTop { get; set; }

        [ModelPropertyAttribute("BoxHeight", "insert-select-delete-update")]
        public int? BoxHeight { get; set; }

        [ModelPropertyAttribute("BoxWidth", "insert-select-delete-update")]
        public int? BoxWidth { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// DateFormat is the only string here besides SettingName, and DateSpacing is the one
        /// number the date has beyond its DateLeft and DateTop pair.
        /// </summary>
        [ModelPropertyAttribute("DateFormat", "insert-select-delete-update")]
        public string DateFormat { get; set; }

        [ModelPropertyAttribute("DateLeft", "insert-select-delete-update")]
        public int? DateLeft { get; set; }

        [ModelPropertyAttribute("DateSpacing", "insert-select-delete-update")]
        public int? DateSpacing { get; set; }

        [ModelPropertyAttribute("DateTop", "insert-select-delete-update")]
        public int? DateTop { get; set; }

        /// <summary>
        /// IsDefault and IsHorizontal are int? despite their names, so null, zero and other numbers
        /// are all possible values, and any yes or no reading is left to the code that uses them.
        /// </summary>
        [ModelPropertyAttribute("IsDefault", "insert-select-delete-update")]
        public int? IsDefault { get; set; }

        [ModelPropertyAttribute("IsHorizontal", "insert-select-delete-update")]
        public int? IsHorizontal { get; set; }

        [ModelPropertyAttribute("OtherLeft", "insert-select-delete-update")]
        public int? OtherLeft { get; set; }

        [ModelPropertyAttribute("OtherPrint", "insert-select-delete-update")]
        public int? OtherPrint { get; set; }

        [ModelPropertyAttribute("OtherTop", "insert-select-delete-update")]
        public int? OtherTop { get; set; }

        [ModelPropertyAttribute("PayeeLeft", "insert-select-delete-update")]
        public int? PayeeLeft { get; set; }

        [ModelPropertyAttribute("PayeeTop", "insert-select-delete-update")]
        public int? PayeeTop { get; set; }

        [ModelPropertyAttribute("SettingName", "insert-select-delete-update")]
        public string SettingName { get; set; }

        [ModelPropertyAttribute("TypeLeft", "insert-select-delete-update")]
        public int? TypeLeft { get; set; }

        [ModelPropertyAttribute("TypeTop", "insert-select-delete-update")]
        public int? TypeTop { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
