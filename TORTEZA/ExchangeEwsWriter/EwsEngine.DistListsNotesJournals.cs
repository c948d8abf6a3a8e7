/*
 * Converts the program's own distribution list, note and journal items into Independentsoft EWS
 * DistributionList, Note and Journal objects. It also supplies helpers that map a yearly task
 * month, turn a semicolon-separated weekday string into EWS day values, look up a server time zone
 * by name, and convert RTF to HTML. The three item converters handle an RTF body the same way:
 * MailManipulator's Aspose routine runs first, then ConvertRtfToHtml if that yields nothing, and
 * finally a WinForms RichTextBox reduces the RTF to plain text. Text fields are cleaned with the
 * class's regEx, either with replacement or with an empty string, and errors go to m_objLogFile.
 * Each converter catches exceptions inside its body, logs them and returns the object as filled up
 * to the failing step, so the caller may receive a partial item.
 */
using System;
using Independentsoft.Exchange;
using Logger;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;
using System.Text;
using TORTEZA.MessagingHelper;
using System.Collections;
using System.Runtime.CompilerServices;
using DayOfWeek = Independentsoft.Exchange.DayOfWeek;
using Recurrence = TORTEZA.SysMessagingItems.Recurrence;


namespace TORTEZA.ExchangeEwsWriter
{
    partial class EwsEngine
    {
        #region Private Methods

        /// <summary>
        /// Translates the task's yearly-recurrence month into the EWS Month value, one case per
        /// month. If the month enum holds no listed value, p_month comes back unchanged, so the
        /// caller's argument acts as the default. Nothing here guards ObjectRecurrence or
        /// YearlyRecurrence against null, and the method has no try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Month setMonthForTask(TaskItem p_sysTaskItem, Month p_month)
        {
            switch (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.MonthOfYearEnum)
            {
                case Months.April:
                    p_month = Month.April;
                    break;
                case Months.August:
                    p_month = Month.August;
                    break;
                case Months.December:
                    p_month = Month.December;
                    break;
                case Months.February:
                    p_month = Month.Febuary;
                    break;
                case Months.January:
                    p_month = Month.January;
                    break;
                case Months.July:
                    p_month = Month.July;
                    break;
                case Months.June:
                    p_month = Month.June;
                    break;
                case Months.March:
                    p_month = Month.March;
                    break;
                case Months.May:
                    p_month = Month.May;
                    break;
                case Months.November:
                    p_month = Month.November;
                    break;
                case Months.October:
                    p_month = Month.October;
                    break;
                case Months.September:
                    p_month = Month.September;
                    break;
            }
            return p_month;
        }

