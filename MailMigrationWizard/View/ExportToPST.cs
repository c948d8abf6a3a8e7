namespace MailMigrationWizard.View
{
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
            // Default split type is the second entry; the step-2 export reads the combo's text as
            // the split type.
            cmbSplitType.SelectedIndex = 1;
            // Must precede the OnChecked calls: they bind methods of this presenter, and binding
            // to a null presenter throws.
            m_objPresenter = new ExportToPSTPresenter(this);
            OnChecked(chkAdvSettings, m_objPresenter.AdvSettings);
            OnChecked(rdBtnMailFilters, m_objPresenter.SetMailFilter);
            OnChecked(rdBtnCalFilters, m_objPresenter.SetCalFilter);
            OnChecked(rdBtnTaskFilters, m_objPresenter.SetTaskFilter);
            OnChecked(rdBtnJournalFilters, m_objPresenter.SetJournalFilter);
            OnChecked(chkBoxExcldDupContacts, m_objPresenter.SetContFilter);
        }
    }
}
