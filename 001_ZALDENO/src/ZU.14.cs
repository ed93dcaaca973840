namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// Gets one record by id (the form GetZBModuleDetail uses). IsNew means the record is not in
        /// Zoho yet, so there is nothing to fetch and an empty T is returned. Expanded asks for the
        /// full record; Zoho's answer by id already is the full record (line items, packages,
        /// batches), so it needs nothing more here. A failed token is refreshed once, as in Get.
        /// </summary>
        public static T Get<T>(string ModuleId, string OrgId, bool IsNew, string Authtoken, eZohoApp ZohoApp, bool Expanded, int? ClientId) where T : new()
        {
            if (IsNew) return new T();
            return Get<T>(ModuleId, OrgId, false, "", Authtoken, ZohoApp, true, ClientId);
        }

        /// <summary>
        /// Gets a list (the form GetZBModuleDetail uses). IsNew gives an empty T as in Get. Expanded
        /// walks every page (PageNo 0); otherwise only the first page is read.
        /// </summary>
        public static T GetList<T>(ZOHO.ZPara objZPara, string OrgId, bool IsNew, string Authtoken, eZohoApp ZohoApp, bool Expanded, int? ClientId) where T : new()
        {
            if (IsNew) return new T();
            return GetList<T>(objZPara, OrgId, false, "", Authtoken, Expanded ? 0 : 1, 5000, ZohoApp, true, ClientId);
        }
    }
}
