/*
 * Keeps one set of credentials for a Zoho app: the client id and secret, the grant, refresh, auth
 * and books tokens, and eZohoApp as an int? code. AuthTokenId is the identity key and is not
 * written on insert. Every other column takes part in all four operations.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoAuthToken table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoAuthToken", true)]
    public class ZohoAuthToken : IModel
    {
        [ModelPropertyAttribute("AuthTokenId", "identity-select-delete-update")]
        public int? AuthTokenId { get; set; }

        [ModelPropertyAttribute("AuthToken", "insert-select-delete-update")]
        public string AuthToken { get; set; }

        [ModelPropertyAttribute("BooksAuthToken", "insert-select-delete-update")]
        public string BooksAuthToken { get; set; }

        /// <summary>
        /// ClientId is an int? while ZohoClientId is a string, so they are two separate columns and
        /// cannot stand in for each other.
        /// </summary>
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("ClientSecret", "insert-select-delete-update")]
        public string ClientSecret { get; set; }

        [ModelPropertyAttribute("GrantToken", "insert-select-delete-update")]
        public string GrantToken { get; set; }

        [ModelPropertyAttribute("RefreshToken", "insert-select-delete-update")]
        public string RefreshToken { get; set; }

        [ModelPropertyAttribute("ZohoClientId", "insert-select-delete-update")]
        public string ZohoClientId { get; set; }

        /// <summary>
        /// Stored as a number and not as an enum type; null leaves it without a value.
        /// </summary>
        [ModelPropertyAttribute("eZohoApp", "insert-select-delete-update")]
        public int? eZohoApp { get; set; }
    }
}
