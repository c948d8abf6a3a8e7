// Stand-in for the EWS Managed API's Contact (saved as a vCard 3.0 .vcf file) and ContactGroup (saved as a
// plain text file: its name, members, categories and notes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum EmailAddressKey { EmailAddress1, EmailAddress2, EmailAddress3 }
    public enum ImAddressKey { ImAddress1 }
    public enum PhysicalAddressKey { Business, Home, Other }
    public enum PhoneNumberKey
    {
        AssistantPhone, BusinessFax, BusinessPhone, BusinessPhone2, Callback, CarPhone, CompanyMainPhone, HomeFax,
        HomePhone, HomePhone2, Isdn, MobilePhone, OtherFax, OtherTelephone, Pager, PrimaryPhone, RadioPhone, Telex, TtyTddPhone
    }

    public class PhysicalAddressEntry
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string CountryOrRegion { get; set; }
    }

    public class Contact : Item
    {
        private byte[] m_objPicture;

        public Contact(ExchangeService service) : base(service) { }

        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string NickName { get; set; }
        public string FileAs { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public string Profession { get; set; }
        public string OfficeLocation { get; set; }
        public string Manager { get; set; }
        public string AssistantName { get; set; }
        public string SpouseName { get; set; }
        public string BusinessHomePage { get; set; }
        public DateTime? Birthday { get; set; }
        public DateTime? WeddingAnniversary { get; set; }
        public StringList Children { get; } = new StringList();
        public StringList Companies { get; } = new StringList();
        public KeyedEntries<EmailAddressKey, EmailAddress> EmailAddresses { get; } = new KeyedEntries<EmailAddressKey, EmailAddress>();
        public KeyedEntries<PhoneNumberKey, string> PhoneNumbers { get; } = new KeyedEntries<PhoneNumberKey, string>();
        public KeyedEntries<PhysicalAddressKey, PhysicalAddressEntry> PhysicalAddresses { get; } = new KeyedEntries<PhysicalAddressKey, PhysicalAddressEntry>();
        public KeyedEntries<ImAddressKey, string> ImAddresses { get; } = new KeyedEntries<ImAddressKey, string>();

        /// <summary>
        /// The picture is only kept in memory and written as a base64 PHOTO line of the vCard on
        /// save. The EWS Managed API instead adds it to the contact as a file attachment named
        /// ContactPicture.jpg, marked as the contact photo.
        /// </summary>
        public void SetContactPicture(byte[] content) { m_objPicture = content; }
        public void Save(FolderId parentFolderId) { Create(parentFolderId); }

        internal override string Extension { get { return ".vcf"; } }
        internal override string Title
        {
            get { return !string.IsNullOrEmpty(FileAs) ? FileAs : string.Join(" ", new[] { GivenName, Surname }.Where(s => !string.IsNullOrEmpty(s))); }
        }

        internal override byte[] Render()
        {
            StringBuilder v = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            Add(v, "FN", Title);
            v.Append("N:").Append(string.Join(";", new[] { Surname, GivenName, MiddleName, "", "" }.Select(Escape))).Append("\r\n");
            Add(v, "NICKNAME", NickName);
            if (!string.IsNullOrEmpty(CompanyName) || !string.IsNullOrEmpty(Department))
                v.Append("ORG:").Append(Escape(CompanyName)).Append(";").Append(Escape(Department)).Append("\r\n");
            Add(v, "TITLE", JobTitle);
            Add(v, "ROLE", Profession);
            foreach (KeyValuePair<EmailAddressKey, EmailAddress> e in EmailAddresses)
                Add(v, "EMAIL;TYPE=INTERNET" + (e.Key == EmailAddressKey.EmailAddress1 ? ",PREF" : ""), e.Value?.Address);
            foreach (KeyValuePair<PhoneNumberKey, string> p in PhoneNumbers)
                Add(v, "TEL;TYPE=" + PhoneType(p.Key), p.Value);
            foreach (KeyValuePair<PhysicalAddressKey, PhysicalAddressEntry> a in PhysicalAddresses)
                if (a.Value != null && new[] { a.Value.Street, a.Value.City, a.Value.State, a.Value.PostalCode, a.Value.CountryOrRegion }.Any(s => !string.IsNullOrEmpty(s)))
                    v.Append("ADR;TYPE=").Append(a.Key == PhysicalAddressKey.Business ? "WORK" : a.Key.ToString().ToUpperInvariant()).Append(":;;")
                     .Append(string.Join(";", new[] { a.Value.Street, a.Value.City, a.Value.State, a.Value.PostalCode, a.Value.CountryOrRegion }.Select(Escape))).Append("\r\n");
            foreach (KeyValuePair<ImAddressKey, string> i in ImAddresses)
                Add(v, "X-IM", i.Value);
            Add(v, "URL", BusinessHomePage);
            if (Birthday.HasValue) Add(v, "BDAY", Birthday.Value.ToString("yyyy-MM-dd"));
            if (WeddingAnniversary.HasValue) Add(v, "X-ANNIVERSARY", WeddingAnniversary.Value.ToString("yyyy-MM-dd"));
            Add(v, "X-OFFICE-LOCATION", OfficeLocation);
            Add(v, "X-MANAGER", Manager);
            Add(v, "X-ASSISTANT", AssistantName);
            Add(v, "X-SPOUSE", SpouseName);
            foreach (string strChild in Children) Add(v, "X-CHILD", strChild);
            foreach (string strCompany in Companies) Add(v, "X-COMPANY", strCompany);
            if (Categories.Any()) v.Append("CATEGORIES:").Append(string.Join(",", Categories.Select(Escape))).Append("\r\n");
            Add(v, "X-IMPORTANCE", Importance == Importance.Normal ? null : Importance.ToString());
            foreach (KeyValuePair<string, string> objProp in ExtendedProperties)
                Add(v, objProp.Key, objProp.Value);
            Add(v, "NOTE", Body?.Plain());
            if (m_objPicture != null && m_objPicture.Length > 0)
                v.Append("PHOTO;ENCODING=b:").Append(Convert.ToBase64String(m_objPicture)).Append("\r\n");
            v.Append("END:VCARD\r\n");
            return Encoding.UTF8.GetBytes(v.ToString());
        }

        private static string PhoneType(PhoneNumberKey p_key)
        {
            switch (p_key)
            {
                case PhoneNumberKey.BusinessPhone: case PhoneNumberKey.BusinessPhone2: return "WORK,VOICE";
                case PhoneNumberKey.BusinessFax: return "WORK,FAX";
                case PhoneNumberKey.HomePhone: case PhoneNumberKey.HomePhone2: return "HOME,VOICE";
                case PhoneNumberKey.HomeFax: return "HOME,FAX";
                case PhoneNumberKey.MobilePhone: return "CELL";
                case PhoneNumberKey.CarPhone: return "CAR";
                case PhoneNumberKey.Pager: return "PAGER";
                case PhoneNumberKey.Isdn: return "ISDN";
                case PhoneNumberKey.OtherFax: return "FAX";
                case PhoneNumberKey.PrimaryPhone: return "PREF,VOICE";
                default: return "X-" + p_key.ToString().ToUpperInvariant();
            }
        }

        private static void Add(StringBuilder v, string p_strName, string p_strValue)
        {
            if (!string.IsNullOrEmpty(p_strValue))
                v.Append(p_strName).Append(":").Append(Escape(p_strValue)).Append("\r\n");
        }

        internal static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }

    public class GroupMember
    {
        internal readonly string Name, Address;
        public GroupMember(string displayName, string smtpAddress) { Name = displayName; Address = smtpAddress; }
    }

    /// <summary>
    /// This collection can only add members and enumerate them. The EWS Managed API's
    /// GroupMemberCollection can also remove members and clear the list.
    /// </summary>
    public class GroupMemberCollection : IEnumerable<GroupMember>
    {
        private readonly List<GroupMember> m_objItems = new List<GroupMember>();
        public void Add(GroupMember member) { m_objItems.Add(member); }
        public IEnumerator<GroupMember> GetEnumerator() { return m_objItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ContactGroup : Item
    {
        public ContactGroup(ExchangeService service) : base(service) { }

        public string DisplayName { get; set; }
        public GroupMemberCollection Members { get; } = new GroupMemberCollection();

        /// <summary>
        /// Saving writes the group as a plain text file listing its members, rather than sending a
        /// CreateItem request that stores a distribution list on the server.
        /// </summary>
        public void Save(FolderId parentFolderId) { Create(parentFolderId); }

        internal override string Extension { get { return ".txt"; } }
        internal override string Title { get { return DisplayName ?? Subject; } }

        internal override byte[] Render()
        {
            StringBuilder t = new StringBuilder();
            Line(t, "Contact group", DisplayName);
            if (Subject != DisplayName) Line(t, "Subject", Subject);
            t.Append("Members:\r\n");
            foreach (GroupMember m in Members)
                t.Append("  ").Append(new EmailAddress(m.Address) { Name = m.Name }).Append("\r\n");
            Tail(t);
            return Encoding.UTF8.GetBytes(t.ToString());
        }
    }
}
