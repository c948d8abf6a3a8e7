namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the journal entries to export.
    /// </summary>
    public class JournalFilters : DateFilter
    {
        /// <summary>
        /// The base class receives the item wording and the window title.
        /// </summary>
        public JournalFilters() : base("journal entries", "Journal Filters")
        {
        }

        /// <summary>
        /// Exposes the base class's check box to callers outside the class.
        /// </summary>
        public CheckBox chkIncldDate
        {
            get { return chkBoxIncldDate; }
        }
    }
}
