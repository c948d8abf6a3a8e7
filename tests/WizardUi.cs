using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailMigrationWizard.Tests
{
    /// <summary>
    /// Answers the modal dialogs the program opens, as a person at the window would.
    /// </summary>
    internal static class WizardUi
    {
        /// <summary>
        /// Hands the next modal dialog (or, with p_bModalOnly false, the next open form) to p_Answer.
        /// </summary>
        public static void Answer(Action<Form> p_Answer, bool p_bModalOnly = true)
        {
            // Ticks on the UI thread only while a message loop runs, Main's or a modal dialog's,
            // polling every 100 ms.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Open forms are listed oldest first, so a dialog wins over its owner.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && (f.Modal || !p_bModalOnly));
                if (form == null) return;
                // Disposed first so each call answers one form, even if the answer opens another.
                timer.Dispose();
                p_Answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Pumps the window's events until p_Done holds (at most p_iSeconds, a minute by default).
        /// </summary>
        public static void Pump(Func<bool> p_Done, int p_iSeconds = 60)
        {
            for (var watch = System.Diagnostics.Stopwatch.StartNew(); !p_Done() && watch.Elapsed.TotalSeconds < p_iSeconds; System.Threading.Thread.Sleep(10))
                Application.DoEvents();
            // Fails when time runs out first.
            Assert.True(p_Done());
        }

        public static IEnumerable<T> All<T>(Control p_Parent) where T : Control
        {
            foreach (Control child in p_Parent.Controls)
            {
                if (child is T found) yield return found;
                foreach (T inner in All<T>(child)) yield return inner;
            }
        }

        public static void Click(Form p_Dialog, string p_strText)
        {
            // Removing & lets labels like "&Open" match.
            All<Button>(p_Dialog).First(b => b.Text.Replace("&", "") == p_strText).PerformClick();
        }

        /// <summary>
        /// Chooses files in an open-file dialog.
        /// </summary>
        public static void ChooseFiles(Form p_Dialog, params string[] p_Files)
        {
            // Quoting keeps names with spaces whole.
            All<ComboBox>(p_Dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", p_Files.Select(f => "\"" + f + "\""));
            Click(p_Dialog, "Open");
        }

        /// <summary>
        /// Chooses a folder in a folder-browser dialog, opening the tree down to it.
        /// </summary>
        public static void ChooseFolder(Form p_Dialog, string p_strFolder)
        {
            TreeView tree = All<TreeView>(p_Dialog).First();
            tree.SelectedNode = FindNode(tree.Nodes, p_strFolder);
            Click(p_Dialog, "OK");
        }

        private static TreeNode FindNode(TreeNodeCollection p_Nodes, string p_strFolder)
        {
            foreach (TreeNode node in p_Nodes)
            {
                string path = (string)node.GetType().GetProperty("RealPath").GetValue(node);
                if (path == p_strFolder) return node;
                // Prunes absolute branches off the path: for /tmp/downloads, /home is skipped and
                // /tmp opened; roots and "/" are always searched.
                if (node.Parent != null && path.StartsWith("/") && path != "/" && !p_strFolder.StartsWith(path + "/")) continue;
                node.Expand();
                TreeNode found = FindNode(node.Nodes, p_strFolder);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Closes a message box and returns its text.
        /// </summary>
        public static string CloseAlert(Form p_Alert)
        {
            // Read before Close, from the message box's private field.
            string text = (string)p_Alert.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(p_Alert);
            p_Alert.Close();
            return text;
        }
    }
}
