/*
 * Builds the post-login MDI shell and drives which children are open. The load handler retitles
 * the window and two menu items from TU.GetZohoAPITitle, then opens the portal. ShowChild keeps
 * one instance per form type by reusing the first undisposed child of that type. OpenWebPortal
 * tracks its own plain Form in a field and rebuilds the browser only after that form is disposed.
 * The Window menu lists open children through MdiWindowListItem.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CefSharp.WinForms;
using TU = DALTATRA.AppHelper;

namespace DALTATRA
{
    /// <summary>
    /// Main window after login: its menu opens the working forms as MDI children, and the
    /// product's web portal is shown in a browser child whose downloads go to MyDownLoadFile.
    /// </summary>
    public class MDIMain : Form
    {
        private MenuStrip msMain;
        private ToolStripMenuItem mnuZBtoTally;
        private ToolStripMenuItem mnuTallyToZB;
        private ToolStripMenuItem mnuWhatsAppLog;
        private ToolStripMenuItem mnuWebPortal;
        private ToolStripMenuItem mnuWindow;
        private ToolStripMenuItem mnuExit;

        /// <summary>
        /// Browser on the web portal (BU.AddOnURL), in the frmWebPortal child.
        /// </summary>
        public ChromiumWebBrowser objBrowser;
        /// <summary>
        /// A plain Form has no type of its own for ShowChild to match, so this reference is how the
        /// portal child is found again.
        /// </summary>
        private Form frmWebPortal;

        public MDIMain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.msMain = new MenuStrip();
            this.mnuZBtoTally = new ToolStripMenuItem();
            this.mnuTallyToZB = new ToolStripMenuItem();
            this.mnuWhatsAppLog = new ToolStripMenuItem();
            this.mnuWebPortal = new ToolStripMenuItem();
            this.mnuWindow = new ToolStripMenuItem();
            this.mnuExit = new ToolStripMenuItem();
            this.msMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new ToolStripItem[] { this.mnuZBtoTally, this.mnuTallyToZB, this.mnuWhatsAppLog, this.mnuWebPortal, this.mnuWindow, this.mnuExit });
            this.msMain.Location = new Point(0, 0);
            this.msMain.MdiWindowListItem = this.mnuWindow;
            this.msMain.Name = "msMain";
            this.msMain.TabIndex = 0;
            // 
            // mnuZBtoTally
            // 
            this.mnuZBtoTally.Name = "mnuZBtoTally";
            this.mnuZBtoTally.Text = "ZB to Tally";
            this.mnuZBtoTally.Click += new EventHandler(this.mnuZBtoTally_Click);
            // 
            // mnuTallyToZB
            // 
            this.mnuTallyToZB.Name = "mnuTallyToZB";
            this.mnuTallyToZB.Text = "Tally to ZB";
            this.mnuTallyToZB.Click += new EventHandler(this.mnuTallyToZB_Click);
            // 
            // mnuWhatsAppLog
            // 
            this.mnuWhatsAppLog.Name = "mnuWhatsAppLog";
            this.mnuWhatsAppLog.Text = "WhatsApp Log";
            this.mnuWhatsAppLog.Click += new EventHandler(this.mnuWhatsAppLog_Click);
            // 
            // mnuWebPortal
            // 
            this.mnuWebPortal.Name = "mnuWebPortal";
            this.mnuWebPortal.Text = "Web Portal";
            this.mnuWebPortal.Click += new EventHandler(this.mnuWebPortal_Click);
            // 
            // mnuWindow
            // 
            this.mnuWindow.Name = "mnuWindow";
            this.mnuWindow.Text = "Window";
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // MDIMain
            // 
            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.msMain);
            this.Font = new Font("Trebuchet MS", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.msMain;
            this.Name = "MDIMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Tally Connector";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.MDIMain_Load);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void MDIMain_Load(object sender, EventArgs e)
        {
            // Fetched on each load; until this runs, the menu items show the designer text such as
            // "ZB to Tally".
            string ZohoAPITitle = TU.GetZohoAPITitle();
            Text = ZohoAPITitle + " - Tally Connector";
            mnuZBtoTally.Text = ZohoAPITitle + " to Tally";
            mnuTallyToZB.Text = "Tally to " + ZohoAPITitle;
            // Runs after the titles are set, so the portal opens on every startup.
            OpenWebPortal();
        }

        /// <summary>
        /// Shows the open child of type T, or opens a new one.
        /// </summary>
        private void ShowChild<T>() where T : Form, new()
        {
            // The match uses the runtime type, so a subclass of T would also count. Disposed forms
            // are skipped, so a closed window is recreated rather than activated.
            Form objChild = MdiChildren.Where(o => o is T && !o.IsDisposed).FirstOrDefault();
            if (objChild == null)
            {
                objChild = new T();
                // Set before Show so the child opens inside this window, not as a top-level form.
                objChild.MdiParent = this;
                objChild.Show();
            }
            else
                objChild.Activate();
        }

        private void OpenWebPortal()
        {
            // The field is null before the first open and disposed after the user closes the
            // portal; either case builds a new browser and form.
            if (frmWebPortal == null || frmWebPortal.IsDisposed)
            {
                objBrowser = new ChromiumWebBrowser(ZALDENO.BU.AddOnURL);
                objBrowser.Dock = DockStyle.Fill;
                objBrowser.DownloadHandler = new MyDownLoadFile();

                frmWebPortal = new Form();
                frmWebPortal.Text = "Web Portal";
                frmWebPortal.MdiParent = this;
                frmWebPortal.Controls.Add(objBrowser);
                frmWebPortal.WindowState = FormWindowState.Maximized;
                frmWebPortal.Show();
            }
            else
                frmWebPortal.Activate();
        }

        private void mnuZBtoTally_Click(object sender, EventArgs e)
        {
            ShowChild<FrmZBtoTally>();
        }

        private void mnuTallyToZB_Click(object sender, EventArgs e)
        {
            ShowChild<frmTallyToZB>();
        }

        private void mnuWhatsAppLog_Click(object sender, EventArgs e)
        {
            ShowChild<FrmWAViewLog>();
        }

        private void mnuWebPortal_Click(object sender, EventArgs e)
        {
            OpenWebPortal();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Closing the MDI parent also closes every open child.
            Close();
        }
    }
}
