namespace MailMigrationWizard.View
{
    using System;
    using System.Windows.Forms;
    using MailMigrationWizard.Presenter;

    /// <summary>
    /// Options of a PST or MBOX export: the items, their date filters, duplicate contacts, advanced settings and the PST split.
    /// </summary>
    public partial class ExportToPST : ExportOptions
    {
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
