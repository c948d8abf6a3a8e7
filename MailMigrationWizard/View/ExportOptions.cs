namespace MailMigrationWizard.View
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The options an export view's presenter keeps (ExportToPST, ExportToExchange, ExportToOffice365).
    /// </summary>
    public class ExportOptions : UserControl
    {
        public bool m_IsDominoMailBoxSelected;

        /// <summary>
        /// Advanced settings, chosen in AdvanceSettings.
        /// </summary>
        public bool m_ISAdvSettings;
        public bool m_ISHTMLFormatting;
        public bool m_ISInetHeader;
        public bool m_ISAllDocs;
        public bool m_ISRemoveEncryption;
        public bool m_ISDockLink;
        public bool m_ISSetSMTP;
        public string m_StrSMTPFormat;
        public string m_StrDomainName;
        public bool m_ISAddCSV;
        public string m_StrCSVFilePath;
        /// <summary>
        /// These collections start empty rather than null, so they can be enumerated even while
        /// their option is off.
        /// </summary>
        public Dictionary<string, string> CSVDictionary = new Dictionary<string, string>();
        public bool m_ISFolderMapping;
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();
        public bool m_ISIncludeFoldList;
        public List<string> m_IncludeFoldList = new List<string>();

        /// <summary>
        /// Date filters, chosen in MailFilters, CalendarFilters, TaskFilter and JournalFilters (not on the Exchange view).
        /// </summary>
        public bool m_ISEmailFilter;
        /// <summary>
        /// Each From/To pair stays DateTime.MinValue until something assigns it.
        /// </summary>
        public DateTime EmailFrom;
        public DateTime EmailTo;
        public bool m_ISCalFilter;
        public DateTime CalFrom;
        public DateTime CalTo;
        public bool m_ISTaskFilter;
        public DateTime TaskFrom;
        public DateTime TaskTo;
        public bool m_ISJournalFilter;
        public DateTime JournalFrom;
        public DateTime JournalTo;

        /// <summary>
        /// Fields that make contacts duplicates, chosen in DupContactsFields.
        /// </summary>
        public bool m_ISDupContFields;
        public List<string> m_objDupContFields = new List<string>();

        /// <summary>
        /// Runs p_Open (a presenter's dialog) each time p_chkBox is checked.
        /// </summary>
        protected static void OnChecked(CheckBox p_chkBox, Action p_Open)
        {
            // Runs only when the box becomes checked, so unchecking opens nothing. Setting Checked
            // to true in code opens it as well. Each call adds one more handler, so wiring the
            // same box twice opens the dialog twice per check.
            p_chkBox.CheckedChanged += (s, e) => { if (p_chkBox.Checked) p_Open(); };
        }
    }
}
