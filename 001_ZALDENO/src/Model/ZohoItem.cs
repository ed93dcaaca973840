using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoItem table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoItem", true)]
    public class ZohoItem : IModel
    {
        [ModelPropertyAttribute("ItemId", "identity-select-delete-update")]
        public int? ItemId { get; set; }

        [ModelPropertyAttribute("ItemName", "insert-select-delete-update")]
        public string ItemName { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        [ModelPropertyAttribute("SKU", "insert-select-delete-update")]
        public string SKU { get; set; }

        [ModelPropertyAttribute("ZohoItemId", "insert-select-delete-update")]
        public string ZohoItemId { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
