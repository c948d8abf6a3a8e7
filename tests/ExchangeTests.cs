using System;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using MailMigrationWizard.Classes;
using MailMigrationWizard.Model;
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
        private static string Export(string p_strPassword, out bool p_bCompleted)
        {
            string store = Path.Combine(Path.GetTempPath(), "ews-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "accounts.txt"), "# user password mailbox\nadmin " + AdminPassword + " admin@corp.local\nanna Anna#1 anna.berg@corp.local\n");
            Environment.SetEnvironmentVariable("EWS_STORE", store);
            MessageClass.ReaderXmlFilePath = MessageClass.WriterXmlFilePath = "MailMigrationWizard.xml";
            var credentials = new ExchangeUserCredentials
            {
                UserAdmin = new Credentials("admin", p_strPassword), SamAccountName = "anna.berg@corp.local",
                ExchangeServerIP = "exch01.corp.local", ExchangeVersion = ExchangeVer.Exchange_Server_2016, UseImpersonation = true
            };
            bool completed = false;
            var manager = new Manager(Source.NSF, Target.EXCHANGE, false);
            manager.eUpdateFileRecord += (file, seconds, size) => completed = true;
            manager.StartMigration(new ExportThreadParams { SourceFilePath = MigrationTests.SampleNsf, DestFolderPath = store, FilterOptions = MigrationTests.AllItems(), m_objExchUsrCredentials = credentials });
            p_bCompleted = completed;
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
            string meeting = Item(mailbox, "Team meeting.txt");
            Assert.Contains("ItemClass: Appointment", meeting);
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
    }
}
