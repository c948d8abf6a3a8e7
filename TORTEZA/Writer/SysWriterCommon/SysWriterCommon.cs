using MailMigrationWizard;

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Parameters of a mailbox writer: its temp folder and the user to log on.
    /// </summary>
    public class CreateMailboxWriterParams
    {
        public string tempPath;
        /// <summary>
        /// Typed as the base class, which has no members, so the user's details are reached only by
        /// casting to ExchangeUserCredentials or CreateExchUserAndMailbox.
        /// </summary>
        public GenericUserInfo userInfo;
        public bool ISOffice365UserImpersonation;
    }

    /// <summary>
    /// The user a mailbox writer works for.
    /// </summary>
    public class GenericUserInfo
    {
    }

    /// <summary>
    /// A user to create in Active Directory with an Exchange mailbox, by the admin who may do so.
    /// </summary>
    public class CreateExchUserAndMailbox : GenericUserInfo
    {
        public Credentials UserAdmin;
        public UserObj UserObj;
    }

    /// <summary>
    /// The new user: account name, domain (DNS name), the mailbox store (homeMDB) and its Exchange server.
    /// </summary>
    public class UserObj
    {
        public string SamAccountName;
        public string domainName;
        public string pathOfMailStore;
        public string MSExchangeServerPath;
    }

    public class Credentials
    {
        public string UserName;
        public string Password;

        /// <summary>
        /// Stores both strings as given, null included; nothing here checks them.
        /// </summary>
        public Credentials(string p_strUserName, string p_strPassword)
        {
            UserName = p_strUserName;
            Password = p_strPassword;
        }
    }

    /// <summary>
    /// An Exchange or Office 365 user, with the admin who logs on for it.
    /// </summary>
    public class ExchangeUserCredentials : GenericUserInfo
    {
        public Credentials UserAdmin;
        public string SamAccountName;
        public string UserSMTPAdd;
        public string exchServerName;
        public string ExchangeServerIP;
        public string ExchangeActDirIP;
        public ExchangeVer ExchangeVersion;
        public bool UseImpersonation;
    }
}
