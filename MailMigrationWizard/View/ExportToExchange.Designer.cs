namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class ExportToExchange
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
            this.lblExchServer = new System.Windows.Forms.Label();
            this.txtExchServer = new System.Windows.Forms.TextBox();
            this.lblExchVersion = new System.Windows.Forms.Label();
            this.cmbExchVersion = new System.Windows.Forms.ComboBox();
            this.chkAdvOptions = new System.Windows.Forms.CheckBox();
            this.lblADAddress = new System.Windows.Forms.Label();
            this.txtADAddress = new System.Windows.Forms.TextBox();
            this.chkSearchInSubDomain = new System.Windows.Forms.CheckBox();
            this.lblAdminUser = new System.Windows.Forms.Label();
            this.txtAdminUser = new System.Windows.Forms.TextBox();
            this.lblAdminPassword = new System.Windows.Forms.Label();
            this.txtAdminPassword = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.pnlMailboxes = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblExchServer
            // 
            this.lblExchServer.AutoSize = true;
            this.lblExchServer.Location = new System.Drawing.Point(0, 6);
            this.lblExchServer.Name = "lblExchServer";
            this.lblExchServer.Text = "Exchange server:";
            // 
            // txtExchServer
            // 
            this.txtExchServer.Location = new System.Drawing.Point(110, 3);
            this.txtExchServer.Name = "txtExchServer";
            this.txtExchServer.Size = new System.Drawing.Size(170, 23);
            // 
            // lblExchVersion
            // 
            this.lblExchVersion.AutoSize = true;
            this.lblExchVersion.Location = new System.Drawing.Point(295, 6);
            this.lblExchVersion.Name = "lblExchVersion";
            this.lblExchVersion.Text = "Version:";
            // 
            // cmbExchVersion
            // 
            this.cmbExchVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExchVersion.Location = new System.Drawing.Point(365, 3);
            this.cmbExchVersion.Name = "cmbExchVersion";
            this.cmbExchVersion.Size = new System.Drawing.Size(170, 23);
            // 
            // chkAdvOptions
            // 
            this.chkAdvOptions.AutoSize = true;
            this.chkAdvOptions.Location = new System.Drawing.Point(555, 5);
            this.chkAdvOptions.Name = "chkAdvOptions";
            this.chkAdvOptions.Text = "Advanced settings...";
            // 
            // lblADAddress
            // 
            this.lblADAddress.AutoSize = true;
            this.lblADAddress.Location = new System.Drawing.Point(0, 35);
            this.lblADAddress.Name = "lblADAddress";
            this.lblADAddress.Text = "AD address:";
            // 
            // txtADAddress
            // 
            this.txtADAddress.Location = new System.Drawing.Point(110, 32);
            this.txtADAddress.Name = "txtADAddress";
            this.txtADAddress.Size = new System.Drawing.Size(170, 23);
            // 
            // chkSearchInSubDomain
            // 
            this.chkSearchInSubDomain.AutoSize = true;
            this.chkSearchInSubDomain.Location = new System.Drawing.Point(298, 34);
            this.chkSearchInSubDomain.Name = "chkSearchInSubDomain";
            this.chkSearchInSubDomain.Text = "Search in sub-domains";
            // 
            // lblAdminUser
            // 
            this.lblAdminUser.AutoSize = true;
            this.lblAdminUser.Location = new System.Drawing.Point(0, 64);
            this.lblAdminUser.Name = "lblAdminUser";
            this.lblAdminUser.Text = "Admin user:";
            // 
            // txtAdminUser
            // 
            this.txtAdminUser.Location = new System.Drawing.Point(110, 61);
            this.txtAdminUser.Name = "txtAdminUser";
            this.txtAdminUser.Size = new System.Drawing.Size(170, 23);
            // 
            // lblAdminPassword
            // 
            this.lblAdminPassword.AutoSize = true;
            this.lblAdminPassword.Location = new System.Drawing.Point(295, 64);
            this.lblAdminPassword.Name = "lblAdminPassword";
            this.lblAdminPassword.Text = "Password:";
            // 
            // txtAdminPassword
            // 
            this.txtAdminPassword.Location = new System.Drawing.Point(365, 61);
            this.txtAdminPassword.Name = "txtAdminPassword";
            this.txtAdminPassword.PasswordChar = '*';
            this.txtAdminPassword.Size = new System.Drawing.Size(170, 23);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(555, 58);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(110, 28);
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // pnlMailboxes
            // 
            this.pnlMailboxes.Location = new System.Drawing.Point(0, 90);
            this.pnlMailboxes.Name = "pnlMailboxes";
            this.pnlMailboxes.Size = new System.Drawing.Size(746, 145);
            // 
            // ExportToExchange
            // 
            this.Controls.Add(this.lblExchServer);
            this.Controls.Add(this.txtExchServer);
            this.Controls.Add(this.lblExchVersion);
            this.Controls.Add(this.cmbExchVersion);
            this.Controls.Add(this.chkAdvOptions);
            this.Controls.Add(this.lblADAddress);
            this.Controls.Add(this.txtADAddress);
            this.Controls.Add(this.chkSearchInSubDomain);
            this.Controls.Add(this.lblAdminUser);
            this.Controls.Add(this.txtAdminUser);
            this.Controls.Add(this.lblAdminPassword);
            this.Controls.Add(this.txtAdminPassword);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.pnlMailboxes);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ExportToExchange";
            this.Size = new System.Drawing.Size(746, 235);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblExchServer;
        public System.Windows.Forms.TextBox txtExchServer;
        private System.Windows.Forms.Label lblExchVersion;
        public System.Windows.Forms.ComboBox cmbExchVersion;
        public System.Windows.Forms.CheckBox chkAdvOptions;
        private System.Windows.Forms.Label lblADAddress;
        public System.Windows.Forms.TextBox txtADAddress;
        public System.Windows.Forms.CheckBox chkSearchInSubDomain;
        private System.Windows.Forms.Label lblAdminUser;
        public System.Windows.Forms.TextBox txtAdminUser;
        private System.Windows.Forms.Label lblAdminPassword;
        public System.Windows.Forms.TextBox txtAdminPassword;
        public System.Windows.Forms.Button btnConnect;
        public System.Windows.Forms.Panel pnlMailboxes;
    }
}
