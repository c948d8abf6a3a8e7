/*
 * Runs a mailbox migration wizard step, taking each selected source row through a newly built
 * Manager and reporting progress back into the view's final-report grid. Export builds per-row
 * export parameters and credentials, subscribes this presenter's handlers to the Manager's events,
 * and calls StartMigration one file at a time. Those handlers update the grid row matched by
 * source path, plus the shared progress bar. StopExportProcess shares state with Export through
 * the stop flag, the current Manager and the current path. CreateExportReport writes the grid to a
 * CSV file.
 */
namespace MailMigrationWizard.Presenter
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using log4net;
    using MailMigrationWizard.Classes;
    using MailMigrationWizard.Model;
    using MailMigrationWizard.View;
    using SysFramework.Tools;
    using TORTEZA.Writer.SysWriterCommon;

    public class SecondStepPresenter
    {
        /// <summary>
        /// Delegates wrapped around private methods so that Control.Invoke can run the popup, the
        /// progress update and the button swap on the view's UI thread.
        /// </summary>
        public delegate void ShowPopupMessage(string p_strMessage);
        public delegate void UpdateProgressBar(int percent);
        public delegate void enableOkButton(); 
        /// <summary>
        /// Prefix for every log line written by this class; set once in the constructor.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Static logger, shared by all instances of the presenter.
        /// </summary>
        public static ILog m_objLogFile;

        SecondStepUserControl m_objScndStepView;
        /// <summary>
        /// Source path of the file most recently handed to a Manager; StopExportProcess uses it to
        /// mark that row as stopped.
        /// </summary>
        string m_strCurFilePath = "";

        /// <summary>
        /// Counts files started so far, including the one in progress; both progress handlers
        /// divide it by the selected row count.
        /// </summary>
        int m_iFileCounter;

        /// <summary>
        /// Replaced for each file, so StopExportProcess only reaches the Manager of the latest
        /// file.
        /// </summary>
        Manager m_objManager;

        /// <summary>
        /// Set by StopExportProcess; Export checks it after each file and before deciding which
        /// completion message to show.
        /// </summary>
        private bool m_ISStopExportProcess;

        static SecondStepPresenter()
        {
            m_objLogFile = LogManager.GetLogger("SecondStepPresenter");
        }

        public SecondStepPresenter(SecondStepUserControl p_objView)
        {
            this.CLASS_NAME = "SecondStepPresenter";
            m_objScndStepView = p_objView;
        }

        /// <summary>
        /// This function is used to export nsf mailboxes to Exchange database or outlook pst or csv
        /// </summary>
        public void Export(object p_objDataTable)
        {
            String strMethodName = "Export";
            ExportThreadParams objExportThread = null;
            // A null argument skips all work, because the guard below checks the original object
            // and not this cast.
            DataTable objFilesTable = (DataTable)p_objDataTable;
            try
            {
                if (p_objDataTable != null)
                {
                    // In demo mode the limitation notice is shown before any file is processed;
                    // the same flag is also passed to each Manager.
                    if (m_objScndStepView.m_IsDemoVersion)
                    {
                        m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), ResourceFile.DEMO_VERSION_LIMITATION);
                    }
                    foreach (DataRow objFileRow in objFilesTable.Rows)
                    {
                        // A fresh parameter object is built per row; column 0 of the row holds the
                        // source path.
                        objExportThread = new ExportThreadParams();
                        //Check the source type. if source type is Domino server than set the following varibale.
                        if (m_objScndStepView.m_objMainForm.SourceType == Source.NSF)
                        {
                            objExportThread.m_ISDominoMailBoxSelected = m_objScndStepView.m_ISDominoMailBoxSelected;
                            objExportThread.DominoClientPassword = m_objScndStepView.m_DominoClientPassword;
                            objExportThread.DominoServerName = m_objScndStepView.m_DominoServerName;

                        }
                        objExportThread.FilterOptions = m_objScndStepView.m_objFilterOptions;

                        objExportThread.ExportType = m_objScndStepView.m_objExportInfo.ExpAs;
                        objExportThread.DestFolderPath = m_objScndStepView.m_objExportInfo.DestFolderPath;

                        objExportThread.m_ISMaintainFolderHierarchy = m_objScndStepView.m_IsMaintainFoldHierarchy;
                        objExportThread.SourceFilePath = objFileRow[0].ToString();
                        this.m_strCurFilePath = objExportThread.SourceFilePath;
                        // For Office 365 with impersonation, the admin ID and password come from
                        // the view and the row's UserId names the mailbox. Without impersonation,
                        // the row's own UserId and Password serve as the login.
                        if (m_objScndStepView.m_objMainForm.TargetType == Target.OFFICE365)
                        {
                            objExportThread.m_objExchUsrCredentials = new ExchangeUserCredentials();
                            objExportThread.m_ISOffice365UserImpersonation = m_objScndStepView.m_ISOffice365UserImpersonation;
                            if (this.m_objScndStepView.m_ISOffice365UserImpersonation)
                            {
                                objExportThread.m_objExchUsrCredentials.UserAdmin = new Credentials(m_objScndStepView.m_Office365AdminUserID,m_objScndStepView.m_Office365AdminPassword);
                                objExportThread.m_objExchUsrCredentials.SamAccountName = objFileRow["UserId"].ToString();
                            }
                            else
                            {
                                objExportThread.m_objExchUsrCredentials.UserAdmin = new Credentials(objFileRow["UserId"].ToString(),objFileRow["Password"].ToString());
                            }
                        }
                        else if (m_objScndStepView.m_objMainForm.TargetType == Target.EXCHANGE)
                        {
                            objExportThread.m_objExchUsrCredentials = m_objScndStepView.m_objExchUsrCredentials;
                            // The version check compares enum names as strings. For Exchange 2003
                            // the server name and SMTP address are looked up from the account
                            // name; other versions turn impersonation on and resolve the user
                            // through SearchUser, optionally across subdomains.
                            if (objExportThread.m_objExchUsrCredentials.ExchangeVersion.ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                            {
                                TORTEZA.ADExchangeManager.ADOperations objADOperations = new TORTEZA.ADExchangeManager.ADOperations();
                                objExportThread.m_objExchUsrCredentials.SamAccountName = objFileRow["UserId"].ToString();
                                objExportThread.m_objExchUsrCredentials.exchServerName = objADOperations.getExchServerName(objExportThread.m_objExchUsrCredentials.SamAccountName);
                                objExportThread.m_objExchUsrCredentials.UserSMTPAdd = objADOperations.getUserSMTPAddress(objExportThread.m_objExchUsrCredentials.SamAccountName);
                            } 
                            else
                            {
                                objExportThread.m_objExchUsrCredentials.UseImpersonation = true;
                                objExportThread.m_objExchUsrCredentials.SamAccountName = objFileRow["UserId"].ToString();
                                TORTEZA.ADExchangeManager.ADOperations objADOperations = new TORTEZA.ADExchangeManager.ADOperations();
                                objADOperations.SearchUser(ref objExportThread.m_objExchUsrCredentials,m_objScndStepView.m_objExportToExchange.m_IsSearchInSubDomain);
                            }
                        }                 
                        // The counter goes up before migration starts, so progress for the nth
                        // file is computed with a counter of n.
                        m_iFileCounter++;
                        m_objManager = new Model.Manager(m_objScndStepView.m_objMainForm.SourceType, m_objScndStepView.m_objMainForm.TargetType, m_objScndStepView.m_IsDemoVersion);
                        // The handlers are attached to each new Manager. They must be attached
                        // before StartMigration, or early count and progress events would not
                        // reach the grid.
                        m_objManager.eUpdateCount += new Manager.UpdateCountDelegate(f_objManager_eUpdateCount);
                        m_objManager.eUpdatePercentage += new Manager.UpdatePercentageDel(f_objManager_eUpdatePercentage);
                        m_objManager.eUpdateStatus += new Manager.UpdateStatusDel(f_objManager_eUpdateStatus);
                        m_objManager.eReaderStopped += new Manager.StopExplicitly(f_objManager_eReaderStopped);
                        m_objManager.eUpdateFileRecord += new Manager.UpdateFileRecord(f_objManager_eUpdateFileRecord);

                        // The grid row has to exist before migration, because the update handlers
                        // only change rows whose path cell matches.
                        m_objScndStepView.addInitialRow(this.m_strCurFilePath);
                        m_objManager.StartMigration(objExportThread);
                        // The stop flag is checked only after StartMigration returns for the
                        // current file, so a stop ends the loop before the next row.
                        if (m_ISStopExportProcess)
                        {
                            break;
                        }
                    }

                    // The buttons are switched whether the run finished or was stopped.
                    m_objScndStepView.Invoke(new enableOkButton(EnableOkButton));

                    if (!m_ISStopExportProcess)
                    {
                        // A status of 0 from the grid check leads to the success message. Any
                        // other value marks the rows still pending as errors and shows the failure
                        // message. After a stop, neither message is shown.
                        int iStatus = m_objScndStepView.checkDataGridStatus();
                        if (iStatus == 0)
                        {
                            m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY);

                        }
                        else
                        {
                            m_objScndStepView.UpdatePendingRowsToError();
                            m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), ResourceFile.UNABLE_TO_EXPORT_NSF_FILES);
                        }
                    }
                }

            }
            catch (Exception objEx)
            {
                // On any exception the error and stack trace are logged. If the view still exists,
                // the same button swap, error marking and failure message as an unsuccessful run
                // follow.
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace: " + objEx.StackTrace);
                if (!m_objScndStepView.IsDisposed) //the window closed during the run is not told
                {
                    m_objScndStepView.Invoke(new enableOkButton(EnableOkButton));
                    m_objScndStepView.UpdatePendingRowsToError();
                    m_objScndStepView.Invoke(new ShowPopupMessage(ShowPopupMsg), ResourceFile.UNABLE_TO_EXPORT_NSF_FILES);
                }
            }
        }

        void ShowPopupMsg(string p_strMessgae)
        {
            string strMethodName = "ShowPopupMsg";
            try
            {
                // Null or empty messages are ignored, so no blank alert box is shown.
                if (!string.IsNullOrEmpty(p_strMessgae))
                {
                    SysUtil.ShowAlert(ResourceFile.APP_NAME, p_strMessgae, Choice.OK, IconType.Info);
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace: " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Asks the user to confirm first; answering No leaves the flag and the Manager untouched.
        /// </summary>
        public void StopExportProcess()
        {
            String strMethodName = "StopExportProcess";
            try
            {
                if (SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.STOP_EXPORTING_PROCESS, Choice.YesNo, IconType.Question) == DialogResult.No)
                {
                    return;
                }
                
                // The flag is set even when no Manager exists yet, so Export will break after its
                // current file.
                this.m_ISStopExportProcess = true;
                if (m_objManager != null)
                {
                    m_objManager.StopReader();
                    m_objScndStepView.UpdateStoppedMailboxStatus(m_strCurFilePath);
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Swaps the running-state buttons for the finished state: OK is enabled, Stop is disabled
        /// and hidden, and Save Report is shown.
        /// </summary>
        void EnableOkButton()
        {
            try
            {
                m_objScndStepView.btnOk.Enabled = true;
                m_objScndStepView.btnStop.Enabled = false;
                m_objScndStepView.btnStop.Visible = false;
                m_objScndStepView.btnSaveReport.Visible = true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->EnableOkButton(): ", objEx);
            }
        }

        void EnableCancelButton()
        {
        }

        /// <summary>
        /// Called when a file finishes. It re-invokes itself on the UI thread if needed, then marks
        /// the matching grid row Completed with size in MB and formatted duration.
        /// </summary>
        void f_objManager_eUpdateFileRecord(string p_strFilePath, long p_TimeInSeconds, float p_SizeInMB)
        {
            string methodName = "f_objManager_eUpdateFileRecord";
            float fPercent = 0;
            int iProgress = 0;

            try
            {
                // Grid cells belong to the UI thread, so a call from another thread re-enters
                // through Invoke and returns without touching the grid itself.
                if (m_objScndStepView.InvokeRequired)
                {
                    m_objScndStepView.Invoke(new Manager.UpdateFileRecord(f_objManager_eUpdateFileRecord), p_strFilePath, p_TimeInSeconds, p_SizeInMB);
                    return;
                }
                foreach (DataGridViewRow objDrValues in m_objScndStepView.m_objExpReport.dtGrdVwFinalReport.Rows)
                {
                    // Only the first row whose path matches is updated; a duplicate path in a
                    // later row stays unchanged.
                    if (objDrValues.Cells["FinalRepFilePath"].Value.ToString() == p_strFilePath)
                    {
                        objDrValues.Cells["FinalRepSize"].Value = p_SizeInMB.ToString() + " MB";
                        objDrValues.Cells["FinalRepDuration"].Value = GetTime(p_TimeInSeconds);
                        objDrValues.Cells["FinalReportStatus"].Value = "Completed";
                        break;
                    }
                }

                // Overall progress is files started over rows selected. For example, finishing
                // file 3 of 4 gives 3 / 4 * 100 = 75. The value is capped at 100 in case the
                // counter exceeds the row count.
                fPercent = ((float)m_iFileCounter / (float)m_objScndStepView.m_objSelNSFDataTable.Rows.Count) * 100;
                iProgress = (int)fPercent;
                if (iProgress > 100)
                {
                    iProgress = 100;
                }
                m_objScndStepView.m_objExpReport.Invoke(new UpdateProgressBar(UpdateProgress), iProgress);
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + methodName + ": " + e.Message);
                m_objLogFile.Error("Stack Trace: " + e.StackTrace);
            }
        }

        void f_objManager_eReaderStopped(string p_UserID)
        {
        }

        void f_objManager_eUpdateStatus(string p_UserID, string p_Status)
        {
        }       

        /// <summary>
        /// Blends progress within the current file into the overall bar using integer division.
        /// With 4 mailboxes, file 2 at 50% gives (1 * 100) / 4 = 25, plus 50 / 4 = 12, which makes
        /// 37.
        /// </summary>
        void f_objManager_eUpdatePercentage(int p_Percentage, string p_SourceFilePath, long p_TimeInSeconds)
        {
            // The row count is read outside the try, but a count of zero fails the division inside
            // it, so the error is logged rather than thrown.
            int iTotalMailboxes = m_objScndStepView.m_objSelNSFDataTable.Rows.Count;

            try
            {
                int iStepPercentage = ((m_iFileCounter - 1) * 100) / iTotalMailboxes;
                iStepPercentage += p_Percentage / iTotalMailboxes;
                m_objScndStepView.m_objExpReport.Invoke(new UpdateProgressBar(UpdateProgress), iStepPercentage);

            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + " ->p_objReader_eGetPercentage(): ", objEx);
            }
        }

        /// <summary>
        /// Do progress bar updation
        /// </summary>
        void UpdateProgress(int p_iPercent)
        {
            try
            {
                // ProgressBar.Value throws for a value outside the bar's range; that case is
                // caught and logged here.
                m_objScndStepView.m_objExpReport.FinalProgress.Value = p_iPercent;
                m_objScndStepView.m_objExpReport.lblPercent.Text = p_iPercent + " %";
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(this.CLASS_NAME + " ->UpdateProgressBar(): ", objEx);
            }
        }

        /// <summary>
        /// Writes an item count into the grid column named by p_ItemColName on the row for that
        /// source file, and refreshes its duration. Like the file-record handler, it re-invokes
        /// itself on the UI thread when called from another thread.
        /// </summary>
        void f_objManager_eUpdateCount(int p_MailCount, string p_ItemColName, string p_SourceFilePath, long p_TimeInSeconds)
        {
            String strMethodName = "objManager_eUpdateCount";
            try
            {
                if (m_objScndStepView.InvokeRequired)
                {
                    m_objScndStepView.Invoke(new Manager.UpdateCountDelegate(f_objManager_eUpdateCount), p_MailCount, p_ItemColName, p_SourceFilePath, p_TimeInSeconds);
                    return;
                }
                foreach (DataGridViewRow objRow in m_objScndStepView.m_objExpReport.dtGrdVwFinalReport.Rows)
                {
                    // The cell value is compared as an object against the path string, so only a
                    // cell holding an equal string matches.
                    if (objRow.Cells["FinalRepFilePath"].Value.Equals(p_SourceFilePath))
                    {
                        objRow.Cells[p_ItemColName].Value = p_MailCount;
                        objRow.Cells["FinalRepDuration"].Value = GetTime(p_TimeInSeconds);
                        break;
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace: " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Saves the report grid as CSV in the export destination folder, or, when none is set, in
        /// an ExportReport folder beside the running assembly.
        /// </summary>
        public void CreateExportReport()
        {
            String strMethodName = "CreateExportReport";
            String strReportFilePath = "";
            String strReportFolderPath = "";
            try
            {
                if (!String.IsNullOrEmpty(m_objScndStepView.m_objExportInfo.DestFolderPath))
                {
                    strReportFolderPath = m_objScndStepView.m_objExportInfo.DestFolderPath;
                }
                else
                {
                    strReportFolderPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\ExportReport";
                }
                // The file name is built from the current day, month, year, hour, minute and
                // second, with no zero padding. Two reports saved within the same second get the
                // same name.
                strReportFilePath = strReportFolderPath + "\\Export_Report_" + System.DateTime.Now.Day.ToString() + "-" + 
                    System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString() +"_"+ System.DateTime.Now.Hour.ToString()
                     + "-" + System.DateTime.Now.Minute.ToString() + "-" + System.DateTime.Now.Second.ToString()+".csv";
                m_objScndStepView.m_objExpReport.exportToCSV(strReportFilePath);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace: " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Formats a duration as two-digit hours, minutes and seconds. For example, 3725 seconds
        /// gives minutes 62, hours 1, seconds 5, and minutes 62 % 60 = 2, producing "01 hrs: 02
        /// mins: 05 Seconds".
        /// </summary>
        string GetTime(long p_Seconds)
        {
            String strReturnValue = "";
            try
            {
                long m = Convert.ToInt64(p_Seconds / 60);
                long h = Convert.ToInt64(m / 60);
                long s = Convert.ToInt64(p_Seconds % 60);
                m = m % 60;

                // Hours of 100 or more are printed in full; only values below 10 get a leading
                // zero.
                if (h < 10)
                {
                    strReturnValue = "0" + h + " hrs: ";
                }
                else
                {
                    strReturnValue = h + " hrs: ";
                }

                if (m < 10)
                {
                    strReturnValue += "0" + m + " mins: ";
                }
                else
                {
                    strReturnValue += m + " mins: ";
                }

                if (s < 10)
                {
                    strReturnValue += "0" + s + " Seconds";
                }
                else
                {
                    strReturnValue += s + " Seconds";
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->GetTime() : ", objEx);
            }
            // If formatting throws, the error is logged and whatever was built so far is returned,
            // possibly an empty string.
            return strReturnValue;
        }
    }
}
