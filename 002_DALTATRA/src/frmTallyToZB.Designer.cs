namespace DALTATRA
{
    partial class frmTallyToZB
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbtnFromTally = new System.Windows.Forms.RadioButton();
            this.rbtnFromXML = new System.Windows.Forms.RadioButton();
            this.cmbOrg = new System.Windows.Forms.ComboBox();
            this.chkFromJournal = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnExportContacts = new System.Windows.Forms.Button();
            this.btnChartofAccount = new System.Windows.Forms.Button();
            this.btnContactAndCOAccount = new System.Windows.Forms.Button();
            this.btnStockItems = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dtpFromDate = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.dtpToDate = new System.Windows.Forms.DateTimePicker();
            this.btnInvoice = new System.Windows.Forms.Button();
            this.btnReceipt = new System.Windows.Forms.Button();
            this.btnCreditNote = new System.Windows.Forms.Button();
            this.btnJournal = new System.Windows.Forms.Button();
            this.btnStockJournal = new System.Windows.Forms.Button();
            this.btnBill = new System.Windows.Forms.Button();
            this.btnPayment = new System.Windows.Forms.Button();
            this.btnVendorCredit = new System.Windows.Forms.Button();
            this.btnExpense = new System.Windows.Forms.Button();
            this.btnConsumption = new System.Windows.Forms.Button();
            this.Tooltips = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbtnFromTally);
            this.groupBox3.Controls.Add(this.rbtnFromXML);
            this.groupBox3.Controls.Add(this.cmbOrg);
            this.groupBox3.Controls.Add(this.chkFromJournal);
            this.groupBox3.Location = new System.Drawing.Point(12, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(720, 60);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Source";
            // 
            // rbtnFromTally
            // 
            this.rbtnFromTally.AutoSize = true;
            this.rbtnFromTally.Location = new System.Drawing.Point(15, 25);
            this.rbtnFromTally.Name = "rbtnFromTally";
            this.rbtnFromTally.Size = new System.Drawing.Size(85, 20);
            this.rbtnFromTally.TabIndex = 0;
            this.rbtnFromTally.Text = "From Tally";
            this.Tooltips.SetToolTip(this.rbtnFromTally, "Read the data from Tally running on this computer");
            this.rbtnFromTally.UseVisualStyleBackColor = true;
            this.rbtnFromTally.CheckedChanged += new System.EventHandler(this.rbtnTally_CheckedChanged);
            // 
            // rbtnFromXML
            // 
            this.rbtnFromXML.AutoSize = true;
            this.rbtnFromXML.Location = new System.Drawing.Point(120, 25);
            this.rbtnFromXML.Name = "rbtnFromXML";
            this.rbtnFromXML.Size = new System.Drawing.Size(85, 20);
            this.rbtnFromXML.TabIndex = 1;
            this.rbtnFromXML.Text = "From XML";
            this.Tooltips.SetToolTip(this.rbtnFromXML, "Read the newest Tally XML export saved under the XML folder");
            this.rbtnFromXML.UseVisualStyleBackColor = true;
            this.rbtnFromXML.CheckedChanged += new System.EventHandler(this.rbtnTally_CheckedChanged);
            // 
            // cmbOrg
            // 
            this.cmbOrg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrg.FormattingEnabled = true;
            this.cmbOrg.Location = new System.Drawing.Point(230, 22);
            this.cmbOrg.Name = "cmbOrg";
            this.cmbOrg.Size = new System.Drawing.Size(300, 24);
            this.cmbOrg.TabIndex = 2;
            this.Tooltips.SetToolTip(this.cmbOrg, "Organization");
            this.cmbOrg.SelectedIndexChanged += new System.EventHandler(this.cmbOrg_SelectedIndexChanged);
            // 
            // chkFromJournal
            // 
            this.chkFromJournal.AutoSize = true;
            this.chkFromJournal.Location = new System.Drawing.Point(550, 25);
            this.chkFromJournal.Name = "chkFromJournal";
            this.chkFromJournal.Size = new System.Drawing.Size(100, 20);
            this.chkFromJournal.TabIndex = 3;
            this.chkFromJournal.Text = "From Journal";
            this.Tooltips.SetToolTip(this.chkFromJournal, "Read sales, receipts, purchases and payments from the Journal export");
            this.chkFromJournal.UseVisualStyleBackColor = true;
            this.chkFromJournal.CheckedChanged += new System.EventHandler(this.chkFromJournal_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnExportContacts);
            this.groupBox1.Controls.Add(this.btnChartofAccount);
            this.groupBox1.Controls.Add(this.btnContactAndCOAccount);
            this.groupBox1.Controls.Add(this.btnStockItems);
            this.groupBox1.Location = new System.Drawing.Point(12, 82);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(720, 70);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Masters";
            // 
            // btnExportContacts
            // 
            this.btnExportContacts.Location = new System.Drawing.Point(15, 25);
            this.btnExportContacts.Name = "btnExportContacts";
            this.btnExportContacts.Size = new System.Drawing.Size(165, 30);
            this.btnExportContacts.TabIndex = 0;
            this.btnExportContacts.Text = "Contacts";
            this.btnExportContacts.UseVisualStyleBackColor = true;
            this.btnExportContacts.Click += new System.EventHandler(this.btnExportContacts_Click);
            // 
            // btnChartofAccount
            // 
            this.btnChartofAccount.Location = new System.Drawing.Point(190, 25);
            this.btnChartofAccount.Name = "btnChartofAccount";
            this.btnChartofAccount.Size = new System.Drawing.Size(165, 30);
            this.btnChartofAccount.TabIndex = 1;
            this.btnChartofAccount.Text = "Chart of Accounts";
            this.btnChartofAccount.UseVisualStyleBackColor = true;
            this.btnChartofAccount.Click += new System.EventHandler(this.btnChartofAccount_Click);
            // 
            // btnContactAndCOAccount
            // 
            this.btnContactAndCOAccount.Location = new System.Drawing.Point(365, 25);
            this.btnContactAndCOAccount.Name = "btnContactAndCOAccount";
            this.btnContactAndCOAccount.Size = new System.Drawing.Size(165, 30);
            this.btnContactAndCOAccount.TabIndex = 2;
            this.btnContactAndCOAccount.Text = "Contacts && Chart of Accounts";
            this.btnContactAndCOAccount.UseVisualStyleBackColor = true;
            this.btnContactAndCOAccount.Click += new System.EventHandler(this.btnContactAndCOAccount_Click);
            // 
            // btnStockItems
            // 
            this.btnStockItems.Location = new System.Drawing.Point(540, 25);
            this.btnStockItems.Name = "btnStockItems";
            this.btnStockItems.Size = new System.Drawing.Size(165, 30);
            this.btnStockItems.TabIndex = 3;
            this.btnStockItems.Text = "Stock Items";
            this.btnStockItems.UseVisualStyleBackColor = true;
            this.btnStockItems.Click += new System.EventHandler(this.btnStockItems_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.dtpFromDate);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.dtpToDate);
            this.groupBox2.Controls.Add(this.btnInvoice);
            this.groupBox2.Controls.Add(this.btnReceipt);
            this.groupBox2.Controls.Add(this.btnCreditNote);
            this.groupBox2.Controls.Add(this.btnJournal);
            this.groupBox2.Controls.Add(this.btnStockJournal);
            this.groupBox2.Controls.Add(this.btnBill);
            this.groupBox2.Controls.Add(this.btnPayment);
            this.groupBox2.Controls.Add(this.btnVendorCredit);
            this.groupBox2.Controls.Add(this.btnExpense);
            this.groupBox2.Controls.Add(this.btnConsumption);
            this.groupBox2.Location = new System.Drawing.Point(12, 162);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(720, 185);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Vouchers";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "From Date";
            // 
            // dtpFromDate
            // 
            this.dtpFromDate.CustomFormat = "dd-MM-yyyy";
            this.dtpFromDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFromDate.Location = new System.Drawing.Point(90, 23);
            this.dtpFromDate.Name = "dtpFromDate";
            this.dtpFromDate.Size = new System.Drawing.Size(110, 22);
            this.dtpFromDate.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(220, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "To Date";
            // 
            // dtpToDate
            // 
            this.dtpToDate.CustomFormat = "dd-MM-yyyy";
            this.dtpToDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpToDate.Location = new System.Drawing.Point(280, 23);
            this.dtpToDate.Name = "dtpToDate";
            this.dtpToDate.Size = new System.Drawing.Size(110, 22);
            this.dtpToDate.TabIndex = 3;
            // 
            // btnInvoice
            // 
            this.btnInvoice.Location = new System.Drawing.Point(15, 60);
            this.btnInvoice.Name = "btnInvoice";
            this.btnInvoice.Size = new System.Drawing.Size(165, 30);
            this.btnInvoice.TabIndex = 4;
            this.btnInvoice.Text = "Sales Invoice";
            this.btnInvoice.UseVisualStyleBackColor = true;
            this.btnInvoice.Click += new System.EventHandler(this.btnInvoice_Click);
            // 
            // btnReceipt
            // 
            this.btnReceipt.Location = new System.Drawing.Point(190, 60);
            this.btnReceipt.Name = "btnReceipt";
            this.btnReceipt.Size = new System.Drawing.Size(165, 30);
            this.btnReceipt.TabIndex = 5;
            this.btnReceipt.Text = "Receipt";
            this.btnReceipt.UseVisualStyleBackColor = true;
            this.btnReceipt.Click += new System.EventHandler(this.btnReceipt_Click);
            // 
            // btnCreditNote
            // 
            this.btnCreditNote.Location = new System.Drawing.Point(365, 60);
            this.btnCreditNote.Name = "btnCreditNote";
            this.btnCreditNote.Size = new System.Drawing.Size(165, 30);
            this.btnCreditNote.TabIndex = 6;
            this.btnCreditNote.Text = "Credit Note";
            this.btnCreditNote.UseVisualStyleBackColor = true;
            this.btnCreditNote.Click += new System.EventHandler(this.btnCreditNote_Click);
            // 
            // btnJournal
            // 
            this.btnJournal.Location = new System.Drawing.Point(540, 60);
            this.btnJournal.Name = "btnJournal";
            this.btnJournal.Size = new System.Drawing.Size(165, 30);
            this.btnJournal.TabIndex = 7;
            this.btnJournal.Text = "Journal";
            this.btnJournal.UseVisualStyleBackColor = true;
            this.btnJournal.Click += new System.EventHandler(this.btnJournal_Click);
            // 
            // btnStockJournal
            // 
            this.btnStockJournal.Location = new System.Drawing.Point(15, 100);
            this.btnStockJournal.Name = "btnStockJournal";
            this.btnStockJournal.Size = new System.Drawing.Size(165, 30);
            this.btnStockJournal.TabIndex = 8;
            this.btnStockJournal.Text = "Stock Journal";
            this.btnStockJournal.UseVisualStyleBackColor = true;
            this.btnStockJournal.Click += new System.EventHandler(this.btnStockJournal_Click);
            // 
            // btnBill
            // 
            this.btnBill.Location = new System.Drawing.Point(190, 100);
            this.btnBill.Name = "btnBill";
            this.btnBill.Size = new System.Drawing.Size(165, 30);
            this.btnBill.TabIndex = 9;
            this.btnBill.Text = "Purchase Bill";
            this.btnBill.UseVisualStyleBackColor = true;
            this.btnBill.Click += new System.EventHandler(this.btnBill_Click);
            // 
            // btnPayment
            // 
            this.btnPayment.Location = new System.Drawing.Point(365, 100);
            this.btnPayment.Name = "btnPayment";
            this.btnPayment.Size = new System.Drawing.Size(165, 30);
            this.btnPayment.TabIndex = 10;
            this.btnPayment.Text = "Payment";
            this.btnPayment.UseVisualStyleBackColor = true;
            this.btnPayment.Click += new System.EventHandler(this.btnPayment_Click);
            // 
            // btnVendorCredit
            // 
            this.btnVendorCredit.Location = new System.Drawing.Point(540, 100);
            this.btnVendorCredit.Name = "btnVendorCredit";
            this.btnVendorCredit.Size = new System.Drawing.Size(165, 30);
            this.btnVendorCredit.TabIndex = 11;
            this.btnVendorCredit.Text = "Vendor Credit";
            this.btnVendorCredit.UseVisualStyleBackColor = true;
            this.btnVendorCredit.Click += new System.EventHandler(this.btnVendorCredit_Click);
            // 
            // btnExpense
            // 
            this.btnExpense.Location = new System.Drawing.Point(15, 140);
            this.btnExpense.Name = "btnExpense";
            this.btnExpense.Size = new System.Drawing.Size(165, 30);
            this.btnExpense.TabIndex = 12;
            this.btnExpense.Text = "Expense";
            this.btnExpense.UseVisualStyleBackColor = true;
            this.btnExpense.Click += new System.EventHandler(this.btnExpense_Click);
            // 
            // btnConsumption
            // 
            this.btnConsumption.Location = new System.Drawing.Point(190, 140);
            this.btnConsumption.Name = "btnConsumption";
            this.btnConsumption.Size = new System.Drawing.Size(165, 30);
            this.btnConsumption.TabIndex = 13;
            this.btnConsumption.Text = "Consumption";
            this.btnConsumption.UseVisualStyleBackColor = true;
            this.btnConsumption.Click += new System.EventHandler(this.btnConsumption_Click);
            // 
            // frmTallyToZB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(746, 362);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmTallyToZB";
            this.Text = "Tally to ZB";
            this.Load += new System.EventHandler(this.frmTallyToZB_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmTallyToZB_FormClosed);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
