namespace MailMigrationWizard
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the mails to export.
    /// </summary>
    public partial class MailFilters : Form
    {
        public MailFilters()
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

        public DateTime EmailFrom
        {
            get { return dtEmailFrom.Value; }
        }

        public DateTime EmailTo
        {
            get { return dtEmailTo.Value; }
        }
    }
}
