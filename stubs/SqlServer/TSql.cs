// Stand-in for SQL Server used by tests and local runs; not the real server. This part reads T-SQL
// into tokens and rewrites a statement's tokens into SQLite's dialect (see SqlEngine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Tokenize turns T-SQL text into Tok items. Rewrite then runs a fixed chain of passes over one
    /// statement's tokens: hint removal, @@ variables, APPLY, functions, TOP, FOR XML PATH, alias =
    /// expr and '+' chains. Emit writes the tokens back as SQLite text. Close and SplitCommas are
    /// the bracket and comma helpers shared by these passes and by SqlEngine.
    /// </summary>
    public enum TK { Word, Quoted, Var, Str, Num, Op, LP, RP, Comma, Dot, Semi, Raw }

    public sealed class Tok
    {
        public TK K;
        public string T;
        public Tok(TK k, string t) { K = k; T = t; }
        public string U => T.ToUpperInvariant();
        public bool Is(string word) => (K == TK.Word) && string.Equals(T, word, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => K == TK.Op && T == op;
        public override string ToString() => T;
    }

    /// <summary>T-SQL text to tokens and rewritten tokens back to SQLite text.</summary>
    public static class TSql
    {
        public static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? n : e + 2; continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'')
                {
                    var sb = new StringBuilder(); i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlEngineException("Unclosed quotation mark in the statement.", 105);
                        if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    r.Add(new Tok(TK.Str, sb.ToString())); continue;
                }
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    // The first closing character ends the name, so the doubled ]] or "" escapes
                    // that T-SQL accepts inside a quoted name are not read as one character.
                    int e = s.IndexOf(close, i + 1);
                    if (e < 0) throw new SqlEngineException("Unclosed quoted identifier in the statement.", 105);
                    r.Add(new Tok(TK.Quoted, s.Substring(i + 1, e - i - 1))); i = e + 1; continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int b = i;
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok(TK.Num, s.Substring(b, i - b))); continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
                {
                    int b = i; i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '@' || s[i] == '$')) i++;
                    string w = s.Substring(b, i - b);
                    r.Add(new Tok(c == '@' ? TK.Var : TK.Word, w)); continue;
                }
                switch (c)
                {
                    case '(': r.Add(new Tok(TK.LP, "(")); i++; continue;
                    case ')': r.Add(new Tok(TK.RP, ")")); i++; continue;
                    case ',': r.Add(new Tok(TK.Comma, ",")); i++; continue;
                    case '.': r.Add(new Tok(TK.Dot, ".")); i++; continue;
                    case ';': r.Add(new Tok(TK.Semi, ";")); i++; continue;
                }
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                // Of T-SQL's compound assignments only +=, -= and *= are single tokens here; /=,
                // %=, &=, |= and ^= come out as two Op tokens.
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "+=" || two == "-=" || two == "*=" || two == "!<" || two == "!>")
                { r.Add(new Tok(TK.Op, two)); i += 2; continue; }
                if ("=<>+-*/%&|^~".IndexOf(c) >= 0) { r.Add(new Tok(TK.Op, c.ToString())); i++; continue; }
                throw new SqlEngineException("Incorrect syntax near '" + c + "'.", 102);
            }
            return r;
        }

        /// <summary>Index of the token closing the parenthesis opened at i.</summary>
        public static int Close(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].K == TK.LP) d++;
                else if (t[j].K == TK.RP && --d == 0) return j;
            }
            throw new SqlEngineException("Incorrect syntax: a parenthesis is not closed.", 102);
        }

        /// <summary>Splits t[from..to) on commas at parenthesis depth 0.</summary>
        public static List<List<Tok>> SplitCommas(List<Tok> t, int from, int to)
        {
            var r = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0, cs = 0;
            for (int j = from; j < to; j++)
            {
                var k = t[j];
                if (k.K == TK.LP) d++; else if (k.K == TK.RP) d--;
                else if (k.Is("CASE")) cs++; else if (k.Is("END") && cs > 0) cs--;
                if (k.K == TK.Comma && d == 0 && cs == 0) { r.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(k);
            }
            r.Add(cur);
            return r;
        }

        public static string Emit(List<Tok> t)
        {
            var sb = new StringBuilder();
            foreach (var k in t)
            {
                if (sb.Length > 0) sb.Append(' ');
                switch (k.K)
                {
                    case TK.Str: sb.Append('\'').Append(k.T.Replace("'", "''")).Append('\''); break;
                    case TK.Quoted: sb.Append('"').Append(k.T.Replace("\"", "\"\"")).Append('"'); break;
                    case TK.Var: sb.Append('@').Append(k.T.Substring(1).ToLowerInvariant()); break;
                    case TK.Word: sb.Append(k.T.StartsWith("#") ? "\"" + k.T + "\"" : k.T); break;
                    default: sb.Append(k.T); break;
                }
            }
            return sb.ToString();
        }

        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "NOWAIT", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK" };

        /// <summary>
        /// SCOPE_IDENTITY maps to last_insert_rowid, which reports the rowid of the last insert
        /// into any rowid table on the connection, whereas SQL Server reports only identity values.
        /// ISNULL maps to coalesce, which does not take its first argument's type as SQL Server's
        /// ISNULL does.
        /// </summary>
        static readonly Dictionary<string, string> Renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", "coalesce" }, { "LEN", "tsql_len" }, { "CHARINDEX", "tsql_charindex" }, { "LEFT", "tsql_left" },
            { "RIGHT", "tsql_right" }, { "SUBSTRING", "tsql_substring" }, { "GETDATE", "tsql_getdate" }, { "SYSDATETIME", "tsql_getdate" },
            { "GETUTCDATE", "tsql_getutcdate" }, { "FORMAT", "tsql_format" }, { "STUFF", "tsql_stuff" }, { "NEWID", "tsql_newid" },
            { "CONCAT", "tsql_concat" }, { "STR", "tsql_str" }, { "SCOPE_IDENTITY", "last_insert_rowid" }, { "REPLICATE", "tsql_replicate" }, { "CEILING", "ceil" }, { "SPACE", "tsql_space" },
        };
        static readonly HashSet<string> DateFns = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DATEDIFF", "DATEADD", "DATEPART", "DATENAME" };

        /// <summary>
        /// Rewrites one statement's tokens (T-SQL) into tokens SQLite runs: hints, TOP, FOR XML PATH,
        /// `alias = expr`, CONVERT/CAST, date and string functions, '+' (tsql_add picks concatenation
        /// or addition from the values), @@IDENTITY.
        /// </summary>
        public static List<Tok> Rewrite(List<Tok> src, Func<string, string, string> columnType = null)
        {
            var t = new List<Tok>(src);
            // Table hints: WITH (NOLOCK) and (NOLOCK).
            for (int i = 0; i < t.Count; i++)
            {
                int p = t[i].Is("WITH") && i + 1 < t.Count && t[i + 1].K == TK.LP ? i + 1 : t[i].K == TK.LP ? i : -1;
                if (p < 0 || p + 1 >= t.Count || t[p + 1].K != TK.Word || !Hints.Contains(t[p + 1].T)) continue;
                int e = Close(t, p);
                // The hint is removed and has no locking effect; SQLite locks whole database files
                // rather than SQL Server's rows and pages.
                t.RemoveRange(i, e - i + 1); i--;
            }
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.K == TK.Var && k.T.StartsWith("@@"))
                {
                    // @@ROWCOUNT becomes changes(), which counts only the rows of the last INSERT,
                    // UPDATE or DELETE, whereas SQL Server also sets @@ROWCOUNT after a SELECT.
                    string v = k.U == "@@IDENTITY" ? "last_insert_rowid()" : k.U == "@@ROWCOUNT" ? "changes()" : null;
                    if (v == null) throw new SqlEngineException("The stand-in does not support " + k.T + ".", 50000);
                    t[i] = new Tok(TK.Raw, v);
                }
            }
            Apply(t);
            FunctionRewrites(t, columnType);
            TopToLimit(t);
            ForXmlPath(t);
            AliasEquals(t);
            return PlusChains(t);
        }

        /// <summary>
        /// CROSS|OUTER APPLY (SELECT [TOP n] ... FROM T [a] ...) alias -> [LEFT] JOIN T alias ON alias.rowid IN
        /// (SELECT rowid FROM T [a] ...): the shape where the applied query reads one table.
        /// </summary>
        static void Apply(List<Tok> t)
        {
            for (int i = 0; i + 1 < t.Count; i++)
            {
                if (!t[i + 1].Is("APPLY")) continue;
                bool outer = t[i].Is("OUTER");
                if (!outer && !t[i].Is("CROSS")) throw new SqlEngineException("Incorrect syntax near APPLY.", 102);
                if (i + 3 >= t.Count || t[i + 2].K != TK.LP || !t[i + 3].Is("SELECT"))
                    throw new SqlEngineException("The stand-in supports APPLY only over a (SELECT ...) subquery.", 50000);
                int e = Close(t, i + 2);
                int from = -1, d = 0;
                for (int j = i + 4; j < e; j++)
                {
                    if (t[j].K == TK.LP) d++; else if (t[j].K == TK.RP) d--;
                    else if (d == 0 && t[j].Is("FROM")) { from = j; break; }
                }
                int after = from + 2;
                if (after < e && (t[after].Is("AS"))) after++;
                if (after < e && (t[after].K == TK.Word || t[after].K == TK.Quoted) && !NotValue.Contains(t[after].T)) after++;
                bool one = from > 0 && (after >= e || t[after].Is("WHERE") || t[after].Is("ORDER"));
                if (!one || e + 1 >= t.Count || (t[e + 1].K != TK.Word && t[e + 1].K != TK.Quoted))
                    throw new SqlEngineException("The stand-in supports APPLY only over a subquery that reads one table, given an alias.", 50000);
                var alias = t[e + 1];
                var sub = new List<Tok> { t[i + 3] };
                int top = i + 4;
                if (t[top].Is("TOP")) { int te = t[top + 1].K == TK.LP ? Close(t, top + 1) : top + 1; sub.AddRange(t.GetRange(top, te - top + 1)); }
                // Only rowids survive from the applied SELECT. The alias therefore exposes every
                // column of the table rather than the subquery's select list, and computed items
                // of that list are not available as they are in SQL Server.
                sub.Add(new Tok(TK.Word, "rowid"));
                sub.AddRange(t.GetRange(from, e - from));
                var join = new List<Tok>();
                if (outer) join.Add(new Tok(TK.Word, "LEFT"));
                join.Add(new Tok(TK.Word, "JOIN")); join.Add(t[from + 1]); join.Add(alias); join.Add(new Tok(TK.Word, "ON"));
                join.Add(alias); join.Add(new Tok(TK.Dot, ".")); join.Add(new Tok(TK.Word, "rowid")); join.Add(new Tok(TK.Word, "IN"));
                join.Add(new Tok(TK.LP, "(")); join.AddRange(sub); join.Add(new Tok(TK.RP, ")"));
                t.RemoveRange(i, e + 2 - i);
                t.InsertRange(i, join);
            }
        }

        static bool Next(List<Tok> t, int i, TK k) => i + 1 < t.Count && t[i + 1].K == k;

        static void FunctionRewrites(List<Tok> t, Func<string, string, string> columnType)
        {
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.K != TK.Word || !Next(t, i, TK.LP) || (i > 0 && t[i - 1].K == TK.Dot)) continue;
                if (Renames.TryGetValue(k.T, out var nn)) { t[i] = new Tok(TK.Word, nn); continue; }
                if (DateFns.Contains(k.T))
                {
                    t[i] = new Tok(TK.Word, "tsql_" + k.T.ToLowerInvariant());
                    if (i + 2 < t.Count && (t[i + 2].K == TK.Word || t[i + 2].K == TK.Quoted)) t[i + 2] = new Tok(TK.Str, t[i + 2].T.ToLowerInvariant());
                    continue;
                }
                if (k.Is("YEAR") || k.Is("MONTH") || k.Is("DAY"))
                {
                    t[i] = new Tok(TK.Word, "tsql_datepart");
                    t.Insert(i + 2, new Tok(TK.Str, k.T.ToLowerInvariant())); t.Insert(i + 3, new Tok(TK.Comma, ","));
                    continue;
                }
                if (k.Is("CONVERT") || k.Is("TRY_CONVERT"))
                {
                    // CONVERT(type[(n)], expr[, style]) -> tsql_convert('type(n)', expr[, style])
                    int c = i + 2, d = 0; var ty = new StringBuilder();
                    while (c < t.Count && !(d == 0 && t[c].K == TK.Comma)) { if (t[c].K == TK.LP) d++; if (t[c].K == TK.RP) d--; ty.Append(t[c].T); c++; }
                    t.RemoveRange(i + 2, c - (i + 2));
                    t.Insert(i + 2, new Tok(TK.Str, ty.ToString().ToLowerInvariant()));
                    t[i] = new Tok(TK.Word, "tsql_convert");
                    // A DECIMAL column keeps its scale when made text (50.00), as SQL Server writes it.
                    int ce = Close(t, i + 1), n = ce - (i + 4);
                    string ct = columnType == null || t[i + 3].K != TK.Comma ? null
                        : n == 1 && t[i + 4].K == TK.Word ? columnType(null, t[i + 4].T)
                        : n == 3 && t[i + 4].K == TK.Word && t[i + 5].K == TK.Dot ? columnType(t[i + 4].T, t[i + 6].T) : null;
                    int comma = ct == null ? -1 : ct.IndexOf(',');
                    if (comma > 0 && (ct.StartsWith("decimal") || ct.StartsWith("numeric")))
                        t.InsertRange(ce, new[] { new Tok(TK.Comma, ","), new Tok(TK.Word, "NULL"), new Tok(TK.Comma, ","), new Tok(TK.Num, ct.Substring(comma + 1).TrimEnd(')').Trim()) });
                    continue;
                }
                if (k.Is("CAST") || k.Is("TRY_CAST"))
                {
                    // CAST(expr AS type) -> tsql_convert('type', expr)
                    int e = Close(t, i + 1), d = 0, a = -1;
                    for (int j = i + 2; j < e; j++) { if (t[j].K == TK.LP) d++; else if (t[j].K == TK.RP) d--; else if (d == 0 && t[j].Is("AS")) a = j; }
                    if (a < 0) throw new SqlEngineException("Incorrect syntax near 'CAST'.", 102);
                    string ty = string.Concat(t.Skip(a + 1).Take(e - a - 1).Select(x => x.T)).ToLowerInvariant();
                    t.RemoveRange(a, e - a);
                    t.Insert(i + 2, new Tok(TK.Str, ty)); t.Insert(i + 3, new Tok(TK.Comma, ","));
                    t[i] = new Tok(TK.Word, "tsql_convert");
                }
            }
        }

        /// <summary>End (exclusive) of the SELECT starting at s: the closing parenthesis of its level, a UNION, or the end.</summary>
        static int SelectEnd(List<Tok> t, int s)
        {
            int d = 0;
            for (int j = s + 1; j < t.Count; j++)
            {
                if (t[j].K == TK.LP) d++;
                else if (t[j].K == TK.RP) { if (d == 0) return j; d--; }
                else if (d == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT"))) return j;
            }
            return t.Count;
        }

        static void TopToLimit(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int p = i + 1;
                if (p < t.Count && (t[p].Is("DISTINCT") || t[p].Is("ALL"))) p++;
                if (p >= t.Count || !t[p].Is("TOP")) continue;
                List<Tok> n;
                int after;
                if (Next(t, p, TK.LP)) { int e = Close(t, p + 1); n = t.GetRange(p + 1, e - p); after = e + 1; }
                else { n = new List<Tok> { t[p + 1] }; after = p + 2; }
                if (after < t.Count && t[after].Is("PERCENT")) throw new SqlEngineException("The stand-in does not support TOP ... PERCENT.", 50000);
                if (after + 1 < t.Count && t[after].Is("WITH") && t[after + 1].Is("TIES")) throw new SqlEngineException("The stand-in does not support TOP ... WITH TIES.", 50000);
                t.RemoveRange(p, after - p);
                int end = SelectEnd(t, i);
                var lim = new List<Tok> { new Tok(TK.Word, "LIMIT") }; lim.AddRange(n);
                t.InsertRange(end, lim);
            }
        }

        /// <summary>(SELECT expr FROM ... FOR XML PATH('')) -> (SELECT group_concat(tsql_xmlesc(v), '') FROM (SELECT expr AS v FROM ...)).</summary>
        static void ForXmlPath(List<Tok> t)
        {
            for (int i = 0; i + 2 < t.Count; i++)
            {
                if (!(t[i].Is("FOR") && t[i + 1].Is("XML"))) continue;
                if (!(t[i + 2].Is("PATH") && i + 5 < t.Count && t[i + 3].K == TK.LP && t[i + 4].K == TK.Str && t[i + 4].T == "" && t[i + 5].K == TK.RP)
                    || (i + 6 < t.Count && t[i + 6].K == TK.Comma))
                    throw new SqlEngineException("The stand-in supports FOR XML only as FOR XML PATH('').", 50000);
                // The SELECT this clause ends: the nearest one before it at the same depth.
                int d = 0, s = -1;
                for (int j = i - 1; j >= 0; j--)
                {
                    if (t[j].K == TK.RP) d++;
                    else if (t[j].K == TK.LP) { if (d == 0) break; d--; }
                    else if (d == 0 && t[j].Is("SELECT")) { s = j; break; }
                }
                if (s < 0) throw new SqlEngineException("FOR XML PATH without its SELECT.", 102);
                int from = -1; d = 0;
                for (int j = s + 1; j < i; j++)
                {
                    if (t[j].K == TK.LP) d++; else if (t[j].K == TK.RP) d--;
                    else if (d == 0 && t[j].Is("FROM")) { from = j; break; }
                }
                if (from < 0) from = i;
                var items = SplitCommas(t, s + 1, from);
                if (items.Count != 1 || (items[0].Count > 1 && items[0][items[0].Count - 2].Is("AS")))
                    throw new SqlEngineException("The stand-in supports FOR XML PATH('') over one unnamed column only.", 50000);
                t.RemoveRange(i, 6);
                t.InsertRange(i, new[] { new Tok(TK.RP, ")") });
                t.Insert(from, new Tok(TK.Word, "v")); t.Insert(from, new Tok(TK.Word, "AS"));
                t.InsertRange(s, Tokenize("SELECT group_concat(tsql_xmlesc(v), '') FROM ("));
            }
        }

        static readonly HashSet<string> ClauseEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "LIMIT", "EXCEPT", "INTERSECT" };

        /// <summary>Select items `alias = expr` -> `expr AS alias`.</summary>
        static void AliasEquals(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int j = i + 1, d = 0;
                if (j < t.Count && t[j].Is("DISTINCT")) j++;
                int itemStart = j;
                for (; j <= t.Count; j++)
                {
                    bool end = j == t.Count;
                    if (!end)
                    {
                        if (t[j].K == TK.LP) { d++; continue; }
                        if (t[j].K == TK.RP) { if (d == 0) end = true; else { d--; continue; } }
                        else if (d == 0 && t[j].K == TK.Word && ClauseEnd.Contains(t[j].T)) end = true;
                    }
                    if (end || (d == 0 && t[j].K == TK.Comma))
                    {
                        if (j - itemStart >= 3 && (t[itemStart].K == TK.Word || t[itemStart].K == TK.Quoted) && t[itemStart + 1].IsOp("="))
                        {
                            var alias = t[itemStart];
                            t.RemoveRange(itemStart, 2);
                            j -= 2;
                            t.Insert(j, new Tok(TK.Word, "AS")); t.Insert(j + 1, alias);
                            j += 2;
                        }
                        if (end) break;
                        itemStart = j + 1;
                    }
                }
            }
        }

        static readonly HashSet<string> NotValue = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT","FROM","WHERE","AND","OR","NOT","IS","LIKE","IN","BETWEEN","EXISTS","AS","ON","JOIN","INNER","LEFT","RIGHT","OUTER",
            "CROSS","FULL","GROUP","BY","ORDER","HAVING","UNION","ALL","DISTINCT","INTO","VALUES","SET","UPDATE","DELETE","INSERT","WHEN",
            "THEN","ELSE","END","ASC","DESC","WITH","OVER","PARTITION","LIMIT","ESCAPE","COLLATE","EXCEPT","INTERSECT","CASE","TOP",
        };

        /// <summary>
        /// Additive chains at each depth: a + b - c becomes tsql_add(a, b) - c, so '+' concatenates
        /// when an operand is text and adds otherwise, left to right as T-SQL does.
        /// </summary>
        static List<Tok> PlusChains(List<Tok> t)
        {
            // Units: a token, a (group) with its rewritten inside, a function call with OVER(...),
            // a qualified name, or CASE ... END.
            var units = new List<List<Tok>>();
            for (int i = 0; i < t.Count; i++)
            {
                var u = new List<Tok>();
                if (t[i].K == TK.LP)
                {
                    int e = Close(t, i);
                    u.Add(t[i]); u.AddRange(PlusChains(t.GetRange(i + 1, e - i - 1))); u.Add(t[e]); i = e;
                }
                else if (t[i].Is("CASE"))
                {
                    int d = 0, e = i;
                    for (; e < t.Count; e++) { if (t[e].Is("CASE")) d++; else if (t[e].Is("END") && --d == 0) break; }
                    if (e >= t.Count) throw new SqlEngineException("Incorrect syntax: CASE without END.", 102);
                    u.Add(t[i]); u.AddRange(PlusChains(t.GetRange(i + 1, e - i - 1))); u.Add(t[e]); i = e;
                }
                else
                {
                    u.Add(t[i]);
                    while (i + 2 < t.Count && t[i + 1].K == TK.Dot && (t[i + 2].K == TK.Word || t[i + 2].K == TK.Quoted || t[i + 2].IsOp("*")))
                    { u.Add(t[i + 1]); u.Add(t[i + 2]); i += 2; }
                    if ((t[i].K == TK.Word || t[i].K == TK.Quoted) && !NotValue.Contains(t[i].T) && i + 1 < t.Count && t[i + 1].K == TK.LP)
                    {
                        int e = Close(t, i + 1);
                        u.Add(t[i + 1]); u.AddRange(PlusChains(t.GetRange(i + 2, e - i - 2))); u.Add(t[e]); i = e;
                        if (i + 2 < t.Count && t[i + 1].Is("OVER") && t[i + 2].K == TK.LP)
                        { int e2 = Close(t, i + 2); u.AddRange(t.GetRange(i + 1, e2 - i)); i = e2; }
                    }
                }
                units.Add(u);
            }
            bool IsValue(List<Tok> u)
            {
                var f = u[0];
                return f.K == TK.LP || f.K == TK.Num || f.K == TK.Str || f.K == TK.Var || f.K == TK.Quoted || f.K == TK.Raw || f.Is("CASE")
                    || (f.K == TK.Word && !NotValue.Contains(f.T));
            }
            bool IsMul(List<Tok> u) => u.Count == 1 && u[0].K == TK.Op && (u[0].T == "*" || u[0].T == "/" || u[0].T == "%");
            bool IsAdd(List<Tok> u) => u.Count == 1 && u[0].K == TK.Op && (u[0].T == "+" || u[0].T == "-");
            var r = new List<Tok>();
            int k = 0;
            while (k < units.Count)
            {
                // An operand: [unary sign] value (op value)*
                int ReadOperand(int at, out List<Tok> op)
                {
                    op = new List<Tok>();
                    int q = at;
                    if (q < units.Count && IsAdd(units[q]) && q + 1 < units.Count && IsValue(units[q + 1])) { op.AddRange(units[q]); q++; }
                    if (q >= units.Count || !IsValue(units[q])) { op = null; return at; }
                    op.AddRange(units[q]); q++;
                    while (q + 1 < units.Count && IsMul(units[q]) && IsValue(units[q + 1])) { op.AddRange(units[q]); op.AddRange(units[q + 1]); q += 2; }
                    return q;
                }
                int q0 = ReadOperand(k, out var first);
                if (first == null || (IsAdd(units[k]) && k > 0 && IsValue(units[k - 1]))) { r.AddRange(units[k]); k++; continue; }
                var acc = first; bool any = false; int q = q0;
                while (q < units.Count && IsAdd(units[q]))
                {
                    int q2 = ReadOperand(q + 1, out var next);
                    if (next == null) break;
                    var nacc = new List<Tok>();
                    if (units[q][0].T == "+")
                    {
                        nacc.Add(new Tok(TK.Word, "tsql_add")); nacc.Add(new Tok(TK.LP, "(")); nacc.AddRange(acc);
                        nacc.Add(new Tok(TK.Comma, ",")); nacc.AddRange(next); nacc.Add(new Tok(TK.RP, ")"));
                        any = true;
                    }
                    else
                    {
                        nacc.Add(new Tok(TK.LP, "(")); nacc.AddRange(acc); nacc.Add(new Tok(TK.RP, ")")); nacc.Add(units[q][0]);
                        nacc.Add(new Tok(TK.LP, "(")); nacc.AddRange(next); nacc.Add(new Tok(TK.RP, ")"));
                    }
                    acc = nacc; q = q2;
                }
                if (any) r.AddRange(acc);
                else for (int x = k; x < q; x++) r.AddRange(units[x]);
                k = q;
            }
            return r;
        }
    }
}
