// Stand-in for the item classes of Independentsoft.Exchange (the commercial EWS client): the members the program
// calls. Item.ToText is what the stand-in server (Service.cs) stores: a message as MIME (.eml), any other item as
// "Property: value" lines with its body after a blank line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Independentsoft.Exchange
{
    /// <summary>
    /// Item and its subclasses are plain property bags. ToText turns an item into text by
    /// reflection. It writes "ItemClass: " with the runtime type name, then one "Name: value" line
    /// for each public property except Body, ItemId and Attachments, then a blank line and the body
    /// text. Format leaves out a property that is null, false, DateTime.MinValue, an empty string,
    /// a collection with nothing to show or a default value type. It flattens line breaks in
    /// strings to spaces and joins collection entries with "; ", so two categories "A" and "B" give
    /// "Categories: A; B". Message.ToText returns its MimeContent text when that is non-empty;
    /// otherwise it builds a MIME message with a base64 UTF-8 Subject, text/html or text/plain by
    /// body type, and the deferred send time or the current time as Date. Safe replaces characters
    /// not allowed in file names with '_', trims and cuts to the given length, and gives "(no
    /// subject)" when nothing is left.
    /// </summary>
    public class Item
    {
        public ItemId ItemId { get; internal set; }
        public string Subject { get; set; }
        public Body Body { get; set; }
        public IList<string> Categories { get; } = new List<string>();
        public IList<string> Companies { get; } = new List<string>();
        public Importance Importance { get; set; }
        public Sensitivity Sensitivity { get; set; }
        public bool ReminderIsSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReminderPlaySound { get; set; }
        public string ReminderSoundFile { get; set; }
        public Flag Flag { get; set; }
        public IList<ExtendedProperty> ExtendedProperties { get; } = new List<ExtendedProperty>();
        public IList<Attachment> Attachments { get; } = new List<Attachment>();

        /// <summary>The item as the store keeps it: "Property: value" lines, a blank line, the body.</summary>
        internal virtual string ToText()
        {
            StringBuilder text = new StringBuilder("ItemClass: " + GetType().Name + "\r\n");
            foreach (var property in GetType().GetProperties().Where(p => p.Name != "Body" && p.Name != "ItemId" && p.Name != "Attachments"))
            {
                string value = Format(property.GetValue(this, null));
                if (value != null)
                    text.Append(property.Name + ": " + value + "\r\n");
            }
            return text.Append("\r\n" + (Body == null ? "" : Body.Text)).ToString();
        }

        internal static string Format(object value)
        {
            if (value == null || value is bool && !(bool)value)
                return null;
            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? null : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            if (value is string)
                return ((string)value).Length == 0 ? null : ((string)value).Replace("\r", " ").Replace("\n", " ");
            if (value is IEnumerable)
            {
                string[] parts = ((IEnumerable)value).Cast<object>().Select(Format).Where(p => p != null).ToArray();
                return parts.Length == 0 ? null : string.Join("; ", parts);
            }
            if (value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType())))
                return null;
            return value.ToString();
        }

        /// <summary>A file name part made of the text.</summary>
        internal static string Safe(string text, int length)
        {
            string name = new string((text ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '/' || c == '\\' ? '_' : c).ToArray()).Trim();
            return name.Length == 0 ? "(no subject)" : name.Substring(0, Math.Min(length, name.Length));
        }
    }

    public class ItemId
    {
        public ItemId()
        {
        }

        public ItemId(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }

    public class MimeContent
    {
        public MimeContent(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
    }

    public class Message : Item
    {
        public Message()
        {
        }

        public Message(MimeContent mimeContent)
        {
            MimeContent = mimeContent;
        }

        public MimeContent MimeContent { get; private set; }
        public Mailbox From { get; set; }
        public IList<Mailbox> ToRecipients { get; } = new List<Mailbox>();
        public IList<Mailbox> CcRecipients { get; } = new List<Mailbox>();
        public IList<Mailbox> BccRecipients { get; } = new List<Mailbox>();
        public bool IsRead { get; set; }
        public DateTime DeferredDeliveryTime { get; set; }
        public DateTime DeferredSendTime { get; set; }
        public string FlagRequest { get; set; }
        public FlagStatus FlagStatus { get; set; }
        public FlagIcon FlagIcon { get; set; }
        public DateTime FlagCompleteTime { get; set; }
        public IList<MessageFlag> MessageFlags { get; } = new List<MessageFlag>();
        public IList<InternetMessageHeader> InternetMessageHeaders { get; } = new List<InternetMessageHeader>();

        /// <summary>The MIME the message was made from, else a MIME message made of its properties.</summary>
        internal override string ToText()
        {
            if (MimeContent != null && !string.IsNullOrEmpty(MimeContent.Text))
                return MimeContent.Text;
            StringBuilder mime = new StringBuilder();
            foreach (InternetMessageHeader header in InternetMessageHeaders)
                mime.Append(header.Name + ":" + header.Value + "\r\n");
            mime.Append("From: " + From + "\r\nTo: " + string.Join(", ", ToRecipients) + "\r\n");
            if (CcRecipients.Count > 0)
                mime.Append("Cc: " + string.Join(", ", CcRecipients) + "\r\n");
            mime.Append("Subject: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Subject ?? "")) + "?=\r\n");
            mime.Append("Date: " + (DeferredSendTime > DateTime.MinValue ? DeferredSendTime : DateTime.Now).ToString("r") + "\r\nMIME-Version: 1.0\r\n");
            mime.Append("Content-Type: text/" + (Body != null && Body.Type == BodyType.HTML ? "html" : "plain") + "; charset=utf-8\r\n");
            return mime.Append("Content-Transfer-Encoding: 8bit\r\n\r\n" + (Body == null ? "" : Body.Text)).ToString();
        }
    }

    public class Mailbox
    {
        public Mailbox()
        {
        }

        public Mailbox(string emailAddress)
        {
            EmailAddress = emailAddress;
        }

        public Mailbox(string emailAddress, string name) : this(emailAddress)
        {
            Name = name;
        }

        public string EmailAddress { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? "<" + EmailAddress + ">" : "\"" + Name + "\" <" + EmailAddress + ">";
        }
    }

    public class Attendee
    {
        private readonly Mailbox m_mailbox;

        public Attendee(string emailAddress)
        {
            m_mailbox = new Mailbox(emailAddress);
        }

        public override string ToString()
        {
            return m_mailbox.ToString();
        }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public enum BodyType
    {
        Text, HTML, Html = HTML
    }

    public class Body
    {
        public Body(string text) : this(text, BodyType.Text)
        {
        }

        public Body(string text, BodyType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; set; }
        public BodyType Type { get; private set; }
    }

    public enum Importance
    {
        None, Low, Normal, High
    }

    public enum Sensitivity
    {
        Normal, None = Normal, Personal, Private, Confidential
    }

    public enum FlagStatus
    {
        NotFlagged, NoFlag = NotFlagged, None = NotFlagged, Flagged, Marked = Flagged, Completed, Complete = Completed
    }

    public enum FlagIcon
    {
        None, Purple, Orange, Green, Yellow, Blue, Red
    }

    public class Flag
    {
        public FlagStatus Status { get; set; }
        public DateTime DueDate { get; set; }

        public override string ToString()
        {
            return Status + (DueDate == DateTime.MinValue ? "" : ", due " + Item.Format(DueDate));
        }
    }

    public enum MessageFlag
    {
        Opened, Transferred
    }

    public enum MapiPropertyTag
    {
        PR_DEFERRED_DELIVERY_TIME, PR_MESSAGE_DELIVERY_TIME, PR_CLIENT_SUBMIT_TIME, PR_FORM_CATEGORY, PR_DEFERRED_SEND_TIME, PR_CAL_REMINDER_NEXT_TIME
    }

    public class ExtendedProperty
    {
        private readonly MapiPropertyTag m_tag;
        private readonly object m_value;

        public ExtendedProperty(MapiPropertyTag tag, object value)
        {
            m_tag = tag;
            m_value = value;
        }

        public override string ToString()
        {
            return m_tag + "=" + Item.Format(m_value);
        }
    }

    public enum StandardPropertySet
    {
        PublicStrings
    }

    public enum MapiPropertyType
    {
        SystemTime
    }

    public class PropertyName
    {
        public PropertyName(string name, StandardPropertySet set, MapiPropertyType type)
        {
        }
    }

    public class InternetMessageHeader
    {
        public InternetMessageHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }

        public override string ToString()
        {
            return Name + ":" + Value;
        }
    }

    public enum Gender
    {
        Unspecified, Male, Female
    }

    public enum SelectedMailingAddress
    {
        None, Business, Home, Other
    }

    public class Contact : Item
    {
        public string FileAs { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Nickname { get; set; }
        public string Title { get; set; }
        public string Generation { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public string Manager { get; set; }
        public string AssistantName { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string SpouseName { get; set; }
        public IList<string> Children { get; } = new List<string>();
        public DateTime Birthday { get; set; }
        public DateTime WeddingAnniversary { get; set; }
        public Gender Gender { get; set; }
        public string Email1Address { get; set; }
        public string Email1DisplayName { get; set; }
        public string Email1DisplayAs { get; set; }
        public string Email1Type { get; set; }
        public string Email2Address { get; set; }
        public string Email2DisplayName { get; set; }
        public string Email2DisplayAs { get; set; }
        public string Email2Type { get; set; }
        public string Email3Address { get; set; }
        public string Email3DisplayName { get; set; }
        public string Email3DisplayAs { get; set; }
        public string Email3Type { get; set; }
        public string InstantMessengerAddress1 { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessPhone { get; set; }
        public string BusinessPhone2 { get; set; }
        public string BusinessFax { get; set; }
        public string HomePhone { get; set; }
        public string HomePhone2 { get; set; }
        public string HomeFax { get; set; }
        public string MobilePhone { get; set; }
        public string PrimaryPhone { get; set; }
        public string CarPhone { get; set; }
        public string CallbackPhone { get; set; }
        public string RadioPhone { get; set; }
        public string AssistantPhone { get; set; }
        public string OtherPhone { get; set; }
        public string OtherFax { get; set; }
        public string Pager { get; set; }
        public SelectedMailingAddress SelectedMailingAddress { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressCountry { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressCountry { get; set; }
    }

    public class DistributionList : Item
    {
        public string DisplayName { get; set; }
        public IList<DistributionListMember> Members { get; } = new List<DistributionListMember>();
    }

    public class DistributionListMember
    {
        private readonly Mailbox m_mailbox;

        public DistributionListMember(Mailbox mailbox)
        {
            m_mailbox = mailbox;
        }

        public override string ToString()
        {
            return m_mailbox.ToString();
        }
    }

    public enum BusyStatus
    {
        Free, Tentative, Busy
    }

    public class Appointment : Item
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsAllDayEvent { get; set; }
        public string Location { get; set; }
        public BusyStatus BusyStatus { get; set; }
        public bool IsResponseRequested { get; set; }
        public IList<Attendee> RequiredAttendees { get; } = new List<Attendee>();
        public IList<Attendee> OptionalAttendees { get; } = new List<Attendee>();
        public Recurrence Recurrence { get; set; }
        public string RecurrencePattern { get; set; }
        public TimeZoneDefinition StartTimeZone { get; set; }
        public TimeZoneDefinition EndTimeZone { get; set; }
        public TimeZone MeetingTimeZone { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public DateTime ReminderDueBy { get; set; }
    }

    public enum Priority
    {
        Normal, Low, High
    }

    public enum TaskStatus
    {
        NotStarted, InProgress, Completed, WaitingOnOthers, Deferred
    }

    public class Reminder
    {
    }

    public class Task : Item
    {
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime CommonStartDate { get; set; }
        public DateTime CommonEndDate { get; set; }
        public TaskStatus Status { get; set; }
        public Priority Priority { get; set; }
        public int PercentComplete { get; set; }
        public string Owner { get; set; }
        public bool IsTeamTask { get; set; }
        public DateTime ReminderTime { get; set; }
        public TaskRecurrence Recurrence { get; set; }
    }

    public class Journal : Item
    {
        public string Type { get; set; }
        public string TypeDescription { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Duration { get; set; }
        public bool IsPrivate { get; set; }
        public IList<string> Contacts { get; } = new List<string>();
    }

    public enum NoteColor
    {
        Yellow, Blue, Green, Pink, Orange
    }

    public class Note : Item
    {
        public NoteColor Color { get; set; }
    }

    public abstract class Attachment
    {
        public string Name { get; set; }
        public string ContentId { get; set; }
    }

    public class FileAttachment : Attachment
    {
        public FileAttachment(byte[] content, string name)
        {
            Content = content;
            Name = name;
        }

        internal byte[] Content { get; private set; }
        public bool IsContactPhoto { get; set; }
    }

    public class ItemAttachment : Attachment
    {
        public ItemAttachment(Item item)
        {
            Item = item;
        }

        internal Item Item { get; private set; }
    }

    public class AttachmentId
    {
        private readonly string m_id;

        internal AttachmentId(string id)
        {
            m_id = id;
        }

        public override string ToString()
        {
            return m_id;
        }
    }
}
