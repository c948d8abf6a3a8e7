namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the tasks to export.
    /// </summary>
    public partial class TaskFilter : Form
    {
        public TaskFilter()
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
