/*
 * Wraps calls to the Zoho CRM, Books and WorkDrive APIs in a shared retry pattern, fills ASP.NET
 * WebForms drop-down lists, returns fixed custom-view ids, and builds cheque-printing settings,
 * CSS and totals. The four upload and tag wrappers take an optional token; when it is empty they
 * fetch one with GetAuthToken and call ZohoAPI. On some failures they get a new token from
 * GetRefreshToken and call themselves once more with the retry flag set to false, so the recursion
 * stops after a single retry. The drop-down helpers put a placeholder row with value "0" ahead of
 * real rows for Search and Select. The cheque helpers share ChequeSetting: GetDefaultChequeSetting
 * builds it, InsertDefaultChequeSetting stores it, GetChequeCSS turns it into position rules, and
 * GetChequeDetail totals checked grid rows.
 */
using ZALDENO;
using ZALDENO.ZOHO;
using ZALDENO.ZOHO.CRM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Net.Http;
using Utility;
using System.Web.UI.WebControls;

namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// Sends a CRM tag operation and returns the API's string result, or the exception message
        /// when the call fails and no retry applies. A retry happens only when IsZohoRefreshToken
        /// accepts the app and IsRefreshToken is still true. The recursive call passes false, so a
        /// second failure is logged through SetException and its message is returned.
        /// </summary>
        public static string ManageTag<T>(CRMTag objCRMTag, string OrganizationId, string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoCRM, bool IsRefreshToken = true, int? ClientId = null)
        {
            // An empty or null token is replaced by one from GetAuthToken for this app and client,
            // so callers may leave it out.
            if (Validation.zIsNullOrEmpty(AuthToken))
                AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZohoAPI.ManageTag<T>(objCRMTag, AuthToken, OrganizationId, ZohoApp);
            }
            catch (Exception ex)
            {
                // Any exception type can lead to the retry here; the choice depends only on the
                // app and the flag, not on the error text.
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    // The client is resolved before refreshing: first from BU.GetClientId, and if
                    // that gives 0, from the client that owns the current token. If that lookup
                    // throws, the original API exception, not the lookup's, is logged and its
                    // message returned.
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();

                        if (ClientId == 0)
                        {
                            try { ClientId = GetAuthTokenClientId(new ZohoAuthToken { AuthToken = AuthToken, eZohoApp = (int)ZohoApp }); } catch { SetException<T>(ex, OrganizationId, string.Empty, ZohoApp); return ex.Message; }
                        }
                    }

                    // The refreshed token is passed in explicitly, so the retried call skips
                    // GetAuthToken, and ClientId is passed on so the client lookup is not
                    // repeated.
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return ManageTag<T>(objCRMTag, OrganizationId, AuthToken, ZohoApp, false, ClientId);
                }
                else
                {
                    SetException<T>(ex, OrganizationId, string.Empty, ZohoApp);
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// Attaches an image file, given by path, to the record ModuleId, using the same token and
        /// one-retry flow as ManageTag.
        /// </summary>
        public static string AttachImageToItem<T>(string ModuleId, string ImagePath, string OrganizationId, string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true, int? ClientId = null)
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZohoAPI.AttachImageToItem<T>(ModuleId, ImagePath, AuthToken, OrganizationId, ZohoApp);
            }
            catch (Exception ex)
            {
                // The retry rule matches ManageTag: the app must accept refresh tokens and this
                // must be the first attempt.
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();

                        if (ClientId == 0)
                        {
                            try { ClientId = GetAuthTokenClientId(new ZohoAuthToken { AuthToken = AuthToken, eZohoApp = (int)ZohoApp }); } catch { SetException<T>(ex, OrganizationId, string.Empty, ZohoApp); return ex.Message; }
                        }
                    }

                    // The second attempt passes false for IsRefreshToken, so whatever it returns
                    // or logs is final.
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return AttachImageToItem<LineItem>(ModuleId, ImagePath, OrganizationId, AuthToken, ZohoApp, false, ClientId);
                }
                else
                {
                    // On the final failure both the log entry and the returned text carry the
                    // record id; for ModuleId "42" the result is "Id: 42 | " followed by the
                    // exception message.
                    SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                    return "Id: " + ModuleId + " | " + ex.Message;
                }
            }
        } public static T UploadFileToWorkDrive<T>(string ParentId, string filename, string FilePath, bool WorkDriveOverrideNameExist, string OrganizationId, string AuthToken = "", int? ClientId = null, bool IsRefreshToken = true) where T : new()
        {
            // Uploads a file to a WorkDrive folder and returns the typed result, or a new T
            // carrying the error. The file name is URL-encoded here, so "a b.pdf" goes out as
            // "a+b.pdf". The retry passes the raw filename back in, so it is encoded once per
            // attempt and never twice.
            ZPara Param = new ZPara
            {
                parent_id = ParentId,
                ContentPath = FilePath,
                filename = HttpUtility.UrlEncode(filename),                
                WorkDriveOverrideNameExist = WorkDriveOverrideNameExist
            };

            // Without a token, one is fetched for WorkDrive regardless of any other app.
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(eZohoApp.ZohoWorkDrive, ClientId);
            try
            {
                T ResultList = ZohoAPI.UploadFileToWorkDrive<T>(Param, AuthToken, OrganizationId);
                // Only a successful result passes through setOrganizationNameId; error objects
                // built below skip it.
                ResultList = setOrganizationNameId(ResultList, OrganizationId);
                return ResultList;
            }
            catch (Exception ex)
            {
                // Unlike ManageTag, the retry here is chosen by the exception text: a
                // case-insensitive match on either of the two phrases. Any other failure, or any
                // failure on the retry itself, goes to the error branch.
                if (IsRefreshToken && (ex.Message.ToLower().Contains("invalid oauth token") || ex.Message.ToLower().Contains("authentication failed")))
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();

                        if (ClientId == 0)
                        {
                            try { ClientId = GetAuthTokenClientId(new ZohoAuthToken { AuthToken = AuthToken, eZohoApp = (int)eZohoApp.ZohoWorkDrive }); }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoWorkDrive);
                                // The failure becomes a new T instead of an exception. The message
                                // is written by reflection into a property named ErrorMessage when
                                // T has a settable one; if it has none, the reflection error is
                                // swallowed and an empty T is returned.
                                T objError = new T();
                                try { objError.GetType().GetProperty("ErrorMessage").SetValue(objError, ex.Message); } catch { }
                                return objError;
                            }
                        }
                    }

                    // The refreshed token and resolved client go into the retry, with
                    // IsRefreshToken false to end the recursion.
                    AuthToken = GetRefreshToken(eZohoApp.ZohoWorkDrive, ClientId);
                    return UploadFileToWorkDrive<T>(ParentId, filename, FilePath, WorkDriveOverrideNameExist, OrganizationId, AuthToken, ClientId, false);
                }
                else
                {
                    SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoWorkDrive);
                    T objError = new T();
                    try { objError.GetType().GetProperty("ErrorMessage").SetValue(objError, ex.Message); } catch { }
                    return objError;
                }
            }
        }

        /// <summary>
        /// Attaches a file by path to the CRM record ModuleId. It follows the same message-based
        /// retry and error-object flow as UploadFileToWorkDrive, but fetches and refreshes a CRM
        /// token.
        /// </summary>
        public static T AttachDocumentToCRM<T>(string ModuleId, string FilePath, string OrganizationId, string AuthToken = "", int? ClientId = null, bool IsRefreshToken = true) where T : new()
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(eZohoApp.ZohoCRM, ClientId);

            try
            {
                return ZohoAPI.AttachDocumentToCRM<T>(ModuleId, FilePath, OrganizationId, AuthToken);
            }
            catch (Exception ex)
            {
                if (IsRefreshToken && (ex.Message.ToLower().Contains("invalid oauth token") || ex.Message.ToLower().Contains("authentication failed")))
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();

                        if (ClientId == 0)
                        {
                            try { ClientId = GetAuthTokenClientId(new ZohoAuthToken { AuthToken = AuthToken, eZohoApp = (int)eZohoApp.ZohoCRM }); }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoWorkDrive);
                                T objError = new T();
                                try { objError.GetType().GetProperty("ErrorMessage").SetValue(objError, ex.Message); } catch { }
                                return objError;
                            }
                        }
                    }

                    AuthToken = GetRefreshToken(eZohoApp.ZohoCRM, ClientId);
                    // The second attempt passes false, so a repeated authentication error is
                    // logged and returned as an error object.
                    return AttachDocumentToCRM<T>(ModuleId, FilePath, OrganizationId, AuthToken, ClientId, false);
                }
                else
                {
                    SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoCRM);
                    T objError = new T();
                    try { objError.GetType().GetProperty("ErrorMessage").SetValue(objError, ex.Message); } catch { }
                    return objError;
                }
            }
        }

        /// <summary>
        /// Flattens one list-typed property, named by ObjectName, from every item of lstAllModule
        /// into a single new T. For example, two pages whose property holds 3 and 2 entries give a
        /// T whose property holds those 5 entries in input order. An empty input returns a new T
        /// with that property left as T's constructor set it. Each item's property must hold a
        /// non-null IList for the inner loop to run.
        /// </summary>
        private static T MergeAllT<T>(List<T> lstAllModule, string ObjectName) where T : new()
        {
            T TMerge = new T();
            if (lstAllModule.Count > 0)
            {
                Type type = TMerge.GetType().GetProperty(ObjectName).PropertyType;

                // The property type needs a parameterless constructor and must implement IList for
                // this cast; the empty instance is used only to learn its element type.
                var instance = (System.Collections.IList)Activator.CreateInstance(type);

                // A fresh List of the element type collects the entries, so the element types of
                // all items must fit that one list.
                Type type2 = typeof(List<>).MakeGenericType(ListOfWhat(instance));
                var instance2 = (System.Collections.IList)Activator.CreateInstance(type2);
                foreach (var item in lstAllModule)
                {
                    object ObjItem = item.GetType().GetProperty(ObjectName).GetValue(item);
                    foreach (object InvItem in (System.Collections.IList)ObjItem)
                    {
                        instance2.Add(InvItem);
                    }
                }
                // The property receives a List of the element type, so the assignment works only
                // when the property is declared as that List type or a type it can be assigned to.
                TMerge.GetType().GetProperty(ObjectName).SetValue(TMerge, instance2);
            }

            return TMerge;
        }

        /// <summary>
        /// The dynamic argument defers overload resolution to run time, so ListOfWhat2 infers T
        /// from the object's actual IList&lt;T&gt;; a List&lt;string&gt; gives typeof(string). An
        /// object that implements no IList&lt;T&gt; makes the run-time binding throw.
        /// </summary>
        public static Type ListOfWhat(dynamic list)
        {
            return ListOfWhat2(list);
        }

        private static Type ListOfWhat2<T>(IList<T> list)
        {
            return typeof(T);
        }

        /// <summary>
        /// Sends a GET request to URL with a Books token and organization id and returns the raw
        /// response. The response starts as 400 BadRequest, which is what the caller gets when the
        /// call throws and IsRefresh is false.
        /// </summary>
        public static HttpResponseMessage GetFileResponseData(string URL, string Authtoken, int? ClientId, bool IsRefresh, string OrgId = "")
        {
            HttpResponseMessage objViewMessage = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest);
            if (Validation.zIsNullOrEmpty(Authtoken))
            {
                // An empty token is filled from the first stored Books token row for the client.
                // If no row matches, the token stays empty and the request is still sent.
                List<ZohoAuthToken> lstZohoAuthToken = DX.SelectList(new ZohoAuthToken { ClientId = Validation.zToInt(ClientId), eZohoApp = (int)eZohoApp.ZohoBooks });
                if (lstZohoAuthToken.Count > 0) Authtoken = lstZohoAuthToken[0].AuthToken;
            }
            try
            {
                objViewMessage = ZohoHttpClient.get(URL, new ZPara
                {
                    authtoken = Authtoken,
                    organization_id = OrgId
                });
            }
            catch
            {
                // Any exception leads to one refresh, with no app check or message match, and
                // nothing is logged on either path.
                if (IsRefresh)
                {
                    Authtoken = GetRefreshToken(eZohoApp.ZohoBooks, ClientId);
                    // The recursive call passes false, so a second exception returns the
                    // BadRequest placeholder.
                    return GetFileResponseData(URL, Authtoken, ClientId, false, OrgId);
                }
            }
            return objViewMessage;
        }

        ///Dropdown FillFirm Action
        public static void SetFirmddl(ref DropDownList ddlFirm, eUsePurpuse UsePurpuse, int? ClientId = 0, string DefaultOrgId = "", bool IsAddNewRow = false, bool IsRedirectOrgPage = true)
        {
            // Only a ClientId of 0, the default, triggers BU.GetClientId; a null ClientId goes
            // into the query unchanged.
            if (ClientId == 0)
                ClientId = BU.GetClientId();

            // Only the id and name columns are selected for the client's stored organizations.
            DataTable dtZohoOrganization = DX.Select(new ZohoOrganization { ClientId = ClientId }, new ZohoOrganization { OrganizationId = string.Empty, OrganizationName = string.Empty });
            DataRow[] foundRows;
            // Four fixed organization ids are left out of the list.
            foundRows = dtZohoOrganization.Select("OrganizationId <> '667849374' AND OrganizationId <> '667321142' AND OrganizationId <> '667460913' AND OrganizationId <> '667460155'");
            // CopyToDataTable throws on an empty row array, so when no row is left an empty clone
            // with the same columns is used instead.
            dtZohoOrganization = foundRows.Length > 0 ? foundRows.CopyToDataTable() : dtZohoOrganization.Clone();

            if (dtZohoOrganization.Rows.Count == 0 && IsRedirectOrgPage)
            {
                // With no organizations and IsRedirectOrgPage set, the request goes to the
                // organization page and the list is not bound; Response.Redirect with one argument
                // ends the current response.
                HttpContext.Current.Response.Redirect("~/ZBOrganization.aspx");
            }
            else
            {
                if (dtZohoOrganization.Rows.Count > 0)
                {
                    List<string> lstOrg = new List<string>();
                    List<string> lstOrgDuplicate = new List<string>();
                    // Distinct id and name pairs are kept, so one id can still appear twice under
                    // different names.
                    dtZohoOrganization = new DataView(dtZohoOrganization).ToTable(true, new string[] { CS.OrganizationId, CS.OrganizationName });

                    foreach (DataRow dr in dtZohoOrganization.Rows)
                    {
                        string OrgValue = dr[CS.OrganizationId].ToString();
                        if (!Validation.zIsNullOrEmpty(OrgValue))
                        {
                            if (!lstOrg.Contains(OrgValue))
                            {
                                // Only the first row for each id gets the id added to its name;
                                // "Main" with id 12 shows as "Main - 12". Later rows with the same
                                // id keep the bare name and are recorded in lstOrgDuplicate.
                                dr[CS.OrganizationName] = dr[CS.OrganizationName] + " - " + OrgValue;
                                lstOrg.Add(OrgValue);
                            }
                            else
                            {
                                if (!lstOrgDuplicate.Contains(OrgValue)) lstOrgDuplicate.Add(OrgValue);
                            }
                        }

                    }
                }

                // A placeholder is added only when there is not exactly one organization, or
                // IsAddNewRow forces one, so a single firm appears alone and selected.
                if (dtZohoOrganization.Rows.Count != 1 || IsAddNewRow)
                {
                    // Search gets "All", Select gets "Select", and OnlyEnum gets "Select" only
                    // when the list is empty; other purposes get no placeholder.
                    if (UsePurpuse == eUsePurpuse.Search || UsePurpuse == eUsePurpuse.Select ||
                        (UsePurpuse == eUsePurpuse.OnlyEnum && dtZohoOrganization.Rows.Count == 0))
                    {
                        DataRow NewOrderRow = dtZohoOrganization.NewRow();
                        NewOrderRow[CS.OrganizationId] = "0";
                        NewOrderRow[CS.OrganizationName] = UsePurpuse == eUsePurpuse.Search ? "-- All Firm --" : "-- Select Firm --";
                        // The placeholder is inserted at index 0 so it binds as the first item.
                        dtZohoOrganization.Rows.InsertAt(NewOrderRow, 0);
                    }
                }

                ddlFirm.DataSource = dtZohoOrganization;
                ddlFirm.DataTextField = CS.OrganizationName;
                ddlFirm.DataValueField = CS.OrganizationId;
                ddlFirm.DataBind();

                try
                {
                    // The saved search cookie for this control is used when no default id is
                    // given. Setting a value that is not in the list throws, and the catch keeps
                    // the first item selected.
                    ddlFirm.SelectedValue = Validation.zIsNullOrEmpty(DefaultOrgId) ? BU.GetSearchCookie(ddlFirm.ID) : DefaultOrgId;
                }
                catch { }
            }
        }

        ///Dropdown FillSalesPerson Action
        public static void SetSalesPersonddl(ref DropDownList ddlSalesPerson, string OrganizationId, eUsePurpuse UsePurpuse, string Source = "")
        {
            // Sales persons come from GetList with an empty parameter set and the given Source,
            // not from a stored table, and no saved selection is restored afterwards.
            SalesPersonList objSalesPersonList = GetList<SalesPersonList>(new ZPara(), OrganizationId, false, Source);
            List<SalesPerson> lstSalesPerson = new List<SalesPerson>();

            if (UsePurpuse == eUsePurpuse.Search || UsePurpuse == eUsePurpuse.Select)
            {

                lstSalesPerson.Add(new SalesPerson
                {
                    salesperson_id = "0",
                    salesperson_name = UsePurpuse == eUsePurpuse.Search ? "-- All SalesPerson --" : "-- Select SalesPerson --"
                });
            }

            // The fetched people follow the placeholder, so it stays first in the bound list.
            lstSalesPerson.AddRange(objSalesPersonList.lstSalesPerson);

            ddlSalesPerson.DataSource = lstSalesPerson;
            ddlSalesPerson.DataTextField = "salesperson_name";
            ddlSalesPerson.DataValueField = "salesperson_id";
            ddlSalesPerson.DataBind();
        }

        ///Dropdown FillCustomer Action
        public static void SetContactddl(ref DropDownList ddlContact, string OrganizationId, eUsePurpuse UsePurpuse, eContactType ContactType, int? ClientId = null)
        {
            // Contacts are filtered by type, and by organization only when one is given, so an
            // empty OrganizationId lists matching contacts from every stored organization.
            ZohoContact oZohoContact = new ZohoContact { eContactType = (int)ContactType };
            if (!Validation.zIsNullOrEmpty(OrganizationId)) oZohoContact.OrganizationId = OrganizationId;
            DataTable dtZohoContact = DX.Select(oZohoContact, new ZohoContact
            {
                ZohoContactId = string.Empty,
                ContactName = string.Empty
            });

            // The placeholder uses id "0", the same value the other lists use for "All" or
            // "Select".
            if (UsePurpuse == eUsePurpuse.Search || UsePurpuse == eUsePurpuse.Select)
            {
                DataRow NewOrderRow = dtZohoContact.NewRow();
                NewOrderRow[CS.ZohoContactId] = "0";
                NewOrderRow[CS.ContactName] = UsePurpuse == eUsePurpuse.Search ? "-- All Contact --" : "-- Select Contact --";
                dtZohoContact.Rows.InsertAt(NewOrderRow, 0);
            }

            ddlContact.DataSource = dtZohoContact;
            ddlContact.DataTextField = CS.ContactName;
            ddlContact.DataValueField = CS.ZohoContactId;
            ddlContact.DataBind();
            try
            {
                // The cookie value is applied after binding; a value missing from the list throws,
                // and the catch keeps the default selection.
                ddlContact.SelectedValue = BU.GetSearchCookie(ddlContact.ID);
            }
            catch { }
        }

        ///Dropdown FillItem Action
        public static void SetItemddl(ref DropDownList ddlItem, string OrganizationId, eUsePurpuse UsePurpuse, bool IsAddSKU = false)
        {
            // Items are read from the stored table for one organization, with the SKU included for
            // the optional display text.
            DataTable dtItem = DX.Select(new ZohoItem { OrganizationId = OrganizationId }, new ZohoItem { ZohoItemId = string.Empty, ItemName = string.Empty, SKU = string.Empty });
            if (UsePurpuse == eUsePurpuse.Search || UsePurpuse == eUsePurpuse.Select)
            {
                DataRow NewOrderRow = dtItem.NewRow();
                NewOrderRow[CS.ZohoItemId] = "0";
                NewOrderRow[CS.ItemName] = UsePurpuse == eUsePurpuse.Search ? "-- All Item --" : "-- Select Item --";
                dtItem.Rows.InsertAt(NewOrderRow, 0);
            }
            // A computed column supplies the display text. With IsAddSKU, an item shows as name,
            // bar and SKU, such as "Bolt | B-10", while the placeholder row with id '0' keeps only
            // its name because it has no SKU.
            DataColumn NewColumn = new DataColumn("TextField", typeof(string), IsAddSKU ? "IIF(ZohoItemId = '0', ItemName, ItemName+' | '+SKU)" : "ItemName");
            dtItem.Columns.Add(NewColumn);

            ddlItem.DataSource = dtItem;
            ddlItem.DataTextField = CS.TextField;
            ddlItem.DataValueField = CS.ZohoItemId;
            ddlItem.DataBind();
            try
            {
                ddlItem.SelectedValue = BU.GetSearchCookie(ddlItem.ID);
            }
            catch { }
        }

        ///Dropdown FillWarehouse Action
        public static void SetWarehouseddl(ref DropDownList ddlWarehouse, string OrganizationId, eUsePurpuse UsePurpuse, int? ClientId = null)
        {
            // Warehouses are fetched from Books through GetList with fixed paging arguments, and
            // the caller's ClientId is passed through.
            WarehouseList objWarehouseList = GetList<WarehouseList>(new ZPara(), OrganizationId, false, "", "", 0, 5000, eZohoApp.ZohoBooks, true, ClientId);

            List<Warehouse> lstWarehouse = new List<Warehouse>();

            if (UsePurpuse == eUsePurpuse.Search || UsePurpuse == eUsePurpuse.Select)
            {
                lstWarehouse.Add(new Warehouse
                {
                    warehouse_id = "0",
                    warehouse_name = UsePurpuse == eUsePurpuse.Search ? "-- All Warehouse --" : "-- Select Warehouse --"
                });
            }

            // Fetched warehouses follow any placeholder, and no saved selection is restored for
            // this list.
            lstWarehouse.AddRange(objWarehouseList.warehouses);

            ddlWarehouse.DataSource = lstWarehouse;
            ddlWarehouse.DataTextField = "warehouse_name";
            ddlWarehouse.DataValueField = "warehouse_id";
            ddlWarehouse.DataBind();
        }


        ///Get CustomerCustomView formation
        public static string GetCustomerCustomView(int? ClientId, eCustomerCustomView ItemCustomView)
        {
            // Maps a view choice and a client to a fixed view id string. ReceivableCustomer with
            // client 206 gets its own id; every other client and every other view get the shared
            // id.
            switch (ItemCustomView)
            {
                case eCustomerCustomView.ReceivableCustomer:
                    if (ClientId == 206) return "1598569000003363059";
                    else if (ClientId == 92) { return "1236535000002859003"; }
                    else return "1236535000002859003";
            }

            return "1236535000002859003";
        }

        ///Get ItemCustomView formation
        public static string GetItemCustomView(string OrgId, eItemCustomView ItemCustomView)
        {
            // Each view choice compares the organization id as a string against fixed values.
            switch (ItemCustomView)
            {
                case eItemCustomView.GroupNumberAssigned:
                    if (OrgId == 665961181.ToString()) return "1307012000001669031";
                    else if (OrgId == 92.ToString()) { return "1236535000002832115"; }
                    // An organization that does not match breaks out to the shared fallback id
                    // below.
                    break;
                case eItemCustomView.NoSKUGenerated:
                    if (OrgId == 668985254.ToString()) return "1392306000002621058";
                    else if (OrgId == 92.ToString()) { return "1392306000002621058"; }
                    break;
            }

            // Any view or organization without a match receives this fallback id.
            return "123456789132456";
        }

        ///Get SaleOrderCustomView formation
        public static string GetSalesOrderCustomView(int? ClientId, eSalesOrderCustomView SalesOrderCustomView)
        {
            // Every path returns the same fixed id, whatever the client or view.
            switch (SalesOrderCustomView)
            {
                case eSalesOrderCustomView.OpenOrPartiallyInvoiced:
                    if (ClientId == 206) return "1598569000003936204";
                    else if (ClientId == 92) { return "1598569000003936204"; }
                    else return "1598569000003936204";
            }

            return "1598569000003936204";
        }
        // Cheque Print
        public static int InsertDefaultChequeSetting()
        {
            // Stores the default setting for the client that BU.GetClientId gives at call time and
            // returns DX.Insert's result.
            return DX.Insert(GetDefaultChequeSetting());
        }

        public static ChequeSetting GetDefaultChequeSetting()
        {
            // Pixel offsets that GetChequeCSS uses to place each printed field on the cheque.
            int TypeTop = 20;
            int TypeLeft = 290;
            int DateTop = 25;
            int DateLeft = 625;
            int DateSpacing = 5;
            int PayeeTop = 60;
            int PayeeLeft = 120;
            int AmountWordTop = 127;
            int AmountWordLeft = 26;
            int AmountTop = 126;
            int AmountLeft = 600;
            int OtherTop = 180;
            int OtherLeft = 315;
            int BearerLeft = 661;
            int BoxHeight = 92;
            int BoxWidth = 202;
            // BearerTop reuses BoxHeight, so both are 92. IsHorizontal 2 leaves the cheque
            // unrotated, because GetChequeCSS rotates only when the value is 1.
            return new ChequeSetting
            {
                ClientId = BU.GetClientId(),
                SettingName = "Default",
                TypeTop = TypeTop,
                TypeLeft = TypeLeft,
                DateTop = DateTop,
                DateLeft = DateLeft,
                DateSpacing = DateSpacing,
                DateFormat = "DDMMYYYY",
                PayeeTop = PayeeTop,
                PayeeLeft = PayeeLeft,
                AmountWordTop = AmountWordTop,
                AmountWordLeft = AmountWordLeft,
                AmountTop = AmountTop,
                AmountLeft = AmountLeft,
                OtherTop = OtherTop,
                OtherLeft = OtherLeft,
                OtherPrint = 1,
                BearerLeft = BearerLeft,
                BearerTop = BoxHeight,
                BearerPrint = 2,
                BoxHeight = BoxHeight,
                BoxWidth = BoxWidth,
                IsDefault = 1,
                IsHorizontal = 2,
                eStatus = 1

            };
        }

        /// <summary>
        /// Appends one position rule per label class, in pixels, to the caller's CSS and keeps any
        /// text already there. For example, TypeTop 20 and TypeLeft 290 produce ".lblaccpay {top:
        /// 20px;left: 290px;}".
        /// </summary>
        public static void GetChequeCSS(ChequeSetting objChequeSetting, ref String CSS)
        {
            CSS = CSS + ".lblaccpay {top: " + objChequeSetting.TypeTop + "px;" +
                   "left: " + objChequeSetting.TypeLeft + "px;" +
                   "}";

            CSS = CSS + ".lbldate {top: " + objChequeSetting.DateTop + "px;" +
                   "left: " + objChequeSetting.DateLeft + "px;" +
                   "}";

            // A second .lbldate rule repeats the position and adds letter-spacing; as the later
            // rule, it decides the date's final style.
            CSS = CSS + ".lbldate {top: " + objChequeSetting.DateTop + "px;" +
                   "left: " + objChequeSetting.DateLeft + "px;" +
                   "letter-spacing:" + objChequeSetting.DateSpacing + "px" +
                   "}";

            CSS = CSS + ".lblname {top: " + objChequeSetting.PayeeTop + "px;" +
                    "left: " + objChequeSetting.PayeeLeft + "px;" +
                    "}";

            CSS = CSS + ".lblamountword {top: " + objChequeSetting.AmountWordTop + "px;" +
                    "left: " + objChequeSetting.AmountWordLeft + "px;" +
                    "}";

            CSS = CSS + ".lblamount {top: " + objChequeSetting.AmountTop + "px;" +
                    "left: " + objChequeSetting.AmountLeft + "px;" +
                    "}";

            CSS = CSS + ".lblotherdetail {top: " + objChequeSetting.OtherTop + "px;" +
                    "left: " + objChequeSetting.OtherLeft + "px;" +
                    "}";

            // An IsHorizontal value of 1, marked Vertical, turns the whole block a quarter turn
            // counter-clockwise and moves it down 226px; any other value adds nothing.
            if (objChequeSetting.IsHorizontal == 1) //Vertical
            {
                CSS = CSS + ".divhorizontal { " +
                    "transform: rotate(-90deg); " +
                    "margin-top: 226px; " +
                    "}";
            }
        }

        /// <summary>
        /// Combines a grid's checked rows into one cheque. Amounts are summed, other details are
        /// joined with commas, and every other field comes from the last checked row. Columns are
        /// found by header name through BU.GetColumnIndexByName, and an empty column name skips
        /// that field. If checked rows name different payees, IsValidate turns false, an error is
        /// shown, and the loop stops, but the partial totals are still returned.
        /// </summary>
        public static ChequeDetail GetChequeDetail(GridView grd, string ChackboxName, string DateColumnName, string AmountColumnName, string PayeeColumnName, string OtherColumnName, string OrganizationIdColumnName,
                                                        string ContactIdColumnName, string StatusColumnName, string ZohoBankAccountIdName, string ZohoBankAccountNameName,
                                                        string ZohoPaymentIdName, ref bool IsValidate, string PaymentModeColumnName = "")
        {

            bool HasCheck = false;
            // IsValidate starts true on each call, so only a payee mismatch in this call can make
            // it false.
            IsValidate = true;

            DateTime? Date = null;
            decimal Amount = 0;
            string Payee = string.Empty;
            string OtherDetail = string.Empty;
            string OrganizationId = string.Empty;
            string ZohoContactId = string.Empty;
            string ZohoBankAccountId = string.Empty;
            string ZohoBankAccountName = string.Empty;
            string Status = string.Empty;
            string PaymentMode = string.Empty;
            string ZohoPaymentId = string.Empty;

            foreach (GridViewRow row in grd.Rows)
            {
                // Every row must hold a CheckBox with the given id; otherwise the as cast yields
                // null and reading Checked throws.
                CheckBox chksendcheque = row.FindControl(ChackboxName) as CheckBox;
                if (chksendcheque.Checked == true)
                {
                    HasCheck = true;

                    // Date is overwritten by each checked row, so the last checked row's date is
                    // used.
                    if (!Validation.zIsNullOrEmpty(DateColumnName)) Date = row.Cells[BU.GetColumnIndexByName(grd, DateColumnName)].Text.zToDate();

                    if (!Validation.zIsNullOrEmpty(PayeeColumnName))
                    {

                        // The first non-empty payee is kept. A later checked row with different
                        // cell text stops the loop; the comparison uses the raw HTML-encoded text,
                        // which is decoded only on return.
                        if (Validation.zIsNullOrEmpty(Payee))
                            Payee = row.Cells[BU.GetColumnIndexByName(grd, PayeeColumnName)].Text;
                        else if (Payee != row.Cells[BU.GetColumnIndexByName(grd, PayeeColumnName)].Text)
                        {
                            BU.ZMessage(eMsgType.Error, "Oops...", "Please Select Data Of Any Single Payeer.");
                            IsValidate = false;
                            break;
                        }
                    }

                    if (!Validation.zIsNullOrEmpty(AmountColumnName))
                    {
                        decimal dlAmount = 0;
                        try
                        {
                            // A cell that does not convert makes the conversion or .Value throw,
                            // and the catch counts that row as 0. Checked amounts "100", "abc" and
                            // "50.5" total 150.5.
                            dlAmount = Validation.zToDecimal(row.Cells[BU.GetColumnIndexByName(grd, AmountColumnName)].Text).Value;
                        }
                        catch
                        {

                        }

                        Amount = Amount + dlAmount;
                    }

                    if (!Validation.zIsNullOrEmpty(OtherColumnName))
                    {
                        string Other = row.Cells[BU.GetColumnIndexByName(grd, OtherColumnName)].Text;
                        // GridView renders empty cells as "&nbsp;", which is skipped so blanks add
                        // no separator: "A", blank and "B" give "A, B".
                        if (Other != "&nbsp;")
                            OtherDetail = OtherDetail + (Validation.zIsNullOrEmpty(OtherDetail) ? "" : ", ") + Other;
                    }

                    // These identifiers take no mismatch check, so with several checked rows each
                    // one holds the last row's value.
                    if (!Validation.zIsNullOrEmpty(OrganizationIdColumnName))
                        OrganizationId = row.Cells[BU.GetColumnIndexByName(grd, OrganizationIdColumnName)].Text;
                    if (!Validation.zIsNullOrEmpty(ZohoBankAccountIdName))
                        ZohoBankAccountId = row.Cells[BU.GetColumnIndexByName(grd, ZohoBankAccountIdName)].Text;
                    if (!Validation.zIsNullOrEmpty(ZohoBankAccountNameName))
                        ZohoBankAccountName = row.Cells[BU.GetColumnIndexByName(grd, ZohoBankAccountNameName)].Text;
                    if (!Validation.zIsNullOrEmpty(ZohoPaymentIdName))
                        ZohoPaymentId = row.Cells[BU.GetColumnIndexByName(grd, ZohoPaymentIdName)].Text;


                    if (!Validation.zIsNullOrEmpty(ContactIdColumnName))
                        ZohoContactId = row.Cells[BU.GetColumnIndexByName(grd, ContactIdColumnName)].Text;

                    if (!Validation.zIsNullOrEmpty(StatusColumnName))
                    {
                        Status = row.Cells[BU.GetColumnIndexByName(grd, StatusColumnName)].Text;
                    }

                    if (!Validation.zIsNullOrEmpty(PaymentModeColumnName))
                        PaymentMode = row.Cells[BU.GetColumnIndexByName(grd, PaymentModeColumnName)].Text;
                }
            }


            // When nothing is checked, IsValidate stays true and the info message is the only
            // sign. The returned detail then has a null date, a zero amount and empty strings.
            if (IsValidate)
            {
                if (!HasCheck)
                {
                    BU.ZMessage(eMsgType.Info, "Enter Details", "You Have Not Selected Any Record.");
                }
            }

            // The payee and bank account name are HTML-decoded, so "A &amp; B" becomes "A & B";
            // the status text is converted to an int by zToInt.
            return new ChequeDetail
            {
                Date = Date,
                Amount = Amount,
                AccountName = HttpUtility.HtmlDecode(Payee),
                PaymentMode = PaymentMode,
                OtherDetail = OtherDetail,
                OrganizationId = OrganizationId,
                ZohoContactId = ZohoContactId,
                ZohoBankAccountId = ZohoBankAccountId,
                ZohoPaymentId = ZohoPaymentId,
                ZohoBankAccountName = HttpUtility.HtmlDecode(ZohoBankAccountName),
                Status = Validation.zToInt(Status)
            };
        }

    }
}
