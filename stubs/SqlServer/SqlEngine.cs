// Stand-in for SQL Server used by tests and local runs; not the real server. This part runs the
// statements that reach it (see TdsServer) on a SQLite database.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    /// <summary>A parameter of an sp_executesql call: name with its '@', CLR value (null for NULL), output flag.</summary>
    public sealed class SqlParam
    {
        public string Name;
        public object Value;
        public bool IsOutput;
    }

    /// <summary>
    /// What one statement answers: a result set (Columns/Types/Rows, IsQuery) or a row count.
    /// Types are CLR types: int, long, short, byte, bool, decimal, double, float, string, DateTime, Guid, byte[].
    /// </summary>
    public sealed class SqlResult
    {
        public bool IsQuery;
        public List<string> Columns = new List<string>();
        public List<Type> Types = new List<Type>();
        public List<object[]> Rows = new List<object[]>();
        public int RowsAffected = -1;
    }

    /// <summary>A statement that can't run; reaches the client as an ERROR token with this number.</summary>
    public sealed class SqlEngineException : Exception
    {
        public readonly int Number;
        public SqlEngineException(string message, int number = 50000) : base(message) { Number = number; }
    }

    /// <summary>One client connection's session on the database file.</summary>
    public sealed partial class SqlEngine : IDisposable
    {
        private readonly SqliteConnection db;

        public SqlEngine(string dbFile)
        {
            db = new SqliteConnection("Data Source=" + dbFile);
            db.Open();
            using (var c = db.CreateCommand()) { c.CommandText = "PRAGMA busy_timeout = 30000"; c.ExecuteNonQuery(); }
        }

        /// <summary>Makes the database file from the T-SQL schema file when it does not exist yet.</summary>
        public static void CreateDatabase(string dbFile, string schemaFile)
        {
            if (File.Exists(dbFile))
                return;
            string tmp = dbFile + ".new";
            File.Delete(tmp);
            using (var e = new SqlEngine(tmp))
            {
                foreach (string batch in Regex.Split(File.ReadAllText(schemaFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    e.Execute(batch, new List<SqlParam>());
                using (var c = e.db.CreateCommand()) { c.CommandText = "PRAGMA journal_mode = WAL"; c.ExecuteNonQuery(); }
            }
            File.Move(tmp, dbFile);
        }

        /// <summary>
        /// Runs a batch (or an sp_executesql statement with its parameters) and answers one result a
        /// statement; output parameters (as @IDENTITY) get their values in place.
        /// </summary>
        public List<SqlResult> Execute(string batch, IList<SqlParam> parameters)
        {
            var vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in parameters)
                vars[p.Name.TrimStart('@')] = new Var { Value = Store(p.Value) };
            var results = new List<SqlResult>();
            var run = new Run { Vars = vars, Results = results };
            try
            {
                var toks = TSql.Tokenize(batch);
                int pos = 0;
                var prog = new List<Node>();
                while (pos < toks.Count)
                {
                    var n = ParseStatement(toks, ref pos);
                    if (n != null) prog.Add(n);
                }
                RunBlock(prog, run, true);
            }
            catch (Exception e) when (!(e is SqlEngineException))
            {
                // Constraint failures carry SQL Server's numbers (2627 duplicate key, 515 NULL into NOT NULL).
                int number = e.Message.Contains("UNIQUE constraint failed") ? 2627 : e.Message.Contains("NOT NULL constraint failed") ? 515 : 50000;
                throw new SqlEngineException(e.Message.Replace("\r\n", " ") + (run.Statement == null ? "" : " (statement: " + Short(run.Statement) + ")"), number);
            }
            finally
            {
                TFn.Failure = null;
                foreach (string t in run.Temps)
                {
                    Exec("DROP TABLE IF EXISTS temp.\"" + t + "\"", null);
                    temps.Remove(t);
                }
            }
            foreach (var p in parameters)
                if (p.IsOutput && vars.TryGetValue(p.Name.TrimStart('@'), out var v))
                    p.Value = Output(v.Value, p.Value);
            return results;
        }

        public void Dispose() => db.Dispose();
    }
}
