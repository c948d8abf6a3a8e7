namespace MailMigrationWizard.View
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using MailMigrationWizard.Presenter;
    using TORTEZA.Writer.SysWriterCommon;

    /// <summary>
    /// Options of an Exchange export: the connection (Exchange server, Active Directory, admin, version), advanced
    /// settings and, in ExchangeUsrCntrl, the Exchange mailbox of each NSF file, checked with a tick or a cross.
    /// </summary>
    public partial class ExportToExchange : ExportOptions
    {
        public bool m_IsSearchInSubDomain;

        /// <summary>
        /// The selected NSF files (set by SecondStepUserControl), the connection taken by Connect, and the mailbox grid.
        /// </summary>
        public DataTable m_objSelNSFDataTable;
        public ExchangeUserCredentials m_objExchUsrCredentials;
        public ExchangeUsrCntrl m_objExchUsrCntrl;

        private ExportToExchangePresenter m_objPresenter;

        public ExportToExchange()
        {
            InitializeComponent();
            // The items are the enum names, and the list allows no free text, so Enum.Parse in
            // btnConnect_Click always finds a value.
            cmbExchVersion.Items.AddRange(Enum.GetNames(typeof(ExchangeVer)));
            cmbExchVersion.SelectedIndex = 0;
            m_objPresenter = new ExportToExchangePresenter(this);
            OnChecked(chkAdvOptions, m_objPresenter.AdvSettings);
        }

        /// <summary>
        /// Takes the connection and lists the NSF files, each to be given its mailbox (Exchange 2003: its account name).
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            m_IsSearchInSubDomain = chkSearchInSubDomain.Checked;
            m_objExchUsrCredentials = new ExchangeUserCredentials
            {
                ExchangeServerIP = txtExchServer.Text.Trim(), ExchangeActDirIP = txtADAddress.Text.Trim(),
                UserAdmin = new Credentials(txtAdminUser.Text.Trim(), txtAdminPassword.Text),
                ExchangeVersion = (ExchangeVer)Enum.Parse(typeof(ExchangeVer), cmbExchVersion.Text)
            };
            // Clear only detaches the old grid, so it is disposed separately below.
            pnlMailboxes.Controls.Clear();
            if (m_objExchUsrCntrl != null)
            {
                m_objExchUsrCntrl.Dispose();
            }
            m_objExchUsrCntrl = m_objExchUsrCredentials.ExchangeVersion == ExchangeVer.Exchange_Server_2003
                ? new ExchangeUsrCntrl(m_objSelNSFDataTable, true)
                : new ExchangeUsrCntrl(m_objSelNSFDataTable, m_objExchUsrCredentials, m_IsSearchInSubDomain);
            m_objExchUsrCntrl.Dock = DockStyle.Fill;
            pnlMailboxes.Controls.Add(m_objExchUsrCntrl);
        }

        /// <summary>
        /// Writes each file's mailbox into the "UserId" column SecondStepPresenter reads; false unless every one has its tick.
        /// </summary>
        public bool TakeMailboxes()
        {
            // A grid built from another file table, with files chosen after Connect, counts as
            // incomplete until Connect is pressed again.
            if (m_objExchUsrCntrl == null || m_objExchUsrCntrl.m_objSelNSFDataTable != m_objSelNSFDataTable)
            {
                return false;
            }
            bool bAllChecked = true;
            foreach (DataGridViewRow objRow in m_objExchUsrCntrl.MailboxGridView.Rows)
            {
                ((DataRow)objRow.Tag)["UserId"] = Convert.ToString(objRow.Cells["ExchangeMailbox"].Value).Trim();
                // A file missing from m_objAuthorisedMailbox leaves bChecked false.
                m_objExchUsrCntrl.m_objAuthorisedMailbox.TryGetValue(Convert.ToString(objRow.Cells["NsfFile"].Value), out bool bChecked);
                // There is no early exit, so every row's mailbox is written even after one fails.
                // An empty grid returns true.
                bAllChecked &= bChecked;
            }
            return bAllChecked;
        }
    }
}
