using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Base of every item the reader raises and a writer stores; holds the properties several item kinds share.
    /// </summary>
    [Serializable]
    public class GenericMessageItem
    {
        /// <summary>
        /// Other item kinds derive from this class, and each subclass carries [Serializable]
        /// itself, because the attribute is not inherited and the serializer needs it on every
        /// class in the chain.
        /// </summary>
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        /// <summary>Categories separated by ';'.</summary>
        public string Categories { get; set; }
        public string Companies { get; set; }
        /// <summary>Recipients separated by ';'.</summary>
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        /// <summary>Mailbox folder path, '\' separated.</summary>
        public string FolderPath { get; set; }
        public long Size { get; set; }
        /// <summary>0 low, 1 normal, 2 high.</summary>
        public int Importance { get; set; }
        /// <summary>0 normal, 1 personal, 2 private, 3 confidential.</summary>
        public int Sensitivity { get; set; }
        /// <summary>0 none, 1 complete, 2 flagged.</summary>
        public int FlagStatus { get; set; }
        /// <summary>
        /// Unset dates read DateTime.MinValue, not null; the same holds for ReminderTime.
        /// </summary>
        public DateTime FlagDueBy { get; set; }
        public bool ReminderSet { get; set; }
        /// <summary>
        /// Nothing here checks that this is not negative or that ReminderSet is true.
        /// </summary>
        public int ReminderMinutesBeforeStart { get; set; }
        public DateTime ReminderTime { get; set; }
        public bool ReminderPlaySound { get; set; }
        public string ReminderSoundFile { get; set; }
        /// <summary>
        /// Null until set. An embedded item sits in Attachment.EmbeddedMessage, with IsEmbeded
        /// true.
        /// </summary>
        public List<Attachment> Attachments { get; set; }
    }

    /// <summary>
    /// Identifies an item and the folder it belongs to.
    /// </summary>
    [Serializable]
    public class ItemID
    {
        public FolderID m_objFolderID;
    }

    /// <summary>
    /// A file attachment or an embedded item.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        public string FileName { get; set; }
        /// <summary>Extension with its dot, for a FileName that lacks one.</summary>
        public string Extension { get; set; }
        public byte[] AsArray { get; set; }
        public string ContentID { get; set; }
        public bool AttachmentContactPhoto { get; set; }
        public bool IsEmbeded { get; set; }
        public GenericMessageItem EmbeddedMessage { get; set; }
    }
}
