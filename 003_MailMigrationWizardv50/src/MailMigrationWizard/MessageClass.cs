namespace MailMigrationWizard
{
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
        public static string WriterXmlFilePath = "";
        public static string ReaderXMLTagName = "Reader";
        public static string WriterXMLTagName = "Writer";
    }
}
