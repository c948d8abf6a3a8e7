// Stand-in for the EWS Managed API's item base (Item) and the property types the callers set on items: message
// bodies, MIME content, addresses, string lists, keyed dictionaries, flags, extended properties and file
// attachments. Saving an item writes it as one file into the directory of its folder, named
// "<number> <subject>.<eml|vcf|ics|txt>"; the attachments of an item that is not a mail go to "<that name> attachments".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum BodyType { HTML, Text }
    public enum Importance { Low, Normal, High }
    public enum Sensitivity { Normal, Personal, Private, Confidential }
    public enum ItemFlagStatus { NotFlagged, Flagged, Complete }
    public enum MapiPropertyType { Integer, String, SystemTime }
    public enum DefaultExtendedPropertySet { Appointment, Address }
    public enum ConflictResolutionMode { AutoResolve }

    public class MessageBody
    {
        internal MessageBody(string text) { Text = text; }
        public BodyType BodyType { get; set; }
        public string Text { get; set; }
        public static implicit operator MessageBody(string textBody) { return textBody == null ? null : new MessageBody(textBody); }

        /// <summary>The body as plain text (tags of an HTML body taken out).</summary>
        internal string Plain()
        {
            if (BodyType == BodyType.Text || Text == null)
                return Text;
            string strText = Regex.Replace(Text, @"<(br|/p|/div|/tr)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            strText = Regex.Replace(Regex.Replace(strText, @"<(style|script)\b.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline), "<[^>]*>", "");
            return System.Net.WebUtility.HtmlDecode(strText).Trim();
        }
    }

    public class MimeContent
    {
        internal readonly byte[] Content;
        /// <summary>
        /// The character set is dropped in this stub. EWS keeps it in the CharacterSet property.
        /// </summary>
        public MimeContent(string characterSet, byte[] content) { Content = content; }
    }

    public class EmailAddress
    {
        public EmailAddress() { }
        internal EmailAddress(string smtpAddress) { Address = smtpAddress; }
        public string Name { get; set; }
        public string Address { get; set; }
        public static implicit operator EmailAddress(string smtpAddress) { return smtpAddress == null ? null : new EmailAddress(smtpAddress); }
        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Address ?? "" : string.IsNullOrEmpty(Address) ? Name : Name + " <" + Address + ">";
        }
    }

    public class EmailAddressCollection : IEnumerable<EmailAddress>
    {
        private readonly List<EmailAddress> m_objItems = new List<EmailAddress>();
        public EmailAddress Add(string smtpAddress) { EmailAddress objAddress = new EmailAddress(smtpAddress); m_objItems.Add(objAddress); return objAddress; }
        public void Clear() { m_objItems.Clear(); }
        public IEnumerator<EmailAddress> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class StringList : IEnumerable<string>
    {
        private readonly List<string> m_objItems = new List<string>();
        public void Add(string s) { m_objItems.Add(s); }
        public void Clear() { m_objItems.Clear(); }
        public IEnumerator<string> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The keyed entries of a contact (e-mail addresses, phone numbers, postal and IM addresses).</summary>
    public class KeyedEntries<TKey, TEntry> : IEnumerable<KeyValuePair<TKey, TEntry>>
    {
        private readonly SortedDictionary<TKey, TEntry> m_objEntries = new SortedDictionary<TKey, TEntry>();
        /// <summary>
        /// Entries can be set but not read back by key here. EWS's keyed dictionaries also have a
        /// getter and TryGetValue.
        /// </summary>
        public TEntry this[TKey key] { set { m_objEntries[key] = value; } }
        public IEnumerator<KeyValuePair<TKey, TEntry>> GetEnumerator() { return m_objEntries.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Flag
    {
        public ItemFlagStatus FlagStatus { get; set; }
        public DateTime DueDate { get; set; }
    }

    public class ExtendedPropertyDefinition
    {
        internal readonly string Name;
        /// <summary>
        /// Only the tag is kept, formatted as a name: for example, tag 0x39 gives "X-MAPI-0039".
        /// The MAPI type is ignored, unlike EWS, which keeps the type and checks values against it.
        /// </summary>
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType) { Name = "X-MAPI-" + tag.ToString("X4"); }
        public ExtendedPropertyDefinition(DefaultExtendedPropertySet propertySet, int id, MapiPropertyType mapiType) { Name = "X-MAPI-" + propertySet.ToString().ToUpperInvariant() + "-" + id.ToString("X4"); }
    }

    public class FileAttachment
    {
        internal readonly string Name;
        internal readonly byte[] Content;
        internal FileAttachment(string p_strName, byte[] p_objContent) { Name = p_strName; Content = p_objContent ?? new byte[0]; }
    }

    public class AttachmentCollection : IEnumerable<FileAttachment>
    {
        private readonly List<FileAttachment> m_objItems = new List<FileAttachment>();
        public FileAttachment AddFileAttachment(string name, byte[] content) { FileAttachment objAtt = new FileAttachment(name, content); m_objItems.Add(objAtt); return objAtt; }
        public void Clear() { m_objItems.Clear(); }
        public IEnumerator<FileAttachment> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Item
    {
        private readonly ExchangeService m_objService;
        private string m_strPath;
        internal readonly SortedDictionary<string, string> ExtendedProperties = new SortedDictionary<string, string>();

        protected Item(ExchangeService service) { m_objService = service; }

        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public Importance Importance { get; set; } = Importance.Normal;
        public Sensitivity Sensitivity { get; set; }
        public StringList Categories { get; } = new StringList();
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
        public MimeContent MimeContent { get; set; }
        public Flag Flag { get; set; } = new Flag();
        public bool IsReminderSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public DateTime ReminderDueBy { get; set; }

        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value)
        {
            // The value is stored as an invariant-culture string, not kept as the typed object EWS
            // holds.
            ExtendedProperties[extendedPropertyDefinition.Name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The file of the item: its extension and its content.</summary>
        internal abstract string Extension { get; }
        internal abstract byte[] Render();
        internal virtual string Title { get { return Subject; } }
        /// <summary>Attachments kept in the item's file itself (a mail's) rather than beside it.</summary>
        internal virtual bool KeepsAttachments { get { return false; } }

        /// <summary>Creates the item in the folder.</summary>
        protected void Create(FolderId p_objFolderId)
        {
            string strDir = Store.Inside(m_objService.Logon(), p_objFolderId);
            if (m_strPath != null)
                throw new ServiceLocalException("This item has already been saved; use Update.");
            string strTitle = Store.FileName(Title, GetType().Name);
            int iNumber = Directory.GetFiles(strDir).Count(f => Regex.IsMatch(Path.GetFileName(f), @"^\d{4} "));
            string strPath;
            do
                strPath = Path.Combine(strDir, (++iNumber).ToString("D4") + " " + strTitle + Extension);
            while (File.Exists(strPath));
            Write(strPath);
            m_strPath = strPath;
        }

        /// <summary>Writes the item's present properties over the saved one.</summary>
        protected void Rewrite()
        {
            m_objService.Logon();
            if (m_strPath == null || !File.Exists(m_strPath))
                throw new ServiceLocalException("This item has not been saved.");
            Write(m_strPath);
        }

        private void Write(string p_strPath)
        {
            File.WriteAllBytes(p_strPath, Render());
            string strAttachDir = Path.ChangeExtension(p_strPath, null) + " attachments";
            if (KeepsAttachments || !Attachments.Any())
                return;
            Directory.CreateDirectory(strAttachDir);
            foreach (FileAttachment objAtt in Attachments)
                File.WriteAllBytes(Path.Combine(strAttachDir, Store.FileName(objAtt.Name, "attachment")), objAtt.Content);
        }

        /// <summary>"Name: value" lines of the text files (groups, tasks), the empty values left out.</summary>
        internal static void Line(StringBuilder p_objText, string p_strName, object p_objValue)
        {
            string strValue = p_objValue is DateTime dt ? dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm")
                : Convert.ToString(p_objValue, System.Globalization.CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(strValue))
                p_objText.Append(p_strName).Append(": ").Append(strValue).Append("\r\n");
        }

        /// <summary>The closing lines of the text files: categories, extended properties and the body.</summary>
        internal void Tail(StringBuilder p_objText)
        {
            Line(p_objText, "Importance", Importance == Importance.Normal ? null : Importance.ToString());
            Line(p_objText, "Sensitivity", Sensitivity == Sensitivity.Normal ? null : Sensitivity.ToString());
            Line(p_objText, "Categories", string.Join(", ", Categories));
            foreach (KeyValuePair<string, string> objProp in ExtendedProperties)
                Line(p_objText, objProp.Key, objProp.Value);
            if (Body != null && !string.IsNullOrEmpty(Body.Text))
                p_objText.Append("\r\n").Append(Body.Plain()).Append("\r\n");
        }
    }
}
