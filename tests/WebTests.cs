/*
 * Exercises the library's helpers: URLs, file paths, uploads, temp files, exports, sheet import,
 * PDFs, amounts in words, API calls, messages, cookies, paging and small converters. Most run
 * inside a request through Web.Run; the rest run directly where no request is needed. Files are
 * set up and checked under Web.AppDir, which the request sees as ~/, and in the folder beside it
 * named for the static site, where uploads are mirrored. File1 and Posted work as a pair: File1
 * posts a file under the field name fu, and Posted adds a FileUpload with that ID to the page
 * inside the request. Web.Run sends the cookies one request set on the next, and some tests depend
 * on that.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZALDENO;
using Xunit;

namespace Tests
{
    /// <summary>The library's web jobs, each run inside a request through tests/Web.cs.</summary>
    public class WebTests
    {
        /// <summary>
        /// Maps a path relative to the application root to the folder on disk that the request sees
        /// as ~/.
        /// </summary>
        static string App(string path) => Path.Combine(Web.AppDir, path);
        /// <summary>
        /// The field name fu must match the ID that Posted gives its FileUpload.
        /// </summary>
        static Dictionary<string, Tuple<string, byte[]>> File1(string name, byte[] bytes) =>
            new Dictionary<string, Tuple<string, byte[]>> { { "fu", Tuple.Create(name, bytes) } };
        /// <summary>
        /// Works only inside a request, because it adds the control to the current page's form;
        /// that is where the posted field fu is read as this control's file.
        /// </summary>
        static FileUpload Posted()
        {
            var fu = new FileUpload { ID = "fu" };
            ((Page)HttpContext.Current.Handler).Form.Controls.Add(fu);
            return fu;
        }

        [Fact]
        public void UrlsComeFromTheRequestAndTheDevelopmentMarker()
        {
            var v = (string[])Web.Run(() =>
            {
                string[] live = { BU.CheckDevelopeMode().ToString(), BU.StaticFilePath, BU.GetRootURI(), BU.GetFileURI("~/Upload/a.jpg"),
                    BU.GetFileURI("../Upload/a.jpg"), ZU.GetCurrentURL(), BU.ServerTimeZoneName };
                BU.IsDevelopeMode = true;
                string dev = BU.StaticFilePath;
                BU.IsDevelopeMode = false;
                return live.Concat(new[] { dev }).ToArray();
            }).Value;
            // Inside the request, root and file URLs take the request's host with https, and
            // GetCurrentURL uses http. StaticFilePath keeps the configured host until development
            // mode is on.
            Assert.Equal(new[] { "False", "https://talrevia.example/", "https://127.0.0.1/", "https://127.0.0.1/Upload/a.jpg",
                "https://127.0.0.1/Upload/a.jpg", "http://127.0.0.1/", TimeZone.CurrentTimeZone.StandardName, "https://127.0.0.1/" }, v);
            // Outside a request the configured hosts are used.
            Assert.Equal("https://talrevia.example/", BU.StaticFilePath);
            // Outside a request GetCurrentURL falls back to AddOnURL.
            Assert.Equal(BU.AddOnURL, ZU.GetCurrentURL());
        }

        [Fact]
        public void PathsMapUnderTheApplicationAndAMissingThumbnailIsMadeFromItsOriginal()
        {
            // Only the original is put in place. The thumbnail folder stays empty, so the first
            // CheckFileExist is False and GetFilePath with true as its last argument makes the
            // thumbnail.
            Directory.CreateDirectory(App("Upload/ClientProfile/Original"));
            File.Copy(App("SystemImages/Blank.jpg"), App("Upload/ClientProfile/Original/ClientProfile_5.jpg"), true);
            var v = (string[])Web.Run(() =>
            {
                // Order matters. The first CheckFileExist runs before GetFilePath(..., true) makes
                // the thumbnail and the second runs after it, so the pair reads False, then True.
                // Id 6 has no original, and its path comes back as the ClientProfile system image.
                string[] paths = { BU.GetFolderPath(true, ePhotoSize.W100xH100, eFolder.ClientProfile), BU.GetFolderPath(false, ePhotoSize.Original, eFolder.ClientProfile),
                    BU.CheckFileExist(true, ePhotoSize.W100xH100, eFolder.ClientProfile, "5").ToString(),
                    BU.GetFilePath(true, ePhotoSize.W100xH100, eFolder.ClientProfile, "5", true),
                    BU.CheckFileExist(true, ePhotoSize.W100xH100, eFolder.ClientProfile, "5").ToString(),
                    BU.GetFilePath(false, ePhotoSize.W100xH100, eFolder.ClientProfile, "5", ".jpg"),
                    BU.GetFilePath(true, ePhotoSize.W100xH100, eFolder.ClientProfile, "6", true),
                    BU.GetSystemImage(eSystemImage.Blank), BU.GetSystemImagePath(), BU.GetExcelTemplatePath("60001"), BU.GetExcelTemplatePath(""),
                    BU.GettempDownloadPath(), BU.GetLogFilesPath(), BU.GetSMSExcelPath(), BU.GetSystemReportPath(false),
                    BU.GetSystemReportPath(true) };
                var dt = new DataTable();
                dt.Columns.Add("Id");
                dt.Rows.Add("5");
                // AddPhotoColumn adds a CS.Photo column holding an img tag for each row's Id.
                BU.AddPhotoColumn(ref dt, "Id", eFolder.ClientProfile);
                return paths.Concat(new[] { (string)dt.Rows[0][CS.Photo] }).ToArray();
            }, clientId: 12).Value;
            // GetExcelTemplatePath with an empty id returns empty. The SMSExcel folder is named
            // for the signed-in client, 12.
            Assert.Equal(new[] { "~/Upload/ClientProfile/W100xH100", "../Upload/ClientProfile/Original", "False",
                "https://127.0.0.1/Upload/ClientProfile/W100xH100/ClientProfile_5.jpg", "True",
                "../Upload/ClientProfile/W100xH100/ClientProfile_5.jpg", "https://talrevia.example/SystemImages/ClientProfile.jpg",
                "https://talrevia.example/SystemImages/Blank.jpg", "https://talrevia.example/SystemImages/", "~/Upload/ExcelTemplate/60001", "",
                "~/tempDownload", "~/LogFiles", "~/Upload/SMSExcel/12", "SystemReport/HTMLReport/" }, v.Take(15));
            // v[15] is GetSystemReportPath(true), a folder on disk, so it is checked by the
            // Report.html inside it rather than by value.
            Assert.True(File.Exists(Path.Combine(v[15], "Report.html")));
            Assert.Contains("src='https://127.0.0.1/Upload/ClientProfile/W100xH100/ClientProfile_5.jpg'", v[16]);
            // The path getters create their folders as they are called.
            foreach (string dir in new[] { "Upload/ExcelTemplate/60001", "tempDownload", "LogFiles", "Upload/SMSExcel/12" })
                Assert.True(Directory.Exists(App(dir)), dir);
            // The thumbnail is made at its size and mirrored to the static site beside the admin site.
            using (var thumb = System.Drawing.Image.FromFile(App("Upload/ClientProfile/W100xH100/ClientProfile_5.jpg")))
                Assert.Equal(new[] { 100, 100 }, new[] { thumb.Width, thumb.Height });
            Assert.True(File.Exists(Web.AppDir.Replace("admin.talrevia.example", "talrevia.example") + "/Upload/ClientProfile/W100xH100/ClientProfile_5.jpg"));
        }

        [Fact]
        public void UploadsAreSavedWithThumbnailsAndMirroredAndADeletedOriginalIsKept()
        {
            // Root of the mirror in the folder named for the static site, beside the application
            // folder.
            string site = Web.AppDir.Replace("admin.talrevia.example", "talrevia.example") + "/Upload/ClientProfile/";
            byte[] jpg = File.ReadAllBytes(Path.Combine(Hosts.RepoDir, "001_ZALDENO/Web/SystemImages/Blank.jpg"));
            // UploadFile returns the saved file's extension with its case kept.
            Func<object> upload = () => BU.UploadFile(Posted(), new List<UploadPhoto>(), eFolder.ClientProfile, "7", true);
            Assert.Equal(".JPG", Web.Run(upload, files: File1("photo.JPG", jpg)).Value);
            foreach (string file in new[] { "Original/ClientProfile_7.JPG", "W100xH100/ClientProfile_7.JPG" })
            {
                Assert.True(File.Exists(App("Upload/ClientProfile/" + file)), file);
                Assert.True(File.Exists(site + file), file);
            }
            // A second upload moves the first to Deleted; photos already on the server are copied in as the list names them.
            Web.Run(upload, files: File1("photo.JPG", jpg));
            // With a null FileUpload, the listed image is copied in under control id 8.
            // CreateThumbnailImage for 9, which has no original, returns false.
            Assert.Equal(false, Web.Run(() =>
            {
                BU.UploadFile(null, new List<UploadPhoto> { new UploadPhoto { ControlId = "8", ImagePath = "~/SystemImages/Blank.jpg" } }, eFolder.ClientProfile, "", true);
                return BU.CreateThumbnailImage(eFolder.ClientProfile, "9");
            }).Value);
            // The second upload moved the first file to Deleted, keeping its name and adding a
            // suffix after an underscore.
            Assert.Single(Directory.GetFiles(App("Upload/ClientProfile/Original/Deleted"), "ClientProfile_7_*"));
            Assert.True(File.Exists(App("Upload/ClientProfile/W100xH100/ClientProfile_8.jpg")));
            // The source of the copied photo stays where it was.
            Assert.True(File.Exists(App("SystemImages/Blank.jpg")));

            // DeleteImage removes the original, the thumbnail and both mirrored copies, and keeps
            // one copy in Deleted.
            Web.Run(() => { BU.DeleteImage(eFolder.ClientProfile, "8"); return null; });
            Assert.False(File.Exists(App("Upload/ClientProfile/Original/ClientProfile_8.jpg")));
            Assert.False(File.Exists(App("Upload/ClientProfile/W100xH100/ClientProfile_8.jpg")));
            Assert.False(File.Exists(site + "W100xH100/ClientProfile_8.jpg") || File.Exists(site + "Original/ClientProfile_8.jpg"));
            Assert.Single(Directory.GetFiles(App("Upload/ClientProfile/Original/Deleted"), "ClientProfile_8_*.jpg"));
        }

        [Fact]
        public void FileTypesAndMediaHtml()
        {
            // The dot may be missing and case doesn't matter, so .MP4 and .f4p both give 1. An
            // empty extension gives 5, as .zip does.
            Assert.Equal(new[] { 1, 1, 2, 3, 4, 5, 6, 7, 5 }, new[] { ".MP4", ".f4p", "png", ".csv", ".wav", ".zip", ".pdf", "url", "" }.Select(BU.GeteFileType));
            Assert.Equal("<i class='fa fa-file-pdf-o'></i>", BU.GetFileTypeIcon(".pdf"));
            Assert.Equal("<i class='fa fa-file'></i>", BU.GetFileTypeIcon(".zip"));
            // .mp4 has no icon image of its own and gets the document image.
            Assert.Equal("https://talrevia.example/SystemImages/Document.jpg", BU.GetFileTypeImage(".mp4"));
            // IsImage accepts .JPEG in upper case but not .gif or .bmp. GIFs are recognised by
            // IsGIFImage, which also accepts .GIFV.
            Assert.Equal(new[] { true, false, false }, new[] { "a.JPEG", "a.gif", "a.bmp" }.Select(BU.IsImage));
            Assert.True(BU.IsVideo("a.MOV") && BU.IsGIFImage("a.GIFV") && !BU.IsGIFImage("a.png"));
            Assert.Equal("<video id='video' src='v.mp4' type='video/mp4' loop controls autoplay class='videotag'></video>", BU.getVideoString("v.mp4", true));
            Assert.Equal("<audio controls  id='audio' class='audiotag' src='a.mp3'></audio>", BU.getAudioString("a.mp3", false));
            Assert.Equal("<iframe src='d.pdf' id='pdf' class='pdftag' />", BU.getPDFView("d.pdf"));
        }

        [Fact]
        public void TempFilesHoldTablesForLaterRequestsAndOldOnesAreCleared()
        {
            // The two files fall either side of the age limit: the one 11 days old is cleared and
            // the one 9 days old is kept.
            Directory.CreateDirectory(App("tempDownload"));
            File.WriteAllText(App("tempDownload/old.txt"), "");
            File.SetLastWriteTime(App("tempDownload/old.txt"), DateTime.Today.AddDays(-11));
            File.WriteAllText(App("tempDownload/recent.txt"), "");
            File.SetLastWriteTime(App("tempDownload/recent.txt"), DateTime.Today.AddDays(-9));
            Web.Run(() =>
            {
                var dt = new DataTable();
                dt.Columns.Add("Item");
                dt.Columns.Add("Qty");
                dt.Rows.Add("Pen", "2");
                // Writing a table is what clears the old file.
                BU.SetDataToLocalFile(dt, "items.txt");
                return null;
            });
            Assert.False(File.Exists(App("tempDownload/old.txt")));
            Assert.True(File.Exists(App("tempDownload/recent.txt")));
            // A later request reads the table back by its file name alone, because the file lives
            // under tempDownload.
            var r = Web.Run(() =>
            {
                DataTable dt = BU.GetDataFromLocalFile("items.txt");
                BU.DownloadXMLFile("<ENVELOPE/>", "v.xml");
                return dt;
            });
            Assert.Equal(new[] { "Pen", "2" }, ((DataTable)r.Value).Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Equal("<ENVELOPE/>", File.ReadAllText(App("tempDownload/v.xml")));
            // DownloadXMLFile writes the file and registers a script that opens DownloadFile.aspx
            // with the file's name.
            Assert.Contains("OpenNewWindow('DownloadFile.aspx?FileName=v.xml');", r.Body);
        }

        [Fact]
        public void TablesExportAsSeparatedText()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xls_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Note");
            // The cell holds a quote, a tab and CR LF. The expected file drops the quote and the
            // tab and turns the line break into two spaces ('a\tb\r\nc' becomes 'ab  c'); the
            // braces stay.
            dt.Rows.Add("\"Pen", "a\tb\r\nc {x}");
            // DBNull becomes an empty cell and the spaces around ' ok ' are trimmed.
            dt.Rows.Add(DBNull.Value, " ok ");
            // One overload takes a base name and a folder and adds .xls; the other takes a full
            // path and a separator. Both write the same text.
            Assert.True(BU.ExportToExcel("items", dir, dt));
            Assert.True(BU.ExportToExcel(dir + "/same.xls", dt, eSaperator.Tab));
            // Each row ends in \n, and one extra blank line closes the file.
            Assert.Equal("Name\tNote\nPen\tab  c {x}\n\tok\n\n", File.ReadAllText(dir + "/items.xls"));
            Assert.Equal(File.ReadAllText(dir + "/items.xls"), File.ReadAllText(dir + "/same.xls"));
            string error = "";
            // A missing folder makes the export fail and fills error; the || checks both in one
            // assertion.
            Assert.False(BU.ExportToExcel("items", dir + "/missing", dt, ref error) || error == "");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PostedSheetsAreReadCheckedAndReported()
        {
            // The all-empty row is dropped, while Ink, whose Qty is empty, is kept, giving three
            // rows.
            byte[] csv = Encoding.UTF8.GetBytes("Name,Qty\nPen,2\n,\nInk,\nPen,5\n");
            var r = Web.Run(() =>
            {
                var dt = new DataTable();
                bool ok = BU.IsValidExcelFile(Posted(), ref dt, 2, "items");
                string repeated = "";
                // Looks for 'Pen' in column 0 and finds it twice. The numbers 2 and 4 are the
                // table indexes 0 and 2, each plus two.
                bool repeat = BU.IsRepeateExcelRow(dt, 0, "Pen", 0, null, null, null, null, ref repeated);
                BU.SetSuccessExcelMessage(2, 1, "Item");
                return new object[] { ok, dt, repeat, repeated };
            }, files: File1("items.csv", csv));
            var v = (object[])r.Value;
            Assert.Equal(true, v[0]);
            Assert.Equal(new[] { "Pen|2", "Ink|", "Pen|5" }, ((DataTable)v[1]).Rows.Cast<DataRow>().Select(d => d[0] + "|" + d[1]));
            Assert.Equal(new object[] { true, "2 ,4.<br />" }, v.Skip(2));
            Assert.Contains("AlertMsg('Success',3000,'2 Item Added Successfully.\\u003cbr /\\u003e1 Item Updated Successfully.'", r.Body);
            // The posted sheet is kept in tempDownload under its base name with a suffix.
            Assert.Single(Directory.GetFiles(App("tempDownload"), "items_*.csv"));

            Func<object> check = () => { var dt = new DataTable(); return BU.IsValidExcelFile(Posted(), ref dt, 3, "items"); };
            // Each bad input gets its own alert: a .txt sheet is an old format, a .pdf is not a
            // sheet, a sheet with only a header has no data, and a missing file asks for one.
            Assert.Contains("Selected File Has Old Format", Web.Run(check, files: File1("items.txt", Encoding.UTF8.GetBytes("A\tB\n1\t2\n"))).Body);
            Assert.Contains("Select Only Excel File.", Web.Run(check, files: File1("items.pdf", csv)).Body);
            Assert.Contains("No Data Found.", Web.Run(check, files: File1("items.tsv", Encoding.UTF8.GetBytes("A\tB\tC\n"))).Body);
            Assert.Contains("Please Select Excel File to upload.", Web.Run(check).Body);
            // The error alert adds the counts of correct and wrong records to the given text.
            r = Web.Run(() => { BU.SetErrorExcelMessage("Row 3: no name", 2, 1); return null; });
            Assert.Contains("'Row 3: no name\\u003cbr /\\u003e2, Record(s) are Correct. 1 Record(s) are Wrong.\\u003cbr /\\u003e Correct The Wrong Information and Try Again.'", r.Body);
            Assert.Contains("100000000", r.Body);
        }

        [Fact]
        public void TextSheetsAreReadBySeparator()
        {
            string file = Path.GetTempFileName();
            DataTable dt = new DataTable();
            string error = "";
            // The row with an extra field keeps only the header's two columns, and the short row
            // is padded with an empty cell.
            File.WriteAllText(file, "A|B\n1|2|3\n4\n");
            Assert.True(BU.OpenPSV(file, ref dt, ref error));
            Assert.Equal(new[] { "1,2", "4," }, dt.Rows.Cast<DataRow>().Select(d => string.Join(",", d.ItemArray)));
            File.WriteAllText(file, "A\tB\n1\t2\n");
            dt = new DataTable();
            Assert.True(BU.OpenTSV(file, ref dt, ref error) && dt.Rows.Count == 1);
            dt = new DataTable();
            // Split on ';', the tab-separated file has no separator in it and reads as a single
            // column.
            Assert.True(BU.OpenTalreviaExcel(file, ";", ref dt, ref error) && dt.Columns.Count == 1);
            File.WriteAllText(file, "");
            dt = new DataTable();
            // An empty file fails and fills error.
            Assert.False(BU.OpenCSV(file, ref dt, ref error));
            Assert.NotEmpty(error);
            // .txt counts as a sheet file and .pdf does not.
            Assert.Equal(new[] { true, true, true, true, true, false }, new[] { ".XLS", ".xlsx", ".tsv", ".csv", ".txt", ".pdf" }.Select(BU.IsValidExcel));
            File.Delete(file);
        }

        [Fact]
        public void HtmlBecomesAPdfAndPdfsMerge()
        {
            var v = (string[])Web.Run(() =>
            {
                // Takes an image path under ~/ and writes the PDF under tempDownload, returning
                // its ~/ path.
                string pdf = ZU.BRIRATRAConvertHTMLToPDF("~/SystemImages/Blank.jpg", "product.pdf");
                return new[] { pdf, ZU.BRIRATRAMergePdfOrUploadToWD(new List<string> { pdf, pdf }, "merged.pdf", "", "", 0) };
            }).Value;
            Assert.Equal(new[] { "~/tempDownload/product.pdf", "~/tempDownload/merged.pdf" }, v);
            Assert.StartsWith("%PDF", File.ReadAllText(App("tempDownload/product.pdf")));
            using (var reader = new iTextSharp.text.pdf.PdfReader(App("tempDownload/merged.pdf")))
            {
                // Merging the same one-page file twice gives two pages.
                Assert.Equal(2, reader.NumberOfPages);
                // The page is 208 mm wide and as high as the image's proportions give: 208 * 8 / (8 - 3) mm.
                var size = reader.GetPageSize(1);
                Assert.InRange(size.Width, 208 * 72 / 25.4 - 1, 208 * 72 / 25.4 + 1);
                Assert.InRange(size.Height, 208 * 8 / 5.0 * 72 / 25.4 - 1, 208 * 8 / 5.0 * 72 / 25.4 + 1);
            }
            // A missing input throws inside the request, and Web.Run turns that into an exception
            // here.
            Assert.Throws<Exception>(() => Web.Run(() => ZU.BRIRATRAMergePdfOrUploadToWD(new List<string> { "~/missing.pdf" }, "m2.pdf", "", "", 0)));
        }

        [Fact]
        public void AmountsInWords()
        {
            // Uses Indian grouping: 12345678 is 1 crore, 23 lakh, 45 thousand and 678.
            Assert.Equal("One Crore Twenty Three Lakh Forty Five Thousand Six Hundred And Seventy Eight", BU.ConvertNumbertoWords(12345678));
            Assert.Equal("minus One Hundred And Five", BU.ConvertNumbertoWords(-105));
            Assert.Equal("Zero", BU.ConvertNumbertoWords(0));
            // With no decimal part the text keeps the spaces where the paise words would go.
            Assert.Equal("Twenty Five Rupees   Only", BU.ConvertToWords("25"));
            // false selects dollars and cents.
            Assert.Equal("Ten Dollars And Fifty Cents Only", BU.ConvertToWords("10.50", false));
            // true gives rupees even though USD is named; the unknown XYZ with false also falls
            // back to rupees.
            Assert.Equal("Ten Rupees And Fifty Paise Only", BU.ConvertToWords("10.5", "USD", true));
            Assert.Equal("Ten Rupees Only", BU.ConvertToWords("10.00", "XYZ", false));
            // A trailing dot with no digits after it gives an empty string.
            Assert.Equal("", BU.ConvertToWords("10.", false));
        }

        [Fact]
        public void ApiCallReturnsTheBodyOrZeroAndTheKeepAliveThreadCallsTheAddOnSite()
        {
            // The server answers exactly three requests: the GET, the failing call and the
            // keep-alive call. The last APICall therefore runs after the server has closed and
            // gets '0'.
            int port = Hosts.FreePort();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            var calls = new List<string>();
            var serving = new System.Threading.Thread(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var c = server.GetContext();
                    calls.Add(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery);
                    // /fail answers 500, to show that a failed status returns '0' instead of the
                    // body.
                    c.Response.StatusCode = c.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                    byte[] body = Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery);
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
            serving.Start();
            Assert.Equal("GET /API/x.aspx?CF=4", BU.APICall("http://127.0.0.1:" + port + "/API/x.aspx?CF=4"));
            Assert.Equal("0", BU.APICall("http://127.0.0.1:" + port + "/fail"));
            // The keep-alive thread calls AddOnURL at once, then every 10 minutes for good: it runs in a domain of its own,
            // unloaded (its thread aborted) once the call has come.
            AppDomain keepAlive = AppDomain.CreateDomain("keepalive", null, AppDomain.CurrentDomain.SetupInformation);
            keepAlive.SetData("url", "http://127.0.0.1:" + port + "/keepalive");
            keepAlive.DoCallBack(StartKeepAlive);
            // Waits up to 10 seconds for the third request before the domain is unloaded.
            serving.Join(10000);
            AppDomain.Unload(keepAlive);
            server.Close();
            Assert.Equal("GET /keepalive", calls.Last());
            Assert.Equal("0", BU.APICall("http://127.0.0.1:" + port + "/"));
        }

        /// <summary>
        /// Runs in the keep-alive domain, where AddOnURL is that domain's own static field, so the
        /// test's domain keeps its value.
        /// </summary>
        static void StartKeepAlive()
        {
            BU.AddOnURL = (string)AppDomain.CurrentDomain.GetData("url");
            BU.ConstantURLCallThread();
        }

        [Fact]
        public void MessagesScriptsAndCookiesReachTheBrowser()
        {
            var r = Web.Run(() =>
            {
                BU.ZMessage(eMsgType.Warning, "", "Can't save\nnow", 0);
                BU.ZMessage(eMsgType.Info, "Saved", "Done", true);
                BU.CallJavascriptFunction("Refresh");
                BU.SetSearchCookie(new TextBox { ID = "txtName", Text = "Pen" });
                BU.SetGlobalCookie("OrgId", "60001");
                // The Info message passed true is kept in the session rather than written as a
                // script; its display time reads 10000.
                var m = (ZMessage)HttpContext.Current.Session["ZMessage"];
                return BU.ZMessage("Bad", eMsgType.Error) + "|" + m.Title + "|" + m.Message + "|" + m.DisplaySecond;
            });
            Assert.Contains("AlertMsg('Warning',100000000,'Can t save\\u003c/br\\u003enow','with-icon exclamation-circle warning');", r.Body);
            Assert.Contains("Refresh();", r.Body);
            Assert.Equal("<div class='alert alert-danger'>    <button type='button' class='close' data-dismiss='alert' aria-hidden='true'>×</button>Bad    </div>|Saved|Done|10000", r.Value);
            // The second request gets the cookies the first one set, through Web.Run. The search
            // cookie fills the TextBox with ID TXTNAME, though it was set from txtName.
            var v = (string[])Web.Run(() =>
            {
                var txt = new TextBox { ID = "TXTNAME" };
                BU.GetSearchCookie(ref txt);
                var ddl = new DropDownList { ID = "txtName" };
                ddl.Items.Add("Ink");
                BU.GetSearchCookie(ref ddl);
                return new[] { txt.Text, ddl.SelectedValue, BU.GetGlobalCookie("OrgId", "none"), BU.GetGlobalCookie("Other", "none"), BU.GetSearchCookie("none") };
            }).Value;
            Assert.Equal(new[] { "Pen", "Ink", "60001", "none", "" }, v);
        }

        [Fact]
        public void GridPagingAndFieldHelpers()
        {
            Func<object> perPage = () =>
            {
                var ddl = new DropDownList();
                BU.LoadDisplayPerPage(ref ddl, false);
                return ddl.Items.Count + " " + ddl.SelectedValue;
            };
            // Runs twice and checks only the second result, so that result reflects whatever the
            // first request left in the cookies Web.Run carries.
            Web.Run(perPage);
            Assert.Equal("4 50", Web.Run(perPage).Value);
            var v = (string[])Web.Run(() =>
            {
                var dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Qty");
                dt.Rows.Add("Pen", "2");
                var grd = new GridView { AutoGenerateColumns = false, DataSource = dt };
                grd.Columns.Add(new CheckBoxField());
                grd.Columns.Add(new BoundField { DataField = "Qty", HeaderText = "Quantity" });
                grd.Columns.Add(new BoundField { DataField = "Name", HeaderText = "Name" });
                ((Page)HttpContext.Current.Handler).Form.Controls.Add(grd);
                grd.DataBind();

                var pages = new List<string>();
                int page = 1;
                var query = new Query();
                var txt = new TextBox { Text = "9" };
                var total = new Label { Text = "120" };
                // Traced at 50 per page with 120 in total. Next goes 1→2 (rows 51-100), then 3
                // (101-150), and stays at 3 on the last page. Prev gives 2. Custom reads 9 from
                // the text box, beyond the 3 pages, and stays at 2. Last gives 3. AllPage resets
                // page to 1 but leaves the row range.
                foreach (ePageIndex move in new[] { ePageIndex.Next, ePageIndex.Next, ePageIndex.Next, ePageIndex.Prev, ePageIndex.Custom, ePageIndex.Last, ePageIndex.AllPage })
                {
                    BU.GetPageIndex(move, 50, ref page, ref query, ref txt, ref total);
                    pages.Add(page + ":" + query.FromRow + "-" + query.ToRow);
                }
                // The Zoho variant starts from page 1 and gives 2 with Next, then 0 with AllPage.
                BU.GetPageIndexZoho(ePageIndex.Next, 50, ref page, ref txt);
                int zoho = page;
                BU.GetPageIndexZoho(ePageIndex.AllPage, 50, ref page, ref txt);
                LinkButton first = new LinkButton(), prev = new LinkButton(), next = new LinkButton(), last = new LinkButton();
                // 120 records at 50 per page make 3 pages and leave Next enabled; 0 records read
                // 'No Record' and disable Next.
                string record = BU.PageRecordString(120, 50, first, prev, txt, next, last) + next.Enabled + BU.PageRecordString(0, 0, first, prev, txt, next, last) + next.Enabled;

                string icon = "", css = "form-control", tip = "";
                var mail = new TextBox { Text = "a@b.com" };
                // The Email type sets the icon, the tooltip and the ZValidation attribute. The
                // checks accept the email, reject 101 and accept 12.5 as Percent, and accept any
                // String_.
                BU.SetDataTypeToTextBox(mail, eFieldDataType.Email, ref icon, ref css, ref tip);
                string field = icon + "|" + tip + "|" + mail.Attributes["ZValidation"] + "|" + BU.ValideDataFromTextBox(mail, eFieldDataType.Email)
                    + BU.ValideDataFromTextBox(new TextBox { Text = "101" }, eFieldDataType.Percent) + BU.ValideDataFromTextBox(new TextBox { Text = "12.5" }, eFieldDataType.Percent)
                    + BU.ValideDataFromTextBox(new TextBox { Text = "x" }, eFieldDataType.String_);
                var div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                // The second addClass adds nothing, because ACTIVE matches the existing class
                // whatever the case. After removeClass the trimmed class is empty.
                BU.addClass(div, "active");
                BU.addClass(div, "ACTIVE");
                string added = BU.GetCustomAttributeValue(div, "class");
                BU.removeClass(div, "active");
                // Lookup by header text is case sensitive: 'Name' gives index 2 and 'name' gives
                // 0.
                return new[] { string.Join(" ", pages), zoho + " " + page, record, field, added + "|" + div.Attributes["class"].Trim() + "|",
                    BU.GetCellValueByName(grd.Rows[0], "Name") + BU.GetColumnIndexByName(grd, "Name") + BU.GetColumnIndexByName(grd, "name") };
            }).Value;
            Assert.Equal(new[] { "2:51-100 3:101-150 3:101-150 2:51-100 2:51-100 3:101-150 1:101-150", "2 0", "<b>120</b> / <b>3</b>TrueNo RecordFalse",
                "<i class='fa fa-envelope-o'></i>|Enter Only Email|e=blur|v=IsNullEmail|m=|TrueFalseTrueTrue", " active||", "Pen20" }, v);
        }

        [Fact]
        public void EnumDateMobileAndTableHelpers()
        {
            // Matching descriptions ignores case, and an unknown one gives an empty string.
            Assert.Equal("INR", BU.GetEnumValueFromDescription<eCurrency>("indian rupee"));
            Assert.Equal("None", BU.GetEnumValueFromDescription<eCurrency>("NONE"));
            Assert.Equal("", BU.GetEnumValueFromDescription<eCurrency>("Dollar"));
            Assert.Equal(1, BU.GetEnumIdFromValue<eCurrency>("Rupees"));
            // An empty value gives id 0.
            Assert.Equal(0, BU.GetEnumIdFromValue<eCurrency>(""));
            Assert.Equal(new[] { 3, 0 }, new[] { "PB", "Nowhere" }.Select(BU.GetGSTStateCode));
            // The date is read as dd/MM/yyyy with a 12-hour time; a date with no time gives null.
            Assert.Equal(new DateTime(2020, 3, 5, 22, 30, 0), BU.GetDateTime("05/03/2020 10:30 PM"));
            Assert.Null(BU.GetDateTime("05/03/2020"));
            Assert.InRange((BU.DateNow() - DateTime.UtcNow).TotalMinutes, 329, 331);   // India time, whatever the machine's zone
            Assert.Equal(IndianDateTime.Today, BU.DateToday());
            // 93784 seconds are 1 day, 2 h, 3 m and 4 s; with false only the two largest parts are
            // kept.
            Assert.Equal(new[] { "1D:2h", "1D:2h:3m:4s", "0s", "2m:5s" }, new[] { BU.GetTimeDuration(93784, false), BU.GetTimeDuration(93784, true), BU.GetTimeDuration(0, false), BU.GetTimeDuration(125, false) });

            // A leading 0 is dropped and 91 is added by default, and spaces, '+' and '-' are
            // removed. A number that already starts with the given code is kept as it is.
            Assert.Equal(new[] { "919876543210", "919876543210", "97150123456", "441234", "" },
                new[] { BU.GetMobileNumberWithCode("09876543210"), BU.GetMobileNumberWithCode("+91 98765-43210"), BU.GetMobileNumberWithCode("50123456", "971"),
                    BU.GetMobileNumberWithCode("441234", "44"), BU.GetMobileNumberWithCode(null) });
            // Splits on comma, slash and bar, and strips the +91 prefix. Only the two listed
            // numbers are kept; 12345 and 5876543210 are dropped.
            Assert.Equal(new[] { "9876543210", "8765432109" }, BU.GetlstMobile("9876543210, 12345/+918765432109|5876543210"));
            var people = new List<ZALDENO.ZOHO.ContactPerson> { new ZALDENO.ZOHO.ContactPerson { mobile = "9000000001" },
                new ZALDENO.ZOHO.ContactPerson { is_primary_contact = true, mobile = "", phone = "9000000002" } };
            // The primary contact has no mobile number, so its phone number is used, with 91 in
            // front.
            Assert.Equal("919000000002", ZU.GetMobileNumber(people, "60001"));
            // With true, every contact's number comes back, the primary contact's first, each
            // prefixed with 971.
            Assert.Equal(new[] { "9719000000002", "9719000000001" }, ZU.GetMobileNumber(people, "681092130", true, ""));

            var dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Rows.Add("3");
            dt.Rows.Add("7");
            Assert.Equal("3, 7", BU.GetParaIn(dt, "Id", true));
            Assert.Equal(new[] { 3, 7 }, BU.GetListFromDT(dt, "Id"));
            // An empty list gives '0' with true and '' with false.
            Assert.Equal("0", BU.GetParaIn(new List<int>(), true));
            Assert.Equal("", BU.GetParaIn(new List<string>(), false));
            var lbx = new ListBox();
            lbx.Items.Add("4");
            lbx.Items.Add(new ListItem("5") { Selected = true });
            // The second argument picks the selected items when true and the unselected ones when
            // false.
            Assert.Equal(new[] { "5", "4" }, new[] { BU.GetParaIn(lbx, true, true), BU.GetParaIn(lbx, false, true) });
            // 18% of 105 is 18.9.
            Assert.Equal(18.9m, BU.CountTax(105m, 18m));
            Assert.Equal("2.50", BU.GetFixDecimalPoint(2.5, 2));
            // Outside a request it returns an empty string.
            Assert.Equal("", ZU.GetAPIRequestData("CF"));
            // The query string wins over the form for CF, giving 4 and not 9. Id, empty in the
            // query, falls through to the form's 5, and No, absent from both, gives ''.
            Assert.Equal("4|5|", Web.Run(() => ZU.GetAPIRequestData("CF") + "|" + ZU.GetAPIRequestData("Id") + "|" + ZU.GetAPIRequestData("No"),
                query: "CF=4&Id=", form: new Dictionary<string, string> { { "Id", "5" }, { "CF", "9" } }).Value);
        }
    }
}
