using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A folder of the source mailbox.
    /// </summary>
    [Serializable]
    public class Folder
    {
        /// <summary>
        /// Null until set, since a new Folder() has no id.
        /// </summary>
        public FolderID m_objFolderID;
        /// <summary>'\' separated path, starting with the mailbox name.</summary>
        public string m_folderPath;
        public string m_strMailboxName;
        /// <summary>
        /// Defaults to InBox, the first member (0), when never set.
        /// </summary>
        public FolderType m_FolderType;
    }

    [Serializable]
    public class FolderID
    {
        public string m_strFolderID;
    }

    /// <summary>
    /// Kind of items a folder holds. The Office 365 writer reads it by name (ToString()): APPOINTMENT,
    /// CONTACT, CONTACTGROUP, TASK and JOURNAL become calendar, contact, task and journal folders.
    /// </summary>
    public enum FolderType
    {
        InBox, OutBox, UserDefined, APPOINTMENT, CONTACT, CONTACTGROUP, TASK, JOURNAL
    }
}
