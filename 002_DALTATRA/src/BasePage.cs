using System.Drawing;
using System.Windows.Forms;

namespace DALTATRA
{
    /// <summary>
    /// Base of the working forms: a success and a failure message label, both child controls of
    /// the form (the forms' designers place them and reorder them).
    /// </summary>
    public class BasePage : Form
    {
        protected Label lblSuccessMsg;
        protected Label lblFailureMsg;

        public BasePage()
        {
            this.lblSuccessMsg = new Label();
            this.lblFailureMsg = new Label();
            this.SuspendLayout();
            // 
            // lblSuccessMsg
            // 
            this.lblSuccessMsg.AutoSize = true;
            this.lblSuccessMsg.ForeColor = Color.Green;
            this.lblSuccessMsg.Location = new Point(16, 0);
            this.lblSuccessMsg.Name = "lblSuccessMsg";
            this.lblSuccessMsg.Text = "";
            // 
            // lblFailureMsg
            // 
            this.lblFailureMsg.AutoSize = true;
            this.lblFailureMsg.ForeColor = Color.Red;
            this.lblFailureMsg.Location = new Point(16, 0);
            this.lblFailureMsg.Name = "lblFailureMsg";
            this.lblFailureMsg.Text = "";
            // 
            // BasePage
            // 
            this.Controls.Add(this.lblSuccessMsg);
            this.Controls.Add(this.lblFailureMsg);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
