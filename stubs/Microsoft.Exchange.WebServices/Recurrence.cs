// Stand-in for the EWS Managed API's recurrence patterns (daily, weekly, monthly, relative monthly, yearly,
// relative yearly) with their start, end date or number of occurrences; the store writes them as an iCalendar
// RRULE (appointments) and as a sentence (tasks).
using System;
using System.Globalization;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// Models recurrence patterns that have a start date and either an end date, an occurrence
    /// count or no end, and renders each one as an RRULE line or as an English sentence by joining
    /// its own Rule or Words text to the shared end clause.
    /// </summary>
    public enum Month { January = 1, February, March, April, May, June, July, August, September, October, November, December }
    public enum DayOfTheWeek { Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }
    public enum DayOfTheWeekIndex { First, Second, Third, Fourth, Last }

    public abstract class Recurrence
    {
        private DateTime? m_dtEnd;
        private int? m_iOccurrences;

        private Recurrence() { }
        private Recurrence(DateTime p_dtStart) { StartDate = p_dtStart; }

        public DateTime StartDate { get; set; }
        /// <summary>Setting an end date drops a number of occurrences, and the other way round.</summary>
        public DateTime? EndDate { get { return m_dtEnd; } set { m_dtEnd = value; if (value.HasValue) m_iOccurrences = null; } }
        /// <summary>
        /// A count below one is stored as given here, whereas the EWS Managed API throws
        /// ArgumentException.
        /// </summary>
        public int? NumberOfOccurrences { get { return m_iOccurrences; } set { m_iOccurrences = value; if (value.HasValue) m_dtEnd = null; } }
        public void NeverEnds() { m_dtEnd = null; m_iOccurrences = null; }

        /// <summary>FREQ, INTERVAL and BY... parts of the RRULE, and the same in words.</summary>
        internal abstract string Rule { get; }
        internal abstract string Words { get; }

        internal string RRule()
        {
            return "RRULE:" + Rule + (m_iOccurrences.HasValue ? ";COUNT=" + m_iOccurrences : m_dtEnd.HasValue ? ";UNTIL=" + m_dtEnd.Value.ToString("yyyyMMdd") : "");
        }

        internal string Describe()
        {
            return Words + "; from " + StartDate.ToString("yyyy-MM-dd") +
                (m_iOccurrences.HasValue ? "; " + m_iOccurrences + " occurrences" : m_dtEnd.HasValue ? " until " + m_dtEnd.Value.ToString("yyyy-MM-dd") : "; no end date");
        }

        private static string Ical(DayOfTheWeek d) { return d.ToString().Substring(0, 2).ToUpperInvariant(); }
        private static int Pos(DayOfTheWeekIndex i) { return i == DayOfTheWeekIndex.Last ? -1 : (int)i + 1; }
        private static string Every(int n, string unit) { return n > 1 ? "every " + n + " " + unit + "s" : "every " + unit; }

        public sealed class DailyPattern : Recurrence
        {
            private readonly int m_iInterval = 1;
            public DailyPattern() { }
            /// <summary>
            /// An interval below one is raised to 1 in this stub, as in the other patterns, whereas
            /// the EWS Managed API throws ArgumentOutOfRangeException.
            /// </summary>
            public DailyPattern(DateTime startDate, int interval) : base(startDate) { m_iInterval = Math.Max(1, interval); }
            internal override string Rule { get { return "FREQ=DAILY;INTERVAL=" + m_iInterval; } }
            internal override string Words { get { return "Daily, " + Every(m_iInterval, "day"); } }
        }

        public sealed class WeeklyPattern : Recurrence
        {
            private readonly int m_iInterval;
            private readonly DayOfTheWeek[] m_objDays;
            public WeeklyPattern(DateTime startDate, int interval, params DayOfTheWeek[] daysOfTheWeek) : base(startDate)
            {
                m_iInterval = Math.Max(1, interval);
                m_objDays = daysOfTheWeek != null && daysOfTheWeek.Length > 0 ? daysOfTheWeek : new[] { (DayOfTheWeek)(int)startDate.DayOfWeek };
            }
            internal override string Rule { get { return "FREQ=WEEKLY;INTERVAL=" + m_iInterval + ";BYDAY=" + string.Join(",", m_objDays.Select(Ical)); } }
            internal override string Words { get { return "Weekly, " + Every(m_iInterval, "week") + " on " + string.Join(", ", m_objDays); } }
        }

        public sealed class MonthlyPattern : Recurrence
        {
            private readonly int m_iInterval, m_iDay;
            /// <summary>
            /// The day of month is not range-checked here; the EWS Managed API rejects values
            /// outside 1 to 31.
            /// </summary>
            public MonthlyPattern(DateTime startDate, int interval, int dayOfMonth) : base(startDate) { m_iInterval = Math.Max(1, interval); m_iDay = dayOfMonth; }
            internal override string Rule { get { return "FREQ=MONTHLY;INTERVAL=" + m_iInterval + ";BYMONTHDAY=" + m_iDay; } }
            internal override string Words { get { return "Monthly, " + Every(m_iInterval, "month") + " on day " + m_iDay; } }
        }

        public sealed class RelativeMonthlyPattern : Recurrence
        {
            private readonly int m_iInterval;
            private readonly DayOfTheWeek m_day;
            private readonly DayOfTheWeekIndex m_index;
            public RelativeMonthlyPattern(DateTime startDate, int interval, DayOfTheWeek dayOfTheWeek, DayOfTheWeekIndex dayOfTheWeekIndex) : base(startDate)
            { m_iInterval = Math.Max(1, interval); m_day = dayOfTheWeek; m_index = dayOfTheWeekIndex; }
            internal override string Rule { get { return "FREQ=MONTHLY;INTERVAL=" + m_iInterval + ";BYDAY=" + Pos(m_index) + Ical(m_day); } }
            internal override string Words { get { return "Monthly, " + Every(m_iInterval, "month") + " on the " + m_index.ToString().ToLowerInvariant() + " " + m_day; } }
        }

        public sealed class YearlyPattern : Recurrence
        {
            private readonly Month m_month;
            private readonly int m_iDay;
            public YearlyPattern(DateTime startDate, Month month, int dayOfMonth) : base(startDate) { m_month = month; m_iDay = dayOfMonth; }
            internal override string Rule { get { return "FREQ=YEARLY;BYMONTH=" + (int)m_month + ";BYMONTHDAY=" + m_iDay; } }
            internal override string Words { get { return "Yearly, on " + m_month + " " + m_iDay; } }
        }

        public sealed class RelativeYearlyPattern : Recurrence
        {
            private readonly Month m_month;
            private readonly DayOfTheWeek m_day;
            private readonly DayOfTheWeekIndex m_index;
            public RelativeYearlyPattern(DateTime startDate, Month month, DayOfTheWeek dayOfTheWeek, DayOfTheWeekIndex dayOfTheWeekIndex) : base(startDate)
            { m_month = month; m_day = dayOfTheWeek; m_index = dayOfTheWeekIndex; }
            internal override string Rule { get { return "FREQ=YEARLY;BYMONTH=" + (int)m_month + ";BYDAY=" + Pos(m_index) + Ical(m_day); } }
            internal override string Words { get { return "Yearly, on the " + m_index.ToString().ToLowerInvariant() + " " + m_day + " of " + m_month; } }
        }
    }
}
