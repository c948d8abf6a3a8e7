/*
 * Converts an AppointmentItem into an Independentsoft.Exchange Appointment, copying body, subject,
 * location, reminder, times, time zones, status codes, categories, recurrence, flag and attendees.
 * convertCalenderItemToEwsCalender drives the conversion and calls setRecurrenceForAppointment
 * only for a recurring item that has a RecurrenceObject. setRecurrenceForAppointment uses
 * getWeekDays, getDayOfWeekIndex and setMonthForAppointment to turn the item's week, day and month
 * codes into the library's enums. Both conversion methods catch and log every exception through
 * m_objLogFile and still return what they built so far, so callers get partial objects rather than
 * errors. Text fields pass through the shared regEx and replacement pair, and the monthly path
 * writes the instance fields m_days and m_repeatAppintment, which keep their values after the
 * call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Independentsoft.Exchange;
using TORTEZA.SysMessagingItems;
using DayOfWeek = Independentsoft.Exchange.DayOfWeek;
using Recurrence = Independentsoft.Exchange.Recurrence;
using Logger;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Converter.Html;
using TORTEZA.MessagingHelper;

namespace TORTEZA.ExchangeEwsWriter
{
    partial class EwsEngine
    {
        #region private

        /// <summary>
        /// Builds a new Appointment from p_sysAppointmentItem field by field, and sets a property
        /// only when the source value is present or in a known range, so unset or out-of-range
        /// values leave the library defaults. The whole body sits in one try, so an exception in
        /// any step skips all later steps, is logged, and the appointment is returned as filled up
        /// to that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Appointment convertCalenderItemToEwsCalender(AppointmentItem p_sysAppointmentItem)
        {
            Appointment appointment = new Independentsoft.Exchange.Appointment();
            // recurrence starts as an empty Recurrence and is replaced by
            // setRecurrenceForAppointment's result only on the recurring path.
            Recurrence recurrence = new Recurrence();
            // flag is created up front but is attached to the appointment only when FlagStatus is
            // positive.
            Flag flag = new Independentsoft.Exchange.Flag();
            Attendee attendee = null;
            try
            {
                appointment.IsAllDayEvent = p_sysAppointmentItem.AllDayEvent;

                // The body is chosen by priority: a non-empty HTMLBody as HTML, else a non-empty
                // RTFBody converted, else a non-empty plain Body. The Body == null test holds on
                // the fresh appointment, so the first non-empty source wins.
                if (p_sysAppointmentItem.HTMLBody != null && p_sysAppointmentItem.HTMLBody != "" && appointment.Body == null)
                {
                    appointment.Body = new Body(p_sysAppointmentItem.HTMLBody, BodyType.HTML);
                }
                else if (p_sysAppointmentItem.RTFBody != null && p_sysAppointmentItem.RTFBody != "" && appointment.Body == null)
                {
                    // bException stays false when the first converter returns text. It becomes
                    // true only when the fallback converter reports an exception through its out
                    // parameter, or returns null or empty.
                    bool bException = false;
                    MailManipulator mailManipulator = new MailManipulator();
                    // The first converter signals failure with null, and only then is
                    // ConvertRtfToHtml tried. An empty string from it skips the fallback and leads
                    // to the plain-text path below.
                    string body = mailManipulator.Convert_RTF_to_HTML_UsingAspose(p_sysAppointmentItem.RTFBody);
                    if (body == null)
                    {
                        bException = false;
                        // ConvertRtfToHtml reports failure through its out parameter, and an empty
                        // result is counted as a failure as well.
                        body = ConvertRtfToHtml(p_sysAppointmentItem.RTFBody, out bException);
                        if (string.IsNullOrEmpty(body))
                        {
                            bException = true;
                        }
                    }

                    //If there is no exception set Body as HTML
                    if (!bException && !(string.IsNullOrEmpty(body)))
                    {
                        appointment.Body = new Body(body, BodyType.HTML);
                    }
                    else
                    {
                        // Last resort: a WinForms RichTextBox parses the RTF, and its Text
                        // property gives the plain text, which is stored as a Text body. The
                        // control is disposed right after use.
                        RichTextBox richTextBox = new RichTextBox();
                        richTextBox.Rtf = p_sysAppointmentItem.RTFBody;
                        appointment.Body = new Body(richTextBox.Text, BodyType.Text);
                        richTextBox.Dispose();
                    }
                }
                else if (p_sysAppointmentItem.Body != null && p_sysAppointmentItem.Body != "")
                {
                    // The plain Body uses the one-argument Body constructor, which leaves the body
                    // type to the library default.
                    appointment.Body = new Body(p_sysAppointmentItem.Body);
                }

                if (appointment.Body != null && !String.IsNullOrEmpty(appointment.Body.Text))
                {
                    // Whichever source was used, the final body text passes through the shared
                    // regEx with replacement. The same substitution is applied to the subject,
                    // location, categories, recurrence text and attendees.
                    appointment.Body.Text = regEx.Replace(appointment.Body.Text, replacement);
                }

                if (p_sysAppointmentItem.Subject != null && p_sysAppointmentItem.Subject != "")
                {
                    // Only trailing NUL characters are trimmed, e.g. "Plan\0\0" becomes "Plan". A
                    // NUL inside the subject survives TrimEnd unless regEx removes it.
                    if (p_sysAppointmentItem.Subject.Contains("\0"))
                    {                        
                        appointment.Subject = p_sysAppointmentItem.Subject.TrimEnd('\0');
                    }
                    else
                    {
                        appointment.Subject = p_sysAppointmentItem.Subject;
                    }
                    appointment.Subject = regEx.Replace(appointment.Subject, replacement);
                }
                // Location is copied only when non-empty and gets the same regEx substitution.
                if (p_sysAppointmentItem.Location != null && p_sysAppointmentItem.Location != "")
                {
                    appointment.Location = p_sysAppointmentItem.Location;
                    appointment.Location = regEx.Replace(appointment.Location, replacement);
                }

                //set the reminder
                appointment.ReminderIsSet = p_sysAppointmentItem.ReminderSet;
                // The other reminder properties are copied only when ReminderSet is true;
                // otherwise they keep the library defaults even if the source holds values.
                if (p_sysAppointmentItem.ReminderSet == true)
                {
                    appointment.ReminderMinutesBeforeStart = p_sysAppointmentItem.ReminderMinutesBeforeStart;
                    appointment.ReminderOverrideDefault = p_sysAppointmentItem.ReminderOverrideDefault;
                    appointment.ReminderPlaySound = p_sysAppointmentItem.ReminderPlaySound;
                    appointment.ReminderSoundFile = p_sysAppointmentItem.ReminderSoundFile;

                    // ReminderTime counts as unset at either DateTime extreme, so ReminderDueBy is
                    // left unassigned for MinValue or MaxValue.
                    if (DateTime.MinValue != p_sysAppointmentItem.ReminderTime && DateTime.MaxValue != p_sysAppointmentItem.ReminderTime)
                    {
                        appointment.ReminderDueBy = p_sysAppointmentItem.ReminderTime;
                    }
                }

                // Start is used only when it lies strictly between MinValue and MaxValue;
                // otherwise the appointment starts at the current local time. End below does the
                // same, so an item missing both gets start and end from DateTime.Now at conversion
                // time.
                if ((p_sysAppointmentItem.Start > System.DateTime.MinValue) && (p_sysAppointmentItem.Start < DateTime.MaxValue))
                {
                    if (appointment.IsAllDayEvent)
                    {
                        // For all-day events the time of day is removed by subtracting hours,
                        // minutes and seconds, e.g. 09:30:15 becomes 00:00:00 on the same day. The
                        // TimeSpan carries no milliseconds, so those remain. The result is written
                        // back into p_sysAppointmentItem.Start, so the caller's item changes too.
                        TimeSpan td = new TimeSpan(p_sysAppointmentItem.Start.Hour, p_sysAppointmentItem.Start.Minute, p_sysAppointmentItem.Start.Second);
                        p_sysAppointmentItem.Start = p_sysAppointmentItem.Start.Subtract(td);
                        appointment.StartTime = p_sysAppointmentItem.Start;
                    }
                    else appointment.StartTime = p_sysAppointmentItem.Start;
                }
                else appointment.StartTime = System.DateTime.Now;
                // End uses the same MinValue/MaxValue test as Start.
                if ((p_sysAppointmentItem.End > DateTime.MinValue) && (p_sysAppointmentItem.End < DateTime.MaxValue))
                {
                    if (appointment.IsAllDayEvent)
                    {
                        // All-day end is truncated with .Date instead, and the source item's End
                        // is not modified.
                        appointment.EndTime = (p_sysAppointmentItem.End).Date;
                    }
                    else appointment.EndTime = p_sysAppointmentItem.End;
                }
                else appointment.EndTime = System.DateTime.Now;

                // tz is shared by the start and end blocks and is reassigned in each one.
                TimeZoneDefinition tz = null;
                // A non-empty TimeZone string takes precedence over StartTimeZone, which is used
                // only when TimeZone is null or empty. GetTimeZone resolves either value through
                // m_services.
                if (p_sysAppointmentItem.StartTimeZone != null || !(String.IsNullOrEmpty(p_sysAppointmentItem.TimeZone)))
                {
                    if(String.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                    {
                        tz = GetTimeZone(m_services, p_sysAppointmentItem.StartTimeZone);
                    }
                    else
                    {
                        tz = GetTimeZone(m_services, p_sysAppointmentItem.TimeZone);
                    }
                    appointment.StartTimeZone = tz;
                }
                else if ((m_services.RequestServerVersion != Independentsoft.Exchange.RequestServerVersion.Exchange2013) &&
                    (m_services.RequestServerVersion != Independentsoft.Exchange.RequestServerVersion.Exchange2013_SP1))
                {
                    // With no time zone data and a server version other than Exchange2013 or
                    // Exchange2013_SP1, MeetingTimeZone is set to StandardTimeZone.UtcIwr. For
                    // those two versions nothing is set.
                    appointment.MeetingTimeZone = new Independentsoft.Exchange.TimeZone(StandardTimeZone.UtcIwr);
                }

                // The end time zone follows the same precedence, TimeZone before EndTimeZone, but
                // has no fallback when both are missing.
                if (p_sysAppointmentItem.EndTimeZone != null || !(String.IsNullOrEmpty(p_sysAppointmentItem.TimeZone)))
                {
                    if (String.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                    {
                        tz = GetTimeZone(m_services, p_sysAppointmentItem.EndTimeZone);
                    }
                    else
                    {
                        tz = GetTimeZone(m_services, p_sysAppointmentItem.TimeZone);
                    }
                    appointment.EndTimeZone = tz;
                }

                // BusyStatus codes: 1 is Busy, 2 is Free, and any value of 3 or more is Tentative.
                // Zero or a negative value leaves the library default.
                if ((p_sysAppointmentItem.BusyStatus) >= 1)
                {
                    switch (p_sysAppointmentItem.BusyStatus)
                    {
                        case 1:
                            appointment.BusyStatus = BusyStatus.Busy;
                            break;
                        case 2:
                            appointment.BusyStatus = BusyStatus.Free;
                            break;
                        default:
                            appointment.BusyStatus = BusyStatus.Tentative;
                            break;
                    }
                }

                // Importance codes 0, 1 and 2 map to Low, Normal and High; values outside 0..2 are
                // ignored.
                if ((p_sysAppointmentItem.Importance >= 0 && p_sysAppointmentItem.Importance < 3))
                {
                    switch (p_sysAppointmentItem.Importance)
                    {
                        case 2:
                            appointment.Importance = Importance.High;
                            break;
                        case 1:
                            appointment.Importance = Importance.Normal;
                            break;
                        case 0:
                            appointment.Importance = Importance.Low;
                            break;
                    }
                }
                if (p_sysAppointmentItem.Categories != null)
                {
                    // Categories may be separated by semicolons or commas. Each piece is trimmed
                    // and empty pieces are dropped, e.g. "Work; Home,,Travel" yields Work, Home
                    // and Travel. Repeated names are added again.
                    char[] separators = new char[] { ';', ',' };
                    string[] cats = p_sysAppointmentItem.Categories.Split(separators);
                    foreach (string cat in cats)
                    {
                        string category = cat.Trim();
                        if (!String.IsNullOrEmpty(category))
                        {
                            category = regEx.Replace(category, replacement);
                            appointment.Categories.Add(category);
                        }
                    }
                }

                // Sensitivity 0 to 3 maps to Normal, Personal, Private and Confidential; other
                // values leave the default.
                switch (p_sysAppointmentItem.Sensitivity)
                {
                    case 0:
                        appointment.Sensitivity = Sensitivity.Normal;
                        break;
                    case 1:
                        appointment.Sensitivity =Sensitivity.Personal;
                        break;
                    case 2:
                        appointment.Sensitivity = Sensitivity.Private;
                        break;
                    case 3:
                        appointment.Sensitivity = Sensitivity.Confidential;
                        break;
                }

               
                // IsResponseRequested is only ever set to true here, so a false source leaves the
                // library default.
                if (p_sysAppointmentItem.ResponseRequested == true)
                {
                    appointment.IsResponseRequested = true;
                }

                // Both recurrence sources can apply: the text pattern and the structured
                // RecurrenceObject are each copied when present.
                if (p_sysAppointmentItem.IsRecurring)
                {
                    if (!(String.IsNullOrEmpty(p_sysAppointmentItem.RecurrenceString)))
                    {
                        // The pattern text gets the regEx substitution first, then every NUL
                        // character is removed wherever it sits.
                        appointment.RecurrencePattern = regEx.Replace(p_sysAppointmentItem.RecurrenceString, replacement);
                        appointment.RecurrencePattern = appointment.RecurrencePattern.Replace("\0", "");
                    }
                    // Only the structured RecurrenceObject produces a Recurrence; the text pattern
                    // alone does not.
                    if (p_sysAppointmentItem.RecurrenceObject != null)
                    {
                        recurrence = setRecurrenceForAppointment(p_sysAppointmentItem);

                        // setRecurrenceForAppointment returns a Recurrence even after a logged
                        // exception or an unmatched case, so it is attached only when both Pattern
                        // and Range were set. For example, a weekly EndAfter rule with Occurrence
                        // 0 gets a pattern but no range, and is dropped.
                        if ((recurrence.Pattern != null && recurrence.Range != null))
                        {
                            appointment.Recurrence = recurrence;
                        }
                    }
                  
                }

                // A Flag is attached only for a positive FlagStatus: 1 is Complete, 2 is Marked,
                // and any other positive value is None.
                if ((p_sysAppointmentItem.FlagStatus) > 0)
                {
                    switch (p_sysAppointmentItem.FlagStatus)
                    {
                        case 1:
                            flag.Status = FlagStatus.Complete;
                            break;
                        case 2:
                            flag.Status = FlagStatus.Marked;
                            break;
                        default:
                            flag.Status = FlagStatus.None;
                            break;
                    }
                    appointment.Flag = flag;
                }

                // Attendee lists are split on semicolons only. Each entry is trimmed of spaces,
                // passed through regEx and added as a new Attendee, and empty entries between
                // separators are skipped.
                if (p_sysAppointmentItem.OptionalAttendees != null)
                {
                    string[] optionalattendees = p_sysAppointmentItem.OptionalAttendees.Split(';');
                    foreach (string optionalAttendees in optionalattendees)
                    {
                        if (!String.IsNullOrEmpty(optionalAttendees))
                        {
                            attendee = new Attendee(regEx.Replace(optionalAttendees.Trim(' '), replacement));
                            appointment.OptionalAttendees.Add(attendee);
                        }
                    }
                }

                // Required attendees follow the same splitting and trimming rule.
                if (p_sysAppointmentItem.RequiredAttendees != null)
                {
                    string[] requiredAttendees = p_sysAppointmentItem.RequiredAttendees.Split(';');
                    foreach (string requiredAttendee in requiredAttendees)
                    {
                        if (!String.IsNullOrEmpty(requiredAttendee))
                        {
                            attendee = new Attendee(regEx.Replace(requiredAttendee.Trim(' '), replacement));
                            appointment.RequiredAttendees.Add(attendee);
                        }
                    }
                }

                // To is a fallback: it fills RequiredAttendees only when the RequiredAttendees
                // field produced no entries. An item with both fields therefore keeps only the
                // RequiredAttendees list.
                if (p_sysAppointmentItem.To != null && appointment.RequiredAttendees.Count == 0)
                {
                    string[] requiredAttendees = p_sysAppointmentItem.To.Split(';');
                    foreach (string requiredAttendee in requiredAttendees)
                    {
                        if (!String.IsNullOrEmpty(requiredAttendee))
                        {
                            attendee = new Attendee(regEx.Replace(requiredAttendee.Trim(' '), replacement));
                            appointment.RequiredAttendees.Add(attendee);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message and stack trace are logged, then execution falls through to return
                // the partly built appointment, so callers never see the exception.
                m_objLogFile.LogError("EwsEngine", "convertCalenderItemToEwsCalender", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertCalenderItemToEwsCalender", ex.StackTrace);
            }
            finally
            {
                // finally only clears local references; the appointment and anything already
                // attached to it are not affected.
                if ((attendee != null))
                {
                    attendee = null;
                }
                if ((recurrence != null))
                {
                    recurrence = null;
                }
                if ((flag != null))
                {
                    flag = null;
                }
            }
            return appointment;
        }

        /// <summary>
        /// Translates p_sysAppointmentItem.RecurrenceObject into a Recurrence. The pattern is
        /// chosen by m_RecurrencePattern, and the range by that pattern's end settings. Each case
        /// checks NoEndDate, then EndAfter, then an end date, and may leave Range null when none
        /// applies. An unhandled RecType, or a caught exception such as a non-numeric DayOfMonth in
        /// Int32.Parse, returns the Recurrence as built so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Recurrence setRecurrenceForAppointment(AppointmentItem p_sysAppointmentItem)
        {
            Recurrence recurrence = new Recurrence();
            // month and dayOfWeekIndex start at January and First, which are the values the
            // patterns get when the source codes are not recognised.
            Month month = Month.January;
            DayOfWeekIndex dayOfWeekIndex = DayOfWeekIndex.First;
            // days collects the weekdays for the relative monthly pattern only.
            IList<DayOfWeek> days = new List<DayOfWeek>();
            try
            {
                switch (p_sysAppointmentItem.RecurrenceObject.m_RecurrencePattern)
                {
                    case RecType.RecurrencedDaily:

                        // A zero or negative daily Interval falls back to 1, that is, every day.
                        if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval > 0)
                            recurrence.Pattern = new DailyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval);
                        else
                            recurrence.Pattern = new DailyRecurrencePattern(1);
                        
                        // A start date after the end date is treated like an open-ended rule.
                        // NoEndDate gives no end; otherwise a positive Occurrence gives a numbered
                        // range; if neither holds, no range is set.
                        if ((p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate == true) || (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate > p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate == true)
                            {
                                recurrence.Range = new NoEndRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence > 0)
                            {
                                recurrence.Range = new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.EndAfter == true)
                        {
                            // Here EndAfter builds a numbered range from Occurrence as it stands,
                            // with no positive check.
                            recurrence.Range = new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence);
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > System.DateTime.MinValue) && (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate <= p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                        {
                            // An end-date range needs a set end date above MinValue and a start
                            // not after the end.
                            recurrence.Range = new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;

                    case RecType.RecurrencedWeekly:
                        // getWeekDays turns the WeekDays code into a list of days. The weekly
                        // Interval is passed as is, without the fallback to 1 used for daily
                        // rules.
                        IList<DayOfWeek> allDays = getWeekDays(p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.WeekDays, p_sysAppointmentItem.RecurrenceObject);
                        recurrence.Pattern = new WeeklyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Interval, allDays);

                        // Weekly ranges check NoEndDate, then EndAfter with a positive Occurrence,
                        // then an end date not before the start.
                        if ((p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate == true))
                        {
                            if ((p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate == true))
                            {
                                recurrence.Range = new NoEndRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.EndAfter == true)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Occurrence > 0)
                            {
                                recurrence.Range = new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Occurrence);
                            }
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > System.DateTime.MinValue) && (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate <= p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                        {
                            recurrence.Range = new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;
                    case RecType.RecurrencedMonthly:
                        // Sub_1 is the absolute form: a fixed day number parsed from the
                        // DayOfMonth string, repeated every Interval months.
                        if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.RecSubType == RecSubType.Sub_1)
                        {
                            recurrence.Pattern = new AbsoluteMonthlyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval, Int32.Parse(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.DayOfMonth));

                        }
                        else
                        {
                            //when digit(1 or 0)/character defined in arbitrary manner.
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains("."))
                            {
                                string[] arbitraryWeekDay = null;
                                string weekDaysInNumbers = "";
                                int arbitraryWeekDayCount = 0;
                                // A Week_Day holding '.' is read as week.day tokens. With a ';'
                                // present it is split into tokens on ';'; otherwise it is split on
                                // '.'.
                                if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(".") && p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(";"))
                                {
                                    arbitraryWeekDay = p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split(';');
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(";"))
                                {
                                    arbitraryWeekDay = p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split(';');
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains("."))
                                {
                                    arbitraryWeekDay = p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split('.');
                                }


                                // Day numbers are gathered as a ';'-joined string. A token with
                                // '.' contributes its part after the first '.', and a token
                                // without one contributes itself unless it is the first token,
                                // which holds the week. E.g. "2.3;4" gives tokens "2.3" and "4",
                                // so "3;4". "1.5" splits into "1" and "5", skips "1" and gives
                                // "5".
                                foreach (string day in arbitraryWeekDay)
                                {
                                    string[] weekAndDay = null;
                                    if (day.Contains("."))
                                    {
                                        weekAndDay = day.Split('.');
                                        weekDaysInNumbers += ";" + weekAndDay[1];
                                    }
                                    else
                                    {
                                        if (arbitraryWeekDayCount != 0)
                                        {
                                            weekDaysInNumbers += ";" + day;
                                        }
                                    }
                                    arbitraryWeekDayCount++;
                                }
                                // Trim removes the leading ';' added before the first value.
                                weekDaysInNumbers = weekDaysInNumbers.Trim(';');
                                string weekDay = "";
                                weekDay = arbitraryWeekDay[0];
                                // The week number is the text before the first '.' of the first
                                // token, parsed, cast to Weeks and mapped to a DayOfWeekIndex;
                                // "2.3;4" reads "2" and "1.5" reads "1".
                                dayOfWeekIndex = getDayOfWeekIndex((Weeks)Int32.Parse((weekDay.Split('.'))[0]));
                                //getting allDays_in week
                                m_days = getWeekDays(weekDaysInNumbers, p_sysAppointmentItem.RecurrenceObject);
                            }
                            else
                            {
                                //getting days of week which are defined in digits
                                m_days = getWeekDays(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day, p_sysAppointmentItem.RecurrenceObject);

                                //getting days of week which are defined in string
                                allDays = getWeekDays(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.WeekDaysInNumber.ToString(), p_sysAppointmentItem.RecurrenceObject);

                                //getting days of weeks
                                dayOfWeekIndex = getDayOfWeekIndex((Weeks)p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week);
                            }

                            // Days in m_days are copied into the local days list, and
                            // m_repeatAppintment is set to true once any day is present. An empty
                            // m_days leaves the flag unchanged and gives the pattern an empty day
                            // list.
                            if (m_days.Count > 0)
                            {
                                foreach (DayOfWeek day in m_days)
                                {
                                    days.Add(day);
                                   m_repeatAppintment = true;
                                }
                            }
                            recurrence.Pattern = new RelativeMonthlyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval, days, dayOfWeekIndex);
                        }

                        // Monthly range: NoEndDate, then EndAfter with a positive Occurrence, then
                        // any end date above MinValue. Unlike the daily and weekly cases, start is
                        // not compared with end here.
                        if ((p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate == true))
                        {
                            if ((p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate == true))
                            {
                                recurrence.Range = new NoEndRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.EndAfter == true))
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Occurrence > 0)
                            {
                                recurrence.Range = new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Occurrence);
                            }
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > System.DateTime.MinValue))
                        {
                            recurrence.Range = new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;

                    case RecType.RecurrencedYearly:
                        // Both yearly forms take the month from setMonthForAppointment, which
                        // keeps January when MonthOfYearEnum is not recognised. Sub_1 adds a fixed
                        // day parsed from DayOfMonth.
                        if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.RecSubType == RecSubType.Sub_1)
                        {
                            month = setMonthForAppointment(p_sysAppointmentItem, month);

                            recurrence.Pattern = new AbsoluteYearlyRecurrencePattern(month, Int32.Parse(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.DayOfMonth));

                        }
                        else
                        {
                            month = setMonthForAppointment(p_sysAppointmentItem, month);

                            // The relative form passes the text of WeekDaysEnum to getWeekDays and
                            // maps WeekEnum to the week index.
                            allDays = getWeekDays(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekDaysEnum.ToString(), p_sysAppointmentItem.RecurrenceObject);
                            dayOfWeekIndex = getDayOfWeekIndex(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekEnum);

                            recurrence.Pattern = new RelativeYearlyRecurrencePattern(month, allDays, dayOfWeekIndex);
                        }

                        // The yearly range checks in turn NoEndDate, EndAfter with a positive
                        // Occurrence, and EndBy with a set end date.
                        if ((p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate == true))
                        {
                            if ((p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate == true))
                            {
                                recurrence.Range = new NoEndRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndAfter == true))
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.Occurrence > 0)
                            {
                                recurrence.Range = new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.Occurrence);
                            }
                        }
                        else if ((p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndBy == true))
                        {
                            if ((p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > System.DateTime.MinValue))
                            {
                                recurrence.Range = new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                            }
                        }
                        else
                        {
                            // When no end flag is set, the dates decide. Start and end both set,
                            // with end not past maxDateTime, give an end-date range. A start alone
                            // gives an open range from it, and no start gives an open range from
                            // the current time.
                            DateTime maxDateTime = new DateTime(4500, 8, 31);
                            if ((p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate != DateTime.MinValue && p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue) && (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate <= maxDateTime))
                            {
                                recurrence.Range = new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate != DateTime.MinValue)
                            {
                                recurrence.Range = new NoEndRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                            else
                            {
                                recurrence.Range = new NoEndRecurrenceRange(DateTime.Now);
                            }
                        }
                        break;
                    // Other recurrence types leave Pattern and Range null, so the caller attaches
                    // nothing.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the partly built recurrence is returned; the caller's
                // Pattern and Range check decides whether it is used.
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForAppointment", ex.Message);
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForAppointment", ex.StackTrace);
            }
            return recurrence;
        }

        /// <summary>
        /// Maps Weeks one to four to First through Fourth, and five to Last; any other value yields
        /// First.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DayOfWeekIndex getDayOfWeekIndex(Weeks weeks)
        {
            DayOfWeekIndex dayOfWeekIndex = DayOfWeekIndex.First; 

            switch (weeks)
            {
                case Weeks.one:
                    dayOfWeekIndex = DayOfWeekIndex.First;
                    break;
                case Weeks.two:
                    dayOfWeekIndex = DayOfWeekIndex.Second;
                    break;
                case Weeks.three:
                    dayOfWeekIndex = DayOfWeekIndex.Third;
                    break;
                case Weeks.four:
                    dayOfWeekIndex = DayOfWeekIndex.Fourth;
                    break;
                case Weeks.five:
                    dayOfWeekIndex = DayOfWeekIndex.Last;
                    break;
                default:
                    break;
            }
            return dayOfWeekIndex;
        }

        /// <summary>
        /// Maps the yearly MonthOfYearEnum to the library Month. For an unrecognised value it
        /// returns p_month unchanged, which the caller passes in as January.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Month setMonthForAppointment(AppointmentItem p_sysAppointmentItem, Month p_month)
        {
            switch (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.MonthOfYearEnum)
            {
                case Months.Apr:
                    p_month = Month.April;
                    break;
                case Months.Aug:
                    p_month = Month.August;
                    break;
                case Months.Dec:
                    p_month = Month.December;
                    break;
                case Months.Feb:
                    p_month = Month.February;
                    break;
                case Months.Jan:
                    p_month = Month.January;
                    break;
                case Months.Jul:
                    p_month = Month.July;
                    break;
                case Months.Jun:
                    p_month = Month.June;
                    break;
                case Months.Mar:
                    p_month = Month.March;
                    break;
                case Months.May:
                    p_month = Month.May;
                    break;
                case Months.Nov:
                    p_month = Month.November;
                    break;
                case Months.Oct:
                    p_month = Month.October;
                    break;
                case Months.Sep:
                    p_month = Month.September;
                    break;
                default:
                    break;
            }
            return p_month;
        }
        #endregion
    }
}
