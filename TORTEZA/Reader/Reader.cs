/*
 * Declares what a reader and its caller share. The delegates are the callbacks a reader raises as
 * it finds mailboxes, folders and each kind of item, reports progress and finishes a folder. The
 * parameter classes say where to read, what to read and which filters to apply. They nest:
 * ScanParams holds GetParams, which holds the attachment filter and a FilterOption, and
 * FilterOption holds the chosen item types in CheckItemType. All of these are plain holders with
 * public fields and no checks of their own.
 */
using System;
using System.Collections.Generic;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    /// <summary>
    /// The mailbox, folder and mail callbacks pass an untyped object, while the task, journal,
    /// list, contact and calendar callbacks pass their item type.
    /// </summary>
    public delegate void MailboxFound(object p_obj);
    public delegate void FolderFound(object p_obj);
    public delegate void MailFound(object p_obj);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);

    public enum ScanType
    {
        /// <summary>
        /// LOCAL is the only scan type declared.
        /// </summary>
        LOCAL
    }

    /// <summary>
    /// Raised when every item of a folder has been read.
    /// </summary>
    public class ClsFolderCompletion
    {
        public FolderID m_objFolderID;
        /// <summary>
        /// An unsigned count, so it cannot be negative.
        /// </summary>
        public uint m_uiFolderItemsCnt;
    }

    /// <summary>
    /// What a scan reads and how.
    /// </summary>
    public class ScanParams
    {
        public GetParams m_objGetParams;
        /// <summary>
        /// As Mode describes, FULL suits a reader scanning a store; Create is the writer's mode.
        /// </summary>
        public Mode m_objMode;
        public ScanType m_objScanType;
    }

    public class GetParams
    {
        public AttachFilterOptions AttachFilter;
        public FilterOption ObjectFilter;
        public bool m_IsNamesFileAdded;
        public string m_NamesFilePath;
    }

    public class AttachFilterOptions
    {
        public bool ExcludeAll;
    }

    /// <summary>
    /// The item types chosen for the export.
    /// </summary>
    public class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhContact;
        public bool bCkhJournal;
        public bool bCkhTask;
    }

    /// <summary>
    /// The export options as the reader applies them.
    /// </summary>
    public class FilterOption
    {
        public bool bAllDocument;
        public bool bInternetHeader;
        public bool bIsEncryption;
        public bool bIsHTML;
        public bool bIsDockLink;
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        public bool bIsTaskFilter;
        public bool bIsJournalFilter;
        /// <summary>
        /// Each item type has its own From/To pair next to its bIs...Filter flag; a field left
        /// unset holds DateTime.MinValue.
        /// </summary>
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
        public DateTime ObjDateCalFrom;
        public DateTime ObjDateCalTo;
        public DateTime ObjDateTaskFrom;
        public DateTime ObjDateTaskTo;
        public DateTime ObjJournalFrom;
        public DateTime ObjJournalTo;
        /// <summary>
        /// The fields compared to find duplicate contacts are listed in DupContactFields.
        /// </summary>
        public bool bIsExcludeDupContacts;
        public List<string> DupContactFields;
        public bool bIsSetSMTP;
        public string SMTPFormat;
        public string DomainName;
        public bool bIsAddCSV;
        public string CSVFilePath;
        public Dictionary<string, string> CSVDictionary;
        public bool bIsFolderMapping;
        public Dictionary<string, string> objMapFoldDictionary;
        public bool bIsIncludeFolder;
        public List<string> IncludeFoldList;
        public CheckItemType ObjChkItemType;
    }

    /// <summary>
    /// Parameters a reader is created with.
    /// </summary>
    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public bool m_IsDemoVersion;
    }

    /// <summary>
    /// Parameters of the NSF reader: a local file, or a mailbox on a Domino server.
    /// </summary>
    public class NSFCreateParam : CreateParam
    {
        public bool m_IsDominoServer;
        public string DominoServerName;
        public string DominoClientPassword;

        /// <summary>
        /// Leaves the Domino fields at their defaults: false and null.
        /// </summary>
        public NSFCreateParam()
        {
        }

        /// <summary>
        /// Sets only the Domino fields; the source and destination paths of CreateParam are left to
        /// be set separately.
        /// </summary>
        public NSFCreateParam(bool p_IsDominoServer, string p_strDominoServerName, string p_strDominoClientPassword)
        {
            m_IsDominoServer = p_IsDominoServer;
            DominoServerName = p_strDominoServerName;
            DominoClientPassword = p_strDominoClientPassword;
        }
    }
}
