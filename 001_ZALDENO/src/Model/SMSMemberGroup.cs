using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSMemberGroup table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSMemberGroup", true)]
    public class SMSMemberGroup : IModel
    {
        [ModelPropertyAttribute("SMSMemberGroupId", "identity-select-delete-update")]
        public int? SMSMemberGroupId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("IsAutoEventWish", "insert-select-delete-update")]
        public bool? IsAutoEventWish { get; set; }
    }
}
