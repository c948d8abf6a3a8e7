namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the calendar items to export.
    /// </summary>
    public partial class CalendarFilters : Form
    {
        public CalendarFilters()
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
