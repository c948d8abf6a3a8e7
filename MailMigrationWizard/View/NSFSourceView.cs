/*
 * Hosts step 1 of the wizard and passes each button click to an NSFSourcePresenter built over this
 * view. Adding files, adding a folder, removing a file and choosing the names file all run in that
 * presenter. Only the Domino-server radio button is handled here: it sets whether the server box
 * can be edited.
 */
namespace MailMigrationWizard.View
{
    using System;
    using System.Windows.Forms;
    using MailMigrationWizard.Presenter;

    /// <summary>
    /// Step 1 of the wizard: the NSF files to migrate.
    /// </summary>
    public partial class NSFSourceView : UserControl
    {
        /// <summary>
        /// Presenter of this view.
        /// </summary>
        private NSFSourcePresenter m_objPresenter;

        public NSFSourceView()
        {
            InitializeComponent();
            m_objPresenter = new NSFSourcePresenter(this);
        }

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddFiles();
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddFolder();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            m_objPresenter.RemoveFile();
        }

        private void btnBrowseNamesFile_Click(object sender, EventArgs e)
        {
            m_objPresenter.AddNamesFile();
        }

        private void RdBtnDominoServer_CheckedChanged(object sender, EventArgs e)
        {
            // The server name can be typed only while the Domino-server choice is selected;
            // disabling the box does not clear its text.
            txtDominoServer.Enabled = RdBtnDominoServer.Checked;
        }
    }
}
