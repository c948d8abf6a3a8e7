/*
 * Converts a TaskItem into an EWS task, including its recurrence, and saves any EWS item into a
 * mailbox folder, then uploads the item's attachments. convertTaskItemToEwsTask copies each field
 * that holds a value and calls setRecurrenceForTask for recurring items. saveItem calls CreateItem
 * inside a bounded retry loop and, on some service errors, creates the item in a standard folder
 * and moves it to the target. Once an item id exists, saveItem resets m_RetryCount to 1 and calls
 * addAttachments, which uses that counter to allow one recursive retry after a server-busy error.
 * Failures are logged to m_objLogFile and swallowed, so callers get a partly filled object or
 * false.
 */
#region using

using System;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using Independentsoft.Exchange;
using Folder = Independentsoft.Exchange.Folder;
using System.Net.Mail;
using System.Collections.Generic;
using TORTEZA.ADExchangeManager;
using System.Threading;
using TORTEZA.MessagingHelper;
using Itenso.Rtf.Converter.Html;
using Itenso.Rtf.Interpreter;

#endregion using

namespace TORTEZA.ExchangeEwsWriter
{
	partial class EwsEngine
	{
		/// <summary>
		/// Builds a new EWS Task from p_sysTaskItem field by field. A field is copied only when it
		/// holds a real value (a date other than MinValue, a non-empty string, a positive number);
		/// otherwise the EWS default stays. Any exception stops the copying at that point, is
		/// logged, and the partly filled task is still returned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Independentsoft.Exchange.Task convertTaskItemToEwsTask(TaskItem p_sysTaskItem)
		{
			Independentsoft.Exchange.Task l_ewsTask = new Independentsoft.Exchange.Task();

			TaskRecurrence l_TaskRecurrence = new TaskRecurrence();
			Reminder tsReminder = new Reminder();

			PropertyName CalReminderPropertyName = new PropertyName("ReminderTime", StandardPropertySet.PublicStrings, MapiPropertyType.SystemTime);

			try
			{
				#region Commond dates
				// DateTime.MinValue marks an unset date in the source item, so such dates are
				// never sent.
				if (p_sysTaskItem.CommonEnd != DateTime.MinValue)
				{
					l_ewsTask.CommonEndDate = p_sysTaskItem.CommonEnd;
				}
				if (p_sysTaskItem.CommonStart != DateTime.MinValue)
				{
					l_ewsTask.CommonStartDate = p_sysTaskItem.CommonStart;
				}
				#endregion Commond dates

				#region Commond properties
				if (p_sysTaskItem.Companies != null && p_sysTaskItem.Companies != "")
				{
					// Companies is added as one entry after the regEx replacement; it is not split
					// into several companies.
					l_ewsTask.Companies.Add(regEx.Replace(p_sysTaskItem.Companies, replacement));
				}

                // Only one body source is used, in this order: HTML, then RTF, then plain Body.
                // The first non-empty one wins even if a later one also has text.
                if (p_sysTaskItem.HTMLBody != null && p_sysTaskItem.HTMLBody != "")
                {
                    l_ewsTask.Body = new Body(p_sysTaskItem.HTMLBody, BodyType.HTML);
                }
                else if (p_sysTaskItem.RTFBody != null && p_sysTaskItem.RTFBody != "")
                {

                    bool l_IsRtfConversionFailed = false;
                    MailManipulator l_clsMailManipulator = new MailManipulator();
                    // RTF is converted to HTML in up to two steps: MailManipulator first, then
                    // ConvertRtfToHtml if the first returns nothing. If neither gives text, the
                    // RTF is flattened to plain text below.
                    string l_strBody = l_clsMailManipulator.Convert_RTF_to_HTML_UsingAspose(p_sysTaskItem.RTFBody);


                    if (string.IsNullOrEmpty(l_strBody))
                    {
                        l_IsRtfConversionFailed = false;

                        l_strBody = this.ConvertRtfToHtml(p_sysTaskItem.RTFBody, out l_IsRtfConversionFailed);

                        if (string.IsNullOrEmpty(l_strBody))
                        {
                            l_IsRtfConversionFailed = true;
                        }
                    }
                    // HTML is used only when no failure was reported and the converted text is
                    // non-empty.
                    if (l_IsRtfConversionFailed == false && !string.IsNullOrEmpty(l_strBody))
                    {
                        l_ewsTask.Body = new Body(l_strBody, BodyType.HTML);
                    }
                    else
                    {
                        //RTF To Plain Text
                        RichTextBox l_rtfBox = new RichTextBox();
                        // The RichTextBox parses the RTF, and its Text property yields the plain
                        // text without formatting codes.
                        l_rtfBox.Rtf = p_sysTaskItem.RTFBody;
                        // Each character listed in m_strInvalidCharacters becomes a space, so the
                        // text length stays the same.
                        foreach (char ch in this.m_strInvalidCharacters)
                        {
                            l_rtfBox.Text = l_rtfBox.Text.Replace(ch, ' ');
                        }
                        l_ewsTask.Body = new Body(l_rtfBox.Text, BodyType.Text);
                        l_rtfBox.Dispose();
                    }
                }
                else if (p_sysTaskItem.Body != null && p_sysTaskItem.Body != "")
                {
                    // Here regEx matches are removed outright (replaced with an empty string),
                    // unlike Subject, Companies and Categories, which use the replacement field.
                    string strBody = regEx.Replace(p_sysTaskItem.Body, "");
                    l_ewsTask.Body = new Independentsoft.Exchange.Body(strBody);
                }
				if (p_sysTaskItem.TeamTask == true)
				{
					l_ewsTask.IsTeamTask = true;
				}
				else
				{
					l_ewsTask.IsTeamTask = false;
				}
				// Values of -2 or below leave Importance unset. Values 0, 1 and 2 map to Low,
				// Normal and High; any other value above -2, such as -1 or 3, becomes None.
				if (p_sysTaskItem.Importance > -2)
				{
					switch (p_sysTaskItem.Importance)
					{
						case 0:
							l_ewsTask.Importance = Independentsoft.Exchange.Importance.Low;
							break;
						case 1:
							l_ewsTask.Importance = Independentsoft.Exchange.Importance.Normal;
							break;
						case 2:
							l_ewsTask.Importance = Independentsoft.Exchange.Importance.High;
							break;
						default:
							l_ewsTask.Importance = Independentsoft.Exchange.Importance.None;
							break;
					}
				}
				#endregion Commond properties

				#region Task prioprties
				// Only -1, 0 and 1 are mapped; any other priority leaves the EWS default.
				switch (p_sysTaskItem.Priority)
				{
					case -1:
						l_ewsTask.Priority = Priority.Low;
						break;
					case 1:
						l_ewsTask.Priority = Priority.High;
						break;
					case 0:
						l_ewsTask.Priority = Priority.Normal;
						break;
				}
				// Owner has its own try block, so a failure here does not stop the remaining
				// fields from being copied.
				try
				{
					l_ewsTask.Owner = p_sysTaskItem.Owner;
				}
				catch (Exception) { }

				// Status values not listed here leave the EWS task status at its default.
				switch (p_sysTaskItem.Status)
				{
					case Status.Deferred:
						l_ewsTask.Status = Independentsoft.Exchange.TaskStatus.Deferred;
						break;
					case Status.Waiting:
						l_ewsTask.Status = Independentsoft.Exchange.TaskStatus.WaitingOnOthers;
						break;
					case Status.InProgress:
						l_ewsTask.Status = Independentsoft.Exchange.TaskStatus.InProgress;
						break;
					case Status.NotStarted:
						l_ewsTask.Status = Independentsoft.Exchange.TaskStatus.NotStarted;
						break;
					case Status.Completed:
						l_ewsTask.Status = Independentsoft.Exchange.TaskStatus.Completed;
						break;
				}
				if (p_sysTaskItem.ReminderPlaySound == true)
				{
					l_ewsTask.ReminderPlaySound = true;
				}
				else
				{
					l_ewsTask.ReminderPlaySound = false;
				}
				if (p_sysTaskItem.ReminderSoundFile != null && p_sysTaskItem.ReminderSoundFile != "")
				{
					l_ewsTask.ReminderSoundFile = p_sysTaskItem.ReminderSoundFile;
				}

				if (p_sysTaskItem.ReminderSet == true)
				{
					l_ewsTask.ReminderIsSet = true;
				}
				else
				{
					l_ewsTask.ReminderIsSet = false;
				}
				// Zero or negative minutes are not copied.
				if (p_sysTaskItem.ReminderMinutesBeforeStart > 0)
				{
					l_ewsTask.ReminderMinutesBeforeStart = p_sysTaskItem.ReminderMinutesBeforeStart;
				}
				if (p_sysTaskItem.ReminderTime != DateTime.MinValue)
				{
					// The reminder time is written twice: as the MAPI PR_CAL_REMINDER_NEXT_TIME
					// extended property converted to UTC, and as ReminderTime unchanged.
					l_ewsTask.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CAL_REMINDER_NEXT_TIME, p_sysTaskItem.ReminderTime.ToUniversalTime()));
					l_ewsTask.ReminderTime = p_sysTaskItem.ReminderTime;
				}
                if (p_sysTaskItem.Subject != null && p_sysTaskItem.Subject != "")
                {
                    string l_strSubject = p_sysTaskItem.Subject;
                    l_strSubject = regEx.Replace(l_strSubject, this.replacement);

                    // The check reads the original subject, but the trim runs on the replaced
                    // string. TrimEnd strips only trailing '\0' characters; embedded ones stay.
                    if (p_sysTaskItem.Subject.Contains("\0"))
                    {
                        l_ewsTask.Subject = l_strSubject.TrimEnd('\0');
                    }
                    else
                    {
                        l_ewsTask.Subject = l_strSubject;
                    }
                }

