/*
 * Flattens a JSON object into the last row of a DataTable, one column per non-dictionary value.
 * Nested dictionaries recurse with an underscore-joined column prefix. Each newly created column
 * name is appended to Tags, one per line. Errors are swallowed, both for each key and for the
 * whole call.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Net.Http;
using Newtonsoft.Json;

namespace ZALDENO
{
    public static partial class ZU
    {
        public static void DynamicToDatatable(string dynInput,string Prefix, ref DataTable dtInput,ref string Tags)
        {
            try
            {
                // An empty table gets one row so values always land in the last row; repeated
                // calls therefore fill that same row.
                if(dtInput.Rows.Count==0)
                    dtInput.Rows.Add();
                var obj = JU.zDeserializeJSON<Dictionary<string,dynamic>>(dynInput);
                foreach(string key in obj.Keys)
                {
                    // The per-key catch lets one failing value be skipped without stopping the
                    // remaining keys.
                    try
                    {
                        // Null values and values whose text is empty are skipped, so they create
                        // no column.
                        if (obj[key] != null && !string.IsNullOrEmpty(obj[key].ToString()))
                        {
                            string colName = Prefix + key;
                            dynamic objMemb = obj[key];
                            // A nested dictionary is re-serialized and recursed with prefix
                            // colName + "_"; with Prefix "p", key "b" inside key "a" becomes
                            // column "pa_b".
                            if (objMemb.GetType().IsGenericType && objMemb.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
                                DynamicToDatatable(JU.zSerializeJSON((object)objMemb), colName + "_", ref dtInput, ref Tags);
                            else
                            {
                                // A value counts as a date if it is a DateTime, or if its column
                                // name contains "date" and the value contains "-" and reads as a
                                // date; it is then stored as a string.
                                if (objMemb.GetType() == typeof(DateTime) || (colName.ToLower().Contains("date") && objMemb.ToString().Contains("-") && DateTime.TryParse(((object)objMemb).ToString(), out DateTime dtDate)))
                                {
                                    // The value becomes "dd-MM-yyyy" text, so a new column for it
                                    // is typed string.
                                    objMemb = Convert.ToDateTime(objMemb).ToString("dd-MM-yyyy");
                                }
                                if (!dtInput.Columns.Contains(colName))
                                {
                                    Tags +=colName+"\n";
                                    // The column's type comes from the first non-empty value seen
                                    // for that name; a later value that cannot be stored in it
                                    // throws and is skipped by the catch.
                                    dtInput.Columns.Add(colName, objMemb.GetType());
                                }
                                dtInput.Rows[dtInput.Rows.Count - 1][colName] = objMemb;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
