/*
 * Flattens a JSON object into columns of a DataTable row, joining nested key names with
 * underscores. Nested objects are written into the same row. Arrays are flattened into a separate
 * table and handed to AddListDetail together with the HTML text and a "##name##" marker. Each
 * newly created column name is appended to Tags, followed by a newline.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Net.Mail;
using Newtonsoft;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using NReco.PdfGenerator;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Data;

namespace ZALDENO
{
    public static partial class ZU
    {
        /// <summary>
        /// Prefix is put before every key, so with Prefix "A_" the key "B" becomes column "A_B".
        /// Errors are swallowed, both for each key and for the whole call, so a bad value only
        /// leaves its own column unset.
        /// </summary>
        public static void objDynamicToDatatable(string dynInput, string Prefix, ref string HTML, ref System.Data.DataTable dtInput, ref string Tags, bool IsAppendRow = false)
        {
            try
            {
                // A new row is added only when the table is empty or IsAppendRow is set. Otherwise
                // values overwrite the last existing row, which is how the nested calls share the
                // caller's row.
                if (dtInput.Rows.Count == 0 | IsAppendRow) dtInput.Rows.Add();
                Dictionary<string, dynamic> lstK = JU.zDeserializeJSON<Dictionary<string, dynamic>>(dynInput);
                foreach (string dtC in lstK.Keys)
                {
                    try
                    {
                        if (lstK[dtC] != null && !string.IsNullOrEmpty(lstK[dtC].ToString()))
                        {
                            string dtTD = Prefix + dtC;
                            // Each array element is flattened into its own table with IsAppendRow
                            // false, so each gets exactly one row. DataTable.Merge then stacks
                            // those rows and adds any columns that only some elements have.
                            if (lstK[dtC].GetType() == typeof(System.Collections.ArrayList))
                            {
                                System.Data.DataTable dtM = new System.Data.DataTable();
                                foreach (dynamic lstV in lstK[dtC])
                                {
                                    System.Data.DataTable dtT1 = new System.Data.DataTable();
                                    objDynamicToDatatable(JU.zSerializeJSON(lstV), dtTD + "_", ref HTML, ref dtT1, ref Tags, false);
                                    dtM.Merge(dtT1);
                                }
                                // The marker is the column prefix without its trailing underscore
                                // wrapped in "##", for example "##Items##" for key "Items" at the
                                // top level.
                                AddListDetail(dtM, dtTD + "_", "##" + dtTD + "##", ref HTML, ref Tags);
                            }
                            // A nested object goes into the same dtInput with the extended prefix,
                            // so {"C":{"D":1}} with an empty prefix fills column "C_D" in the
                            // current row.
                            if (lstK[dtC].GetType().IsGenericType && lstK[dtC].GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
                            {
                                objDynamicToDatatable(JU.zSerializeJSON(lstK[dtC]), dtTD + "_", ref HTML, ref dtInput, ref Tags, false);
                            }
                            else
                            {
                                // This applies when the column name contains a "T" in any case and
                                // the value contains "-", "+" and ":". The value is then split
                                // into extra _Date and _Time string columns.
                                if (dtTD.ToUpper().Contains("T") && lstK[dtC].ToString().Contains("-") && lstK[dtC].ToString().Contains("+"))
                                {
                                    if (lstK[dtC].ToString().Contains(":"))
                                    {
                                        // The value is replaced by its formatted string, so the
                                        // column types below come from a string, not a DateTime.
                                        lstK[dtC] = Convert.ToDateTime(lstK[dtC]).ToString(CS.ddMMyyyyHHmmtt);
                                        if (!dtInput.Columns.Contains(dtTD + "_Date"))
                                        {
                                            Tags += dtTD + "_Date" + "\n";
                                            dtInput.Columns.Add(dtTD + "_Date", lstK[dtC].GetType());
                                        }

                                        dtInput.Rows[dtInput.Rows.Count - 1][dtTD + "_Date"] = Convert.ToDateTime(lstK[dtC]).ToString(CS.ddMMyyyy);

                                        if (!dtInput.Columns.Contains(dtTD + "_Time"))
                                        {
                                            Tags += dtTD + "_Time" + "\n";
                                            dtInput.Columns.Add(dtTD + "_Time", lstK[dtC].GetType());
                                        }

                                        dtInput.Rows[dtInput.Rows.Count - 1][dtTD + "_Time"] = Convert.ToDateTime(lstK[dtC]).ToString(CS.hhmmtt);
                                    }
                                }
                                // A 10-character value with three dash-separated parts, such as
                                // the yyyy-MM-dd pattern (4+2+2 digits plus 2 dashes), is treated
                                // as a plain date when it reads as one.
                                if (Convert.ToString(lstK[dtC]).Length == 10 && Convert.ToString(lstK[dtC]).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries).Length == 3 && DateTime.TryParse(Convert.ToString(lstK[dtC]), out DateTime dtDate))
                                {
                                    lstK[dtC] = Convert.ToDateTime(lstK[dtC]).ToString(CS.ddMMyyyy);
                                }

                                // A column's type is fixed by the first value seen for it. A later
                                // value of another type may fail to convert, and the catch below
                                // skips it.
                                if (!dtInput.Columns.Contains(dtTD))
                                {
                                    Tags += dtTD + "\n";
                                    dtInput.Columns.Add(dtTD, lstK[dtC].GetType());
                                }

                                // The value always goes to the last row, the one added or reused
                                // at the start of this call.
                                dtInput.Rows[dtInput.Rows.Count - 1][dtTD] = lstK[dtC];
                            }
                        }
                    }
                    catch (Exception AddDynException)
                    {
                        string Errormsg = AddDynException.Message;
                    }
                }
            }
            catch (Exception Exe)
            {
                string ExMessage = Exe.Message;
            }
        }
    }
}
