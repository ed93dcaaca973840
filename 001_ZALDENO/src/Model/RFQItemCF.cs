namespace ZALDENO
{
    /// <summary>
    /// A custom field (name and value) of an RFQ item.
    /// </summary>
    public class RFQItemCF
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