				// DueDate is set before StartDate because the StartDate and EndDate checks compare
				// against the DueDate just assigned to the EWS task.
				if (p_sysTaskItem.DueDate > DateTime.MinValue)
				{
					l_ewsTask.DueDate = p_sysTaskItem.DueDate;
				}
				if (p_sysTaskItem.StartDate > DateTime.MinValue && p_sysTaskItem.StartDate != l_ewsTask.DueDate)
				{
					l_ewsTask.StartDate = p_sysTaskItem.StartDate;
				}
				else
				{
					l_ewsTask.StartDate = p_sysTaskItem.StartDate;
				}

				// When EndDate is set and the start differs from the due date, CommonEndDate is
				// overwritten with the due date, replacing the CommonEnd copied at the top.
				if (p_sysTaskItem.EndDate > DateTime.MinValue && p_sysTaskItem.StartDate != l_ewsTask.DueDate)
				{
					l_ewsTask.CommonEndDate = l_ewsTask.DueDate;
				}

				// Recurrence is built only when the item is flagged recurring and carries a
				// recurrence object.
				if (p_sysTaskItem.IsRecurring == true && p_sysTaskItem.ObjectRecurrence != null)
				{
					l_TaskRecurrence = setRecurrenceForTask(p_sysTaskItem);
					l_ewsTask.Recurrence = l_TaskRecurrence;
				}
				#region Categories
				if (p_sysTaskItem.Categories != null)
				{
					// Categories are split on commas or semicolons, trimmed, and empty pieces
					// dropped. For example, "Work; Home,,x" yields Work, Home and x.
					char[] delimiters = new char[] { ',', ';' };
					string[] categories = p_sysTaskItem.Categories.Split(delimiters);
					foreach (string item in categories)
					{
						string l_strItem = item.Trim();
						if (l_strItem != "")
						{
							l_strItem = regEx.Replace(l_strItem, replacement);
							l_ewsTask.Categories.Add(l_strItem);
						}
					}
				}
				#endregion
				// A PercentComplete of zero is not copied.
				if (p_sysTaskItem.PercentComplete > 0)
				{
					l_ewsTask.PercentComplete = p_sysTaskItem.PercentComplete;
				}
				#endregion Task prioprties
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError("EwsEngine", "convertTaskItemToEwsTask", ex.Message);
				m_objLogFile.LogError("EwsEngine", "convertTaskItemToEwsTask", ex.StackTrace);
			}

