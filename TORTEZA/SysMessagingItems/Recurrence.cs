using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Recurrence of an appointment or a task: the pattern and the part that details it.
    /// </summary>
    [Serializable]
    public class Recurrence
    {
        /// <summary>
        /// Defaults to 0, which no RecType member names, so an unset recurrence has no pattern.
        /// </summary>
        public RecType m_RecurrencePattern;
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        /// <summary>Number of occurrences.</summary>
        public int Duration { get; set; }
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
    }

    /// <summary>
    /// What the daily, weekly, monthly and yearly parts share: the interval and how the series ends.
    /// </summary>
    [Serializable]
    public abstract class RecurrencePart
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        /// <summary>The series ends after Occurrence occurrences.</summary>
        public bool EndAfter { get; set; }
        /// <summary>The series ends on the recurrence end date.</summary>
        public bool EndBy { get; set; }
        /// <summary>
        /// Nothing here keeps just one of EndAfter, EndBy and NoEndDate true.
        /// </summary>
        public bool NoEndDate { get; set; }
    }

    [Serializable]
    public class Daily : RecurrencePart { }

    [Serializable]
    public class Weekly : RecurrencePart
    {
        /// <summary>Days as numbers separated by ';', 0 Sunday to 6 Saturday.</summary>
        public string WeekDays { get; set; }
    }

    [Serializable]
    public class Monthly : RecurrencePart
    {
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        /// <summary>"week.day" (week 1-5, 5 the last; day 1 Monday to 7 Sunday).</summary>
        public string Week_Day { get; set; }
        public int Week { get; set; }
        public int WeekDaysInNumber { get; set; }
    }

    [Serializable]
    public class Yearly : RecurrencePart
    {
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public Months MonthOfYearEnum { get; set; }
        public Weeks WeekEnum { get; set; }
        public WeekDays WeekDaysEnum { get; set; }
    }

    public enum RecType
    {
        /// <summary>
        /// The aliases share a value, so ToString and the debugger may show any of the three names;
        /// compare by value, never by name.
        /// </summary>
        Daily = 1, DAILY = 1, RecurrencedDaily = 1,
        Weekly = 2, WEEKLY = 2, RecurrencedWeekly = 2,
        Monthly = 3, MONTHLY = 3, RecurrencedMonthly = 3,
        Yearly = 4, YEARLY = 4, RecurrencedYearly = 4
    }

    /// <summary>NO (Sub_1, Sub_Type_1): on a day of the month; Day: on a weekday of a week of the month.</summary>
    public enum RecSubType
    {
        /// <summary>
        /// These are aliases of 0, which is also the default, so a new part reads NO.
        /// </summary>
        NO = 0, Sub_1 = 0, Sub_Type_1 = 0,
        Day = 1
    }

    public enum Months
    {
        /// <summary>
        /// Starts at 1 like DateTime.Month, so (Months)date.Month fits; the default 0 names no
        /// month.
        /// </summary>
        January = 1, Jan = 1, February = 2, Febuary = 2, Feb = 2, March = 3, Mar = 3, April = 4, Apr = 4,
        May = 5, June = 6, Jun = 6, July = 7, Jul = 7, August = 8, Aug = 8, September = 9, Sep = 9,
        October = 10, Oct = 10, November = 11, Nov = 11, December = 12, Dec = 12
    }

    /// <summary>Week of the month; five is the last.</summary>
    public enum Weeks
    {
        /// <summary>
        /// The default 0 names no week.
        /// </summary>
        one = 1, two, three, four, five
    }

    public enum WeekDays
    {
        /// <summary>
        /// Sunday 0 to Saturday 6 match System.DayOfWeek and the Weekly.WeekDays numbers, but
        /// Week_Day uses 1 Monday to 7 Sunday, so Sunday is 0 here and 7 there.
        /// </summary>
        Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, AllDays, WeekDays, WeekEndDays
    }
}
