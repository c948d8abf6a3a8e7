namespace MailMigrationWizard
{
    using System.Windows.Forms;

    public partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_objNSFSourceView = new MailMigrationWizard.View.NSFSourceView();
            this.pnlStep2 = new System.Windows.Forms.Panel();
            this.m_objSecondStepView = new MailMigrationWizard.View.SecondStepUserControl();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.pnlStep2.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_objNSFSourceView
            // 
            this.m_objNSFSourceView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_objNSFSourceView.Name = "m_objNSFSourceView";
            // 
            // pnlStep2
            // 
            this.pnlStep2.Controls.Add(this.m_objSecondStepView);
            this.pnlStep2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStep2.Name = "pnlStep2";
            this.pnlStep2.Visible = false;
            // 
            // m_objSecondStepView
            // 
            this.m_objSecondStepView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_objSecondStepView.Name = "m_objSecondStepView";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(784, 45);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Enabled = false;
            this.btnBack.Location = new System.Drawing.Point(560, 8);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(100, 28);
            this.btnBack.Text = "< Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(670, 8);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(100, 28);
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.m_objNSFSourceView);
            this.Controls.Add(this.pnlStep2);
            this.Controls.Add(this.pnlButtons);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.pnlStep2.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Step 1: the NSF source view.
        /// </summary>
        public MailMigrationWizard.View.NSFSourceView m_objNSFSourceView;

        /// <summary>
        /// Step 2: the export step.
        /// </summary>
        internal System.Windows.Forms.Panel pnlStep2;
        public MailMigrationWizard.View.SecondStepUserControl m_objSecondStepView;
        private System.Windows.Forms.Panel pnlButtons;
        internal System.Windows.Forms.Button btnBack;
        internal System.Windows.Forms.Button btnNext;
    }
}
