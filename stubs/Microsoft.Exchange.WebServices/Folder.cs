// Stand-in for the EWS Managed API's folders (Folder, CalendarFolder, ContactsFolder, TasksFolder, FolderId),
// Folder.Bind of the message folder root, and FindFolders with its filter and view. In the store a mailbox folder
// is a directory below the mailbox's directory, with "_folder.info" telling its display name and folder class.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName { MsgFolderRoot }
    public enum LogicalOperator { Or }

    public class FolderId
    {
        internal readonly string Path;
        /// <summary>
        /// Unlike EWS, whose FolderId has public constructors taking a unique id or a well-known
        /// folder name, this FolderId can only be made inside the stub, and it holds a directory
        /// path.
        /// </summary>
        internal FolderId(string p_strPath) { Path = p_strPath; }
    }

    public class Folder
    {
        private const string INFO_FILE = "_folder.info";
        private readonly ExchangeService m_objService;

        public Folder(ExchangeService service) { m_objService = service; }

        public FolderId Id { get; private set; }
        public string DisplayName { get; set; }
        public string FolderClass { get; set; }

        /// <summary>
        /// Unlike EWS, which fetches the folder's properties from the server, this stub ignores the
        /// folder name and returns the mailbox directory with a fixed display name and folder
        /// class.
        /// </summary>
        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            string strMailbox = service.Logon();
            return new Folder(service) { Id = new FolderId(strMailbox), DisplayName = "Top of Information Store", FolderClass = "IPF.Note" };
        }

        /// <summary>Creates the folder under the parent; a folder of the same name there is refused.</summary>
        public void Save(FolderId parentFolderId)
        {
            string strParent = Store.Inside(m_objService.Logon(), parentFolderId);
            if (Id != null)
                throw new ServiceLocalException("This folder has already been saved.");
            if (string.IsNullOrWhiteSpace(DisplayName))
                throw new ServiceResponseException("The folder has no display name.");
            foreach (string strDir in Directory.GetDirectories(strParent))
                if (IsFolder(strDir) && string.Equals(Load(m_objService, strDir).DisplayName, DisplayName, StringComparison.OrdinalIgnoreCase))
                    throw new ServiceResponseException("A folder with the specified name already exists.");
            string strPath = Path.Combine(strParent, Store.FileName(DisplayName, "Folder"));
            for (int i = 1; Directory.Exists(strPath); i++)
                strPath = Path.Combine(strParent, Store.FileName(DisplayName, "Folder") + " (" + i + ")");
            Directory.CreateDirectory(strPath);
            File.WriteAllText(Path.Combine(strPath, INFO_FILE),
                "DisplayName: " + DisplayName + "\r\nFolderClass: " + (FolderClass ?? "IPF.Note") + "\r\n");
            Id = new FolderId(strPath);
        }

        /// <summary>A mailbox folder, not the directory of an item's attachments.</summary>
        internal static bool IsFolder(string p_strPath) { return File.Exists(Path.Combine(p_strPath, INFO_FILE)); }

        internal static Folder Load(ExchangeService p_objService, string p_strPath)
        {
            Folder objFolder = new Folder(p_objService) { Id = new FolderId(p_strPath), DisplayName = Path.GetFileName(p_strPath) };
            string strInfo = Path.Combine(p_strPath, INFO_FILE);
            if (File.Exists(strInfo))
                foreach (string strLine in File.ReadAllLines(strInfo))
                {
                    if (strLine.StartsWith("DisplayName: ")) objFolder.DisplayName = strLine.Substring(13);
                    if (strLine.StartsWith("FolderClass: ")) objFolder.FolderClass = strLine.Substring(13);
                }
            return objFolder;
        }
    }

    public class CalendarFolder : Folder { public CalendarFolder(ExchangeService service) : base(service) { FolderClass = "IPF.Appointment"; } }
    public class ContactsFolder : Folder { public ContactsFolder(ExchangeService service) : base(service) { FolderClass = "IPF.Contact"; } }
    public class TasksFolder : Folder { public TasksFolder(ExchangeService service) : base(service) { FolderClass = "IPF.Task"; } }

    public class PropertyDefinition
    {
        internal readonly Func<Folder, string> Read;
        internal PropertyDefinition(Func<Folder, string> p_fnRead) { Read = p_fnRead; }
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition(f => f.DisplayName);
    }

    public abstract class SearchFilter
    {
        internal abstract bool Matches(Folder p_objFolder);

        public class ContainsSubstring : SearchFilter
        {
            private readonly PropertyDefinition m_objProperty;
            private readonly string m_strValue;
            public ContainsSubstring(PropertyDefinition propertyDefinition, string value) { m_objProperty = propertyDefinition; m_strValue = value ?? ""; }
            internal override bool Matches(Folder p_objFolder)
            {
                string strValue = m_objProperty.Read(p_objFolder);
                return strValue != null && strValue.IndexOf(m_strValue, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        public class SearchFilterCollection : SearchFilter
        {
            private readonly SearchFilter[] m_objFilters;
            /// <summary>
            /// The logical operator is ignored: a folder matches when any one filter matches, as
            /// with Or. EWS also honours And, where every filter must match.
            /// </summary>
            public SearchFilterCollection(LogicalOperator logicalOperator, params SearchFilter[] searchFilters) { m_objFilters = searchFilters ?? new SearchFilter[0]; }
            internal override bool Matches(Folder p_objFolder)
            {
                foreach (SearchFilter objFilter in m_objFilters)
                    if (objFilter.Matches(p_objFolder))
                        return true;
                return false;
            }
        }
    }

    public class FolderView
    {
        internal readonly int PageSize;
        /// <summary>
        /// Only the page size is kept. The view's other settings in EWS, such as offset and
        /// traversal, do not exist here.
        /// </summary>
        public FolderView(int pageSize) { PageSize = pageSize; }
    }

    public class FindFoldersResults
    {
        public List<Folder> Folders { get; } = new List<Folder>();
    }
}
