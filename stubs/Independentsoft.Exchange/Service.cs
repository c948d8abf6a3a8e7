// Stand-in for Independentsoft.Exchange.Service (the commercial EWS client) and the Exchange server it talks to.
// No network connection is opened: the URL only names the server. The server is a store folder, named by the
// environment variable EWS_STORE or else the appSettings key "EwsStoreFolder" (default <temp>/EwsStore):
//   accounts.txt        one account a line: <user> <password> <mailbox smtp address>  ('#' starts a comment)
//   <smtp>/             a mailbox; each folder is a directory holding a .folderclass file (IPF.Note ...)
//   <folder>/NNNN <subject>.eml   a message (its MIME); other items are .txt files of "Property: value" lines
//   <item file>.attachments/      the attachments of an item (files, or items written the same way)
// An account logs on with its password only; it works in its own mailbox, or with ExchangeImpersonation in
// any mailbox of accounts.txt (named by its smtp address or its account name).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;

namespace Independentsoft.Exchange
{
    public class Service
    {
        private readonly string m_url;
        private readonly NetworkCredential m_credential;

        public Service(string url, NetworkCredential credential)
        {
            m_url = url;
            m_credential = credential;
        }

        public Identity ExchangeImpersonation { get; set; }

        /// <summary>
        /// The stub stores this value but never reads it, so every request behaves the same. With
        /// EWS, the requested version is sent in the request header and decides which schema the
        /// server answers with.
        /// </summary>
        public RequestServerVersion RequestServerVersion { get; set; }

        internal static string StoreFolder
        {
            get
            {
                return Environment.GetEnvironmentVariable("EWS_STORE") ?? ConfigurationManager.AppSettings["EwsStoreFolder"]
                    ?? Path.Combine(Path.GetTempPath(), "EwsStore");
            }
        }

        /// <summary>The accounts of the server: user, password, mailbox.</summary>
        internal static List<string[]> Accounts()
        {
            string file = Path.Combine(StoreFolder, "accounts.txt");
            return !File.Exists(file) ? new List<string[]>() : File.ReadAllLines(file)
                .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length >= 3 && !f[0].StartsWith("#")).ToList();
        }

        /// <summary>The account of these credentials, or a 401 fault.</summary>
        internal static string[] LogOn(NetworkCredential credential)
        {
            string user = credential == null ? "" : credential.UserName.Substring(credential.UserName.IndexOf('\\') + 1);
            string[] account = Accounts().FirstOrDefault(a => a[0].Equals(user, StringComparison.OrdinalIgnoreCase) && a[1] == credential.Password);
            if (account == null)
                throw new ServiceRequestException("The request failed with HTTP status 401: Unauthorized.");
            return account;
        }

