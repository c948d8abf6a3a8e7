/*
 * Converts a generic mail item into an Exchange message through the Independentsoft.Exchange
 * object model, and resolves or records the Exchange folders that the messages are written to. The
 * static constructor resets the shared static state: the destination, current and temporary folder
 * ids, the index, the repeat-appointment flag, the service handle, the response and the error
 * logger. convertGenericMessageToMessage copies each field of the mail onto a new message, so a
 * failure part way through still returns a partly filled message. The other methods are
 * AddMessageHeader, which copies parsed MIME headers onto a message; GetCurrentFolderID, which
 * finds or creates a target folder and stores it in m_DestinationFolderID; and AddFolder, which
 * caches a folder id in m_objFolderColl under a cleaned path key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Independentsoft.Exchange;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using System.Security;

namespace TORTEZA.ExchangeEwsWriter
{
    #region EwsEngine
    internal partial class EwsEngine
    {
        /// <summary>
        /// Runs once, before the first use of EwsEngine. Because these fields are static, every
        /// EwsEngine instance shares one set of folder ids, counters and logger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static EwsEngine()
        {
            m_DestinationFolderID = null;
            m_currentFolderId = null;
            m_tempFolderID = null;
            m_Index = 0;
            m_repeatAppintment = false;
            m_objLogFile = new Logger.ExceptionLogger("");
            m_services = null;
            m_TZresponse = null;
        }

        // This method converts GenericMessage object to Independentsoft's message object. Because Exchange web service
        // provides the data through this object
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Independentsoft.Exchange.Message convertGenericMessageToMessage(Mail p_tempMail)
        {
            // The message is created before the null check, so a null mail still returns a message
            // whose From is an empty Mailbox with no address.
            Independentsoft.Exchange.Message newMessage = new Independentsoft.Exchange.Message();
            Independentsoft.Exchange.EmailAddress senderEmailAddress = new Independentsoft.Exchange.EmailAddress();
            newMessage.From = new Independentsoft.Exchange.Mailbox();
            String htmlBody = "";
            char[] delimiters = new char[] { ';' };
            

                // The whole conversion is wrapped in one try block, so an exception at any step
                // leaves the earlier fields set and the later ones unset. The partial message is
                // still returned after the error is logged.
                if (p_tempMail != null)
                {
                    try
                    {
                        #region email address comparer
                        if (p_tempMail.SenderEmailAddress != null && p_tempMail.SenderEmailAddress != "")
                        {
                            senderEmailAddress.Address = p_tempMail.SenderEmailAddress;

                            // Embedded NUL characters are removed before the "@" test, so they
                            // cannot end up in the stored address.
                            if (senderEmailAddress.Address.Contains("\0"))
                            {
                                senderEmailAddress.Address = senderEmailAddress.Address.Replace("\0", "");
                            }


                            if (!senderEmailAddress.Address.Contains("@"))
                            {

                                newMessage.From.EmailAddress = senderEmailAddress.Address + "@default.com";
                                newMessage.From.Name = p_tempMail.SenderEmailAddress.Replace("\0", "");
                            }
                            else
                            {
                                newMessage.From.EmailAddress = senderEmailAddress.Address;
                            }

                        }
                        else if (p_tempMail.SenderEmailAddress == "")
                        {
                            // An empty sender takes this branch, so the address becomes the suffix
                            // alone. A null sender skips both branches and From keeps no address.
                            senderEmailAddress.Address = p_tempMail.SenderEmailAddress;
                            newMessage.From.EmailAddress = senderEmailAddress.Address + "@default.com";
                        }
                        #endregion email address comparer

                        if (p_tempMail.To != null && p_tempMail.To != "")//set to address to message
                        {


                            // NUL characters and double quotes are removed from the mail object
                            // itself, so the caller's Mail instance keeps the cleaned To value
                            // after this call.
                            if (p_tempMail.To.Contains("\0"))
                            {
                                p_tempMail.To = p_tempMail.To.Replace("\0", "");
                            }


                            if (p_tempMail.To.Contains("\""))
                            {
                                p_tempMail.To = p_tempMail.To.Replace("\"", "");
                            }
                            //Multiple To emails (separated with semicolon) are added one by one
                            //to the message's To field.
                            if (p_tempMail.To.Contains(";"))
                            {
                                string[] toMailClients = p_tempMail.To.Split(delimiters, 
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (string toMailClient in toMailClients)
                                {
                                    newMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(toMailClient, replacement)));
                                }
                            }
                            else if (!string.IsNullOrEmpty(p_tempMail.To))
                            {
                                newMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.To, replacement)));
                            }

                        }

                        if (p_tempMail.CC != null && p_tempMail.CC != "")//set cc address to message
                        {

                            // For CC only NUL characters are removed, not quotes; the cleaned
                            // value is written back to the mail object.
                            if (p_tempMail.CC.Contains("\0"))
                            {
                                p_tempMail.CC = p_tempMail.CC.Replace("\0", "");
                            }

                            // Same splitting rule as for To: entries are split on ';', empty
                            // entries are dropped, and each remaining entry becomes one Mailbox
                            // after regEx.Replace.
                            if (p_tempMail.CC.Contains(";"))
                            {
                                string[] ccNames = p_tempMail.CC.Split(delimiters,
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (string ccName in ccNames)
                                {

                                    newMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(ccName, replacement)));
                                }
                            }
                            else if (!string.IsNullOrEmpty(p_tempMail.CC))
                            {
                                newMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.CC, replacement)));
                            
                            }
                        }

                        if (p_tempMail.BCC != null && p_tempMail.BCC != "")//set bcc address to message
                        {

                            // BCC follows the CC rules: NUL characters are removed in place, then
                            // the value is split on ';' into one Mailbox per non-empty entry.
                            if (p_tempMail.BCC.Contains("\0"))
                            {
                                p_tempMail.BCC = p_tempMail.BCC.Replace("\0", "");
                            }

                            if (p_tempMail.BCC.Contains(";"))
                            {
                                string[] bccNames = p_tempMail.BCC.Split(delimiters,
                                    StringSplitOptions.RemoveEmptyEntries);
                                foreach (string bccName in bccNames)
                                {
                                    newMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(bccName, replacement)));
                                }
                            }
                            else
                            {
                                newMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.BCC, replacement)));
                            }
                        }
                        
                        // The subject is copied only when it is non-empty and is passed through
                        // regEx.Replace; otherwise the message subject is left unset.
                        if (p_tempMail.Subject != null && p_tempMail.Subject != "")//set subject to message
                        {
                            newMessage.Subject = p_tempMail.Subject;
                            newMessage.Subject = regEx.Replace(newMessage.Subject, replacement);


                        }

                        //Writing sender name 
                        if (p_tempMail.SenderName != null && newMessage.From.Name == null)
                        {
                            senderEmailAddress.Name = regEx.Replace(p_tempMail.SenderName,"");
                            newMessage.From.Name = senderEmailAddress.Name;
                        }

                        if (p_tempMail.Categories != null && p_tempMail.Categories != "")
                        {
                            // Categories may be separated by commas or semicolons, and each one is
                            // trimmed. For example, "Red, Blue;;Green" gives Red, Blue and Green,
                            // and the empty piece between the two semicolons is skipped.
                            char[] delimiter = new char[] { ',', ';' };
                            string[] massCategories = p_tempMail.Categories.Split(delimiter);

                            foreach (string cate in massCategories)
                            {
                                string category = cate.Trim();
                                if (category != "")
                                {
                                    category = regEx.Replace(category, replacement);
                                    newMessage.Categories.Add(category);
                                }
                            }
                        }

                        // Only one body source is used, chosen in this order: raw HTML bytes, then
                        // the HTMLBody string, then RTF, then the plain-text Body.
                        if (p_tempMail.ByteArrHtmlBody != null)
                        {
                            if (p_tempMail.ByteArrHtmlBody != null)
                            {
                                byte[] temp = p_tempMail.ByteArrHtmlBody;

                                // The first decode uses the item's code page when it is positive,
                                // and otherwise the system default encoding. This gives readable
                                // text in which a charset declaration can be found.
                                if (p_tempMail.InternetCodepage > 0)
                                {
                                    htmlBody = System.Text.Encoding.GetEncoding(p_tempMail.InternetCodepage).GetString(temp);
                                }
                                else
                                {
                                    htmlBody = System.Text.Encoding.Default.GetString(temp);
                                }

                                // When the HTML declares a charset, the bytes are decoded again
                                // with that charset. Example: for the text charset="iso-8859-1"
                                // />, the ">" is 22 characters past the start, so the length is 14
                                // and the slice is "iso-8859-1" followed by a space and "/".
                                // Quotes are then removed and the value is cut at the space, which
                                // leaves iso-8859-1.
                                if (htmlBody.Contains("charset="))
                                {
                                    int iCharsetStart = htmlBody.IndexOf("charset=");
                                    string strFromCharset = htmlBody.Substring(iCharsetStart, htmlBody.Length - iCharsetStart);
                                    iCharsetStart = iCharsetStart + 8;
                                    int iCharsetLength = strFromCharset.IndexOf(">");
                                    iCharsetLength = iCharsetLength - 8;

                                    string encode = htmlBody.Substring(iCharsetStart, iCharsetLength);

                                    if (encode.Contains("\""))
                                    {
                                        encode = encode.Replace("\"", "");
                                    }
                                    // The name is cut at the first space, slash or semicolon after
                                    // the start, which removes trailing attribute text. A match at
                                    // position 0 is not cut.
                                    int encodeEnd = encode.IndexOfAny(new char[] { ' ', '/', ';' });
                                    if (encodeEnd > 0)
                                    {
                                        encode = encode.Substring(0, encodeEnd);
                                    }
                                    // Encoding.GetEncoding throws ArgumentException for a name it
                                    // does not know, and that case keeps the first decode.
                                    try
                                    {
                                        htmlBody = System.Text.Encoding.GetEncoding(encode).GetString(temp);
                                    }
                                    catch (ArgumentException)
                                    {
                                        //An unknown charset keeps the body as decoded above
                                    }
                                }

                                // The pattern is replaced only after the final decode, so it acts
                                // on the text as decoded with the declared charset.
                                htmlBody = regEx.Replace(htmlBody, replacement);

                                newMessage.Body = new Body(htmlBody, BodyType.Html);

                            }

                        }
                        else if (p_tempMail.HTMLBody != null)
                        {
                            // Reached only when there are no raw HTML bytes, so the HTMLBody
                            // string is stored as an HTML body after regEx.Replace.
                            if (p_tempMail.HTMLBody != null)
                            {

                                if (p_tempMail.ByteArrHtmlBody != null)
                                {
                                    byte[] temp = p_tempMail.ByteArrHtmlBody;

                                    if (p_tempMail.InternetCodepage > 0)
                                    {
                                        htmlBody = System.Text.Encoding.GetEncoding(p_tempMail.InternetCodepage).GetString(temp);
                                    }
                                    else
                                    {
                                        htmlBody = System.Text.Encoding.Default.GetString(temp);
                                    }

                                    newMessage.Body = new Body(regEx.Replace(htmlBody, replacement), BodyType.Html);
                                }
                                else
                                {
                                    newMessage.Body = new Body(regEx.Replace(p_tempMail.HTMLBody, replacement), BodyType.Html);
                                }
                            }
                        }
                        else if (p_tempMail.RTFBody != null)
                        {
                            // An empty RTF string leaves the message with no body; the branch is
                            // still chosen over the plain-text Body.
                            if (p_tempMail.RTFBody != null && p_tempMail.RTFBody != "")
                            {

                                if (newMessage.Body == null)
                                {
                                    #region Rtf to Html
                                    bool boolConversionFailed = false;
                                    // The first converter reports failure through the out flag or
                                    // by returning null. A null result triggers the second
                                    // converter in MailManipulator, and an empty result from that
                                    // one marks the conversion as failed.
                                    string Html = ConvertRtfToHtml(p_tempMail.RTFBody, out boolConversionFailed);

                                    if (Html == null)//In case the Itenso dll conversion errored due to 
                                                     //unsupported RTF contents, try using Aspose API
                                    {
                                        boolConversionFailed = false;
                                        MailManipulator objMM = new MailManipulator();

                                        Html = objMM.Convert_RTF_to_HTML_UsingAspose(
                                            p_tempMail.RTFBody);
                                        #endregion Rtf to Html

                                        if (string.IsNullOrEmpty(Html))//If Aspose API also fails to convert Rtf to Html
                                        {
                                            boolConversionFailed = true;
                                        }
                                    }

                                    // HTML produced from RTF is stored as it is returned, without
                                    // regEx.Replace.
                                    if (!boolConversionFailed && !string.IsNullOrEmpty(Html))//Text conversion to Html is successful
                                    {
                                        newMessage.Body = new Body(Html, BodyType.Html);
                                    }
                                    else//Treat this as plain text
                                    {
                                        // When both converters fail, a RichTextBox loads the RTF
                                        // and its Text property provides the plain text. The
                                        // control is disposed right after the text is read.
                                        RichTextBox rtf = new RichTextBox();
                                        rtf.Rtf = p_tempMail.RTFBody;

                                        newMessage.Body = new Body(rtf.Text, BodyType.Text);
                                        rtf.Dispose();
                                    }
                                }
                                }
                        }
                        else
                        {
                            // The plain-text body is set only when Body is non-empty and is passed
                            // through regEx.Replace.
                            if (p_tempMail.Body != null && p_tempMail.Body != "")
                            {
                                newMessage.Body = new Body(regEx.Replace(p_tempMail.Body, replacement), BodyType.Text);


                            }
                            // The test repeats the one above, so Body.Text is only read after a
                            // body has just been set from a non-empty Body.
                            if (!string.IsNullOrEmpty(p_tempMail.Body))
                            {
                                //Unicode character U+FFFE is an intentionally unassigned code point that is 
                                //reserved for internal use by the Unicode Standard; it is removed from the body.
                                if (newMessage.Body.Text.Contains("\uFFFE"))
                                {
                                    newMessage.Body.Text = newMessage.Body.Text.Replace("\uFFFE", "");
                                }

                            }
                        }

                        // Only values 0, 1 and 2 map to Low, Normal and High. Any other value
                        // leaves the message's default importance.
                        if (p_tempMail.Importance >= 0 && p_tempMail.Importance < 3)//set importance
                        {
                            switch (p_tempMail.Importance)
                            {
                                case 2:
                                    newMessage.Importance =
                                        Independentsoft.Exchange.Importance.High;
                                    break;
                                case 1:
                                    newMessage.Importance =
                                        Independentsoft.Exchange.Importance.Normal;
                                    break;

                                case 0:
                                    newMessage.Importance =
                                        Independentsoft.Exchange.Importance.Low;
                                    break;
                            }
                        }
                        // Values 0 to 3 map to Normal, Personal, Private and Confidential; any
                        // other value leaves the default sensitivity.
                        switch (p_tempMail.Sensitivity)//set sensitivity
                        {
                            case 0:
                                newMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                                break;

                            case 1:
                                newMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                                break;

                            case 2:
                                newMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                                break;

                            case 3:
                                newMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                                break;
                        }
                        // The mail stores an unread flag while the message stores a read flag, so
                        // the value is inverted.
                        if (p_tempMail.UnRead == true)//set isRead
                        {
                            newMessage.IsRead = false;
                        }
                        else
                        {
                            newMessage.IsRead = true;
                        }
                        // DateTime.MinValue means no received time. When one is set, it is stored
                        // as the deferred delivery time, and the three MAPI time properties get it
                        // in UTC. ToUniversalTime treats a value of Unspecified kind as local
                        // time.
                        if (p_tempMail.ReceivedDateTime > System.DateTime.MinValue)
                        {
                            newMessage.DeferredDeliveryTime = p_tempMail.ReceivedDateTime;
                            newMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, p_tempMail.ReceivedDateTime.ToUniversalTime()));
                            newMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, p_tempMail.ReceivedDateTime.ToUniversalTime()));
                            newMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, p_tempMail.ReceivedDateTime.ToUniversalTime()));
                        }

                        // The sent time is handled the same way: it is stored as the deferred send
                        // time and written to the MAPI property in UTC, but only when it is later
                        // than MinValue.
                        if (p_tempMail.SentOn > System.DateTime.MinValue)
                        {
                            newMessage.DeferredSendTime = p_tempMail.SentOn;
                            newMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_SEND_TIME, p_tempMail.SentOn.ToUniversalTime()));
                        }

                        // This is required to enable follow up
                        if (p_tempMail.FlagRequest != null)
                        {
                            newMessage.FlagRequest = p_tempMail.FlagRequest;
                        }
                        // Zero and negative values are skipped. 1 maps to Complete, 2 to Flagged,
                        // and any value above 2 to NotFlagged.
                        if (p_tempMail.FlagStatus > 0)
                        {
                            switch (p_tempMail.FlagStatus)
                            {
                                case 1: //Flagged but completed
                                    newMessage.FlagStatus =
                                        Independentsoft.Exchange.FlagStatus.Complete;
                                    break;

                                case 2: //Pending
                                    newMessage.FlagStatus =
                                        Independentsoft.Exchange.FlagStatus.Flagged;
                                    break;

                                default:
                                    newMessage.FlagStatus =
                                        Independentsoft.Exchange.FlagStatus.NotFlagged;
                                    break;
                            }
                        }
                        // Icon codes 0 to 6 map to None, Purple, Orange, Green, Yellow, Blue and
                        // Red. Other codes leave the icon unset.
                        switch (p_tempMail.FlagIcon)
                        {
                            case 1:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Purple;
                                break;

                            case 2:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Orange;
                                break;

                            case 3:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Green;
                                break;

                            case 4:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Yellow;
                                break;

                            case 5:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Blue;
                                break;

                            case 6:
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Red;
                                break;

                            case 0: //No flag
                                newMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.None;
                                break;

                        }

                        if (p_tempMail.TransportMessageHeader != null && p_tempMail.TransportMessageHeader != "")
                        {
                            // Every '?' is removed from the header text, and the change is written
                            // back to the mail object before the text is split into CRLF lines.
                            if (p_tempMail.TransportMessageHeader.Contains("?"))
                            {
                                p_tempMail.TransportMessageHeader = p_tempMail.TransportMessageHeader.Replace("?", "");
                            }
                            string[] headerLines = p_tempMail.TransportMessageHeader.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string headerLine in headerLines)
                            {
                                // Each line is split at its first colon and the value keeps its
                                // leading space. For example, "X-Id: a:b" gives key "X-Id" and
                                // value " a:b". A line such as "X-Empty:" has an empty value and
                                // is skipped, and a line with no colon is ignored.
                                if (!string.IsNullOrEmpty(headerLine) && headerLine.Contains(":"))
                                {
                                    string key = headerLine.Substring(0, headerLine.IndexOf(':'));
                                    string value = headerLine.Substring(headerLine.IndexOf(':') + 1);

                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        newMessage.InternetMessageHeaders.Add(new InternetMessageHeader(key, value));
                                    }
                                }
                            }
                        }
                        
                        // A due-by date later than MinValue is copied to the flag complete time.
                        if (p_tempMail.FlagDueBy > System.DateTime.MinValue)
                        {
                            newMessage.FlagCompleteTime = p_tempMail.FlagDueBy;
                        }

                    }
                    catch (Exception ee)
                    {
                        // The message and the stack trace are logged as two separate entries, and
                        // the partly filled message is still returned.
                        m_objLogFile.LogError("EwsEngine", "convertGenericMessage", ee.Message);
                        m_objLogFile.LogError("EwsEngine", "convertGenericMessage", ee.StackTrace);
                    }
                }
                return newMessage;
            }

            // Adds the headers parsed from the given MIME based transport string to the message.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMessageHeader(ref Independentsoft.Exchange.Message f_tempMessage, String p_transpostString)
        {
            // MailManipulator parses the transport string into a map from header name to a list of
            // values. Each value becomes its own header on the message, so a repeated header name
            // adds several entries.
            MailManipulator objMailManipulator = new MailManipulator();
            Dictionary<String, ArrayList> mimeMessage = new Dictionary<String, ArrayList>();
            try
            {
                objMailManipulator.getInternetHeaderProps(p_transpostString, out mimeMessage, true);
                foreach (String key in mimeMessage.Keys)
                {
                    try
                    {
                        // Each header value is added in its own try block, so one header that is
                        // rejected does not stop the others. Those failures are not logged; only a
                        // failure while parsing reaches the outer log.
                        foreach (String value in mimeMessage[key])
                        {
                            //In case the header "key" contains special chars an exception is thrown;
                            //that header is skipped

                            try
                            {
                                f_tempMessage.InternetMessageHeaders.Add(new InternetMessageHeader(key, value));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "AddMessageHeader", ex.Message);
                m_objLogFile.LogError("EwsEngine", "AddMessageHeader", ex.StackTrace);
            }
        }

        

        // This is a helper method which will return the folder ID of current folder
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FolderId GetCurrentFolderID(FolderId parentId, String currentFoldName, bool f_bIsFolderCreated, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
			// Returns parentId when the service can load that folder. If the lookup throws, it
			// searches the whole tree below the message folder root for a matching name, and it
			// creates the folder under the root when none matches.
			FolderId currentFolderID = null;
			try
			{
				Independentsoft.Exchange.Folder m_folder = m_services.GetFolder(parentId);

				// If GetFolder returns null without throwing, the method returns null and
				// m_DestinationFolderID keeps its earlier value.
				if (m_folder != null)
				{
					m_DestinationFolderID = parentId;
					currentFolderID = parentId;
				}
			}
			catch (Exception)
			{
				// The name match is exact and case-sensitive, and the first match in the order the
				// search returns wins. Exceptions thrown by the search or by the create call
				// inside this catch are not handled here and reach the caller.
				FindFolderResponse findResults = m_services.FindFolder(StandardFolder.MsgFolderRoot, FolderQueryTraversal.Deep);
				for (int loop = 0; loop < findResults.Folders.Count; loop++)
				{
					if (currentFoldName == findResults.Folders[loop].DisplayName)
					{
						currentFolderID = findResults.Folders[loop].FolderId;
						m_DestinationFolderID = currentFolderID;
						break;
					}
				}

				// The new folder is created directly under the message folder root, whatever
				// parent was asked for. Its id becomes the current destination.
				if (currentFolderID == null)
				{
					currentFolderID = m_services.CreateFolder(currentFoldName, StandardFolder.MsgFolderRoot);
					m_DestinationFolderID = currentFolderID;
				}
			}

			return currentFolderID;
		}

        // This method adds folder while writing email with folder hierarchy and writes messages to appropriate folder.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Boolean AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
			// Returns true only when getFolder gives a folder. A null folder or any exception, for
			// example a null m_folderPath, returns false after logging.
			Boolean bReturn = false;
			Independentsoft.Exchange.Folder ewsFolder = null;

			string[] folders;
			
			try
			{
				// The retry counter is reset before each folder lookup.
				m_RetryCount = 1;

				ewsFolder = getFolder(p_objFolder);

				folders = p_objFolder.m_folderPath.Split(new string[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);

				if (ewsFolder != null)
				{
					// The cache key starts with one backslash and then adds a backslash before
					// each segment. For example, Inbox\Sub gives the key \\Inbox\Sub. Characters
					// from Path.GetInvalidPathChars in each segment are replaced with '_'.
					string fldPath = @"\";
					foreach (string fld in folders)
					{
						string safeName;
						safeName = fld;
						foreach (char c in Path.GetInvalidPathChars())
						{
							safeName = safeName.Replace(c, '_');
						}
						fldPath += @"\" + safeName;
					}

					// An existing key is not overwritten, so the first folder id cached for a path
					// is the one kept.
					if (!m_objFolderColl.ContainsKey(fldPath))
						m_objFolderColl.Add(fldPath, ewsFolder.FolderId);

					bReturn = true;
				}

			}
			catch (Exception ee)
			{
				m_objLogFile.LogError("EwsEngine", "AddFolder", ee.Message);
                m_objLogFile.LogError("EwsEngine", "AddFolder", ee.StackTrace);
			}

			return bReturn;
		}

    }//end of ewsEngine class

    #endregion
	}
