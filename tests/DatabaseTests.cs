/*
 * Runs the library's model-based CRUD, named queries, raw SQL and subscription change logs against
 * a throwaway database file served over TDS on a local port. The constructor builds the file from
 * Schema.sql, starts TdsServer on a free port and points the static DBHelper.ConnString at it.
 * Dispose stops the server, clears that string and deletes the file, so each test sees an empty
 * schema. Writes the library finishes on another thread are checked with Wait, which keeps
 * re-running a read until a condition holds. SmsTests builds its database by constructing this
 * class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using Stubs.SqlServer;
using ZALDENO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's database jobs through the SQL Server stand-in: each test gets a fresh database made from
    /// 001_ZALDENO/Schema.sql (shipped beside ZALDENO.dll), served on a free 127.0.0.1 port; the library finds it
    /// through DBHelper.ConnString as a caller sets it.
    /// </summary>
    public sealed class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps concurrent runs, and files left by an aborted run, from sharing
        /// a database.
        /// </summary>
        readonly string dbFile = Path.Combine(Path.GetTempPath(), "zaldeno_" + Guid.NewGuid().ToString("N") + ".db");
        readonly TdsServer server = new TdsServer();

        public DatabaseTests()
        {
            // The schema script is read from the test output folder. The database must exist
            // before Start, which serves the file it is given.
            SqlEngine.CreateDatabase(dbFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
            int port = Hosts.FreePort();
            server.Start(port, dbFile);
            // Set last, once the server is listening. ConnString is static, so every library call
            // in the process goes to this database until Dispose clears it.
            DBHelper.ConnString = "Data Source=127.0.0.1," + port + ";User ID=sa;Password=sa";
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of setup. A delete that fails is swallowed so
            // cleanup cannot turn a passing test into an error.
            server.Stop();
            DBHelper.ConnString = string.Empty;
            try { File.Delete(dbFile); } catch { }
        }

        // The Async forms, the subscription logs and other writes of the library run on a thread of their own: read until done (5 s at most).
        internal static T Wait<T>(Func<T> read, Func<T, bool> done)
        {
            // One read, then up to 100 more 50 ms apart. The last value is returned even if done
            // never held, so the caller's assertion shows what was actually read.
            T value = read();
            for (int i = 0; i < 100 && !done(value); i++) { Thread.Sleep(50); value = read(); }
            return value;
        }

        /// <summary>Runs SQL on a table the library has no model for; values are the parameters @p0, @p1, ...</summary>
        internal static void Sql(string text, params object[] values) =>
            DBHelper.ExecuteSqlNonQuery(text, false, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToList());

        /// <summary>
        /// Convert.ToString turns every cell, numbers included, into text, so callers compare ids
        /// as strings, e.g. running.ToString().
        /// </summary>
        static List<string> Column(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToList();

        [Fact]
        public void ObjectCrud_StoresUpdatesReadsAndDeletesRecords()
        {
            // Insert's return is used as the new row's id. The next assert expects ids handed out
            // one after another.
            int india = new Country { CountryName = "India", CountryCode = "IN", eStatus = 1 }.Insert();
            int nepal = new Country { CountryName = "Nepal", CountryCode = "NP", eStatus = 1 }.Insert();
            Assert.Equal(india + 1, nepal);
            // The list overload returns the number of rows written, not an id.
            Assert.Equal(2, new List<Country> { new Country { CountryName = "Bhutan", eStatus = 2 }, new Country { CountryName = "Sri Lanka", eStatus = 2 } }.Insert());
            // Relies on consecutive ids: nepal + 1 and nepal + 2 are the two rows just inserted by
            // the list.
            Assert.Equal(2, new List<Country> { new Country { CountryId = nepal + 1, Description = "Neighbour" }, new Country { CountryId = nepal + 2, Description = "Neighbour" } }.Update());
            // Only properties that are set filter the count, so this counts the two rows whose
            // Description was just written.
            Assert.Equal(2, new Country { Description = "Neighbour" }.SelectCount());

            // An update keyed on CountryId writes only the set properties, so the row read below
            // still has the inserted name, code and status.
            Assert.Equal(1, new Country { CountryId = india, CurrencyCode = "INR" }.Update());
            Country read = new Country { CountryId = india }.SelectList<Country>().Single();
            Assert.Equal(("India", "IN", "INR", 1), (read.CountryName, read.CountryCode, read.CurrencyCode, read.eStatus));

            // The second object chooses the columns: its one set property, CountryName, gives a
            // single-column table. The empty string only marks the column; both status-2 rows
            // still come back.
            DataTable names = new Country { eStatus = 2 }.Select(new Country { CountryName = "" });
            Assert.Equal(new[] { "CountryName" }, names.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Bhutan", "Sri Lanka" }, Column(names, "CountryName").OrderBy(n => n));
            Assert.Equal(2, ((List<Country>)new Country { eStatus = 2 }.SelectList(new Country { CountryName = "" })).Count);
            Assert.Equal(2, new Country { eStatus = 2 }.SelectCount());

            Assert.Equal(1, new Country { CountryId = nepal }.Delete());
            // Four countries were inserted and one deleted, so India, Bhutan and Sri Lanka remain:
            // 3.
            Assert.Equal(3, new Country().SelectCount());

            // The Async forms return at once, so each result is polled with Wait.
            new Country { CountryName = "Maldives", eStatus = 3 }.InsertAsync();
            Assert.Equal(1, Wait(() => new Country { eStatus = 3 }.SelectCount(), n => n == 1));
            new Country { CountryId = india, CountryName = "Bharat" }.UpdateAsync();
            Assert.Equal(1, Wait(() => new Country { CountryName = "Bharat" }.SelectCount(), n => n == 1));
            new Country { eStatus = 3 }.DeleteAsync();
            Assert.Equal(0, Wait(() => new Country { eStatus = 3 }.SelectCount(), n => n == 0));

            // A model whose properties are named apart from their columns is read by the columns' names.
            Assert.Equal("Bharat", new Land { Id = india }.SelectList<Land>().Single().Name);

            // An async write that fails (the database is not there) is dropped, and the program goes on.
            string conn = DBHelper.ConnString;
            // Nothing listens on a fresh free port, and Connect Timeout=1 keeps the failing
            // attempt short. The 3 s sleep lets the background insert fail while this string is
            // still set, before the real one is restored.
            DBHelper.ConnString = "Data Source=127.0.0.1," + Hosts.FreePort() + ";User ID=sa;Password=sa;Connect Timeout=1";
            new Country { CountryName = "Tibet" }.InsertAsync();
            Thread.Sleep(3000);
            DBHelper.ConnString = conn;
            Assert.Equal(0, new Country { CountryName = "Tibet" }.SelectCount());
        }

        /// <summary>
        /// The Country table, read through a class whose property names differ from its columns.
        /// Id's operation list leaves out insert.
        /// </summary>
        [ModelAttribute("Country", true)]
        public class Land
        {
            [ModelPropertyAttribute("CountryId", "identity-select-delete-update")]
            public int? Id { get; set; }

            [ModelPropertyAttribute("CountryName", "insert-select-delete-update")]
            public string Name { get; set; }
        }

        [Fact]
        public void NullSentinelsAreStoredAsNullAndUnfilteredWritesChangeNothing()
        {
            // The sentinel values are expected back as DBNull, not as their own values.
            int id = new Country { CountryName = "India", CountryCode = NullValue.stringNull, eStatus = NullValue.intNull }.Insert();
            DataRow row = new Country { CountryId = id }.Select().Rows[0];
            Assert.Equal(DBNull.Value, row["CountryCode"]);
            Assert.Equal(DBNull.Value, row["eStatus"]);

            // Null properties neither filter nor overwrite: no filter deletes nothing, an update without values sets nothing.
            Assert.Equal(0, new Country().Delete());
            Assert.Equal(0, new Country { CountryId = id }.Update());
            Assert.Equal(1, new Country { CountryId = id, Description = "South Asia" }.Update());
            Assert.Equal(("India", "South Asia"), (Convert.ToString(new Country { CountryId = id }.Select().Rows[0]["CountryName"]), new Country { CountryId = id }.SelectList<Country>()[0].Description));
        }

        [Fact]
        public void NamedQuery_BindsTheObjectsPropertiesAndInLists()
        {
            // Two groups for one client. The filters below select templates through these group
            // ids and the event ids 1 to 3.
            int client = new Client { ClientName = "Asha Traders", eStatus = 1 }.Insert();
            int staff = new SMSMemberGroup { ClientId = client }.Insert(), buyers = new SMSMemberGroup { ClientId = client }.Insert();
            new List<SMSTemplate>
            {
                new SMSTemplate { ClientId = client, SMSMemberGroupId = staff, EventId = 1, TemplateName = "Birthday", SMSText = "Happy birthday", eSMSLanguage = 2, eStatus = 1 },
                new SMSTemplate { ClientId = client, SMSMemberGroupId = buyers, EventId = 2, TemplateName = "Diwali", SMSText = "Happy Diwali", eSMSLanguage = 3, eStatus = 1 },
                new SMSTemplate { ClientId = client, SMSMemberGroupId = staff, EventId = 3, TemplateName = "Offer", SMSText = "10% off", eSMSLanguage = 2, eStatus = 1 },
            }.Insert();

            // qry_SMSTemplate is one of the texts over 4000 characters, which the client sends in another form.
            DataTable all = DX.Select(new Query(), eSP.qry_SMSTemplate);
            // OrderBy makes the check independent of the order in which the query returns rows.
            Assert.Equal(new[] { "Birthday", "Diwali", "Offer" }, Column(all, "TemplateName").OrderBy(n => n));
            DataRow diwali = all.Select("TemplateName = 'Diwali'")[0];
            // Columns joined in by the query. SMSLength is 12 because "Happy Diwali" has 12
            // characters.
            Assert.Equal(("Asha Traders", "Hindi", "12"), (diwali["ClientName"], diwali["SMSLanguage"], Convert.ToString(diwali["SMSLength"])));

            // An In filter is a comma-separated string. buyers + 1 is an id that no group has, so
            // only the staff group's two templates match, and TotalRecord carries that filtered
            // count on each row.
            DataTable staffs = DX.Select(new Query { SMSMemberGroupIdIn = staff + "," + (buyers + 1) }, eSP.qry_SMSTemplate);
            Assert.Equal(new[] { "Birthday", "Offer" }, Column(staffs, "TemplateName").OrderBy(n => n));
            Assert.Equal(new[] { "2", "2" }, Column(staffs, "TotalRecord"));
            Assert.Equal(new[] { "Diwali", "Offer" }, Column(DX.Select(new Query { EventIdIn = "2,3", ClientId = client }, eSP.qry_SMSTemplate), "TemplateName").OrderBy(n => n));
            // FromRow and ToRow page the result; rows 2 to 2 give only the second row.
            Assert.Equal(new[] { "Diwali" }, Column(DX.Select(new Query { FromRow = 2, ToRow = 2 }, eSP.qry_SMSTemplate), "TemplateName"));
            // A client with no templates yields an empty table.
            Assert.Empty(DX.Select(new Query { ClientId = client + 1 }, eSP.qry_SMSTemplate).Rows);
        }

        [Fact]
        public void RunningSubscriptionQuery_KeepsOnlyActiveSubscriptionsCoveringTheDay()
        {
            // Three subscriptions: one covering now with eStatus 1, one that ended yesterday, and
            // one covering now with eStatus 2.
            DateTime now = DateTime.Now;
            int running = new SMSSubscription { ClientId = 1, StartDate = now.AddDays(-10), EndDate = now.AddDays(10), MaxSMS = 100, UsedSMS = 5, eStatus = 1 }.Insert();
            int expired = new SMSSubscription { ClientId = 2, StartDate = now.AddDays(-30), EndDate = now.AddDays(-1), MaxSMS = 100, UsedSMS = 0, eStatus = 1 }.Insert();
            new SMSSubscription { ClientId = 3, StartDate = now.AddDays(-10), EndDate = now.AddDays(10), MaxSMS = 100, UsedSMS = 0, eStatus = 2 }.Insert();

            // With TodayTime set only the running row is kept. Its remaining balance is 100 - 5 =
            // 95.
            DataTable today = DX.Select(new Query { TodayTime = now }, eSP.qry_SMSSubscription_Running);
            Assert.Equal(new[] { running.ToString() }, Column(today, "SMSSubscriptionId"));
            Assert.Equal(95, Convert.ToInt32(today.Rows[0]["MaxSMS"]) - Convert.ToInt32(today.Rows[0]["UsedSMS"]));
            // Without TodayTime the date test drops out but the status test does not: the expired
            // row returns, while the eStatus 2 row is still excluded.
            Assert.Equal(new[] { running.ToString(), expired.ToString() }, Column(DX.Select(new Query(), eSP.qry_SMSSubscription_Running), "SMSSubscriptionId").OrderBy(i => int.Parse(i)));
        }

        [Fact]
        public void RawSql_RunsOnceAndOncePerRowAndReadsATable()
        {
            // NameValue has no model, so it is written with plain parameterised SQL.
            const string insert = "INSERT INTO NameValue (ClientId, Name, Value) VALUES (@ClientId, @Name, @Value)";
            Assert.Equal(1, DBHelper.ExecuteSqlNonQuery(insert, false, new List<SqlParameter> { new SqlParameter("@ClientId", 7), new SqlParameter("@Name", "ReportFont"), new SqlParameter("@Value", "Arial") }));

            var rows = new DataTable();
            rows.Columns.Add("ClientId", typeof(int));
            rows.Columns.Add("Name");
            rows.Columns.Add("Value");
            rows.Rows.Add(7, "ReportFontSize", "10");
            rows.Rows.Add(8, "ReportFont", "Verdana");
            var para = new List<SqlParameter> { new SqlParameter("@ClientId", SqlDbType.Int), new SqlParameter("@Name", SqlDbType.NVarChar), new SqlParameter("@Value", SqlDbType.NVarChar) };
            // With a DataTable the same statement runs once per row, with the typed parameters
            // taking each row's values. The two single-row counts add up to 2.
            Assert.Equal(2, DBHelper.ExecuteSqlNonQuery(insert, false, para, rows));

            // Client 7 now has two rows. ORDER BY NameValueId returns them in insert order.
            DataTable dt = DBHelper.ExecuteSqlDataTable("SELECT Name, Value FROM NameValue WHERE ClientId = @ClientId ORDER BY NameValueId", false, new List<SqlParameter> { new SqlParameter("@ClientId", 7) });
            Assert.Equal(new[] { "ReportFont=Arial", "ReportFontSize=10" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["Value"]));

            // A server error comes out as SqlException rather than being swallowed.
            Assert.Throws<SqlException>(() => DBHelper.ExecuteSqlNonQuery("INSERT INTO NoSuchTable (Name) VALUES ('x')", false, new List<SqlParameter>()));
        }

        [Fact]
        public void SubscriptionAndPaymentDetail_AreStoredWithTheirChangeLogs()
        {
            // Fixed dates, because the update remark embeds the end dates' default string form and
            // the expected text is rebuilt from these values.
            DateTime start = new DateTime(2026, 4, 1), end = new DateTime(2027, 3, 31), newEnd = new DateTime(2027, 6, 30);
            // The subscription log is written off the calling thread, hence Wait. The payment
            // detail's log below is read at once, because the test expects it to exist when the
            // call returns.
            int sub = new SMSSubscription { ClientId = 5, StartDate = start, EndDate = end, MaxSMS = 1000, UsedSMS = 0, eStatus = 1, InsertClientId = 1 }.InsertSMSSubscription(1000);
            SMSSubscriptionLog log = Wait(() => new SMSSubscriptionLog { SMSSubscriptionId = sub }.SelectList<SMSSubscriptionLog>(), l => l.Count == 1).Single();
            Assert.Equal(("Assign Balance", 1000, (int)eCRUD.Insert), (log.Remark, log.AssignSMS, log.eOperation));

            int pay = new SMSSubscriptionPaymentDetail { SMSSubscriptionId = sub, SMSRate = 0.15m, SubscriptionAmount = 150m, TotalAmount = 150m, IsTaxAdded = false, IsPaymentReceive = false, SubscriptionDate = start }.InsertSMSSubscriptionPaymentDetail(1);
            SMSSubscriptionPaymentDetailLog payLog = new SMSSubscriptionPaymentDetailLog { SMSSubscriptionPaymentDetailId = pay }.SelectList<SMSSubscriptionPaymentDetailLog>().Single();
            Assert.Equal((sub, 0.15m, start, (int)eCRUD.Insert), (payLog.SMSSubscriptionId, payLog.SMSRate, payLog.SubscriptionDate, payLog.eOperration));

            // Changing MaxSMS from 1000 to 1500, the end date, and the rate from 0.15 to 0.12
            // yields one remark listing each old and new value, and AssignSMS stores the 500
            // passed in.
            Assert.Equal(1, new SMSSubscription { SMSSubscriptionId = sub, MaxSMS = 1500, EndDate = newEnd, InsertClientId = 1 }.UpdateSMSSubscription(new SMSSubscriptionPaymentDetail { SMSRate = 0.12m }, 500));
            log = Wait(() => new SMSSubscriptionLog { SMSSubscriptionId = sub, eOperation = (int)eCRUD.Update }.SelectList<SMSSubscriptionLog>(), l => l.Count == 1).Single();
            Assert.Equal("Change MaxSMS, Old MaxSMS : 1000, New MaxSMS : 1500, Change End Date, Old End Date : " + end + ", New End Date : " + newEnd
                + ", Change SMSRate, Old SMSRate : 0.15, New SMSRate : 0.12, ", log.Remark);
            Assert.Equal(500, log.AssignSMS);

            // Only set properties are written, so the stored rate stays 0.15. The log row keeps
            // the values from before the change: unpaid and 150.
            Assert.Equal(1, new SMSSubscriptionPaymentDetail { SMSSubscriptionPaymentDetailId = pay, IsPaymentReceive = true, TotalAmount = 177m }.UpdateSMSSubscriptionPaymentDetail(1));
            SMSSubscriptionPaymentDetail stored = new SMSSubscriptionPaymentDetail { SMSSubscriptionPaymentDetailId = pay }.SelectList<SMSSubscriptionPaymentDetail>().Single();
            Assert.Equal((true, 177m, 0.15m), (stored.IsPaymentReceive, stored.TotalAmount, stored.SMSRate));
            payLog = new SMSSubscriptionPaymentDetailLog { SMSSubscriptionPaymentDetailId = pay, eOperration = (int)eCRUD.Update }.SelectList<SMSSubscriptionPaymentDetailLog>().Single();
            Assert.Equal((false, 150m), (payLog.IsPaymentReceive, payLog.TotalAmount));
        }

        [Fact]
        public void UpdatesThatChangeNothingOrMatchNoSubscription_AreNotLogged()
        {
            // Inserted directly, so the setup rows produce no log.
            int sub = new SMSSubscription { ClientId = 5, MaxSMS = 1000, UsedSMS = 0, eStatus = 1 }.Insert();
            new SMSSubscriptionPaymentDetail { SMSSubscriptionId = sub, SMSRate = 0.15m }.Insert();

            // An id one past the only subscription matches nothing, so 0 rows are updated and
            // nothing is logged.
            Assert.Equal(0, new SMSSubscription { SMSSubscriptionId = sub + 1, MaxSMS = 5 }.UpdateSMSSubscription(new SMSSubscriptionPaymentDetail(), 5));
            // MaxSMS and the rate equal the stored values and only UsedSMS changes, to 10. The row
            // is updated, yet no log row is expected for it.
            Assert.Equal(1, new SMSSubscription { SMSSubscriptionId = sub, MaxSMS = 1000, UsedSMS = 10 }.UpdateSMSSubscription(new SMSSubscriptionPaymentDetail { SMSRate = 0.15m }, 0));
            // Payment detail 99 does not exist, so nothing is updated or logged.
            Assert.Equal(0, new SMSSubscriptionPaymentDetail { SMSSubscriptionPaymentDetailId = 99, SMSRate = 1m }.UpdateSMSSubscriptionPaymentDetail(1));
            // A later change is logged; the calls above left no log row before it.
            new SMSSubscription { SMSSubscriptionId = sub, MaxSMS = 2000 }.UpdateSMSSubscription(new SMSSubscriptionPaymentDetail(), 1000);
            // The one remark expected lists only the MaxSMS change from 1000 to 2000.
            List<SMSSubscriptionLog> logs = Wait(() => new SMSSubscriptionLog().SelectList<SMSSubscriptionLog>(), l => l.Count > 0);
            Assert.Equal(new[] { "Change MaxSMS, Old MaxSMS : 1000, New MaxSMS : 2000, " }, logs.Select(l => l.Remark));
            Assert.Equal(10, new SMSSubscription { SMSSubscriptionId = sub }.SelectList<SMSSubscription>()[0].UsedSMS);
            Assert.Empty(new SMSSubscriptionPaymentDetailLog().SelectList<SMSSubscriptionPaymentDetailLog>());
        }
    }
}
