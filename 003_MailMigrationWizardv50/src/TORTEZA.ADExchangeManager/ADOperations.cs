using System;
using System.DirectoryServices;

namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// Active Directory look-ups of Exchange users, through the serverless bind that the app config points at the directory.
    /// </summary>
    public class ADOperations
    {
        /// <summary>
        /// Finds the user entry with this sAMAccountName.
        /// </summary>
        private DirectoryEntry FindUser(string p_strSamAccountName)
        {
            DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry());
            searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + p_strSamAccountName + "))";
            SearchResult result = searcher.FindOne();
            return result == null ? null : result.GetDirectoryEntry();
        }

        /// <summary>
        /// The Exchange server of the user's mailbox store: the server named in homeMDB (CN=store,...,CN=InformationStore,CN=server,...).
        /// </summary>
        public string getExchServerName(string p_strSamAccountName)
        {
            DirectoryEntry user = FindUser(p_strSamAccountName);
            if (user == null || user.Properties["homeMDB"].Value == null)
                return "";
            string[] parts = user.Properties["homeMDB"].Value.ToString().Split(',');
            int index = Array.FindIndex(parts, p => p.Trim().Equals("CN=InformationStore", StringComparison.OrdinalIgnoreCase));
            return index >= 0 && index + 1 < parts.Length ? parts[index + 1].Trim().Substring(3) : "";
        }

        /// <summary>
        /// The user's primary SMTP address: the "SMTP:" entry of proxyAddresses, else mail.
        /// </summary>
        public string getUserSMTPAddress(string p_strSamAccountName)
        {
            DirectoryEntry user = FindUser(p_strSamAccountName);
            if (user == null)
                return "";
            foreach (object address in user.Properties["proxyAddresses"])
            {
                if (address.ToString().StartsWith("SMTP:", StringComparison.Ordinal))
                    return address.ToString().Substring(5);
            }
            return user.Properties["mail"].Value == null ? "" : user.Properties["mail"].Value.ToString();
        }
    }
}
