/*
 * Stores one SMS text template of a client: its name and text, a file extension, links to a member
 * group and an event, and int? codes for approval, language, status and unicode. SMSTemplateId is
 * the identity key and is left out of inserts. Every other column takes part in insert, select,
 * delete and update.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSTemplate table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSTemplate", true)]
    public class SMSTemplate : IModel
    {
        [ModelPropertyAttribute("SMSTemplateId", "identity-select-delete-update")]
        public int? SMSTemplateId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("EventId", "insert-select-delete-update")]
        public int? EventId { get; set; }

        [ModelPropertyAttribute("FileExtention", "insert-select-delete-update")]
        public string FileExtention { get; set; }

        [ModelPropertyAttribute("SMSMemberGroupId", "insert-select-delete-update")]
        public int? SMSMemberGroupId { get; set; }

        /// <summary>
        /// SMSText is stored as one string; nothing here splits, counts or limits it.
        /// </summary>
        [ModelPropertyAttribute("SMSText", "insert-select-delete-update")]
        public string SMSText { get; set; }

        [ModelPropertyAttribute("TemplateName", "insert-select-delete-update")]
        public string TemplateName { get; set; }

        /// <summary>
        /// The e... properties hold enum values as int?, so code that sets them casts to int, and
        /// null leaves them unset.
        /// </summary>
        [ModelPropertyAttribute("eApprovalStatus", "insert-select-delete-update")]
        public int? eApprovalStatus { get; set; }

        [ModelPropertyAttribute("eSMSLanguage", "insert-select-delete-update")]
        public int? eSMSLanguage { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }

        [ModelPropertyAttribute("eUnicode", "insert-select-delete-update")]
        public int? eUnicode { get; set; }
    }
}
