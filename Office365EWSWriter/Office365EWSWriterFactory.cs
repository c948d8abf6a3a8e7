/*
 * Builds an Office 365 writer for the factory's caller. It checks the credentials in the create
 * parameters, then logs on through the writer's own engine, either as the admin or as the admin
 * acting for the account's mailbox. On success it hands the same logged-on service to the writer
 * and to every thread slot. Missing credentials, a failed logon and any thrown exception are all
 * logged and give null, so callers must check the result.
 */
using System;
using Logger;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;

namespace Office365EWSWriter
{
    /// <summary>
    /// Creates the Office 365 writer (the OFFICE365 node of the description XML) and logs it on: as the user itself,
    /// or as the admin impersonating the user's mailbox when CreateMailboxWriterParams.ISOffice365UserImpersonation says so.
    /// Returns null when the logon fails.
    /// </summary>
    public class Office365EWSWriterFactory : IMailboxWriterFactory
    {
        /// <summary>
        /// Static, so every factory instance writes to this one logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        public override IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            try
            {
                // A null parameter and a userInfo of another type both leave the credentials null,
                // and the next check rejects that.
                ExchangeUserCredentials objUserCred = p_objCreateParam == null ? null : p_objCreateParam.userInfo as ExchangeUserCredentials;
                // UserAdmin must be set because both logon paths read its UserName and Password.
                if (objUserCred == null || objUserCred.UserAdmin == null)
                {
                    m_objLogFile.LogError("Office365EWSWriterFactory", "CreateInstance", "No Office 365 user given");
                    return null;
                }
                Office365EWSWriter objWriter = new Office365EWSWriter(p_objCreateParam.tempPath);
                // Both branches log on with the admin's name and password at Exchange2013_SP1;
                // only the impersonating branch also passes SamAccountName as the mailbox to act
                // for.
                ExchangeService objService = p_objCreateParam.ISOffice365UserImpersonation
                    ? objWriter.m_objOffice365Engine.Authenticate(objUserCred.UserAdmin.UserName, objUserCred.UserAdmin.Password,
                        ExchangeVersion.Exchange2013_SP1, objUserCred.SamAccountName)
                    : objWriter.m_objOffice365Engine.Authenticate(objUserCred.UserAdmin.UserName, objUserCred.UserAdmin.Password,
                        ExchangeVersion.Exchange2013_SP1);
                if (objService == null)
                {
                    m_objLogFile.LogError("Office365EWSWriterFactory", "CreateInstance", "Logon failed for " + objUserCred.UserAdmin.UserName +
                        (p_objCreateParam.ISOffice365UserImpersonation ? " impersonating " + objUserCred.SamAccountName : ""));
                    return null;
                }
                objWriter.m_objExhangeService = objService;
                // Each slot gets a new ThreadParams holding the shared service, with folder and
                // item left unset, so all writing threads use one logon.
                for (int i = 0; i < objWriter.m_objArrParams.Length; i++)
                {
                    objWriter.m_objArrParams[i] = new ThreadParams { f_objExchangeService = objService };
                }
                return objWriter;
            }
            catch (Exception ex)
            {
                // Exceptions from the writer constructor or from Authenticate land here, and the
                // partly built writer is dropped.
                m_objLogFile.LogError("Office365EWSWriterFactory", "CreateInstance", ex);
                return null;
            }
        }
    }
}
