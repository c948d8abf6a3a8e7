namespace MailMigrationWizard
{
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the tasks to export.
    /// </summary>
    public class TaskFilter : DateFilter
    {
        public TaskFilter() : base("tasks", "Task Filter")
        {
        }

        /// <summary>
        /// Exposes the inherited include-date check box outside the class.
        /// </summary>
        public CheckBox chkIncldDate
        {
            get { return chkBoxIncldDate; }
        }
    }
}
