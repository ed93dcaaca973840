// Stand-in for SQL Server used by tests and local runs; not the real server. How values are kept in
// SQLite and how result columns get the types SQL Server would give them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    public sealed partial class SqlEngine
    {
        /// <summary>
        /// Converts values between CLR types and the forms SQLite stores, and gives each result
        /// column a CLR type. Read takes a table column's type from its TSQL_ declared name, an
        /// INTEGER column's from the identity catalog, and an expression's from the hints that
        /// Hints and ExprType build from the select list. Failing those, it infers the type from
        /// the values, and Conv then casts every value. Catalog is built once and cached in the
        /// catalog field.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>A CLR value as SQLite keeps it: numbers as long/double, dates as sortable text, bools as 0/1.</summary>
        static object Store(object v)
        {
            switch (v)
            {
                case null: case DBNull _: return null;
                case DateTime d: return TSqlValues.Store(d);
                // The offset is dropped and only the clock time is kept, whereas SQL Server's
                // datetimeoffset stores the offset with the value.
                case DateTimeOffset o: return TSqlValues.Store(o.DateTime);
                case bool b: return b ? 1L : 0L;
                case decimal m: return (double)m;
                case float f: return (double)f;
                case double _: case long _: case string _: case byte[] _: return v;
                case Guid g: return g.ToString();
                case char c: return c.ToString();
                case TimeSpan t: return t.ToString("c", Inv);
                case Enum e: return Convert.ToInt64(e);
            }
            return v is IConvertible ? Convert.ToInt64(v) : (object)v.ToString();
        }

        static object Output(object stored, object given)
        {
            if (stored == null) return null;
            if (given != null && !(given is DBNull)) return Conv(stored, given.GetType(), -1);
            if (stored is long l) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            if (stored is double d) return (decimal)d;
            return stored;
        }

        static Type ClrOf(string tsql)
        {
            string t = tsql.ToLowerInvariant();
            if (t.StartsWith("tsql_")) t = t.Substring(5);
            int p = t.IndexOf('('); if (p >= 0) t = t.Substring(0, p);
            switch (t.Trim())
            {
                case "int": case "integer": return typeof(int);
                case "bigint": return typeof(long);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bit": return typeof(bool);
                case "decimal": case "numeric": case "money": case "smallmoney": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                // datetimeoffset columns come back as DateTime here, where SqlClient gives
                // DateTimeOffset; time columns fall through to string, where SqlClient gives
                // TimeSpan.
                case "date": case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return typeof(byte[]);
            }
            return typeof(string);
        }

        static string TsqlOf(Type t)
        {
            if (t == typeof(int)) return "int";
            if (t == typeof(long)) return "bigint";
            if (t == typeof(short)) return "smallint";
            if (t == typeof(byte)) return "tinyint";
            if (t == typeof(bool)) return "bit";
            if (t == typeof(decimal)) return "decimal(38,10)";
            if (t == typeof(double)) return "float";
            if (t == typeof(float)) return "real";
            if (t == typeof(DateTime)) return "datetime";
            if (t == typeof(Guid)) return "uniqueidentifier";
            if (t == typeof(byte[])) return "varbinary(max)";
            return "nvarchar(max)";
        }

        static int ScaleOf(string tsql)
        {
            if (tsql == null) return -1;
            int p = tsql.IndexOf(',');
            if (p < 0) return tsql.ToLowerInvariant().Contains("money") ? 4 : -1;
            return int.TryParse(tsql.Substring(p + 1).TrimEnd(')', ' '), out var s) ? s : -1;
        }

        /// <summary>A stored value as the column's CLR type.</summary>
        static object Conv(object v, Type t, int scale)
        {
            if (v == null || v is DBNull) return null;
            try
            {
                if (t == typeof(string)) return TSqlValues.Text(v);
                if (t == typeof(DateTime)) return TSqlValues.ToDate(v).Value;
                if (t == typeof(Guid)) return Guid.Parse(TSqlValues.Text(v));
                if (t == typeof(byte[])) return v is byte[] b ? b : System.Text.Encoding.UTF8.GetBytes(TSqlValues.Text(v));
                var n = TSqlValues.Number(v);
                if (t == typeof(bool)) return Convert.ToDouble(n) != 0;
                if (t == typeof(decimal))
                {
                    decimal m = n is long l ? l : Convert.ToDecimal((double)n);
                    return scale >= 0 ? decimal.Parse(m.ToString("F" + scale, Inv), Inv) : m;
                }
                if (t == typeof(double)) return Convert.ToDouble(n);
                if (t == typeof(float)) return Convert.ToSingle(n);
                if (n is double dd) n = (long)Math.Truncate(dd);
                return Convert.ChangeType(n, t, Inv);
            }
            catch (OverflowException)
            {
                throw new SqlEngineException("Arithmetic overflow error converting expression to data type " + TsqlOf(t) + ".", 8115);
            }
        }

        /// <summary>
        /// Reads a result: a column of a table keeps its declared T-SQL type; an expression column
        /// takes the hint from its select item (COUNT -> int ...) or else the type its values show.
        /// </summary>
        SqlResult Read(SqliteDataReader r, Dictionary<string, string> hints, out List<string> decl)
        {
            var res = new SqlResult { IsQuery = true };
            decl = new List<string>();
            var raw = new List<object[]>();
            for (int i = 0; i < r.FieldCount; i++) res.Columns.Add(r.GetName(i));
            while (r.Read())
            {
                var row = new object[r.FieldCount];
                for (int i = 0; i < row.Length; i++) { var v = r.GetValue(i); row[i] = v is DBNull ? null : v; }
                raw.Add(row);
            }
            for (int i = 0; i < r.FieldCount; i++)
            {
                string d = r.GetDataTypeName(i) ?? "";
                string ty = null;
                if (d.StartsWith("TSQL_", StringComparison.OrdinalIgnoreCase)) ty = d.Substring(5).ToLowerInvariant();
                else if (d.Equals("INTEGER", StringComparison.OrdinalIgnoreCase)) ty = IdentityType(res.Columns[i]);
                else if (hints.TryGetValue(res.Columns[i], out var h)) ty = h;
                decl.Add(ty);
                // An expression without a name has none in SQL Server either.
                if (d.Length == 0 && res.Columns[i].IndexOfAny(new[] { ' ', '(' }) >= 0) res.Columns[i] = "";
                res.Types.Add(ty != null ? ClrOf(ty) : Infer(raw.Select(x => x[i])));
            }
            var scales = decl.Select(ScaleOf).ToList();
            foreach (var row in raw)
                res.Rows.Add(row.Select((v, i) => Conv(v, res.Types[i], scales[i])).ToArray());
            return res;
        }

        static Type Infer(IEnumerable<object> values)
        {
            var vs = values.Where(v => v != null).ToList();
            if (vs.Count == 0) return typeof(string);
            if (vs.All(v => v is long)) return vs.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? typeof(int) : typeof(long);
            if (vs.All(v => v is long || v is double)) return typeof(decimal);
            if (vs.All(TSqlValues.IsStoredDate)) return typeof(DateTime);
            if (vs.All(v => v is byte[])) return typeof(byte[]);
            return typeof(string);
        }

        Dictionary<string, Dictionary<string, string>> Catalog()
        {
            if (catalog != null) return catalog;
            var cat = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            var tables = new List<string>();
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> 'tsql_identity'";
                using (var r = c.ExecuteReader()) while (r.Read()) tables.Add(r.GetString(0));
            }
            foreach (var t in tables)
            {
                var cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using (var c = db.CreateCommand())
                {
                    c.CommandText = "PRAGMA table_info(\"" + t + "\")";
                    using (var r = c.ExecuteReader())
                        while (r.Read())
                        {
                            string ty = r.GetValue(2)?.ToString() ?? "";
                            cols[r.GetValue(1).ToString()] = ty.StartsWith("TSQL_", StringComparison.OrdinalIgnoreCase) ? ty.Substring(5).ToLowerInvariant() : "int";
                        }
                }
                cat[t] = cols;
            }
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT tbl, col, type FROM tsql_identity";
                try { using (var r = c.ExecuteReader()) while (r.Read()) if (cat.TryGetValue(r.GetString(0), out var cols)) cols[r.GetString(1)] = r.GetString(2); }
                catch (SqliteException) { }
            }
            return catalog = cat;
        }

        string IdentityType(string column)
        {
            var types = Catalog().Values.Where(c => c.ContainsKey(column)).Select(c => c[column]).Distinct().ToList();
            return types.Count == 1 && (types[0] == "bigint" || types[0] == "int") ? types[0] : "int";
        }

        /// <summary>The T-SQL type of column [qualifier.]name: the table's when the qualifier names one, else the one all tables agree on.</summary>
        string ColumnType(string qualifier, string name)
        {
            var cat = Catalog();
            if (qualifier != null)
            {
                if (temps.TryGetValue(qualifier, out var tc) && tc.TryGetValue(name, out var tt)) return tt;
                if (cat.TryGetValue(qualifier, out var cc) && cc.TryGetValue(name, out var ct)) return ct;
            }
            var types = cat.Values.Concat(temps.Values).Where(c => c.ContainsKey(name)).Select(c => c[name]).Distinct().ToList();
            return types.Count == 1 ? types[0] : null;
        }

        /// <summary>
        /// These result types are fixed here, unlike SQL Server. There SYSDATETIME returns
        /// datetime2, DATEADD returns the type of its date argument, and LEFT, REPLACE and the like
        /// return varchar or nvarchar following their input.
        /// </summary>
        static readonly Dictionary<string, string> FnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "COUNT", "int" }, { "COUNT_BIG", "bigint" }, { "ROW_NUMBER", "bigint" }, { "RANK", "bigint" }, { "DENSE_RANK", "bigint" },
            { "GETDATE", "datetime" }, { "SYSDATETIME", "datetime" }, { "GETUTCDATE", "datetime" }, { "DATEADD", "datetime" },
            { "DATEDIFF", "int" }, { "LEN", "int" }, { "CHARINDEX", "int" }, { "DATEPART", "int" }, { "YEAR", "int" }, { "MONTH", "int" }, { "DAY", "int" },
            { "FORMAT", "nvarchar(max)" }, { "STUFF", "nvarchar(max)" }, { "LEFT", "nvarchar(max)" }, { "RIGHT", "nvarchar(max)" },
            { "SUBSTRING", "nvarchar(max)" }, { "REPLACE", "nvarchar(max)" }, { "LTRIM", "nvarchar(max)" }, { "RTRIM", "nvarchar(max)" },
            { "UPPER", "nvarchar(max)" }, { "LOWER", "nvarchar(max)" }, { "CONCAT", "nvarchar(max)" }, { "DATENAME", "nvarchar(max)" },
        };

        /// <summary>Type hints by output column name from the items of the statement's outer select list.</summary>
        Dictionary<string, string> Hints(List<Tok> s)
        {
            var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int start = 1;
            if (start < s.Count && s[start].Is("DISTINCT")) start++;
            if (start < s.Count && s[start].Is("TOP")) start += s[start + 1].K == TK.LP ? TSql.Close(s, start + 1) - start + 1 : 2;
            int end = s.Count, d = 0;
            for (int i = start; i < s.Count; i++)
            {
                if (s[i].K == TK.LP) d++; else if (s[i].K == TK.RP) d--;
                else if (d == 0 && (s[i].Is("FROM") || s[i].Is("INTO") || s[i].Is("WHERE") || s[i].Is("UNION") || s[i].Is("ORDER") || s[i].Is("GROUP"))) { end = i; break; }
            }
            foreach (var item in TSql.SplitCommas(s, start, end))
            {
                if (item.Count == 0) continue;
                string name; List<Tok> expr;
                if (item.Count > 2 && (item[0].K == TK.Word || item[0].K == TK.Quoted) && item[1].IsOp("=")) { name = item[0].T; expr = item.Skip(2).ToList(); }
                else if (item.Count > 2 && item[item.Count - 2].Is("AS")) { name = item[item.Count - 1].T; expr = item.Take(item.Count - 2).ToList(); }
                else if (item.Count > 1 && (item[item.Count - 1].K == TK.Word || item[item.Count - 1].K == TK.Quoted || item[item.Count - 1].K == TK.Str)
                         && item[item.Count - 2].K != TK.Dot && item[item.Count - 2].K != TK.Op && !item[item.Count - 1].Is("END"))
                { name = item[item.Count - 1].T; expr = item.Take(item.Count - 1).ToList(); }
                else continue;
                string ty = ExprType(expr);
                if (ty != null) h[name] = ty;
            }
            return h;
        }

        /// <summary>
        /// Types missing from this list, such as numeric, date or datetime2, rank below every
        /// listed type. In SQL Server numeric ranks with decimal, and date and datetime2 rank above
        /// float.
        /// </summary>
        static readonly string[] Precedence = { "datetime", "float", "real", "decimal", "money", "bigint", "int", "smallint", "tinyint", "bit", "nvarchar", "varchar" };

        static string Highest(IEnumerable<string> types)
        {
            var ts = types.ToList();
            if (ts.Count == 0 || ts.Any(x => x == null)) return null;
            return ts.OrderBy(x => { int i = Array.IndexOf(Precedence, x.Split('(')[0]); return i < 0 ? Precedence.Length : i; }).First();
        }

        string ExprType(List<Tok> e)
        {
            if (e.Count == 0) return null;
            if (e[0].Is("CASE") && e[e.Count - 1].Is("END"))
            {
                // The branches' type of highest precedence, as SQL Server types a CASE.
                var branches = new List<string>(); int d = 0, cs = 0, b = -1;
                for (int i = 1; i < e.Count; i++)
                {
                    var k = e[i];
                    bool top = d == 0 && cs == 0;
                    if (top && (k.Is("WHEN") || k.Is("THEN") || k.Is("ELSE") || (k.Is("END") && i == e.Count - 1)))
                    {
                        if (b >= 0) { var br = e.GetRange(b, i - b); if (!(br.Count == 1 && br[0].Is("NULL"))) branches.Add(ExprType(br)); }
                        b = k.Is("THEN") || k.Is("ELSE") ? i + 1 : -1;
                        continue;
                    }
                    if (k.K == TK.LP) d++; else if (k.K == TK.RP) d--; else if (k.Is("CASE")) cs++; else if (k.Is("END")) cs--;
                }
                return Highest(branches);
            }
            {
                // Arithmetic: the operands' type of highest precedence.
                var ops = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0;
                foreach (var k in e)
                {
                    if (k.K == TK.LP) d++; else if (k.K == TK.RP) d--;
                    if (d == 0 && k.K == TK.Op && "+-*/%".Contains(k.T) && cur.Count > 0) { ops.Add(cur); cur = new List<Tok>(); continue; }
                    cur.Add(k);
                }
                ops.Add(cur);
                if (ops.Count > 1) return Highest(ops.Select(ExprType));
            }
            // A string literal is typed varchar(max) and a decimal literal decimal(18, digits
            // after the point), where SQL Server sizes both from the literal: 1.50 is numeric(3,2)
            // there and decimal(18,2) here (length 4, point at 1, scale 4-1-1=2).
            if (e.Count == 1)
                return e[0].K == TK.Str ? "varchar(max)" : e[0].K == TK.Num ? (e[0].T.Contains(".") ? "decimal(18," + (e[0].T.Length - e[0].T.IndexOf('.') - 1) + ")" : "int")
                    : e[0].K == TK.Word || e[0].K == TK.Quoted ? ColumnType(null, e[0].T) : null;
            if (e.Count == 3 && e[1].K == TK.Dot) return ColumnType(e[0].T, e[2].T);
            if (e[0].K == TK.LP && TSql.Close(e, 0) == e.Count - 1)
            {
                if (e.Count > 2 && e[1].Is("SELECT"))
                {
                    var inner = e.GetRange(1, e.Count - 2);
                    int f = Find(inner, "FROM");
                    var items = TSql.SplitCommas(inner, 1, f < 0 ? inner.Count : f);
                    return items.Count == 1 ? ExprType(items[0]) : null;
                }
                return ExprType(e.GetRange(1, e.Count - 2));
            }
            if (e[0].K != TK.Word || e.Count < 3 || e[1].K != TK.LP) return null;
            int close = TSql.Close(e, 1);
            bool whole = close == e.Count - 1 || (e.Count > close + 2 && e[close + 1].Is("OVER") && TSql.Close(e, close + 2) == e.Count - 1);
            if (!whole) return null;
            string fn = e[0].U;
            if (fn == "CONVERT" || fn == "TRY_CONVERT") return string.Concat(e.Skip(2).TakeWhile(x => x.K != TK.Comma).Select(x => x.T)).ToLowerInvariant();
            if (fn == "CAST" || fn == "TRY_CAST")
            {
                int a = e.FindLastIndex(x => x.Is("AS"));
                return a > 0 ? string.Concat(e.Skip(a + 1).Take(e.Count - a - 2).Select(x => x.T)).ToLowerInvariant() : null;
            }
            if (FnTypes.TryGetValue(fn, out var ft)) return ft;
            // The result takes the first argument's type, whereas in SQL Server SUM widens tinyint
            // and smallint to int and COALESCE takes the highest-precedence type among all its
            // arguments.
            if (fn == "SUM" || fn == "MIN" || fn == "MAX" || fn == "AVG" || fn == "ISNULL" || fn == "COALESCE")
            {
                var args = TSql.SplitCommas(e, 2, close);
                return ExprType(args[0]);
            }
            return null;
        }
    }
}
