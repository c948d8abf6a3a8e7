// Stand-in for the MAPI writer of Exchange Server 2003 (Exchange 2003 has no EWS: the product writes into its mailboxes
// through MAPI, outside these sources). It writes into the store of the Exchange server stand-in
// (stubs/Independentsoft.Exchange, store folder EWS_STORE / appSettings EwsStoreFolder) through that stand-in's Service:
// it logs on to the server exchServerName as the admin (UserAdmin), who must be an account of accounts.txt with that
// password, and opens the mailbox UserSMTPAdd, which accounts.txt must list. Folders and items go into
// <store>/<UserSMTPAdd>/ in the store's layout: a directory with .folderclass per folder, NNNN <subject>.eml per mail,
// NNNN <subject>.txt ("Property: value" lines, the body) per other item, attachments in <item file>.attachments/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using Ews = Independentsoft.Exchange;

namespace TORTEZA.Exchange2003Writer
{
    /// <summary>
    /// Writes folders and items into the mailbox UserSMTPAdd of the Exchange server stand-in, logged on as the admin.
    /// </summary>
    public class Exchange2003Writer : IMailboxWriter
    {
        private static readonly ILog m_objLogFile = LogManager.GetLogger("Exchange2003Writer");

        private readonly Ews.Service m_objService;
        /// <summary>The ids of the folders found or created, by their '\' separated path ("" is the mailbox root).</summary>
        private readonly Dictionary<string, Ews.FolderId> m_objFolderIds = new Dictionary<string, Ews.FolderId>(StringComparer.OrdinalIgnoreCase);

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// Logs on to exchServerName as UserAdmin and opens the mailbox UserSMTPAdd of p_objParams.userInfo
        /// (ExchangeUserCredentials); throws when the logon or the mailbox is refused, so the file fails.
        /// </summary>
        public Exchange2003Writer(CreateMailboxWriterParams p_objParams)
        {
            ExchangeUserCredentials objUser = (ExchangeUserCredentials)p_objParams.userInfo;
            m_objService = new Ews.Service("https://" + objUser.exchServerName + "/ews/Exchange.asmx",
                new NetworkCredential(objUser.UserAdmin.UserName, objUser.UserAdmin.Password));
            // The admin opens the user's mailbox, as MAPI does with the admin's rights on the store.
            m_objService.ExchangeImpersonation = new Ews.Identity(objUser.UserSMTPAdd);
            try
            {
                m_objFolderIds[""] = m_objService.GetFolder(Ews.StandardFolder.Root).FolderId;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("Exchange2003Writer: " + objUser.UserAdmin.UserName + " cannot open the mailbox " + objUser.UserSMTPAdd
                    + " on " + objUser.exchServerName + ": " + objEx.Message);
                throw;
            }
        }

