/*
 * Carries the settings of one NSF file export: ExportThreadParams holds the source path,
 * destination folder, export type, Domino and Exchange connection details, and a FilterOptions
 * that gathers every option chosen in the wizard's dialogs. Both classes are plain field bags with
 * no logic, so any checking of these values happens in the code that fills or reads them.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer.SysWriterCommon;

namespace MailMigrationWizard
{
    /// <summary>
    /// One NSF file's export, as SecondStepPresenter hands it to Manager.StartMigration.
    /// </summary>
    public class ExportThreadParams
    {
        public string SourceFilePath;
        public string DestFolderPath;
        public ExportAS ExportType;
        public FilterOptions FilterOptions;
        public bool m_ISMaintainFolderHierarchy;
        public bool m_ISDominoMailBoxSelected;
        public string DominoServerName;
        public string DominoClientPassword;
        public bool m_ISOffice365UserImpersonation;
        public ExchangeUserCredentials m_objExchUsrCredentials;
    }

    /// <summary>
    /// The export options chosen in the options view and its dialogs.
    /// </summary>
    public class FilterOptions
    {
        public bool MailSelected;
        public bool CalendarSelected;
        public bool ContactSelected;
        public bool JournalSelected;
        public bool TaskSelected;
        public bool AllDocs;
        public bool InetHeader;
        public bool RemoveEncryption;
        public bool HTMLFormatting;
        public bool DockLinks;
        public bool EmailDateFilter;
        public DateTime EmailFrom;
        public DateTime EmailTo;
        public bool CalendarDateFilter;
        public DateTime CalFrom;
        public DateTime CalTo;
        public bool TaskDateFilter;
        public DateTime TaskFrom;
        public DateTime TaskTo;
        public bool JournalDateFilter;
        public DateTime JournalFrom;
        public DateTime JournalTo;
        public bool IsExcludDupContacts;
        /// <summary>
        /// The list and dictionary fields start empty rather than null, so readers can enumerate
        /// them without a null check unless other code replaces them; this list has the shape
        /// DupContactsFields builds, the Tag strings of the checked boxes, such as FullName.
        /// </summary>
        public List<string> DupContactFields = new List<string>();
        public bool SetSMTP;
        public string SMTPFormat;
        public string DomainName;
        public bool AddCSV;
        public string CSVFilePath;
        public Dictionary<string, string> CSVDictionary = new Dictionary<string, string>();
        public bool FolderMapping;
        /// <summary>
        /// AdvanceSettings builds a dictionary of this shape, mapping source folder to target
        /// folder, where a repeated source row overwrites an earlier one.
        /// </summary>
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();
        public bool bIsIncludeFold;
        public List<string> IncludeFolderList = new List<string>();
        public bool ISSplitPST;
        public string SplitType;
        public long Splitlimit;
    }
}
