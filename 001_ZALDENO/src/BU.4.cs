/*
 * Moves tabular data between DataTables and files, and holds helpers for the web pages that use
 * them. Exports build one StringBuilder of delimited text and hand it to a private writer. Imports
 * read a sheet through OLE DB, or split tab, pipe or comma text when the file is not taken as a
 * workbook or the connection fails; blank rows are removed afterwards except on the sheet-array
 * OLE DB path. Upload checks, duplicate-row search and result messages sit on those readers and
 * report through ZMessage. The rest parses and formats day-first dates, keeps values in cookies,
 * fills ##Name## tags in report headers, and saves report tables as JSON for DynamicReport.aspx.
 */
namespace ZALDENO
{
    #region Namespace

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web;
    using System.Web.UI.WebControls;
    using Utility;

    #endregion Namespace

    /// <summary>
    /// Represents the BU Business Utility.
    /// </summary>
    public partial class BU
    {
        #region Methods
        /// <summary>
        /// Writes the table as tab-separated text to SavePath\FileName.xls. The file is plain text
        /// with an .xls name, not a binary workbook. Any exception is turned into false, with its
        /// message in ErrorMsg.
        /// </summary>
        public static bool ExportToExcel(string FileName, string SavePath, DataTable objDataReader, ref string ErrorMsg)
        {
            // Cleared first, so a true result always comes with an empty ErrorMsg.
            ErrorMsg = "";
            StringBuilder sbExcelFile = new StringBuilder();
            try
            {
                int i = 0;
                int j = 0;
                DataRow dr = null;

                // Header row: column names joined by tabs, with no tab after the last one. For
                // example, columns A, B, C give "A\tB\tC\n".
                for (i = 0; i <= objDataReader.Columns.Count - 1; i++)
                {
                    sbExcelFile.Append(objDataReader.Columns[i].ColumnName);
                    if (i != objDataReader.Columns.Count - 1)
                    {
                        sbExcelFile.Append("\t");
                    }
                }
                sbExcelFile.Append("\n");
                foreach (DataRow currentdr in objDataReader.Rows)
                {
                    dr = currentdr;
                    for (j = 0; j <= objDataReader.Columns.Count - 1; j++)
                    {
                        // A DBNull cell becomes "". Tabs are removed so a value cannot add a
                        // column, and CR/LF become spaces so it cannot start a new row; for
                        // example "a\tb\r\nc" becomes "ab  c".
                        string d = (string.IsNullOrEmpty(dr[j].ToString()) ? "" : dr[j].ToString());
                        d = d.Replace("\t", "");
                        d = d.Replace('\r', ' ');
                        d = d.Replace('\n', ' ');
                        // Braces are doubled only because the line that appends the cell goes
                        // through AppendFormat; the delimiter overload below uses Append and
                        // does not double them.
                        d = d.Replace("{", "{{");
                        d = d.Replace("}", "}}");
                        d = d.Trim();
                        // After trimming, only one leading double quote is dropped and a trailing
                        // one stays, so "\"x\"" ends up as "x\"".
                        if (d.StartsWith("\"")) d = d.Substring(1, d.Length - 1);
                        sbExcelFile.AppendFormat(d);
                        if (j != objDataReader.Columns.Count - 1)
                        {
                            sbExcelFile.Append("\t");
                        }
                    }
                    sbExcelFile.Append("\n");
                }
                // The backslash and the ".xls" suffix are added here, so FileName must come
                // without an extension.
                ExportToExcel(SavePath + "\\" + FileName + ".xls", sbExcelFile);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return false;
            }
            finally
            {
                // Only the local references are cleared; the caller's DataTable is not changed.
                objDataReader = null;
                sbExcelFile = null;
            }
        }

        /// <summary>
        /// Same layout as the tab overload, but the separator text comes from
        /// GetDescription(Saperator) and braces are not doubled. Cells still lose tabs, CR and LF
        /// whatever separator is chosen. Failures give false with no message.
        /// </summary>
        public static bool ExportToExcel(string FullPath, DataTable dt, eSaperator Saperator)
        {
            StringBuilder sbExcelFile = new StringBuilder();
            try
            {
                //Building the header for the excel file.
                for (int intColIndex = 0; intColIndex <= dt.Columns.Count - 1; intColIndex++)
                {
                    sbExcelFile.Append(dt.Columns[intColIndex].ColumnName);
                    if (intColIndex != dt.Columns.Count - 1)
                    {
                        sbExcelFile.Append(GetDescription(Saperator));
                    }
                }
                sbExcelFile.Append("\n");// header end
                //adding the data for each records.
                foreach (DataRow objRow in dt.Rows)
                {
                    for (int intColIndex = 0; intColIndex <= dt.Columns.Count - 1; intColIndex++)
                    {
                        string d = (string.IsNullOrEmpty(objRow[intColIndex].ToString()) ? "" : objRow[intColIndex].ToString());
                        d = d.Replace("\t", "");
                        d = d.Replace('\r', ' ');
                        d = d.Replace('\n', ' ');
                        d = d.Trim();
                        if (d.StartsWith("\"")) d = d.Substring(1, d.Length - 1);
                        sbExcelFile.Append(d);
                        if (intColIndex != dt.Columns.Count - 1)
                        {
                            sbExcelFile.Append(GetDescription(Saperator));
                        }
                    }
                    sbExcelFile.Append("\n");
                }


                // Unlike the other public overload, this passes on the writer's own result, so a
                // failed write shows up as false.
                return ExportToExcel(FullPath, sbExcelFile);
            }
            catch
            {
                return false;
            }
            finally
            {
                dt = null;
                sbExcelFile = null;
            }
        }

