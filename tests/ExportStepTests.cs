using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using MailMigrationWizard.View;
using Xunit;

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Step 2 driven through the window: target, destination, options, Export, Stop and Save Report.
    /// </summary>
    public class ExportStepTests
    {
        /// <summary>
        /// Adds the NSF files, goes to step 2, chooses the target and a new destination folder.
        /// </summary>
        internal static SecondStepUserControl OpenStep2(MainForm p_Form, RadioButton p_Target, params string[] p_Files)
        {
            p_Form.Show();
            WizardUi.Answer(dialog => WizardUi.ChooseFiles(dialog, p_Files.Length > 0 ? p_Files : new[] { MigrationTests.SampleNsf }));
            p_Form.m_objNSFSourceView.btnAddFiles.PerformClick();
            p_Form.btnNext.PerformClick();
            SecondStepUserControl view = p_Form.m_objSecondStepView;
            (p_Target ?? view.rdBtnPST).PerformClick();
            string dest = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mmw-" + Guid.NewGuid().ToString("N"))).FullName;
            WizardUi.Answer(dialog => WizardUi.ChooseFolder(dialog, dest));
            view.btnBrowseDest.PerformClick();
            return view;
        }

        /// <summary>
        /// Exports, answering the demo message first, and waits for the end of the run; returns the closing message.
        /// </summary>
        internal static string Export(SecondStepUserControl p_View, int p_iSeconds = 60)
        {
            string demo = null, alert = null;
            WizardUi.Answer(box => { demo = WizardUi.CloseAlert(box); WizardUi.Answer(last => alert = WizardUi.CloseAlert(last)); });
            p_View.btnExport.PerformClick();
            WizardUi.Pump(() => p_View.btnOk.Enabled && alert != null, p_iSeconds);
            Assert.Equal(ResourceFile.DEMO_VERSION_LIMITATION, demo);
            return alert;
        }

        /// <summary>
        /// Writes an .nsf of p_iFolders folders of p_iMails mails each.
        /// </summary>
        private static string MakeNsf(int p_iFolders, int p_iMails)
        {
            return MigrationTests.WriteNsf("Large", string.Concat(Enumerable.Range(0, p_iFolders).Select(f => "<folder name='F" + f + "'>"
                + string.Concat(Enumerable.Range(0, p_iMails).Select(m => "<document form='Memo'><item name='Subject'><text>Mail " + m + "</text></item></document>")) + "</folder>")));
        }

        private static int MboxMails(SecondStepUserControl p_View)
        {
            return Directory.GetFiles(Path.Combine(p_View.txtBoxDestPath.Text, "Sample", "Sample.mbox"), "*.mbox", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length > 0 ? MigrationTests.ReadMbox(f).Count : 0);
        }

        private static string[] Row(SecondStepUserControl p_View, int p_iRow = 0)
        {
            return p_View.m_objExpReport.dtGrdVwFinalReport.Rows[p_iRow].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray();
        }

        [Fact]
        public void ExportToMboxShowsTheCountsAndWritesTheMbox()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, form.m_objSecondStepView.rdBtnMBOX);
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, Export(view));
                Assert.Equal(new[] { MigrationTests.SampleNsf, "6", "0", "0", "0", "0" }, Row(view).Take(6));
                Assert.Equal("Completed", Row(view).Last());
                Assert.Equal(6, MboxMails(view));
            }
        }

        [Fact]
        public void ExportToPstShowsTheCountsAndWritesThePst()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, null);
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, Export(view));
                Assert.Equal(new[] { MigrationTests.SampleNsf, "6", "4", "2", "2", "1" }, Row(view).Take(6));
                Assert.Equal("Completed", Row(view).Last());
                Assert.True(File.Exists(Path.Combine(view.txtBoxDestPath.Text, "Sample.pst")));
            }
        }

        [Fact]
        public void TheDemoExportsTheFirst25MailsOfAFolder()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, null, MakeNsf(1, 30));
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, Export(view));
                Assert.Equal("25", Row(view)[1]);
                using (ZipArchive pst = ZipFile.OpenRead(Path.Combine(view.txtBoxDestPath.Text, "Large.pst")))
                    Assert.Equal(25, pst.Entries.Count(e => e.Name.EndsWith(".eml")));
            }
        }

        /// <summary>
        /// 3,000 mails in 120 folders of 25 (the demo limit): while the report grid was written from the export thread, Mono
        /// crashed or miscounted in each of three runs here (2,500 got through).
        /// </summary>
        [Fact]
        public void ALargeMailboxExportsToItsEnd()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, null, MakeNsf(120, 25));
                Assert.Equal(ResourceFile.MIGRATION_COMPLETED_SUCCESSFULLY, Export(view, 300));
                Assert.Equal(new[] { "3000", "Completed" }, new[] { Row(view)[1], Row(view).Last() });
            }
        }

        [Fact]
        public void MailDateFilterKeepsOutOfRangeMailsOut()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, form.m_objSecondStepView.rdBtnMBOX);
                WizardUi.Answer(dialog =>
                {
                    var filters = (MailFilters)dialog;
                    filters.chkBoxIncldDate.Checked = true;
                    filters.dtEmailFrom.Value = new DateTime(2024, 1, 1);
                    filters.dtEmailTo.Value = new DateTime(2024, 3, 31);
                    WizardUi.Click(dialog, "OK");
                });
                view.m_objExportToPST.rdBtnMailFilters.Checked = true;
                Export(view);
                Assert.True(view.m_objFilterOptions.EmailDateFilter);
                Assert.Equal(new DateTime(2024, 3, 31), view.m_objFilterOptions.EmailTo);
                Assert.Equal("4", Row(view)[1]);
                Assert.Equal(4, MboxMails(view));
            }
        }

        [Fact]
        public void StopEndsTheRunWithTheFileMarkedStopped()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nsf-" + Guid.NewGuid().ToString("N"))).FullName;
            string[] files = Enumerable.Range(0, 20).Select(i => Path.Combine(dir, "s" + i + ".nsf")).ToArray();
            foreach (string file in files) File.Copy(MigrationTests.SampleNsf, file);
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, form.m_objSecondStepView.rdBtnMBOX, files);
                WizardUi.Answer(box => WizardUi.CloseAlert(box));
                view.btnExport.PerformClick();
                WizardUi.Pump(() => view.m_objExpReport.dtGrdVwFinalReport.Rows.Count > 0);
                WizardUi.Answer(box => WizardUi.Click(box, "Yes"));
                view.btnStop.PerformClick();
                WizardUi.Pump(() => view.btnOk.Enabled);
                int rows = view.m_objExpReport.dtGrdVwFinalReport.Rows.Count;
                Assert.InRange(rows, 1, files.Length - 1);
                Assert.Equal("Stopped", Row(view, rows - 1).Last());
            }
        }

        /// <summary>
        /// Checks p_chkAdv and answers the advanced settings with p_strCsv as the external-contacts file; returns the alert that follows (when p_bAlert).
        /// </summary>
        private static string AdvancedSettings(CheckBox p_chkAdv, string p_strCsv, bool p_bAlert = false)
        {
            string alert = null;
            p_chkAdv.Checked = false;
            WizardUi.Answer(dialog =>
            {
                ((AdvanceSettings)dialog).txtBoxCSVFilePath.Text = p_strCsv;
                if (p_bAlert) WizardUi.Answer(box => alert = WizardUi.CloseAlert(box));
                WizardUi.Click(dialog, "OK");
            });
            p_chkAdv.Checked = true;
            return alert;
        }

        [Fact]
        public void AdvancedSettingsTakeTheLastCsvChosenAndTellWhenItCannotBeRead()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "first.csv"), "Name,Address\nJohn Smith,john@old.example\nPeter Lang,peter@old.example\n");
            File.WriteAllText(Path.Combine(dir, "second.csv"), "Name,Address\nJohn Smith,john.smith@acme.com\n");
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, null);
                foreach (var (target, options, chkAdv) in new (RadioButton, ExportOptions, CheckBox)[] { (view.rdBtnPST, view.m_objExportToPST, view.m_objExportToPST.chkAdvSettings),
                    (view.rdBtnExchange, view.m_objExportToExchange, view.m_objExportToExchange.chkAdvOptions), (view.rdBtnOffice365, view.m_objExportToOffice365, view.m_objExportToOffice365.chkAdvOptions) })
                {
                    target.PerformClick();
                    Assert.Null(AdvancedSettings(chkAdv, Path.Combine(dir, "first.csv")));
                    Assert.Null(AdvancedSettings(chkAdv, Path.Combine(dir, "second.csv")));
                    Assert.Equal(new[] { "John Smith=john.smith@acme.com" }, options.CSVDictionary.Select(p => p.Key + "=" + p.Value));
                    string alert = AdvancedSettings(chkAdv, Path.Combine(dir, "missing.csv"), true);
                    Assert.StartsWith(ResourceFile.ADV_SETTINGS_NOT_APPLIED, alert);
                    Assert.Contains("missing.csv", alert);
                    Assert.False(chkAdv.Checked);
                }
            }
        }

        [Fact]
        public void SaveReportWritesTheGridAsCsv()
        {
            using (var form = new MainForm("/tmp/downloads", "MailMigrationWizard.xml"))
            {
                SecondStepUserControl view = OpenStep2(form, form.m_objSecondStepView.rdBtnMBOX);
                Export(view);
                view.btnSaveReport.PerformClick();
                string[] lines = File.ReadAllLines(Directory.GetFiles(view.txtBoxDestPath.Text, "Export_Report_*.csv").Single());
                Assert.Equal("\"NSF File\",\"Mails\",\"Contacts\",\"Calendars\",\"Tasks\",\"Journals\",\"Size\",\"Duration\",\"Status\"", lines[0]);
                Assert.Equal(string.Join(",", Row(view).Select(v => "\"" + v + "\"")), lines[1]);
                Assert.Equal(2, lines.Length);
            }
        }
    }
}
