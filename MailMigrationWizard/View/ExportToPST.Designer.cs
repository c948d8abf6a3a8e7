namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class ExportToPST
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblItems = new System.Windows.Forms.Label();
            this.chkMail = new System.Windows.Forms.CheckBox();
            this.chkCalendar = new System.Windows.Forms.CheckBox();
            this.chkContacts = new System.Windows.Forms.CheckBox();
            this.chkTasks = new System.Windows.Forms.CheckBox();
            this.chkJournals = new System.Windows.Forms.CheckBox();
            this.lblFilters = new System.Windows.Forms.Label();
            this.rdBtnMailFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnCalFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnTaskFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnJournalFilters = new System.Windows.Forms.CheckBox();
            this.chkBoxExcldDupContacts = new System.Windows.Forms.CheckBox();
            this.lblOptions = new System.Windows.Forms.Label();
            this.chkAdvSettings = new System.Windows.Forms.CheckBox();
            this.pnlSplitPST = new System.Windows.Forms.Panel();
            this.chkSplitPST = new System.Windows.Forms.CheckBox();
            this.numSplitSize = new System.Windows.Forms.NumericUpDown();
            this.cmbSplitType = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.numSplitSize)).BeginInit();
            this.pnlSplitPST.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblItems
            // 
            this.lblItems.AutoSize = true;
            this.lblItems.Location = new System.Drawing.Point(0, 5);
            this.lblItems.Name = "lblItems";
            this.lblItems.Text = "Items to export:";
            // 
            // chkMail
            // 
            this.chkMail.AutoSize = true;
            this.chkMail.Checked = true;
            this.chkMail.Location = new System.Drawing.Point(130, 3);
            this.chkMail.Name = "chkMail";
            this.chkMail.Text = "Mails";
            // 
            // chkCalendar
            // 
            this.chkCalendar.AutoSize = true;
            this.chkCalendar.Checked = true;
            this.chkCalendar.Location = new System.Drawing.Point(230, 3);
            this.chkCalendar.Name = "chkCalendar";
            this.chkCalendar.Text = "Calendars";
            // 
            // chkContacts
            // 
            this.chkContacts.AutoSize = true;
            this.chkContacts.Checked = true;
            this.chkContacts.Location = new System.Drawing.Point(340, 3);
            this.chkContacts.Name = "chkContacts";
            this.chkContacts.Text = "Contacts";
            // 
            // chkTasks
            // 
            this.chkTasks.AutoSize = true;
            this.chkTasks.Checked = true;
            this.chkTasks.Location = new System.Drawing.Point(450, 3);
            this.chkTasks.Name = "chkTasks";
            this.chkTasks.Text = "Tasks";
            // 
            // chkJournals
            // 
            this.chkJournals.AutoSize = true;
            this.chkJournals.Checked = true;
            this.chkJournals.Location = new System.Drawing.Point(540, 3);
            this.chkJournals.Name = "chkJournals";
            this.chkJournals.Text = "Journals";
            // 
            // lblFilters
            // 
            this.lblFilters.AutoSize = true;
            this.lblFilters.Location = new System.Drawing.Point(0, 40);
            this.lblFilters.Name = "lblFilters";
            this.lblFilters.Text = "Filters:";
            // 
            // rdBtnMailFilters
            // 
            this.rdBtnMailFilters.AutoSize = true;
            this.rdBtnMailFilters.Location = new System.Drawing.Point(130, 38);
            this.rdBtnMailFilters.Name = "rdBtnMailFilters";
            this.rdBtnMailFilters.Text = "Mail date filter...";
            // 
            // rdBtnCalFilters
            // 
            this.rdBtnCalFilters.AutoSize = true;
            this.rdBtnCalFilters.Location = new System.Drawing.Point(310, 38);
            this.rdBtnCalFilters.Name = "rdBtnCalFilters";
            this.rdBtnCalFilters.Text = "Calendar date filter...";
            // 
            // rdBtnTaskFilters
            // 
            this.rdBtnTaskFilters.AutoSize = true;
            this.rdBtnTaskFilters.Location = new System.Drawing.Point(490, 38);
            this.rdBtnTaskFilters.Name = "rdBtnTaskFilters";
            this.rdBtnTaskFilters.Text = "Task date filter...";
            // 
            // rdBtnJournalFilters
            // 
            this.rdBtnJournalFilters.AutoSize = true;
            this.rdBtnJournalFilters.Location = new System.Drawing.Point(130, 66);
            this.rdBtnJournalFilters.Name = "rdBtnJournalFilters";
            this.rdBtnJournalFilters.Text = "Journal date filter...";
            // 
            // chkBoxExcldDupContacts
            // 
            this.chkBoxExcldDupContacts.AutoSize = true;
            this.chkBoxExcldDupContacts.Location = new System.Drawing.Point(310, 66);
            this.chkBoxExcldDupContacts.Name = "chkBoxExcldDupContacts";
            this.chkBoxExcldDupContacts.Text = "Exclude duplicate contacts...";
            // 
            // lblOptions
            // 
            this.lblOptions.AutoSize = true;
            this.lblOptions.Location = new System.Drawing.Point(0, 104);
            this.lblOptions.Name = "lblOptions";
            this.lblOptions.Text = "Options:";
            // 
            // chkAdvSettings
            // 
            this.chkAdvSettings.AutoSize = true;
            this.chkAdvSettings.Location = new System.Drawing.Point(130, 102);
            this.chkAdvSettings.Name = "chkAdvSettings";
            this.chkAdvSettings.Text = "Advanced settings...";
            // 
            // pnlSplitPST
            // 
            this.pnlSplitPST.Controls.Add(this.chkSplitPST);
            this.pnlSplitPST.Controls.Add(this.numSplitSize);
            this.pnlSplitPST.Controls.Add(this.cmbSplitType);
            this.pnlSplitPST.Location = new System.Drawing.Point(0, 134);
            this.pnlSplitPST.Name = "pnlSplitPST";
            this.pnlSplitPST.Size = new System.Drawing.Size(758, 30);
            // 
            // chkSplitPST
            // 
            this.chkSplitPST.AutoSize = true;
            this.chkSplitPST.Location = new System.Drawing.Point(130, 4);
            this.chkSplitPST.Name = "chkSplitPST";
            this.chkSplitPST.Text = "Split PST files larger than";
            // 
            // numSplitSize
            // 
            this.numSplitSize.Location = new System.Drawing.Point(330, 2);
            this.numSplitSize.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numSplitSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numSplitSize.Name = "numSplitSize";
            this.numSplitSize.Size = new System.Drawing.Size(70, 23);
            this.numSplitSize.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // cmbSplitType
            // 
            this.cmbSplitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSplitType.Items.AddRange(new object[] { "MB", "GB" });
            this.cmbSplitType.Location = new System.Drawing.Point(410, 2);
            this.cmbSplitType.Name = "cmbSplitType";
            this.cmbSplitType.Size = new System.Drawing.Size(60, 23);
            // 
            // ExportToPST
            // 
            this.Controls.Add(this.lblItems);
            this.Controls.Add(this.chkMail);
            this.Controls.Add(this.chkCalendar);
            this.Controls.Add(this.chkContacts);
            this.Controls.Add(this.chkTasks);
            this.Controls.Add(this.chkJournals);
            this.Controls.Add(this.lblFilters);
            this.Controls.Add(this.rdBtnMailFilters);
            this.Controls.Add(this.rdBtnCalFilters);
            this.Controls.Add(this.rdBtnTaskFilters);
            this.Controls.Add(this.rdBtnJournalFilters);
            this.Controls.Add(this.chkBoxExcldDupContacts);
            this.Controls.Add(this.lblOptions);
            this.Controls.Add(this.chkAdvSettings);
            this.Controls.Add(this.pnlSplitPST);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ExportToPST";
            this.Size = new System.Drawing.Size(758, 240);
            ((System.ComponentModel.ISupportInitialize)(this.numSplitSize)).EndInit();
            this.pnlSplitPST.ResumeLayout(false);
            this.pnlSplitPST.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblItems;
        public System.Windows.Forms.CheckBox chkMail;
        public System.Windows.Forms.CheckBox chkCalendar;
        public System.Windows.Forms.CheckBox chkContacts;
        public System.Windows.Forms.CheckBox chkTasks;
        public System.Windows.Forms.CheckBox chkJournals;
        private System.Windows.Forms.Label lblFilters;
        public System.Windows.Forms.CheckBox rdBtnMailFilters;
        public System.Windows.Forms.CheckBox rdBtnCalFilters;
        public System.Windows.Forms.CheckBox rdBtnTaskFilters;
        public System.Windows.Forms.CheckBox rdBtnJournalFilters;
        public System.Windows.Forms.CheckBox chkBoxExcldDupContacts;
        private System.Windows.Forms.Label lblOptions;
        public System.Windows.Forms.CheckBox chkAdvSettings;
        public System.Windows.Forms.Panel pnlSplitPST;
        public System.Windows.Forms.CheckBox chkSplitPST;
        public System.Windows.Forms.NumericUpDown numSplitSize;
        public System.Windows.Forms.ComboBox cmbSplitType;
    }
}
