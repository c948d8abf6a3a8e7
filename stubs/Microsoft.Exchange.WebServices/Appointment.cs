// Stand-in for the EWS Managed API's Appointment (saved as a UTF-8 iCalendar .ics file: the .ics it was given as MIME
// content, read in the encoding its byte order mark tells, with the properties set on it written over its event, or
// an event built from its properties) and Task
// (saved as a plain text file, its recurrence in words).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum LegacyFreeBusyStatus { Free, Tentative, Busy, OOF, WorkingElsewhere, NoData }
    public enum SendInvitationsMode { SendToNone }
    public enum SendInvitationsOrCancellationsMode { SendToNone }
    public enum TaskStatus { NotStarted, InProgress, Completed, WaitingOnOthers, Deferred }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service) { }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool IsAllDayEvent { get; set; }
        public string Location { get; set; }
        public TimeZoneInfo StartTimeZone { get; set; }
        public TimeZoneInfo EndTimeZone { get; set; }
        public LegacyFreeBusyStatus LegacyFreeBusyStatus { get; set; } = LegacyFreeBusyStatus.Busy;
        public bool? IsResponseRequested { get; set; }
        public Recurrence Recurrence { get; set; }
        public EmailAddressCollection RequiredAttendees { get; } = new EmailAddressCollection();
        public EmailAddressCollection OptionalAttendees { get; } = new EmailAddressCollection();

        /// <summary>
        /// Saving writes the event as a file into the store folder instead of sending a CreateItem
        /// request to a server. The invitation mode is ignored, so no meeting request ever goes to
        /// the attendees.
        /// </summary>
        public void Save(FolderId destinationFolderId, SendInvitationsMode sendInvitationsMode) { Create(destinationFolderId); }
        /// <summary>
        /// Both modes are ignored here. In the EWS Managed API, the conflict resolution mode
        /// decides what happens when the item changed on the server after it was loaded, and the
        /// second mode decides whether attendees are sent updates.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode, SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode) { Rewrite(); }

        internal override string Extension { get { return ".ics"; } }

        internal override byte[] Render()
        {
            List<string> objLines = MimeContent != null
                ? Unfold(new System.IO.StreamReader(new System.IO.MemoryStream(MimeContent.Content), Encoding.UTF8, true).ReadToEnd())
                : new List<string> { "BEGIN:VCALENDAR", "VERSION:2.0", "PRODID:-//Office 365 stand-in//EN", "BEGIN:VEVENT", "UID:" + Guid.NewGuid(), "END:VEVENT", "END:VCALENDAR" };
            int iEnd = objLines.FindIndex(l => l == "END:VEVENT");
            if (iEnd < 0)
                throw new ServiceResponseException("The MIME content holds no calendar event.");
            Dictionary<string, string> objSet = new Dictionary<string, string>();
            if (MimeContent == null || Start != DateTime.MinValue)
            {
                objSet["DTSTART"] = Time(Start);
                objSet["DTEND"] = Time(End);
            }
            if (Subject != null) objSet["SUMMARY"] = Text(Subject);
            if (Location != null) objSet["LOCATION"] = Text(Location);
            if (Body != null && Body.Text != null) objSet["DESCRIPTION"] = Text(Body.Plain());
            if (Categories.Any()) objSet["CATEGORIES"] = string.Join(",", Categories.Select(Text));
            if (Sensitivity != Sensitivity.Normal) objSet["CLASS"] = Sensitivity == Sensitivity.Confidential ? "CONFIDENTIAL" : "PRIVATE";
            if (Importance != Importance.Normal) objSet["PRIORITY"] = Importance == Importance.High ? "1" : "9";
            if (MimeContent == null || LegacyFreeBusyStatus != LegacyFreeBusyStatus.Busy) objSet["X-MICROSOFT-CDO-BUSYSTATUS"] = LegacyFreeBusyStatus.ToString().ToUpperInvariant();
            if (IsAllDayEvent) objSet["X-MICROSOFT-CDO-ALLDAYEVENT"] = "TRUE";
            if (Recurrence != null) objSet["RRULE"] = Recurrence.RRule().Substring(6);
            // The properties set replace the event's own lines of the same name (attendees and alarm included).
            List<string> objKeys = objSet.Keys.ToList();
            if (RequiredAttendees.Any() || OptionalAttendees.Any()) objKeys.Add("ATTENDEE");
            int iBegin = objLines.LastIndexOf("BEGIN:VEVENT", iEnd);
            bool bInAlarm = false;
            for (int i = iEnd - 1; i > iBegin; i--)
            {
                string strLine = objLines[i];
                bInAlarm |= strLine == "END:VALARM";
                bool bRemove = bInAlarm ? IsReminderSet : objKeys.Any(k => strLine.StartsWith(k + ":") || strLine.StartsWith(k + ";"));
                bInAlarm &= strLine != "BEGIN:VALARM";
                if (bRemove)
                    objLines.RemoveAt(i);
            }
            iEnd = objLines.IndexOf("END:VEVENT");
            List<string> objNew = objSet.Select(p => p.Key + (p.Key.StartsWith("DT") && IsAllDayEvent ? ";VALUE=DATE:" : ":") + p.Value).ToList();
            objNew.AddRange(RequiredAttendees.Select(a => "ATTENDEE;ROLE=REQ-PARTICIPANT;CN=\"" + a.Address + "\":MAILTO:" + a.Address));
            objNew.AddRange(OptionalAttendees.Select(a => "ATTENDEE;ROLE=OPT-PARTICIPANT;CN=\"" + a.Address + "\":MAILTO:" + a.Address));
            if (IsReminderSet)
                objNew.AddRange(new[] { "BEGIN:VALARM", "ACTION:DISPLAY", "DESCRIPTION:Reminder", "TRIGGER:-PT" + ReminderMinutesBeforeStart + "M", "END:VALARM" });
            objLines.InsertRange(iEnd, objNew);
            return Encoding.UTF8.GetBytes(string.Join("\r\n", objLines) + "\r\n");
        }

        private string Time(DateTime p_dt)
        {
            if (IsAllDayEvent) return p_dt.ToString("yyyyMMdd");
            return p_dt.Kind == DateTimeKind.Utc ? p_dt.ToString("yyyyMMdd'T'HHmmss'Z'") : p_dt.ToString("yyyyMMdd'T'HHmmss");
        }

        private static string Text(string s) { return Contact.Escape(s); }

        private static List<string> Unfold(string p_strIcs)
        {
            return Regex.Replace(p_strIcs, @"\r?\n[ \t]", "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service) { }

        public DateTime? StartDate { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? CompleteDate { get; set; }
        public TaskStatus Status { get; set; }
        public double PercentComplete { get; set; }
        public int? ActualWork { get; set; }
        public int? TotalWork { get; set; }
        public string Mileage { get; set; }
        public string BillingInformation { get; set; }
        public StringList Companies { get; } = new StringList();
        public Recurrence Recurrence { get; set; }

        public void Save(FolderId parentFolderId) { Create(parentFolderId); }
        /// <summary>
        /// The conflict resolution mode is ignored here, unlike in the EWS Managed API, where it
        /// decides how a change made on the server since loading is handled.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode) { Rewrite(); }

        internal override string Extension { get { return ".txt"; } }

        internal override byte[] Render()
        {
            StringBuilder t = new StringBuilder();
            Line(t, "Task", Subject);
            Line(t, "Status", Status);
            Line(t, "Start date", StartDate);
            Line(t, "Due date", DueDate);
            Line(t, "Completed", CompleteDate);
            Line(t, "Percent complete", PercentComplete > 0 ? (object)PercentComplete : null);
            Line(t, "Recurrence", Recurrence?.Describe());
            Line(t, "Reminder", IsReminderSet ? (ReminderDueBy != DateTime.MinValue ? (object)ReminderDueBy : ReminderMinutesBeforeStart + " minutes before") : null);
            Line(t, "Total work", TotalWork);
            Line(t, "Actual work", ActualWork);
            Line(t, "Mileage", Mileage);
            Line(t, "Billing information", BillingInformation);
            Line(t, "Companies", string.Join(", ", Companies));
            Tail(t);
            return Encoding.UTF8.GetBytes(t.ToString());
        }
    }
}
