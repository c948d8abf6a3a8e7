using System;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Resources;

using TORTEZA.SysMessagingItems;
using System.Collections.Concurrent;
using System.Linq;

namespace MailMigrationWizard.Model
{
    /// <summary>
    /// Loads the NSF reader named in the encrypted description file and passes its events on
    /// through its own events.
    /// </summary>
    class MMReaderManager
    {
        #region Member Variable

        private string CLASS_NAME;

        //Variable defined for logging purpose of the application
        static public ILog m_objLogFile = LogManager.GetLogger("ReaderManager");
        /// <summary>
        /// Stays null until IntializeReader succeeds and is set back to null by ReleaseReader.
        /// StartScan and StopReader do nothing while it is null.
        /// </summary>
        private IReader2 m_Reader2Obj = null;
       
        #endregion
       
        #region Events
       
        public delegate void ItemFound(object p_obj);
        /// <summary>
        /// Defining the eveItemFound event
        /// </summary>
        public event ItemFound eveItemFound;


        public delegate void FolderFound(object p_obj);
        /// <summary>
        /// Defining the eveFolderFound event
        /// </summary>
        public event FolderFound eveFolderFound;


        /// <summary>
        /// Defining the eveUpdatePercentage event
        /// </summary>
        public delegate void UpdatePercentage(int p_iPercentatge);
       
        public event UpdatePercentage eveUpdatePercentage;
       
        public delegate void FolderCompletion(object p_obj);
       
        public event FolderCompletion eveFolderCompletion;
       
        #endregion Events
       
        #region Constructor
        public MMReaderManager()
        {
            CLASS_NAME = "ReaderManager";
        }

        #endregion Constructor
       
        #region Intialization Methods to consume ReaderManager methods to get Reader via Dll

        /// <summary>
        /// Returns true only when a reader was created and its events hooked. Every exception is
        /// logged and turns into false, so callers see no error details.
        /// </summary>
        internal bool IntializeReader(object[] p_ObjArr)
        {

            string METHOD_NAME = "IntializeReader";
            string sAssemblyFilePath = "";
            string readerClassName = "";
            string p_DllName = "";
            Boolean bRetVal = false;
            TORTEZA.ReaderManager.ReaderManager m_ReaderMgr = null;

            try
            {
                m_ReaderMgr = new TORTEZA.ReaderManager.ReaderManager();
               
                //GET DLL NAME AND CLASS NAME OF READER
                GetClassNameFromReaderXMLFile(out readerClassName, out p_DllName);
                // The reader DLL is resolved next to this assembly. When the XML has no matching
                // entry, the name is empty and the path is just the directory followed by a
                // backslash.
                sAssemblyFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + p_DllName;
                // p_ObjArr is passed to the reader as given. A reader that does not implement
                // IReader2 fails this cast, and the exception is caught below.
                m_Reader2Obj = (IReader2)m_ReaderMgr.GetReader(sAssemblyFilePath, readerClassName, p_ObjArr);
                
                
                  //Register for events
               if(m_Reader2Obj != null)
               {
                    // Events are hooked before true is returned, so nothing a later Scan raises is
                    // lost.
                    RegisterReaderEvents(m_Reader2Obj);
                    bRetVal = true;
               }
            }
            catch (Exception exp)
            {
                //Write into the error.log Specifing the method exception occured
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);

                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
            return bRetVal;
        }

        /// <summary>
        /// Method to consume StartScan() method of MailReader class.
        /// </summary>

        internal void StartScan(ScanParams p_objScanParams)
        {
            // Scan runs on the caller's thread; any exception it throws is logged and not
            // rethrown.
            string METHOD_NAME = "StartScan";
            try
            {
                if (m_Reader2Obj != null)
                    m_Reader2Obj.Scan(p_objScanParams);
                
            }
            catch(Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);
               
                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
               
            }

        }      
           
        /*******************************************************************************************
        * METHOD            :   GetLastErrorCode
        * DESCRIPTION       :   This function returns an empty error message and error code
        * ARGUMENTS         :   out string - ErrorMsg  : This specify the Last Error generated, 
                                out int    - ErrorCode : This specify the ErrorCode
        ********************************************************************************************/
        internal void GetLastErrorCode(out string ErrorMsg,out int ErrorCode)
        {
            // Always gives an empty message and 0, whatever the reader did.
            ErrorMsg = "";
            ErrorCode = 0;
        }