        /// <summary>Logs on and gives the mailbox the request works in.</summary>
        private string Mailbox()
        {
            Uri uri;
            if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri) || uri.Host.Length == 0)
                throw new ServiceRequestException("The remote name could not be resolved: " + m_url);
            string[] account = LogOn(m_credential);
            if (ExchangeImpersonation == null)
                return account[2];
            string[] target = Accounts().FirstOrDefault(a => a[2].Equals(ExchangeImpersonation.Name, StringComparison.OrdinalIgnoreCase)
                || a[0].Equals(ExchangeImpersonation.Name, StringComparison.OrdinalIgnoreCase));
            if (target == null)
                throw new ServiceRequestException("ErrorNonExistentMailbox: The SMTP address has no mailbox associated with it.");
            return target[2];
        }

        private static string Full(string rel)
        {
            return Path.Combine(StoreFolder, rel);
        }

        private static readonly Dictionary<StandardFolder, string[]> s_standard = new Dictionary<StandardFolder, string[]>
        {
            { StandardFolder.Calendar, new[] { "Calendar", "IPF.Appointment" } },
            { StandardFolder.Contacts, new[] { "Contacts", "IPF.Contact" } },
            { StandardFolder.Tasks, new[] { "Tasks", "IPF.Task" } },
            { StandardFolder.Journal, new[] { "Journal", "IPF.Journal" } },
            { StandardFolder.Notes, new[] { "Notes", "IPF.StickyNote" } },
        };

        /// <summary>The folder (path under the store) of an id, inside the mailbox of the request.</summary>
        private string FolderPath(FolderId id, string mailbox)
        {
            string rel = id.Id;
            if (id.m_standard != null)
            {
                string[] standard;
                // Standard folders missing from the table, Root and MsgFolderRoot alike, resolve
                // to the mailbox directory itself, so both name one folder here. On an Exchange
                // server, MsgFolderRoot is a folder below Root.
                rel = s_standard.TryGetValue(id.m_standard.Value, out standard) ? mailbox + "/" + standard[0] : mailbox;
                // A standard folder that is not yet in the store is created on first use, with its
                // folder class from the table. This stands in for a real mailbox, where these
                // folders always exist.
                if (!Directory.Exists(Full(rel)))
                    MakeFolder(rel, standard == null ? "IPF.Note" : standard[1]);
            }
            if (rel == null || !(rel + "/").StartsWith(mailbox + "/", StringComparison.OrdinalIgnoreCase) || rel.Contains(".."))
                throw new ServiceRequestException("ErrorAccessDenied: the folder is not in this mailbox.");
            if (!File.Exists(Path.Combine(Full(rel), ".folderclass")))
                throw new ServiceRequestException("ErrorFolderNotFound");
            return rel;
        }

        /// <summary>The item or attachment (path under the store) of an id, inside the mailbox of the request.</summary>
        private string ItemPath(string id, string mailbox)
        {
            if (string.IsNullOrEmpty(id) || !id.StartsWith(mailbox + "/", StringComparison.OrdinalIgnoreCase) || id.Contains("..") || !File.Exists(Full(id)))
                throw new ServiceRequestException("ErrorItemNotFound");
            return id;
        }

        private static void MakeFolder(string rel, string folderClass)
        {
            Directory.CreateDirectory(Full(rel));
            File.WriteAllText(Path.Combine(Full(rel), ".folderclass"), folderClass);
        }

        private static Folder Describe(string rel)
        {
            string name = rel.Substring(rel.LastIndexOf('/') + 1);
            return new Folder(name.Replace("%2F", "/").Replace("%25", "%")) { FolderId = new FolderId(rel) };
        }

        public FindFolderResponse FindFolder(FolderId parentId, FolderQueryTraversal traversal)
        {
            string rel = FolderPath(parentId, Mailbox());
            FindFolderResponse response = new FindFolderResponse();
            foreach (string dir in Directory.GetDirectories(Full(rel), "*", traversal == FolderQueryTraversal.Deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy(d => d))
            {
                if (File.Exists(Path.Combine(dir, ".folderclass")))
                    response.Folders.Add(Describe(rel + dir.Substring(Full(rel).Length).Replace('\\', '/')));
            }
            return response;
        }

        public Folder GetFolder(FolderId folderId)
        {
            return Describe(FolderPath(folderId, Mailbox()));
        }

        /// <summary>
        /// The list of properties is ignored, so this returns the same name and id as the overload
        /// without it. With EWS, the properties asked for decide what the server sends back.
        /// </summary>
        public Folder GetFolder(FolderId folderId, IList<PropertyPath> properties)
        {
            return GetFolder(folderId);
        }

        public FolderId CreateFolder(Folder folder, FolderId parentId)
        {
            string rel = FolderPath(parentId, Mailbox()) + "/" + folder.DisplayName.Replace("%", "%25").Replace("/", "%2F");
            if (Directory.Exists(Full(rel)))
                throw new ServiceRequestException("ErrorFolderExists: A folder with the specified name already exists.");
            MakeFolder(rel, folder.m_class);
            return new FolderId(rel);
        }

        public FolderId CreateFolder(string displayName, FolderId parentId)
        {
            return CreateFolder(new Folder(displayName), parentId);
        }

        public ItemId CreateItem(Item item, FolderId folderId)
        {
            return new ItemId(Write(item, FolderPath(folderId, Mailbox())));
        }

        public Response MoveItem(ItemId itemId, FolderId folderId)
        {
            string mailbox = Mailbox();
            string from = ItemPath(itemId.Id, mailbox), dir = FolderPath(folderId, mailbox);
            string to = FreeName(dir, from.Substring(from.LastIndexOf('/') + 1).Substring(5));
            File.Move(Full(from), Full(to));
            if (Directory.Exists(Full(from) + ".attachments"))
                Directory.Move(Full(from) + ".attachments", Full(to) + ".attachments");
            ItemInfoResponse response = new ItemInfoResponse();
            response.Items.Add(new Item { ItemId = new ItemId(to) });
            return response;
        }

        public AttachmentId CreateAttachment(Attachment attachment, ItemId parentItemId)
        {
            if (parentItemId == null)
                throw new ServiceRequestException("ErrorInvalidIdEmpty");
            return CreateAttachment(attachment, parentItemId.Id);
        }

        /// <summary>Adds an attachment to an item, or to an item attachment (its id).</summary>
        public AttachmentId CreateAttachment(Attachment attachment, string parentId)
        {
            string dir = ItemPath(parentId, Mailbox()) + ".attachments";
            FileAttachment file = attachment as FileAttachment;
            if (file != null)
            {
                string rel = FreeName(dir, Item.Safe(file.Name, 100));
                File.WriteAllBytes(Full(rel), file.Content ?? new byte[0]);
                return new AttachmentId(rel);
            }
            return new AttachmentId(Write(((ItemAttachment)attachment).Item, dir));
        }

        /// <summary>
        /// The zones come from the machine running the program, through TimeZoneInfo, and carry
        /// only an id and a display name. EWS GetServerTimeZones returns the Exchange server's own
        /// definitions. The mailbox lookup still runs first, so a bad URL or wrong credentials fail
        /// here as in any other request.
        /// </summary>
        public GetServerTimeZonesResponse GetServerTimeZones()
        {
            Mailbox();
            GetServerTimeZonesResponse response = new GetServerTimeZonesResponse();
            foreach (TimeZoneInfo zone in TimeZoneInfo.GetSystemTimeZones())
                response.TimeZoneDefinitions.Add(new TimeZoneDefinition { Id = zone.Id, Name = zone.DisplayName });
            return response;
        }

        /// <summary>A path "dir/NNNN name" that is not taken yet.</summary>
        private static string FreeName(string dir, string name)
        {
            Directory.CreateDirectory(Full(dir));
            for (int n = 1; ; n++)
            {
                string rel = dir + "/" + n.ToString("0000") + " " + name;
                if (!File.Exists(Full(rel)))
                    return rel;
            }
        }

        private static string Write(Item item, string dir)
        {
            string rel = FreeName(dir, Item.Safe(item.Subject, 60) + (item is Message ? ".eml" : ".txt"));
            File.WriteAllText(Full(rel), item.ToText());
            return rel;
        }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message)
        {
            FaultString = message;
        }

        public string FaultString { get; private set; }

        public string RequestBody { get; private set; }
    }

    /// <summary>The mailbox a service impersonates: its smtp address or account name.</summary>
    public class Identity
    {
        public Identity(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }
    }

    public enum RequestServerVersion
    {
        Exchange2007, V2007 = Exchange2007, Exchange2007SP1, V2007_SP1 = Exchange2007SP1,
        Exchange2010, Exchange2013, Exchange2013_SP1, Exchange2016
    }

    public enum StandardFolder
    {
        Root, MsgFolderRoot, MessageFolderRoot = MsgFolderRoot, Calendar, Contacts, Tasks, Journal, Notes
    }

    public enum FolderQueryTraversal
    {
        Shallow, Deep
    }

    public class FolderId
    {
        internal StandardFolder? m_standard;

        public FolderId(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public static implicit operator FolderId(StandardFolder folder)
        {
            return new FolderId(null) { m_standard = folder };
        }
    }

    public class PropertyPath
    {
    }

    public static class FolderPropertyPath
    {
        public static readonly PropertyPath FolderId = new PropertyPath();
    }

    public enum FolderClass
    {
        MailFolder, NoteFolder, JournalFolder
    }

    public class Folder
    {
        internal string m_class = "IPF.Note";

        public Folder(string displayName)
        {
            DisplayName = displayName;
        }

        public Folder(string displayName, FolderClass folderClass) : this(displayName)
        {
            m_class = folderClass == FolderClass.JournalFolder ? "IPF.Journal" : folderClass == FolderClass.NoteFolder ? "IPF.StickyNote" : "IPF.Note";
        }

        public string DisplayName { get; set; }

        public FolderId FolderId { get; internal set; }
    }

    public class CalendarFolder : Folder
    {
        public CalendarFolder(string displayName) : base(displayName) { m_class = "IPF.Appointment"; }
    }

    public class ContactsFolder : Folder
    {
        public ContactsFolder(string displayName) : base(displayName) { m_class = "IPF.Contact"; }
    }

    public class TasksFolder : Folder
    {
        public TasksFolder(string displayName) : base(displayName) { m_class = "IPF.Task"; }
    }

    public class Response
    {
    }

    public class FindFolderResponse : Response
    {
        public IList<Folder> Folders { get; } = new List<Folder>();
    }

    public class ItemInfoResponse : Response
    {
        public IList<Item> Items { get; } = new List<Item>();
    }

    public class GetServerTimeZonesResponse : Response
    {
        public IList<TimeZoneDefinition> TimeZoneDefinitions { get; } = new List<TimeZoneDefinition>();
    }

    public class TimeZoneDefinition
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public enum StandardTimeZone
    {
        UtcIwr
    }

    public class TimeZone
    {
        private readonly StandardTimeZone m_zone;

        public TimeZone(StandardTimeZone zone)
        {
            m_zone = zone;
        }

        public override string ToString()
        {
            return m_zone.ToString();
        }
    }
}
