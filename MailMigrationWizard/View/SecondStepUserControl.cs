/*
 * Turns the step 1 selection into a table of NSF files and shows the options view that matches the
 * chosen target. On Export it checks the destination and the target's own inputs, then copies the
 * settings into public fields for SecondStepPresenter. It starts the presenter's Export on a
 * background thread, and the presenter reports back through the report-grid methods at the end of
 * the class. LoadSelectedFiles builds the table that Export hands to that thread, so it has to run
 * before a run starts.
 */
namespace MailMigrationWizard.View
{
    using System;
    using System.Data;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using MailMigrationWizard.Classes;
    using MailMigrationWizard.Presenter;
    using SysFramework.Tools;
    using TORTEZA.Writer.SysWriterCommon;

    /// <summary>
    /// Step 2 of the wizard: the export target, destination and options, the run and its report.
    /// </summary>
    public partial class SecondStepUserControl : UserControl
    {
        /// <summary>
        /// Must be set before LoadSelectedFiles runs or the target changes, because both read the
        /// step 1 view and TargetType through it.
        /// </summary>
        public MainForm m_objMainForm;
        // Nothing in the program registers a licence, so it runs as its demo.
        public bool m_IsDemoVersion = true;

        /// <summary>
        /// Domino server mailboxes, as chosen on step 1.
        /// </summary>
        public bool m_ISDominoMailBoxSelected;
        public string m_DominoServerName;
        public string m_DominoClientPassword;

        /// <summary>
        /// The run's settings, read by SecondStepPresenter.Export.
        /// </summary>
        public ExportInfo m_objExportInfo = new ExportInfo();
        /// <summary>
        /// Set from the check box on each Export click.
        /// </summary>
        public bool m_IsMaintainFoldHierarchy;
        public FilterOptions m_objFilterOptions;

        /// <summary>
        /// Selected NSF files: column 0 the path, then "NSF Name", "UserId", "Password".
        /// </summary>
        public DataTable m_objSelNSFDataTable;

        /// <summary>
        /// Exchange and Office 365 settings, filled by their options views.
        /// </summary>
        public ExchangeUserCredentials m_objExchUsrCredentials;
        public ExportToExchange m_objExportToExchange;
        public ExportToOffice365 m_objExportToOffice365;
        /// <summary>
        /// These three Office 365 fields are refreshed on every Export click, whichever target is
        /// chosen.
        /// </summary>
        public bool m_ISOffice365UserImpersonation;
        public string m_Office365AdminUserID;
        public string m_Office365AdminPassword;

        /// <summary>
        /// Presenter of the current run.
        /// </summary>
        private SecondStepPresenter m_objPresenter;

        public SecondStepUserControl()
        {
            InitializeComponent();
            // Starts with the options and Export visible, the report and Stop hidden, OK disabled
            // and Save Report hidden.
            ShowReport(false);
        }

        /// <summary>
        /// Takes the NSF files chosen on step 1.
        /// </summary>
        public void LoadSelectedFiles()
        {
            // The chained assignment copies the step 1 choice into this control and all three
            // options views in one statement, and it is read again on each call.
            m_ISDominoMailBoxSelected = m_objExportToPST.m_IsDominoMailBoxSelected = m_objExportToExchange.m_IsDominoMailBoxSelected = m_objExportToOffice365.m_IsDominoMailBoxSelected = m_objMainForm.m_objNSFSourceView.RdBtnDominoServer.Checked;
            m_DominoServerName = m_objMainForm.m_objNSFSourceView.txtDominoServer.Text.Trim();
            m_DominoClientPassword = m_objMainForm.m_objNSFSourceView.txtNotesPassword.Text;
            // A new table is built on each call, so files removed on step 1 disappear. The
            // Exchange view holds this same instance, so rows it changes are seen here.
            m_objSelNSFDataTable = m_objExportToExchange.m_objSelNSFDataTable = new DataTable();
            m_objSelNSFDataTable.Columns.Add("NSF File");
            m_objSelNSFDataTable.Columns.Add("NSF Name");
            m_objSelNSFDataTable.Columns.Add("UserId");
            m_objSelNSFDataTable.Columns.Add("Password");
            foreach (DataGridViewRow objRow in m_objMainForm.m_objNSFSourceView.NSFGridView.Rows)
            {
                // Example: C:\Mail\archive.nsf gives the row (C:\Mail\archive.nsf, archive) with
                // the user id and password columns left empty for the target views to fill.
                string strPath = objRow.Cells[0].Value.ToString();
                m_objSelNSFDataTable.Rows.Add(strPath, Path.GetFileNameWithoutExtension(strPath), "", "");
            }
            m_objExportToOffice365.ShowFiles(m_objSelNSFDataTable);
        }