        /// <summary>
        /// Creates or truncates fpath and writes the whole builder in one call. An error from the
        /// FileStream constructor happens before the try, so it reaches the caller; both public
        /// overloads catch it.
        /// </summary>
        private static bool ExportToExcel(string fpath, StringBuilder sb)
        {
            FileStream fs = new FileStream(fpath, FileMode.Create, FileAccess.Write);
            StreamWriter srExcelFile = new StreamWriter(fs);
            try
            {
                // FileMode.Create has already emptied the file, so the end is offset 0 and writing
                // starts at the beginning.
                srExcelFile.BaseStream.Seek(0, SeekOrigin.End);
                // Write out the rows.

                srExcelFile.WriteLine(sb);
                // WriteLine adds a line terminator after the builder's last "\n". Close flushes
                // the writer and also closes the FileStream under it.
                srExcelFile.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                sb = null;
                srExcelFile = null;
                fs = null;
            }
        }

        /// <summary>
        /// Sets the success excel message.
        /// </summary>
        /// <param name="InsertCount">The insert count.</param>
        /// <param name="UpdateCount">The update count.</param>
        /// <param name="TableName">Name of the table.</param>
        public static void SetSuccessExcelMessage(int InsertCount, int UpdateCount, string TableName)
        {
            // With both counts positive, the update sentence follows the insert sentence in the
            // same message. With neither positive, ZMessage still gets an empty success text.
            string Message = string.Empty;

            if (InsertCount > 0)
                Message = string.Format("{0} {1} Added Successfully.", InsertCount, TableName);

            if (UpdateCount > 0)
                Message = string.Format("{0}{1}{2} {3} Updated Successfully.", Message, Validation.zIsNullOrEmpty(Message) ? string.Empty : "<br />", UpdateCount, TableName);

            ZMessage(eMsgType.Success, string.Empty, Message);
        }

        /// <summary>
        /// Sets the error excel message.
        /// </summary>
        /// <param name="Message">The message.</param>
        /// <param name="SuccessCount">The success count.</param>
        /// <param name="FailCount">The fail count.</param>
        public static void SetErrorExcelMessage(string Message, int SuccessCount, int FailCount)
        {
            // For example, Message "Bad code" with 8 and 2 becomes "Bad code<br />8, Record(s) are
            // Correct. 2 Record(s) are Wrong." followed by the retry line.
            Message += "<br />" + SuccessCount.ToString() + ", Record(s) are Correct. " + FailCount.ToString() + " Record(s) are Wrong.";

            Message += "<br /> Correct The Wrong Information and Try Again.";

            ZMessage(eMsgType.Error, string.Empty, Message, 0);
        }

        /// <summary>
        /// These three wrappers only fix the separator passed to OpenTalreviaExcel: tab, pipe or
        /// comma.
        /// </summary>
        public static bool OpenTSV(string strFilePath, ref DataTable dt, ref string Error)
        {
            return OpenTalreviaExcel(strFilePath, "\t", ref dt, ref Error);

        }
        public static bool OpenPSV(string strFilePath, ref DataTable dt, ref string Error)
        {
            return OpenTalreviaExcel(strFilePath, "|", ref dt, ref Error);

        }
        /// <summary>
        /// The split is plain, so quotes have no special meaning: a quoted field that contains a
        /// comma is split into two cells.
        /// </summary>
        public static bool OpenCSV(string strFilePath, ref DataTable dt, ref string Error)
        {
            return OpenTalreviaExcel(strFilePath, ",", ref dt, ref Error);

        }



