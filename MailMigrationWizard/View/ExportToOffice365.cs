namespace MailMigrationWizard.View
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using MailMigrationWizard.Presenter;

    /// <summary>
    /// Options of an Office 365 export: date filters, duplicate contacts and advanced settings (ExportToOffice365Presenter), and
    /// the Office 365 user and password of each NSF file, or an admin who impersonates each file's user.
    /// </summary>
    public partial class ExportToOffice365 : ExportOptions
    {
        /// <summary>
        /// The selected NSF files, listed in the grid by ShowFiles.
        /// </summary>
        public DataTable m_objSelNSFDataTable;

        private ExportToOffice365Presenter m_objPresenter;

        public ExportToOffice365()
        {
            InitializeComponent();
            m_objPresenter = new ExportToOffice365Presenter(this);
            OnChecked(chkAdvOptions, m_objPresenter.AdvSettings);
            OnChecked(rdBtnMailFilters, m_objPresenter.SetMailFilter);
            OnChecked(rdBtnCalFilters, m_objPresenter.SetCalFilter);
            OnChecked(rdBtnTaskFilters, m_objPresenter.SetTaskFilter);
            OnChecked(rdBtnJournalFilters, m_objPresenter.SetJournalFilter);
            OnChecked(chkBoxExcldDupContacts, m_objPresenter.SetContFilter);
        }

        /// <summary>
        /// Lists the NSF files, each to be given its Office 365 user (with impersonation: the mailbox the admin opens) and password.
        /// </summary>
        public void ShowFiles(DataTable p_objFiles)
        {
            m_objSelNSFDataTable = p_objFiles;
            // Clearing first keeps a repeated call from listing the files twice.
            dtGridVwUsers.Rows.Clear();
            foreach (DataRow objRow in p_objFiles.Rows)
            {
                // Tag keeps the source DataRow, so TakeUsers writes back into the same table. The
                // cell order follows the designer columns: NsfFile, UserId, Password.
                dtGridVwUsers.Rows[dtGridVwUsers.Rows.Add(objRow["NSF Name"], objRow["UserId"], objRow["Password"])].Tag = objRow;
            }
        }

        /// <summary>
        /// Writes each file's user and password into the "UserId" and "Password" columns SecondStepPresenter reads; false unless
        /// every file has its user and, without impersonation, its password (with impersonation, the admin user and password).
        /// </summary>
        public bool TakeUsers()
        {
            // Commits a cell still being typed, so its text is in Value.
            dtGridVwUsers.EndEdit();
            bool bImpersonate = chkImpersonation.Checked;
            // User names are trimmed and passwords are not, so spaces count as password
            // characters.
            bool bComplete = !bImpersonate || (txtAdminUser.Text.Trim().Length > 0 && txtAdminPassword.Text.Length > 0);
            foreach (DataGridViewRow objRow in dtGridVwUsers.Rows)
            {
                string strUser = Convert.ToString(objRow.Cells["UserId"].Value).Trim(), strPassword = Convert.ToString(objRow.Cells["Password"].Value);
                ((DataRow)objRow.Tag)["UserId"] = strUser;
                ((DataRow)objRow.Tag)["Password"] = strPassword;
                // Every row is written even after one is incomplete. With impersonation, the grid
                // passwords are still copied but not required. An empty grid counts as complete.
                bComplete &= strUser.Length > 0 && (bImpersonate || strPassword.Length > 0);
            }
            return bComplete;
        }

        private void chkImpersonation_CheckedChanged(object sender, EventArgs e)
        {
            txtAdminUser.Enabled = txtAdminPassword.Enabled = chkImpersonation.Checked;
            dtGridVwUsers.Columns["Password"].Visible = !chkImpersonation.Checked;
        }

        /// <summary>
        /// Shows the passwords in the grid as stars, also while one is typed.
        /// </summary>
        private void dtGridVwUsers_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == dtGridVwUsers.Columns["Password"].Index && e.Value != null)
            {
                // Only the shown text changes, so "abc" shows as "***" while the cell Value keeps
                // the password.
                e.Value = new string('*', e.Value.ToString().Length);
            }
        }

        /// <summary>
        /// One editing control is reused across columns, so PasswordChar is reset to none outside
        /// the Password column.
        /// </summary>
        private void dtGridVwUsers_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((TextBox)e.Control).PasswordChar = dtGridVwUsers.CurrentCell.OwningColumn.Name == "Password" ? '*' : '\0';
        }
    }
}