        private void rdBtnTarget_CheckedChanged(object sender, EventArgs e)
        {
            // All four radio buttons run this handler, and it reads all of them, so the result
            // depends only on which one is checked at that moment. When none of MBOX, Exchange or
            // Office 365 is checked, the target falls back to PST.
            m_objMainForm.TargetType = rdBtnMBOX.Checked ? Target.MBOX : rdBtnExchange.Checked ? Target.EXCHANGE : rdBtnOffice365.Checked ? Target.OFFICE365 : Target.PST;
            // MBOX reuses the PST options view; only the split-PST panel differs.
            m_objExportToPST.Visible = rdBtnPST.Checked || rdBtnMBOX.Checked;
            m_objExportToExchange.Visible = rdBtnExchange.Checked;
            m_objExportToOffice365.Visible = rdBtnOffice365.Checked;
            // Splitting applies only to PST, which matches the TargetType check in the PST
            // overload of GetFilterOptions.
            m_objExportToPST.pnlSplitPST.Visible = rdBtnPST.Checked;
        }

        private void btnBrowseDest_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
            {
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    txtBoxDestPath.Text = objDialog.SelectedPath;
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Every target, including Exchange and Office 365, needs an existing local folder;
            // this method does not create one.
            if (!Directory.Exists(txtBoxDestPath.Text))
            {
                SysUtil.ShowAlert(ResourceFile.APP_NAME, "Please choose an existing destination folder.", Choice.OK, IconType.WARNING);
                return;
            }
            // TakeMailboxes is called only for the Exchange target. When it returns false, the run
            // does not start.
            if (rdBtnExchange.Checked && !m_objExportToExchange.TakeMailboxes())
            {
                SysUtil.ShowAlert(ResourceFile.APP_NAME, "Please connect to Exchange and give every NSF file a mailbox that is found (a tick).", Choice.OK, IconType.WARNING);
                return;
            }
            ExportToOffice365 o365 = m_objExportToOffice365;
            if (rdBtnOffice365.Checked && !o365.TakeUsers())
            {
                SysUtil.ShowAlert(ResourceFile.APP_NAME, "Please give every NSF file its Office 365 user and password, or with impersonation its user and the admin's user and password.", Choice.OK, IconType.WARNING);
                return;
            }
            m_ISOffice365UserImpersonation = o365.chkImpersonation.Checked;
            m_Office365AdminUserID = o365.txtAdminUser.Text.Trim();
            m_Office365AdminPassword = o365.txtAdminPassword.Text;
            m_objExchUsrCredentials = m_objExportToExchange.m_objExchUsrCredentials;
            // The target is converted by name, so each Target value needs an ExportAS member with
            // the same name, e.g. Target.OFFICE365 to ExportAS.OFFICE365. Otherwise Enum.Parse
            // throws ArgumentException.
            m_objExportInfo.ExpAs = (ExportAS)Enum.Parse(typeof(ExportAS), m_objMainForm.TargetType.ToString());
            m_objExportInfo.DestFolderPath = txtBoxDestPath.Text;
            m_IsMaintainFoldHierarchy = chkMaintainFoldHierarchy.Checked;
            // Exchange passes no filter boxes, so all its date and duplicate-contact filters come
            // out off. PST and MBOX go through the overload that also reads the item-type boxes.
            m_objFilterOptions = rdBtnExchange.Checked ? GetFilterOptions(m_objExportToExchange, m_objExportToExchange.chkAdvOptions)
                : rdBtnOffice365.Checked ? GetFilterOptions(o365, o365.chkAdvOptions, o365.rdBtnMailFilters, o365.rdBtnCalFilters, o365.rdBtnTaskFilters, o365.rdBtnJournalFilters, o365.chkBoxExcldDupContacts)
                : GetFilterOptions(m_objExportToPST);
            // Clears the rows, progress bar and percentage left by an earlier run before the
            // report is shown.
            m_objExpReport.dtGrdVwFinalReport.Rows.Clear();
            m_objExpReport.FinalProgress.Value = 0;
            m_objExpReport.lblPercent.Text = "0 %";
            ShowReport(true);
            // A new presenter is made for each run, so Stop and Save Report act on the latest run.
            m_objPresenter = new SecondStepPresenter(this);
            // As a background thread it does not keep the process alive on exit. The table reaches
            // Export as the thread's start argument.
            new Thread(m_objPresenter.Export) { IsBackground = true }.Start(m_objSelNSFDataTable);
        }

