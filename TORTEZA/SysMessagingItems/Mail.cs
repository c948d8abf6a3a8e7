/*
 * Holds a mail read from the source store and the path of its .eml. Exchange2003Writer stores the
 * mail from that file's MIME text and its subject alone, so its other properties and Attachments
 * are not written separately.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class Mail : GenericMessageItem
    {
        public ItemID m_objMailID;
        /// <summary>Path of the .eml written for this mail.</summary>
        public string m_strEMLFilePath;
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public bool UnRead { get; set; }
        public string FlagRequest { get; set; }
        public int FlagIcon { get; set; }
        public int InternetCodepage { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
        public string TransportMessageHeader { get; set; }
    }
}
