namespace MailMigrationWizard
{
    using System.Windows.Forms;

    public partial class AdvanceSettings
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.chkBoxHTMLFormatting = new System.Windows.Forms.CheckBox();
            this.chkBoxInetHeader = new System.Windows.Forms.CheckBox();
            this.chkBoxAllDocuments = new System.Windows.Forms.CheckBox();
            this.chkBoxDocklink = new System.Windows.Forms.CheckBox();
            this.chkBoxRemoveEncryption = new System.Windows.Forms.CheckBox();
            this.lblRemoveEncryption = new System.Windows.Forms.Label();
            this.chkBoxSetSMTP = new System.Windows.Forms.CheckBox();
            this.cmbBoxSMTPFormat = new System.Windows.Forms.ComboBox();
            this.lblDomainName = new System.Windows.Forms.Label();
            this.txtBoxDomainName = new System.Windows.Forms.TextBox();
            this.lblCSVFilePath = new System.Windows.Forms.Label();
            this.txtBoxCSVFilePath = new System.Windows.Forms.TextBox();
            this.chkBoxFolderMapping = new System.Windows.Forms.CheckBox();
            this.dtGridViewFoldMapping = new System.Windows.Forms.DataGridView();
            this.SourceFolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetFolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chkBoxIncldFold = new System.Windows.Forms.CheckBox();
            this.dtGridVwIncdFold = new System.Windows.Forms.DataGridView();
            this.IncludeFolders = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridViewFoldMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridVwIncdFold)).BeginInit();
            this.SuspendLayout();
            // 
            // chkBoxHTMLFormatting
            // 
            this.chkBoxHTMLFormatting.AutoSize = true;
            this.chkBoxHTMLFormatting.Location = new System.Drawing.Point(15, 12);
            this.chkBoxHTMLFormatting.Name = "chkBoxHTMLFormatting";
            this.chkBoxHTMLFormatting.Text = "HTML formatting";
            // 
            // chkBoxInetHeader
            // 
            this.chkBoxInetHeader.AutoSize = true;
            this.chkBoxInetHeader.Location = new System.Drawing.Point(185, 12);
            this.chkBoxInetHeader.Name = "chkBoxInetHeader";
            this.chkBoxInetHeader.Text = "Internet headers";
            // 
            // chkBoxAllDocuments
            // 
            this.chkBoxAllDocuments.AutoSize = true;
            this.chkBoxAllDocuments.Location = new System.Drawing.Point(355, 12);
            this.chkBoxAllDocuments.Name = "chkBoxAllDocuments";
            this.chkBoxAllDocuments.Text = "All documents";
            // 
            // chkBoxDocklink
            // 
            this.chkBoxDocklink.AutoSize = true;
            this.chkBoxDocklink.Location = new System.Drawing.Point(15, 40);
            this.chkBoxDocklink.Name = "chkBoxDocklink";
            this.chkBoxDocklink.Text = "Doc links";
            // 
            // chkBoxRemoveEncryption
            // 
            this.chkBoxRemoveEncryption.AutoSize = true;
            this.chkBoxRemoveEncryption.Location = new System.Drawing.Point(185, 41);
            this.chkBoxRemoveEncryption.Name = "chkBoxRemoveEncryption";
            // 
            // lblRemoveEncryption
            // 
            this.lblRemoveEncryption.AutoSize = true;
            this.lblRemoveEncryption.Location = new System.Drawing.Point(203, 41);
            this.lblRemoveEncryption.Name = "lblRemoveEncryption";
            this.lblRemoveEncryption.Text = "Remove encryption";
            // 
            // chkBoxSetSMTP
            // 
            this.chkBoxSetSMTP.AutoSize = true;
            this.chkBoxSetSMTP.Location = new System.Drawing.Point(15, 72);
            this.chkBoxSetSMTP.Name = "chkBoxSetSMTP";
            this.chkBoxSetSMTP.Text = "Set SMTP addresses as";
            // 
            // cmbBoxSMTPFormat
            // 
            this.cmbBoxSMTPFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxSMTPFormat.Items.AddRange(new object[] { "FirstName.LastName", "FirstNameLastName", "FirstName_LastName", "FLastName" });
            this.cmbBoxSMTPFormat.Location = new System.Drawing.Point(185, 70);
            this.cmbBoxSMTPFormat.Name = "cmbBoxSMTPFormat";
            this.cmbBoxSMTPFormat.Size = new System.Drawing.Size(150, 23);
            // 
            // lblDomainName
            // 
            this.lblDomainName.AutoSize = true;
            this.lblDomainName.Location = new System.Drawing.Point(345, 73);
            this.lblDomainName.Name = "lblDomainName";
            this.lblDomainName.Text = "@";
            // 
            // txtBoxDomainName
            // 
            this.txtBoxDomainName.Location = new System.Drawing.Point(365, 70);
            this.txtBoxDomainName.Name = "txtBoxDomainName";
            this.txtBoxDomainName.Size = new System.Drawing.Size(140, 23);
            // 
            // lblCSVFilePath
            // 
            this.lblCSVFilePath.AutoSize = true;
            this.lblCSVFilePath.Location = new System.Drawing.Point(12, 105);
            this.lblCSVFilePath.Name = "lblCSVFilePath";
            this.lblCSVFilePath.Text = "External contacts (CSV):";
            // 
            // txtBoxCSVFilePath
            // 
            this.txtBoxCSVFilePath.Location = new System.Drawing.Point(185, 102);
            this.txtBoxCSVFilePath.Name = "txtBoxCSVFilePath";
            this.txtBoxCSVFilePath.Size = new System.Drawing.Size(320, 23);
            // 
            // chkBoxFolderMapping
            // 
            this.chkBoxFolderMapping.AutoSize = true;
            this.chkBoxFolderMapping.Location = new System.Drawing.Point(15, 136);
            this.chkBoxFolderMapping.Name = "chkBoxFolderMapping";
            this.chkBoxFolderMapping.Text = "Map folders";
            // 
            // dtGridViewFoldMapping
            // 
            this.dtGridViewFoldMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dtGridViewFoldMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dtGridViewFoldMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.SourceFolder, this.TargetFolder });
            this.dtGridViewFoldMapping.Location = new System.Drawing.Point(15, 160);
            this.dtGridViewFoldMapping.Name = "dtGridViewFoldMapping";
            this.dtGridViewFoldMapping.RowHeadersVisible = false;
            this.dtGridViewFoldMapping.Size = new System.Drawing.Size(490, 100);
            // 
            // SourceFolder
            // 
            this.SourceFolder.HeaderText = "Source folder";
            this.SourceFolder.Name = "SourceFolder";
            // 
            // TargetFolder
            // 
            this.TargetFolder.HeaderText = "Target folder";
            this.TargetFolder.Name = "TargetFolder";
            // 
            // chkBoxIncldFold
            // 
            this.chkBoxIncldFold.AutoSize = true;
            this.chkBoxIncldFold.Location = new System.Drawing.Point(15, 270);
            this.chkBoxIncldFold.Name = "chkBoxIncldFold";
            this.chkBoxIncldFold.Text = "Export only these folders";
            // 
            // dtGridVwIncdFold
            // 
            this.dtGridVwIncdFold.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dtGridVwIncdFold.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dtGridVwIncdFold.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.IncludeFolders });
            this.dtGridVwIncdFold.Location = new System.Drawing.Point(15, 294);
            this.dtGridVwIncdFold.Name = "dtGridVwIncdFold";
            this.dtGridVwIncdFold.RowHeadersVisible = false;
            this.dtGridVwIncdFold.Size = new System.Drawing.Size(490, 90);
            // 
            // IncludeFolders
            // 
            this.IncludeFolders.HeaderText = "Folder";
            this.IncludeFolders.Name = "IncludeFolders";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(325, 395);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 28);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(418, 395);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 28);
            this.btnCancel.Text = "Cancel";
            // 
            // AdvanceSettings
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(520, 435);
            this.Controls.Add(this.chkBoxHTMLFormatting);
            this.Controls.Add(this.chkBoxInetHeader);
            this.Controls.Add(this.chkBoxAllDocuments);
            this.Controls.Add(this.chkBoxDocklink);
            this.Controls.Add(this.chkBoxRemoveEncryption);
            this.Controls.Add(this.lblRemoveEncryption);
            this.Controls.Add(this.chkBoxSetSMTP);
            this.Controls.Add(this.cmbBoxSMTPFormat);
            this.Controls.Add(this.lblDomainName);
            this.Controls.Add(this.txtBoxDomainName);
            this.Controls.Add(this.lblCSVFilePath);
            this.Controls.Add(this.txtBoxCSVFilePath);
            this.Controls.Add(this.chkBoxFolderMapping);
            this.Controls.Add(this.dtGridViewFoldMapping);
            this.Controls.Add(this.chkBoxIncldFold);
            this.Controls.Add(this.dtGridVwIncdFold);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvanceSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Settings";
            ((System.ComponentModel.ISupportInitialize)(this.dtGridViewFoldMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtGridVwIncdFold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public System.Windows.Forms.CheckBox chkBoxHTMLFormatting;
        public System.Windows.Forms.CheckBox chkBoxInetHeader;
        public System.Windows.Forms.CheckBox chkBoxAllDocuments;
        public System.Windows.Forms.CheckBox chkBoxDocklink;
        public System.Windows.Forms.CheckBox chkBoxRemoveEncryption;
        public System.Windows.Forms.Label lblRemoveEncryption;
        public System.Windows.Forms.CheckBox chkBoxSetSMTP;
        public System.Windows.Forms.ComboBox cmbBoxSMTPFormat;
        private System.Windows.Forms.Label lblDomainName;
        public System.Windows.Forms.TextBox txtBoxDomainName;
        private System.Windows.Forms.Label lblCSVFilePath;
        public System.Windows.Forms.TextBox txtBoxCSVFilePath;
        public System.Windows.Forms.CheckBox chkBoxFolderMapping;
        public System.Windows.Forms.DataGridView dtGridViewFoldMapping;
        private System.Windows.Forms.DataGridViewTextBoxColumn SourceFolder;
        private System.Windows.Forms.DataGridViewTextBoxColumn TargetFolder;
        public System.Windows.Forms.CheckBox chkBoxIncldFold;
        public System.Windows.Forms.DataGridView dtGridVwIncdFold;
        private System.Windows.Forms.DataGridViewTextBoxColumn IncludeFolders;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
