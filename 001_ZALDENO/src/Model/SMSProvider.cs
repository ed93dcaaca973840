/*
 * Describes one SMS provider row for the attribute-driven mapper. Only SMSProviderId is marked
 * identity, and the other six columns are listed for insert. APIKey, UserName and Password are
 * plain string columns. ProviderCompany is held as a nullable integer, not text.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSProvider table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSProvider", true)]
    public class SMSProvider : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is the one property left out of the insert
        /// operation.
        /// </summary>
        [ModelPropertyAttribute("SMSProviderId", "identity-select-delete-update")]
        public int? SMSProviderId { get; set; }

        [ModelPropertyAttribute("APIKey", "insert-select-delete-update")]
        public string APIKey { get; set; }

        /// <summary>
        /// bool? has three states, so a provider row can leave this unset.
        /// </summary>
        [ModelPropertyAttribute("IsAutoApproveSenderId", "insert-select-delete-update")]
        public bool? IsAutoApproveSenderId { get; set; }

        [ModelPropertyAttribute("Password", "insert-select-delete-update")]
        public string Password { get; set; }

        /// <summary>
        /// int? and not a string, so it can be null or any integer.
        /// </summary>
        [ModelPropertyAttribute("ProviderCompany", "insert-select-delete-update")]
        public int? ProviderCompany { get; set; }

        [ModelPropertyAttribute("UserName", "insert-select-delete-update")]
        public string UserName { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
