namespace MailMigrationWizard.View
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The export report: one row per NSF file with its counts, size, duration and status, and the overall progress.
    /// </summary>
    public partial class ExportReport : UserControl
    {
        public ExportReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes the report grid, headers first, as a CSV file.
        /// </summary>
        public void exportToCSV(string p_strFilePath)
        {
            // An existing file at this path is overwritten.
            using (StreamWriter objWriter = new StreamWriter(p_strFilePath))
            {
                objWriter.WriteLine(string.Join(",", dtGrdVwFinalReport.Columns.Cast<DataGridViewColumn>().Select(c => CSVField(c.HeaderText))));
                foreach (DataGridViewRow objRow in dtGrdVwFinalReport.Rows)
                {
                    objWriter.WriteLine(string.Join(",", objRow.Cells.Cast<DataGridViewCell>().Select(c => CSVField(Convert.ToString(c.Value)))));
                }
            }
        }

        /// <summary>
        /// Every field is quoted and its quotes are doubled, so commas and line breaks stay inside
        /// one field: say "hi" becomes "say ""hi""". An empty cell (null Value) is written as "".
        /// </summary>
        private static string CSVField(string p_strValue)
        {
            return "\"" + p_strValue.Replace("\"", "\"\"") + "\"";
        }
    }
}
