// Stand-in for Outlook/MAPI PST writing (PST files are written through Outlook, which is not here).
// Format: each .pst file is a ZIP archive. Every mail folder is a directory entry named by the segments
// of its '\' separated folder path ("\Inbox\Sub" is "Inbox/Sub/"); its items are entries in it named
// "<number> <subject>.<ext>": mails .eml (the MIME message), appointments .ics (iCalendar VEVENT),
// tasks .ics (VTODO), journals .ics (VJOURNAL), contacts .vcf (vCard 3.0), distribution lists .vcf
// (vCard 4.0, KIND:group), notes .txt. With a size limit, the next items go to "<name>(1).pst", "<name>(2).pst" ...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using log4net;
using TORTEZA.ICSWriter;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.PSTWriter
{
    /// <summary>
    /// Writes folders and items into a ZIP archive at the .pst path, starting a next file at the size limit.
    /// </summary>
    public class PSTWriter : IWriter
    {
        /// <summary>
        /// Each AddItem turns an item into bytes: a mail or appointment is read from its existing
        /// file, while contacts, lists, tasks, journals and notes become vCard, iCalendar or plain
        /// text built here. The bytes are stored as a ZIP entry named by folder and a running
        /// number, and a new file is started first when the estimated archive size would pass the
        /// limit. Release writes the ZIP directory on dispose. The output is therefore a ZIP, not
        /// the binary store format that Outlook writes and reads as a real PST.
        /// </summary>
        private static readonly ILog m_objLogFile = LogManager.GetLogger("PSTWriter");
        private static readonly Encoding m_objUtf8 = new UTF8Encoding(false);
        /// <summary>Bytes a ZIP entry adds beside its data and twice its name (local and central headers, descriptor).</summary>
        private const int ENTRY_OVERHEAD = 128;

        private readonly string m_strPath;
        private readonly long m_lSizeLimit;
        private int m_iFileNumber;
        private int m_iItemNumber;
        private FileStream m_objStream;
        private ZipArchive m_objZip;
        private long m_lCentralDirectorySize;
        private int m_iFileItems;
        private HashSet<string> m_objEntryFolders;

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// Creates the file at p_strPath (Mode.Create); SizeLimit (bytes, 0 for none) splits it.
        /// </summary>
        public PSTWriter(CreateWriterParams p_objParams)
        {
            if (p_objParams.objMode != Mode.Create)
                throw new NotSupportedException("PSTWriter: only Mode.Create is supported");
            m_strPath = p_objParams.p_strPath.Replace('\\', Path.DirectorySeparatorChar);
            m_lSizeLimit = p_objParams.SizeLimit;
            open(m_strPath);
        }

        /// <summary>
        /// Adds the folder's directory entry, so that empty folders are kept.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                addFolderEntry(folderEntryName(p_objFolder.m_folderPath));
                return true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("PSTWriter AddFolder: " + p_objFolder.m_folderPath, objEx);
                raiseDriveFull(objEx);
                return false;
            }
        }

        /// <summary>
        /// Adds the item as a file of its folder; failures are reported through OnExportFailure.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            string strFolderPath = p_objFolder != null ? p_objFolder.m_folderPath : objItem.FolderPath;
            try
            {
                string strExtension;
                byte[] objContent = itemContent(objItem, out strExtension);
                if (objContent != null)
                {
                    string strFolder = folderEntryName(strFolderPath);
                    string strName = strFolder + (++m_iItemNumber).ToString("D6") + " " + fileName(objItem is DistListItem && string.IsNullOrEmpty(objItem.Subject) ? ((DistListItem)objItem).DLName : objItem.Subject, 60) + strExtension;
                    long lNeeded = objContent.Length + objContent.Length / 1000 + ENTRY_OVERHEAD + 2 * m_objUtf8.GetByteCount(strName);
                    if (m_lSizeLimit > 0 && m_iFileItems > 0 && m_objStream.Position + m_lCentralDirectorySize + lNeeded > m_lSizeLimit)
                        nextFile();
                    addFolderEntry(strFolder);
                    using (Stream objEntry = createEntry(strName).Open())
                        objEntry.Write(objContent, 0, objContent.Length);
                    m_iFileItems++;
                    return true;
                }
                m_objLogFile.Warn("PSTWriter AddItem: no content for " + objItem.GetType().Name + " " + objItem.Subject);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("PSTWriter AddItem: " + objItem.Subject, objEx);
                raiseDriveFull(objEx);
            }
            if (OnExportFailure != null)
                OnExportFailure(new ItemInfo { FolderPath = strFolderPath, Subject = objItem.Subject, Type = itemType(objItem) });
            return false;
        }

        /// <summary>
        /// Writes the archive's directory and closes the file.
        /// </summary>
        public void Release()
        {
            if (m_objZip != null)
                m_objZip.Dispose();
            if (m_objStream != null)
                m_objStream.Dispose();
            m_objZip = null;
            m_objStream = null;
        }

        private void open(string p_strPath)
        {
            string strDirectory = Path.GetDirectoryName(p_strPath);
            if (!string.IsNullOrEmpty(strDirectory))
                Directory.CreateDirectory(strDirectory);
            m_objStream = new FileStream(p_strPath, FileMode.Create, FileAccess.ReadWrite);
            m_objZip = new ZipArchive(m_objStream, ZipArchiveMode.Create, true);
            m_lCentralDirectorySize = 22;
            m_iFileItems = 0;
            m_objEntryFolders = new HashSet<string>();
        }

        /// <summary>
        /// Closes the file and opens the next free "&lt;name&gt;(n).pst".
        /// </summary>
        private void nextFile()
        {
            Release();
            string strNext;
            do
            {
                strNext = Path.Combine(Path.GetDirectoryName(m_strPath) ?? "",
                    Path.GetFileNameWithoutExtension(m_strPath) + "(" + ++m_iFileNumber + ")" + Path.GetExtension(m_strPath));
            } while (File.Exists(strNext));
            m_objLogFile.Info("PSTWriter: size limit reached, going on in " + strNext);
            open(strNext);
        }

        private ZipArchiveEntry createEntry(string p_strName)
        {
            m_lCentralDirectorySize += 46 + m_objUtf8.GetByteCount(p_strName);
            return m_objZip.CreateEntry(p_strName, CompressionLevel.Optimal);
        }

        /// <summary>
        /// Adds a directory entry for the folder (and its parents) once per file.
        /// </summary>
        private void addFolderEntry(string p_strFolder)
        {
            for (int i = p_strFolder.IndexOf('/'); i >= 0; i = p_strFolder.IndexOf('/', i + 1))
            {
                string strFolder = p_strFolder.Substring(0, i + 1);
                if (m_objEntryFolders.Add(strFolder))
                    createEntry(strFolder);
            }
        }

        /// <summary>
        /// "Inbox/Sub/" for the folder path "\Inbox\Sub" (or "\\&lt;nsf&gt;\Inbox\Sub" for "&lt;nsf&gt;/Inbox/Sub/").
        /// </summary>
        private static string folderEntryName(string p_strFolderPath)
        {
            StringBuilder objName = new StringBuilder();
            foreach (string strSegment in (p_strFolderPath ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                objName.Append(fileName(strSegment, 100)).Append('/');
            return objName.Length == 0 ? "Folder/" : objName.ToString();
        }

        /// <summary>
        /// A name made safe as a file name, at most p_iLength characters.
        /// </summary>
        private static string fileName(string p_strName, int p_iLength)
        {
            StringBuilder objName = new StringBuilder();
            foreach (char c in (p_strName ?? "").Trim())
                objName.Append(c < ' ' || "/\\:*?\"<>|".IndexOf(c) >= 0 ? '_' : c);
            string strName = objName.Length > p_iLength ? objName.ToString(0, p_iLength) : objName.ToString();
            return strName.Trim('.', ' ').Length == 0 ? "_" + strName : strName;
        }

        /// <summary>
        /// The item's file content and extension; null when the item has none.
        /// </summary>
        private static byte[] itemContent(GenericMessageItem p_objItem, out string p_strExtension)
        {
            p_strExtension = ".txt";
            if (p_objItem is Mail)
            {
                p_strExtension = ".eml";
                return File.ReadAllBytes(((Mail)p_objItem).m_strEMLFilePath);
            }
            if (p_objItem is AppointmentItem)
            {
                p_strExtension = ".ics";
                return File.ReadAllBytes(((AppointmentItem)p_objItem).ICSPath);
            }
            StringBuilder objText = new StringBuilder();
            if (p_objItem is ContactItem)
            {
                p_strExtension = ".vcf";
                vCard((ContactItem)p_objItem, objText);
            }
            else if (p_objItem is DistListItem)
            {
                p_strExtension = ".vcf";
                DistListItem objList = (DistListItem)p_objItem;
                objText.Append("BEGIN:VCARD\r\nVERSION:4.0\r\nKIND:group\r\n");
                line(objText, "FN", string.IsNullOrEmpty(objList.DLName) ? objList.Subject : objList.DLName);
                if (objList.Members != null)
                    foreach (DistListEntry objMember in objList.Members)
                        if (!string.IsNullOrEmpty(objMember.EmailID))
                            objText.Append("MEMBER:mailto:").Append(objMember.EmailID.Trim()).Append("\r\n");
                line(objText, "NOTE", objList.Body);
                objText.Append("END:VCARD\r\n");
            }
            else if (p_objItem is TaskItem)
            {
                p_strExtension = ".ics";
                TaskItem objTask = (TaskItem)p_objItem;
                calendarStart(objText, "VTODO", objTask);
                date(objText, "DTSTART", objTask.StartDate);
                date(objText, "DUE", objTask.DueDate);
                date(objText, "COMPLETED", objTask.DateCompleted);
                if (objTask.IsRecurring)
                    objText.Append(new ConvertToICS(new AppointmentItem { IsRecurring = true, RecurrenceObject = objTask.ObjectRecurrence }).getReccurringData().TrimStart());
                objText.Append("STATUS:").Append(objTask.Status == Status.Completed ? "COMPLETED"
                    : objTask.Status == Status.NotStarted ? "NEEDS-ACTION" : "IN-PROCESS").Append("\r\n");
                objText.Append("PRIORITY:").Append(objTask.Priority > 0 ? 1 : objTask.Priority < 0 ? 9 : 5).Append("\r\n");
                objText.Append("PERCENT-COMPLETE:").Append(objTask.PercentComplete).Append("\r\n");
                calendarEnd(objText, "VTODO");
            }
            else if (p_objItem is JournalItem)
            {
                p_strExtension = ".ics";
                JournalItem objJournal = (JournalItem)p_objItem;
                calendarStart(objText, "VJOURNAL", objJournal);
                date(objText, "DTSTART", objJournal.Start);
                calendarEnd(objText, "VJOURNAL");
            }
            else if (p_objItem is NoteItem)
            {
                objText.Append(p_objItem.Subject).Append("\r\n\r\n").Append(p_objItem.Body);
            }
            else
            {
                return null;
            }
            return m_objUtf8.GetBytes(objText.ToString());
        }

        /// <summary>
        /// A vCard 3.0 of the contact's names, e-mail addresses, telephone numbers, addresses and notes.
        /// </summary>
        private static void vCard(ContactItem p_objContact, StringBuilder p_objText)
        {
            p_objText.Append("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            string strFullName = string.Join(" ", new[] { p_objContact.FirstName, p_objContact.MiddleName, p_objContact.LastName }.Where(s => !string.IsNullOrWhiteSpace(s)));
            line(p_objText, "FN", strFullName.Length > 0 ? strFullName : string.IsNullOrEmpty(p_objContact.FileAs) ? p_objContact.Subject : p_objContact.FileAs);
            p_objText.Append("N:").Append(escape(p_objContact.LastName)).Append(';').Append(escape(p_objContact.FirstName)).Append(';')
                .Append(escape(p_objContact.MiddleName)).Append(';').Append(escape(p_objContact.Title)).Append(';').Append(escape(p_objContact.Suffix)).Append("\r\n");
            line(p_objText, "NICKNAME", p_objContact.NickName);
            line(p_objText, "ORG", p_objContact.CompanyName);
            line(p_objText, "TITLE", p_objContact.JobTitle);
            line(p_objText, "EMAIL;TYPE=INTERNET", p_objContact.Email1Address);
            line(p_objText, "EMAIL;TYPE=INTERNET", p_objContact.Email2Address);
            line(p_objText, "EMAIL;TYPE=INTERNET", p_objContact.Email3Address);
            line(p_objText, "TEL;TYPE=WORK", p_objContact.BusinessTelephoneNumber);
            line(p_objText, "TEL;TYPE=HOME", p_objContact.HomeTelephoneNumber);
            line(p_objText, "TEL;TYPE=CELL", p_objContact.MobileTelephoneNumber);
            line(p_objText, "TEL;TYPE=WORK,FAX", p_objContact.BusinessFaxNumber);
            line(p_objText, "TEL;TYPE=HOME,FAX", p_objContact.HomeFaxNumber);
            address(p_objText, "WORK", p_objContact.BusinessAddressStreet, p_objContact.BusinessAddressCity, p_objContact.BusinessAddressState,
                p_objContact.BusinessAddressPostalCode, p_objContact.BusinessAddressCountry);
            address(p_objText, "HOME", p_objContact.HomeAddressStreet, p_objContact.HomeAddressCity, p_objContact.HomeAddressState,
                p_objContact.HomeAddressPostalCode, p_objContact.HomeAddressCountry);
            line(p_objText, "URL", string.IsNullOrEmpty(p_objContact.WebPage) ? p_objContact.BusinessHomePage : p_objContact.WebPage);
            if (p_objContact.Birthday != DateTime.MinValue)
                p_objText.Append("BDAY:").Append(p_objContact.Birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).Append("\r\n");
            line(p_objText, "CATEGORIES", p_objContact.Categories);
            line(p_objText, "NOTE", p_objContact.Body);
            p_objText.Append("END:VCARD\r\n");
        }

        private static void address(StringBuilder p_objText, string p_strType, string p_strStreet, string p_strCity, string p_strState, string p_strCode, string p_strCountry)
        {
            if (string.IsNullOrEmpty(p_strStreet + p_strCity + p_strState + p_strCode + p_strCountry))
                return;
            p_objText.Append("ADR;TYPE=").Append(p_strType).Append(":;;").Append(escape(p_strStreet)).Append(';').Append(escape(p_strCity)).Append(';')
                .Append(escape(p_strState)).Append(';').Append(escape(p_strCode)).Append(';').Append(escape(p_strCountry)).Append("\r\n");
        }

        private static void calendarStart(StringBuilder p_objText, string p_strComponent, GenericMessageItem p_objItem)
        {
            p_objText.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//TORTEZA//PSTWriter stand-in//EN\r\nBEGIN:").Append(p_strComponent).Append("\r\n");
            p_objText.Append("UID:").Append(Guid.NewGuid()).Append("\r\n");
            p_objText.Append("DTSTAMP:").Append(DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture)).Append("\r\n");
            line(p_objText, "SUMMARY", p_objItem.Subject);
            line(p_objText, "DESCRIPTION", p_objItem.Body);
            line(p_objText, "CATEGORIES", p_objItem.Categories);
        }

        private static void calendarEnd(StringBuilder p_objText, string p_strComponent)
        {
            p_objText.Append("END:").Append(p_strComponent).Append("\r\nEND:VCALENDAR\r\n");
        }

        private static void date(StringBuilder p_objText, string p_strName, DateTime p_dtValue)
        {
            if (p_dtValue != DateTime.MinValue)
                p_objText.Append(p_strName).Append(':').Append(p_dtValue.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture)).Append("\r\n");
        }

        /// <summary>
        /// A "NAME:value" line, left out when the value is empty.
        /// </summary>
        private static void line(StringBuilder p_objText, string p_strName, string p_strValue)
        {
            if (!string.IsNullOrEmpty(p_strValue))
                p_objText.Append(p_strName).Append(':').Append(escape(p_strValue)).Append("\r\n");
        }

        /// <summary>
        /// Escapes a vCard / iCalendar text value.
        /// </summary>
        private static string escape(string p_strValue)
        {
            return (p_strValue ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>
        /// Reports a full disk (ERROR_HANDLE_DISK_FULL, ERROR_DISK_FULL) through OnExportDriveFull.
        /// </summary>
        private void raiseDriveFull(Exception p_objEx)
        {
            if (p_objEx is IOException && ((p_objEx.HResult & 0xFFFF) == 0x27 || (p_objEx.HResult & 0xFFFF) == 0x70) && OnExportDriveFull != null)
                OnExportDriveFull();
        }

        private static ItemType itemType(GenericMessageItem p_objItem)
        {
            if (p_objItem is ContactItem) return ItemType.Contact;
            if (p_objItem is AppointmentItem) return ItemType.Appointment;
            if (p_objItem is TaskItem) return ItemType.Task;
            if (p_objItem is JournalItem) return ItemType.Journal;
            if (p_objItem is NoteItem) return ItemType.Note;
            if (p_objItem is DistListItem) return ItemType.DistributionList;
            return ItemType.Email;
        }
    }
}
