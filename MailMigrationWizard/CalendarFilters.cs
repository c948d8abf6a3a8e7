namespace MailMigrationWizard
{
    /// <summary>
    /// Date range of the calendar items to export.
    /// </summary>
    public class CalendarFilters : DateFilter
    {
        /// <summary>
        /// The item words complete the checkbox text in DateFilter.
        /// </summary>
        public CalendarFilters() : base("calendar items", "Calendar Filters")
        {
        }
    }
}
