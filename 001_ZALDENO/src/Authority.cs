using System;

namespace ZALDENO
{
    /// <summary>
    /// A client's rights on one feature (BU.GetAuthority). ExpiryDate is null when the right
    /// does not expire.
    /// </summary>
    public class Authority
    {
        public bool IsView { get; set; }

        public bool IsAddEdit { get; set; }

        public bool IsDelete { get; set; }

        public DateTime? ExpiryDate { get; set; }
    }
}
