using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ReportTemplate table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ReportTemplate", true)]
    public class ReportTemplate : IModel
    {
        [ModelPropertyAttribute("ReportTemplateId", "identity-select-delete-update")]
        public int? ReportTemplateId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("ReportName", "insert-select-delete-update")]
        public string ReportName { get; set; }

        [ModelPropertyAttribute("ePage", "insert-select-delete-update")]
        public int? ePage { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
