/*
 * Fetches analytics data for one client through GetList and returns it as a JSON string. For bulk
 * exports the first response carries a job id, and the job is then polled until its response is
 * neither null nor a failure. Any exception, including a job that is still failing, mails a report
 * to support and then runs the whole fetch once more by recursion.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Security.Policy;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace ZALDENO
{
    public static partial class ZU
    {
        #region "Handling v2 data"
        public static string SelectZAV2JSon(int ClientId, string WorkspaceId, string BulkViewId, string Criteria, string ZAOrgId, ZALDENO.eZAModuleName ZAModuleName = eZAModuleName.reportdata, int RefetchCount = 0)
        {
            #region "v2 code"
            // Incremented before use, so a first call with the default 0 runs as 1; the retry in
            // the catch passes 1, which becomes 2 and stops any further retry.
            RefetchCount++;
            ZOHO.ZPara para = new ZOHO.ZPara()
            {
                WorkspaceId = WorkspaceId,
                BulkViewId = BulkViewId,
                criteria = Criteria,
                ZAnalyticsOrgId = ZAOrgId,
                ModuleName = ZAModuleName.ToString(),
            };
            dynamic lstGetAnalyticData = GetList<dynamic>(para, ZAOrgId, false, "", "", 0, 5000, ZALDENO.eZohoApp.ZohoAnalyticsV2, true, ClientId);
            dynamic tempData = lstGetAnalyticData;
            int xctr = 0;
            dynamic tempData2 = null;
            try
            {
                // A failed fetch (no data) is handled by the catch below: support mail, one retry.
                tempData2 = lstGetAnalyticData.data;
                #region done for data sources
                // For the data-sources module the payload sits one level deeper, under
                // dataSources.
                if (ZAModuleName == ZALDENO.eZAModuleName.datasources)
                    tempData2 = tempData2.dataSources;
                #endregion
                if (ZAModuleName == ZALDENO.eZAModuleName.bulkdata)
                {
                    // The first bulk response holds only the export job id; clearing BulkViewId
                    // and criteria makes the later GetList calls ask for that job's result by
                    // ExportJobId.
                    para.ExportJobId = tempData2.jobId;
                    para.BulkViewId = "";
                    para.criteria = "";
                    string textResponse;
                    #region "check job status and get actual report/bulkviewid"                    
                    System.Threading.Thread.Sleep(3000);
                    tempData = GetList<dynamic>(para, ZAOrgId, false, "", "", 0, 5000, ZALDENO.eZohoApp.ZohoAnalyticsV2, true, ClientId);

                    textResponse = JsonConvert.SerializeObject(tempData);
                    // xctr starts at 0 and the loop breaks only once it passes 60, so there are at
                    // most 61 polls four seconds apart after the first three-second wait.
                    int MaxRetry = 60;
                    // Failure is found by substring match: the serialized response must contain
                    // both "status" and "failure" anywhere in its text.
                    while (tempData == null || (textResponse.Contains("status") && textResponse.Contains("failure")))
                    {
                        if ((xctr <= MaxRetry) == false) break;
                        System.Threading.Thread.Sleep(4000);
                        tempData = GetList<dynamic>(para, ZAOrgId, false, "", "", 0, 5000, ZALDENO.eZohoApp.ZohoAnalyticsV2, true, ClientId);
                        textResponse = JsonConvert.SerializeObject(tempData);
                        xctr++;
                    }
                    // A job still failing after the last poll goes to the catch, as a failed fetch does.
                    if (tempData == null || (textResponse.Contains("status") && textResponse.Contains("failure")))
                        throw new Exception("Export job failed");
                    tempData2 = tempData.data;
                    #endregion
                }
                
                string json = JsonConvert.SerializeObject(tempData2);
                return json;
            }
            catch (Exception ex)
            {
                try
                {
                    string Res = "";
                    // The client name is only added to the mail subject; if no client row is
                    // found, the subject carries just the id.
                    List<ZALDENO.Client> lstCl = ZALDENO.DX.SelectList<ZALDENO.Client>(new ZALDENO.Client() { ClientId = ClientId });
                    string MailHeader = "ZA Fetch Data (SelectZAV2JSon) | ClientId:" + ClientId;
                    if (lstCl.Count > 0) MailHeader += " | Client:" + lstCl[0].ClientName;

                    string ZAError = "Error:" + ex.Message +
                        "\n\nlstGetAnalyticJob:" + JsonConvert.SerializeObject(lstGetAnalyticData) +
                        "\n\n\nlstGetAnalyticData: " + JsonConvert.SerializeObject(tempData) +
                        "\n\nWorkspaceId: " + WorkspaceId + "\n\nReportViewId: " + BulkViewId + "\n\nRetryCount: " + xctr;
                    // Errors from building or sending this mail are swallowed, so the retry below
                    // still runs.
                    ZALDENO.BU.SendMail("support@mailhost.example", MailHeader, ZAError, "", false, ref Res, "0", ZALDENO.eMailBoxFor.Personal, "");
                }
                catch { }

                if (RefetchCount <= 1)
                {
                    return SelectZAV2JSon(ClientId, WorkspaceId, BulkViewId, Criteria, ZAOrgId, ZAModuleName, RefetchCount);
                }
                else
                {
                    // On the second failure this is the first response or the last poll result,
                    // serialized; a null value gives "null" rather than an exception.
                    return JsonConvert.SerializeObject(tempData);
                }
            }
            #endregion
        }
        #endregion
    }
}
