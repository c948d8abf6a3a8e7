using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using MailMigrationWizard.Classes;
using MailMigrationWizard.Model;
using MimeKit;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Runs Manager.StartMigration on the sample .nsf as SecondStepPresenter drives it.
    /// </summary>
    public class MigrationTests
    {
        internal static readonly string SampleNsf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Sample.nsf");

        internal static FilterOptions AllItems()
        {
            return new FilterOptions { MailSelected = true, CalendarSelected = true, ContactSelected = true, TaskSelected = true, JournalSelected = true };
        }

        /// <summary>
        /// Migrates the sample into a new destination folder; p_Counts gets the last count of each report column.
        /// </summary>
        internal static string Migrate(Target p_Target, FilterOptions p_Options, Dictionary<string, int> p_Counts, bool p_bKeepHierarchy = false,
            ExchangeUserCredentials p_objCredentials = null, bool p_bImpersonate = false, string p_strSource = null)
        {
            MessageClass.ReaderXmlFilePath = MessageClass.WriterXmlFilePath = "MailMigrationWizard.xml";
            string dest = Path.Combine(Path.GetTempPath(), "mmw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dest);
            var manager = new Manager(Source.NSF, p_Target, false);
            manager.eUpdateCount += (count, column, file, seconds) => p_Counts[column] = count;
            manager.eUpdateFileRecord += (file, seconds, size) => p_Counts["Completed"] = 1;
            manager.StartMigration(new ExportThreadParams
            {
                SourceFilePath = p_strSource ?? SampleNsf, DestFolderPath = dest, FilterOptions = p_Options, m_ISMaintainFolderHierarchy = p_bKeepHierarchy,
                m_objExchUsrCredentials = p_objCredentials, m_ISOffice365UserImpersonation = p_bImpersonate
            });
            return dest;
        }


        /// <summary>
        /// Writes p_strFolders (the folder and document elements of the reader stand-in's DXL subset) as &lt;p_strName&gt;.nsf in a new folder.
        /// </summary>
        internal static string WriteNsf(string p_strName, string p_strFolders)
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nsf-" + Guid.NewGuid().ToString("N"))).FullName, p_strName + ".nsf");
            File.WriteAllText(file, "<database title='" + p_strName + "'>" + p_strFolders + "</database>");
            return file;
        }

        [Fact]
        public void NsfToMboxWritesEachFolderAndBothReports()
        {
            var counts = new Dictionary<string, int>();
            FilterOptions options = AllItems();
            options.InetHeader = true;
            string dest = Migrate(Target.MBOX, options, counts);
            string mbox = Path.Combine(dest, "Sample", "Sample.mbox");
            List<MimeMessage> inbox = ReadMbox(Path.Combine(mbox, "Inbox.mbox"));
            Assert.Equal(new[] { "Project kick-off", "Quarterly report", "Salaries 2024" }, inbox.Select(m => m.Subject));
            Assert.Equal("report.txt", inbox[1].Attachments.Single().ContentDisposition.FileName);
            Assert.Contains("smtp.acme.com", inbox[1].Headers[HeaderId.Received]);
            Assert.Equal(MessageImportance.High, inbox[1].Importance);
            Assert.Contains("kick-off is on", inbox[0].TextBody);
            Assert.Equal("Spec review", ReadMbox(Path.Combine(mbox, "Inbox", "Projects.mbox")).Single().Subject);
            Assert.Equal(2, ReadMbox(Path.Combine(mbox, "Sent.mbox")).Count);
            Assert.Equal(6, counts["FinalRepMails"]);
            Assert.Equal(1, counts["Completed"]);
            string[] report = File.ReadAllLines(Directory.GetFiles(dest, "Sample.nsf_*.csv").Single(f => !f.EndsWith("_Report.csv")));
            Assert.Equal("Folder Path, Folder Count, Export Count, Fail Count", report[0]);
            Assert.Contains(@"\\Inbox,3,3,0", report);
            Assert.Contains(@"\\Contacts,4,0,4", report);
            string[] failures = File.ReadAllLines(Directory.GetFiles(dest, "*_Report.csv").Single());
            Assert.Contains(@"\\Tasks,Prepare slides,Writing Failed", failures);
        }

        [Fact]
        public void NsfToPstWritesEveryItemIntoThePstFile()
        {
            var counts = new Dictionary<string, int>();
            FilterOptions options = AllItems();
            options.InetHeader = true;
            string dest = Migrate(Target.PST, options, counts);
            using (ZipArchive pst = ZipFile.OpenRead(Path.Combine(dest, "Sample.pst")))
            {
                var names = pst.Entries.Select(e => e.FullName).ToList();
                Assert.Equal(6, names.Count(n => n.EndsWith(".eml")));
                Assert.Equal(4, names.Count(n => n.StartsWith("Contacts/") && n.EndsWith(".vcf")));
                Assert.Equal(2, names.Count(n => n.StartsWith("Calendar/") && n.EndsWith(".ics")));
                using (Stream eml = pst.Entries.Single(e => e.FullName.StartsWith("Inbox/Projects/") && e.Name.EndsWith(".eml")).Open())
                    Assert.Equal("Spec review", MimeMessage.Load(eml).Subject);
                MimeMessage report = MimeMessage.Load(pst.Entries.Single(e => e.Name.EndsWith(" Quarterly report.eml")).Open());
                Assert.Contains("smtp.acme.com", report.Headers[HeaderId.Received]);
                Assert.Equal(MessageImportance.High, report.Importance);
                using (StreamReader task = new StreamReader(pst.Entries.Single(e => e.Name.EndsWith(" Prepare slides.ics")).Open()))
                    Assert.Contains("RRULE:FREQ=WEEKLY;INTERVAL=1;COUNT=4;BYDAY=FR", task.ReadToEnd());
            }
            Assert.Equal(new[] { 6, 4, 2, 2, 1 }, new[] { "FinalRepMails", "FinalRepContacts", "FinalRepCalendars", "FinalRepTasks", "FinalRepJournals" }.Select(c => counts[c]));
        }

        [Fact]
        public void ChosenOptionsReachTheScan()
        {
            FilterOptions options = new FilterOptions { MailSelected = true, EmailDateFilter = true, EmailFrom = new DateTime(2024, 1, 1), EmailTo = new DateTime(2024, 2, 28) };
            options.bIsIncludeFold = true;
            options.IncludeFolderList.Add("Inbox");
            options.FolderMapping = true;
            options.objMapFoldDictionary.Add("Inbox", "Posteingang");
            var counts = new Dictionary<string, int>();
            string mbox = Path.Combine(Migrate(Target.MBOX, options, counts), "Sample", "Sample.mbox");
            Assert.Equal(new[] { "Project kick-off", "Quarterly report" }, ReadMbox(Path.Combine(mbox, "Posteingang.mbox")).Select(m => m.Subject));
            Assert.Equal(0, new FileInfo(Path.Combine(mbox, "Posteingang", "Projects.mbox")).Length);
            Assert.False(File.Exists(Path.Combine(mbox, "Sent.mbox")));
            Assert.Equal(new[] { "FinalRepMails" }, counts.Keys.Where(k => k != "Completed"));
        }

        internal static List<MimeMessage> ReadMbox(string p_strFile)
        {
            var messages = new List<MimeMessage>();
            using (var stream = File.OpenRead(p_strFile))
            {
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                while (!parser.IsEndOfStream) messages.Add(parser.ParseMessage());
            }
            return messages;
        }
    }
}
