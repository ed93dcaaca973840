using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoOrganization table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoOrganization", true)]
    public class ZohoOrganization : IModel
    {
        [ModelPropertyAttribute("ZohoOrganizationId", "identity-select-delete-update")]
        public int? ZohoOrganizationId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("OrgAddressId", "insert-select-delete-update")]
        public int? OrgAddressId { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        [ModelPropertyAttribute("OrganizationName", "insert-select-delete-update")]
        public string OrganizationName { get; set; }
    }
}
