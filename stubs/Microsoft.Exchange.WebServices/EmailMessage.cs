// Stand-in for the EWS Managed API's EmailMessage. Saved as an .eml file: the MIME content it was given (or a
// message built from its properties), with the properties set on it written over the MIME headers, and its
// file attachments added to the message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MimeKit;

namespace Microsoft.Exchange.WebServices.Data
{
    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service) { }

        public EmailAddressCollection ToRecipients { get; } = new EmailAddressCollection();
        public EmailAddressCollection CcRecipients { get; } = new EmailAddressCollection();
        public EmailAddressCollection BccRecipients { get; } = new EmailAddressCollection();
        public EmailAddress From { get; set; }
        public EmailAddress Sender { get; set; }
        public bool IsRead { get; set; }

        /// <summary>
        /// Unlike EWS, which sends the message to the server and saves it in that folder of the
        /// mailbox, this stub only writes it as an .eml file into the folder's directory in the
        /// store.
        /// </summary>
        public void Save(FolderId parentFolderId) { Create(parentFolderId); }

        internal override string Extension { get { return ".eml"; } }
        internal override bool KeepsAttachments { get { return true; } }

        internal override byte[] Render()
        {
            MimeMessage objMsg;
            try
            {
                objMsg = MimeContent != null ? MimeMessage.Load(new MemoryStream(MimeContent.Content)) : new MimeMessage();
            }
            catch (FormatException ex)
            {
                throw new ServiceResponseException("Invalid MIME content: " + ex.Message);
            }
            if (MimeContent == null || objMsg.Body == null)
            {
                string strText = Body == null ? "" : Body.Text ?? "";
                objMsg.Body = new TextPart(Body != null && Body.BodyType == BodyType.HTML ? "html" : "plain") { Text = strText };
            }
            if (Attachments.Any())
            {
                Multipart objMixed = new Multipart("mixed") { objMsg.Body };
                foreach (FileAttachment objAtt in Attachments)
                    objMixed.Add(new MimePart(MimeTypes.GetMimeType(objAtt.Name ?? "attachment"))
                    {
                        Content = new MimeKit.MimeContent(new MemoryStream(objAtt.Content)),
                        ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                        ContentTransferEncoding = ContentEncoding.Base64,
                        FileName = objAtt.Name
                    });
                objMsg.Body = objMixed;
            }
            if (Subject != null)
                objMsg.Subject = Subject;
            SetAddresses(objMsg.To, ToRecipients);
            SetAddresses(objMsg.Cc, CcRecipients);
            SetAddresses(objMsg.Bcc, BccRecipients);
            if (From != null)
            {
                MailboxAddress objOld = objMsg.From.Mailboxes.FirstOrDefault();
                objMsg.From.Clear();
                objMsg.From.Add(Address(new EmailAddress { Name = From.Name ?? objOld?.Name, Address = From.Address ?? objOld?.Address }));
            }
            if (Sender != null)
                objMsg.Sender = Address(Sender) as MailboxAddress;
            objMsg.Importance = Importance == Importance.High ? MessageImportance.High : Importance == Importance.Low ? MessageImportance.Low : MessageImportance.Normal;
            SetHeader(objMsg, "Sensitivity", Sensitivity == Sensitivity.Normal ? null : Sensitivity == Sensitivity.Confidential ? "Company-Confidential" : Sensitivity.ToString());
            SetHeader(objMsg, "Keywords", Categories.Any() ? string.Join(", ", Categories) : null);
            SetHeader(objMsg, "X-Unread", IsRead ? null : "true");
            SetHeader(objMsg, "X-Flag-Status", Flag == null || Flag.FlagStatus == ItemFlagStatus.NotFlagged ? null : Flag.FlagStatus.ToString());
            SetHeader(objMsg, "X-Flag-Due", Flag == null || Flag.DueDate == DateTime.MinValue ? null : Flag.DueDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
            string strSent;
            DateTime dtSent;
            if (ExtendedProperties.TryGetValue("X-MAPI-0039", out strSent) &&
                DateTime.TryParse(strSent, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dtSent))
                objMsg.Date = new DateTimeOffset(dtSent, TimeSpan.Zero);
            foreach (KeyValuePair<string, string> objProp in ExtendedProperties)
                SetHeader(objMsg, objProp.Key, objProp.Value);
            using (MemoryStream objOut = new MemoryStream())
            {
                objMsg.WriteTo(objOut);
                return objOut.ToArray();
            }
        }

        private static void SetAddresses(InternetAddressList p_objList, EmailAddressCollection p_objAddresses)
        {
            if (!p_objAddresses.Any())
                return;
            p_objList.Clear();
            foreach (EmailAddress objAddress in p_objAddresses)
                p_objList.Add(Address(objAddress));
        }

        /// <summary>An address as MIME holds it; a name that is no SMTP address stays a name.</summary>
        private static InternetAddress Address(EmailAddress p_objAddress)
        {
            MailboxAddress objMailbox;
            string strAddress = p_objAddress.Address ?? "";
            if (strAddress.Contains("@") && MailboxAddress.TryParse(strAddress, out objMailbox))
                return new MailboxAddress(p_objAddress.Name ?? objMailbox.Name, objMailbox.Address);
            return new GroupAddress(string.IsNullOrEmpty(p_objAddress.Name) ? strAddress : p_objAddress.Name);
        }

        private static void SetHeader(MimeMessage p_objMsg, string p_strName, string p_strValue)
        {
            p_objMsg.Headers.Remove(p_strName);
            if (p_strValue != null)
                p_objMsg.Headers.Add(p_strName, p_strValue);
        }
    }
}
