/*
 * Writes one appointment to a new iCalendar (.ics) file in a given folder and returns that file's
 * path. CreateICSText first calls saveICS to create an empty file with an unused random name. It
 * then appends the text in two writes: first the calendar header, time zone block and attachment
 * lines, then the event properties built by the get... helpers in a fixed order, closed by the END
 * lines. Each helper returns CRLF-terminated property lines, or an empty or null string when its
 * field is unset, and most of them log their own exceptions so one bad field does not stop the
 * file. ICSWriterException errors reach the caller, while other failures in CreateICSText are
 * logged and reported as a null return.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Diagnostics;
using TORTEZA.SysMessagingItems;
using ICSWriter;
using Logger;

namespace TORTEZA.ICSWriter
{
    public class ConvertToICS
    {
        /// <summary>
        /// The appointment being converted; the constructor sets it, and it is non-null in any
        /// object the constructor returns, because a null argument throws.
        /// </summary>
        private AppointmentItem m_objAppoitment;

        /// <summary>
        /// One logger shared by all instances, created by the static constructor before the class
        /// is first used.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;

        /// <summary>
        /// Passed as the first argument of every LogError call in the class.
        /// </summary>
        public string CLASS_NAME;

        /// <summary>
        /// Each method assigns this on entry, so it holds the name of the method entered most
        /// recently, not the running one. For example, the Categories catch in CreateICSText logs
        /// "getAttendeeData", because that helper ran last.
        /// </summary>
        public string METHOD_NAME;

        static ConvertToICS()
        {
            m_objLogFile = new Logger.ExceptionLogger("TORTEZA.OLMReader");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_objAppoitment">AppointmentItem Class object</param>
        public ConvertToICS(AppointmentItem p_objAppoitment)
        {
            m_objAppoitment = null;
            CLASS_NAME = "ZipFile Class";
            METHOD_NAME = string.Empty;
            METHOD_NAME = "ConvertToICS";
            try
            {
                // A null appointment throws ICSWriterException(ObjectNull), and the catch below
                // rethrows it, so no instance is built without an appointment.
                if (p_objAppoitment != null)
                {
                    m_objAppoitment = p_objAppoitment;
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException Ex)
            {
                throw Ex;
            }
            catch (Exception Ex)
            {
                // Any other exception is only logged, and the constructor still returns normally.
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS class -> ConvertToICS() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Strace :: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates ICS text to be placed in AppointMent to be converted later in ics
        /// </summary>
        /// <returns></returns>
        public string CreateICSText(string p_DestinationFolder)
        {
            // strFileName stays null unless saveICS succeeds, and null is what callers receive on
            // any non-ICSWriter failure.
            METHOD_NAME = "CreateICSText";
            string strFileName = null;
            try
            {
                if (m_objAppoitment != null)
                {
                    // A null or empty folder throws PathNull, and a null appointment throws
                    // ObjectNull; both pass through the first catch to the caller.
                    if (!string.IsNullOrEmpty(p_DestinationFolder))
                    {
                        //create ics file
                        strFileName = saveICS(p_DestinationFolder);

                        string strICSText;
                        // The time zone block copies TimeZone, StartTimeZoneOffset and
                        // EndTimeZoneOffset unchanged into TZID, TZOFFSETFROM and TZOFFSETTO, so
                        // these values must already be in iCalendar form.
                        strICSText = "BEGIN:VCALENDAR" + "\r\n"
                              + "PRODID:-//Microsoft Corporation//Outlook 12.0 MIMEDIR//EN" + "\r\n"
                              + "VERSION:2.0" + "\r\n"
                              + "METHOD:PUBLISH" + "\r\n"
                              + "X-MS-OLK-FORCEINSPECTOROPEN:TRUE" + "\r\n"
                              + "BEGIN:VTIMEZONE" + "\r\n"
                              + "TZID:" + m_objAppoitment.TimeZone + "\r\n"
                              + "BEGIN:STANDARD"
                              + "\r\nDTSTART:16010101T000000"
                              + "\r\nTZOFFSETFROM:" + m_objAppoitment.StartTimeZoneOffset
                              + "\r\nTZOFFSETTO:" + m_objAppoitment.EndTimeZoneOffset
                              + "\r\nEND:STANDARD"
                              + "\r\nEND:VTIMEZONE"
                              + "\r\nBEGIN:VEVENT" + "\r\n";

                        // The first write holds the header plus every attachment line; the text is
                        // then cleared so the second write does not repeat it.
                        strICSText += getAttchmentData();
                        addToFile(strFileName, strICSText);

                        // Both writes go to the same file in append mode, so their text joins in
                        // call order.
                        strICSText = string.Empty;
                        strICSText += getAttendeeData();

                        // Categories and Sensitivity each have their own try, so a failure reading
                        // one loses only that line.
                        try
                        {
                            if (!string.IsNullOrEmpty(m_objAppoitment.Categories))
                            {
                                strICSText = strICSText + "CATEGORIES:" + m_objAppoitment.Categories + "\r\n";
                            }
                        }
                        catch (Exception Ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + Ex.Message);
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Strace :: " + Ex.StackTrace);
                        }
                        try
                        {
                            // Sensitivity is compared through its string form: only a value whose
                            // text is "1" gives CLASS:PRIVATE, and any other value (for example 0
                            // or 2) gives CLASS:PUBLIC.
                            if (m_objAppoitment.Sensitivity.ToString().Equals("1"))
                                strICSText += "CLASS:PRIVATE" + "\r\n";
                            else
                                strICSText += "CLASS:PUBLIC" + "\r\n";
                        }
                        catch (Exception Ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS class -> CreateICSText() : " + Ex.Message);
                            m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Strace :: " + Ex.StackTrace);
                        }
                        // CREATED is written only when Start was set (not DateTime.MinValue). It
                        // uses the start time zone name and local wall-clock time with no Z
                        // suffix.
                        if (m_objAppoitment.Start != DateTime.MinValue)
                        {
                            strICSText = strICSText
                                          + "CREATED;TZID=" + m_objAppoitment.StartTimeZone + ":"
                                          + changeDatetimeFormat(m_objAppoitment.Start, false) + "\r\n";
                        }
                        // The order of these calls sets the property order inside VEVENT.
                        // getReccurringData returns null for non-recurring items, and adding null
                        // to a string adds nothing.
                        strICSText += getBodyData();
                        strICSText += getTimeData();
                        strICSText = strICSText
                                      + "LOCATION:" + m_objAppoitment.Location + "\r\n";
                        strICSText += getChairData();
                        strICSText += getReccurringData();
                        strICSText += getSubjectData();
                        strICSText = strICSText + "TRANSP:OPAQUE" + "\r\n";

                        // Importance is written as its default string form, with no mapping.
                        strICSText = strICSText
                                     + "X-MICROSOFT-CDO-IMPORTANCE:" + m_objAppoitment.Importance + "\r\n"
                                     + "X-MICROSOFT-DISALLOW-COUNTER:FALSE" + "\r\n"
                                     + "X-MS-OLK-ALLOWEXTERNCHECK:TRUE" + "\r\n"
                                     + "X-MS-OLK-AUTOFILLLOCATION:FALSE" + "\r\n"
                                     + "X-MS-OLK-CONFTYPE:0" + "\r\n";

                        // The alarm must come before END:VEVENT, because VALARM is a component
                        // nested inside the event.
                        strICSText += getAlarmData();
                        strICSText += "END:VEVENT" + "\r\n" + "END:VCALENDAR" + "\r\n";
                        addToFile(strFileName, strICSText);
                    }
                    else
                    {
                        throw new ICSWriterException(ICSErrorCode.PathNull);
                    }
                }
                else
                {
                    throw new ICSWriterException(ICSErrorCode.ObjectNull);
                }
            }
            catch (ICSWriterException Ex)
            {
                throw Ex;
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS class -> CreateICSText(): " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Strace :: " + Ex.StackTrace);
                // When this catch runs, the file may already exist and hold only the first write;
                // only the returned path is cleared.
                strFileName = null;
            }

            return strFileName;
        }

        /// <summary>
        /// Write icsText in the file
        /// </summary>
        /// <param name="f_FileName"></param>
        /// <param name="f_IcsText"></param>
        private void addToFile(string f_FileName, string f_IcsText)
        {
            // Opens the file in append mode with UTF-16 (Encoding.Unicode), so every write to the
            // same path adds to the end. Errors are logged and rethrown so the caller can log them
            // too and give up.
            METHOD_NAME = "addToFile";
            try
            {
                using (StreamWriter objStreamWrite = new StreamWriter(f_FileName, true, Encoding.Unicode))
                {
                    objStreamWrite.Write(f_IcsText);
                    objStreamWrite.Flush();
                    objStreamWrite.Close();
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS class -> SaveIcs() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Strace :: " + Ex.StackTrace);
                // A bare throw keeps the original stack trace for the caller's catch.
                throw;
            }
        }

        /// <summary>
        /// create .ics file
        /// </summary>
        /// <param name="p_DestinationFolder"></param>
        /// <returns></returns>
        private string saveICS(string p_DestinationFolder)
        {
            // Returns the full path of a newly created empty .ics file, or null on a non-ICSWriter
            // failure; FileNotSaved goes to the caller.
            METHOD_NAME = "saveICS";
            string strFileName = null;
            string icsPath = null;
            Random objRandom = null;
            try
            {
                objRandom = new Random();
                int i = 0;
                // The name is the folder, a backslash, a random non-negative int and ".ics", for
                // example "dest\123.ics".
                strFileName = p_DestinationFolder + "\\" + objRandom.Next().ToString() + ".ics";
                // Each collision appends the next counter to the previous base name, not to the
                // first one. If 123.ics and 1231.ics both exist, the names tried are 1231.ics and
                // then 12312.ics.
                while (File.Exists(strFileName))
                {
                    strFileName = p_DestinationFolder + "\\" + Path.GetFileNameWithoutExtension(strFileName)
                                    + Convert.ToString(i = i + 1) + ".ics";
                }

                //create ics file
                StreamWriter objStreamWriter = new StreamWriter(strFileName, true, Encoding.Unicode);
                // Closing at once leaves an existing but empty file. Later addToFile calls append
                // to it, and the name is now taken for any later saveICS call.
                objStreamWriter.Close();
                // Confirms the file is there before its path is returned; if it is missing, the
                // caller gets FileNotSaved instead of a path.
                if (!File.Exists(strFileName))
                {
                    strFileName = null;
                    throw new ICSWriterException(ICSErrorCode.FileNotSaved);
                }
            }
            catch (ICSWriterException Ex)
            {
                throw Ex;
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
                strFileName = null;
            }

            return strFileName;
        }

        /// <summary>
        /// Gets the alarm data to be inserted in ics
        /// </summary>
        /// <returns></returns>
        private string getAlarmData()
        {
            // Builds a display alarm only when ReminderMinutesBeforeStart is positive; zero or
            // negative returns an empty string.
            METHOD_NAME = "getAlarmData";
            string alarmData = string.Empty;

            try
            {
                if (m_objAppoitment.ReminderMinutesBeforeStart > 0)
                {
                    try
                    {
                        alarmData += "BEGIN:VALARM\r\n";
                        // The leading minus makes the duration count back from the start. For
                        // example, 15 minutes gives "TRIGGER:-PT15M", 15 minutes before the event.
                        // Math.Abs leaves this positive value unchanged.
                        alarmData += "TRIGGER:-PT" + Math.Abs(m_objAppoitment.ReminderMinutesBeforeStart) + "M\r\n";
                        alarmData += "ACTION:DISPLAY\r\nDESCRIPTION:Reminder\r\nEND:VALARM\r\n";
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
            }

            return alarmData;
        }

        /// <summary>
        /// Gets the status data of the appointment
        /// </summary>
        /// <returns></returns>
        private string getStatusData()
        {
            // Maps MeetingStatus 1 to BUSY and 2 to FREE, as a vendor busy-status line; any other
            // value returns an empty string.
            METHOD_NAME = "getStatusData";
            string statusData = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(m_objAppoitment.MeetingStatus.ToString()))
                {
                    try
                    {
                        switch (m_objAppoitment.MeetingStatus)
                        {
                            case 1:
                                statusData += "X-MICROSOFT-CDO-BUSYSTATUS:BUSY\r\n";
                                break;
                            case 2:
                                statusData += "X-MICROSOFT-CDO-BUSYSTATUS:FREE\r\n";
                                break;
                        }
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
                    }
                }

            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
            }

            return statusData;
        }

        /// <summary>
        /// Gets the subject of the Appoitment
        /// </summary>
        /// <returns></returns>
        private string getSubjectData()
        {
            // A SUMMARY line is always written; an empty subject gives a value of one space, not
            // an empty value.
            METHOD_NAME = "getSubjectData";
            string subjectData = string.Empty;

            try
            {
                string strSubject = m_objAppoitment.Subject;
                if (!string.IsNullOrEmpty(strSubject))
                {
                    subjectData += "SUMMARY;LANGUAGE=en-us:" + strSubject + "\r\n";
                }
                else
                {
                    subjectData += "SUMMARY;LANGUAGE=en-us: " + "\r\n";
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
            }

            return subjectData;
        }

        /// <summary>
        /// Returns ICS formatted Start and End times in either UTM or FLOATING format
        /// </summary>
        /// <returns></returns>
        private string getTimeData()
        {
            // This method has no try, so an exception here, for example from
            // changeDatetimeFormat's callers or ToUniversalTime, goes up to CreateICSText's outer
            // catch.
            METHOD_NAME = "getTimeData";
            string timeData = string.Empty;
            // All-day events use date-only DTSTART and DTEND values from the local date, and skip
            // either one, with an information log, when it is DateTime.MinValue.
            if (m_objAppoitment.AllDayEvent)
            {
                if (m_objAppoitment.End != DateTime.MinValue)
                    timeData += "DTEND;VALUE=DATE:" + changeDatetimeFormat(m_objAppoitment.End, true) + "\r\n";
                else { m_objLogFile.LogInformation("End Date is null"); }

                // DTSTAMP is taken from the start date and time, not from the current time, and
                // has no Z suffix in the all-day branch.
                if (m_objAppoitment.Start != DateTime.MinValue)
                    timeData += "DTSTAMP:" + changeDatetimeFormat(m_objAppoitment.Start, false) + "\r\n";

                if (m_objAppoitment.Start != DateTime.MinValue)
                    timeData += "DTSTART;VALUE=DATE:" + changeDatetimeFormat(m_objAppoitment.Start, true) + "\r\n";
                else { m_objLogFile.LogInformation("Start Date is null"); }
            }
            else
            {
                // Timed events are converted to UTC and written with a trailing Z. ToUniversalTime
                // treats Unspecified kinds as local, and MinValue is not checked in this branch.
                DateTime dtStartTime = m_objAppoitment.Start.ToUniversalTime();
                DateTime dtEndTime = m_objAppoitment.End.ToUniversalTime();

                timeData += "DTEND:" + changeDatetimeFormat(dtEndTime, false) + "Z\r\n";

                timeData += "DTSTAMP:" + changeDatetimeFormat(dtStartTime, false) + "Z\r\n";

                timeData += "DTSTART:" + changeDatetimeFormat(dtStartTime, false) + "Z\r\n";
            }
            return timeData;
        }

        /// <summary>
        /// Sets date in a specified ICS specific format
        /// </summary>
        /// <param name="p_datetime"></param>
        /// <param name="p_boolonlydate"></param>
        /// <returns></returns>
        private string changeDatetimeFormat(DateTime p_datetime, bool p_boolonlydate)
        {
            // Builds yyyyMMdd, or yyyyMMddTHHmmss when p_boolonlydate is false, by zero-padding
            // each part below 10. For example, month 3, day 7, 09:05:00 gives "...0307T090500".
            // The year is not padded.
            METHOD_NAME = "changeDatetimeFormat";
            string strDate = "";
            try
            {
                strDate = p_datetime.Year.ToString();
                if (p_datetime.Month < 10) //month format double digit
                    strDate = strDate + "0" + p_datetime.Month.ToString();
                else
                    strDate += p_datetime.Month.ToString();
                if (p_datetime.Day < 10) //day format double digit
                    strDate = strDate + "0" + p_datetime.Day.ToString();
                else
                    strDate += p_datetime.Day.ToString();

                // Date-only output returns here, without the T and the time.
                if (p_boolonlydate)
                {
                    return strDate;
                }
                strDate += "T";
                if (p_datetime.Hour < 10)
                    strDate = strDate + "0" + p_datetime.Hour.ToString();
                else
                    strDate += p_datetime.Hour.ToString();
                if (p_datetime.Minute < 10)
                    strDate = strDate + "0" + p_datetime.Minute.ToString();
                else
                    strDate += p_datetime.Minute.ToString();
                if (p_datetime.Second < 10)
                    strDate = strDate + "0" + p_datetime.Second.ToString();
                else
                    strDate += p_datetime.Second.ToString();

            }
            catch (Exception Ex)
            {
                // On an exception the string built so far is returned, not an empty one.
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS  -> changeDateFormat() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Stack Strace : " + Ex.StackTrace);
            }
            return strDate;
        }

        /// <summary>
        /// Gets all the Body Data to be inserted in ics
        /// </summary>
        /// <returns></returns>
        private string getBodyData()
        {
            // Returns one DESCRIPTION line, or an empty string when the body is null or empty.
            METHOD_NAME = "getBodyData";
            string strBodyText = string.Empty;
            string strICSText = string.Empty;
            try
            {
                if (m_objAppoitment == null || string.IsNullOrEmpty(m_objAppoitment.Body))
                    return strICSText;
                strBodyText = m_objAppoitment.Body;
                // CR and LF are turned into literal backslash-r and backslash-n, so a multi-line
                // body stays on one content line. "a" CR LF "b" becomes a\r\nb as plain text.
                // Commas and semicolons are left as they are.
                strBodyText = strBodyText.Replace("\r", "\\r");
                strBodyText = strBodyText.Replace("\n", "\\n");
                strICSText = strICSText + "DESCRIPTION:" + strBodyText + "\r\n";
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS  -> getBodyData() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Stack Strace : " + Ex.StackTrace);
            }
            return strICSText;
        }

        /// <summary>
        /// Gets the Recurring Appoitment data
        /// </summary>
        /// <returns></returns>
        public string getReccurringData()
        {
            // Returns one RRULE line for a recurring appointment, or null when IsRecurring is
            // false. RecurrenceObject is read outside the try, so an exception there reaches the
            // caller. Other exceptions are logged, and the rule text built so far is returned.
            METHOD_NAME = "getRecurringData";
            Recurrence recurrence = m_objAppoitment.RecurrenceObject;
            string strReccurring = null;
            string strWeekDays = null;
            try
            {
                if (m_objAppoitment.IsRecurring)
                {
                    strReccurring = string.Empty;

                    switch (recurrence.m_RecurrencePattern)
                    {
                        case RecType.Daily:
                            Daily dailyRecurrence = recurrence.DailyRecurrence;
                            strReccurring += "RRULE:FREQ=DAILY;";
                            // A non-empty interval text gives INTERVAL and COUNT from the daily
                            // settings. For example, Interval 2 and Occurrence 10 give
                            // "RRULE:FREQ=DAILY;INTERVAL=2;COUNT=10". Otherwise the interval is 1
                            // and Duration is the count.
                            if (!string.IsNullOrEmpty(dailyRecurrence.Interval.ToString()))
                                strReccurring = strReccurring + "INTERVAL=" + dailyRecurrence.Interval
                                               + ";COUNT=" + dailyRecurrence.Occurrence.ToString() + "\r\n";
                            else
                                strReccurring = strReccurring + "INTERVAL=1;COUNT=" + recurrence.Duration.ToString() + "\r\n";
                            break;
                        case RecType.Weekly:
                            Weekly weeklyRecurrence = recurrence.WeeklyRecurrence;
                            strReccurring += "RRULE:FREQ=WEEKLY;";

                            strReccurring = strReccurring + "INTERVAL=" + weeklyRecurrence.Interval
                                                           + ";COUNT=" + weeklyRecurrence.Occurrence.ToString();

                            // BYDAY and WKST=SU are added only when WeekDays is non-empty. For
                            // example, "1;3;5" becomes "BYDAY=MO,WE,FR;WKST=SU" once the trailing
                            // comma from getWeekDays is trimmed.
                            if (!string.IsNullOrEmpty(weeklyRecurrence.WeekDays))
                            {
                                strReccurring += ";BYDAY=";
                                strWeekDays = getWeekDays(weeklyRecurrence.WeekDays);
                                strReccurring += strWeekDays;
                                strReccurring = strReccurring.TrimEnd(',');
                                strReccurring += ";WKST=SU";
                            }
                            strReccurring += "\r\n";
                            break;
                        case RecType.Monthly:
                            Monthly monthlyRecurrence = recurrence.MonthlyRecurrence;
                            strReccurring += "RRULE:FREQ=MONTHLY;";

                            strReccurring = strReccurring + "INTERVAL=" + monthlyRecurrence.Interval
                                                           + ";COUNT=" + monthlyRecurrence.Occurrence;
                            // With no Week_Day, the rule repeats on DayOfMonth; otherwise Week_Day
                            // is read as position, dot, weekday.
                            if (string.IsNullOrEmpty(monthlyRecurrence.Week_Day))
                            {
                                strReccurring += ";BYMONTHDAY=" + monthlyRecurrence.DayOfMonth;
                            }
                            else
                            {
                                // The part after the dot is a weekday from 1 (MO) to 7 (SU),
                                // unlike getWeekDays, where 0 is SU. For example, "2.3" gives
                                // ";BYDAY=WE;BYSETPOS=2". A value without a dot throws here, and
                                // the outer catch keeps the partial rule.
                                string[] arrSplit = monthlyRecurrence.Week_Day.Split('.');
                                string strWeekDay = arrSplit[1];
                                switch (Convert.ToInt32(strWeekDay))
                                {
                                    case 1:
                                        strReccurring += ";BYDAY=MO";
                                        break;
                                    case 2:
                                        strReccurring += ";BYDAY=TU";
                                        break;
                                    case 3:
                                        strReccurring += ";BYDAY=WE";
                                        break;
                                    case 4:
                                        strReccurring += ";BYDAY=TH";
                                        break;
                                    case 5:
                                        strReccurring += ";BYDAY=FR";
                                        break;
                                    case 6:
                                        strReccurring += ";BYDAY=SA";
                                        break;
                                    case 7:
                                        strReccurring += ";BYDAY=SU";
                                        break;
                                }
                                // An empty position part leaves out BYSETPOS, so the rule matches
                                // every such weekday in the month.
                                if (!string.IsNullOrEmpty(arrSplit[0]))
                                {
                                    strReccurring += ";BYSETPOS=" + arrSplit[0];
                                }
                            }
                            strReccurring += "\r\n";
                            break;
                        case RecType.Yearly:
                            Yearly yearlyRec = recurrence.YearlyRecurrence;
                            strReccurring += "RRULE:FREQ=YEARLY;";
                            // Rules of the Day subtype add no COUNT or INTERVAL, only BYDAY,
                            // BYMONTH and BYSETPOS.
                            if (yearlyRec.RecSubType == RecSubType.Day)
                            {
                                string strOccurrance = null;
                                string strDay = null;
                                int iMonth = Convert.ToInt16(yearlyRec.MonthOfYearEnum);
                                int nWeek = Convert.ToInt16(yearlyRec.WeekEnum);
                                // A week number above 4 becomes -1, the last such weekday in the
                                // month. For example, a WeekEnum value of 5 with Monday and month
                                // 11 gives "BYDAY=MO;BYMONTH=11;BYSETPOS=-1".
                                if (nWeek > 4)
                                {
                                    nWeek = -1;
                                }
                                // getWeekDaysText ends its text with a semicolon, so BYMONTH can
                                // follow it directly; an unmatched value returns null and adds
                                // nothing.
                                strReccurring += getWeekDaysText(yearlyRec.WeekDaysEnum);
                                strReccurring = strReccurring + "BYMONTH=" + iMonth + ";";
                                strReccurring += "BYSETPOS=" + nWeek + "\r\n";

                            }
                            else
                            {
                                // Any other yearly subtype writes only COUNT and INTERVAL, so the
                                // month and day come from the event's DTSTART.
                                strReccurring = strReccurring + "COUNT=" + yearlyRec.Occurrence.ToString()
                                    + ";INTERVAL=" + yearlyRec.Interval + "\r\n";
                            }
                            break;
                    }

                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS  -> getBodyData() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Stack Strace : " + Ex.StackTrace);
            }

            return strReccurring;
        }

        /// <summary>
        /// Gets the weekdays text
        /// </summary>
        /// <param name="p_objWeekdays"></param>
        /// <returns></returns>
        private string getWeekDaysText(WeekDays p_objWeekdays)
        {
            // Maps a WeekDays value, including the all-days, weekdays and weekend groups, to a
            // complete BYDAY part ending in a semicolon; unmatched values return null.
            string recWeekDays = null;
            METHOD_NAME = "getWeekDaysText";

            try
            {
                switch (p_objWeekdays)
                {
                    case WeekDays.AllDays:
                        recWeekDays = "BYDAY=SU,MO,TU,WE,TH,FR,SA;";
                        break;
                    case WeekDays.WeekDays:
                        recWeekDays = "BYDAY=MO,TU,WE,TH,FR;";
                        break;
                    case WeekDays.WeekEndDays:
                        recWeekDays = "BYDAY=SU,SA;";
                        break;
                    case WeekDays.Sunday:
                        recWeekDays = "BYDAY=SU;";
                        break;
                    case WeekDays.Monday:
                        recWeekDays = "BYDAY=MO;";
                        break;
                    case WeekDays.Tuesday:
                        recWeekDays = "BYDAY=TU;";
                        break;
                    case WeekDays.Wednesday:
                        recWeekDays = "BYDAY=WE;";
                        break;
                    case WeekDays.Thursday:
                        recWeekDays = "BYDAY=TH;";
                        break;
                    case WeekDays.Friday:
                        recWeekDays = "BYDAY=FR;";
                        break;
                    case WeekDays.Saturday:
                        recWeekDays = "BYDAY=SA;";
                        break;
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS  -> getBodyData() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Stack Strace : " + Ex.StackTrace);
            }

            return recWeekDays;
        }

        /// <param name="p_WeekDays"></param>
        /// <returns></returns>
        private string getWeekDays(string p_WeekDays)
        {
            // Turns a semicolon list of day numbers into BYDAY codes, with 0 as SU through 6 as
            // SA, each followed by a comma. For example, "1;3;5" gives "MO,WE,FR,". Empty entries
            // are dropped, and numbers outside 0 to 6 are skipped.
            METHOD_NAME = "getWeekDays";
            string recWeekDays = null;
            try
            {
                string[] arrString = { ";" };
                string[] strSplit = p_WeekDays.Split(arrString, StringSplitOptions.RemoveEmptyEntries);
                if (strSplit != null)
                {
                    int length = strSplit.Length;
                    for (int i = 0; i < length; i++)
                    {
                        // A non-numeric entry throws FormatException. The catch logs it, and only
                        // the days converted before it are returned.
                        switch (Convert.ToInt32(strSplit[i]))
                        {
                            case 1:
                                recWeekDays += "MO,";
                                break;
                            case 2:
                                recWeekDays += "TU,";
                                break;
                            case 3:
                                recWeekDays += "WE,";
                                break;
                            case 4:
                                recWeekDays += "TH,";
                                break;
                            case 5:
                                recWeekDays += "FR,";
                                break;
                            case 6:
                                recWeekDays += "SA,";
                                break;
                            case 0:
                                recWeekDays += "SU,";
                                break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "ConvertToICS  -> getBodyData() : " + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, " Stack Strace : " + Ex.StackTrace);
            }
            return recWeekDays;
        }

        /// <summary>
        /// Gets the Chair data for the Appointment
        /// </summary>
        /// <returns></returns>
        private string getChairData()
        {
            // The Organizer text serves as both the display name and the mailto address; an empty
            // organizer returns an empty string and no ORGANIZER line.
            METHOD_NAME = "getChairData";
            string chairData = m_objAppoitment.Organizer;
            string strOrganaizer = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(chairData))
                {
                    try
                    {
                        strOrganaizer = strOrganaizer + "ORGANIZER;CN=" + chairData + ":mailto:" + chairData + "\r\n";
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Message::" + Ex.Message);
                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Trace::" + Ex.StackTrace);
                    }
                }

            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Message::" + Ex.Message);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Trace::" + Ex.StackTrace);
            }

            return strOrganaizer;
        }

        /// <summary>
        /// Gets the Attendee data for the Appointment
        /// </summary>
        /// <returns></returns>
        private string getAttendeeData()
        {
            // Builds one ATTENDEE line for each semicolon-separated entry of To, CC and BCC, in
            // that order, each entry used as both name and address. Only CC lines carry
            // ROLE=OPT-PARTICIPANT.
            METHOD_NAME = "getAttendeeData";
            string strAttendeesCollection = string.Empty;
            string strTemp = null;
            strTemp = string.Empty;

            #region TO Recepients
            if (!string.IsNullOrEmpty(m_objAppoitment.To))
            {
                try
                {
                    strAttendeesCollection = m_objAppoitment.To;
                    string strName = null;
                    // Entries are not trimmed and empty ones are kept. "a;b;" gives three lines,
                    // the last with an empty name and address, and "a; b" gives a name with a
                    // leading space.
                    string[] Parts = strAttendeesCollection.Split(';');
                    foreach (string part in Parts)
                    {
                        strName = strName + "ATTENDEE;CN=" + part + ";RSVP=TRUE:mailto:" + part + "\r\n";
                    }
                    strTemp = strName;
                    strName = null;
                    Parts = null;
                }
                catch (Exception Ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Message::" + Ex.Message);
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Trace::" + Ex.StackTrace);
                }

            }
            #endregion

            #region CC Recipients
            // Each recipient group has its own try, so a failure in one group is logged and the
            // lines from the other groups are still returned.
            if (!string.IsNullOrEmpty(m_objAppoitment.CC))
            {
                strAttendeesCollection = string.Empty;
                string strCCNames = null;
                try
                {
                    strAttendeesCollection = m_objAppoitment.CC;
                    strCCNames = null;
                    string[] PartsCC = strAttendeesCollection.Split(';');
                    foreach (string part in PartsCC)
                    {
                        strCCNames = strCCNames + "ATTENDEE;CN=" + part
                                + ";ROLE=OPT-PARTICIPANT;RSVP=TRUE:mailto:" + part + "\r\n";
                    }
                    strTemp = strTemp + strCCNames;
                    strCCNames = null;
                    PartsCC = null;
                }
                catch (Exception Ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Message::" + Ex.Message);
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Trace::" + Ex.StackTrace);
                }
            }
            #endregion

            #region BCC Recipients
            if (!string.IsNullOrEmpty(m_objAppoitment.BCC))
            {
                try
                {
                    strAttendeesCollection = m_objAppoitment.BCC;
                    string strBCCNames = null;
                    string[] PartsBCC = strAttendeesCollection.Split(';');
                    foreach (string part in PartsBCC)
                    {
                        strBCCNames = strBCCNames + "ATTENDEE;CN=" + part + ";RSVP=TRUE:mailto:" + part + "\r\n";
                    }
                    strTemp += strBCCNames;
                    strBCCNames = null;
                    PartsBCC = null;
                }
                catch (Exception Ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Message::" + Ex.Message);
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Stack Trace::" + Ex.StackTrace);
                }
            }
            #endregion

            return strTemp;
        }

        /// <returns></returns>
        private string getAttchmentData()
        {
            // Writes each attachment as one unfolded line: ATTACH with BASE64 encoding, the file
            // name part of FileName, then the whole AsArray content in base64.
            METHOD_NAME = "getAttchmentData";
            string strAttachment = string.Empty;
            if (this.m_objAppoitment.Attachments != null)
            {
                int iAttachmentCnt = m_objAppoitment.Attachments.Count;
                if (iAttachmentCnt != 0)
                {
                    // Message item attachment.
                    try
                    {
                        for (int i = 0; i < iAttachmentCnt; i++)
                        {
                            // Each attachment has its own try, so a failing one is logged and the
                            // loop goes on with the next index.
                            try
                            {
                                // FileInfo is used here only to take the name after the last path
                                // separator; the bytes come from AsArray, not from disk.
                                FileInfo fi = new FileInfo(m_objAppoitment.Attachments[i].FileName);

                                if (fi != null)
                                {
                                    strAttachment += "ATTACH;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + fi.Name + "\":";
                                    byte[] content = m_objAppoitment.Attachments[i].AsArray;
                                    strAttachment += Convert.ToBase64String(content);
                                    strAttachment += "\r\n";
                                }
                            }
                            catch (Exception Ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, Ex);
                    }
                }
            }

            return strAttachment;
        }
    }//end of class
}//end of namespace
