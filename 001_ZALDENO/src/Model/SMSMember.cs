/*
 * Describes one SMS member row for the attribute-driven mapper. Only SMSMemberId is marked
 * identity, and the other seven columns are listed for insert. SMSMemberGroupId has the same name
 * and int? type as SMSMemberGroup's key. DOB and LastBirthdayWish are nullable dates, so either
 * can be missing.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSMember table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSMember", true)]
    public class SMSMember : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is the one property not written on insert.
        /// </summary>
        [ModelPropertyAttribute("SMSMemberId", "identity-select-delete-update")]
        public int? SMSMemberId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// Lifted DateTime? comparisons against a null DOB are false, so a member with no DOB fails
        /// any date test.
        /// </summary>
        [ModelPropertyAttribute("DOB", "insert-select-delete-update")]
        public DateTime? DOB { get; set; }

        [ModelPropertyAttribute("LastBirthdayWish", "insert-select-delete-update")]
        public DateTime? LastBirthdayWish { get; set; }

        [ModelPropertyAttribute("MemberName", "insert-select-delete-update")]
        public string MemberName { get; set; }

        /// <summary>
        /// A string keeps leading 0 or + characters that an integer would lose.
        /// </summary>
        [ModelPropertyAttribute("MobileNo", "insert-select-delete-update")]
        public string MobileNo { get; set; }

        /// <summary>
        /// Same name and int? type as SMSMemberGroup's identity key.
        /// </summary>
        [ModelPropertyAttribute("SMSMemberGroupId", "insert-select-delete-update")]
        public int? SMSMemberGroupId { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
