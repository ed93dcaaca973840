using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the State table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("State", true)]
    public class State : IModel
    {
        [ModelPropertyAttribute("StateId", "identity-select-delete-update")]
        public int? StateId { get; set; }

        [ModelPropertyAttribute("CountryId", "insert-select-delete-update")]
        public int? CountryId { get; set; }

        [ModelPropertyAttribute("StateName", "insert-select-delete-update")]
        public string StateName { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
