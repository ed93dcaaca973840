/*
 * Keeps a local record of a Zoho contact: its name, email, the string OrganizationId it belongs to
 * and its string ZohoContactId, with eContactType and eStatus as int? codes. ContactId is the
 * local identity key and is left out of inserts.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoContact table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoContact", true)]
    public class ZohoContact : IModel
    {
        [ModelPropertyAttribute("ContactId", "identity-select-delete-update")]
        public int? ContactId { get; set; }

        [ModelPropertyAttribute("ContactName", "insert-select-delete-update")]
        public string ContactName { get; set; }

        [ModelPropertyAttribute("Email", "insert-select-delete-update")]
        public string Email { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// ZohoContactId is text and separate from the int? ContactId key, so a lookup by the Zoho
        /// id goes through a string column.
        /// </summary>
        [ModelPropertyAttribute("ZohoContactId", "insert-select-delete-update")]
        public string ZohoContactId { get; set; }

        [ModelPropertyAttribute("eContactType", "insert-select-delete-update")]
        public int? eContactType { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
