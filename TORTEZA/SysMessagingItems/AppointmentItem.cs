/*
 * Holds an appointment or meeting read from the source store, on top of the shared item
 * properties; Exchange2003Writer turns it into a store appointment.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public ItemID Appointment_ID { get; set; }
        /// <summary>Path of the .ics written for this appointment (ConvertToICS).</summary>
        public string ICSPath { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDayEvent { get; set; }
        public string Location { get; set; }
        public string Organizer { get; set; }
        /// <summary>
        /// Exchange2003Writer splits both attendee lists on ';' or ',', trims each part and drops
        /// empty ones, so "a@x; ;b@x" gives two attendees.
        /// </summary>
        public string RequiredAttendees { get; set; }
        public string OptionalAttendees { get; set; }
        public bool ResponseRequested { get; set; }
        /// <summary>1 busy, 2 free, 3 tentative.</summary>
        public int BusyStatus { get; set; }
        public int MeetingStatus { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public string TimeZone { get; set; }
        public string StartTimeZone { get; set; }
        public string EndTimeZone { get; set; }
        /// <summary>UTC offsets as in an iCalendar TZOFFSETFROM / TZOFFSETTO, e.g. +0100.</summary>
        public string StartTimeZoneOffset { get; set; }
        public string EndTimeZoneOffset { get; set; }
        /// <summary>
        /// Exchange2003Writer takes the repeat from the first "RRULE:" line of the file at ICSPath,
        /// not from these three properties; if that file is missing, no repeat is set.
        /// </summary>
        public bool IsRecurring { get; set; }
        public Recurrence RecurrenceObject { get; set; }
        public string RecurrenceString { get; set; }
    }
}
