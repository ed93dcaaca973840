/*
 * Tests DX, the layer that turns an entity or a list of entities into SQL text plus SqlParameters,
 * and maps DataRows back into entities. Sql hands each model to DX.GetSQLQuery with a fresh
 * parameter list, and QueryPara reaches DX's private GetSQLPara by reflection for the stored qry_
 * texts. Values turns the parameters into a name-to-value map. Several assertions compare its Keys
 * in sequence, so they depend on the order in which DX added the parameters. The Queries and
 * GetEnumDt tests also cover the query-text lookup and the enum tables that BU builds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ZALDENO;
using Xunit;

namespace Tests
{
    public class OrmTests
    {
        // DX builds each statement in GetSQLQuery before DBHelper runs it; qry_ texts get their
        // parameters from DX's private GetSQLPara.
        static string Sql(object model, DX.eSQLOperation op, out List<SqlParameter> para, object select = null)
        {
            // A new list on every call keeps parameters from an earlier statement out of the next
            // assertion, because GetSQLQuery appends to the list it is given by ref.
            para = new List<SqlParameter>();
            return DX.GetSQLQuery(model, select, op, ref para);
        }

        /// <summary>
        /// GetSQLPara is private and static, so it is found with NonPublic|Static and invoked with
        /// a null target. If it is renamed, GetMethod returns null and the Invoke call throws.
        /// </summary>
        static List<SqlParameter> QueryPara(object model, string text) =>
            (List<SqlParameter>)typeof(DX).GetMethod("GetSQLPara", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { model, text });

        /// <summary>
        /// ToDictionary throws on a repeated ParameterName, so every test that uses Values also
        /// checks that each name is bound only once.
        /// </summary>
        static Dictionary<string, object> Values(List<SqlParameter> para) => para.ToDictionary(p => p.ParameterName, p => p.Value);

        [Fact]
        public void Country_InsertLeavesOutTheIdentityAndBindsEveryOtherColumn()
        {
            // CountryId is set to 7, yet the insert leaves it out and reads the new key back
            // through SET @IDENTITY = @@IDENTITY. The suffix 1 marks the first object of the call.
            string sql = Sql(new Country { CountryId = 7, CountryName = "India", CountryCode = "IN" }, DX.eSQLOperation.Insert, out var para);

            Assert.Equal("INSERT INTO Country(CountryName, eStatus, Description, CountryCode, CurrencyCode) VALUES "
                + "(@CountryName1,@eStatus1,@Description1,@CountryCode1,@CurrencyCode1) SET @IDENTITY = @@IDENTITY", sql);
            var v = Values(para);
            Assert.Equal(new[] { "@CountryName1", "@eStatus1", "@Description1", "@CountryCode1", "@CurrencyCode1" }, v.Keys);
            Assert.Equal("India", v["@CountryName1"]);
            Assert.Equal("IN", v["@CountryCode1"]);
            // Unset properties are still bound, as DBNull, so an insert always names all five
            // non-identity columns whatever the model sets.
            Assert.Equal(DBNull.Value, v["@eStatus1"]);
            Assert.Equal(DBNull.Value, v["@Description1"]);
        }

        [Fact]
        public void Country_SelectFiltersOnSetPropertiesAndListsTheColumns()
        {
            // Each set property becomes one col=@col1 filter, and the filters are joined with AND.
            string sql = Sql(new Country { CountryName = "India", eStatus = 1 }, DX.eSQLOperation.Select, out var para);
            Assert.Equal("SELECT CountryId,CountryName,eStatus,Description,CountryCode,CurrencyCode FROM Country"
                + " WHERE CountryName=@CountryName1 AND eStatus=@eStatus1", sql);
            Assert.Equal(new Dictionary<string, object> { { "@CountryName1", "India" }, { "@eStatus1", 1 } }, Values(para));

            // A select model names the columns to fetch by the properties it sets.
            Assert.Equal("SELECT CountryName,CurrencyCode FROM Country WHERE eStatus=@eStatus1",
                Sql(new Country { eStatus = 1 }, DX.eSQLOperation.Select, out para, new Country { CountryName = "", CurrencyCode = "" }));
            // SelectCount builds the same WHERE clause as Select but asks only for COUNT(*).
            Assert.Equal("SELECT COUNT(*) FROM Country WHERE eStatus=@eStatus1", Sql(new Country { eStatus = 1 }, DX.eSQLOperation.SelectCount, out para));
            // With no property set there is no WHERE clause and no parameter, which the next line
            // checks.
            Assert.Equal("SELECT CountryId,CountryName,eStatus,Description,CountryCode,CurrencyCode FROM Country", Sql(new Country(), DX.eSQLOperation.Select, out para));
            Assert.Empty(para);
        }

        [Fact]
        public void Country_UpdateKeysOnTheIdentityAndDeleteFiltersOnSetProperties()
        {
            // Update puts the non-key set properties into SET and the identity into WHERE, and
            // ends the statement with " \n". CountryId1 is still the first parameter added, as the
            // dictionary order on the next line shows.
            string sql = Sql(new Country { CountryId = 7, CountryName = "Bharat", CurrencyCode = "INR" }, DX.eSQLOperation.Update, out var para);
            Assert.Equal("UPDATE Country SET CountryName=@CountryName1,CurrencyCode=@CurrencyCode1 WHERE CountryId= @CountryId1 \n", sql);
            Assert.Equal(new Dictionary<string, object> { { "@CountryId1", 7 }, { "@CountryName1", "Bharat" }, { "@CurrencyCode1", "INR" } }, Values(para));

            // Unlike update, delete turns the key and every other set property into filters, all
            // joined by AND.
            sql = Sql(new Country { CountryId = 7, eStatus = 2 }, DX.eSQLOperation.Delete, out para);
            Assert.Equal("DELETE FROM Country WHERE CountryId=@CountryId1 AND eStatus=@eStatus1 \n", sql);
            Assert.Equal(new Dictionary<string, object> { { "@CountryId1", 7 }, { "@eStatus1", 2 } }, Values(para));
        }

        [Fact]
        public void Batches_NumberEachObjectsParameters()
        {
            // Each object in a list gets its own suffix: the first object's names end in 1, the
            // second's in 2.
            var lst = new List<Country> { new Country { CountryName = "India" }, new Country { CountryName = "Nepal" } };
            string sql = Sql(lst, DX.eSQLOperation.Insert, out var para);
            // An insert of a list is one statement with one VALUES tuple per object.
            Assert.Contains(" VALUES (@CountryName1,@eStatus1,@Description1,@CountryCode1,@CurrencyCode1),(@CountryName2,@eStatus2,@Description2,@CountryCode2,@CurrencyCode2) ", sql);
            Assert.Equal("Nepal", Values(para)["@CountryName2"]);

            lst = new List<Country> { new Country { CountryId = 1, CountryName = "India" }, new Country { CountryId = 2, CountryName = "Nepal" } };
            // Update and delete of a list give one statement per object, each ending in " \n",
            // joined into one text.
            Assert.Equal("UPDATE Country SET CountryName=@CountryName1 WHERE CountryId= @CountryId1 \n"
                + "UPDATE Country SET CountryName=@CountryName2 WHERE CountryId= @CountryId2 \n", Sql(lst, DX.eSQLOperation.Update, out para));
            // Two objects times two parameters (CountryId and CountryName) make 4.
            Assert.Equal(4, para.Count);
            Assert.Equal("DELETE FROM Country WHERE CountryId=@CountryId1 \nDELETE FROM Country WHERE CountryId=@CountryId2 \n",
                Sql(lst.Select(c => new Country { CountryId = c.CountryId }).ToList(), DX.eSQLOperation.Delete, out para));
            // An empty list builds an empty text.
            Assert.Equal("", Sql(new List<Country>(), DX.eSQLOperation.Insert, out para));
        }

        [Fact]
        public void Rules_NothingToFilterOrSetBuildsNoStatementAndRunsNothing()
        {
            // A model with no filter must never become "DELETE FROM Country" (every row).
            Assert.Equal("", Sql(new Country(), DX.eSQLOperation.Delete, out var para));
            // The instance Delete on an empty model returns 0 affected rows, so no unfiltered
            // delete is sent.
            Assert.Equal(0, new Country().Delete());
            // NameValue.Value is declared "insert-update": it neither filters a delete nor a select.
            Assert.Equal("", Sql(new NameValue { Value = "x" }, DX.eSQLOperation.Delete, out para));
            // Value is set but is missing from the WHERE clause, and Name alone filters.
            Assert.Equal("SELECT NameValueId,NameId,ClientId,Name,Value,OrgId FROM NameValue WHERE Name=@Name1",
                Sql(new NameValue { Name = "n", Value = "x" }, DX.eSQLOperation.Select, out para));
            // Only the key set: nothing to update, nothing run.
            Assert.Equal("", Sql(new Country { CountryId = 7 }, DX.eSQLOperation.Update, out para));
            // With only the key set, Update returns 0.
            Assert.Equal(0, new Country { CountryId = 7 }.Update());
        }

        [Fact]
        public void Rules_NullValueSentinelsAreWrittenAsDbNull()
        {
            // BU.6 saves an empty font size as NullValue.decimalNull.
            var g = new GridHelper { GridHelperId = 3, FontSize = NullValue.decimalNull, SortOrder = NullValue.intNull, ColumnName = NullValue.stringNull, ColumnTitle = "Qty", TitleWidth = 2.5m };
            // The NullValue sentinels count as set, so their columns appear in SET. Each one is
            // bound as DBNull, while ordinary values such as "Qty" and 2.5 pass through unchanged.
            string sql = Sql(g, DX.eSQLOperation.Update, out var para);
            Assert.Equal("UPDATE GridHelper SET ColumnName=@ColumnName1,ColumnTitle=@ColumnTitle1,FontSize=@FontSize1,SortOrder=@SortOrder1,TitleWidth=@TitleWidth1 WHERE GridHelperId= @GridHelperId1 \n", sql);
            var v = Values(para);
            Assert.Equal(DBNull.Value, v["@FontSize1"]);
            Assert.Equal(DBNull.Value, v["@SortOrder1"]);
            Assert.Equal(DBNull.Value, v["@ColumnName1"]);
            Assert.Equal("Qty", v["@ColumnTitle1"]);
            Assert.Equal(2.5m, v["@TitleWidth1"]);
        }

        [Fact]
        public void Rules_RowsMapBackToTheEntityByColumnName()
        {
            var dt = new DataTable();
            dt.Columns.Add("CountryId", typeof(int));
            dt.Columns.Add("CountryName");
            dt.Columns.Add("Other");
            // Row 1 carries HTML-escaped quotes that mapping decodes. Row 2 carries DBNull, which
            // becomes null. The extra column Other matches no property and is ignored.
            dt.Rows.Add(7, "&quot;India&quot;", "x");
            dt.Rows.Add(8, DBNull.Value, "y");

            // SelectList takes the DataRow[] from dt.Select() and fills one Country per row by
            // matching column names.
            List<Country> lst = new Country().SelectList<Country>(dt.Select());
            Assert.Equal(new int?[] { 7, 8 }, lst.Select(c => c.CountryId));
            Assert.Equal("\"India\"", lst[0].CountryName);
            Assert.Null(lst[1].CountryName);
            // CurrencyCode has no column in the table, so it stays null.
            Assert.Null(lst[0].CurrencyCode);

            // ToDataTable gives no column to CurrencyCode, which is null in every item, but keeps
            // CountryName, which is null only in row 2.
            DataTable back = lst.ToDataTable();
            Assert.Equal(new[] { "CountryId", "CountryName" }, back.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(8, back.Rows[1]["CountryId"]);
        }

        [Fact]
        public void Queries_LookupByNameGivesTheTextAndQueryBindsItsParameters()
        {
            // GetQuery finds the stored text by the enum member's name. The text carries a
            // --qry_Country marker line.
            string text = new Queries().GetQuery(eSP.qry_Country);
            Assert.Contains("--qry_Country", text);
            Assert.Contains("@CountryName", text);

            // An empty MasterSearch and an unset CountryId are both bound, as DBNull, next to the
            // set values.
            var v = Values(QueryPara(new Query { CountryName = "India", eStatusNot = 3, MasterSearch = "" }, text));
            // Each name once, in the order of the text; unset and empty values go as DBNull.
            Assert.Equal(new[] { "@CountryId", "@CountryName", "@MasterSearch", "@eStatus", "@eStatusNot", "@FromRow", "@ToRow" }, v.Keys);
            Assert.Equal("India", v["@CountryName"]);
            Assert.Equal(3, v["@eStatusNot"]);
            Assert.Equal(DBNull.Value, v["@MasterSearch"]);
            Assert.Equal(DBNull.Value, v["@CountryId"]);

            // DX.Select(model, eSP.qry_X) goes through the same lookup; with no connection string
            // DBHelper returns an empty table instead of reaching a server.
            Assert.Equal(0, new Query().Select(eSP.qry_Country).Rows.Count);
        }

        [Fact]
        public void Queries_EveryQryTextIsFoundAndEachOfItsParametersIsAQueryProperty()
        {
            var faults = new List<string>();
            foreach (eSP sp in Enum.GetValues(typeof(eSP)))
            {
                // Only members named qry_ are stored texts, so every other eSP member is skipped.
                if (!sp.ToString().StartsWith("qry_"))
                    continue;
                string text = new Queries().GetQuery(sp);
                // The @names the text uses (one at a line end too), less those in -- comments and those it declares itself.
                string code = Regex.Replace(text, "--[^\n]*", "");
                var declared = Regex.Matches(code, @"declare\s+@(\w+)", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Groups[1].Value);
                // The lookbehind drops @@ server variables such as @@ROWCOUNT. Names ending in
                // DelimiterO or IndexO are also left out of the check.
                var expected = Regex.Matches(code, @"(?<!@)@(\w+)").Cast<Match>().Select(m => "@" + m.Groups[1].Value)
                    .Where(n => !n.EndsWith("DelimiterO") && !n.EndsWith("IndexO")).Except(declared.Select(n => "@" + n)).Distinct();
                // Binding with an empty Query works because GetSQLPara emits every name the text
                // uses, unset ones as DBNull, so any missing name has no matching Query property.
                var unbound = expected.Except(QueryPara(new Query(), text).Select(p => p.ParameterName)).ToList();
                if (unbound.Count > 0)
                    faults.Add(sp + ": " + string.Join(",", unbound));
            }
            // All faults are collected before the assert, so one failure lists every text and all
            // of its unbound names.
            Assert.Equal("", string.Join("; ", faults));
        }

        [Fact]
        public void GetEnumDt_ListsWhatsAppStatusWithDescriptions()
        {
            // Filter puts an "--All X--" row with Id 0 first, Select puts "--Select X--" there,
            // and OnlyEnum begins at the first real member.
            DataTable dt = BU.GetEnumDt<eWhatsAppStatus>(eUsePurpuse.Filter);
            Assert.Equal(0, dt.Rows[0]["Id"]);
            Assert.Equal("--All WhatsAppStatus--", dt.Rows[0]["Value"]);
            Assert.Equal("--All WhatsAppStatus--", dt.Rows[0]["Name"]);   // the column the lists show
            // The alias names (Scheduled/Pending = 1, SentFail/Error = 3) each add a row, so the
            // list holds "Pending" and "Failed" twice; Distinct looks past that here.
            var rows = dt.Rows.Cast<DataRow>().Skip(1).Select(r => r["Id"] + " " + r["Name"]).Distinct();
            Assert.Equal(new[] { "1 Pending", "2 Sent", "3 Failed", "4 Skipped", "5 Inactive" }, rows);
            // Desc carries the description text, and Value carries the enum member's own name.
            Assert.Equal("Sent", dt.Select("Id = 2")[0]["Desc"]);
            Assert.Equal("SentSuccess", dt.Select("Id = 2")[0]["Value"]);

            Assert.Equal("--Select WhatsAppStatus--", BU.GetEnumDt<eWhatsAppStatus>(eUsePurpuse.Select).Rows[0]["Value"]);
            Assert.Equal(1, BU.GetEnumDt<eWhatsAppStatus>(eUsePurpuse.OnlyEnum).Rows[0]["Id"]);

            // DescriptionWithValue carries the Zoho entity and prefix in Desc1 and Desc2.
            DataRow inv = BU.GetEnumDt<eModule>(eUsePurpuse.OnlyEnum).Select("Id = 1")[0];
            Assert.Equal(new object[] { "invoices", "Invoice", "invoice", "Inv" }, new[] { inv["Value"], inv["Name"], inv["Desc1"], inv["Desc2"] });
        }
    }
}
