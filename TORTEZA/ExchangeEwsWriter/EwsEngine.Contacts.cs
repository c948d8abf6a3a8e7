/*
 * Converts a SysMessagingItems.ContactItem into an Independentsoft.Exchange Contact by copying
 * each source field that holds a value and skipping the rest. Most text fields go through the
 * shared regEx field before they are stored, replaced either with the shared replacement value or
 * with an empty string. The body is taken from HTML first, then RTF, then plain text. The RTF path
 * tries two HTML converters and, if both fail, falls back to plain text read through a WinForms
 * RichTextBox. Web addresses must parse as absolute URIs, numeric codes are mapped to library
 * enums, and midnight dates are moved forward a day. Any exception is logged through m_objLogFile
 * and the contact is returned as filled so far, and the WebPage field of the input object is
 * rewritten as a side effect.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using Independentsoft.Exchange;
using Logger;
using SysMessagingItems = TORTEZA.SysMessagingItems;

namespace TORTEZA.ExchangeEwsWriter
{
    partial class EwsEngine
    {
        #region "Contact Item"
        /// <summary>
        /// The result is never null: the Contact is created before the try block, so a failure part
        /// way through returns a contact holding only the fields copied before the exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Contact convertContactItemToEwsContact
            (SysMessagingItems.ContactItem f_sysContactItem)
        {
            // The contact starts with library defaults, and every field whose source is null or
            // empty keeps that default.
            Contact objEwsContact = new Contact();
            // objMailAddr is only a scratch holder: each address or name is written to it and then
            // read back into the contact, so it never itself reaches the contact.
            EmailAddress objMailAddr = new EmailAddress();
            // A single Flag instance is shared by the status step and the due-date step near the
            // end, so both settings end up on the same flag attached to the contact.
            Flag objFlag = new Flag();
            try
            {
                // The body sources are checked in a fixed order, HTML then RTF then plain Body,
                // and only the first match is used. Only null is tested here, so an empty HTMLBody
                // still takes this branch and yields an empty HTML body.
                if (f_sysContactItem.HTMLBody != null)
                {
                    // The HTML is passed through regEx with an empty string rather than the shared
                    // replacement value, unlike the address fields below.
                    objEwsContact.Body = new Body(regEx.Replace(f_sysContactItem.HTMLBody, ""), BodyType.HTML);
                }
                else if (f_sysContactItem.RTFBody != null)
                {
                    // The flag starts false, so if the first converter returns text, the second
                    // converter is skipped and the HTML is used as is.
                    bool boolConversionFailed = false;
                    MessagingHelper.MailManipulator objManipulator = new MessagingHelper.MailManipulator();
                    // This is the first converter, from MessagingHelper; a null or empty result
                    // sends control to the second converter below.
                    String sHTMLBody = objManipulator.Convert_RTF_to_HTML_UsingAspose(f_sysContactItem.RTFBody);
                    if (String.IsNullOrEmpty(sHTMLBody))
                    {
                        boolConversionFailed = false;
                        // The second converter reports failure through its out parameter, and that
                        // value replaces the false set just above.
                        sHTMLBody = ConvertRtfToHtml(f_sysContactItem.RTFBody, out boolConversionFailed);
                        // Even when the second converter reports success, an empty result is
                        // treated as a failure, so the plain-text fallback still runs.
                        if (String.IsNullOrEmpty(sHTMLBody))
                        {
                            boolConversionFailed = true;
                        }
                    }
                    // Both checks are needed. A converter could report success while returning
                    // nothing, or return text while flagging failure, and either case must go to
                    // the fallback.
                    if (!boolConversionFailed && !String.IsNullOrEmpty(sHTMLBody))
                    {
                        objEwsContact.Body = new Body(sHTMLBody, BodyType.HTML);
                    }
                    else
                    {
                        // The RichTextBox parses the RTF, and its Text property gives the content
                        // without formatting, which is stored as a Text body. If assigning Rtf
                        // throws, control jumps to the outer catch and the contact is returned
                        // without a body.
                        RichTextBox rtBox = new RichTextBox();
                        rtBox.Rtf = f_sysContactItem.RTFBody;

                        objEwsContact.Body = new Body(rtBox.Text, BodyType.Text);
                        rtBox.Dispose();
                    }
                }
                else if (f_sysContactItem.Body != null && f_sysContactItem.Body != "")
                {
                    // The plain-text branch uses the Body constructor without a BodyType, so the
                    // body type is whatever that overload chooses. The text is stripped with an
                    // empty string.
                    objEwsContact.Body = new Body(regEx.Replace(f_sysContactItem.Body, ""));
                }

                // Each address part below is copied first and then cleaned in place with regEx and
                // the shared replacement value. A null or empty source leaves the contact's own
                // value untouched.
                if (f_sysContactItem.BusinessAddress != null && f_sysContactItem.BusinessAddress != "")
                {

                    objEwsContact.BusinessAddress = f_sysContactItem.BusinessAddress;
                    objEwsContact.BusinessAddress = regEx.Replace(objEwsContact.BusinessAddress, replacement);
                }

                if (f_sysContactItem.BusinessAddressCity != null && f_sysContactItem.BusinessAddressCity != "")
                {

                    objEwsContact.BusinessAddressCity = f_sysContactItem.BusinessAddressCity;
                    objEwsContact.BusinessAddressCity = regEx.Replace(objEwsContact.BusinessAddressCity, replacement);
                }

                if (f_sysContactItem.BusinessAddressCountry != null && f_sysContactItem.BusinessAddressCountry != "")
                {

                    objEwsContact.BusinessAddressCountry = f_sysContactItem.BusinessAddressCountry;
                    objEwsContact.BusinessAddressCountry = regEx.Replace(objEwsContact.BusinessAddressCountry, replacement);
                }

                if (f_sysContactItem.BusinessAddressPostalCode != null && f_sysContactItem.BusinessAddressPostalCode != "")
                {

                    objEwsContact.BusinessAddressPostalCode = f_sysContactItem.BusinessAddressPostalCode;
                    objEwsContact.BusinessAddressPostalCode = regEx.Replace(objEwsContact.BusinessAddressPostalCode, replacement);
                }

                if (f_sysContactItem.BusinessAddressState != null && f_sysContactItem.BusinessAddressState != "")
                {

                    objEwsContact.BusinessAddressState = f_sysContactItem.BusinessAddressState;
                    objEwsContact.BusinessAddressState = regEx.Replace(objEwsContact.BusinessAddressState, replacement);
                }

                if (f_sysContactItem.BusinessAddressStreet != null && f_sysContactItem.BusinessAddressStreet != "")
                {

                    objEwsContact.BusinessAddressStreet = f_sysContactItem.BusinessAddressStreet;
                    objEwsContact.BusinessAddressStreet = regEx.Replace(objEwsContact.BusinessAddressStreet, replacement);
                }

                // The fax number is cleaned with regEx like the address parts, whereas the
                // telephone numbers further down are copied unchanged.
                if (f_sysContactItem.BusinessFaxNumber != null && f_sysContactItem.BusinessFaxNumber != "")
                {

                    objEwsContact.BusinessFax = f_sysContactItem.BusinessFaxNumber;
                    objEwsContact.BusinessFax = regEx.Replace(objEwsContact.BusinessFax, replacement);
                }

                // The business home page is cleaned before it is validated: all spaces are
                // removed, regEx is applied, and the result must parse as an absolute URI. A value
                // with spaces inside a well-formed address becomes valid once they are gone, while
                // a value with no scheme fails TryCreate.
                if (f_sysContactItem.BusinessHomePage != null && f_sysContactItem.BusinessHomePage != "")
                {
                    string strBusinessHomePage = f_sysContactItem.BusinessHomePage;
                    // The Contains check only avoids building a new string when there are no
                    // spaces; Replace alone would give the same result.
                    if (strBusinessHomePage.Contains(" "))
                    {
                        strBusinessHomePage = strBusinessHomePage.Replace(" ", "");
                    }
                    strBusinessHomePage = regEx.Replace(strBusinessHomePage, replacement);
                    Uri uriresult = null;
                    if (!Uri.TryCreate(strBusinessHomePage, UriKind.Absolute, out uriresult) || null == uriresult)
                    {
                        // An invalid address clears BusinessHomePage explicitly, and the log
                        // records the original, uncleaned input so the source value can be found.
                        objEwsContact.BusinessHomePage = null;
                        m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", "URL is not valid : " + f_sysContactItem.BusinessHomePage);
                        uriresult = null;
                    }
                    else
                    {
                        // Only the cleaned string is stored, never the Uri object, so any
                        // normalization that Uri parsing would apply is not carried over.
                        objEwsContact.BusinessHomePage = strBusinessHomePage;
                    }
                    strBusinessHomePage = null;
                }

                // Telephone numbers are copied as given, with no regEx cleaning and no format
                // check.
                if (f_sysContactItem.BusinessTelephoneNumber != null && f_sysContactItem.BusinessTelephoneNumber != "")
                {
                    objEwsContact.BusinessPhone = f_sysContactItem.BusinessTelephoneNumber;
                }
                if (f_sysContactItem.Business2TelephoneNumber != null && f_sysContactItem.Business2TelephoneNumber != "")
                {
                    objEwsContact.BusinessPhone2 = f_sysContactItem.Business2TelephoneNumber;
                }
                if (f_sysContactItem.CarTelephoneNumber != null && f_sysContactItem.CarTelephoneNumber != "")
                {
                    objEwsContact.CarPhone = f_sysContactItem.CarTelephoneNumber;
                }
                if (f_sysContactItem.CallbackTelephoneNumber != null && f_sysContactItem.CallbackTelephoneNumber != "")
                {
                    objEwsContact.CallbackPhone = f_sysContactItem.CallbackTelephoneNumber;
                }

                // Categories is one string separated by commas or semicolons. For example, "Work;
                // Friends,,VIP" splits into "Work", " Friends" and "VIP", because
                // RemoveEmptyEntries drops the empty piece between the two commas. A null value is
                // skipped, and an empty string yields no entries.
                if (f_sysContactItem.Categories != null)
                {
                    char[] delimiterChars = { ',', ';' };
                    string[] words = f_sysContactItem.Categories.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string word in words)
                    {
                        // Trimming comes after the split, so entries made only of spaces become
                        // empty here and are dropped by the check below; RemoveEmptyEntries alone
                        // would keep them.
                        string strCategory = word.Trim();
                        if (strCategory != "")
                        {
                            strCategory = regEx.Replace(strCategory, replacement);
                            // Categories is added to rather than replaced, so any categories the
                            // new Contact already holds stay in place.
                            objEwsContact.Categories.Add(strCategory);
                        }
                    }
                }

                // CompanyName takes priority, and the Companies list is used only when CompanyName
                // is null or empty.
                if (f_sysContactItem.CompanyName != null && f_sysContactItem.CompanyName != "")
                {
                    objEwsContact.CompanyName = f_sysContactItem.CompanyName;
                    objEwsContact.CompanyName = regEx.Replace(objEwsContact.CompanyName, replacement);
                }
                else if (f_sysContactItem.Companies != null && f_sysContactItem.Companies != "")
                {
                    string[] split = null;
                    char[] delimiterChars = { ';', ',' };
                    // The list is split only when it contains a semicolon, and then on both
                    // semicolons and commas. For example, "A;B,C" gives "A", "B" and "C", while
                    // "A, B" with no semicolon stays a single entry.
                    if (f_sysContactItem.Companies.Contains(";"))
                    {
                        split = f_sysContactItem.Companies.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        // In the single-entry case the text is cleaned here and then cleaned again
                        // in the loop below; split entries are not trimmed.
                        split = new string[] { regEx.Replace(f_sysContactItem.Companies, "") };
                    }

                    // Every entry is added to Companies, and CompanyName is overwritten on each
                    // pass. For "A;B,C", Companies receives all three entries and CompanyName ends
                    // as "C".
                    foreach (string s in split)
                    {
                        objEwsContact.Companies.Add(regEx.Replace(s, ""));
                        objEwsContact.CompanyName = regEx.Replace(s, "");
                    }
                }

                if (f_sysContactItem.Department != null && f_sysContactItem.Department != "")
                {
                    objEwsContact.Department = f_sysContactItem.Department;
                    objEwsContact.Department = regEx.Replace(objEwsContact.Department, replacement);

                }

                if (f_sysContactItem.HomeAddress != null && f_sysContactItem.HomeAddress != "")
                {
                    objEwsContact.HomeAddress = f_sysContactItem.HomeAddress;
                    objEwsContact.HomeAddress = regEx.Replace(objEwsContact.HomeAddress, replacement);
                }

                if (f_sysContactItem.HomeAddressCity != null && f_sysContactItem.HomeAddressCity != "")
                {
                    objEwsContact.HomeAddressCity = f_sysContactItem.HomeAddressCity;
                    objEwsContact.HomeAddressCity = regEx.Replace(objEwsContact.HomeAddressCity, replacement);
                }

                if (f_sysContactItem.HomeAddressCountry != null && f_sysContactItem.HomeAddressCountry != "")
                {
                    objEwsContact.HomeAddressCountry = f_sysContactItem.HomeAddressCountry;
                    objEwsContact.HomeAddressCountry = regEx.Replace(objEwsContact.HomeAddressCountry, replacement);
                }

                if (f_sysContactItem.HomeAddressPostalCode != null && f_sysContactItem.HomeAddressPostalCode != "")
                {
                    objEwsContact.HomeAddressPostalCode = f_sysContactItem.HomeAddressPostalCode;
                    objEwsContact.HomeAddressPostalCode = regEx.Replace(objEwsContact.HomeAddressPostalCode, replacement);
                }

                if (f_sysContactItem.HomeAddressState != null && f_sysContactItem.HomeAddressState != "")
                {
                    objEwsContact.HomeAddressState = f_sysContactItem.HomeAddressState;
                    objEwsContact.HomeAddressState = regEx.Replace(objEwsContact.HomeAddressState, replacement);
                }

                if (f_sysContactItem.HomeAddressStreet != null && f_sysContactItem.HomeAddressStreet != "")
                {
                    objEwsContact.HomeAddressStreet = f_sysContactItem.HomeAddressStreet;
                    objEwsContact.HomeAddressStreet = regEx.Replace(objEwsContact.HomeAddressStreet, replacement);
                }

                if (f_sysContactItem.HomeFaxNumber != null && f_sysContactItem.HomeFaxNumber != "")
                {
                    objEwsContact.HomeFax = f_sysContactItem.HomeFaxNumber;
                    objEwsContact.HomeFax = regEx.Replace(objEwsContact.HomeFax, replacement);
                }

                if (f_sysContactItem.HomeTelephoneNumber != null && f_sysContactItem.HomeTelephoneNumber != "")
                {
                    objEwsContact.HomePhone = f_sysContactItem.HomeTelephoneNumber;
                }
                if (f_sysContactItem.Home2TelephoneNumber != null && f_sysContactItem.Home2TelephoneNumber != "")
                {
                    objEwsContact.HomePhone2 = f_sysContactItem.Home2TelephoneNumber;
                }

                // Importance codes map 2 to High, 1 to Normal and 0 to Low; any other value sets
                // None rather than leaving the library default.
                if (f_sysContactItem.Importance != null)
                {
                    switch (f_sysContactItem.Importance)
                    {

                        case 2:
                            objEwsContact.Importance = Importance.High;
                            break;

                        case 1:
                            objEwsContact.Importance = Importance.Normal;
                            break;

                        case 0:
                            objEwsContact.Importance = Importance.Low;
                            break;
                        default:
                            objEwsContact.Importance = Importance.None;
                            break;
                    }
                }
                // The instant messenger address, job title and manager name are stripped with an
                // empty string instead of the shared replacement value.
                if (f_sysContactItem.IMAddress != null && f_sysContactItem.IMAddress != "")
                {
                    objEwsContact.InstantMessengerAddress1 = regEx.Replace(f_sysContactItem.IMAddress, "");
                }

                if (f_sysContactItem.JobTitle != null && f_sysContactItem.JobTitle != "")
                {
                    objEwsContact.JobTitle = regEx.Replace(f_sysContactItem.JobTitle, "");
                }
                if (f_sysContactItem.ManagerName != null && f_sysContactItem.ManagerName != "")
                {
                    objEwsContact.Manager = regEx.Replace(f_sysContactItem.ManagerName, "");
                }
                // The other-address parts follow the same copy-then-clean pattern as the business
                // and home addresses.
                if (f_sysContactItem.OtherAddress != null && f_sysContactItem.OtherAddress != "")
                {
                    objEwsContact.OtherAddress = f_sysContactItem.OtherAddress;
                    objEwsContact.OtherAddress = regEx.Replace(objEwsContact.OtherAddress, replacement);
                }

                if (f_sysContactItem.OtherAddressCity != null && f_sysContactItem.OtherAddressCity != "")
                {
                    objEwsContact.OtherAddressCity = f_sysContactItem.OtherAddressCity;
                    objEwsContact.OtherAddressCity = regEx.Replace(objEwsContact.OtherAddressCity, replacement);
                }

                if (f_sysContactItem.OtherAddressCountry != null && f_sysContactItem.OtherAddressCountry != "")
                {
                    objEwsContact.OtherAddressCountry = f_sysContactItem.OtherAddressCountry;
                    objEwsContact.OtherAddressCountry = regEx.Replace(objEwsContact.OtherAddressCountry, replacement);
                }

                if (f_sysContactItem.OtherAddressPostalCode != null && f_sysContactItem.OtherAddressPostalCode != "")
                {
                    objEwsContact.OtherAddressPostalCode = f_sysContactItem.OtherAddressPostalCode;
                    objEwsContact.OtherAddressPostalCode = regEx.Replace(objEwsContact.OtherAddressPostalCode, replacement);
                }

                if (f_sysContactItem.OtherAddressState != null && f_sysContactItem.OtherAddressState != "")
                {
                    objEwsContact.OtherAddressState = f_sysContactItem.OtherAddressState;
                    objEwsContact.OtherAddressState = regEx.Replace(objEwsContact.OtherAddressState, replacement);
                }

                if (f_sysContactItem.OtherAddressStreet != null && f_sysContactItem.OtherAddressStreet != "")
                {
                    objEwsContact.OtherAddressStreet = f_sysContactItem.OtherAddressStreet;
                    objEwsContact.OtherAddressStreet = regEx.Replace(objEwsContact.OtherAddressStreet, replacement);
                }

                if (f_sysContactItem.OtherFaxNumber != null && f_sysContactItem.OtherFaxNumber != "")
                {
                    objEwsContact.OtherFax = f_sysContactItem.OtherFaxNumber;
                    objEwsContact.OtherFax = regEx.Replace(objEwsContact.OtherFax, replacement);
                }

                // The other phone and pager numbers are copied without cleaning, like the other
                // telephone fields.
                if (f_sysContactItem.OtherTelephoneNumber != null && f_sysContactItem.OtherTelephoneNumber != "")
                {
                    objEwsContact.OtherPhone = f_sysContactItem.OtherTelephoneNumber;
                }
                if (f_sysContactItem.PagerNumber != null && f_sysContactItem.PagerNumber != "")
                {
                    objEwsContact.Pager = f_sysContactItem.PagerNumber;
                }


                // The name parts, file-as, office location and profession are each cleaned with
                // regEx and the shared replacement value.
                if (f_sysContactItem.FirstName != null && f_sysContactItem.FirstName != "")
                {
                    objEwsContact.GivenName = f_sysContactItem.FirstName;
                    objEwsContact.GivenName = regEx.Replace(objEwsContact.GivenName, replacement);
                }

                if (f_sysContactItem.LastName != null && f_sysContactItem.LastName != "")
                {
                    objEwsContact.Surname = f_sysContactItem.LastName;
                    objEwsContact.Surname = regEx.Replace(objEwsContact.Surname, replacement);
                }

                if (f_sysContactItem.MiddleName != null && f_sysContactItem.MiddleName != "")
                {
                    objEwsContact.MiddleName = f_sysContactItem.MiddleName;
                    objEwsContact.MiddleName = regEx.Replace(objEwsContact.MiddleName, replacement);
                }

                if (f_sysContactItem.NickName != null && f_sysContactItem.NickName != "")
                {
                    objEwsContact.Nickname = f_sysContactItem.NickName;
                    objEwsContact.Nickname = regEx.Replace(objEwsContact.Nickname, replacement);
                }

                if (f_sysContactItem.FileAs != null && f_sysContactItem.FileAs != "")
                {
                    objEwsContact.FileAs = f_sysContactItem.FileAs;
                    objEwsContact.FileAs = regEx.Replace(objEwsContact.FileAs, replacement);
                }

                if (f_sysContactItem.OfficeLocation != null && f_sysContactItem.OfficeLocation != "")
                {
                    objEwsContact.OfficeLocation = f_sysContactItem.OfficeLocation;
                    objEwsContact.OfficeLocation = regEx.Replace(objEwsContact.OfficeLocation, replacement);
                }

                if (f_sysContactItem.Profession != null && f_sysContactItem.Profession != "")
                {
                    objEwsContact.Profession = f_sysContactItem.Profession;
                    objEwsContact.Profession = regEx.Replace(objEwsContact.Profession, replacement);
                }

                if (f_sysContactItem.RadioTelephoneNumber != null && f_sysContactItem.RadioTelephoneNumber != "")
                {
                    objEwsContact.RadioPhone = f_sysContactItem.RadioTelephoneNumber;
                }

                // DateTime.MaxValue and DateTime.MinValue in the source mean no birthday, and the
                // contact then keeps its default.
                if (f_sysContactItem.Birthday != null)
                {
                    if (f_sysContactItem.Birthday != DateTime.MaxValue &&
                        f_sysContactItem.Birthday != DateTime.MinValue)
                    {
                        // A birthday whose time of day is exactly midnight is moved forward one
                        // day. For example, midnight on day D is stored as midnight on day D+1,
                        // while a value with any other time is stored unchanged.
                        if (f_sysContactItem.Birthday.TimeOfDay == DateTime.MinValue.TimeOfDay)
                        {
                            // The value is assigned first and then replaced with AddDays(1) on the
                            // stored copy; AddDays returns a new value, so the reassignment is
                            // required.
                            objEwsContact.Birthday = f_sysContactItem.Birthday;
                            objEwsContact.Birthday = objEwsContact.Birthday.AddDays(1);
                        }
                        else
                        {
                            objEwsContact.Birthday = f_sysContactItem.Birthday;
                        }
                    }

                }
                // The anniversary follows the same rules as the birthday: both sentinels are
                // skipped, and a midnight value moves forward one day.
                if (f_sysContactItem.Anniversary != null)
                {
                    if (f_sysContactItem.Anniversary != DateTime.MaxValue &&
                        f_sysContactItem.Anniversary != DateTime.MinValue)
                    {
                        if (f_sysContactItem.Anniversary.TimeOfDay == DateTime.MinValue.TimeOfDay)
                        {
                            objEwsContact.WeddingAnniversary = f_sysContactItem.Anniversary;
                            objEwsContact.WeddingAnniversary = objEwsContact.WeddingAnniversary.AddDays(1);
                        }
                        else
                        {
                            objEwsContact.WeddingAnniversary = f_sysContactItem.Anniversary;
                        }
                    }
                }

                // Email1Address is copied unchanged, while the Email2 and Email3 addresses below
                // are passed through regEx with an empty string.
                if (f_sysContactItem.Email1Address != null && f_sysContactItem.Email1Address != "")
                {
                    objMailAddr.Address = f_sysContactItem.Email1Address;
                    objEwsContact.Email1Address = objMailAddr.Address;
                }

                if (f_sysContactItem.Email1DisplayName != null && f_sysContactItem.Email1DisplayName != "")
                {
                    // The display name is stored twice, stripped with regEx in Email1DisplayName
                    // and raw in Email1DisplayAs.
                    objMailAddr.Name = f_sysContactItem.Email1DisplayName;
                    objEwsContact.Email1DisplayName = regEx.Replace(objMailAddr.Name, "");
                    objEwsContact.Email1DisplayAs = f_sysContactItem.Email1DisplayName;
                }

                // The address type string is copied as given, without checking it against any list
                // of known types.
                if (f_sysContactItem.Email1AddressType != null && f_sysContactItem.Email1AddressType != "")
                {
                    objEwsContact.Email1Type = f_sysContactItem.Email1AddressType;
                }

                // Because objMailAddr is reused, its Address and Name now hold the second
                // address's data, but only the contact fields are read afterwards.
                if (f_sysContactItem.Email2Address != null && f_sysContactItem.Email2Address != "")
                {
                    objMailAddr.Address = f_sysContactItem.Email2Address;
                    objEwsContact.Email2Address = regEx.Replace(objMailAddr.Address, "");
                }

                if (f_sysContactItem.Email2DisplayName != null && f_sysContactItem.Email2DisplayName != "")
                {
                    objMailAddr.Name = f_sysContactItem.Email2DisplayName;
                    objEwsContact.Email2DisplayName = regEx.Replace(objMailAddr.Name, "");
                    objEwsContact.Email2DisplayAs = f_sysContactItem.Email2DisplayName;
                }

                if (f_sysContactItem.Email2AddressType != null && f_sysContactItem.Email2AddressType != "")
                {
                    objEwsContact.Email2Type = f_sysContactItem.Email2AddressType;
                }

                // The third address, display name and type follow the same pattern as the second.
                if (f_sysContactItem.Email3Address != null && f_sysContactItem.Email3Address != "")
                {
                    objMailAddr.Address = f_sysContactItem.Email3Address;
                    objEwsContact.Email3Address = regEx.Replace(objMailAddr.Address, "");
                }

                if (f_sysContactItem.Email3DisplayName != null && f_sysContactItem.Email3DisplayName != "")
                {
                    objMailAddr.Name = f_sysContactItem.Email3DisplayName;
                    objEwsContact.Email3DisplayName = regEx.Replace(objMailAddr.Name, "");
                    objEwsContact.Email3DisplayAs = f_sysContactItem.Email3DisplayName;
                }

                if (f_sysContactItem.Email3AddressType != null && f_sysContactItem.Email3AddressType != "")
                {
                    objEwsContact.Email3Type = f_sysContactItem.Email3AddressType;
                }

                // The assistant name goes through the scratch object and is stripped with an empty
                // string; the assistant phone is copied unchanged.
                if (f_sysContactItem.AssistantName != null && f_sysContactItem.AssistantName != "")
                {
                    objMailAddr.Name = f_sysContactItem.AssistantName;
                    objEwsContact.AssistantName = regEx.Replace(objMailAddr.Name, "");
                }

                if (f_sysContactItem.AssistantTelephoneNumber != null && f_sysContactItem.AssistantTelephoneNumber != "")
                {
                    objEwsContact.AssistantPhone = f_sysContactItem.AssistantTelephoneNumber;
                }

                // Children is one source string and is added as a single entry, not split into
                // separate names.
                if (f_sysContactItem.Children != null && f_sysContactItem.Children != "")
                {
                    objEwsContact.Children.Add(f_sysContactItem.Children);
                }

                // Mailing address codes map 0 to None, 1 to Business and 2 to Home; any other
                // value becomes Other.
                if (f_sysContactItem.SelectedMailingAddress != null)
                {
                    switch (f_sysContactItem.SelectedMailingAddress)
                    {
                        case 0:
                           objEwsContact.SelectedMailingAddress = SelectedMailingAddress.None;
                            break;
                        case 1:
                            objEwsContact.SelectedMailingAddress = SelectedMailingAddress.Business;
                            break;
                        case 2:
                            objEwsContact.SelectedMailingAddress = SelectedMailingAddress.Home;
                            break;
                        default:
                            objEwsContact.SelectedMailingAddress = SelectedMailingAddress.Other;
                            break;
                    }
                }
                // The name suffix is stored in the contact's Generation field.
                if (!String.IsNullOrEmpty(f_sysContactItem.Suffix))
                {
                    objEwsContact.Generation = f_sysContactItem.Suffix;
                }

                // Pager is assigned from PagerNumber again under an equivalent null-or-empty test,
                // so the value matches the earlier assignment.
                if (!String.IsNullOrEmpty(f_sysContactItem.PagerNumber))
                {
                    objEwsContact.Pager = f_sysContactItem.PagerNumber;
                }

                // Gender codes 0, 1 and 2 are mapped; any other value matches no case and leaves
                // the contact's default gender.
                if (f_sysContactItem.Gender != null)
                {

                    switch (f_sysContactItem.Gender)
                    {
                        case 0:
                            objEwsContact.Gender = Gender.Unspecified;
                            break;
                        case 1:
                            objEwsContact.Gender = Gender.Male;
                            break;
                        case 2:
                            objEwsContact.Gender = Gender.Female;
                            break;
                    }
                }

                if (f_sysContactItem.MobileTelephoneNumber != null && f_sysContactItem.MobileTelephoneNumber != "")
                {
                    objEwsContact.MobilePhone = f_sysContactItem.MobileTelephoneNumber;
                }

                if (f_sysContactItem.PrimaryTelephoneNumber != null && f_sysContactItem.PrimaryTelephoneNumber != "")
                {
                    objEwsContact.PrimaryPhone = f_sysContactItem.PrimaryTelephoneNumber;
                }

                // Sensitivity codes 0 to 3 map to None, Personal, Private and Confidential; other
                // values leave the default.
                if (f_sysContactItem.Sensitivity != null)
                {
                    switch (f_sysContactItem.Sensitivity)
                    {
                        case 0:
                            objEwsContact.Sensitivity = Sensitivity.None;
                            break;

                        case 1:
                            objEwsContact.Sensitivity = Sensitivity.Personal;
                            break;

                        case 2:
                            objEwsContact.Sensitivity = Sensitivity.Private;
                            break;

                        case 3:
                            objEwsContact.Sensitivity = Sensitivity.Confidential;
                            break;
                    }
                }

                // The title, subject and spouse name use the copy-then-clean pattern with the
                // shared replacement value.
                if (f_sysContactItem.Title != null && f_sysContactItem.Title != "")
                {
                    objEwsContact.Title = f_sysContactItem.Title;
                    objEwsContact.Title = regEx.Replace(objEwsContact.Title, replacement);
                }

                if (f_sysContactItem.Subject != null && f_sysContactItem.Subject != "")
                {
                    objEwsContact.Subject = f_sysContactItem.Subject;
                    objEwsContact.Subject = regEx.Replace(objEwsContact.Subject, replacement);
                }

                if (f_sysContactItem.Spouse != null && f_sysContactItem.Spouse != "")
                {
                    objEwsContact.SpouseName = f_sysContactItem.Spouse;
                    objEwsContact.SpouseName = regEx.Replace(objEwsContact.SpouseName, replacement);
                }

                // WebPage is cleaned the same way as the business home page. Unlike that field, it
                // is modified in place on the input object, so the caller's item keeps the cleaned
                // value afterwards.
                if (f_sysContactItem.WebPage != null && f_sysContactItem.WebPage != "")
                {
                    if (f_sysContactItem.WebPage.Contains(" "))
                    {
                        f_sysContactItem.WebPage = f_sysContactItem.WebPage.Replace(" ", "");
                    }
                    f_sysContactItem.WebPage = regEx.Replace(f_sysContactItem.WebPage, replacement);
                    Uri uriresult = null;
                    // A valid WebPage overwrites the BusinessHomePage set earlier. An invalid one
                    // is logged in its cleaned form, and the earlier BusinessHomePage, or null,
                    // stays.
                    if (!Uri.TryCreate(f_sysContactItem.WebPage, UriKind.Absolute, out uriresult) || null == uriresult)
                    {
                        m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", "URL is not valid : " + f_sysContactItem.WebPage);
                        uriresult = null;
                    }
                    else
                    {
                        objEwsContact.BusinessHomePage = f_sysContactItem.WebPage;
                    }
                    // regEx is applied again to whichever BusinessHomePage value remains, either
                    // the earlier home page or the WebPage stored just above.
                    if (objEwsContact.BusinessHomePage != null && objEwsContact.BusinessHomePage != "")
                    {
                        objEwsContact.BusinessHomePage = regEx.Replace(objEwsContact.BusinessHomePage, replacement);
                    }
                }

                // Flag status codes map 1 to Complete and 2 to Flagged, and other positive values
                // to None. Zero or negative codes attach no flag at this step.
                if (f_sysContactItem.FlagStatus > 0)
                {//IF CONTACT ITEM HAS FLAG
                    switch (f_sysContactItem.FlagStatus)
                    {
                        case 1:
                            objFlag.Status = FlagStatus.Complete;
                            break;
                        case 2:
                            objFlag.Status = FlagStatus.Flagged;
                            break;
                        default:
                            objFlag.Status = FlagStatus.None;
                            break;
                    }
                    objEwsContact.Flag = objFlag;
                }
                // Any due date later than DateTime.MinValue is set on the same Flag instance, and
                // the flag is attached. That happens even when the status step was skipped, in
                // which case the flag keeps its default status.
                if (f_sysContactItem.FlagDueBy > DateTime.MinValue)
                {
                    objFlag.DueDate = f_sysContactItem.FlagDueBy;
                    objEwsContact.Flag = objFlag;
                }
            }
            catch (Exception e_Excep)
            {
                // The message and the stack trace are logged as two separate entries, and the
                // exception is not rethrown, so the caller receives the partially filled contact.
                m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", e_Excep.Message);
                m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", e_Excep.StackTrace);
            }
            finally
            {
                // Clearing these locals does not detach anything: a Flag already attached to the
                // contact is still referenced from it.
                if (null != objMailAddr)
                {
                    objMailAddr = null;
                }
                if (null != objFlag)
                {
                    objFlag = null;
                }
            }
            // The contact is returned from both the success path and the caught-exception path.
            return objEwsContact;
        }
        #endregion

    }
}
