using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Writes mail items as .eml / .msg files, converts RTF bodies to HTML and parses transport headers.
    /// </summary>
    public class MailManipulator
    {
        private static readonly Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("TORTEZA.MessagingHelper");

        /// <summary>
        /// Writes the mail as a MIME file (.eml). p_strTempPath is not needed: the message is built in memory.
        /// </summary>
        public void convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempPath)
        {
            // File.Create truncates an existing file.
            using (FileStream objStream = File.Create(p_strEmlPath))
            {
                toMime(p_objMail).WriteTo(objStream);
            }
        }

        /// <summary>
        /// Writes the mail as an Outlook message file (.msg), through its MIME form.
        /// </summary>
        public void convertEmailItemToMsg(ref Mail p_objMail, string p_strMsgPath, string p_strTempPath)
        {
            using (MemoryStream objEml = new MemoryStream())
            using (FileStream objMsg = File.Create(p_strMsgPath))
            {
                toMime(p_objMail).WriteTo(objEml);
                // Rewinds after writing. Otherwise the converter would start reading at the end
                // and find nothing.
                objEml.Position = 0;
                MsgKit.Converter.ConvertEmlToMsg(objEml, objMsg);
            }
        }

        /// <summary>
        /// RTF to HTML, through RtfPipe as convertRTF_To_HTML does.
        /// </summary>
        public string Convert_RTF_to_HTML_UsingAspose(string p_strRtf)
        {
            return convertRTF_To_HTML(p_strRtf);
        }

        /// <summary>
        /// RTF to HTML through RtfPipe; null when the RTF cannot be read.
        /// </summary>
        public string convertRTF_To_HTML(string p_strRtf)
        {
            try
            {
                return RtfPipe.Rtf.ToHtml(p_strRtf);
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError("MailManipulator", "convertRTF_To_HTML", objEx);
                return null;
            }
        }

        /// <summary>
        /// Parses transport headers into their values by field name, decoded when p_bDecode is set.
        /// </summary>
        public void getInternetHeaderProps(string p_strHeaders, out Dictionary<string, ArrayList> p_objHeaders, bool p_bDecode)
        {
            // Field names match case-insensitively, so repeated fields such as Received share one
            // list, in header order.
            p_objHeaders = new Dictionary<string, ArrayList>(StringComparer.OrdinalIgnoreCase);
            // The blank line ends the header block for HeaderList.Load. TrimEnd removes trailing
            // line ends so the block ends only once. A null p_strHeaders throws.
            using (MemoryStream objStream = new MemoryStream(Encoding.UTF8.GetBytes(p_strHeaders.TrimEnd() + "\r\n\r\n")))
            {
                foreach (Header objHeader in HeaderList.Load(objStream))
                {
                    if (!p_objHeaders.ContainsKey(objHeader.Field))
                        p_objHeaders[objHeader.Field] = new ArrayList();
                    // Decoded gives MimeKit's decoded value. Raw gives the bytes read as UTF-8,
                    // with folding kept, then trimmed.
                    p_objHeaders[objHeader.Field].Add(p_bDecode ? objHeader.Value : Encoding.UTF8.GetString(objHeader.RawValue).Trim());
                }
            }
        }

        /// <summary>
        /// Builds the MIME form in memory. Embedded mails are built by recursion.
        /// </summary>
        private static MimeMessage toMime(Mail p_objMail)
        {
            MimeMessage objMessage = new MimeMessage();
            // The sender name, when given, replaces the name on every sender address.
            objMessage.From.AddRange(addresses(p_objMail.SenderEmailAddress, p_objMail.SenderName));
            objMessage.To.AddRange(addresses(p_objMail.To, null));
            objMessage.Cc.AddRange(addresses(p_objMail.CC, null));
            objMessage.Bcc.AddRange(addresses(p_objMail.BCC, null));
            objMessage.Subject = p_objMail.Subject ?? "";
            // MinValue means no date, and then Date keeps what MimeMessage set. A DateTime of
            // unspecified kind converts to DateTimeOffset as local time.
            if (p_objMail.SentOn > DateTime.MinValue)
                objMessage.Date = p_objMail.SentOn;
            // Mail.Importance 0 low, 1 normal, 2 high, as MessageImportance.
            objMessage.Importance = (MessageImportance)p_objMail.Importance;
            // The transport headers; a field named there replaces the one MimeMessage set (its own Message-Id).
            if (!string.IsNullOrEmpty(p_objMail.TransportMessageHeader))
            {
                Dictionary<string, ArrayList> objHeaders;
                new MailManipulator().getInternetHeaderProps(p_objMail.TransportMessageHeader, out objHeaders, true);
                foreach (KeyValuePair<string, ArrayList> objPair in objHeaders)
                {
                    objMessage.Headers.RemoveAll(objPair.Key);
                    foreach (string strValue in objPair.Value)
                        objMessage.Headers.Add(objPair.Key, strValue);
                }
            }

            BodyBuilder objBody = new BodyBuilder { TextBody = p_objMail.Body, HtmlBody = p_objMail.HTMLBody };
            // HTML is made from RTF only when there is no HTML body. RtfPipe errors here are not
            // caught, unlike in convertRTF_To_HTML, so they fail the whole conversion.
            if (string.IsNullOrEmpty(objBody.HtmlBody) && !string.IsNullOrEmpty(p_objMail.RTFBody))
                objBody.HtmlBody = RtfPipe.Rtf.ToHtml(p_objMail.RTFBody);
            foreach (Attachment objAttach in p_objMail.Attachments ?? new List<Attachment>())
            {
                // An embedded Mail becomes a message/rfc822 part. Any other item with no AsArray
                // is skipped.
                if (objAttach.IsEmbeded && objAttach.EmbeddedMessage is Mail objEmbedded)
                {
                    objBody.Attachments.Add(new MessagePart { Message = toMime(objEmbedded) });
                }
                else if (objAttach.AsArray != null)
                {
                    // Extension is appended as it is, only when FileName has no extension of its
                    // own.
                    string strName = string.IsNullOrEmpty(Path.GetExtension(objAttach.FileName)) ? objAttach.FileName + objAttach.Extension : objAttach.FileName;
                    // Parts with a Content-ID go to LinkedResources so that cid: references in the
                    // HTML resolve. All others become plain attachments.
                    bool bInline = !string.IsNullOrEmpty(objAttach.ContentID);
                    MimeEntity objPart = (bInline ? objBody.LinkedResources : objBody.Attachments).Add(strName, objAttach.AsArray);
                    if (bInline)
                        objPart.ContentId = objAttach.ContentID;
                }
            }
            objMessage.Body = objBody.ToMessageBody();
            return objMessage;
        }

        /// <summary>
        /// The ";" separated addresses; an entry that is no mail address (a Notes name) stays as a name without address.
        /// </summary>
        private static IEnumerable<InternetAddress> addresses(string p_strAddresses, string p_strName)
        {
            // Entries are split on ';' and trimmed, and empty ones are dropped.
            return (p_strAddresses ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0)
                .Select(s => MailboxAddress.TryParse(s, out MailboxAddress objAddress)
                    ? new MailboxAddress(p_strName ?? objAddress.Name, objAddress.Address)
                    : new MailboxAddress(p_strName ?? s, ""));
        }
    }
}
