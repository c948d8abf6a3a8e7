/*
 * Builds an ExchangeEwsWriter from CreateMailboxWriterParams after checking that the params and
 * temp path are present. It then picks a setup step by the runtime type of userInfo. One branch
 * creates an AD user and then an Exchange mailbox for that user; the other logs on to an Office
 * 365 mailbox with the given credentials. The writer is returned only when that step succeeds, and
 * any failure is logged through the shared static logger and yields null. If userInfo is null or
 * of another type, the writer is returned with no logon or provisioning.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.Writer;
using Logger;
namespace TORTEZA.ExchangeEwsWriter 
{
    public class Office365Factory : IMailboxWriterFactory
    {
        /// <summary>
        /// Static and shared by every factory instance; the static constructor sets it, so it
        /// exists before CreateInstance first logs.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        #region Properties
        private EwsEngine m_ewsEngine;
        #endregion
        #region Events

	    public event ExportDriveFull OnExportDriveFull;
	    public event ExportFailure OnExportFailure;
	    public event ExportSuccess OnExportSuccess;
	    public event ExportFileNameChanged onExportFileNameChanged;
	    #endregion Events
        #region Fields
        internal Guid m_writerGUID;
        private string m_tempPath;
        #endregion

        static Office365Factory()
        {
            m_objLogFile = new ExceptionLogger("");
        }

        /// <summary>
        /// Validation errors are thrown inside the try and caught below, so callers never see an
        /// exception and must check the result for null instead.
        /// </summary>
        public override TORTEZA.Writer.IMailboxWriter.IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            ExchangeEwsWriter objEwsWriter = null;
            try
            {
                if (p_objCreateParam == null)
                {
                    throw new Exception("CreateMailboxWriterParams is null");                   
                }
                if (String.IsNullOrEmpty(p_objCreateParam.tempPath))
                {
                    throw new Exception("temp storage path is empty");
                }
                // The writer is created before userInfo is examined, so it exists whichever branch
                // runs; each failing branch clears it again.
                objEwsWriter = new ExchangeEwsWriter(p_objCreateParam.tempPath, true);
                if (p_objCreateParam.userInfo != null)
                {
                    //Add user first and then exchange mailbox provisioning process starts
                    switch (p_objCreateParam.userInfo.GetType().ToString().ToUpperInvariant())
                    {
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.CREATEEXCHUSERANDMAILBOX":
                            m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Create mailbox");
                            System.DirectoryServices.DirectoryEntry p_objUserEntry = null;
                            CreateExchUserAndMailbox MBoxData = p_objCreateParam.userInfo as CreateExchUserAndMailbox;
                            if (MBoxData != null)
                            {
                                ADExchangeManager.ADOperations objAdOps = new ADExchangeManager.ADOperations();
                                // Provisioning continues only if AddUser reports success and also
                                // hands back a directory entry, whose path becomes the user DN
                                // below.
                                bool blnFlag = objAdOps.AddUser(MBoxData, out p_objUserEntry);
                                if ((blnFlag) && (p_objUserEntry != null))
                                {
                                    bool blnStatus = false;
                                    ADExchangeManager.CreateExchangeMailBox objPSData = new ADExchangeManager.CreateExchangeMailBox();
                                    String UserDN = p_objUserEntry.Path;
                                    String UserSmtpAddress = MBoxData.UserObj.SamAccountName + "@" + MBoxData.UserObj.domainName;
                                    objPSData.CreateMailBoxForUser(MBoxData.UserAdmin.UserName, MBoxData.UserAdmin.Password, UserDN, MBoxData.UserObj.SamAccountName, UserSmtpAddress, MBoxData.UserObj.pathOfMailStore, MBoxData.UserObj.MSExchangeServerPath, out blnStatus);
                                    // Success here depends only on the out flag set by
                                    // CreateMailBoxForUser.
                                    if (blnStatus)
                                    {
                                        return objEwsWriter;
                                    }
                                }
                            }
                            // Reached by every failed step in this branch: a failed AddUser, a
                            // missing entry, or a false mailbox status.
                            objEwsWriter = null;
                            m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Create mailbox failed");
                            break;
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.EXCHANGEUSERCREDENTIALS":
                            ExchangeUserCredentials objUserCred = p_objCreateParam.userInfo as ExchangeUserCredentials;
                            if (objUserCred != null)
                            {
                                // Impersonation is decided by the credentials object itself
                                // through its UseImpersonation flag.
                                if (objEwsWriter.LoginO365MailBox(objUserCred, objUserCred.UseImpersonation))
                                {
                                    return objEwsWriter;
                                }
                                else
                                {
                                    objEwsWriter = null;
                                    m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Logon failed");
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Message and stack trace go in as two separate log entries, and the writer is
                // nulled so that a half-configured instance is never returned.
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", e.Message);
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", e.StackTrace);
                objEwsWriter = null;
            }
            return objEwsWriter;
        }
    }
}
