// Stand-in for SQL Server used by tests and local runs; not the real server. How the engine runs a
// batch: procedural T-SQL (DECLARE/SET/IF/WHILE/BEGIN/END/BREAK) is run here with the variables kept
// in the engine; each SQL statement is rewritten (TSql.Rewrite) and handed to SQLite with the
// variables it names bound as parameters; results come back typed as SQL Server types them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    public sealed partial class SqlEngine
    {
        sealed class Var { public object Value; public string Type; }

        sealed class Node
        {
            public string Kind; // SQL, DECLARE, SET, IF, WHILE, BLOCK, BREAK, CONTINUE, RETURN
            public List<Tok> A;
            public string Name, Type, Op;
            public Node Then, Else;
            public List<Node> Body;
        }

        sealed class Run
        {
            public Dictionary<string, Var> Vars;
            public List<SqlResult> Results;
            public List<string> Temps = new List<string>();
            public List<Tok> Statement;
        }

        sealed class Flow : Exception { public string Kind; }

        static SqlEngine()
        {
            foreach (var t in typeof(TFn).Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(TFn))))
                SqliteFunction.RegisterFunction(t);
        }

        // Temp tables of this session with their columns' T-SQL types (for typing results).
        private readonly Dictionary<string, Dictionary<string, string>> temps = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, Dictionary<string, string>> catalog;

        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT","INSERT","UPDATE","DELETE","CREATE","DROP","DECLARE","SET","IF","WHILE","BEGIN","END","BREAK","CONTINUE",
            "RETURN","ELSE","PRINT","EXEC","EXECUTE","TRUNCATE","ALTER","WITH","MERGE","COMMIT","ROLLBACK",
        };

        static string Short(List<Tok> s)
        {
            string t = string.Join(" ", s.Take(40).Select(x => x.T));
            return s.Count > 40 ? t + " ..." : t;
        }

        /// <summary>Tokens from p to the end of the statement or expression begun there.</summary>
        static List<Tok> ReadUntil(List<Tok> t, ref int p, string kind)
        {
            var r = new List<Tok>();
            int d = 0, cs = 0;
            bool sawSet = false, sawRows = false;
            if (kind != "EXPR" && kind != "INIT") r.Add(t[p++]);
            while (p < t.Count)
            {
                var k = t[p];
                if (d == 0 && cs == 0)
                {
                    if (k.K == TK.Semi || (k.K == TK.Comma && kind == "INIT")) break;
                    if (k.K == TK.Word && Starters.Contains(k.T))
                    {
                        bool part = false;
                        var prev = r.Count > 0 ? r[r.Count - 1] : null;
                        if (k.Is("SELECT"))
                            part = (prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")))
                                || ((kind == "INSERT" || kind == "WITH") && !sawRows) || prev?.K == TK.LP;
                        else if (k.Is("SET") && kind == "UPDATE" && !sawSet) part = sawSet = true;
                        else if (k.Is("WITH") && p + 1 < t.Count && t[p + 1].K == TK.LP) part = true;
                        if (!part) break;
                    }
                    if ((kind == "INSERT" || kind == "WITH") && (k.Is("VALUES") || k.Is("SELECT"))) sawRows = true;
                }
                if (k.K == TK.LP) d++;
                else if (k.K == TK.RP) d--;
                else if (k.Is("CASE")) cs++;
                else if (k.Is("END") && cs > 0) cs--;
                r.Add(k); p++;
            }
            return r;
        }

        static string ReadType(List<Tok> t, ref int p)
        {
            if (p >= t.Count || (t[p].K != TK.Word && t[p].K != TK.Quoted)) throw new SqlEngineException("Incorrect syntax: a type is missing.", 102);
            string ty = t[p++].T;
            if (p < t.Count && t[p].K == TK.LP)
            {
                int e = TSql.Close(t, p);
                ty += string.Concat(t.Skip(p).Take(e - p + 1).Select(x => x.T));
                p = e + 1;
            }
            return ty.ToLowerInvariant();
        }

        static Node ParseStatement(List<Tok> t, ref int p)
        {
            var k = t[p];
            if (k.K == TK.Semi) { p++; return null; }
            if (k.K != TK.Word) throw new SqlEngineException("Incorrect syntax near '" + k.T + "'.", 102);
            string u = k.U;
            switch (u)
            {
                case "BEGIN":
                    // BEGIN TRAN and BEGIN TRANSACTION are dropped here, so no transaction starts;
                    // in SQL Server they open one that a later COMMIT or ROLLBACK ends.
                    if (p + 1 < t.Count && (t[p + 1].Is("TRAN") || t[p + 1].Is("TRANSACTION"))) { p += 2; return null; }
                    p++;
                    var body = new List<Node>();
                    while (p < t.Count && !t[p].Is("END")) { var n = ParseStatement(t, ref p); if (n != null) body.Add(n); }
                    if (p >= t.Count) throw new SqlEngineException("Incorrect syntax: BEGIN without END.", 102);
                    p++;
                    return new Node { Kind = "BLOCK", Body = body };
                // COMMIT and ROLLBACK parse to nothing here, so a ROLLBACK undoes none of the
                // batch's changes, unlike SQL Server, where it reverts the open transaction.
                case "COMMIT": case "ROLLBACK":
                    p++;
                    if (p < t.Count && (t[p].Is("TRAN") || t[p].Is("TRANSACTION"))) p++;
                    return null;
                case "DECLARE":
                    {
                        p++;
                        var list = new List<Node>();
                        while (true)
                        {
                            if (p >= t.Count || t[p].K != TK.Var) throw new SqlEngineException("Incorrect syntax near DECLARE.", 102);
                            string name = t[p++].T.Substring(1);
                            if (p < t.Count && t[p].Is("AS")) p++;
                            // SQL Server accepts DECLARE @name TABLE (...) as a table variable;
                            // here it always ends the batch with error 50000.
                            if (p < t.Count && t[p].Is("TABLE")) throw new SqlEngineException("The stand-in does not support table variables (DECLARE @" + name + " TABLE).", 50000);
                            string ty = ReadType(t, ref p);
                            List<Tok> init = null;
                            if (p < t.Count && t[p].IsOp("=")) { p++; init = ReadUntil(t, ref p, "INIT"); }
                            list.Add(new Node { Kind = "DECLARE", Name = name, Type = ty, A = init });
                            if (p < t.Count && t[p].K == TK.Comma) { p++; continue; }
                            break;
                        }
                        return list.Count == 1 ? list[0] : new Node { Kind = "BLOCK", Body = list };
                    }
                case "SET":
                    if (p + 2 < t.Count && t[p + 1].K == TK.Var && t[p + 2].K == TK.Op)
                    {
                        string name = t[p + 1].T.Substring(1), op = t[p + 2].T;
                        p += 3;
                        return new Node { Kind = "SET", Name = name, Op = op, A = ReadUntil(t, ref p, "EXPR") };
                    }
                    // SET NOCOUNT ON and other session options change nothing here.
                    p++;
                    while (p < t.Count && t[p].K == TK.Word && !t[p].Is("ON") && !t[p].Is("OFF") && !Starters.Contains(t[p].T)) p++;
                    // Options such as NOCOUNT are skipped without effect, so statements still add
                    // their row counts to the results, whereas in SQL Server SET NOCOUNT ON stops
                    // the row-count messages.
                    if (p < t.Count && (t[p].Is("ON") || t[p].Is("OFF"))) p++;
                    return null;
                case "IF":
                case "WHILE":
                    {
                        p++;
                        var cond = ReadUntil(t, ref p, "EXPR");
                        if (p >= t.Count) throw new SqlEngineException("Incorrect syntax: " + u + " without a statement.", 102);
                        var n = new Node { Kind = u, A = cond, Then = ParseStatement(t, ref p) };
                        if (u == "IF" && p < t.Count && t[p].Is("ELSE")) { p++; n.Else = ParseStatement(t, ref p); }
                        return n;
                    }
                case "BREAK": case "CONTINUE": case "RETURN":
                    p++;
                    return new Node { Kind = u };
                // The PRINT expression is read past and dropped without being evaluated, so
                // nothing is sent and an error inside it is not raised; SQL Server evaluates it
                // and sends the text to the client as a message.
                case "PRINT":
                    p++; ReadUntil(t, ref p, "EXPR");
                    return null;
                case "ELSE": case "END":
                    throw new SqlEngineException("Incorrect syntax near '" + k.T + "'.", 156);
                default:
                    if (!Starters.Contains(u)) throw new SqlEngineException("Incorrect syntax near '" + k.T + "'.", 102);
                    return new Node { Kind = "SQL", A = ReadUntil(t, ref p, u) };
            }
        }

        void RunBlock(List<Node> nodes, Run run, bool batch = false)
        {
            try { foreach (var n in nodes) RunNode(n, run); }
            catch (Flow f) when (batch)
            {
                if (f.Kind != "RETURN") throw new SqlEngineException("The " + f.Kind + " statement must be inside a WHILE loop.", 135);
            }
        }

        void RunNode(Node n, Run run)
        {
            if (n == null) return;
            switch (n.Kind)
            {
                case "BLOCK": RunBlock(n.Body, run); break;
                case "DECLARE":
                    if (run.Vars.ContainsKey(n.Name)) throw new SqlEngineException("The variable name '@" + n.Name + "' has already been declared.", 134);
                    string ty = n.Type;
                    if ((ty == "varchar" || ty == "nvarchar" || ty == "char" || ty == "nchar")) ty += "(1)";
                    var v = new Var { Type = ty };
                    run.Vars[n.Name] = v;
                    if (n.A != null) v.Value = TSqlValues.Convert2(ty, Eval(n.A, run), null);
                    break;
                case "SET":
                    {
                        if (!run.Vars.TryGetValue(n.Name, out var sv)) throw new SqlEngineException("Must declare the scalar variable \"@" + n.Name + "\".", 137);
                        object val = Eval(n.A, run);
                        if (n.Op == "+=") val = TSqlValues.Add(sv.Value, val);
                        else if (n.Op == "-=") val = val == null || sv.Value == null ? null : (object)(Convert.ToDouble(TSqlValues.Number(sv.Value)) - Convert.ToDouble(TSqlValues.Number(val)));
                        else if (n.Op != "=") throw new SqlEngineException("Incorrect syntax near '" + n.Op + "'.", 102);
                        sv.Value = sv.Type == null ? val : TSqlValues.Convert2(sv.Type, val, null);
                        break;
                    }
                case "IF":
                    if (Cond(n.A, run)) RunNode(n.Then, run); else RunNode(n.Else, run);
                    break;
                case "WHILE":
                    for (int guard = 0; Cond(n.A, run); guard++)
                    {
                        // SQL Server puts no cap on WHILE iterations; here a loop whose condition
                        // holds more than a million times ends the batch with error 50000.
                        if (guard > 1000000) throw new SqlEngineException("WHILE loop ran over a million times; stopped by the stand-in.", 50000);
                        try { RunNode(n.Then, run); }
                        catch (Flow f) when (f.Kind == "BREAK") { break; }
                        catch (Flow f) when (f.Kind == "CONTINUE") { }
                    }
                    break;
                case "BREAK": case "CONTINUE": case "RETURN":
                    throw new Flow { Kind = n.Kind };
                default:
                    run.Statement = n.A;
                    RunSql(n.A, run);
                    run.Statement = null;
                    break;
            }
        }

        bool Cond(List<Tok> cond, Run run)
        {
            var t = new List<Tok> { new Tok(TK.Word, "SELECT"), new Tok(TK.Word, "CASE"), new Tok(TK.Word, "WHEN") };
            t.AddRange(cond);
            t.AddRange(TSql.Tokenize("THEN 1 ELSE 0 END"));
            return Convert.ToInt64(Scalar(t, run)) == 1;
        }

        object Eval(List<Tok> expr, Run run)
        {
            var t = new List<Tok> { new Tok(TK.Word, "SELECT") };
            t.AddRange(expr);
            return Scalar(t, run);
        }

        object Scalar(List<Tok> select, Run run)
        {
            using (var c = Command(TSql.Rewrite(select, ColumnType), run))
            using (var r = c.ExecuteReader())
            {
                object v = r.Read() ? r.GetValue(0) : null;
                Check();
                return v is DBNull ? null : v;
            }
        }

        static void Check()
        {
            var f = TFn.Failure;
            if (f == null) return;
            TFn.Failure = null;
            if (f is SqlEngineException) throw f;
            throw new SqlEngineException(f.Message, 50000);
        }

        SqliteCommand Command(List<Tok> rewritten, Run run)
        {
            var c = db.CreateCommand();
            c.CommandText = TSql.Emit(rewritten);
            foreach (var name in rewritten.Where(x => x.K == TK.Var).Select(x => x.T.Substring(1).ToLowerInvariant()).Distinct())
            {
                if (run == null || !run.Vars.TryGetValue(name, out var v)) throw new SqlEngineException("Must declare the scalar variable \"@" + name + "\".", 137);
                c.Parameters.Add(new SqliteParameter("@" + name, v.Value ?? DBNull.Value));
            }
            return c;
        }

        int Exec(string sql, Run run)
        {
            using (var c = db.CreateCommand()) { c.CommandText = sql; return c.ExecuteNonQuery(); }
        }

        static int Find(List<Tok> s, string word, int from = 0)
        {
            int d = 0;
            for (int i = from; i < s.Count; i++)
            {
                if (s[i].K == TK.LP) d++; else if (s[i].K == TK.RP) d--;
                else if (d == 0 && s[i].Is(word)) return i;
            }
            return -1;
        }

        void RunSql(List<Tok> s, Run run)
        {
            s = new List<Tok>(s);
            // dbo.Table -> Table
            for (int i = 0; i + 1 < s.Count; i++)
                if ((s[i].Is("dbo") || (s[i].K == TK.Quoted && s[i].T.Equals("dbo", StringComparison.OrdinalIgnoreCase))) && s[i + 1].K == TK.Dot) s.RemoveRange(i, 2);
            string first = s[0].U;
            switch (first)
            {
                case "SELECT":
                    {
                        if (s.Count > 2 && s[1].K == TK.Var && s[2].IsOp("=")) { SelectAssign(s, run); return; }
                        int into = Find(s, "INTO"), from = Find(s, "FROM");
                        if (into > 0 && (from < 0 || into < from))
                        {
                            string target = s[into + 1].T;
                            s.RemoveRange(into, 2);
                            Materialize(target, s, run);
                            return;
                        }
                        using (var c = Command(TSql.Rewrite(s, ColumnType), run))
                        using (var r = c.ExecuteReader())
                        {
                            var res = Read(r, Hints(s), out _);
                            Check();
                            run.Results.Add(res);
                        }
                        return;
                    }
                case "WITH":
                    {
                        // A common table expression before one SELECT: SQLite reads the same form.
                        int main = Find(s, "SELECT");
                        // SQL Server also accepts a common table expression before INSERT, UPDATE,
                        // DELETE or MERGE; here anything but a SELECT without INTO is refused.
                        if (main < 0 || Find(s, "INTO", main) > 0) throw new SqlEngineException("The stand-in supports WITH only before a SELECT without INTO.", 50000);
                        using (var c = Command(TSql.Rewrite(s, ColumnType), run))
                        using (var r = c.ExecuteReader())
                        {
                            var res = Read(r, Hints(s.Skip(main).ToList()), out _);
                            Check();
                            run.Results.Add(res);
                        }
                        return;
                    }
                case "INSERT": case "UPDATE": case "DELETE":
                    {
                        if (first == "INSERT" && !s[1].Is("INTO")) s.Insert(1, new Tok(TK.Word, "INTO"));
                        if (first == "DELETE" && !s[1].Is("FROM")) s.Insert(1, new Tok(TK.Word, "FROM"));
                        // SQL Server accepts INSERT ... EXEC and OUTPUT clauses on INSERT, UPDATE
                        // and DELETE; here both raise error 50000.
                        if (first == "INSERT" && Find(s, "EXEC") > 0) throw new SqlEngineException("The stand-in does not support INSERT ... EXEC.", 50000);
                        if (first == "INSERT" && Find(s, "OUTPUT") > 0 || first != "INSERT" && Find(s, "OUTPUT") > 0) throw new SqlEngineException("The stand-in does not support OUTPUT clauses.", 50000);
                        using (var c = Command(TSql.Rewrite(s, ColumnType), run))
                        {
                            int n = c.ExecuteNonQuery();
                            Check();
                            run.Results.Add(new SqlResult { RowsAffected = n });
                        }
                        return;
                    }
                case "CREATE":
                    if (s.Count > 1 && s[1].Is("TABLE")) { CreateTable(s, run); return; }
                    if (Find(s, "INDEX") > 0)
                    {
                        // CLUSTERED and NONCLUSTERED are removed, so each index is made as an
                        // ordinary SQLite index; SQL Server would build a clustered index that
                        // orders the table's rows.
                        s.RemoveAll(x => x.Is("CLUSTERED") || x.Is("NONCLUSTERED"));
                        Exec(TSql.Emit(s), run);
                        return;
                    }
                    break;
                case "DROP":
                    if (s.Count > 2 && s[1].Is("TABLE"))
                    {
                        string name = s[s.Count - 1].T;
                        Exec("DROP TABLE " + (name.StartsWith("#") ? "temp." : "") + "\"" + name + "\"", run);
                        temps.Remove(name); run.Temps.Remove(name); catalog = null;
                        return;
                    }
                    break;
                case "TRUNCATE":
                    if (s.Count > 2 && s[1].Is("TABLE"))
                    {
                        // TRUNCATE TABLE runs here as DELETE FROM, which leaves the AUTOINCREMENT
                        // counter in sqlite_sequence as it was and adds no result; SQL Server's
                        // TRUNCATE resets an identity column to its seed.
                        Exec("DELETE FROM " + TSql.Emit(s.Skip(2).ToList()), run);
                        return;
                    }
                    break;
                case "EXEC": case "EXECUTE":
                    // Any EXEC or EXECUTE fails here with error 2812 and no stored procedure is
                    // run, whereas SQL Server runs the named procedure when it exists.
                    throw new SqlEngineException("Could not find stored procedure '" + (s.Count > 1 ? s[1].T : "") + "' (the stand-in runs no stored procedures).", 2812);
            }
            throw new SqlEngineException("The stand-in does not support the statement: " + Short(s), 50000);
        }

        /// <summary>SELECT @a = expr, ... [FROM ...]: each row assigns in turn, so the last row's values stay; no row leaves them.</summary>
        void SelectAssign(List<Tok> s, Run run)
        {
            int from = Find(s, "FROM");
            var items = TSql.SplitCommas(s, 1, from < 0 ? s.Count : from);
            var sel = new List<Tok> { s[0] };
            var names = new List<string>();
            foreach (var it in items)
            {
                if (it.Count < 3 || it[0].K != TK.Var || !it[1].IsOp("=")) throw new SqlEngineException("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
                if (!run.Vars.ContainsKey(it[0].T.Substring(1))) throw new SqlEngineException("Must declare the scalar variable \"" + it[0].T + "\".", 137);
                names.Add(it[0].T.Substring(1));
                if (sel.Count > 1) sel.Add(new Tok(TK.Comma, ","));
                sel.AddRange(it.Skip(2));
            }
            if (from >= 0) sel.AddRange(s.Skip(from));
            using (var c = Command(TSql.Rewrite(sel, ColumnType), run))
            using (var r = c.ExecuteReader())
                while (r.Read())
                    for (int i = 0; i < names.Count; i++)
                    {
                        var v = run.Vars[names[i]]; var x = r.GetValue(i);
                        v.Value = v.Type == null ? (x is DBNull ? null : x) : TSqlValues.Convert2(v.Type, x is DBNull ? null : x, null);
                    }
            Check();
        }

        /// <summary>SELECT ... INTO target: runs the select, makes the table with the result's types and fills it.</summary>
        void Materialize(string target, List<Tok> select, Run run)
        {
            SqlResult res;
            List<string> decl;
            using (var c = Command(TSql.Rewrite(select, ColumnType), run))
            using (var r = c.ExecuteReader())
            {
                res = Read(r, Hints(select), out decl);
                Check();
            }
            bool temp = target.StartsWith("#");
            if (temp && temps.ContainsKey(target)) throw new SqlEngineException("There is already an object named '" + target + "' in the database.", 2714);
            var cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var defs = new List<string>();
            for (int i = 0; i < res.Columns.Count; i++)
            {
                string ty = decl[i] ?? TsqlOf(res.Types[i]);
                if (cols.ContainsKey(res.Columns[i])) throw new SqlEngineException("Column names in each table must be unique. Column name '" + res.Columns[i] + "' in table '" + target + "' is specified more than once.", 2705);
                cols[res.Columns[i]] = ty;
                defs.Add("\"" + res.Columns[i] + "\" TSQL_" + ty.ToUpperInvariant().Replace("(MAX)", "") + (ClrOf(ty) == typeof(string) ? " COLLATE NOCASE" : ""));
            }
            Exec("CREATE " + (temp ? "TEMP " : "") + "TABLE \"" + target + "\" (" + string.Join(", ", defs) + ")", run);
            if (temp) { temps[target] = cols; run.Temps.Add(target); } else catalog = null;
            using (var tx = db.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            using (var c = db.CreateCommand())
            {
                c.CommandText = "INSERT INTO \"" + target + "\" VALUES (" + string.Join(", ", res.Columns.Select((x, i) => "@p" + i)) + ")";
                foreach (var row in res.Rows.Select(x => x.Select(Store).ToArray()))
                {
                    c.Parameters.Clear();
                    for (int i = 0; i < row.Length; i++) c.Parameters.Add(new SqliteParameter("@p" + i, row[i] ?? DBNull.Value));
                    c.ExecuteNonQuery();
                }
                tx.Commit();
            }
            run.Results.Add(new SqlResult { RowsAffected = res.Rows.Count });
        }

        static readonly HashSet<string> ColumnAttr = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "CONSTRAINT", "NOT", "NULL", "PRIMARY", "UNIQUE", "REFERENCES", "CHECK", "IDENTITY", "COLLATE", "DEFAULT", "FOREIGN", "ROWGUIDCOL", "SPARSE", "CLUSTERED", "NONCLUSTERED" };

        /// <summary>CREATE TABLE in T-SQL -> SQLite: IDENTITY -> INTEGER PRIMARY KEY AUTOINCREMENT; other columns keep their T-SQL type as TSQL_type.</summary>
        void CreateTable(List<Tok> s, Run run)
        {
            int lp = s.FindIndex(x => x.K == TK.LP);
            if (lp < 0) throw new SqlEngineException("Incorrect syntax near CREATE TABLE.", 102);
            string name = s[lp - 1].T;
            int rp = TSql.Close(s, lp);
            var defs = TSql.SplitCommas(s, lp + 1, rp);
            var cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var outDefs = new List<string>();
            List<string> pk = null; string identity = null; long seed = 1;
            var uniques = new List<List<string>>();
            foreach (var d in defs)
            {
                if (d.Count == 0) continue;
                // Table-level FOREIGN KEY, CHECK and INDEX entries are read past here and are
                // neither enforced nor built; only PRIMARY KEY and UNIQUE column lists are kept.
                // SQL Server enforces those constraints and creates the index.
                if (d[0].Is("CONSTRAINT") || d[0].Is("PRIMARY") || d[0].Is("UNIQUE") || d[0].Is("FOREIGN") || d[0].Is("CHECK") || d[0].Is("INDEX"))
                {
                    int kp = d.FindIndex(x => x.Is("PRIMARY") || x.Is("UNIQUE"));
                    int l = d.FindIndex(x => x.K == TK.LP);
                    if (kp >= 0 && l > kp)
                    {
                        var names = TSql.SplitCommas(d, l + 1, TSql.Close(d, l)).Select(x => x[0].T).ToList();
                        if (d[kp].Is("PRIMARY")) pk = names; else uniques.Add(names);
                    }
                    continue;
                }
                string col = d[0].T;
                int p = 1;
                string ty = ReadType(d, ref p);
                bool notNull = false, colPk = false, unique = false, isId = false;
                string def = null;
                while (p < d.Count)
                {
                    var k = d[p];
                    if (k.Is("IDENTITY"))
                    {
                        isId = true; p++;
                        // Only the seed of IDENTITY(seed, increment) is read and the increment is
                        // ignored, so new keys are numbered by SQLite's AUTOINCREMENT; SQL Server
                        // steps each new value by the given increment.
                        if (p < d.Count && d[p].K == TK.LP) { var a = TSql.SplitCommas(d, p + 1, TSql.Close(d, p)); seed = long.Parse(a[0][0].T); p = TSql.Close(d, p) + 1; }
                    }
                    else if (k.Is("NOT") && p + 1 < d.Count && d[p + 1].Is("NULL")) { notNull = true; p += 2; }
                    else if (k.Is("NULL") || k.Is("CLUSTERED") || k.Is("NONCLUSTERED") || k.Is("ROWGUIDCOL") || k.Is("SPARSE") || k.Is("ASC") || k.Is("DESC")) p++;
                    else if (k.Is("PRIMARY")) { colPk = true; p += 2; }
                    else if (k.Is("UNIQUE")) { unique = true; p++; }
                    else if (k.Is("CONSTRAINT") || k.Is("COLLATE")) p += 2;
                    else if (k.Is("DEFAULT"))
                    {
                        int b = ++p; int dd = 0;
                        while (p < d.Count && !(dd == 0 && d[p].K == TK.Word && ColumnAttr.Contains(d[p].T))) { if (d[p].K == TK.LP) dd++; else if (d[p].K == TK.RP) dd--; p++; }
                        def = TSql.Emit(TSql.Rewrite(d.GetRange(b, p - b)));
                    }
                    else if (k.Is("REFERENCES") || k.Is("CHECK") || k.Is("FOREIGN") || k.Is("ON") || k.Is("KEY") || k.Is("CASCADE") || k.Is("NO") || k.Is("ACTION") || k.Is("DELETE") || k.Is("UPDATE"))
                    {
                        // REFERENCES, FOREIGN KEY, ON DELETE/UPDATE actions and CHECK on a column
                        // are skipped token by token and never enforced, unlike SQL Server, which
                        // rejects rows that break them and runs the cascade actions.
                        p++;
                        if (p < d.Count && d[p].K != TK.LP && !ColumnAttr.Contains(d[p].T) && !d[p].Is("ON") && (k.Is("REFERENCES"))) p++;
                        if (p < d.Count && d[p].K == TK.LP) p = TSql.Close(d, p) + 1;
                    }
                    else throw new SqlEngineException("The stand-in does not understand '" + k.T + "' in the definition of column " + col + ".", 50000);
                }
                if (isId)
                {
                    identity = col;
                    cols[col] = ty;
                    outDefs.Add("\"" + col + "\" INTEGER PRIMARY KEY AUTOINCREMENT");
                    continue;
                }
                cols[col] = ty;
                outDefs.Add("\"" + col + "\" TSQL_" + ty.ToUpperInvariant().Replace("(MAX)", "") + (ClrOf(ty) == typeof(string) ? " COLLATE NOCASE" : "")
                    + (notNull ? " NOT NULL" : "") + (def != null ? " DEFAULT (" + def + ")" : "") + (colPk ? " PRIMARY KEY" : unique ? " UNIQUE" : ""));
            }
            if (pk != null && !(identity != null && pk.Count == 1 && pk[0].Equals(identity, StringComparison.OrdinalIgnoreCase)))
            {
                // When the identity column is not the declared primary key, that key becomes only
                // a UNIQUE constraint here because the identity column holds SQLite's primary key;
                // in SQL Server the declared key is the table's primary key.
                if (identity != null) uniques.Add(pk);
                else outDefs.Add("PRIMARY KEY (" + string.Join(", ", pk.Select(x => "\"" + x + "\"")) + ")");
            }
            foreach (var u in uniques) outDefs.Add("UNIQUE (" + string.Join(", ", u.Select(x => "\"" + x + "\"")) + ")");
            bool temp = name.StartsWith("#");
            if (temp && temps.ContainsKey(name)) throw new SqlEngineException("There is already an object named '" + name + "' in the database.", 2714);
            Exec("CREATE " + (temp ? "TEMP " : "") + "TABLE \"" + name + "\" (" + string.Join(", ", outDefs) + ")", run);
            if (temp) { temps[name] = cols; run.Temps.Add(name); }
            else
            {
                catalog = null;
                // A date written as other text (a literal in a statement) is stored in the sortable form too.
                foreach (var dc in cols.Where(x => x.Key != identity && ClrOf(x.Value) == typeof(DateTime)))
                {
                    string q = "\"" + dc.Key + "\"", tn = "\"" + name + "\"";
                    string when = " WHEN NEW." + q + " IS NOT NULL AND NEW." + q + " NOT GLOB '[0-9][0-9][0-9][0-9]-[0-9][0-9]-[0-9][0-9] [0-9][0-9]:[0-9][0-9]:[0-9][0-9].[0-9][0-9][0-9]'"
                        + " BEGIN UPDATE " + tn + " SET " + q + " = tsql_convert('datetime', NEW." + q + ") WHERE rowid = NEW.rowid; END";
                    Exec("CREATE TRIGGER \"tsql_" + name + "_" + dc.Key + "_i\" AFTER INSERT ON " + tn + when, run);
                    Exec("CREATE TRIGGER \"tsql_" + name + "_" + dc.Key + "_u\" AFTER UPDATE OF " + q + " ON " + tn + when, run);
                }
                // The identity column's T-SQL type is kept here: SQLite needs INTEGER for a rowid alias.
                Exec("CREATE TABLE IF NOT EXISTS tsql_identity (tbl TEXT PRIMARY KEY, col TEXT, type TEXT)", run);
                if (identity != null)
                {
                    using (var c = db.CreateCommand())
                    {
                        c.CommandText = "INSERT OR REPLACE INTO tsql_identity VALUES (@t, @c, @y)";
                        c.Parameters.Add(new SqliteParameter("@t", name)); c.Parameters.Add(new SqliteParameter("@c", identity)); c.Parameters.Add(new SqliteParameter("@y", cols[identity]));
                        c.ExecuteNonQuery();
                    }
                    if (seed != 1) Exec("INSERT INTO sqlite_sequence(name, seq) VALUES ('" + name.Replace("'", "''") + "', " + (seed - 1) + ")", run);
                }
            }
        }
    }
}