        /// <summary>
        /// Reads a delimited text file into the dt passed in, which must not be null. The first
        /// line supplies the column names. A duplicate name makes Columns.Add throw, and an empty
        /// file makes ReadLine return null; both come back as false with the message in Error.
        /// </summary>
        public static bool OpenTalreviaExcel(string strFilePath, string Saparator, ref DataTable dt, ref string Error)
        {
            Error = string.Empty;
            try
            {
                using (StreamReader rd = new StreamReader(strFilePath))
                {
                    string[] lstColomns = rd.ReadLine().Split(new string[] { Saparator }, StringSplitOptions.None);

                    foreach (string colomn in lstColomns)
                    {
                        dt.Columns.Add(colomn);
                    }
                    while (!rd.EndOfStream)
                    {
                        string[] rows = rd.ReadLine().Split(new string[] { Saparator }, StringSplitOptions.None);
                        DataRow dr = dt.NewRow();
                        // The loop is bounded by the header count, so extra cells on a line are
                        // dropped. A short line makes rows[i] throw, and the empty catch leaves
                        // those cells DBNull. For example, header "A\tB\tC" with line "1\t2" gives
                        // A=1, B=2, C=null.
                        for (int i = 0; i < lstColomns.Length; i++)
                        {
                            try
                            {
                                dr[i] = rows[i];
                            }
                            catch
                            {

                            }
                        }
                        dt.Rows.Add(dr);
                    }
                }
                // A trailing empty line becomes a row of "" and DBNull cells, which is removed
                // here.
                RemoveEmptyRowColumn(ref dt);
                return true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Tries each name in SheetName in order and loads the first sheet whose SELECT succeeds.
        /// If the connection fails, an .xlsx file gets an error text and any other file is read as
        /// tab text. The extension test here is case-sensitive.
        /// </summary>
        public static bool OpenExcelFile(string strFilePath, string[] SheetName, ref DataTable dt, ref string error)
        {
            string connectionString = GetConnectionString(strFilePath, true);
            OleDbConnection connection = new OleDbConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                if (Path.GetExtension(strFilePath) == ".xlsx")
                {
                    error = "Selected File is not Valid EXCEL File. \nSave It as Excel 2003 Format(.xls)\nError : " + ex.Message;
                    return false;
                }
                return OpenTSV(strFilePath, ref dt, ref error);
            }
            OleDbCommand objCmdSelect = connection.CreateCommand();
            OleDbDataReader objDR;
            for (int SheetNameIndex = 0; SheetNameIndex < SheetName.Length; SheetNameIndex++)
            {
                try
                {
                    // Any "]" is removed so the name cannot close the bracketed identifier, and
                    // "$" is appended to match the worksheet table name; "Sheet1" gives SELECT *
                    // FROM [Sheet1$].
                    objCmdSelect.CommandText = "SELECT * FROM [" + SheetName[SheetNameIndex].Replace("]", string.Empty) + "$]";
                    objDR = objCmdSelect.ExecuteReader();
                    dt.Load(objDR);
                    objDR.Close();
                    // On success the connection is closed before returning. Blank rows are not
                    // removed on this path.
                    connection.Close();
                    connection.Dispose();
                    return true;
                }
                catch
                {
                }

            }
            // Reached only when every name failed. For names "A" and "B" the error reads "Invalid
            // Excel File. (Check Sheet name as 'A' or 'B' or )"; an empty array gives false with
            // no names listed.
            if (connection.State == ConnectionState.Open) connection.Close();
            connection.Dispose();
            string err = "";
            err += "Invalid Excel File. (Check Sheet name as ";
            for (int SheetNameIndex = 0; SheetNameIndex < SheetName.Length; SheetNameIndex++)
                err += "'" + SheetName[SheetNameIndex] + "' or ";
            err += ")";
            error = err;
            return false;
        }

        private static string GetConnectionString(string strFilePath, bool IsStringFormat)
        {
            // ACE OLE DB with Excel 8.0 properties. HDR=YES makes the first sheet row the column
            // names, and IMEX=1 with ImportMixedTypes=Text reads mixed-type columns as text. The
            // path is inserted without quoting.
            return "Provider=Microsoft.ACE.OLEDB.12.0;" +
                "Data Source=" + strFilePath + ";Extended Properties = \"Excel 8.0;HDR=YES;IMEX=1;TypeGuessRows=0;ImportMixedTypes=Text;\"";
        }

        public static bool OpenExcelFileFirstExcelSheet(string strFilePath, ref DataTable dt, ref string error, bool GetOnlyColumn = false)
        {
            List<string> SheetNames = new List<string>();
            // An empty sheet name makes the overload below load the first name from the sheet
            // list; that list is discarded here.
            return OpenExcelFile(strFilePath, string.Empty, ref dt, ref SheetNames, ref error, GetOnlyColumn);
        }

        /// <summary>
        /// Opens the excel file.
        /// </summary>
        /// <param name="strFilePath">The string file path.</param>
        /// <param name="dt">The data table.</param>
        /// <param name="SheetName">The sheet name.</param>
        /// <returns></returns>
        public static bool OpenExcelFile(string strFilePath, string SheetName, ref DataTable dt, ref List<string> lstSheetName, ref string error, bool GetOnlyColumn = false)
        {
            // Files other than .xls/.xlsx, and .xls files whose connection fails, go to the text
            // readers. The .csv test there is case-sensitive while the Excel tests are not, so
            // ".CSV" is read as tab text.
            string connectionString = GetConnectionString(strFilePath, true);
            OleDbConnection connection = null;
            try
            {
                // A text file is left to the text readers below without trying OLE DB, where it
                // fails anyway; Mono has no OLE DB (its OleDbConnection cannot even be made).
                if (Path.GetExtension(strFilePath).ToLower() != ".xls" && Path.GetExtension(strFilePath).ToLower() != ".xlsx")
                    throw new NotSupportedException("Not an Excel file.");
                connection = new OleDbConnection(connectionString);
                connection.Open();
            }
            catch (Exception ex)
            {
                if (Path.GetExtension(strFilePath).ToLower() == ".xlsx")
                {
                    error = "Selected File is not Valid EXCEL File. \nSave It as Excel 2003 Format(.xls)\nError : " + ex.Message;
                    return false;
                }
                if (Path.GetExtension(strFilePath) == ".csv")
                {
                    return OpenCSV(strFilePath, ref dt, ref error);
                }
                return OpenTSV(strFilePath, ref dt, ref error);
            }
            OleDbCommand objCmdSelect = connection.CreateCommand();
            OleDbDataReader objDR;
            try
            {
                // lstSheetName is handed back to the caller through ref. If listing fails it is
                // empty, so lstSheetName[0] throws and the catch below returns false with that
                // message.
                lstSheetName = GetExcelSheetName(connection);
                SheetName = Validation.zIsNullOrEmpty(SheetName) ? lstSheetName[0] : SheetName;
                SheetName = SheetName.Replace("]", string.Empty);

                // TOP 1 loads the header and at most one data row, enough to learn the columns. If
                // that row is blank, RemoveEmptyRowColumn leaves only the columns.
                if (GetOnlyColumn) objCmdSelect.CommandText = "SELECT TOP 1 * FROM [" + SheetName + "$]";
                else objCmdSelect.CommandText = "SELECT * FROM [" + SheetName + "$]";
                objDR = objCmdSelect.ExecuteReader();
                dt.Load(objDR);
                objDR.Close();
                connection.Close();
                connection.Dispose();
                RemoveEmptyRowColumn(ref dt);
                return true;
            }
            catch (Exception ex)
            {
                // The connection is cleaned up after this catch, and the method then returns
                // false.
                error = ex.Message;
            }
            if (connection.State == ConnectionState.Open) connection.Close();
            connection.Dispose();
            return false;
        }

        /// <summary>
        /// Removes each row whose cells all give "" from ToString(); DBNull counts as empty,
        /// whitespace does not. Columns are never removed.
        /// </summary>
        private static void RemoveEmptyRowColumn(ref DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool isEmpty = true;
                foreach (DataColumn col in dt.Columns)
                {
                    if (!string.IsNullOrEmpty((dt.Rows[i][col].ToString())))
                    {
                        isEmpty = false;
                        break;
                    }
                }
                if (isEmpty)
                {
                    dt.Rows.RemoveAt(i);
                    // Stepping back re-checks the row that moved into slot i. Without it, of two
                    // blank rows in a row only the first would go.
                    i--;
                }
            }
        }

