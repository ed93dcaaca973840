/*
 * Country models one record with a nullable id, name, status, description, and country and
 * currency codes. The class and each property carry Utility attributes that give a name and a
 * hyphen-separated list of operation words.
 */
using Utility;

namespace ZALDENO
{
    [ModelAttribute("Country", true)]
    public class Country : IModel
    {
        /// <summary>
        /// Only this key carries 'identity' where the other properties carry 'insert'.
        /// </summary>
        [ModelPropertyAttribute("CountryId", "identity-select-delete-update")]
        public int? CountryId { get; set; }

        [ModelPropertyAttribute("CountryName", "insert-select-delete-update")]
        public string CountryName { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }

        [ModelPropertyAttribute("Description", "insert-select-delete-update")]
        public string Description { get; set; }

        [ModelPropertyAttribute("CountryCode", "insert-select-delete-update")]
        public string CountryCode { get; set; }

        [ModelPropertyAttribute("CurrencyCode", "insert-select-delete-update")]
        public string CurrencyCode { get; set; }
    }
}
