using System;
using System.Globalization;
using System.IO;
using System.Text;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Writes mails in mboxrd format. Layout: the .mbox path Manager gives is a folder; each mail folder
    /// becomes one mbox file under it, named by the segments of its '\' separated folder path:
    /// "\Inbox" is "&lt;x&gt;.mbox/Inbox.mbox", "\Inbox\Sub" is "&lt;x&gt;.mbox/Inbox/Sub.mbox",
    /// "\\&lt;nsf&gt;\Inbox" is "&lt;x&gt;.mbox/&lt;nsf&gt;/Inbox.mbox". Items that are not mail are reported as failures.
    /// </summary>
    public class MboxWriter : IWriter
    {
        private static readonly ILog m_objLogFile = LogManager.GetLogger("MboxWriter");
        /// <summary>
        /// The bytes that startsWithFrom matches after any leading run of '&gt;'.
        /// </summary>
        private static readonly byte[] m_objFromBytes = Encoding.ASCII.GetBytes("From ");

        private readonly string m_strRootPath;
        /// <summary>
        /// Only one mbox file is open at a time. Switching folders closes it, so items that
        /// alternate between folders reopen files each time.
        /// </summary>
        private string m_strOpenFilePath;
        private FileStream m_objOpenStream;

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// Creates the folder at p_strPath that holds the mbox files.
        /// </summary>
        public MboxWriter(CreateWriterParams p_objParams)
        {
            // Makes '\' the platform's separator, so the root path also works where '\' is not a
            // separator.
            m_strRootPath = p_objParams.p_strPath.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(m_strRootPath);
        }

        /// <summary>
        /// Creates the folder's mbox file (empty) if it does not exist.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                // Opening the stream is the point. It stays open for the items of this folder that
                // follow.
                getStream(p_objFolder.m_folderPath);
                return true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("MboxWriter AddFolder: " + p_objFolder.m_folderPath, objEx);
                return false;
            }
        }

        /// <summary>
        /// Appends the mail's .eml to its folder's mbox file; any other item is reported through OnExportFailure.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            // A null folder falls back to the item's own FolderPath.
            string strFolderPath = p_objFolder != null ? p_objFolder.m_folderPath : objItem.FolderPath;
            Mail objMail = objItem as Mail;
            try
            {
                if (objMail == null)
                {
                    // Falls through to OnExportFailure and returns false.
                    m_objLogFile.Warn("MboxWriter AddItem: not a mail, skipped: " + objItem.GetType().Name);
                }
                else
                {
                    // The .eml is read before the mbox is opened, so an unreadable file leaves no
                    // separator line behind.
                    byte[] objEml = File.ReadAllBytes(objMail.m_strEMLFilePath);
                    FileStream objStream = getStream(strFolderPath);
                    // The separator ends with a bare '\n'. The .eml's own line ends are copied
                    // unchanged.
                    byte[] objSeparator = Encoding.ASCII.GetBytes(fromLine(objMail) + "\n");
                    objStream.Write(objSeparator, 0, objSeparator.Length);
                    writeQuoted(objStream, objEml);
                    // Flushed after every mail, so a later failure does not lose mails already
                    // written.
                    objStream.Flush();
                    return true;
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("MboxWriter AddItem: " + objItem.Subject, objEx);
                // A full disk is reported twice: through OnExportDriveFull and as an item failure
                // below.
                if (isDiskFull(objEx) && OnExportDriveFull != null)
                    OnExportDriveFull();
            }
            if (OnExportFailure != null)
                OnExportFailure(new ItemInfo { FolderPath = strFolderPath, Subject = objItem.Subject, Type = itemType(objItem) });
            return false;
        }

        /// <summary>
        /// Closes the open mbox file.
        /// </summary>
        public void Release()
        {
            if (m_objOpenStream != null)
                m_objOpenStream.Dispose();
            m_objOpenStream = null;
            m_strOpenFilePath = null;
        }

        /// <summary>
        /// The open stream of the folder's mbox file, opening (creating) it for appending when another is open.
        /// </summary>
        private FileStream getStream(string p_strFolderPath)
        {
            string strPath = m_strRootPath;
            // Empty segments are dropped, so "\\nsf\Inbox" and "\nsf\Inbox" map to the same file.
            // A path with no segments maps to "Folder.mbox".
            string[] strSegments = (p_strFolderPath ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (strSegments.Length == 0)
                strSegments = new[] { "Folder" };
            foreach (string strSegment in strSegments)
                strPath = Path.Combine(strPath, fileName(strSegment));
            // Only the last segment gets ".mbox". Earlier segments become folders: "\Inbox\Sub"
            // gives root/Inbox/Sub.mbox.
            strPath += ".mbox";
            // Ordinal, case-sensitive comparison, so the same folder written in two casings
            // reopens the stream.
            if (strPath != m_strOpenFilePath)
            {
                Release();
                Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                // Append creates a missing file and keeps existing content, so a rerun adds to
                // earlier mbox files.
                m_objOpenStream = new FileStream(strPath, FileMode.Append, FileAccess.Write);
                m_strOpenFilePath = strPath;
            }
            return m_objOpenStream;
        }

        /// <summary>
        /// A folder name made safe as a file name.
        /// </summary>
        private static string fileName(string p_strSegment)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                p_strSegment = p_strSegment.Replace(c, '_');
            p_strSegment = p_strSegment.Trim();
            // An empty name, or one of only dots, would mean the folder itself or its parent. ""
            // becomes "_" and ".." becomes "_..".
            return p_strSegment.Trim('.').Length == 0 ? "_" + p_strSegment : p_strSegment;
        }

        /// <summary>
        /// The separator line: "From &lt;sender&gt; &lt;asctime date&gt;".
        /// </summary>
        private static string fromLine(Mail p_objMail)
        {
            // A space would split the fields of the separator line, so spaces become '_'.
            string strSender = string.IsNullOrWhiteSpace(p_objMail.SenderEmailAddress) ? "MAILER-DAEMON"
                : p_objMail.SenderEmailAddress.Trim().Replace(' ', '_');
            // Sent date, else received date, else now. DateTime.MinValue marks an unset date.
            DateTime dtDate = p_objMail.SentOn != DateTime.MinValue ? p_objMail.SentOn
                : p_objMail.ReceivedDateTime != DateTime.MinValue ? p_objMail.ReceivedDateTime : DateTime.Now;
            // As in asctime, the day is padded with a space rather than a zero: day 5 gives " 5".
            return "From " + strSender + " " + dtDate.ToString("ddd MMM ", CultureInfo.InvariantCulture)
                + dtDate.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2) + dtDate.ToString(" HH:mm:ss yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the message with every line matching "^>*From " quoted by one more '>' (mboxrd), ending with a blank line.
        /// </summary>
        private static void writeQuoted(Stream p_objStream, byte[] p_objEml)
        {
            int iStart = 0;
            while (iStart < p_objEml.Length)
            {
                // A line ends after '\n', and a '\r' before it stays in the line. The last line
                // may have no '\n'.
                int iEnd = Array.IndexOf(p_objEml, (byte)'\n', iStart);
                iEnd = iEnd < 0 ? p_objEml.Length : iEnd + 1;
                int iFrom = iStart;
                // Leading '>' are skipped, so ">From " becomes ">>From " and a reader strips
                // exactly one '>'.
                while (iFrom < iEnd && p_objEml[iFrom] == (byte)'>')
                    iFrom++;
                if (startsWithFrom(p_objEml, iFrom, iEnd))
                    p_objStream.WriteByte((byte)'>');
                p_objStream.Write(p_objEml, iStart, iEnd - iStart);
                iStart = iEnd;
            }
            // The message always ends with a newline, then one blank line comes before the next
            // "From ". An empty .eml writes only "\n".
            if (p_objEml.Length > 0 && p_objEml[p_objEml.Length - 1] != (byte)'\n')
                p_objStream.WriteByte((byte)'\n');
            p_objStream.WriteByte((byte)'\n');
        }

        private static bool startsWithFrom(byte[] p_objBytes, int p_iIndex, int p_iEnd)
        {
            // A line shorter than "From " cannot match. This check also keeps the loop index
            // inside the array.
            if (p_iEnd - p_iIndex < m_objFromBytes.Length)
                return false;
            for (int i = 0; i < m_objFromBytes.Length; i++)
                if (p_objBytes[p_iIndex + i] != m_objFromBytes[i])
                    return false;
            return true;
        }

        /// <summary>
        /// True for the IO errors ERROR_HANDLE_DISK_FULL and ERROR_DISK_FULL.
        /// </summary>
        private static bool isDiskFull(Exception p_objEx)
        {
            // The low 16 bits of HResult hold the Win32 error code.
            return p_objEx is IOException && ((p_objEx.HResult & 0xFFFF) == 0x27 || (p_objEx.HResult & 0xFFFF) == 0x70);
        }

        /// <summary>
        /// The ItemType reported for an item.
        /// </summary>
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
