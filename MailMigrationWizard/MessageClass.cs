namespace MailMigrationWizard
{
    using Microsoft.Win32;

    /// <summary>
    /// Values shared by the wizard's steps.
    /// </summary>
    public static class MessageClass
    {
        public static string strAppName = "Mail Migration Wizard";

        /// <summary>
        /// Set when the user has chosen a names.nsf file on the source step.
        /// </summary>
        public static bool bIsNamesFilePathAdded = false;
        public static string strNamesFilePath = "";

        /// <summary>
        /// Name of the description file under XML\ beside the exe, given as the program's second argument.
        /// </summary>
        public static string ReaderXmlFilePath = "";
        /// <summary>
        /// Set to the same name as ReaderXmlFilePath; the tag names below tell reader entries apart
        /// from writer entries.
        /// </summary>
        public static string WriterXmlFilePath = "";
        public static string ReaderXMLTagName = "Reader";
        public static string WriterXMLTagName = "Writer";

        /// <summary>
        /// Finds an installed Outlook: p_strVersion gets its version ("16.0", ...); true when it is 64-bit.
        /// </summary>
        public static bool CheckOutlookIs64Bit(ref string p_strVersion)
        {
            // Newest version first; the first key found wins. For example, with both 16.0 and 14.0
            // installed, the result is "16.0".
            foreach (string version in new[] { "16.0", "15.0", "14.0", "12.0", "11.0" })
            {
                // From a 32-bit process this view of HKLM is redirected to the 32-bit registry
                // view.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\" + version + @"\Outlook"))
                {
                    if (key != null)
                    {
                        p_strVersion = version;
                        // A missing Bitness value, or any value other than "x64", gives false.
                        return "x64".Equals(key.GetValue("Bitness"));
                    }
                }
            }
            // When nothing is found, p_strVersion is left as the caller passed it.
            return false;
        }
    }
}
