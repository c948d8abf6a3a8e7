using System;
using System.Collections;
using System.DirectoryServices;
using System.Linq;
using System.Text.RegularExpressions;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// Active Directory look-ups of Exchange users, through the serverless bind that the app config points at the directory.
    /// </summary>
    public class ADOperations
    {
        /// <summary>
        /// Finds the user entry with this sAMAccountName.
        /// </summary>
        private DirectoryEntry FindUser(string p_strSamAccountName)
        {
            // The parameterless DirectoryEntry binds serverless, as the running account.
            DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry());
            // Escaping stops a value such as "*" from matching every user. When several users
            // match, FindOne takes the first.
            searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeFilterValue(p_strSamAccountName) + "))";
            SearchResult result = searcher.FindOne();
            return result == null ? null : result.GetDirectoryEntry();
        }

        /// <summary>
        /// Escapes a value for an LDAP search filter (RFC 4515: \ * ( ) and NUL as \5c \2a \28 \29 \00).
        /// </summary>
        private static string EscapeFilterValue(string p_strValue)
        {
            // Example: "a*(b)" becomes "a\2a\28b\29". Each escape is two lowercase hex digits of
            // the character code.
            return Regex.Replace(p_strValue, @"[\\*()\0]", m => "\\" + ((int)m.Value[0]).ToString("x2"));
        }

        /// <summary>
        /// The Exchange server of the user's mailbox store: the server named in homeMDB (CN=store,...,CN=InformationStore,CN=server,...).
        /// </summary>
        public string getExchServerName(string p_strSamAccountName)
        {
            DirectoryEntry user = FindUser(p_strSamAccountName);
            return user == null ? "" : ServerName(user.Properties["homeMDB"]);
        }

        /// <summary>
        /// Example: "CN=Store,CN=SG,CN=InformationStore,CN=EX1,CN=Servers" gives "EX1", because
        /// Substring(3) drops the "CN=" from the part after InformationStore. Returns empty when
        /// homeMDB has no value or InformationStore is the last part.
        /// </summary>
        private static string ServerName(IEnumerable p_homeMDB)
        {
            object homeMDB = p_homeMDB.Cast<object>().FirstOrDefault();
            if (homeMDB == null)
                return "";
            string[] parts = homeMDB.ToString().Split(',');
            int index = Array.FindIndex(parts, p => p.Trim().Equals("CN=InformationStore", StringComparison.OrdinalIgnoreCase));
            return index >= 0 && index + 1 < parts.Length ? parts[index + 1].Trim().Substring(3) : "";
        }

        /// <summary>
        /// The user's primary SMTP address: the "SMTP:" entry of proxyAddresses, else mail.
        /// </summary>
        public string getUserSMTPAddress(string p_strSamAccountName)
        {
            DirectoryEntry user = FindUser(p_strSamAccountName);
            return user == null ? "" : SmtpAddress(user.Properties["proxyAddresses"], user.Properties["mail"]);
        }

        private static string SmtpAddress(IEnumerable p_proxyAddresses, IEnumerable p_mail)
        {
            foreach (object address in p_proxyAddresses)
            {
                if (address.ToString().StartsWith("SMTP:", StringComparison.Ordinal))
                    return address.ToString().Substring(5);
            }
            object mail = p_mail.Cast<object>().FirstOrDefault();
            return mail == null ? "" : mail.ToString();
        }

        /// <summary>
        /// Finds the Exchange user (account name, user principal name or smtp address in SamAccountName) in the directory
        /// at ExchangeActDirIP, bound as UserAdmin, following referrals into sub-domains when asked; fills its smtp address
        /// and Exchange server. False when the user is not there or the directory cannot be searched.
        /// </summary>
        public bool SearchUser(ref ExchangeUserCredentials p_objCredentials, bool p_bSearchInSubDomain)
        {
            try
            {
                // One escaped value is tried as sAMAccountName, userPrincipalName and mail.
                string name = EscapeFilterValue(p_objCredentials.SamAccountName);
                DirectoryEntry root = new DirectoryEntry("LDAP://" + p_objCredentials.ExchangeActDirIP, p_objCredentials.UserAdmin.UserName, p_objCredentials.UserAdmin.Password);
                DirectorySearcher searcher = new DirectorySearcher(root, "(&(objectClass=user)(|(sAMAccountName=" + name + ")(userPrincipalName=" + name + ")(mail=" + name + ")))");
                searcher.SearchScope = SearchScope.Subtree;
                // All chases referrals into sub-domains. None keeps the search to this directory.
                searcher.ReferralChasing = p_bSearchInSubDomain ? ReferralChasingOption.All : ReferralChasingOption.None;
                SearchResult result = searcher.FindOne();
                if (result == null)
                    return false;
                p_objCredentials.UserSMTPAdd = SmtpAddress(result.Properties["proxyAddresses"], result.Properties["mail"]);
                p_objCredentials.exchServerName = ServerName(result.Properties["homeMDB"]);
                return true;
            }
            catch (Exception)
            {
                // Bad credentials or an unreachable host also end here, so they look like a user
                // that was not found. The credentials are filled only when the result is true.
                return false;
            }
        }

        /// <summary>
        /// Creates the user (cn and sAMAccountName the account name, userPrincipalName account@domain) in the Users
        /// container of the directory the app config names, bound as UserAdmin; p_objUserEntry is the new entry.
        /// </summary>
        public bool AddUser(CreateExchUserAndMailbox p_objUser, out DirectoryEntry p_objUserEntry)
        {
            p_objUserEntry = null;
            // The Users container is found through the default bind, then bound again below with
            // UserAdmin's credentials, so the write is done as the admin.
            SearchResult users = new DirectorySearcher(new DirectoryEntry(), "(&(objectClass=container)(cn=Users))").FindOne();
            if (users == null)
                return false;
            DirectoryEntry container = new DirectoryEntry(users.Path, p_objUser.UserAdmin.UserName, p_objUser.UserAdmin.Password);
            DirectoryEntry user = container.Children.Add("CN=" + p_objUser.UserObj.SamAccountName, "user");
            user.Properties["objectClass"].Value = "user";
            user.Properties["cn"].Value = p_objUser.UserObj.SamAccountName;
            user.Properties["sAMAccountName"].Value = p_objUser.UserObj.SamAccountName;
            user.Properties["userPrincipalName"].Value = p_objUser.UserObj.SamAccountName + "@" + p_objUser.UserObj.domainName;
            // Errors from the commit, such as an entry that already exists, propagate as
            // exceptions. Only a missing Users container returns false, leaving p_objUserEntry
            // null.
            user.CommitChanges();
            p_objUserEntry = user;
            return true;
        }
    }

    /// <summary>
    /// Gives a directory user an Exchange mailbox, recorded as Exchange records it on the user.
    /// </summary>
    public class CreateExchangeMailBox
    {
        /// <summary>
        /// Sets homeMDB (the mailbox store), msExchHomeServerName, mailNickname, mail and the primary SMTP proxy address
        /// on the user at p_strUserPath, bound as the admin.
        /// </summary>
        public void CreateMailBoxForUser(string p_strAdminName, string p_strAdminPassword, string p_strUserPath, string p_strAlias,
            string p_strSmtpAddress, string p_strMailStore, string p_strExchangeServer, out bool p_bFinished)
        {
            DirectoryEntry user = new DirectoryEntry(p_strUserPath, p_strAdminName, p_strAdminPassword);
            user.Properties["homeMDB"].Value = p_strMailStore;
            user.Properties["msExchHomeServerName"].Value = p_strExchangeServer;
            user.Properties["mailNickname"].Value = p_strAlias;
            user.Properties["mail"].Value = p_strSmtpAddress;
            // Setting Value replaces every proxyAddresses value with this single primary address,
            // in the form SmtpAddress reads back.
            user.Properties["proxyAddresses"].Value = "SMTP:" + p_strSmtpAddress;
            user.CommitChanges();
            // p_bFinished is never false. Failures surface as exceptions from CommitChanges.
            p_bFinished = true;
        }
    }
}
