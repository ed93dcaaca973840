// Stand-in for SQL Server used by tests and local runs; not the real server. T-SQL functions that
// SQLite lacks, registered with SQLite for the rewritten statements (see TSql.Rewrite).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    public static class TSqlValues
    {
        /// <summary>How DATETIME values are stored: text that sorts and compares as time does.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly Regex StoredDate = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");
        static readonly string[] DateInputs = {
            DateFormat, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd",
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "MM/dd/yyyy", "MM/dd/yyyy HH:mm:ss", "M/d/yyyy", "M/d/yyyy h:mm:ss tt",
        };
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool IsStoredDate(object v) => v is string s && StoredDate.IsMatch(s);
        public static string Store(DateTime d) => d.ToString(DateFormat, Inv);

        public static DateTime? ToDate(object v, int? style = null)
        {
            if (v == null || v is DBNull) return null;
            if (v is DateTime dt) return dt;
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            string s = v.ToString().Trim();
            string[] fmts = style == 103 ? new[] { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm:ss" } : style == 105 ? new[] { "dd-MM-yyyy", "d-M-yyyy" } : DateInputs;
            if (DateTime.TryParseExact(s, fmts, Inv, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
            if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
            throw new SqlEngineException("Conversion failed when converting date and/or time from character string '" + s + "'.", 241);
        }

        public static string Text(object v)
        {
            if (v == null || v is DBNull) return null;
            // A float becomes up to fifteen decimals here, so 1.0/3 gives 0.333333333333333, while
            // SQL Server turns a float into text with at most six significant digits.
            if (v is double d) return d.ToString("0.###############", Inv);
            if (v is byte[] b) return Encoding.UTF8.GetString(b);
            return Convert.ToString(v, Inv);
        }

        /// <summary>A number from a stored value, as T-SQL converts text to a number.</summary>
        public static object Number(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is long || v is double) return v;
            if (v is int || v is short || v is byte) return Convert.ToInt64(v);
            if (v is bool bo) return bo ? 1L : 0L;
            string s = v.ToString().Trim();
            if (long.TryParse(s, NumberStyles.Integer, Inv, out var l)) return l;
            if (double.TryParse(s, NumberStyles.Float, Inv, out var d)) return d;
            throw new SqlEngineException("Conversion failed when converting the varchar value '" + s + "' to data type int.", 245);
        }

        /// <summary>CONVERT(type, value, style) / CAST(value AS type) on stored values.</summary>
        public static object Convert2(string type, object v, int? style, int scale = -1)
        {
            if (v == null || v is DBNull) return null;
            string t = type.Trim().ToLowerInvariant();
            int? len = null;
            int p = t.IndexOf('(');
            if (p >= 0)
            {
                string a = t.Substring(p + 1).TrimEnd(')').Split(',')[0].Trim();
                if (int.TryParse(a, out var n)) len = n;
                t = t.Substring(0, p);
            }
            switch (t)
            {
                case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname":
                    string s = IsStoredDate(v) ? DateStyle(ToDate(v).Value, style ?? 0)
                        : scale >= 0 && (v is long || v is double) ? Convert.ToDouble(v).ToString("F" + scale, Inv) : Text(v);
                    if (p < 0 && (t == "varchar" || t == "nvarchar")) len = 30;
                    if (t == "char" || t == "nchar") { if (p < 0) len = 1; }
                    if (len.HasValue && s.Length > len.Value) s = s.Substring(0, len.Value);
                    if ((t == "char" || t == "nchar") && len.HasValue) s = s.PadRight(len.Value);
                    return s;
                // Text such as '1.5' becomes 1 here, and values outside the range of the target
                // type pass through unchanged. SQL Server raises a conversion error for the first
                // and an arithmetic overflow for the second.
                case "int": case "bigint": case "smallint": case "tinyint":
                    var n1 = Number(v);
                    return n1 is double d1 ? (long)Math.Truncate(d1) : n1;
                // Text such as 'true' or 'false' throws here, because it goes through Number,
                // while SQL Server converts these to 1 and 0.
                case "bit":
                    var nb = Number(v);
                    return Convert.ToDouble(nb) != 0 ? 1L : 0L;
                case "decimal": case "numeric": case "money": case "smallmoney": case "float": case "real":
                    var nd = Number(v);
                    if (t != "float" && t != "real")
                    {
                        int sc = 0;
                        if (p >= 0) { var parts = type.Substring(type.IndexOf('(') + 1).TrimEnd(')').Split(','); if (parts.Length > 1) int.TryParse(parts[1].Trim(), out sc); }
                        else if (t == "money" || t == "smallmoney") sc = 4;
                        // Decimal, numeric and money come back as a rounded double in this stub,
                        // so they can carry binary rounding error that SQL Server's exact decimals
                        // do not.
                        return Math.Round(Convert.ToDouble(nd), sc, MidpointRounding.AwayFromZero);
                    }
                    return Convert.ToDouble(nd);
                case "date":
                    return Store(ToDate(v, style).Value.Date);
                case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset":
                    return Store(ToDate(v, style).Value);
                case "uniqueidentifier":
                    // The GUID is written in lower case, while SQL Server shows a uniqueidentifier
                    // in upper case.
                    return Guid.Parse(Text(v)).ToString();
            }
            throw new SqlEngineException("The stand-in does not support conversion to " + type + ".", 50000);
        }

        public static string DateStyle(DateTime d, int style)
        {
            switch (style)
            {
                case 1: return d.ToString("MM/dd/yy", Inv);
                case 101: return d.ToString("MM/dd/yyyy", Inv);
                case 2: return d.ToString("yy.MM.dd", Inv);
                case 102: return d.ToString("yyyy.MM.dd", Inv);
                case 3: return d.ToString("dd/MM/yy", Inv);
                case 103: return d.ToString("dd/MM/yyyy", Inv);
                case 4: return d.ToString("dd.MM.yy", Inv);
                case 104: return d.ToString("dd.MM.yyyy", Inv);
                case 5: return d.ToString("dd-MM-yy", Inv);
                case 105: return d.ToString("dd-MM-yyyy", Inv);
                case 6: return d.ToString("dd MMM yy", Inv);
                case 106: return d.ToString("dd MMM yyyy", Inv);
                case 7: return d.ToString("MMM dd, yy", Inv);
                case 107: return d.ToString("MMM dd, yyyy", Inv);
                case 8: case 108: case 24: return d.ToString("HH:mm:ss", Inv);
                case 10: return d.ToString("MM-dd-yy", Inv);
                case 110: return d.ToString("MM-dd-yyyy", Inv);
                case 11: return d.ToString("yy/MM/dd", Inv);
                case 111: return d.ToString("yyyy/MM/dd", Inv);
                case 12: return d.ToString("yyMMdd", Inv);
                case 112: return d.ToString("yyyyMMdd", Inv);
                case 14: case 114: return d.ToString("HH:mm:ss:fff", Inv);
                case 20: case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
                case 21: case 121: case 25: return d.ToString(DateFormat, Inv);
                case 23: return d.ToString("yyyy-MM-dd", Inv);
                case 126: return d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv);
                case 0: case 100:
                    return d.ToString("MMM", Inv) + " " + d.Day.ToString().PadLeft(2) + " " + d.Year + " " + (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString().PadLeft(2) + ":" + d.ToString("mm", Inv) + d.ToString("tt", Inv);
            }
            throw new SqlEngineException("The stand-in does not support date style " + style + ".", 50000);
        }

        static string Part(string p)
        {
            switch (p.ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
            }
            throw new SqlEngineException("'" + p + "' is not a recognized datepart option.", 155);
        }

        public static object DatePart(string p, object v)
        {
            var d0 = ToDate(v); if (d0 == null) return null;
            var d = d0.Value;
            switch (Part(p))
            {
                case "year": return (long)d.Year;
                case "quarter": return (long)((d.Month - 1) / 3 + 1);
                case "month": return (long)d.Month;
                case "dayofyear": return (long)d.DayOfYear;
                case "day": return (long)d.Day;
                case "week": return (long)((d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1);
                // Sunday is always 1 and week numbers always start on Sunday. SQL Server's default
                // works the same way, but the stub ignores SET DATEFIRST.
                case "weekday": return (long)d.DayOfWeek + 1;
                case "hour": return (long)d.Hour;
                case "minute": return (long)d.Minute;
                case "second": return (long)d.Second;
                default: return (long)d.Millisecond;
            }
        }

        public static object DateAdd(string p, object n, object v)
        {
            var d0 = ToDate(v); if (d0 == null || n == null || n is DBNull) return null;
            var d = d0.Value; double k = Convert.ToDouble(Number(n));
            int ki = (int)Math.Truncate(k);
            switch (Part(p))
            {
                case "year": d = d.AddYears(ki); break;
                case "quarter": d = d.AddMonths(3 * ki); break;
                case "month": d = d.AddMonths(ki); break;
                case "dayofyear": case "day": case "weekday": d = d.AddDays(ki); break;
                case "week": d = d.AddDays(7 * ki); break;
                case "hour": d = d.AddHours(ki); break;
                case "minute": d = d.AddMinutes(ki); break;
                case "second": d = d.AddSeconds(ki); break;
                default: d = d.AddMilliseconds(ki); break;
            }
            return Store(d);
        }

        public static object DateDiff(string p, object a0, object b0)
        {
            var a1 = ToDate(a0); var b1 = ToDate(b0);
            if (a1 == null || b1 == null) return null;
            DateTime a = a1.Value, b = b1.Value;
            switch (Part(p))
            {
                case "year": return (long)(b.Year - a.Year);
                case "quarter": return (long)((b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3);
                case "month": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                case "dayofyear": case "day": case "weekday": return (long)(b.Date - a.Date).TotalDays;
                case "week": return (long)Math.Floor((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)((b.Date.AddHours(b.Hour) - a.Date.AddHours(a.Hour)).TotalHours);
                case "minute": return (long)Math.Round((Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes);
                case "second": return (long)Math.Round((Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds);
                // Large spans give a long here, while SQL Server's DATEDIFF raises an overflow
                // error once the result no longer fits an int.
                default: return (long)(b - a).TotalMilliseconds;
            }
        }
        static DateTime Trunc(DateTime d, long ticks) => new DateTime(d.Ticks - d.Ticks % ticks);

        /// <summary>'+' of T-SQL on stored values: text joins, numbers add, NULL stays NULL.</summary>
        public static object Add(object a, object b)
        {
            if (a == null || a is DBNull || b == null || b is DBNull) return null;
            // Any text operand joins as text, so '1' + 1 gives '11' here. SQL Server converts the
            // text to a number and gives 2, or raises a conversion error for text like 'a'.
            if (a is string || b is string) return Text(a) + Text(b);
            // Integer overflow falls back to a double here, while SQL Server raises an arithmetic
            // overflow error.
            if (a is long la && b is long lb) { try { return checked(la + lb); } catch (OverflowException) { return (double)la + lb; } }
            return Convert.ToDouble(a) + Convert.ToDouble(b);
        }
    }

    /// <summary>
    /// A function's failure can't cross SQLite's native frames: it is kept here and raised by the
    /// engine after the statement (see SqlEngine.Check).
    /// </summary>
    public abstract class TFn : SqliteFunction
    {
        [ThreadStatic] public static Exception Failure;
        protected abstract object Call(object[] a);
        public override object Invoke(object[] a)
        {
            try { return Call(a); }
            catch (Exception e) { if (Failure == null) Failure = e; return DBNull.Value; }
        }
    }

    [SqliteFunction(Name = "tsql_add", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnAdd : TFn { protected override object Call(object[] a) => TSqlValues.Add(a[0], a[1]) ?? DBNull.Value; }

    [SqliteFunction(Name = "tsql_convert", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class FnConvert : TFn
    {
        protected override object Call(object[] a)
        {
            int? style = a.Length > 2 && !(a[2] is DBNull) ? (int?)Convert.ToInt32(a[2]) : null;
            return TSqlValues.Convert2(a[0].ToString(), a[1], style, a.Length > 3 ? Convert.ToInt32(a[3]) : -1) ?? DBNull.Value;
        }
    }

    [SqliteFunction(Name = "tsql_len", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class FnLen : TFn
    { protected override object Call(object[] a) => a[0] is DBNull ? (object)DBNull.Value : (long)TSqlValues.Text(a[0]).TrimEnd(' ').Length; }

    [SqliteFunction(Name = "tsql_charindex", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class FnCharIndex : TFn
    {
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull || a[1] is DBNull) return DBNull.Value;
            string f = TSqlValues.Text(a[0]), s = TSqlValues.Text(a[1]);
            int start = a.Length > 2 && !(a[2] is DBNull) ? Math.Max(1, Convert.ToInt32(a[2])) : 1;
            if (start > s.Length) return 0L;
            return (long)(s.IndexOf(f, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
        }
    }

    [SqliteFunction(Name = "tsql_left", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnLeft : TFn
    {
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull || a[1] is DBNull) return DBNull.Value;
            string s = TSqlValues.Text(a[0]); int n = Convert.ToInt32(a[1]);
            if (n < 0) throw new SqlEngineException("Invalid length parameter passed to the left function.", 536);
            return n >= s.Length ? s : s.Substring(0, n);
        }
    }

    [SqliteFunction(Name = "tsql_right", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnRight : TFn
    {
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull || a[1] is DBNull) return DBNull.Value;
            string s = TSqlValues.Text(a[0]); int n = Convert.ToInt32(a[1]);
            if (n < 0) throw new SqlEngineException("Invalid length parameter passed to the right function.", 536);
            return n >= s.Length ? s : s.Substring(s.Length - n);
        }
    }

    [SqliteFunction(Name = "tsql_substring", Arguments = 3, FuncType = FunctionType.Scalar)]
    public class FnSubstring : TFn
    {
        protected override object Call(object[] a)
        {
            if (a.Any(x => x is DBNull)) return DBNull.Value;
            string s = TSqlValues.Text(a[0]); long st = Convert.ToInt64(a[1]), n = Convert.ToInt64(a[2]);
            // A negative length gives an empty string here, while SQL Server raises an error for
            // it.
            long from = Math.Max(st, 1), to = Math.Min(st + n, s.Length + 1);
            return to <= from ? "" : s.Substring((int)from - 1, (int)(to - from));
        }
    }

    [SqliteFunction(Name = "tsql_stuff", Arguments = 4, FuncType = FunctionType.Scalar)]
    public class FnStuff : TFn
    {
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull || a[1] is DBNull || a[2] is DBNull) return DBNull.Value;
            string s = TSqlValues.Text(a[0]); int st = Convert.ToInt32(a[1]), n = Convert.ToInt32(a[2]);
            if (st < 1 || st > s.Length || n < 0) return DBNull.Value;
            return s.Remove(st - 1, Math.Min(n, s.Length - st + 1)).Insert(st - 1, TSqlValues.Text(a[3]) ?? "");
        }
    }

    [SqliteFunction(Name = "tsql_getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class FnGetDate : TFn { protected override object Call(object[] a) => TSqlValues.Store(DateTime.Now); }

    [SqliteFunction(Name = "tsql_getutcdate", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class FnGetUtcDate : TFn { protected override object Call(object[] a) => TSqlValues.Store(DateTime.UtcNow); }

    /// <summary>
    /// The new id is lower case text here, unlike SQL Server's upper-case uniqueidentifier.
    /// </summary>
    [SqliteFunction(Name = "tsql_newid", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class FnNewId : TFn { protected override object Call(object[] a) => Guid.NewGuid().ToString(); }

    [SqliteFunction(Name = "tsql_datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
    public class FnDateDiff : TFn { protected override object Call(object[] a) => TSqlValues.DateDiff(a[0].ToString(), a[1], a[2]) ?? DBNull.Value; }

    [SqliteFunction(Name = "tsql_dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
    public class FnDateAdd : TFn { protected override object Call(object[] a) => TSqlValues.DateAdd(a[0].ToString(), a[1], a[2]) ?? DBNull.Value; }

    [SqliteFunction(Name = "tsql_datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnDatePart : TFn { protected override object Call(object[] a) => TSqlValues.DatePart(a[0].ToString(), a[1]) ?? DBNull.Value; }

    [SqliteFunction(Name = "tsql_datename", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnDateName : TFn
    {
        protected override object Call(object[] a)
        {
            var d = TSqlValues.ToDate(a[1]); if (d == null) return DBNull.Value;
            string p = a[0].ToString().ToLowerInvariant();
            if (p == "month" || p == "mm" || p == "m") return d.Value.ToString("MMMM", TSqlValues.Inv);
            if (p == "weekday" || p == "dw" || p == "w") return d.Value.ToString("dddd", TSqlValues.Inv);
            return TSqlValues.Text(TSqlValues.DatePart(p, a[1]));
        }
    }

    [SqliteFunction(Name = "tsql_format", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class FnFormat : TFn
    {
        /// <summary>
        /// Any culture argument is ignored and the invariant culture is always used. Text input
        /// gives NULL here, whereas SQL Server rejects that argument type. A bad format string
        /// throws here, whereas SQL Server's FORMAT returns NULL.
        /// </summary>
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull) return DBNull.Value;
            string f = TSqlValues.Text(a[1]);
            if (TSqlValues.IsStoredDate(a[0])) return TSqlValues.ToDate(a[0]).Value.ToString(f, TSqlValues.Inv);
            if (a[0] is long l) return l.ToString(f, TSqlValues.Inv);
            if (a[0] is double d) return ((decimal)d).ToString(f, TSqlValues.Inv);
            return DBNull.Value;
        }
    }

    [SqliteFunction(Name = "tsql_xmlesc", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class FnXmlEsc : TFn
    {
        protected override object Call(object[] a) => a[0] is DBNull ? (object)DBNull.Value
            : TSqlValues.Text(a[0]).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r", "&#x0D;");
    }

    [SqliteFunction(Name = "tsql_concat", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class FnConcat : TFn { protected override object Call(object[] a) => string.Concat(a.Select(x => TSqlValues.Text(x) ?? "")); }

    [SqliteFunction(Name = "tsql_replicate", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class FnReplicate : TFn
    {
        /// <summary>
        /// A negative count gives an empty string here, while SQL Server's REPLICATE returns NULL.
        /// </summary>
        protected override object Call(object[] a) => a[0] is DBNull || a[1] is DBNull ? (object)DBNull.Value
            : string.Concat(Enumerable.Repeat(TSqlValues.Text(a[0]), Math.Max(0, Convert.ToInt32(a[1]))));
    }

    [SqliteFunction(Name = "tsql_str", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class FnStr : TFn
    {
        protected override object Call(object[] a)
        {
            if (a[0] is DBNull) return DBNull.Value;
            int len = a.Length > 1 ? Convert.ToInt32(a[1]) : 10, dec = a.Length > 2 ? Convert.ToInt32(a[2]) : 0;
            string s = Math.Round(Convert.ToDouble(TSqlValues.Number(a[0])), dec, MidpointRounding.AwayFromZero).ToString("F" + dec, TSqlValues.Inv);
            return s.Length > len ? new string('*', len) : s.PadLeft(len);
        }
    }

    [SqliteFunction(Name = "tsql_space", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class FnSpace : TFn { protected override object Call(object[] a) => a[0] is DBNull ? (object)DBNull.Value : new string(' ', Math.Max(0, Convert.ToInt32(a[0]))); }
}
