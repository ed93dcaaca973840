// Stand-in for SQL Server used by tests and local runs; not the real server. This part runs the
// statements that reach it (see TdsServer) on a SQLite database.
using System;
using System.Collections.Generic;
using System.Data;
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
    public sealed class SqlEngine : IDisposable
    {
        private readonly SqliteConnection db;

        public SqlEngine(string dbFile)
        {
            db = new SqliteConnection("Data Source=" + dbFile);
            db.Open();
        }

        /// <summary>Makes the database file from the T-SQL schema file when it does not exist yet.</summary>
        public static void CreateDatabase(string dbFile, string schemaFile)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs a batch (or an sp_executesql statement with its parameters) and answers one result a
        /// statement; output parameters (as @IDENTITY) get their values in place.
        /// </summary>
        public List<SqlResult> Execute(string batch, IList<SqlParam> parameters)
        {
            throw new NotImplementedException();
        }

        public void Dispose() => db.Dispose();
    }
}