        private FilterOptions GetFilterOptions(ExportToPST p_objView)
        {
            // Starts from the shared overload, which turns every item type on, then narrows them
            // to the ticked boxes that only the PST view has.
            FilterOptions objOptions = GetFilterOptions(p_objView, p_objView.chkAdvSettings, p_objView.rdBtnMailFilters, p_objView.rdBtnCalFilters, p_objView.rdBtnTaskFilters, p_objView.rdBtnJournalFilters, p_objView.chkBoxExcldDupContacts);
            objOptions.MailSelected = p_objView.chkMail.Checked;
            objOptions.CalendarSelected = p_objView.chkCalendar.Checked;
            objOptions.ContactSelected = p_objView.chkContacts.Checked;
            objOptions.TaskSelected = p_objView.chkTasks.Checked;
            objOptions.JournalSelected = p_objView.chkJournals.Checked;
            // Splitting stays off for the MBOX target even though MBOX shows this same view.
            objOptions.ISSplitPST = m_objMainForm.TargetType == Target.PST && p_objView.chkSplitPST.Checked;
            objOptions.SplitType = p_objView.cmbSplitType.Text;
            // NumericUpDown.Value is a decimal; the cast drops any fraction, e.g. 2.5 becomes 2.
            objOptions.Splitlimit = (long)p_objView.numSplitSize.Value;
            return objOptions;
        }

        /// <summary>
        /// Every item type, with a view's options as its presenter keeps them: the advanced settings when p_chkAdv is checked, and the
        /// mail, calendar, task and journal date filters and the duplicate-contact fields whose boxes (p_Boxes in that order; the
        /// Exchange view has none) are checked.
        /// </summary>
        private static FilterOptions GetFilterOptions(ExportOptions p_objView, CheckBox p_chkAdv, params CheckBox[] p_Boxes)
        {
            bool bAdv = p_chkAdv.Checked;
            // An index past the end of p_Boxes counts as unchecked. With no boxes passed, as for
            // Exchange, bChecked(0) to bChecked(4) are all false.
            Func<int, bool> bChecked = i => i < p_Boxes.Length && p_Boxes[i].Checked;
            // Each advanced flag is on only when the advanced box is checked as well. Values such
            // as SMTPFormat, CSVFilePath, the folder lists and the From/To dates are copied
            // whether or not their flag is on.
            return new FilterOptions
            {
                MailSelected = true, CalendarSelected = true, ContactSelected = true, TaskSelected = true, JournalSelected = true,
                AllDocs = bAdv && p_objView.m_ISAllDocs, InetHeader = bAdv && p_objView.m_ISInetHeader, RemoveEncryption = bAdv && p_objView.m_ISRemoveEncryption,
                HTMLFormatting = bAdv && p_objView.m_ISHTMLFormatting, DockLinks = bAdv && p_objView.m_ISDockLink,
                SetSMTP = bAdv && p_objView.m_ISSetSMTP, SMTPFormat = p_objView.m_StrSMTPFormat, DomainName = p_objView.m_StrDomainName,
                AddCSV = bAdv && p_objView.m_ISAddCSV, CSVFilePath = p_objView.m_StrCSVFilePath, CSVDictionary = p_objView.CSVDictionary,
                FolderMapping = bAdv && p_objView.m_ISFolderMapping, objMapFoldDictionary = p_objView.objMapFoldDictionary,
                bIsIncludeFold = bAdv && p_objView.m_ISIncludeFoldList, IncludeFolderList = p_objView.m_IncludeFoldList,
                EmailDateFilter = bChecked(0), EmailFrom = p_objView.EmailFrom, EmailTo = p_objView.EmailTo,
                CalendarDateFilter = bChecked(1), CalFrom = p_objView.CalFrom, CalTo = p_objView.CalTo,
                TaskDateFilter = bChecked(2), TaskFrom = p_objView.TaskFrom, TaskTo = p_objView.TaskTo,
                JournalDateFilter = bChecked(3), JournalFrom = p_objView.JournalFrom, JournalTo = p_objView.JournalTo,
                IsExcludDupContacts = bChecked(4), DupContactFields = p_objView.m_objDupContFields
            };
        }

