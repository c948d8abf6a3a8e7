namespace MailMigrationWizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Fields whose equal values make two contacts duplicates.
    /// </summary>
    public partial class DupContactsFields : Form
    {
        /// <summary>
        /// Names of the chosen fields (each check box's Tag), set on OK.
        /// </summary>
        public List<string> m_objArrList = new List<string>();

        /// <summary>
        /// Controls are created here; btnOk_Click reads the check boxes, so each one's Tag must be
        /// set to the field name before the form is shown.
        /// </summary>
        public DupContactsFields()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the dialog was closed with OK.
        /// </summary>
        public bool ISFilterApplied
        {
            // Reads DialogResult, so this is only meaningful after ShowDialog has returned.
            get { return DialogResult == DialogResult.OK; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only check boxes placed directly on the form are seen; any inside a panel or group
            // box are skipped. The order follows the Controls collection, and a box with no Tag
            // adds a null entry.
            m_objArrList = Controls.OfType<CheckBox>().Where(c => c.Checked).Select(c => (string)c.Tag).ToList();
        }
    }
}
