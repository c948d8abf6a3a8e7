namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class SecondStepUserControl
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
            this.pnlTarget = new System.Windows.Forms.Panel();
            this.lblExportAs = new System.Windows.Forms.Label();
            this.rdBtnPST = new System.Windows.Forms.RadioButton();
            this.rdBtnMBOX = new System.Windows.Forms.RadioButton();
            this.rdBtnExchange = new System.Windows.Forms.RadioButton();
            this.rdBtnOffice365 = new System.Windows.Forms.RadioButton();
            this.lblDestPath = new System.Windows.Forms.Label();
            this.txtBoxDestPath = new System.Windows.Forms.TextBox();
            this.btnBrowseDest = new System.Windows.Forms.Button();
            this.chkMaintainFoldHierarchy = new System.Windows.Forms.CheckBox();
            this.m_objExpReport = new MailMigrationWizard.View.ExportReport();
            this.m_objExportToPST = new MailMigrationWizard.View.ExportToPST();
            this.m_objExportToExchange = new MailMigrationWizard.View.ExportToExchange();
            this.m_objExportToOffice365 = new MailMigrationWizard.View.ExportToOffice365();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnSaveReport = new System.Windows.Forms.Button();
            this.pnlTarget.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(12, 10);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Step 2: Choose the export target and options";
            // 
            // pnlTarget
            // 
            this.pnlTarget.Controls.Add(this.lblExportAs);
            this.pnlTarget.Controls.Add(this.rdBtnPST);
            this.pnlTarget.Controls.Add(this.rdBtnMBOX);
            this.pnlTarget.Controls.Add(this.rdBtnExchange);
            this.pnlTarget.Controls.Add(this.rdBtnOffice365);
            this.pnlTarget.Controls.Add(this.lblDestPath);
            this.pnlTarget.Controls.Add(this.txtBoxDestPath);
            this.pnlTarget.Controls.Add(this.btnBrowseDest);
            this.pnlTarget.Controls.Add(this.chkMaintainFoldHierarchy);
            this.pnlTarget.Location = new System.Drawing.Point(0, 35);
            this.pnlTarget.Name = "pnlTarget";
            this.pnlTarget.Size = new System.Drawing.Size(770, 95);
            // 
            // lblExportAs
            // 
            this.lblExportAs.AutoSize = true;
            this.lblExportAs.Location = new System.Drawing.Point(12, 8);
            this.lblExportAs.Name = "lblExportAs";
            this.lblExportAs.Text = "Export to:";
            // 
            // rdBtnPST
            // 
            this.rdBtnPST.AutoSize = true;
            this.rdBtnPST.Checked = true;
            this.rdBtnPST.Location = new System.Drawing.Point(142, 6);
            this.rdBtnPST.Name = "rdBtnPST";
            this.rdBtnPST.Text = "PST";
            this.rdBtnPST.CheckedChanged += new System.EventHandler(this.rdBtnTarget_CheckedChanged);
            // 
            // rdBtnMBOX
            // 
            this.rdBtnMBOX.AutoSize = true;
            this.rdBtnMBOX.Location = new System.Drawing.Point(252, 6);
            this.rdBtnMBOX.Name = "rdBtnMBOX";
            this.rdBtnMBOX.Text = "MBOX";
            this.rdBtnMBOX.CheckedChanged += new System.EventHandler(this.rdBtnTarget_CheckedChanged);
            // 
            // rdBtnExchange
            // 
            this.rdBtnExchange.AutoSize = true;
            this.rdBtnExchange.Location = new System.Drawing.Point(362, 6);
            this.rdBtnExchange.Name = "rdBtnExchange";
            this.rdBtnExchange.Text = "Exchange";
            this.rdBtnExchange.CheckedChanged += new System.EventHandler(this.rdBtnTarget_CheckedChanged);
            // 
            // rdBtnOffice365
            // 
            this.rdBtnOffice365.AutoSize = true;
            this.rdBtnOffice365.Location = new System.Drawing.Point(472, 6);
            this.rdBtnOffice365.Name = "rdBtnOffice365";
            this.rdBtnOffice365.Text = "Office 365";
            this.rdBtnOffice365.CheckedChanged += new System.EventHandler(this.rdBtnTarget_CheckedChanged);
            // 
            // lblDestPath
            // 
            this.lblDestPath.AutoSize = true;
            this.lblDestPath.Location = new System.Drawing.Point(12, 40);
            this.lblDestPath.Name = "lblDestPath";
            this.lblDestPath.Text = "Destination folder:";
            // 
            // txtBoxDestPath
            // 
            this.txtBoxDestPath.Location = new System.Drawing.Point(142, 37);
            this.txtBoxDestPath.Name = "txtBoxDestPath";
            this.txtBoxDestPath.Size = new System.Drawing.Size(493, 23);
            // 
            // btnBrowseDest
            // 
            this.btnBrowseDest.Location = new System.Drawing.Point(645, 35);
            this.btnBrowseDest.Name = "btnBrowseDest";
            this.btnBrowseDest.Size = new System.Drawing.Size(110, 28);
            this.btnBrowseDest.Text = "Browse...";
            this.btnBrowseDest.Click += new System.EventHandler(this.btnBrowseDest_Click);
            // 
            // chkMaintainFoldHierarchy
            // 
            this.chkMaintainFoldHierarchy.AutoSize = true;
            this.chkMaintainFoldHierarchy.Checked = true;
            this.chkMaintainFoldHierarchy.Location = new System.Drawing.Point(15, 68);
            this.chkMaintainFoldHierarchy.Name = "chkMaintainFoldHierarchy";
            this.chkMaintainFoldHierarchy.Text = "Maintain folder hierarchy";
            // 
            // m_objExpReport
            // 
            this.m_objExpReport.Location = new System.Drawing.Point(12, 135);
            this.m_objExpReport.Name = "m_objExpReport";
            this.m_objExpReport.Size = new System.Drawing.Size(746, 235);
            // 
            // m_objExportToPST
            // 
            this.m_objExportToPST.Location = new System.Drawing.Point(12, 135);
            this.m_objExportToPST.Name = "m_objExportToPST";
            this.m_objExportToPST.Size = new System.Drawing.Size(746, 235);
            // 
            // m_objExportToExchange
            // 
            this.m_objExportToExchange.Location = new System.Drawing.Point(12, 135);
            this.m_objExportToExchange.Name = "m_objExportToExchange";
            this.m_objExportToExchange.Size = new System.Drawing.Size(746, 235);
            this.m_objExportToExchange.Visible = false;
            // 
            // m_objExportToOffice365
            // 
            this.m_objExportToOffice365.Location = new System.Drawing.Point(12, 135);
            this.m_objExportToOffice365.Name = "m_objExportToOffice365";
            this.m_objExportToOffice365.Size = new System.Drawing.Size(746, 235);
            this.m_objExportToOffice365.Visible = false;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(425, 378);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(100, 28);
            this.btnExport.Text = "Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(425, 378);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(100, 28);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(535, 378);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 28);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnSaveReport
            // 
            this.btnSaveReport.Location = new System.Drawing.Point(645, 378);
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Size = new System.Drawing.Size(110, 28);
            this.btnSaveReport.Text = "Save Report";
            this.btnSaveReport.Click += new System.EventHandler(this.btnSaveReport_Click);
            // 
            // SecondStepUserControl
            // 
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlTarget);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnSaveReport);
            this.Controls.Add(this.m_objExpReport);
            this.Controls.Add(this.m_objExportToPST);
            this.Controls.Add(this.m_objExportToExchange);
            this.Controls.Add(this.m_objExportToOffice365);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "SecondStepUserControl";
            this.Size = new System.Drawing.Size(770, 416);
            this.pnlTarget.ResumeLayout(false);
            this.pnlTarget.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlTarget;
        private System.Windows.Forms.Label lblExportAs;
        public System.Windows.Forms.RadioButton rdBtnPST;
        public System.Windows.Forms.RadioButton rdBtnMBOX;
        public System.Windows.Forms.RadioButton rdBtnExchange;
        public System.Windows.Forms.RadioButton rdBtnOffice365;
        private System.Windows.Forms.Label lblDestPath;
        public System.Windows.Forms.TextBox txtBoxDestPath;
        public System.Windows.Forms.Button btnBrowseDest;
        public System.Windows.Forms.CheckBox chkMaintainFoldHierarchy;

        /// <summary>
        /// The report of the run.
        /// </summary>
        public MailMigrationWizard.View.ExportReport m_objExpReport;

        /// <summary>
        /// Options of a PST or MBOX export.
        /// </summary>
        public MailMigrationWizard.View.ExportToPST m_objExportToPST;
        public System.Windows.Forms.Button btnExport;
        public System.Windows.Forms.Button btnStop;
        public System.Windows.Forms.Button btnOk;
        public System.Windows.Forms.Button btnSaveReport;
    }
}
