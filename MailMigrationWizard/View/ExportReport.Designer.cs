namespace MailMigrationWizard.View
{
    using System.Windows.Forms;

    public partial class ExportReport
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
            this.dtGrdVwFinalReport = new System.Windows.Forms.DataGridView();
            this.FinalRepFilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepMails = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepContacts = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepCalendars = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepTasks = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepJournals = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalRepDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalReportStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FinalProgress = new System.Windows.Forms.ProgressBar();
            this.lblPercent = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtGrdVwFinalReport)).BeginInit();
            this.SuspendLayout();
            // 
            // dtGrdVwFinalReport
            // 
            this.dtGrdVwFinalReport.AllowUserToAddRows = false;
            this.dtGrdVwFinalReport.AllowUserToDeleteRows = false;
            this.dtGrdVwFinalReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dtGrdVwFinalReport.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dtGrdVwFinalReport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.FinalRepFilePath, this.FinalRepMails, this.FinalRepContacts, this.FinalRepCalendars, this.FinalRepTasks, this.FinalRepJournals, this.FinalRepSize, this.FinalRepDuration, this.FinalReportStatus });
            this.dtGrdVwFinalReport.Location = new System.Drawing.Point(0, 0);
            this.dtGrdVwFinalReport.Name = "dtGrdVwFinalReport";
            this.dtGrdVwFinalReport.ReadOnly = true;
            this.dtGrdVwFinalReport.RowHeadersVisible = false;
            this.dtGrdVwFinalReport.Size = new System.Drawing.Size(758, 205);
            // 
            // FinalRepFilePath
            // 
            this.FinalRepFilePath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FinalRepFilePath.HeaderText = "NSF File";
            this.FinalRepFilePath.Name = "FinalRepFilePath";
            // 
            // FinalRepMails
            // 
            this.FinalRepMails.HeaderText = "Mails";
            this.FinalRepMails.Name = "FinalRepMails";
            this.FinalRepMails.Width = 45;
            // 
            // FinalRepContacts
            // 
            this.FinalRepContacts.HeaderText = "Contacts";
            this.FinalRepContacts.Name = "FinalRepContacts";
            this.FinalRepContacts.Width = 58;
            // 
            // FinalRepCalendars
            // 
            this.FinalRepCalendars.HeaderText = "Calendars";
            this.FinalRepCalendars.Name = "FinalRepCalendars";
            this.FinalRepCalendars.Width = 65;
            // 
            // FinalRepTasks
            // 
            this.FinalRepTasks.HeaderText = "Tasks";
            this.FinalRepTasks.Name = "FinalRepTasks";
            this.FinalRepTasks.Width = 42;
            // 
            // FinalRepJournals
            // 
            this.FinalRepJournals.HeaderText = "Journals";
            this.FinalRepJournals.Name = "FinalRepJournals";
            this.FinalRepJournals.Width = 58;
            // 
            // FinalRepSize
            // 
            this.FinalRepSize.HeaderText = "Size";
            this.FinalRepSize.Name = "FinalRepSize";
            this.FinalRepSize.Width = 70;
            // 
            // FinalRepDuration
            // 
            this.FinalRepDuration.HeaderText = "Duration";
            this.FinalRepDuration.Name = "FinalRepDuration";
            this.FinalRepDuration.Width = 165;
            // 
            // FinalReportStatus
            // 
            this.FinalReportStatus.HeaderText = "Status";
            this.FinalReportStatus.Name = "FinalReportStatus";
            this.FinalReportStatus.Width = 75;
            // 
            // FinalProgress
            // 
            this.FinalProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.FinalProgress.Location = new System.Drawing.Point(0, 214);
            this.FinalProgress.Name = "FinalProgress";
            this.FinalProgress.Size = new System.Drawing.Size(700, 20);
            // 
            // lblPercent
            // 
            this.lblPercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPercent.AutoSize = true;
            this.lblPercent.Location = new System.Drawing.Point(710, 216);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Text = "0 %";
            // 
            // ExportReport
            // 
            this.Controls.Add(this.dtGrdVwFinalReport);
            this.Controls.Add(this.FinalProgress);
            this.Controls.Add(this.lblPercent);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "ExportReport";
            this.Size = new System.Drawing.Size(758, 240);
            ((System.ComponentModel.ISupportInitialize)(this.dtGrdVwFinalReport)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// One row per NSF file; the columns are named as SecondStepPresenter and Manager fill them.
        /// </summary>
        public System.Windows.Forms.DataGridView dtGrdVwFinalReport;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepFilePath;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepMails;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepContacts;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepCalendars;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepTasks;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepJournals;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalRepDuration;
        private System.Windows.Forms.DataGridViewTextBoxColumn FinalReportStatus;
        public System.Windows.Forms.ProgressBar FinalProgress;
        public System.Windows.Forms.Label lblPercent;
    }
}
