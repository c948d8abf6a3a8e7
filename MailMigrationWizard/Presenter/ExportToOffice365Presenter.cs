/*
 * Runs the modal dialogs behind the Office 365 export screen (advanced settings, date filters for
 * mail, calendar, tasks and journal, and duplicate-contact fields) and keeps their choices in
 * public fields of the ExportToOffice365 view. Each public method follows the same cycle: it
 * builds a new dialog, fills it from the values already stored on the view, shows it modally, then
 * copies the result back or resets the stored values. When an option ends up off, the matching
 * checkbox or radio button on the view is unchecked so the screen matches the stored state.
 * ReadCSVFile is called only from AdvSettings and fills the view's CSVDictionary. Errors are
 * logged; only AdvSettings also shows an alert.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using log4net;
using MailMigrationWizard.View;
using SysFramework.Tools;

namespace MailMigrationWizard.Presenter
{
    class ExportToOffice365Presenter
    {
        #region Data Members
        /// <summary>
        /// Set once in the constructor and used only as the prefix of log messages.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// Static, so one logger is shared by every presenter instance.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToOffice365Presenter");
        /// <summary>
        /// The view whose public fields hold every chosen option; all methods read and write it, so
        /// it must be the non-null view passed to the constructor.
        /// </summary>
        public ExportToOffice365 m_objExpToOffice365;

        #endregion
        #region Constructor
        public ExportToOffice365Presenter(MailMigrationWizard.View.ExportToOffice365 p_objView)
        {
            CLASS_NAME = "ExportToOffice365Presenter";
            m_objExpToOffice365 = p_objView;
        }
        #endregion

        #region Function Defenition

        /// <summary>
        /// Each call creates a fresh AdvanceSettings dialog, so nothing carries over between calls
        /// except what ResetAdvSettingOptions copies in from the view. When the dialog reports no
        /// selection, only m_ISAdvSettings is cleared and the previously stored option values stay
        /// on the view.
        /// </summary>
        public void AdvSettings()
        {
            AdvanceSettings m_objAdvSetting = new AdvanceSettings();
            try
            {
                // Disabling happens before the reset, so a previously stored encryption choice can
                // still be written into the checkbox even though the user cannot change it.
                if (m_objExpToOffice365.m_IsDominoMailBoxSelected)
                {
                    m_objAdvSetting.chkBoxRemoveEncryption.Enabled = false;
                    m_objAdvSetting.lblRemoveEncryption.Enabled = false;
                }

                // Must run before ShowDialog so the dialog opens showing the choices made last
                // time rather than its defaults.
                ResetAdvSettingOptions(m_objAdvSetting);
                m_objAdvSetting.ShowDialog();

                if (m_objAdvSetting.ISAdvSettingsSelected)
                {
                    m_objExpToOffice365.m_ISAdvSettings = true;
                    m_objExpToOffice365.m_ISHTMLFormatting = m_objAdvSetting.chkBoxHTMLFormatting.Checked;
                    m_objExpToOffice365.m_ISInetHeader = m_objAdvSetting.chkBoxInetHeader.Checked;
                    m_objExpToOffice365.m_ISAllDocs = m_objAdvSetting.chkBoxAllDocuments.Checked;
                    m_objExpToOffice365.m_ISRemoveEncryption = m_objAdvSetting.chkBoxRemoveEncryption.Checked;
                    m_objExpToOffice365.m_ISDockLink = m_objAdvSetting.chkBoxDocklink.Checked;

                    // SMTP format and domain are stored only with the checkbox on; otherwise both
                    // become empty strings. If no format is selected, SelectedItem is null,
                    // ToString throws, and the outer catch turns advanced settings off.
                    if (m_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        m_objExpToOffice365.m_ISSetSMTP = m_objAdvSetting.chkBoxSetSMTP.Checked;
                        m_objExpToOffice365.m_StrSMTPFormat = m_objAdvSetting.cmbBoxSMTPFormat.SelectedItem.ToString();
                        m_objExpToOffice365.m_StrDomainName = m_objAdvSetting.txtBoxDomainName.Text;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISSetSMTP = false;
                        m_objExpToOffice365.m_StrSMTPFormat = "";
                        m_objExpToOffice365.m_StrDomainName = "";
                    }

                    // The dictionary is cleared before every read, so confirming the dialog
                    // replaces the mapping with the file's current contents instead of merging.
                    // Because the file is read again on every confirm, edits made to it between
                    // dialogs are picked up.
                    if (!string.IsNullOrEmpty(m_objAdvSetting.txtBoxCSVFilePath.Text))
                    {
                        m_objExpToOffice365.m_StrCSVFilePath = m_objAdvSetting.txtBoxCSVFilePath.Text;
                        m_objExpToOffice365.m_ISAddCSV = true;
                        m_objExpToOffice365.CSVDictionary.Clear();
                        ReadCSVFile(m_objExpToOffice365.m_StrCSVFilePath);
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISAddCSV = false;
                        m_objExpToOffice365.m_StrCSVFilePath = null;
                        m_objExpToOffice365.CSVDictionary.Clear();
                    }
                    
                    // With mapping off, the view's stored dictionary is emptied rather than left
                    // with stale entries.
                    if (m_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        m_objExpToOffice365.m_ISFolderMapping = true;
                        m_objExpToOffice365.objMapFoldDictionary = m_objAdvSetting.objMapFoldDictionary;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISFolderMapping = false;
                        m_objExpToOffice365.objMapFoldDictionary.Clear();
                    }

                    // The list is rebuilt from scratch on each confirm. Rows whose cell is null,
                    // such as the grid's blank new-row line, or empty are skipped. The emptiness
                    // test runs before Trim, so a cell holding only spaces is added as an empty
                    // string.
                    if (m_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        m_objExpToOffice365.m_ISIncludeFoldList = true;
                        m_objExpToOffice365.m_IncludeFoldList.Clear();

                        foreach (DataGridViewRow objGridVwRow in m_objAdvSetting.dtGridVwIncdFold.Rows)
                        {
                            if (objGridVwRow.Cells["IncludeFolders"].Value != null && 
                                !string.IsNullOrEmpty(objGridVwRow.Cells["IncludeFolders"].Value.ToString()))
                            {                                
                                m_objExpToOffice365.m_IncludeFoldList.Add( objGridVwRow.Cells["IncludeFolders"].Value.ToString().Trim());
                            }
                        }
                    }
                    else
                    {                        
                        m_objExpToOffice365.m_ISIncludeFoldList = false;
                        m_objExpToOffice365.m_IncludeFoldList.Clear();
                    }
                }
                else
                {
                    m_objExpToOffice365.m_ISAdvSettings = false;
                }

                // Keeps the view's checkbox in step with the flag, both after a cancel and after a
                // confirm that left the flag false.
                if (m_objExpToOffice365.m_ISAdvSettings == false)
                {
                    m_objExpToOffice365.chkAdvOptions.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AdvSettings(): ", ex);
                SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.ADV_SETTINGS_NOT_APPLIED + ex.Message, Choice.OK, IconType.WARNING);
                m_objExpToOffice365.m_ISAdvSettings = false;
                m_objExpToOffice365.chkAdvOptions.Checked = false;
            }
        }

        /// <summary>
        /// Function to Read CSV File
        /// </summary>
        /// <param name="p_StrCSVPath"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadCSVFile(string p_StrCSVPath)
        {
            #region Declarations
            // The reader is opened before the try, so a missing or unreadable file throws back
            // into AdvSettings and its catch turns advanced settings off. The first ReadLine is
            // discarded as a header; the second gives the first data row, which is null for a file
            // with only a header.
            StreamReader m_ObjStrmReader = new StreamReader(p_StrCSVPath);
            string m_StrLine = m_ObjStrmReader.ReadLine();
            m_StrLine = m_ObjStrmReader.ReadLine();
            #endregion

            try
            {
                while (m_StrLine != null)
                {
                    #region Read CSV File content line by line
                    // A plain comma split with no quote handling: a line "a1,b1,c1" yields key a1
                    // and value b1, and any further columns are ignored. Lines with fewer than two
                    // fields, or with an empty first or second field, are skipped.
                    string[] m_StrArrLine = m_StrLine.Split(',');
                    // On a repeated key the first occurrence wins and later lines with that key
                    // are ignored.
                    if (m_StrArrLine.Length > 1 && !string.IsNullOrEmpty(m_StrArrLine[0]) && !string.IsNullOrEmpty(m_StrArrLine[1]) && !m_objExpToOffice365.CSVDictionary.ContainsKey(m_StrArrLine[0]))
                    {
                            m_objExpToOffice365.CSVDictionary.Add(m_StrArrLine[0], m_StrArrLine[1]);
                    }
                    #endregion

                    #region Get next line
                    m_StrLine = m_ObjStrmReader.ReadLine();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the caller is not told; entries added before the
                // failure stay in the dictionary.
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the file is released either way.
                m_ObjStrmReader.Close();
            }
        }


        /// <summary>
        /// Function to Reset Advance Settings Options
        /// </summary>
        /// <param name="p_objAdvSetting"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetAdvSettingOptions(AdvanceSettings p_objAdvSetting)
        {
            try
            {
                // Only restores values when advanced settings were previously confirmed; otherwise
                // the dialog opens with its own defaults.
                if (m_objExpToOffice365.m_ISAdvSettings)
                {
                    p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExpToOffice365.m_ISHTMLFormatting;
                    p_objAdvSetting.chkBoxInetHeader.Checked = m_objExpToOffice365.m_ISInetHeader;
                    p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExpToOffice365.m_ISRemoveEncryption;
                    p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExpToOffice365.m_ISAllDocs;
                    p_objAdvSetting.chkBoxDocklink.Checked = m_objExpToOffice365.m_ISDockLink;

                    p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExpToOffice365.m_ISSetSMTP;
                    // Format and domain are restored only with SMTP on, matching AdvSettings,
                    // which stores empty strings when it is off.
                    if (p_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExpToOffice365.m_StrSMTPFormat;
                        p_objAdvSetting.txtBoxDomainName.Text = m_objExpToOffice365.m_StrDomainName;
                    }

                    p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExpToOffice365.m_ISFolderMapping;
                    // Rows are added without clearing the grid first, which relies on the dialog
                    // being newly created by AdvSettings.
                    if (p_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        p_objAdvSetting.objMapFoldDictionary = m_objExpToOffice365.objMapFoldDictionary;
                        p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;
                        foreach (KeyValuePair<string, string> item in m_objExpToOffice365.objMapFoldDictionary)
                        {
                            p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(item.Key, item.Value);
                        }
                    }

                    // Restored whether or not a CSV was chosen; a null path leaves the textbox
                    // empty, and AdvSettings then treats the empty text as no CSV.
                    p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExpToOffice365.m_StrCSVFilePath;

                    p_objAdvSetting.chkBoxIncldFold.Checked = m_objExpToOffice365.m_ISIncludeFoldList;
                    if (p_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        // Cleared before filling, so the stored list replaces whatever rows the
                        // new dialog starts with.
                        p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();

                        foreach (string strIncFolder in m_objExpToOffice365.m_IncludeFoldList)
                        {
                            p_objAdvSetting.dtGridVwIncdFold.Rows.Add(strIncFolder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged; AdvSettings still shows the dialog with whatever was restored
                // before the failure.
                m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
            }
        }

        /// <summary>
        /// Same cycle as the other filter methods, but it reads the confirmed range from the form's
        /// EmailFrom and EmailTo properties rather than from its date pickers.
        /// </summary>
        public void SetMailFilter()
        {
            try
            {
                MailFilters frmMailFilters = new MailFilters();
                // Prefills the dates only when a filter is active; otherwise the pickers keep the
                // form's defaults.
                if (m_objExpToOffice365.m_ISEmailFilter)
                {
                    frmMailFilters.chkBoxIncldDate.Checked = true;
                    frmMailFilters.dtEmailFrom.Value = m_objExpToOffice365.EmailFrom;
                    frmMailFilters.dtEmailTo.Value = m_objExpToOffice365.EmailTo;
                }

                frmMailFilters.ShowDialog();

                // Confirmed with the date box unchecked turns the filter off but keeps the old
                // dates. Closing without confirming also turns it off and resets both dates to
                // DateTime.MinValue, so cancelling removes an existing filter.
                if (frmMailFilters.ISFilterApplied)
                {
                    if (frmMailFilters.chkBoxIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISEmailFilter = true;
                        m_objExpToOffice365.EmailFrom = frmMailFilters.EmailFrom;
                        m_objExpToOffice365.EmailTo = frmMailFilters.EmailTo;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISEmailFilter = false;
                    }
                }
                else
                {
                    m_objExpToOffice365.m_ISEmailFilter = false;
                    m_objExpToOffice365.EmailFrom = DateTime.MinValue;
                    m_objExpToOffice365.EmailTo = DateTime.MinValue;
                }

                // Unchecks the view's radio button whenever the filter ends off, whichever branch
                // turned it off.
                if (m_objExpToOffice365.m_ISEmailFilter == false)
                {
                    m_objExpToOffice365.rdBtnMailFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // The log tag names a click handler rather than this method, so searches of the
                // log must use that tag.
                m_objLogFile.Error(CLASS_NAME + "->btnMailFilter_Click(): ", ex);
            }
        }

        /// <summary>
        /// Same cycle as SetMailFilter, but the range comes straight from the form's dtFrom and
        /// dtTo pickers.
        /// </summary>
        public void SetCalFilter()
        {
            CalendarFilters frmCalendarFilters = null;

            try
            {
                frmCalendarFilters = new CalendarFilters();

                if (m_objExpToOffice365.m_ISCalFilter)
                {
                    frmCalendarFilters.chkBoxIncldDate.Checked = true;
                    frmCalendarFilters.dtFrom.Value = m_objExpToOffice365.CalFrom;
                    frmCalendarFilters.dtTo.Value = m_objExpToOffice365.CalTo;
                }

                frmCalendarFilters.ShowDialog();

                // Cancelling clears the calendar filter and sets both dates to DateTime.MinValue;
                // confirming with the date box unchecked clears the flag but keeps the previous
                // dates.
                if (frmCalendarFilters.ISFilterApplied)
                {
                    if (frmCalendarFilters.chkBoxIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISCalFilter = true;
                        m_objExpToOffice365.CalFrom = frmCalendarFilters.dtFrom.Value;
                        m_objExpToOffice365.CalTo = frmCalendarFilters.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISCalFilter = false;
                    }
                }
                else
                {
                    m_objExpToOffice365.m_ISCalFilter = false;
                    m_objExpToOffice365.CalFrom = DateTime.MinValue;
                    m_objExpToOffice365.CalTo = DateTime.MinValue;
                }
                // Keeps the view's calendar radio button in step with the stored flag.
                if (m_objExpToOffice365.m_ISCalFilter == false)
                {
                    m_objExpToOffice365.rdBtnCalFilters.Checked = false;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnCalFilter_Click(): ", ex);
            }
        }

        /// <summary>
        /// Same cycle as SetCalFilter, applied to the task filter fields and the task radio button.
        /// </summary>
        public void SetTaskFilter()
        {
            try
            {
                TaskFilter frmTaskFIlter = new TaskFilter();
                if (m_objExpToOffice365.m_ISTaskFilter)
                {
                    frmTaskFIlter.chkIncldDate.Checked = true;
                    frmTaskFIlter.dtFrom.Value = m_objExpToOffice365.TaskFrom;
                    frmTaskFIlter.dtTo.Value = m_objExpToOffice365.TaskTo;
                }
                frmTaskFIlter.ShowDialog();

                // A cancel resets TaskFrom and TaskTo to DateTime.MinValue; an unchecked date box
                // on confirm keeps them.
                if (frmTaskFIlter.ISFilterApplied)
                {
                    if (frmTaskFIlter.chkIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISTaskFilter = true;
                        m_objExpToOffice365.TaskFrom = frmTaskFIlter.dtFrom.Value;
                        m_objExpToOffice365.TaskTo = frmTaskFIlter.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISTaskFilter = false;
                    }
                }
                else
                {
                    m_objExpToOffice365.m_ISTaskFilter = false;
                    m_objExpToOffice365.TaskFrom = DateTime.MinValue;
                    m_objExpToOffice365.TaskTo = DateTime.MinValue;
                }

                if (m_objExpToOffice365.m_ISTaskFilter == false)
                {
                    m_objExpToOffice365.rdBtnTaskFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnTaskFilter_Click(): ", ex);
            }
        }

        /// <summary>
        /// Same cycle as SetCalFilter, applied to the journal filter fields and the journal radio
        /// button.
        /// </summary>
        public void SetJournalFilter()
        {
            try
            {
                JournalFilters frmJournalFilters = new JournalFilters();
                if (m_objExpToOffice365.m_ISJournalFilter)
                {
                    frmJournalFilters.chkIncldDate.Checked = true;
                    frmJournalFilters.dtFrom.Value = m_objExpToOffice365.JournalFrom;
                    frmJournalFilters.dtTo.Value = m_objExpToOffice365.JournalTo;
                }

                frmJournalFilters.ShowDialog();

                // A cancel resets JournalFrom and JournalTo to DateTime.MinValue; an unchecked
                // date box on confirm keeps them.
                if (frmJournalFilters.ISFilterApplied)
                {
                    if (frmJournalFilters.chkIncldDate.Checked)
                    {
                        m_objExpToOffice365.m_ISJournalFilter = true;
                        m_objExpToOffice365.JournalFrom = frmJournalFilters.dtFrom.Value;
                        m_objExpToOffice365.JournalTo = frmJournalFilters.dtTo.Value;
                    }
                    else
                    {
                        m_objExpToOffice365.m_ISJournalFilter = false;
                    }
                }
                else
                {
                    m_objExpToOffice365.m_ISJournalFilter = false;
                    m_objExpToOffice365.JournalFrom = DateTime.MinValue;
                    m_objExpToOffice365.JournalTo = DateTime.MinValue;
                }

                if (m_objExpToOffice365.m_ISJournalFilter == false)
                {
                    m_objExpToOffice365.rdBtnJournalFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnJournalFilter_Click()", ex);
            }
        }

        /// <summary>
        /// Chooses which contact fields decide that two contacts are duplicates. The stored list of
        /// field-name strings is turned into checkbox states, and the dialog's list replaces it on
        /// confirm.
        /// </summary>
        public void SetContFilter()
        {
            DupContactsFields m_objDupContFilter = new DupContactsFields();
            try
            {
                if (m_objExpToOffice365.m_ISDupContFields)
                {
                    // Only these three boxes are unchecked explicitly; the others keep the new
                    // form's initial state and are then checked only if their name is in the list.
                    m_objDupContFilter.chkBoxFullName.Checked = false;
                    m_objDupContFilter.chkBoxMailAddr.Checked = false;
                    m_objDupContFilter.chkBoxMobileNo.Checked = false;
                    // Names must match exactly, case included; an unknown name is ignored. For
                    // example a stored list of "FullName" and "Birthday" checks chkBoxFullName and
                    // chkBoxBirthDay.
                    foreach (string item in m_objExpToOffice365.m_objDupContFields)
                    {
                        if (item == "FullName")
                        {
                            m_objDupContFilter.chkBoxFullName.Checked = true;
                        }
                        if (item == "Email1Address")
                        {
                            m_objDupContFilter.chkBoxMailAddr.Checked = true;
                        }
                        if (item == "MobileTelephoneNumber")
                        {
                            m_objDupContFilter.chkBoxMobileNo.Checked = true;
                        }
                        if (item == "JobTitle")
                        {
                            m_objDupContFilter.chkBoxJobTitle.Checked = true;
                        }
                        if (item == "BusinessAddress")
                        {
                            m_objDupContFilter.chkBusinessAddr.Checked = true;
                        }
                        if (item == "HomeTelephoneNumber")
                        {
                            m_objDupContFilter.chkBoxHomePhNo.Checked = true;
                        }
                        if (item == "Location")
                        {
                            m_objDupContFilter.chkBoxLocation.Checked = true;
                        }
                        if (item == "Categories")
                        {
                            m_objDupContFilter.chkBoxCategories.Checked = true;
                        }
                        if (item == "CompanyName")
                        {
                            m_objDupContFilter.chkBoxCompany.Checked = true;
                        }
                        if (item == "Birthday")
                        {
                            m_objDupContFilter.chkBoxBirthDay.Checked = true;
                        }
                        if (item == "BusinessFaxNumber")
                        {
                            m_objDupContFilter.chkBoxBussinessFaxNo.Checked = true;
                        }
                        if (item == "BusinessTelephoneNumber")
                        {
                            m_objDupContFilter.chkBoxBussinessPhNo.Checked = true;
                        }
                    }
                }

                m_objDupContFilter.ShowDialog();

                // A cancel leaves the stored list and flag unchanged, so an earlier choice
                // survives.
                if(m_objDupContFilter.ISFilterApplied)
                {
                    m_objExpToOffice365.m_ISDupContFields = true;
                    m_objExpToOffice365.m_objDupContFields = m_objDupContFilter.m_objArrList;                    
                }

                // An empty list, whether just confirmed or left from before, turns duplicate
                // exclusion off and unchecks the view's checkbox.
                if (m_objExpToOffice365.m_objDupContFields.Count == 0)
                {
                    m_objExpToOffice365.m_ISDupContFields = false;
                    m_objExpToOffice365.chkBoxExcldDupContacts.Checked = false;
                }

            }
            catch (Exception ex)
            {
                // Only logged; the stored fields keep whatever values they had when the exception
                // occurred.
                m_objLogFile.Error(CLASS_NAME + "->btnContFilter_Click(): ", ex);
            }
        }
        #endregion
    }
}
