using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the MailTemplate table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("MailTemplate", true)]
    public class MailTemplate : IModel
    {
        [ModelPropertyAttribute("MailTemplateId", "identity-select-delete-update")]
        public int? MailTemplateId { get; set; }

        [ModelPropertyAttribute("MailBody", "insert-select-delete-update")]
        public string MailBody { get; set; }

        [ModelPropertyAttribute("MailSubject", "insert-select-delete-update")]
        public string MailSubject { get; set; }
    }
}