        public static List<String> GetExcelSheetName(OleDbConnection connToExcel)
        {
            try
            {
                // The Tables schema lists worksheets with a trailing "$" (quoted as "...$'" when
                // the name needs quotes); other entries are skipped. Names keep the order the
                // schema table gives them.
                DataTable dtExcelSchema = connToExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                List<String> lstSheetName = new List<string>(dtExcelSchema.Rows.Count);
                foreach (DataRow drow in dtExcelSchema.Rows)
                {
                    if (drow["TABLE_NAME"].ToString().EndsWith("$") || drow["TABLE_NAME"].ToString().EndsWith("$'"))
                    {
                        // Every "$" and "'" in the name is removed, so "'My Sheet$'" becomes "My
                        // Sheet" and "Sheet1$" becomes "Sheet1".
                        lstSheetName.Add(drow["TABLE_NAME"].ToString().Replace("$", "").Replace("'", ""));
                    }
                }
                return lstSheetName;
            }
            catch
            {

            }
            // Any failure gives an empty list rather than an exception.
            return new List<string>();
        }

        /// <summary>
        /// Determines whether [is valid excel] [the specified ext].
        /// </summary>
        /// <param name="ext">The ext.</param>
        /// <returns>
        ///   <c>true</c> if [is valid excel] [the specified ext]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidExcel(string ext)
        {
            // The test ignores case. Text extensions are accepted because the readers fall back to
            // splitting text; a null ext throws.
            return (ext.ToLower() == ".xls" || ext.ToLower() == ".xlsx" || ext.ToLower() == ".tsv" || ext.ToLower() == ".csv" || ext.ToLower() == ".txt");
        }

