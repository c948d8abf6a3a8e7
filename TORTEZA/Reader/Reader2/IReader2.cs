namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// A reader of a mail store, loaded by ReaderManager from the description XML.
    /// </summary>
    public interface IReader2
    {
        /// <summary>
        /// Handlers of the mailbox, folder and mail events receive object and must cast it to the
        /// type the reader sends.
        /// </summary>
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event TaskFound eventTaskFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;
        event ContactFound eventContactFound;
        event CalendarFound eventCalendarFound;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;
        void Scan(ScanParams p_objScanParams);
        void StopProcess();
        void Reset();
    }
}
