/*
 * Runs SQL Server commands through ADO.NET, using a connection string that is read once from a
 * file beside the assembly and cached in a static field. ExecuteSqlNonQuery either runs a command
 * once with the caller's parameters, or, when given rows, sends them in batches through a data
 * adapter's insert command. ExecuteSqlDataTable fills a DataTable from a query. Each call opens
 * and disposes its own connection and sets a command timeout of 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Reflection;

namespace ZALDENO
{
    public class DBHelper
    {
        /// <summary>
        /// Cache for the connection string. Assigning a non-empty value before the first call skips
        /// the file read; while it is empty, every call tries the file again.
        /// </summary>
        public static string ConnString = string.Empty;
        private static string GetConStr()
        {
            try
            {
                if (string.IsNullOrEmpty(DBHelper.ConnString))
                {
                    string ServerPath = Assembly.GetAssembly(typeof(DBHelper)).CodeBase.Replace("file:///", "");
                    ServerPath = ServerPath.Substring(0, ServerPath.LastIndexOf("/")).Replace("/", "\\") + "\\OCT.dll";
                    DBHelper.ConnString = File.ReadAllText(ServerPath);
                }
            }

            catch
            {
            }

            return DBHelper.ConnString;
        }

        /// <summary>
        /// Passing an empty table selects the single-execution path.
        /// </summary>
        public static int ExecuteSqlNonQuery(string commandText, bool isStoredProc, List<System.Data.SqlClient.SqlParameter> param)
        {
            return ExecuteSqlNonQuery(GetConStr(), commandText, isStoredProc, param, new DataTable());
        }

        public static int ExecuteSqlNonQuery(string commandText, bool isStoredProc, List<System.Data.SqlClient.SqlParameter> param, DataTable dtInput)
        {
            return ExecuteSqlNonQuery(GetConStr(), commandText, isStoredProc, param, dtInput);
        }
        public static int ExecuteSqlNonQuery(string ConnStr, string commandText, bool isStoredProc, List<System.Data.SqlClient.SqlParameter> param, DataTable dtInput)
        {
            using (SqlConnection Connection = new SqlConnection(ConnStr))
            {
                try
                {
                    using (SqlCommand oCmd = new SqlCommand(commandText, Connection))
                    {
                        oCmd.CommandType = (isStoredProc ? CommandType.StoredProcedure : CommandType.Text);
                        // In ADO.NET a timeout of 0 means no time limit.
                        oCmd.CommandTimeout = 0;

                        string rstString;
                        // An empty table runs the command once, with the caller's parameter
                        // objects added as they are.
                        if (dtInput.Rows.Count == 0)
                        {
                            foreach (SqlParameter parameter in param)
                            {
                                oCmd.Parameters.Add(parameter);
                            }
                            Connection.Open();
                            int result = oCmd.ExecuteNonQuery();
                            // If the list holds an @IDENTITY parameter, for example an output
                            // holding a new key 57, its value is returned instead of the rows
                            // affected. It must come back numeric, because the text is parsed
                            // below.
                            rstString = (oCmd.Parameters.Contains("@IDENTITY") ? oCmd.Parameters["@IDENTITY"].Value.ToString() : result.ToString());
                        }
                        else
                        {
                            // Batch mode copies only each parameter's name and type. SourceColumn
                            // drops the '@', so '@CountryName' reads each row's CountryName
                            // column; values or directions set on the caller's parameters are not
                            // used.
                            foreach (SqlParameter parameter in param)
                            {
                                SqlParameter Param = new SqlParameter();
                                Param.ParameterName = parameter.ParameterName;
                                Param.SourceColumn = parameter.ParameterName.Replace("@", "");
                                Param.SqlDbType = parameter.SqlDbType;
                                oCmd.Parameters.Add(Param);
                            }
                            // Batched adapter commands cannot map returned records back onto rows,
                            // so nothing is written back.
                            oCmd.UpdatedRowSource = UpdateRowSource.None;
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                            {
                                // Only an insert command is set, so the rows sent are the ones in
                                // the Added state; unchanged rows are skipped.
                                dataAdapter.InsertCommand = oCmd;
                                // Rows go 50 per round trip, so 120 rows are sent as 50, 50 and
                                // 20.
                                dataAdapter.UpdateBatchSize = 50;
                                Connection.Open();
                                rstString = dataAdapter.Update(dtInput).ToString();
                            }
                        }

                        Connection.Close();

                        return int.Parse(rstString);
                    }
                }
                finally
                {
                    Connection.Dispose();
                }
            }
        }
        /// <summary>
        /// Fills a table from a query using the cached connection string. If that string is shorter
        /// than ten characters, including empty after a failed read, an empty table is returned
        /// without contacting the server. Parameter objects are attached directly, and the same
        /// object listed twice is added once.
        /// </summary>
        public static DataTable ExecuteSqlDataTable(string commandText, bool isStoredProc, List<System.Data.SqlClient.SqlParameter> param)
        {
            using (SqlCommand oCmd = new SqlCommand())
            {
                oCmd.CommandText = commandText;
                oCmd.CommandType = (isStoredProc ? CommandType.StoredProcedure : CommandType.Text);
                oCmd.CommandTimeout = 0;

                foreach (SqlParameter parameter in param)
                {
                    if (!oCmd.Parameters.Contains(parameter))
                        oCmd.Parameters.Add(parameter);
                }

                DataTable dt = new DataTable();
                var ConnStr = GetConStr();
                if (ConnStr.Length < 10) return dt;
                
                using (SqlDataAdapter oda = new SqlDataAdapter())
                {
                    oda.SelectCommand = oCmd;
                    using (SqlConnection oConn = new SqlConnection(GetConStr()))
                    {
                        try
                        {
                            oCmd.Connection = oConn;
                            oCmd.CommandTimeout = 0;
                            oConn.Open();
                            oda.Fill(dt);
                            oConn.Close();
                            return dt;
                        }
                        finally
                        {
                            oConn.Dispose();
                            oda.Dispose();
                        }
                    }
                }
            }
        }
    }
}
