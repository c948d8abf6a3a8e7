// Stand-in for the Lotus Notes client: the product reads .nsf files through Notes, which is not
// available here. This reader takes .nsf files written as a small subset of DXL (Domino XML)
// instead, as README describes; tests/data/Sample.nsf is an example.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using log4net;
using TORTEZA.ICSWriter;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.NSFReader
{
    /// <summary>
    /// Reads a DXL-subset .nsf file and raises its folders and items, applying the FilterOption of the scan.
    /// </summary>
    public class NSFReader : IReader2
    {
        private static readonly ILog m_objLogFile = LogManager.GetLogger("NSFReader");
        private const string ALL_DOCUMENTS = "All Documents";
        /// <summary>The demo (CreateParam.m_IsDemoVersion) raises only this many items of each folder.</summary>
        private const int DEMO_ITEMS = 25;

        /// <summary>Notes items of a Person document and the ContactItem properties they fill.</summary>
        private static readonly Dictionary<string, string> m_objContactItems = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "FirstName", "FirstName" }, { "MiddleInitial", "MiddleName" }, { "LastName", "LastName" }, { "Title", "Title" },
            { "Suffix", "Suffix" }, { "JobTitle", "JobTitle" }, { "CompanyName", "CompanyName" }, { "Department", "Department" },
            { "Location", "Location" }, { "Categories", "Categories" }, { "WebSite", "WebPage" },
            { "OfficePhoneNumber", "BusinessTelephoneNumber" }, { "CellPhoneNumber", "MobileTelephoneNumber" },
            { "PhoneNumber", "HomeTelephoneNumber" }, { "OfficeFAXPhoneNumber", "BusinessFaxNumber" },
            { "OfficeStreetAddress", "BusinessAddressStreet" }, { "OfficeCity", "BusinessAddressCity" },
            { "OfficeState", "BusinessAddressState" }, { "OfficeZIP", "BusinessAddressPostalCode" },
            { "OfficeCountry", "BusinessAddressCountry" }, { "StreetAddress", "HomeAddressStreet" }, { "City", "HomeAddressCity" },
            { "State", "HomeAddressState" }, { "Zip", "HomeAddressPostalCode" }, { "Country", "HomeAddressCountry" }
        };

        /// <summary>Notes items that hold internet headers, and the header names they carry.</summary>
        private static readonly string[,] m_arrHeaderItems = { { "Received", "Received" }, { "$MIMETrack", "X-MIMETrack" }, { "$MessageID", "Message-ID" } };

        private readonly CreateParam m_objParam;
        private readonly string m_strReaderID;
        private volatile bool m_bStop;
        private FilterOption m_objFilter;
        private bool m_bExcludeAttachments;
        private Dictionary<string, string> m_objCSV;
        private HashSet<string> m_objContactKeys;
        private int m_iTotal;
        private int m_iDone;
        private int m_iPercentage;

        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event TaskFound eventTaskFound;
        public event JournalFound eventJournalFound;
        public event DistributionListFound eventDistListFound;
        public event ContactFound eventContactFound;
        public event CalendarFound eventCalendarFound;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>
        /// p_objParam.m_strSourcePath is the .nsf file, m_strDestinationPath the folder for the .eml and .ics files.
        /// </summary>
        public NSFReader(CreateParam p_objParam, string p_strReaderID)
        {
            m_objParam = p_objParam;
            m_strReaderID = p_strReaderID;
        }

        /// <summary>
        /// Stops a running Scan at the next item.
        /// </summary>
        public void StopProcess()
        {
            m_bStop = true;
        }

        /// <summary>
        /// Clears a stop, so that a next Scan runs.
        /// </summary>
        public void Reset()
        {
            m_bStop = false;
        }

        /// <summary>
        /// Reads the file: every folder (raised before its items), its items, the percentage and the folder completion.
        /// </summary>
        public void Scan(ScanParams p_objScanParams)
        {
            try
            {
                GetParams objGetParams = p_objScanParams?.m_objGetParams;
                m_objFilter = objGetParams?.ObjectFilter ?? new FilterOption();
                m_bExcludeAttachments = objGetParams?.AttachFilter != null && objGetParams.AttachFilter.ExcludeAll;
                m_objCSV = readCSV();
                m_objContactKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                NSFCreateParam objNSFParam = m_objParam as NSFCreateParam;
                if (objNSFParam != null && objNSFParam.m_IsDominoServer)
                    // There is no Domino server here: the mailbox <server>!!<file> is read from this machine.
                    m_objLogFile.Info("NSFReader: opens " + objNSFParam.DominoServerName + "!!" + m_objParam.m_strSourcePath
                        + (string.IsNullOrEmpty(objNSFParam.DominoClientPassword) ? " without" : " with") + " a Notes password, from this machine");
                XmlDocument objDxl = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                using (XmlReader objReader = XmlReader.Create(m_objParam.m_strSourcePath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                {
                    objDxl.Load(objReader);
                }
                string strMailbox = Path.GetFileName(m_objParam.m_strSourcePath);
                eGetMailbox?.Invoke(strMailbox);

                List<KeyValuePair<string, List<XmlElement>>> objFolders = new List<KeyValuePair<string, List<XmlElement>>>();
                foreach (XmlElement objFolder in children(objDxl.DocumentElement, "folder"))
                {
                    string strName = objFolder.GetAttribute("name").Trim('\\');
                    if (isIncluded(strName))
                        objFolders.Add(new KeyValuePair<string, List<XmlElement>>(strName, children(objFolder, "document")));
                }
                List<XmlElement> objUnfiled = children(objDxl.DocumentElement, "document");
                if (m_objFilter.bAllDocument && objUnfiled.Count > 0 && isIncluded(ALL_DOCUMENTS))
                    objFolders.Add(new KeyValuePair<string, List<XmlElement>>(ALL_DOCUMENTS, objUnfiled));

                m_iTotal = objFolders.Sum(p => p.Value.Count);
                m_iDone = 0;
                m_iPercentage = -1;
                foreach (KeyValuePair<string, List<XmlElement>> objFolder in objFolders)
                {
                    if (m_bStop)
                        break;
                    readFolder(strMailbox, objFolder.Key, objFolder.Value);
                }
                if (!m_bStop && m_iPercentage != 100)
                    eGetPercentage?.Invoke(100);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("NSFReader->Scan: " + m_objParam?.m_strSourcePath, objEx);
            }
        }

        /// <summary>
        /// Raises the folder, then each of its documents that the filter lets through, then its completion.
        /// </summary>
        private void readFolder(string p_strMailbox, string p_strName, List<XmlElement> p_objDocuments)
        {
            Folder objFolder = new Folder
            {
                m_objFolderID = new FolderID { m_strFolderID = p_strName },
                m_strMailboxName = p_strMailbox,
                m_folderPath = @"\\" + p_strMailbox + @"\" + mapFolder(p_strName),
                m_FolderType = folderType(p_strName, p_objDocuments)
            };
            eGetFolder?.Invoke(objFolder);

            uint uiCount = 0;
            foreach (XmlElement objDocument in p_objDocuments)
            {
                if (m_bStop)
                    break;
                try
                {
                    if ((!m_objParam.m_IsDemoVersion || uiCount < DEMO_ITEMS) && readDocument(objDocument, objFolder))
                        uiCount++;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.Error("NSFReader->readFolder: a document of " + p_strName, objEx);
                }
                m_iDone++;
                int iPercentage = m_iDone * 100 / m_iTotal;
                if (iPercentage != m_iPercentage)
                {
                    m_iPercentage = iPercentage;
                    eGetPercentage?.Invoke(iPercentage);
                }
            }
            eFolderItemsCompletion?.Invoke(new ClsFolderCompletion { m_objFolderID = objFolder.m_objFolderID, m_uiFolderItemsCnt = uiCount });
        }

        /// <summary>
        /// Raises the item of one document by its form; false when the filter leaves it out or the form is unknown.
        /// </summary>
        private bool readDocument(XmlElement p_objDocument, Folder p_objFolder)
        {
            ItemID objID = new ItemID { m_objFolderID = p_objFolder.m_objFolderID };
            CheckItemType objTypes = m_objFilter.ObjChkItemType;
            switch (p_objDocument.GetAttribute("form").ToLowerInvariant())
            {
                case "memo":
                case "reply":
                    if (objTypes != null && !objTypes.bCkhMail)
                        return false;
                    return readMail(p_objDocument, p_objFolder, objID);
                case "appointment":
                    if (objTypes != null && !objTypes.bCkhCalendar)
                        return false;
                    return readAppointment(p_objDocument, p_objFolder, objID);
                case "task":
                    if (objTypes != null && !objTypes.bCkhTask)
                        return false;
                    return readTask(p_objDocument, p_objFolder, objID);
                case "person":
                    if (objTypes != null && !objTypes.bCkhContact)
                        return false;
                    return readContact(p_objDocument, p_objFolder, objID);
                case "group":
                    if (objTypes != null && !objTypes.bCkhContact)
                        return false;
                    return readGroup(p_objDocument, p_objFolder, objID);
                case "journalentry":
                case "journal":
                    if (objTypes != null && !objTypes.bCkhJournal)
                        return false;
                    return readJournal(p_objDocument, p_objFolder, objID);
                default:
                    m_objLogFile.Info("NSFReader: form '" + p_objDocument.GetAttribute("form") + "' is not read");
                    return false;
            }
        }

        /// <summary>
        /// A Memo or Reply: a Mail with its .eml written through MailManipulator.
        /// </summary>
        private bool readMail(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            DateTime dtPosted = date(p_objDocument, "PostedDate");
            DateTime dtDelivered = date(p_objDocument, "DeliveredDate");
            DateTime dtMail = dtPosted != DateTime.MinValue ? dtPosted : dtDelivered;
            if (!inRange(m_objFilter.bIsEmailFilter, m_objFilter.ObjDateMailFrom, m_objFilter.ObjDateMailTo, dtMail))
                return false;

            string strFrom = text(p_objDocument, "From");
            Mail objMail = new Mail
            {
                m_objMailID = p_objID,
                FolderPath = p_objFolder.m_folderPath,
                Subject = text(p_objDocument, "Subject"),
                SenderEmailAddress = address(strFrom),
                SenderName = strFrom.Contains("@") ? null : commonName(strFrom),
                To = addresses(p_objDocument, "SendTo"),
                CC = addresses(p_objDocument, "CopyTo"),
                BCC = addresses(p_objDocument, "BlindCopyTo"),
                Categories = text(p_objDocument, "Categories"),
                SentOn = dtPosted,
                ReceivedDateTime = dtDelivered != DateTime.MinValue ? dtDelivered : dtPosted,
                Importance = importance(text(p_objDocument, "Importance")),
                Attachments = attachments(p_objDocument)
            };
            string strHtml;
            objMail.Body = body(p_objDocument, out strHtml);
            if (m_objFilter.bIsHTML)
                objMail.HTMLBody = strHtml;
            if (m_objFilter.bInternetHeader)
            {
                StringBuilder sbHeaders = new StringBuilder();
                for (int i = 0; i < m_arrHeaderItems.GetLength(0); i++)
                    foreach (string strValue in values(p_objDocument, m_arrHeaderItems[i, 0]))
                        sbHeaders.Append(m_arrHeaderItems[i, 1] + ": " + strValue + "\r\n");
                objMail.TransportMessageHeader = sbHeaders.Length > 0 ? sbHeaders.ToString() : null;
            }

            objMail.m_strEMLFilePath = Path.Combine(m_objParam.m_strDestinationPath, Guid.NewGuid().ToString("N") + ".eml");
            new MailManipulator().convertEmailItemToEml(ref objMail, objMail.m_strEMLFilePath, m_objParam.m_strDestinationPath);
            objMail.Size = new FileInfo(objMail.m_strEMLFilePath).Length;
            eGetMail?.Invoke(objMail);
            return true;
        }

        /// <summary>
        /// An Appointment: an AppointmentItem with its .ics written through ConvertToICS.
        /// </summary>
        private bool readAppointment(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            DateTime dtStart = date(p_objDocument, "StartDateTime");
            if (!inRange(m_objFilter.bIsCalFilter, m_objFilter.ObjDateCalFrom, m_objFilter.ObjDateCalTo, dtStart))
                return false;

            string strType = text(p_objDocument, "AppointmentType");
            string strAlarm = text(p_objDocument, "$AlarmOffset");
            AppointmentItem objAppointment = new AppointmentItem
            {
                Appointment_ID = p_objID,
                FolderPath = p_objFolder.m_folderPath,
                Subject = text(p_objDocument, "Subject"),
                Body = body(p_objDocument, out _),
                Categories = text(p_objDocument, "Categories"),
                Start = dtStart,
                End = date(p_objDocument, "EndDateTime"),
                AllDayEvent = strType == "1" || strType == "2",
                MeetingStatus = strType == "3" ? 1 : 0,
                BusyStatus = 1,
                Location = text(p_objDocument, "Location"),
                Organizer = address(text(p_objDocument, "Chair")),
                RequiredAttendees = addresses(p_objDocument, "RequiredAttendees"),
                OptionalAttendees = addresses(p_objDocument, "OptionalAttendees"),
                ReminderSet = strAlarm.Length > 0,
                ReminderMinutesBeforeStart = strAlarm.Length > 0 ? Math.Abs((int)double.Parse(strAlarm, CultureInfo.InvariantCulture)) : 0,
                TimeZone = "UTC",
                StartTimeZone = "UTC",
                EndTimeZone = "UTC",
                StartTimeZoneOffset = "+0000",
                EndTimeZoneOffset = "+0000",
                Importance = importance(text(p_objDocument, "Importance")),
                Attachments = attachments(p_objDocument)
            };
            // ConvertToICS writes the attendees from To and CC.
            objAppointment.To = objAppointment.RequiredAttendees;
            objAppointment.CC = objAppointment.OptionalAttendees;
            objAppointment.IsRecurring = text(p_objDocument, "Repeats") == "1";
            if (objAppointment.IsRecurring)
                objAppointment.RecurrenceObject = recurrence(p_objDocument, dtStart);

            objAppointment.ICSPath = new ConvertToICS(objAppointment).CreateICSText(m_objParam.m_strDestinationPath);
            objAppointment.Size = File.Exists(objAppointment.ICSPath) ? new FileInfo(objAppointment.ICSPath).Length : p_objDocument.OuterXml.Length;
            eventCalendarFound?.Invoke(objAppointment);
            return true;
        }

        /// <summary>
        /// A daily (RepeatUnit D) or weekly (W) repeat, RepeatInterval apart, RepeatFor times; other units are not read.
        /// </summary>
        private Recurrence recurrence(XmlElement p_objDocument, DateTime p_dtStart)
        {
            int iInterval, iCount;
            int.TryParse(text(p_objDocument, "RepeatInterval"), out iInterval);
            int.TryParse(text(p_objDocument, "RepeatFor"), out iCount);
            iInterval = Math.Max(iInterval, 1);
            Recurrence objRecurrence = new Recurrence { RecurrenceStartDate = p_dtStart, Duration = iCount };
            switch (text(p_objDocument, "RepeatUnit").ToUpperInvariant())
            {
                case "D":
                    objRecurrence.m_RecurrencePattern = RecType.Daily;
                    objRecurrence.DailyRecurrence = new Daily { Interval = iInterval, Occurrence = iCount, EndAfter = true };
                    objRecurrence.RecurrenceEndDate = p_dtStart.AddDays((double)iInterval * (iCount - 1));
                    break;
                case "W":
                    objRecurrence.m_RecurrencePattern = RecType.Weekly;
                    objRecurrence.WeeklyRecurrence = new Weekly { Interval = iInterval, Occurrence = iCount, EndAfter = true, WeekDays = ((int)p_dtStart.DayOfWeek).ToString() };
                    objRecurrence.RecurrenceEndDate = p_dtStart.AddDays(7.0 * iInterval * (iCount - 1));
                    break;
                default:
                    m_objLogFile.Info("NSFReader: RepeatUnit '" + text(p_objDocument, "RepeatUnit") + "' is not read");
                    return null;
            }
            return objRecurrence;
        }

        /// <summary>
        /// A Task: a TaskItem.
        /// </summary>
        private bool readTask(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            DateTime dtStart = date(p_objDocument, "StartDate");
            DateTime dtDue = date(p_objDocument, "DueDate");
            if (!inRange(m_objFilter.bIsTaskFilter, m_objFilter.ObjDateTaskFrom, m_objFilter.ObjDateTaskTo, dtStart != DateTime.MinValue ? dtStart : dtDue))
                return false;

            DateTime dtCompleted = date(p_objDocument, "CompletedDateTime");
            TaskItem objTask = new TaskItem
            {
                Task_ID = p_objID,
                FolderPath = p_objFolder.m_folderPath,
                Subject = text(p_objDocument, "Subject"),
                Body = body(p_objDocument, out _),
                Categories = text(p_objDocument, "Categories"),
                StartDate = dtStart,
                DueDate = dtDue,
                DateCompleted = dtCompleted,
                Status = dtCompleted != DateTime.MinValue ? Status.Completed : Status.NotStarted,
                PercentComplete = dtCompleted != DateTime.MinValue ? 100 : 0,
                Priority = importance(text(p_objDocument, "Importance")) - 1,
                Importance = importance(text(p_objDocument, "Importance")),
                Size = p_objDocument.OuterXml.Length
            };
            objTask.IsRecurring = text(p_objDocument, "Repeats") == "1";
            if (objTask.IsRecurring)
                objTask.ObjectRecurrence = recurrence(p_objDocument, dtStart);
            eventTaskFound?.Invoke(objTask);
            return true;
        }

        /// <summary>
        /// A Person: a ContactItem, left out when it repeats an earlier contact in the chosen fields.
        /// </summary>
        private bool readContact(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            ContactItem objContact = new ContactItem { Contact_ID = p_objID, FolderPath = p_objFolder.m_folderPath, Body = body(p_objDocument, "Comment", out _) };
            foreach (KeyValuePair<string, string> objPair in m_objContactItems)
            {
                string strValue = text(p_objDocument, objPair.Key);
                if (strValue.Length > 0)
                    typeof(ContactItem).GetProperty(objPair.Value).SetValue(objContact, strValue);
            }
            string strMail = text(p_objDocument, "MailAddress");
            if (strMail.Length > 0)
            {
                objContact.Email1Address = address(strMail);
                objContact.Email1AddressType = "SMTP";
            }
            objContact.Birthday = date(p_objDocument, "Birthday");
            objContact.Anniversary = date(p_objDocument, "Anniversary");
            objContact.Importance = importance(text(p_objDocument, "Importance"));
            objContact.Subject = fullName(objContact);
            objContact.Size = p_objDocument.OuterXml.Length;
            if (isDuplicate(objContact))
                return false;
            eventContactFound?.Invoke(objContact);
            return true;
        }

        /// <summary>
        /// A Group: a DistListItem of its Members.
        /// </summary>
        private bool readGroup(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            DistListItem objList = new DistListItem
            {
                DistList_ID = p_objID,
                FolderPath = p_objFolder.m_folderPath,
                DLName = text(p_objDocument, "ListName"),
                Body = text(p_objDocument, "ListDescription"),
                Members = values(p_objDocument, "Members").Select(s => new DistListEntry { Name = s.Contains("@") ? s : commonName(s), EmailID = address(s) }).ToList(),
                Size = p_objDocument.OuterXml.Length
            };
            objList.Subject = objList.DLName;
            eventDistListFound?.Invoke(objList);
            return true;
        }

        /// <summary>
        /// A JournalEntry: a JournalItem on its JournalDate.
        /// </summary>
        private bool readJournal(XmlElement p_objDocument, Folder p_objFolder, ItemID p_objID)
        {
            DateTime dtDate = date(p_objDocument, "JournalDate");
            if (!inRange(m_objFilter.bIsJournalFilter, m_objFilter.ObjJournalFrom, m_objFilter.ObjJournalTo, dtDate))
                return false;

            JournalItem objJournal = new JournalItem
            {
                Journal_ID = p_objID,
                FolderPath = p_objFolder.m_folderPath,
                Subject = text(p_objDocument, "Subject"),
                Body = body(p_objDocument, out _),
                Categories = text(p_objDocument, "Categories"),
                Start = dtDate,
                End = dtDate,
                Size = p_objDocument.OuterXml.Length
            };
            eventJournalFound?.Invoke(objJournal);
            return true;
        }

        #region Filter

        /// <summary>
        /// True without an include list, or when the folder is one of the listed folders or below one.
        /// </summary>
        private bool isIncluded(string p_strFolder)
        {
            if (!m_objFilter.bIsIncludeFolder || m_objFilter.IncludeFoldList == null || m_objFilter.IncludeFoldList.Count == 0)
                return true;
            return m_objFilter.IncludeFoldList.Select(s => s.Trim().Trim('\\')).Any(s =>
                string.Equals(p_strFolder, s, StringComparison.OrdinalIgnoreCase) || p_strFolder.StartsWith(s + @"\", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The folder path after the folder mapping: the longest mapped folder that is the folder or above it is replaced.
        /// </summary>
        private string mapFolder(string p_strFolder)
        {
            if (m_objFilter.bIsFolderMapping && m_objFilter.objMapFoldDictionary != null)
            {
                foreach (KeyValuePair<string, string> objPair in m_objFilter.objMapFoldDictionary.OrderByDescending(p => p.Key.Length))
                {
                    string strFrom = objPair.Key.Trim().Trim('\\');
                    if (string.Equals(p_strFolder, strFrom, StringComparison.OrdinalIgnoreCase) || p_strFolder.StartsWith(strFrom + @"\", StringComparison.OrdinalIgnoreCase))
                        return (objPair.Value ?? "").Trim().Trim('\\') + p_strFolder.Substring(strFrom.Length);
                }
            }
            return p_strFolder;
        }

        /// <summary>
        /// True without the date filter, or when the item's day lies from p_dtFrom to p_dtTo (both days included).
        /// </summary>
        private static bool inRange(bool p_bFilter, DateTime p_dtFrom, DateTime p_dtTo, DateTime p_dtValue)
        {
            return !p_bFilter || (p_dtValue.Date >= p_dtFrom.Date && p_dtValue.Date <= p_dtTo.Date);
        }

        /// <summary>
        /// True when a contact with the same values in the chosen fields (FullName or ContactItem property names) came before;
        /// a contact with none of those fields filled is no duplicate.
        /// </summary>
        private bool isDuplicate(ContactItem p_objContact)
        {
            if (!m_objFilter.bIsExcludeDupContacts || m_objFilter.DupContactFields == null || m_objFilter.DupContactFields.Count == 0)
                return false;
            string strKey = string.Join("\u0001", m_objFilter.DupContactFields.Select(f => f == "FullName"
                ? fullName(p_objContact)
                : Convert.ToString(typeof(ContactItem).GetProperty(f)?.GetValue(p_objContact), CultureInfo.InvariantCulture)).Select(s => (s ?? "").Trim()));
            return strKey.Trim('\u0001').Length > 0 && !m_objContactKeys.Add(strKey);
        }

        private static string fullName(ContactItem p_objContact)
        {
            return string.Join(" ", new[] { p_objContact.FirstName, p_objContact.MiddleName, p_objContact.LastName }.Where(s => !string.IsNullOrEmpty(s)));
        }

        #endregion

        #region Names

        /// <summary>
        /// The external contacts: name to address, from CSVDictionary or else the CSV file (a heading line, then name,address).
        /// </summary>
        private Dictionary<string, string> readCSV()
        {
            if (!m_objFilter.bIsAddCSV)
                return null;
            Dictionary<string, string> objCSV = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (m_objFilter.CSVDictionary != null && m_objFilter.CSVDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, string> objPair in m_objFilter.CSVDictionary)
                    objCSV[objPair.Key.Trim()] = objPair.Value.Trim();
            }
            else if (File.Exists(m_objFilter.CSVFilePath))
            {
                foreach (string[] arrLine in File.ReadAllLines(m_objFilter.CSVFilePath).Skip(1).Select(s => s.Split(',')))
                    if (arrLine.Length > 1 && arrLine[0].Trim().Length > 0 && arrLine[1].Trim().Length > 0)
                        objCSV[arrLine[0].Trim()] = arrLine[1].Trim();
            }
            return objCSV;
        }

        /// <summary>
        /// The address for a name: from the external contacts; an internet address as it is; a Notes name
        /// in the SMTP format at the domain when that is set, else abbreviated (John Smith/Acme).
        /// </summary>
        private string address(string p_strName)
        {
            string strName = (p_strName ?? "").Trim();
            string strAddress;
            if (strName.Length == 0)
                return strName;
            if (m_objCSV != null && (m_objCSV.TryGetValue(strName, out strAddress) || m_objCSV.TryGetValue(abbreviate(strName), out strAddress)
                || m_objCSV.TryGetValue(commonName(strName), out strAddress)))
                return strAddress;
            if (strName.Contains("@"))
                return strName;
            if (m_objFilter.bIsSetSMTP)
                return smtpAddress(commonName(strName));
            return abbreviate(strName);
        }

        private string addresses(XmlElement p_objDocument, string p_strItem)
        {
            return string.Join(";", values(p_objDocument, p_strItem).Select(address));
        }

        /// <summary>
        /// SMTPFormat with FirstName and LastName replaced by the name's first and last word, lower case, at DomainName
        /// (FirstName.LastName when no format is given).
        /// </summary>
        private string smtpAddress(string p_strCommonName)
        {
            string[] arrWords = p_strCommonName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string strFormat = string.IsNullOrEmpty(m_objFilter.SMTPFormat) ? "FirstName.LastName" : m_objFilter.SMTPFormat;
            string strLocal = Regex.Replace(strFormat, "FirstName", (arrWords.FirstOrDefault() ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase);
            strLocal = Regex.Replace(strLocal, "LastName", (arrWords.Length > 1 ? arrWords.Last() : "").Replace("$", "$$"), RegexOptions.IgnoreCase);
            strLocal = strLocal.Trim('.', '_', '-').ToLowerInvariant();
            string strDomain = (m_objFilter.DomainName ?? "").Trim().TrimStart('@');
            return strDomain.Length > 0 ? strLocal + "@" + strDomain : strLocal;
        }

        /// <summary>CN=John Smith/OU=HR/O=Acme becomes John Smith/HR/Acme.</summary>
        private static string abbreviate(string p_strName)
        {
            return Regex.Replace(p_strName, @"(^|/)\s*(CN|OU|O|C)=", "$1", RegexOptions.IgnoreCase);
        }

        /// <summary>CN=John Smith/O=Acme becomes John Smith.</summary>
        private static string commonName(string p_strName)
        {
            return abbreviate(p_strName).Split('/')[0].Trim();
        }

        #endregion

        #region DXL

        private static List<XmlElement> children(XmlElement p_objParent, string p_strName)
        {
            return p_objParent.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == p_strName).ToList();
        }

        /// <summary>
        /// The items of that name; a sealed (encrypted) item only when encryption is to be removed.
        /// </summary>
        private List<XmlElement> items(XmlElement p_objDocument, string p_strName)
        {
            return children(p_objDocument, "item").Where(e => string.Equals(e.GetAttribute("name"), p_strName, StringComparison.OrdinalIgnoreCase)
                && (m_objFilter.bIsEncryption || e.GetAttribute("seal") != "true")).ToList();
        }

        /// <summary>
        /// The text, number and datetime values of the items of that name.
        /// </summary>
        private List<string> values(XmlElement p_objDocument, string p_strName)
        {
            return items(p_objDocument, p_strName).SelectMany(e => e.GetElementsByTagName("*").OfType<XmlElement>())
                .Where(e => e.LocalName == "text" || e.LocalName == "number" || e.LocalName == "datetime")
                .Select(e => e.InnerText.Trim()).Where(s => s.Length > 0).ToList();
        }

        private string text(XmlElement p_objDocument, string p_strName)
        {
            return string.Join(";", values(p_objDocument, p_strName));
        }

        private DateTime date(XmlElement p_objDocument, string p_strName)
        {
            string strValue = values(p_objDocument, p_strName).FirstOrDefault();
            return strValue == null ? DateTime.MinValue : parseDate(strValue);
        }

        /// <summary>
        /// A DXL datetime, 20240102T103000,00+01: a date alone as it is, a time with its zone in local time.
        /// </summary>
        private static DateTime parseDate(string p_strValue)
        {
            Match objMatch = Regex.Match(p_strValue, @"^(\d{8})(?:T(\d{6})(?:,\d+)?)?(Z|[+-]\d{2}(?:\d{2})?)?$");
            if (!objMatch.Success)
                return DateTime.MinValue;
            DateTime dtValue = DateTime.ParseExact(objMatch.Groups[1].Value + (objMatch.Groups[2].Success ? objMatch.Groups[2].Value : "000000"),
                "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            if (!objMatch.Groups[2].Success || !objMatch.Groups[3].Success)
                return dtValue;
            string strZone = objMatch.Groups[3].Value;
            TimeSpan tsOffset = strZone == "Z" ? TimeSpan.Zero
                : new TimeSpan(int.Parse(strZone.Substring(1, 2)), strZone.Length > 3 ? int.Parse(strZone.Substring(3, 2)) : 0, 0);
            return new DateTimeOffset(dtValue, strZone.StartsWith("-") ? -tsOffset : tsOffset).LocalDateTime;
        }

        /// <summary>Notes Importance 1 high, 2 normal, 3 low as 2, 1, 0.</summary>
        private static int importance(string p_strValue)
        {
            return p_strValue == "1" ? 2 : p_strValue == "3" ? 0 : 1;
        }

        /// <summary>
        /// The files of the $FILE items, unless attachments are excluded.
        /// </summary>
        private List<Attachment> attachments(XmlElement p_objDocument)
        {
            if (m_bExcludeAttachments)
                return new List<Attachment>();
            return items(p_objDocument, "$FILE").SelectMany(e => e.GetElementsByTagName("*").OfType<XmlElement>()).Where(e => e.LocalName == "file")
                .Select(e => new Attachment
                {
                    FileName = e.GetAttribute("name"),
                    Extension = Path.GetExtension(e.GetAttribute("name")),
                    AsArray = Convert.FromBase64String(children(e, "filedata").Select(d => d.InnerText).FirstOrDefault() ?? "")
                }).ToList();
        }

        private string body(XmlElement p_objDocument, out string p_strHtml)
        {
            return body(p_objDocument, "Body", out p_strHtml);
        }

        /// <summary>
        /// The item as plain text, and a richtext one also as HTML (null for a text item).
        /// </summary>
        private string body(XmlElement p_objDocument, string p_strItem, out string p_strHtml)
        {
            p_strHtml = null;
            XmlElement objRich = items(p_objDocument, p_strItem).SelectMany(e => children(e, "richtext")).FirstOrDefault();
            if (objRich == null)
                return string.Join("\r\n", values(p_objDocument, p_strItem));

            StringBuilder sbText = new StringBuilder();
            StringBuilder sbHtml = new StringBuilder("<html><body>");
            foreach (XmlElement objPar in children(objRich, "par"))
            {
                sbHtml.Append("<p>");
                inline(objPar, sbText, sbHtml);
                sbHtml.Append("</p>");
                sbText.Append("\r\n");
            }
            p_strHtml = sbHtml.Append("</body></html>").ToString();
            return sbText.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Text, runs (font style bold / italic / underline), breaks, urllinks and doclinks of a paragraph.
        /// A doclink becomes its notes:// link when doclinks are chosen, else it is left out.
        /// </summary>
        private void inline(XmlNode p_objNode, StringBuilder p_sbText, StringBuilder p_sbHtml)
        {
            foreach (XmlNode objNode in p_objNode.ChildNodes)
            {
                if (objNode is XmlText || objNode is XmlWhitespace || objNode is XmlSignificantWhitespace)
                {
                    p_sbText.Append(objNode.Value);
                    p_sbHtml.Append(WebUtility.HtmlEncode(objNode.Value));
                    continue;
                }
                XmlElement objElement = objNode as XmlElement;
                if (objElement == null)
                    continue;
                switch (objElement.LocalName)
                {
                    case "break":
                        p_sbText.Append("\r\n");
                        p_sbHtml.Append("<br>");
                        break;
                    case "doclink":
                        if (m_objFilter.bIsDockLink)
                        {
                            string strUrl = "notes://" + objElement.GetAttribute("server") + "/" + objElement.GetAttribute("database") + "/"
                                + objElement.GetAttribute("view") + "/" + objElement.GetAttribute("document");
                            string strDescription = objElement.GetAttribute("description");
                            p_sbText.Append(strDescription + " <" + strUrl + ">");
                            p_sbHtml.Append("<a href=\"" + WebUtility.HtmlEncode(strUrl) + "\">" + WebUtility.HtmlEncode(strDescription) + "</a>");
                        }
                        break;
                    case "urllink":
                        p_sbHtml.Append("<a href=\"" + WebUtility.HtmlEncode(objElement.GetAttribute("href")) + "\">");
                        inline(objElement, p_sbText, p_sbHtml);
                        p_sbHtml.Append("</a>");
                        break;
                    case "run":
                        string strStyle = children(objElement, "font").Select(f => f.GetAttribute("style")).FirstOrDefault() ?? "";
                        string[] arrTags = new[] { "bold:b", "italic:i", "underline:u" }.Where(t => strStyle.Contains(t.Split(':')[0])).Select(t => t.Split(':')[1]).ToArray();
                        foreach (string strTag in arrTags)
                            p_sbHtml.Append("<" + strTag + ">");
                        inline(objElement, p_sbText, p_sbHtml);
                        foreach (string strTag in Enumerable.Reverse(arrTags))
                            p_sbHtml.Append("</" + strTag + ">");
                        break;
                    default:
                        inline(objElement, p_sbText, p_sbHtml);
                        break;
                }
            }
        }

        /// <summary>
        /// Inbox is the InBox; a folder of appointments, contacts, tasks or journal entries (by its first document) has that type.
        /// </summary>
        private static FolderType folderType(string p_strFolder, List<XmlElement> p_objDocuments)
        {
            if (string.Equals(p_strFolder, "Inbox", StringComparison.OrdinalIgnoreCase))
                return FolderType.InBox;
            switch (p_objDocuments.Select(d => d.GetAttribute("form").ToLowerInvariant()).FirstOrDefault())
            {
                case "appointment": return FolderType.APPOINTMENT;
                case "person":
                case "group": return FolderType.CONTACT;
                case "task": return FolderType.TASK;
                case "journalentry":
                case "journal": return FolderType.JOURNAL;
                default: return FolderType.UserDefined;
            }
        }

        #endregion
    }
}
