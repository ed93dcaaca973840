/*
 * Borderless splash of 400 by 250 pixels, kept on top, centred and out of the taskbar. When it
 * loads, its picture box fills the form with the loading image from the program's Images folder,
 * stretched to fit.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TU = DALTATRA.AppHelper;

namespace DALTATRA
{
    /// <summary>
    /// Splash shown while the program starts; the login form closes it.
    /// </summary>
    public class FrmLoadingApplication : Form
    {
        private PictureBox pbLoading;

        public FrmLoadingApplication()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pbLoading = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pbLoading
            // 
            this.pbLoading.Dock = DockStyle.Fill;
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbLoading.TabStop = false;
            // 
            // FrmLoadingApplication
            // 
            this.ClientSize = new Size(400, 250);
            this.Controls.Add(this.pbLoading);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmLoadingApplication";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Loading";
            this.TopMost = true;
            this.Load += new EventHandler(this.FrmLoadingApplication_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            this.ResumeLayout(false);
        }

        private void FrmLoadingApplication_Load(object sender, EventArgs e)
        {
            // Program.CheckAllFiles has made sure the picture is there.
            pbLoading.Image = Image.FromFile(Path.Combine(TU.GetExecutablePath(), "Images", "loading.jpg"));
        }
    }
}
