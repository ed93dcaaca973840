/*
 * Sign-in runs in two steps on the UI thread. First SignIn turns the typed user name and password
 * into a client id through the web service. Then LoadSession fills AppHelper's static session
 * fields, which the rest of the program reads. The Remember Me values are saved as soon as SignIn
 * succeeds, even if LoadSession then fails. The splash is closed on Load or before MDIMain opens,
 * whichever comes first. This form then stays alive, hidden behind MDIMain, until MDIMain's
 * FormClosed handler closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALDENO;
using Utility;
using TU = DALTATRA.AppHelper;

namespace DALTATRA
{
    /// <summary>
    /// Start-up form: signs the user in with the product web service, loads the session (Zoho
    /// token, organisations, Tally port, ZB to Tally options) and opens MDIMain.
    /// </summary>
    public class FrmLogin : Form
    {
        /// <summary>
        /// Set from the first command-line argument; true asks the web service for a newer version.
        /// </summary>
        public bool IsCheckVersionUpdate = false;

        /// <summary>
        /// The splash shown by Program.Main; closed once this form is up.
        /// </summary>
        public FrmLoadingApplication objFrmLoadingApplication;

        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private CheckBox chkRememberMe;
        private Button btnLogin;
        private Button btnCancel;

        public FrmLogin()
        {
            InitializeComponent();
            // The hosts come from SysConfig.xml before anything calls them.
            TU.SetHostsFromSysConfig();
        }

        private void InitializeComponent()
        {
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.chkRememberMe = new CheckBox();
            this.btnLogin = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new Point(20, 25);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "User Name";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new Point(110, 22);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(200, 22);
            this.txtUserName.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(20, 60);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(110, 57);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(200, 22);
            this.txtPassword.TabIndex = 3;
            // 
            // chkRememberMe
            // 
            this.chkRememberMe.AutoSize = true;
            this.chkRememberMe.Location = new Point(110, 90);
            this.chkRememberMe.Name = "chkRememberMe";
            this.chkRememberMe.TabIndex = 4;
            this.chkRememberMe.Text = "Remember Me";
            this.chkRememberMe.UseVisualStyleBackColor = true;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new Point(110, 120);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(95, 30);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(215, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(95, 30);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // FrmLogin
            // 
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(340, 170);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkRememberMe);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Trebuchet MS", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.Load += new EventHandler(this.FrmLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FrmLogin_Load(object sender, EventArgs e)
        {
            // A SysRememberMe value that Convert.ToBoolean cannot read throws, and the box is left
            // unchecked, so no saved name or password is filled in.
            try { chkRememberMe.Checked = Convert.ToBoolean(TU.GetSysValue(CS.SysRememberMe)); } catch { chkRememberMe.Checked = false; }
            if (chkRememberMe.Checked)
            {
                txtUserName.Text = TU.GetSysValue(CS.SysUserName);
                txtPassword.Text = TU.GetSysValue(CS.SysPassword);
            }

            bool IsUpdate = false;
            // The version check runs only when IsCheckVersionUpdate was set. A check that throws
            // is logged and counts as no update, so start-up goes on.
            if (IsCheckVersionUpdate)
            {
                try
                {
                    IsUpdate = ZU.IsUpdateZtoTallyApp(Program.CurrentVersion);
                }
                catch (Exception ex)
                {
                    FileWriteD.Error("IsUpdateZtoTallyApp", "FrmLogin", ex);
                }
            }

            // The topmost splash is closed before any message box, so the box is not covered by
            // it. Activate then brings the login form to the front.
            CloseLoadingApplication();
            if (IsUpdate)
                MessageBox.Show("A newer version of this application is available (this is " + Program.CurrentVersion + "). Please update it.", "Update Available", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Activate();
        }

        private void CloseLoadingApplication()
        {
            // A null or already disposed splash is left alone, so both Load and a successful login
            // can call this.
            if (objFrmLoadingApplication != null && !objFrmLoadingApplication.IsDisposed)
                objFrmLoadingApplication.Close();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The user name is trimmed, but the password is taken exactly as typed, so leading or
            // trailing spaces stay part of it.
            string UserName = txtUserName.Text.Trim();
            string Password = txtPassword.Text;
            if (Validation.zIsNullOrEmpty(UserName))
            {
                MessageBox.Show("Please Enter User Name.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtUserName.Focus();
                return;
            }
            if (Validation.zIsNullOrEmpty(Password))
            {
                MessageBox.Show("Please Enter Password.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtPassword.Focus();
                return;
            }

            // The wait cursor covers both network steps. Each exit below puts the default cursor
            // back before any message is shown.
            Cursor = Cursors.WaitCursor;
            string ErrorMsg = "";
            // Null means the sign-in failed, and ErrorMsg then holds the service's message or a
            // connection message to show.
            int? ClientId = SignIn(UserName, Password, ref ErrorMsg);
            if (!ClientId.HasValue)
            {
                Cursor = Cursors.Default;
                MessageBox.Show(ErrorMsg, "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtPassword.Focus();
                return;
            }

            // Remember Me keeps the user name and password in SysConfig.xml (encrypted, as every
            // setting there); without it they are cleared.
            TU.SetSysValue(CS.SysRememberMe, chkRememberMe.Checked.ToString().ToLower());
            // With Remember Me off, the saved name and password are overwritten with empty text,
            // so nothing is left to fill in on the next start.
            TU.SetSysValue(CS.SysUserName, chkRememberMe.Checked ? UserName : "");
            TU.SetSysValue(CS.SysPassword, chkRememberMe.Checked ? Password : "");

            // This runs after the Remember Me values are saved, so a session that fails to load
            // still keeps them, and the form stays open for another try.
            bool IsLoaded = LoadSession(ClientId, ref ErrorMsg);
            Cursor = Cursors.Default;
            if (!IsLoaded)
            {
                MessageBox.Show(ErrorMsg, "Login", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CloseLoadingApplication();
            // MDIMain is stored in Program.objMDIFrmBase before it is shown, and its FormClosed is
            // wired to this form.
            MDIMain objMDIMain = new MDIMain();
            Program.objMDIFrmBase = objMDIMain;
            objMDIMain.FormClosed += new FormClosedEventHandler(this.MDIMain_FormClosed);
            Hide();
            objMDIMain.Show();
        }

        private void MDIMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This is the form Application.Run waits on, so closing it ends the program.
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks the product web service (CFBOL.aspx, CF=5) whether the user name and password are
        /// right. Returns the user's client id, or null with ErrorMsg set.
        /// </summary>
        public static int? SignIn(string UserName, string Password, ref string ErrorMsg)
        {
            try
            {
                string URLApi = ZALDENO.BU.AddOnURL + "API/ZOHO/CFBOL.aspx?";
                // Each query name and value goes through CC.Encrypt separately, and the pairs are
                // joined with & after the ?.
                URLApi += CC.Encrypt(CS.CF) + "=" + CC.Encrypt("5") + "&" + CC.Encrypt(CS.UserName) + "=" + CC.Encrypt(UserName) + "&" + CC.Encrypt(CS.Password) + "=" + CC.Encrypt(Password);
                ZOHOBOLComm objResponse = JU.zDeserializeJSON<ZOHOBOLComm>(ZALDENO.BU.APICall(URLApi, "GET"));
                // Only a Success equal to CS.success counts. Any other answer with an empty
                // Message gives the generic invalid-credentials text.
                if (objResponse.Success == CS.success)
                    return objResponse.ClientId;
                ErrorMsg = Validation.zIsNullOrEmpty(objResponse.Message) ? "Invalid user name or password" : objResponse.Message;
            }
            catch (Exception ex)
            {
                // Any exception from the call or from reading its JSON is logged and reported as a
                // connection problem.
                FileWriteD.Error("SignIn", "FrmLogin", ex);
                ErrorMsg = "Unable to reach the sign-in service. Please check the internet connection and try again.";
            }
            return null;
        }

        /// <summary>
        /// Sets the session of a signed-in client: Zoho app, Tally port, Zoho token, organisations
        /// and branches, the ZB to Tally expense and account options and the developer mode. False
        /// (with ErrorMsg) when no token or no organisation can be had.
        /// </summary>
        public static bool LoadSession(int? ClientId, ref string ErrorMsg)
        {
            // The client id is stored first because the token request below passes it.
            TU.LoginClientId = ClientId;
            // A SysZohoApp value that Convert.ToInt32 cannot read keeps the current ZohoApp, which
            // starts as Zoho Books.
            try { TU.ZohoApp = (eZohoApp)Convert.ToInt32(TU.GetSysValue(CS.SysZohoApp)); } catch { }
            TU.PortNo = TU.GetSysValue(CS.SysPort);

            // The token is fetched only after ZohoApp is read, because it is that app's token. An
            // empty token ends the session load before any organisation call.
            TU.ZAuthToken = ZU.GetAuthToken(TU.ZohoApp, TU.LoginClientId);
            if (Validation.zIsNullOrEmpty(TU.ZAuthToken))
            {
                ErrorMsg = "Unable to get the " + TU.GetZohoAPITitle() + " authorization of this user.";
                return false;
            }

            // GetOrgAuth's Zoho calls use the token just stored in ZAuthToken, so it must come
            // after the token step.
            TU.objOrgAuth = GetOrgAuth();
            if (TU.objOrgAuth.lstZohoOrganization.Count == 0)
            {
                ErrorMsg = "No organization found in " + TU.GetZohoAPITitle() + " for this user.";
                return false;
            }

            // The ZB to Tally options FrmZBtoTally's load does not read itself; a missing or
            // unreadable value keeps the current one.
            try { TU.ZBtoTallyExpenseAs = (eZBtoTallyExpenseAs)Convert.ToInt32(TU.GetSysValue(CS.SysExpenseAs)); } catch { }
            try { TU.ZBtoTallySalesAccountAs = (eZBtoTallyAccountAs)Convert.ToInt32(TU.GetSysValue(CS.SysSalesAccountAs)); } catch { }
            try { TU.ZBtoTallyPurchaseAccountAs = (eZBtoTallyAccountAs)Convert.ToInt32(TU.GetSysValue(CS.SysPurchaseAccountAs)); } catch { }

            TU.IsDevelopeMode = TU.CheckDevelopeMode();
            return true;
        }

        /// <summary>
        /// The organisations of the signed-in user in Zoho, and the branches of each.
        /// </summary>
        private static OrgAuth GetOrgAuth()
        {
            OrgAuth objOrgAuth = new OrgAuth();
            // The organisation list is asked for with an empty organisation id, PageNo 0 so every
            // page is walked, and 5000 records per page.
            ZALDENO.ZOHO.OrganizationList objOrganizationList = ZU.GetList<ZALDENO.ZOHO.OrganizationList>(new ZALDENO.ZOHO.ZPara(), "", false, "FrmLogin", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
            // An answer without organizations gives an empty OrgAuth, which LoadSession reports as
            // no organisation found.
            if (objOrganizationList.organizations == null)
                return objOrgAuth;

            foreach (ZALDENO.ZOHO.Organization objOrganization in objOrganizationList.organizations)
            {
                objOrgAuth.lstZohoOrganization.Add(new ZohoOrganization() { OrganizationId = objOrganization.organization_id, OrganizationName = objOrganization.name });

                // One branch request is made per organisation, with that organisation's id. An
                // organisation whose answer has no branches still stays in the organisation list.
                ZALDENO.ZOHO.BranchList objBranchList = ZU.GetList<ZALDENO.ZOHO.BranchList>(new ZALDENO.ZOHO.ZPara(), objOrganization.organization_id, false, "FrmLogin", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (objBranchList.branches == null)
                    continue;
                foreach (ZALDENO.ZOHO.Branches objBranch in objBranchList.branches)
                {
                    // Each branch is tagged with its organisation's id, because the branches of
                    // all organisations share one flat list.
                    objBranch.OrganizationId = objOrganization.organization_id;
                    objOrgAuth.lstZohoBranches.Add(objBranch);
                }
            }
            return objOrgAuth;
        }
    }
}