        /// <summary>
        /// method to consume StopProcess() method
        /// </summary>

        internal void StopReader()
        {
            string METHOD_NAME = "StopReader";
            try
            {
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj.StopProcess();
                }
            }
            catch(Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + exp.Message);

                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// Calls Reset on the reader. The inner catch logs only the message; the outer catch is
        /// reached only if that logging itself throws.
        /// </summary>
        internal void ResumeReader()
        {
            string METHOD_NAME = "ResumeReader";
            try
            {
                try
                {
                    m_Reader2Obj.Reset();
                }
                catch (Exception exp)
                {
                    m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);

                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Only drops the reference and calls nothing on the reader, so the events stay hooked to
        /// the old object.
        /// </summary>
        internal void ReleaseReader()
        {
            string METHOD_NAME = "ReleaseReader";

            try
            {
                 if (m_Reader2Obj != null)
                {
                    m_Reader2Obj = null;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);

                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        #endregion Consumer Methods to consume Public Methods/Functions of the ReaderManager

        #region Private Methods

        /*******************************************************************************************
        * METHOD             :       RegisterReaderEvents
        * DESCRIPTION        :       This method registers to the events of the Reader 
        * ARGUMENTS          :       IReader2 p_objReader - object
        * *****************************************************************************************/
        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            try
            {
                // Removing before adding keeps exactly one handler per event even if the same
                // reader is registered twice. Removing a handler that is not attached does
                // nothing.
                p_objReader.eGetMailbox -= new MailboxFound(p_objReader_eGetMailbox);
                p_objReader.eGetMailbox += new MailboxFound(p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);

                p_objReader.eGetMail -= new MailFound(p_objReader_eGetMail);
                p_objReader.eGetMail += new MailFound(p_objReader_eGetMail);

                p_objReader.eventTaskFound -= new TaskFound(p_objReader_eventTaskFound);
                p_objReader.eventTaskFound += new TaskFound(p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= new JournalFound(p_objReader_eventJournalFound);
                p_objReader.eventJournalFound += new JournalFound(p_objReader_eventJournalFound);

                //<---Distribution Group
                p_objReader.eventDistListFound -= new DistributionListFound(p_objReader_eventDistListFound);
                p_objReader.eventDistListFound += new DistributionListFound(p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= new ContactFound(p_objReader_eventContactFound);
                p_objReader.eventContactFound += new ContactFound(p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= new CalendarFound(p_objReader_eventCalendarFound);
                p_objReader.eventCalendarFound += new CalendarFound(p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);

                //GRT CALLLED WHEN FOLDER PROCESSING IS DONE
                p_objReader.eFolderItemsCompletion -= new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
                p_objReader.eFolderItemsCompletion += new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);
            }

            catch(Exception exp)
            {
                // An exception here leaves every event after the failing one unhooked.
                m_objLogFile.Error(CLASS_NAME + "->" + "RegisterReaderEvents: ", exp);
            }
        }

        #endregion Private Methods
        #region Events Functions to receive events from Reader Manager methods

        /// <summary>
        /// Mailbox events are received but not passed on.
        /// </summary>
        private void p_objReader_eGetMailbox(object p_obj)
        {
        }

        /// <summary>
        /// Method handles the eFolderItemsCompletion event from MailReader Class to convey the status of northing items in a folder  
        /// </summary>
        /// <param name="p_ClsFolderCompletion">object that has been converted</param>
        private void p_objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            // Passes on the completion of a folder's items; exceptions from subscribers are logged
            // here.
            string METHOD_NAME = "p_objReader_eFolderItemsCompletion";
            try
            {
                if (eveFolderCompletion != null)
                    eveFolderCompletion(p_ClsFolderCompletion);
               
            }
            catch(Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);

                //To get the stacktrace of the exception
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// Method handles the eGetPercentage event from MailReader Class
        /// </summary>
        /// <param name="p_iPercentatge">p_iPercentatge int value which has been converted</param>
        private void p_objReader_eGetPercentage(int p_iPercentatge)
        {
            // Subscriber exceptions are not caught here and go back to the reader.
            if (eveUpdatePercentage != null)
                eveUpdatePercentage(p_iPercentatge);
        }

        /// <summary>
        /// Method handles the eventCalendarFound event from NSFReader Class  
        /// </summary>
        /// <param name="p_objAppointment">AppointmentItem object that has been converted</param>
        private void p_objReader_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            // Every item kind goes out through the single eveItemFound event, so subscribers must
            // tell the kinds apart by type.
            if (eveItemFound != null)
                eveItemFound(p_objAppointment);
        }

        /// <summary>
        /// Method handles the eventContactFound event from NSFReader Class
        /// </summary>
        /// <param name="p_objContact">ContactItem object that has been converted</param>
        private void p_objReader_eventContactFound(ContactItem p_objContact)
        {
            // Subscriber exceptions from this relay and the other typed item relays go back to the
            // reader.
            if (eveItemFound != null)
                eveItemFound(p_objContact);
        }

        /// <summary>
        /// Method handles the eventDistListFound event from NSFReader Class  
        /// </summary>
        /// <param name="p_objDistList">DistListItem object that has been converted</param>
        private void p_objReader_eventDistListFound(DistListItem p_objDistList)
        {
            if (eveItemFound != null)
                eveItemFound(p_objDistList);
        }

        /// <summary>
        /// Method handles the eventJournalFound event from NSFReader Class  
        /// </summary>
        /// <param name="p_objJournal">JournalItem object that has been converted</param>
        private void p_objReader_eventJournalFound(JournalItem p_objJournal)
        {
            if (eveItemFound != null)
                eveItemFound(p_objJournal);
        }

        /// <summary>
        /// Method handles the eventTaskFound event from NSFReader Class  
        /// </summary>
        /// <param name="p_objTask">TaskItem object that has been converted</param>
        private void p_objReader_eventTaskFound(TaskItem p_objTask)
        {
            if (eveItemFound != null)
                eveItemFound(p_objTask);
        }

        /// <summary>
        /// Method handles the eGetMail event from NSFReader Class
        /// </summary>
        /// <param name="p_obj">object that has been converted</param>
        private void p_objReader_eGetMail(object p_obj)
        {
            // Only the mail relay catches subscriber exceptions, and it logs only the message.
            try
            {
                if (eveItemFound != null)
                    eveItemFound(p_obj);
            }
            catch(Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->p_objReader_eGetMail: " + exp.Message);
            }
        }

        /// <summary>
        /// Method handles the eGetFolder event from MailReader Class
        /// </summary>
        /// <param name="p_obj">folder object that has been found</param>
        private void p_objReader_eGetFolder(object p_obj)
        {
            // Folders are passed on as untyped objects, as the reader raises them.
            if (eveFolderFound != null)
                eveFolderFound(p_obj);
        }

        #endregion Events Functions to receive Events from Mailreader Manager methods

        #region Generic classes

        /// <summary>
        /// Both outputs stay empty when the file is missing, decrypts to nothing, has no matching
        /// element, or any step throws.
        /// </summary>
        private void GetClassNameFromReaderXMLFile(out string p_FactoryClassName,out string p_DllName)
        {
            string METHOD_NAME = "GetClassNameFromReaderXMLFile";
            p_FactoryClassName = "";
            p_DllName = "";
            FileProtection m_objFileLock = null;
            XmlDocument doc = null;
            try
            {
                // The file sits in the XML folder beside this assembly, under the name given on
                // the command line.
                string ReaderXmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\" + MessageClass.ReaderXmlFilePath;

                if (File.Exists(ReaderXmlPath))
                {
                    m_objFileLock = new FileProtection();

                    // The description file is stored encrypted and is only ever read as decrypted
                    // text.
                    string strXml = m_objFileLock.DecryptXMLFile(ReaderXmlPath);

                    if (!string.IsNullOrEmpty(strXml))
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(strXml);

                        XmlNodeList elemList = doc.GetElementsByTagName(MessageClass.ReaderXMLTagName);
                        foreach (XmlNode Node in elemList)
                        {
                            // An element matches only if it has Name, Dll and ClassName attributes
                            // and its Name equals the NSF reader name, ignoring case.
                            if (Node != null && Node.Name.ToLower() == MessageClass.ReaderXMLTagName.ToLower() && Node.Attributes[RdrWriXMlAttributes.Name] != null && Node.Attributes[RdrWriXMlAttributes.Dll] != null && Node.Attributes[RdrWriXMlAttributes.ClassName] != null && Node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == ReaderNames.NSFReader.ToLower())
                            {
                                p_FactoryClassName = Node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                p_DllName = Node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                // The first matching element wins; later duplicates are ignored.
                                break;
                            }
                        }                        
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        #endregion Generic classes

    }
}
