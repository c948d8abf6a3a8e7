/*
 * Runs one export of a mail source file into a chosen target (PST, MBOX, Office 365 or Exchange)
 * and reports progress while it runs. StartMigration initializes a reader and a writer, opens a
 * CSV folder report, then starts the scan; folders and items come back through reader events.
 * FolderFound caches each folder by ID and passes it on, ItemFound writes each item to that folder
 * and updates counters, and FolderCompletion writes one report row and resets the per-folder
 * counts. The writer is either the in-process MMWriterManager or a writer created inside a
 * separate WCF host, chosen by one condition that every routing branch repeats. Writer failure
 * events feed a separate failure CSV, and a full drive stops the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.SYSLocalLibrary;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.Net;
using TORTEZA.SysMessagingItems;
using MailMigrationWizard.Classes;
using System.Threading;
using TORTEZA.ADExchangeManager;

namespace MailMigrationWizard.Model
{
    /// <summary>
    /// Holds the state for one migration: the reader and writer managers, the folder cache, the
    /// item counters, the stopwatch and both report writers. Handlers read fields that
    /// StartMigration sets (m_objThreadData, m_objStopWatch, m_objServiceManager), so reader events
    /// arriving before StartMigration has set them fail inside their own try blocks and are only
    /// logged.
    /// </summary>
    internal class Manager
    {
        /// <summary>
        /// Prefix written before the method name in every log line from this class.
        /// </summary>
        private string CLASS_NAME = "Manager";
        /// <summary>
        /// One static logger that all Manager instances share, so log lines from parallel runs are
        /// interleaved and told apart only by their message text.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("Manager");

        /// <summary>
        /// Carries the running total for one item type, a column key such as "FinalRepMails", the
        /// source file path (which serves as the user ID) and the elapsed whole seconds since
        /// StartMigration began.
        /// </summary>
        public delegate void UpdateCountDelegate(int p_MailCount, string p_ItemColName, string p_UserID, long p_TimeInSeconds);
        public event UpdateCountDelegate eUpdateCount;

        /// <summary>
        /// Passes the reader's percentage on together with the source path and the elapsed whole
        /// seconds.
        /// </summary>
        public delegate void UpdatePercentageDel(int p_Percentage, string p_UserID, long p_TimeInSeconds);
        public event UpdatePercentageDel eUpdatePercentage;
       
        /// <summary>
        /// Raised with a status text when a resume ends in an error and when raiseExportCompleted
        /// runs.
        /// </summary>
        public delegate void UpdateStatusDel(string p_UserID, string p_Status);
        public event UpdateStatusDel eUpdateStatus;

        /// <summary>
        /// Carries the source path and the elapsed whole seconds once the export completes.
        /// </summary>
        public delegate void ExportCompleted(String p_UserID, long p_TimeInSeconds);
        public event ExportCompleted eExportCompleted;

        /// <summary>
        /// Carries the source path of the run whose reader stopped.
        /// </summary>
        public delegate void StopExplicitly(String p_UserID);
        public event StopExplicitly eReaderStopped;

        /// <summary>
        /// Raised once at the end of an unpaused run with the source path, the total seconds and
        /// the exported size in MB from GetFileSize.
        /// </summary>
        public delegate void UpdateFileRecord(String p_strFilePath, long p_TimeInSeconds, float p_SizeInMB);
        public event UpdateFileRecord eUpdateFileRecord;

        /// <summary>
        /// Settings for the current run, cast from the argument of StartMigration; almost every
        /// handler and both initializers read it.
        /// </summary>
        private ExportThreadParams m_objThreadData;
        private MainForm m_objMainForm;

        /// <summary>
        /// Reader whose events drive the whole export; it is created and wired in the constructor
        /// so its handlers are in place before any scan.
        /// </summary>
        private MMReaderManager m_objReaderMgr;
        /// <summary>
        /// In-process writer; it is used unless the WCF host route applies, and it is released at
        /// the end of every run.
        /// </summary>
        private MMWriterManager m_objWriterMgr;

        /// <summary>
        /// Maps a folder ID string to the Folder announced by FolderFound. ItemFound and
        /// FolderCompletion look folders up here. For a repeated ID the first Folder stays in the
        /// map.
        /// </summary>
        private Dictionary<string, Folder> m_objFolderDictionary = new Dictionary<string, Folder>();

        /// <summary>
        /// Copied into the reader's create parameter in InitializeReader.
        /// </summary>
        private Boolean m_IsDemoVersion;

        //Item counter
        private int m_iMailCnt = 0;
        /// <summary>
        /// Running totals per item type, shown through eUpdateCount. Distribution lists are added
        /// to m_iContactCnt as well as contacts.
        /// </summary>
        private int m_iCalCnt = 0;
        private int m_iContactCnt = 0;
        private int m_iJournalCnt = 0;
        private int m_iTaskCnt = 0;
        /// <summary>
        /// Items written and items failed since the last folder completion. They become the last
        /// two columns of a folder report row and are then set back to zero.
        /// </summary>
        private int m_iFolderExportCount = 0;
        private int m_iFoldFailCount = 0;

        /// <summary>
        /// Source file path; it is also the ID passed in every progress event, and it stays ""
        /// until InitializeReader sets it.
        /// </summary>
        private string m_CurrentFilePath = "";
        /// <summary>
        /// File name part of the source path, used as the report file name prefix and to strip the
        /// mailbox prefix from folder paths.
        /// </summary>
        private string m_strMailboxName = "";
        /// <summary>
        /// Created and started at the start of StartMigration; handlers turn its milliseconds into
        /// whole seconds for events.
        /// </summary>
        private Stopwatch m_objStopWatch;

        /// <summary>
        /// Folder summary CSV, opened by createFolderReport; m_strFoldRepFilePath is its path
        /// without ".csv" and also the base name of the failure report.
        /// </summary>
        private System.IO.StreamWriter m_objFolderReport;
        private string m_strFoldRepFilePath = "";
        /// <summary>
        /// Failure CSV, created only when the first write failure is reported, so a run with no
        /// failures leaves no such file.
        /// </summary>
        private System.IO.StreamWriter m_objExportReport;
        /// <summary>
        /// Set by StopReader, by the drive-full handler and by a failed resume; cleared when a
        /// resume starts. While it is set, StartMigration skips the final file-record event and a
        /// resume completion does not restart the writer.
        /// </summary>
        private Boolean m_bPause = false;

        /// <summary>
        /// Manual reset event to wait completion of writing pst file..
        /// Used at the time of stopping application
        /// </summary>
        private ManualResetEvent m_objCompletedEvent;

        /// <summary>
        /// Source and target kinds; only the second constructor sets them, and together with the
        /// Exchange version they pick both the writer and its route.
        /// </summary>
        private Source m_SourceType;
        private Target m_TargetType;
        /// <summary>
        /// Created in InitializeWriter; its m_Use64BitProcess flag, when set for a PST target or an
        /// Exchange 2003 target, sends folders and items to a writer inside a separate WCF host
        /// process.
        /// </summary>
        private WCFSeviceManager m_objServiceManager;

        /// <summary>
        /// Exported bytes
        /// </summary>
        private long m_lngExportedBytes;
        /// <summary>
        /// Constructor
        /// </summary>
        public Manager()
        {
            // Parameterless form: source, target and demo flag keep their default values, so the
            // routing checks compare against the default enum values.
            m_CurrentFilePath = "";
            m_strMailboxName = "";
            m_strFoldRepFilePath = "";
            // Starts unsignaled; only raiseExportCompleted sets it.
            m_objCompletedEvent = new ManualResetEvent(false);
            m_objReaderMgr = new MMReaderManager();
            // Registers the handlers right after creating each manager, so none of their events
            // can be raised without a handler.
            RegisterReaderMgrEvents();

            m_objWriterMgr = new MMWriterManager();
            RegisterWriterMgrEvents();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="p_SourceType">source type</param>
        /// <param name="p_TargetType">target type</param>
        /// <param name="p_IsDemoVersion">demo or full</param>
        public Manager(Source p_SourceType, Target p_TargetType, Boolean p_IsDemoVersion)
        {
            // Same setup as the parameterless constructor, then records the source, target and
            // demo flag that the initializers and routing checks read.
            m_CurrentFilePath = "";
            m_strMailboxName = "";
            m_strFoldRepFilePath = "";
            m_objCompletedEvent = new ManualResetEvent(false);
            m_objReaderMgr = new MMReaderManager();
            RegisterReaderMgrEvents();

            m_objWriterMgr = new MMWriterManager();
            RegisterWriterMgrEvents();

            m_SourceType = p_SourceType;
            m_TargetType = p_TargetType;
            m_IsDemoVersion = p_IsDemoVersion;
        }

        /// <summary>
        /// Resume Reader
        /// </summary>
        public void ResumeReader()
        {
            // Resumes on a BackgroundWorker so the caller is not blocked while the reader resumes;
            // the writer is resumed only later, in the completion handler, after the reader has
            // reported its result.
            String STR_METHOD_NAME = "ResumeReader";
            try
            {
                BackgroundWorker bkResume = new BackgroundWorker();
                bkResume.DoWork += new DoWorkEventHandler(f_ResumeBGWorker_DoWork);
                bkResume.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_ResumeBGWorker_RunWorkerCompleted);
                // Exceptions inside DoWork are caught there, so the completion handler always runs
                // the error-code check next.
                bkResume.RunWorkerAsync(); 
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace : " + objException.StackTrace);
            }
        }

        private void f_ResumeBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String STR_METHOD_NAME = "f_ResumeBGWorker_RunWorkerCompleted";
            try
            {
                // Skipped when a stop or drive-full event set the pause flag again while the
                // reader was resuming, so the writer stays paused too.
                if (!m_bPause)
                {
                    String strErrMsg = "";
                    int iErrCode = 0;
                    // Reads the reader's last message and numeric code; the message decides
                    // success or failure and the code picks the text shown.
                    m_objReaderMgr.GetLastErrorCode(out strErrMsg, out iErrCode);

                    // Any non-empty message other than this exact success text (with its leading
                    // space) counts as an error. If no one has subscribed to eUpdateStatus, the
                    // error branch is skipped and the writer is resumed anyway.
                    if (!String.IsNullOrEmpty(strErrMsg) && strErrMsg != " Download completed successfully." && this.eUpdateStatus != null)
                    {
                        // The reader's text is replaced by the short text for its code, for
                        // example code 4 gives "Login Failed" and codes 1 and 3 give "Network Not
                        // Available".
                        strErrMsg = GetErrorMsg(iErrCode);
                        this.eUpdateStatus(m_CurrentFilePath, strErrMsg);
                        // Marks the run as paused so the writer is not resumed and StartMigration
                        // later skips the final file-record event.
                        m_bPause = true;
                    }
                    else
                    {
                        // Resumes the writer only after the reader resumed without an error
                        // message, so the two stay in step.
                        m_objWriterMgr.Resume();
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        private void f_ResumeBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String STR_METHOD_NAME = "f_ResumeBGWorker_DoWork";
            try
            {
                // The flag is cleared before the reader resumes; a stop that arrives during
                // ResumeReader sets it again and the completion handler then leaves the writer
                // paused.
                m_bPause = false;
                m_objReaderMgr.ResumeReader();
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// stop reader
        /// </summary>
        public void StopReader()
        {
            // Stops the reader on the caller's thread and then sets the pause flag; if the reader
            // stop throws, the flag stays unchanged and the error is only logged.
            String STR_METHOD_NAME = "StopReader";
            try
            {
                if (m_objReaderMgr != null)
                {
                    m_objReaderMgr.StopReader();
                    m_bPause = true;
                }
            }
            catch(Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }
        private void f_StopBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String STR_METHOD_NAME = "f_StopBGWorker_RunWorkerCompleted";
        }

        /// <summary>
        /// Stops the reader from a background worker thread and logs any exception instead of
        /// passing it on.
        /// </summary>
        private void f_StopBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String STR_METHOD_NAME = "f_StopBGWorker_DoWork";
            try
            {
                m_objReaderMgr.StopReader();
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + " : " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Register event 
        /// </summary>
        private void RegisterReaderMgrEvents()
        {
            try
            {
                // Wires the four reader events: items, percentage, folders and folder completion;
                // exceptions while wiring are swallowed.
                m_objReaderMgr.eveItemFound += new MMReaderManager.ItemFound(m_objReaderMgr_eveItemFound);
                m_objReaderMgr.eveUpdatePercentage += new MMReaderManager.UpdatePercentage(m_objReaderMgr_eveUpdatePercentage);
                m_objReaderMgr.eveFolderFound += new MMReaderManager.FolderFound(m_objReaderMgr_eveFolderFound);
                m_objReaderMgr.eveFolderCompletion += new MMReaderManager.FolderCompletion(m_objReaderMgr_eveFolderCompletion);
            }
            catch (Exception)
            {
            }            
        }


        /// <summary>
        /// This method generate the folder summary report
        /// </summary>
        /// <param name="p_obj">checks which object(Folder  or Group folder completed)</param>
        private void m_objReaderMgr_eveFolderCompletion(Object p_obj)
        {
            // Writes one folder report row when the reader finishes a folder, using the counts
            // collected since the previous completion event.
            String STR_METHOD_NAME = "m_objReaderMgr_eveFolderCompletion";
            FolderID objFolderID = null;
            Folder m_objFolder = null;

            // The as-cast gives null for any other payload type; the next line then throws and the
            // catch only logs it.
            ClsFolderCompletion objFolderCompletion = p_obj as ClsFolderCompletion;

            try
            {
                objFolderID = objFolderCompletion.m_objFolderID;

                if (m_objFolderDictionary.ContainsKey(objFolderID.m_strFolderID))
                {
                    m_objFolder = m_objFolderDictionary[objFolderID.m_strFolderID];
                }

                // Row columns are path, item count from the reader, written count and failed
                // count; a folder with 10 items, 9 written and 1 failed gives "...,10,9,1".
                AddFolderReport(m_objFolder.m_folderPath, objFolderCompletion.m_uiFolderItemsCnt.ToString(),
                    m_iFolderExportCount.ToString(), m_iFoldFailCount.ToString());

                // Zeroing here makes the next row count only items handled after this event.
                m_iFoldFailCount = 0;
                m_iFolderExportCount = 0;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + " : " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Add data in folder report
        /// </summary>
        private void AddFolderReport(string p_strFolderPath, string p_strFolderCount, string p_strExportCount, string p_strFailCount)
        {
            try
            {
                // Trailing backslashes are trimmed and commas become underscores so the path stays
                // one CSV column, for example "\Inbox\A,B\" becomes "\Inbox\A_B".
                p_strFolderPath = p_strFolderPath.TrimEnd(new Char[] { '\\' });
                p_strFolderPath = p_strFolderPath.Replace(",", "_");
                // The writer is null when createFolderReport failed; rows are then dropped without
                // any log entry.
                if (m_objFolderReport != null)
                {
                    m_objFolderReport.WriteLine(p_strFolderPath + "," + p_strFolderCount + "," + p_strExportCount + "," + p_strFailCount);
                    // Flushed after each row so the file on disk is current even if the run ends
                    // abruptly.
                    m_objFolderReport.Flush();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFolderReport: ", ex);           
            }
        }

        /// <summary>
        /// Add data in fail count report
        /// </summary>
        private void AddFailCount(string p_strFolderPath, String p_Subject, String p_Reason)
        {
            try
            {
                // Created on the first failure at the folder report's base path plus
                // "_Report.csv", with a header line; createFolderReport nulls the field so each
                // run starts without one.
                if (m_objExportReport == null)
                {
                    m_objExportReport = new StreamWriter(m_strFoldRepFilePath + "_Report.csv");
                    m_objExportReport.WriteLine("Folder Path, Subject, Reason");
                    m_objExportReport.Flush();
                }

                // Commas in subject and path become underscores to keep the columns aligned; the
                // reason is a fixed text without commas.
                p_Subject = p_Subject.Replace(",", "_");
                p_strFolderPath = p_strFolderPath.Replace(",", "_");

                m_objExportReport.WriteLine(p_strFolderPath + "," + p_Subject + "," + p_Reason);
                m_objExportReport.Flush();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFailCount: ", ex);            
            }            
        }

        /// <summary>
        /// Register event
        /// </summary>
        private void RegisterWriterMgrEvents()
        {
            try
            {
                // Wires the drive-full and write-failure events; exceptions while wiring are
                // swallowed.
                m_objWriterMgr.eveExportDriveFull += new MMWriterManager.ExportDriveFull(m_objWriterMgr_eveExportDriveFull);
                m_objWriterMgr.eveExportFailure += new MMWriterManager.ExportFailure(m_objWriterMgr_eveExportFailure);
            }
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// This event call when item is fail to write
        /// </summary>
        /// <param name="p_objItemInfo">ItemInfoObj</param>
        private void m_objWriterMgr_eveExportFailure(ItemInfo p_objItemInfo)
        {
            // Counts one failed item for the current folder's report row and records it in the
            // failure CSV when it has enough detail.
            String STR_METHOD_NAME = "m_objWriterMgr_eveExportFailure";
            try
            {
                // The count rises even when no CSV row is written below, so the folder row's fail
                // count can exceed the failure file's rows.
                m_iFoldFailCount += 1;

                // A row needs a non-empty folder path and a non-null subject; an empty subject
                // still gets a row.
                if (!String.IsNullOrEmpty(p_objItemInfo.FolderPath) && p_objItemInfo.Subject != null)
                {
                    AddFailCount(p_objItemInfo.FolderPath, p_objItemInfo.Subject, "Writing Failed");
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace : " + objException.StackTrace);
            }
        }

        /// <summary>
        ///  This event call when drive is full
        /// </summary>
        private void m_objWriterMgr_eveExportDriveFull()
        {
            // Stops reading when the writer reports a full drive, in the same way as StopReader,
            // so no more items are delivered to a writer that cannot store them.
            String STR_METHOD_NAME = "m_objWriterMgr_eveExportDriveFull";
            try
            {
                if (m_objReaderMgr != null)
                {
                    m_objReaderMgr.StopReader();
                    // Setting the flag makes StartMigration skip the final file-record event for
                    // this run.
                    m_bPause = true;
                }
            }
            catch(Exception objEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objEx.Message);
                m_objLogFile.Error("Stack Trace : " + objEx.StackTrace);
            }
        }

        /// <summary>
        /// Adds folder based on target file
        /// </summary>
        /// <param name="p_obj">Object of folder</param>
        private void m_objReaderMgr_eveFolderFound(Object p_obj)
        {
            String STR_METHOD_NAME = "m_objReaderMgr_eveFolderFound";
            Folder m_objFolder = null;

            try
            {
                // A payload that is not a Folder throws InvalidCastException, which the catch
                // logs, and the folder is never cached or written.
                m_objFolder = (Folder)p_obj;
                // Without hierarchy, the first (2 + mailbox name length) characters are dropped
                // and one backslash is put in front; with mailbox "a.nsf" the first 7 characters
                // go. A path shorter than that throws ArgumentOutOfRangeException, so the folder
                // is skipped.
                if (!m_objThreadData.m_ISMaintainFolderHierarchy)
                {
                    string strPath = @"\\" + m_strMailboxName;
                    // The Folder object itself is changed, so the new path also reaches any other
                    // holder of this object, including one already in the dictionary.
                    m_objFolder.m_folderPath = @"\" + m_objFolder.m_folderPath.Substring(strPath.Length);
                }
                // Only the first Folder per ID is stored; its trailing backslashes are trimmed
                // before storing so report rows and lookups use the trimmed path.
                if (!m_objFolderDictionary.ContainsKey(m_objFolder.m_objFolderID.m_strFolderID))
                {
                    m_objFolder.m_folderPath = m_objFolder.m_folderPath.TrimEnd(new Char[] { '\\' });
                    m_objFolderDictionary.Add(m_objFolder.m_objFolderID.m_strFolderID, m_objFolder);
                }
                // Same routing test as in ItemFound, StartMigration and InitializeWriter: the WCF
                // host is used only when the 64-bit flag is set and the target is PST or Exchange
                // 2003. All four places must change together or folders and items go to a writer
                // that was never created.
                if (m_objServiceManager.m_Use64BitProcess)
                {
                    // The Exchange version is compared by enum name through ToString on both
                    // sides.
                    if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                    {
                        if (!m_objServiceManager.AddFolder(m_objFolder))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // With no in-process writer the folder is skipped without a log entry.
                        if (m_objWriterMgr.m_WriterObj != null)
                            m_objWriterMgr.m_WriterObj.AddFolder(m_objFolder);
                    }
                }
                else
                {
                    if (m_objWriterMgr.m_WriterObj != null)
                        m_objWriterMgr.m_WriterObj.AddFolder(m_objFolder);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace : " + objException.StackTrace);
            }
        }

        /// <summary>
        /// This method calls when reader percentage is changed
        /// </summary>
        /// <param name="p_iPercentatge">Percentatge is increased</param>
        private void m_objReaderMgr_eveUpdatePercentage(int p_iPercentatge)
        {
            // Turns a reader percentage into eUpdatePercentage with elapsed seconds; all
            // exceptions, such as a missing stopwatch, are swallowed.
            try
            {
                // Integer division floors to whole seconds, for example 2999 ms gives 2.
                long lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);

                if (this.eUpdatePercentage != null)
                {
                    this.eUpdatePercentage(p_iPercentatge, m_CurrentFilePath, lTotalElapsedTime);
                }
            }
            catch (Exception)
            {
            }             
        }

        /// <summary>
        /// This method raised for incerasing count
        /// </summary>
        /// <param name="p_MailCount">Mail count</param>
        /// <param name="p_ItemColName">Column Name</param>
        /// <param name="p_UserID">userid</param>
        /// <param name="p_TimeInSeconds">time in seconds</param>
        private void UpdateCount(int p_MailCount, string p_ItemColName, String p_UserID, long p_TimeInSeconds)
        {
            // Raises eUpdateCount only when a handler is attached; exceptions from handlers are
            // logged, not passed back to the item loop.
            String STR_METHOD_NAME = "UpdateCount";
            try
            {
                if (this.eUpdateCount != null)
                {
                    this.eUpdateCount(p_MailCount, p_ItemColName, p_UserID, p_TimeInSeconds);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
        }

        /// <summary>
        /// Raised for updating record(final page)
        /// </summary>
        /// <param name="p_strFilePath">filepath</param>
        /// <param name="p_Seconds">seconds</param>
        /// <param name="p_Size">size</param>
        private void updateFinalProgressbar(String p_strFilePath, long p_Seconds, float p_Size)
        {
            // Raises the final per-file record; used once by StartMigration when the run was not
            // paused.
            String STR_METHOD_NAME = "updateFinalProgressbar";
            try
            {
                if (this.eUpdateFileRecord != null)
                {
                    this.eUpdateFileRecord(p_strFilePath, p_Seconds, p_Size);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
        }       

        /// <summary>
        /// Raised when reader is stopped
        /// </summary>
        /// <param name="p_UserID">userID</param>
        private void ReaderStoped(String p_UserID)
        {
            // Raises eReaderStopped with the given ID when a handler is attached and logs any
            // handler exception.
            String STR_METHOD_NAME = "ReaderStoped";
            try
            {
                if (this.eReaderStopped != null)
                {
                    this.eReaderStopped(p_UserID);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
        }

        /// <summary>
        /// Event to add item in target file
        /// </summary>
        /// <param name="p_obj">object</param>
        private void m_objReaderMgr_eveItemFound(Object p_obj)
        {
            // Writes one item to the target and, when the write succeeds, updates the counters and
            // raises eUpdateCount; which item kind it is is decided by its runtime type name.
            String STR_METHOD_NAME = "m_objReaderMgr_eveItemFound";
            // The cast comes before the try, so a payload that is not a GenericMessageItem throws
            // back into the reader's event call instead of being logged here.
            GenericMessageItem p_cObj = (GenericMessageItem)p_obj;
            String strClassName = "";
            Folder m_objFolder = null;
            // A fresh parameter object per item carries only the item itself to the writer.
            CreateParams m_objWriterParams = new CreateParams();
            try
            {
                // Dispatch uses the full runtime type name in upper case, so
                // "TORTEZA.SysMessagingItems.Mail" matches the MAIL case; derived or unlisted
                // types match no case and are skipped without a count.
                strClassName = p_cObj.GetType().ToString().ToUpperInvariant();

                long lTotalElapsedTime = 0;

                switch (strClassName)
                {
                    // Mail: look up the folder by the mail's folder ID, write through the chosen
                    // route and, on success, add one to the mail count and the folder count and
                    // add the size to the exported bytes.
                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL": //Mail Class
                        Mail objMailMsg = (Mail)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objMailMsg.m_objMailID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objMailMsg.m_objMailID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objMailMsg;
                        // Routing: the WCF host for PST or Exchange 2003 when the 64-bit flag is
                        // set, otherwise the in-process writer.
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                // A false return adds nothing to the counters; the failed count
                                // comes only from the writer's failure event.
                                if (m_objServiceManager.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iMailCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objMailMsg.Size;
                                    // Elapsed time is read after the counters change so the event
                                    // shows the time at which this item was counted.
                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                            else
                            {
                                // The in-process writer is used without a null check here, unlike
                                // in FolderFound; a null writer throws into the catch and the item
                                // goes uncounted.
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iMailCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objMailMsg.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iMailCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objMailMsg.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iMailCnt, "FinalRepMails", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }

                        //Delete Temp email here
                        if (File.Exists(objMailMsg.m_strEMLFilePath))
                        {
                            // The temporary EML file is deleted whether or not the write
                            // succeeded; an exception in the writes above skips this delete.
                            File.Delete(objMailMsg.m_strEMLFilePath);
                        }
                        break;

                    // Contacts follow the same steps as mail and report under "FinalRepContacts";
                    // contacts have no temporary file to delete.
                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM": //Contact Class
                        ContactItem objContactMsg = (ContactItem)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objContactMsg.Contact_ID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objContactMsg.Contact_ID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objContactMsg;
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                // Breaking out of the switch on failure skips the counting, the
                                // same outcome as the if-blocks in the other branches.
                                if (!m_objServiceManager.AddItem(m_objFolder, m_objWriterParams)) break;
                                m_iContactCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objContactMsg.Size;
                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                            }
                            else
                            {
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iContactCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objContactMsg.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iContactCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objContactMsg.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }
                        break;

                    // Appointments use the calendar counter and "FinalRepCalendars"; their
                    // temporary ICS file is deleted afterwards as mail's EML is.
                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM": //Appointment Class
                        AppointmentItem objCalendarMsg = (AppointmentItem)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objCalendarMsg.Appointment_ID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objCalendarMsg.Appointment_ID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objCalendarMsg;
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                if (m_objServiceManager.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iCalCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objCalendarMsg.Size;
                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                            else
                            {
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iCalCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objCalendarMsg.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iCalCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objCalendarMsg.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iCalCnt, "FinalRepCalendars", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }
                        //Delete Temp calendar file here  
                        if (File.Exists(objCalendarMsg.ICSPath))
                        {
                            // Removed whether or not the write succeeded, unless an exception
                            // jumped to the catch first.
                            File.Delete(objCalendarMsg.ICSPath);
                        }
                        break;

                    // Tasks use the task counter and "FinalRepTasks"; no temporary file is
                    // involved.
                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM": //Task Class
                        TaskItem objTaskMsg = (TaskItem)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objTaskMsg.Task_ID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objTaskMsg.Task_ID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objTaskMsg;
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                if (!m_objServiceManager.AddItem(m_objFolder, m_objWriterParams)) break;
                                m_iTaskCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objTaskMsg.Size;
                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, lTotalElapsedTime);
                            }
                            else
                            {
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iTaskCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objTaskMsg.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iTaskCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objTaskMsg.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iTaskCnt, "FinalRepTasks", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }
                        break;

                    // Journal entries use the journal counter and "FinalRepJournals".
                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM": //Journal Class
                        JournalItem objJournalMsg = (JournalItem)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objJournalMsg.Journal_ID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objJournalMsg.Journal_ID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objJournalMsg;
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                if (!m_objServiceManager.AddItem(m_objFolder, m_objWriterParams)) break;
                                m_iJournalCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objJournalMsg.Size;
                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iJournalCnt, "FinalRepJournals", m_CurrentFilePath, lTotalElapsedTime);
                            }
                            else
                            {
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iJournalCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objJournalMsg.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iJournalCnt, "FinalRepJournals", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iJournalCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objJournalMsg.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iJournalCnt, "FinalRepJournals", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }
                        break;

                    // Distribution lists add to the contact counter and report under
                    // "FinalRepContacts", so the shown contact total includes them; for example 40
                    // contacts and 3 lists show 43.
                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM": //Distribution List
                        DistListItem objDistlist = (DistListItem)p_obj;
                        //Get folder object
                        if (m_objFolderDictionary.ContainsKey(objDistlist.DistList_ID.m_objFolderID.m_strFolderID))
                        {
                            m_objFolder = m_objFolderDictionary[objDistlist.DistList_ID.m_objFolderID.m_strFolderID];
                        }
                        //Call writer method
                        m_objWriterParams.objGenericMsgItem = objDistlist;
                        if (m_objServiceManager.m_Use64BitProcess)
                        {
                            if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                            {
                                if (!m_objServiceManager.AddItem(m_objFolder, m_objWriterParams)) break;
                                m_iContactCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objDistlist.Size;
                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                            }
                            else
                            {
                                if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                                {
                                    m_iContactCnt += 1;
                                    m_iFolderExportCount += 1;
                                    m_lngExportedBytes += objDistlist.Size;

                                    lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                    UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterMgr.m_WriterObj.AddItem(m_objFolder, m_objWriterParams))
                            {
                                m_iContactCnt += 1;
                                m_iFolderExportCount += 1;
                                m_lngExportedBytes += objDistlist.Size;

                                lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                                UpdateCount(m_iContactCnt, "FinalRepContacts", m_CurrentFilePath, lTotalElapsedTime);
                            }
                        }
                        break;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
            finally
            {
                // Forces a full garbage collection after every item, whether it was written,
                // skipped or failed, which adds its cost to each item.
                GC.Collect();
            }
        }

        /// <summary>
        /// This method starts the migration process
        /// </summary>
        /// <param name="p_objThread">ExportThreadParams object</param>
        public void StartMigration(Object p_objThread)
        {
            // Runs a whole export on the calling thread; the argument must be an
            // ExportThreadParams. It returns only after the scan ends and reader, writer and
            // reports are released.
            String STR_METHOD_NAME = "StartMigration";
            ScanParams p_objScanParams = null;
            float FileSize = 0;
            try
            {
                // Started before initialization, so the reported time includes reader and writer
                // setup and the fixed waits around the WCF host.
                m_objStopWatch = new Stopwatch();
                m_objStopWatch.Start();
                // Stored before any initializer or handler reads it; a wrong argument type throws
                // here and goes straight to the catch and the finally.
                m_objThreadData = (ExportThreadParams)p_objThread;

                //Intialize Reader
                if (!InitializeReader())
                {
                    // An early return still passes through the finally below, which releases
                    // reader and writer and closes any reports.
                    return;
                }
               
                //Initialize Writer
                if (!InitializeWriter())
                {
                    return;
                }

                //Code for Report Folder creation
                createFolderReport();

                //Scan Mailbox
                if (m_objReaderMgr != null)
                {
                    // Scan settings; only an NSF source sets mode, scan type and filters, any
                    // other source passes the defaults of a new ScanParams.
                    p_objScanParams = new ScanParams();
                    p_objScanParams.m_objGetParams = new GetParams();
                    p_objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                    
                    if (m_SourceType == Source.NSF)
                    {
                        p_objScanParams.m_objMode = Mode.FULL;
                        p_objScanParams.m_objScanType = ScanType.LOCAL;

                        p_objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                        // Attachments are not all excluded, the item filter is converted from the
                        // run's FilterOptions and the names-file settings come from static
                        // MessageClass fields.
                        p_objScanParams.m_objGetParams.AttachFilter.ExcludeAll = false;
                        p_objScanParams.m_objGetParams.ObjectFilter = GetFilterOption(m_objThreadData.FilterOptions);
                        p_objScanParams.m_objGetParams.m_IsNamesFileAdded = MessageClass.bIsNamesFilePathAdded;
                        p_objScanParams.m_objGetParams.m_NamesFilePath = MessageClass.strNamesFilePath;
                    }
                  
                    // Folders and items reach this class through the registered reader events; the
                    // code after this call treats its return as the end of the scan.
                    m_objReaderMgr.StartScan(p_objScanParams);
                }

                //For benchmarking
                FileSize = GetFileSize(m_CurrentFilePath);
                
                // Stopped before the final figures so the total covers setup and scanning but not
                // the release steps.
                m_objStopWatch.Stop();
                long lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);

                // A stop, a full drive or a failed resume leaves the flag set, and then no final
                // file record is raised.
                if (!m_bPause)
                {
                    updateFinalProgressbar(m_CurrentFilePath, lTotalElapsedTime, FileSize);
                }

                // Released here and again in the finally, so the reader release runs twice on a
                // normal run.
                m_objReaderMgr.ReleaseReader();
                //Release the writing object handle
                if (m_objServiceManager.m_Use64BitProcess)
                {
                    // The WCF route closes the writer in the host, waits a fixed 10 seconds and
                    // then stops the host service.
                    if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                    {
                        m_objServiceManager.CloseWriterObj();
                        int delay = 10000;
                        Thread.Sleep(delay); 
                        m_objServiceManager.StopWCFService();
                    }
                    else
                    {
                        m_objWriterMgr.Release();
                    }
                }
                else
                {
                    // The in-process writer is released here and once more in the finally.
                    m_objWriterMgr.Release();
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
            finally
            {
                //Release reader and writer also when the writer failed to initialize or an error ended the scan
                m_objReaderMgr.ReleaseReader();
                // Runs on every path, including failed initialization and exceptions from the
                // scan.
                m_objWriterMgr.Release();

                // Only exists when at least one write failure was reported during this run.
                if (m_objExportReport != null)
                {
                    m_objExportReport.Close();
                }                

                if (m_objFolderReport != null)
                {
                    m_objFolderReport.Close();
                }
                // The service manager is null when the reader failed to initialize, because
                // InitializeWriter creates it; the WCF host is stopped again here for runs that
                // used it.
                if (m_objServiceManager != null && m_objServiceManager.m_Use64BitProcess)
                {
                    if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                    {
                        if (m_objServiceManager != null)
                        {
                            m_objServiceManager.StopWCFService();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the reader for the source file
        /// </summary>
        /// <returns>true if the reader is initialized</returns>
        private bool InitializeReader()
        {
            // Builds the reader's parameters from the run settings and initializes the reader;
            // returns false on any failure, after logging any exception.
            String STR_METHOD_NAME = "InitiazeReader";
            bool bRes = false;
            CreateParam objParam = null;
            String strFilePath = "";

            try
            {
                object[] objParamAry = new object[2];

                // Only an NSF source builds a parameter; for any other source objParam stays null,
                // setting its path below throws into the catch and the method returns false.
                if (m_SourceType == Source.NSF)
                {
                    // A Domino server mailbox passes the server name and client password; a local
                    // file passes the password only when one was given.
                    if (m_objThreadData.m_ISDominoMailBoxSelected)
                    {
                        strFilePath = m_objThreadData.SourceFilePath;
                        objParam = new NSFCreateParam(true, m_objThreadData.DominoServerName,
                            m_objThreadData.DominoClientPassword);
                    }
                    else
                    {
                        strFilePath = m_objThreadData.SourceFilePath;
                        objParam = new NSFCreateParam();  
                        if (!String.IsNullOrEmpty(m_objThreadData.DominoClientPassword))
                        {
                            ((NSFCreateParam)objParam).DominoClientPassword = m_objThreadData.DominoClientPassword;
                        }
                    }
                    // The second array element is a fixed identifier string handed unchanged to
                    // IntializeReader.
                    objParamAry[1] = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
                }

                // From here on the progress events carry this path as their ID.
                m_CurrentFilePath = strFilePath;
                // Mailbox name is the file name part, for example "C:\Data\box.nsf" gives
                // "box.nsf".
                m_strMailboxName = Path.GetFileName(m_CurrentFilePath);
                objParam.m_strSourcePath = strFilePath;
                // The reader's working folder sits under the executable's folder and is created
                // when missing.
                objParam.m_strDestinationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + ResourceFile.TEMP_FOLDER_NAME;
                objParam.m_IsDemoVersion = m_IsDemoVersion;
                if (!Directory.Exists(objParam.m_strDestinationPath))
                {
                    Directory.CreateDirectory(objParam.m_strDestinationPath);
                }
                objParamAry[0] = objParam;

                // A false return from the reader stops StartMigration before the writer or any
                // report is created.
                if (!m_objReaderMgr.IntializeReader(objParamAry))
                {
                    return false;
                }

                bRes = true;
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Initializes the writer for the target
        /// </summary>
        /// <returns>true if the writer is initialized</returns>
        private bool InitializeWriter()
        {
            String STR_METHOD_NAME = "";

            // Picks the output path or credentials for the target, decides whether the writer runs
            // in the WCF host, and creates the writer there or in process; returns true only when
            // the writer was created.
            Boolean bRes = false;
            CreateWriterParams p_objWriterParams = null;
            String strFilePath = "";
            String strOutlookVersion = "";
            String p_strWriterClassName = "";
            String p_strWriterDllName = "";
            String strWriterDllPath = "";
            object[] p_objWriterParamsAry;

            try
            {
                p_objWriterParamsAry = new Object[1];
                p_objWriterParams = new CreateWriterParams();
                // A new service manager per run; its 64-bit flag is evaluated only for PST or
                // Exchange 2003, other targets keep the value a new manager starts with.
                m_objServiceManager = new WCFSeviceManager();

                if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                {
                    // Also fills strOutlookVersion, which the PST branch uses below to choose the
                    // default size limit.
                    m_objServiceManager.m_Use64BitProcess = MessageClass.CheckOutlookIs64Bit(ref strOutlookVersion);
                    
                }

                if (m_TargetType == Target.PST) //PST
                {
                    //Code to avoide overwriting of exported case
                    //Similar Subject or Name cannot overwrite existing data
                    strFilePath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + @".pst";
                    var iIncreament = 1;
                    // Adds "(1)", "(2)" and so on until the name is free, for example with box.pst
                    // and box(1).pst present the output becomes box(2).pst.
                    while (File.Exists(strFilePath))
                    {
                        strFilePath = m_objThreadData.DestFolderPath +
                                          @"\" +
                                          Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + @"(" + iIncreament++ + @").pst";
                    }

                    p_objWriterParams.p_strPath = strFilePath;
                    p_objWriterParams.objMode = Mode.Create;

                    // A split limit of Splitlimit MB or GB in bytes: 5 with "MB" gives 5242880,
                    // and any SplitType other than "MB" is read as GB, so 2 gives 2147483648.
                    if (m_objThreadData.FilterOptions.ISSplitPST)
                    {
                        if (m_objThreadData.FilterOptions.SplitType == "MB")
                        {
                            p_objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1048576L;
                        }
                        else
                        {
                            p_objWriterParams.SizeLimit = m_objThreadData.FilterOptions.Splitlimit * 1073741824L;
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(strOutlookVersion))
                        {
                            // Without splitting, versions "11.0" and "12.0" limit the file to 18
                            // GiB (19327352832 bytes); every other version, or an empty one, gets
                            // 48 GiB (51539607552 bytes).
                            switch (strOutlookVersion)
                            {
                                case "11.0":
                                case "12.0":
                                    p_objWriterParams.SizeLimit = 18 * ((Int64)1024 * (Int64)1024 * (Int64)1024);
                                    break;
                                case "14.0":
                                case "15.0":
                                case "16.0":
                                    p_objWriterParams.SizeLimit = 48 * ((Int64)1024 * (Int64)1024 * (Int64)1024);
                                    break;
                                default:
                                    p_objWriterParams.SizeLimit = 48 * ((Int64)1024 * (Int64)1024 * (Int64)1024);
                                    break;
                            }
                        }
                        else
                        {
                            p_objWriterParams.SizeLimit = 48 * ((Int64)1024 * (Int64)1024 * (Int64)1024);
                        }

                    }
                    p_objWriterParamsAry[0] = p_objWriterParams;
                }
                else if (m_TargetType == Target.MBOX)//MBOX
                {
                    //Getting the folder name from the original file.
                    strFilePath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath);

                    //Avoid overwriting an existing folder with the same name
                    var iMboxAdditionalName = 1;
                    // The MBOX output is a folder named after the source, numbered like the PST
                    // file when the name is taken; for example with dest\box present the file is
                    // dest\box(1)\box.mbox.
                    while (Directory.Exists(strFilePath))
                    {
                        strFilePath = m_objThreadData.DestFolderPath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) 
                            + @"(" + iMboxAdditionalName++ + @")";
                    }
                    
                    strFilePath = strFilePath + @"\" + Path.GetFileNameWithoutExtension(m_objThreadData.SourceFilePath) + @".mbox";
                    
                    p_objWriterParams.p_strPath = strFilePath;
                    p_objWriterParams.objMode = Mode.Create;
                    p_objWriterParamsAry[0] = p_objWriterParams;
                }
                else if (m_TargetType == Target.OFFICE365)
                {
                    
                    // Office 365 writers get a temp path under the executable's folder and new
                    // credentials built from the admin name and password.
                    CreateMailboxWriterParams p_objOff365Params = new CreateMailboxWriterParams();
                    p_objOff365Params.userInfo = new GenericUserInfo();

                    p_objOff365Params.tempPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + ResourceFile.TEMP_FOLDER_NAME;
                    //For offiec365 user
                    if (m_objThreadData.m_ISOffice365UserImpersonation)
                    {
                        // With impersonation the target account's SamAccountName is added and the
                        // impersonation flag is set; otherwise only the admin credentials are
                        // passed.
                        ExchangeUserCredentials objExchUserCred = new ExchangeUserCredentials();
                        //This code will create the credential to perform impersonation
                        //Admin username and password required here now
                        objExchUserCred.UserAdmin = new Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName,
                                                                m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        objExchUserCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        p_objOff365Params.userInfo = objExchUserCred;
                        p_objOff365Params.ISOffice365UserImpersonation = true;
                    }
                    //For Office365 Admin
                    else
                    {
                        ExchangeUserCredentials objExchUserCred = new ExchangeUserCredentials();
                        //Admin username and password required here now
                        objExchUserCred.UserAdmin = new Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName,
                                                                m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        p_objOff365Params.userInfo = objExchUserCred;
                        p_objOff365Params.ISOffice365UserImpersonation = false;
                    }
                    p_objWriterParamsAry[0] = p_objOff365Params;
                }
                else if (m_TargetType == Target.EXCHANGE)
                {
                    CreateMailboxWriterParams p_objExchParams = new CreateMailboxWriterParams();

                    p_objExchParams.tempPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + ResourceFile.TEMP_FOLDER_NAME;

                    //For Exchange Server
                    if ((m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                    {
                        // Exchange 2003 looks up the server name and the user's SMTP address
                        // through ADOperations using the SamAccountName.
                        ADOperations m_objEx = new ADOperations();
                        
                        ExchangeUserCredentials objExchUserCred = m_objThreadData.m_objExchUsrCredentials;
                        p_objExchParams.userInfo = new GenericUserInfo();
                        objExchUserCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        
                        //Get ExchangeServer Name
                        objExchUserCred.exchServerName = m_objEx.getExchServerName(objExchUserCred.SamAccountName);
                        // The looked-up server name is written to the log at error level.
                        m_objLogFile.Error(CLASS_NAME + "ServerName: " + objExchUserCred.exchServerName);

                        //Get user SMTP Address
                        objExchUserCred.UserSMTPAdd = m_objEx.getUserSMTPAddress(objExchUserCred.SamAccountName);
                        p_objExchParams.userInfo = objExchUserCred;
                        p_objWriterParamsAry[0] = p_objExchParams;
                    }
                    else//For Exchange 64 Bit
                    {
                        // Other Exchange versions use the SamAccountName value as the SMTP
                        // address.
                        ExchangeUserCredentials objExchUserCred = m_objThreadData.m_objExchUsrCredentials;
                        p_objExchParams.userInfo = new GenericUserInfo();

                        objExchUserCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        objExchUserCred.UserSMTPAdd = m_objThreadData.m_objExchUsrCredentials.SamAccountName;

                        p_objExchParams.userInfo = objExchUserCred;
                        p_objWriterParamsAry[0] = p_objExchParams;
                    }
                }
                //Creating the writer instance inside the wcf host.
                if (m_objServiceManager.m_Use64BitProcess)
                {
                    // WCF route: start the host executable from the executable's folder, wait a
                    // fixed 30 seconds, read the writer class and DLL names from the writer XML
                    // (passing the version name for Exchange 2003) and create the writer inside
                    // the host.
                    if (m_TargetType == Target.PST || (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString()))
                    {
                        String p_strWCFHostFilePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" +
                                                "MailMigrationWCFServiceHost.exe";
                        m_objServiceManager.StartWCFService(p_strWCFHostFilePath);
                        int delay = 30000;
                        Thread.Sleep(delay); 
                        if (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                        {
                            m_objWriterMgr.GetClassNameFromWriterXMLFile(m_TargetType.ToString(), out p_strWriterClassName, out p_strWriterDllName, ExchangeVer.Exchange_Server_2003.ToString());
                        }
                        else
                        {
                            m_objWriterMgr.GetClassNameFromWriterXMLFile(m_TargetType.ToString(), out p_strWriterClassName, out p_strWriterDllName);
                        }
                        strWriterDllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + p_strWriterDllName;
                        if (m_objServiceManager != null)
                        {
                            // A failed creation returns false, so StartMigration ends before the
                            // report is created and the finally then stops the host.
                            if (!m_objServiceManager.CreateWriterObj(strWriterDllPath, p_strWriterClassName, p_objWriterParamsAry)) return false;
                        }
                        bRes = true;
                    }
                    else
                    {
                        if (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                        {
                            // In-process route: GetWriter receives the Exchange 2003 version name
                            // or an empty string to choose the writer.
                            if (!m_objWriterMgr.GetWriter(p_objWriterParamsAry, m_TargetType.ToString(), ExchangeVer.Exchange_Server_2003.ToString())) return false;
                        }
                        else
                        {
                            if (!m_objWriterMgr.GetWriter(p_objWriterParamsAry, m_TargetType.ToString(), "")) return false;
                        }
                        bRes = true;
                    }
                }
                else
                {
                    if (m_TargetType == Target.EXCHANGE && (m_objThreadData.m_objExchUsrCredentials.ExchangeVersion).ToString() == ExchangeVer.Exchange_Server_2003.ToString())
                    {
                        if (!m_objWriterMgr.GetWriter(p_objWriterParamsAry, m_TargetType.ToString(), ExchangeVer.Exchange_Server_2003.ToString())) return false;
                    }
                    else
                    {
                        if (!m_objWriterMgr.GetWriter(p_objWriterParamsAry, m_TargetType.ToString(), "")) return false;
                    }
                    bRes = true;
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);

            }
            return bRes;
        }
        /// <summary>
        /// Convert FilterOptions to FilterOption
        /// </summary>
        /// <param name="p_objFilterOptions">FilterOptions</param>
        public FilterOption GetFilterOption(FilterOptions p_objFilterOptions)
        {
            // Copies the UI filter settings into the reader's FilterOption field by field; a null
            // input returns a new default FilterOption, and an exception returns the fields copied
            // so far.
            FilterOption objFOption = new FilterOption();
            try
            {
                if (p_objFilterOptions != null)
                {
                    objFOption.bAllDocument = p_objFilterOptions.AllDocs;
                    objFOption.bInternetHeader = p_objFilterOptions.InetHeader;
                    objFOption.bIsEncryption = p_objFilterOptions.RemoveEncryption;
                    objFOption.bIsHTML = p_objFilterOptions.HTMLFormatting;
                    objFOption.bIsDockLink = p_objFilterOptions.DockLinks;
                    objFOption.bIsEmailFilter = p_objFilterOptions.EmailDateFilter;
                    objFOption.bIsCalFilter = p_objFilterOptions.CalendarDateFilter;
                    objFOption.bIsTaskFilter = p_objFilterOptions.TaskDateFilter;
                    objFOption.ObjDateMailFrom = p_objFilterOptions.EmailFrom;
                    objFOption.ObjDateMailTo = p_objFilterOptions.EmailTo;
                    objFOption.ObjDateCalFrom = p_objFilterOptions.CalFrom;
                    objFOption.ObjDateCalTo = p_objFilterOptions.CalTo;
                    objFOption.ObjDateTaskFrom = p_objFilterOptions.TaskFrom;
                    objFOption.ObjDateTaskTo = p_objFilterOptions.TaskTo;
                    objFOption.bIsJournalFilter = p_objFilterOptions.JournalDateFilter;
                    objFOption.ObjJournalFrom = p_objFilterOptions.JournalFrom;
                    objFOption.ObjJournalTo = p_objFilterOptions.JournalTo;
                    objFOption.bIsExcludeDupContacts = p_objFilterOptions.IsExcludDupContacts;
                    objFOption.DupContactFields = p_objFilterOptions.DupContactFields;
                    objFOption.bIsSetSMTP = p_objFilterOptions.SetSMTP;
                    objFOption.SMTPFormat = p_objFilterOptions.SMTPFormat;
                    objFOption.DomainName = p_objFilterOptions.DomainName;
                    objFOption.bIsAddCSV = p_objFilterOptions.AddCSV;
                    objFOption.CSVFilePath = p_objFilterOptions.CSVFilePath;

                    // Dictionaries and lists are assigned as they are, so the FilterOption refers
                    // to the same collections as the input.
                    objFOption.CSVDictionary = p_objFilterOptions.CSVDictionary;

                    //Folder mapping
                    objFOption.bIsFolderMapping = p_objFilterOptions.FolderMapping;
                    objFOption.objMapFoldDictionary = p_objFilterOptions.objMapFoldDictionary;

                    objFOption.bIsIncludeFolder = p_objFilterOptions.bIsIncludeFold;
                    objFOption.IncludeFoldList = p_objFilterOptions.IncludeFolderList;

                    // The item types to export are copied into their own CheckItemType object.
                    CheckItemType objChkItemType = new CheckItemType();
                    objChkItemType.bCkhMail = p_objFilterOptions.MailSelected;
                    objChkItemType.bCkhCalendar = p_objFilterOptions.CalendarSelected;
                    objChkItemType.bCkhContact = p_objFilterOptions.ContactSelected;
                    objChkItemType.bCkhJournal = p_objFilterOptions.JournalSelected;
                    objChkItemType.bCkhTask = p_objFilterOptions.TaskSelected;

                    objFOption.ObjChkItemType = objChkItemType;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetFilterOption: ", ex);
            }
            return objFOption;
        }

        /// <summary>
        /// To check InternetConnection is avilable or not
        /// </summary>
        private Boolean InternetConnection()
        {
            // Reports whether a DNS lookup of a fixed host name succeeds; any exception counts as
            // no connection.
            try
            {
                Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Raised when export completed
        /// </summary>
        /// <param name="p_Status">status</param>
        private void raiseExportCompleted(string p_Status)
        {
            // Sends the status text, signals the completion event, then raises eExportCompleted
            // with elapsed seconds; an exception in the status handler skips both later steps.
            String STR_METHOD_NAME = "RaiseExportCompleted";
            try
            {
                if (this.eUpdateStatus != null)
                {
                    this.eUpdateStatus(m_CurrentFilePath, p_Status);
                }

                // Signalled before eExportCompleted so anything waiting on it is released even if
                // that handler throws.
                m_objCompletedEvent.Set();
                long lTotalElapsedTime = Convert.ToInt64(m_objStopWatch.ElapsedMilliseconds / 1000);
                if (this.eExportCompleted != null)
                {
                    this.eExportCompleted(m_CurrentFilePath, lTotalElapsedTime);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + STR_METHOD_NAME + ": " + objException.Message);
                m_objLogFile.Error("Stack Trace: " + objException.StackTrace);
            }
        }

        /// <summary>
        /// using for size calculation 
        /// </summary>
        /// <param name="p_strFilePath">file path</param>
        /// <returns>size of the exported data in MB</returns>
        private float GetFileSize(String p_strFilePath)
        {
            // Computes the exported size in MB from the summed item sizes, ignoring the path
            // argument; whole MB plus whole KB divided by 1024, rounded to 2 places, or to 4
            // places below 1 MB.
            long lngMBSize = 1024 * 1024;
            long MBValue = 0;
            float KBValue;
            float TempSize = 0;
            try
            {
                MBValue = m_lngExportedBytes / lngMBSize;
                // Integer division before storing drops the bytes below 1 KB, so 900 bytes give 0
                // and 5767168 bytes give 5 MB and 512 KB, shown as 5.5.
                KBValue = (m_lngExportedBytes % lngMBSize) / 1024;

                if (MBValue != 0)
                {
                    TempSize = (float)Math.Round((double)(MBValue + KBValue / 1024), 2);
                }//Other wise small files are not updating in stats
                else
                {
                    // Four places keep small exports visible, for example 307200 bytes give 300
                    // KB, 300 / 1024 = 0.29296875, shown as 0.293.
                    TempSize = (float)Math.Round((double)(MBValue + KBValue / 1024), 4);
                }
            }
            catch(Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetFileSize(): ", ex);
            }

            return TempSize;
        }

        /// <summary>
        /// to get the error message on errcode
        /// </summary>
        /// <param name="p_ErrorCode">error code</param>
        /// <returns>error message</returns>
        private string GetErrorMsg(int p_ErrorCode)
        {
            string strMsg = "";
            try
            {
                // Codes 1 and 3 give "Network Not Available", 4 "Login Failed", 5 "Pause", and 2
                // or any other code "Completed".
                switch (p_ErrorCode)
                {
                    case 1:
                    case 3:
                        strMsg = "Network Not Available";
                        break;
                    case 2:
                        strMsg = "Completed";
                        break;
                    case 4:
                        strMsg = "Login Failed";
                        break;
                    case 5:
                        strMsg = "Pause";
                        break;
                    default:
                        strMsg = "Completed";
                        break;
                }
            }
            catch (Exception)
            {
            }

            return strMsg;
        }

        /// <summary>
        /// resetting counter variables
        /// </summary>
        private void ResetCounter()
        {
            // Zeroes all seven item and folder counters; the exported byte total is not touched.
            m_iMailCnt = 0;
            m_iCalCnt = 0;
            m_iContactCnt = 0;
            m_iJournalCnt = 0;
            m_iTaskCnt = 0;
            m_iFolderExportCount = 0;
            m_iFoldFailCount = 0;
        }

        /// <summary>
        /// Method for exportreport creation
        /// </summary> 
        private void createFolderReport()
        {
            string strPath = "";
            String strReportFolder = "";
            try
            {
                // Reports go to the destination folder, or to an ExportReport folder beside the
                // executable when none is set, and the folder is created when missing.
                if (!String.IsNullOrEmpty(m_objThreadData.DestFolderPath))
                {
                    strReportFolder = m_objThreadData.DestFolderPath;
                }
                else
                {
                    strReportFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\ExportReport";
                }

                if (!Directory.Exists(strReportFolder))
                {
                    Directory.CreateDirectory(strReportFolder);
                }

                //FolderName_Day_Month_Year_Hour_Minutes_Second.csv
                strPath = strReportFolder + @"\" + m_strMailboxName;
                // Base name is mailbox name, then day-month-year and hour-minute-second without
                // zero padding, for example "box.nsf_5-3-..._9-7-2"; two runs in the same second
                // get the same name and the later one overwrites the file.
                m_strFoldRepFilePath = strPath + "_" + DateTime.Now.Day.ToString() + @"-" +
                                              DateTime.Now.Month.ToString() + @"-" +
                                              DateTime.Now.Year.ToString() + @"_" +
                                              DateTime.Now.Hour.ToString() + @"-" +
                                              DateTime.Now.Minute.ToString() + @"-" +
                                              DateTime.Now.Second.ToString();
                // The folder report starts with its header row and is flushed so the file exists
                // at once.
                m_objFolderReport = new StreamWriter(m_strFoldRepFilePath + ".csv");
                m_objFolderReport.WriteLine("Folder Path, Folder Count, Export Count, Fail Count");
                m_objFolderReport.Flush();

                // Cleared so the first failure of this run creates a failure file with this run's
                // base name.
                m_objExportReport = null;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " CreateFoderReport: ", ex);
            }
        }
    }
}
