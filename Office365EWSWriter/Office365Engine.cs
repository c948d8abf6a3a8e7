/*
 * Converts generic messaging items such as mail, contacts, appointments, tasks and distribution
 * lists into Exchange Web Services items and saves them into mailbox folders. An Authenticate
 * overload yields a connected ExchangeService, AddFolder overloads create or find the target
 * folder, and addItem picks a Convert method by the item's runtime type name, saves the result and
 * retries after long sleeps when the error text looks transient. Most text sent to the server
 * first passes through m_regEx, which the constructor builds once. SeriliazeFailedObject appends
 * SerializeParams objects to a binary file and counts them; DeSerializeObjects later reads that
 * many back and raises eve_ExportDeserialisedObj for each, until StopExportProcess sets
 * isExportStopped.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.Writer;
using System.Net;
using System.Net.Security;
using Logger;
using System.Text.RegularExpressions;
using System.Threading;
using TORTEZA.SysMessagingItems;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TORTEZA.MessagingHelper;
using Folder = Microsoft.Exchange.WebServices.Data.Folder;

#endregion

namespace Office365EWSWriter
{
    /// <summary>
    /// One instance carries the state of one export run: the event backing field, the serialization
    /// counter and stop flag, and the regex and temp folder that every converter shares.
    /// DeSerializeObjects depends on earlier SeriliazeFailedObject calls made on the same instance,
    /// because only this instance holds the count of what was written.
    /// </summary>
    public class Office365Engine
    {
        #region "Declarations"

        /// <summary>
        /// Static, so the static setMonthForAppointment can log too; all instances write to this
        /// one logger, passing "Office365Engine" as the source and the method name, sometimes with
        /// a suffix such as ":EMLPATH: ", as the context.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        private List<Item> m_ObjArrOfItems;

        public FolderId m_CurrentFolderID;

        /// <summary>
        /// Set to true at the start of every SeriliazeFailedObject call, even when that call then
        /// fails; nothing in this class sets it back to false, so resetting it is left to the
        /// caller.
        /// </summary>
        public bool m_IsPaused;

        /// <summary>
        /// Backing delegate for eve_ExportDeserialisedObj. The accessors below update it
        /// atomically, and DeSerializeObjects reads and invokes it directly rather than through the
        /// event.
        /// </summary>
        private ExportDeserialisedObj m_ExportDeserialisedObj;

        /// <summary>
        /// Becomes true after the first successful append in SeriliazeFailedObject and stays true;
        /// this class never clears it.
        /// </summary>
        private bool m_isItemSerialised;

        /// <summary>
        /// Becomes true just before a deserialized object is handed to subscribers; with no
        /// subscriber attached it stays unchanged.
        /// </summary>
        internal bool m_isItemDeSerialised;

        /// <summary>
        /// Number of objects appended by SeriliazeFailedObject. DeSerializeObjects reads exactly
        /// this many, because the binary file stores consecutive object graphs with no count or
        /// terminator of its own: three successful appends give 3 here and three Deserialize calls
        /// later. This class only ever increments it.
        /// </summary>
        internal int m_noOfSerItem;

        /// <summary>
        /// Checked before each read in DeSerializeObjects; once StopExportProcess sets it, the read
        /// loop ends at its next iteration. Nothing in this class clears it.
        /// </summary>
        internal bool isExportStopped;

        /// <summary>
        /// Holds the most recently deserialized object. DeSerializeObjects overwrites it on every
        /// read and passes it to the handlers, so a handler that needs the object later has to keep
        /// the argument it received instead of reading this field again.
        /// </summary>
        internal SerializeParams m_objSerializeParams;

        /// <summary>
        /// Folder for the temporary .eml or .msg files written for embedded messages. It starts
        /// empty, in which case a generated path becomes a backslash, a GUID and the extension,
        /// which Windows resolves against the root of the current drive.
        /// </summary>
        internal string m_strTempPath;
        /// <summary>
        /// Source text of the character class assembled in the constructor; only used while the
        /// pattern is built.
        /// </summary>
        private string m_strInvalidCharacters;
        /// <summary>
        /// Removes the remaining invalid path characters from subjects, names, bodies, categories
        /// and recipients before they reach Exchange; built once per instance and reused by every
        /// Convert method.
        /// </summary>
        private Regex m_regEx;
        /// <summary>
        /// Empty, so every m_regEx match is deleted rather than replaced.
        /// </summary>
        private string m_replacementString;
        #endregion

        #region "Events"

        /// <summary>
        /// Custom accessors that add and remove handlers without a lock. Each runs an optimistic
        /// loop: take the current delegate, build a new combined or reduced delegate from it, and
        /// publish that only if no other thread changed the field in the meantime.
        /// </summary>
        public event ExportDeserialisedObj eve_ExportDeserialisedObj
        {
            add
            {
                // Snapshot of the current invocation list; delegates are immutable, so combining
                // creates a new object and leaves this snapshot untouched.
                ExportDeserialisedObj current = this.m_ExportDeserialisedObj;
                ExportDeserialisedObj previous;
                do
                {
                    previous = current;
                    // Delegate.Combine returns a new list with value appended; when previous is
                    // null the result is value itself.
                    ExportDeserialisedObj combined =
                        (ExportDeserialisedObj) Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // returns whatever it found there. If another thread subscribed in between,
                    // current differs from previous and the loop retries with the newer list, so
                    // no concurrent subscription is lost.
                    current = Interlocked.CompareExchange<ExportDeserialisedObj>(
                        ref this.m_ExportDeserialisedObj, combined, previous);
                }
                while ((object) current != (object) previous);
            }
            remove
            {
                // Same optimistic loop as the add accessor, with Delegate.Remove in place of
                // Combine.
                ExportDeserialisedObj current = this.m_ExportDeserialisedObj;
                ExportDeserialisedObj previous;
                do
                {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value; removing a handler that
                    // is not subscribed returns the list unchanged, and removing the only handler
                    // yields null, which DeSerializeObjects treats as having no subscriber.
                    ExportDeserialisedObj remaining =
                        (ExportDeserialisedObj) Delegate.Remove(previous, value);
                    // Publishes the reduced list only if the field was untouched since the
                    // snapshot; otherwise the loop repeats against the newer list.
                    current = Interlocked.CompareExchange<ExportDeserialisedObj>(
                        ref this.m_ExportDeserialisedObj, remaining, previous);
                }
                while ((object) current != (object) previous);
            }
        }

        /// <summary>
        /// Signature that subscribers to eve_ExportDeserialisedObj must have; each call receives
        /// the object just read back by DeSerializeObjects.
        /// </summary>
        public delegate void ExportDeserialisedObj(SerializeParams m_objSerializeParams);

        #endregion

        #region Constructor

        /// <summary>
        /// Prepares the item list, an empty params object, an empty temp path and the cleaning
        /// regex used by every converter.
        /// </summary>
        public Office365Engine()
        {
            this.m_ObjArrOfItems = new List<Item>();
            this.m_objSerializeParams = new SerializeParams();
            this.m_strTempPath = "";
            // Starts from the platform's invalid path characters; whatever is left after the
            // removals below is what gets stripped from outgoing text.
            m_strInvalidCharacters = new string(Path.GetInvalidPathChars());
            m_replacementString = "";
            // Angle brackets and double quotes are taken out of the set so HTML bodies, quoted
            // display names and addresses written in angle brackets survive cleaning.
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("<", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace(">", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\"", "");
            // Tab, carriage return and line feed are also kept, so multi-line bodies and RTF keep
            // their line structure; any other control characters in the set are still removed.
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\t", "").Replace("\r", "").Replace("\n", "");
            // Wraps the leftovers in brackets to form a single-character class, so each match is
            // exactly one character. If the set held only a double quote, both angle brackets and
            // NUL, the pattern would end up matching NUL alone.
            m_strInvalidCharacters = "[" + m_strInvalidCharacters + "]";
            m_regEx = new Regex(m_strInvalidCharacters);
        }

        #endregion

        #region "Common Methods"

        /// <summary>
        /// Builds an ExchangeService for the requested schema version, signs in with the user's
        /// address and password, finds the endpoint through autodiscover and proves the connection
        /// by binding the mailbox root. Returns null when the version is not one of the six listed
        /// or when any step throws; returns a service with neither credentials nor URL when the
        /// user id or password is empty.
        /// </summary>
        internal ExchangeService Authenticate(string p_office365UserId, string p_office365UserPassword,
            ExchangeVersion p_serverVersion)
        {
            ExchangeService objExchangeService = null;
            try
            {
                // This assignment is process-wide: from here on every HTTPS call in the
                // application domain, not only EWS traffic, is validated by
                // RemoteCertificateValidationCallback.
                ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
                // Each listed version maps to itself; any other ExchangeVersion leaves the service
                // null, and the method returns null without contacting a server.
                switch (p_serverVersion)
                {
                    case ExchangeVersion.Exchange2007_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                        break;
                    case ExchangeVersion.Exchange2010:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010);
                        break;
                    case ExchangeVersion.Exchange2010_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010_SP1);
                        break;
                    case ExchangeVersion.Exchange2010_SP2:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                        break;
                    case ExchangeVersion.Exchange2013:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013);
                        break;
                    case ExchangeVersion.Exchange2013_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013_SP1);
                        break;
                }
                // With an empty user id or password the whole block is skipped, so the caller
                // receives an unconfigured service rather than null.
                if (objExchangeService != null && !string.IsNullOrEmpty(p_office365UserId) &&
                    !string.IsNullOrEmpty(p_office365UserPassword))
                {
                    objExchangeService.TraceEnabled = false;
                    // Turns off the Active Directory service connection point lookup, so
                    // autodiscover does not query the directory before trying its other endpoints.
                    objExchangeService.EnableScpLookup = false;

                    #region "Get EWS Proxy"

                    // WebCredentials carry the address and password on each request made through
                    // this service.
                    objExchangeService.Credentials = new WebCredentials(p_office365UserId, p_office365UserPassword);
                    // Resolves the EWS endpoint from the SMTP address; a redirect is followed only
                    // if RedirectionUrlValidationCallback approves it, otherwise this throws and
                    // the method returns null.
                    objExchangeService.AutodiscoverUrl(p_office365UserId, RedirectionUrlValidationCallback);

                    if (objExchangeService != null && objExchangeService.Url != null)
                    {
                        HttpWebRequest httpWReq = (HttpWebRequest) WebRequest.Create(objExchangeService.Url);

                        if ((httpWReq != null))
                        {
                            httpWReq.KeepAlive = false;
                            httpWReq.SendChunked = true;
                            httpWReq.ReadWriteTimeout = int.MaxValue;
                            httpWReq.Timeout = int.MaxValue;
                            // int.MaxValue milliseconds is about 24.8 days, so slow uploads such
                            // as large MIME messages with attachments are not cut off by the
                            // client timeout.
                            objExchangeService.Timeout = int.MaxValue;
                            objExchangeService.TraceEnabled = false;
                        }

                        // The bound folder itself is not used; the bind is a live request, so bad
                        // credentials or an unreachable endpoint throw here and turn into a null
                        // result instead of surfacing later inside addItem.
                        Folder objFolder = Folder.Bind(objExchangeService, WellKnownFolderName.MsgFolderRoot);
                    }
                    #endregion
                }
            }
            catch (AutodiscoverLocalException)
            {
                // Autodiscover failures and every other exception end the same way, with null and
                // nothing logged, so callers can only test the result for null.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            return objExchangeService;
        }

        /// <summary>
        /// Same sequence as the three-argument overload, then switches the service to act on
        /// another mailbox through Exchange impersonation. The signing-in account needs
        /// impersonation rights on the target mailbox; otherwise the root bind at the end throws
        /// and the method returns null.
        /// </summary>
        internal ExchangeService Authenticate(string p_office365UserId, string p_office365UserPassword,
            ExchangeVersion p_serverVersion, string p_ImpersonatedUserID)
        {
            ExchangeService objExchangeService = null;
            try
            {
                // As in the other overload, this replaces the process-wide certificate callback.
                ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
                switch (p_serverVersion)
                {
                    case ExchangeVersion.Exchange2007_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                        break;
                    case ExchangeVersion.Exchange2010:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010);
                        break;
                    case ExchangeVersion.Exchange2010_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010_SP1);
                        break;
                    case ExchangeVersion.Exchange2010_SP2:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                        break;
                    case ExchangeVersion.Exchange2013:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013);
                        break;
                    case ExchangeVersion.Exchange2013_SP1:
                        objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013_SP1);
                        break;
                }
                // Empty credentials skip both autodiscover calls and impersonation, so the
                // returned service has no URL and no impersonated user.
                if (objExchangeService != null && !string.IsNullOrEmpty(p_office365UserId) &&
                    !string.IsNullOrEmpty(p_office365UserPassword))
                {
                    objExchangeService.TraceEnabled = false;
                    objExchangeService.EnableScpLookup = false;

                    #region "Get EWS Proxy"

                    objExchangeService.Credentials = new WebCredentials(p_office365UserId, p_office365UserPassword);
                    // Autodiscover runs first for the signing-in account, which sets an initial
                    // URL before impersonation is configured.
                    objExchangeService.AutodiscoverUrl(p_office365UserId, RedirectionUrlValidationCallback);

                    //Access the mailbox of target user
                    ImpersonatedUserId impersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress,
                        p_ImpersonatedUserID);
                    // From here on every request carries the impersonated identity, so folders and
                    // items resolve against the target mailbox.
                    objExchangeService.ImpersonatedUserId = impersonatedUserId;
                    // Autodiscover runs a second time for the target address so the URL points at
                    // the server hosting that mailbox, which may differ from the one for the
                    // signing-in account.
                    objExchangeService.AutodiscoverUrl(p_ImpersonatedUserID, RedirectionUrlValidationCallback);
                    if (objExchangeService != null && objExchangeService.Url != null)
                    {
                        HttpWebRequest httpWReq = (HttpWebRequest) WebRequest.Create(objExchangeService.Url);

                        if ((httpWReq != null))
                        {
                            httpWReq.KeepAlive = false;
                            httpWReq.SendChunked = true;
                            httpWReq.ReadWriteTimeout = int.MaxValue;
                            httpWReq.Timeout = int.MaxValue;
                            objExchangeService.Timeout = int.MaxValue;
                            objExchangeService.TraceEnabled = false;
                        }

                        // Binds the target mailbox's root under impersonation, testing the
                        // credentials and the impersonation rights in one request.
                        Folder objFolder = Folder.Bind(objExchangeService, WellKnownFolderName.MsgFolderRoot);
                    }
                    #endregion
                }
            }
            catch (AutodiscoverLocalException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            return objExchangeService;
        }


        /// <summary>
        /// Converts one generic item to its EWS counterpart and saves it into f_tempFolderID,
        /// returning true only when a save succeeded. f_itemInfo is filled by reference with type,
        /// subject and folder path, and the type is recorded even when conversion or saving fails.
        /// Up to three passes are made; a pass that throws with a transient-looking message sleeps
        /// and tries again, while any other failure returns false at once.
        /// </summary>
        internal bool addItem(FolderId f_tempFolderID, GenericMessageItem f_genMsgItem, ref ItemInfo f_itemInfo,
            ExchangeService p_ObjExchangeService)
        {
            var l_retVal = false;
            String l_methodname = "addItem";
            String l_Type = "";
            EmailMessage l_objEWSMailItem = null;
            Contact l_objEWSContact = null;
            Appointment l_ObjEWSAppointment = null;
            Microsoft.Exchange.WebServices.Data.Task l_objEWSTask = null;
            ContactGroup l_objEWSContactGroup = null;
            try
            {
                // Checks name resolution before any work; with no network the item is not
                // attempted and false comes back without a log entry.
                if (InternetConnection() == false)
                {
                    return l_retVal;
                }
                // At most three passes; the pass number is appended to logged messages, so a log
                // text ending in " : 2" came from the second pass.
                for (int i = 1; i <= 3; i++)
                {
                    // Ends the loop as soon as an earlier pass saved the item.
                    if (l_retVal == true)
                    {
                        break;
                    }
                    // If the item, the service or the folder id is null, every pass does nothing
                    // and the result is false.
                    if (f_genMsgItem != null && p_ObjExchangeService != null && f_tempFolderID != null)
                    {
                        // The switch keys on the full runtime type name in upper case, so only
                        // those exact classes match; a subclass has its own name, falls through
                        // every case and leaves the result false.
                        l_Type = f_genMsgItem.GetType().ToString().ToUpperInvariant();
                        try
                        {
                            switch (l_Type)
                            {
                                case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                                    // The type name has already established the class here, so the
                                    // as-cast yields the item itself.
                                    Mail l_tempMail = f_genMsgItem as Mail;
                                    p_ObjExchangeService.TraceEnabled = false;
                                    // Builds the message either from the item's EML file or from
                                    // its separate properties, depending on whether
                                    // m_strEMLFilePath names an existing file.
                                    l_objEWSMailItem = this.ConvertGenericEmailToEWSEmail(l_tempMail,
                                        p_ObjExchangeService);
                                    // The type is recorded before the null check so the caller can
                                    // report which kind of item failed.
                                    f_itemInfo.Type = TORTEZA.Writer.ItemType.Email;
                                    if (l_objEWSMailItem != null)
                                    {
                                        f_itemInfo.Subject = l_tempMail.Subject;
                                        f_itemInfo.FolderPath = l_tempMail.FolderPath;
                                        String l_strMsg = null;
                                        // SaveMail makes its own three attempts and hands back the
                                        // last exception text through l_strMsg, which drives the
                                        // fallback below.
                                        l_retVal = this.SaveMail(l_objEWSMailItem, f_tempFolderID, ref l_strMsg);
                                        // When the server rejected the MIME content, the EML file
                                        // is deleted and the message rebuilt from its properties.
                                        // Clearing m_strEMLFilePath makes File.Exists false on the
                                        // second conversion and so forces the property-based
                                        // branch; without it the same MIME would be sent again.
                                        if (!String.IsNullOrEmpty(l_strMsg) &&
                                            ((l_strMsg.ToUpper().Contains("INVALID MIME"))))
                                        {
                                            try
                                            {
                                                if (File.Exists(l_tempMail.m_strEMLFilePath))
                                                {
                                                    File.Delete(l_tempMail.m_strEMLFilePath);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                m_objLogFile.LogError("Office365Engine", l_methodname + ":EMLPATH: ",
                                                    ex);
                                            }
                                            // This changes the source item, so any later use of
                                            // this mail also sees it without an EML file.
                                            l_tempMail.m_strEMLFilePath = null;
                                            l_objEWSMailItem = null;
                                            l_objEWSMailItem = this.ConvertGenericEmailToEWSEmail(l_tempMail,
                                                p_ObjExchangeService);
                                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Email;
                                            if (l_objEWSMailItem != null)
                                            {
                                                f_itemInfo.Subject = l_tempMail.Subject;
                                                f_itemInfo.FolderPath = l_tempMail.FolderPath;
                                                String l_strMsg1 = null;
                                                l_retVal = this.SaveMail(l_objEWSMailItem, f_tempFolderID,
                                                    ref l_strMsg1);
                                            }
                                        }
                                        // A failed mail save ends the method at once instead of
                                        // using the outer passes, because SaveMail has already
                                        // retried transient errors.
                                        if (l_retVal == false)
                                        {
                                            return l_retVal;
                                        }
                                    }
                                    // The EML file is removed only after a successful save, so a
                                    // failed item keeps its file; a failed delete is logged and
                                    // the result stays true.
                                    if (l_retVal == true)
                                    {
                                        try
                                        {
                                            if (File.Exists(l_tempMail.m_strEMLFilePath))
                                            {
                                                File.Delete(l_tempMail.m_strEMLFilePath);
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.LogError("Office365Engine", l_methodname + ":EMLPATH: ",
                                                ex);
                                        }


                                    }


                                    break;
                                case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                                    ContactItem l_tempContactItem = f_genMsgItem as ContactItem;
                                    // Contacts are saved with a single Save call; transient errors
                                    // land in the catch blocks below and rely on the outer passes
                                    // for retries.
                                    l_objEWSContact = this.ConvertContactToEWSContact(l_tempContactItem,
                                        p_ObjExchangeService);
                                    f_itemInfo.Type = TORTEZA.Writer.ItemType.Contact;
                                    if (l_objEWSContact != null)
                                    {
                                        f_itemInfo.Subject = l_tempContactItem.Subject;
                                        f_itemInfo.FolderPath = l_tempContactItem.FolderPath;
                                        // Creates the contact as a new item in the target folder.
                                        l_objEWSContact.Save(f_tempFolderID);
                                        l_retVal = true;
                                    }

                                    break;
                                case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                                    TORTEZA.SysMessagingItems.AppointmentItem l_tempAppointmentItem =
                                        f_genMsgItem as AppointmentItem;
                                    // Tracing is switched off before conversion so the ICS or
                                    // property payload of this request is not written to trace
                                    // output.
                                    p_ObjExchangeService.TraceFlags = Microsoft.Exchange.WebServices.Data.TraceFlags.None;
                                    p_ObjExchangeService.TraceEnabled = false;
                                    l_ObjEWSAppointment = this.ConvertCalendarTOEWSCalendar(l_tempAppointmentItem,
                                        p_ObjExchangeService);
                                    f_itemInfo.Type = TORTEZA.Writer.ItemType.Calendar;
                                    if (l_ObjEWSAppointment != null)
                                    {
                                        f_itemInfo.Subject = l_tempAppointmentItem.Subject;
                                        f_itemInfo.FolderPath = l_tempAppointmentItem.FolderPath;
                                        // SendToNone stores the meeting without sending
                                        // invitations to the attendees copied onto it.
                                        l_ObjEWSAppointment.Save(f_tempFolderID,
                                            SendInvitationsMode.SendToNone);

                                        // The all-day flag is applied with a second request after
                                        // the first save; AutoResolve asks the server to settle a
                                        // change key conflict itself, and SendToNone again keeps
                                        // attendees from being notified.
                                        if (l_tempAppointmentItem.AllDayEvent == true)
                                        {
                                            l_ObjEWSAppointment.IsAllDayEvent = true;
                                            l_ObjEWSAppointment.Update(ConflictResolutionMode.AutoResolve,
                                                SendInvitationsOrCancellationsMode.SendToNone);
                                        }
                                        l_retVal = true;
                                    }
                                    // On success the ICS file that supplied the MIME content is
                                    // removed; a delete error is logged and the result stays true.
                                    if (l_retVal == true)
                                    {
                                        try
                                        {
                                            if (File.Exists(l_tempAppointmentItem.ICSPath))
                                            {
                                                File.Delete(l_tempAppointmentItem.ICSPath);
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.LogError("Office365Engine", l_methodname + ":ICSPath: ",
                                                ex);
                                        }


                                    }

                                    break;
                                case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                                    TaskItem l_tempTaskIem = f_genMsgItem as TaskItem;
                                    // The converted task already carries CompleteDate when one is
                                    // known; it is written again after the save below.
                                    l_objEWSTask = this.ConvertTaskToEWSTask(l_tempTaskIem, p_ObjExchangeService);
                                    f_itemInfo.Type = TORTEZA.Writer.ItemType.Task;
                                    if (l_objEWSTask != null)
                                    {
                                        f_itemInfo.Subject = l_tempTaskIem.Subject;
                                        f_itemInfo.FolderPath = l_tempTaskIem.FolderPath;
                                        // The task has to exist on the server before Update can be
                                        // called on it, so the save comes first.
                                        l_objEWSTask.Save(f_tempFolderID);

                                        DateTime l_dt = l_tempTaskIem.DateCompleted;
                                        // A completion date later than DateTime.MinValue counts as
                                        // set and is written with an Update on the saved task.
                                        if (l_tempTaskIem.DateCompleted > DateTime.MinValue)
                                        {
                                            l_objEWSTask.CompleteDate = l_tempTaskIem.DateCompleted;
                                            l_objEWSTask.Update(ConflictResolutionMode.AutoResolve);
                                        }
                                        l_retVal = true;
                                    }
                                    break;
                                // Journal items are not converted; the empty case keeps them out
                                // of the other branches, so all three passes do nothing and false
                                // is returned.
                                case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                                    break;
                                case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                                    DistListItem l_tempDistListItem = f_genMsgItem as DistListItem;
                                    // Builds a contact group from the list name, body, members and
                                    // categories.
                                    l_objEWSContactGroup =
                                        this.ConvertDistListToEWSContactGroup(l_tempDistListItem,
                                            p_ObjExchangeService);
                                    f_itemInfo.Type = TORTEZA.Writer.ItemType.DistributionList;

                                    if (l_objEWSContactGroup != null)
                                    {
                                        // Appends to whatever the caller already put in Subject:
                                        // an empty Subject and a group named "Team" give "Team",
                                        // but a Subject of "DL: " gives "DL: Team".
                                        f_itemInfo.Subject += l_objEWSContactGroup.DisplayName;
                                        f_itemInfo.FolderPath = l_tempDistListItem.FolderPath;
                                        l_objEWSContactGroup.Save(f_tempFolderID);
                                        l_retVal = true;
                                    }
                                    break;
                                // Note items are handled like journal items: nothing is saved and
                                // the result is false.
                                case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                                    break;
                            }
                        }
                        catch (ServerBusyException ex)
                        {
                            // Server-busy errors whose message names a closed connection, a failed
                            // transport read, an unavailable mailbox database or a "try again
                            // later" condition wait three minutes (180000 ms) before the next
                            // pass; any other message returns false at once. Over three passes
                            // this adds up to nine minutes for one item.
                            m_objLogFile.LogError("Office365Engine", l_methodname, ex);
                            // If the network has gone, the item is abandoned instead of sleeping.
                            if (InternetConnection() == true)
                            {
                                m_objLogFile.LogError("Office365Engine", l_methodname,
                                    ": " + ex.Message + " : " + i);
                                // Matching uses fixed English substrings of the exception text, so
                                // a differently worded or localized message is treated as not
                                // transient.
                                if (ex.Message.Contains("The underlying connection was closed") ||
                                    ex.Message.Contains("Unable to read data from the transport connection") ||
                                    ex.Message.Contains("The mailbox database is temporarily unavailable"))
                                {
                                    System.Threading.Thread.Sleep(180000);
                                }
                                else if (ex.Message.Contains("Try again later."))
                                {
                                    System.Threading.Thread.Sleep(180000);
                                }
                                else
                                {
                                    return l_retVal;
                                }
                            }
                            else
                            {
                                return l_retVal;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other exception follows the same rules as the server-busy case
                            // but waits one minute (60000 ms) per pass instead of three.
                            m_objLogFile.LogError("Office365Engine", l_methodname, ex);
                            if (InternetConnection() == true)
                            {
                                m_objLogFile.LogError("Office365Engine", l_methodname,
                                    ": " + ex.Message + " : " + i);
                                if (ex.Message.Contains("The underlying connection was closed") ||
                                    ex.Message.Contains("Unable to read data from the transport connection") ||
                                    ex.Message.Contains("The mailbox database is temporarily unavailable"))
                                {
                                    System.Threading.Thread.Sleep(60000);
                                }
                                else if (ex.Message.Contains("Try again later."))
                                {
                                    System.Threading.Thread.Sleep(60000);
                                }
                                else
                                {
                                    return l_retVal;
                                }
                            }
                            else
                            {
                                return l_retVal;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only errors outside the per-pass handling reach here; they are logged and the
                // current result is returned.
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            return l_retVal;
        }

        /// <summary>
        /// Saves a prepared message into the folder with up to three attempts and returns true on
        /// the first success. p_strMeg receives the text of the most recent exception, which
        /// addItem inspects for an invalid-MIME rejection. A message that does not look transient
        /// ends the attempts at once, so such a rejection comes back after a single try.
        /// </summary>
        private bool SaveMail(EmailMessage p_objEWSMailItem, FolderId p_objFoderID, ref String p_strMeg)
        {
            String l_MethodName = "SaveMail";
            bool l_RetVal = false;
            try
            {
                // With a null message or folder id nothing is attempted, false is returned and
                // p_strMeg is left as the caller passed it.
                if (p_objEWSMailItem != null && p_objFoderID != null)
                {
                    for (int j = 1; j <= 3; j++)
                    {
                        try
                        {
                            if (l_RetVal == false)
                            {
                                // Save creates the new item in the folder; on success the loop
                                // ends at once.
                                p_objEWSMailItem.Save(p_objFoderID);
                                l_RetVal = true;
                                break;
                            }
                        }
                        catch (ServerBusyException ex)
                        {
                            // Server-busy errors are logged and their text kept for the caller;
                            // transient wording waits three minutes before the next attempt.
                            p_strMeg = ex.Message;
                            m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
                            if (ex.Message.Contains("The underlying connection was closed") ||
                                ex.Message.Contains("Unable to read data from the transport connection") ||
                                ex.Message.Contains("The mailbox database is temporarily unavailable") ||
                                ex.Message.Contains("Try again later."))
                            {
                                System.Threading.Thread.Sleep(180000);
                            }
                            else
                            {
                                return l_RetVal;
                            }
                        }
                        catch (ServiceLocalException ex)
                        {
                            // Errors raised by the client library itself are not logged here, but
                            // their text still reaches the caller, and transient wording waits
                            // three minutes.
                            p_strMeg = ex.Message;
                            if (ex.Message.Contains("The underlying connection was closed") ||
                                ex.Message.Contains("Unable to read data from the transport connection") ||
                                ex.Message.Contains("The mailbox database is temporarily unavailable") ||
                                ex.Message.Contains("Try again later."))
                            {
                                System.Threading.Thread.Sleep(180000);
                            }
                            else
                            {
                                return l_RetVal;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other error is retried only while the network still resolves and
                            // the message looks transient, after a one-minute wait; otherwise
                            // false is returned with the message set.
                            p_strMeg = ex.Message;
                            if (InternetConnection() == true)
                            {
                                m_objLogFile.LogError("Office365Engine", l_MethodName,
                                    ": " + ex.Message + " : " + j);
                                if (ex.Message.Contains("The underlying connection was closed") ||
                                    ex.Message.Contains("Unable to read data from the transport connection") ||
                                    ex.Message.Contains("The mailbox database is temporarily unavailable") ||
                                    ex.Message.Contains("Try again later."))
                                {
                                    System.Threading.Thread.Sleep(60000);
                                }
                                else
                                {
                                    return l_RetVal;
                                }
                            }
                            else
                            {
                                return l_RetVal;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
            }
            finally
            {
                // Assigning null only clears this method's copy of the reference; the caller's
                // message object is left as it is.
                p_objEWSMailItem = null;
            }

            return l_RetVal;
        }

        /// <summary>
        /// Tests connectivity by resolving a host name through DNS; the name comes from the
        /// NetworkProbeHost app setting, or a fixed public host when that setting is absent. Any
        /// failure, including an unknown name, returns false. Only name resolution is checked, not
        /// whether the Exchange endpoint answers.
        /// </summary>
        internal bool InternetConnection()
        {
            try
            {
                System.Net.Dns.GetHostEntry(System.Configuration.ConfigurationManager.AppSettings["NetworkProbeHost"] ?? "www.google.com");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Recreates a backslash-separated folder path under the mailbox root and returns the
        /// deepest folder reached, or null for an empty path. Each segment is created under the
        /// previous one; if creation throws, for example because the folder already exists, the
        /// parent is searched for that name and the walk continues from the folder found. For
        /// "Inbox\Projects\Alpha" it walks three levels and returns Alpha.
        /// </summary>
        internal Folder AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder, ExchangeService p_objExchangeService)
        {
            string l_MethodName = "AddFolder";
            string[] l_Array = null;
            char[] l_delimiter = new char[] {'\\'};
            Folder l_objEWSFolder = null;
            Folder l_objEWSParentFolder = null;
            try
            {
                // An empty path returns null before any server call.
                if (string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    return l_objEWSFolder;
                }
                // Empty segments are dropped, so "\A\\B\" yields just A and B.
                l_Array = p_objFolder.m_folderPath.Split(l_delimiter, StringSplitOptions.RemoveEmptyEntries);

                // Paths are resolved relative to MsgFolderRoot; this bind sits outside the
                // per-segment handling, so a failure here goes to the outer catch and null is
                // returned.
                l_objEWSParentFolder = Folder.Bind(p_objExchangeService, WellKnownFolderName.MsgFolderRoot);
                if (l_Array != null)
                {
                    for (int i = 0; i < l_Array.Length; i++)
                    {
                        String l_FolderName = l_Array[i];
                        try
                        {
                            if (!string.IsNullOrEmpty(l_FolderName))
                            {
                                l_objEWSFolder = new Folder(p_objExchangeService);
                                // The folder class comes from the source folder's type name
                                // through GetFolderClass; APPOINTMENT, for instance, gives
                                // IPF.Appointment so the folder behaves as a calendar.
                                if (!string.IsNullOrEmpty(p_objFolder.m_FolderType.ToString()))
                                {
                                    l_objEWSFolder.FolderClass = GetFolderClass(p_objFolder.m_FolderType.ToString());
                                }
                                l_objEWSFolder.DisplayName = l_FolderName;
                                // Saving with the parent's id creates the folder on the server.
                                l_objEWSFolder.Save(l_objEWSParentFolder.Id);
                                // The new folder becomes the parent for the next segment.
                                l_objEWSParentFolder = l_objEWSFolder;
                            }
                        }
                        catch (Exception)
                        {
                            // Creation failed, so an existing folder is looked up instead. The
                            // filter is a substring match on display name wrapped in a one-element
                            // OR collection, so it returns every child whose name contains the
                            // segment.
                            List<SearchFilter> searchFilterCollection = new List<SearchFilter>();
                            searchFilterCollection.Add(new SearchFilter.ContainsSubstring(FolderSchema.DisplayName,
                                l_FolderName));
                            SearchFilter.SearchFilterCollection l_filter =
                                new SearchFilter.SearchFilterCollection(LogicalOperator.Or,
                                    searchFilterCollection.ToArray());

                            // Only the first ten matching children are fetched, and the exact name
                            // has to be among them to be found.
                            FindFoldersResults l_GetFolderResults = p_objExchangeService.FindFolders(
                                l_objEWSParentFolder.Id,
                                l_filter, new FolderView(10));
                            
                            if (l_GetFolderResults != null)
                            {
                                foreach (Folder l_folder in l_GetFolderResults.Folders)
                                {
                                    try
                                    {
                                        // Requires a whole-name match ignoring case, so a search
                                        // for "Alpha" accepts "ALPHA" but rejects "Alpha Old".
                                        if (l_folder.DisplayName.ToUpper() == l_Array[i].ToUpper())
                                        {
                                            l_objEWSFolder = l_folder;
                                            // The found folder becomes both the result so far and
                                            // the parent for the next segment.
                                            l_objEWSParentFolder = l_folder;
                                            break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-segment handling, such as a failed root bind, are logged,
                // and the folder reached so far is returned.
                m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
            }

            return l_objEWSFolder;
        }

        /// <summary>
        /// Creates one folder named p_FolderName under the given parent, with a folder type chosen
        /// from p_FolderType, and returns it. If the save throws, the parent's children are
        /// searched for that name ignoring case and a matching folder is returned instead. An empty
        /// name returns null with no server call.
        /// </summary>
        internal Folder AddFolder(FolderId p_ParentFolderID, String p_FolderName, String p_FolderType,
            ExchangeService p_objExchangeService)
        {
            string l_MethodName = "AddFolder";
            Folder l_objEWSFolder = null;
            try
            {
                if (!string.IsNullOrEmpty(p_FolderName))
                {
                    // Calendar, contact and task folders use their typed classes, and CONTACTGROUP
                    // shares the contacts folder; any other value, including null, becomes a
                    // generic folder with class IPF.Note.
                    switch (p_FolderType)
                    {
                        case "APPOINTMENT":
                            l_objEWSFolder = new CalendarFolder(p_objExchangeService);
                            break;
                        case "CONTACT":
                        case "CONTACTGROUP":
                            l_objEWSFolder = new ContactsFolder(p_objExchangeService);
                            break;
                        case "TASK":
                            l_objEWSFolder = new TasksFolder(p_objExchangeService);
                            break;
                        default:
                            l_objEWSFolder = new Folder(p_objExchangeService);
                            l_objEWSFolder.FolderClass = "IPF.Note";
                            break;
                    }
                    l_objEWSFolder.DisplayName = p_FolderName;
                    // Saving under the parent creates the folder; if this throws, for example
                    // because the name is taken, the catch below looks for the existing folder.
                    l_objEWSFolder.Save(p_ParentFolderID);
                }
            }
            catch (Exception ex)
            {
                List<SearchFilter> searchFilterCollection = new List<SearchFilter>();
                searchFilterCollection.Add(new SearchFilter.ContainsSubstring(FolderSchema.DisplayName, p_FolderName));
                SearchFilter.SearchFilterCollection l_filter =
                    new SearchFilter.SearchFilterCollection(LogicalOperator.Or, searchFilterCollection.ToArray());

                // Up to ten children whose names contain p_FolderName are fetched and scanned for
                // a case-insensitive exact match.
                FindFoldersResults l_GetFolderResults = p_objExchangeService.FindFolders(p_ParentFolderID,
                    l_filter, new FolderView(10));
                if (l_GetFolderResults != null)
                {
                    foreach (Folder l_folder in l_GetFolderResults.Folders)
                    {
                        try
                        {
                            if (l_folder.DisplayName.ToUpper() == p_FolderName.ToUpper())
                            {
                                l_objEWSFolder = l_folder;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // Logs the exception from the failed save, not the one raised while
                            // reading a result's name.
                            m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
                        }
                    }
                }
            }
            return l_objEWSFolder;
        }


        /// <summary>
        /// Same as the parent-id overload, with MsgFolderRoot as the parent in every case.
        /// </summary>
        internal Folder AddFolder(String p_FolderName, String p_FolderType, ExchangeService p_objExchangeService)
        {
            string l_MethodName = "AddFolder";
            Folder l_objEWSFolder = null;
            Folder l_objEWSParentFolder = null;
            try
            {
                // The root is bound before the name check, so even an empty name costs one server
                // call.
                l_objEWSParentFolder = Folder.Bind(p_objExchangeService, WellKnownFolderName.MsgFolderRoot);
                if (!string.IsNullOrEmpty(p_FolderName))
                {
                    switch (p_FolderType)
                    {
                        case "APPOINTMENT":
                            l_objEWSFolder = new CalendarFolder(p_objExchangeService);
                            break;
                        case "CONTACT":
                        case "CONTACTGROUP":
                            l_objEWSFolder = new ContactsFolder(p_objExchangeService);
                            break;
                        case "TASK":
                            l_objEWSFolder = new TasksFolder(p_objExchangeService);
                            break;
                        default:
                            l_objEWSFolder = new Folder(p_objExchangeService);
                            l_objEWSFolder.FolderClass = "IPF.Note";
                            break;
                    }
                    l_objEWSFolder.DisplayName = p_FolderName;
                    l_objEWSFolder.Save(l_objEWSParentFolder.Id);
                }
            }
            catch (Exception ex)
            {
                List<SearchFilter> searchFilterCollection = new List<SearchFilter>();
                searchFilterCollection.Add(new SearchFilter.ContainsSubstring(FolderSchema.DisplayName, p_FolderName));
                SearchFilter.SearchFilterCollection l_filter =
                    new SearchFilter.SearchFilterCollection(LogicalOperator.Or, searchFilterCollection.ToArray());

                FindFoldersResults l_GetFolderResults = p_objExchangeService.FindFolders(l_objEWSParentFolder.Id,
                    l_filter, new FolderView(10));
                if (l_GetFolderResults != null)
                {
                    foreach (Folder l_folder in l_GetFolderResults.Folders)
                    {
                        try
                        {
                            if (l_folder.DisplayName.ToUpper() == p_FolderName.ToUpper())
                            {
                                l_objEWSFolder = l_folder;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
                        }
                    }
                }
            }
            return l_objEWSFolder;
        }


        /// <summary>
        /// Turns a generic mail into an unsaved EmailMessage. When m_strEMLFilePath names an
        /// existing file, its raw MIME bytes become the content and the item's recipients, subject,
        /// sender name and categories are set on top; otherwise the message is assembled from the
        /// item's properties, body and attachments. Both paths then set importance, sensitivity,
        /// read state, timestamps and flags. Errors are logged, not thrown, and the message created
        /// at the start is returned in every case.
        /// </summary>
        internal EmailMessage ConvertGenericEmailToEWSEmail(Mail p_tempMail, ExchangeService p_objExchangeService)
        {
            EmailMessage l_objEWSEmail = new EmailMessage(p_objExchangeService);
            // Recipient strings are split on semicolons and commas alike.
            char[] l_delimiter = {';', ','};
            String l_methodname = "ConvertGenericEmailToEWSEmail";
            String l_strMessageBody = "";
            try
            {
                if (p_tempMail != null)
                {
                    if (File.Exists(p_tempMail.m_strEMLFilePath))
                    {
                        try
                        {
                            byte[] l_bStream = null;

                            // Reads the whole EML file into one buffer sized to the file length.
                            using (FileStream fsSource = new FileStream(p_tempMail.m_strEMLFilePath,
                                FileMode.Open))
                            {
                                // Read the source file into a byte array. 
                                l_bStream = new byte[fsSource.Length];
                                int l_numBytesToRead = (int) fsSource.Length;
                                fsSource.Read(l_bStream, 0, l_bStream.Length);
                            }

                            // The MIME bytes are passed on unchanged, labelled with the UTF8
                            // character set name.
                            l_objEWSEmail.MimeContent = new MimeContent("UTF8", l_bStream);

                            if (!string.IsNullOrEmpty(p_tempMail.To))
                            {
                                // The recipient list is cleared and rebuilt from the item's To
                                // field: "A;B,C" becomes three recipients A, B and C, and a value
                                // without a separator is added whole after cleaning.
                                l_objEWSEmail.ToRecipients.Clear();
                                if (p_tempMail.To.Contains(";") || p_tempMail.To.Contains(","))
                                {
                                    string[] l_ToRecepients = p_tempMail.To.Split(l_delimiter,
                                        StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string l_ToRecepient in l_ToRecepients)
                                    {
                                        l_objEWSEmail.ToRecipients.Add(m_regEx.Replace(l_ToRecepient,m_replacementString));
                                    }
                                }
                                else
                                {
                                    l_objEWSEmail.ToRecipients.Add(m_regEx.Replace(p_tempMail.To,m_replacementString));
                                }
                            }
                            // CC and BCC follow the same split-and-clean rule as To.
                            if (!string.IsNullOrEmpty(p_tempMail.CC))
                            {
                                l_objEWSEmail.CcRecipients.Clear();
                                if (p_tempMail.CC.Contains(";") || p_tempMail.CC.Contains(","))
                                {
                                    string[] l_CCs = p_tempMail.CC.Split(l_delimiter,
                                        StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string l_cc in l_CCs)
                                    {
                                        l_objEWSEmail.CcRecipients.Add(m_regEx.Replace(l_cc,m_replacementString));
                                    }
                                }
                                else
                                {
                                    l_objEWSEmail.CcRecipients.Add(m_regEx.Replace(p_tempMail.CC,m_replacementString));
                                }
                            }

                            if (!string.IsNullOrEmpty(p_tempMail.BCC))
                            {
                                l_objEWSEmail.BccRecipients.Clear();
                                if (p_tempMail.BCC.Contains(";") || p_tempMail.BCC.Contains(","))
                                {
                                    string[] l_BCCs = p_tempMail.BCC.Split(l_delimiter,
                                        StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string l_bcc in l_BCCs)
                                    {
                                        l_objEWSEmail.BccRecipients.Add(m_regEx.Replace(l_bcc,m_replacementString));
                                    }
                                }
                                else
                                {
                                    l_objEWSEmail.BccRecipients.Add(m_regEx.Replace(p_tempMail.BCC,m_replacementString));
                                }
                            }
                            if (!string.IsNullOrEmpty(p_tempMail.Subject))
                            {
                                l_objEWSEmail.Subject = null;
                                l_objEWSEmail.Subject = m_regEx.Replace(p_tempMail.Subject,m_replacementString);
                            }
                            if (!string.IsNullOrEmpty(p_tempMail.SenderName))
                            {
                                // A fresh EmailAddress carries only the display name; no SMTP
                                // address is set on From.
                                l_objEWSEmail.From = new EmailAddress();
                                l_objEWSEmail.From.Name = m_regEx.Replace(p_tempMail.SenderName,m_replacementString);
                            }
                            // Categories are split on commas and semicolons and trimmed; one is
                            // kept only if every character is a letter, digit, underscore, space,
                            // slash or ampersand. "Red; Team/Ops, a:b" yields Red and Team/Ops,
                            // while a:b is dropped for its colon. The character test runs before
                            // regex cleaning, and a category left empty is skipped.
                            if (!string.IsNullOrEmpty(p_tempMail.Categories))
                            {
                                char[] l_delimiters = {',', ';'};
                                String[] l_strCategories = p_tempMail.Categories.Split(l_delimiters,
                                    StringSplitOptions.RemoveEmptyEntries);
                                l_objEWSEmail.Categories.Clear();
                                foreach (String l_strc in l_strCategories)
                                {
                                    String l_strCat = l_strc.Trim();
                                    bool l_isValidCat = l_strCat.All(x =>
                                        Char.IsLetterOrDigit(x) || x.Equals('_') || x.Equals(' ') ||
                                        x.Equals('/') || x.Equals('&'));
                                     l_strCat = m_regEx.Replace(l_strCat, m_replacementString);
                                    if (l_isValidCat && !String.IsNullOrEmpty(l_strCat))
                                    {
                                        l_objEWSEmail.Categories.Add(l_strCat);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while loading or overriding the MIME content is logged,
                            // and the partly built message still goes through the common property
                            // section below.
                            m_objLogFile.LogError("Office365Engine", l_methodname, ex);
                        }
                    }
                    else
                    {
                        // Without an EML file the message is assembled field by field, and the
                        // missing file is logged each time this path is taken.
                        m_objLogFile.LogError("Office365Engine", l_methodname, "EML Not Exist");
                        if (p_tempMail.SenderEmailAddress != null && p_tempMail.SenderEmailAddress != "")
                        {
                            // The sender is assigned from the cleaned address string, which the
                            // EWS library converts to an EmailAddress.
                            l_objEWSEmail.Sender = m_regEx.Replace(p_tempMail.SenderEmailAddress,m_replacementString);
                        }
                        // Recipients follow the MIME branch's split rule, without clearing first,
                        // since the new message has none yet.
                        if (!string.IsNullOrEmpty(p_tempMail.To))
                        {
                            if (p_tempMail.To.Contains(";") || p_tempMail.To.Contains(","))
                            {
                                String[] l_ToRecepients = p_tempMail.To.Split(l_delimiter,
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (String l_ToRecepient in l_ToRecepients)
                                {
                                    l_objEWSEmail.ToRecipients.Add(m_regEx.Replace(l_ToRecepient,m_replacementString));
                                }
                            }
                            else
                            {
                                l_objEWSEmail.ToRecipients.Add(m_regEx.Replace(p_tempMail.To,m_replacementString));
                            }
                        }
                        if (!String.IsNullOrEmpty(p_tempMail.CC))
                        {
                            if (p_tempMail.CC.Contains(";") || p_tempMail.CC.Contains(","))
                            {
                                String[] l_CCs = p_tempMail.CC.Split(l_delimiter,
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (String l_cc in l_CCs)
                                {
                                    l_objEWSEmail.CcRecipients.Add(m_regEx.Replace(l_cc,m_replacementString));
                                }
                            }
                            else
                            {
                                l_objEWSEmail.CcRecipients.Add(m_regEx.Replace(p_tempMail.CC,m_replacementString));
                            }
                        }
                        if (!string.IsNullOrEmpty(p_tempMail.BCC))
                        {
                            if (p_tempMail.BCC.Contains(";") || p_tempMail.BCC.Contains(","))
                            {
                                String[] l_BCCs = p_tempMail.BCC.Split(l_delimiter,
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (String l_bcc in l_BCCs)
                                {
                                    l_objEWSEmail.BccRecipients.Add(m_regEx.Replace(l_bcc,m_replacementString));
                                }
                            }
                            else
                            {
                                l_objEWSEmail.BccRecipients.Add(m_regEx.Replace(p_tempMail.BCC,m_replacementString));
                            }
                        }
                        if (!string.IsNullOrEmpty(p_tempMail.Subject))
                        {
                            l_objEWSEmail.Subject = m_regEx.Replace(p_tempMail.Subject,m_replacementString);
                        }
                        if (!string.IsNullOrEmpty(p_tempMail.SenderName))
                        {
                            l_objEWSEmail.From = new EmailAddress();
                            l_objEWSEmail.From.Name = m_regEx.Replace(p_tempMail.SenderName,m_replacementString);
                        }
                        // Category filtering repeats the MIME branch's rules: trim,
                        // allowed-character test, regex cleaning, skip empties.
                        if (!String.IsNullOrEmpty(p_tempMail.Categories))
                        {
                            char[] l_delimiters = {',', ';'};
                            String[] l_strCategories = p_tempMail.Categories.Split(l_delimiters,
                                StringSplitOptions.RemoveEmptyEntries);
                            foreach (String l_strc in l_strCategories)
                            {
                                String l_strCat = l_strc.Trim();
                                var l_isValidCat = l_strCat.All(x =>
                                    Char.IsLetterOrDigit(x) || x.Equals('_') || x.Equals(' ') ||x.Equals('/') || x.Equals('&'));
                                 l_strCat = m_regEx.Replace(l_strCat, m_replacementString);
                                
                                    if (l_isValidCat && !String.IsNullOrEmpty(l_strCat))
                                {
                                    l_objEWSEmail.Categories.Add(l_strCat);
                                }
                            }
                        }

                        // Body sources are tried in a fixed order, raw HTML bytes, then HTML text,
                        // then RTF, then plain text, and only the first one present is used.
                        if (p_tempMail.ByteArrHtmlBody != null)
                        {
                            if (p_tempMail.ByteArrHtmlBody != null)
                            {
                                l_strMessageBody = "";
                                Byte[] l_ByArr = p_tempMail.ByteArrHtmlBody;
                                // The raw bytes are first decoded with the item's Internet code
                                // page, or with the system default encoding when no positive code
                                // page is known.
                                if (p_tempMail.InternetCodepage > 0)
                                {
                                    l_strMessageBody = Encoding
                                        .GetEncoding(p_tempMail.InternetCodepage).GetString(l_ByArr);
                                }
                                else
                                {
                                    l_strMessageBody = Encoding.Default.GetString(l_ByArr);
                                }
                                // If the decoded HTML declares a charset, the bytes are decoded
                                // again with it, overriding the code page. For text containing
                                // charset=utf-8"> the tail copy starts at charset=, the next '>'
                                // is at 14 in it, minus the 8 characters of "charset=" leaves 6,
                                // so the substring is utf-8" and removing the quote leaves utf-8.
                                if (l_strMessageBody.Contains("charset="))
                                {
                                    int l_start = l_strMessageBody.IndexOf("charset=");
                                    String l_strcheck = l_strMessageBody.Substring(l_start,
                                        (l_strMessageBody.Length - l_start));
                                    l_start = l_start + 8;
                                    int l_end = l_strcheck.IndexOf(">");
                                    l_end = l_end - 8;
                                    String l_charset = l_strMessageBody.Substring(l_start, l_end);
                                    if (l_charset.Contains("\""))
                                    {
                                        l_charset = l_charset.Replace("\"", "");
                                    }
                                    // Keeps only the first token, so trailing parameters or a
                                    // leading apostrophe do not reach GetEncoding.
                                    l_charset = l_charset.Split(new char[] {' ', '\t', '\r', '\n', '/', ';', '\''}, StringSplitOptions.RemoveEmptyEntries)[0];
                                    // Decodes the original bytes again rather than the first
                                    // decoded string, so nothing from the first guess carries
                                    // over.
                                    l_strMessageBody = Encoding.GetEncoding(l_charset).GetString(l_ByArr);
                                }
                                l_strMessageBody = m_regEx.Replace(l_strMessageBody,m_replacementString);
                                l_objEWSEmail.Body = l_strMessageBody;
                                l_objEWSEmail.Body.BodyType = BodyType.HTML;
                            }
                        }
                        else if (p_tempMail.HTMLBody != null)
                        {
                            // Reached only when there are no HTML bytes, so the cleaned HTML
                            // string is the body and is marked as HTML.
                            if (p_tempMail.HTMLBody != null)
                            {
                                if (p_tempMail.ByteArrHtmlBody != null)
                                {
                                    Byte[] l_ByArr = p_tempMail.ByteArrHtmlBody;
                                    if (p_tempMail.InternetCodepage > 0)
                                    {
                                        l_strMessageBody = Encoding
                                            .GetEncoding(p_tempMail.InternetCodepage).GetString(l_ByArr);
                                    }
                                    else
                                    {
                                        l_strMessageBody = Encoding.Default.GetString(l_ByArr);
                                    }
                                    l_strMessageBody = m_regEx.Replace(l_strMessageBody,m_replacementString);
                                    l_objEWSEmail.Body = l_strMessageBody;
                                }
                                else
                                {
                                    l_objEWSEmail.Body = m_regEx.Replace(p_tempMail.HTMLBody,m_replacementString);
                                }
                                l_objEWSEmail.Body.BodyType = BodyType.HTML;
                            }
                        }
                        else if (p_tempMail.RTFBody != null)
                        {
                            // RTF is first passed to MailManipulator.convertRTF_To_HTML; only if
                            // Body is still null afterwards is the cleaned RTF loaded into a
                            // RichTextBox, whose plain Text becomes the body.
                            if (p_tempMail.RTFBody != null && p_tempMail.RTFBody != "" && l_objEWSEmail.Body == null)
                            {
                                System.Windows.Forms.RichTextBox l_oRichText = new System.Windows.Forms.RichTextBox();
                                MailManipulator l_objManipulator = new MailManipulator();
                                l_objEWSEmail.Body = l_objManipulator.convertRTF_To_HTML(p_tempMail.RTFBody);
                                if (l_objEWSEmail.Body == null)
                                {
                                    l_oRichText.Rtf = m_regEx.Replace(p_tempMail.RTFBody,m_replacementString);
                                    if (!String.IsNullOrEmpty(l_oRichText.Rtf))
                                    {
                                        Byte[] l_utfbytes = System.Text.Encoding.UTF8.GetBytes(l_oRichText.Rtf);
                                        l_objEWSEmail.Body = l_oRichText.Text;
                                    }
                                    l_oRichText.Dispose();
                                }
                            }
                        }
                        else
                        {
                            // Plain text is used only when no richer body form is present.
                            if (p_tempMail.Body != null && p_tempMail.Body != "")
                            {
                                l_objEWSEmail.Body = m_regEx.Replace(p_tempMail.Body,m_replacementString);
                            }
                            // Removes the noncharacter U+FFFE, which XML 1.0 does not allow and
                            // which the XML request to EWS therefore cannot carry.
                            if (!String.IsNullOrEmpty(p_tempMail.Body) && l_objEWSEmail.Body.Text.Contains("\uFFFE"))
                            {
                                l_objEWSEmail.Body.Text = l_objEWSEmail.Body.Text.Replace("\uFFFE","");
                            }
                        }
                        // Attachments are rebuilt from the item. Embedded messages are written to
                        // a temporary file through MailManipulator and attached as file bytes,
                        // ordinary attachments are attached from their byte arrays, and a failure
                        // on one attachment is logged while the others continue.
                        if (p_tempMail.Attachments != null && p_tempMail.Attachments.Count > 0)
                        {
                            l_objEWSEmail.Attachments.Clear();

                            foreach (TORTEZA.SysMessagingItems.Attachment attach in p_tempMail.Attachments)
                            {
                                try
                                {
                                    if (attach.IsEmbeded == true)
                                    {
                                        String l_strEmbMessagePath = "";
                                        // The embedded item is cast to Mail; an embedded object of
                                        // another type throws here and is logged by the
                                        // per-attachment catch.
                                        Mail p_tempMail1 = (Mail) attach.EmbeddedMessage;
                                        MailManipulator l_mmMail = new MailManipulator();
                                        // A name without an extension takes the item's Extension,
                                        // so FileName "Report" with Extension ".msg" gives
                                        // "Report.msg"; a name that already has one is kept as is.
                                        if (string.IsNullOrEmpty(Path.GetExtension(attach.FileName)))
                                        {
                                            l_strEmbMessagePath = attach.FileName + attach.Extension;
                                        }
                                        else
                                        {
                                            l_strEmbMessagePath = attach.FileName;
                                        }

                                        String strMessagepath = "";
                                        byte[] CachedByteArr = null;
                                        // The resulting extension picks the temporary format:
                                        // exactly ".eml" in lower case writes an EML file,
                                        // anything else, including ".EML", writes an MSG file.
                                        if (System.IO.Path.GetExtension(l_strEmbMessagePath) == ".eml")
                                        {
                                            // A new GUID names each temporary file, so repeated or
                                            // parallel conversions in the same folder do not
                                            // collide.
                                            strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".eml";
                                            l_mmMail.convertEmailItemToEml(ref p_tempMail1, strMessagepath,
                                                this.m_strTempPath);
                                        }
                                        else
                                        {
                                            strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".msg";
                                            l_mmMail.convertEmailItemToMsg(ref p_tempMail1, strMessagepath,
                                                this.m_strTempPath);
                                        }

                                        // If the conversion wrote no file, the embedded message is
                                        // skipped without an error.
                                        if (System.IO.File.Exists(strMessagepath))
                                        {
                                            CachedByteArr = System.IO.File.ReadAllBytes(strMessagepath);
                                            // The attachment keeps the source's file name, not the
                                            // GUID-based temporary name.
                                            l_objEWSEmail.Attachments.AddFileAttachment(l_strEmbMessagePath,
                                                CachedByteArr);
                                            CachedByteArr = null;
                                        }

                                        // The temporary file is deleted right after its bytes are
                                        // attached; a failed delete is ignored and the file stays
                                        // in the temp folder.
                                        try 
                                        {
                                            if (System.IO.File.Exists(strMessagepath))
                                            {
                                                System.IO.File.Delete(strMessagepath);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    else if ((!string.IsNullOrEmpty(attach.FileName)) && attach.FileName != null &&
                                             attach.AsArray != null && attach.AsArray.Length > 0)
                                    {
                                        // Ordinary attachments need a file name and at least one
                                        // byte; empty ones are skipped without logging, and a
                                        // missing extension is filled from the item's Extension
                                        // when that is known.
                                        String l_strFileExt = Path.GetExtension(attach.FileName);
                                        if (String.IsNullOrEmpty(l_strFileExt) && !string.IsNullOrEmpty(attach.Extension))
                                        {
                                            String l_strFileName = attach.FileName + attach.Extension;
                                            l_objEWSEmail.Attachments.AddFileAttachment(l_strFileName, attach.AsArray);
                                        }
                                        else
                                        {
                                            l_objEWSEmail.Attachments.AddFileAttachment(attach.FileName, attach.AsArray);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.LogError("Office365Engine",
                                        l_methodname + "Attach in Mail", ex);
                                }
                            }
                        }
                        else
                        {
                            // With no attachments on the item the collection is cleared, so the
                            // message carries none.
                            l_objEWSEmail.Attachments.Clear();
                        }
                    }

                    // Importance 0, 1 and 2 map to Low, Normal and High; a value outside 0 to 2
                    // leaves the message's importance untouched.
                    if (p_tempMail.Importance < 3 && p_tempMail.Importance >= 0)
                    {
                        switch (p_tempMail.Importance)
                        {
                            case 2:
                                l_objEWSEmail.Importance = Importance.High;
                                break;
                            case 1:
                                l_objEWSEmail.Importance = Importance.Normal;
                                break;
                            case 0:
                                l_objEWSEmail.Importance = Importance.Low;
                                break;
                            default:
                                l_objEWSEmail.Importance = Importance.Normal;
                                break;
                        }
                    }
                    // Sensitivity 0 to 3 maps to Normal, Personal, Private and Confidential; other
                    // values leave the property untouched.
                    switch (p_tempMail.Sensitivity)
                    {
                        case 0:
                            l_objEWSEmail.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Normal;
                            break;
                        case 1:
                            l_objEWSEmail.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Personal;
                            break;
                        case 2:
                            l_objEWSEmail.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Private;
                            break;
                        case 3:
                            l_objEWSEmail.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Confidential;
                            break;
                    }
                    // Read state is the inverse of UnRead.
                    if (p_tempMail.UnRead == true)
                    {
                        l_objEWSEmail.IsRead = false;
                    }
                    else
                    {
                        l_objEWSEmail.IsRead = true;
                    }
                    // The received time is written as the extended property with tag 0x0E06,
                    // formatted in UTC with a trailing Z, so a local 10:30 in a zone two hours
                    // ahead of UTC is sent as 08:30Z. DateTime.MinValue stands for unknown and is
                    // skipped.
                    if (p_tempMail.ReceivedDateTime > DateTime.MinValue)
                    {
                        l_objEWSEmail.SetExtendedProperty(
                            new ExtendedPropertyDefinition(0x0E06, MapiPropertyType.SystemTime),
                            p_tempMail.ReceivedDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }

                    // The sent time goes the same way into the property with tag 0x0039.
                    if (p_tempMail.SentOn > DateTime.MinValue)
                    {
                        l_objEWSEmail.SetExtendedProperty(
                            new ExtendedPropertyDefinition(0x0039, MapiPropertyType.SystemTime),
                            p_tempMail.SentOn.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
                    }
                    // Integer property 0x0E07 is set to 1 on every non-null mail, whether or not
                    // an EML file was used.
                    l_objEWSEmail.SetExtendedProperty(new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer), "1");
                    // FlagStatus 1 marks the follow-up flag complete, 2 flags it and any other
                    // positive value clears it; zero or a negative value leaves the flag as it is.
                    if (p_tempMail.FlagStatus > 0)
                    {
                        switch (p_tempMail.FlagStatus)
                        {
                            case 1:
                                l_objEWSEmail.Flag.FlagStatus = ItemFlagStatus.Complete;
                                break;
                            case 2:
                                l_objEWSEmail.Flag.FlagStatus = ItemFlagStatus.Flagged;
                                break;
                            default:
                                l_objEWSEmail.Flag.FlagStatus = ItemFlagStatus.NotFlagged;
                                break;
                        }
                    }

                    // A follow-up due date is copied only when one is set.
                    if (p_tempMail.FlagDueBy > DateTime.MinValue)
                    {
                        l_objEWSEmail.Flag.DueDate = p_tempMail.FlagDueBy;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            return l_objEWSEmail;
        }

        /// <summary>
        /// Maps a generic contact onto an unsaved EWS Contact: body, three postal addresses, names
        /// and job details, extended properties, phone numbers, up to three email addresses,
        /// children, companies and attachments. Text fields are cleaned with m_regEx while phone
        /// numbers are copied as they are. Errors are logged and the contact built so far is
        /// returned; a null input gives an empty contact.
        /// </summary>
        internal Contact ConvertContactToEWSContact(ContactItem f_sysContactItem, ExchangeService p_objExchangeService)
        {
            string l_MethodName = "ConvertContactToEWSContact";

            Contact l_objEWSContact = new Contact(p_objExchangeService);
            try
            {
                if (f_sysContactItem != null)
                {
                    #region "Body"

                    System.Windows.Forms.RichTextBox l_rbox;
                    try
                    {
                        // Body priority is HTML, then RTF reduced to plain text through a
                        // RichTextBox, then plain text; errors in this block are swallowed and the
                        // contact continues without a body.
                        if (f_sysContactItem.HTMLBody != null)
                        {
                            l_objEWSContact.Body = m_regEx.Replace(f_sysContactItem.HTMLBody,m_replacementString);
                        }
                        else if (f_sysContactItem.RTFBody != null)
                        {
                            l_rbox = new System.Windows.Forms.RichTextBox();
                            l_rbox.Rtf = m_regEx.Replace(f_sysContactItem.RTFBody,m_replacementString);
                            l_objEWSContact.Body = l_rbox.Text;
                            l_rbox.Dispose();
                        }
                        else if (f_sysContactItem.Body != null && f_sysContactItem.Body != "")
                        {
                            l_objEWSContact.Body = m_regEx.Replace(f_sysContactItem.Body,m_replacementString);
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    #endregion


                    #region "Business Address"

                    // Each address entry is created and assigned even when all its fields are
                    // empty, so every contact that gets this far carries business, home and other
                    // address entries.
                    Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry l_BusinessAddress =
                        new Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry();

                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessAddressCity))
                    {
                        l_BusinessAddress.City = m_regEx.Replace(f_sysContactItem.BusinessAddressCity,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessAddressState))
                    {
                        l_BusinessAddress.State = m_regEx.Replace(f_sysContactItem.BusinessAddressState,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessAddressStreet))
                    {
                        l_BusinessAddress.Street = m_regEx.Replace(f_sysContactItem.BusinessAddressStreet,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessAddressPostalCode))
                    {
                        l_BusinessAddress.PostalCode = m_regEx.Replace(f_sysContactItem.BusinessAddressPostalCode,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessAddressCountry))
                    {
                        l_BusinessAddress.CountryOrRegion = m_regEx.Replace(f_sysContactItem.BusinessAddressCountry,m_replacementString);
                    }

                    if (!String.IsNullOrEmpty(f_sysContactItem.BusinessHomePage))
                    {
                        l_objEWSContact.BusinessHomePage = m_regEx.Replace(f_sysContactItem.BusinessHomePage,m_replacementString);
                    }
                    // Assigning by key replaces any entry already stored for that key.
                    l_objEWSContact.PhysicalAddresses[PhysicalAddressKey.Business] = l_BusinessAddress;

                    #endregion


                    #region "Home Address"

                    Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry l_HomeAddress =
                        new PhysicalAddressEntry();
                    if (!string.IsNullOrEmpty(f_sysContactItem.HomeAddressCity))
                    {
                        l_HomeAddress.City = m_regEx.Replace(f_sysContactItem.HomeAddressCity,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.HomeAddressState))
                    {
                        l_HomeAddress.State = m_regEx.Replace(f_sysContactItem.HomeAddressState,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.HomeAddressStreet))
                    {
                        l_HomeAddress.Street = m_regEx.Replace(f_sysContactItem.HomeAddressStreet,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.HomeAddressPostalCode))
                    {
                        l_HomeAddress.PostalCode = m_regEx.Replace(f_sysContactItem.HomeAddressPostalCode,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.HomeAddressCountry))
                    {
                        l_HomeAddress.CountryOrRegion = m_regEx.Replace(f_sysContactItem.HomeAddressCountry,m_replacementString);
                    }
                    l_objEWSContact.PhysicalAddresses[PhysicalAddressKey.Home] = l_HomeAddress;

                    #endregion


                    #region "Other Address"

                    Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry l_OtherAddress =
                        new PhysicalAddressEntry();
                    if (!string.IsNullOrEmpty(f_sysContactItem.OtherAddressCity))
                    {
                        l_OtherAddress.City = m_regEx.Replace(f_sysContactItem.OtherAddressCity,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.OtherAddressState))
                    {
                        l_OtherAddress.State = m_regEx.Replace(f_sysContactItem.OtherAddressState,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.OtherAddressStreet))
                    {
                        l_OtherAddress.Street = m_regEx.Replace(f_sysContactItem.OtherAddressStreet,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.OtherAddressPostalCode))
                    {
                        l_OtherAddress.PostalCode = m_regEx.Replace(f_sysContactItem.OtherAddressPostalCode,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.OtherAddressCountry))
                    {
                        l_OtherAddress.CountryOrRegion = m_regEx.Replace(f_sysContactItem.OtherAddressCountry,m_replacementString);
                    }
                    l_objEWSContact.PhysicalAddresses[PhysicalAddressKey.Other] = l_OtherAddress;

                    #endregion


                    #region "Importance"

                    // Unlike mail, every importance value is mapped here: 0 Low, 1 Normal, 2 High,
                    // anything else Normal.
                    switch (f_sysContactItem.Importance)
                    {
                        case 2:
                            l_objEWSContact.Importance = Importance.High;
                            break;
                        case 1:
                            l_objEWSContact.Importance = Importance.Normal;
                            break;
                        case 0:
                            l_objEWSContact.Importance = Importance.Low;
                            break;
                        default:
                            l_objEWSContact.Importance = Importance.Normal;
                            break;
                    }

                    #endregion

                    if (!String.IsNullOrEmpty(f_sysContactItem.IMAddress))
                    {
                        // Only the first IM address slot is used.
                        l_objEWSContact.ImAddresses[ImAddressKey.ImAddress1] = m_regEx.Replace(f_sysContactItem.IMAddress,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.JobTitle))
                    {
                        l_objEWSContact.JobTitle = m_regEx.Replace(f_sysContactItem.JobTitle,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.ManagerName))
                    {
                        l_objEWSContact.Manager = m_regEx.Replace(f_sysContactItem.ManagerName,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Suffix))
                    {
                        // Suffix, hobby, personal home page and title are written as extended MAPI
                        // string properties under the tags in the code, and location and school as
                        // named properties in the Appointment and Address property sets.
                        ExtendedPropertyDefinition l_tempProp = new ExtendedPropertyDefinition(0x3A05,
                            MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_tempProp, m_regEx.Replace(f_sysContactItem.Suffix,m_replacementString));
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.FirstName))
                    {
                        l_objEWSContact.GivenName = m_regEx.Replace(f_sysContactItem.FirstName,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.LastName))
                    {
                        l_objEWSContact.Surname = m_regEx.Replace(f_sysContactItem.LastName,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.MiddleName))
                    {
                        l_objEWSContact.MiddleName = m_regEx.Replace(f_sysContactItem.MiddleName,m_replacementString);
                    }


                    if (!string.IsNullOrEmpty(f_sysContactItem.NickName))
                    {
                        l_objEWSContact.NickName = m_regEx.Replace(f_sysContactItem.NickName,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.FileAs))
                    {
                        l_objEWSContact.FileAs = m_regEx.Replace(f_sysContactItem.FileAs,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Department))
                    {
                        l_objEWSContact.Department = m_regEx.Replace(f_sysContactItem.Department,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.ManagerName))
                    {
                        l_objEWSContact.Manager = m_regEx.Replace(f_sysContactItem.ManagerName,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Spouse))
                    {
                        l_objEWSContact.SpouseName = m_regEx.Replace(f_sysContactItem.Spouse,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Children))
                    {
                        // Adds the whole Children string as one entry; the split form is added
                        // further down.
                        l_objEWSContact.Children.Add(m_regEx.Replace(f_sysContactItem.Children,m_replacementString));
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.OfficeLocation))
                    {
                        l_objEWSContact.OfficeLocation = m_regEx.Replace(f_sysContactItem.OfficeLocation,m_replacementString);
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Hobby))
                    {
                        ExtendedPropertyDefinition l_ExProp = new ExtendedPropertyDefinition(0X3A43,
                            MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_ExProp, m_regEx.Replace(f_sysContactItem.Hobby,m_replacementString));
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.Location))
                    {
                        ExtendedPropertyDefinition l_ExProp = new ExtendedPropertyDefinition(
                            DefaultExtendedPropertySet.Appointment, 0x8208, MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_ExProp, m_regEx.Replace(f_sysContactItem.Location,m_replacementString));
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.School))
                    {
                        ExtendedPropertyDefinition l_ExProp = new ExtendedPropertyDefinition(
                            DefaultExtendedPropertySet.Address, 0x80E9, MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_ExProp, m_regEx.Replace(f_sysContactItem.School,m_replacementString));
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.PersonalHomePage))
                    {
                        ExtendedPropertyDefinition l_ExProp = new ExtendedPropertyDefinition(
                            0x3A50, MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_ExProp, m_regEx.Replace(f_sysContactItem.PersonalHomePage,m_replacementString));
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.Title))
                    {
                        ExtendedPropertyDefinition l_ExProp = new ExtendedPropertyDefinition(
                            0x3a45, MapiPropertyType.String);
                        l_objEWSContact.SetExtendedProperty(l_ExProp, m_regEx.Replace(f_sysContactItem.Title,m_replacementString));
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.Profession))
                    {
                        l_objEWSContact.Profession = m_regEx.Replace(f_sysContactItem.Profession,m_replacementString);
                    }

                    // Both DateTime.MinValue and DateTime.MaxValue count as no date.
                    if (f_sysContactItem.Birthday != DateTime.MaxValue &&
                        f_sysContactItem.Birthday != DateTime.MinValue)
                    {
                        l_objEWSContact.Birthday = f_sysContactItem.Birthday;
                    }

                    if (f_sysContactItem.Anniversary != DateTime.MaxValue &&
                        f_sysContactItem.Anniversary != DateTime.MinValue)
                    {
                        l_objEWSContact.WeddingAnniversary = f_sysContactItem.Anniversary;
                    }

                    // Phone numbers go in unchanged, without regex cleaning, each under its own
                    // key.
                    if (!string.IsNullOrEmpty(f_sysContactItem.AssistantTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.AssistantPhone] =
                            f_sysContactItem.AssistantTelephoneNumber;
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessFaxNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.BusinessFax] = f_sysContactItem.BusinessFaxNumber;
                    }

                    if (!string.IsNullOrEmpty(f_sysContactItem.BusinessTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.BusinessPhone] =
                            f_sysContactItem.BusinessTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Business2TelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.BusinessPhone2] =
                            f_sysContactItem.Business2TelephoneNumber;
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.CallbackTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.Callback] =
                            f_sysContactItem.CallbackTelephoneNumber;
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.CarTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.CarPhone] = f_sysContactItem.CarTelephoneNumber;
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.CompanyMainTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.CompanyMainPhone] =
                            f_sysContactItem.CompanyMainTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.HomeFaxNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.HomeFax] = f_sysContactItem.HomeFaxNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.HomeTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.HomePhone] = f_sysContactItem.HomeTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Home2TelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.HomePhone2] = f_sysContactItem.Home2TelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.ISDNNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.Isdn] = f_sysContactItem.ISDNNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.MobileTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.MobilePhone] = f_sysContactItem.MobileTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.OtherFaxNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.OtherFax] = f_sysContactItem.OtherFaxNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.OtherTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.OtherTelephone] =
                            f_sysContactItem.OtherTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.PagerNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.Pager] = f_sysContactItem.PagerNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.PrimaryTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.PrimaryPhone] =
                            f_sysContactItem.PrimaryTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.RadioTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.RadioPhone] = f_sysContactItem.RadioTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.TelexNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.Telex] = f_sysContactItem.TelexNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.TTYTDDTelephoneNumber))
                    {
                        l_objEWSContact.PhoneNumbers[PhoneNumberKey.TtyTddPhone] = f_sysContactItem.TTYTDDTelephoneNumber;
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.AssistantName))
                    {
                        l_objEWSContact.AssistantName = m_regEx.Replace(f_sysContactItem.AssistantName,m_replacementString);
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.CompanyName))
                    {
                        l_objEWSContact.CompanyName = m_regEx.Replace(f_sysContactItem.CompanyName,m_replacementString);
                    }

                    #region "Email"

                    // Each email address is stored only when its address part is non-empty; a
                    // display name on its own is dropped.
                    EmailAddress l_Email1 = new EmailAddress();
                    EmailAddress l_Email2 = new EmailAddress();
                    EmailAddress l_Email3 = new EmailAddress();
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email1Address))
                    {
                        l_Email1.Address = m_regEx.Replace(f_sysContactItem.Email1Address,m_replacementString);
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email1DisplayName))
                    {
                        l_Email1.Name = m_regEx.Replace(f_sysContactItem.Email1DisplayName,m_replacementString);
                    }
                    if (l_Email1 != null)
                    {
                        if (!String.IsNullOrEmpty(l_Email1.Address))
                        {
                            l_objEWSContact.EmailAddresses[EmailAddressKey.EmailAddress1] = l_Email1;
                        }
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email2Address))
                    {
                        l_Email2.Address = m_regEx.Replace(f_sysContactItem.Email2Address,m_replacementString);
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email2DisplayName))
                    {
                        l_Email2.Name = m_regEx.Replace(f_sysContactItem.Email2DisplayName,m_replacementString);
                    }
                    if (l_Email2 != null)
                    {
                        if (!String.IsNullOrEmpty(l_Email2.Address))
                        {
                            l_objEWSContact.EmailAddresses[EmailAddressKey.EmailAddress2] = l_Email2;
                        }
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email3Address))
                    {
                        l_Email3.Address = m_regEx.Replace(f_sysContactItem.Email3Address,m_replacementString);
                    }
                    if (!String.IsNullOrEmpty(f_sysContactItem.Email3DisplayName))
                    {
                        l_Email3.Name = m_regEx.Replace(f_sysContactItem.Email3DisplayName,m_replacementString);
                    }
                    if (l_Email3 != null)
                    {
                        if (!String.IsNullOrEmpty(l_Email3.Address))
                        {
                            l_objEWSContact.EmailAddresses[EmailAddressKey.EmailAddress3] = l_Email3;
                        }
                    }

                    #endregion

                    // Children and Companies are split on semicolons and commas, and each
                    // non-empty part is cleaned and added, so "A;B" adds A and B.
                    if (!string.IsNullOrEmpty(f_sysContactItem.Children))
                    {
                        char[] l_delimiters = {';', ','};
                        String[] l_children = f_sysContactItem.Children.Split(l_delimiters,
                            StringSplitOptions.RemoveEmptyEntries);
                        foreach (String l_child in l_children)
                        {
                            l_objEWSContact.Children.Add(m_regEx.Replace(l_child,m_replacementString));
                        }
                    }
                    if (!string.IsNullOrEmpty(f_sysContactItem.Companies))
                    {
                        char[] l_delimiters = {';', ','};
                        String[] l_companies = f_sysContactItem.Companies.Split(l_delimiters,
                            StringSplitOptions.RemoveEmptyEntries);
                        foreach (String l_company in l_companies)
                        {
                            l_objEWSContact.Companies.Add(m_regEx.Replace(l_company,m_replacementString));
                        }
                    }

                    // Embedded messages are attached through temporary EML or MSG files as in the
                    // mail converter; the bytes of any other attachment are passed to
                    // SetContactPicture rather than attached as a file.
                    if (f_sysContactItem.Attachments != null && f_sysContactItem.Attachments.Count > 0)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment attach in f_sysContactItem.Attachments)
                        {
                            try
                            {
                                if (attach.IsEmbeded == true)
                                {
                                    String l_strEmbMessagePath = "";
                                    Mail p_tempMail1 = (Mail) attach.EmbeddedMessage;
                                    MailManipulator l_mmMail = new MailManipulator();
                                    if (string.IsNullOrEmpty(Path.GetExtension(attach.FileName)))
                                    {
                                        l_strEmbMessagePath = attach.FileName + attach.Extension;
                                    }
                                    else
                                    {
                                        l_strEmbMessagePath = attach.FileName;
                                    }

                                    String strMessagepath = "";
                                    byte[] CachedByteArr = null;
                                    if (System.IO.Path.GetExtension(l_strEmbMessagePath) == ".eml")
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".eml";
                                        l_mmMail.convertEmailItemToEml(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }
                                    else
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".msg";
                                        l_mmMail.convertEmailItemToMsg(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }

                                    if (System.IO.File.Exists(strMessagepath))
                                    {
                                        CachedByteArr = System.IO.File.ReadAllBytes(strMessagepath);
                                        l_objEWSContact.Attachments.AddFileAttachment(l_strEmbMessagePath,
                                            CachedByteArr);
                                        CachedByteArr = null;
                                    }

                                    try 
                                    {
                                        if (System.IO.File.Exists(strMessagepath))
                                        {
                                            System.IO.File.Delete(strMessagepath);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else
                                {
                                    l_objEWSContact.SetContactPicture(attach.AsArray);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing attachment is logged and the remaining ones are still
                                // processed.
                                m_objLogFile.LogError("Office365Engine",
                                    l_MethodName + "Attach in Contact", ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
            }


            return l_objEWSContact;
        }

        /// <summary>
        /// Builds an unsaved contact group with display name, body, subject, members and
        /// categories. Errors are logged under the label ConvertContactToEWSContact rather than
        /// this method's name, and the group built so far is returned.
        /// </summary>
        internal ContactGroup ConvertDistListToEWSContactGroup(DistListItem p_sysDistListItem,
            ExchangeService p_objExchangeService)
        {
            String l_methodname = "ConvertContactToEWSContact";

            ContactGroup l_objContactGroup = new ContactGroup(p_objExchangeService);
            try
            {
                if (p_sysDistListItem != null)
                {
                    if (!string.IsNullOrEmpty(p_sysDistListItem.DLName))
                    {
                        l_objContactGroup.DisplayName = m_regEx.Replace(p_sysDistListItem.DLName,m_replacementString);
                    }
                    // Body priority is HTML, then RTF through MailManipulator.convertRTF_To_HTML
                    // with the cleaned raw RTF marked as HTML when that yields no body, then plain
                    // text.
                    if (p_sysDistListItem.HTMLBody != null && p_sysDistListItem.HTMLBody != "")
                    {
                        l_objContactGroup.Body = m_regEx.Replace(p_sysDistListItem.HTMLBody,m_replacementString);
                        l_objContactGroup.Body.BodyType = BodyType.HTML;
                    }
                    else if (p_sysDistListItem.RTFBody != null && p_sysDistListItem.RTFBody != "")
                    {
                        MailManipulator l_objManipulator = new MailManipulator();
                        l_objContactGroup.Body = l_objManipulator.convertRTF_To_HTML(p_sysDistListItem.RTFBody);
                        if (l_objContactGroup.Body == null)
                        {
                            l_objContactGroup.Body = m_regEx.Replace(p_sysDistListItem.RTFBody,m_replacementString);
                            l_objContactGroup.Body.BodyType = BodyType.HTML;
                        }
                    }
                    else if (p_sysDistListItem.Body != null && p_sysDistListItem.Body != "")
                    {
                        l_objContactGroup.Body = m_regEx.Replace(p_sysDistListItem.Body,m_replacementString);
                        l_objContactGroup.Body.BodyType = BodyType.Text;
                    }

                    try
                    {
                        if (p_sysDistListItem.Subject != null && p_sysDistListItem.Subject != "")
                        {
                            // The subject takes the list name; the item's own Subject only decides
                            // whether a subject is set at all, and errors here are ignored.
                            l_objContactGroup.Subject = p_sysDistListItem.DLName;
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    if (p_sysDistListItem.Members != null)
                    {
                        foreach (DistListEntry l_entry in p_sysDistListItem.Members)
                        {
                            GroupMember l_member = null;
                            // Members need both a name and an email ID; entries missing either are
                            // skipped without a log entry.
                            if (!string.IsNullOrEmpty(l_entry.Name) && !string.IsNullOrEmpty(l_entry.EmailID))
                            {
                                l_member = new GroupMember(m_regEx.Replace(l_entry.Name,m_replacementString), m_regEx.Replace(l_entry.EmailID,m_replacementString));
                                l_objContactGroup.Members.Add(l_member);
                            }
                        }
                    }
                    // Categories here are split on semicolons only, then trimmed and cleaned with
                    // no allowed-character test, so "A; B" gives A and B.
                    if (p_sysDistListItem.Categories != null)
                    {
                        String[] l_tempcat = p_sysDistListItem.Categories.Split(';');
                        foreach (string l_cat in l_tempcat)
                        {
                            if (!string.IsNullOrEmpty(l_cat))
                            {
                                String l_trimmedcat = l_cat.Trim();
                                l_objContactGroup.Categories.Add(m_regEx.Replace(l_trimmedcat,m_replacementString));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_objContactGroup;
        }

        /// <summary>
        /// Builds an unsaved Appointment. With an ICS path naming an existing file, its bytes
        /// become the MIME content; with no ICS path, body, start, end, recurrence and attachments
        /// come from the item's properties, and an ICS path to a missing file skips both. Subject,
        /// location, reminder, time zones, free/busy, importance, categories, sensitivity, flag and
        /// attendees are applied afterwards. A null item throws at the first property access, which
        /// is logged, and an empty appointment is returned.
        /// </summary>
        internal Microsoft.Exchange.WebServices.Data.Appointment ConvertCalendarTOEWSCalendar(
            AppointmentItem p_sysAppointmentItem, ExchangeService p_objExchangeService)
        {
            String l_methodname = "ConvertCalendarTOEWSCalendar";

            Microsoft.Exchange.WebServices.Data.Appointment l_objEWSAppointment =
                new Microsoft.Exchange.WebServices.Data.Appointment(p_objExchangeService);
            try
            {
                if (!string.IsNullOrEmpty(p_sysAppointmentItem.ICSPath))
                {
                    if (System.IO.File.Exists(p_sysAppointmentItem.ICSPath))
                    {
                        FileInfo l_objInfo = new FileInfo(p_sysAppointmentItem.ICSPath);
                        byte[] l_bStream = new byte[l_objInfo.Length];
                        // The whole ICS file is read into a buffer sized from FileInfo.Length.
                        using (FileStream fsSource = new FileStream(p_sysAppointmentItem.ICSPath, FileMode.Open))
                        {
                            // Read the source file into a byte array.
                            fsSource.Read(l_bStream, 0, l_bStream.Length);
                        }
                        // The ICS bytes are passed on as MIME content labelled with the UTF8
                        // character set name.
                        l_objEWSAppointment.MimeContent = new MimeContent("UTF8", l_bStream);
                    }
                }
                else if (p_sysAppointmentItem != null)
                {
                    #region "Body"

                    try
                    {
                        if (p_sysAppointmentItem.HTMLBody != null && p_sysAppointmentItem.HTMLBody != "")
                        {
                            l_objEWSAppointment.Body = m_regEx.Replace(p_sysAppointmentItem.HTMLBody,m_replacementString);
                            l_objEWSAppointment.Body.BodyType = BodyType.HTML;
                        }
                        else if (p_sysAppointmentItem.RTFBody != null && p_sysAppointmentItem.RTFBody != "")
                        {
                            System.Windows.Forms.RichTextBox l_rbBox = new System.Windows.Forms.RichTextBox();
                            l_rbBox.Rtf = m_regEx.Replace(p_sysAppointmentItem.RTFBody,m_replacementString);
                            l_objEWSAppointment.Body = l_rbBox.Text;
                            l_rbBox.Dispose();
                        }
                        else if (p_sysAppointmentItem.Body != null && p_sysAppointmentItem.Body != "")
                        {
                            l_objEWSAppointment.Body = m_regEx.Replace(p_sysAppointmentItem.Body,m_replacementString);
                            l_objEWSAppointment.Body.BodyType = BodyType.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    #endregion

                    // Start is copied only when it lies strictly between DateTime.MinValue and
                    // DateTime.MaxValue.
                    if (p_sysAppointmentItem.Start > DateTime.MinValue && p_sysAppointmentItem.Start < DateTime.MaxValue)
                    {
                        if (p_sysAppointmentItem.AllDayEvent == true)
                        {
                            // For all-day events the time of day is subtracted, moving the start
                            // to midnight, so 14:30:15 becomes 00:00:00 on the same day; the
                            // source item's Start is overwritten as well.
                            var l_time = new TimeSpan(p_sysAppointmentItem.Start.Hour,
                                p_sysAppointmentItem.Start.Minute, p_sysAppointmentItem.Start.Second);
                            p_sysAppointmentItem.Start =
                                p_sysAppointmentItem.Start.Subtract(l_time);
                            l_objEWSAppointment.Start = p_sysAppointmentItem.Start;
                        }
                        else
                        {
                            l_objEWSAppointment.Start = p_sysAppointmentItem.Start;
                        }
                    }

                    if (p_sysAppointmentItem.End > DateTime.MinValue && p_sysAppointmentItem.End < DateTime.MaxValue)
                    {
                        if (p_sysAppointmentItem.AllDayEvent == true)
                        {
                            // The end is cut to midnight of its own day, so an end at 23:59
                            // becomes 00:00 of that day.
                            l_objEWSAppointment.End = p_sysAppointmentItem.End.Date;
                        }
                        else
                        {
                            l_objEWSAppointment.End = p_sysAppointmentItem.End;
                        }
                    }

                    // Recurrence is applied only when setRecurrenceForAppointment returns a
                    // pattern; a null pattern leaves the appointment single.
                    if (p_sysAppointmentItem.IsRecurring == true)
                    {
                        Microsoft.Exchange.WebServices.Data.Recurrence l_ObjRecurrence =
                            this.setRecurrenceForAppointment(p_sysAppointmentItem);
                        if (l_ObjRecurrence != null)
                        {
                            l_objEWSAppointment.Recurrence = l_ObjRecurrence;
                        }
                    }

                    if (p_sysAppointmentItem.Attachments != null && p_sysAppointmentItem.Attachments.Count > 0)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment attach in p_sysAppointmentItem.Attachments)
                        {
                            try
                            {
                                if (attach.IsEmbeded == true)
                                {
                                    String l_strEmbMessagePath = "";
                                    Mail p_tempMail1 = (Mail) attach.EmbeddedMessage;
                                    MailManipulator l_mmMail = new MailManipulator();
                                    if (string.IsNullOrEmpty(Path.GetExtension(attach.FileName)))
                                    {
                                        l_strEmbMessagePath = attach.FileName + attach.Extension;
                                    }
                                    else
                                    {
                                        l_strEmbMessagePath = attach.FileName;
                                    }

                                    String strMessagepath = "";
                                    byte[] CachedByteArr = null;
                                    if (System.IO.Path.GetExtension(l_strEmbMessagePath) == ".eml")
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".eml";
                                        l_mmMail.convertEmailItemToEml(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }
                                    else
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".msg";
                                        l_mmMail.convertEmailItemToMsg(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }

                                    if (System.IO.File.Exists(strMessagepath))
                                    {
                                        CachedByteArr = System.IO.File.ReadAllBytes(strMessagepath);
                                        l_objEWSAppointment.Attachments.AddFileAttachment(l_strEmbMessagePath,
                                            CachedByteArr);
                                        CachedByteArr = null;
                                    }

                                    try 
                                    {
                                        if (System.IO.File.Exists(strMessagepath))
                                        {
                                            System.IO.File.Delete(strMessagepath);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else if ((!string.IsNullOrEmpty(attach.FileName)) && attach.FileName != null &&
                                         attach.AsArray != null && attach.AsArray.Length > 0)
                                {
                                    String l_strFileExt = Path.GetExtension(attach.FileName);
                                    if (String.IsNullOrEmpty(l_strFileExt) && !string.IsNullOrEmpty(attach.Extension))
                                    {
                                        String l_strFileName = attach.FileName + attach.Extension;
                                        l_objEWSAppointment.Attachments.AddFileAttachment(l_strFileName, attach.AsArray);
                                    }
                                    else
                                    {
                                        l_objEWSAppointment.Attachments.AddFileAttachment(attach.FileName, attach.AsArray);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError("Office365Engine",
                                    l_methodname + "Attach in Calender", ex);
                            }
                        }
                    }
                }
                if (p_sysAppointmentItem != null)
                {
                    if (p_sysAppointmentItem.Subject != null && p_sysAppointmentItem.Subject != "")
                    {
                        l_objEWSAppointment.Subject = m_regEx.Replace(p_sysAppointmentItem.Subject,m_replacementString);
                    }
                    if (p_sysAppointmentItem.Location != null && p_sysAppointmentItem.Location != "")
                    {
                        l_objEWSAppointment.Location = m_regEx.Replace(p_sysAppointmentItem.Location,m_replacementString); 
                    }
                    // The reminder flag is copied as is; the minutes and due time are copied only
                    // when it is on.
                    l_objEWSAppointment.IsReminderSet = p_sysAppointmentItem.ReminderSet;

                    if (p_sysAppointmentItem.ReminderSet == true)
                    {
                        l_objEWSAppointment.ReminderMinutesBeforeStart = p_sysAppointmentItem.ReminderMinutesBeforeStart;
                        // A reminder time at either DateTime extreme is ignored.
                        if (DateTime.MinValue != p_sysAppointmentItem.ReminderTime &&
                            DateTime.MaxValue != p_sysAppointmentItem.ReminderTime)
                        {
                            l_objEWSAppointment.ReminderDueBy = p_sysAppointmentItem.ReminderTime;
                        }
                    }

                    // When the source has a start or end time zone, the appointment's zone is set
                    // to the local zone of the computer running the export, not to the source
                    // value.
                    if (p_sysAppointmentItem.StartTimeZone != null)
                    {
                        l_objEWSAppointment.StartTimeZone = TimeZoneInfo.Local;
                    }
                    if (p_sysAppointmentItem.EndTimeZone != null)
                    {
                        l_objEWSAppointment.EndTimeZone = TimeZoneInfo.Local;
                    }
                    // BusyStatus 0 to 5 maps to Free, Tentative, Busy, OOF, WorkingElsewhere and
                    // NoData; other non-negative values fall back to Free and negative ones leave
                    // the status untouched.
                    if (p_sysAppointmentItem.BusyStatus >= 0)
                    {
                        switch (p_sysAppointmentItem.BusyStatus)
                        {
                            case 0:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.Free;
                                break;
                            case 1:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.Tentative;
                                break;
                            case 2:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.Busy;
                                break;
                            case 3:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.OOF;
                                break;
                            case 4:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.WorkingElsewhere;
                                break;
                            case 5:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.NoData;
                                break;
                            default:
                                l_objEWSAppointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.Free;
                                break;
                        }
                    }
                    // Importance follows the mail rule: only 0 to 2 are mapped.
                    if (p_sysAppointmentItem.Importance < 3 && p_sysAppointmentItem.Importance >= 0)
                    {
                        switch (p_sysAppointmentItem.Importance)
                        {
                            case 2:
                                l_objEWSAppointment.Importance = Importance.High;
                                break;
                            case 1:
                                l_objEWSAppointment.Importance = Importance.Normal;
                                break;
                            case 0:
                                l_objEWSAppointment.Importance = Importance.Low;
                                break;
                            default:
                                l_objEWSAppointment.Importance = Importance.Normal;
                                break;
                        }
                    }
                }

                // Categories are split on semicolons and commas without dropping empties; an empty
                // piece passes the character test but is skipped after trimming. The test runs on
                // the untrimmed piece, where spaces are allowed anyway.
                if (p_sysAppointmentItem.Categories != null)
                {
                    char[] l_delimiters = {';', ','};
                    String[] l_Categories = p_sysAppointmentItem.Categories.Split(l_delimiters);
                    foreach (string l_cat in l_Categories)
                    {
                        bool isValid = l_cat.All(x =>
                            Char.IsLetterOrDigit(x) || x.Equals('_') || x.Equals(' ') || x.Equals('/') || x.Equals('&'));
                        if (isValid == true)
                        {
                            String l_trimmedcat = l_cat.Trim();

                            l_trimmedcat = m_regEx.Replace(l_trimmedcat,m_replacementString);
                            if (!String.IsNullOrEmpty(l_trimmedcat))
                            {
                                l_objEWSAppointment.Categories.Add(l_trimmedcat);
                            }
                        }
                    }
                }
                // Sensitivity 0 to 3 maps as for mail, and other non-negative values become
                // Normal.
                if (p_sysAppointmentItem.Sensitivity >= 0)
                {
                    switch (p_sysAppointmentItem.Sensitivity)
                    {
                        case 0:
                            l_objEWSAppointment.Sensitivity =
                                Microsoft.Exchange.WebServices.Data.Sensitivity.Normal;
                            break;
                        case 1:
                            l_objEWSAppointment.Sensitivity =
                                Microsoft.Exchange.WebServices.Data.Sensitivity.Personal;
                            break;
                        case 2:
                            l_objEWSAppointment.Sensitivity =
                                Microsoft.Exchange.WebServices.Data.Sensitivity.Private;
                            break;
                        case 3:
                            l_objEWSAppointment.Sensitivity =
                                Microsoft.Exchange.WebServices.Data.Sensitivity.Confidential;
                            break;
                        default:
                            l_objEWSAppointment.Sensitivity =
                                Microsoft.Exchange.WebServices.Data.Sensitivity.Normal;
                            break;
                    }
                }
                // A false value leaves the library default in place.
                if (p_sysAppointmentItem.ResponseRequested == true)
                {
                    l_objEWSAppointment.IsResponseRequested = true;
                }
                try
                {
                    // Flag values 0 to 2 map to NotFlagged, Complete and Flagged; an error while
                    // setting the flag is ignored and the conversion carries on.
                    if (p_sysAppointmentItem.FlagStatus >= 0)
                    {
                        switch (p_sysAppointmentItem.FlagStatus)
                        {
                            case 0:
                                l_objEWSAppointment.Flag.FlagStatus = ItemFlagStatus.NotFlagged;
                                break;
                            case 1:
                                l_objEWSAppointment.Flag.FlagStatus = ItemFlagStatus.Complete;
                                break;
                            case 2:
                                l_objEWSAppointment.Flag.FlagStatus = ItemFlagStatus.Flagged;
                                break;
                            default:
                                l_objEWSAppointment.Flag.FlagStatus = ItemFlagStatus.NotFlagged;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                // Optional attendees come from CC when it is non-empty, otherwise from
                // OptionalAttendees; entries are split on semicolons, trimmed of spaces and
                // cleaned.
                if (!string.IsNullOrEmpty(p_sysAppointmentItem.CC))
                {
                    String[] ccAttendees = p_sysAppointmentItem.CC.Split(';');
                    foreach (string ccAttendee in ccAttendees)
                    {
                        if (!string.IsNullOrEmpty(ccAttendee))
                        {
                            l_objEWSAppointment.OptionalAttendees.Add(m_regEx.Replace(ccAttendee.Trim(' '),m_replacementString));
                        }
                    }
                }
                else if (p_sysAppointmentItem.OptionalAttendees != null)
                {
                    String[] l_Optional = p_sysAppointmentItem.OptionalAttendees.Split(';');
                    foreach (string l_attend in l_Optional)
                    {
                        if (!string.IsNullOrEmpty(l_attend))
                        {
                            l_objEWSAppointment.OptionalAttendees.Add(m_regEx.Replace(l_attend.Trim(' '),m_replacementString));
                        }
                    }
                }
                // Required attendees come from To whenever it is not null, even if empty, and only
                // otherwise from RequiredAttendees.
                if (p_sysAppointmentItem.To != null)
                {
                    String[] ToAttendees = p_sysAppointmentItem.To.Split(';');
                    foreach (string ToAttendee in ToAttendees)
                    {
                        if (!string.IsNullOrEmpty(ToAttendee))
                        {
                            l_objEWSAppointment.RequiredAttendees.Add(m_regEx.Replace(ToAttendee.Trim(' '),m_replacementString));
                        }
                    }
                }
                else if (p_sysAppointmentItem.RequiredAttendees != null)
                {
                    String[] l_required = p_sysAppointmentItem.RequiredAttendees.Split(';');
                    foreach (string l_attend in l_required)
                    {
                        if (!string.IsNullOrEmpty(l_attend))
                        {
                            l_objEWSAppointment.RequiredAttendees.Add(m_regEx.Replace(l_attend.Trim(' '),m_replacementString));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_objEWSAppointment;
        }

        /// <summary>
        /// Builds an unsaved EWS Task from a generic task: start and due dates, body, importance,
        /// status, sensitivity, reminder, subject, categories, work figures, mileage, companies,
        /// billing, recurrence and attachments. Errors are logged and the task built so far is
        /// returned; a null input gives an empty task.
        /// </summary>
        internal Microsoft.Exchange.WebServices.Data.Task ConvertTaskToEWSTask(TaskItem p_sysTaskItem,
            ExchangeService p_objExchangeService)
        {
            string l_MethodName = "ConvertTaskToEWSTask";
            Microsoft.Exchange.WebServices.Data.Task l_objTask =
                new Microsoft.Exchange.WebServices.Data.Task(p_objExchangeService);
            try
            {
                if (p_sysTaskItem != null)
                {
                    // CommonStart sets the start first; StartDate, applied further down when later
                    // than DateTime.MinValue, overrides it.
                    if (p_sysTaskItem.CommonStart != DateTime.MinValue)
                    {
                        l_objTask.StartDate = p_sysTaskItem.CommonStart;
                    }
                    #region "Body"

                    System.Windows.Forms.RichTextBox l_rbox;

                    try
                    {
                        // Body priority is HTML, then RTF reduced to plain text, then plain text;
                        // errors in this block are swallowed.
                        if (p_sysTaskItem.HTMLBody != null && p_sysTaskItem.HTMLBody != "")
                        {
                            l_objTask.Body = m_regEx.Replace(p_sysTaskItem.HTMLBody,m_replacementString);
                            l_objTask.Body.BodyType = BodyType.HTML;
                        }
                        else if (p_sysTaskItem.RTFBody != null && p_sysTaskItem.RTFBody != "")
                        {
                            l_rbox = new System.Windows.Forms.RichTextBox();
                            l_rbox.Rtf = m_regEx.Replace(p_sysTaskItem.RTFBody,m_replacementString);
                            l_objTask.Body = l_rbox.Text;
                            l_rbox.Dispose();
                        }
                        else if (p_sysTaskItem.Body != null && p_sysTaskItem.Body != "")
                        {
                            l_objTask.Body = m_regEx.Replace(p_sysTaskItem.Body,m_replacementString);
                            l_objTask.Body.BodyType = BodyType.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    #endregion


                    #region "Importance"

                    // Importance 0 to 2 maps to Low, Normal and High; other non-negative values
                    // become Normal and negative ones are left alone.
                    if (p_sysTaskItem.Importance >= 0)
                    {
                        switch (p_sysTaskItem.Importance)
                        {
                            case 0:
                                l_objTask.Importance = Importance.Low;
                                break;
                            case 1:
                                l_objTask.Importance = Importance.Normal;
                                break;
                            case 2:
                                l_objTask.Importance = Importance.High;
                                break;
                            default:
                                l_objTask.Importance = Importance.Normal;
                                break;
                        }
                    }

                    #endregion


                    #region "Status"

                    // The five source statuses map one to one, with Waiting becoming
                    // WaitingOnOthers; any other status keeps the task's default.
                    switch (p_sysTaskItem.Status)
                    {
                        case Status.NotStarted:
                            l_objTask.Status = Microsoft.Exchange.WebServices.Data.TaskStatus.NotStarted;
                            break;
                        case Status.InProgress:
                            l_objTask.Status = Microsoft.Exchange.WebServices.Data.TaskStatus.InProgress;
                            break;
                        case Status.Completed:
                            l_objTask.Status = Microsoft.Exchange.WebServices.Data.TaskStatus.Completed;
                            break;
                        case Status.Waiting:
                            l_objTask.Status = Microsoft.Exchange.WebServices.Data.TaskStatus.WaitingOnOthers;
                            break;
                        case Status.Deferred:
                            l_objTask.Status = Microsoft.Exchange.WebServices.Data.TaskStatus.Deferred;
                            break;
                    }

                    #endregion


                    #region "Sensitivity"

                    if (p_sysTaskItem.Sensitivity >= 0)
                    {
                        switch (p_sysTaskItem.Sensitivity)
                        {
                            case 0:
                                l_objTask.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Normal;
                                break;
                            case 1:
                                l_objTask.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Personal;
                                break;
                            case 2:
                                l_objTask.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Private;
                                break;
                            case 3:
                                l_objTask.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Confidential;
                                break;
                            default:
                                l_objTask.Sensitivity = Microsoft.Exchange.WebServices.Data.Sensitivity.Normal;
                                break;
                        }
                    }

                    #endregion


                    #region "Reminder"

                    if (p_sysTaskItem.ReminderSet == true)
                    {
                        l_objTask.IsReminderSet = true;
                    }
                    else
                    {
                        l_objTask.IsReminderSet = false;
                    }
                    // Minutes are copied only when positive and the due time only when set,
                    // independently of the reminder flag.
                    if (p_sysTaskItem.ReminderMinutesBeforeStart > 0)
                    {
                        l_objTask.ReminderMinutesBeforeStart = p_sysTaskItem.ReminderMinutesBeforeStart;
                    }
                    if (p_sysTaskItem.ReminderTime != DateTime.MinValue)
                    {
                        l_objTask.ReminderDueBy = p_sysTaskItem.ReminderTime;
                    }

                    #endregion

                    if (p_sysTaskItem.Subject != null && p_sysTaskItem.Subject != "")
                    {
                        l_objTask.Subject = m_regEx.Replace(p_sysTaskItem.Subject,m_replacementString);
                    }
                    if (p_sysTaskItem.DueDate > DateTime.MinValue)
                    {
                        l_objTask.DueDate = p_sysTaskItem.DueDate;
                    }
                    if (p_sysTaskItem.StartDate > DateTime.MinValue)
                    {
                        l_objTask.StartDate = p_sysTaskItem.StartDate;
                    }
                    // The completion date is set here and again by addItem after the first save.
                    if (p_sysTaskItem.DateCompleted > DateTime.MinValue)
                    {
                        l_objTask.CompleteDate = p_sysTaskItem.DateCompleted;
                    }


                    #region "Categories"

                    // Same category rule as for appointments: split on commas and semicolons,
                    // character test, trim, clean, skip empties.
                    if (p_sysTaskItem.Categories != null)
                    {
                        char[] l_delimiters = {',', ';'};
                        String[] l_Categories = p_sysTaskItem.Categories.Split(l_delimiters);
                        foreach (string l_strc in l_Categories)
                        {
                            bool isValidCat = l_strc.All(x =>
                                Char.IsLetterOrDigit(x) || x.Equals('_') || x.Equals(' ') || x.Equals('/') ||
                                x.Equals('&'));
                            if (isValidCat == true)
                            {
                                String l_trimmedcat = l_strc.Trim();
                                l_trimmedcat = m_regEx.Replace(l_trimmedcat,m_replacementString);
                                if (l_trimmedcat != "")
                                {
                                    l_objTask.Categories.Add(l_trimmedcat);
                                }
                            }
                        }
                    }

                    #endregion


                    #region "Milage"

                    // Percent complete, actual work and total work are copied only when positive,
                    // so a 0 keeps the library default.
                    if (p_sysTaskItem.PercentComplete > 0)
                    {
                        l_objTask.PercentComplete = p_sysTaskItem.PercentComplete;
                    }
                    if (p_sysTaskItem.ActualWork > 0)
                    {
                        l_objTask.ActualWork = p_sysTaskItem.ActualWork;
                    }
                    if (p_sysTaskItem.TotalWork > 0)
                    {
                        l_objTask.TotalWork = p_sysTaskItem.TotalWork;
                    }
                    if (!string.IsNullOrEmpty(p_sysTaskItem.Mileage))
                    {
                        l_objTask.Mileage = p_sysTaskItem.Mileage;
                    }

                    #endregion


                    #region "Companies"

                    // Companies are split on semicolons only, so "A,B" stays one company.
                    if (!string.IsNullOrEmpty(p_sysTaskItem.Companies))
                    {
                        char[] l_delimiters = {';'};
                        String[] l_companies = p_sysTaskItem.Companies.Split(l_delimiters,
                            StringSplitOptions.RemoveEmptyEntries);
                        foreach (String l_company in l_companies)
                        {
                            l_objTask.Companies.Add(m_regEx.Replace(l_company,m_replacementString));
                        }
                    }

                    #endregion

                    if (!string.IsNullOrEmpty(p_sysTaskItem.BillingInformation))
                    {
                        l_objTask.BillingInformation = m_regEx.Replace(p_sysTaskItem.BillingInformation,m_replacementString);
                    }


                    #region "Recurrence"

                    // Recurrence is built only when the task is marked recurring and has a
                    // recurrence object; whatever setRecurrenceForTask returns, null included, is
                    // assigned.
                    if (p_sysTaskItem.IsRecurring == true && p_sysTaskItem.ObjectRecurrence != null)
                    {
                        l_objTask.Recurrence = this.setRecurrenceForTask(p_sysTaskItem);
                    }

                    #endregion


                    #region "Attachments"

                    // Attachments follow the mail converter's rules: embedded messages through
                    // temporary EML or MSG files, other attachments from their bytes with a
                    // missing extension filled in.
                    if (p_sysTaskItem.Attachments != null && p_sysTaskItem.Attachments.Count > 0)
                    {
                        foreach (TORTEZA.SysMessagingItems.Attachment attach in p_sysTaskItem.Attachments)
                        {
                            try
                            {
                                if (attach.IsEmbeded == true)
                                {
                                    String l_strEmbMessagePath = "";
                                    Mail p_tempMail1 = (Mail) attach.EmbeddedMessage;
                                    MailManipulator l_mmMail = new MailManipulator();
                                    if (string.IsNullOrEmpty(Path.GetExtension(attach.FileName)))
                                    {
                                        l_strEmbMessagePath = attach.FileName + attach.Extension;
                                    }
                                    else
                                    {
                                        l_strEmbMessagePath = attach.FileName;
                                    }

                                    String strMessagepath = "";
                                    byte[] CachedByteArr = null;
                                    if (System.IO.Path.GetExtension(l_strEmbMessagePath) == ".eml")
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".eml";
                                        l_mmMail.convertEmailItemToEml(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }
                                    else
                                    {
                                        strMessagepath = this.m_strTempPath + @"\" + System.Guid.NewGuid() + ".msg";
                                        l_mmMail.convertEmailItemToMsg(ref p_tempMail1, strMessagepath,
                                            this.m_strTempPath);
                                    }

                                    if (System.IO.File.Exists(strMessagepath))
                                    {
                                        CachedByteArr = System.IO.File.ReadAllBytes(strMessagepath);
                                        l_objTask.Attachments.AddFileAttachment(l_strEmbMessagePath, CachedByteArr);
                                        CachedByteArr = null;
                                    }

                                    try 
                                    {
                                        if (System.IO.File.Exists(strMessagepath))
                                        {
                                            System.IO.File.Delete(strMessagepath);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else if ((!string.IsNullOrEmpty(attach.FileName)) && attach.FileName != null &&
                                         attach.AsArray != null && attach.AsArray.Length > 0)
                                {
                                    String l_strFileExt = Path.GetExtension(attach.FileName);
                                    if (String.IsNullOrEmpty(l_strFileExt) && !string.IsNullOrEmpty(attach.Extension))
                                    {
                                        String l_strFileName = attach.FileName + attach.Extension;
                                        l_objTask.Attachments.AddFileAttachment(l_strFileName, attach.AsArray);
                                    }
                                    else
                                    {
                                        l_objTask.Attachments.AddFileAttachment(attach.FileName, attach.AsArray);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError("Office365Engine",
                                    l_MethodName + "Attach in Task", ex);
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
            }

            return l_objTask;
        }

        /// <summary>
        /// Translates the item's recurrence object into an EWS daily, monthly, weekly or yearly
        /// pattern, absolute or relative, then chooses how it ends: never, after a count, or by an
        /// end date. Returns null when there is no recurrence object or the pattern type is not one
        /// of the four. If anything throws, such as a day-of-month string that is not a number, the
        /// error is logged and the pattern built so far, possibly null, is returned.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Recurrence setRecurrenceForAppointment(
            AppointmentItem p_sysAppointmentItem)
        {
            String l_methodname = "setRecurrenceForAppointment";
            Microsoft.Exchange.WebServices.Data.Recurrence l_objNewRecurrence = null;
            DayOfTheWeek[] l_arrOfWeekDays = null;
            try
            {
                if (p_sysAppointmentItem.RecurrenceObject != null)
                {
                    switch (p_sysAppointmentItem.RecurrenceObject.m_RecurrencePattern)
                    {
                            #region DAILY

                        case RecType.DAILY:
                            // A positive interval gives a pattern repeating every n days from the
                            // recurrence start; otherwise the parameterless pattern is created and
                            // only the start and end below are set on it.
                            if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval > 0)
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval);
                            }
                            else
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern();
                            }
                            // Start and end are applied whenever they are not DateTime.MinValue,
                            // before the end rule below is chosen.
                            if (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.StartDate = p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate;
                            }
                            if (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.EndDate = p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate;
                            }
                            // NoEndDate wins first. Otherwise an end earlier than the start, as
                            // with an unset end of DateTime.MinValue, falls back to the occurrence
                            // count when it is positive, and only with a usable end do EndAfter
                            // and EndBy decide. Example: start set, end unset and Occurrence 10
                            // give ten occurrences.
                            if ((p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate == true) ||
                                (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate >
                                 p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences = p_sysAppointmentItem.
                                        RecurrenceObject.DailyRecurrence.Occurrence;
                                }
                            }
                            else
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.EndAfter == true)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.
                                                             Occurrence;
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.EndBy == true)
                                {
                                    l_objNewRecurrence.StartDate = p_sysAppointmentItem.RecurrenceObject.
                                        RecurrenceStartDate;
                                    l_objNewRecurrence.EndDate = p_sysAppointmentItem.RecurrenceObject.
                                        RecurrenceEndDate;
                                }
                            }
                            break;

                            #endregion

                            #region MONTHLY

                        case RecType.MONTHLY:
                            // RecSubType.NO means a fixed day of the month parsed from the
                            // DayOfMonth string; any other subtype is a relative rule such as the
                            // second Tuesday.
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.RecSubType == RecSubType.NO)
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval,
                                        int.Parse(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.
                                                      DayOfMonth));
                            }
                            else
                            {
                                // Only the first listed weekday is used for a relative pattern, so
                                // "1;3" builds on Monday; an empty list makes getWeekDays return
                                // null, and indexing it throws into the catch.
                                l_arrOfWeekDays =
                                    this.getWeekDays(
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day);
                                Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex l_weekIndex =
                                    this.getWeekIndex(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.
                                                          Week);
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval,
                                        l_arrOfWeekDays[0], l_weekIndex);
                            }
                            // For monthly patterns EndAfter is checked before NoEndDate and the
                            // date comparison, and its count is taken even when it is zero.
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.EndAfter == true)
                            {
                                l_objNewRecurrence.NumberOfOccurrences =
                                    p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.
                                                         Occurrence;
                            }
                            else
                            {
                                if ((p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate == true) ||
                                    (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate >
                                     p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                                {
                                    if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate == true)
                                    {
                                        l_objNewRecurrence.NeverEnds();
                                    }
                                    else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Occurrence > 0)
                                    {
                                        l_objNewRecurrence.NumberOfOccurrences = p_sysAppointmentItem.
                                            RecurrenceObject.MonthlyRecurrence.Occurrence;
                                    }
                                }
                                else
                                {
                                    if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.EndBy == true)
                                    {
                                        l_objNewRecurrence.StartDate = p_sysAppointmentItem.RecurrenceObject.
                                            RecurrenceStartDate;
                                        l_objNewRecurrence.EndDate = p_sysAppointmentItem.RecurrenceObject.
                                            RecurrenceEndDate;
                                    }
                                }
                            }
                            break;

                            #endregion

                            #region WEEKLY

                        // Weekly patterns keep every listed weekday: "1;5" repeats on Monday and
                        // Friday every Interval weeks.
                        case RecType.WEEKLY:
                            l_arrOfWeekDays =
                                this.getWeekDays(
                                    p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.WeekDays);
                            l_objNewRecurrence =
                                new Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern(
                                    p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                    p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Interval,
                                    l_arrOfWeekDays);
                            if ((p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate == true) ||
                                (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate >
                                 p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate))
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.
                                                            Occurrence;
                                }
                            }
                            else
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.EndAfter == true)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.
                                                            Occurrence;
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.EndBy == true)
                                {
                                    l_objNewRecurrence.StartDate = p_sysAppointmentItem.RecurrenceObject.
                                        RecurrenceStartDate;
                                    l_objNewRecurrence.EndDate = p_sysAppointmentItem.RecurrenceObject.
                                        RecurrenceEndDate;
                                }
                            }
                            break;

                            #endregion

                            #region YEARLY

                        case RecType.YEARLY:
                            // Starts as January but is replaced right away by the mapped month; an
                            // unmapped month becomes default(Month).
                            Microsoft.Exchange.WebServices.Data.Month l_ObjEWSMonth = Microsoft.Exchange.WebServices.Data.Month.January;

                            l_ObjEWSMonth =
                                Office365Engine.setMonthForAppointment(
                                    p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.MonthOfYearEnum);
                            // Absolute yearly uses a fixed day in the mapped month; relative
                            // yearly uses the first weekday from the enum's name together with the
                            // week index, as in the last Friday of that month.
                            if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.RecSubType ==
                                RecSubType.NO)
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, l_ObjEWSMonth,
                                        int.Parse(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.
                                                      DayOfMonth));
                            }
                            else
                            {
                                l_arrOfWeekDays =
                                    this.getWeekDays(
                                        p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekDaysEnum.
                                            ToString());
                                // The week enum is cast to its integer value, which getWeekIndex
                                // reads as 0 for first through 4 for last.
                                Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex l_weekIndex =
                                    this.getWeekIndex(
                                        (int) p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekEnum);
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate, l_ObjEWSMonth,
                                        l_arrOfWeekDays[0], l_weekIndex);
                            }
                            // Yearly patterns skip the start-versus-end comparison and check
                            // NoEndDate, then EndAfter with a positive count, then EndBy with the
                            // recurrence dates.
                            if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate == true)
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndAfter ==
                                     true)
                            {
                                if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.
                                                            Occurrence;
                                }
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndBy == true)
                            {
                                l_objNewRecurrence.StartDate = p_sysAppointmentItem.RecurrenceObject.
                                    RecurrenceStartDate;
                                l_objNewRecurrence.EndDate = p_sysAppointmentItem.RecurrenceObject.
                                    RecurrenceEndDate;
                            }
                            break;

                            #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_objNewRecurrence;
        }

        /// <summary>
        /// Task counterpart of setRecurrenceForAppointment with the same mapping, except that it
        /// copies start and end onto weekly and yearly patterns before choosing the end rule,
        /// strips the time from the monthly start and end-by dates, and takes a monthly count only
        /// when it is positive.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Recurrence setRecurrenceForTask(TaskItem p_sysTaskItem)
        {
            String l_methodname = "setRecurrenceForTask";
            Microsoft.Exchange.WebServices.Data.Recurrence l_objNewRecurrence = null;
            DayOfTheWeek[] l_arrOfWeekDays = null;
            try
            {
                if (p_sysTaskItem.ObjectRecurrence != null)
                {
                    switch (p_sysTaskItem.ObjectRecurrence.m_RecurrencePattern)
                    {
                            #region DAILY

                        case RecType.DAILY:
                            if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Interval > 0)
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern(
                                        p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate,
                                        p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Interval);
                            }
                            else
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern();
                            }
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate;
                            }
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                            }
                            if ((p_sysTaskItem.ObjectRecurrence.DailyRecurrence.NoEndDate == true) ||
                                (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate >
                                 p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate))
                            {
                                if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                                else if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences = p_sysTaskItem.
                                        ObjectRecurrence.DailyRecurrence.Occurrence;
                                }
                            }
                            else
                            {
                                if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.EndAfter == true)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence;
                                }
                                else if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.EndBy == true)
                                {
                                    l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.
                                        RecurrenceStartDate;
                                    l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                                }
                            }
                            break;

                            #endregion

                            #region MONTHLY

                        case RecType.MONTHLY:
                            if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.RecSubType == RecSubType.NO)
                            {
                                // The absolute monthly pattern starts at midnight of the
                                // recurrence start date.
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern(
                                        p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate.Date,
                                        p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval,
                                        int.Parse(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.DayOfMonth));
                            }
                            else
                            {
                                l_arrOfWeekDays =
                                    this.getWeekDays(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day);
                                Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex l_weekIndex =
                                    this.getWeekIndex(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week);
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern(
                                        p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate,
                                        p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval,
                                        l_arrOfWeekDays[0], l_weekIndex);
                            }
                            // EndAfter is honoured only with a positive count; otherwise the
                            // NoEndDate and date rules below decide.
                            if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.EndAfter == true &&
                                p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence > 0)
                            {
                                l_objNewRecurrence.NumberOfOccurrences = p_sysTaskItem.
                                    ObjectRecurrence.MonthlyRecurrence.Occurrence;
                            }
                            else
                            {
                                if ((p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.NoEndDate == true) ||
                                    (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate >
                                     p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate))
                                {
                                    if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.NoEndDate == true)
                                    {
                                        l_objNewRecurrence.NeverEnds();
                                    }
                                    else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence > 0)
                                    {
                                        l_objNewRecurrence.NumberOfOccurrences = p_sysTaskItem.
                                            ObjectRecurrence.MonthlyRecurrence.Occurrence;
                                    }
                                }
                                else
                                {
                                    if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.EndBy == true)
                                    {
                                        l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.
                                            RecurrenceStartDate;
                                        // The end-by date is cut to midnight of its own day.
                                        l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.
                                            RecurrenceEndDate.Date;
                                    }
                                }
                            }
                            break;

                            #endregion

                            #region WEEKLY

                        case RecType.WEEKLY:
                            l_arrOfWeekDays =
                                this.getWeekDays(p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.WeekDays);
                            l_objNewRecurrence =
                                new Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern(
                                    p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate,
                                    p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Interval, l_arrOfWeekDays);
                            // Unlike the appointment version, the weekly task pattern takes its
                            // start and end from the recurrence dates whenever they are set.
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate;
                            }
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                            }
                            if ((p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.NoEndDate == true) ||
                                (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate >
                                 p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate))
                            {
                                if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                                else if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences = p_sysTaskItem.
                                        ObjectRecurrence.WeeklyRecurrence.Occurrence;
                                }
                            }
                            else
                            {
                                if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.EndAfter == true)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence;
                                }
                                else if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.EndBy == true)
                                {
                                    l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.
                                        RecurrenceStartDate;
                                    l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                                }
                            }
                            break;

                            #endregion

                            #region YEARLY

                        case RecType.YEARLY:
                            Microsoft.Exchange.WebServices.Data.Month l_ObjEWSMonth = Microsoft.Exchange.WebServices.Data.Month.January;

                            l_ObjEWSMonth =
                                setMonthForAppointment(
                                    p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.MonthOfYearEnum);
                            if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.RecSubType == RecSubType.NO)
                            {
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern(
                                        p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, l_ObjEWSMonth,
                                        int.Parse(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.
                                                      DayOfMonth));
                            }
                            else
                            {
                                l_arrOfWeekDays =
                                    this.getWeekDays(
                                        p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.WeekDaysEnum.ToString());
                                Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex l_weekIndex =
                                    this.getWeekIndex((int) p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.
                                                          WeekEnum);
                                l_objNewRecurrence =
                                    new Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern(
                                        p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, l_ObjEWSMonth,
                                        l_arrOfWeekDays[0], l_weekIndex);
                            }
                            // Start and end dates are copied whenever set, before the end rule
                            // below is chosen.
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate;
                            }
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate != DateTime.MinValue)
                            {
                                l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                            }
                            if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.NoEndDate == true)
                            {
                                if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.NoEndDate == true)
                                {
                                    l_objNewRecurrence.NeverEnds();
                                }
                            }
                            else if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.EndAfter == true)
                            {
                                if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence > 0)
                                {
                                    l_objNewRecurrence.NumberOfOccurrences =
                                        p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence;
                                }
                            }
                            else if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.EndBy == true)
                            {
                                l_objNewRecurrence.StartDate = p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate;
                                l_objNewRecurrence.EndDate = p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate;
                            }
                            break;

                            #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_objNewRecurrence;
        }

        /// <summary>
        /// Maps the source month enum to the EWS Month. It is static and touches only its argument
        /// and the static logger; a month not listed leaves default(Month), the enum's zero value.
        /// </summary>
        private static Microsoft.Exchange.WebServices.Data.Month setMonthForAppointment(Months p_Months)
        {
            String l_methodname = "setMonthForAppointment";
            Microsoft.Exchange.WebServices.Data.Month l_ewsMonth = default(Microsoft.Exchange.WebServices.Data.Month);
            try
            {
                switch (p_Months)
                {
                    case Months.April:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.April;
                        break;
                    case Months.August:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.August;
                        break;
                    case Months.December:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.December;
                        break;
                    case Months.Febuary:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.February;
                        break;
                    case Months.January:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.January;
                        break;
                    case Months.July:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.July;
                        break;
                    case Months.June:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.June;
                        break;
                    case Months.March:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.March;
                        break;
                    case Months.May:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.May;
                        break;
                    case Months.November:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.November;
                        break;
                    case Months.October:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.October;
                        break;
                    case Months.September:
                        l_ewsMonth = Microsoft.Exchange.WebServices.Data.Month.September;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_ewsMonth;
        }

        /// <summary>
        /// Maps a zero-based week number to the EWS week index: 0 First, 1 Second, 2 Third, 3
        /// Fourth, 4 Last. Any other number returns the zero value produced by the parameterless
        /// construction.
        /// </summary>
        private DayOfTheWeekIndex getWeekIndex(int p_WeekIndex)
        {
            String l_methodname = "getWeekIndex";
            Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex l_ewsWeekIndex =
                new Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex();
            try
            {
                switch (p_WeekIndex)
                {
                    case 0:
                        l_ewsWeekIndex = Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex.First;
                        break;
                    case 1:
                        l_ewsWeekIndex =
                            Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex.Second;
                        break;
                    case 2:
                        l_ewsWeekIndex = Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex.Third;
                        break;
                    case 3:
                        l_ewsWeekIndex = Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex.Fourth;
                        break;
                    case 4:
                        l_ewsWeekIndex = Microsoft.Exchange.WebServices.Data.DayOfTheWeekIndex.Last;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }

            return l_ewsWeekIndex;
        }

        /// <summary>
        /// Turns a semicolon-separated list of days into EWS weekdays. Each token is a digit, 0 for
        /// Sunday through 6 for Saturday, or an English day name with a capital first letter, so
        /// "1;Friday" gives Monday and Friday. Tokens are not trimmed, so " 5" matches nothing and
        /// its slot keeps the enum's zero value. Null or empty input returns null.
        /// </summary>
        private DayOfTheWeek[] getWeekDays(string p_WeekDays)
        {
            Microsoft.Exchange.WebServices.Data.DayOfTheWeek[] l_arrOfWeekDays = null;
            int l_tempIndex = 0;
            try
            {
                if (string.IsNullOrEmpty(p_WeekDays))
                {
                    return l_arrOfWeekDays;
                }
                // Empty tokens are dropped, so "1;;3" yields two days and the array length matches
                // the days found.
                string[] l_CurrentWeekdays = p_WeekDays.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);
                l_tempIndex = l_CurrentWeekdays.Length;
                l_arrOfWeekDays = new Microsoft.Exchange.WebServices.Data.DayOfTheWeek[l_tempIndex];
                for (int i = 0; i < l_tempIndex; i++)
                {
                    switch (l_CurrentWeekdays[i])
                    {
                        case "1":
                        case "Monday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Monday;
                            break;
                        case "2":
                        case "Tuesday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Tuesday;
                            break;
                        case "3":
                        case "Wednesday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Wednesday;
                            break;
                        case "4":
                        case "Thursday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Thursday;
                            break;
                        case "5":
                        case "Friday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Friday;
                            break;
                        case "6":
                        case "Saturday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Saturday;
                            break;
                        case "0":
                        case "Sunday":
                            l_arrOfWeekDays[i] = Microsoft.Exchange.WebServices.Data.DayOfTheWeek.Sunday;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", "getWeekDays", ex);
            }
            return l_arrOfWeekDays;
        }

        /// <summary>
        /// Maps a folder type name to an Exchange folder class: APPOINTMENT, CONTACT and
        /// CONTACTGROUP, TASK, JOURNAL and STICKYNOTE get their own classes, and every other value,
        /// All, NOTE and OTHERS included, gives IPF.Note. Null or empty input returns an empty
        /// string.
        /// </summary>
        private String GetFolderClass(String p_objFolderType)
        {
            string l_MethodName = "GetFolderClass";
            String l_strFolderClass = "";
            try
            {
                if (!string.IsNullOrEmpty(p_objFolderType))
                {
                    switch (p_objFolderType)
                    {
                        case "All":
                        case "NOTE":
                        case "OTHERS":
                            l_strFolderClass = "IPF.Note";
                            break;
                        case "APPOINTMENT":
                            l_strFolderClass = "IPF.Appointment";
                            break;
                        case "CONTACT":
                        case "CONTACTGROUP":
                            l_strFolderClass = "IPF.Contact";
                            break;
                        case "TASK":
                            l_strFolderClass = "IPF.Task";
                            break;
                        case "JOURNAL":
                            l_strFolderClass = "IPF.Journal";
                            break;
                        case "STICKYNOTE":
                            l_strFolderClass = "IPF.StickyNote";
                            break;
                        default:
                            l_strFolderClass = "IPF.Note";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_MethodName, ex);
            }

            return l_strFolderClass;
        }


        /// <summary>
        /// Accepts a server certificate only when the TLS handshake reports no policy errors;
        /// Authenticate installs this callback for the whole process.
        /// </summary>
        private bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Autodiscover may redirect; this accepts exactly one fixed autodiscover URL, compared
        /// case-sensitively as a whole string, and refuses every other redirect, which makes
        /// AutodiscoverUrl throw and Authenticate return null.
        /// </summary>
        private bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            bool result = false;

            if (redirectionUrl == "https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reads back the objects appended by SeriliazeFailedObject, m_noOfSerItem of them, and
        /// passes each to the event's subscribers in file order. Returns false if the file is
        /// missing; otherwise true once the loop ends, whether every object was read or
        /// isExportStopped cut it short, and false if a read throws. Once the file was found it is
        /// closed and deleted afterwards in every case, so objects not yet read go with it.
        /// </summary>
        internal bool DeSerializeObjects(string SerializeobjPath)
        {
            String l_methodname = "DeSerializeObjects";
            bool result = false;
            BinaryFormatter binFormatter = null;
            Stream fStream = null;
            try
            {
                binFormatter = new BinaryFormatter();
                if (!System.IO.File.Exists(SerializeobjPath))
                {
                    return false;
                }
                // The stream stays open across the whole loop so each Deserialize call continues
                // where the previous one stopped.
                fStream = File.Open(SerializeobjPath, FileMode.Open);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            try
            {
                // The count, not the end of the stream, bounds the loop, because the file holds
                // back-to-back object graphs with no terminator.
                for (int currEntry = 0; currEntry < m_noOfSerItem; currEntry++)
                {
                    if (isExportStopped)
                    {
                        break;
                    }
                    // Each object is stored in m_objSerializeParams before being handed on, so
                    // after the loop the field holds the last object read.
                    this.m_objSerializeParams = (SerializeParams) binFormatter.Deserialize(fStream);
                    // Without subscribers the objects are still read and discarded, and
                    // m_isItemDeSerialised stays unchanged.
                    if (m_ExportDeserialisedObj != null)
                    {
                        this.m_isItemDeSerialised = true;
                        this.m_ExportDeserialisedObj(this.m_objSerializeParams);
                    }
                }
                // Returning here still runs the finally block, so the file is closed and deleted
                // after a completed pass too.
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            finally
            {
                if (fStream != null)
                    fStream.Close();
                if (System.IO.File.Exists(SerializeobjPath))
                {
                    System.IO.File.Delete(SerializeobjPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Appends one SerializeParams object to the binary file at SerializeobjPath, creating the
        /// file if needed, and counts it in m_noOfSerItem so DeSerializeObjects knows how many to
        /// read. Returns true only when the object was written; m_IsPaused is set to true on every
        /// call, before any check.
        /// </summary>
        internal bool SeriliazeFailedObject(string SerializeobjPath, SerializeParams p_ObjSerializeParam)
        {
            String l_methodname = "SeriliazeFailedObject";
            bool result = false;
            this.m_IsPaused = true;
            BinaryFormatter binFormatter;
            Stream fStream = null;

            binFormatter = null;
            try
            {
                binFormatter = new BinaryFormatter();
                if (string.IsNullOrEmpty(SerializeobjPath))
                {
                    m_objLogFile.LogError("Office365Engine", l_methodname,
                        "SerializeFilePath is null.");
                    return false;
                }
                // A missing file is created and an existing one opened in append mode, so each
                // call adds one more serialized graph after the earlier ones; after two calls the
                // file holds two graphs and m_noOfSerItem is 2.
                if (!System.IO.File.Exists(SerializeobjPath))
                {
                    fStream = File.Open(SerializeobjPath, FileMode.OpenOrCreate);
                }
                else
                {
                    fStream = File.Open(SerializeobjPath, FileMode.Append);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            try
            {
                // If opening failed, fStream is null and this call throws; the catch logs it, the
                // count stays as it was and false is returned.
                binFormatter.Serialize(fStream, p_ObjSerializeParam);
                // The counter moves only after Serialize returns, so it matches the number of
                // graphs actually written.
                this.m_noOfSerItem = this.m_noOfSerItem + 1;
                result = true;
                this.m_isItemSerialised = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            finally
            {
                // The stream is closed after each append, so nothing stays buffered between calls.
                if (fStream != null)
                    fStream.Close();
            }
            return result;
        }

        /// <summary>
        /// Requests a stop by setting isExportStopped, which a running DeSerializeObjects loop sees
        /// before its next read. The effect lies in the flag; the returned value keeps its initial
        /// false.
        /// </summary>
        internal bool StopExportProcess()
        {
            String l_methodname = "StopExportProcess";
            bool result = false;
            try
            {
                this.isExportStopped = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365Engine", l_methodname, ex);
            }
            return result;
        }

        #endregion
    }
}