        /// <summary>
        /// Builds the EWS day list for a recurrence from a semicolon-separated string; empty
        /// entries are dropped by the split, so "1;;3" gives two tokens. Yearly patterns collapse
        /// by token count alone: seven tokens give AllDay, five give Weekday and two give Weekend,
        /// whichever days are listed, so "1;2;3;4;5" and "0;2;3;4;6" both become Weekday. Any
        /// exception, such as one from a null string or recurrence, is logged and the list built so
        /// far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<DayOfWeek> getWeekDays(string p_WeekDays, Recurrence p_recurrence)
        {
            IList<DayOfWeek> daysList = new List<DayOfWeek>();
            try
            {
                string[] _ListOfDays = p_WeekDays.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (_ListOfDays != null)
                {
                    int p_Length = _ListOfDays.Length;
                    if (p_recurrence.m_RecurrencePattern == RecType.YEARLY) //Yearly Recurrence
                    {
                        if (p_Length == 7)
                        {
                            daysList.Add(DayOfWeek.AllDay);
                            return daysList;
                        }
                        else if (p_Length == 5)
                        {
                            daysList.Add(DayOfWeek.Weekday);
                            return daysList;
                        }
                        else if (p_Length == 2)
                        {
                            daysList.Add(DayOfWeek.Weekend);
                            return daysList;
                        }
                    }
                    else
                    {
                        // Non-yearly patterns map each token on its own, in input order, and
                        // return here. Example: "1;3;5" gives Monday, Wednesday, Friday.
                        for (int l_StrCount = 0; l_StrCount < p_Length; l_StrCount++)
                        {
                            string p_WeekValue = _ListOfDays[l_StrCount].ToString();
                            // A token with a prefix is cut to the text after its first dot, so
                            // "2.Tuesday" becomes "Tuesday" and "x.3" becomes "3". Only the first
                            // dot counts, so "a.b.Friday" becomes "b.Friday" and matches nothing.
                            if (p_WeekValue.Contains("."))
                            {
                                p_WeekValue = p_WeekValue.Substring(p_WeekValue.IndexOf(".") + 1);
                            }
                            // Numbers follow the scheme 0 = Sunday through 6 = Saturday, with 8
                            // standing for all days. Day names are matched case-sensitively, and
                            // any token not listed, such as "7" or "monday", is skipped without a
                            // log entry.
                            switch (p_WeekValue)
                            {
                                case "1":
                                case "Monday":
                                    daysList.Add(DayOfWeek.Monday);
                                    break;
                                case "2":
                                case "Tuesday":
                                    daysList.Add(DayOfWeek.Tuesday);
                                    break;
                                case "3":
                                case "Wednesday":
                                    daysList.Add(DayOfWeek.Wednesday);
                                    break;
                                case "4":
                                case "Thursday":
                                    daysList.Add(DayOfWeek.Thrusday);
                                    break;
                                case "5":
                                case "Friday":
                                    daysList.Add(DayOfWeek.Friday);
                                    break;
                                case "6":
                                case "Saturday":
                                    daysList.Add(DayOfWeek.Saturday);
                                    break;
                                case "0":
                                case "Sunday":
                                    daysList.Add(DayOfWeek.Sunday);
                                    break;
                                case "8":
                                case "AllDay":
                                    daysList.Add(DayOfWeek.AllDay);
                                    break;
                                // Only this non-yearly switch accepts the name WeekendDays; the
                                // yearly switch below has no such case.
                                case "WeekendDays":
                                    daysList.Add(DayOfWeek.Weekend);
                                    break;
                            }
                        }
                        return daysList;
                    }
                    // Reached only for yearly strings whose token count is not 7, 5 or 2, for
                    // example a single "3" or a list of three days.
                    if (_ListOfDays.Length == 5)
                    {
                        daysList.Add(DayOfWeek.Weekday);
                    }
                    else if (_ListOfDays.Length == 2 && -1 != Array.IndexOf(_ListOfDays,
          Convert.ToString(0)) && -1 != Array.IndexOf(_ListOfDays, Convert.ToString(6)))
                    {
                        daysList.Add(DayOfWeek.Weekend);
                    }
                    else
                    {
                        for (int l_StrCount = 0; l_StrCount < p_Length; l_StrCount++)
                        {
                            // Unlike the non-yearly loop, tokens here are matched as they stand,
                            // without cutting at a dot, so "1.Monday" adds nothing while a yearly
                            // "3" gives Wednesday.
                            switch (_ListOfDays[l_StrCount].ToString())
                            {
                                case "1":
                                case "Monday":
                                    daysList.Add(DayOfWeek.Monday);
                                    break;
                                case "2":
                                case "Tuesday":
                                    daysList.Add(DayOfWeek.Tuesday);
                                    break;
                                case "3":
                                case "Wednesday":
                                    daysList.Add(DayOfWeek.Wednesday);
                                    break;
                                case "4":
                                case "Thursday":
                                    daysList.Add(DayOfWeek.Thrusday);
                                    break;
                                case "5":
                                case "Friday":
                                    daysList.Add(DayOfWeek.Friday);
                                    break;
                                case "6":
                                case "Saturday":
                                    daysList.Add(DayOfWeek.Saturday);
                                    break;
                                case "0":
                                case "Sunday":
                                    daysList.Add(DayOfWeek.Sunday);
                                    break;
                                case "8":
                                case "AllDay":
                                    daysList.Add(DayOfWeek.AllDay);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getWeekDays", "ConvertToICS  -> getBodyData() : " + ex.Message);
                m_objLogFile.LogError("EwsEngine", "getWeekDays", " Stack Strace : " + ex.StackTrace);
            }
            // Also reached after a caught exception, returning whatever was added before it.
            return daysList;
        }

        /// <summary>
        /// Looks up an EWS time zone whose Name contains the given name, after the name has been
        /// cleaned with regEx and trimmed. Any name containing "Greenwich" is searched as "London",
        /// so "(UTC) Greenwich Mean Time" matches the first server zone whose name includes London.
        /// String.Contains is case-sensitive, and the first match in server order wins. Returns
        /// null when no zone matches or when every fetch attempt fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TimeZoneDefinition GetTimeZone(Service service, string name)
        {
            name = regEx.Replace(name, replacement);
            name = name.Trim();
            if (name.Contains("Greenwich"))
            {
                name = "London";
            }
            try
            {
                // Makes up to three attempts. An exception from GetServerTimeZones or from the
                // scan is swallowed and the loop tries again, while a completed scan without a
                // match breaks out at once, so a missing zone costs only one request.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        GetServerTimeZonesResponse response = service.GetServerTimeZones();
                        foreach (TimeZoneDefinition item in response.TimeZoneDefinitions)
                        {
                            // Every zone examined is written to the debug log, which shows the
                            // server's zone names when a lookup returns null.
                            m_objLogFile.LogDebug("EwsEngine Time zone : " + item.Name);
                            if (item.Name.Contains(name))
                            {
                                return item;
                            }
                        }
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Converts RTF text to HTML with the Itenso RTF library, converting the whole document
        /// (scope All). NUL characters are removed before parsing. On any exception p_Exception
        /// becomes true, the error is logged and null is returned; otherwise p_Exception stays
        /// false. Callers in this file treat an empty result the same as a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ConvertRtfToHtml(string RtfScript, out bool p_Exception)
        {
            Itenso.Rtf.IRtfDocument objRtfDocument = null;
            Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings objRtfHtmlConvertSettings = null;
            Itenso.Rtf.Converter.Html.RtfHtmlConverter objRtfHtmlConverter = null;
            string RtfToHtml = null;
            p_Exception = false;
            try
            {
                if (!string.IsNullOrEmpty(RtfScript))
                {
                    RtfScript = RtfScript.Replace("\0", "");
                }
                objRtfDocument = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(RtfScript);
                objRtfHtmlConvertSettings = new Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings();
                objRtfHtmlConvertSettings.ConvertScope = Itenso.Rtf.Converter.Html.RtfHtmlConvertScope.All;
                objRtfHtmlConverter = new Itenso.Rtf.Converter.Html.RtfHtmlConverter(objRtfDocument, objRtfHtmlConvertSettings);
                RtfToHtml = objRtfHtmlConverter.Convert();
            }
            catch (Exception ex)
            {
                p_Exception = true;
                m_objLogFile.LogError("EwsEngine->", "ConvertRtfToHtml :: ", ex.Message.ToString());
                m_objLogFile.LogError("EwsEngine", "ConvertRtfToHtml", " Stack Strace : " + ex.StackTrace);
            }
            finally
            {
                // Clearing the locals only drops these references; setting RtfScript to null does
                // not touch the caller's string, because the parameter is passed by value.
                objRtfDocument = null;
                objRtfHtmlConvertSettings = null;
                objRtfHtmlConverter = null;
                RtfScript = null;
            }
            return RtfToHtml;
        }

        /// <summary>
        /// Builds an EWS DistributionList from a DistListItem. The body source is chosen in order:
        /// a non-empty HTMLBody, else RTFBody converted to HTML or plain text, else the plain Body
        /// cleaned with regEx. DisplayName is cleaned with replacement, while Subject, member
        /// fields and categories are cleaned with an empty string. Everything runs inside one try,
        /// so an exception, for example from the RichTextBox on invalid RTF, skips all later steps,
        /// including members and categories.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DistributionList convertDistListItemToEwsContactGroup(DistListItem p_sysDistListItem)
        {
            DistributionList ewsDistributionlist = new DistributionList();
            try
            {
                #region DistributionList Name
                if (p_sysDistListItem.DLName != null && p_sysDistListItem.DLName != "")
                {
                    ewsDistributionlist.DisplayName = regEx.Replace(p_sysDistListItem.DLName, replacement);
                }
                #endregion

                if (p_sysDistListItem.HTMLBody != null && p_sysDistListItem.HTMLBody != "")
                {
                    ewsDistributionlist.Body = new Independentsoft.Exchange.Body(p_sysDistListItem.HTMLBody, BodyType.HTML);
                }
                else if (p_sysDistListItem.RTFBody != null && p_sysDistListItem.RTFBody != "")
                {
                    bool p_RtfException = false;
                    MailManipulator _objMailManipulator = new MailManipulator();
                    // The Aspose conversion is tried first; only a null or empty result sends the
                    // RTF on to ConvertRtfToHtml.
                    string RtfToHtml = _objMailManipulator.Convert_RTF_to_HTML_UsingAspose(p_sysDistListItem.RTFBody);
                    if (string.IsNullOrEmpty(RtfToHtml))
                    {
                        p_RtfException = false;
                        RtfToHtml = ConvertRtfToHtml(p_sysDistListItem.RTFBody, out p_RtfException);
                        // An empty result counts as a failure even when ConvertRtfToHtml reported
                        // no exception, so the plain-text path below is taken.
                        if (string.IsNullOrEmpty(RtfToHtml))
                            p_RtfException = true;
                    }
                    if (!p_RtfException && !string.IsNullOrEmpty(RtfToHtml))
                    {
                        ewsDistributionlist.Body = new Independentsoft.Exchange.Body(RtfToHtml, BodyType.HTML);
                    }
                    else
                    {
                        // The RichTextBox parses the RTF, and its Text property gives the content
                        // without formatting, which is stored as a Text body.
                        RichTextBox rtbx = new RichTextBox();
                        rtbx.Rtf = p_sysDistListItem.RTFBody;
                        ewsDistributionlist.Body = new Independentsoft.Exchange.Body(rtbx.Text, BodyType.Text);
                        rtbx.Dispose();
                    }
                }
                else if (p_sysDistListItem.Body != null && p_sysDistListItem.Body != "")
                {
                    ewsDistributionlist.Body = new Independentsoft.Exchange.Body(regEx.Replace(p_sysDistListItem.Body, ""));
                }
                if (p_sysDistListItem.Subject != null && p_sysDistListItem.Subject != "")
                {
                    ewsDistributionlist.Subject = regEx.Replace(p_sysDistListItem.Subject, "");
                }
                #region Member/Entries related properties

                // Each member is handled on its own. A well-formed address becomes a mailbox with
                // the cleaned address and name, where a null name becomes empty. A malformed
                // address is logged and left out. An empty address becomes a fixed placeholder
                // mailbox, so the entry still counts as a member.
                if (p_sysDistListItem.Members != null)
                {
                    foreach (DistListEntry p_sysDistListEntry in p_sysDistListItem.Members)
                    {
                        DistributionListMember ewsDLMember = null;
                        if (!String.IsNullOrEmpty(p_sysDistListEntry.EmailID))
                        {
                            // The pattern anchors the whole string with \A and \Z and ignores
                            // case. It needs a local part, an @ and at least one dot-separated
                            // label before the final domain label, so an address with no dot after
                            // the @ fails.
                            bool Matched = Regex.IsMatch(p_sysDistListEntry.EmailID, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
                            if(Matched)
                            {
                                ewsDLMember = new DistributionListMember(new Mailbox(regEx.Replace(p_sysDistListEntry.EmailID, ""), regEx.Replace(p_sysDistListEntry.Name ?? "", "")));
                            }
                            else
                            {
                                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", "Member email address not valid : " + p_sysDistListEntry.EmailID);
                            }
                        }
                        else
                        {
                            ewsDLMember = new DistributionListMember(new Mailbox("default@default.com"));
                        }
                        if (ewsDLMember != null)
                            ewsDistributionlist.Members.Add(ewsDLMember);
                    }
                }

                #endregion
                #region Categories

                // Categories may be separated by commas or semicolons, and each piece is trimmed
                // and cleaned, so "Red, Blue;Green" gives three categories.
                if (p_sysDistListItem.Categories != null)
                {
                    char[] categoriesSeperator = { ',', ';' };
                    string[] categories = p_sysDistListItem.Categories.Split(categoriesSeperator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string categoryName in categories)
                    {
                        if (!String.IsNullOrEmpty(categoryName))
                        {
                            string item = categoryName.Trim();
                            ewsDistributionlist.Categories.Add((regEx.Replace(item, "")));
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", ex.StackTrace);
            }
            return ewsDistributionlist;
        }

        /// <summary>
        /// Builds an EWS Note from a NoteItem. Unlike the other two converters, the body fields are
        /// not exclusive: Body, HTMLBody and RTFBody are applied in that order and each non-empty
        /// one replaces the one before. RTF therefore wins when present, and the plain text
        /// survives only when neither HTMLBody nor RTFBody is set. Importance, color and flag
        /// status are set only for recognised codes, and one Flag instance carries both the status
        /// and the due date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Note convertNoteItemToEwsNotes(NoteItem p_sysNoteItem)
        {
            Independentsoft.Exchange.Note ewsNote = new Independentsoft.Exchange.Note();
            Independentsoft.Exchange.Flag ewsFlag = new Independentsoft.Exchange.Flag();
            try
            {

                #region body
                if (p_sysNoteItem.Body != null && p_sysNoteItem.Body != "")
                {
                    ewsNote.Body = new Independentsoft.Exchange.Body((regEx.Replace(p_sysNoteItem.Body, "")));
                }
                if (p_sysNoteItem.HTMLBody != null && p_sysNoteItem.HTMLBody != "")
                {
                    ewsNote.Body = new Independentsoft.Exchange.Body((regEx.Replace(p_sysNoteItem.HTMLBody, "")), BodyType.HTML);
                }
                if (p_sysNoteItem.RTFBody != null && p_sysNoteItem.RTFBody != "")
                {
                    bool p_RtfException = false;
                    MailManipulator _objMailManipulator = new MailManipulator();
                    string RtfToHtml = _objMailManipulator.Convert_RTF_to_HTML_UsingAspose(p_sysNoteItem.RTFBody);
                    if (string.IsNullOrEmpty(RtfToHtml))
                    {
                        p_RtfException = false;
                        RtfToHtml = ConvertRtfToHtml(p_sysNoteItem.RTFBody, out p_RtfException);
                        if (string.IsNullOrEmpty(RtfToHtml))
                            p_RtfException = true;
                    }
                    if (!p_RtfException && !string.IsNullOrEmpty(RtfToHtml))
                    {
                        ewsNote.Body = new Independentsoft.Exchange.Body(RtfToHtml, BodyType.HTML);
                    }
                    else
                    {

                        RichTextBox rtbx = new RichTextBox();
                        rtbx.Rtf = p_sysNoteItem.RTFBody;
                        ewsNote.Body = new Independentsoft.Exchange.Body(rtbx.Text, BodyType.Text);
                        rtbx.Dispose();
                    }
                }
                #endregion

                if (p_sysNoteItem.Subject != null && p_sysNoteItem.Subject != "")
                {
                    if (p_sysNoteItem.Subject.Contains("\0"))
                    {
                        ewsNote.Subject = p_sysNoteItem.Subject.Replace("\0", "");
                    }
                    ewsNote.Subject = regEx.Replace(p_sysNoteItem.Subject, "");
                }
                //Importance
                if (p_sysNoteItem.Importance > -2)
                {
                    // Codes follow -1 = Low, 0 = Normal, 1 = High. Values below -1 skip the switch
                    // and values above 1 match no case, so Importance keeps its default in both
                    // cases.
                    switch (p_sysNoteItem.Importance)
                    {
                        case 0: ewsNote.Importance = Importance.Normal; break;
                        case -1: ewsNote.Importance = Importance.Low; break;
                        case 1: ewsNote.Importance = Importance.High; break;
                    }
                }

                #region Categories
                // Note categories are split on semicolons only, so "Red,Blue" stays one category;
                // each piece is trimmed and blank pieces are dropped before cleaning.
                if (p_sysNoteItem.Categories != null)
                {
                    string CategoryValue = p_sysNoteItem.Categories;
                    string[] categories = CategoryValue.Split(';');
                    foreach (string categoryName in categories)
                    {
                        string item = categoryName.Trim();
                        if (item != "")
                        {
                            ewsNote.Categories.Add(regEx.Replace(item, ""));
                        }
                    }
                }
                #endregion

                //COLOR_YELLOW = 0, COLOR_BLUE = 1, COLOR_GREEN = 2
                //COLOR_PINK = 3, COLOR_ORANGE = 4, COLOR_PURPLE = 5
                int color = p_sysNoteItem.Color;
                // Codes outside 0 to 5 match no case and leave Color unset.
                switch (color)
                {
                    case 0: ewsNote.Color = NoteColor.Yellow; break;
                    case 1: ewsNote.Color = NoteColor.Blue; break;
                    case 2: ewsNote.Color = NoteColor.Green; break;
                    case 3: ewsNote.Color = NoteColor.Pink; break;
                    case 4: ewsNote.Color = NoteColor.Orange; break;
                    case 5: ewsNote.Color = NoteColor.Pink; break;
                }

                #region FlagStatus

                // Status code 1 gives Completed, 2 gives Marked, and any other positive value
                // gives NoFlag. Zero or a negative value leaves the note without a flag unless a
                // due date is set below.
                if (p_sysNoteItem.FlagStatus > 0)
                {
                    switch (p_sysNoteItem.FlagStatus)
                    {
                        case 1:
                            ewsFlag.Status = FlagStatus.Completed;
                            break;
                        case 2:
                            ewsFlag.Status = FlagStatus.Marked;
                            break;
                        default:
                            ewsFlag.Status = FlagStatus.NoFlag;
                            break;
                    }
                    ewsNote.Flag = ewsFlag;
                }
                #endregion

                // Uses the same Flag object as the status block, so a note with both gets one flag
                // carrying status and due date. A due date alone still attaches a flag, with no
                // status assigned here.
                if (p_sysNoteItem.FlagDueBy > DateTime.MinValue)
                {
                    ewsFlag.DueDate = p_sysNoteItem.FlagDueBy;
                    ewsNote.Flag = ewsFlag;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "convertNoteItemToEwsNotes", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertNoteItemToEwsNotes", ex.StackTrace);
            }
            return ewsNote;
        }

        /// <summary>
        /// Builds an EWS Journal from a JournalItem, choosing the body in the same HTML, then RTF,
        /// then plain order as the distribution-list converter. Most text fields are cleaned with
        /// regEx and replacement, while Body is cleaned with an empty string and TypeDescription
        /// and Contacts are copied as they are. A single try covers every step, so an exception
        /// ends the conversion at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Journal convertJournalItemToEwsJournal(JournalItem p_sysJournalItem)
        {
            Journal ewsJournal = new Journal();
            Reminder ewsReminder = new Reminder();
            Independentsoft.Exchange.Flag ewsFlag = new Independentsoft.Exchange.Flag();
            try
            {

                #region body
                if (p_sysJournalItem.HTMLBody != null && p_sysJournalItem.HTMLBody != "")
                {
                    ewsJournal.Body = new Independentsoft.Exchange.Body(p_sysJournalItem.HTMLBody, BodyType.HTML);
                }
                else if (p_sysJournalItem.RTFBody != null && p_sysJournalItem.RTFBody != "")
                {
                    bool p_RtfException = false;
                    MailManipulator _objMailManipulator = new MailManipulator();
                    // Same three-stage RTF fallback as in convertDistListItemToEwsContactGroup.
                    string RtfToHtml = _objMailManipulator.Convert_RTF_to_HTML_UsingAspose(p_sysJournalItem.RTFBody);
                    if (string.IsNullOrEmpty(RtfToHtml))
                    {
                        p_RtfException = false;
                        RtfToHtml = ConvertRtfToHtml(p_sysJournalItem.RTFBody, out p_RtfException);
                        if (string.IsNullOrEmpty(RtfToHtml))
                            p_RtfException = true;
                    }
                    if (!p_RtfException && !string.IsNullOrEmpty(RtfToHtml))
                    {
                        ewsJournal.Body = new Independentsoft.Exchange.Body(RtfToHtml, BodyType.HTML);
                    }
                    else
                    {
                        RichTextBox rtbx = new RichTextBox();
                        rtbx.Rtf = p_sysJournalItem.RTFBody;
                        ewsJournal.Body = new Independentsoft.Exchange.Body(rtbx.Text, BodyType.Text);
                        rtbx.Dispose();
                    }

                }
                else if (p_sysJournalItem.Body != null && p_sysJournalItem.Body != "")
                {
                    ewsJournal.Body = new Independentsoft.Exchange.Body(regEx.Replace(p_sysJournalItem.Body, ""));
                }

                #endregion
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    ewsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);

                }

                #region Related Properties

                if (p_sysJournalItem.Companies != null && p_sysJournalItem.Companies != "")
                {
                    // Companies are split on colons, not on semicolons or commas, so "A: B" gives
                    // "A" and "B" after trimming; empty pieces are dropped.
                    string[] companies = p_sysJournalItem.Companies.Split(new Char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string companyName in companies)
                    {
                        ewsJournal.Companies.Add(regEx.Replace(companyName.Trim(), replacement));
                    }
                }

                if (p_sysJournalItem.Subject != null && p_sysJournalItem.Subject != "")
                {
                    ewsJournal.Subject = p_sysJournalItem.Subject;
                    ewsJournal.Subject = regEx.Replace(ewsJournal.Subject, replacement);
                }
                #endregion
                #region Date/ Section Properties

                // Zero counts as a valid duration here; only negative values are left unassigned.
                if (p_sysJournalItem.Duration >= 0)
                {
                    ewsJournal.Duration = p_sysJournalItem.Duration;
                }
                if (p_sysJournalItem.Start > DateTime.MinValue)
                {
                    ewsJournal.StartTime = p_sysJournalItem.Start;
                }

                // Without an end time, the end is derived from the start and the duration, so
                // Start 10:00 with Duration 45 and no End gives EndTime 10:45. Both this check and
                // the start check treat DateTime.MinValue as not set.
                if (p_sysJournalItem.End > DateTime.MinValue)
                {
                    ewsJournal.EndTime = p_sysJournalItem.End;
                }
                else
                {
                    ewsJournal.EndTime = ewsJournal.StartTime.AddMinutes(p_sysJournalItem.Duration);
                }

                #endregion
                #region Private
                // The flag is always written, so a non-private item is sent explicitly as not
                // private.
                if (p_sysJournalItem.Private == true)
                {
                    ewsJournal.IsPrivate = true;
                }
                else
                {
                    ewsJournal.IsPrivate = false;
                }
                #endregion
                #region Reminder
                // The reminder is switched on only when the source has it set. The lead time is
                // copied only when it is above zero, so a zero lead time keeps the library's
                // default.
                if (p_sysJournalItem.ReminderSet == true)
                {
                    ewsJournal.ReminderIsSet = true;
                    if (p_sysJournalItem.ReminderMinutesBeforeStart > 0)
                    {
                        ewsJournal.ReminderMinutesBeforeStart = p_sysJournalItem.ReminderMinutesBeforeStart;
                    }
                }

                #endregion
                #region FlagStatus

                // Same status code mapping as for notes; the Flag object is shared with the
                // due-date step below.
                if (p_sysJournalItem.FlagStatus > 0)
                {
                    switch (p_sysJournalItem.FlagStatus)
                    {
                        case 1:
                            ewsFlag.Status = FlagStatus.Completed;
                            break;
                        case 2:
                            ewsFlag.Status = FlagStatus.Marked;
                            break;
                        default:
                            ewsFlag.Status = FlagStatus.NoFlag;
                            break;
                    }
                    ewsJournal.Flag = ewsFlag;
                }
                #endregion

                if (p_sysJournalItem.FlagDueBy > DateTime.MinValue)
                {
                    ewsFlag.DueDate = p_sysJournalItem.FlagDueBy;
                    ewsJournal.Flag = ewsFlag;
                }
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    ewsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);

                }

                // TypeDescription is copied without cleaning; when it is empty, the Type block
                // further down fills it in.
                if (p_sysJournalItem.TypeDescription != null && p_sysJournalItem.TypeDescription != "")
                {
                    ewsJournal.TypeDescription = p_sysJournalItem.TypeDescription;
                }

                // Contact

                if (p_sysJournalItem.Contacts != null)
                {
                    // A string without semicolons is added whole and untrimmed, even when it is
                    // empty. Otherwise it is split on semicolons, empty pieces are dropped and
                    // each name is trimmed, so "A; B;" gives "A" and "B".
                    if (!(p_sysJournalItem.Contacts.Contains(";")))
                    {
                        ewsJournal.Contacts.Add(p_sysJournalItem.Contacts);
                    }
                    else
                    {
                        foreach (string contactName in p_sysJournalItem.Contacts.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                            ewsJournal.Contacts.Add(contactName.Trim());
                    }
                }

                //# Type
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    ewsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);
                    // Runs after TypeDescription has been copied, so the description falls back to
                    // the cleaned Type only when the source gave none.
                    if (string.IsNullOrEmpty(ewsJournal.TypeDescription))
                        ewsJournal.TypeDescription = ewsJournal.Type;
                }

                #region Categories

                // Categories are split on commas and semicolons, trimmed and stripped of blanks,
                // then cleaned with replacement rather than with the empty string the note and
                // distribution-list converters use.
                if (p_sysJournalItem.Categories != null)
                {
                    char[] categoriesSeperator = { ',', ';' };
                    string[] categories = p_sysJournalItem.Categories.Split(categoriesSeperator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string categoryName in categories)
                    {
                        String item = categoryName.Trim();
                        if (item != "")
                        {
                            item = regEx.Replace(item, replacement);
                            ewsJournal.Categories.Add(item);
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "convertJournalItemToEwsJournal", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertJournalItemToEwsJournal", ex.StackTrace);
            }
            // Returned even after a caught exception, holding only the fields assigned before it.
            return ewsJournal;
        }
        #endregion
    }
}
