/*
 * Describes one column layout row of a report grid for the attribute-driven mapper. Only
 * GridHelperId is marked identity, and every other property is listed for insert. ClientId and
 * ReportTemplateId have the same names and int? type as the keys of Client and ReportTemplate.
 * Position, width, font, colour, grouping, sorting and summary settings each sit in their own
 * nullable column, so a row can leave any of them unset.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the GridHelper table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("GridHelper", true)]
    public class GridHelper : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so this key is the one property that is left out of
        /// the insert operation.
        /// </summary>
        [ModelPropertyAttribute("GridHelperId", "identity-select-delete-update")]
        public int? GridHelperId { get; set; }

        /// <summary>
        /// BackColor and FontColor are plain strings, and this class does not check their format.
        /// </summary>
        [ModelPropertyAttribute("BackColor", "insert-select-delete-update")]
        public string BackColor { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("ColumnName", "insert-select-delete-update")]
        public string ColumnName { get; set; }

        /// <summary>
        /// ColumnSrNo, GroupSrNo, SortOrder and HeaderRow are four separate int? columns, so a
        /// column's display position, group position and sort order are stored independently.
        /// </summary>
        [ModelPropertyAttribute("ColumnSrNo", "insert-select-delete-update")]
        public int? ColumnSrNo { get; set; }

        [ModelPropertyAttribute("ColumnTitle", "insert-select-delete-update")]
        public string ColumnTitle { get; set; }

        /// <summary>
        /// ColumnWidth is int? while TitleWidth is decimal?, so a title width such as 1.5 can be
        /// stored, but a column width cannot hold a fraction.
        /// </summary>
        [ModelPropertyAttribute("ColumnWidth", "insert-select-delete-update")]
        public int? ColumnWidth { get; set; }

        [ModelPropertyAttribute("Filter", "insert-select-delete-update")]
        public string Filter { get; set; }

        [ModelPropertyAttribute("FontColor", "insert-select-delete-update")]
        public string FontColor { get; set; }

        /// <summary>
        /// decimal? allows fractional sizes such as 10.5, which an int? column could not hold.
        /// </summary>
        [ModelPropertyAttribute("FontSize", "insert-select-delete-update")]
        public decimal? FontSize { get; set; }

        [ModelPropertyAttribute("GroupSrNo", "insert-select-delete-update")]
        public int? GroupSrNo { get; set; }

        [ModelPropertyAttribute("HeaderRow", "insert-select-delete-update")]
        public int? HeaderRow { get; set; }

        /// <summary>
        /// Held as int? and not bool?, so code must compare it with a number. A test such as `==
        /// true` does not compile against int?.
        /// </summary>
        [ModelPropertyAttribute("IsPrintOnEachGroup", "insert-select-delete-update")]
        public int? IsPrintOnEachGroup { get; set; }

        /// <summary>
        /// Same name and int? type as ReportTemplate's identity key.
        /// </summary>
        [ModelPropertyAttribute("ReportTemplateId", "insert-select-delete-update")]
        public int? ReportTemplateId { get; set; }

        [ModelPropertyAttribute("SortOrder", "insert-select-delete-update")]
        public int? SortOrder { get; set; }

        [ModelPropertyAttribute("TitleWidth", "insert-select-delete-update")]
        public decimal? TitleWidth { get; set; }

        [ModelPropertyAttribute("eAlignment", "insert-select-delete-update")]
        public int? eAlignment { get; set; }

        [ModelPropertyAttribute("eFontStyle", "insert-select-delete-update")]
        public int? eFontStyle { get; set; }

        [ModelPropertyAttribute("eGroup", "insert-select-delete-update")]
        public int? eGroup { get; set; }

        [ModelPropertyAttribute("eGroupSummary", "insert-select-delete-update")]
        public int? eGroupSummary { get; set; }

        [ModelPropertyAttribute("eNewPageAfter", "insert-select-delete-update")]
        public int? eNewPageAfter { get; set; }

        [ModelPropertyAttribute("ePage", "insert-select-delete-update")]
        public int? ePage { get; set; }

        [ModelPropertyAttribute("eShowColumn", "insert-select-delete-update")]
        public int? eShowColumn { get; set; }

        [ModelPropertyAttribute("eSortDirection", "insert-select-delete-update")]
        public int? eSortDirection { get; set; }

        [ModelPropertyAttribute("eSummary", "insert-select-delete-update")]
        public int? eSummary { get; set; }

        [ModelPropertyAttribute("eSummaryTitle", "insert-select-delete-update")]
        public int? eSummaryTitle { get; set; }
    }
}