			return l_ewsTask;
		}

		/// <summary>
		/// Chooses a pattern by RecType, then a range from that type's flags. NoEndDate gives a
		/// numbered range if Occurrence is positive, otherwise a no-end range; EndAfter gives a
		/// numbered range; otherwise an end-date range is used when RecurrenceEndDate is set. If no
		/// branch matches, Range stays unset. Exceptions are logged, and the recurrence is returned
		/// as built so far.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private TaskRecurrence setRecurrenceForTask(TaskItem p_sysTaskItem)
		{
			TaskRecurrence l_objTaskRecurrence = new TaskRecurrence();
			Month l_ewsMonth = Month.January;//default value set other wise monthly recurrence monthly/yearly recurreneces will create some 	problem
			// Stays at its default unless a relative monthly or yearly pattern sets it.
			DayOfWeekIndex l_ewsWeekIndex = new DayOfWeekIndex();
			IList<Independentsoft.Exchange.DayOfWeek> l_ewsWeekDays = null;
			try
			{
				switch (p_sysTaskItem.ObjectRecurrence.m_RecurrencePattern)
				{
					case RecType.DAILY:
						l_objTaskRecurrence.Pattern = new DailyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Interval);
						if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.NoEndDate == true)
						{
							if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence > 0)
							{
								// With NoEndDate set, a positive Occurrence still produces a
								// count-limited range, so the count takes precedence over the
								// flag.
								l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence);
							}
							else
							{
								l_objTaskRecurrence.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
							}
						}
						else if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.EndAfter == true)
						{
							l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence);
						}
						else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
						{
							l_objTaskRecurrence.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
						}
						break;
					case RecType.WEEKLY:
						l_ewsWeekDays = getWeekDays(p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.WeekDays, p_sysTaskItem.ObjectRecurrence);
						l_objTaskRecurrence.Pattern = new WeeklyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Interval, l_ewsWeekDays);
						if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.NoEndDate == true)
						{
							if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence > 0)
							{
								l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence);
							}
							else
							{
								l_objTaskRecurrence.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
							}
						}
						else if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.EndAfter == true)
						{
							// Unlike the daily and monthly cases, weekly EndAfter sets a range
							// only when the count is positive.
							if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence > 0)
							{
								l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence);
							}
						}
						else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue && p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate <= p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate)
						{
							l_objTaskRecurrence.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
						}
						else if (p_sysTaskItem.DueDate > DateTime.MinValue && p_sysTaskItem.DueDate > p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate)
						{
							l_objTaskRecurrence.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.DueDate);
						}
						else
						{
							l_objTaskRecurrence.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
						}
						break;
					case RecType.MONTHLY:
						if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.RecSubType == RecSubType.Sub_Type_1)
						{
							// DayOfMonth is parsed with Int32.Parse. Non-numeric text throws,
							// which the outer catch logs, leaving this pattern unset.
							l_objTaskRecurrence.Pattern = new AbsoluteMonthlyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval, Int32.Parse(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.DayOfMonth));
						}
						else
						{
							// A '.' means Week_Day holds week-and-day pairs. Example "2.1;2.3":
							// splitting on ';' gives "2.1" and "2.3", the loop keeps each part
							// after the dot to build "1;3", and the week comes from the "2" in the
							// first entry. Example "2.1": splitting on '.' gives "2" and "1", the
							// first piece is skipped because i is 0, and the days become "1".
							if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(".") == true)
							{
								string[] strArr_WeekDaysTemp = null;
								if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(".") && p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(";"))
								{
									strArr_WeekDaysTemp = p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split(';');
								}
								else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(";"))
								{
									strArr_WeekDaysTemp = p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split(';');
								}
								else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains("."))
								{
									strArr_WeekDaysTemp = p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split('.');
								}
								string l_strWeekDays = "";
								int i = 0;
								foreach (string v_Item in strArr_WeekDaysTemp)
								{
									string[] strArr_WeekDays = null;
									if (v_Item.Contains(".") == true)
									{
										strArr_WeekDays = v_Item.Split('.');
										l_strWeekDays = l_strWeekDays + ";" + strArr_WeekDays[1];
									}
									else if (i != 0)
									{
										l_strWeekDays = l_strWeekDays + ";" + v_Item;
									}

									i = i + 1;
								}
								// Strips the leading ';' that the loop puts before the first day.
								l_strWeekDays = l_strWeekDays.Trim(';');

								string[] strArr_WeekNoAndWeekDays = strArr_WeekDaysTemp[0].Split('.');
								// The week number from the first entry alone is cast to Weeks and
								// applies to every listed day.
								l_ewsWeekIndex = getDayOfWeekIndex((TORTEZA.SysMessagingItems.Weeks)Int32.Parse(strArr_WeekNoAndWeekDays[0]));
								l_ewsWeekDays = getWeekDays(l_strWeekDays, p_sysTaskItem.ObjectRecurrence);
							}
							else
							{
								l_ewsWeekDays = getWeekDays(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day, p_sysTaskItem.ObjectRecurrence);
								// Without a '.', Week_Day is a plain day list and the separate
								// Week field supplies the index.
								l_ewsWeekIndex = getDayOfWeekIndex((TORTEZA.SysMessagingItems.Weeks)p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week);
							}
							l_objTaskRecurrence.Pattern = new RelativeMonthlyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval, l_ewsWeekDays, l_ewsWeekIndex);
						}
						if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.NoEndDate == true)
						{
							if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence > 0)
							{
								l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence);
							}
							else
							{
								l_objTaskRecurrence.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
							}
						}
						else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.EndAfter == true)
						{
							l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence);
						}
						else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
						{
							l_objTaskRecurrence.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
						}
						break;
					case RecType.YEARLY:
						if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.RecSubType == RecSubType.Sub_Type_1)
						{
							// setMonthForTask receives January as the fallback month.
							l_ewsMonth = setMonthForTask(p_sysTaskItem, l_ewsMonth);
							l_objTaskRecurrence.Pattern = new AbsoluteYearlyRecurrencePattern(l_ewsMonth, Int32.Parse(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.DayOfMonth));
						}
						else
						{
							l_ewsMonth = setMonthForTask(p_sysTaskItem, l_ewsMonth);
							// The name text of WeekDaysEnum is passed to getWeekDays as the day
							// list.
							l_ewsWeekDays = getWeekDays(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.WeekDaysEnum.ToString(), p_sysTaskItem.ObjectRecurrence);
							l_ewsWeekIndex = getDayOfWeekIndex(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.WeekEnum);
							l_objTaskRecurrence.Pattern = new RelativeYearlyRecurrencePattern(l_ewsMonth, l_ewsWeekDays, l_ewsWeekIndex);
						}
						// Yearly recurrence has no EndAfter branch, so a count is used only under
						// NoEndDate.
						if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.NoEndDate == true)
						{
							if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence > 0)
							{
								l_objTaskRecurrence.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence);
							}
							else
							{
								l_objTaskRecurrence.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
							}
						}
						else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
						{
							l_objTaskRecurrence.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError("EwsEngine", "setRecurrenceForTask", ex.Message);
				m_objLogFile.LogError("EwsEngine", "setRecurrenceForTask", ex.StackTrace);
			}
			return l_objTaskRecurrence;
		}

		/// <summary>
		/// Creates genericItem in p_currentFolderId and returns true if an attempt succeeded. When
		/// an item id exists and p_bLoadEml is false, attachments from f_genMsgItem are uploaded
		/// afterwards.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool saveItem(Item genericItem, FolderId p_currentFolderId, GenericMessageItem f_genMsgItem, bool p_bLoadEml)
		{
			Item l_ewsGenericItem = genericItem;
			Folder l_ewsDraftFolder = null;
			Folder l_ewsSentItemFolder = null;
			Independentsoft.Exchange.ItemId l_ewsItemId = new Independentsoft.Exchange.ItemId();
			Independentsoft.Exchange.Response l_ewsMoveItemResponse = null;
			bool l_bResult = false;

			try
			{
				#region
				// i is increased only in the catch blocks, and a direct success breaks out at
				// once. That allows at most three failed passes.
				for (int i = 0; i < 3; )
				{
					// When a retry inside a catch block succeeded, the next pass stops here
					// instead of creating the item a second time.
					if (l_bResult == true && i > 0)
						break;
					try
					{
						l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, p_currentFolderId);
						l_bResult = true;
						break;
					}
					catch (Independentsoft.Exchange.ServiceRequestException serviceReqEx)
					{
						#region Trying to solve server busy update mails
						i++;
						m_objLogFile.LogError("EwsEngine", "Save Item", genericItem.Subject);
						// On this server-busy message the code waits 60 seconds and tries once
						// more; either way it continues to the next pass, which ends the loop if
						// that try succeeded.
						if (serviceReqEx.Message.Contains("The server cannot service this request right now. Try again later."))
						{
							Thread.Sleep(60000);
							try
							{
								l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, p_currentFolderId);
								l_bResult = true;
								m_objLogFile.LogError("EwsEngine", "Save Item", "=====SUCESS");
							}
							catch (Exception)
							{
								m_objLogFile.LogError("EwsEngine", "Save Item", serviceReqEx.FaultString);
								m_objLogFile.LogError("EwsEngine", "Save Item", serviceReqEx.RequestBody);
							}
							continue;
						}
						#endregion Trying to solve server busy update mails
						// For schema validation errors only the fault string is logged, with no
						// folder fallback, and the loop tries again.
						if (serviceReqEx.Message.Contains("The request failed schema validation"))
						{
							m_objLogFile.LogError("EwsEngine", "Save Item", "Service Exception : ");
							m_objLogFile.LogError("EwsEngine", "Save Item", serviceReqEx.FaultString);
						}
						else
						{
							m_objLogFile.LogError("EwsEngine", "Save Item", serviceReqEx.Message);
							try
							{
								// As a fallback, the item is created in the standard folder for
								// its type and then moved to the target folder. The id from the
								// move response is kept as the item's id.
								switch (genericItem.GetType().ToString())
								{
									// Types are matched by their full name string. Any type not
									// listed, such as a plain message, creates nothing in this
									// block.
									case "Independentsoft.Exchange.Task":
										l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, StandardFolder.Tasks);
										l_ewsMoveItemResponse = m_services.MoveItem(l_ewsItemId, p_currentFolderId);
										l_ewsItemId = ((Independentsoft.Exchange.ItemInfoResponse)l_ewsMoveItemResponse).Items[0].ItemId;
										break;
									case "Independentsoft.Exchange.Contact":
									case "Independentsoft.Exchange.DistributionList":
										l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, StandardFolder.Contacts);
										l_ewsMoveItemResponse = m_services.MoveItem(l_ewsItemId, p_currentFolderId);
										l_ewsItemId = ((Independentsoft.Exchange.ItemInfoResponse)l_ewsMoveItemResponse).Items[0].ItemId;
										break;
									case "Independentsoft.Exchange.Journal":
										l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, StandardFolder.Journal);
										l_ewsMoveItemResponse = m_services.MoveItem(l_ewsItemId, p_currentFolderId);
										l_ewsItemId = ((Independentsoft.Exchange.ItemInfoResponse)l_ewsMoveItemResponse).Items[0].ItemId;
										break;
									case "Independentsoft.Exchange.Notes":
										l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, StandardFolder.Notes);
										l_ewsMoveItemResponse = m_services.MoveItem(l_ewsItemId, p_currentFolderId);
										l_ewsItemId = ((Independentsoft.Exchange.ItemInfoResponse)l_ewsMoveItemResponse).Items[0].ItemId;
										break;
									case "Independentsoft.Exchange.Appointment":
										// If the appointment cannot be created, it is retried once
										// with MeetingTimeZone cleared.
										try
										{
											l_ewsItemId = m_services.CreateItem(l_ewsGenericItem, StandardFolder.Calendar);
										}
										catch (Exception)
										{
											Independentsoft.Exchange.Appointment appt = (Independentsoft.Exchange.Appointment)l_ewsGenericItem;
											appt.MeetingTimeZone = null;
											l_ewsItemId = m_services.CreateItem(appt, StandardFolder.Calendar);
										}
										if (l_ewsItemId != null)
										{
											l_ewsMoveItemResponse = m_services.MoveItem(l_ewsItemId, p_currentFolderId);
											l_ewsItemId = ((Independentsoft.Exchange.ItemInfoResponse)l_ewsMoveItemResponse).Items[0].ItemId;
										}
										break;
								}
								// A non-null Id marks success after the fallback. The error log
								// call is also used to record that success.
								if (l_ewsItemId.Id != null)
								{
									l_bResult = true;
									m_objLogFile.LogError("Success in second try", "", "");
								}
							}
							catch (Exception exc)
							{
								// A failed fallback keeps the result false, and the loop goes on
								// to its next pass.
								l_bResult = false;
								m_objLogFile.LogError("EwsEngine", "Save Item", exc.Message);
							}
						}
						continue;
					}
					catch (Exception ex)
					{
						// Any other exception counts as one attempt and is retried at once,
						// without the 60-second wait.
						i++;
						m_objLogFile.LogError("EwsEngine", "Save Item", genericItem.Subject);
						m_objLogFile.LogError("EwsEngine", "Save Item", "Failed Item :" + ex.Message);
						continue;
					}
				}
				// m_RetryCount is reset to 1 so addAttachments may retry once on a server-busy
				// error. The result is set true afterwards because addAttachments reports no
				// failure.
				if (f_genMsgItem.Attachments != null && l_ewsItemId.Id != null && p_bLoadEml == false)
				{
					this.m_RetryCount = 1;
					addAttachments(f_genMsgItem, l_ewsItemId);
					l_bResult = true;
				}
				#endregion
			}
			catch (Exception ex)
			{
				l_bResult = false;
				m_objLogFile.LogError("EwsEngine", "Save Item", ex.Message);
				m_objLogFile.LogError("EwsEngine", "Save Item", ex.StackTrace);
				// Returns false for exceptions raised outside the loop's own handlers, including
				// during attachment upload setup.
				return l_bResult;
			}
			finally
			{
				if (l_ewsGenericItem != null)
				{
					l_ewsGenericItem = null;
				}
				if (l_ewsDraftFolder != null)
				{
					l_ewsDraftFolder = null;
				}
				if (l_ewsSentItemFolder != null)
				{
					l_ewsSentItemFolder = null;
				}
				if (l_ewsMoveItemResponse != null)
				{
					l_ewsMoveItemResponse = null;
				}
			}
			return l_bResult;
		}

		/// <summary>
		/// Uploads each non-embedded attachment that has byte content as a FileAttachment on
		/// f_ItemId; embedded attachments are passed to addEmbededAttachment instead. A failure on
		/// one attachment is logged and the loop moves to the next.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void addAttachments(GenericMessageItem f_genMsgItem, ItemId f_ItemId)
		{
			Independentsoft.Exchange.FileAttachment l_ewsFileAttachment = null;

			try
			{
				foreach (TORTEZA.SysMessagingItems.Attachment l_sysAttachment in f_genMsgItem.Attachments)
				{
					string strFileName = l_sysAttachment.FileName;
					if (l_sysAttachment != null && !l_sysAttachment.IsEmbeded)
					{
						try
						{
							if (l_sysAttachment.AsArray != null)
							{
								l_ewsFileAttachment = new FileAttachment(l_sysAttachment.AsArray, l_sysAttachment.FileName);
							}
							else
							{
								// An attachment without bytes is skipped entirely, and this
								// continue also skips the embedded-attachment call below.
								continue;
							}
							// The contact-photo flag is set only when the service targets a
							// version other than 2007 or 2007 SP1.
							if (l_sysAttachment.AttachmentContactPhoto == true && m_services.RequestServerVersion != RequestServerVersion.V2007 && m_services.RequestServerVersion != RequestServerVersion.V2007_SP1)
							{
								l_ewsFileAttachment.IsContactPhoto = true;
							}
							if (l_sysAttachment.ContentID != null && l_sysAttachment.ContentID != "")
							{
								l_ewsFileAttachment.ContentId = l_sysAttachment.ContentID;
							}

							m_services.CreateAttachment(l_ewsFileAttachment, f_ItemId);
							// continue skips the embedded-attachment call that follows, which is
							// reserved for embedded attachments.
							continue;
						}
						catch (Exception e)
						{
							m_objLogFile.LogError("EwsEngine", "AddAttachments", e.Message);
							m_objLogFile.LogError("EwsEngine", "AddAttachments", e.StackTrace);
							continue;
						}
					}
					// The shared retry counter is reset before each embedded attachment is handed
					// over.
					this.m_RetryCount = 1;
					this.addEmbededAttachment(f_ItemId, l_sysAttachment, null);
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.LogError("EwsEngine", "AddAttachments", ex.Message);
				m_objLogFile.LogError("EwsEngine", "AddAttachments", ex.StackTrace);
				// Only errors outside the per-attachment try reach this point. After a server-busy
				// message the method waits 60 seconds; if m_RetryCount is still 1, it raises the
				// counter to 2 and runs again over the whole list. A second busy failure is not
				// retried, because the counter is then 2.
				if (ex.Message.Contains("The server cannot service this request right now. Try again later."))
				{
					Thread.Sleep(60000);
					if (this.m_RetryCount == 1)
					{
						try
						{
							this.m_RetryCount++;
							m_objLogFile.LogError("EwsEngine", "AddAttachments", "==========TRYING AGAIN=========");
							addAttachments(f_genMsgItem, f_ItemId);
						}
						catch (Exception) { }
					}
				}
			}
		}
	}
}
