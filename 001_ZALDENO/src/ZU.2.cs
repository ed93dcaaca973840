/*
 * Wraps the Zoho API calls (list, create, update, delete, status, approval, credits, landed cost
 * and statement mail) with token handling, paging, organisation tagging and error capture. Every
 * method that takes an eZohoApp first fills an empty AuthToken from GetAuthToken. On a failed
 * call, when IsZohoRefreshToken allows it, the method resolves a client id, fetches a fresh token
 * with GetRefreshToken and calls itself once with IsRefreshToken set to false. Failures are logged
 * through SetException and come back as an object with ErrorMessage set or as an "Id: ..." string,
 * not as a thrown exception. The list readers loop page by page, tag each record with the
 * organisation id and name, and merge the pages into one result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZALDENO.ZOHO;
using Utility;
using ZALDENO.ZOHO.CRM;
using System.Reflection;
using System.IO;
using System.Web;
using Newtonsoft.Json;

namespace ZALDENO
{
    public static partial class ZU
    {
        #region Zoho API Common Method

        /// <summary>
        /// Reads one page, or every page when PageNo is 0, of a Zoho list into T. T must expose a
        /// field named by CS.ObjectName whose value names the list property to read and merge. Date
        /// filters on objZPera also change sorting and paging, and records outside the range are
        /// dropped after each fetch.
        /// </summary>
        public static T GetList<T>(this ZPara objZPera, string OrganizationId,
            bool IsTrackLog = false, string Source = "", string AuthToken = "", int PageNo = 1, int PerPage = 5000,
            eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true, int? ClientId = null) where T : new()
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            T entT = new T();
            string List_Name = "";
            try
            {
                // If T has no such field this throws and List_Name stays empty; the list property
                // read further down then fails and paging stops after the first page.
                List_Name = entT.GetType().GetField(CS.ObjectName).GetValue(entT).ToString();
            }
            catch { }

            // Page counter; it counts up from 1 when PageNo is 0, otherwise it is pinned to
            // PageNo.
            int i = 0;
            List<T> lstOut = new List<T>();
            bool hasMorePage = true;

            string OrganizationName = string.Empty;
            // Org id "0" or empty skips the name lookup, so records get an empty organisation
            // name.
            if (!Validation.zIsNullOrEmpty(OrganizationId) && OrganizationId != "0")
            {
                try
                {
                    GetOrganizationFromAPI(OrganizationId, ref OrganizationName);

                    // The lookup may succeed and still return no name; a fixed label is used so
                    // records are never left blank.
                    if (Validation.zIsNullOrEmpty(OrganizationName))
                        OrganizationName = "NOT Organization";
                }
                catch
                {
                    // When the lookup throws, the id stands in as the name so the fetch can still
                    // go on.
                    OrganizationName = OrganizationId;
                }
            }

            // Newest-first order by last modified time lets the date filter below stop at the
            // first record older than LastModifiedTimeFrom. PageNo is left as given here, so only
            // one page is read unless the caller passed 0.
            if (objZPera.LastModifiedTimeFrom != null || objZPera.LastModifiedTimeTo != null)
            {
                objZPera.sort_column = CS.last_modified_time;
                objZPera.sort_order = "D";
            }
            // A created-time range forces PageNo to 0, so all pages are read until a record falls
            // before CreatedTimeFrom or the API reports no more.
            if (objZPera.CreatedTimeFrom != null || objZPera.CreatedTimeTo != null)
            {
                objZPera.sort_column = CS.created_time;
                objZPera.sort_order = "D";
                PageNo = 0;
            }
            // The start date filter uses sort_by with "desc", unlike the sort_column and "D" pair
            // above, and also forces reading every page.
            if (objZPera.Start_DateTime != null || objZPera.End_DateTime != null)
            {
                objZPera.sort_by = CS.Start_DateTime;
                objZPera.sort_order = "desc";
                PageNo = 0;
            }

            // WorkDrive pages by offset and a limit of 50; the other apps page by number, with
            // 5000 per page when reading every page.
            if (ZohoApp == eZohoApp.ZohoWorkDrive) objZPera.page_limit_wd = 50;
            else
            {
                if (PageNo == 0)
                    objZPera.per_page = 5000;
                else
                    objZPera.per_page = PerPage;
            }

            while (hasMorePage)
            {
                if (PageNo == 0) i++;
                else i = PageNo;

                // WorkDrive offsets step by 50: page 1 gives 0, page 3 gives 100.
                if (ZohoApp == eZohoApp.ZohoWorkDrive) objZPera.page_offset_wd = (i - 1) * 50;
                else objZPera.page = i;

                T obj = new T();
                try
                {
                    obj = ZOHO.ZohoAPI.GetList<T>(objZPera, AuthToken, OrganizationId, IsTrackLog, Source, ZohoApp);
                }
                catch (Exception ex)
                {
                    // The retry runs only once: the recursive call passes IsRefreshToken as false,
                    // so a second failure is logged rather than retried.
                    if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                    {
                        if (ClientId == null)
                        {
                            // A null ClientId is first taken from BU.GetClientId; a 0 from there
                            // means no client is known, so the token itself is used to look one
                            // up.
                            ClientId = BU.GetClientId();
                            if (ClientId == 0)
                            {
                                try
                                {
                                    ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                                }
                                catch
                                {
                                    // With no client id found, no refresh is possible, so the
                                    // original error is logged and returned in ErrorMessage when T
                                    // has that property.
                                    SetException<T>(ex, OrganizationId, OrganizationName, ZohoApp);

                                    T fetch = new T();
                                    try { fetch.GetType().GetProperty("ErrorMessage").SetValue(fetch, ex.Message); }
                                    catch { }
                                    return fetch;
                                }
                            }
                        }
                        // The recursive call starts paging again from PageNo; pages already
                        // collected in lstOut are not carried over. objZPera keeps the sort and
                        // page settings made above.
                        string AuthTokenZoho = GetRefreshToken(ZohoApp, ClientId);
                        return GetList<T>(objZPera, OrganizationId, IsTrackLog, Source, AuthTokenZoho, PageNo, PerPage, ZohoApp, false, ClientId);
                    }
                    SetException<T>(ex, OrganizationId, OrganizationName, ZohoApp);
                    try
                    {
                        // Zoho Analytics callers get a dynamic object with status and summary
                        // instead of T's ErrorMessage.
                        if (ZohoApp == eZohoApp.ZohoAnalyticsV2)
                        {
                            dynamic objErr = new System.Dynamic.ExpandoObject();
                            objErr.status = "failure";
                            objErr.summary = ex.Message;
                            return objErr;
                        }
                        // If either return path throws, the empty catch lets the loop go on with
                        // the empty obj made before the call.
                        T fetch = new T();
                        fetch.GetType().GetProperty("ErrorMessage").SetValue(fetch, ex.Message);
                        return fetch;
                    }
                    catch { }
                }

                // The page is kept before its list is inspected, so an empty last page is still
                // part of the merge.
                lstOut.Add(obj);

                try
                {
                    // The list property named by List_Name is read as a plain IList so any record
                    // type can be tagged and filtered.
                    var lstResponse = (System.Collections.IList)obj.GetType().GetProperty(List_Name).GetValue(obj);
                    for (int c = 0; c < lstResponse.Count; c++)
                        lstResponse[c] = setOrganizationNameId(lstResponse[c], OrganizationId, OrganizationName);

                    if (lstResponse.Count > 0)
                    {
                        // A full WorkDrive page of 50 or more suggests more data; reading a single
                        // fixed page never continues.
                        if (ZohoApp == eZohoApp.ZohoWorkDrive) hasMorePage = lstResponse.Count >= 50 && PageNo == 0;
                        else
                        {
                            // CRM reports paging under "info"; the other apps under
                            // "page_context". A type without that property is treated as a single
                            // page.
                            PropertyInfo pageInfo = obj.GetType().GetProperty(ZohoApp == eZohoApp.ZohoCRM ? "info" : "page_context");

                            if (pageInfo == null)
                                hasMorePage = false;
                            else
                            {
                                if (ZohoApp == eZohoApp.ZohoCRM)
                                {
                                    Info page_info;
                                    try
                                    {
                                        page_info = (Info)pageInfo.GetValue(obj);
                                        // more_records is only followed when every page is wanted
                                        // (PageNo 0).
                                        hasMorePage = page_info.more_records && PageNo == 0;
                                    }
                                    catch
                                    {
                                        hasMorePage = false;
                                    }

                                    // Because CRM results are sorted newest first here, the first
                                    // record before Start_DateTime ends paging; records after
                                    // End_DateTime are only dropped, since older ones may still
                                    // follow.
                                    if (objZPera.Start_DateTime != null || objZPera.End_DateTime != null)
                                    {
                                        for (int c = 0; c < lstResponse.Count; c++)
                                        {
                                            DateTime dt = Convert.ToDateTime(lstResponse[c].GetType().GetProperty(CS.Start_DateTime).GetValue(lstResponse[c]));

                                            if (objZPera.Start_DateTime != null && dt < objZPera.Start_DateTime)
                                            {
                                                hasMorePage = false;
                                                lstResponse.RemoveAt(c);
                                                // Stepping c back after RemoveAt keeps the next
                                                // record, now shifted to index c, from being
                                                // skipped.
                                                c--;
                                            }
                                            if (objZPera.End_DateTime != null && dt > objZPera.End_DateTime)
                                            {
                                                lstResponse.RemoveAt(c);
                                                c--;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    PageContext page_context = (PageContext)pageInfo.GetValue(obj);
                                    // has_more_page is only followed when every page is wanted
                                    // (PageNo 0).
                                    hasMorePage = page_context.has_more_page && PageNo == 0;

                                    // Only one filter is applied per page: a last modified range
                                    // wins over a created range.
                                    if (objZPera.LastModifiedTimeFrom != null || objZPera.LastModifiedTimeTo != null)
                                    {
                                        for (int c = 0; c < lstResponse.Count; c++)
                                        {
                                            DateTime dt = Convert.ToDateTime(lstResponse[c].GetType().GetProperty(CS.last_modified_time).GetValue(lstResponse[c]));

                                            // Same rule as the CRM start date: with newest-first
                                            // order, the first record before the lower bound means
                                            // later pages are older still, so paging stops.
                                            if (objZPera.LastModifiedTimeFrom != null && dt < objZPera.LastModifiedTimeFrom)
                                            {
                                                hasMorePage = false;
                                                lstResponse.RemoveAt(c);
                                                c--;
                                            }
                                            if (objZPera.LastModifiedTimeTo != null && dt > objZPera.LastModifiedTimeTo)
                                            {
                                                lstResponse.RemoveAt(c);
                                                c--;
                                            }
                                        }
                                    }
                                    else if (objZPera.CreatedTimeFrom != null || objZPera.CreatedTimeTo != null)
                                    {
                                        for (int c = 0; c < lstResponse.Count; c++)
                                        {
                                            DateTime dt = Convert.ToDateTime(lstResponse[c].GetType().GetProperty(CS.created_time).GetValue(lstResponse[c]));

                                            if (objZPera.CreatedTimeFrom != null && dt < objZPera.CreatedTimeFrom)
                                            {
                                                hasMorePage = false;
                                                lstResponse.RemoveAt(c);
                                                c--;
                                            }
                                            if (objZPera.CreatedTimeTo != null && dt > objZPera.CreatedTimeTo)
                                            {
                                                lstResponse.RemoveAt(c);
                                                c--;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty list ends the loop at once.
                        break;
                    }
                }
                catch
                {
                    // Any failure while reading or filtering the list, such as a missing list
                    // property or a date that will not convert, ends paging with the pages
                    // gathered so far.
                    hasMorePage = false;
                }
            }
            T entTOut = new T();

            // A single page is returned as fetched; several pages are joined by MergeAllT using
            // the same list property name.
            if (lstOut.Count == 1)
                entTOut = lstOut[0];
            else
                entTOut = MergeAllT<T>(lstOut, List_Name);

            // Callers always get an instance, never null.
            return entTOut == null ? new T() : entTOut;
        }

        /// <summary>
        /// Reads the same module for several organisations and stacks their tables, adding any
        /// columns one organisation has that the others lack.
        /// </summary>
        public static DataTable GetDataTable<T>(ZPara objZPera, List<NameId> lstOrgId,
            bool IsTrackLog, string Source, string AuthToken = "", int PageNo = 1, int PerPage = 5000,
            eZohoApp ZohoApp = eZohoApp.ZohoBooks)
        {
            // One token is fetched here and shared by every organisation's call.
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, null);

            // The organisation columns are made plain first, so each organisation's rows keep its own id and name
            // (merged in, its expression columns would compute the first organisation's for every row).
            DataTable dtAll = new DataTable();
            dtAll.Columns.Add(CS.OrganizationId);
            dtAll.Columns.Add(CS.OrganizationName);
            foreach (NameId item in lstOrgId)
                dtAll.Merge(GetDataTable<T>(objZPera, item.Id, IsTrackLog, Source, AuthToken, PageNo, PerPage, ZohoApp), false, MissingSchemaAction.Add);

            return dtAll;
        }

        /// <summary>
        /// Reads one organisation's module as a DataTable, page by page, and adds organisation id
        /// and name columns. Unlike GetList, a failed organisation lookup is not caught here and
        /// propagates to the caller.
        /// </summary>
        public static DataTable GetDataTable<T>(ZPara objZPera, string OrganizationId,
            bool IsTrackLog, string Source, string AuthToken = "", int PageNo = 1, int PerPage = 5000,
            eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true, int? ClientId = null)
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, null);

            int i = 0;
            DataSet ds = new DataSet();
            bool hasMorePage = true;

            string OrganizationName = string.Empty;
            if (!Validation.zIsNullOrEmpty(OrganizationId) && OrganizationId != "0")
            {
                GetOrganizationFromAPI(OrganizationId, ref OrganizationName);
            }

            // per_page is only set for single-page reads; with PageNo 0 the value already on
            // objZPera is used.
            if (PageNo != 0) objZPera.per_page = PerPage;

            while (hasMorePage)
            {
                if (PageNo == 0) i++;
                else i = PageNo;

                objZPera.page = i;
                DataTable dtDetail = new DataTable();

                try
                {
                    // Each page comes back as its own table and is merged into ds, so pages with
                    // the same table name share one table and new columns are added.
                    dtDetail = ZOHO.ZohoAPI.GetDataTable<T>(objZPera, AuthToken, OrganizationId, IsTrackLog, Source, ZohoApp);
                }
                catch (Exception ex)
                {
                    // Same single-retry token refresh as GetList, but if the client id lookup
                    // fails the error is logged and the refresh still goes ahead.
                    if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                    {
                        if (ClientId == null)
                        {
                            ClientId = BU.GetClientId();
                            if (ClientId == 0)
                            {
                                try
                                {
                                    ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                                }
                                catch
                                {
                                    SetException<T>(ex, OrganizationId, "", ZohoApp);
                                }
                            }
                        }
                        string AuthTokenZoho = GetRefreshToken(ZohoApp, ClientId);
                        return GetDataTable<T>(objZPera, OrganizationId, IsTrackLog, Source, AuthTokenZoho, PageNo, PerPage, ZohoApp, false, ClientId);
                    }
                    // Without a retry the error is logged and the empty dtDetail is merged, which
                    // then ends the loop below.
                    SetException<T>(ex, OrganizationId, OrganizationName, ZohoApp);
                }
                ds.Merge(dtDetail, false, MissingSchemaAction.Add);

                // A short page marks the end: with PerPage 5000, a page of 5000 rows fetches the
                // next one, while 1200 rows stops. A fixed page number always stops after one
                // read.
                if (dtDetail.Rows.Count < PerPage || PageNo != 0)
                {
                    break;
                }
            }

            DataTable dtOut = new DataTable();
            if (ds.Tables.Count > 0)
            {
                foreach (DataTable item in ds.Tables)
                {
                    DataTable dt = item;
                    // stock_on_hand is rebuilt as a Double column by renaming the original, adding
                    // a typed column, copying each row's value across and dropping the original,
                    // so the column holds numbers rather than the type inferred from the response.
                    if (dt.Columns.Contains("stock_on_hand"))
                    {
                        dt.Columns["stock_on_hand"].ColumnName = "stock_on_hand_DefaultDatatype";
                        dt.Columns.Add("stock_on_hand", typeof(Double));
                        foreach (DataRow row in dt.Rows) row["stock_on_hand"] = row["stock_on_hand_DefaultDatatype"];
                        dt.Columns.Remove("stock_on_hand_DefaultDatatype");
                    }

                    // The organisation id is added as an expression column, so every row shows the
                    // same value without being set row by row.
                    dt.Columns.Add(CS.OrganizationId, typeof(string), OrganizationId);
                    // The name is written as a quoted string literal for the expression, with
                    // single quotes doubled: O'Neil becomes 'O''Neil'. A null name becomes ''.
                    dt.Columns.Add(CS.OrganizationName, typeof(string), "'" + (OrganizationName ?? string.Empty).Replace("'", "''") + "'");

                    // Merging into a new table makes a single result even when ds held several
                    // tables.
                    dtOut.Merge(dt);
                }
            }

            return dtOut;
        }

        /// <summary>
        /// Creates a record through the Zoho API, or sends it as a PATCH when IsPatchMethod is set,
        /// and returns the response as T tagged with the organisation id.
        /// </summary>
        public static T Create<T>(this object objModule, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null, ZPara objZPara = null, bool IsPatchMethod = false) where T : new()
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                T obj = ZOHO.ZohoAPI.Create<T>(objModule, AuthToken, OrganizationId, ZohoApp, objZPara, IsPatchMethod);
                // The organisation name is left empty because it is not looked up for create.
                obj = setOrganizationNameId(obj, OrganizationId, "");

                if (obj == null)
                    return new T();
                return obj;
            }
            catch (Exception ex)
            {
                // On failure the token is refreshed and the call retried once with IsRefreshToken
                // false; if no client id can be found, the error is returned in ErrorMessage.
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, "", ZohoApp);

                                T fetch = new T();
                                try { fetch.GetType().GetProperty("ErrorMessage").SetValue(fetch, ex.Message); }
                                catch { }
                                return fetch;
                            }
                        }
                    }
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return Create<T>(objModule, OrganizationId, AuthToken, ZohoApp, false, ClientId, objZPara, IsPatchMethod);
                }
                // Without a retry, the caller gets a fresh T whose ErrorMessage carries the
                // exception message when T has that property.
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp);
                T fetch2 = new T();
                try { fetch2.GetType().GetProperty("ErrorMessage").SetValue(fetch2, ex.Message); }
                catch (Exception) { }
                return fetch2;
            }
        }

        /// <summary>
        /// Updates the record ModuleId with objModule and returns the API response as T, tagged
        /// with the organisation id; on failure it follows the same refresh-and-retry path as
        /// Create.
        /// </summary>
        public static T Update<T>(string ModuleId, object objModule, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null, ZPara objZPara = null) where T : new()
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                T obj = ZOHO.ZohoAPI.Update<T>(ModuleId, objModule, AuthToken, OrganizationId, ZohoApp, objZPara);
                
                // The result is returned as setOrganizationNameId gives it back, with no fallback
                // to a new T.
                obj = setOrganizationNameId(obj, OrganizationId, "");

                return obj;
            }
            catch (Exception ex)
            {
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, "", ZohoApp);

                                T fetch = new T();
                                try { fetch.GetType().GetProperty("ErrorMessage").SetValue(fetch, ex.Message); }
                                catch { }
                                return fetch;
                            }
                        }
                    }
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return Update<T>(ModuleId, objModule, OrganizationId, AuthToken, ZohoApp, false, ClientId, objZPara);
                }
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp);
                T fetch2 = new T();
                try { fetch2.GetType().GetProperty("ErrorMessage").SetValue(fetch2, ex.Message); }
                catch { }
                return fetch2;
            }
        }

        /// <summary>
        /// Deletes the record ModuleId and returns the API's string result. Failures come back as
        /// "Fail-Id: {id} | {message}" instead of throwing.
        /// </summary>
        public static string Delete<T>(string ModuleId, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null, ZPara objZPara = null)
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZOHO.ZohoAPI.Delete<T>(ModuleId, AuthToken, OrganizationId, ZohoApp, objZPara);
            }
            catch (Exception ex)
            {
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                // The record id is passed to the log so a failed delete can be
                                // traced to its record.
                                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                                return "Fail-Id: " + ModuleId + " | " + ex.Message;
                            }
                        }
                    }
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return Delete<T>(ModuleId, OrganizationId, AuthToken, ZohoApp, false, ClientId, objZPara);
                }
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                return "Fail-Id: " + ModuleId + " | " + ex.Message;
            }
        }

        /// <summary>
        /// Turns the status enum into its API name through BU.GetDescription and passes it to the
        /// string overload.
        /// </summary>
        public static string ChangeStatus<T>(string ModuleId, eZohoStatus ZohoStatus, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null)
        {
            return ChangeStatus<T>(ModuleId, BU.GetDescription(ZohoStatus), OrganizationId, AuthToken, ZohoApp, IsRefreshToken, ClientId);
        }

        /// <summary>
        /// Sets a record's status by its API name; a failure yields "Id: {id} | {message}".
        /// </summary>
        public static string ChangeStatus<T>(string ModuleId, string APIStatusName, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null)
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZOHO.ZohoAPI.ChangeStatus<T>(ModuleId, APIStatusName, AuthToken, OrganizationId, ZohoApp);
            }
            catch (Exception ex)
            {
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                                return "Id: " + ModuleId + " | " + ex.Message;
                            }
                        }
                    }
                    // The refreshed token is used for one more attempt; the false flag stops a
                    // second refresh.
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return ChangeStatus<T>(ModuleId, APIStatusName, OrganizationId, AuthToken, ZohoApp, false, ClientId);
                }
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                return "Id: " + ModuleId + " | " + ex.Message;
            }
        }

        /// <summary>
        /// Passes the approval status enum straight to the API call and follows the same refresh,
        /// retry and "Id: {id} | {message}" failure rules as ChangeStatus.
        /// </summary>
        public static string ChangeApprovalStatus<T>(string ModuleId, eZohoApprovalStatus ZohoApprovalStatus, string OrganizationId,
            string AuthToken = "", eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true,
            int? ClientId = null)
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZOHO.ZohoAPI.ChangeApprovalStatus<T>(ModuleId, ZohoApprovalStatus, AuthToken, OrganizationId, ZohoApp);
            }
            catch (Exception ex)
            {
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                                return "Id: " + ModuleId + " | " + ex.Message;
                            }
                        }
                    }
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    return ChangeApprovalStatus<T>(ModuleId, ZohoApprovalStatus, OrganizationId, AuthToken, ZohoApp, false, ClientId);
                }
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                return "Id: " + ModuleId + " | " + ex.Message;
            }
        }

        /// <summary>
        /// Applies a vendor credit in Zoho Books only. There is no token refresh: any failure is
        /// logged and returned as "Id: {id} | {message}".
        /// </summary>
        public static string ApplyVendorCredit<T>(string ModuleId, object objModule, string OrganizationId,
            string AuthToken = "")
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(eZohoApp.ZohoBooks, null);

            try
            {
                return ZOHO.ZohoAPI.ApplyVendorCredit<T>(ModuleId, objModule, AuthToken, OrganizationId);
            }
            catch (Exception ex)
            {
                SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoBooks, "Id: " + ModuleId);
                return "Id: " + ModuleId + " | " + ex.Message;
            }
        }

        /// <summary>
        /// Applies a landed cost in Zoho Books only, with the same no-refresh error handling as
        /// ApplyVendorCredit.
        /// </summary>
        public static string ApplyLandedCost<T>(string ModuleId, object objModule, string OrganizationId,
            string AuthToken = "")
        {
            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(eZohoApp.ZohoBooks, null);

            try
            {
                return ZOHO.ZohoAPI.ApplyLandedCost<T>(ModuleId, objModule, AuthToken, OrganizationId);
            }
            catch (Exception ex)
            {
                SetException<T>(ex, OrganizationId, string.Empty, eZohoApp.ZohoBooks, "Id: " + ModuleId);
                return "Id: " + ModuleId + " | " + ex.Message;
            }
        }

        /// <summary>
        /// Emails a statement for the record ModuleId, using objZPera for the request options and
        /// obj as the payload.
        /// </summary>
        public static string SendMailStatement<T>(ZPara objZPera, string ModuleId, object obj, List<string> to_mail_ids, string OrganizationId, string AuthToken = "",
            eZohoApp ZohoApp = eZohoApp.ZohoBooks, bool IsRefreshToken = true, int? ClientId = null)
        {
            // Only the count of to_mail_ids is used here: an empty list returns a skip message
            // before any token is fetched or API call made.
            if (to_mail_ids.Count == 0)
            {
                string ret = "Id: " + ModuleId + " | Skipped Due to No Email Address Found";
                return ret;
            }

            if (Validation.zIsNullOrEmpty(AuthToken)) AuthToken = GetAuthToken(ZohoApp, ClientId);

            try
            {
                return ZOHO.ZohoAPI.SendMailStatement<T>(objZPera, ModuleId, obj, AuthToken, OrganizationId, ZohoApp);
            }
            catch (Exception ex)
            {
                if (IsZohoRefreshToken((int)ZohoApp) && IsRefreshToken)
                {
                    if (ClientId == null)
                    {
                        ClientId = BU.GetClientId();
                        if (ClientId == 0)
                        {
                            try
                            {
                                ClientId = GetAuthTokenClientId(new ZohoAuthToken() { AuthToken = AuthToken, eZohoApp = (int)ZohoApp });
                            }
                            catch
                            {
                                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                                return "Id: " + ModuleId + " | " + ex.Message;
                            }
                        }
                    }
                    AuthToken = GetRefreshToken(ZohoApp, ClientId);
                    // The retry passes to_mail_ids again, so it goes through the same empty-list
                    // check.
                    return SendMailStatement<T>(objZPera, ModuleId, obj, to_mail_ids, OrganizationId, AuthToken, ZohoApp, false, ClientId);
                }
                SetException<T>(ex, OrganizationId, string.Empty, ZohoApp, "Id: " + ModuleId);
                return "Id: " + ModuleId + " | " + ex.Message;
            }
        }
        #endregion
    }
}
