using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailMigrationWizard.Classes;
using MailMigrationWizard.Model;
using MimeKit;
using Office365EWSWriter;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Exports the sample .nsf to Office 365 through Manager, into the stand-in's store (stubs/Microsoft.Exchange.WebServices).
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
        private static string Migrate(string p_User, string p_Password, string p_Impersonate)
        {
            MessageClass.ReaderXmlFilePath = MessageClass.WriterXmlFilePath = "MailMigrationWizard.xml";
            string dest = Path.Combine(Path.GetTempPath(), "mmw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dest);
            new Manager(Source.NSF, Target.OFFICE365, false).StartMigration(new ExportThreadParams
            {
                SourceFilePath = MigrationTests.SampleNsf, DestFolderPath = dest, FilterOptions = MigrationTests.AllItems(),
                m_ISOffice365UserImpersonation = p_Impersonate != null,
                m_objExchUsrCredentials = new ExchangeUserCredentials { UserAdmin = new Credentials(p_User, p_Password), SamAccountName = p_Impersonate }
            });
            return dest;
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
            string group = File.ReadAllText(Items(Path.Combine(p_Mailbox, "Contacts"), ".txt").Single());
            Assert.Contains("Contact group: Project Team", group);
            Assert.Contains("peter.lang@example.org", group);

            string[] events = Items(Path.Combine(p_Mailbox, "Calendar"), ".ics").Select(File.ReadAllText).ToArray();
            Assert.Equal(2, events.Length);
            Assert.Contains(events, e => e.Contains("SUMMARY:Dentist") && e.Contains("LOCATION:Main Street 5"));
            Assert.Contains(events, e => e.Contains("SUMMARY:Team meeting") && e.Contains("FREQ=WEEKLY"));

            string[] tasks = Items(Path.Combine(p_Mailbox, "Tasks"), ".txt").Select(File.ReadAllText).ToArray();
            Assert.Contains(tasks, t => t.Contains("Task: Prepare slides") && t.Contains("Due date: 2024-01-10"));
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

        [Fact]
        public void RecurringTaskIsWrittenWithItsRecurrence()
        {
            // The sample's reader raises no recurring task: the writer the factory logs on is driven the way Manager drives it.
            string store = NewStore(new[] { ANNA + ",Secret1" }, ANNA);
            var writer = (Office365EWSWriter.Office365EWSWriter)new Office365EWSWriterFactory().CreateInstance(new CreateMailboxWriterParams
            {
                tempPath = Path.GetTempPath(), userInfo = new ExchangeUserCredentials { UserAdmin = new Credentials(ANNA, "Secret1") }
            });
            var folder = new Folder { m_folderPath = @"\\Tasks", m_strMailboxName = "Sample.nsf", m_FolderType = FolderType.TASK, m_objFolderID = new FolderID { m_strFolderID = "Tasks" } };
            Assert.True(writer.AddFolder(folder));
            var task = new TaskItem
            {
                Subject = "Weekly report", StartDate = new DateTime(2024, 1, 8), DueDate = new DateTime(2024, 1, 8), IsRecurring = true, FolderPath = folder.m_folderPath,
                ObjectRecurrence = new Recurrence
                {
                    m_RecurrencePattern = RecType.WEEKLY, RecurrenceStartDate = new DateTime(2024, 1, 8),
                    WeeklyRecurrence = new Weekly { Interval = 1, WeekDays = "1;3", EndAfter = true, Occurrence = 5 }
                }
            };
            Assert.True(writer.AddItem(folder, new CreateParams { objGenericMsgItem = task }));
            string text = File.ReadAllText(Directory.GetFiles(Path.Combine(store, ANNA, "Tasks"), "*.txt").Single());
            Assert.Contains("Task: Weekly report", text);
            Assert.Contains("Recurrence: Weekly, every week on Monday, Wednesday; from 2024-01-08; 5 occurrences", text);
            Assert.Equal("IPF.Task", File.ReadAllLines(Path.Combine(store, ANNA, "Tasks", "_folder.info"))[1].Substring(13));
        }
    }
}
