/*
 * Writes messaging items into an Exchange mailbox through EWS by way of an Office365Engine: it
 * builds the folder tree first, then adds items either inline or on thread-pool workers. AddFolder
 * walks each backslash-separated path, creates the segments that are missing and caches their
 * FolderIds under a cumulative key; GetFolderID later looks up each item's target folder under
 * that key. AddItem either calls the engine directly when MaxThreadCount is 1, or throttles on a
 * worker counter and an AutoResetEvent and hands the item to ThreadPoolCallBack, alternating
 * between two ThreadParams slots. Items that fail on a worker are stored in a per-instance .dat
 * file through the engine, and the engine is paused; Resume replays them through
 * ExportSerializdsItem, which recreates their temp files and sends them back through AddItem.
 * Results reach callers through OnExportSuccess, OnExportFailure and OnExportCompleted, and
 * Release waits for running workers before it clears the folder cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using Logger;
using Microsoft.Exchange.WebServices.Data;
using Errors = TORTEZA.Writer.IMailboxWriter.Errors;
using Folder = TORTEZA.SysMessagingItems.Folder;
using GenericMessageItem = TORTEZA.SysMessagingItems.GenericMessageItem;

namespace Office365EWSWriter
{
    public class Office365EWSWriter : ImailBoxWriter2
    {

        #region Variables
        /// <summary>
        /// Shared by every instance of the writer; each catch block in this class that logs reports
        /// through it.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(""); 
        public ExchangeService m_objExhangeService;
        public Office365Engine m_objOffice365Engine;
        internal Guid m_writerGUID;
        /// <summary>
        /// Keys are cumulative paths built in AddFolder, which starts from one backslash and adds a
        /// backslash before each segment. So a folder path of \\Inbox\Sub gives the keys \\Inbox
        /// and \\Inbox\Sub, and GetFolderID finds an item's folder only when its path string equals
        /// one of these keys exactly.
        /// </summary>
        private Dictionary<string, FolderId> m_objFolderColl;
        /// <summary>
        /// Created unsignalled. Every worker sets it when it finishes, and the threaded path of
        /// AddItem waits on it once the worker count reaches m_MaxThreadCount.
        /// </summary>
        private AutoResetEvent m_objResetEvent;
        /// <summary>
        /// Number of items queued to or running on the thread pool. It is changed only through
        /// Interlocked and read with VolatileRead in Release.
        /// </summary>
        private int m_intThreadCount; //Thread Counter
        /// <summary>
        /// Chooses the slot in m_objArrParams for the next threaded item; it flips between 0 and 1
        /// under the lock in AddItem.
        /// </summary>
        private int m_intFlag=0;
        /// <summary>
        /// Slot 0's ExchangeService is also used by AddFolder and by the inline path of AddItem, so
        /// it has to be set before those calls. Each new ThreadParams carries over the service of
        /// the object it replaces in its slot.
        /// </summary>
        public ThreadParams[] m_objArrParams;
      
        /// <summary>
        /// Per-instance file that ThreadPoolCallBack asks the engine to store failed items in, and
        /// that Resume replays from.
        /// </summary>
        private string SerializeobjPath;
        private Queue m_objQueue;

        private bool m_IsPaused = false;
        /// <summary>
        /// Result of the most recent attempt to store a failed item; DeSerialize replays only when
        /// this is true and otherwise reports completion at once.
        /// </summary>
        private bool m_isItemSerialised = false;
        /// <summary>
        /// Count copied from the engine before a replay; ThreadPoolCallBack raises completion when
        /// m_noOfExpoertedSerItem reaches it.
        /// </summary>
        private int m_noOfSerItem = 0;
        private int m_noOfExpoertedSerItem = 0;
        private List<string[]> m_SkippedMailList;
        /// <summary>
        /// Values of 1 select the inline path in AddItem; any other value selects the thread-pool
        /// path and is the worker limit.
        /// </summary>
        private int m_MaxThreadCount = 1;
        private string m_strTempPath = "";
        #endregion
        #region "Constructor"

         #region Dummy events
        public event UserAuthentication eve_UserAuthentication;
        /// <summary>
        /// Raised through RaiseExportCompleted, either when DeSerialize finds nothing stored or
        /// when every replayed item has been processed.
        /// </summary>
        public event ExportCompleted OnExportCompleted;
        #endregion
        /// <summary>
        /// Constructor that initialises the variables required by the writer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Office365EWSWriter(string p_strTempPath)
        {

            m_objFolderColl = new Dictionary<string, FolderId>();
            m_objArrParams = new ThreadParams[2]; //Initialise Write Objects to Array 

            m_objQueue = new Queue();
            m_SkippedMailList = new List<string[]>();
            try
            {
                // The folder is created next to the assembly; if this fails, the error is
                // swallowed and any later write to SerializeobjPath fails inside the engine
                // instead.
                if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\");
                }
            }
            catch (Exception)
            {
                 
            }

           
            // A fresh GUID per instance keeps two writers from sharing one file of failed items.
            SerializeobjPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\" + Guid.NewGuid() + ".dat";
            // A separate GUID from the file name; it is stamped as ReaderID on every ItemInfo this
            // writer reports and is returned by GetWriterID.
            m_writerGUID = Guid.NewGuid();
            m_strTempPath = p_strTempPath;
            m_objOffice365Engine = new Office365Engine();
            // The engine gets the same temp path so that both sides work in one location.
            m_objOffice365Engine.m_strTempPath = m_strTempPath;
            m_objResetEvent = new AutoResetEvent(false); //Created Event Use to Set and Wait for Thread Complete
            m_objResetEvent.Reset(); // Reset the event
            
            try
            {
                // A missing key makes ToString throw on null and a non-numeric value makes Convert
                // throw; both fall to the catch and give 1. Only values above 5 are capped, so a
                // setting of 8 becomes 5.
                m_MaxThreadCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxThreadCount"].ToString());
                if (m_MaxThreadCount > 5)
                {
                    m_MaxThreadCount = 5;
                }
            }
            catch (Exception )
            {
                m_MaxThreadCount = 1;
            }
            
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopMailboxWriter()
        {
            //Sets a Flag to Stop the Export
            bool status = false;
            try
            {
                // Delegates the stop to the engine; any exception is reported as false without
                // logging.
                status = m_objOffice365Engine.StopExportProcess();

            }
            catch (Exception )
            {

            }
            return status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetSkippedMailList()
        {
            // Returned as object, so callers must cast it back to List<string[]>.
            return m_SkippedMailList;
        }
       

        #region MailboxWriter Members and Events 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Resume()
        {
            string strMethodName = "Serialize";
            try
            {
                // DeSerialize catches its own exceptions, so this returns true whenever
                // DeSerialize returns, whatever status it produced.
                DeSerialize(SerializeobjPath);
                return true;
                
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", strMethodName, ex);
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(string SerializeobjPath)
        {
            string strMethodName = "Serialize";

            bool status = false;
            
            return status;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeSerialize(string SerializeobjPath)
        {
            string strMethodName = "DeSerialize";
            bool status = false;
            try
            {
                if (m_isItemSerialised)
                {
                    // Removing the handler before adding it means repeated Resume calls leave
                    // exactly one subscription, so no replayed item is handled twice.
                    m_objOffice365Engine.eve_ExportDeserialisedObj -= ExportSerializdsItem;
                    m_objOffice365Engine.eve_ExportDeserialisedObj += ExportSerializdsItem;
                    // Captured before the replay starts, because workers compare their running
                    // count of replayed items against it to decide when to raise completion.
                    m_noOfSerItem = m_objOffice365Engine.m_noOfSerItem;
                    // The engine reports replayed items through eve_ExportDeserialisedObj, which
                    // reaches ExportSerializdsItem.
                    status = m_objOffice365Engine.DeSerializeObjects(SerializeobjPath);
                }
                else
                {
                    // No failed item was stored, so there is nothing to replay and the export is
                    // reported finished at once.
                    RaiseExportCompleted();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter",strMethodName,ex);
            }
            return status;
        }

        #region private methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportSerializdsItem(SerializeParams p_objSerializeParams)
        {
            FileStream objWriter = null;
            try
            {
                // Once the engine's stop flag is set, replayed items are dropped without being
                // written or resubmitted.
                if (!m_objOffice365Engine.isExportStopped)
                {
                GenericMessageItem genericMsgItem = p_objSerializeParams.GenericMessageItem;
                Folder objSysFolder = p_objSerializeParams.SysFolderObj;
                try
                {
                    // The match is on the exact runtime type name in upper case. Mail and
                    // appointment items need their EML or ICS file recreated, because
                    // ThreadPoolCallBack deleted those files after reading their bytes; the other
                    // listed types open no file.
                    switch (genericMsgItem.GetType().ToString().ToUpperInvariant())
                    {
                        case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                            objWriter = new FileStream(((Mail)genericMsgItem).m_strEMLFilePath, FileMode.Create, FileAccess.Write);
                            break;
                        case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                            objWriter = new FileStream(((AppointmentItem)genericMsgItem).ICSPath, FileMode.Create, FileAccess.Write);
                            break;
                        case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                        case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                        case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                        case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                        case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                            break;
                    }
                    if(objWriter != null)
                    {   
                        // Restores the exact bytes captured when the item failed, at the path the
                        // item still refers to.
                        objWriter.Write(p_objSerializeParams.TempEmlBytes, 0, p_objSerializeParams.TempEmlBytes.Length);
                        objWriter.Close();

                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("Office365EWSWriter","-> ExportSerializdsItem: ",ex);
                }
                // The item is resubmitted through AddItem even when the file could not be
                // recreated, because the inner catch only logs.
                CreateParams objCreateParams = new CreateParams();
                objCreateParams.objGenericMsgItem = genericMsgItem;
                AddItem(objSysFolder, objCreateParams);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", "-> ExportSerializdsItem: ", ex);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddFolder(Folder p_objFolder)
        {
            string strMethodName = "AddFolder"; //Assigned Method Name

            bool status = false;
            Microsoft.Exchange.WebServices.Data.Folder objNewFoldr = null;
            char[] objSplitter = { '\\' }; //Folder path separator character
            string[] FolderNames = null; //Array of Subfoldernames after Spilitting

            try
            {
                // An empty path creates nothing and returns false.
                if (string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    return status;
                }
                // Up to three attempts. Segments created in an earlier attempt are already cached,
                // so a retry carries on from the first segment that failed instead of creating
                // folders twice.
                for (int i = 1; i <= 3; ++i) // For 3 Times Repeatation
                {
                    try
                    {
                        if (status)
                        {
                            break;
                        }
                        FolderNames = p_objFolder.m_folderPath.Split(objSplitter, StringSplitOptions.RemoveEmptyEntries);
                        string strFolder = "\\";
                        FolderId objParentFolderID = null;
                        string strFolderType = null;
                        foreach (string strFolderName in FolderNames)
                        {
                            // A segment equal to the mailbox name is created with type Note; every
                            // other segment takes the folder's own type.
                            if (string.Equals(strFolderName, p_objFolder.m_strMailboxName))
                            {
                                strFolderType = "Note";
                            }
                            else
                            {
                                strFolderType = p_objFolder.m_FolderType.ToString();
                            }
                            strFolder = strFolder + "\\" + strFolderName;
                            // A cached segment becomes the parent for the next one without a
                            // server call.
                            if (m_objFolderColl.ContainsKey(strFolder) == true)
                            {
                                 objParentFolderID = m_objFolderColl[strFolder];
                            }
                            
                            else
                            {
                                // With no parent yet, the engine overload without a parent id is
                                // used, which places the first uncached segment at the level the
                                // engine chooses.
                                if (objParentFolderID == null)
                                {
                                    objNewFoldr = m_objOffice365Engine.AddFolder(strFolderName, strFolderType, m_objArrParams[0].f_objExchangeService);
                                    
                                }
                                else
                                {
                                    objNewFoldr = m_objOffice365Engine.AddFolder(objParentFolderID, strFolderName, strFolderType, m_objArrParams[0].f_objExchangeService);
                                }
                                objParentFolderID = objNewFoldr.Id;
                                // Caching here lets later paths that share this prefix, and
                                // GetFolderID, reuse the id.
                                m_objFolderColl.Add(strFolder, objNewFoldr.Id);

                            }

                        }

                        // Success means at least one segment resolved. A path made only of
                        // backslashes splits into nothing and fails on all three attempts.
                        if (objParentFolderID != null)
                            status = true;
                    }
                    catch(ServerBusyException objBusyEx)
                    {
                        status = false;
                        m_objLogFile.LogError("Office365EWSWriter", strMethodName, objBusyEx);
                        // Waits 180000 ms, three minutes, before the next attempt when the server
                        // reports it is busy.
                        System.Threading.Thread.Sleep(180000);
                    }
                    catch (Exception ex)
                    {
                        status = false;
                        // Other errors are logged, and the transient ones named below get a
                        // 60-second pause, only while the engine reports a working connection;
                        // otherwise the next attempt follows at once.
                        if (InternetConnection())
                        {
                            m_objLogFile.LogError("Office365EWSWriter", strMethodName, ": " + ex.Message + " : " + i);
                            if (ex.Message.Contains("The underlying connection was closed") || ex.Message.Contains("Unable to read data from the transport connection") || ex.Message.Contains("The mailbox database is temporarily unavailable"))
                            {
                                System.Threading.Thread.Sleep(60000);
                            }
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", strMethodName, ex);
            }
            return status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotImplementedException();
        }


       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            string strMethodName = "AddItem";
            // Starts true, so a null folder or null params returns true having done nothing. The
            // threaded path also returns true at once, and its real outcome arrives later through
            // the events.
            bool status = true;
            try
            {

                if (p_objFolder != null && p_objParams != null)
                {
                    //if Is parallel is turned off, Call Synchronous function
                    if (m_MaxThreadCount == 1)
                    {
                        ItemInfo objItemInfo = new ItemInfo();
                        objItemInfo.ReaderID = m_writerGUID.ToString();
                        status = false;
                        // Looks up the path exactly as given, so AddFolder must already have run
                        // for the same path string.
                        FolderId objEWSFolder = GetFolderID(p_objFolder.m_folderPath);
                        if (objEWSFolder != null)
                        {
                            // Only the first folder written to becomes the engine's current
                            // folder; later items leave it unchanged.
                            if (m_objOffice365Engine.m_CurrentFolderID == null)
                                m_objOffice365Engine.m_CurrentFolderID = objEWSFolder;
                            status = m_objOffice365Engine.addItem(objEWSFolder, p_objParams.objGenericMsgItem, ref objItemInfo, m_objArrParams[0].f_objExchangeService);

                        }
                        if (objEWSFolder == null)
                        {
                            // The folder was never created or cached under this path; the item is
                            // then reported through OnExportFailure.
                            m_objLogFile.LogError("Office365EWSWriter", "p_objFolder.m_folderPath is getting null at writer side " + p_objFolder.m_folderPath, "");
                        }
                        if (status)
                        {
                            RaiseOnExportSuccess(objItemInfo);
                         }
                        else
                        {
                            RaiseOnExportFailure(objItemInfo);
                        }
                    }
                    else
                    {
                        CreateParams objCreateParams = p_objParams;
                        //Increment a Thread Counter
                        if ((System.Threading.Interlocked.Increment(ref m_intThreadCount) >= m_MaxThreadCount) &&
                           (m_intThreadCount >= m_MaxThreadCount))
                        {
                            m_objResetEvent.WaitOne();
                        }

                        // The lock makes choosing the slot and flipping m_intFlag one step when
                        // several callers submit items at the same time.
                        lock (this)
                        {
                           
                            if(m_intFlag==0)
                            {
                                // A new ThreadParams is built rather than edited in place, so the
                                // worker keeps the object it was queued with while this slot is
                                // reused for a later item.
                                m_objArrParams[0] = new ThreadParams { f_objExchangeService = m_objArrParams[0].f_objExchangeService };
                                m_objArrParams[0].f_Folder = p_objFolder;
                                m_objArrParams[0].f_objCreateParams = objCreateParams;
                                System.Threading.ThreadPool.QueueUserWorkItem(ThreadPoolCallBack, m_objArrParams[0]);
                                m_intFlag = 1;
                            }
                            else
                            {
                                m_objArrParams[1] = new ThreadParams { f_objExchangeService = m_objArrParams[1].f_objExchangeService };
                                m_objArrParams[1].f_Folder = p_objFolder;
                                m_objArrParams[1].f_objCreateParams = objCreateParams;
                                System.Threading.ThreadPool.QueueUserWorkItem(ThreadPoolCallBack, m_objArrParams[1]);
                                m_intFlag = 0;
                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", strMethodName, ex);
            }
            return status;
        }

        #region Write Item Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadPoolCallBack(object p_objThreadParams)
        {
            string strMethodName = "ThreadPoolCallBack";
            // Threaded items always come in as a ThreadParams queued by AddItem.
            ThreadParams objThreadParams = (ThreadParams)p_objThreadParams;
            bool status = false;
            try
            {
                FolderId objEWSFolder = GetFolderID(objThreadParams.f_Folder.m_folderPath);
                if (objEWSFolder == null)
                {
                    m_objLogFile.LogError("Office365EWSWriter", "p_objFolder.m_folderPath is getting null at writer side " + objThreadParams.f_Folder.m_folderPath, "");
                    // The failure is reported with only the ReaderID, since no item details were
                    // gathered yet; the finally block still releases the worker slot.
                    RaiseOnExportFailure(new ItemInfo { ReaderID = m_writerGUID.ToString() });
                    return;
                }
                if (m_objOffice365Engine.m_CurrentFolderID == null)
                    m_objOffice365Engine.m_CurrentFolderID = objEWSFolder;


                ItemInfo objItemInfo = new ItemInfo();
                objItemInfo.ReaderID = m_writerGUID.ToString ();
                GenericMessageItem objMail = objThreadParams.f_objCreateParams.objGenericMsgItem;
                if (objEWSFolder != null)
                {
                    status = m_objOffice365Engine.addItem(objEWSFolder, objMail, ref objItemInfo, objThreadParams.f_objExchangeService);
                    // Every replayed item is counted, whether it succeeds or fails, so that
                    // completion can be detected on either branch below.
                    if (m_objOffice365Engine.m_isItemDeSerialised == true)
                    {
                        Interlocked.Increment(ref m_noOfExpoertedSerItem);
                    }
                }

                if (status)
                {
                    RaiseOnExportSuccess(objItemInfo);
                    if (m_objOffice365Engine.m_isItemDeSerialised == true)
                    {
                        // The worker whose item brings the count up to m_noOfSerItem raises
                        // completion.
                        if (m_noOfExpoertedSerItem==m_noOfSerItem)
	                    {
                            RaiseExportCompleted();
	                    }
                    }
                }
                else
                {
                   SerializeParams objSerializeParam = new SerializeParams();
                    objSerializeParam.SysFolderObj = objThreadParams.f_Folder;
                    objSerializeParam.GenericMessageItem = objMail;                   
                    objSerializeParam.TempEmlBytes = null;
                    
                    switch (objMail.GetType().ToString().ToUpperInvariant())
                    {
                        case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                            // The bytes are read before the file is deleted so that
                            // ExportSerializdsItem can recreate the file on replay; other item
                            // types keep null bytes.
                            objSerializeParam.TempEmlBytes = File.ReadAllBytes(((Mail)objMail).m_strEMLFilePath);
                            if (File.Exists(((Mail)objMail).m_strEMLFilePath))
                                File.Delete(((Mail)objMail).m_strEMLFilePath);
                            break;
                        case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                            objSerializeParam.TempEmlBytes = File.ReadAllBytes(((AppointmentItem)objMail).ICSPath);
                            if (File.Exists(((AppointmentItem)objMail).ICSPath))
                                File.Delete(((AppointmentItem)objMail).ICSPath);
                            break;
                    }


                    //serialize failed object 
                lock (this)
                {
                    // Workers share one file, so storing is done under the lock. The engine is
                    // paused after each failure, and a failure event is raised only when the item
                    // could not be stored, because a stored item is tried again on Resume.
                    m_isItemSerialised = m_objOffice365Engine.SeriliazeFailedObject(SerializeobjPath, objSerializeParam);
                    m_objOffice365Engine.m_IsPaused = true;
                    if (m_isItemSerialised == false)
                    {                        
                        RaiseOnExportFailure(objItemInfo);
                    }
                }
                   
                    // raise export completed once all deserialised items are processed
                    if (m_objOffice365Engine.m_isItemDeSerialised == true)
                    {
                        if (m_noOfExpoertedSerItem == m_noOfSerItem)
                        {
                            RaiseExportCompleted();
                        }
                    }
                   

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Office365EWSWriter", strMethodName, ex);
            }
            finally
            {
                // Decrementing before signalling lets a caller blocked in AddItem see the lower
                // count, and Release stops waiting once the count reaches zero.
                Interlocked.Decrement(ref m_intThreadCount);
                m_objResetEvent.Set();
                objThreadParams.IsProcessing = false;
                GC.Collect();
            }
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InternetConnection()
        {
            try
            {
                // Any exception counts as no connection, so AddFolder then skips its logging and
                // delays.
                return m_objOffice365Engine.InternetConnection();
            }
            catch (Exception )
            {

                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FolderId GetFolderID(string p_folderPath)
        {
            string strMethodName = "GetFolderID";

            FolderId objFolderID = null;
            try
            {
                // The lookup matches the key exactly and returns null when the path was never
                // created through AddFolder.
                if (m_objFolderColl.ContainsKey(p_folderPath) == true)
                {
                    objFolderID = m_objFolderColl[p_folderPath];
                }
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("Office365EWSWriter", strMethodName, ex);
            }
            return objFolderID;
        }

        public bool DiskFullContinue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new NotImplementedException();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new NotImplementedException();
            }
        }
     

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetWriterID()
        {
            // Same value used as ReaderID in every reported ItemInfo.
            return m_writerGUID;
        }


        #region Export Event Hooks

        #region Dummy events


        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;


        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportDriveFull()
        {
            throw new NotImplementedException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            // Handlers run on the calling thread, which on the threaded path is a thread-pool
            // worker.
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseExportCompleted()
        {
            if (OnExportCompleted != null)
            {
                OnExportCompleted();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {          
                OnExportSuccess(p_Info);
            }
        }

        #region Dummy events
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new NotImplementedException();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            // Polls every 100 ms; VolatileRead makes sure decrements made on worker threads are
            // seen.
            while (Thread.VolatileRead(ref m_intThreadCount) > 0) //Wait for the items still being written by the thread pool
            {
                Thread.Sleep(100);
            }
            if (m_objFolderColl != null)
            {
                // After clearing, AddItem calls find no folders until AddFolder runs again.
                m_objFolderColl.Clear();
            }
        }
    }
    #endregion
    class Office365HelperClass
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Office365HelperClass()
        {

        }
    }
}
