/*
 * Presents the export-to-PST option dialogs (advanced settings, date filters for mail, calendar,
 * tasks and journal, and duplicate-contact fields) and keeps their choices in public fields on the
 * view passed to the constructor. Each public method follows the same order: create a fresh
 * dialog, prefill it from the view's saved state, show it modally, then copy the result back to
 * the view. If the option ends up off, the method unchecks the view control that opened it. The
 * view object is the only state the methods share, so calling a method again restores what was
 * chosen last time. Failures are logged through a static log4net logger, and AdvSettings also
 * shows the user an alert.
 */
using System;
using System.Windows.Forms;
using log4net;
using SysFramework.Tools;

namespace MailMigrationWizard.Presenter
{
    /// <summary>
    /// Holds no settings of its own; it reads and writes the fields of the ExportToPST view it is
    /// bound to.
    /// </summary>
    class ExportToPSTPresenter
    {
        /// <summary>
        /// Set once in the constructor and used as the prefix of every log message written here.
        /// </summary>
        string CLASS_NAME;
        /// <summary>
        /// Static, so one logger is shared by every instance of the presenter.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToPSTPresenter");
        /// <summary>
        /// The view whose public fields hold every option read and written by the methods below.
        /// </summary>
        MailMigrationWizard.View.ExportToPST m_objExportToPST;