        /// <summary>
        /// Determines whether [is valid excel file] [the specified fu].
        /// </summary>
        /// <param name="fu">The fu.</param>
        /// <param name="dt">The dt.</param>
        /// <returns>
        ///   <c>true</c> if [is valid excel file] [the specified fu]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidExcelFile(FileUpload fu, ref DataTable dt, int? TotalValidColumn, string FileName)
        {
            // Checks run in order: a file is present, the extension is allowed, the file is saved,
            // the first sheet loads, it has at least one row, and then the column count. The first
            // failure sends its message through ZMessage and returns false. The saved copy stays
            // in the temp folder either way.
            if (!fu.HasFile)
            {
                ZMessage(eMsgType.Error, string.Empty, "Please Select Excel File to upload.");
                return false;
            }
            string ext = Path.GetExtension(fu.FileName);
            if (!IsValidExcel(ext))
            {
                ZMessage(eMsgType.Error, string.Empty, "Select Only Excel File.");
                return false;
            }
            // The name is made unique with GetDateTimeName() and keeps the uploaded extension,
            // which the reader uses to choose its path.
            string fileName = HttpContext.Current.Server.MapPath(GettempDownloadPath()) + @"/" + FileName + "_" + GetDateTimeName() + ext;
            fu.SaveAs(fileName);
            string error = string.Empty;
            if (!BU.OpenExcelFileFirstExcelSheet(fileName, ref dt, ref error))
            {
                ZMessage(eMsgType.Error, string.Empty, error);
                return false;
            }
            else if (dt.Rows.Count == 0)
            {
                ZMessage(eMsgType.Error, string.Empty, "No Data Found.");
                return false;
            }
            else if (TotalValidColumn != null && dt.Columns.Count != TotalValidColumn)
            {
                ZMessage(eMsgType.Error, string.Empty, "Selected Excel File Is Not Valid Excel File.<br>Selected File Has Old Format, Contact Service Provider For New File Format.");
                return false;

            }
            return true;
        }


