/*
 * NameValue models one record holding a name and a value string, nullable NameId and ClientId, and
 * a string OrgId. Each property is tagged with a Utility attribute giving its name and a list of
 * operation words.
 */
using Utility;

namespace ZALDENO
{
    [ModelAttribute("NameValue", true)]
    public class NameValue : IModel
    {
        [ModelPropertyAttribute("NameValueId", "identity-select-delete-update")]
        public int? NameValueId { get; set; }

        [ModelPropertyAttribute("NameId", "insert-select-delete-update")]
        public int? NameId { get; set; }
        
        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        [ModelPropertyAttribute("Name", "insert-select-delete-update")]
        public string Name { get; set; }

        /// <summary>
        /// Value alone leaves 'select' and 'delete' out of its operation words.
        /// </summary>
        [ModelPropertyAttribute("Value", "insert-update")]
        public string Value { get; set; }

        [ModelPropertyAttribute("OrgId", "insert-select-delete-update")]
        public string OrgId { get; set; }
    }
}