        /// <summary>
        /// Finds or creates the folder, and the folders above it, in the mailbox.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                folderId(p_objFolder.m_folderPath, p_objFolder.m_FolderType);
                return true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("Exchange2003Writer AddFolder: " + p_objFolder.m_folderPath, objEx);
                return false;
            }
        }

        /// <summary>
        /// Writes the item into its folder; failures are reported through OnExportFailure.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            GenericMessageItem objItem = p_objParams.objGenericMsgItem;
            string strFolderPath = p_objFolder != null ? p_objFolder.m_folderPath : objItem.FolderPath;
            try
            {
                Ews.ItemId objId = m_objService.CreateItem(item(objItem), folderId(strFolderPath, p_objFolder != null ? p_objFolder.m_FolderType : FolderType.UserDefined));
                if (!(objItem is Mail) && objItem.Attachments != null)
                    foreach (Attachment objAttachment in objItem.Attachments.Where(a => a.AsArray != null))
                        m_objService.CreateAttachment(new Ews.FileAttachment(objAttachment.AsArray, objAttachment.FileName), objId);
                return true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error("Exchange2003Writer AddItem: " + objItem.Subject, objEx);
            }
            if (OnExportFailure != null)
                OnExportFailure(new ItemInfo { FolderPath = strFolderPath, Subject = objItem.Subject });
            return false;
        }

        /// <summary>
        /// Nothing to close: every request of the stand-in server logs on by itself.
        /// </summary>
        public void Release()
        {
        }

        /// <summary>
        /// The id of the folder at the '\' separated path, found or created below the mailbox root: the last segment
        /// gets the folder class of p_FolderType, the folders above it are mail folders.
        /// </summary>
        private Ews.FolderId folderId(string p_strFolderPath, FolderType p_FolderType)
        {
            string[] strSegments = (p_strFolderPath ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string strPath = "";
            Ews.FolderId objId = m_objFolderIds[strPath];
            for (int i = 0; i < strSegments.Length; i++)
            {
                Ews.FolderId objParentId = objId;
                string strName = strSegments[i].Trim();
                strPath += "\\" + strName;
                if (!m_objFolderIds.TryGetValue(strPath, out objId))
                {
                    Ews.Folder objFound = m_objService.FindFolder(objParentId, Ews.FolderQueryTraversal.Shallow).Folders
                        .FirstOrDefault(f => f.DisplayName.Equals(strName, StringComparison.OrdinalIgnoreCase));
                    objId = objFound != null ? objFound.FolderId
                        : m_objService.CreateFolder(newFolder(strName, i == strSegments.Length - 1 ? p_FolderType : FolderType.UserDefined), objParentId);
                    m_objFolderIds[strPath] = objId;
                }
            }
            return objId;
        }

        private static Ews.Folder newFolder(string p_strName, FolderType p_FolderType)
        {
            switch (p_FolderType)
            {
                case FolderType.APPOINTMENT:
                    return new Ews.CalendarFolder(p_strName);
                case FolderType.CONTACT:
                case FolderType.CONTACTGROUP:
                    return new Ews.ContactsFolder(p_strName);
                case FolderType.TASK:
                    return new Ews.TasksFolder(p_strName);
                case FolderType.JOURNAL:
                    return new Ews.Folder(p_strName, Ews.FolderClass.JournalFolder);
                default:
                    return new Ews.Folder(p_strName);
            }
        }

        /// <summary>
        /// The store's item for an item of the reader: a mail as its MIME (.eml), any other item with its properties.
        /// </summary>
        private static Ews.Item item(GenericMessageItem p_objItem)
        {
            if (p_objItem is Mail)
                return new Ews.Message(new Ews.MimeContent(File.ReadAllText(((Mail)p_objItem).m_strEMLFilePath))) { Subject = p_objItem.Subject };
            Ews.Item objItem;
            if (p_objItem is ContactItem)
            {
                ContactItem objContact = (ContactItem)p_objItem;
                objItem = new Ews.Contact
                {
                    GivenName = objContact.FirstName, Surname = objContact.LastName, Nickname = objContact.NickName, Generation = objContact.Suffix,
                    Manager = objContact.ManagerName, SpouseName = objContact.Spouse, InstantMessengerAddress1 = objContact.IMAddress,
                    BusinessPhone = objContact.BusinessTelephoneNumber, BusinessPhone2 = objContact.Business2TelephoneNumber, BusinessFax = objContact.BusinessFaxNumber,
                    HomePhone = objContact.HomeTelephoneNumber, HomePhone2 = objContact.Home2TelephoneNumber, HomeFax = objContact.HomeFaxNumber,
                    MobilePhone = objContact.MobileTelephoneNumber, PrimaryPhone = objContact.PrimaryTelephoneNumber, CarPhone = objContact.CarTelephoneNumber,
                    AssistantPhone = objContact.AssistantTelephoneNumber, OtherPhone = objContact.OtherTelephoneNumber, OtherFax = objContact.OtherFaxNumber,
                    Pager = objContact.PagerNumber
                };
            }
            else if (p_objItem is AppointmentItem)
            {
                AppointmentItem objAppointment = (AppointmentItem)p_objItem;
                Ews.Appointment objEwsAppointment = new Ews.Appointment
                {
                    StartTime = objAppointment.Start, EndTime = objAppointment.End, IsAllDayEvent = objAppointment.AllDayEvent,
                    // The repeat as the appointment's .ics gives it (RRULE).
                    RecurrencePattern = File.Exists(objAppointment.ICSPath)
                        ? File.ReadLines(objAppointment.ICSPath).Where(l => l.StartsWith("RRULE:")).Select(l => l.Substring(6)).FirstOrDefault() : null
                };
                foreach (string strAttendee in split(objAppointment.RequiredAttendees))
                    objEwsAppointment.RequiredAttendees.Add(new Ews.Attendee(strAttendee));
                foreach (string strAttendee in split(objAppointment.OptionalAttendees))
                    objEwsAppointment.OptionalAttendees.Add(new Ews.Attendee(strAttendee));
                objItem = objEwsAppointment;
            }
            else if (p_objItem is TaskItem)
            {
                objItem = new Ews.Task { Status = (Ews.TaskStatus)(int)((TaskItem)p_objItem).Status };
            }
            else if (p_objItem is JournalItem)
            {
                JournalItem objJournal = (JournalItem)p_objItem;
                objItem = new Ews.Journal { StartTime = objJournal.Start, EndTime = objJournal.End, IsPrivate = objJournal.Private };
            }
            else if (p_objItem is NoteItem)
            {
                objItem = new Ews.Note();
            }
            else if (p_objItem is DistListItem)
            {
                DistListItem objList = (DistListItem)p_objItem;
                Ews.DistributionList objEwsList = new Ews.DistributionList { DisplayName = objList.DLName };
                foreach (DistListEntry objMember in objList.Members ?? new List<DistListEntry>())
                    objEwsList.Members.Add(new Ews.DistributionListMember(new Ews.Mailbox(objMember.EmailID, objMember.Name)));
                objItem = objEwsList;
            }
            else
            {
                throw new NotSupportedException("Exchange2003Writer: no item kind for " + p_objItem.GetType().Name);
            }
            copy(p_objItem, objItem);
            bool bHtml = !string.IsNullOrEmpty(p_objItem.HTMLBody);
            objItem.Body = new Ews.Body(bHtml ? p_objItem.HTMLBody : p_objItem.Body, bHtml ? Ews.BodyType.HTML : Ews.BodyType.Text);
            foreach (string strCategory in split(p_objItem.Categories))
                objItem.Categories.Add(strCategory);
            return objItem;
        }

        /// <summary>
        /// Copies the properties the two items share by name and type (Subject, Location, FileAs, Email1Address, DueDate ...).
        /// </summary>
        private static void copy(object p_objFrom, object p_objTo)
        {
            foreach (PropertyInfo objTo in p_objTo.GetType().GetProperties().Where(p => p.GetSetMethod() != null))
            {
                PropertyInfo objFrom = p_objFrom.GetType().GetProperty(objTo.Name);
                if (objFrom != null && objFrom.CanRead && objFrom.PropertyType == objTo.PropertyType)
                    objTo.SetValue(p_objTo, objFrom.GetValue(p_objFrom, null), null);
            }
        }

        /// <summary>
        /// The parts of a ';' or ',' separated list.
        /// </summary>
        private static IEnumerable<string> split(string p_strList)
        {
            return (p_strList ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0);
        }
    }
}
