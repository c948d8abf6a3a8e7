// Stand-in for the EWS Managed API's ExchangeService, its logon (credentials, Autodiscover, impersonation) and
// exceptions, with "Office 365" behind it: a store folder (environment variable O365_STORE, else appSettings
// "Office365StoreFolder", else "Office365Store" beside the program) holding accounts.txt ("user,password" a line)
// and one folder per mailbox, named by its SMTP address. No network connection is ever opened.
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1, Exchange2010_SP2, Exchange2013, Exchange2013_SP1 }
    public enum ConnectingIdType { SmtpAddress }
    public enum TraceFlags { None }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public class WebCredentials
    {
        internal readonly string User, Password;
        public WebCredentials(string username, string password) { User = username; Password = password; }
    }

    public class ImpersonatedUserId
    {
        internal readonly string Id;
        public ImpersonatedUserId(ConnectingIdType idType, string id) { Id = id; }
    }

    public class ServiceLocalException : Exception { public ServiceLocalException(string message) : base(message) { } }
    public class AutodiscoverLocalException : ServiceLocalException { public AutodiscoverLocalException(string message) : base(message) { } }
    public class ServiceRequestException : Exception { public ServiceRequestException(string message) : base(message) { } }
    public class ServiceResponseException : Exception { public ServiceResponseException(string message) : base(message) { } }
    public class ServerBusyException : ServiceResponseException { public ServerBusyException(string message) : base(message) { } }

    public class ExchangeService
    {
        public ExchangeService(ExchangeVersion requestedServerVersion) { }

        public WebCredentials Credentials { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }
        public Uri Url { get; set; }
        public int Timeout { get; set; }
        public bool TraceEnabled { get; set; }
        public TraceFlags TraceFlags { get; set; }
        public bool EnableScpLookup { get; set; }

        /// <summary>Finds the service of the address: known to the store as an account or a mailbox.</summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            CheckCredentials();
            if (Store.Account(emailAddress) == null && Store.Mailbox(emailAddress) == null)
                throw new AutodiscoverLocalException("The Autodiscover service couldn't be located for " + emailAddress + ".");
            Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, SearchFilter searchFilter, FolderView view)
        {
            string strParent = Store.Inside(Logon(), parentFolderId);
            FindFoldersResults objResults = new FindFoldersResults();
            foreach (string strDir in Directory.GetDirectories(strParent).Where(Folder.IsFolder).OrderBy(d => d))
            {
                Folder objFolder = Folder.Load(this, strDir);
                if (searchFilter == null || searchFilter.Matches(objFolder))
                    objResults.Folders.Add(objFolder);
                if (objResults.Folders.Count == view.PageSize)
                    break;
            }
            return objResults;
        }

        private void CheckCredentials()
        {
            string[] objAccount = Credentials == null ? null : Store.Account(Credentials.User);
            if (objAccount == null || objAccount[1] != Credentials.Password)
                throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");
        }

        /// <summary>Every request: checks the logon and returns the folder of the mailbox it works on.</summary>
        internal string Logon()
        {
            if (Url == null)
                throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
            CheckCredentials();
            string strAddress = ImpersonatedUserId != null ? ImpersonatedUserId.Id : Credentials.User;
            string strMailbox = Store.Mailbox(strAddress);
            if (strMailbox == null)
                throw new ServiceResponseException(ImpersonatedUserId != null
                    ? "The impersonation principal name '" + strAddress + "' is invalid: it has no mailbox."
                    : "The SMTP address '" + strAddress + "' has no mailbox associated with it.");
            return strMailbox;
        }
    }

    /// <summary>The "Office 365" store: accounts.txt and one folder per mailbox.</summary>
    internal static class Store
    {
        internal static string Root
        {
            get
            {
                string strRoot = Environment.GetEnvironmentVariable("O365_STORE");
                if (string.IsNullOrEmpty(strRoot))
                    strRoot = ConfigurationManager.AppSettings["Office365StoreFolder"];
                if (string.IsNullOrEmpty(strRoot))
                    strRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Office365Store");
                return strRoot;
            }
        }

        /// <summary>The account line (user, password) of the user, or null.</summary>
        internal static string[] Account(string p_strUser)
        {
            string strFile = Path.Combine(Root, "accounts.txt");
            if (string.IsNullOrEmpty(p_strUser) || !File.Exists(strFile))
                return null;
            return File.ReadAllLines(strFile)
                .Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#") && l.Contains(","))
                .Select(l => new[] { l.Substring(0, l.IndexOf(',')).Trim(), l.Substring(l.IndexOf(',') + 1).Trim() })
                .FirstOrDefault(a => string.Equals(a[0], p_strUser.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The folder of the mailbox of the address, or null when the store has none.</summary>
        internal static string Mailbox(string p_strAddress)
        {
            if (string.IsNullOrEmpty(p_strAddress) || !Directory.Exists(Root))
                return null;
            return Directory.GetDirectories(Root).FirstOrDefault(d =>
                string.Equals(Path.GetFileName(d), p_strAddress.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The folder of the id, refused unless it is in the mailbox the service works on.</summary>
        internal static string Inside(string p_strMailbox, FolderId p_objId)
        {
            string strPath = p_objId == null ? null : Path.GetFullPath(p_objId.Path);
            string strMailbox = Path.GetFullPath(p_strMailbox).TrimEnd(Path.DirectorySeparatorChar);
            if (strPath == null || !Directory.Exists(strPath) ||
                !(strPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(strMailbox + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new ServiceResponseException("The specified folder could not be found in the store.");
            return strPath;
        }

        /// <summary>A name made fit for a file: the characters a file name cannot hold become '_'.</summary>
        internal static string FileName(string p_strName, string p_strDefault)
        {
            string strName = string.IsNullOrWhiteSpace(p_strName) ? p_strDefault : p_strName.Trim();
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
                strName = strName.Replace(c, '_');
            return strName.Length > 60 ? strName.Substring(0, 60).Trim() : strName;
        }
    }
}
