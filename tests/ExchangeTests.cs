using System;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailMigrationWizard.Classes;
using MailMigrationWizard.Model;
using MailMigrationWizard.Properties;
using MailMigrationWizard.View;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Export to Exchange through Manager into the EWS stand-in (stubs/Independentsoft.Exchange), and the Active
    /// Directory look-ups against the slapd stand-in (stubs/ad/start.sh, on 127.0.0.1:3389).
    /// </summary>
    public class ExchangeTests
    {
        private const string Admin = "cn=Administrator,cn=Users,dc=corp,dc=local", AdminPassword = "Admin#2016";

        /// <summary>Exports the sample as the admin into Anna's mailbox of a new store; returns the mailbox folder.</summary>
        private static string Export(string p_strPassword, out bool p_bCompleted, string p_strSource = null)
        {
            string store = Path.Combine(Path.GetTempPath(), "ews-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "accounts.txt"), "# user password mailbox\nadmin " + AdminPassword + " admin@corp.local\nanna Anna#1 anna.berg@corp.local\n");
            Environment.SetEnvironmentVariable("EWS_STORE", store);
            var credentials = new ExchangeUserCredentials
            {
                UserAdmin = new Credentials("admin", p_strPassword), SamAccountName = "anna.berg@corp.local",
                ExchangeServerIP = "exch01.corp.local", ExchangeVersion = ExchangeVer.Exchange_Server_2016, UseImpersonation = true
            };
            var counts = new System.Collections.Generic.Dictionary<string, int>();
            MigrationTests.Migrate(Target.EXCHANGE, MigrationTests.AllItems(), counts, false, credentials, false, p_strSource);
            p_bCompleted = counts.ContainsKey("Completed");
            return Path.Combine(store, "anna.berg@corp.local");
        }

        private static string Item(string p_strMailbox, string p_strSubject)
        {
            return File.ReadAllText(Directory.GetFiles(p_strMailbox, "*", SearchOption.AllDirectories)
                .Single(f => Path.GetFileName(f).Length > 5 && Path.GetFileName(f).Substring(5) == p_strSubject));
        }

        [Fact]
        public void ExportWritesItemsIntoTheMailbox()
        {
            string mailbox = Export(AdminPassword, out bool completed);
            Assert.True(completed);
            Assert.Contains("Subject: Project kick-off", Item(mailbox, "Project kick-off.eml"));
            Assert.Contains("filename=report.txt", Item(mailbox, "Quarterly report.eml"));
            string contact = File.ReadAllText(Directory.GetFiles(mailbox, "*.txt", SearchOption.AllDirectories)
                .First(f => File.ReadAllText(f).Contains("Email1Address: maria.lopez@acme.com")));
            Assert.Contains("ItemClass: Contact", contact);
            Assert.Contains("Surname: Lopez", contact);
            Assert.Contains("Importance: Normal", contact);
            string meeting = Item(mailbox, "Team meeting.txt");
            Assert.Contains("ItemClass: Appointment", meeting);
            Assert.Contains("Importance: Normal", meeting);
            Assert.Matches("Recurrence: every 1 week\\(s\\) on .+; from .+, 10 occurrences", meeting);
            Assert.Contains("ItemClass: Task", Item(mailbox, "Prepare slides.txt"));
            Assert.Equal("IPF.Appointment", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Directory.GetFiles(mailbox, "* Team meeting.txt", SearchOption.AllDirectories)[0]), ".folderclass")));
        }

        [Fact]
        public void WrongPasswordFailsTheFile()
        {
            string mailbox = Export("wrong", out bool completed);
            Assert.False(completed);
            Assert.False(Directory.Exists(mailbox) && Directory.GetFiles(mailbox, "*", SearchOption.AllDirectories).Any());
        }

        [Fact]
        public void ContactBirthdayAndAnniversaryWithATimeOfDayKeepTheirDay()
        {
            string nsf = MigrationTests.WriteNsf("Dates", "<folder name='Contacts'><document form='Person'>"
                + "<item name='FirstName'><text>Eva</text></item><item name='LastName'><text>Lind</text></item>"
                + "<item name='Birthday'><datetime>19800315T090000</datetime></item><item name='Anniversary'><datetime>20050610T170000</datetime></item>"
                + "</document></folder>");
            string contact = Item(Export(AdminPassword, out bool completed, nsf), "Eva Lind.txt");
            Assert.True(completed);
            Assert.Contains("Birthday: 1980-03-15 09:00:00", contact);
            Assert.Contains("WeddingAnniversary: 2005-06-10 17:00:00", contact);
        }

        [Fact]
        public void ADOperationsFindAndCreateUsersInTheDirectory()
        {
            var operations = new ADOperations();
            Assert.Equal("EXCH01", operations.getExchServerName("jdoe"));
            Assert.Equal("john.doe@corp.local", operations.getUserSMTPAddress("jdoe"));

            var credentials = new ExchangeUserCredentials { SamAccountName = "jdoe@corp.local", ExchangeActDirIP = "127.0.0.1:3389", UserAdmin = new Credentials(Admin, AdminPassword) };
            Assert.True(operations.SearchUser(ref credentials, false));
            Assert.Equal("john.doe@corp.local", credentials.UserSMTPAdd);
            Assert.Equal("EXCH01", credentials.exchServerName);
            credentials.SamAccountName = "nobody";
            Assert.False(operations.SearchUser(ref credentials, false));

            string sam = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var user = new CreateExchUserAndMailbox { UserAdmin = new Credentials(Admin, AdminPassword), UserObj = new UserObj { SamAccountName = sam, domainName = "corp.local" } };
            Assert.True(operations.AddUser(user, out DirectoryEntry entry));
            new CreateExchangeMailBox().CreateMailBoxForUser(Admin, AdminPassword, entry.Path, sam, sam + "@corp.local",
                "CN=DB2,CN=InformationStore,CN=EXCH02,CN=Servers,DC=corp,DC=local", "EXCH02", out bool finished);
            Assert.True(finished);
            Assert.Equal(sam + "@corp.local", operations.getUserSMTPAddress(sam));
            Assert.Equal("EXCH02", operations.getExchServerName(sam));
        }
    
        /// <summary>A new EWS store (EWS_STORE) with the directory's admin and the mailboxes of John Doe and Mary Major as accounts.</summary>
        private static string DirectoryStore()
        {
            string store = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ews-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(store, "accounts.txt"), Admin + " " + AdminPassword + " admin@corp.local\njdoe John#1 john.doe@corp.local\nmmajor Mary#1 mary.major@corp.local\n");
            Environment.SetEnvironmentVariable("EWS_STORE", store);
            return store;
        }

        [Fact]
        public void Exchange2003ExportFillsTheAccountsMailboxNotTheAdminsAndAWrongAdminPasswordFailsTheFile()
        {
            bool Export2003(string p_strPassword)
            {
                var counts = new System.Collections.Generic.Dictionary<string, int>();
                MigrationTests.Migrate(Target.EXCHANGE, MigrationTests.AllItems(), counts, false, new ExchangeUserCredentials
                    { UserAdmin = new Credentials(Admin, p_strPassword), SamAccountName = "mmajor", ExchangeVersion = ExchangeVer.Exchange_Server_2003 });
                return counts.ContainsKey("Completed");
            }
            string store = DirectoryStore();
            Assert.True(Export2003(AdminPassword));
            Assert.Contains("Subject: Project kick-off", Item(Path.Combine(store, "mary.major@corp.local"), "Project kick-off.eml"));
            Assert.Contains("ItemClass: Appointment", Item(Path.Combine(store, "mary.major@corp.local"), "Team meeting.txt"));
            Assert.False(Directory.Exists(Path.Combine(store, "admin@corp.local")));
            store = DirectoryStore();
            Assert.False(Export2003("wrong"));
            Assert.False(Directory.Exists(Path.Combine(store, "mary.major@corp.local")));
        }

        /// <summary>Fills in the Exchange server, the directory stand-in and its admin (and the version, when given), and presses Connect, as a person does.</summary>
        private static void Connect(ExportToExchange p_Exchange, ExchangeVer? p_Version = null)
        {
            p_Exchange.txtExchServer.Text = "exch01.corp.local";
            p_Exchange.txtADAddress.Text = "127.0.0.1:3389";
            p_Exchange.txtAdminUser.Text = Admin;
            p_Exchange.txtAdminPassword.Text = AdminPassword;
            if (p_Version != null) p_Exchange.cmbExchVersion.SelectedItem = p_Version.ToString();
            p_Exchange.btnConnect.PerformClick();
        }

        /// <summary>Types a mailbox into a row of the grid, as a person does, and waits for its tick or cross.</summary>
        private static object Check(ExchangeUsrCntrl p_Control, int p_iRow, string p_strMailbox)
        {
            DataGridView grid = p_Control.MailboxGridView;
            grid.CurrentCell = grid.Rows[p_iRow].Cells["ExchangeMailbox"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = p_strMailbox;
            grid.EndEdit();
            DataGridViewCell tick = grid.Rows[p_iRow].Cells["Authentication"];
            WizardUi.Pump(() => tick.Value == Resources.Complete || tick.Value == Resources.cancel1);
            return tick.Value;
        }

        [Fact]
        public void MailboxCheckGivesATickForAKnownMailboxAndACrossForAnUnknownOne()
        {
            DirectoryStore();
            var files = new DataTable();
            foreach (string column in new[] { "NSF File", "NSF Name", "UserId", "Password" }) files.Columns.Add(column);
            files.Rows.Add(MigrationTests.SampleNsf, "Sample", "", "");
            files.Rows.Add("/tmp/Other.nsf", "Other", "", "");
            var credentials = new ExchangeUserCredentials { ExchangeServerIP = "exch01.corp.local", ExchangeActDirIP = "127.0.0.1:3389", UserAdmin = new Credentials(Admin, AdminPassword), ExchangeVersion = ExchangeVer.Exchange_Server_2016 };
            using (var form = new Form())
            {
                var exchange = new ExchangeUsrCntrl(files, credentials, false) { Dock = DockStyle.Fill };
                var exchange2003 = new ExchangeUsrCntrl(files, true) { Dock = DockStyle.Bottom };
                form.Controls.Add(exchange);
                form.Controls.Add(exchange2003);
                form.Show();
                Assert.Same(Resources.Complete, Check(exchange, 0, "jdoe"));
                Assert.Same(Resources.cancel1, Check(exchange, 1, "nobody"));
                Assert.True(exchange.m_objAuthorisedMailbox["Sample"]);
                Assert.False(exchange.m_objAuthorisedMailbox["Other"]);
                Assert.Same(Resources.Complete, Check(exchange2003, 0, "jdoe"));
                Assert.Same(Resources.cancel1, Check(exchange2003, 1, "nobody"));
            }
        }

        /// <summary>Three mailboxes typed one after another, so that their checks run at once, in a grid sorted before and while they run.</summary>
        [Fact]
        public void MailboxesTypedAtOnceInASortedGridAreCheckedAndTakenForTheirOwnFiles()
        {
            DirectoryStore();
            var files = new DataTable();
            foreach (string column in new[] { "NSF File", "NSF Name", "UserId", "Password" }) files.Columns.Add(column);
            foreach (string name in new[] { "Mary", "Nobody", "John" }) files.Rows.Add("/tmp/" + name + ".nsf", name, "", "");
            var mailboxes = new System.Collections.Generic.Dictionary<string, string> { { "John", "jdoe" }, { "Mary", "mmajor" }, { "Nobody", "nobody" } };
            using (var form = new Form())
            {
                var exchange = new ExportToExchange { Dock = DockStyle.Fill, m_objSelNSFDataTable = files };
                form.Controls.Add(exchange);
                form.Show();
                Connect(exchange);
                DataGridView grid = exchange.m_objExchUsrCntrl.MailboxGridView;
                grid.Sort(grid.Columns["NsfFile"], System.ComponentModel.ListSortDirection.Descending);
                foreach (DataGridViewRow row in grid.Rows)
                {
                    grid.CurrentCell = row.Cells["ExchangeMailbox"];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = mailboxes[(string)row.Cells["NsfFile"].Value];
                    grid.EndEdit();
                }
                grid.Sort(grid.Columns["NsfFile"], System.ComponentModel.ListSortDirection.Ascending);
                WizardUi.Pump(() => grid.Rows.Cast<DataGridViewRow>().All(r => r.Cells["Authentication"].Value == Resources.Complete || r.Cells["Authentication"].Value == Resources.cancel1));
                Assert.Equal(new[] { "John:True", "Mary:True", "Nobody:False" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NsfFile"].Value + ":" + (r.Cells["Authentication"].Value == Resources.Complete)));
                Assert.Null(exchange.m_objExchUsrCredentials.SamAccountName); // no check writes its account into the connection the others read
                Assert.False(exchange.TakeMailboxes());
                Assert.Equal(new[] { "mmajor", "nobody", "jdoe" }, files.Rows.Cast<DataRow>().Select(r => r["UserId"]));
            }
        }

        /// <summary>Exchange 2003 through the window for an account whose name has parentheses, as account names may.</summary>
        [Fact]
        public void AnAccountNameWithParenthesesIsCheckedAndExportedOnExchange2003()
        {
            string alias = "u" + Guid.NewGuid().ToString("N").Substring(0, 8), sam = alias + "(old)";
            var user = new CreateExchUserAndMailbox { UserAdmin = new Credentials(Admin, AdminPassword), UserObj = new UserObj { SamAccountName = sam, domainName = "corp.local" } };
            Assert.True(new ADOperations().AddUser(user, out DirectoryEntry entry));
            new CreateExchangeMailBox().CreateMailBoxForUser(Admin, AdminPassword, entry.Path, alias, alias + "@corp.local",
                "CN=DB2,CN=InformationStore,CN=EXCH02,CN=Servers,DC=corp,DC=local", "EXCH02", out bool finished);
            string store = DirectoryStore();
            File.AppendAllText(Path.Combine(store, "accounts.txt"), sam + " Old#1 " + alias + "@corp.local\n");
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = ExportStepTests.OpenStep2(form, form.m_objSecondStepView.rdBtnExchange);
                ExportToExchange exchange = view.m_objExportToExchange;
                Connect(exchange, ExchangeVer.Exchange_Server_2003);
                Assert.Same(Resources.Complete, Check(exchange.m_objExchUsrCntrl, 0, sam));
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
                Assert.Contains("Subject: Project kick-off", Item(Path.Combine(store, alias + "@corp.local"), "Project kick-off.eml"));
            }
        }

        [Fact]
        public void ExchangeStepChecksTheMailboxAndExportsIntoIt()
        {
            string store = DirectoryStore();
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                form.Show();
                WizardUi.Answer(dialog => WizardUi.ChooseFiles(dialog, MigrationTests.SampleNsf));
                form.m_objNSFSourceView.btnAddFiles.PerformClick();
                form.btnNext.PerformClick();
                SecondStepUserControl view = form.m_objSecondStepView;
                view.rdBtnExchange.PerformClick();
                Assert.True(view.btnExport.Enabled);
                view.txtBoxDestPath.Text = store;
                ExportToExchange exchange = view.m_objExportToExchange;
                Connect(exchange);
                Assert.Same(Resources.Complete, Check(exchange.m_objExchUsrCntrl, 0, "john.doe@corp.local"));
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, ExportStepTests.Export(view));
                Assert.Contains("Subject: Project kick-off", Item(Path.Combine(store, "john.doe@corp.local"), "Project kick-off.eml"));
            }
        }
    }
}
