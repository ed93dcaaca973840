/*
 * Describes one SMS sender name row for the attribute-driven mapper. Only SMSSenderNameId is
 * marked identity, and the other six columns are listed for insert. Approval and general status
 * are two separate nullable codes. SenderIdName and SenderIdPurpose are free strings.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSSenderName table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSSenderName", true)]
    public class SMSSenderName : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is not written by the insert operation.
        /// </summary>
        [ModelPropertyAttribute("SMSSenderNameId", "identity-select-delete-update")]
        public int? SMSSenderNameId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// ClientId and SMSProviderId are separate int? columns, so a row can have either one
        /// without the other.
        /// </summary>
        [ModelPropertyAttribute("SMSProviderId", "insert-select-delete-update")]
        public int? SMSProviderId { get; set; }

        [ModelPropertyAttribute("SenderIdName", "insert-select-delete-update")]
        public string SenderIdName { get; set; }

        [ModelPropertyAttribute("SenderIdPurpose", "insert-select-delete-update")]
        public string SenderIdPurpose { get; set; }

        /// <summary>
        /// eApprovalStatus and eStatus are independent int? codes, so changing one leaves the other
        /// as it was.
        /// </summary>
        [ModelPropertyAttribute("eApprovalStatus", "insert-select-delete-update")]
        public int? eApprovalStatus { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
