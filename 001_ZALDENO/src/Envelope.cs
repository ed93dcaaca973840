namespace ZALDENO
{
    /// <summary>
    /// Address block printed on an envelope: the contact it goes to and the sending
    /// organisation (ZU.PrintEnvelope, passed to the print page through the session).
    /// </summary>
    public class Envelope
    {
        public string ContcatName { get; set; }

        public string ContcatPerson { get; set; }

        public string ContcatAddress1 { get; set; }

        public string ContcatAddress2 { get; set; }

        public string ContcatFullAddress { get; set; }

        public string City { get; set; }

        public string Pincode { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string ContcatPhone { get; set; }

        public string ContactMobile { get; set; }

        public string OrgName { get; set; }

        public string OrgAddress { get; set; }

        public string OrgMobile { get; set; }

        public string OrgEmail { get; set; }

        public string OrgWebSite { get; set; }
    }
}
