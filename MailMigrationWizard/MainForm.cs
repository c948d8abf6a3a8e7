namespace MailMigrationWizard
{
    using System;
    using System.Windows.Forms;
    using MailMigrationWizard.Classes;
    using SysFramework.Tools;

    /// <summary>
    /// The wizard window: step 1 the NSF source, step 2 the export.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Download path given as the program's first argument.
        /// </summary>
        private string m_strDownLoadPath;

        /// <summary>
        /// Source of the migration.
        /// </summary>
        public Source SourceType { get; set; }

        /// <summary>
        /// Target of the migration, chosen on step 2.
        /// </summary>
        public Target TargetType { get; set; }

        /// <summary>
        /// Both arguments come from the program's command line: first the download path, then the
        /// description file name.
        /// </summary>
        public MainForm(string p_strDownLoadPath, string p_strXMLName)
        {
            InitializeComponent();
            m_strDownLoadPath = p_strDownLoadPath;
            // Reader and writer lookups read the same file and tell their entries apart by the
            // Reader and Writer tag names.
            MessageClass.ReaderXmlFilePath = p_strXMLName;
            MessageClass.WriterXmlFilePath = p_strXMLName;
            SourceType = Source.NSF;
            TargetType = Target.PST;
            // Must be set before step 2 is shown, because the step 2 view reaches back to this
            // form.
            m_objSecondStepView.m_objMainForm = this;
            this.Text = MessageClass.strAppName + " v5.0";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Moving on with no files is blocked, so step 2 always has at least one file to load.
            if (m_objNSFSourceView.NSFGridView.Rows.Count == 0)
            {
                SysUtil.ShowAlert(MessageClass.strAppName, "Please add at least one NSF file.", Choice.OK, IconType.WARNING);
                return;
            }
            // The files are loaded before the panel becomes visible, so step 2 never shows an old
            // list.
            m_objSecondStepView.LoadSelectedFiles();
            ShowStep(2);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            ShowStep(1);
        }

        /// <summary>
        /// Shows step 1 (the NSF source) or step 2 (the export).
        /// </summary>
        internal void ShowStep(int p_iStep)
        {
            // Any value other than 1 or 2 hides both steps and disables both buttons.
            m_objNSFSourceView.Visible = p_iStep == 1;
            pnlStep2.Visible = p_iStep == 2;
            btnBack.Enabled = p_iStep == 2;
            btnNext.Enabled = p_iStep == 1;
        }
    }
}
