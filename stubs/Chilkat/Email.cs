// Stand-in for Chilkat.Email (Chilkat's commercial e-mail component, not served here): the members the
// EWS writer calls, handing on to MimeKit.
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private MimeMessage m_message = new MimeMessage();

        /// <summary>Loads a MIME message (.eml) from a file; false when it cannot be read.</summary>
        public bool LoadEml(string path)
        {
            try
            {
                m_message = MimeMessage.Load(path);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>The whole MIME text of the message.</summary>
        public string GetMime()
        {
            return m_message.ToString();
        }

        /// <summary>
        /// Read-only in this stub; Chilkat's Subject can also be set.
        /// </summary>
        public string Subject
        {
            get { return m_message.Subject; }
        }
    }
}
