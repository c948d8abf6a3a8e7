/*
 * Builds ExchangeEwsWriter instances for callers that work against the mailbox-writer factory
 * interface. CreateInstance first checks the parameters and temp path, then creates the writer.
 * What happens next depends on the runtime type name of userInfo: it either provisions an Active
 * Directory user and Exchange mailbox, or logs the writer on with supplied credentials. The writer
 * is returned only when that step succeeds; otherwise the result is null. Every failure, including
 * the checks it throws itself, is logged and turned into null. The factory's event accessors
 * repeat the writer's compare-and-swap pattern on the factory's own fields, and CreateInstance
 * does not attach them to the writer it builds.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using Logger;

namespace TORTEZA.ExchangeEwsWriter
{
    /// <summary>
    /// Class that acts as a factory for exchange ews writer.
    /// Used by SysWriter for creating exporters.
    /// </summary>
    public class ExchangeFactory : IMailboxWriterFactory
    {
        #region Instance Methods
        /// <summary>
        /// Method that creates instance of writer
        /// Can be used to create a user also.
        /// </summary>
        /// <param name="p_objCreateParam">Param can be of CreateExchUserandMailbox or ExchangeUserCredentials</param>
        /// <returns></returns>
        public override IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            // Null is the result on every failure path; only the successful branches, or a
            // userInfo that is null or of an unmatched type, return the constructed writer.
            ExchangeEwsWriter writer = null;
            try
            {
                if (p_objCreateParam == null)
                {
                    // Thrown into this method's own catch, so the caller never sees the exception,
                    // only a null result and log entries.
                    throw new Exception("CreateMailboxWriterParams is null");
                }
                if (String.IsNullOrEmpty(p_objCreateParam.tempPath))
                {
                    throw new Exception("temp storage path is empty");
                }
                // Uses the constructor without the Office 365 flag, so the engine is built with
                // its default for that setting.
                writer = new ExchangeEwsWriter(p_objCreateParam.tempPath);
                if (p_objCreateParam.userInfo != null)
                {
                    // Matches on the exact full type name, upper-cased; for example an
                    // ExchangeUserCredentials object yields
                    // "TORTEZA.WRITER.SYSWRITERCOMMON.EXCHANGEUSERCREDENTIALS". A subclass has a
                    // different name, falls through both cases, and gets the writer back without
                    // logon or provisioning.
                    switch (p_objCreateParam.userInfo.GetType().ToString().ToUpperInvariant())
                    {
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.CREATEEXCHUSERANDMAILBOX":
                            {
                                // Logged through LogError even though this marks the start of
                                // normal mailbox creation, not a failure.
                                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Create mailbox");
                                DirectoryEntry dirEntry = null;
                                CreateExchUserAndMailbox createExchMailUser = p_objCreateParam.userInfo as CreateExchUserAndMailbox;
                                if (createExchMailUser != null)
                                {
                                    /// Used to create AD and Exchange mailbox
                                    /// Method creates AD user and mailbox for the users 
                                    ADOperations objAdUser = new ADOperations();
                                    // AddUser reports success through its return value and hands
                                    // back the new directory entry through the out parameter.
                                    if (objAdUser.AddUser(createExchMailUser, out dirEntry))
                                    {
                                        /// User is created
                                        if (dirEntry != null)
                                        {
                                            bool bExcahngeMailBoxCreateFinished = false;
                                            CreateExchangeMailBox objExchangMailBox = new CreateExchangeMailBox();
                                            // The AD path is copied before the entry is disposed,
                                            // because only the path is needed for mailbox
                                            // creation.
                                            string adPath = dirEntry.Path;
                                            dirEntry.Dispose();
                                            string smtpAddress = createExchMailUser.UserObj.SamAccountName + "@" + createExchMailUser.UserObj.domainName;
                                            // Success is reported only through the out flag, which
                                            // decides whether the writer is returned.
                                            objExchangMailBox.CreateMailBoxForUser(createExchMailUser.UserAdmin.UserName, createExchMailUser.UserAdmin.Password,
                                                adPath, createExchMailUser.UserObj.SamAccountName, smtpAddress, createExchMailUser.UserObj.pathOfMailStore,
                                                createExchMailUser.UserObj.MSExchangeServerPath, out bExcahngeMailBoxCreateFinished);
                                            // The writer returned here has not been logged on by
                                            // this method.
                                            if (bExcahngeMailBoxCreateFinished)
                                                return writer;
                                        }
                                    }
                                }
                                // Reached when AddUser returns false, the entry is null, or the
                                // mailbox flag stays false. Any AD user that AddUser created is
                                // left in place by this code.
                                writer = null;
                                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Create mailbox failed");
                            }
                            break;
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.EXCHANGEUSERCREDENTIALS":
                            {
                                ExchangeUserCredentials creds = p_objCreateParam.userInfo as ExchangeUserCredentials;
                                if (creds != null)
                                {
                                    // A failed logon discards the writer, so callers get either a
                                    // logged-on writer or null on this path.
                                    if (writer.LogonExchangeMailbox(creds))
                                        return writer;
                                    else
                                    {
                                        writer = null;
                                        m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Logon failed");
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception exe)
            {
                // The inner exception's message is logged first, because wrapped errors often
                // carry the more specific cause there.
                if (exe.InnerException != null)
                    m_objLogFile.LogError("ExchangeFactory", "CreateInstance", exe.InnerException.Message);
                
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", exe.Message);
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", exe.StackTrace);
                // Any writer built before the exception is dropped, so a partly set-up writer is
                // never returned.
                writer = null;
            }
            return writer;
        }
        #endregion Instance Methods

        #region Constructors
        public ExchangeFactory()
        { }
        #endregion Constructors

        #region members
        /// <summary>
        /// Writer object
        /// </summary>
        private EwsEngine m_ewsEngine;
        /// <summary>
        /// Static, so every factory instance shares one logger; it is separate from the writer's
        /// static logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        /// <summary>
        /// Backing delegates for the factory's events; they are only changed through the
        /// compare-and-swap accessors below.
        /// </summary>
        ExportDriveFull onExportDriveFull;

        ExportFailure onExportFailure;

        ExportSuccess onExportSuccess;

        ExportFileNameChanged onExportFileNameChangedHandler;
        #endregion

        #region Events
        /// <summary>
        /// Each accessor re-reads the field, combines or removes the handler, and retries until
        /// CompareExchange confirms no other thread changed the field in between.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull
        {
            add
            {
                ExportDriveFull ExportDriveFullPrevious = onExportDriveFull;
                ExportDriveFull ExportDriveFullCurrent;
                do
                {
                    ExportDriveFullPrevious = onExportDriveFull;
                    ExportDriveFullCurrent = (ExportDriveFull)System.Delegate.Combine(ExportDriveFullPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportDriveFull,
                ExportDriveFullCurrent, ExportDriveFullPrevious) != ExportDriveFullPrevious);
            }
            remove
            {
                ExportDriveFull ExportDriveFullPrevious = onExportDriveFull;
                ExportDriveFull ExportDriveFullCurrent;
                do
                {
                    ExportDriveFullPrevious = onExportDriveFull;
                    ExportDriveFullCurrent = (ExportDriveFull)System.Delegate.Remove(ExportDriveFullPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportDriveFull,
                ExportDriveFullCurrent, ExportDriveFullPrevious) != ExportDriveFullPrevious);
            }
        }
        /// <summary>
        /// Same lock-free add and remove pattern, applied to the failure handlers.
        /// </summary>
        public event ExportFailure OnExportFailure
        {
            add
            {
                ExportFailure ExportFailurePrevious = onExportFailure;
                ExportFailure ExportFailureCurrent;
                do
                {
                    ExportFailurePrevious = onExportFailure;
                    ExportFailureCurrent = (ExportFailure)System.Delegate.Combine(ExportFailurePrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFailure,
                ExportFailureCurrent, ExportFailurePrevious) != ExportFailurePrevious);
            }
            remove
            {
                ExportFailure ExportFailurePrevious = onExportFailure;
                ExportFailure ExportFailureCurrent;
                do
                {
                    ExportFailurePrevious = onExportFailure;
                    ExportFailureCurrent = (ExportFailure)System.Delegate.Remove(ExportFailurePrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFailure,
                ExportFailureCurrent, ExportFailurePrevious) != ExportFailurePrevious);
            }
        }


        /// <summary>
        /// Same lock-free add and remove pattern, applied to the success handlers.
        /// </summary>
        public event ExportSuccess OnExportSuccess
        {
            add
            {
                ExportSuccess ExportSuccessPrevious = onExportSuccess;
                ExportSuccess ExportSuccessCurrent;
                do
                {
                    ExportSuccessPrevious = onExportSuccess;
                    ExportSuccessCurrent = (ExportSuccess)System.Delegate.Combine(ExportSuccessPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportSuccess,
                ExportSuccessCurrent, ExportSuccessPrevious) != ExportSuccessPrevious);
            }
            remove
            {
                ExportSuccess ExportSuccessPrevious = onExportSuccess;
                ExportSuccess ExportSuccessCurrent;
                do
                {
                    ExportSuccessPrevious = onExportSuccess;
                    ExportSuccessCurrent = (ExportSuccess)System.Delegate.Remove(ExportSuccessPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportSuccess,
                ExportSuccessCurrent, ExportSuccessPrevious) != ExportSuccessPrevious);
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern; it stores handlers in
        /// onExportFileNameChangedHandler.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged
        {
            add
            {
                ExportFileNameChanged ExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                ExportFileNameChanged ExportFileNameChangedCurrent;
                do
                {
                    ExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                    ExportFileNameChangedCurrent = (ExportFileNameChanged)System.Delegate.Combine(ExportFileNameChangedPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFileNameChangedHandler,
                ExportFileNameChangedCurrent, ExportFileNameChangedPrevious) != ExportFileNameChangedPrevious);
            }
            remove
            {
                ExportFileNameChanged ExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                ExportFileNameChanged ExportFileNameChangedCurrent;
                do
                {
                    ExportFileNameChangedPrevious = onExportFileNameChangedHandler;
                    ExportFileNameChangedCurrent = (ExportFileNameChanged)System.Delegate.Remove(ExportFileNameChangedPrevious, value);
                } while (System.Threading.Interlocked.CompareExchange(ref onExportFileNameChangedHandler,
                ExportFileNameChangedCurrent, ExportFileNameChangedPrevious) != ExportFileNameChangedPrevious);
            }
        }
        #endregion

        internal Guid m_writerGUID;
        private string m_tempPath;
    }
}
