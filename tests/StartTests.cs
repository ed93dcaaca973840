/*
 * Drives the WinForms sign-in end to end inside a Hosts scope. Each test body runs through Ui.Run,
 * which supplies an STA thread and answers and records message boxes. A correct sign-in must open
 * the main MDI window, whose menu handlers are then invoked to open child screens. A wrong
 * password must leave that window unset and show an error message.
 */
using System.Linq;
using System.Windows.Forms;
using DALTATRA;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>Signs in through the login form as a user does (demo / Demo@123: client 101).</summary>
        internal static void SignIn(FrmLogin login, string user = "demo", string password = "Demo@123")
        {
            login.Show();
            // Controls.Find is called with searchAllChildren false, so both text boxes must sit
            // directly on the login form.
            login.Controls.Find("txtUserName", false)[0].Text = user;
            login.Controls.Find("txtPassword", false)[0].Text = password;
            Ui.Click(login, "btnLogin_Click");
        }

        [Fact]
        public void SignInOpensTheMainWindowAndItsMenuOpensEachScreen()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    // The loading form is attached and shown before sign-in in this test only. The
                    // refusal test signs in without one.
                    var login = new FrmLogin { objFrmLoadingApplication = new FrmLoadingApplication() };
                    login.objFrmLoadingApplication.Show();
                    SignIn(login);
                    // Ui records every message box it answers, so an empty list means sign-in
                    // raised none.
                    Assert.Empty(Ui.Messages);
                    Assert.NotNull(Program.objMDIFrmBase);
                    Assert.Equal(101, AppHelper.LoginClientId);
                    Assert.Contains(AppHelper.objOrgAuth.lstZohoOrganization, o => o.OrganizationId == "60001234567");
                    // Each handler is invoked by reflection with the form as sender and
                    // EventArgs.Empty, as its menu item would call it.
                    foreach (string menu in new[] { "mnuZBtoTally_Click", "mnuTallyToZB_Click", "mnuWhatsAppLog_Click" })
                        Ui.Click(Program.objMDIFrmBase, menu);
                    var children = Program.objMDIFrmBase.MdiChildren.Select(f => f.GetType().Name).ToList();
                    Assert.Contains("FrmZBtoTally", children);
                    Assert.Contains("frmTallyToZB", children);
                    Assert.Contains("FrmWAViewLog", children);
                });
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (new Hosts(tally: false, zoho: false))
                Ui.Run(() =>
                {
                    // objMDIFrmBase is static and may still hold the other test's window, so it is
                    // cleared to make the null check below mean that this sign-in opened nothing.
                    Program.objMDIFrmBase = null;
                    var login = new FrmLogin();
                    SignIn(login, "demo", "wrong");
                    Assert.Null(Program.objMDIFrmBase);
                    // Messages are stored as "caption: text", so the check looks for a substring.
                    Assert.Contains(Ui.Messages, m => m.Contains("Invalid user name or password"));
                });
        }
    }
}
