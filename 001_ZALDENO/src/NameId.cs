namespace ZALDENO
{
    /// <summary>
    /// A plain id / name pair, e.g. an organisation id with its name or a client id with its
    /// country code.
    /// </summary>
    public class NameId
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
