/*
 * Gets, refreshes and stores Zoho OAuth tokens for each client and app, and wraps Zoho API reads
 * so that they retry with a new token or log the failure. Several helpers query a CFBOL.aspx
 * endpoint on the site. Each passes an encrypted operation number (1 auth token, 2 refreshed
 * token, 3 organization, 4 update check) and reads a ZOHOBOLComm reply. Get<T> gets a token
 * through GetAuthToken, calls ZohoAPI.Get and tags the result with the organization id and name
 * through setOrganizationNameId. On failure it either retries once through GetRefreshToken or
 * reports through SetException. Token rows in the local store are keyed by client id and app
 * number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Utility;

namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// Exposes a static list, so every request in the app domain shares one instance; assigning
        /// replaces it for all callers.
        /// </summary>
        public static List<int> GetSetExecutingCF { get { return _lstExecutingCF; } set { _lstExecutingCF = value; } }

        /// <summary>
        /// Appends two fixed custom fields to two specific organization ids and leaves other
        /// organizations untouched. A null list is created first so that Add cannot fail. Calling
        /// this twice on the same object adds the pair twice.
        /// </summary>
        public static void AddStaticCF(ref ZALDENO.ZOHO.Organization objOrganization)
        {
            if (objOrganization.custom_fields == null) objOrganization.custom_fields = new List<ZOHO.CustomField>();
            if (objOrganization.organization_id == TALDERIOPharmaLimitedOrgId)
            {
                objOrganization.custom_fields.Add(new ZOHO.CustomField() { label = "IECode", value = "ABCDE1234F" });
                objOrganization.custom_fields.Add(new ZOHO.CustomField() { label = "PAN", value = "ABCDE1234F" });
            }
            else if (objOrganization.organization_id == TALDERIOIndiaOrgId)
            {
                objOrganization.custom_fields.Add(new ZOHO.CustomField() { label = "IECode", value = "0000000000" });
                objOrganization.custom_fields.Add(new ZOHO.CustomField() { label = "PAN", value = "ABCDE5678G" });
            }
        }

        public static string GetCurrentURL()
        {
            try
            {
                return HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Authority + "/";
            }
            catch
            {
                return BU.AddOnURL;
            }
        }

        public static string GetLogoUrl(string OrgId, string LogoId)
        {
            // A logo id is enough to build the logo URL; the organization id only selects the
            // regional domain.
            string LogoUrl = "https://books.zoho.com/ZFInvoiceLogo.zbfs?logo_id=" + LogoId;
            // Organization ids longer than nine characters are treated as the .in region, so a
            // ten-digit id turns books.zoho.com into books.zoho.in; a null or shorter id keeps
            // .com.
            if (OrgId != null && OrgId.Length > 9) LogoUrl = LogoUrl.Replace("zoho.com", "zoho.in").Replace("zohoapis.com", "zohoapis.in");
            return LogoUrl;
        }

        public static bool IsUpdateZtoTallyApp(string CurrentVersion)
        {
            // Operation 4 sends the caller's version; the reply's IsUpdateZtoTallyApp flag is
            // trusted only when Success matches, otherwise the answer is false.
            string URLApi = GetCurrentURL() + "API/ZOHO/CFBOL.aspx?" + CC.Encrypt(CS.CF) + "=" + CC.Encrypt("4") + "&" + CC.Encrypt(CS.AppVersion) + "=" + CC.Encrypt(CurrentVersion);
            ZOHOBOLComm objZResponseCF = JU.zDeserializeJSON<ZOHOBOLComm>(BU.APICall(URLApi, "GET"));
            if (objZResponseCF.Success == CS.success) return objZResponseCF.IsUpdateZtoTallyApp;
            return false;
        }

        public static string GetAuthToken(eZohoApp ZohoApp, int? ClientId = null)
        {
            // The V2 analytics app is folded into the plain analytics app, so both share one
            // stored token row.
            if (ZohoApp == eZohoApp.ZohoAnalyticsV2) ZohoApp = eZohoApp.ZohoAnalytics;
            if (!ClientId.HasValue) ClientId = BU.GetClientId();
            string URLApi = GetCurrentURL() + "API/ZOHO/CFBOL.aspx?";
            // Operation 1 with the client id and app number, each name and value encrypted, asks
            // the server for the stored auth token; a failed reply yields an empty string.
            URLApi += CC.Encrypt(CS.CF) + "=" + CC.Encrypt("1") + "&" + CC.Encrypt(CS.ClientId) + "=" + CC.Encrypt(ClientId) + "&" + CC.Encrypt(CS.ZohoApp) + "=" + CC.Encrypt((int)ZohoApp);
            ZOHOBOLComm objZResponseCF = JU.zDeserializeJSON<ZOHOBOLComm>(BU.APICall(URLApi, "GET"));
            if (objZResponseCF.Success == CS.success) return objZResponseCF.AuthToken;
            return string.Empty;
        }

        public static string GetAccessToken(ZohoAuthToken objZohoAuthToken, eZohoApp ZohoApp, int? ClientId = null, string AccountURL = "")
        {
            if (ZohoApp == eZohoApp.ZohoAnalyticsV2) ZohoApp = eZohoApp.ZohoAnalytics;
            // Without a row id, the first stored row for this client and app is loaded; if none
            // exists there is nothing to exchange and an empty string is returned.
            if (objZohoAuthToken.AuthTokenId == null)
            {
                List<ZohoAuthToken> lstZohoAuthToken = DX.SelectList<ZohoAuthToken>(new ZohoAuthToken() { ClientId = ClientId == null ? BU.GetClientId() : ClientId, eZohoApp = (int)ZohoApp });
                if (lstZohoAuthToken.Count == 0) return string.Empty;
                objZohoAuthToken = lstZohoAuthToken[0];
            }
            string AccessToken, RefreshToken;
            RefreshToken = AccessToken = "";

            // Exchanges the stored grant token for new tokens. If the exchange fails, both locals
            // stay empty and those empty values are written to the row below.
            GetZohoAccessToken(ZohoApp, objZohoAuthToken.ZohoClientId, objZohoAuthToken.ClientSecret, objZohoAuthToken.GrantToken, ref RefreshToken, ref AccessToken, AccountURL);

            // Update Access Token
            DX.Update(new ZohoAuthToken() { AuthTokenId = objZohoAuthToken.AuthTokenId, RefreshToken = RefreshToken, AuthToken = AccessToken });
            return AccessToken;
        }

        public static string GetRefreshToken(eZohoApp ZohoApp, int? ClientId = null)
        {
            if (ZohoApp == eZohoApp.ZohoAnalyticsV2) ZohoApp = eZohoApp.ZohoAnalytics;
            if (!ClientId.HasValue) ClientId = BU.GetClientId();
            string URLApi = GetCurrentURL() + "API/ZOHO/CFBOL.aspx?";
            // Operation 2 differs from GetAuthToken only in its number; the result is read from
            // the reply's AccessToken field.
            URLApi += CC.Encrypt(CS.CF) + "=" + CC.Encrypt("2") + "&" + CC.Encrypt(CS.ClientId) + "=" + CC.Encrypt(ClientId) + "&" + CC.Encrypt(CS.ZohoApp) + "=" + CC.Encrypt((int)ZohoApp);
            ZOHOBOLComm objZResponseCF = JU.zDeserializeJSON<ZOHOBOLComm>(BU.APICall(URLApi, "GET"));
            if (objZResponseCF.Success == CS.success) return objZResponseCF.AccessToken;
            return string.Empty;
        }

        public static string RegisterAuthToken(eZohoApp ZohoApp, int ClientId)
        {
            if (ZohoApp == eZohoApp.ZohoAnalyticsV2) ZohoApp = eZohoApp.ZohoAnalytics;
            string ZohoAppDescription = ZohoApp.GetDescription();
            // Takes the first login row for the client, so a client with no login throws here.
            Logins objLogin = DX.SelectList(new Logins() { ClientId = ClientId })[0];
            string Pwd = LoginUtilities.GetDBPassword(objLogin.Password, objLogin.PwdSalt);
            SMSUtilities.ReplaceSpecialChar_Gateway(ref Pwd);
            // The reply is plain text of KEY=VALUE lines, which the code below searches for
            // RESULT, CAUSE and AUTHTOKEN.
            string URLToken = BU.APICall(AccountsURL + "/apiauthtoken/nb/create?SCOPE=" + ZohoAppDescription + "&EMAIL_ID=" + objLogin.Username + "&PASSWORD=" + Pwd, "GET");
            if (!URLToken.Contains("RESULT=TRUE"))
            {
                // The 6 skips the six characters of "CAUSE="; the cause is cut at the next newline
                // and shown to the user as an error.
                URLToken = URLToken.Substring(URLToken.IndexOf("CAUSE=") + 6);
                URLToken = URLToken.Substring(0, URLToken.IndexOf("\n"));
                BU.ZMessage(eMsgType.Error, "Try again", URLToken);
                return string.Empty;
            }
            // The 10 skips "AUTHTOKEN="; the value runs to the next newline, so a reply with no
            // trailing newline makes IndexOf return -1 and Substring throw.
            URLToken = URLToken.Substring(URLToken.IndexOf("AUTHTOKEN=") + 10);
            URLToken = URLToken.Substring(0, URLToken.IndexOf("\n"));
            return URLToken;
        }

        public static void GetZohoAccessToken(eZohoApp ZohoApp, string ZohoClientId, string ClientSecret, string GrantToken, ref string RefreshToken, ref string AccessToken, string AccountURL = "", int? ClientId = null)
        {
            // An empty account URL falls back to the default accounts host.
            if (AccountURL.zIsNullOrEmpty()) AccountURL = AccountsURL;
            // Posts an authorization_code grant, with a redirect URI that must match the one sent
            // by RedirectURLForAccessCredencial.
            HttpResponseMessage result = ZOHO.ZohoHttpClient.post(AccountURL + "/oauth/v2/token", new ZOHO.ZPara() { grant_type = "authorization_code", client_id = ZohoClientId, client_secret = ClientSecret, redirect_uri = BU.AddOnURL + "ZohoSignup.aspx", code = GrantToken });
            string Content = result.Content.ReadAsStringAsync().Result;
            // A reply without "access_token" (in any case) is retried once against the .in
            // accounts host, for grant tokens issued in that region.
            if (!Content.ToLower().Contains("access_token"))
            {
                AccountURL = AccountURL.Replace("zoho.com", "zoho.in");
                result = ZOHO.ZohoHttpClient.post(AccountURL + "/oauth/v2/token", new ZOHO.ZPara() { grant_type = "authorization_code", client_id = ZohoClientId, client_secret = ClientSecret, redirect_uri = BU.AddOnURL + "ZohoSignup.aspx", code = GrantToken });
                Content = result.Content.ReadAsStringAsync().Result;
            }

            try
            {
                // A missing key throws KeyNotFoundException, which is swallowed, so on failure the
                // ref arguments keep what the caller passed in.
                Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(Content);
                RefreshToken = values["refresh_token"].ToString();
                AccessToken = values["access_token"].ToString();
                // Persists the tokens only when a non-zero client id is given; GetAccessToken
                // omits it and writes the row itself.
                if (ClientId != null && ClientId != 0) SetAuthToken(GrantToken, RefreshToken, AccessToken, ClientId.Value, ZohoApp);
            }
            catch { }
        }

        public static void SetAuthToken(string GrantToken, string RefreshToken, string AuthToken, int ClientId, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
        {
            // Every stored row carries the same app-level client id and secret constants, whatever
            // the client.
            ZohoAuthToken objZohoAuthToken = new ZohoAuthToken()
            {
                ClientId = ClientId,
                eZohoApp = (int)ZohoApp,
                ZohoClientId = TalreviaZohoClientIdForCom,
                ClientSecret = TalreviaClientSecretForCom,
                GrantToken = GrantToken,
                RefreshToken = RefreshToken,
                AuthToken = AuthToken
            };

            // Upsert keyed by client id and app: an existing row is updated in place, otherwise a
            // new row is inserted.
            var lstZohoAuthToken = DX.SelectList<ZohoAuthToken>(new ZohoAuthToken() { ClientId = ClientId, eZohoApp = (int)ZohoApp });
            if (lstZohoAuthToken.Count > 0)
            {
                objZohoAuthToken.AuthTokenId = lstZohoAuthToken[0].AuthTokenId;
                // An existing token shorter than 40 characters is kept in BooksAuthToken before
                // being overwritten; longer values are simply replaced.
                if (!lstZohoAuthToken[0].AuthToken.zIsNullOrEmpty() && lstZohoAuthToken[0].AuthToken.Length < 40) objZohoAuthToken.BooksAuthToken = lstZohoAuthToken[0].AuthToken;
                DX.Update(objZohoAuthToken);
            }
            else
                DX.Insert(objZohoAuthToken);
        }

        public static void RedirectURLForAccessCredencial(eZohoApp ZohoApp, bool IsNewTab = false)
        {
            // Full Books access is the default scope; each branch below swaps in the scope list
            // for one other app.
            string Scope = "ZohoBooks.fullaccess.all";
            if (ZohoApp == eZohoApp.ZohoInventory)
                Scope = "ZohoInventory.FullAccess.all";
            else if (ZohoApp == eZohoApp.ZohoCRM)
                Scope = "ZohoCRM.users.all,ZohoCRM.org.all,ZohoCRM.settings.all,ZohoCRM.modules.all,ZohoCRM.bulk.all,ZohoCRM.coql.read,ZohoCRM.notifications.all";
            else if (ZohoApp == eZohoApp.ZohoAnalytics)
                Scope = "ZohoAnalytics.fullaccess.all";
            else if (ZohoApp == eZohoApp.ZohoCliq)
                Scope = "ZohoCliq.Channels.CREATE,ZohoCliq.Channels.READ,ZohoCliq.Channels.UPDATE,ZohoCliq.Channels.DELETE,ZohoCliq.Bots.CREATE,ZohoCliq.Bots.READ,ZohoCliq.Bots.UPDATE,ZohoCliq.Bots.DELETE,ZohoCliq.Chats.CREATE,ZohoCliq.Chats.READ,ZohoCliq.Chats.UPDATE,ZohoCliq.Chats.DELETE,ZohoCliq.Buddies.CREATE,ZohoCliq.Buddies.READ,ZohoCliq.Buddies.UPDATE,ZohoCliq.Buddies.DELETE,ZohoCliq.Webhooks.CREATE";
            else if (ZohoApp == eZohoApp.ZohoPeople)
                Scope = "ZOHOPEOPLE.employee.ALL,ZOHOPEOPLE.forms.ALL,ZOHOPEOPLE.dashboard.ALL";
            else if (ZohoApp == eZohoApp.ZohoWorkDrive)
                Scope = "WorkDrive.team.ALL,WorkDrive.workspace.ALL,WorkDrive.files.ALL";
            else if (ZohoApp == eZohoApp.ZohoExpenses)
                Scope = "ZohoExpense.fullaccess.ALL";
            else if (ZohoApp == eZohoApp.ZohoInvoices)
                Scope = "ZohoInvoice.invoices.ALL,ZohoInvoice.contacts.ALL,ZohoInvoice.settings.ALL,ZohoInvoice.projects.ALL,ZohoInvoice.customerpayments.ALL,ZohoInvoice.estimates.Create,ZohoInvoice.estimates.UPDATE,ZohoInvoice.estimates.READ,ZohoInvoice.estimates.DELETE,ZohoInvoice.creditnotes.Create,ZohoInvoice.creditnotes.UPDATE,ZohoInvoice.creditnotes.READ,ZohoInvoice.creditnotes.DELETE,ZohoInvoice.expenses.Create,ZohoInvoice.expenses.UPDATE,ZohoInvoice.expenses.READ,ZohoInvoice.expenses.DELETE";
            // The app number is kept in a one-day cookie and also sent as the OAuth state, so the
            // signup page can tell which app the returned code belongs to.
            HttpContext.Current.Response.Cookies[CS.ZohoApp].Value = ((int)ZohoApp).ToString();
            HttpContext.Current.Response.Cookies[CS.ZohoApp].Expires = IndianDateTime.Now.AddDays(1);
            string zURL= AccountsURL + "/oauth/v2/auth?client_id=" + TalreviaZohoClientIdForCom + "&redirect_uri=" + BU.AddOnURL + "ZohoSignup.aspx&scope=" + Scope + "&response_type=code&access_type=offline&state=" + (int)ZohoApp + "&provider=us_zoho&redirectUrl=landing_page&redirectionType=signin&prompt=consent";
            // In a new tab, a startup script calls the client-side OpenNewWindow function.
            // Otherwise Response.Redirect with endResponse true ends the current request, so code
            // after this call does not run.
            if (IsNewTab)
            {
                Page page = HttpContext.Current.Handler as Page;
                ScriptManager.RegisterStartupScript(page, typeof(Page), "OpenWindow", "OpenNewWindow('" + zURL + "');", true);
            }
            else
                HttpContext.Current.Response.Redirect(zURL, true);
        }

        public static ZOHO.Organization GetOrganizationFromLocalDB(string OrganizationId, int? ClientId)
        {
            // Falls back to the session client when none is given.
            ClientId = ClientId == null ? BU.GetClientId() : ClientId;
            DataTable dt = DX.Select(new Query() { OrganizationId = OrganizationId, ClientId = ClientId }, eSP.qry_ZohoOrganization);
            // A miss for this client is retried without the client filter, so a row saved by
            // another client is still found.
            if (dt.Rows.Count == 0 && ClientId != null)
            {
                dt = DX.Select(new Query() { OrganizationId = OrganizationId }, eSP.qry_ZohoOrganization);
            }
            ZALDENO.ZOHO.Organization objZOrg = new ZOHO.Organization();
            try
            {
                // With no rows, Rows[0] throws and the catch loads the organization from the API,
                // using the id both as the record id and as the organization.
                objZOrg.OrganizationId = dt.Rows[0][CS.OrganizationId].ToString();
                objZOrg.name = dt.Rows[0][CS.OrganizationName].ToString();
                objZOrg.address = new ZOHO.Address()
                {
                    street_address1 = dt.Rows[0][CS.Address1].ToString(),
                    street_address2 = dt.Rows[0][CS.Address2].ToString(),
                    address = dt.Rows[0][CS.Address1].ToString() + ", " + dt.Rows[0][CS.Address2].ToString(),
                    street2 = dt.Rows[0][CS.Address2].ToString(),
                    city = dt.Rows[0][CS.CityName].ToString(),
                    zip = dt.Rows[0][CS.Pincode].ToString(),
                    state = dt.Rows[0][CS.StateName].ToString(),
                    country = dt.Rows[0][CS.CountryName].ToString()
                };
            }
            catch
            {
                objZOrg = Get<ZOHO.Organization>(OrganizationId, OrganizationId, false, string.Empty);
            }

            return objZOrg;
        }

        public static int? GetOrgAdminClientId(string OrganizationId)
        {
            // One hard-coded organization id maps to a fixed client id; every other organization
            // uses the session client.
            if (OrganizationId == "723249718") return 542;
            return BU.GetClientId();
        }

        static T setOrganizationNameId<T>(T objModule, string OrganizationId, string OrganizationName = "")
        {
            if (objModule != null)
            {
                try
                {
                    // The public ObjectName field tells which module this is; organization objects
                    // are left alone, since they already carry their own id.
                    var ObjectName = objModule.GetType().GetField(CS.ObjectName).GetValue(objModule).ToString();
                    if (!ObjectName.Contains("organization") && !OrganizationId.zIsNullOrEmpty())
                    {
                        if (OrganizationName.zIsNullOrEmpty())
                        {
                            // The name is looked up only when the caller did not supply it; an
                            // empty lookup still sets the id but leaves the name untouched.
                            GetOrganizationFromAPI(OrganizationId, ref OrganizationName);
                        }
                        objModule.GetType().GetProperty(CS.OrganizationId).SetValue(objModule, OrganizationId);
                        if (!OrganizationName.zIsNullOrEmpty()) objModule.GetType().GetProperty("OrganizationName").SetValue(objModule, OrganizationName);
                    }
                }
                catch { }
            }

            return objModule;
        }

        static void SetException<T>(Exception e, string OrganizationId, string OrganizationName, eZohoApp ZohoApp, string ErrorSpecific = "")
        {
            // Ids that are empty or "0" skip the lookup; a lookup that finds no name leaves the
            // placeholder "NOT Organization" in the log.
            if (!OrganizationId.zIsNullOrEmpty() && OrganizationId != "0" && OrganizationName.zIsNullOrEmpty())
            {
                GetOrganizationFromAPI(OrganizationId, ref OrganizationName);
                if (OrganizationName.zIsNullOrEmpty()) OrganizationName = "NOT Organization";
            }
            string ModuleName = "";
            try
            {
                // A fresh T is created just to read its ModuleName field; types without it log no
                // module name.
                var oT = (T)Activator.CreateInstance(typeof(T));
                ModuleName = oT.GetType().GetField("ModuleName").GetValue(oT).ToString();
            }
            catch { }

            string url = "";
            // Picks the last URL the API layer recorded for this app, so the log shows which
            // request failed.
            switch (ZohoApp)
            {
                case eZohoApp.ZohoBooks:
                    url = ZOHO.ZohoAPI.LastZBUrl;
                    break;
                case eZohoApp.ZohoInventory:
                    url = ZOHO.ZohoAPI.LastZIUrl;
                    break;
                default:
                    url = ZOHO.ZohoAPI.LastZUrl;
                    break;
            }
            url += " | Response from " + ZohoApp.ToString();
            if (!ModuleName.zIsNullOrEmpty()) url += " (" + ModuleName + ")";
            BU.ZMessage(eMsgType.Error, url, OrganizationId + "-" + OrganizationName + " " + ErrorSpecific + " | " + e.Message, true);
        }

        static ZohoOrganization GetOrganizationFromAPI(string OrganizationId, ref string OrganizationName)
        {
            ZohoOrganization objZOrgCF = new ZohoOrganization();
            try
            {
                // Uses the configured site URL, not the current request's host as the other CFBOL
                // calls do.
                string URLApi = BU.SiteURL + "API/ZOHO/CFBOL.aspx?";
                URLApi += CC.Encrypt(CS.CF) + "=" + CC.Encrypt("3") + "&" + CC.Encrypt(CS.OrganizationId) + "=" + CC.Encrypt(OrganizationId);
                ZOHOBOLComm objZResponseCF = JU.zDeserializeJSON<ZOHOBOLComm>(BU.APICall(URLApi, "GET"));
                if (objZResponseCF.Success == CS.success)
                {
                    objZOrgCF = objZResponseCF.objZohoOrganization;
                    // On a failed reply or exception the name stays as passed and an empty
                    // organization object is returned.
                    OrganizationName = objZOrgCF.OrganizationName.zIsNullOrEmpty() ? "" : objZOrgCF.OrganizationName;
                }
            }
            catch { }
            return objZOrgCF;
        }

        /// <summary>Get IndividualPage Data</summary>
        public static T Get<T>(object objModuleOrId, string OrganizationId, bool IsTrackLog = false, string Source = "", string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true, int? ClientId = null, ZALDENO.ZOHO.ZPara objZPara = null) where T : new()
        {
            // An empty token is fetched from the server for this client and app.
            if (AuthToken.zIsNullOrEmpty()) AuthToken = GetAuthToken(ZohoApp, ClientId);
            T objModule = new T();
            try
            {
                objModule = ZOHO.ZohoAPI.Get<T>(objModuleOrId, AuthToken, OrganizationId, IsTrackLog, Source, ZohoApp,objZPara);
                objModule = setOrganizationNameId(objModule, OrganizationId);
            }
            catch (Exception e)
            {
                // Apps that use refresh tokens get one retry: the token is refreshed and Get calls
                // itself with IsRefreshToken false, so a second failure is reported instead of
                // looping.
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        // A zero session client means no logged-in user, so the client is found
                        // from the failing token; if that lookup throws, the error is reported and
                        // returned.
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(e, OrganizationId, "", ZohoApp);
                                T err = new T();
                                try { err.GetType().GetProperty("ErrorMessage").SetValue(err, e.Message); }
                                catch { }
                                return err;
                            }
                        }
                    }
                    string RefreshToken = GetRefreshToken(ZohoApp, ClientId);
                    return Get<T>(objModuleOrId, OrganizationId, IsTrackLog, Source, RefreshToken, ZohoApp, false, ClientId, objZPara);
                }
                else
                {
                    string Id = "";
                    // The id for the log is either the string itself or the ModuleId of a ZPara
                    // argument.
                    if (objModuleOrId.GetType() == typeof(string)) Id = objModuleOrId.ToString();
                    else
                    {
                        ZOHO.ZPara objzPara = (ZOHO.ZPara)objModuleOrId;
                        Id = objzPara.ModuleId;
                    }
                    SetException<T>(e, OrganizationId, string.Empty, ZohoApp, "Id: " + Id);
                    // Errors come back as a new T whose ErrorMessage property, if it has one,
                    // holds the exception text, rather than as a thrown exception.
                    T err = new T();
                    try { err.GetType().GetProperty("ErrorMessage").SetValue(err, e.Message); }
                    catch { }
                    return err;
                }
            }
            // A null API result is replaced with an empty T, so callers never receive null.
            return objModule == null ? new T() : objModule;
        }

        public static T GetList<T>(ZOHO.ZPara objZPera, List<NameId> lstOrgId, bool IsTrackLog, string Source, string AuthToken = "", int PageNo = 1, int PerPage = 5000, eZohoApp ZohoApp = eZohoApp.ZohoBooks) where T : new()
        {
            // The token is fetched once and reused for every organization.
            if (AuthToken.zIsNullOrEmpty()) AuthToken = GetAuthToken(ZohoApp);
            T objModule = new T();
            string ObjectName = objModule.GetType().GetField(CS.ObjectName).GetValue(objModule).ToString();
            List<T> lstObjModule = new List<T>();
            // Each organization id goes through the single-organization overload with the same
            // paging settings.
            foreach (NameId obj in lstOrgId)
                lstObjModule.Add(GetList<T>(objZPera, obj.Id, IsTrackLog, Source, AuthToken, PageNo, PerPage, ZohoApp));

            // A single result is returned as is; otherwise the results are merged under the
            // module's ObjectName.
            if (lstObjModule.Count == 1) return lstObjModule[0];
            return MergeAllT<T>(lstObjModule, ObjectName);
        }
    }
}
