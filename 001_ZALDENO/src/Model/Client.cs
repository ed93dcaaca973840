/*
 * Describes one client row for the attribute-driven mapper. The class attribute names the table,
 * and each property attribute pairs a column name with a dash-separated operation string. Every
 * property is a nullable or reference type, so an unset value stays null rather than becoming 0 or
 * false. ClientId is the only property whose string has identity in place of insert. The other 21
 * properties name insert, select, delete and update alike.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the Client table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("Client", true)]
    public class Client : IModel
    {
        /// <summary>
        /// The string starts with identity, not insert, so this key is the one Client property that
        /// is not listed for the insert operation.
        /// </summary>
        [ModelPropertyAttribute("ClientId", "identity-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("BirthdayWish", "insert-select-delete-update")]
        public string BirthdayWish { get; set; }

        [ModelPropertyAttribute("ClientAddressId", "insert-select-delete-update")]
        public int? ClientAddressId { get; set; }

        [ModelPropertyAttribute("ClientName", "insert-select-delete-update")]
        public string ClientName { get; set; }

        [ModelPropertyAttribute("DesignationId", "insert-select-delete-update")]
        public int? DesignationId { get; set; }

        /// <summary>
        /// This and the other Is flags are bool?, so each has three states: true, false, or null
        /// when the value was never set.
        /// </summary>
        [ModelPropertyAttribute("IsAdverticeClient", "insert-select-delete-update")]
        public bool? IsAdverticeClient { get; set; }

        [ModelPropertyAttribute("IsAutoEventWish", "insert-select-delete-update")]
        public bool? IsAutoEventWish { get; set; }

        [ModelPropertyAttribute("IsBooksClient", "insert-select-delete-update")]
        public bool? IsBooksClient { get; set; }

        [ModelPropertyAttribute("IsSMSClient", "insert-select-delete-update")]
        public bool? IsSMSClient { get; set; }

        /// <summary>
        /// ClientLogin declares ClientId, ClientName, DesignationId, LastDisplayReport and
        /// eDisplayReport with the same names and types as this class, so these values fit it
        /// unchanged.
        /// </summary>
        [ModelPropertyAttribute("LastDisplayReport", "insert-select-delete-update")]
        public DateTime? LastDisplayReport { get; set; }

        [ModelPropertyAttribute("MaxOrganization", "insert-select-delete-update")]
        public int? MaxOrganization { get; set; }

        /// <summary>
        /// Kept as a string, so a number starting with 0 or + keeps those characters, which an
        /// integer type would drop.
        /// </summary>
        [ModelPropertyAttribute("MobileNo", "insert-select-delete-update")]
        public string MobileNo { get; set; }

        [ModelPropertyAttribute("RemindNote", "insert-select-delete-update")]
        public string RemindNote { get; set; }

        /// <summary>
        /// SMSProviderId and SuggestedProviderId are separate int? columns, so each can be set or
        /// null on its own.
        /// </summary>
        [ModelPropertyAttribute("SMSProviderId", "insert-select-delete-update")]
        public int? SMSProviderId { get; set; }

        [ModelPropertyAttribute("SenderIdCount", "insert-select-delete-update")]
        public int? SenderIdCount { get; set; }

        [ModelPropertyAttribute("SuggestedProviderId", "insert-select-delete-update")]
        public int? SuggestedProviderId { get; set; }

        /// <summary>
        /// Each column here starting with e is a nullable int, and nothing in this class limits
        /// which numbers it can hold.
        /// </summary>
        [ModelPropertyAttribute("eDefaultLanguage", "insert-select-delete-update")]
        public int? eDefaultLanguage { get; set; }

        [ModelPropertyAttribute("eDisplayReport", "insert-select-delete-update")]
        public int? eDisplayReport { get; set; }

        [ModelPropertyAttribute("eRouteType", "insert-select-delete-update")]
        public int? eRouteType { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }

        [ModelPropertyAttribute("eTemplateRestriction", "insert-select-delete-update")]
        public int? eTemplateRestriction { get; set; }

        [ModelPropertyAttribute("eUnicodeBirthdayWish", "insert-select-delete-update")]
        public int? eUnicodeBirthdayWish { get; set; }
    }
}
