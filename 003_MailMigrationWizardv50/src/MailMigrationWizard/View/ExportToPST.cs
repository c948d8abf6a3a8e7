namespace MailMigrationWizard.View
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using MailMigrationWizard.Presenter;

    /// <summary>
    /// Options of a PST or MBOX export: the items, their date filters, duplicate contacts, advanced settings and the PST split.
    /// </summary>
    public partial class ExportToPST : UserControl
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
        public Dictionary<string, string> CSVDictionary = new Dictionary<string, string>();
        public bool m_ISFolderMapping;
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();
        public bool m_ISIncludeFoldList;
        public List<string> m_IncludeFoldList = new List<string>();

        /// <summary>
        /// Date filters, chosen in MailFilters, CalendarFilters, TaskFilter and JournalFilters.
        /// </summary>
        public bool m_ISEmailFilter;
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
        /// Presenter of this view.
        /// </summary>
        private ExportToPSTPresenter m_objPresenter;

        public ExportToPST()
        {
            InitializeComponent();
            cmbSplitType.SelectedIndex = 1;
            m_objPresenter = new ExportToPSTPresenter(this);
        }

        private void chkAdvSettings_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAdvSettings.Checked)
            {
                m_objPresenter.AdvSettings();
            }
        }

        private void rdBtnMailFilters_CheckedChanged(object sender, EventArgs e)
        {
            if (rdBtnMailFilters.Checked)
            {
                m_objPresenter.SetMailFilter();
            }
        }

        private void rdBtnCalFilters_CheckedChanged(object sender, EventArgs e)
        {
            if (rdBtnCalFilters.Checked)
            {
                m_objPresenter.SetCalFilter();
            }
        }

        private void rdBtnTaskFilters_CheckedChanged(object sender, EventArgs e)
        {
            if (rdBtnTaskFilters.Checked)
            {
                m_objPresenter.SetTaskFilter();
            }
        }

        private void rdBtnJournalFilters_CheckedChanged(object sender, EventArgs e)
        {
            if (rdBtnJournalFilters.Checked)
            {
                m_objPresenter.SetJournalFilter();
            }
        }

        private void chkBoxExcldDupContacts_CheckedChanged(object sender, EventArgs e)
        {
            if (chkBoxExcldDupContacts.Checked)
            {
                m_objPresenter.SetContFilter();
            }
        }
    }
}
