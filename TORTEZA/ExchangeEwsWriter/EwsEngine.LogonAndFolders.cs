/*
 * Connects to an Exchange mailbox through EWS and finds or creates the folder that items are
 * written to. LogOnToExchMailBox targets an on-premises server built from the supplied host and
 * can resolve the user's SMTP address from Active Directory through getUserSMTPAddress for
 * impersonation. The two LoginO365MailBox overloads proceed only after an Autodiscover lookup and
 * then connect to the fixed Office 365 EWS endpoint. Every logon stores its Service in the static
 * m_services and proves it with a shallow FindFolder on the root, so a logon must succeed before
 * any folder method runs. getFolder walks a backslash path one segment at a time, creating missing
 * folders, and records the final id in static fields that the parameterless getFolder and other
 * instances read.
 */
using System;
using System.Collections.Generic;
using Independentsoft.Exchange;
using TORTEZA.SysMessagingItems;
using Logger;
using TORTEZA.Writer.SysWriterCommon;
using System.IO;
using System.DirectoryServices;
namespace TORTEZA.ExchangeEwsWriter
{
    partial class EwsEngine
    {
        /// <summary>
        /// Set only by the constructors; holds the caller's temporary directory path.
        /// </summary>
        string m_tempPath = "";
        /// <summary>
        /// The field initializer at m_strInvalidCharacters has already run when this body starts,
        /// so the string already holds every invalid path character; the body removes three of them
        /// and wraps the rest in a regex character class.
        /// </summary>
        internal EwsEngine(string p_tempPath)
        {
            m_tempPath = p_tempPath;
            // This is a process-wide WinForms setting, and it only affects controls created after
            // the call.
            System.Windows.Forms.Application.EnableVisualStyles();      
            // '<', '>' and newline are removed so that regEx does not match them; this has to
            // happen before the brackets are added below, or the class would still contain them.
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("<", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace(">", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\n", "");

            // Wrapping the characters in brackets turns the string into a single character class,
            // so regEx matches any one of the remaining invalid path characters.
            m_strInvalidCharacters = @"[" + m_strInvalidCharacters + "]";
            regEx = new System.Text.RegularExpressions.Regex(m_strInvalidCharacters);
        }
        /// <summary>
        /// Same setup as the other constructor; both branches of the p_IsOffice365 test build the
        /// identical bracketed class, so the flag does not change regEx.
        /// </summary>
        internal EwsEngine(string p_tempPath, bool p_IsOffice365)
        {
            m_tempPath = p_tempPath;
            System.Windows.Forms.Application.EnableVisualStyles();
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("<", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace(">", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\n", "");

            if (p_IsOffice365 == false)
            {
                m_strInvalidCharacters = @"[" + m_strInvalidCharacters + "]";
            }
            else
            {
                m_strInvalidCharacters = @"[" + m_strInvalidCharacters + "]";
            }
            regEx = new System.Text.RegularExpressions.Regex(m_strInvalidCharacters);
        }
        private string pattern = "";
        private string replacement = "";
        /// <summary>
        /// Internal, so callers can change it; it starts at one.
        /// </summary>
        internal int m_RetryCount = 1;
        /// <summary>
        /// Field initializers run before either constructor body, which is why the constructors can
        /// edit this value in place.
        /// </summary>
        string m_strInvalidCharacters =new string(System.IO.Path.GetInvalidPathChars());
        /// <summary>
        /// Built once per instance by the constructors from the bracketed m_strInvalidCharacters.
        /// </summary>
        System.Text.RegularExpressions.Regex regEx;
        /// <summary>
        /// Static, like m_tempFolderID below, so every EwsEngine instance shares these values;
        /// getFolder(Folder) writes both on success and getFolder() rereads them.
        /// </summary>
        static Independentsoft.Exchange.FolderId m_DestinationFolderID;
        static Independentsoft.Exchange.FolderId m_currentFolderId;
        static Independentsoft.Exchange.FolderId m_tempFolderID;
        internal Independentsoft.Exchange.FolderId m_saveMailInFolder;
        static int m_Index;
        static bool m_repeatAppintment;
        /// <summary>
        /// Static and used by every method here, including an unguarded call in LogOnToExchMailBox,
        /// so it must be assigned before any logon or folder call.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;

        private System.Net.NetworkCredential m_networkCredentials;
        IList<Independentsoft.Exchange.DayOfWeek> m_days;
        /// <summary>
        /// Static connection shared by all instances; each successful or partly successful logon
        /// overwrites it, so the last logon decides which mailbox every instance talks to.
        /// </summary>
        static Service m_services;
        static GetServerTimeZonesResponse m_TZresponse;
        string m_exchangeLink = "";
        /// <summary>
        /// Holds the outcome of the most recent logon attempt; each logon method resets it to false
        /// first.
        /// </summary>
        bool m_bExchLogon;

        string searchFilter ;
        /// <summary>
        /// Keyed by a folder path with invalid characters replaced but backslashes kept, in the
        /// same form getFolderID produces before its lookup.
        /// </summary>
        Dictionary<string, FolderId> m_objFolderColl = new Dictionary<string, FolderId>();
        /// <summary>
        /// Builds the on-premises EWS address from ExchangeServerIP over HTTPS, authenticates with
        /// the admin credentials, and optionally impersonates the user's SMTP address; it returns
        /// true only if a shallow FindFolder on the mailbox root succeeds.
        /// </summary>
        internal bool LogOnToExchMailBox(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            string f_userSMTPaddress = null;
            m_bExchLogon = false;
            string userName = p_ExchangeUserCredentials.SamAccountName;
            // An explicit UserSMTPAdd wins; only null falls back to the directory lookup, so an
            // empty string is used as given.
            if (p_ExchangeUserCredentials.UserSMTPAdd != null)
            {
                f_userSMTPaddress = p_ExchangeUserCredentials.UserSMTPAdd;
            }
            else
            {
                f_userSMTPaddress = getUserSMTPAddress(p_ExchangeUserCredentials);
            }
             // This logging call sits outside the try block, so a failure here reaches the caller
             // instead of returning false.
             m_objLogFile.LogError("f_userSMTPaddress : " + f_userSMTPaddress, "", "");
            string UserName = p_ExchangeUserCredentials.UserAdmin.UserName;
            string Password = p_ExchangeUserCredentials.UserAdmin.Password;
            string ExchIP = p_ExchangeUserCredentials.ExchangeServerIP;
            string exchangeVersion = p_ExchangeUserCredentials.ExchangeVersion.ToString();
            // The connection always authenticates as the admin account; the target user's identity
            // enters only through impersonation below.
            m_networkCredentials = new System.Net.NetworkCredential(UserName, Password);
            m_exchangeLink = "https://";
            m_exchangeLink = m_exchangeLink + ExchIP + "/ews/Exchange.asmx";
            try
            {
                m_services = new Service(m_exchangeLink, m_networkCredentials);
                // When the directory lookup failed, f_userSMTPaddress is null at this point and is
                // passed to Identity as is.
                if (p_ExchangeUserCredentials.UseImpersonation)
                {
                    m_services.ExchangeImpersonation = new Independentsoft.Exchange.Identity(f_userSMTPaddress);
                }
                // Matches on the enum's ToString name, so "Exchange_Server_2007" selects
                // Exchange2007SP1, and any name not listed, including a new enum member, falls
                // through to Exchange2013.
                switch (exchangeVersion)
                {
                    case "Exchange_Server_2013":
                        m_objLogFile.LogError("1 : Server Version 13", "","");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        break;
                    case "Exchange_Server_2010":
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2010;
                        break;
                    case "Exchange_Server_2007":
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2007SP1;
                        break;
                    case "Exchange_Server_2016":
                        m_objLogFile.LogError("Server Version 16", "", "");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2016;
                        break;
                    default:
                        m_objLogFile.LogError("2 : Server Version 13", "", "");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        break;
                }
                // The shallow FindFolder on Root is a cheap round trip that proves the address,
                // credentials and impersonation all work; its exception is not logged, so a
                // rejected logon shows only as a false return.
                try
                {
                    FindFolderResponse response = m_services.FindFolder(StandardFolder.Root, FolderQueryTraversal.Shallow);
                    m_bExchLogon = true;
                }
                catch (Exception ex)
                {
                    m_bExchLogon = false;
                }
            }
            catch (System.Exception ex)
            {
                // Reached when building the Service or setting its properties throws; m_bExchLogon
                // stays false.
                m_objLogFile.LogError("LogOnToExchMailBox", "LogOnToExchMailBox", ex.Message);
                m_objLogFile.LogError("LogOnToExchMailBox", "LogOnToExchMailBox", ex.StackTrace);
            }
            return m_bExchLogon;
        }
        /// <summary>
        /// Uses Autodiscover with the admin credentials as a gate: only if it returns an
        /// ExternalEwsUrl setting does it connect to the fixed Office 365 endpoint, always
        /// impersonating SamAccountName. It returns false with no log when Autodiscover gives no
        /// user response or no setting.
        /// </summary>
        internal bool LoginO365MailBox(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            m_bExchLogon = false;
            try
            {
                string userName = p_ExchangeUserCredentials.SamAccountName;
                string UserName = p_ExchangeUserCredentials.UserAdmin.UserName;
                string Password = p_ExchangeUserCredentials.UserAdmin.Password;
                string ExchIP = p_ExchangeUserCredentials.ExchangeServerIP;
                string exchangeVersion = p_ExchangeUserCredentials.ExchangeVersion.ToString();
                m_networkCredentials = new System.Net.NetworkCredential(UserName, Password);
                //request to find the external URL Autdiscover Service
                Independentsoft.Exchange.Autodiscover.AutodiscoverService AutodiscoverService = new Independentsoft.Exchange.Autodiscover.AutodiscoverService("https://autodiscover-s.outlook.com/Autodiscover/Autodiscover.xml", m_networkCredentials);
                System.Collections.Generic.IList<Independentsoft.Exchange.Autodiscover.UserSettingName> settings = new System.Collections.Generic.List<Independentsoft.Exchange.Autodiscover.UserSettingName>();
                //get the external Ews URL
                settings.Add(Independentsoft.Exchange.Autodiscover.UserSettingName.ExternalEwsUrl);
                // The settings are requested for the admin UserName, not for the mailbox being
                // opened.
                Independentsoft.Exchange.Autodiscover.GetUserSettingsResponse gsr = AutodiscoverService.GetUserSettings(UserName, settings); //Get the settings
                if (gsr.UserResponses.Count > 0)
                {
                    //the Autodiscover service returns userSetting per email address we requested
                    //we requested by email only one email address
                    //therefore the List resonse.UserResponses include one userResponse object
                    Independentsoft.Exchange.Autodiscover.UserResponse userResponse = gsr.UserResponses[0];
                    Independentsoft.Exchange.Autodiscover.UserSetting us = userResponse.UserSettings[Independentsoft.Exchange.Autodiscover.UserSettingName.ExternalEwsUrl];
                    // Only the presence of the setting is tested; the Service below uses the fixed
                    // endpoint rather than the returned value.
                    if (us != null) //if the autodiscover service returns the external Ews URL
                    {

                        m_services = new Service("https://outlook.office365.com/EWS/Exchange.asmx", m_networkCredentials);
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        // Unlike the overload that follows, impersonation is unconditional here,
                        // and it uses SamAccountName rather than an SMTP address.
                        m_services.ExchangeImpersonation = new Independentsoft.Exchange.Identity(userName);
                        try
                        {
                            FindFolderResponse response = m_services.FindFolder(StandardFolder.Root, FolderQueryTraversal.Shallow);
                            m_bExchLogon = true;
                        }
                        catch (Exception ex)
                        {
                            m_bExchLogon = false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.Message);
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.StackTrace);
                // Returns directly after logging; the outcome matches m_bExchLogon, which is still
                // false at that point.
                return false;
            }
            return m_bExchLogon;
        }
        /// <summary>
        /// Same Autodiscover gate and fixed endpoint as the overload above, but impersonation is
        /// optional; without it, EWS calls run as the admin account against its own mailbox.
        /// </summary>
        internal bool LoginO365MailBox(ExchangeUserCredentials p_ExchangeUserCredentials,bool p_ISOffice365UserImpersonation)
        {
            m_bExchLogon = false;
            try
            {
                {
                    string UserName = p_ExchangeUserCredentials.UserAdmin.UserName;
                    string Password = p_ExchangeUserCredentials.UserAdmin.Password;
                    string ExchIP = p_ExchangeUserCredentials.ExchangeServerIP;
                    string exchangeVersion = p_ExchangeUserCredentials.ExchangeVersion.ToString();
                    m_networkCredentials = new System.Net.NetworkCredential(UserName, Password);

                    //request to find the external URL Autdiscover Service
                    Independentsoft.Exchange.Autodiscover.AutodiscoverService AutodiscoverService = new Independentsoft.Exchange.Autodiscover.AutodiscoverService("https://autodiscover-s.outlook.com/Autodiscover/Autodiscover.xml", m_networkCredentials);
                    System.Collections.Generic.IList<Independentsoft.Exchange.Autodiscover.UserSettingName> settings = new System.Collections.Generic.List<Independentsoft.Exchange.Autodiscover.UserSettingName>();
                    //get the external Ews URL
                    settings.Add(Independentsoft.Exchange.Autodiscover.UserSettingName.ExternalEwsUrl);
                    Independentsoft.Exchange.Autodiscover.GetUserSettingsResponse gsr = AutodiscoverService.GetUserSettings(UserName, settings); //Get the settings
                    if (gsr.UserResponses.Count > 0)
                    {
                        //the Autodiscover service returns userSetting per email address we requested
                        //we requested by email only one email address
                        //therefore the List resonse.UserResponses include one userResponse object
                        Independentsoft.Exchange.Autodiscover.UserResponse userResponse = gsr.UserResponses[0];
                        Independentsoft.Exchange.Autodiscover.UserSetting us = userResponse.UserSettings[Independentsoft.Exchange.Autodiscover.UserSettingName.ExternalEwsUrl];
                        if (us != null) //if the autodiscover service returns the external Ews URL
                        {
                            m_services = new Service("https://outlook.office365.com/EWS/Exchange.asmx", m_networkCredentials);
                            if (p_ISOffice365UserImpersonation)
                            {
                                // Impersonates SamAccountName, so that value must be an identity
                                // EWS accepts for impersonation.
                                m_services.ExchangeImpersonation = new Independentsoft.Exchange.Identity(p_ExchangeUserCredentials.SamAccountName);
                            }
                            m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                            try
                            {
                                FindFolderResponse response = m_services.FindFolder(StandardFolder.Root, FolderQueryTraversal.Shallow);
                                m_bExchLogon = true;
                            }
                            catch (Exception ex)
                            {
                                m_bExchLogon = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.Message);
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.StackTrace);
                return false;
            }
            return m_bExchLogon;
        }
        /// <summary>
        /// Makes two Active Directory passes under the ExchangeActDirIP host using admin
        /// credentials. The first scans every person with a mail nickname for a matching
        /// proxyAddresses entry; the second, run only if the first yields nothing, reads the mail
        /// attribute of the user whose sAMAccountName matches. It returns null when both passes
        /// fail, logging each exception.
        /// </summary>
        public string getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            string f_userSMTPaddress = null;
            string UserName = p_ExchangeUserCredentials.SamAccountName;
            string AdminActDirUname = p_ExchangeUserCredentials.UserAdmin.UserName;
            string AdminActDirPassword = p_ExchangeUserCredentials.UserAdmin.Password;
            string ExchActDirIP = p_ExchangeUserCredentials.ExchangeActDirIP;
            string urlString = "LDAP://";
            urlString = urlString + ExchActDirIP;
            try
            {
                DirectoryEntry dirEntry = new System.DirectoryServices.DirectoryEntry(urlString, AdminActDirUname, AdminActDirPassword);
                // Filter selects mail-enabled person objects; SearchScope Subtree below extends
                // the search to every level under the bound entry.
                DirectorySearcher searcher = new System.DirectoryServices.DirectorySearcher("(&(mailnickname=*)(objectCategory=person))"); // LDAP query string
                searcher.SearchRoot = dirEntry;
                searcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                foreach (SearchResult result in searcher.FindAll())
                {
                    ResultPropertyCollection fields = result.Properties;

                    ResultPropertyValueCollection commnName = fields["name"];
                    ResultPropertyValueCollection proxyAdd = fields["proxyAddresses"];
                    ResultPropertyValueCollection exchAdd = fields["legacyExchangeDN"];
                    ResultPropertyValueCollection sAMAcctname = fields["samaccountname"];
                    // An entry matches only when its first proxyAddresses value equals "SMTP:"
                    // followed by SamAccountName, ignoring case; the Count test guards the index 0
                    // access.
                    if (proxyAdd.Count > 0 && String.Compare(("SMTP:" + UserName), proxyAdd[0].ToString(),true)==0)
                    {
                        for (int i = 0; i < proxyAdd.Count; i++)
                        {
                            string proxyAddress = proxyAdd[i].ToString();
                            // StartsWith is case-sensitive, so lowercase "smtp:" values are
                            // skipped and only an uppercase "SMTP:" value is returned; the
                            // Contains test is already implied by StartsWith.
                            if (proxyAddress.StartsWith("SMTP:") && proxyAdd[i].ToString().Contains(":"))
                            {
                                // Takes everything after the first colon: for "SMTP:X", IndexOf
                                // gives 4, so the substring starts at 5 with length Length − 5 and
                                // yields "X".
                                f_userSMTPaddress = proxyAdd[i].ToString().Substring(proxyAdd[i].ToString().IndexOf(":") +1 , proxyAdd[i].ToString().Length - (proxyAdd[i].ToString().IndexOf(":") + 1) );
                                // Returning here skips the second pass and its "User SMTP Found"
                                // log.
                                return f_userSMTPaddress;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A bind or search failure is logged and the method falls through to the second
                // pass with the address still null.
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.Message);
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.StackTrace);
            }
            try
            {
                // The second pass runs only when the first produced nothing usable, null or empty.
                if (f_userSMTPaddress == null || f_userSMTPaddress == "")
                {
                    m_objLogFile.LogError("EwsEngine", "->getUserSMTPAddress(): +  second Try ", "");

                    //LDAP Query related Code.
                    DirectoryEntry adRoot = new System.DirectoryServices.DirectoryEntry(urlString, AdminActDirUname, AdminActDirPassword);

                    // The account name is escaped before it is placed in the filter so that
                    // characters such as '*' or ')' match literally instead of changing the query.
                    DirectorySearcher LookForUser = new System.DirectoryServices.DirectorySearcher(adRoot, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(UserName) + "))");
                    // FindOne returns null when no account matches, and the GetDirectoryEntry call
                    // then throws; the catch below logs it and the result stays null.
                    SearchResult Found = LookForUser.FindOne();
                    DirectoryEntry userEntry = Found.GetDirectoryEntry();
                    String sam = null;
                    if (userEntry.Properties["sAMAccountName"].Value != null)
                    {
                        sam = userEntry.Properties["sAMAccountName"].Value.ToString();
                    }
                    // Rechecks the account name ignoring case; a missing mail attribute makes
                    // ToString throw, which is also caught and leaves the result null.
                    if (!String.IsNullOrEmpty(sam) && sam.ToUpper() == UserName.ToUpper())
                    {
                        f_userSMTPaddress = userEntry.Properties["mail"].Value.ToString();
                    }
                }
                else
                {
                    m_objLogFile.LogError("EwsEngine", "->getUserSMTPAddress(): +   User SMTP Found", f_userSMTPaddress);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.Message);
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.StackTrace);
            }
            return f_userSMTPaddress;
        }
        /// <summary>
        /// Replaces each filter-special character with a backslash and its two-digit hex code, one
        /// character at a time, so no output is escaped twice: "a*(b)" becomes "a\2a\28b\29". Null
        /// returns null, which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeLdapFilterValue(string p_value)
        {
            if (p_value == null)
            {
                return null;
            }
            System.Text.StringBuilder escaped = new System.Text.StringBuilder(p_value.Length);
            foreach (char c in p_value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }
        private static bool RedirectionUrlValidationCallback( string redirectionUrl)
        {
            // The default for the validation callback is to reject the URL.
            bool result = false;

            System.Uri redirectionUri = new System.Uri(redirectionUrl);

            // Validate the contents of the redirection URL. In this simple validation
            // callback, the redirection URL is considered valid if it is using HTTPS
            // to encrypt the authentication credentials. 
            if (redirectionUri.Scheme == "https")
            {
                result = true;
            }
            return result;
        }
        /// <summary>        
        /// Method to find folder based on path given. This method return Independentsoft.Exchange.Folder Collection location of Mail Folder
        /// </summary>
        /// <returns>returns Collection.IEnumerator type object</returns>      
        internal Independentsoft.Exchange.Folder getFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            Independentsoft.Exchange.Folder proFolder = null;
            FolderId proFolderId = null;
            try
            {
                //Define the property set properties to return in the GetFolderResponse.
                IList<PropertyPath> properties = new List<PropertyPath>();
                // Only the FolderId is requested for the final GetFolder, so the returned Folder
                // is meant to carry its id rather than its other properties.
                properties.Add(FolderPropertyPath.FolderId);
                FindFolderResponse m_objFoldrResp = null;
                Independentsoft.Exchange.FolderId m_parentFolderId = null;
                bool bFolderFound = false;
                string[] strArrPath = null;
                string strFldrName = string.Empty;
                int j = 0;

                // Separators are dropped along with empty segments, so "\Inbox\\Sub\" gives
                // ["Inbox", "Sub"]; an empty path gives no segments, the loop is skipped, and
                // GetFolder below receives a null id.
                strArrPath = p_objFolder.m_folderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                for (j = 0; j < strArrPath.Length; j++)
                {
                    string strPFolder = strArrPath[j];

                    // Reset for each segment so that a match found at one level cannot stand in
                    // for the next.
                    bFolderFound = false;
                    proFolderId = null;

                    // Names longer than 255 characters are cut to 255 before they are compared
                    // with existing folders.
                    if (strPFolder.Length > 255)
                    {
                        strPFolder = strPFolder.Substring(0, 255);
                    }

                    // The first segment is searched under the mailbox Root; each later one is
                    // searched under the folder matched or created for the segment before it.
                    if (m_parentFolderId != null)
                    {
                        try
                        {
                            m_objFoldrResp = m_services.FindFolder(m_parentFolderId, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
                            // A failed search ends the method at once, without updating
                            // m_tempFolderID or m_DestinationFolderID.
                            return null;
                        }
                    }
                    else
                    {
                        try
                        {
                            m_objFoldrResp = m_services.FindFolder(Independentsoft.Exchange.StandardFolder.Root, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
                            return null;
                        }
                    }
                    // The segment is cleaned the same way names are cleaned before folder
                    // creation, so a folder created on an earlier run is matched by its sanitized
                    // name on later runs.
                    char[] invalids = System.IO.Path.GetInvalidPathChars();
                    foreach (char part in invalids)
                    {
                        strPFolder = strPFolder.Replace(part, '_');
                    }
                    strPFolder = strPFolder.Trim();
                    for (int i = 0; i < m_objFoldrResp.Folders.Count; i++)
                    {

                        // Case-insensitive match against direct children only, because the search
                        // was shallow; if several children share the name, the first returned
                        // wins.
                        if (strPFolder.Equals(m_objFoldrResp.Folders[i].DisplayName, StringComparison.OrdinalIgnoreCase))
                        {
                            proFolderId = m_objFoldrResp.Folders[i].FolderId;
                            proFolder = m_objFoldrResp.Folders[i];
                            m_parentFolderId = proFolderId;
                            bFolderFound = true;
                            break;
                        }
                    }

                    if (!bFolderFound)
                    {

                        // Only the final segment gets a folder class that follows
                        // p_objFolder.m_FolderType; every intermediate segment that is missing is
                        // created as a plain mail folder. A FolderType with no case below creates
                        // nothing and leaves proFolderId null.
                        if (j == strArrPath.Length - 1)
                        {
                            switch (p_objFolder.m_FolderType)
                            {
                                case FolderType.APPOINTMENT:
                                    strFldrName = strArrPath[j];

                                    invalids = System.IO.Path.GetInvalidPathChars();
                                    foreach (char part in invalids)
                                    {
                                        strFldrName = strFldrName.Replace(part, '_');
                                    }
                                    strFldrName = strFldrName.Trim();
                                    if (proFolderId == null)
                                    {
                                        proFolder = new Independentsoft.Exchange.CalendarFolder(strFldrName);
                                        if (m_parentFolderId != null)
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                        }
                                        else
                                        {
                                            // A parent is missing only for a single-segment path,
                                            // so "Holidays" with APPOINTMENT becomes a new
                                            // calendar under the standard Calendar folder rather
                                            // than under Root.
                                            proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Calendar);
                                        }
                                    }
                                    break;
                                case FolderType.CONTACT:
                                // Contact groups are placed in a contacts folder, the same as
                                // contacts.
                                case FolderType.CONTACTGROUP:
                                    strFldrName = strArrPath[j];

                                    invalids = System.IO.Path.GetInvalidPathChars();
                                    foreach (char part in invalids)
                                    {
                                        strFldrName = strFldrName.Replace(part, '_');
                                    }
                                    strFldrName = strFldrName.Trim();
                                    if (proFolderId == null)
                                    {
                                        proFolder = new Independentsoft.Exchange.ContactsFolder(strFldrName);
                                        if (m_parentFolderId != null)
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                        }
                                        else
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Contacts);
                                        }
                                    }
                                    break;
                                case FolderType.JOURNAL:
                                    strFldrName = strArrPath[j];

                                    invalids = System.IO.Path.GetInvalidPathChars();
                                    foreach (char part in invalids)
                                    {
                                        strFldrName = strFldrName.Replace(part, '_');
                                    }
                                    strFldrName = strFldrName.Trim();
                                    if (proFolderId == null)
                                    {
                                        proFolder = new Independentsoft.Exchange.Folder(strFldrName, Independentsoft.Exchange.FolderClass.JournalFolder);
                                        if (m_parentFolderId != null)
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                        }
                                        else
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Journal);
                                        }
                                    }
                                    break;
                                case FolderType.InBox:
                                case FolderType.OutBox:
                                    // InBox and OutBox share a case: InBox gets a mail folder
                                    // whose creation errors are logged and swallowed, and OutBox
                                    // gets a note folder; without a parent, both are created under
                                    // Root.
                                    if (p_objFolder.m_FolderType != FolderType.OutBox)
                                    {
                                        strFldrName = strArrPath[j];

                                        invalids = System.IO.Path.GetInvalidPathChars();
                                        foreach (char part in invalids)
                                        {
                                            strFldrName = strFldrName.Replace(part, '_');
                                        }
                                        strFldrName = strFldrName.Trim();
                                        if (proFolderId == null)
                                        {
                                            proFolder = new Independentsoft.Exchange.Folder(strFldrName, Independentsoft.Exchange.FolderClass.MailFolder);
                                            try
                                            {
                                                if (m_parentFolderId != null)
                                                {
                                                    proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                                }
                                                else
                                                {
                                                    proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Root);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                                                m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        strFldrName = strArrPath[j];

                                        invalids = System.IO.Path.GetInvalidPathChars();
                                        foreach (char part in invalids)
                                        {
                                            strFldrName = strFldrName.Replace(part, '_');
                                        }
                                        strFldrName = strFldrName.Trim();
                                        if (proFolderId == null)
                                        {
                                            proFolder = new Independentsoft.Exchange.Folder(strFldrName, Independentsoft.Exchange.FolderClass.NoteFolder);
                                            if (m_parentFolderId != null)
                                            {
                                                proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                            }
                                            else
                                            {
                                                proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Root);
                                            }
                                        }
                                    }
                                    break;
                                case FolderType.TASK:
                                    strFldrName = strArrPath[j];

                                    invalids = System.IO.Path.GetInvalidPathChars();
                                    foreach (char part in invalids)
                                    {
                                        strFldrName = strFldrName.Replace(part, '_');
                                    }
                                    strFldrName = strFldrName.Trim();
                                    if (proFolderId == null)
                                    {
                                        proFolder = new Independentsoft.Exchange.TasksFolder(strFldrName);
                                        if (m_parentFolderId != null)
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                        }
                                        else
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Tasks);
                                        }
                                    }
                                    break;

                                // User-defined folders are created as mail folders, under Root
                                // when the path has only one segment.
                                case FolderType.UserDefined:
                                    if (proFolderId == null)
                                    {
                                        strFldrName = strArrPath[j];

                                        invalids = System.IO.Path.GetInvalidPathChars();
                                        foreach (char part in invalids)
                                        {
                                            strFldrName = strFldrName.Replace(part, '_');
                                        }
                                        strFldrName = strFldrName.Trim();
                                        proFolder = new Independentsoft.Exchange.Folder(strFldrName, Independentsoft.Exchange.FolderClass.MailFolder);
                                        if (m_parentFolderId != null)
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                        }
                                        else
                                        {
                                            proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Root);
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            if (proFolderId == null)
                            {
                                strFldrName = strArrPath[j];

                                invalids = System.IO.Path.GetInvalidPathChars();
                                foreach (char part in invalids)
                                {
                                    strFldrName = strFldrName.Replace(part, '_');
                                }
                                strFldrName = strFldrName.Trim();
                                proFolder = new Independentsoft.Exchange.Folder(strFldrName, Independentsoft.Exchange.FolderClass.MailFolder);

                                if (m_parentFolderId != null)
                                {
                                    proFolderId = m_services.CreateFolder(proFolder, m_parentFolderId);
                                }
                                else
                                {
                                    proFolderId = m_services.CreateFolder(proFolder, Independentsoft.Exchange.StandardFolder.Root);
                                }
                            }
                        }
                        // Advancing the parent to the newly created folder lets the next segment
                        // be searched for and created inside it.
                        m_parentFolderId = proFolderId;
                    }
                }
                // Fetches the final folder by id; the two static ids are updated only if this
                // succeeds, so a failure leaves them pointing at the previous target.
                proFolder = m_services.GetFolder(proFolderId, properties);

                m_tempFolderID = proFolder.FolderId;
                m_DestinationFolderID = m_tempFolderID;
            }
            catch (Exception ex)
            {
                // Creation errors outside the InBox branch land here; proFolder is then returned
                // holding whatever it last held, which may be a matched parent or an unsaved new
                // folder object, not necessarily null.
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
            }
            return proFolder;
        }

