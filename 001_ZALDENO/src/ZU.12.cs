/*
 * Wraps calls to a Zoho Analytics and WorkDrive client layer and adds local helpers around them.
 * Analytics rows are written by an upsert that chooses update or create from a criteria string.
 * They are read back as JSON results and turned into DataTables by pairing each row's cells with
 * column_order. WorkDrive folders are looked up by id, then by sanitized name, and created when
 * missing. The PDF helpers render an image onto a page sized to it, or join several files in the
 * temp download folder and can upload the result. The partial class also holds public static lists
 * and configuration strings that any caller can read or reassign.
 */
using ZALDENO.ZOHO;
using ZALDENO.ZOHO.Analytics;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Document = iTextSharp.text.Document;
using Newtonsoft.Json;
using NReco.PdfGenerator;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Utility;
using JU = ZALDENO.JU;
namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// For V2 End Point and Credential Associate Security Using Grant Token Way Insert and Update
        /// </summary>
        /// <param name="ClientId"></param>
        /// <param name="WorkspaceId"></param>
        /// <param name="ReportViewId"></param>
        /// <param name="objNameValue"></param>
        /// <param name="ZAOrgId"></param>
        /// <param name="Criteria"></param>
        /// <returns></returns>
        public static ZAResponseV2 UpsertZAV2(int ClientId, string WorkspaceId, string ReportViewId, dynamic objNameValue, string ZAOrgId, string Criteria = "")
        {
            // ZP carries the target workspace and view id, and names the module from the rows enum
            // value; it is passed as the last argument of both the update and the create call.
            ZPara ZP = new ZPara
            {
                WorkspaceId = WorkspaceId,
                BulkViewId = ReportViewId,
                ModuleName = eZAModuleName.rows.ToString()
            };

            // The payload is an ExpandoObject so that a criteria member exists on it only when a
            // criteria is given; objNameValue becomes its columns member unchanged.
            dynamic rowdata = new System.Dynamic.ExpandoObject();
            rowdata.columns = objNameValue;

            // Starts as a fresh response, but both branches below replace it with the result of
            // the call.
            ZAResponseV2 objRes = new ZAResponseV2();
            // A non-empty Criteria selects the update path, and the criteria text is sent inside
            // the payload next to columns; an empty or default Criteria creates a new row instead.
            if (!Validation.zIsNullOrEmpty(Criteria))
            {
                //For V2 End Point
                rowdata.criteria = Criteria; //like FromTime > '26-Apr-2022 12:20:00' and  FromTime < '26-Apr-2022 12:26:00'
                // The first argument, which the folder rename below uses for a record id, is empty
                // here, so the rows are described only by ZP and the payload.
                objRes = Update<ZAResponseV2>("", rowdata, ZAOrgId, "", eZohoApp.ZohoAnalyticsV2, true, ClientId, ZP);
            }
            else
            {
                //For V2 End Point
                objRes = Create<ZAResponseV2>(rowdata, ZAOrgId, "", eZohoApp.ZohoAnalyticsV2, true, ClientId, ZP);
            }

            // Whatever the client layer returned, including any error message it carries, goes
            // back to the caller unchecked.
            return objRes;
        }

        /// <summary>
        /// For direct use in Scheduler, Service and Other functions Demask Tokens
        /// </summary>
        /// <param name="AdminClientId"></param>
        /// <param name="AdminEmail"></param>
        /// <param name="WorkspaceName"></param>
        /// <param name="ReportName"></param>
        /// <param name="Criteria"></param>
        /// <param name="OrgId"></param>
        /// <returns></returns>
        public static DataTable SelectZAV1(int AdminClientId, string AdminEmail, string WorkspaceName, string ReportName, string Criteria, string OrgId)
        {
            // The query is described by owner email, workspace name, report name and criteria on a
            // ZPara, and OrgId and AdminClientId are forwarded to GetList with the V1 Analytics
            // app.
            AnalyticDataTable tableRes = (new ZPara { OwnerEmailId = AdminEmail, WorkspaceName = WorkspaceName, ReportName = ReportName, criteria = Criteria }).GetList<AnalyticDataTable>(OrgId, false, "", "", 0, 5000, eZohoApp.ZohoAnalytics, true, AdminClientId);
            // Nothing is thrown here: a non-empty ErrorMessage yields an empty DataTable with no
            // columns, so the return value alone does not show whether the query failed or matched
            // nothing.
            if (Validation.zIsNullOrEmpty(tableRes.ErrorMessage))
                return tableRes.response.result.ToDataTable();
            else
            {
                return new DataTable();
            }
        }

        #region Zoho Analytics Function Directly Convert DataTable

        /// <summary>
        /// convert json to data table
        /// </summary>
        /// <param name="Json"></param>
        /// <returns></returns>
        public static DataTable ToDataTable(this string Json)
        {
            // Null or empty JSON returns an empty table before deserialization is attempted.
            if (Validation.zIsNullOrEmpty(Json)) return new DataTable();
            // The JSON must have the response.result shape; its Result is handed to the overload
            // below.
            AnalyticDataTable dt = JU.zDeserializeJSON<AnalyticDataTable>(Json);
            Result objResult = dt.response.result;
            return ToDataTable(objResult);
        }

        /// <summary>
        /// convert result object  to datatable
        /// </summary>
        /// <param name="objResult"></param>
        /// <returns></returns>
        public static DataTable ToDataTable(this Result objResult)
        {
            // Columns.Add with only a name creates string columns, so every cell is stored as
            // text.
            DataTable dt = new DataTable();
            // column_order fixes both the column names and the position of cells in every row:
            // with column_order ["Id","Name"] and a row ["7","Pen"], the row gets Id=7 and
            // Name=Pen. A repeated name in column_order makes Columns.Add throw.
            foreach (string Column in objResult.column_order)
            {
                dt.Columns.Add(Column);
            }
            foreach (List<string> objrow in objResult.rows)
            {
                DataRow dr = dt.NewRow();
                int i = 0;
                // A row shorter than column_order throws on objrow[i]; cells beyond the number of
                // columns are ignored.
                foreach (string columnname in objResult.column_order)
                {
                    dr[columnname] = objrow[i];
                    i = i + 1;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        #endregion

        /// <summary>
        /// Every public property becomes one entry holding its ToString text, or null. Types that
        /// implement IEnumerable, string included, are never recursed into, so a list is stored
        /// through its ToString. The type test lowercases the full type name, and the prefix grows
        /// by one "name_" per nesting level.
        /// </summary>
        public static void ObjToDictionary(object objInput, ref Dictionary<string, string> ColumnValues, string Prefix = "")
        {
            foreach (PropertyInfo pro in objInput.GetType().GetProperties())
            {
                string name = pro.Name;
                object val = pro.GetValue(objInput, null);
                // Properties whose type lives under zaldeno.zoho. are flattened recursively with
                // "name_" prefixes. For example, Address.City becomes "Address_City". Such a
                // nested value must not be null, since GetType is called on it. Dictionary.Add
                // throws if a key is already present, so ColumnValues must not already hold these
                // names.
                if (pro.PropertyType.FullName.ToLower().Contains("zaldeno.zoho.") && !typeof(System.Collections.IEnumerable).IsAssignableFrom(pro.PropertyType))
                    ObjToDictionary(val, ref ColumnValues, Prefix + name + "_");//is custom object
                else
                    ColumnValues.Add(Prefix + name, val != null ? val.ToString() : null);
            }
        }

        /// <summary>
        /// Each ZPeoplePara is serialized to JSON without null or default-valued members, and the
        /// pieces are joined with "|", so two items give "{...}|{...}". A null or empty list leaves
        /// zpara.searchParams as it was, and a null zpara is replaced by a new one.
        /// </summary>
        public static ZPara GetPeopleZPara(ZPara zpara, List<ZPeoplePara> lstZPeoplePara)
        {
            if (zpara == null) zpara = new ZPara();
            string searchParams = "";
            if (lstZPeoplePara != null)
            {
                foreach (ZPeoplePara obj in lstZPeoplePara)
                {
                    // The separator goes before every item except the first, judged by whether
                    // searchParams is still empty.
                    searchParams += Validation.zIsNullOrEmpty(searchParams) ? "" : "|";
                    searchParams += JsonConvert.SerializeObject(obj, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
                }
            }
            if (!Validation.zIsNullOrEmpty(searchParams)) zpara.searchParams = searchParams;
            return zpara;
        }

        /// <summary>
        /// Get Workdrive Folder for not exists then create new folder
        /// </summary>
        /// <param name="FolderName"></param>
        /// <param name="ParentId"></param>
        /// <param name="FolderId"></param>
        /// <param name="OrganizationId"></param>
        /// <param name="ClientId"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public static ZOHO.WorkDrive.WorkDriveFiles GetOrCreateWorkDriveFolder(string FolderName, string ParentId, string FolderId, string OrganizationId, int? ClientId, ref string ErrorMsg, bool IsCreateFolder = true)
        {
            // When listing fails, this empty object is returned with ErrorMsg set, so callers must
            // check ErrorMsg rather than the returned object.
            ZOHO.WorkDrive.WorkDriveFiles obj = new ZOHO.WorkDrive.WorkDriveFiles();
            // The children of ParentId are fetched once, and both searches below run over that
            // single list.
            ZOHO.WorkDrive.WorkDriveFileList objFolderList = (new ZPara { URLParentId = ParentId, URLParentName = "files" }).GetList<ZOHO.WorkDrive.WorkDriveFileList>(OrganizationId, false, "", "", 0, 5000, eZohoApp.ZohoWorkDrive, true, ClientId);
            if (!Validation.zIsNullOrEmpty(objFolderList.ErrorMessage)) ErrorMsg = objFolderList.ErrorMessage;
            else
            {
                bool IsFound = false;
                // An explicit FolderId wins: a child with that exact id is returned even if its
                // name differs from FolderName.
                if (!Validation.zIsNullOrEmpty(FolderId))
                {
                    List<ZOHO.WorkDrive.WorkDriveFiles> lstFolders = objFolderList.data.Where(o => o.id == FolderId).ToList();
                    if (lstFolders.Count > 0)
                    {
                        IsFound = true;
                        obj = lstFolders[0];
                    }
                }

                if (!IsFound)
                {
                    // Each child's name goes through ReplaceCharacterForWorkDriveFolder before an
                    // ordinal, case-sensitive comparison, so FolderName must already be in that
                    // sanitized form; the first match is taken.
                    List<ZOHO.WorkDrive.WorkDriveFiles> lstFolders = objFolderList.data.Where(o => ReplaceCharacterForWorkDriveFolder(o.attributes.name) == FolderName).ToList();
                    if (lstFolders.Count > 0)
                        obj = lstFolders[0];
                    else if (IsCreateFolder)
                    {
                        // Creation errors reach ErrorMsg through CreateWorkDriveFolder. With
                        // IsCreateFolder false, a missing folder sets ErrorMsg to "<FolderName>
                        // Folder Not Found." and the empty object is returned.
                        obj = CreateWorkDriveFolder(FolderName, ParentId, OrganizationId, ClientId, ref ErrorMsg);
                    }
                    else
                        ErrorMsg = FolderName + " Folder Not Found.";
                }
            }
            return obj;
        }

        public static ZOHO.WorkDrive.WorkDriveFiles CreateWorkDriveFolder(string FolderName, string ParentId, string OrganizationId, int? ClientId, ref string ErrorMsg)
        {
            // The request body wraps a "files" typed record whose attributes carry the new name
            // and the parent id.
            ZOHO.WorkDrive.WorkDriveCreateFolder objPara = new ZOHO.WorkDrive.WorkDriveCreateFolder
            {
                data = new ZOHO.WorkDrive.WorkDriveFiles()
                {
                    type = "files",
                    attributes = new ZOHO.WorkDrive.Attributes()
                    {
                        name = FolderName,
                        parent_id = ParentId
                    }
                }
            };
            //for folder create
            ZOHO.WorkDrive.WorkDriveFiles objFolder = objPara.Create<ZOHO.WorkDrive.WorkDriveFiles>(OrganizationId, "", eZohoApp.ZohoWorkDrive, true, ClientId, null, false);
            // ErrorMsg is written only on failure, so a message already in it from an earlier call
            // survives a successful create.
            if (!Validation.zIsNullOrEmpty(objFolder.ErrorMessage)) ErrorMsg = objFolder.ErrorMessage;
            return objFolder;
        }

        public static ZOHO.WorkDrive.WorkDriveFiles RenameWorkDriveFolder(string FolderId, string FolderName, string OrganizationId, int? ClientId, ref string ErrorMsg)
        {
            // Same body shape as creation but without parent_id; only the new name is sent, and
            // FolderId is passed separately to Update as the record to change.
            ZOHO.WorkDrive.WorkDriveCreateFolder objPara = new ZOHO.WorkDrive.WorkDriveCreateFolder
            {
                data = new ZOHO.WorkDrive.WorkDriveFiles()
                {
                    type = "files",
                    attributes = new ZOHO.WorkDrive.Attributes()
                    {
                        name = FolderName
                    }
                }
            };
            //for folder rename
            ZOHO.WorkDrive.WorkDriveFiles objFolder = Update<ZOHO.WorkDrive.WorkDriveFiles>(FolderId, objPara, OrganizationId, "", eZohoApp.ZohoWorkDrive, true, ClientId, null);
            // As with creation, ErrorMsg is overwritten only when the response carries an error.
            if (!Validation.zIsNullOrEmpty(objFolder.ErrorMessage)) ErrorMsg = objFolder.ErrorMessage;
            return objFolder;
        }

        /// <summary>
        /// Slashes and the pipe become commas; newline, colon, question mark, asterisk and angle
        /// brackets are dropped; a double quote becomes a space. For example, "A/B: C?" becomes
        /// "A,B C". Null or empty input comes back as given, and only "\n" is removed, not "\r".
        /// </summary>
        public static string ReplaceCharacterForWorkDriveFolder(string input)
        {
            if (Validation.zIsNullOrEmpty(input)) return input;
            input = input.Replace("\n", string.Empty);
            input = input.Replace("\\", ",");
            input = input.Replace("/", ",");
            input = input.Replace(":", string.Empty);
            input = input.Replace("?", string.Empty);
            input = input.Replace("*", string.Empty);
            input = input.Replace("<", string.Empty);
            input = input.Replace(">", string.Empty);
            input = input.Replace("|", ",");
            input = input.Replace('"', ' ');
            return input;
        }

        /// <summary>
        /// Copies every page of each listed file, in list order, into one PDF named FileName in the
        /// temp download folder, and returns its virtual path. Input and output paths are mapped
        /// through HttpContext.Current, so a live request context is required.
        /// </summary>
        public static string BRIRATRAMergePdfOrUploadToWD(List<string> lstPdfFilesPath, string FileName, string ParentFolderId, string OrgId, int ClientId, bool Upload = false)
        {
            PdfReader reader = null;
            Document sourceDocument = null;
            PdfCopy pdfCopyProvider = null;
            PdfImportedPage importedPage;

            string MergePdfFilesPath = BU.GettempDownloadPath() + "/" + FileName;
            string CilentMergePdfFilesPath = HttpContext.Current.Server.MapPath(MergePdfFilesPath);
            // Any earlier file of this name is removed, so repeated calls with the same FileName
            // replace the previous merge.
            if (File.Exists(CilentMergePdfFilesPath)) File.Delete(CilentMergePdfFilesPath);
            sourceDocument = new Document();

            // PdfCopy must be bound to the document and its output stream before Open is called,
            // and it writes the merged file through that stream.
            pdfCopyProvider = new PdfCopy(sourceDocument, new System.IO.FileStream(CilentMergePdfFilesPath, System.IO.FileMode.Create));

            sourceDocument.Open();

            try
            {
                //Iterate through all pdf documents
                for (int lstIndex = 0; lstIndex < lstPdfFilesPath.Count; lstIndex++)
                {
                    var itFileName = HttpContext.Current.Server.MapPath(lstPdfFilesPath[lstIndex]);
                    //Create pdf Reader for file
                    reader = new iTextSharp.text.pdf.PdfReader(itFileName);
                    int pages = reader.NumberOfPages;

                    //Create page object
                    for (int i = 1; i <= pages; i++)
                    {
                        importedPage = pdfCopyProvider.GetImportedPage(reader, i);
                        pdfCopyProvider.AddPage(importedPage);
                    }
                    // Each reader is closed once its pages are copied, before the next input is
                    // opened.
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure on any input is logged with its message and then rethrown to the
                // caller.
                FileWriteD.Log("PDFFileName", true, true, "Exception MergePdf", ex.Message);
                throw ex;
            }
            // The document is closed first and the copy provider after it, once all inputs are in,
            // so the file is complete on disk before any upload reads it.
            sourceDocument.Close();
            //at the end save the output file
            pdfCopyProvider.Close();
            try
            {
                // Upload runs only when requested. A first attempt that reports an ErrorMessage is
                // repeated once with the same arguments, and the second result is not examined.
                if (Upload)
                {
                    ZOHO.WorkDrive.WorkDriveUploadFile objrup = UploadFileToWorkDrive<ZOHO.WorkDrive.WorkDriveUploadFile>(ParentFolderId, FileName, CilentMergePdfFilesPath, true, OrgId, "", ClientId);
                    if (!Validation.zIsNullOrEmpty(objrup.ErrorMessage))
                    {
                        objrup = UploadFileToWorkDrive<ZOHO.WorkDrive.WorkDriveUploadFile>(ParentFolderId, FileName, CilentMergePdfFilesPath, true, OrgId, "", ClientId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Upload exceptions are logged and swallowed, so the merged file's path is still
                // returned when uploading fails.
                FileWriteD.Log("PDFFileName", true, true, "Exception Upload MergePdf", ex.Message);
            }
            return MergePdfFilesPath;
        }

        /// <summary>
        /// Convert HTML to PDF
        /// </summary>
        /// <param name="ImageFilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static string BRIRATRAConvertHTMLToPDF(string ImageFilePath, string FileName)
        {
            // A fixed HTML template is loaded; the image's URI replaces ##ImageFilePath## and
            // every ##PageBreak## marker is removed.
            var htmlContent = File.ReadAllText(HttpContext.Current.Server.MapPath("~/EmailTemplate/BRIRATRA/ProductPDF.html"));
            htmlContent = htmlContent.Replace("##ImageFilePath##", BU.GetFileURI(ImageFilePath));
            htmlContent = htmlContent.Replace("##PageBreak##", "");
            // The image is opened only so that its size can set the page height, and it is
            // disposed before returning.
            System.Drawing.Image img = System.Drawing.Image.FromFile(HttpContext.Current.Server.MapPath(ImageFilePath));
            var pdfConverter = new HtmlToPdfConverter();
            pdfConverter.Margins = new PageMargins { Top = 0, Bottom = 0, Left = 0, Right = 0 };
            pdfConverter.PageWidth = 208;
            // The page height keeps the image's aspect ratio against a width of 208, with 3 taken
            // off the image width: an 800×600 image gives 208 × 600 / 797 ≈ 156.59.
            pdfConverter.PageHeight = 208f * img.Height / (img.Width - 3f);
            var pdfBytes = new byte[0];
            try
            {
                // If generation throws, the error is logged and pdfBytes stays a zero-length
                // array, which is still written to the path below.
                pdfBytes = pdfConverter.GeneratePdf(htmlContent);
            }
            catch (Exception ex)
            {
                FileWriteD.Error("PDFFileName", true, true, "Exception GeneratePdf", ex.Message, ex.Source, ex.StackTrace);
            }
            string BasePath = BU.GettempDownloadPath() + "/" + FileName;
            string FilePath = HttpContext.Current.Server.MapPath(BasePath);
            // A file already at this path is deleted before the new bytes are written.
            if (File.Exists(FilePath)) File.Delete(FilePath);
            try
            {
                File.WriteAllBytes(FilePath, pdfBytes);
            }
            catch (Exception ex)
            {
                // Write failures are logged, not thrown, so the path is returned even when no file
                // was written.
                FileWriteD.Log("PDFFileName", true, true, "Exception WriteAllBytes", ex.Message);
            }
            img.Dispose();
            // Returns the virtual path under the temp download folder, in the same form as the
            // merge helper.
            return BasePath;
        }

        /// <summary>
        /// Static lists live for the whole application domain and are shared by every request and
        /// thread that reaches them.
        /// </summary>
        public static List<int> lstExecutingCF = new List<int>();
        private static List<int> _lstExecutingCF = new List<int>();
        public static List<string> lstInvoiceId = new List<string>();
        /// <summary>
        /// These organisation ids, tokens, client settings and folder ids are plain public static
        /// strings, so code anywhere in the process can read or reassign them.
        /// </summary>
        public static string BRARETECOrgId = "YOUR_ORG_ID";
        public static string OBVENIAOrgId = "YOUR_ORG_ID";
        public static string Calviria_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string Calviria_AuthToken_Inventory = "YOUR_INVENTORY_AUTH_TOKEN";
        public static string Calviria_AuthToken_Analytics = "YOUR_ANALYTICS_AUTH_TOKEN";
        public static string TorlaNoOrgId = "YOUR_ORG_ID";
        public static string TorlaNo_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string DemoOrgId = "YOUR_ORG_ID";
        public static string Demo_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string Demo_AuthToken_Inventory = "YOUR_INVENTORY_AUTH_TOKEN";
        public static string SalesOrgId = "YOUR_ORG_ID";
        public static string InfoOrgId = "YOUR_ORG_ID";
        public static string Sales_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string Sales_AuthToken_Inventory = "YOUR_INVENTORY_AUTH_TOKEN";
        public static string Sales_AuthToken_Analytics = "YOUR_ANALYTICS_AUTH_TOKEN";
        public static string User1OrgId = "YOUR_ORG_ID";
        public static string User1_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string User1_AuthToken_Inventory = "YOUR_INVENTORY_AUTH_TOKEN";
        public static string User1_AuthToken_Analytics = "YOUR_ANALYTICS_AUTH_TOKEN";
        public static string SolmefenOrgId = "YOUR_ORG_ID";
        public static string FenvilioOrgId = "YOUR_ORG_ID";
        public static string Solmefen_AuthToken_Books = "YOUR_BOOKS_AUTH_TOKEN";
        public static string Solmefen_AuthToken_Inventory = "YOUR_INVENTORY_AUTH_TOKEN";
        public static string TALDERIOIndiaOrgId = "YOUR_ORG_ID";
        public static string TALDERIOPharmaLimitedOrgId = "YOUR_ORG_ID";
        public static string TALDERIOPharmaLLCOrgId = "YOUR_ORG_ID";
        public static string BRIRATRAVendorCatalogFolderId = "24pncc844e9e15b7f43129a83bcea93fcb0dc";
        public static string BRIRATRASalesCatalogFolderId = "24pncbccff711f9094c4097d91e3caa4fa374";
        public static string BRIRATRASalesCatalogNewFolderId = "3bqd7c65ba7e6f48141bda5d0ac99c5a87169";
        public static string BRIRATRASalesInHandStockFolderId = "dcywx7cdc6e04e6c3474cbab92abfc4d6f88e";
        public static string BRIRATRASalesNoStockFolderId = "dcywxdff1216390ab4d09ad0221f7c2dabdfa";
        public static string TalreviaZohoClientIdForCom = "YOUR_CLIENT_ID";
        public static string TalreviaClientSecretForCom = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// Zoho's accounts (OAuth) server; the India data centre's is the same with zoho.in.
        /// </summary>
        public static string AccountsURL = "https://accounts.zoho.com";
        /// <summary>
        /// Zoho Books' web host, where item documents and images are downloaded from (zoho.in for India).
        /// </summary>
        public static string BooksWebURL = "https://books.zoho.com/";
        /// <summary>
        /// These lookup lists start empty and, being static, hold whatever is put in them for the
        /// life of the process.
        /// </summary>
        public static List<ChartOfAccount> lstChartOfAccountLocal = new List<ChartOfAccount>();
        public static List<Category> lstCategoryLocal = new List<Category>();
        public static List<Warehouse> lstWarehouseLocal = new List<Warehouse>();
        public static List<Tax> lstTaxLocal = new List<Tax>();
        public static List<Tax> lstOtherTaxLocal = new List<Tax>();
        public static List<NameId> lstClientCountryCodeLocal = new List<NameId>();
        public static int WALogRecordPPage = 500;
    }
}
