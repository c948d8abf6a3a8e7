namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the items of one kind to export; MailFilters, CalendarFilters, TaskFilter and JournalFilters are its forms.
    /// </summary>
    public partial class DateFilter : Form
    {
        public DateFilter(string p_strItems, string p_strTitle)
        {
            InitializeComponent();
            // For "calendar items" this reads "Export only the calendar items dated".
            chkBoxIncldDate.Text = "Export only the " + p_strItems + " dated";
            Text = p_strTitle;
        }

        /// <summary>
        /// True when the dialog was closed with OK.
        /// </summary>
        public bool ISFilterApplied
        {
            // Cancel or closing the window leaves this false.
            get { return DialogResult == DialogResult.OK; }
        }
    }
}