        /// <summary>
        /// Fetches m_tempFolderID again to confirm the folder still exists and copies its id into
        /// m_DestinationFolderID. When m_tempFolderID is null or the fetch fails, the previous
        /// m_DestinationFolderID is returned unchanged, which is null if getFolder(Folder) has
        /// never succeeded.
        /// </summary>
        internal FolderId getFolder()
        {
            Independentsoft.Exchange.Folder proFolder = null;
            IList<PropertyPath> properties = new List<PropertyPath>();
            properties.Add(FolderPropertyPath.FolderId);
            try
            {
                if (m_tempFolderID != null)
                {
                    proFolder = m_services.GetFolder(m_tempFolderID, properties);
                    m_DestinationFolderID = proFolder.FolderId;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
            }
            finally
            {
                proFolder = null;
            }
            return m_DestinationFolderID;
        }
        /// <summary>
        /// Normalizes the path and looks it up in m_objFolderColl without contacting the server. It
        /// returns null when the key is absent, and also for a null path, because the Replace call
        /// throws and the exception is logged.
        /// </summary>
        internal FolderId getFolderID(string p_folderPath)
        {

            Independentsoft.Exchange.FolderId folderId = null;

            try
            {
                char[] invalids = System.IO.Path.GetInvalidPathChars();
                foreach (char part in invalids)
                {
                    // Backslash is skipped so that path separators survive normalization.
                    if (part.Equals('\\'))
                    {
                        continue;
                    }
                    // A character from GetInvalidPathChars, such as '|' on Windows, becomes '_':
                    // "Inbox\A|B" turns into "Inbox\A_B" before the lookup.
                    p_folderPath = p_folderPath.Replace(part, '_');
                }


                if (m_objFolderColl.ContainsKey(p_folderPath))
                {
                    folderId = m_objFolderColl[p_folderPath];
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getFolderID", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolderID", ex.StackTrace);
            }
            return folderId;
        }
    }
}
