using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ConfigApprovals table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ConfigApprovals", true)]
    public class ConfigApprovals : IModel
    {
        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        [ModelPropertyAttribute("eFeature", "insert-select-delete-update")]
        public int? eFeature { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
