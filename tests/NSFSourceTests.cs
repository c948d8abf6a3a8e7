using System.IO;
using System.Linq;
using MailMigrationWizard.View;
using Xunit;

namespace MailMigrationWizard.Tests
{
    public class NSFSourceTests
    {
        private static string MakeNsfTree()
        {
            string root = Path.Combine(Path.GetTempPath(), "nsf-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "a", "b"));
            foreach (string file in new[] { "one.nsf", "a/two.nsf", "a/b/three.nsf", "a/notes.txt" })
                File.WriteAllText(Path.Combine(root, file), "");
            return root;
        }

        private static string[] GridPaths(NSFSourceView p_View)
        {
            return p_View.NSFGridView.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
        }

        [Fact]
        public void AddFolderFillsTheGridWithNestedNsfFiles()
        {
            string root = MakeNsfTree();
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                form.Show();
                NSFSourceView view = form.m_objNSFSourceView;
                WizardUi.Answer(dialog => WizardUi.ChooseFolder(dialog, root));
                view.btnAddFolder.PerformClick();
                Assert.Equal(new[] { "one.nsf", "three.nsf", "two.nsf" }, GridPaths(view).Select(Path.GetFileName).OrderBy(n => n));
                Assert.True(view.btnRemove.Enabled);
            }
        }

        [Fact]
        public void AddingAnAddedFileWarnsInsteadOfAddingItTwice()
        {
            string root = MakeNsfTree();
            string one = Path.Combine(root, "one.nsf"), two = Path.Combine(root, "a", "two.nsf");
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                form.Show();
                NSFSourceView view = form.m_objNSFSourceView;
                WizardUi.Answer(dialog => WizardUi.ChooseFiles(dialog, one));
                view.btnAddFiles.PerformClick();
                string alert = null;
                WizardUi.Answer(dialog => { WizardUi.Answer(box => alert = WizardUi.CloseAlert(box)); WizardUi.ChooseFiles(dialog, one, two); });
                view.btnAddFiles.PerformClick();
                Assert.Equal(ResourceFile.NSF_FILE_ALREADY_ADDED, alert);
                Assert.Equal(new[] { one, two }, GridPaths(view));
            }
        }

        [Fact]
        public void ADominoServerExportHandsTheServerAndTheNotesPasswordToTheReader()
        {
            string server = "Mail-" + System.Guid.NewGuid().ToString("N") + "/Acme";
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                form.Show();
                NSFSourceView source = form.m_objNSFSourceView;
                source.RdBtnDominoServer.Checked = true;
                Assert.True(source.txtDominoServer.Enabled);
                source.txtDominoServer.Text = server;
                source.txtNotesPassword.Text = "Notes#1";
                SecondStepUserControl view = ExportStepTests.OpenStep2(form, form.m_objSecondStepView.rdBtnMBOX);
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
            }
            using (var log = new StreamReader(new FileStream(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "MailMigrationWizard.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("NSFReader: opens " + server + "!!" + MigrationTests.SampleNsf + " with a Notes password", log.ReadToEnd());
        }

        [Fact]
        public void RemovingEveryFileEmptiesTheGridAndDisablesRemove()
        {
            string root = MakeNsfTree();
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                form.Show();
                NSFSourceView view = form.m_objNSFSourceView;
                WizardUi.Answer(dialog => WizardUi.ChooseFolder(dialog, root));
                view.btnAddFolder.PerformClick();
                view.RdBtnDominoServer.Checked = true;
                view.NSFGridView.SelectAll();
                view.btnRemove.PerformClick();
                Assert.Empty(GridPaths(view));
                Assert.False(view.btnRemove.Enabled);
                Assert.False(view.RdBtnDominoServer.Checked);
            }
        }
    }
}
