/*
 * Writes embedded messages and their files into Exchange through EWS as nested attachments.
 * addEmbededAttachment takes one source attachment. A plain file becomes a FileAttachment under
 * the given attachment id. An embedded contact, appointment, note, journal, task, mail or
 * distribution list is converted to its Exchange item, created as an ItemAttachment on the target
 * item, and its own attachments are then added beneath it. Embedded children at that level go to
 * addAttachment, which creates the next ItemAttachment and hands each of its children back to
 * addEmbededAttachment, so the two methods recurse through the nesting depth. Both share
 * m_services for server calls, m_objLogFile for errors and the m_RetryCount field, which
 * addAttachment resets to 1 before each nested call.
 */
using System;
using Independentsoft.Exchange;
using Logger;
using TORTEZA.SysMessagingItems;
using TORTEZA;
using System.Threading;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Diagnostics;
using Itenso.Rtf.Converter.Html;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {

        /// <summary>
        /// Adds an embedded attachment to the item.
        /// </summary>
        /// <param name="p_ItemId"></param>
        /// <param name="p_attachment"></param>
        /// <param name="ID"></param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private void addEmbededAttachment(ItemId p_ItemId, TORTEZA.SysMessagingItems.Attachment p_attachment,AttachmentId ID)
        {

            // Reused across every inner loop below. Each iteration either assigns a new
            // FileAttachment before uploading or leaves with continue, so a file object built in
            // an earlier iteration is not sent a second time.
            FileAttachment objFileAttachment = null;
            ItemAttachment objItemAttachment = default(ItemAttachment);
            // Snapshot of the incoming attachment id. ID is overwritten once the item attachment
            // is created, and the catch block compares the two to decide whether a retry may run.
            AttachmentId objParentId = ID;

            // One catch covers the whole method, including the inner loops. An exception while
            // uploading one inner file therefore skips the remaining files of that level as well.
            try
            {
                //check for embeded attachment
                if (p_attachment.IsEmbeded)
                {
                    //Check the type of the Item type
                    switch (p_attachment.EmbeddedMessage.GetType().ToString().ToLower())
                    {
                        //In case of contact item  
                        case "torteza.sysmessagingitems.contactitem":
                            //typecast the general message to contact item
                            TORTEZA.SysMessagingItems.ContactItem objContact = ((TORTEZA.SysMessagingItems.ContactItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Contact ewsContact = this.convertContactItemToEwsContact(objContact);

                            // Wraps the converted contact as the content of a new item attachment.
                            // If Name is still null after construction, a fixed fallback text is
                            // used.
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsContact);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }
                            // Creates the item attachment on the target item and replaces ID with
                            // the new attachment's id. Every inner file and embedded item of this
                            // contact is attached under this new id, not under the id that was
                            // passed in.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);

                            // Inner attachments are copied only when both the converted contact
                            // and the source contact have a non-null attachment list. If the
                            // converter leaves the Exchange list null, the source attachments are
                            // skipped.
                            if (ewsContact.Attachments != null && objContact.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objContact.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    // Only plain files are uploaded directly here. Embedded items
                                    // go through addAttachment, which builds the next nesting
                                    // level.
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        // A file without content bytes is skipped instead of being
                                        // uploaded empty.
                                        if (attchItem.AsArray != null)
                                        {
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        // ContentId is copied only when the source has one, so a
                                        // missing id leaves the property as constructed.
                                        if (attchItem.ContentID != null)
                                        {

                                            objFileAttachment.ContentId = attchItem.ContentID;
                                        }
                                        // The file is marked as the contact picture only when the
                                        // source flag is true; false leaves the property
                                        // untouched.
                                        if (attchItem.AttachmentContactPhoto == true)
                                        {
                                            objFileAttachment.IsContactPhoto = true;
                                        }
                                        // Uploads the file under the newly created item attachment
                                        // by passing that attachment's id as a string.
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        // The AttachmentId returned by addAttachment is not used
                                        // here. Errors inside addAttachment are logged there and
                                        // do not reach this method's catch block.
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }
                            break;
                        // The appointment flow matches the contact case: convert, wrap, default
                        // the name, create on p_ItemId, then copy inner attachments beneath the
                        // new id.
                        case "torteza.sysmessagingitems.appointmentitem":
                            //typecast the general message to appointment item
                            TORTEZA.SysMessagingItems.AppointmentItem objAppointment = ((TORTEZA.SysMessagingItems.AppointmentItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Appointment ewsappointment = this.convertCalenderItemToEwsCalender(objAppointment);

                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsappointment);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }

                            // From this point ID refers to the appointment attachment. A failure
                            // after this line leaves ID different from objParentId, so the catch
                            // block will not retry.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // Both the converted appointment's list and the source list must be
                            // non-null before any inner attachment is copied.
                            if (ewsappointment.Attachments != null && objAppointment.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objAppointment.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        if (attchItem.AsArray != null)
                                        {
                                            // Builds the file from the raw bytes and the source
                                            // file name.
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        if (attchItem.ContentID != null)
                                        {

                                            objFileAttachment.ContentId = attchItem.ContentID;
                                        }
                                        if (attchItem.AttachmentContactPhoto == true)
                                        {
                                            objFileAttachment.IsContactPhoto = true;
                                        }
                                        // Inner files of the appointment nest under the
                                        // appointment attachment, not under the outer item.
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        // An embedded item inside the appointment is created one
                                        // level deeper by addAttachment.
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }
                            break;

                        // Notes have a case here but none in addAttachment. A note handed to
                        // addAttachment is not created; a note is created only when it arrives at
                        // this method.
                        case "torteza.sysmessagingitems.noteitem":
                            //typecast the general message to note item
                            TORTEZA.SysMessagingItems.NoteItem objNotes = ((TORTEZA.SysMessagingItems.NoteItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Note ewsNote = this.convertNoteItemToEwsNotes(objNotes);
                            // The converted note is wrapped the same way as the other item types.
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsNote);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }

                            // When this method is called from addAttachment, p_ItemId wraps the id
                            // of the enclosing item attachment, so the note nests inside it.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // The note's inner attachments are copied only when both lists exist,
                            // as in the contact case.
                            if (ewsNote.Attachments != null && objNotes.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objNotes.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        if (attchItem.AsArray != null)
                                        {
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            // Skipping here keeps the note's remaining files in
                                            // the loop instead of ending the loop.
                                            continue;
                                        }
                                        if (attchItem.ContentID != null)
                                        {

                                            objFileAttachment.ContentId = attchItem.ContentID;
                                        }
                                        if (attchItem.AttachmentContactPhoto == true)
                                        {
                                            objFileAttachment.IsContactPhoto = true;
                                        }
                                        // The upload targets ID, which is now the note
                                        // attachment's id.
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }
                            break;

                        // Like notes, journal items are matched only in this method and not in
                        // addAttachment.
                        case "torteza.sysmessagingitems.journalitem":
                            //typecast the general message to journal item
                            TORTEZA.SysMessagingItems.JournalItem objJournal = ((TORTEZA.SysMessagingItems.JournalItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Journal ewsJournal = this.convertJournalItemToEwsJournal(objJournal);
                            // The converted journal becomes the content of the item attachment.
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsJournal);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }
                            // ID now refers to the journal attachment and is the parent for all
                            // inner files and embedded items of this journal.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // If the converted journal has no attachment list, the source
                            // journal's attachments are not copied.
                            if (ewsJournal.Attachments != null && objJournal.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objJournal.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        if (attchItem.AsArray != null)
                                        {
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        if (attchItem.ContentID != null)
                                        {

                                            // The inner file keeps the source content id when one
                                            // is present.
                                            objFileAttachment.ContentId = attchItem.ContentID;
                                        }
                                        if (attchItem.AttachmentContactPhoto == true)
                                        {
                                            // The contact-photo flag is copied for journal
                                            // attachments in the same way as for contacts.
                                            objFileAttachment.IsContactPhoto = true;
                                        }
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        // An embedded child of the journal is created beneath the
                                        // journal attachment by addAttachment.
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }
                            break;

                        // The task case follows the same five steps: convert, wrap, default the
                        // name, create, then copy children.
                        case "torteza.sysmessagingitems.taskitem":
                            //typecast the general message to task item
                            TORTEZA.SysMessagingItems.TaskItem objTask = ((TORTEZA.SysMessagingItems.TaskItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Task ewsTask = this.convertTaskItemToEwsTask(objTask);
                            // Wraps the converted task in a new item attachment.
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsTask);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }
                            // Creates the task attachment on p_ItemId and makes its id the parent
                            // for the task's own attachments.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // Requires a non-null attachment list on both the converted task and
                            // the source task.
                            if (ewsTask.Attachments != null && objTask.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objTask.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        
                                        // Files with no byte content are not uploaded.
                                        if (attchItem.AsArray != null)
                                        {
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        if (attchItem.ContentID != null)
                                        {

                                            objFileAttachment.ContentId = attchItem.ContentID;
                                        }
                                        if (attchItem.AttachmentContactPhoto == true)
                                        {
                                            objFileAttachment.IsContactPhoto = true;
                                        }
                                        // Uploads under the task attachment's id.
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        // Embedded children of the task recurse through
                                        // addAttachment.
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }
                            break;

                        // The mail case differs from the cases before it. The converted message is
                        // flagged as opened, only the source list is checked, ContentId is always
                        // assigned and the contact-photo flag is not copied.
                        case "torteza.sysmessagingitems.mail":
                            //typecast the general message to mail item
                            TORTEZA.SysMessagingItems.Mail objMail = ((TORTEZA.SysMessagingItems.Mail)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.Message ewsMail = this.convertGenericMessageToMessage(objMail);
                            // Adds the Opened flag to the converted message before it is wrapped
                            // and created.
                            ewsMail.MessageFlags.Add(MessageFlag.Opened);
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsMail);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }
                            // Creates the message attachment on p_ItemId; ID becomes the parent
                            // for the mail's own attachments.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // The converted message's attachment list is not checked here. Inner
                            // attachments are copied whenever the source mail has a list.
                            if (objMail.Attachments != null && objMail.Attachments != null)
                            {
                                foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objMail.Attachments)
                                {
                                    string name = attchItem.FileName;
                                    if (attchItem != null && attchItem.IsEmbeded == false)
                                    {
                                        if (attchItem.AsArray != null)
                                        {
                                            objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                        // ContentId is assigned even when the source value is
                                        // null, which sets it to null.
                                        objFileAttachment.ContentId = attchItem.ContentID;
                                        // Uploads the file beneath the message attachment.
                                        m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                    }

                                    else
                                    {
                                        // An embedded child of the mail is created one level
                                        // deeper by addAttachment.
                                        addAttachment(ID, attchItem);
                                    }
                                }
                            }

                            break;

                        // Distribution lists are converted through the contact-group converter
                        // into the library's DistributionList type.
                        case "torteza.sysmessagingitems.distlistitem":
                            //typecast the general message to distribution list item
                            TORTEZA.SysMessagingItems.DistListItem objDistList = ((TORTEZA.SysMessagingItems.DistListItem)(p_attachment.EmbeddedMessage));
                            //call the geneal convert function
                            Independentsoft.Exchange.DistributionList ewsContactGroup = this.convertDistListItemToEwsContactGroup(objDistList);

                            // Wraps the converted list and falls back to the fixed name when Name
                            // is null.
                            objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsContactGroup);
                            if (objItemAttachment.Name == null)
                            {
                                objItemAttachment.Name = "No Name";
                            }
                            // Creates the distribution-list attachment on p_ItemId and takes its
                            // id as the parent for children.
                            ID = m_services.CreateAttachment(objItemAttachment, p_ItemId);
                            // As in the mail case, only the source list needs to be non-null for
                            // its attachments to be copied.
                            if (objDistList.Attachments != null)
                            {
                                if (objDistList.Attachments != null)
                                {
                                    foreach (TORTEZA.SysMessagingItems.Attachment attchItem in objDistList.Attachments)
                                    {
                                        string name = attchItem.FileName;
                                        if (attchItem != null && attchItem.IsEmbeded == false)
                                        {
                                            if (attchItem.AsArray != null)
                                            {
                                                objFileAttachment = new Independentsoft.Exchange.FileAttachment(attchItem.AsArray, attchItem.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            // ContentId is copied without a null check and the
                                            // contact-photo flag is not copied, matching the mail
                                            // case.
                                            objFileAttachment.ContentId = attchItem.ContentID;
                                            m_services.CreateAttachment(objFileAttachment, ID.ToString());
                                        }

                                        else
                                        {
                                            // Embedded children of the distribution list go
                                            // through addAttachment.
                                            addAttachment(ID, attchItem);
                                        }
                                    }

                                }
                            }
                            break;
                    }
                }
                else
                {
                    // A plain file is attached under ID, the attachment id that was passed in, not
                    // under p_ItemId. The calls in addAttachment pass the same new attachment as
                    // both arguments, so both point at the same parent there.
                    objFileAttachment = new Independentsoft.Exchange.FileAttachment(p_attachment.AsArray, p_attachment.FileName);
                    objFileAttachment.ContentId = p_attachment.ContentID;
                    m_services.CreateAttachment(objFileAttachment, ID.ToString());
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace are logged as two separate entries under the
                // same method label.
                m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", ex.Message);
                m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", ex.StackTrace);

                System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(ex, true);
                System.Diagnostics.StackFrame frame = trace.GetFrame(0);
                frame.GetFileLineNumber();

                // Only an error containing this exact server-busy text can lead to a retry. Any
                // other error ends here after logging.
                if (ex.Message.Contains("The server cannot service this request right now. Try again later."))
                {
                    // Blocks the calling thread for 60000 ms, one minute. The wait happens even
                    // when the retry conditions below then fail.
                    Thread.Sleep(60000);
                        //the retry runs the whole method again, so only while no item attachment was created (ID unchanged)
                        if (m_RetryCount == 1 && ID == objParentId)
                        {
                            // The retried call logs its own failures in its catch block; anything
                            // that still escapes it is discarded here without further logging.
                            try
                            {
                                // Raising the shared counter to 2 before the recursive call stops
                                // that call's catch block from retrying again. This allows one
                                // retry until addAttachment resets the counter to 1.
                                m_RetryCount++;
                                m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", "==========TRYING AGAIN=========");
                                // Runs again with ID, which equals objParentId at this point, so
                                // conversion and creation start over under the same parent.
                                addEmbededAttachment(p_ItemId, p_attachment, ID);
                            }
                            catch (Exception)
                            { 
                            }

                        }
                }
            }

        }

        /// <summary>
        ///  adds an embedded message attachment below the given attachment
        ///  - converts the embedded message by its type to the Ews item and creates it as item attachment
        ///  - the attachments of the embedded message are added by addEmbededAttachment
        /// - finally returns the id of the created attachment
        /// </summary>
        /// <param name="p_attachID">AttachmentId >> parent attachment id</param>
        /// <param name="p_objAttachment">Attachment  >> Generic attachment object</param>
        /// <returns>Independentsoft.Exchange.AttachmentId >> id of the created attachment</returns>
         [MethodImpl(MethodImplOptions.NoInlining)]
        private Independentsoft.Exchange.AttachmentId addAttachment(AttachmentId p_attachID, TORTEZA.SysMessagingItems.Attachment p_objAttachment)
        {
            ItemAttachment objItemAttachment = null;
            // Stays null when no case matches or when the server call that creates the attachment
            // fails, and in those cases the method returns null.
            Independentsoft.Exchange.AttachmentId ID = null;
            // Exceptions are logged and not rethrown. The return value is non-null only if the
            // item attachment was created before any failure.
            try
            {
                // Uses the same exact-type-name dispatch as addEmbededAttachment, but has no note
                // or journal case. Such messages fall through, nothing is created and null is
                // returned.
                switch (p_objAttachment.EmbeddedMessage.GetType().ToString().ToLower())
                {

                    case "torteza.sysmessagingitems.contactitem":
                        //typecast the general message to contact item
                        TORTEZA.SysMessagingItems.ContactItem objContact = ((TORTEZA.SysMessagingItems.ContactItem)(p_objAttachment.EmbeddedMessage));
                        //call the geneal convert function
                        Independentsoft.Exchange.Contact ewsContact = this.convertContactItemToEwsContact(objContact);

                        // Unlike addEmbededAttachment, this method sets no fallback Name when the
                        // wrapper's Name is null.
                        objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsContact);
                        // Creates the contact as an item attachment under the parent attachment
                        // id, so it nests one level below that attachment.
                        ID = m_services.CreateAttachment(objItemAttachment, p_attachID.ToString());
                        //condition for if any attachment exists within the contact item
                        if (objContact.Attachments != null)
                        {
                            //require the attachment list for each attachment check what to do
                            foreach (TORTEZA.SysMessagingItems.Attachment attch in objContact.Attachments)
                            {
                                // Resets the shared retry counter before each child. Each child
                                // then gets its own single retry on a busy server, no matter how
                                // many retries earlier siblings or deeper levels used.
                                m_RetryCount = 1;
                                //recursive function to everytime call on the attachment type
                                this.addEmbededAttachment(new ItemId(ID.ToString()), attch,ID);
                            }
                        }
                        break;

                    case "torteza.sysmessagingitems.appointmentitem":
                        //typecast the general message to  AppoitmentItem
                        TORTEZA.SysMessagingItems.AppointmentItem ObjAItem = ((TORTEZA.SysMessagingItems.AppointmentItem)(p_objAttachment.EmbeddedMessage));
                        //call the geneal convert function
                        Independentsoft.Exchange.Appointment ewsappointment = this.convertCalenderItemToEwsCalender(ObjAItem);
                        // The appointment flow mirrors the contact case: convert, wrap, create
                        // under p_attachID, then pass every child on.
                        objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsappointment);
                        ID = m_services.CreateAttachment(objItemAttachment, p_attachID.ToString());
                        // Only the source list is checked here. Every child, file or embedded
                        // item, goes to addEmbededAttachment, which decides by IsEmbeded.
                        if (ObjAItem.Attachments != null)
                        {
                            //require the attachment list for each attachment check what to do
                            foreach (TORTEZA.SysMessagingItems.Attachment Attch in ObjAItem.Attachments)
                            {
                                // The counter is reset per child, not once per appointment.
                                m_RetryCount = 1;
                                //recursive function to everytime call on the attachment type
                                this.addEmbededAttachment(new ItemId(ID.ToString()), Attch,ID);
                            }
                        }
                        break;

                    case "torteza.sysmessagingitems.mail":
                        //typecast the general message to Mailitem
                        TORTEZA.SysMessagingItems.Mail objMail = ((TORTEZA.SysMessagingItems.Mail)(p_objAttachment.EmbeddedMessage));
                        //call the geneal convert function
                        Independentsoft.Exchange.Message ewsMessage = this.convertGenericMessageToMessage(objMail);
                        // No Opened flag is added to the converted message here, unlike the mail
                        // case in addEmbededAttachment.
                        objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsMessage);
                        // Creates the message attachment under the parent attachment and keeps its
                        // id for the children.
                        ID = m_services.CreateAttachment(objItemAttachment, p_attachID.ToString());
                        if (objMail.Attachments != null)
                        {
                            //require the attachment list for each attachment check what to do
                            foreach (TORTEZA.SysMessagingItems.Attachment Attch in objMail.Attachments)
                            {
                                m_RetryCount = 1;
                                // Wraps the new attachment id as an ItemId so that embedded
                                // children are created on it. The same id is also passed as the
                                // parent for plain files.
                                ItemId itemid = new ItemId(ID.ToString());
                                //recursive function to everytime call on the attachment type
                                this.addEmbededAttachment(itemid, Attch,ID);
                            }
                        }
                        break;

                    case "torteza.sysmessagingitems.taskitem":
                        //typecast the general message to task item
                        TORTEZA.SysMessagingItems.TaskItem objTaskItem = ((TORTEZA.SysMessagingItems.TaskItem)(p_objAttachment.EmbeddedMessage));
                        //call the geneal convert function
                        Independentsoft.Exchange.Task ewsTask = this.convertTaskItemToEwsTask(objTaskItem);
                        // Wraps the converted task as a new item attachment.
                        objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsTask);
                        // ID is overwritten with the created task attachment's id, which serves as
                        // both the target and the parent for the task's children.
                        ID = m_services.CreateAttachment(objItemAttachment, p_attachID.ToString());
                        if (objTaskItem.Attachments != null)
                        {
                            //require the attachment list for each attachment check what to do
                            foreach (TORTEZA.SysMessagingItems.Attachment Attch in objTaskItem.Attachments)
                            {
                                // Each child of the task starts with the retry counter at 1.
                                m_RetryCount = 1;
                                //recursive function to everytime call on the attachment type
                                this.addEmbededAttachment(new ItemId(ID.ToString()), Attch,ID);
                            }
                        }
                        break;

                    case "torteza.sysmessagingitems.distlistitem":
                        //typecast the general message to distribution list item
                        TORTEZA.SysMessagingItems.DistListItem objDistItem = ((TORTEZA.SysMessagingItems.DistListItem)(p_objAttachment.EmbeddedMessage));
                        //call the geneal convert function
                        Independentsoft.Exchange.DistributionList ewsdist = this.convertDistListItemToEwsContactGroup(objDistItem);
                        // Wraps the converted distribution list; no fallback name is applied.
                        objItemAttachment = new Independentsoft.Exchange.ItemAttachment(ewsdist);
                        // Creates the distribution-list attachment beneath p_attachID.
                        ID = m_services.CreateAttachment(objItemAttachment, p_attachID.ToString());
                        if (objDistItem.Attachments != null)
                        {
                            //require the attachment list for each attachment check what to do
                            foreach (TORTEZA.SysMessagingItems.Attachment Attch in objDistItem.Attachments)
                            {
                                // Each child of the distribution list is handed to
                                // addEmbededAttachment with a fresh retry counter.
                                m_RetryCount = 1;
                                //recursive function to everytime call on the attachment type
                                this.addEmbededAttachment(new ItemId(ID.ToString()), Attch,ID);
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // Errors are logged under the label addAttachment_2, together with the stack trace
                // on a second entry.
                m_objLogFile.LogError("EwsEngine", "addAttachment_2", ex.Message);
                m_objLogFile.LogError("EwsEngine", "addAttachment_2", ex.StackTrace);
            }
            // Returns the id of the item attachment created at this level, or null if none was
            // created. The calls in addEmbededAttachment do not use this value.
            return ID;
        }
    }
}
