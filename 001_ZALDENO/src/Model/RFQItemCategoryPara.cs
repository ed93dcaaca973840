namespace ZALDENO
{
    /// <summary>
    /// A category parameter value of an RFQ item.
    /// </summary>
    public class RFQItemCategoryPara
    {
        public int? ItemParaValueId { get; set; }

        public string ParaName { get; set; }

        public string ParaValue { get; set; }

        public string UnitName { get; set; }

        public int? eFieldDataType { get; set; }
    }
}
