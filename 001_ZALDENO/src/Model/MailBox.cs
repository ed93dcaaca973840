/*
 * Describes one mailbox row for the attribute-driven mapper. No property is marked identity, so
 * all ten columns, including ParentId, are listed for insert. Host, Port, IsUseSSL, UserName and
 * Password hold server settings as separate nullable columns.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the MailBox table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("MailBox", true)]
    public class MailBox : IModel
    {
        [ModelPropertyAttribute("BCC", "insert-select-delete-update")]
        public string BCC { get; set; }

        [ModelPropertyAttribute("CC", "insert-select-delete-update")]
        public string CC { get; set; }

        [ModelPropertyAttribute("Email", "insert-select-delete-update")]
        public string Email { get; set; }

        [ModelPropertyAttribute("Host", "insert-select-delete-update")]
        public string Host { get; set; }

        /// <summary>
        /// bool? has three states, so a row can leave this setting null instead of true or false.
        /// </summary>
        [ModelPropertyAttribute("IsUseSSL", "insert-select-delete-update")]
        public bool? IsUseSSL { get; set; }

        /// <summary>
        /// ParentId is a string, unlike the int? ids in most models here, so it cannot be compared
        /// directly with an int key without conversion.
        /// </summary>
        [ModelPropertyAttribute("ParentId", "insert-select-delete-update")]
        public string ParentId { get; set; }

        [ModelPropertyAttribute("Password", "insert-select-delete-update")]
        public string Password { get; set; }

        /// <summary>
        /// int? lets Port be null when no port was stored.
        /// </summary>
        [ModelPropertyAttribute("Port", "insert-select-delete-update")]
        public int? Port { get; set; }

        [ModelPropertyAttribute("UserName", "insert-select-delete-update")]
        public string UserName { get; set; }

        [ModelPropertyAttribute("eMailBoxFor", "insert-select-delete-update")]
        public int? eMailBoxFor { get; set; }
    }
}
