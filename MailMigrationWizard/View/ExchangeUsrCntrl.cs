/*
 * Lists NSF files in a grid and checks, one row at a time, whether the mailbox address typed next
 * to each file can be reached. Each constructor builds the grid, copies its arguments into fields
 * and fills one row per DataRow of the given table. Ending an edit in the address column starts a
 * background worker, which runs either CheckUserInActiveDirectory or ValidateExchUser depending on
 * m_IsExchVersion2003. The completed handler then shows a status image and records the result in
 * m_objAuthorisedMailbox, keyed by NSF file name. The SMTP-address helpers and the public
 * SearchUser query the directory with the stored admin credentials.
 */
namespace MailMigrationWizard.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.DirectoryServices;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using TORTEZA.ADExchangeManager;
    using TORTEZA.Writer.SysWriterCommon;
    using Independentsoft.Exchange;
    using log4net;
    using MailMigrationWizard.Properties;

    /// <summary>
    /// User Control Class.
    /// </summary>
    public partial class ExchangeUsrCntrl : UserControl
    {
        /// <summary>
        /// Variable declaration.
        /// </summary>
        public static ILog m_objLogFile;

        /// <summary>
        /// Class Name constant.
        /// </summary>
        private string CLASS_NAME;

        /// <summary>
        /// Variable declaration.
        /// </summary>
        public DataTable m_objSelNSFDataTable;

        /// <summary>
        /// Variable declaration.
        /// </summary>
        private ExchangeUserCredentials m_objExchUsrCredentials;

        /// <summary>
        /// Variable declaration.
        /// </summary>
        private bool m_IsExchVersion2003;

        /// <summary>
        /// Variable declaration.
        /// </summary>
        public Dictionary<string, bool> m_objAuthorisedMailbox;

        /// <summary>
        /// Variable declaration.
        /// </summary>
        private bool m_IsSearchInSubDomain;

        /// <summary>
        /// Initializes static members of the <see cref="ExchangeUsrCntrl"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ExchangeUsrCntrl()
        {
            // The logger is static, so every instance of the control writes to the one logger
            // named here.
            m_objLogFile = LogManager.GetLogger("ExchangeUsrCntrl");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeUsrCntrl"/> class.
        /// Constructor for ExchangeUsrCntrl.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeUsrCntrl()
        {
            // CLASS_NAME is the prefix of every log message written by this class. The constructor
            // that takes no arguments leaves the data table null and does not fill the grid.
            this.CLASS_NAME = "ExchangeUsrCntrl";
            this.m_objAuthorisedMailbox = new Dictionary<string, bool>();

            // This must run before fillGrid, because it creates MailboxGridView and its three
            // columns, which fillGrid writes rows into.
            this.InitializeComponent();

            // Drawing goes through an off-screen buffer, which stops the grid flickering while
            // status images change.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeUsrCntrl"/> class.
        /// Constructor for ExchangeUsrCntrl.
        /// </summary>
        /// <param name="p_objSelNSFData">
        /// Data Table.
        /// </param>
        /// <param name="p_IsExchVersion2003">
        /// IsExchVersion 2003 bool.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeUsrCntrl(DataTable p_objSelNSFData, bool p_IsExchVersion2003)
        {
            this.CLASS_NAME = "ExchangeUsrCntrl";
            this.m_objAuthorisedMailbox = new Dictionary<string, bool>();

            this.InitializeComponent();

            this.DoubleBuffered = true;
            // The table must be set before fillGrid reads it.
            this.m_objSelNSFDataTable = p_objSelNSFData;
            // Only this constructor sets the flag, and it leaves m_objExchUsrCredentials null.
            // That is enough only while the flag is true, because DoWork then calls
            // CheckUserInActiveDirectory, which never reads the credentials.
            this.m_IsExchVersion2003 = p_IsExchVersion2003;
            this.fillGrid();

            // The Columns collection holds only DataGridViewColumn objects, so the `as` casts in
            // this loop always succeed.
            foreach (var item in this.MailboxGridView.Columns)
            {
                if ((item as DataGridViewColumn).Name == "ExchangeMailbox")
                {
                    (item as DataGridViewColumn).HeaderText = "Exchange Mailbox";
                }

                // The image column normally draws a placeholder icon in cells whose value is null;
                // with NullValue set to null, rows that have not been checked show an empty cell.
                if (item is DataGridViewImageColumn)
                {
                    (item as DataGridViewImageColumn).DefaultCellStyle.NullValue = null;
                }
            }
        }

        /// <summary>
        /// Constructor for ExchangeUsrCntrl.
        /// </summary>
        /// <param name="p_objSelNSFData">
        /// Data Table.
        /// </param>
        /// <param name="p_objExchUserCredentials">
        /// ExchangeUserCredentials list.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeUsrCntrl(DataTable p_objSelNSFData, ExchangeUserCredentials p_objExchUserCredentials)
        {
            this.CLASS_NAME = "ExchangeUsrCntrl";
            this.m_objAuthorisedMailbox = new Dictionary<string, bool>();

            this.InitializeComponent();

            this.DoubleBuffered = true;
            this.m_objSelNSFDataTable = p_objSelNSFData;
            // The credentials are read later by ValidateExchUser. m_IsSearchInSubDomain stays
            // false with this constructor.
            this.m_objExchUsrCredentials = p_objExchUserCredentials;
            this.fillGrid();

            foreach (var item in this.MailboxGridView.Columns)
            {
                if (item is DataGridViewImageColumn)
                {
                    (item as DataGridViewImageColumn).DefaultCellStyle.NullValue = null;
                }
            }
        }

        /// <summary>
        /// Constructor for ExchangeUsrCntrl.
        /// </summary>
        /// <param name="p_objSelNSFData">
        /// Data Table.
        /// </param>
        /// <param name="p_objExchUserCredentials">
        /// ExchangeUserCredentials list.
        /// </param>
        /// <param name="p_SearchInSubDomain">
        /// Boolean variable which is to specify wether to search in Sub-Domain or Not.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeUsrCntrl(DataTable p_objSelNSFData, ExchangeUserCredentials p_objExchUserCredentials, bool p_SearchInSubDomain)
        {
            this.CLASS_NAME = "ExchangeUsrCntrl";
            this.m_objAuthorisedMailbox = new Dictionary<string, bool>();

            this.InitializeComponent();

            this.DoubleBuffered = true;
            this.m_objSelNSFDataTable = p_objSelNSFData;
            this.m_objExchUsrCredentials = p_objExchUserCredentials;
            // The flag is passed on to ADOperations.SearchUser each time ValidateExchUser runs.
            this.m_IsSearchInSubDomain = p_SearchInSubDomain;
            this.fillGrid();

            foreach (var item in this.MailboxGridView.Columns)
            {
                if (item is DataGridViewImageColumn)
                {
                    (item as DataGridViewImageColumn).DefaultCellStyle.NullValue = null;
                }
            }
        }

        /// <summary>
        /// Method to FillGrid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void fillGrid()
        {
            // Any exception is swallowed, for example a null table or a table with no "NSF Name"
            // column, and the grid keeps whatever rows were added before the failure.
            try
            {
                // Clearing first means calling fillGrid again replaces the rows instead of adding
                // duplicates.
                this.MailboxGridView.Rows.Clear();
                foreach (DataRow item in this.m_objSelNSFDataTable.Rows)
                {
                    // Rows.Add returns the new row's index, so the Tag can be set in the same
                    // statement. Column 0 gets the NSF name, column 1 an empty address, and the
                    // image column is left unset. The Tag keeps the source DataRow; for example, a
                    // table of two rows gives grid rows 0 and 1, each tagged with its own DataRow.
                    this.MailboxGridView.Rows[this.MailboxGridView.Rows.Add(item["NSF Name"], string.Empty)].Tag = item;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method to modify the data grid view after cell end editing.
        /// </summary>
        /// <param name="sender">
        /// Object which has been passed as Sender.
        /// </param>
        /// <param name="e">
        /// Data Grid View Cell Event args of the Data grid view.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MailboxGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only column index 1, the address column, starts a check; edits in other columns
                // do nothing. The test uses CurrentCell rather than the event arguments.
                if (this.MailboxGridView.CurrentCell.ColumnIndex == 1)
                {
                    // The row object itself is handed to the worker so that the result can find
                    // its row again, even if other rows are checked at the same time.
                    var currentRow = this.MailboxGridView.Rows[this.MailboxGridView.CurrentCell.RowIndex];

                    // If the cell's value is null, ToString throws, the catch below logs the
                    // error, and no check starts.
                    string SMTPAddress = currentRow.Cells[1].Value.ToString();

                    // An empty address starts no check and leaves the row's previous status image
                    // in place.
                    if (!string.IsNullOrEmpty(SMTPAddress))
                    {
                        // The processing image is set on the UI thread before the worker starts,
                        // so the user sees the check is pending.
                        this.MailboxGridView.Rows[this.MailboxGridView.CurrentCell.RowIndex].Cells["Authentication"].Value = Resources.Processing_bar;

                        // A new worker is created for each edit, so several rows can be checked at
                        // once and their results can come back in any order.
                        BackgroundWorker objBG = new BackgroundWorker();
                        objBG.DoWork += new DoWorkEventHandler(this.f_objBG_DoWork);
                        objBG.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.f_objBG_RunWorkerCompleted);

                        // The order is fixed: item 0 is the address and item 1 is the row. DoWork
                        // reads them by these positions.
                        List<object> lstArgs = new List<object>();

                        lstArgs.Add(SMTPAddress);
                        lstArgs.Add(currentRow);

                        objBG.RunWorkerAsync(lstArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->MailboxGridView_CellEndEdit(): ", ex);
            }
        }

        /// <summary>
        /// Method to find out whether the file has been uploaded to the Exchange Server or Not.
        /// </summary>
        /// <param name="sender">
        /// Object which has been passed as Sender.
        /// </param>
        /// <param name="e">
        /// Run Worker Completed Event args of the Data grid view.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objBG_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
               // The completed handler runs on the thread that started the worker, the UI thread
               // here, so it may change grid cells. The result list is in reverse order to the
               // arguments: item 0 is the row and item 1 is the outcome. If DoWork failed before
               // setting Result, lstResult is null, the indexing throws, and the error is logged
               // below.
               List<object> lstResult = e.Result as List<object>;

               var currentRow = (DataGridViewRow)lstResult[0];
               bool authentication = (bool)lstResult[1];

               // A passed check shows the Complete image; any other result shows cancel1.
               if (authentication)
               {
                   currentRow.Cells["Authentication"].Value = Resources.Complete;
               }
               else
               {
                   currentRow.Cells["Authentication"].Value = Resources.cancel1;
               }

               // The key is the NSF file name shown in column 0, not the address. Editing the same
               // row again overwrites its earlier result. Rows showing the same NSF name share one
               // entry, and the last check to complete wins.
               if (this.m_objAuthorisedMailbox.ContainsKey(currentRow.Cells["NsfFile"].Value.ToString()))
               {
                   this.m_objAuthorisedMailbox[currentRow.Cells["NsfFile"].Value.ToString()] = authentication;
               }
               else
               {
                   this.m_objAuthorisedMailbox.Add(currentRow.Cells["NsfFile"].Value.ToString(), authentication);
               }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->f_objBG_RunWorkerCompleted(): ", ex);
            }
        }

        /// <summary>
        /// Method to modify the data grid view after cell end editing.
        /// </summary>
        /// <param name="sender">
        /// Object which has been passed as Sender.
        /// </param>
        /// <param name="e">
        /// Do Work Event args of the Data grid view.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objBG_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a worker thread, so it does not touch the grid; the row is only passed
            // through to the result.
            try
            {
                List<object> lstArgs = e.Argument as List<object>;

                var currentRow = lstArgs[1];

                // Both checks catch their own exceptions and return false, so a failed lookup
                // still produces a result list.
                bool authentication = false;

                // The flag chooses the check. If it is set, the directory is searched by account
                // name. Otherwise the address is resolved through ADOperations and then proven
                // through the web service.
                if (this.m_IsExchVersion2003)
                {
                    authentication = this.CheckUserInActiveDirectory(lstArgs[0].ToString());
                }
                else
                {
                    authentication = this.ValidateExchUser(lstArgs[0].ToString());
                }

                // The row goes first and the boolean second, matching the positions
                // f_objBG_RunWorkerCompleted reads.
                List<object> lstResult = new List<object>() { currentRow, authentication };
                e.Result = lstResult;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->f_objBG_DoWork(): ", ex);
            }
        }

        /// <summary>
        /// Escapes a value for safe use inside an LDAP search filter.
        /// </summary>
        /// <param name="p_Value">
        /// Value to escape.
        /// </param>
        /// <returns>
        /// Returns the escaped value.
        /// </returns>
        private static string EscapeLdapFilterValue(string p_Value)
        {
            // A null value comes back as null. When that is concatenated into a filter, it adds no
            // text.
            if (p_Value == null)
            {
                return null;
            }

            // Each backslash, asterisk, parenthesis and NUL character is replaced by a backslash
            // followed by the two hex digits of its code, so it is matched literally instead of as
            // filter syntax.
            StringBuilder sbEscaped = new StringBuilder();

            // For example, "a*(b" becomes "a\2a\28b"; every other character is copied unchanged.
            foreach (char c in p_Value)
            {
                switch (c)
                {
                    case '\\':
                        sbEscaped.Append("\\5c");
                        break;
                    case '*':
                        sbEscaped.Append("\\2a");
                        break;
                    case '(':
                        sbEscaped.Append("\\28");
                        break;
                    case ')':
                        sbEscaped.Append("\\29");
                        break;
                    case '\0':
                        sbEscaped.Append("\\00");
                        break;
                    default:
                        sbEscaped.Append(c);
                        break;
                }
            }

            return sbEscaped.ToString();
        }

        /// <summary>
        /// Method to check whether the file has been uploaded to the Server or Not.
        /// </summary>
        /// <param name="p_UserName">
        /// User name.
        /// </param>
        /// <returns>
        /// Returns bool.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckUserInActiveDirectory(string p_UserName)
        {
            // The result stays false unless a matching user with a non-empty homeMDB is found; any
            // exception also leaves it false.
            bool bRet = false;
            DirectoryEntry directoryEntry = null;

            try
            {
                DirectoryEntry entry = new DirectoryEntry();
                // If defaultNamingContext has a value, the search is rooted at the LDAP path built
                // from it. Otherwise the search keeps the DirectoryEntry created with no path.
                DirectoryEntry rootDSE = new DirectoryEntry();
                if (rootDSE.Properties["defaultNamingContext"].Value != null)
                {
                    entry = new DirectoryEntry("LDAP://" + (string)rootDSE.Properties["defaultNamingContext"].Value);
                }

                DirectorySearcher searcher = new DirectorySearcher(entry);
                // For input "j*", the filter becomes "(&(objectClass=USER)(sAMAccountName=j\2a))",
                // which matches only an account literally named that, not every name starting with
                // j.
                searcher.Filter = "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_UserName) + "))";

                // If nothing matches, directoryEntry stays null and the method returns false.
                if (searcher != null && searcher.FindOne() != null)
                {
                    directoryEntry = searcher.FindOne().GetDirectoryEntry();
                }

                if (directoryEntry != null)
                {
                    string sAMAccountName = null;
                    string homeMDB = null;
                    string User_Name = p_UserName;

                    if (directoryEntry.Properties["sAMAccountName"].Value != null)
                    {
                        sAMAccountName = directoryEntry.Properties["sAMAccountName"].Value.ToString();
                    }

                    if (directoryEntry.Properties["homeMDB"].Value != null)
                    {
                        homeMDB = directoryEntry.Properties["homeMDB"].Value.ToString();
                    }

                    // The comparison ignores case, so "jdoe" matches "JDoe". It also requires
                    // homeMDB, so a directory user without that attribute fails the check. A
                    // missing sAMAccountName makes ToUpper throw, which is logged, and the method
                    // returns false.
                    if (User_Name.ToUpper() == sAMAccountName.ToUpper() && !string.IsNullOrEmpty(homeMDB))
                    {
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->CheckUserInActiveDirectory(): ", ex);
            }

            return bRet;
        }

        /// <summary>
        /// Method to validate Exchange User.
        /// </summary>
        /// <param name="p_UserName">
        /// User name.
        /// </param>
        /// <returns>
        /// Returns bool.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateExchUser(string p_UserName)
        {
            // The method returns false on an empty address, when the directory search fails, or
            // when any step throws.
            bool bRet = false;
            string strSMTPAddress = p_UserName;

            try
            {
                if (string.IsNullOrEmpty(strSMTPAddress))
                {
                    return bRet;
                }

                // ADOperations.SearchUser fills the copy through its ref parameter. After a true
                // result, the copy's UserSMTPAdd holds the address used for impersonation. If
                // m_objExchUsrCredentials is null, this line throws, and the outer catch logs it
                // and returns false.
                ADOperations objADOperations = new ADOperations();
                // Each row is checked in a background worker of its own: the look-up fills a copy, not the credentials all rows share.
                ExchangeUserCredentials objExchUsrCredentials = new ExchangeUserCredentials { UserAdmin = this.m_objExchUsrCredentials.UserAdmin, ExchangeActDirIP = this.m_objExchUsrCredentials.ExchangeActDirIP };
                objExchUsrCredentials.SamAccountName = p_UserName;
                bRet = objADOperations.SearchUser(ref objExchUsrCredentials, this.m_IsSearchInSubDomain);

                // The web service is only contacted once the directory search has found the user.
                if (!bRet)
                {
                    return bRet;
                }

                // From here on, impersonation uses the address resolved from the directory, not
                // the text the user typed.
                strSMTPAddress = objExchUsrCredentials.UserSMTPAdd;
                string leadDomainAdminName = this.m_objExchUsrCredentials.UserAdmin.UserName;
                string leadDomainAdminPass = this.m_objExchUsrCredentials.UserAdmin.Password;
                string exchangeServerIP = this.m_objExchUsrCredentials.ExchangeServerIP;
                string exchVersion = this.m_objExchUsrCredentials.ExchangeVersion.ToString();
                // The admin credentials authenticate the connection, and ExchangeImpersonation
                // below makes each request act as the target mailbox.
                NetworkCredential credentials = new NetworkCredential(leadDomainAdminName, leadDomainAdminPass);

                string exchangeURI = "https://";

                exchangeURI = exchangeURI + exchangeServerIP + "/ews/Exchange.asmx";

                Service service;
                try
                {
                    service = new Service(exchangeURI, credentials);
                    service.ExchangeImpersonation = new Identity(strSMTPAddress);

                    // The version comes from the ToString of ExchangeVersion. A name that matches
                    // no case leaves RequestServerVersion at the library's default.
                    switch (exchVersion)
                    {
                        case "Exchange_Server_2007":
                            service.RequestServerVersion = RequestServerVersion.Exchange2007;
                            break;
                        case "Exchange_Server_2010":
                            service.RequestServerVersion = RequestServerVersion.Exchange2010;
                            break;
                        case "Exchange_Server_2013":
                            service.RequestServerVersion = RequestServerVersion.Exchange2013;
                            break;
                        case "Exchange_Server_2016":
                            service.RequestServerVersion = RequestServerVersion.Exchange2016;
                            break;
                    }

                    // The folders that come back are not used. The call only has to succeed, which
                    // shows that both the admin login and the right to impersonate the mailbox
                    // work.
                    try
                    {
                        // Fetching the Folder
                        service.FindFolder(StandardFolder.MessageFolderRoot, FolderQueryTraversal.Shallow);
                        bRet = true;
                    }
                    catch (Exception ex)
                    {
                        // Any failure of the folder call marks the row as failed, and the grid
                        // shows the cancel image.
                        bRet = false;
                        m_objLogFile.Error(this.CLASS_NAME + "->ValidateExchUser(): ", ex);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(this.CLASS_NAME + "->ValidateExchUser(): ", ex);
                }

                return bRet;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->ValidateExchUser(): ", ex);
            }

            return bRet;
        }

        /// <summary>
        /// Method to gets the User SMTP Address.
        /// </summary>
        /// <param name="p_ExchangeUserCredentials">
        /// ExchangeUserCredentials variable passed, to be used n method execution.
        /// </param>
        /// <returns>
        /// Returns the SMTP Address for User.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            // The address is found in two passes. The first scans directory results for the
            // account and takes its primary proxy address. If that finds nothing, the second
            // searches by sAMAccountName and reads the mail attribute.
            string smtpAddress = null;
            string samAccountName = p_ExchangeUserCredentials.SamAccountName;
            string userName = p_ExchangeUserCredentials.UserAdmin.UserName;
            string password = p_ExchangeUserCredentials.UserAdmin.Password;
            string domainControllerIP = p_ExchangeUserCredentials.ExchangeActDirIP;

            string adPath = "LDAP://";
            adPath += domainControllerIP;

            try
            {
                DirectoryEntry entry = new DirectoryEntry(@"" + adPath + "", userName, password);

                // This first pass lists every person object that has a mailnickname under the
                // bound root and compares sAMAccountName on the client side.
                DirectorySearcher ds = new DirectorySearcher("(&(mailnickname=*)(objectCategory=person))");
                ds.SearchRoot = entry;
                ds.SearchScope = SearchScope.Subtree;

                foreach (SearchResult result in ds.FindAll())
                {
                    ResultPropertyCollection properties = result.Properties;
                    ResultPropertyValueCollection ListProxyAddress = properties["proxyAddresses"];
                    ResultPropertyValueCollection sAMAccountName = properties["samaccountname"];

                    // The comparison ignores case. If a result has no samaccountname value,
                    // indexing [0] throws, and the catch below ends the whole first pass, so the
                    // second pass runs.
                    if (string.Compare(samAccountName, sAMAccountName[0].ToString(), true) == 0)
                    {
                        for (int i = 0; i < ListProxyAddress.Count; i++)
                        {
                            // StartsWith is case-sensitive, so only proxy entries beginning with
                            // upper-case "SMTP:" are taken; entries starting with lower-case
                            // "smtp:" are skipped.
                            if (ListProxyAddress[i].ToString().StartsWith("SMTP:"))
                            {
                                if (ListProxyAddress[i].ToString().Contains(":"))
                                {
                                    smtpAddress = ListProxyAddress[i].ToString().Substring(ListProxyAddress[i].ToString().IndexOf(":") + 1, ListProxyAddress[i].ToString().Length - (ListProxyAddress[i].ToString().IndexOf(":") + 1));

                                    if (smtpAddress != null || smtpAddress != string.Empty)
                                    {
                                        m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): " + smtpAddress);
                                    }

                                    return smtpAddress;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): ", ex);
            }

            try
            {
                // The second pass runs only if the first found no address, including when the
                // first pass threw.
                if (smtpAddress == null || smtpAddress == string.Empty)
                {
                    m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): +  second Try ");

                    DirectoryEntry entry = new DirectoryEntry(@"" + adPath + "", userName, password);

                    // The account name is escaped before it is placed in the filter, just as in
                    // CheckUserInActiveDirectory.
                    DirectorySearcher Searcher = new DirectorySearcher(entry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(samAccountName) + "))", null, SearchScope.Subtree);
                    SearchResult result = Searcher.FindOne();
                    // If no entry matches, FindOne returns null, this line throws, the error is
                    // logged, and null is returned.
                    DirectoryEntry entry1 = result.GetDirectoryEntry();

                    string sAMAccountName = null;

                    if (entry1.Properties["sAMAccountName"].Value != null)
                    {
                        sAMAccountName = entry1.Properties["sAMAccountName"].Value.ToString();
                    }

                    if (!string.IsNullOrEmpty(sAMAccountName) && sAMAccountName.ToUpper() == samAccountName.ToUpper())
                    {
                        // If the entry has no mail value, ToString throws and the method returns
                        // null.
                        smtpAddress = entry1.Properties["mail"].Value.ToString();
                    }
                }
                else
                {
                    m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): +   User SMTP Found" + smtpAddress);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): ", ex);
            }

            return smtpAddress;
        }

        /// <summary>
        /// Method to gets the User SMTP Address.
        /// </summary>
        /// <param name="p_ExchangeUserCredentials">
        /// ExchangeUserCredentials variable passed, to be used n method execution.
        /// </param>
        /// <param name="p_SearchInSubDomain">
        /// Boolean variable which is to specify whether to search in Sub-Domain or Not.
        /// </param>
        /// <returns>
        /// Returns the SMTP Address for User.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials, bool p_SearchInSubDomain)
        {
            // This overload follows the same two passes. The differences are the path prefix and a
            // first-pass filter that takes every user object rather than only mail-enabled
            // persons.
            string smtpAddress = null;
            string samAccountName = p_ExchangeUserCredentials.SamAccountName;
            string userName = p_ExchangeUserCredentials.UserAdmin.UserName;
            string password = p_ExchangeUserCredentials.UserAdmin.Password;
            string domainControllerIP = p_ExchangeUserCredentials.ExchangeActDirIP;

            string adPath = "";

            if (p_SearchInSubDomain)
            {
                adPath = "GC://";
            }
            else
            {
                adPath = "LDAP://";
            }

            adPath += domainControllerIP;

            try
            {
                DirectoryEntry entry = new DirectoryEntry(@"" + adPath + "", userName, password);

                DirectorySearcher ds = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                ds.SearchRoot = entry;
                ds.SearchScope = SearchScope.Subtree;

                foreach (SearchResult result in ds.FindAll())
                {
                    ResultPropertyCollection properties = result.Properties;
                    ResultPropertyValueCollection ListProxyAddress = properties["proxyAddresses"];
                    ResultPropertyValueCollection sAMAccountName = properties["samaccountname"];

                    if (string.Compare(samAccountName, sAMAccountName[0].ToString(), true) == 0)
                    {
                        for (int i = 0; i < ListProxyAddress.Count; i++)
                        {
                            if (ListProxyAddress[i].ToString().StartsWith("SMTP:"))
                            {
                                if (ListProxyAddress[i].ToString().Contains(":"))
                                {
                                    smtpAddress = ListProxyAddress[i].ToString().Substring(ListProxyAddress[i].ToString().IndexOf(":") + 1, ListProxyAddress[i].ToString().Length - (ListProxyAddress[i].ToString().IndexOf(":") + 1));

                                    if (smtpAddress != null || smtpAddress != string.Empty)
                                    {
                                        m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): " + smtpAddress);
                                    }

                                    return smtpAddress;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): ", ex);
            }

            try
            {
                if (smtpAddress == null || smtpAddress == string.Empty)
                {
                    m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): +  second Try ");

                    DirectoryEntry entry = new DirectoryEntry(@"" + adPath + "", userName, password);

                    DirectorySearcher Searcher = new DirectorySearcher(entry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(samAccountName) + "))", null, SearchScope.Subtree);
                    SearchResult result = Searcher.FindOne();
                    DirectoryEntry entry1 = result.GetDirectoryEntry();

                    string sAMAccountName = null;

                    if (entry1.Properties["sAMAccountName"].Value != null)
                    {
                        sAMAccountName = entry1.Properties["sAMAccountName"].Value.ToString();
                    }

                    if (!string.IsNullOrEmpty(sAMAccountName) && sAMAccountName.ToUpper() == samAccountName.ToUpper())
                    {
                        smtpAddress = entry1.Properties["mail"].Value.ToString();
                    }
                }
                else
                {
                    m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): +   User SMTP Found" + smtpAddress);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->getUserSMTPAddress(): ", ex);
            }

            return smtpAddress;
        }

        /// <summary>
        /// Method to search user path, meaning Whether the Domain the User belongs to is being accessed or Not.
        /// </summary>
        /// <param name="p_UserPrincipalName">
        /// User Name. 
        /// </param>
        /// <param name="p_AdminName">
        /// Admin user name.
        /// </param>
        /// <param name="p_AdminPass">
        /// Admin Password.
        /// </param>
        /// <param name="p_ServerName">
        /// Server name. 
        /// </param>
        /// <param name="p_bSearchInSubDomain">
        /// Boolean variable which is to specify whether to search in Sub-Domain or Not.
        /// </param>
        /// <returns>
        /// Returns True Or False.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SearchUser(string p_UserPrincipalName, string p_AdminName, string p_AdminPass, string p_ServerName, bool p_bSearchInSubDomain)
        {
            // The method searches in two levels. It first finds domain objects under the server,
            // then, inside each domain, compares the userPrincipalName of every user with the
            // given name, ignoring case. It stops at the first match.
            bool bUserExists = false;

            string adPath = string.Empty;
            string strAdPath = string.Empty;

            try
            {
                if (p_bSearchInSubDomain)
                {
                    adPath = "GC://";
                }
                else
                {
                    adPath = "LDAP://";
                }

                strAdPath = adPath + p_ServerName;
                DirectoryEntry entry = new DirectoryEntry(@"" + strAdPath + "", p_AdminName, p_AdminPass);

                // This outer search lists domain objects, and each domain's path becomes the root
                // of the inner user search.
                DirectorySearcher ds = new DirectorySearcher("(&(objectCategory=Domain)(objectClass=*))");
                ds.SearchRoot = entry;
                ds.SearchScope = SearchScope.Subtree;

                SearchResultCollection dsRes = ds.FindAll();

                foreach (SearchResult result in dsRes)
                {
                    try
                    {
                        // The child entry uses the admin credentials too, so the inner search
                        // binds as the same account.
                        DirectoryEntry entEnum = new DirectoryEntry();
                        entEnum.Path = result.Path;
                        entEnum.Username = p_AdminName;
                        entEnum.Password = p_AdminPass;

                        DirectorySearcher ous = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                        ous.SearchRoot = entEnum;
                        ous.SearchScope = SearchScope.Subtree;
                        // With referral chasing turned off, each inner search returns only what
                        // the bound server holds, without being sent on to other servers.
                        ous.ReferralChasing = ReferralChasingOption.None;

                        SearchResultCollection coll = ous.FindAll();

                        foreach (SearchResult searchResult in coll)
                        {
                            // An error while reading one user is logged and skipped, so the scan
                            // goes on to the next user.
                            try
                            {
                                ResultPropertyCollection properties = searchResult.Properties;

                                ResultPropertyValueCollection _upn = properties["userprincipalname"];

                                // Users without a userPrincipalName are skipped. Case is ignored,
                                // so "U@D" matches "u@d".
                                if (_upn != null && _upn.Count > 0 && _upn[0].ToString().ToLower() == p_UserPrincipalName.ToLower())
                                {
                                    bUserExists = true;
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(this.CLASS_NAME + "->SearchUser(): ", ex);
                            }
                        }

                        // The break above leaves only the inner loop; this one stops the domain
                        // loop as well.
                        if (bUserExists)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(this.CLASS_NAME + "->SearchUser(): ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->SearchUser(): ", ex);
            }

            // The method returns false when no domain holds the name or when the outer bind or
            // search fails.
            return bUserExists;
        }
    }
}
