using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MailMigrationWizard.Tests
{
    public class StartTests
    {
        private static void RunMain(params string[] p_Args)
        {
            // Main takes its arguments as one string array, which is the single invoke argument.
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { p_Args });
        }

        [Fact]
        public void MainWithTwoArgumentsOpensTheWizardOnTheSourceStep()
        {
            MainForm opened = null;
            bool sourceStepShown = false;
            // Set up first: Main blocks until the form closes, and the answer runs inside its
            // loop.
            WizardUi.Answer(form =>
            {
                opened = form as MainForm;
                sourceStepShown = opened.m_objNSFSourceView.Visible && !opened.pnlStep2.Visible && opened.m_objNSFSourceView.NSFGridView.Visible;
                form.Close();
            }, false);
            RunMain("/tmp/downloads", "MailMigrationWizard.xml");
            Assert.NotNull(opened);
            Assert.True(sourceStepShown);
            Assert.Equal("MailMigrationWizard.xml", MessageClass.WriterXmlFilePath);
        }

        [Fact]
        public void MainWithAnotherArgumentCountOpensNothing()
        {
            // Main must return without showing a form, since a shown form would block here.
            RunMain("/tmp/downloads");
            Assert.Empty(Application.OpenForms);
        }

        [Fact]
        public void SecondInstanceIsToldTheFirstIsRunning()
        {
            // Another process under this process's name: the program counts it as a first instance.
            string name = Process.GetCurrentProcess().ProcessName;
            string dir = Path.Combine(Path.GetTempPath(), "mmw-first-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A copy of sleep named like this process stays alive for 60 seconds.
            File.Copy("/bin/sleep", Path.Combine(dir, name));
            Process first = Process.Start(Path.Combine(dir, name), "60");
            try
            {
                string alert = null;
                WizardUi.Answer(form => alert = WizardUi.CloseAlert(form));
                RunMain("/tmp/downloads", "MailMigrationWizard.xml");
                Assert.Contains("is already running", alert);
                Assert.Empty(Application.OpenForms);
            }
            finally
            {
                // Killed even on failure, so later tests see no other instance.
                first.Kill();
            }
        }
    }
}