        #region CTOR
        public ExportToPSTPresenter(MailMigrationWizard.View.ExportToPST p_objView)
        {
            CLASS_NAME = "ExportToPSTPresenter"; 
            m_objExportToPST = p_objView;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shows the advanced settings dialog and stores its choices on the view. If the dialog is
        /// not confirmed, only the m_ISAdvSettings flag is turned off; the other stored values stay
        /// on the view but are not restored next time, because ResetAdvSettingOptions runs only
        /// while the flag is set.
        /// </summary>
        public void AdvSettings()
        {
            // A new dialog is built on each call, so it starts from its own defaults until
            // ResetAdvSettingOptions copies the saved choices into it.
            AdvanceSettings objAdvSetting = new AdvanceSettings();
            try
            {
                // For a Domino mailbox the remove-encryption option is disabled before prefilling;
                // the reset below may still set its Checked state from the saved value.
                if (m_objExportToPST.m_IsDominoMailBoxSelected)
                {
                    objAdvSetting.chkBoxRemoveEncryption.Enabled = false;
                    objAdvSetting.lblRemoveEncryption.Enabled = false;            
                }
                ResetAdvSettingOptions(objAdvSetting);
                objAdvSetting.ShowDialog();
                if (objAdvSetting.ISAdvSettingsSelected)
                {
                    m_objExportToPST.m_ISAdvSettings = true;
                    m_objExportToPST.m_ISHTMLFormatting = objAdvSetting.chkBoxHTMLFormatting.Checked;
                    m_objExportToPST.m_ISInetHeader = objAdvSetting.chkBoxInetHeader.Checked;                    
                    m_objExportToPST.m_ISAllDocs = objAdvSetting.chkBoxAllDocuments.Checked;
                    m_objExportToPST.m_ISRemoveEncryption = objAdvSetting.chkBoxRemoveEncryption.Checked;
                    m_objExportToPST.m_ISDockLink = objAdvSetting.chkBoxDocklink.Checked; 
 
                    // When SMTP is unchecked, the format and domain are set to empty strings
                    // rather than left at their old values.
                    if (objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        m_objExportToPST.m_ISSetSMTP = objAdvSetting.chkBoxSetSMTP.Checked;
                        // If no format is selected, SelectedItem is null, ToString throws, and the
                        // catch below turns advanced settings off.
                        m_objExportToPST.m_StrSMTPFormat = objAdvSetting.cmbBoxSMTPFormat.SelectedItem.ToString();
                        m_objExportToPST.m_StrDomainName = objAdvSetting.txtBoxDomainName.Text;
                    }
                    else
                    {
                        m_objExportToPST.m_ISSetSMTP = false;
                        m_objExportToPST.m_StrSMTPFormat = "";
                        m_objExportToPST.m_StrDomainName = "";
                    }
                    // A non-empty path clears the contact dictionary and reloads it, so each
                    // confirmation replaces the previous CSV contents instead of merging into
                    // them.
                    if (!String.IsNullOrEmpty(objAdvSetting.txtBoxCSVFilePath.Text))
                    {
                        m_objExportToPST.m_StrCSVFilePath = objAdvSetting.txtBoxCSVFilePath.Text;
                        m_objExportToPST.m_ISAddCSV = true;
                        m_objExportToPST.CSVDictionary.Clear();
                        ReadCSVFile(m_objExportToPST.m_StrCSVFilePath);
                    }
                    else
                    {
                        m_objExportToPST.m_ISAddCSV = false;
                        m_objExportToPST.m_StrCSVFilePath = null;
                        m_objExportToPST.CSVDictionary.Clear();
                    }
                    // When mapping is on, the view takes the dialog's dictionary object itself.
                    // ResetAdvSettingOptions passed the view's dictionary to the dialog, so both
                    // may refer to one object.
                    if (objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        m_objExportToPST.m_ISFolderMapping = true;
                        m_objExportToPST.objMapFoldDictionary = objAdvSetting.objMapFoldDictionary;
                    }
                    else
                    {
                        m_objExportToPST.m_ISFolderMapping = false;
                        m_objExportToPST.objMapFoldDictionary.Clear();
                    }
                    // The include list is rebuilt from the grid each time. Null or empty cells are
                    // skipped and the rest are trimmed; for cells "Inbox ", null and "", the list
                    // becomes ["Inbox"]. A cell of spaces only passes the empty check and is added
                    // as "".
                    if (objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        m_objExportToPST.m_ISIncludeFoldList = true;
                        m_objExportToPST.m_IncludeFoldList.Clear();
                        foreach (DataGridViewRow item in objAdvSetting.dtGridVwIncdFold.Rows)
                        {
                            if (item.Cells["IncludeFolders"].Value != null)
                            {
                                if (!string.IsNullOrEmpty(item.Cells["IncludeFolders"].Value.ToString()))
                                {
                                    m_objExportToPST.m_IncludeFoldList.Add(item.Cells["IncludeFolders"].Value.ToString().Trim());
                                }
                            }
                        }
                    }
                    else
                    {
                        m_objExportToPST.m_ISIncludeFoldList = false;
                        m_objExportToPST.m_IncludeFoldList.Clear();
                    }
                }
                else
                {                   
                    m_objExportToPST.m_ISAdvSettings = false;
                }
                // Keeps the view's checkbox in step with the flag, so it is unchecked whenever
                // advanced settings end up off.
                if (!m_objExportToPST.m_ISAdvSettings)
                {
                    m_objExportToPST.chkAdvSettings.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure while applying, including a CSV file that cannot be opened, is
                // logged and shown to the user, and advanced settings are switched off as a whole.
                m_objLogFile.Error(CLASS_NAME + "->AdvSettings(): ", ex);
                SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.ADV_SETTINGS_NOT_APPLIED + ex.Message, Choice.OK, IconType.WARNING);
                m_objExportToPST.m_ISAdvSettings = false;
                m_objExportToPST.chkAdvSettings.Checked = false;
            }  
        }
        /// <summary>
        /// Loads key/value pairs from a comma-separated file into the view's contact dictionary.
        /// The first line is skipped as a heading. Each later line supplies its first two fields as
        /// key and value, so "a@x,b@y,z" adds a@x → b@y. Lines with fewer than two fields, or an
        /// empty first or second field, are skipped. A repeated key keeps its first value.
        /// </summary>
        private void ReadCSVFile(string p_StrCSVPath)
        {
            // The reader is opened outside the try, so a missing or locked file throws to the
            // caller (AdvSettings) instead of being logged here.
            System.IO.StreamReader sr = new System.IO.StreamReader(p_StrCSVPath);
            string strLine = sr.ReadLine();  //read headings
            strLine = sr.ReadLine();  // Read the 1st entry
            try
            {
                while (strLine != null)
                {
                    // A plain split with no quote handling, so a comma inside a quoted field also
                    // splits it.
                    string[] strTemp = strLine.Split(',');
                    if (strTemp.Length > 1 && !String.IsNullOrEmpty(strTemp[0]) && !String.IsNullOrEmpty(strTemp[1]))
                    {
                        if (!m_objExportToPST.CSVDictionary.ContainsKey(strTemp[0]))
                        {
                            m_objExportToPST.CSVDictionary.Add(strTemp[0], strTemp[1]);
                        }
                    }
                    strLine = sr.ReadLine();
                }
            }
            catch (Exception ex)
            {
                // A failure mid-file is only logged; entries added before it stay in the
                // dictionary.
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);

            }
            finally
            {
                // Runs whether or not reading failed, so the file handle is released in both
                // cases.
                sr.Close();
            }
        }
        /// <summary>
        /// Copies the view's saved advanced choices into a fresh dialog before it is shown. This
        /// happens only while m_ISAdvSettings is true; otherwise the dialog keeps its defaults.
        /// </summary>
        private void ResetAdvSettingOptions(AdvanceSettings p_objAdvSetting)
        {
            try
            {
                if (m_objExportToPST.m_ISAdvSettings)
                {
                    //HTML formatting
                    p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExportToPST.m_ISHTMLFormatting;
                    p_objAdvSetting.chkBoxInetHeader.Checked = m_objExportToPST.m_ISInetHeader;
                    p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExportToPST.m_ISRemoveEncryption;
                    p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExportToPST.m_ISAllDocs;
                    p_objAdvSetting.chkBoxDocklink.Checked = m_objExportToPST.m_ISDockLink;
                    //SMTP
                    p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExportToPST.m_ISSetSMTP;
                    if (p_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                        // The saved format string is assigned as the selected item, so it must
                        // match one of the combo box entries to show as selected.
                        p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExportToPST.m_StrSMTPFormat;
                        p_objAdvSetting.txtBoxDomainName.Text = m_objExportToPST.m_StrDomainName;
                    }
                    //Folder mapping
                    p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExportToPST.m_ISFolderMapping;
                    if (p_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        // Hands the view's dictionary object to the dialog, so edits made in the
                        // dialog act on that same object.
                        p_objAdvSetting.objMapFoldDictionary = m_objExportToPST.objMapFoldDictionary;
                        p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;
                        foreach (var folderPair in m_objExportToPST.objMapFoldDictionary)
                        {
                            p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(folderPair.Key, folderPair.Value);
                        }
                    }
                    //ADD External Contacts
                    p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExportToPST.m_StrCSVFilePath;
                    //Include Folder List
                    p_objAdvSetting.chkBoxIncldFold.Checked = m_objExportToPST.m_ISIncludeFoldList;
                    if (p_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        // The include grid is cleared before refilling, so saved names are not
                        // added twice to rows the dialog may already hold.
                        p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();
                        foreach (string strFolderName in m_objExportToPST.m_IncludeFoldList)
                        {
                            p_objAdvSetting.dtGridVwIncdFold.Rows.Add(strFolderName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged; the caller still shows the dialog with whatever was
                // filled in before the failure.
                m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
            }

        }
        /// <summary>
        /// Asks for a date range for mail. There are three outcomes. Applied with the date box
        /// checked: the filter is on and the range is stored. Applied but unchecked: the filter is
        /// off and the old dates are kept. Not applied: the filter is off and both dates are reset
        /// to DateTime.MinValue.
        /// </summary>
        public void SetMailFilter()
        {
            try
            {
                MailFilters objFilters = new MailFilters();
                // The pickers are prefilled only when a filter is active, so a first-time dialog
                // shows its own default dates.
                if (m_objExportToPST.m_ISEmailFilter)
                {
                    objFilters.chkBoxIncldDate.Checked = true;
                    objFilters.dtEmailFrom.Value = m_objExportToPST.EmailFrom;
                    objFilters.dtEmailTo.Value = m_objExportToPST.EmailTo;
                }
                objFilters.ShowDialog();
                if (objFilters.ISFilterApplied)
                {
                    if (objFilters.chkBoxIncldDate.Checked)
                    {
                        m_objExportToPST.m_ISEmailFilter = true;
                        // Reads the range from the dialog's EmailFrom and EmailTo properties,
                        // while the other filters read their date pickers directly.
                        m_objExportToPST.EmailFrom = objFilters.EmailFrom;
                        m_objExportToPST.EmailTo = objFilters.EmailTo;
                    }
                    else
                    {
                        m_objExportToPST.m_ISEmailFilter = false;
                    }
                }
                else
                {
                    m_objExportToPST.m_ISEmailFilter = false;
                    m_objExportToPST.EmailFrom = DateTime.MinValue;
                    m_objExportToPST.EmailTo = DateTime.MinValue;
                }
                // Unchecks the view's radio button whenever the mail filter ends up off, including
                // after a cancelled dialog.
                if (!m_objExportToPST.m_ISEmailFilter)
                {
                    m_objExportToPST.rdBtnMailFilters.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // The logged method name is the button handler's name rather than this method's.
                m_objLogFile.Error(CLASS_NAME + "->btnMailFilter_Click(): ", ex);
            }

        }
        /// <summary>
        /// Same flow as SetMailFilter, for calendar entries: prefill when active, show, then store
        /// or reset the CalFrom and CalTo range.
        /// </summary>
        public void SetCalFilter()
        {
            CalendarFilters objCalFilter = null;
            try
            {
                objCalFilter = new CalendarFilters();
                if (m_objExportToPST.m_ISCalFilter)
                {
                    objCalFilter.chkBoxIncldDate.Checked = true;
                    objCalFilter.dtFrom.Value = m_objExportToPST.CalFrom;
                    objCalFilter.dtTo.Value = m_objExportToPST.CalTo;
                }
                objCalFilter.ShowDialog();
                if (objCalFilter.ISFilterApplied)
                {
                    if (objCalFilter.chkBoxIncldDate.Checked)
                    {
                        m_objExportToPST.m_ISCalFilter = true;
                        m_objExportToPST.CalFrom = objCalFilter.dtFrom.Value;
                        m_objExportToPST.CalTo = objCalFilter.dtTo.Value;
                    }
                    else
                    {
                        m_objExportToPST.m_ISCalFilter = false;
                    }

                }
                else
                {
                    // A dialog that was not applied clears the filter and resets both dates to
                    // DateTime.MinValue.
                    m_objExportToPST.m_ISCalFilter = false;
                    m_objExportToPST.CalFrom = DateTime.MinValue;
                    m_objExportToPST.CalTo = DateTime.MinValue;
                }
                // Keeps the view's calendar radio button unchecked whenever no calendar filter is
                // in force.
                if (!m_objExportToPST.m_ISCalFilter)
                {
                    m_objExportToPST.rdBtnCalFilters.Checked = false;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnCalFilter_Click(): ", ex);
            }
        }
        /// <summary>
        /// Same flow as the mail and calendar filters, for tasks, storing the picker values in
        /// TaskFrom and TaskTo.
        /// </summary>
        public void SetTaskFilter()
        {                       
            try
            {
                TaskFilter objTaskFilter = new TaskFilter();
                if (m_objExportToPST.m_ISTaskFilter)
                {
                    objTaskFilter.chkIncldDate.Checked = true;
                    objTaskFilter.dtFrom.Value = m_objExportToPST.TaskFrom;
                    objTaskFilter.dtTo.Value = m_objExportToPST.TaskTo;
                }
                objTaskFilter.ShowDialog();
                if (objTaskFilter.ISFilterApplied)
                {
                    if (objTaskFilter.chkIncldDate.Checked)
                    {
                        m_objExportToPST.m_ISTaskFilter = true;
                        m_objExportToPST.TaskFrom = objTaskFilter.dtFrom.Value;
                        m_objExportToPST.TaskTo = objTaskFilter.dtTo.Value;
                    }
                    else
                    {
                        m_objExportToPST.m_ISTaskFilter = false;
                    }

                }
                else
                {
                    // Not applied: the task filter is turned off and both dates are reset to
                    // DateTime.MinValue.
                    m_objExportToPST.m_ISTaskFilter = false;
                    m_objExportToPST.TaskFrom = DateTime.MinValue;
                    m_objExportToPST.TaskTo = DateTime.MinValue;
                }
                if (!m_objExportToPST.m_ISTaskFilter)
                {
                    m_objExportToPST.rdBtnTaskFilters.Checked = false;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnTaskFilter_Click(): ", ex);
            }

        }
        /// <summary>
        /// Same flow as the other date filters, for journal entries, storing the range in
        /// JournalFrom and JournalTo.
        /// </summary>
        public void SetJournalFilter()
        {            
            try
            {
                JournalFilters objJourFilter = new JournalFilters();
                if (m_objExportToPST.m_ISJournalFilter)
                {
                    objJourFilter.chkIncldDate.Checked = true;
                    objJourFilter.dtFrom.Value = m_objExportToPST.JournalFrom;
                    objJourFilter.dtTo.Value = m_objExportToPST.JournalTo;
                }
                objJourFilter.ShowDialog();
                if (objJourFilter.ISFilterApplied)
                {
                    if (objJourFilter.chkIncldDate.Checked)
                    {
                        m_objExportToPST.m_ISJournalFilter = true;
                        m_objExportToPST.JournalFrom = objJourFilter.dtFrom.Value;
                        m_objExportToPST.JournalTo = objJourFilter.dtTo.Value;
                    }
                    else
                    {
                        m_objExportToPST.m_ISJournalFilter = false;
                    }

                }
                else
                {
                    // Not applied: the journal filter is turned off and both dates are reset to
                    // DateTime.MinValue.
                    m_objExportToPST.m_ISJournalFilter = false;
                    m_objExportToPST.JournalFrom = DateTime.MinValue;
                    m_objExportToPST.JournalTo = DateTime.MinValue;
                }
                if (!m_objExportToPST.m_ISJournalFilter)
                {
                    m_objExportToPST.rdBtnJournalFilters.Checked = false;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnJournalFilter_Click()", ex);

            }
        }
        /// <summary>
        /// Lets the user choose which contact fields decide that two contacts are duplicates, and
        /// stores the chosen field names on the view.
        /// </summary>
        public void SetContFilter()
        {            
            DupContactsFields objDupContactsFields = new DupContactsFields();
            try
            {
                // When a selection exists, three checkboxes are cleared first and the others keep
                // the dialog's defaults. Each saved name then checks its box, so a saved
                // "Email1Address" checks chkBoxMailAddr. Names that match no box are ignored.
                if (m_objExportToPST.m_ISDupContFields)
                {
                    objDupContactsFields.chkBoxFullName.Checked = false;
                    objDupContactsFields.chkBoxMailAddr.Checked = false;                    
                    objDupContactsFields.chkBoxMobileNo.Checked = false;
                
                    foreach (string strName in m_objExportToPST.m_objDupContFields)
                    {
                        if (strName == "FullName")
                        {
                            objDupContactsFields.chkBoxFullName.Checked = true;
                        }
                        if (strName == "Email1Address")
                        {
                            objDupContactsFields.chkBoxMailAddr.Checked = true;
                        }
                        if (strName == "MobileTelephoneNumber")
                        {
                            objDupContactsFields.chkBoxMobileNo.Checked = true;
                        }

                        if (strName == "JobTitle")
                        {
                            objDupContactsFields.chkBoxJobTitle.Checked = true;
                        }
                        if (strName == "BusinessAddress")
                        {
                            objDupContactsFields.chkBusinessAddr.Checked = true;
                        }
                        if (strName == "HomeTelephoneNumber")
                        {
                            objDupContactsFields.chkBoxHomePhNo.Checked = true;
                        }
                        if (strName == "Location")
                        {
                            objDupContactsFields.chkBoxLocation.Checked = true;
                        }
                        if (strName == "Categories")
                        {
                            objDupContactsFields.chkBoxCategories.Checked = true;
                        }
                        if (strName == "CompanyName")
                        {
                            objDupContactsFields.chkBoxCompany.Checked = true;
                        }
                        if (strName == "Birthday")
                        {
                            objDupContactsFields.chkBoxBirthDay.Checked = true;
                        }
                        if (strName == "BusinessFaxNumber")
                        {
                            objDupContactsFields.chkBoxBussinessFaxNo.Checked = true;
                        }
                        if (strName == "BusinessTelephoneNumber")
                        {
                            objDupContactsFields.chkBoxBussinessPhNo.Checked = true;
                        }
                    }
                }
                objDupContactsFields.ShowDialog();

                // Only an applied dialog replaces the saved list; the view takes the dialog's list
                // object itself.
                if (objDupContactsFields.ISFilterApplied)
                {

                    m_objExportToPST.m_ISDupContFields = true;
                    m_objExportToPST.m_objDupContFields = objDupContactsFields.m_objArrList;
                }
                // Runs whether or not the dialog was applied. An empty list, whether just chosen
                // or saved before, turns the option off and unchecks the view's exclude-duplicates
                // box.
                if (m_objExportToPST.m_objDupContFields.Count == 0)
                {
                    m_objExportToPST.m_ISDupContFields = false;
                    m_objExportToPST.chkBoxExcldDupContacts.Checked = false;
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged, so the view's duplicate-field settings stay as they were
                // before the failure.
                m_objLogFile.Error(CLASS_NAME + "->btnContFilter_Click(): ", ex);
            }
        }

        #endregion
    }
}
