/*
 * Exposes the mail date range from the DateFilter base, both as the two pickers and as the dates
 * they currently show.
 */
namespace MailMigrationWizard
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Date range of the mails to export.
    /// </summary>
    public class MailFilters : DateFilter
    {
        public MailFilters() : base("mails", "Mail Filters")
        {
        }

        public DateTimePicker dtEmailFrom
        {
            get { return dtFrom; }
        }

        public DateTimePicker dtEmailTo
        {
            get { return dtTo; }
        }

        /// <summary>
        /// Not cached: each get returns whatever the picker shows at that moment.
        /// </summary>
        public DateTime EmailFrom
        {
            get { return dtFrom.Value; }
        }

        public DateTime EmailTo
        {
            get { return dtTo.Value; }
        }
    }
}
