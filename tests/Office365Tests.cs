using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailMigrationWizard.Classes;
using MailMigrationWizard.Model;
using MailMigrationWizard.View;
using MimeKit;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Exports the sample .nsf to Office 365 through Manager and through the window, into the stand-in's store
    /// (stubs/Microsoft.Exchange.WebServices).
    /// </summary>
    public class Office365Tests
    {
        private const string ANNA = "anna.berg@acme.com", ADMIN = "admin@acme.com";

        /// <summary>A new store (O365_STORE) with the accounts ("user,password") and the mailboxes.</summary>
        private static string NewStore(string[] p_Accounts, params string[] p_Mailboxes)
        {
            string store = Path.Combine(Path.GetTempPath(), "o365-" + Guid.NewGuid().ToString("N"));
            foreach (string mailbox in p_Mailboxes)
                Directory.CreateDirectory(Path.Combine(store, mailbox));
            Directory.CreateDirectory(store);
            File.WriteAllLines(Path.Combine(store, "accounts.txt"), p_Accounts);
            Environment.SetEnvironmentVariable("O365_STORE", store);
            return store;
        }

        /// <summary>Runs the export as SecondStepPresenter does; returns the destination folder (the reports).</summary>
        private static string Migrate(string p_User, string p_Password, string p_Impersonate, string p_strSource = null)
        {
            return MigrationTests.Migrate(Target.OFFICE365, MigrationTests.AllItems(), new Dictionary<string, int>(), false,
                new ExchangeUserCredentials { UserAdmin = new Credentials(p_User, p_Password), SamAccountName = p_Impersonate }, p_Impersonate != null, p_strSource);
        }

        private static string[] Items(string p_Folder, string p_Ext)
        {
            return Directory.GetFiles(p_Folder, "*" + p_Ext).OrderBy(f => f).ToArray();
        }

        /// <summary>Reads the sample's items back from the mailbox.</summary>
        private static void CheckMailbox(string p_Mailbox)
        {
            Assert.Equal(new[] { "Calendar", "Contacts", "Inbox", "Journal", "Sent", "Tasks" },
                Directory.GetDirectories(p_Mailbox).Select(Path.GetFileName).OrderBy(n => n));
            List<MimeMessage> inbox = Items(Path.Combine(p_Mailbox, "Inbox"), ".eml").Select(f => MimeMessage.Load(f)).ToList();
            Assert.Equal(new[] { "Project kick-off", "Quarterly report", "Salaries 2024" }, inbox.Select(m => m.Subject).OrderBy(s => s));
            MimePart report = (MimePart)inbox.Single(m => m.Subject == "Quarterly report").Attachments.Single();
            Assert.Equal("report.txt", report.FileName);
            Assert.Contains("peter.lang@example.org", inbox.Single(m => m.Subject == "Quarterly report").From.ToString());
            Assert.Equal("Spec review", MimeMessage.Load(Items(Path.Combine(p_Mailbox, "Inbox", "Projects"), ".eml").Single()).Subject);
            Assert.Equal(2, Items(Path.Combine(p_Mailbox, "Sent"), ".eml").Length);

            string[] cards = Items(Path.Combine(p_Mailbox, "Contacts"), ".vcf").Select(File.ReadAllText).ToArray();
            Assert.Equal(3, cards.Length);
            Assert.Contains(cards, c => c.Contains("FN:John Smith") && c.Contains("EMAIL;TYPE=INTERNET,PREF:john.smith@acme.com") && c.Contains("TITLE:Engineer"));
            Assert.DoesNotContain(cards, c => c.Contains("X-IMPORTANCE"));
            string group = File.ReadAllText(Items(Path.Combine(p_Mailbox, "Contacts"), ".txt").Single());
            Assert.Contains("Contact group: Project Team", group);
            Assert.Contains("peter.lang@example.org", group);

            string[] events = Items(Path.Combine(p_Mailbox, "Calendar"), ".ics").Select(File.ReadAllText).ToArray();
            Assert.Equal(2, events.Length);
            Assert.Contains(events, e => e.Contains("SUMMARY:Dentist") && e.Contains("LOCATION:Main Street 5"));
            Assert.Contains(events, e => e.Contains("SUMMARY:Team meeting") && e.Contains("FREQ=WEEKLY"));
            Assert.DoesNotContain(events, e => e.Contains("PRIORITY"));

            string[] tasks = Items(Path.Combine(p_Mailbox, "Tasks"), ".txt").Select(File.ReadAllText).ToArray();
            Assert.Contains(tasks, t => t.Contains("Task: Prepare slides") && t.Contains("Due date: 2024-01-10")
                && t.Contains("Recurrence: Weekly, every week on Friday; from 2024-01-05; 4 occurrences") && t.Contains("Importance: High"));
            Assert.Contains(tasks, t => t.Contains("Task: File expenses") && t.Contains("Completed: 2024-05-02"));
        }

        [Fact]
        public void ExportsIntoTheUsersOwnMailbox()
        {
            string store = NewStore(new[] { ANNA + ",Secret1" }, ANNA);
            Migrate(ANNA, "Secret1", null);
            CheckMailbox(Path.Combine(store, ANNA));
        }

        [Fact]
        public void AdminExportsIntoTheImpersonatedMailboxAndItsExistingFolder()
        {
            string store = NewStore(new[] { ADMIN + ",AdminPw", ANNA + ",Secret1" }, ANNA);
            Directory.CreateDirectory(Path.Combine(store, ANNA, "Inbox"));
            File.WriteAllText(Path.Combine(store, ANNA, "Inbox", "_folder.info"), "DisplayName: Inbox\r\nFolderClass: IPF.Note\r\n");
            Migrate(ADMIN, "AdminPw", ANNA);
            CheckMailbox(Path.Combine(store, ANNA));
            Assert.False(Directory.Exists(Path.Combine(store, ADMIN)));
        }

        [Fact]
        public void WrongPasswordFailsTheFile()
        {
            string store = NewStore(new[] { ANNA + ",Secret1" }, ANNA);
            string dest = Migrate(ANNA, "secret1", null);
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(store, ANNA)));
            Assert.Empty(Directory.GetFiles(dest));
        }

        [Fact]
        public void ImpersonatingAMailboxTheStoreLacksFailsTheFile()
        {
            string store = NewStore(new[] { ADMIN + ",AdminPw", ANNA + ",Secret1" }, ADMIN);
            string dest = Migrate(ADMIN, "AdminPw", ANNA);
            Assert.Equal(new[] { "accounts.txt" }, Directory.GetFileSystemEntries(store, "*", SearchOption.AllDirectories).Where(p => !Directory.Exists(p)).Select(Path.GetFileName));
            Assert.Empty(Directory.GetFiles(dest));
        }

        /// <summary>Types p_strText into a cell of the Office 365 view's grid, as a person does.</summary>
        private static void Type(DataGridView p_Grid, string p_strColumn, string p_strText, int p_iRow = 0)
        {
            p_Grid.CurrentCell = p_Grid.Rows[p_iRow].Cells[p_strColumn];
            p_Grid.BeginEdit(true);
            p_Grid.EditingControl.Text = p_strText;
            p_Grid.EndEdit();
        }

        [Fact]
        public void Office365StepExportsIntoTheMailboxWithAndWithoutImpersonation()
        {
            string store = NewStore(new[] { ADMIN + ",AdminPw", ANNA + ",Secret1" }, ANNA);
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = ExportStepTests.OpenStep2(form, form.m_objSecondStepView.rdBtnOffice365);
                ExportToOffice365 office365 = view.m_objExportToOffice365;
                Assert.True(office365.Visible && view.btnExport.Enabled);
                office365.chkImpersonation.Checked = true;
                office365.txtAdminUser.Text = ADMIN;
                office365.txtAdminPassword.Text = "AdminPw";
                Type(office365.dtGridVwUsers, "UserId", ANNA);
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
                Assert.Equal(3, Items(Path.Combine(store, ANNA, "Sample.nsf", "Inbox"), ".eml").Length);

                view.btnOk.PerformClick();
                office365.chkImpersonation.Checked = false;
                string refusal = null;
                WizardUi.Answer(box => refusal = WizardUi.CloseAlert(box));
                view.btnExport.PerformClick();
                Assert.StartsWith("Please give every NSF file its Office 365 user and password", refusal);
                Type(office365.dtGridVwUsers, "Password", "Secret1");
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
                Assert.Equal("Secret1", view.m_objSelNSFDataTable.Rows[0]["Password"]);
                Assert.Equal(6, Items(Path.Combine(store, ANNA, "Sample.nsf", "Inbox"), ".eml").Length);
                Assert.False(Directory.Exists(Path.Combine(store, ADMIN)));
            }
        }

        private static void MigrateInDomain()
        {
            Migrate(ANNA, "Secret1", null, (string)AppDomain.CurrentDomain.GetData("nsf"));
        }

        [Fact]
        public void ExportOnThreadsWritesEveryItemOnce()
        {
            // MaxThreadCount in the program's config turns on the writer's thread-pool path; an AppDomain runs the export with it.
            string store = NewStore(new[] { ANNA + ",Secret1" }, ANNA);
            string[] names = Enumerable.Range(0, 100).Select(i => "Person" + i).ToArray();
            string nsf = MigrationTests.WriteNsf("Threads", string.Concat(Enumerable.Range(0, 4).Select(f => "<folder name='Contacts" + f + "'>"
                + string.Concat(names.Skip(f * 25).Take(25).Select(n => "<document form='Person'><item name='LastName'><text>" + n + "</text></item></document>")) + "</folder>")));
            File.WriteAllText(nsf + ".config", File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                .Replace("<appSettings>", "<appSettings><add key='MaxThreadCount' value='5' />"));
            AppDomain domain = AppDomain.CreateDomain("Threads", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = nsf + ".config" });
            domain.SetData("nsf", nsf);
            domain.DoCallBack(MigrateInDomain);
            AppDomain.Unload(domain);
            Assert.Equal(names.OrderBy(n => n), Directory.GetFiles(Path.Combine(store, ANNA), "*.vcf", SearchOption.AllDirectories)
                .Select(f => File.ReadAllLines(f).Single(l => l.StartsWith("FN:")).Substring(3)).OrderBy(n => n));
        }

        [Fact]
        public void EachFileGoesIntoItsOwnUsersMailboxAfterTheGridIsSorted()
        {
            const string BOB = "bob.kent@acme.com";
            string store = NewStore(new[] { ANNA + ",Secret1", BOB + ",Secret2" }, ANNA, BOB);
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nsf-" + Guid.NewGuid().ToString("N"))).FullName;
            string[] files = { Path.Combine(dir, "Anna.nsf"), Path.Combine(dir, "Bob.nsf") };
            foreach (string file in files) File.Copy(MigrationTests.SampleNsf, file);
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = ExportStepTests.OpenStep2(form, form.m_objSecondStepView.rdBtnOffice365, files);
                DataGridView grid = view.m_objExportToOffice365.dtGridVwUsers;
                grid.Sort(grid.Columns["NsfFile"], System.ComponentModel.ListSortDirection.Descending);
                Assert.Equal(new[] { "Bob", "Anna" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NsfFile"].Value));
                Type(grid, "UserId", BOB, 0);
                Type(grid, "Password", "Secret2", 0);
                Type(grid, "UserId", ANNA, 1);
                Type(grid, "Password", "Secret1", 1);
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
                Assert.Equal(new[] { "Anna.nsf" }, Directory.GetDirectories(Path.Combine(store, ANNA)).Select(Path.GetFileName));
                Assert.Equal(new[] { "Bob.nsf" }, Directory.GetDirectories(Path.Combine(store, BOB)).Select(Path.GetFileName));
            }
        }
    }
}
