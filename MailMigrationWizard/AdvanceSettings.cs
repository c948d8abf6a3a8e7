namespace MailMigrationWizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Advanced export settings: formatting, SMTP addresses, external contacts, folder mapping and folder list.
    /// </summary>
    public partial class AdvanceSettings : Form
    {
        /// <summary>
        /// Folder mapping (source folder to target folder), read from its grid on OK.
        /// </summary>
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();

        public AdvanceSettings()
        {
            InitializeComponent();
            // Ensures a format is always selected.
            cmbBoxSMTPFormat.SelectedIndex = 0;
        }

        /// <summary>
        /// True when the dialog was closed with OK.
        /// </summary>
        public bool ISAdvSettingsSelected
        {
            get { return DialogResult == DialogResult.OK; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Rebuilt on each OK, so rows removed since an earlier OK drop out.
            objMapFoldDictionary = new Dictionary<string, string>();
            foreach (DataGridViewRow objRow in dtGridViewFoldMapping.Rows)
            {
                // Rows missing either folder, like the empty new row, are skipped; a repeated
                // source keeps the last target.
                if (objRow.Cells[0].Value != null && objRow.Cells[1].Value != null)
                {
                    objMapFoldDictionary[objRow.Cells[0].Value.ToString()] = objRow.Cells[1].Value.ToString();
                }
            }
        }
    }
}
