using System;

namespace ZALDENO
{
    /// <summary>
    /// The signed-in client as the authority checks read it.
    /// </summary>
    public class ClientLogin
    {
        public int? ClientId { get; set; }

        public string ClientName { get; set; }

        public int? DesignationId { get; set; }

        public DateTime? LastDisplayReport { get; set; }

        public int? eDisplayReport { get; set; }
    }
}
