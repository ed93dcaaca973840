namespace DALTATRA
{
    partial class FrmZBtoTally
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmZBtoTally));
            this.dgvInvoice = new System.Windows.Forms.DataGridView();
            this.lblSelected = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbTallyStatus = new System.Windows.Forms.ComboBox();
            this.cmbActionInTally = new System.Windows.Forms.ComboBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnExportToTally = new System.Windows.Forms.Button();
            this.btnImportFromZB = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dtpToDate = new System.Windows.Forms.DateTimePicker();
            this.dtpFromDate = new System.Windows.Forms.DateTimePicker();
            this.pbImported = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkCheckActioninTally = new System.Windows.Forms.CheckBox();
            this.chkFundTrans = new System.Windows.Forms.CheckBox();
            this.cmbBranch = new System.Windows.Forms.ComboBox();
            this.chkOther = new System.Windows.Forms.CheckBox();
            this.chkExpenses = new System.Windows.Forms.CheckBox();
            this.chkJournals = new System.Windows.Forms.CheckBox();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.chkDebitNote = new System.Windows.Forms.CheckBox();
            this.chkPurchase = new System.Windows.Forms.CheckBox();
            this.chkSales = new System.Windows.Forms.CheckBox();
            this.chkVendorCredit = new System.Windows.Forms.CheckBox();
            this.chkCreditNote = new System.Windows.Forms.CheckBox();
            this.chkPayment = new System.Windows.Forms.CheckBox();
            this.chkReceipt = new System.Windows.Forms.CheckBox();
            this.rbtnModificationDate = new System.Windows.Forms.RadioButton();
            this.rbtnVoucherDate = new System.Windows.Forms.RadioButton();
            this.chkBill = new System.Windows.Forms.CheckBox();
            this.chkInvoice = new System.Windows.Forms.CheckBox();
            this.cmbOrg = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnExportToExcel = new System.Windows.Forms.Button();
            this.btnExportToXml = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.chkFundTransSelection = new System.Windows.Forms.CheckBox();
            this.chkExpensesSelection = new System.Windows.Forms.CheckBox();
            this.chkJournalsSelection = new System.Windows.Forms.CheckBox();
            this.chkDebitNoteSelection = new System.Windows.Forms.CheckBox();
            this.chkZBStatus = new System.Windows.Forms.CheckBox();
            this.cblZohoStatus = new System.Windows.Forms.CheckedListBox();
            this.chkVendorCreditSelection = new System.Windows.Forms.CheckBox();
            this.chkCreditNoteSelection = new System.Windows.Forms.CheckBox();
            this.chkPaymentSelection = new System.Windows.Forms.CheckBox();
            this.chkReceiptSelection = new System.Windows.Forms.CheckBox();
            this.chkBillSelection = new System.Windows.Forms.CheckBox();
            this.chkInvoiceSelection = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tmrMaximizeForm = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInvoice)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSuccessMsg
            // 
            this.lblSuccessMsg.Location = new System.Drawing.Point(16, 0);
            this.lblSuccessMsg.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            // 
            // lblFailureMsg
            // 
            this.lblFailureMsg.Location = new System.Drawing.Point(17, -1);
            this.lblFailureMsg.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            // 
            // dgvInvoice
            // 
            this.dgvInvoice.AllowUserToAddRows = false;
            this.dgvInvoice.AllowUserToDeleteRows = false;
            this.dgvInvoice.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            this.dgvInvoice.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvInvoice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvInvoice.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dgvInvoice.BackgroundColor = System.Drawing.SystemColors.ActiveCaption;
            this.dgvInvoice.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInvoice.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvInvoice.Location = new System.Drawing.Point(291, 6);
            this.dgvInvoice.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dgvInvoice.Name = "dgvInvoice";
            this.dgvInvoice.RowHeadersVisible = false;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvInvoice.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvInvoice.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvInvoice.Size = new System.Drawing.Size(1033, 628);
            this.dgvInvoice.TabIndex = 12;
            this.dgvInvoice.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvInvoice_CellClick);
            this.dgvInvoice.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvInvoice_ColumnHeaderMouseClick);
            this.dgvInvoice.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvInvoice_DataError);
            this.dgvInvoice.Sorted += new System.EventHandler(this.dgvInvoice_Sorted);
            // 
            // lblSelected
            // 
            this.lblSelected.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSelected.AutoSize = true;
            this.lblSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelected.Location = new System.Drawing.Point(199, 36);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(28, 13);
            this.lblSelected.TabIndex = 14;
            this.lblSelected.Text = "000";
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(147, 35);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 16);
            this.label8.TabIndex = 13;
            this.label8.Text = "Selected:";
            // 
            // lblTotal
            // 
            this.lblTotal.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTotal.AutoSize = true;
            this.lblTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.Location = new System.Drawing.Point(84, 37);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(28, 13);
            this.lblTotal.TabIndex = 12;
            this.lblTotal.Text = "000";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(47, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 16);
            this.label5.TabIndex = 11;
            this.label5.Text = "Total:";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 242);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Tally Action:";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 214);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 16);
            this.label4.TabIndex = 9;
            this.label4.Text = "Tally Status:";
            // 
            // cmbTallyStatus
            // 
            this.cmbTallyStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbTallyStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTallyStatus.FormattingEnabled = true;
            this.cmbTallyStatus.Items.AddRange(new object[] {
            "All"});
            this.cmbTallyStatus.Location = new System.Drawing.Point(82, 211);
            this.cmbTallyStatus.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbTallyStatus.Name = "cmbTallyStatus";
            this.cmbTallyStatus.Size = new System.Drawing.Size(187, 24);
            this.cmbTallyStatus.TabIndex = 8;
            this.cmbTallyStatus.SelectedIndexChanged += new System.EventHandler(this.cmbTallyStatus_SelectedIndexChanged);
            // 
            // cmbActionInTally
            // 
            this.cmbActionInTally.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbActionInTally.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbActionInTally.FormattingEnabled = true;
            this.cmbActionInTally.Items.AddRange(new object[] {
            "All",
            "Alter",
            "Create"});
            this.cmbActionInTally.Location = new System.Drawing.Point(82, 240);
            this.cmbActionInTally.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbActionInTally.Name = "cmbActionInTally";
            this.cmbActionInTally.Size = new System.Drawing.Size(187, 24);
            this.cmbActionInTally.TabIndex = 7;
            this.cmbActionInTally.SelectedIndexChanged += new System.EventHandler(this.cmbActionInTally_SelectedIndexChanged);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(13, 51);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(253, 16);
            this.lblMessage.TabIndex = 6;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lblMessage, "Base Currency Adjustment\r\nCard Payment\r\nDeposit From Other Account\r\nInterest Income\r\nOwner\'s Contribution\r\nOther Income\r\nOwner Drawings\r\nTransfer Fund");
            // 
            // btnExportToTally
            // 
            this.btnExportToTally.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExportToTally.Location = new System.Drawing.Point(3, 268);
            this.btnExportToTally.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExportToTally.Name = "btnExportToTally";
            this.btnExportToTally.Size = new System.Drawing.Size(92, 25);
            this.btnExportToTally.TabIndex = 5;
            this.btnExportToTally.Text = "Export To Tally";
            this.btnExportToTally.UseVisualStyleBackColor = true;
            this.btnExportToTally.Click += new System.EventHandler(this.btnExportToTally_Click);
            // 
            // btnImportFromZB
            // 
            this.btnImportFromZB.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnImportFromZB.Location = new System.Drawing.Point(160, 237);
            this.btnImportFromZB.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnImportFromZB.Name = "btnImportFromZB";
            this.btnImportFromZB.Size = new System.Drawing.Size(98, 27);
            this.btnImportFromZB.TabIndex = 4;
            this.btnImportFromZB.Text = "Import From ZB";
            this.btnImportFromZB.UseVisualStyleBackColor = true;
            this.btnImportFromZB.Click += new System.EventHandler(this.btnImportFromZB_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(142, 213);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "To";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 213);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "From";
            // 
            // dtpToDate
            // 
            this.dtpToDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dtpToDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpToDate.Location = new System.Drawing.Point(162, 209);
            this.dtpToDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new System.Drawing.Size(93, 20);
            this.dtpToDate.TabIndex = 1;
            this.dtpToDate.ValueChanged += new System.EventHandler(this.dtpToDate_ValueChanged);
            // 
            // dtpFromDate
            // 
            this.dtpFromDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dtpFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFromDate.Location = new System.Drawing.Point(47, 209);
            this.dtpFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new System.Drawing.Size(93, 20);
            this.dtpFromDate.TabIndex = 0;
            this.dtpFromDate.ValueChanged += new System.EventHandler(this.dtpFromDate_ValueChanged);
            // 
            // pbImported
            // 
            this.pbImported.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbImported.Location = new System.Drawing.Point(291, 642);
            this.pbImported.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbImported.MarqueeAnimationSpeed = 10;
            this.pbImported.Name = "pbImported";
            this.pbImported.Size = new System.Drawing.Size(1033, 11);
            this.pbImported.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbImported.TabIndex = 14;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox1.Controls.Add(this.chkCheckActioninTally);
            this.groupBox1.Controls.Add(this.chkFundTrans);
            this.groupBox1.Controls.Add(this.cmbBranch);
            this.groupBox1.Controls.Add(this.chkOther);
            this.groupBox1.Controls.Add(this.chkExpenses);
            this.groupBox1.Controls.Add(this.chkJournals);
            this.groupBox1.Controls.Add(this.txtSearch);
            this.groupBox1.Controls.Add(this.lblSearch);
            this.groupBox1.Controls.Add(this.chkDebitNote);
            this.groupBox1.Controls.Add(this.btnImportFromZB);
            this.groupBox1.Controls.Add(this.chkPurchase);
            this.groupBox1.Controls.Add(this.chkSales);
            this.groupBox1.Controls.Add(this.chkVendorCredit);
            this.groupBox1.Controls.Add(this.chkCreditNote);
            this.groupBox1.Controls.Add(this.chkPayment);
            this.groupBox1.Controls.Add(this.chkReceipt);
            this.groupBox1.Controls.Add(this.rbtnModificationDate);
            this.groupBox1.Controls.Add(this.rbtnVoucherDate);
            this.groupBox1.Controls.Add(this.chkBill);
            this.groupBox1.Controls.Add(this.chkInvoice);
            this.groupBox1.Controls.Add(this.cmbOrg);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.dtpFromDate);
            this.groupBox1.Controls.Add(this.dtpToDate);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(4, 6);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(281, 272);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select To Fetch";
            // 
            // chkCheckActioninTally
            // 
            this.chkCheckActioninTally.AutoSize = true;
            this.chkCheckActioninTally.Location = new System.Drawing.Point(5, 241);
            this.chkCheckActioninTally.Name = "chkCheckActioninTally";
            this.chkCheckActioninTally.Size = new System.Drawing.Size(128, 20);
            this.chkCheckActioninTally.TabIndex = 31;
            this.chkCheckActioninTally.Text = "Check Action in Tally";
            this.chkCheckActioninTally.UseVisualStyleBackColor = true;
            // 
            // chkFundTrans
            // 
            this.chkFundTrans.AutoSize = true;
            this.chkFundTrans.Location = new System.Drawing.Point(199, 88);
            this.chkFundTrans.Name = "chkFundTrans";
            this.chkFundTrans.Size = new System.Drawing.Size(81, 20);
            this.chkFundTrans.TabIndex = 30;
            this.chkFundTrans.Text = "Fund Trans";
            this.toolTip1.SetToolTip(this.chkFundTrans, "Base Currency Adjustment\r\nCard Payment\r\nDeposit From Other Account\r\nInterest Income\r\nOwner\'s Contribution\r\nOther Income\r\nOwner Drawings\r\nTransfer Fund");
            this.chkFundTrans.UseVisualStyleBackColor = true;
            this.chkFundTrans.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // cmbBranch
            // 
            this.cmbBranch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbBranch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBranch.FormattingEnabled = true;
            this.cmbBranch.Location = new System.Drawing.Point(138, 15);
            this.cmbBranch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbBranch.Name = "cmbBranch";
            this.cmbBranch.Size = new System.Drawing.Size(131, 24);
            this.cmbBranch.TabIndex = 29;
            this.cmbBranch.SelectedIndexChanged += new System.EventHandler(this.cmbBranch_SelectedIndexChanged);
            // 
            // chkOther
            // 
            this.chkOther.AutoSize = true;
            this.chkOther.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkOther.Location = new System.Drawing.Point(199, 42);
            this.chkOther.Name = "chkOther";
            this.chkOther.Size = new System.Drawing.Size(59, 22);
            this.chkOther.TabIndex = 28;
            this.chkOther.Text = "Other";
            this.chkOther.UseVisualStyleBackColor = true;
            this.chkOther.CheckedChanged += new System.EventHandler(this.chkOther_CheckedChanged);
            // 
            // chkExpenses
            // 
            this.chkExpenses.AutoSize = true;
            this.chkExpenses.Location = new System.Drawing.Point(101, 132);
            this.chkExpenses.Name = "chkExpenses";
            this.chkExpenses.Size = new System.Drawing.Size(73, 20);
            this.chkExpenses.TabIndex = 27;
            this.chkExpenses.Text = "Expenses";
            this.chkExpenses.UseVisualStyleBackColor = true;
            this.chkExpenses.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkJournals
            // 
            this.chkJournals.AutoSize = true;
            this.chkJournals.Location = new System.Drawing.Point(199, 66);
            this.chkJournals.Name = "chkJournals";
            this.chkJournals.Size = new System.Drawing.Size(68, 20);
            this.chkJournals.TabIndex = 26;
            this.chkJournals.Text = "Journals";
            this.chkJournals.UseVisualStyleBackColor = true;
            this.chkJournals.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(79, 158);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(176, 20);
            this.txtSearch.TabIndex = 25;
            // 
            // lblSearch
            // 
            this.lblSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(35, 161);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(46, 16);
            this.lblSearch.TabIndex = 24;
            this.lblSearch.Text = "Search:";
            // 
            // chkDebitNote
            // 
            this.chkDebitNote.AutoSize = true;
            this.chkDebitNote.Location = new System.Drawing.Point(5, 132);
            this.chkDebitNote.Name = "chkDebitNote";
            this.chkDebitNote.Size = new System.Drawing.Size(81, 20);
            this.chkDebitNote.TabIndex = 23;
            this.chkDebitNote.Text = "Debit Note";
            this.chkDebitNote.UseVisualStyleBackColor = true;
            this.chkDebitNote.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkPurchase
            // 
            this.chkPurchase.AutoSize = true;
            this.chkPurchase.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPurchase.Location = new System.Drawing.Point(101, 42);
            this.chkPurchase.Name = "chkPurchase";
            this.chkPurchase.Size = new System.Drawing.Size(77, 22);
            this.chkPurchase.TabIndex = 22;
            this.chkPurchase.Text = "Purchase";
            this.chkPurchase.UseVisualStyleBackColor = true;
            this.chkPurchase.CheckedChanged += new System.EventHandler(this.chkPurchase_CheckedChanged);
            // 
            // chkSales
            // 
            this.chkSales.AutoSize = true;
            this.chkSales.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSales.Location = new System.Drawing.Point(5, 42);
            this.chkSales.Name = "chkSales";
            this.chkSales.Size = new System.Drawing.Size(55, 22);
            this.chkSales.TabIndex = 21;
            this.chkSales.Text = "Sales";
            this.chkSales.UseVisualStyleBackColor = true;
            this.chkSales.CheckedChanged += new System.EventHandler(this.chkSales_CheckedChanged);
            // 
            // chkVendorCredit
            // 
            this.chkVendorCredit.AutoSize = true;
            this.chkVendorCredit.Location = new System.Drawing.Point(101, 110);
            this.chkVendorCredit.Name = "chkVendorCredit";
            this.chkVendorCredit.Size = new System.Drawing.Size(97, 20);
            this.chkVendorCredit.TabIndex = 20;
            this.chkVendorCredit.Text = "Vendor Credit";
            this.chkVendorCredit.UseVisualStyleBackColor = true;
            this.chkVendorCredit.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkCreditNote
            // 
            this.chkCreditNote.AutoSize = true;
            this.chkCreditNote.Location = new System.Drawing.Point(5, 110);
            this.chkCreditNote.Name = "chkCreditNote";
            this.chkCreditNote.Size = new System.Drawing.Size(86, 20);
            this.chkCreditNote.TabIndex = 19;
            this.chkCreditNote.Text = "Credit Note";
            this.chkCreditNote.UseVisualStyleBackColor = true;
            this.chkCreditNote.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkPayment
            // 
            this.chkPayment.AutoSize = true;
            this.chkPayment.Location = new System.Drawing.Point(101, 88);
            this.chkPayment.Name = "chkPayment";
            this.chkPayment.Size = new System.Drawing.Size(69, 20);
            this.chkPayment.TabIndex = 18;
            this.chkPayment.Text = "Payment";
            this.chkPayment.UseVisualStyleBackColor = true;
            this.chkPayment.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkReceipt
            // 
            this.chkReceipt.AutoSize = true;
            this.chkReceipt.Location = new System.Drawing.Point(5, 88);
            this.chkReceipt.Name = "chkReceipt";
            this.chkReceipt.Size = new System.Drawing.Size(65, 20);
            this.chkReceipt.TabIndex = 17;
            this.chkReceipt.Text = "Receipt";
            this.chkReceipt.UseVisualStyleBackColor = true;
            this.chkReceipt.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // rbtnModificationDate
            // 
            this.rbtnModificationDate.AutoSize = true;
            this.rbtnModificationDate.Location = new System.Drawing.Point(111, 182);
            this.rbtnModificationDate.Name = "rbtnModificationDate";
            this.rbtnModificationDate.Size = new System.Drawing.Size(115, 20);
            this.rbtnModificationDate.TabIndex = 16;
            this.rbtnModificationDate.Text = "Modification Date";
            this.rbtnModificationDate.UseVisualStyleBackColor = true;
            // 
            // rbtnVoucherDate
            // 
            this.rbtnVoucherDate.AutoSize = true;
            this.rbtnVoucherDate.Checked = true;
            this.rbtnVoucherDate.Location = new System.Drawing.Point(11, 182);
            this.rbtnVoucherDate.Name = "rbtnVoucherDate";
            this.rbtnVoucherDate.Size = new System.Drawing.Size(94, 20);
            this.rbtnVoucherDate.TabIndex = 15;
            this.rbtnVoucherDate.TabStop = true;
            this.rbtnVoucherDate.Text = "Voucher Date";
            this.rbtnVoucherDate.UseVisualStyleBackColor = true;
            // 
            // chkBill
            // 
            this.chkBill.AutoSize = true;
            this.chkBill.Location = new System.Drawing.Point(101, 66);
            this.chkBill.Name = "chkBill";
            this.chkBill.Size = new System.Drawing.Size(89, 20);
            this.chkBill.TabIndex = 13;
            this.chkBill.Text = "Purchase Bill";
            this.chkBill.UseVisualStyleBackColor = true;
            this.chkBill.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // chkInvoice
            // 
            this.chkInvoice.AutoSize = true;
            this.chkInvoice.Checked = true;
            this.chkInvoice.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkInvoice.Location = new System.Drawing.Point(5, 66);
            this.chkInvoice.Name = "chkInvoice";
            this.chkInvoice.Size = new System.Drawing.Size(91, 20);
            this.chkInvoice.TabIndex = 12;
            this.chkInvoice.Text = "Sales Invoice";
            this.chkInvoice.UseVisualStyleBackColor = true;
            this.chkInvoice.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // cmbOrg
            // 
            this.cmbOrg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbOrg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrg.FormattingEnabled = true;
            this.cmbOrg.Location = new System.Drawing.Point(5, 15);
            this.cmbOrg.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbOrg.Name = "cmbOrg";
            this.cmbOrg.Size = new System.Drawing.Size(131, 24);
            this.cmbOrg.TabIndex = 11;
            this.cmbOrg.SelectedIndexChanged += new System.EventHandler(this.cmbOrg_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox2.Controls.Add(this.btnExportToExcel);
            this.groupBox2.Controls.Add(this.btnExportToXml);
            this.groupBox2.Controls.Add(this.btnTest);
            this.groupBox2.Controls.Add(this.chkFundTransSelection);
            this.groupBox2.Controls.Add(this.chkExpensesSelection);
            this.groupBox2.Controls.Add(this.chkJournalsSelection);
            this.groupBox2.Controls.Add(this.chkDebitNoteSelection);
            this.groupBox2.Controls.Add(this.chkZBStatus);
            this.groupBox2.Controls.Add(this.cblZohoStatus);
            this.groupBox2.Controls.Add(this.chkVendorCreditSelection);
            this.groupBox2.Controls.Add(this.chkCreditNoteSelection);
            this.groupBox2.Controls.Add(this.btnExportToTally);
            this.groupBox2.Controls.Add(this.chkPaymentSelection);
            this.groupBox2.Controls.Add(this.chkReceiptSelection);
            this.groupBox2.Controls.Add(this.chkBillSelection);
            this.groupBox2.Controls.Add(this.chkInvoiceSelection);
            this.groupBox2.Controls.Add(this.cmbTallyStatus);
            this.groupBox2.Controls.Add(this.cmbActionInTally);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(4, 281);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(280, 300);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select To Migrate";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExportToExcel.Location = new System.Drawing.Point(95, 268);
            this.btnExportToExcel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(93, 25);
            this.btnExportToExcel.TabIndex = 34;
            this.btnExportToExcel.Text = "Export To Excel";
            this.btnExportToExcel.UseVisualStyleBackColor = true;
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            // 
            // btnExportToXml
            // 
            this.btnExportToXml.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnExportToXml.Location = new System.Drawing.Point(187, 268);
            this.btnExportToXml.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExportToXml.Name = "btnExportToXml";
            this.btnExportToXml.Size = new System.Drawing.Size(91, 25);
            this.btnExportToXml.TabIndex = 33;
            this.btnExportToXml.Text = "Export To XML";
            this.btnExportToXml.UseVisualStyleBackColor = true;
            this.btnExportToXml.Click += new System.EventHandler(this.btnExportToXml_Click);
            // 
            // btnTest
            // 
            this.btnTest.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnTest.Location = new System.Drawing.Point(5, 147);
            this.btnTest.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(71, 27);
            this.btnTest.TabIndex = 32;
            this.btnTest.Text = "Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Visible = false;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // chkFundTransSelection
            // 
            this.chkFundTransSelection.AutoSize = true;
            this.chkFundTransSelection.Location = new System.Drawing.Point(199, 35);
            this.chkFundTransSelection.Name = "chkFundTransSelection";
            this.chkFundTransSelection.Size = new System.Drawing.Size(81, 20);
            this.chkFundTransSelection.TabIndex = 31;
            this.chkFundTransSelection.Text = "Fund Trans";
            this.toolTip1.SetToolTip(this.chkFundTransSelection, "Base Currency Adjustment\r\nCard Payment\r\nDeposit From Other Account\r\nInterest Income\r\nOwner\'s Contribution\r\nOther Income\r\nOwner Drawings\r\nTransfer Fund");
            this.chkFundTransSelection.UseVisualStyleBackColor = true;
            this.chkFundTransSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkExpensesSelection
            // 
            this.chkExpensesSelection.AutoSize = true;
            this.chkExpensesSelection.Location = new System.Drawing.Point(95, 75);
            this.chkExpensesSelection.Name = "chkExpensesSelection";
            this.chkExpensesSelection.Size = new System.Drawing.Size(73, 20);
            this.chkExpensesSelection.TabIndex = 30;
            this.chkExpensesSelection.Text = "Expenses";
            this.chkExpensesSelection.UseVisualStyleBackColor = true;
            this.chkExpensesSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkJournalsSelection
            // 
            this.chkJournalsSelection.AutoSize = true;
            this.chkJournalsSelection.Location = new System.Drawing.Point(199, 14);
            this.chkJournalsSelection.Name = "chkJournalsSelection";
            this.chkJournalsSelection.Size = new System.Drawing.Size(68, 20);
            this.chkJournalsSelection.TabIndex = 29;
            this.chkJournalsSelection.Text = "Journals";
            this.chkJournalsSelection.UseVisualStyleBackColor = true;
            this.chkJournalsSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkDebitNoteSelection
            // 
            this.chkDebitNoteSelection.AutoSize = true;
            this.chkDebitNoteSelection.Location = new System.Drawing.Point(5, 75);
            this.chkDebitNoteSelection.Name = "chkDebitNoteSelection";
            this.chkDebitNoteSelection.Size = new System.Drawing.Size(81, 20);
            this.chkDebitNoteSelection.TabIndex = 29;
            this.chkDebitNoteSelection.Text = "Debit Note";
            this.chkDebitNoteSelection.UseVisualStyleBackColor = true;
            this.chkDebitNoteSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkZBStatus
            // 
            this.chkZBStatus.AutoSize = true;
            this.chkZBStatus.Location = new System.Drawing.Point(5, 96);
            this.chkZBStatus.Name = "chkZBStatus";
            this.chkZBStatus.Size = new System.Drawing.Size(63, 20);
            this.chkZBStatus.TabIndex = 27;
            this.chkZBStatus.Text = "Status:";
            this.chkZBStatus.UseVisualStyleBackColor = true;
            this.chkZBStatus.CheckedChanged += new System.EventHandler(this.chkZBStatus_CheckedChanged);
            // 
            // cblZohoStatus
            // 
            this.cblZohoStatus.Cursor = System.Windows.Forms.Cursors.Default;
            this.cblZohoStatus.FormattingEnabled = true;
            this.cblZohoStatus.Location = new System.Drawing.Point(82, 97);
            this.cblZohoStatus.Name = "cblZohoStatus";
            this.cblZohoStatus.Size = new System.Drawing.Size(187, 94);
            this.cblZohoStatus.Sorted = true;
            this.cblZohoStatus.TabIndex = 26;
            this.cblZohoStatus.SelectedIndexChanged += new System.EventHandler(this.chkZohoStatus_SelectedIndexChanged);
            // 
            // chkVendorCreditSelection
            // 
            this.chkVendorCreditSelection.AutoSize = true;
            this.chkVendorCreditSelection.Location = new System.Drawing.Point(95, 56);
            this.chkVendorCreditSelection.Name = "chkVendorCreditSelection";
            this.chkVendorCreditSelection.Size = new System.Drawing.Size(97, 20);
            this.chkVendorCreditSelection.TabIndex = 24;
            this.chkVendorCreditSelection.Text = "Vendor Credit";
            this.chkVendorCreditSelection.UseVisualStyleBackColor = true;
            this.chkVendorCreditSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkCreditNoteSelection
            // 
            this.chkCreditNoteSelection.AutoSize = true;
            this.chkCreditNoteSelection.Location = new System.Drawing.Point(5, 56);
            this.chkCreditNoteSelection.Name = "chkCreditNoteSelection";
            this.chkCreditNoteSelection.Size = new System.Drawing.Size(86, 20);
            this.chkCreditNoteSelection.TabIndex = 23;
            this.chkCreditNoteSelection.Text = "Credit Note";
            this.chkCreditNoteSelection.UseVisualStyleBackColor = true;
            this.chkCreditNoteSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkPaymentSelection
            // 
            this.chkPaymentSelection.AutoSize = true;
            this.chkPaymentSelection.Location = new System.Drawing.Point(95, 35);
            this.chkPaymentSelection.Name = "chkPaymentSelection";
            this.chkPaymentSelection.Size = new System.Drawing.Size(69, 20);
            this.chkPaymentSelection.TabIndex = 22;
            this.chkPaymentSelection.Text = "Payment";
            this.chkPaymentSelection.UseVisualStyleBackColor = true;
            this.chkPaymentSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkReceiptSelection
            // 
            this.chkReceiptSelection.AutoSize = true;
            this.chkReceiptSelection.Location = new System.Drawing.Point(5, 35);
            this.chkReceiptSelection.Name = "chkReceiptSelection";
            this.chkReceiptSelection.Size = new System.Drawing.Size(65, 20);
            this.chkReceiptSelection.TabIndex = 21;
            this.chkReceiptSelection.Text = "Receipt";
            this.chkReceiptSelection.UseVisualStyleBackColor = true;
            this.chkReceiptSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkBillSelection
            // 
            this.chkBillSelection.AutoSize = true;
            this.chkBillSelection.Location = new System.Drawing.Point(95, 14);
            this.chkBillSelection.Name = "chkBillSelection";
            this.chkBillSelection.Size = new System.Drawing.Size(89, 20);
            this.chkBillSelection.TabIndex = 16;
            this.chkBillSelection.Text = "Purchase Bill";
            this.chkBillSelection.UseVisualStyleBackColor = true;
            this.chkBillSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // chkInvoiceSelection
            // 
            this.chkInvoiceSelection.AutoSize = true;
            this.chkInvoiceSelection.Checked = true;
            this.chkInvoiceSelection.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkInvoiceSelection.Location = new System.Drawing.Point(5, 14);
            this.chkInvoiceSelection.Name = "chkInvoiceSelection";
            this.chkInvoiceSelection.Size = new System.Drawing.Size(91, 20);
            this.chkInvoiceSelection.TabIndex = 15;
            this.chkInvoiceSelection.Text = "Sales Invoice";
            this.chkInvoiceSelection.UseVisualStyleBackColor = true;
            this.chkInvoiceSelection.CheckedChanged += new System.EventHandler(this.chkSelection_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox3.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.lblSelected);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.lblMessage);
            this.groupBox3.Controls.Add(this.lblTotal);
            this.groupBox3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(4, 580);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox3.Size = new System.Drawing.Size(280, 73);
            this.groupBox3.TabIndex = 18;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Actions";
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(4, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(272, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "Don\'t click anywhere while sync is in Progress";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tmrMaximizeForm
            // 
            this.tmrMaximizeForm.Enabled = true;
            this.tmrMaximizeForm.Interval = 10;
            this.tmrMaximizeForm.Tick += new System.EventHandler(this.tmrMaximizeForm_Tick);
            // 
            // FrmZBtoTally
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1330, 657);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pbImported);
            this.Controls.Add(this.dgvInvoice);
            this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 650);
            this.Name = "FrmZBtoTally";
            this.Text = "ZB to Tally";
            this.Load += new System.EventHandler(this.frmInvoice_Load);
            this.Controls.SetChildIndex(this.dgvInvoice, 0);
            this.Controls.SetChildIndex(this.pbImported, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.lblSuccessMsg, 0);
            this.Controls.SetChildIndex(this.lblFailureMsg, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInvoice)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvInvoice;
        private System.Windows.Forms.Button btnImportFromZB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dtpToDate;
        private System.Windows.Forms.DateTimePicker dtpFromDate;
        private System.Windows.Forms.Button btnExportToTally;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ComboBox cmbTallyStatus;
        private System.Windows.Forms.ComboBox cmbActionInTally;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ProgressBar pbImported;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cmbOrg;
        private System.Windows.Forms.CheckBox chkBill;
        private System.Windows.Forms.CheckBox chkInvoice;
        private System.Windows.Forms.CheckBox chkBillSelection;
        private System.Windows.Forms.CheckBox chkInvoiceSelection;
        private System.Windows.Forms.Timer tmrMaximizeForm;
        private System.Windows.Forms.RadioButton rbtnModificationDate;
        private System.Windows.Forms.RadioButton rbtnVoucherDate;
        private System.Windows.Forms.CheckBox chkPayment;
        private System.Windows.Forms.CheckBox chkReceipt;
        private System.Windows.Forms.CheckBox chkVendorCredit;
        private System.Windows.Forms.CheckBox chkCreditNote;
        private System.Windows.Forms.CheckBox chkVendorCreditSelection;
        private System.Windows.Forms.CheckBox chkCreditNoteSelection;
        private System.Windows.Forms.CheckBox chkPaymentSelection;
        private System.Windows.Forms.CheckBox chkReceiptSelection;
        private System.Windows.Forms.CheckBox chkPurchase;
        private System.Windows.Forms.CheckBox chkSales;
        private System.Windows.Forms.CheckBox chkDebitNote;
        private System.Windows.Forms.CheckedListBox cblZohoStatus;
        private System.Windows.Forms.CheckBox chkZBStatus;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.CheckBox chkJournals;
        private System.Windows.Forms.CheckBox chkExpenses;
        private System.Windows.Forms.CheckBox chkOther;
        private System.Windows.Forms.CheckBox chkExpensesSelection;
        private System.Windows.Forms.CheckBox chkJournalsSelection;
        private System.Windows.Forms.CheckBox chkDebitNoteSelection;
        private System.Windows.Forms.ComboBox cmbBranch;
        private System.Windows.Forms.CheckBox chkFundTrans;
        private System.Windows.Forms.CheckBox chkFundTransSelection;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkCheckActioninTally;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnExportToXml;
        private System.Windows.Forms.Button btnExportToExcel;
    }
}
