using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the BookNameValue table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("BookNameValue", true)]
    public class BookNameValue : IModel
    {
        [ModelPropertyAttribute("BookNameValueId", "identity-select-delete-update")]
        public int? BookNameValueId { get; set; }

        [ModelPropertyAttribute("BookNameId", "insert-select-delete-update")]
        public int? BookNameId { get; set; }

        [ModelPropertyAttribute("BookValue", "insert-select-delete-update")]
        public string BookValue { get; set; }

        [ModelPropertyAttribute("BookValueId", "insert-select-delete-update")]
        public string BookValueId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("OrgId", "insert-select-delete-update")]
        public string OrgId { get; set; }
    }
}
