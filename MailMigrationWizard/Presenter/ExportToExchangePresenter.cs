/*
 * Drives the advanced-settings dialog for an Exchange export and copies the user's choices into
 * the ExportToExchange view. AdvSettings disables the remove-encryption option for Domino
 * mailboxes and refills a new dialog with the view's previously accepted values through
 * ResetAdvSettingOptions. It then shows the dialog modally and, on OK, writes each option back to
 * the view, loading the optional CSV file into the view's CSVDictionary through ReadCSVFile. The
 * view is the shared state: the presenter reads and writes its public fields directly and keeps no
 * settings of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MailMigrationWizard.View;
using log4net;
using System.IO;
using SysFramework.Tools;

namespace MailMigrationWizard.Presenter
{
    class ExportToExchangePresenter
    {
        #region Private Member...

        private string CLASS_NAME;
        public static ILog m_objLogFile = LogManager.GetLogger("ExportToExchangePresenter");
        /// <summary>
        /// The view whose fields hold the accepted settings from one opening of the dialog to the
        /// next.
        /// </summary>
        private ExportToExchange m_objExchView;

        #endregion

        #region Constructor...


        /// <summary>
        /// Initializes view passed on the parameters.
        /// </summary>
        /// <param name="p_objExchView"></param>
        public ExportToExchangePresenter(ExportToExchange p_objExchView)
        {
            CLASS_NAME = "ExportToExchangePresenter";
            m_objExchView = p_objExchView;
        }

        #endregion

        #region Public Methods...

        /// <summary>
        /// This method is used for calling the window of
        /// advance settings option and user can do different
        /// setting.
        /// </summary>
        public void AdvSettings()
        {
            // A new dialog is built on every call, so earlier choices carry over only through the
            // view's fields and ResetAdvSettingOptions.
            AdvanceSettings objAdvSetting = new AdvanceSettings();
            try
            {
                // set remove encrption option disbaled for Domino 
                if (m_objExchView.m_IsDominoMailBoxSelected)
                {
                    objAdvSetting.chkBoxRemoveEncryption.Enabled = false;
                    objAdvSetting.lblRemoveEncryption.Enabled = false;

                }

                // Must run before ShowDialog so the dialog opens showing the values accepted last
                // time.
                ResetAdvSettingOptions(objAdvSetting);
                
                //Loading the Advance setting form.
                objAdvSetting.ShowDialog();



                //If user selects OK from the advance option then below
                //mentioned steps are perfomed for
                //setting the values or variable as per the users request.
                if (objAdvSetting.ISAdvSettingsSelected == true)
                {
                    // Values are copied only when the dialog reports OK; closing it any other way
                    // keeps the view's earlier values but switches advanced settings off.
                    m_objExchView.m_ISAdvSettings = true;
                    m_objExchView.m_ISHTMLFormatting = objAdvSetting.chkBoxHTMLFormatting.Checked;

                    m_objExchView.m_ISInetHeader = objAdvSetting.chkBoxInetHeader.Checked;
                    m_objExchView.m_ISAllDocs = objAdvSetting.chkBoxAllDocuments.Checked;
                    m_objExchView.m_ISRemoveEncryption = objAdvSetting.chkBoxRemoveEncryption.Checked;
                    m_objExchView.m_ISDockLink=objAdvSetting.chkBoxDocklink.Checked;
                    // SMTP format and domain are copied only when Set SMTP is checked; otherwise
                    // they are reset to empty strings so earlier values are not carried forward.
                    if (objAdvSetting.chkBoxSetSMTP.Checked == true)
                    {
                        m_objExchView.m_ISSetSMTP = objAdvSetting.chkBoxSetSMTP.Checked;
                        m_objExchView.m_StrSMTPFormat = objAdvSetting.cmbBoxSMTPFormat.SelectedItem.ToString();
                        m_objExchView.m_StrDomainName = objAdvSetting.txtBoxDomainName.Text;
                    }
                    else
                    {
                        m_objExchView.m_ISSetSMTP = false;
                        m_objExchView.m_StrSMTPFormat = "";
                        m_objExchView.m_StrDomainName = "";
                    }

                    //Setting the variable as per the user's requirements
                    //for adding the CSV file.
                    if (!string.IsNullOrEmpty(objAdvSetting.txtBoxCSVFilePath.Text))
                    {
                        // A non-empty path turns CSV use on; the dictionary is cleared before
                        // ReadCSVFile so entries from a previously chosen file do not remain.
                        m_objExchView.m_StrCSVFilePath = objAdvSetting.txtBoxCSVFilePath.Text;
                        m_objExchView.m_ISAddCSV = true;
                        m_objExchView.CSVDictionary.Clear();
                        ReadCSVFile(m_objExchView.m_StrCSVFilePath);
                    }
                    else
                    {
                        m_objExchView.m_ISAddCSV = false;
                        m_objExchView.m_StrCSVFilePath = null;
                        m_objExchView.CSVDictionary.Clear();
                    }

                    //Setting the variable as per the user's requirement
                    //for Mapping the folder.
                    if (objAdvSetting.chkBoxFolderMapping.Checked == true)
                    {
                        // With folder mapping on, the view takes the dialog's mapping object; with
                        // it off, the view's mapping is emptied.
                        m_objExchView.m_ISFolderMapping = true;
                        m_objExchView.objMapFoldDictionary = objAdvSetting.objMapFoldDictionary;
                    }
                    else
                    {
                        m_objExchView.m_ISFolderMapping = false;
                        m_objExchView.objMapFoldDictionary.Clear();
                    }

                    //Setting the variable as per the user's requirement
                    //for inlcude folder list.
                    if (objAdvSetting.chkBoxIncldFold.Checked == true)
                    {
                        // The include list is rebuilt from the grid on each accept; null or empty
                        // cells are skipped and the kept names are trimmed.
                        m_objExchView.m_ISIncludeFoldList = true;
                        m_objExchView.m_IncludeFoldList.Clear();
                        foreach (DataGridViewRow objDGRow in objAdvSetting.dtGridVwIncdFold.Rows)
                        {
                            // Only add the folder in the list if the value is not null
                            // Otherwise the modules will start considering it as a filter
                            if (objDGRow.Cells["IncludeFolders"].Value != null && !string.IsNullOrEmpty(objDGRow.Cells["IncludeFolders"].Value.ToString()))
                            {
                                m_objExchView.m_IncludeFoldList.Add(objDGRow.Cells["IncludeFolders"].Value.ToString().Trim());
                            }
                        }
                    }
                    else
                    {
                        m_objExchView.m_ISIncludeFoldList = false;
                        m_objExchView.m_IncludeFoldList.Clear();
                    }

                }
                else
                {
                    // Skip advance settingss
                    m_objExchView.m_ISAdvSettings = false;
                }

                // Unchecks the view's advanced-options box whenever advanced settings end up off,
                // so the checkbox matches the flag.
                if (m_objExchView.m_ISAdvSettings == false)
                {  
                    m_objExchView.chkAdvOptions.Checked = false;
                }

            }
            catch (Exception ex)
            {
                // Any exception raised while copying the settings ends here: it is logged, the
                // user is warned, and advanced settings are switched off along with their
                // checkbox.
                m_objLogFile.Error(CLASS_NAME + "->AdvSettings :" + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.ADV_SETTINGS_NOT_APPLIED + ex.Message, Choice.OK, IconType.WARNING);
                m_objExchView.m_ISAdvSettings = false;
                m_objExchView.chkAdvOptions.Checked = false;
            }
        }

        #endregion

        #region Private Methods....

        /// <summary>
        /// Read CSV file from selected path and add it
        /// in the dictionay
        /// </summary>
        /// <param name="p_StrCSVPath">path of the selected csv</param>
        private void ReadCSVFile(string p_StrCSVPath)
        {
            // The reader is opened before the try, so an exception from opening the file goes up
            // to AdvSettings, whose catch logs it and warns the user.
            StreamReader sr = new StreamReader(p_StrCSVPath);
            string line = sr.ReadLine();
            // The first line is read and discarded, so the file's first row is treated as a header
            // and never added.
            line = sr.ReadLine();
       
            try
            {
                while (line != null)
                {
                    // Each remaining line is split on commas; rows with fewer than two fields, an
                    // empty first or second field, or a first field already present are skipped,
                    // and extra columns are ignored. E.g. "user1,nick1" adds key user1 with value
                    // nick1, and a later "user1,other" is ignored.
                    string[] names = line.Split(',');
                    // <userName,NickName>
                    if (names.Length > 1
                        && !string.IsNullOrEmpty(names[0])
                        && !string.IsNullOrEmpty(names[1])
                        && !m_objExchView.CSVDictionary.ContainsKey(names[0]))
                    {
                        m_objExchView.CSVDictionary.Add(names[0],names[1]);
                    }
                    line = sr.ReadLine();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ReadCSVFile :" + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                
            }
            finally
            {
                // Closing in finally releases the file even when a read fails.
                sr.Close();
            }

        }

        /// <summary>
        /// It will populate the advance setting options if user
        /// select advance setting once and did not click ok button
        /// </summary>
        /// <param name="p_objAdvSetting"></param>
        private void ResetAdvSettingOptions(AdvanceSettings p_objAdvSetting)
        {
            try
            {
                // Nothing is restored unless advanced settings were accepted earlier, so the first
                // opening shows the dialog's own defaults.
                if (m_objExchView.m_ISAdvSettings)
                {

                    p_objAdvSetting.chkBoxHTMLFormatting.Checked = m_objExchView.m_ISHTMLFormatting;
                    p_objAdvSetting.chkBoxInetHeader.Checked = m_objExchView.m_ISInetHeader;
                    p_objAdvSetting.chkBoxRemoveEncryption.Checked = m_objExchView.m_ISRemoveEncryption;
                    p_objAdvSetting.chkBoxAllDocuments.Checked = m_objExchView.m_ISAllDocs;
                    p_objAdvSetting.chkBoxDocklink.Checked = m_objExchView.m_ISDockLink;
                   
                    p_objAdvSetting.chkBoxSetSMTP.Checked = m_objExchView.m_ISSetSMTP;
                    // Format and domain are restored only when Set SMTP was on.
                    if (p_objAdvSetting.chkBoxSetSMTP.Checked)
                    {
                      
                        p_objAdvSetting.cmbBoxSMTPFormat.SelectedItem = m_objExchView.m_StrSMTPFormat;
                        p_objAdvSetting.txtBoxDomainName.Text = m_objExchView.m_StrDomainName;
                        


                    }
                    p_objAdvSetting.chkBoxFolderMapping.Checked = m_objExchView.m_ISFolderMapping;
                    if (p_objAdvSetting.chkBoxFolderMapping.Checked)
                    {
                        //Adding the grid view for folder mapping
                        p_objAdvSetting.objMapFoldDictionary = m_objExchView.objMapFoldDictionary;
                        // The mapping grid is enabled and gets one row for each key and value pair
                        // in the view's dictionary.
                        p_objAdvSetting.dtGridViewFoldMapping.Enabled = true;

                        foreach (KeyValuePair<string, string> pair in m_objExchView.objMapFoldDictionary)
                        {
                            p_objAdvSetting.dtGridViewFoldMapping.Rows.Add(pair.Key, pair.Value);

                        }
                    }

                    


                    // Only the path text is restored; the file is read again only when the dialog
                    // is accepted.
                    p_objAdvSetting.txtBoxCSVFilePath.Text = m_objExchView.m_StrCSVFilePath;
                    p_objAdvSetting.chkBoxIncldFold.Checked = m_objExchView.m_ISIncludeFoldList;
                    if (p_objAdvSetting.chkBoxIncldFold.Checked)
                    {
                        // Rows are cleared before the saved folders are added, so the list is not
                        // shown twice.
                        p_objAdvSetting.dtGridVwIncdFold.Rows.Clear();
                        foreach (string key in m_objExchView.m_IncludeFoldList)
                        {
                            p_objAdvSetting.dtGridVwIncdFold.Rows.Add(key);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ResetAdvSettingOptions(): ", ex);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        #endregion
    }
}
