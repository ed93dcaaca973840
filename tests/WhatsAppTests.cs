/*
 * Drives the WhatsApp log form, which it opens from MDIMain's menu after signing in, by reaching
 * its private controls, fields and handlers through reflection. Each test sets filters, date boxes
 * or selections through these helpers. It then checks the grid, labels, dialogs recorded in
 * Ui.Messages, the web host's waLog list, files and the registry. Open must come first, because
 * every other helper reads fields of the form it returns. Paged keeps the program's page size and
 * the web host's page size equal, so page splits on both sides agree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALTATRA;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;
using ZALDENO;

namespace Tests
{
    /// <summary>The WhatsApp log screen (FrmWAViewLog) against the ProductWeb stand-in, and MDIMain's browser downloads.</summary>
    public class WhatsAppTests
    {
        /// <summary>
        /// Looks up an instance field by name on the owner's runtime type, whether public or not,
        /// and casts it to T. A misspelled name makes GetField return null, so GetValue throws
        /// NullReferenceException, and a wrong T throws InvalidCastException.
        /// </summary>
        static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Signs in as demo (client 101), opens the log from MDIMain's menu and waits for its first search.</summary>
        static FrmWAViewLog Open(bool signIn = true)
        {
            // Pass false only when a session already exists, as when the startup test reopens the
            // form after closing it.
            if (signIn)
                StartTests.SignIn(new FrmLogin());
            Ui.Click(Program.objMDIFrmBase, "mnuWhatsAppLog_Click");
            // Single throws if the menu click opened no log form or a second one, so a previous
            // log form must be closed before Open is called again.
            var form = Program.objMDIFrmBase.MdiChildren.OfType<FrmWAViewLog>().Single();
            // Waits until the form's IsSeach field becomes true, its mark that the first search
            // has run.
            Ui.WaitUntil(() => Get<bool>(form, "IsSeach"));
            return form;
        }

        /// <summary>Ticks the date box (InsertTime, ScheduleTime or SentTime) and sets its range to April 2024, the stand-in's month.</summary>
        static void April(FrmWAViewLog form, string box = "InsertTime")
        {
            // Both pickers are set before the box is ticked, so the range is already April when
            // the tick takes effect.
            Get<DateTimePicker>(form, "dtpFrom" + box).Value = new DateTime(2024, 4, 1);
            Get<DateTimePicker>(form, "dtpTo" + box).Value = new DateTime(2024, 4, 30);
            Tick(form, box, true);
        }

        /// <summary>Ticks or clears a date box as a click does (Mono's Checked raises no CheckStateChanged).</summary>
        static void Tick(FrmWAViewLog form, string box, bool on)
        {
            Get<CheckBox>(form, "chk" + box).CheckState = on ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>
        /// The combo's values are organisation ids as strings, and "0" is the value it starts on
        /// with no organisation chosen.
        /// </summary>
        static void Org(FrmWAViewLog form, string orgId)
        {
            Get<ComboBox>(form, "cmbOrg").SelectedValue = orgId;
        }

        /// <summary>The message ids in the grid, as shown.</summary>
        static List<int> Ids(FrmWAViewLog form)
        {
            var dgv = Get<DataGridView>(form, "dgvLog");
            // A hidden grid counts as empty, so a refused filter such as a short mobile number
            // reads as no rows even if old rows remain in the grid.
            return dgv.Visible ? dgv.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells[CS.ZohoWhatsAppMsgId].Value)).ToList() : new List<int>();
        }

        static DataGridViewRow Row(FrmWAViewLog form, int id)
        {
            // Single throws if the id is not on the current page, so callers must page or filter
            // to the message first.
            return Get<DataGridView>(form, "dgvLog").Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells[CS.ZohoWhatsAppMsgId].Value) == id);
        }

        /// <summary>Clicks the message's row, which toggles its Select box.</summary>
        static void Click(FrmWAViewLog form, int id)
        {
            // Calls the private cell-click handler with column 0 and the message's row index, as a
            // mouse click on that row would.
            form.GetType().GetMethod("dgvLog_CellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, new DataGridViewCellEventArgs(0, Row(form, id).Index) });
        }

        static int StubStatus(Hosts hosts, int id)
        {
            // Reads the status from the web host's own list rather than from the grid, so it shows
            // what the server stored.
            return (int)Get<List<JObject>>(hosts.Web, "waLog").Single(r => (int)r["ZohoWhatsAppMsgId"] == id)["eWhatsAppStatus"];
        }

        /// <summary>Runs body with the log paged at the given number of rows, in the program and in the stand-in.</summary>
        static void Paged(Hosts hosts, int rows, Action body)
        {
            // The chained assignment sets both sides to the same size; only ZU is put back to 500
            // afterwards, since the web host is disposed with hosts.
            hosts.Web.WALogRecordPPage = ZU.WALogRecordPPage = rows;
            try { body(); }
            finally { ZU.WALogRecordPPage = 500; }
        }

        [Fact]
        public void TheLogListsTheClientsMessagesAndEachFilterNarrowsThem()
        {
            using (var hosts = new Hosts(tally: false))
                Paged(hosts, 4, () => Ui.Run(() =>
                {
                    var form = Open();
                    Assert.Equal("0", Get<ComboBox>(form, "cmbOrg").SelectedValue);
                    Assert.Empty(Ids(form)); // today: nothing
                    April(form);
                    // All of client 101's organisations (client 102's 1009 is not there), newest first, a page of 4.
                    Assert.Equal(new[] { 1006, 1005, 1004, 1003 }, Ids(form));
                    // lblTotal counts the whole filtered log (8), while the grid holds only the
                    // first page of 4.
                    Assert.Equal("8", Get<Label>(form, "lblTotal").Text);
                    var pages = Get<ComboBox>(form, "cmbPageNo");
                    Assert.Equal(new[] { "1: 1-4", "2: 5-8" }, pages.Items.Cast<object>().Select(pages.GetItemText));
                    // Choosing page 2 reloads the grid with rows 5 to 8 in the same newest-first
                    // order.
                    pages.SelectedValue = 2;
                    Assert.Equal(new[] { 1008, 1002, 1007, 1001 }, Ids(form));
                    Assert.Equal(2, pages.SelectedValue);

                    Org(form, "60001234567"); // the page chosen stays
                    // With one organisation the total drops to 6, still two pages of 4, so page 2
                    // holds the last 2 rows.
                    Assert.Equal(new[] { 1002, 1001 }, Ids(form));
                    Assert.Equal("6", Get<Label>(form, "lblTotal").Text);
                    Get<ComboBox>(form, "cmbWAStatus").SelectedValue = (int)eWhatsAppStatus.SentSuccess;
                    Assert.Equal(new[] { 1005, 1003, 1001 }, Ids(form)); // one page now, so the first, not an empty page 2
                    Assert.Equal(1, pages.SelectedValue);
                    // The Status cell shows the status by its description ("Sent"), not its
                    // number.
                    Assert.All(Ids(form), id => Assert.Equal("Sent", Row(form, id).Cells[CS.Status].Value));
                    // 0 is the "--All--" entry and clears the status filter.
                    Get<ComboBox>(form, "cmbWAStatus").SelectedValue = 0;
                    Get<ComboBox>(form, "cmbModule").SelectedValue = (int)eModule.invoices;
                    Assert.Equal(new[] { 1004, 1002, 1001 }, Ids(form));
                    Assert.Equal("Invoice", Row(form, 1001).Cells[CS.Module].Value);
                    Get<ComboBox>(form, "cmbModule").SelectedValue = 0;
                    Get<TextBox>(form, "txtMobileNo").Text = "919820011111";
                    // The mobile filter is applied by the Leave handler, not by typing in the box.
                    Ui.Click(form, "txtMobileNo_Leave");
                    Assert.Equal(new[] { 1003, 1001 }, Ids(form));
                    Get<TextBox>(form, "txtMobileNo").Text = "";
                    Ui.Click(form, "txtMobileNo_Leave");
                    // Clearing the number and leaving the box again brings back the organisation's
                    // 6 messages.
                    Assert.Equal("6", Get<Label>(form, "lblTotal").Text);

                    April(form, "ScheduleTime");
                    Tick(form, "InsertTime", false);
                    // Only the schedule range is ticked now, and only 1004 has a schedule time in
                    // April.
                    Assert.Equal(new[] { 1004 }, Ids(form)); // scheduled for 20 April
                    // Times in the grid are written as dd-MM-yyyy HH:mm:ss.
                    Assert.Equal("20-04-2024 10:00:00", Row(form, 1004).Cells[CS.ScheduleTime].Value);
                    April(form, "SentTime");
                    Tick(form, "ScheduleTime", false);
                    Assert.Equal(new[] { 1005, 1003, 1001 }, Ids(form));
                    // No dialog was raised anywhere in the run.
                    Assert.Empty(Ui.Messages);
                }));
        }

        [Fact]
        public void ResendSetsTheSelectedUnscheduledMessagesToPending()
        {
            using (var hosts = new Hosts(tally: false))
                Ui.Run(() =>
                {
                    var form = Open();
                    Org(form, "60001234567");
                    April(form);
                    Assert.True((bool)Row(form, 1002).Cells[CS.Select].Value); // failed: selected to begin with
                    Click(form, 1004); // already pending: not resent
                    // Both 1002 and 1004 are selected, yet the confirm below counts 1, because
                    // only the failed 1002 qualifies for resend.
                    Assert.Equal("2", Get<Label>(form, "lblSelected").Text);
                    Ui.Click(form, "btnResend_Click");
                    // Ui.Messages records each dialog as its kind, a colon and its text, in the
                    // order shown.
                    Assert.Equal(new[] { "Confirm: Are you sure to Resend 1 Message(s)?", "Success: 1 of 1 Message(s) changed." }, Ui.Messages);
                    Assert.Equal((int)eWhatsAppStatus.Pending, StubStatus(hosts, 1002));
                    Assert.Equal("Pending", Row(form, 1002).Cells[CS.Status].Value);
                    // The Select box is cleared once the message is no longer failed.
                    Assert.False((bool)Row(form, 1002).Cells[CS.Select].Value);
                });
        }

        [Fact]
        public void SkipSetsOnlyTheSelectedScheduledMessagesToSkipped()
        {
            using (var hosts = new Hosts(tally: false))
                Ui.Run(() =>
                {
                    var form = Open();
                    Org(form, "60001234567");
                    April(form);
                    // Selects the pending, scheduled 1004.
                    Click(form, 1004);
                    Click(form, 1001); // sent: not skipped
                    Ui.Click(form, "btnSkip_Click");
                    Assert.Equal(new[] { "Confirm: Are you sure to Skip 1 Message(s)?", "Success: 1 of 1 Message(s) changed." }, Ui.Messages);
                    Assert.Equal((int)eWhatsAppStatus.Skip, StubStatus(hosts, 1004));
                    // The sent 1001 was selected too, but it keeps its status.
                    Assert.Equal((int)eWhatsAppStatus.SentSuccess, StubStatus(hosts, 1001));
                    Assert.Equal("Skipped", Row(form, 1004).Cells[CS.Status].Value);
                });
        }

        [Fact]
        public void ExportWritesTheWholeFilteredLogNotOnlyThePage()
        {
            // A fresh folder per run keeps one run's WhatsApp_Log.xls from being read by another.
            string folder = Path.Combine(Path.GetTempPath(), "walog_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            List<JObject> given = null;
            try
            {
                using (var hosts = new Hosts(tally: false))
                    Paged(hosts, 4, () => Ui.Run(() =>
                    {
                        // Ui.Folder supplies the folder the export is written to.
                        Ui.Folder = folder;
                        var form = Open();
                        var status = Get<ComboBox>(form, "cmbWAStatus");
                        Assert.Equal(new[] { "--All WhatsAppStatus--", "Pending", "Sent", "Failed", "Skipped", "Inactive" }, status.Items.Cast<object>().Select(status.GetItemText));
                        Org(form, "60001234567");
                        April(form);
                        // The page shows 4 of the organisation's 6 messages.
                        Assert.Equal(4, Ids(form).Count);
                        Ui.Click(form, "btnExport_Click");
                        Assert.Single(Ui.Messages, m => m.StartsWith("Export Successfully: File saved to : "));
                        // Captured while hosts is alive, so the expected rows can be compared
                        // after the web host is disposed.
                        given = Get<List<JObject>>(hosts.Web, "waLog").Where(r => (string)r["OrganizationId"] == "60001234567").ToList();
                    }));
                string[] lines = File.ReadAllLines(Path.Combine(folder, "WhatsApp_Log.xls")).Where(l => l != "").ToArray();
                string[] head = lines[0].Split('\t');
                // One header line plus 6 rows: the whole filtered log, not only the page of 4.
                Assert.Equal(7, lines.Length);
                // The message id column is left out of the export.
                Assert.DoesNotContain(CS.ZohoWhatsAppMsgId, head);
                // Each row as the stand-in gave it: module and status by name, the times as dd-MM-yyyy HH:mm:ss (LastUpdateTime,
                // a "date" column to ZU.ListToDatatable, re-read in the current culture and kept as its day).
                Func<JObject, string, string> time = (r, f) => r[f].Type == JTokenType.Null ? "" : DateTime.Parse((string)r[f]).ToString(f == CS.LastUpdateTime ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm:ss");
                var expected = given.Select(r => new[] { (string)r["NotificationText"], ((eModule)(int)r["eModule"]).GetDescription(), ((eWhatsAppStatus)(int)r["eWhatsAppStatus"]).GetDescription(),
                    time(r, CS.InsertTime), time(r, CS.LastUpdateTime), time(r, CS.SentTime), time(r, CS.ScheduleTime) });
                // Columns are found by header name; a missing one gives -1 and then null cells, so
                // the comparison fails instead of throwing on an index.
                var columns = new[] { CS.NotificationText, CS.Module, CS.Status, CS.InsertTime, CS.LastUpdateTime, CS.SentTime, CS.ScheduleTime }.Select(c => Array.IndexOf(head, c)).ToArray();
                var written = lines.Skip(1).Select(l => l.Split('\t')).Select(cells => columns.Select(i => i < 0 ? null : cells[i]).ToArray());
                // Both sides are sorted by notification text, so the row order of the file is not
                // checked.
                Assert.Equal(expected.OrderBy(r => r[0]), written.OrderBy(r => r[0]));
                // A message that was never scheduled exports an empty ScheduleTime, and
                // LastUpdateTime keeps only its day.
                Assert.Contains(new[] { "Dear Sharma Enterprises, invoice INV-000001 of Rs 7,670.00 is attached.", "Invoice", "Sent", "02-04-2024 12:31:05", "02-04-2024", "02-04-2024 12:31:40", "" }, written);
            }
            finally { Ui.Folder = null; Directory.Delete(folder, true); }
        }

        [Fact]
        public void RunOnStartupIsRegisteredKeptAndReadBack()
        {
            using (new Hosts(tally: false))
                Ui.Run(() =>
                {
                    // The null-conditional gives null when the Run key itself is absent.
                    Func<object> runValue = () => Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run")?.GetValue("DALTATRA");
                    var form = Open();
                    var chk = Get<CheckBox>(form, "chkAutoStartupApp");
                    Assert.False(chk.Checked);
                    // Setting Checked stores "true" in the system value and writes the quoted
                    // executable path under the DALTATRA name.
                    chk.Checked = true;
                    Assert.Equal("true", AppHelper.GetSysValue(CS.SysAutoStartUpApp));
                    Assert.Equal("\"" + Application.ExecutablePath + "\"", runValue());
                    // The form is closed first, because Open expects exactly one log form.
                    form.Close();
                    form = Open(signIn: false);
                    chk = Get<CheckBox>(form, "chkAutoStartupApp");
                    // The reopened form reads the stored setting back as ticked.
                    Assert.True(chk.Checked);
                    chk.Checked = false;
                    Assert.Equal("false", AppHelper.GetSysValue(CS.SysAutoStartUpApp));
                    // Unticking removes the Run value as well as storing "false".
                    Assert.Null(runValue());
                });
        }

        [Fact]
        public void ABrowserDownloadIsSavedToTheUsersDownloadsFolder()
        {
            // Mono reads HOME once per process, so the download goes to the user's own Downloads folder under a name of its own.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            // A unique file name keeps this test from overwriting a real file in the user's
            // Downloads folder.
            string name = "WhatsApp_Log_" + Guid.NewGuid().ToString("N") + ".json", saved = Path.Combine(downloads, name);
            // Remembered so the folder is removed afterwards only if this test created it.
            bool hadFolder = Directory.Exists(downloads);
            try
            {
                using (new Hosts(tally: false))
                    Ui.Run(() =>
                    {
                        Open();
                        // Asks the web host for client 101's April log as an export and saves it
                        // under the given name.
                        var item = Program.objMDIFrmBase.objBrowser.Download(BU.AddOnURL + "API/WhatsApp/WhatsApp.aspx?CF=4&ClientId=101&FromDate=01-04-2024&ToDate=30-04-2024&IsExport=True", name);
                        Assert.True(item.IsComplete);
                        Assert.Equal(saved, item.FullPath);
                    });
                // The file is read after hosts is disposed, so it must already be on disk.
                Assert.Contains("Sharma Enterprises", File.ReadAllText(saved));
            }
            finally
            {
                File.Delete(saved);
                // Directory.Delete without recursion removes the folder only when it is empty.
                if (!hadFolder && Directory.Exists(downloads)) Directory.Delete(downloads);
            }
        }

        [Fact]
        public void AMobileNumberTooShortIsRefused()
        {
            using (new Hosts(tally: false))
                Ui.Run(() =>
                {
                    var form = Open();
                    April(form);
                    Assert.Equal(8, Ids(form).Count);
                    // Nine digits, one short of the ten in the earlier filter's local number.
                    Get<TextBox>(form, "txtMobileNo").Text = "982001111";
                    Ui.Click(form, "txtMobileNo_Leave");
                    Assert.Equal("Please Enter Valid Mobile.", Get<Label>(form, "lblMsg").Text);
                    // The refusal hides the grid and resets the total to 0 instead of keeping the
                    // 8 rows.
                    Assert.Empty(Ids(form));
                    Assert.Equal("0", Get<Label>(form, "lblTotal").Text);
                });
        }

        [Fact]
        public void WithNoDateBoxTickedNothingIsAskedOrExported()
        {
            using (new Hosts(tally: false))
                Ui.Run(() =>
                {
                    Ui.Folder = Path.GetTempPath();
                    var form = Open();
                    April(form);
                    // Clearing the only ticked box leaves no date range at all.
                    Tick(form, "InsertTime", false);
                    const string msg = "Please Checked atleast one of Insert Date, Schedule Date or Sent Date.";
                    // The form shows the warning in its label and runs no search.
                    Assert.Equal(msg, Get<Label>(form, "lblMsg").Text);
                    Assert.Empty(Ids(form));
                    Ui.Click(form, "btnExport_Click");
                    // Export gives the same warning as an error dialog and writes nothing.
                    Assert.Equal(new[] { "Error: " + msg }, Ui.Messages);
                    Ui.Folder = null;
                });
        }
    }
}
