using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using log4net;
using MailMigrationWizard.View;
using SysFramework.Tools;

namespace MailMigrationWizard.Presenter
{
    /// <summary>
    /// Fills the NSF source grid from file and folder pickers. Errors are logged and never rethrown
    /// to the view.
    /// </summary>
    class NSFSourcePresenter
    {
        
        string CLASS_NAME;
        public static ILog m_objLogFile = LogManager.GetLogger("NSFSourcePresenter");
        NSFSourceView m_objSourceView;
        /// <summary>
        /// Maps each full path to its file name without extension, with one entry per grid row; it
        /// also guards against adding a path twice.
        /// </summary>
        ListDictionary selectedNSF;
        #region Constructor
        public NSFSourcePresenter(NSFSourceView p_objView)
        {
            CLASS_NAME = "NSFSourcePresenter";
            selectedNSF = new ListDictionary();
            m_objSourceView = p_objView;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Method to Add Files
        /// </summary>
        internal void AddFiles()
        {
            bool isSelected = false;
            try
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.Multiselect = true;
                objDialog.DefaultExt = ".nsf";
                objDialog.Filter = ResourceFile.NSF_FILTER;

                if (objDialog.ShowDialog() != DialogResult.OK)
                    return;
                foreach (string filePath in objDialog.FileNames)
                {
                    // A duplicate is skipped while new paths are still added. One warning is shown
                    // after the loop, however many duplicates there were.
                    if (selectedNSF.Contains(filePath)) {
                        isSelected = true;                        
                    }
                    else
                    {
                        selectedNSF.Add(filePath, Path.GetFileNameWithoutExtension(filePath));
                        m_objSourceView.NSFGridView.Rows.Add(filePath);
                    }
                }
                if (isSelected)
                {
                    //alert
                    SysUtil.ShowAlert(MessageClass.strAppName, ResourceFile.NSF_FILE_ALREADY_ADDED, Choice.OK, IconType.WARNING);
                }                
                m_objSourceView.btnRemove.Enabled = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> AddFiles : ", ex);
                m_objLogFile.Error("Stack trace :" + ex.StackTrace);

            }
        }

        /// <summary>
        /// Method to Add Name.nsf files 
        /// </summary>
        internal void AddNamesFile()
        {
            try
            {
                OpenFileDialog objDialog = new OpenFileDialog();
                objDialog.Multiselect = false;
                objDialog.DefaultExt = ".nsf";
                objDialog.Filter = ResourceFile.NSF_FILTER;
                if (objDialog.ShowDialog() == DialogResult.OK)
                {
                    m_objSourceView.txtBoxNamesFilePath.Text = objDialog.FileName;
                    MessageClass.bIsNamesFilePathAdded = true;
                    MessageClass.strNamesFilePath = objDialog.FileName;
                }
                else
                {
                    // Cancelling clears the shared names-file selection, even if a file was chosen
                    // earlier.
                    MessageClass.bIsNamesFilePathAdded = false;
                    MessageClass.strNamesFilePath = "";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> AddNamesFile : ", ex);
                m_objLogFile.Error("Stack trace :" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Method to Add NSF files from folder
        /// </summary>
        internal void AddFolder()
        {
            try
            {
                FolderBrowserDialog objFolderDialog = new FolderBrowserDialog();
                objFolderDialog.ShowNewFolderButton = false;
                if (objFolderDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                // An OK result can still come with an empty path; treat it as a cancel.
                if (string.IsNullOrEmpty(objFolderDialog.SelectedPath))
                {
                    return;
                }
                string strSelectedFolder = objFolderDialog.SelectedPath;
                string strRootDrive = Path.GetPathRoot(strSelectedFolder);

                String[] allfiles = null;
                // A drive root is searched only at top level; any other folder is searched with
                // all its subfolders. If the search throws, for example on an unreadable
                // subfolder, nothing from that folder is added.
                if (strSelectedFolder.Equals(strRootDrive))
                {
                    allfiles = Directory.GetFiles(strSelectedFolder, "*.nsf", SearchOption.TopDirectoryOnly);
                }
                else
                {
                    allfiles = Directory.GetFiles(strSelectedFolder, "*.nsf", SearchOption.AllDirectories);
                }
                foreach (var file in allfiles)
                {
                    // Paths already in the list are skipped here without any warning.
                    if (!selectedNSF.Contains(file))
                    {
                        m_objSourceView.NSFGridView.Rows.Add(file);
                        selectedNSF.Add(file, Path.GetFileNameWithoutExtension(file));
                    }
                }
                m_objSourceView.btnRemove.Enabled = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnAddFolder()", ex);

            }
        }
        /// <summary>
        /// Method to Remove selected NSF file
        /// </summary>
        internal void RemoveFile()
        {
            try
            {
                // Copy the selected indices first, because removing rows changes both the row
                // indices and SelectedRows.
                ArrayList arrListRowIndex = new ArrayList();
                DataGridViewSelectedRowCollection objDataGridViewRows = m_objSourceView.NSFGridView.SelectedRows;
                for (int i=0;i<objDataGridViewRows.Count;i++)
                {
                    arrListRowIndex.Add(objDataGridViewRows[i].Index);
                }
                // Walk the rows backwards so each RemoveAt leaves the lower indices still to visit
                // unchanged.
                for (int i = m_objSourceView.NSFGridView.Rows.Count - 1; i >= 0; i--)
                {
                    DataGridViewRow row = m_objSourceView.NSFGridView.Rows[i];
                    if (arrListRowIndex.Contains(i))
                    {
                        // Column 0 holds the full path, which is the selectedNSF key, so the grid
                        // and the dictionary stay in step.
                        string key = row.Cells[0].Value as string;
                        selectedNSF.Remove(key);
                        m_objSourceView.NSFGridView.Rows.RemoveAt(i);
                        m_objSourceView.NSFGridView.Refresh();
                    }
                }
                m_objSourceView.NSFGridView.Refresh();
                // Once the last row is gone, Remove is disabled and the Domino server option is
                // unchecked.
                if (m_objSourceView.NSFGridView.Rows.Count == 0)
                {
                    m_objSourceView.btnRemove.Enabled = false;
                    m_objSourceView.RdBtnDominoServer.Checked = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> RemoveFile()", ex);

            }

        }     

        #endregion
    }

}