        /// <summary>
        /// Shows the report and Stop while a run goes on, or the options and Export.
        /// </summary>
        private void ShowReport(bool p_bRunning)
        {
            // While running, the report and an enabled Stop are shown, Export is hidden and the
            // target panel is disabled. In both states OK is disabled and Save Report hidden; this
            // method never turns them on.
            m_objExpReport.Visible = btnStop.Visible = btnStop.Enabled = p_bRunning;
            pnlTarget.Enabled = btnExport.Visible = !p_bRunning;
            btnOk.Enabled = btnSaveReport.Visible = false;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Stop is visible only during a run, so by then the presenter from that run's Export
            // click is set.
            m_objPresenter.StopExportProcess();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Returns to the options for a new run. The grid keeps its rows until the next Export
            // clears them.
            ShowReport(false);
        }

        private void btnSaveReport_Click(object sender, EventArgs e)
        {
            // Uses the presenter of the last run, so the saved report belongs to that run.
            m_objPresenter.CreateExportReport();
        }

        /// <summary>
        /// Adds the report row of a file whose export starts (called on the export thread).
        /// </summary>
        public void addInitialRow(string p_strFilePath)
        {
            // Invoke blocks the export thread until the UI thread has added the row. The nine
            // values fill the grid's columns in order, with counts at 0 and the status In
            // Progress.
            Invoke(new Action(() => m_objExpReport.dtGrdVwFinalReport.Rows.Add(p_strFilePath, 0, 0, 0, 0, 0, "", "", "In Progress")));
        }

        /// <summary>
        /// Number of files not exported completely.
        /// </summary>
        public int checkDataGridStatus()
        {
            int iCount = 0;
            foreach (DataGridViewRow objRow in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                // Any status other than exactly Completed counts here, including In Progress,
                // Stopped, Error and an empty cell. Calling Equals on the literal also handles a
                // null cell value. Example: the statuses Completed, Stopped and In Progress give
                // 2.
                if (!"Completed".Equals(objRow.Cells["FinalReportStatus"].Value))
                {
                    iCount++;
                }
            }
            return iCount;
        }

        public void UpdatePendingRowsToError()
        {
            foreach (DataGridViewRow objRow in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                // Rows that are In Progress or Stopped become Error; Completed rows are left as
                // they are.
                if (!"Completed".Equals(objRow.Cells["FinalReportStatus"].Value))
                {
                    objRow.Cells["FinalReportStatus"].Value = "Error";
                }
            }
        }

        public void UpdateStoppedMailboxStatus(string p_strFilePath)
        {
            foreach (DataGridViewRow objRow in m_objExpReport.dtGrdVwFinalReport.Rows)
            {
                // The path has to match exactly, including case. Every row with that path is
                // marked, and a path with no row changes nothing.
                if (p_strFilePath.Equals(objRow.Cells["FinalRepFilePath"].Value))
                {
                    objRow.Cells["FinalReportStatus"].Value = "Stopped";
                }
            }
        }
    }

    /// <summary>
    /// Target and destination of a run.
    /// </summary>
    public class ExportInfo
    {
        /// <summary>
        /// Set on each Export click from the chosen target and from the destination folder, which
        /// has already been checked to exist.
        /// </summary>
        public ExportAS ExpAs;
        public string DestFolderPath;
    }
}
