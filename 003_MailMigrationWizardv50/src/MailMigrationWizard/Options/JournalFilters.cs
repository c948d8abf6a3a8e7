namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the journal entries to export.
    /// </summary>
    public partial class JournalFilters : Form
    {
        public JournalFilters()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the dialog was closed with OK.
        /// </summary>
        public bool ISFilterApplied
        {
            get { return DialogResult == DialogResult.OK; }
        }
    }
}
