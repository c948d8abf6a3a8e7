namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class NSFSourceView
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.RdBtnNSFFiles = new System.Windows.Forms.RadioButton();
            this.RdBtnDominoServer = new System.Windows.Forms.RadioButton();
            this.lblDominoServer = new System.Windows.Forms.Label();
            this.txtDominoServer = new System.Windows.Forms.TextBox();
            this.lblNotesPassword = new System.Windows.Forms.Label();
            this.txtNotesPassword = new System.Windows.Forms.TextBox();
            this.NSFGridView = new System.Windows.Forms.DataGridView();
            this.NsfFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnAddFiles = new System.Windows.Forms.Button();
            this.btnAddFolder = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lblNamesFile = new System.Windows.Forms.Label();
            this.txtBoxNamesFilePath = new System.Windows.Forms.TextBox();
            this.btnBrowseNamesFile = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.NSFGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(12, 10);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Step 1: Select the Lotus Notes NSF file(s) to migrate";
            // 
            // RdBtnNSFFiles
            // 
            this.RdBtnNSFFiles.AutoSize = true;
            this.RdBtnNSFFiles.Checked = true;
            this.RdBtnNSFFiles.Location = new System.Drawing.Point(15, 40);
            this.RdBtnNSFFiles.Name = "RdBtnNSFFiles";
            this.RdBtnNSFFiles.Text = "Local NSF file(s)";
            // 
            // RdBtnDominoServer
            // 
            this.RdBtnDominoServer.AutoSize = true;
            this.RdBtnDominoServer.Location = new System.Drawing.Point(180, 40);
            this.RdBtnDominoServer.Name = "RdBtnDominoServer";
            this.RdBtnDominoServer.Text = "NSF file(s) on the Domino server";
            this.RdBtnDominoServer.CheckedChanged += new System.EventHandler(this.RdBtnDominoServer_CheckedChanged);
            // 
            // lblDominoServer
            // 
            this.lblDominoServer.AutoSize = true;
            this.lblDominoServer.Location = new System.Drawing.Point(420, 42);
            this.lblDominoServer.Name = "lblDominoServer";
            this.lblDominoServer.Text = "Server:";
            // 
            // txtDominoServer
            // 
            this.txtDominoServer.Enabled = false;
            this.txtDominoServer.Location = new System.Drawing.Point(470, 38);
            this.txtDominoServer.Name = "txtDominoServer";
            this.txtDominoServer.Size = new System.Drawing.Size(120, 23);
            // 
            // lblNotesPassword
            // 
            this.lblNotesPassword.AutoSize = true;
            this.lblNotesPassword.Location = new System.Drawing.Point(600, 42);
            this.lblNotesPassword.Name = "lblNotesPassword";
            this.lblNotesPassword.Text = "Password:";
            // 
            // txtNotesPassword
            // 
            this.txtNotesPassword.Location = new System.Drawing.Point(665, 38);
            this.txtNotesPassword.Name = "txtNotesPassword";
            this.txtNotesPassword.Size = new System.Drawing.Size(90, 23);
            this.txtNotesPassword.UseSystemPasswordChar = true;
            // 
            // NSFGridView
            // 
            this.NSFGridView.AllowUserToAddRows = false;
            this.NSFGridView.AllowUserToDeleteRows = false;
            this.NSFGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.NSFGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.NSFGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.NSFGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.NsfFile });
            this.NSFGridView.Location = new System.Drawing.Point(15, 70);
            this.NSFGridView.Name = "NSFGridView";
            this.NSFGridView.ReadOnly = true;
            this.NSFGridView.RowHeadersVisible = false;
            this.NSFGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.NSFGridView.Size = new System.Drawing.Size(620, 250);
            // 
            // NsfFile
            // 
            this.NsfFile.HeaderText = "NSF File(s)";
            this.NsfFile.Name = "NsfFile";
            // 
            // btnAddFiles
            // 
            this.btnAddFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFiles.Location = new System.Drawing.Point(645, 70);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new System.Drawing.Size(110, 28);
            this.btnAddFiles.Text = "Add File(s)";
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFolder.Location = new System.Drawing.Point(645, 106);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(110, 28);
            this.btnAddFolder.Text = "Add Folder";
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Enabled = false;
            this.btnRemove.Location = new System.Drawing.Point(645, 142);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(110, 28);
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblNamesFile
            // 
            this.lblNamesFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNamesFile.AutoSize = true;
            this.lblNamesFile.Location = new System.Drawing.Point(12, 335);
            this.lblNamesFile.Name = "lblNamesFile";
            this.lblNamesFile.Text = "names.nsf file (optional):";
            // 
            // txtBoxNamesFilePath
            // 
            this.txtBoxNamesFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBoxNamesFilePath.Location = new System.Drawing.Point(180, 332);
            this.txtBoxNamesFilePath.Name = "txtBoxNamesFilePath";
            this.txtBoxNamesFilePath.ReadOnly = true;
            this.txtBoxNamesFilePath.Size = new System.Drawing.Size(455, 23);
            // 
            // btnBrowseNamesFile
            // 
            this.btnBrowseNamesFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseNamesFile.Location = new System.Drawing.Point(645, 330);
            this.btnBrowseNamesFile.Name = "btnBrowseNamesFile";
            this.btnBrowseNamesFile.Size = new System.Drawing.Size(110, 28);
            this.btnBrowseNamesFile.Text = "Browse...";
            this.btnBrowseNamesFile.Click += new System.EventHandler(this.btnBrowseNamesFile_Click);
            // 
            // NSFSourceView
            // 
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.RdBtnNSFFiles);
            this.Controls.Add(this.RdBtnDominoServer);
            this.Controls.Add(this.lblDominoServer);
            this.Controls.Add(this.txtDominoServer);
            this.Controls.Add(this.lblNotesPassword);
            this.Controls.Add(this.txtNotesPassword);
            this.Controls.Add(this.NSFGridView);
            this.Controls.Add(this.btnAddFiles);
            this.Controls.Add(this.btnAddFolder);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.lblNamesFile);
            this.Controls.Add(this.txtBoxNamesFilePath);
            this.Controls.Add(this.btnBrowseNamesFile);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "NSFSourceView";
            this.Size = new System.Drawing.Size(770, 370);
            ((System.ComponentModel.ISupportInitialize)(this.NSFGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.RadioButton RdBtnNSFFiles;

        /// <summary>
        /// Choice of NSF files on the Domino server.
        /// </summary>
        public System.Windows.Forms.RadioButton RdBtnDominoServer;
        private System.Windows.Forms.Label lblDominoServer;

        /// <summary>
        /// The Domino server of the mailboxes (enabled while the Domino choice is on) and the Notes password.
        /// </summary>
        public System.Windows.Forms.TextBox txtDominoServer;
        private System.Windows.Forms.Label lblNotesPassword;
        public System.Windows.Forms.TextBox txtNotesPassword;

        /// <summary>
        /// Grid of the selected NSF files, column 0 the path.
        /// </summary>
        public System.Windows.Forms.DataGridView NSFGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn NsfFile;
        internal System.Windows.Forms.Button btnAddFiles;
        internal System.Windows.Forms.Button btnAddFolder;
        public System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Label lblNamesFile;
        public System.Windows.Forms.TextBox txtBoxNamesFilePath;
        internal System.Windows.Forms.Button btnBrowseNamesFile;
    }
}
