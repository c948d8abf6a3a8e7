using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace MailMigrationWizard.Tests
{
    public class MailManipulatorTests
    {
        [Fact]
        public void MailBecomesAnEmlWithRecipientsBodiesAndAttachment()
        {
            Mail mail = new Mail { SenderName = "Ann Lee", SenderEmailAddress = "ann@example.com",
                To = "Bob Roe <bob@example.com>;cy@example.com", CC = "dee@example.com", BCC = "eve@example.com",
                Subject = "Quarterly report", Body = "See the report.", HTMLBody = "<p>See the <b>report</b>.</p>",
                SentOn = new DateTime(2024, 3, 5, 9, 30, 0, DateTimeKind.Utc),
                Attachments = new List<Attachment> { new Attachment { FileName = "report", Extension = ".csv", AsArray = Encoding.ASCII.GetBytes("a,b\n1,2") } } };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".eml");
            new MailManipulator().convertEmailItemToEml(ref mail, path, Path.GetTempPath());

            MimeMessage eml = MimeMessage.Load(path);
            Assert.Equal("\"Ann Lee\" <ann@example.com>", eml.From.ToString());
            Assert.Equal(new[] { "bob@example.com", "cy@example.com" }, eml.To.Mailboxes.Select(m => m.Address));
            Assert.Equal("Bob Roe", eml.To.Mailboxes.First().Name);
            Assert.Equal("dee@example.com", eml.Cc.Mailboxes.Single().Address);
            Assert.Equal("eve@example.com", eml.Bcc.Mailboxes.Single().Address);
            Assert.Equal("Quarterly report", eml.Subject);
            Assert.Equal(mail.SentOn, eml.Date.UtcDateTime);
            Assert.Equal("See the report.", eml.TextBody.Trim());
            Assert.Equal("<p>See the <b>report</b>.</p>", eml.HtmlBody.Trim());
            MimePart part = (MimePart)eml.Attachments.Single();
            Assert.Equal("report.csv", part.FileName);
            using (var data = new MemoryStream())
            {
                part.Content.DecodeTo(data);
                Assert.Equal("a,b\n1,2", Encoding.ASCII.GetString(data.ToArray()));
            }
        }
    }
}
