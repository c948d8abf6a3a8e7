/*
 * Writes one mail, contact, appointment, task, journal, note or distribution-list item into an
 * Exchange folder through the Independentsoft EWS client. addItem picks a branch by the item's
 * runtime type name, converts the item with a type-specific helper and hands the result to
 * saveItem, filling the caller's ItemInfo along the way. Mail goes first through LoadEml, which
 * builds the Message from an EML file's MIME (creating the file through MailManipulator when it is
 * absent) and overlays properties from the Mail object. If that path is not taken, or its save
 * fails, the mail is rebuilt by convertGenericMessageToMessage and saved again. LoadEmlFromFile
 * builds a Message the same MIME-based way but overlays fewer properties, and errors are logged
 * through m_objLogFile rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

using Independentsoft.Exchange;
using Logger;
using TORTEZA;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;


namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {        
        /// <summary>
        /// Returns true only when saveItem reports success. A null item, a null m_services or a
        /// null folder id returns false without touching f_itemInfo. The folder is stored in
        /// m_DestinationFolderID before use, so it stays set after the call. Any exception is
        /// logged, and the method returns whatever bSaved held at that moment, so a throw from a
        /// conversion helper before the save yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool addItem(FolderId f_tempFolderID, GenericMessageItem f_genMsgItem, ref ItemInfo f_itemInfo)
        {
            // bEmlLoaded is set by LoadEml and tells saveItem whether the message came from an EML
            // file; it is reset to false before the fallback save.
            bool bEmlLoaded = false;
            bool bSaved = false;

            try
            {
                if (f_genMsgItem != null && m_services != null)
                {
                    m_DestinationFolderID = f_tempFolderID;
                    if (m_DestinationFolderID != null)
                    {
                        // Dispatch compares the exact runtime type's full name in upper case. A
                        // class derived from Mail or from another listed type, or one in another
                        // namespace, matches no case, so nothing is saved, f_itemInfo is left as
                        // it was and false is returned.
                        string sMsgType = f_genMsgItem.GetType().ToString().ToUpperInvariant();
                        switch (sMsgType)
                        {
                            case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                                Mail mailItem = f_genMsgItem as Mail;

                                // LoadEml deletes the EML file before it returns, whatever the
                                // outcome, so the fallback below works from the Mail object's own
                                // fields and not from the file.
                                Message mail = LoadEml(mailItem, ref bEmlLoaded);
                                
                                // Both conditions are needed. When the Mail has no EML path,
                                // LoadEml can still return a Message built from an empty Chilkat
                                // email; bEmlLoaded then stays false and the item is converted
                                // from its fields instead.
                                if (mail != null && bEmlLoaded)
                                {
									// The Transferred flag is added on each of the three save
									// paths, so every mail handed to saveItem carries it.
									mail.MessageFlags.Add(MessageFlag.Transferred);
									bSaved = saveItem(mail, m_DestinationFolderID, f_genMsgItem, bEmlLoaded);
                                }
                                else
                                {
                                    mail = convertGenericMessageToMessage(mailItem);
								
                                    mail.MessageFlags.Add(MessageFlag.Transferred);
								
                                    bSaved = saveItem(mail, m_DestinationFolderID, f_genMsgItem, bEmlLoaded);
                                }

								// The retry applies only to the EML path. A failed save of an
								// EML-based message is repeated once, with a field-converted
								// message and bEmlLoaded false. A failed save of an already
								// converted message is not retried.
								if (!bSaved)
								{
									if (bEmlLoaded)
									{
										mail = null;
										bEmlLoaded = false;
										mail = convertGenericMessageToMessage(mailItem);
										
										mail.MessageFlags.Add(MessageFlag.Transferred);
										
										bSaved = saveItem(mail, m_DestinationFolderID, f_genMsgItem, bEmlLoaded);

									}
								}

                                // ItemInfo is filled even when the save failed, so callers must
                                // check the return value to know whether the item reached
                                // Exchange.
                                f_itemInfo.Type = ItemType.Email;
								if (mailItem != null)
								{
									f_itemInfo.FolderPath = mailItem.FolderPath;
									f_itemInfo.Subject = mailItem.Subject;
								}
								
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                                ContactItem tempContactItem = f_genMsgItem as ContactItem;
                                Contact tempEWSContact = convertContactItemToEwsContact(tempContactItem);
                                bSaved = saveItem(tempEWSContact, m_DestinationFolderID, f_genMsgItem, false);
                                f_itemInfo.Type = ItemType.Contact;
								if (tempContactItem != null)
								{
									f_itemInfo.FolderPath = tempContactItem.FolderPath;
									f_itemInfo.Subject = tempContactItem.Subject;
								}
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                                AppointmentItem tempAppointmentItem = f_genMsgItem as AppointmentItem;
                                Appointment tempEWSAppointment = convertCalenderItemToEwsCalender(tempAppointmentItem);
                                bSaved = saveItem(tempEWSAppointment, m_DestinationFolderID, f_genMsgItem, false);
                                f_itemInfo.Type = ItemType.Appointment;
								if (tempAppointmentItem != null)
								{                               
									f_itemInfo.FolderPath = tempAppointmentItem.FolderPath;
									f_itemInfo.Subject = tempAppointmentItem.Subject;
								}
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                                TaskItem tempTaskItem = f_genMsgItem as TaskItem;
                                Task tempEWSTask = convertTaskItemToEwsTask(tempTaskItem);
                                bSaved = saveItem(tempEWSTask, m_DestinationFolderID, f_genMsgItem, false);
                                f_itemInfo.Type = ItemType.Task;
								if (tempTaskItem != null)
								{
									f_itemInfo.FolderPath = tempTaskItem.FolderPath;
									f_itemInfo.Subject = tempTaskItem.Subject;
								}
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                                JournalItem tempJournalItem = f_genMsgItem as JournalItem;
                                Journal tempEWSjournal = convertJournalItemToEwsJournal(tempJournalItem);
                                bSaved = saveItem(tempEWSjournal, m_DestinationFolderID, f_genMsgItem, false);
                                f_itemInfo.Type = ItemType.Journal;
								if (tempJournalItem != null)
								{	
									f_itemInfo.FolderPath = tempJournalItem.FolderPath;
									f_itemInfo.Subject = tempJournalItem.Subject;
								}
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                                // Unlike the other branches, the note branch sets only Type and
                                // leaves FolderPath and Subject of f_itemInfo unchanged.
                                Independentsoft.Exchange.Note note = null;
                                NoteItem tempNoteItem = f_genMsgItem as NoteItem;
                                note = convertNoteItemToEwsNotes(tempNoteItem);
                                bSaved = saveItem(note, m_DestinationFolderID, f_genMsgItem, false);
                                f_itemInfo.Type = ItemType.Note;
                                break;
                            case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                                DistListItem tempDistListItem = f_genMsgItem as DistListItem;
                                DistributionList tempEWSContactGroup = convertDistListItemToEwsContactGroup(tempDistListItem);
                                bSaved = saveItem(tempEWSContactGroup, m_DestinationFolderID, f_genMsgItem, false);
                                // Distribution lists are reported as ItemType.Contact, the same
                                // type that contacts get.
                                f_itemInfo.Type = ItemType.Contact;
								if (tempDistListItem != null)
								{
									f_itemInfo.FolderPath = tempDistListItem.FolderPath;
									f_itemInfo.Subject = tempDistListItem.Subject;
								}
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace are logged as two separate entries under the
                // method name.
                m_objLogFile.LogError("EwsEngine", "addItem", ex.Message);
                m_objLogFile.LogError("EwsEngine", "addItem", ex.StackTrace);
            }
			finally
			{
				f_genMsgItem = null;
			}
            return bSaved;
        }
        
       
        /// <summary>
        /// Builds an EWS Message from the mail's EML file, then overlays importance, recipients,
        /// sender, sensitivity, categories, read state, dates and flags from the Mail object.
        /// f_bIsEMLLoaded becomes true as soon as Chilkat's LoadEml has been called on a non-empty
        /// path, whatever that call returned. An exception after the Message is created returns the
        /// partly filled Message, possibly with the flag already true; an exception before that
        /// returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Message LoadEml(Mail f_tempMail, ref bool f_bIsEMLLoaded)
        {
            Message loadMessageItem = null;
            Chilkat.Email ckEml;
            string methodName = "LoadEml";

            // Recipient lists are split on semicolons only, while the category list below uses
            // both commas and semicolons.
            char[] delimiterChars = new char[] { ';' };                      
            try
            {
                ckEml = new Chilkat.Email();
				MailManipulator helper = new MailManipulator();
                // With an empty path, ckEml stays a fresh Chilkat email, so the MIME below comes
                // from an object with no loaded content and the flag stays false.
                if (!string.IsNullOrEmpty(f_tempMail.m_strEMLFilePath))
                {
                    if (File.Exists(f_tempMail.m_strEMLFilePath) == false)
                    {
                        // When the path is set but the file is missing, MailManipulator first
                        // writes the EML there, using m_tempPath, so the load that follows finds
                        // it.
                        helper.convertEmailItemToEml(ref f_tempMail, f_tempMail.m_strEMLFilePath, m_tempPath);
                    }
                    ckEml.LoadEml(f_tempMail.m_strEMLFilePath);
                    f_bIsEMLLoaded = true;
                }
                MimeContent mimeContent = new MimeContent(ckEml.GetMime());
                loadMessageItem = new Message(mimeContent);
                // The subject parsed from the EML replaces the Message's subject only when it is
                // non-empty.
                if (ckEml.Subject != null && ckEml.Subject.Length != 0)
                {
                    loadMessageItem.Subject = ckEml.Subject;
                }
                // Importance maps 2 to High, 1 to Normal and 0 to Low; any other value leaves the
                // importance the Message already has.
                if (f_tempMail.Importance >= 0 && f_tempMail.Importance < 3)
                {
                    switch (f_tempMail.Importance)
                    {
                        case 2:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.High;
                            break;
                        case 1:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.Normal;
                            break;
                        case 0:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.Low;
                            break;
                    }
                }

                if (loadMessageItem.ToRecipients.Count == 0)
                {
                    //To
                    if (!string.IsNullOrEmpty(f_tempMail.To))
                    {
                        if (f_tempMail.To.Contains(";"))
                        {
                            string[] ToArray = f_tempMail.To.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string To in ToArray)
                            {
                                string tempTo = To;
                                // The NUL check looks at the whole To string, but only the current
                                // entry is cleaned; the Mail object's To is not changed on this
                                // path.
                                if (f_tempMail.To.Contains("\0"))
                                {
                                    tempTo = To.Replace("\0", "");
                                }
                                loadMessageItem.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(tempTo, replacement)));
                            }
                        }
                        else if (!string.IsNullOrEmpty(f_tempMail.To))
                        {
                            // A single address is cleaned in place, so this branch rewrites To on
                            // the caller's Mail object, unlike the split branch above.
                            if (f_tempMail.To.Contains("\0"))
                            {
                                f_tempMail.To = f_tempMail.To.Replace("\0", "");
                            }
                            loadMessageItem.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.To, replacement)));
                        }
                    }
                }

                // CC follows the same rules as To: it is filled only when the Message has no CC
                // recipients and is split on semicolons with NUL removed. The Mail's CC is
                // rewritten only in the single-address case.
                if (loadMessageItem.CcRecipients.Count == 0)
                {
                    //CC
                    if (!string.IsNullOrEmpty(f_tempMail.CC))
                    {
                        if (f_tempMail.CC.Contains(";"))
                        {
                            string[] CCArray = f_tempMail.CC.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string CC in CCArray)
                            {
                                string tempCC = CC;
                                if (f_tempMail.CC.Contains("\0"))
                                {
                                    tempCC = CC.Replace("\0", "");
                                }
                                loadMessageItem.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(tempCC, replacement)));
                            }
                        }
                        else
                        {
                            if (f_tempMail.CC.Contains("\0"))
                            {
                                f_tempMail.CC = f_tempMail.CC.Replace("\0", "");
                            }
                            loadMessageItem.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.CC, replacement)));
                        }
                    }
                }

                // BCC repeats the same pattern for BccRecipients and the Mail's BCC field.
                if (loadMessageItem.BccRecipients.Count == 0)
                {
                    //BCC
                    if (!string.IsNullOrEmpty(f_tempMail.BCC))
                    {
                        if (f_tempMail.BCC.Contains(";"))
                        {
                            string[] BCCArray = f_tempMail.BCC.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string BCC in BCCArray)
                            {
                                string tempBCC = BCC;
                                if (f_tempMail.BCC.Contains("\0"))
                                {
                                    tempBCC = BCC.Replace("\0", "");
                                }
                                loadMessageItem.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(tempBCC, replacement)));
                            }
                        }
                        else
                        {
                            if (f_tempMail.BCC.Contains("\0"))
                            {
                                f_tempMail.BCC = f_tempMail.BCC.Replace("\0", "");
                            }
                            loadMessageItem.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.BCC, replacement)));
                        }
                    }
                }

                //From
                if (loadMessageItem.From == null)
                {
                    // A Mailbox is created when the Message has no sender, so that the address and
                    // name below can be set on it.
                    loadMessageItem.From = new Independentsoft.Exchange.Mailbox();
                }
                // The sender is replaced only when the Mail has a non-empty address that differs
                // from the current one. The display name is copied only in that case, and only if
                // it is non-null and contains no "CN=".
                if (loadMessageItem.From.EmailAddress != f_tempMail.SenderEmailAddress && !string.IsNullOrEmpty(f_tempMail.SenderEmailAddress))
                {
                    loadMessageItem.From.EmailAddress = regEx.Replace(f_tempMail.SenderEmailAddress, replacement);
                    if (f_tempMail.SenderName != null && !f_tempMail.SenderName.Contains("CN="))
                    {
                        loadMessageItem.From.Name = regEx.Replace(f_tempMail.SenderName, replacement);
                    }
                }

                // Sensitivity values 0 to 3 map to Normal, Personal, Private and Confidential; any
                // other value leaves the Message's current sensitivity.
                switch (f_tempMail.Sensitivity)
                {
                    case 0:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                        break;
                    case 1:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                        break;
                    case 2:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                        break;
                    case 3:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                        break;
                }
                
                // Categories
                if (f_tempMail.Categories != null && f_tempMail.Categories != "")
                {
                    // Categories are split on both commas and semicolons and trimmed, and blank
                    // pieces are skipped. For example, "Red; Blue,,Green" yields Red, Blue and
                    // Green.
                    char[] delimiter = new char[] { ',', ';' };
                    string[] arrCategories = f_tempMail.Categories.Split(delimiter);
                    foreach (string category in arrCategories)
                    {
                        string sCategory = category.Trim();
                        if (sCategory != "")
                        {
                            sCategory = regEx.Replace(sCategory, replacement);
                            loadMessageItem.Categories.Add(sCategory);
                        }
                    }
                }

                // IsRead is always set here, as the inverse of UnRead, replacing whatever value
                // the Message had.
                if (f_tempMail.UnRead == true)
                {
                    loadMessageItem.IsRead = false;
                }
                else
                {
                    loadMessageItem.IsRead = true;
                }

                // DateTime.MinValue counts as no value. Any later received time sets
                // DeferredDeliveryTime with the value as given and writes it in UTC to three MAPI
                // properties: deferred delivery, message delivery and client submit time.
                if (f_tempMail.ReceivedDateTime > DateTime.MinValue)
                {
                    loadMessageItem.DeferredDeliveryTime = f_tempMail.ReceivedDateTime;
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
                }
				// The unsplit Categories string, separators included, is also stored whole in
				// PR_FORM_CATEGORY.
				if (!string.IsNullOrEmpty(f_tempMail.Categories))
                {
                    loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_FORM_CATEGORY,f_tempMail.Categories));
				}

                // SentOn is handled like the received time: MinValue means unset, and any other
                // value goes to DeferredSendTime and, in UTC, to PR_DEFERRED_SEND_TIME.
                if (f_tempMail.SentOn > DateTime.MinValue)
                {
                    loadMessageItem.DeferredSendTime = f_tempMail.SentOn;
                    loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_SEND_TIME, f_tempMail.SentOn.ToUniversalTime()));
                }

				if (f_tempMail.FlagRequest != null)
					loadMessageItem.FlagRequest = f_tempMail.FlagRequest;

                // A FlagStatus of 0 or below leaves the flag state alone. 1 gives Flagged, 2 gives
                // Completed, and any other positive value, such as 3, gives NotFlagged.
                if (f_tempMail.FlagStatus > 0)
                {
	                switch (f_tempMail.FlagStatus)
					{ 
						case 2:
	                       loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.Completed;
							break;
						case 1:
							 loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.Flagged;
							 break;
						default:
							loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.NotFlagged;
							break;
					} 
            	}
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", methodName, ex.Message);
                m_objLogFile.LogError("EwsEngine", methodName, ex.StackTrace);
            }
			finally
			{
				// The finally block runs on success and on error alike. The EML file is deleted
				// whenever it exists, so a later call for the same Mail regenerates it through
				// MailManipulator.
				ckEml = null;

				if (File.Exists(f_tempMail.m_strEMLFilePath))
				{
					File.Delete(f_tempMail.m_strEMLFilePath);
				}
				f_tempMail = null;
			}
            return loadMessageItem;
        }
        /// <summary>
        /// Builds a Message from the mail's EML file the same way as LoadEml, regenerating a
        /// missing file first, but overlays only importance, sensitivity, read state, dates and
        /// flags. It does not touch recipients, sender, subject or categories, reports no loaded
        /// flag and leaves the EML file on disk. Errors are logged, and the Message built so far,
        /// or null, is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Message LoadEmlFromFile(Mail f_tempMail)
        {
            Message loadMessageItem = null;
            Chilkat.Email ckEml;
            try
            {
                ckEml = new Chilkat.Email();
                // With an empty path nothing is loaded, and the Message is built from an empty
                // Chilkat email.
                if (!string.IsNullOrEmpty(f_tempMail.m_strEMLFilePath))
                {
                    if (File.Exists(f_tempMail.m_strEMLFilePath) == false)
                    {
                        MailManipulator helper = new MailManipulator();
                        helper.convertEmailItemToEml(ref f_tempMail, f_tempMail.m_strEMLFilePath, m_tempPath);
                    }
                    ckEml.LoadEml(f_tempMail.m_strEMLFilePath);
                    ckEml.GetMime();
                }
                MimeContent mimeContent = new MimeContent(ckEml.GetMime());
                loadMessageItem = new Message(mimeContent);

                // The importance, sensitivity, read-state, date and flag mappings below follow the
                // same rules as in LoadEml.
                if (f_tempMail.Importance >= 0 && f_tempMail.Importance < 3)
                {
                    switch (f_tempMail.Importance)
                    {
                        case 2:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.High;
                            break;
                        case 1:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.Normal;
                            break;
                        case 0:
                            loadMessageItem.Importance = Independentsoft.Exchange.Importance.Low;
                            break;
                    }
                }

                switch (f_tempMail.Sensitivity)
                {
                    case 0:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                        break;
                    case 1:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                        break;
                    case 2:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                        break;
                    case 3:
                        loadMessageItem.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                        break;
                }

                if (f_tempMail.UnRead == true)
                {
                    loadMessageItem.IsRead = false;
                }
                else
                {
                    loadMessageItem.IsRead = true;
                }

                if (f_tempMail.ReceivedDateTime > DateTime.MinValue)
                {
                    loadMessageItem.DeferredDeliveryTime = f_tempMail.ReceivedDateTime;
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
					loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
                }

                if (f_tempMail.SentOn > DateTime.MinValue)
                {
                    loadMessageItem.DeferredSendTime = f_tempMail.SentOn;
                    loadMessageItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_SEND_TIME, f_tempMail.SentOn.ToUniversalTime()));
                }

                if (f_tempMail.FlagRequest != null)
                    loadMessageItem.FlagRequest = f_tempMail.FlagRequest;

                if (f_tempMail.FlagStatus > 0)
                {
                    switch (f_tempMail.FlagStatus)
                    {
                        case 2:
                            loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.Completed;
                            break;
                        case 1:
                            loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.Flagged;
                            break;
                        default:
                            loadMessageItem.FlagStatus = Independentsoft.Exchange.FlagStatus.NotFlagged;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "LoadEmlFromFile", ex.Message);
                m_objLogFile.LogError("EwsEngine", "LoadEmlFromFile", ex.StackTrace);
            }
            return loadMessageItem;
        }
    }
}
