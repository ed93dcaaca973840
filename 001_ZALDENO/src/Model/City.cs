using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the City table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("City", true)]
    public class City : IModel
    {
        [ModelPropertyAttribute("CityId", "identity-select-delete-update")]
        public int? CityId { get; set; }

        [ModelPropertyAttribute("CityName", "insert-select-delete-update")]
        public string CityName { get; set; }

        [ModelPropertyAttribute("StateId", "insert-select-delete-update")]
        public int? StateId { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
