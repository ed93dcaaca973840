using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the Area table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("Area", true)]
    public class Area : IModel
    {
        [ModelPropertyAttribute("AreaId", "identity-select-delete-update")]
        public int? AreaId { get; set; }

        [ModelPropertyAttribute("AreaName", "insert-select-delete-update")]
        public string AreaName { get; set; }

        [ModelPropertyAttribute("CityId", "insert-select-delete-update")]
        public int? CityId { get; set; }

        [ModelPropertyAttribute("Pincode", "insert-select-delete-update")]
        public int? Pincode { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
