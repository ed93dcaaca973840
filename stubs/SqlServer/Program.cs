// Stand-in for SQL Server used by tests and local runs; not the real server.
using System;

namespace Stubs.SqlServer
{
    public static class Program
    {
        /// <summary>Arguments: port, schema file (T-SQL CREATE TABLE statements), database file.</summary>
        public static void Main(string[] args)
        {
            throw new NotImplementedException();
        }
    }
}
