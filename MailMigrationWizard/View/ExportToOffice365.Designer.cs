namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class ExportToOffice365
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
            this.lblFilters = new System.Windows.Forms.Label();
            this.rdBtnMailFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnCalFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnTaskFilters = new System.Windows.Forms.CheckBox();
            this.rdBtnJournalFilters = new System.Windows.Forms.CheckBox();
            this.chkBoxExcldDupContacts = new System.Windows.Forms.CheckBox();
            this.chkAdvOptions = new System.Windows.Forms.CheckBox();
            this.chkImpersonation = new System.Windows.Forms.CheckBox();
            this.lblAdminUser = new System.Windows.Forms.Label();
            this.txtAdminUser = new System.Windows.Forms.TextBox();
            this.lblAdminPassword = new System.Windows.Forms.Label();
            this.txtAdminPassword = new System.Windows.Forms.TextBox();
            this.dtGridVwUsers = new System.Windows.Forms.DataGridView();
            this.NsfFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Password = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridVwUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFilters
            // 
            this.lblFilters.AutoSize = true;
            this.lblFilters.Location = new System.Drawing.Point(0, 5);
            this.lblFilters.Name = "lblFilters";
            this.lblFilters.Text = "Filters:";
            // 
            // rdBtnMailFilters
            // 
            this.rdBtnMailFilters.AutoSize = true;
            this.rdBtnMailFilters.Location = new System.Drawing.Point(130, 3);
            this.rdBtnMailFilters.Name = "rdBtnMailFilters";
            this.rdBtnMailFilters.Text = "Mail date filter...";
            // 
            // rdBtnCalFilters
            // 
            this.rdBtnCalFilters.AutoSize = true;
            this.rdBtnCalFilters.Location = new System.Drawing.Point(310, 3);
            this.rdBtnCalFilters.Name = "rdBtnCalFilters";
            this.rdBtnCalFilters.Text = "Calendar date filter...";
            // 
            // rdBtnTaskFilters
            // 
            this.rdBtnTaskFilters.AutoSize = true;
            this.rdBtnTaskFilters.Location = new System.Drawing.Point(490, 3);
            this.rdBtnTaskFilters.Name = "rdBtnTaskFilters";
            this.rdBtnTaskFilters.Text = "Task date filter...";
            // 
            // rdBtnJournalFilters
            // 
            this.rdBtnJournalFilters.AutoSize = true;
            this.rdBtnJournalFilters.Location = new System.Drawing.Point(130, 31);
            this.rdBtnJournalFilters.Name = "rdBtnJournalFilters";
            this.rdBtnJournalFilters.Text = "Journal date filter...";
            // 
            // chkBoxExcldDupContacts
            // 
            this.chkBoxExcldDupContacts.AutoSize = true;
            this.chkBoxExcldDupContacts.Location = new System.Drawing.Point(310, 31);
            this.chkBoxExcldDupContacts.Name = "chkBoxExcldDupContacts";
            this.chkBoxExcldDupContacts.Text = "Exclude duplicate contacts...";
            // 
            // chkAdvOptions
            // 
            this.chkAdvOptions.AutoSize = true;
            this.chkAdvOptions.Location = new System.Drawing.Point(530, 31);
            this.chkAdvOptions.Name = "chkAdvOptions";
            this.chkAdvOptions.Text = "Advanced settings...";
            // 
            // chkImpersonation
            // 
            this.chkImpersonation.AutoSize = true;
            this.chkImpersonation.Location = new System.Drawing.Point(0, 63);
            this.chkImpersonation.Name = "chkImpersonation";
            this.chkImpersonation.Text = "Admin impersonation";
            this.chkImpersonation.CheckedChanged += new System.EventHandler(this.chkImpersonation_CheckedChanged);
            // 
            // lblAdminUser
            // 
            this.lblAdminUser.AutoSize = true;
            this.lblAdminUser.Location = new System.Drawing.Point(160, 65);
            this.lblAdminUser.Name = "lblAdminUser";
            this.lblAdminUser.Text = "Admin user:";
            // 
            // txtAdminUser
            // 
            this.txtAdminUser.Enabled = false;
            this.txtAdminUser.Location = new System.Drawing.Point(240, 62);
            this.txtAdminUser.Name = "txtAdminUser";
            this.txtAdminUser.Size = new System.Drawing.Size(200, 23);
            // 
            // lblAdminPassword
            // 
            this.lblAdminPassword.AutoSize = true;
            this.lblAdminPassword.Location = new System.Drawing.Point(455, 65);
            this.lblAdminPassword.Name = "lblAdminPassword";
            this.lblAdminPassword.Text = "Password:";
            // 
            // txtAdminPassword
            // 
            this.txtAdminPassword.Enabled = false;
            this.txtAdminPassword.Location = new System.Drawing.Point(525, 62);
            this.txtAdminPassword.Name = "txtAdminPassword";
            this.txtAdminPassword.PasswordChar = '*';
            this.txtAdminPassword.Size = new System.Drawing.Size(170, 23);
            // 
            // dtGridVwUsers
            // 
            this.dtGridVwUsers.AllowUserToAddRows = false;
            this.dtGridVwUsers.AllowUserToDeleteRows = false;
            this.dtGridVwUsers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dtGridVwUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.NsfFile, this.UserId, this.Password });
            this.dtGridVwUsers.Location = new System.Drawing.Point(0, 92);
            this.dtGridVwUsers.Name = "dtGridVwUsers";
            this.dtGridVwUsers.RowHeadersVisible = false;
            this.dtGridVwUsers.Size = new System.Drawing.Size(746, 143);
            this.dtGridVwUsers.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dtGridVwUsers_CellFormatting);
            this.dtGridVwUsers.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dtGridVwUsers_EditingControlShowing);
            // 
            // NsfFile
            // 
            this.NsfFile.HeaderText = "NSF file";
            this.NsfFile.Name = "NsfFile";
            this.NsfFile.ReadOnly = true;
            // 
            // UserId
            // 
            this.UserId.HeaderText = "Office 365 user";
            this.UserId.Name = "UserId";
            // 
            // Password
            // 
            this.Password.HeaderText = "Password";
            this.Password.Name = "Password";
            // 
            // ExportToOffice365
            // 
            this.Controls.Add(this.lblFilters);
            this.Controls.Add(this.rdBtnMailFilters);
            this.Controls.Add(this.rdBtnCalFilters);
            this.Controls.Add(this.rdBtnTaskFilters);
            this.Controls.Add(this.rdBtnJournalFilters);
            this.Controls.Add(this.chkBoxExcldDupContacts);
            this.Controls.Add(this.chkAdvOptions);
            this.Controls.Add(this.chkImpersonation);
            this.Controls.Add(this.lblAdminUser);
            this.Controls.Add(this.txtAdminUser);
            this.Controls.Add(this.lblAdminPassword);
            this.Controls.Add(this.txtAdminPassword);
            this.Controls.Add(this.dtGridVwUsers);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ExportToOffice365";
            this.Size = new System.Drawing.Size(746, 235);
            ((System.ComponentModel.ISupportInitialize)(this.dtGridVwUsers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblFilters;
        public System.Windows.Forms.CheckBox rdBtnMailFilters;
        public System.Windows.Forms.CheckBox rdBtnCalFilters;
        public System.Windows.Forms.CheckBox rdBtnTaskFilters;
        public System.Windows.Forms.CheckBox rdBtnJournalFilters;
        public System.Windows.Forms.CheckBox chkBoxExcldDupContacts;
        public System.Windows.Forms.CheckBox chkAdvOptions;
        public System.Windows.Forms.CheckBox chkImpersonation;
        private System.Windows.Forms.Label lblAdminUser;
        public System.Windows.Forms.TextBox txtAdminUser;
        private System.Windows.Forms.Label lblAdminPassword;
        public System.Windows.Forms.TextBox txtAdminPassword;
        public System.Windows.Forms.DataGridView dtGridVwUsers;
        private System.Windows.Forms.DataGridViewTextBoxColumn NsfFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserId;
        private System.Windows.Forms.DataGridViewTextBoxColumn Password;
    }
}
