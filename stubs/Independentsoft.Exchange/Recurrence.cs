// Stand-in for the recurrence classes of Independentsoft.Exchange (the commercial EWS client) and its Autodiscover
// client: the members the program calls. A recurrence is stored as its text, e.g.
// "every 1 week(s) on Monday, Wednesday; from 2024-01-01, 10 occurrences".
using System;
using System.Collections.Generic;
using System.Net;

namespace Independentsoft.Exchange
{
    /// <summary>
    /// The pattern and range classes keep only a display string built in their constructors, and
    /// Recurrence.ToString joins the two with "; ". Days joins the day names with ", " and writes
    /// Thursday for the enum's Thrusday. AutodiscoverService.GetUserSettings calls Service.LogOn
    /// with its credential. It then answers from Service.Accounts instead of querying a server: it
    /// returns one user response only when the user matches the first or third field of an account,
    /// ignoring case. That response carries an EWS address made from the host of the constructor's
    /// URL.
    /// </summary>
    public enum DayOfWeek
    {
        Sunday, Monday, Tuesday, Wednesday, Thrusday, Friday, Saturday, AllDay, Weekday, Weekend
    }

    public enum DayOfWeekIndex
    {
        First, Second, Third, Fourth, Last
    }

    public enum Month
    {
        January = 1, Febuary, February = Febuary, March, April, May, June, July, August, September, October, November, December
    }

    public class Recurrence
    {
        public RecurrencePattern Pattern { get; set; }
        public RecurrenceRange Range { get; set; }

        public override string ToString()
        {
            return Pattern + "; " + Range;
        }
    }

    public class TaskRecurrence : Recurrence
    {
    }

    public abstract class RecurrencePattern
    {
        private readonly string m_text;

        protected RecurrencePattern(string text)
        {
            m_text = text;
        }

        protected static string Days(IList<DayOfWeek> days)
        {
            return string.Join(", ", days ?? new List<DayOfWeek>()).Replace("Thrusday", "Thursday");
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public class DailyRecurrencePattern : RecurrencePattern
    {
        public DailyRecurrencePattern(int interval) : base("every " + interval + " day(s)") { }
    }

    public class WeeklyRecurrencePattern : RecurrencePattern
    {
        public WeeklyRecurrencePattern(int interval, IList<DayOfWeek> days) : base("every " + interval + " week(s) on " + Days(days)) { }
    }

    public class AbsoluteMonthlyRecurrencePattern : RecurrencePattern
    {
        public AbsoluteMonthlyRecurrencePattern(int interval, int dayOfMonth) : base("day " + dayOfMonth + " of every " + interval + " month(s)") { }
    }

    public class RelativeMonthlyRecurrencePattern : RecurrencePattern
    {
        public RelativeMonthlyRecurrencePattern(int interval, IList<DayOfWeek> days, DayOfWeekIndex index)
            : base("the " + index + " " + Days(days) + " of every " + interval + " month(s)") { }
    }

    public class AbsoluteYearlyRecurrencePattern : RecurrencePattern
    {
        public AbsoluteYearlyRecurrencePattern(Month month, int dayOfMonth) : base("every year on " + (int)month + "/" + dayOfMonth) { }
    }

    public class RelativeYearlyRecurrencePattern : RecurrencePattern
    {
        public RelativeYearlyRecurrencePattern(Month month, IList<DayOfWeek> days, DayOfWeekIndex index)
            : base("every year on the " + index + " " + Days(days) + " of month " + (int)month) { }
    }

    public abstract class RecurrenceRange
    {
        private readonly string m_text;

        protected RecurrenceRange(DateTime start, string end)
        {
            m_text = "from " + start.ToString("yyyy-MM-dd") + ", " + end;
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public class NoEndRecurrenceRange : RecurrenceRange
    {
        public NoEndRecurrenceRange(DateTime start) : base(start, "no end") { }
    }

    public class NumberedRecurrenceRange : RecurrenceRange
    {
        public NumberedRecurrenceRange(DateTime start, int occurrences) : base(start, occurrences + " occurrences") { }
    }

    public class EndDateRecurrenceRange : RecurrenceRange
    {
        public EndDateRecurrenceRange(DateTime start, DateTime end) : base(start, "until " + end.ToString("yyyy-MM-dd")) { }
    }
}

namespace Independentsoft.Exchange.Autodiscover
{
    public enum UserSettingName
    {
        ExternalEwsUrl
    }

    public class UserSetting
    {
        public string Value { get; internal set; }
    }

    public class UserResponse
    {
        public IDictionary<UserSettingName, UserSetting> UserSettings { get; } = new Dictionary<UserSettingName, UserSetting>();
    }

    public class GetUserSettingsResponse
    {
        public IList<UserResponse> UserResponses { get; } = new List<UserResponse>();
    }

    /// <summary>Answers for a known account (its password checked) with the EWS address of the server it names.</summary>
    public class AutodiscoverService
    {
        private readonly Uri m_url;
        private readonly NetworkCredential m_credential;

        public AutodiscoverService(string url, NetworkCredential credential)
        {
            m_url = new Uri(url);
            m_credential = credential;
        }

        public GetUserSettingsResponse GetUserSettings(string user, IList<UserSettingName> settings)
        {
            Service.LogOn(m_credential);
            GetUserSettingsResponse response = new GetUserSettingsResponse();
            if (Service.Accounts().Exists(a => a[0].Equals(user, StringComparison.OrdinalIgnoreCase) || a[2].Equals(user, StringComparison.OrdinalIgnoreCase)))
            {
                UserResponse userResponse = new UserResponse();
                if (settings.Contains(UserSettingName.ExternalEwsUrl))
                    userResponse.UserSettings[UserSettingName.ExternalEwsUrl] = new UserSetting { Value = "https://" + m_url.Host + "/EWS/Exchange.asmx" };
                response.UserResponses.Add(userResponse);
            }
            return response;
        }
    }
}