        /// <summary>
        /// Filters dt for rows equal to ColumnValue, and also to the second and third values when
        /// their index is given and the value is not empty. Quotes are doubled so values stay
        /// inside the literals. Two or more matches mean a duplicate; RepeateItem is only set in
        /// that case.
        /// </summary>
        public static bool IsRepeateExcelRow(DataTable dt, int CurentRow, string ColumnValue, int ColumnIndex, string ColumnValue2, int? ColumnIndex2, string ColumnValue3, int? ColumnIndex3, ref string RepeateItem)
        {
            string filterExpression = "[" + dt.Columns[ColumnIndex].ColumnName + "] = '" + ColumnValue.Replace("'", "''") + "'";

            filterExpression += (ColumnIndex2 == null || Validation.zIsNullOrEmpty(ColumnValue2)) ? string.Empty : " AND [" + dt.Columns[ColumnIndex2.Value].ColumnName + "] = '" + ColumnValue2.Replace("'", "''") + "'";
            filterExpression += (ColumnIndex3 == null || Validation.zIsNullOrEmpty(ColumnValue3)) ? string.Empty : " AND [" + dt.Columns[ColumnIndex3.Value].ColumnName + "] = '" + ColumnValue3.Replace("'", "''") + "'";
            DataRow[] RepeatedRow = dt.Select(filterExpression);
            if (RepeatedRow.Length >= 2)
            {
                RepeateItem = string.Empty;
                foreach (DataRow dr in RepeatedRow)
                    RepeateItem += (Validation.zIsNullOrEmpty(RepeateItem) ? string.Empty : " ,") + (dt.Rows.IndexOf(dr) + 2).ToString();
                RepeateItem = RepeateItem + ".<br />";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dates the now IST.
        /// </summary>
        /// <returns></returns>
        public static DateTime DateNow()
        {
            // Uses the Windows time-zone id, so FindSystemTimeZoneById throws where that id is not
            // present.
            TimeZoneInfo TMI = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            return TimeZoneInfo.ConvertTime(DateTime.Now, TMI);
        }

        public static DateTime DateToday()
        {
            TimeZoneInfo TMI = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            // The midnight of the current date in that zone.
            return TimeZoneInfo.ConvertTime(DateTime.Now, TMI).Date;
        }

        /// <summary>
        /// Reads day, month and year in that order. The separator is "/" if the text contains one
        /// and "-" otherwise, so mixing them fails. Anything after the first space in the year
        /// part, such as a time, is ignored. Bad input, null, or an impossible date such as day 31
        /// of month 2 gives null.
        /// </summary>
        public static DateTime? GetDate(string strDate)
        {
            try
            {
                char splitMark = '-';
                if (strDate.Contains('/')) splitMark = '/';
                string[] splitDate = strDate.Split(splitMark);
                int Day = int.Parse(splitDate[0]);
                int Month = int.Parse(splitDate[1]);
                string[] ge = splitDate[2].Split(' ');
                int Year = int.Parse(ge[0]);
                DateTime Date = new DateTime(Year, Month, Day);
                return Date;
            }
            catch
            {
                return null;
            }
        }
        public static DateTime? GetDateTime(string strDate)
        {
            try
            {
                DateTime Date = GetDate(strDate).Value;
                // The input must split into day, month, year, hour, minute and AM/PM at indexes 0
                // to 5. Seconds or an extra space shift the indexes and give null.
                string[] ge = strDate.Split(new char[] { '-', '/', ' ', ':' });
                // The date goes through the current culture's short date pattern, with seconds
                // fixed at 00, and is parsed back under the same culture.
                string DateTime = Date.ToShortDateString() + " " + ge[3] + ":" + ge[4] + ":00 " + ge[5];
                return System.DateTime.Parse(DateTime);
            }
            catch
            {
                return null;
            }
        }
        public static string GetShortDateString(DateTime Date)
        {
            // No zero padding (day 5, month 3 gives "5-3-" plus the year). This is the day-first
            // form GetDate reads.
            return Date.Day + "-" + Date.Month + "-" + Date.Year;
        }

        public static string GetFullDateString(DateTime Date)
        {
            // Hours are 0 to 23 with no AM/PM field, so this is not the form GetDateTime expects.
            return Date.Day + "-" + Date.Month + "-" + Date.Year + " " + Date.Hour + ":" + Date.Minute + ":" + Date.Second;
        }

        public static string GetDateWithDay(object dataItem)
        {
            // Parsed under the current culture and not caught, so bad input throws.
            // DayOfWeek.ToString() always gives the English day name, while "MMM" follows the
            // culture.
            DateTime date = DateTime.Parse(Convert.ToString(dataItem));
            return date.DayOfWeek.ToString() + ", " + date.Day + " " + date.ToString("MMM") + ", " + date.ToString("yyyy");
        }

        public static void SetSearchCookie(DropDownList ddlInput)
        {
            SetSearchCookie(ddlInput.ID, ddlInput.SelectedValue);
        }

        public static void SetSearchCookie(TextBox txtInput)
        {
            SetSearchCookie(txtInput.ID, txtInput.Text);
        }
        public static void SetSearchCookie(CheckBox chkInput)
        {
            SetSearchCookie(chkInput.ID, chkInput.Checked.ToString());
        }

        /// <summary>
        /// The cookie name is "SearchInfo" plus the upper-case control ID, so controls with the
        /// same ID on different pages share one value. It expires 30 days after server local time.
        /// </summary>
        public static void SetSearchCookie(string CookieName, string CookieValue)
        {
            HttpCookie cookie = new HttpCookie("SearchInfo" + CookieName.ToUpper());
            cookie.Value = CookieValue;
            cookie.Expires = DateTime.Now.AddDays(30);
            HttpContext.Current.Response.Cookies.Add(cookie);

        }
        public static void GetSearchCookie(ref DropDownList ddlInput)
        {
            string CookieValue = GetSearchCookie(ddlInput.ID);
            if (!Validation.zIsNullOrEmpty(CookieValue))
            {
                try
                {
                    // A value missing from the list throws, and the catch leaves the current
                    // selection as it is.
                    ddlInput.SelectedValue = CookieValue;
                }
                catch
                {

                }
            }
        }
        public static void GetSearchCookie(ref CheckBox chkInput)
        {
            string CookieValue = GetSearchCookie(chkInput.ID);
            if (!Validation.zIsNullOrEmpty(CookieValue))
            {
                try
                {
                    // The check-box overload stored Checked.ToString(), that is "True" or "False",
                    // which Convert.ToBoolean reads back.
                    chkInput.Checked = Convert.ToBoolean(CookieValue);
                }
                catch
                {

                }
            }
        }
        public static void GetSearchCookie(ref TextBox txtInput)
        {
            string CookieValue = GetSearchCookie(txtInput.ID);
            if (!Validation.zIsNullOrEmpty(CookieValue))
            {
                try
                {
                    txtInput.Text = CookieValue;
                }
                catch
                {

                }
            }
        }
        public static string GetSearchCookie(string CookieName)
        {
            try
            {
                // A missing cookie gives null from the indexer, so .Value throws and an empty
                // string is returned.
                return HttpContext.Current.Request.Cookies["SearchInfo" + CookieName.ToUpper()].Value;

            }
            catch
            {
                return string.Empty;
            }
        }


        public static void SetGlobalCookie(string Name, string Value)
        {
            // All values share one cookie whose name is CC.Encrypt(CS.TALREVIA). Each Name becomes
            // a subkey, with the name and the value both passed through CC.Encrypt.
            HttpContext.Current.Response.Cookies[CC.Encrypt(CS.TALREVIA)][CC.Encrypt(Name)] = CC.Encrypt(Value);

            // Each call moves the expiry of the whole cookie to seven days from
            // IndianDateTime.Now.
            HttpContext.Current.Response.Cookies[CC.Encrypt(CS.TALREVIA)].Expires = IndianDateTime.Now.AddDays(7);
        }
        public static string GetGlobalCookie(string Name, string DefaultValue)
        {
            try
            {
                // Looks up the same names; a missing cookie or any exception from CC.Decrypt
                // returns DefaultValue.
                return CC.Decrypt(HttpContext.Current.Request.Cookies[CC.Encrypt(CS.TALREVIA)][CC.Encrypt(Name)], false);
            }
            catch
            {
                return DefaultValue;
            }
        }
        public static void OpenCustomeReport(ePage Report, DataTable dt, List<string> lstColName, string OrgId, bool IsOpenInNewTab = true)
        {
            // When DX.SelectCount finds no template for this client and page, one is made named
            // after the report. The id from DX.Insert is then written to every GridHelper row of
            // the same client and page.
            ReportTemplate ReportTemplate = new ReportTemplate() { ClientId = GetClientId(), ePage = (int)Report };
            if (DX.SelectCount(ReportTemplate) == 0)
            {
                ReportTemplate.ReportName = GetDescription(Report).ToString();
                ReportTemplate.eStatus = Validation.zToInt(eStatus.Active);
                ReportTemplate.ReportTemplateId = DX.Insert(ReportTemplate);
                List<GridHelper> lstGridHelper = DX.SelectList<GridHelper>(new GridHelper() { ClientId = GetClientId(), ePage = Validation.zToInt(Report) });
                foreach (GridHelper GH in lstGridHelper)
                {
                    GH.ReportTemplateId = ReportTemplate.ReportTemplateId;
                    DX.UpdateAsync(GH);

                }

            }

            // Built from the full table before the columns are cut, so header tags can use columns
            // the report does not show.
            string PageHeader = BU.GetPageHeader(dt, Report);

            // Removes requested names that dt does not have; this changes the caller's list. The
            // i-- re-checks the slot a removal shifted into.
            for (int i = 0; i < lstColName.Count; i++)
            {
                if (!dt.Columns.Contains(lstColName[i]))
                {
                    lstColName.Remove(lstColName[i]);
                    i--;
                }
            }

            // Keeps only the listed columns in list order; distinct=false keeps every row.
            dt = new DataView(dt).ToTable(false, lstColName.ToArray());

            string FileName = Report + GetDateTimeName();
            string dataString = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            string path = HttpContext.Current.Server.MapPath(GettempDownloadPath() + "/" + CS.DynamicReport);
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);// if folder not exist create it 
            path = path + "/" + FileName + ".txt";
            // The JSON (rows as objects) goes to <temp>/<CS.DynamicReport>/<FileName>.txt. The
            // same FileName is sent as ds so the report page can find it.
            File.WriteAllText(path, dataString);
            // PageHeader and OrgId are URL-encoded before being added to the URL.
            string url = "DynamicReport.aspx?ds=" + FileName + "&OrgId=" + HttpUtility.UrlEncode(OrgId) + "&Page=" + (int)Report + "&PageHeader=" + HttpUtility.UrlEncode(PageHeader);
            if (IsOpenInNewTab)
            {
                System.Web.UI.Page CurPage = HttpContext.Current.Handler as System.Web.UI.Page;
                // The URL is escaped for a single-quoted JavaScript string and passed to the
                // page's OpenNewWindow function once the page loads.
                System.Web.UI.ScriptManager.RegisterStartupScript(CurPage, typeof(System.Web.UI.Page), "OpenWindow", "OpenNewWindow('" + HttpUtility.JavaScriptStringEncode(url) + "');", true);
            }
            else
            {
                // Response.Redirect(string) ends the current response, so code after this call in
                // the caller does not run.
                HttpContext.Current.Response.Redirect(url);
            }
        }

        public static void ReplaceHashTag(DataTable dt, ref string PageHeader, string TagId = "##")
        {
            // Reads only the first row; an empty table makes Rows[0] throw.
            ReplaceHashTag(dt.Rows[0], ref PageHeader, TagId);
        }
        public static void ReplaceHashTag(DataRow dr, ref string PageHeader, string TagId = "##")
        {
            // "&amp;" is turned back into "&" before tags are found.
            PageHeader = PageHeader.Replace("&amp;", "&");
            List<string> lstColumn = GetTag(PageHeader, TagId);
            foreach (string Column in lstColumn)
            {
                try
                {
                    // "##Amount##" with Amount 50 becomes "50". A tag naming a missing column
                    // throws, and the catch leaves that tag in the text.
                    PageHeader = PageHeader.Replace(TagId + Column + TagId, dr[Column].ToString());
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Takes text between pairs of markers: "A##X##B##Y##" gives X and Y. An unpaired last
        /// marker makes Substring throw, and that exception leaves this method.
        /// </summary>
        private static List<string> GetTag(string PageHeader, string TagId)
        {
            List<string> lstColumn = new List<string>();
            while (PageHeader.Contains(TagId))
            {
                PageHeader = PageHeader.Substring(PageHeader.IndexOf(TagId) + TagId.Length);
                lstColumn.Add(PageHeader.Substring(0, PageHeader.IndexOf(TagId)));
                PageHeader = PageHeader.Substring(PageHeader.IndexOf(TagId) + TagId.Length);
            }
            return lstColumn;
        }

        public static bool IsSummarableDataType(Type DataType)
        {
            // int and Int32 are the same type. Unsigned integers, byte and other types return
            // false.
            return DataType == typeof(int) || DataType == typeof(Int16) || DataType == typeof(Int32) || DataType == typeof(Int64) || DataType == typeof(decimal) || DataType == typeof(double) || DataType == typeof(float);
        }

        public static void AddPhotoColumn(ref DataTable dtSource, string IdColumnName, eFolder Folder)
        {
            // Adds a string column; if CS.Photo already exists, Columns.Add throws.
            dtSource.Columns.Add(CS.Photo);
            string Image = "<img style = 'width:" + CS.zPhotoWidth + "px;' src='";
            foreach (DataRow dr in dtSource.Rows)
            {

                // Each row gets an img tag for the 100x100 file found from its IdColumnName value.
                string SrcPath = BU.GetFilePath(true, ePhotoSize.W100xH100, Folder, dr[IdColumnName].ToString(), false);
                dr[CS.Photo] = Image + SrcPath + "'/>";


            }

        }
        public static string GetReportHeader(string ReportHeader, ePage Report, int ReportTemplateId, string OrgId)
        {
            if (string.IsNullOrEmpty(ReportHeader)) ReportHeader = BU.GetReportHeader(Report);
            string LogoPath = BU.GetFilePath(true, ePhotoSize.Original, eFolder.ClientProfile, GetClientId().ToString(), false);
            // Falls back to the blank system image when no logo file exists at that path.
            ReportHeader = ReportHeader.Replace("##LogoPath##", File.Exists(LogoPath) ? LogoPath : GetSystemImage(eSystemImage.Blank));
            ZALDENO.ZOHO.Organization Organization = ZALDENO.ZU.Get<ZALDENO.ZOHO.Organization>(OrgId, OrgId);
            // A non-empty ErrorMessage from ZU.Get switches to the copy held in the local
            // database.
            if (!Validation.zIsNullOrEmpty(Organization.ErrorMessage)) Organization = ZALDENO.ZU.GetOrganizationFromLocalDB(OrgId, GetClientId());
            DataTable dtOrganization = new DataTable();
            // These are expression columns whose constant values are quoted literals. Apostrophes
            // are removed from the name and street lines and doubled in the title, but phone,
            // email, city, zip, state and country are not, so any of those holding an apostrophe
            // breaks the expression.
            dtOrganization.Columns.Add("OrganizationName", typeof(string), "'" + Organization.name.Replace("'", "") + "'");
            dtOrganization.Columns.Add("OrganizationMobile", typeof(string), "'" + Organization.phone + "'");
            dtOrganization.Columns.Add("OrganizationEmail", typeof(string), "'" + Organization.email + "'");
            dtOrganization.Columns.Add("OrganizationAddress", typeof(string), "'" + Organization.address.street_address1.Replace("'", "") + ", " + Organization.address.street_address2.Replace("'", "") + ", " + Organization.address.city + "-" + Organization.address.zip + ", " + Organization.address.state + ", " + Organization.address.country + "'");
            dtOrganization.Columns.Add("PrintDate", typeof(string), "'" + IndianDateTime.Today.ToString(CS.ddMMyyyy) + "'");
            dtOrganization.Columns.Add("PrintTime", typeof(string), "'" + IndianDateTime.Now.ToString(CS.hhmmtt) + "'");
            string ReportTitle = GetDescription(Report);
            try
            {
                // Uses the stored template name when one is found. No match makes [0] throw, and
                // the report description stays as the title.
                ReportTitle = DX.SelectList<ReportTemplate>(new ReportTemplate { ReportTemplateId = ReportTemplateId })[0].ReportName;
            }
            catch
            {

            }
            dtOrganization.Columns.Add("ReportTitle", typeof(string), "'" + ReportTitle.Replace("'", "''") + "'");
            dtOrganization.Columns.Add("DispatchEmail");
            // Expression columns only give values on a row, and ReplaceHashTag reads row 0.
            // DispatchEmail has no expression, so its tag becomes "".
            dtOrganization.Rows.Add(dtOrganization.NewRow());//Empty Row is required 

            BU.ReplaceHashTag(dtOrganization, ref ReportHeader, "##");

            return ReportHeader;
        }

        private static string GetReportHeader(ePage Report)
        {
            string ReportHeader = string.Empty;
            ePage BooksReport = Report;
            // Only the default case exists, so every report reads BooksReport.html; read errors
            // reach the caller.
            switch (BooksReport)
            {
                default:
                    {
                        ReportHeader = System.IO.File.ReadAllText(GetSystemReportPath(true) + "BooksReport.html");
                        break;

                    }
            }
            return ReportHeader;


        }


        public static string GetPageHeader(DataTable dtReportSource, ePage Report)
        {
            // The file name is the enum member name followed by "PageHeader.html".
            string PageHeaderName = Report + "PageHeader";
            string PageHeader = string.Empty;
            try
            {
                PageHeader = System.IO.File.ReadAllText(GetSystemReportPath(true) + PageHeaderName + ".html");
                List<string> lstColumn = GetTag(PageHeader, "##");
                foreach (string Column in lstColumn)
                {
                    try
                    {
                        // With no rows, or a tag naming a missing column, the lookup throws and
                        // the tag stays in the text.
                        PageHeader = PageHeader.Replace("##" + Column + "##", dtReportSource.Rows[0][Column].ToString());
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
            // Any failure, including a missing file or an unpaired marker, returns whatever text
            // had been built so far.
            return PageHeader;
        }
        #endregion Methods
    }
}
