/*
 * Writes message items into an Exchange mailbox through an EwsEngine that is built in the
 * constructor from a temp path and optional Office 365 flag. Logon, folder creation and item
 * writes all go through that engine; the writer adds per-item reporting on top, stamping each
 * ItemInfo with its own GUID and raising a success or failure event for every item it tries. The
 * batch methods resolve the target folder once and reset the engine's retry count before looping.
 * Exceptions are caught, logged to the static logger and turned into a false result. Event
 * subscriptions use compare-and-swap loops, so handlers can be added or removed from several
 * threads without a lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using Logger;

namespace TORTEZA.ExchangeEwsWriter
{
    /// <summary>
    /// Class representing the inner most class for exchange ews writer
    /// Has the core business logics for the writer
    /// </summary>
    class ExchangeEwsWriter : IMailboxWriter, IWriter
    {
        #region Constructors
        /// <summary>
        /// Constructor to intialize log, writer objects.
        /// </summary>
        internal ExchangeEwsWriter(string p_tempPath)
        {
            // A new GUID per instance; it is copied into the ReaderID of every ItemInfo this
            // writer reports, so event handlers can tell which writer produced an outcome.
            m_writerGUID = Guid.NewGuid();
            m_tempPath = p_tempPath;
            // The engine gets the same temp path that is kept in m_tempPath, and this writer owns
            // the engine for its lifetime.
            m_ewsEngine = new EwsEngine(p_tempPath);
        }

        /// <summary>
        /// Same as the other constructor, except the Office 365 flag is passed on to the engine.
        /// </summary>
        internal ExchangeEwsWriter(string p_tempPath, bool p_IsOffice365)
        {
            m_writerGUID = Guid.NewGuid();
            m_tempPath = p_tempPath;
            m_ewsEngine = new EwsEngine(p_tempPath,p_IsOffice365);
        }
        #endregion Constructors

        #region Instance Methods
        /// <summary>
        /// Method to login exhange
        /// </summary>
        /// <param name="p_ExchangeUserCredentials">username,password,hostname,domain input</param>
        /// <returns>true on bsuccess false otherwise</returns>
        internal bool LogonExchangeMailbox(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            // Returns the engine's logon result unchanged; no exception handling here, so engine
            // exceptions reach the caller.
            return m_ewsEngine.LogOnToExchMailBox(p_ExchangeUserCredentials);
        }

        internal bool LoginO365MailBox(ExchangeUserCredentials p_ExchangeUserCredentials, bool p_ISOffice365UserImpersonation)
        {
            // The flag only selects which engine overload runs: true calls the one-argument
            // overload, and false calls the two-argument overload, which therefore only ever
            // receives false.
            if(p_ISOffice365UserImpersonation)
                return m_ewsEngine.LoginO365MailBox(p_ExchangeUserCredentials);
            else
                return m_ewsEngine.LoginO365MailBox(p_ExchangeUserCredentials,p_ISOffice365UserImpersonation);
        }

        /// <summary>
        /// Add folder Items both email and non email.
        /// </summary>
        /// <param name="p_objFolders">folder path</param>
        /// <param name="p_objItems">List of items</param>
        /// <returns>true on success</returns>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            try
            {
                // Stays null unless both arguments are non-null and the engine finds the folder;
                // the null check after the block turns every one of those cases into a false
                // result.
                Independentsoft.Exchange.Folder folder = null;
                if (p_objFolder != null && p_objItems != null)
                {
                    // The retry count lives on the shared engine, so setting it here also affects
                    // any later engine calls until something changes it again.
                    m_ewsEngine.m_RetryCount = 1;
                    // The folder is resolved once per batch, and every item in the array goes to
                    // that same FolderId.
                    folder = m_ewsEngine.getFolder(p_objFolder);
                    if (folder != null)
                    {

                        // A failed item raises a failure event and the loop moves on to the next
                        // one. An empty array still resolves the folder and returns true without
                        // raising any event.
                        foreach (GenericMessageItem item in p_objItems)
                        {
                            ItemInfo objItemInfo = new ItemInfo();
                            // Only the folder's display name is recorded, not its full path.
                            objItemInfo.FolderPath = folder.DisplayName;
                            objItemInfo.ReaderID = m_writerGUID.ToString();

                            // ItemInfo is passed by ref, so the engine can fill in further details
                            // before the event hands it to subscribers.
                            if (m_ewsEngine.addItem(folder.FolderId, item, ref objItemInfo))
                            {
                                RaiseOnExportSuccess(objItemInfo);
                            }
                            else
                            {
                                RaiseOnExportFailure(objItemInfo);
                            }
                        }
                    }
                }
                // False here means nothing was attempted: a null argument or an unresolved folder.
                if (folder == null)
                {
                    return false;
                }
            }
            catch (Exception exe)
            {
                // If an exception escapes mid-loop, the items before it have already raised their
                // events, and the rest are never tried.
                m_objLogFile.LogError("ExchangeEwsWriter", "AddFolderItems", exe.Message);
                m_objLogFile.LogError("ExchangeEwsWriter", "AddFolderItems", exe.StackTrace);
                return false;
            }
            // True only says the folder was found; whether each item was written is reported
            // through the success and failure events.
            return true;
        }

        /// <summary>
        /// Add folder Items both email and non email.
        /// </summary>
        /// <param name="p_objFolders">folder path</param>
        /// <param name="p_objParams">List of items</param>
        /// <returns>true on success</returns>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            // Mirrors the GenericMessageItem overload, but unwraps each CreateParams to get its
            // message item.
            try
            {
                Independentsoft.Exchange.Folder folder = null;
                if (p_objFolder != null && p_objParams != null)
                {
                    // Reset per batch on the shared engine, just as in the other overload.
                    m_ewsEngine.m_RetryCount = 1;
                    folder = m_ewsEngine.getFolder(p_objFolder);
                    if (folder != null)
                    {

                        foreach (CreateParams item in p_objParams)
                        {
                            ItemInfo objItemInfo = new ItemInfo();
                            objItemInfo.FolderPath = folder.DisplayName;
                            objItemInfo.ReaderID = m_writerGUID.ToString();
                            // A null element in the array makes the objGenericMsgItem access
                            // throw, which the catch below turns into false after any earlier
                            // items have already been reported.
                            if (m_ewsEngine.addItem(folder.FolderId, item.objGenericMsgItem, ref objItemInfo))
                            {
                                RaiseOnExportSuccess(objItemInfo);
                            }
                            else
                            {
                                RaiseOnExportFailure(objItemInfo);
                            }

                        }
                    }
                }
                if (folder == null)
                {
                    return false;
                }
            }
            catch (Exception exe)
            {
                m_objLogFile.LogError("ExchangeEwsWriter", "AddFolderItems", exe.Message);
                m_objLogFile.LogError("ExchangeEwsWriter", "AddFolderItems", exe.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The below method adds an item to a folder.
        /// </summary>
        /// <param name="p_objFolder">Folder object of item</param>
        /// <param name="p_objParams">Item info</param>
        /// <returns></returns>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // Stays false when either argument is null; in that case the method returns without
            // raising any event.
            bool blAdded = false;
            try
            {
                if (p_objFolder != null)
                {
                    if (p_objParams != null)
                    {
                        // Unlike the batch methods, FolderPath is left unset here, so subscribers
                        // only get the ReaderID plus whatever the engine fills in.
                        ItemInfo p_itemInfo = new ItemInfo();
                        p_itemInfo.ReaderID = m_writerGUID.ToString();

                        // The folder is looked up by its m_folderPath through getFolderID rather
                        // than getFolder, and the engine retry count is not reset on this path.
                        Independentsoft.Exchange.FolderId folderID = m_ewsEngine.getFolderID(p_objFolder.m_folderPath);
                        if (m_ewsEngine.addItem(folderID, p_objParams.objGenericMsgItem, ref p_itemInfo))
                        {
                            blAdded = true;
                        }
                        // Exactly one event is raised for each attempted item, chosen by the
                        // engine's result.
                        if (blAdded)
                        {
                            RaiseOnExportSuccess(p_itemInfo);
                        }
                        else
                        {
                            RaiseOnExportFailure(p_itemInfo);
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // The log tag "AddItem_1" is used so these entries can be told apart from other
                // writers' entries.
                m_objLogFile.LogError("ExchangeEwsWriter", "AddItem_1", exe.Message);
                m_objLogFile.LogError("ExchangeEwsWriter", "AddItem_1", exe.StackTrace);
                return false;
            }
            return blAdded;
        }

        /// <summary>
        /// This method raises on files name changed event
        /// </summary>
        /// <param name="p_objEptFileInfo"></param>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
        }

        /// <summary>
        /// Get unique guid for each writer instance
        /// </summary>
        public Guid GetWriterID()
        {
            return m_writerGUID;
        }

        /// <summary>
        /// Calls the private backing delegate directly; a null field means there are no subscribers
        /// and nothing happens.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (onExportDriveFull != null)
                onExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (onExportFailure != null)
                onExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (onExportSuccess != null)
                onExportSuccess(p_Info);
        }

        #endregion Instance Methods

        #region  Events

        /// <summary>
        /// Backing delegate for OnExportDriveFull. It is only replaced through the compare-and-swap
        /// accessors below.
        /// </summary>
        private ExportDriveFull onExportDriveFull;
        public event ExportDriveFull OnExportDriveFull
        {
            // Reads the current delegate, builds a combined one, and publishes it only if the
            // field still holds what was read; if another thread changed it in between, the loop
            // re-reads and tries again, so no subscription is lost.
            add
            {
                // This first read is overwritten at the top of the loop; what counts is the value
                // read inside each pass.
                ExportDriveFull OnExportDriveFullPrevious = onExportDriveFull;
                ExportDriveFull OnExportDriveFullCurrent;
                do
                {
                    OnExportDriveFullPrevious = onExportDriveFull;
                    OnExportDriveFullCurrent = (ExportDriveFull)System.Delegate.Combine(OnExportDriveFullPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportDriveFull,
                OnExportDriveFullCurrent, OnExportDriveFullPrevious) != OnExportDriveFullPrevious);
            }
            // Same retry loop as add, but with Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged.
            remove
            {
                ExportDriveFull OnExportDriveFullPrevious = onExportDriveFull;
                ExportDriveFull OnExportDriveFullCurrent;
                do
                {
                    OnExportDriveFullPrevious = onExportDriveFull;
                    OnExportDriveFullCurrent = (ExportDriveFull)System.Delegate.Remove(OnExportDriveFullPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportDriveFull,
                OnExportDriveFullCurrent, OnExportDriveFullPrevious) != OnExportDriveFullPrevious);
            }
        }

        /// <summary>
        /// Backing delegate for OnExportFailure, invoked by RaiseOnExportFailure.
        /// </summary>
        private ExportFailure onExportFailure;
        public event ExportFailure OnExportFailure
        {
            add
            {
                ExportFailure onExportFailurePrevious = onExportFailure;
                ExportFailure onExportFailureCurrent;
                do
                {
                    onExportFailurePrevious = onExportFailure;
                    onExportFailureCurrent = (ExportFailure)System.Delegate.Combine(onExportFailurePrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFailure,
                onExportFailureCurrent, onExportFailurePrevious) != onExportFailurePrevious);
            }
            remove
            {
                ExportFailure onExportFailurePrevious = onExportFailure;
                ExportFailure onExportFailureCurrent;
                do
                {
                    onExportFailurePrevious = onExportFailure;
                    onExportFailureCurrent = (ExportFailure)System.Delegate.Remove(onExportFailurePrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFailure,
                onExportFailureCurrent, onExportFailurePrevious) != onExportFailurePrevious);
            }
        }
        /// <summary>
        /// Backing delegate for OnExportSuccess, invoked by RaiseOnExportSuccess.
        /// </summary>
        private ExportSuccess onExportSuccess;
        public event ExportSuccess OnExportSuccess
        {
            add
            {
                ExportSuccess onExportSuccessPrevious = onExportSuccess;
                ExportSuccess onExportSuccessCurrent;
                do
                {
                    onExportSuccessPrevious = onExportSuccess;
                    onExportSuccessCurrent = (ExportSuccess)System.Delegate.Combine(onExportSuccessPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportSuccess,
                onExportSuccessCurrent, onExportSuccessPrevious) != onExportSuccessPrevious);
            }
            remove
            {
                ExportSuccess onExportSuccessPrevious = onExportSuccess;
                ExportSuccess onExportSuccessCurrent;
                do
                {
                    onExportSuccessPrevious = onExportSuccess;
                    onExportSuccessCurrent = (ExportSuccess)System.Delegate.Remove(onExportSuccessPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportSuccess,
                onExportSuccessCurrent, onExportSuccessPrevious) != onExportSuccessPrevious);
            }
        }
        /// <summary>
        /// Backing delegate for onExportFileNameChanged, kept under a separate name because the
        /// event itself already uses the lower-case name.
        /// </summary>
        private ExportFileNameChanged onExportFileNameChangedHandler;
        public event ExportFileNameChanged onExportFileNameChanged
        {
            add
            {
                ExportFileNameChanged onExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                ExportFileNameChanged onExportFileNameChangedCurrent;
                do
                {
                    onExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                    onExportFileNameChangedCurrent = (ExportFileNameChanged)System.Delegate.Combine(onExportFileNameChangedPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFileNameChangedHandler,
                onExportFileNameChangedCurrent, onExportFileNameChangedPrevious) != onExportFileNameChangedPrevious);
            }
            remove
            {
                ExportFileNameChanged onExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                ExportFileNameChanged onExportFileNameChangedCurrent;
                do
                {
                    onExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                    onExportFileNameChangedCurrent = (ExportFileNameChanged)System.Delegate.Remove(onExportFileNameChangedPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFileNameChangedHandler,
                onExportFileNameChangedCurrent, onExportFileNameChangedPrevious) != onExportFileNameChangedPrevious);
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Object for exchange ews operations
        /// </summary>
        private EwsEngine m_ewsEngine;
        /// <summary>
        /// logging
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");
        /// <summary>
        /// GUID that identifies exporter instance
        /// </summary>
        internal Guid m_writerGUID;
        /// <summary>
        /// Temp path for exchange items
        /// </summary>
        private string m_tempPath;

        #endregion Members

        #region encapsulations
        /// <summary>
        /// A public field that backs DiskFullContinue, so callers can set the value through either
        /// one.
        /// </summary>
        public bool m_blDiskFullContinue;
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }
            set
            {
                m_blDiskFullContinue = value;
            }
        }

        /// <summary>
        /// Folder creation is passed straight to the engine, and its result is returned as is.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            return m_ewsEngine.AddFolder(p_objFolder);
        }
        #endregion

        public void Release()
        { }

        /// <summary>
        /// Backing delegate for eve_UserAuthentication.
        /// </summary>
        private UserAuthentication auth;
        public event UserAuthentication eve_UserAuthentication
        {
            add
            {                
                UserAuthentication current = auth;
                UserAuthentication previous;
                do
                {
                    previous = current;
                    UserAuthentication combined = (UserAuthentication)Delegate.Combine(previous, value);
                    // CompareExchange returns the value the field held. If that equals previous,
                    // the swap took effect and the loop ends; otherwise the returned value becomes
                    // the next starting point, so there is no extra read of the field.
                    current = Interlocked.CompareExchange<UserAuthentication>(ref auth, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                UserAuthentication current = auth;
                UserAuthentication previous;
                do
                {
                    previous = current;
                    UserAuthentication remaining = (UserAuthentication)Delegate.Remove(previous, value);
                    // Same pattern as add: retry with the freshly returned value until no other
                    // thread has changed the field between the read and the swap.
                    current = Interlocked.CompareExchange<UserAuthentication>(ref auth, remaining, previous);
                }
                while (current != previous);
            }
        }
    }
}
