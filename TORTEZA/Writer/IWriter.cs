using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    public delegate void ExportDriveFull();
    public delegate void ExportFailure(ItemInfo p_objItemInfo);
    public delegate void ExportSuccess(ItemInfo p_objItemInfo);
    public delegate void ExportFileNameChanged(ExportFileInfo p_objExportFileInfo);

    /// <summary>
    /// Kind of item a writer reports on.
    /// </summary>
    public enum ItemType
    {
        Email,
        Contact,
        Appointment,
        /// <summary>
        /// This is an alias of Appointment (2), so Task is 3 and the rest follow: Journal 4, Note
        /// 5, DistributionList 6. ToString on 2 may give either name.
        /// </summary>
        Calendar = Appointment,
        Task,
        Journal,
        Note,
        DistributionList
    }

    /// <summary>
    /// The item a writer reports as exported or failed.
    /// </summary>
    [Serializable]
    public class ItemInfo
    {
        public string FolderPath;
        public string Subject;
        public string ReaderID;
        /// <summary>
        /// Defaults to Email (0) when not set.
        /// </summary>
        public ItemType Type;
    }

    /// <summary>
    /// The file a writer has moved on to.
    /// </summary>
    public class ExportFileInfo
    {
    }

    /// <summary>
    /// One item handed to a writer.
    /// </summary>
    [Serializable]
    public class CreateParams
    {
        /// <summary>
        /// Its runtime type (Mail, ContactItem and so on) tells the writer which kind of item it
        /// holds.
        /// </summary>
        public GenericMessageItem objGenericMsgItem;
    }

    /// <summary>
    /// Parameters of a file writer (PST, MBOX): the file, how it is opened and its size limit in bytes.
    /// </summary>
    public class CreateWriterParams
    {
        public string p_strPath;
        public Mode objMode;
        public long SizeLimit;
    }

    /// <summary>
    /// A writer of folders and items, loaded by WriterManager from the description XML.
    /// </summary>
    public interface IWriter
    {
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        void Release();
    }
}
