using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORTEZA.ICSWriter;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace MailMigrationWizard.Tests
{
    public class ConvertToICSTests
    {
        private static readonly DateTime Start = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>Writes the .ics and reads it back as (name;params, value) content lines.</summary>
        private static List<KeyValuePair<string, string>> WriteAndRead(AppointmentItem p_Item)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ics-" + Guid.NewGuid().ToString("N"))).FullName;
            string[] lines = File.ReadAllText(new ConvertToICS(p_Item).CreateICSText(dir))
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.All(lines, l => Assert.Matches(new Regex("^[A-Z][A-Z-]*(;[^:]+)?:"), l));
            Assert.Equal("BEGIN:VCALENDAR", lines.First());
            // A UTC time (Z) takes no TZID (RFC 5545 3.3.5): readers reject such a line or read it in the zone.
            Assert.DoesNotContain(lines, l => l.Contains(";TZID=") && l.EndsWith("Z"));
            var open = new Stack<string>();
            foreach (string line in lines.Where(l => l.StartsWith("BEGIN:") || l.StartsWith("END:")))
                if (line.StartsWith("BEGIN:")) open.Push(line.Substring(6)); else Assert.Equal(open.Pop(), line.Substring(4));
            Assert.Empty(open);
            return lines.Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf(':')), l.Substring(l.IndexOf(':') + 1))).ToList();
        }

        private static string[] Values(List<KeyValuePair<string, string>> p_Lines, string p_Name)
        {
            return p_Lines.Where(p => p.Key == p_Name).Select(p => p.Value).ToArray();
        }

        private static AppointmentItem Appointment()
        {
            return new AppointmentItem { Subject = "Review", Location = "Room 4", Body = "Agenda\r\nNotes", Organizer = "boss@example.com",
                Start = Start, End = Start.AddHours(1), StartTimeZone = "UTC", EndTimeZone = "UTC", TimeZone = "UTC", StartTimeZoneOffset = "+0000", EndTimeZoneOffset = "+0000",
                Importance = 2, ReminderMinutesBeforeStart = 15 };
        }

        [Fact]
        public void PlainAppointmentBecomesOneEvent()
        {
            var ics = WriteAndRead(Appointment());
            Assert.Equal(new[] { "Review" }, Values(ics, "SUMMARY;LANGUAGE=en-us"));
            Assert.Equal(new[] { "Room 4" }, Values(ics, "LOCATION"));
            Assert.Equal(new[] { "mailto:boss@example.com" }, Values(ics, "ORGANIZER;CN=boss@example.com"));
            Assert.Equal(new[] { "16010101T000000", "20240305T100000Z" }, Values(ics, "DTSTART")); // the time zone's, then the event's
            Assert.Equal(new[] { "20240305T110000Z" }, Values(ics, "DTEND"));
            Assert.Equal(@"Agenda\r\nNotes", Values(ics, "DESCRIPTION").First());
            Assert.Equal(new[] { "2" }, Values(ics, "X-MICROSOFT-CDO-IMPORTANCE"));
            Assert.Equal(new[] { "-PT15M" }, Values(ics, "TRIGGER"));
            Assert.Equal(new[] { "VCALENDAR", "VTIMEZONE", "STANDARD", "VEVENT", "VALARM" }, Values(ics, "BEGIN"));
            Assert.Empty(Values(ics, "RRULE"));
        }

        [Fact]
        public void AllDayAppointmentHasDateOnlyTimes()
        {
            AppointmentItem item = Appointment();
            item.AllDayEvent = true;
            item.End = Start.AddDays(1);
            var ics = WriteAndRead(item);
            Assert.Equal(new[] { "20240305" }, Values(ics, "DTSTART;VALUE=DATE"));
            Assert.Equal(new[] { "20240306" }, Values(ics, "DTEND;VALUE=DATE"));
            Assert.Equal(new[] { "16010101T000000" }, Values(ics, "DTSTART")); // the time zone's only
        }

        [Fact]
        public void WeeklyMeetingKeepsRuleAttendeesAndEveryAttachment()
        {
            AppointmentItem item = Appointment();
            item.To = "ann@example.com;bob@example.com";
            item.CC = "cy@example.com";
            item.IsRecurring = true;
            item.RecurrenceObject = new Recurrence { m_RecurrencePattern = RecType.Weekly,
                WeeklyRecurrence = new Weekly { Interval = 2, Occurrence = 4, WeekDays = "1;3" } };
            item.Attachments = new List<Attachment> {
                new Attachment { FileName = "plan.txt", AsArray = Encoding.ASCII.GetBytes("plan") },
                new Attachment { FileName = "list.txt", AsArray = Encoding.ASCII.GetBytes("list") } };
            var ics = WriteAndRead(item);
            Assert.Equal(new[] { "FREQ=WEEKLY;INTERVAL=2;COUNT=4;BYDAY=MO,WE;WKST=SU" }, Values(ics, "RRULE"));
            Assert.Equal(new[] { "mailto:ann@example.com" }, Values(ics, "ATTENDEE;CN=ann@example.com;RSVP=TRUE"));
            Assert.Equal(new[] { "mailto:bob@example.com" }, Values(ics, "ATTENDEE;CN=bob@example.com;RSVP=TRUE"));
            Assert.Equal(new[] { "mailto:cy@example.com" }, Values(ics, "ATTENDEE;CN=cy@example.com;ROLE=OPT-PARTICIPANT;RSVP=TRUE"));
            Assert.Equal(new[] { "plan", "list" }, new[] { "plan.txt", "list.txt" }.Select(n =>
                Encoding.ASCII.GetString(Convert.FromBase64String(Values(ics, "ATTACH;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + n + "\"").Single()))));
            Assert.Equal(new[] { "mailto:boss@example.com" }, Values(ics, "ORGANIZER;CN=boss@example.com"));
        }
    }
}
