using System;
using System.Threading;

namespace ZALDENO
{
    /// <summary>
    /// BU holds only static members, so it is a static class; that lets BU.GetDescription be
    /// called as an extension method (Module.GetDescription()).
    /// </summary>
    public static partial class BU
    {
        /// <summary>The vendors' portal, where the RFQ mail's response links lead (GetRFQVendorResponseURL).</summary>
        public static string PortalURL = "http://portal.example/";

        /// <summary>The product's main site, asked for an organisation's name (ZU.GetOrganizationFromAPI).</summary>
        public static string SiteURL = "http://talrevia.example/";

        /// <summary>The SMS gateways' sites (SMSUtilities, ManageSenderId): ProviderCompany 2 MobileADZ, 3 BulkSMSIndia, others SMSGatewayHub.</summary>
        public static string SMSGatewayHubURL = "http://login.smsgatewayhub.com/", MobileADZURL = "http://mobileadz.in/", BulkSMSIndiaURL = "http://sms.bulksmsind.in/";

        /// <summary>The password the master login (CS.TALREVIA) is made with when no master client exists yet (CreateDefaultClient).</summary>
        public static string MasterLoginPassword = "<default-password>";

        /// <summary>
        /// Inside BU the name IndianDateTime means this class. It hands back the global
        /// IndianDateTime (003_Utility), so every IndianDateTime.Now / Today in BU is India
        /// Standard Time.
        /// </summary>
        public static class IndianDateTime
        {
            public static DateTime Now { get { return global::IndianDateTime.Now; } }

            public static DateTime Today { get { return global::IndianDateTime.Today; } }
        }

        /// <summary>
        /// Calls the add-on site (AddOnURL) again and again, every 10 minutes, so the site is
        /// kept running. ConstantURLCallThread runs it on its own thread; it never returns.
        /// </summary>
        public static void ConstantURLCall()
        {
            while (true)
            {
                APICall(AddOnURL, "GET");
                Thread.Sleep(TimeSpan.FromMinutes(10));
            }
        }
    }
}
