using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the Logins table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("Logins", true)]
    public class Logins : IModel
    {
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("Password", "insert-select-delete-update")]
        public string Password { get; set; }

        [ModelPropertyAttribute("PwdSalt", "insert-select-delete-update")]
        public string PwdSalt { get; set; }

        [ModelPropertyAttribute("Username", "insert-select-delete-update")]
        public string Username { get; set; }
    }
}
