/*
 * Loads a writer plug-in for the chosen export target and passes its notifications on to callers.
 * GetWriter looks up the factory class and DLL name for a target type and optional version in an
 * encrypted XML description file. It builds the DLL path next to the running assembly and has
 * WriterManager create the writer, which is kept in m_WriterObj. The writer's drive-full and
 * failure events go through private handlers that raise them again as this class's own events, so
 * callers subscribe here rather than to the writer. Release frees the writer, but it only has
 * something to free after GetWriter has succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using TORTEZA.Writer;
using TORTEZA.MailExaminerCommon;
using TORTEZA.WriterManager;
using log4net;

namespace MailMigrationWizard.Model
{
    /// <summary>
    /// Each successful GetWriter call overwrites m_WriterObj, so call Release on the current writer
    /// first if it should be freed.
    /// </summary>
    internal class MMWriterManager
    {
        #region Private Members

        /// <summary>
        /// Prefix for log messages, set in the constructor.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// Static, so one logger is shared by every instance of this class.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("MMWriterManager");

        /// <summary>
        /// The writer from the last GetWriter call; null before any call, after a creation that
        /// returned nothing, and after Release.
        /// </summary>
        public IWriter m_WriterObj;

        #endregion

        #region Constructor...
        public MMWriterManager()
        {
            CLASS_NAME = "MMWriterManager";
        }
        #endregion

        #region Public Methods...


        /// <summary>
        /// To get writer assembly and create writer object
        /// </summary>
        public bool GetWriter(object[] p_objParams, string p_TargetType,string p_Version)
        {

            string METHOD = "GetWriter";
            string strFactoryClassName = null;
            string strDllName = null;
            string strDllPath = null;
            bool blnRetVal = false;
            // The version overload is used, so an empty p_Version matches on name alone; if no
            // entry matches, both names stay empty and are still passed on to CreateWriter.
            try
            {
                //Get the factory class and dll names
                GetClassNameFromWriterXMLFile(p_TargetType, out strFactoryClassName, out strDllName,p_Version);

                // The DLL is expected in the same folder as the running assembly, e.g. with the
                // assembly in C:\App and a Dll attribute of W.dll the path becomes C:\App\W.dll.
                strDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + strDllName;

                m_WriterObj = CreateWriter(strFactoryClassName, strDllPath, p_objParams);

                // The result is true only when a writer object came back; every exception in the
                // lookup or creation is logged and the method returns false.
                if (m_WriterObj != null)
                {
                    blnRetVal = true;
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }

            return blnRetVal;
        }

        /// <summary>
        /// Asks WriterManager to load p_DllPath and build the writer through p_FactoryClass with
        /// p_WriterParams; returns null if nothing is produced or an exception is thrown, which is
        /// logged.
        /// </summary>
        private IWriter CreateWriter(string p_FactoryClass, string p_DllPath,object[] p_WriterParams)
        {
            string METHOD = "CreateWriter";
            IWriter objWriter = null;
            WriterManager m_objWriterManager = null;


            try
            {
                // Create writer manager object to create the writer object
                m_objWriterManager = new WriterManager();
                objWriter = (IWriter)m_objWriterManager.GetWriter(p_DllPath, p_FactoryClass, p_WriterParams);
             
                if (objWriter !=null)
                {
                    // Each handler is removed before it is added so it stays attached exactly
                    // once, even if the same writer instance is handed back again.
                    objWriter.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);
                    objWriter.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);
                    objWriter.OnExportFailure -= new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                    objWriter.OnExportFailure += new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                }
               
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }

            return objWriter;
        }

        /// <summary>
        /// Placeholder for resuming the export after the drive became full.
        /// Currently it does nothing.
        /// </summary>
        public void Resume()
        {
            string METHOD = "Resume";
            try
            {
                if (m_WriterObj != null)
                {
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }        
        }

        /// <summary>
        /// Release writer object
        /// </summary>
        public void Release()
        {
            string METHOD = "Release";
            try
            {
                // The field is set to null only after the writer's own Release returns, so a
                // second call does nothing; if that Release throws, the field stays set.
                if (m_WriterObj != null)
                {
                    m_WriterObj.Release();
                    m_WriterObj = null;
                }

               
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }     
        }
        #endregion

        #region Events
       

        /// <summary>
        /// Raised with the failed item's ItemInfo when the writer reports an export failure.
        /// </summary>
        public delegate void ExportFailure(TORTEZA.Writer.ItemInfo p_objItemInfo);
       
        public event ExportFailure eveExportFailure;

        /// <summary>
        /// Raised, with no arguments, when the writer reports that the export drive is full.
        /// </summary>
        public delegate void ExportDriveFull();
       
        public event ExportDriveFull eveExportDriveFull;

        #endregion

        #region Events calling Private Methods...
        /// <summary>
        /// This Method gets called when writer function
        /// throw exception
        /// </summary>
        /// <param name="p_objItemInfo">Information about the item that failed</param>
        private void f_objWriter_OnExportFailure(ItemInfo p_objItemInfo)
        {
            string METHOD = "f_objWriter_OnExportFailure";
            try
            {
                // Checking for null avoids invoking an event that has no subscribers; any
                // exception thrown by a subscriber is logged here and not passed back to the
                // writer.
                if (eveExportFailure != null) 
                {
                    eveExportFailure(p_objItemInfo);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }
        }

        /// <summary>
        /// This Method gets called when the drive
        /// becomes full during export
        /// </summary>
        private void f_objWriter_OnExportDriveFull()
        {
            string METHOD = "f_objWriter_OnExportDriveFull";
            try
            {
                // Same pattern as the failure handler: raise only if someone subscribed, and log
                // subscriber exceptions instead of rethrowing them.
                if (eveExportDriveFull != null)
                {
                    eveExportDriveFull();
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD + ": " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }
        }
        #endregion

        #region Private Methods for Proecess...

        /// <summary>
        /// This method will return classname and dll for the selected writer by user
        /// on the destination screen.
        /// </summary>
        /// <param name="p_WriterName">Name of the writer as defined in the XML</param>
        /// <param name="p_FactoryClassName">Factory Class Name will be returned here</param>
        /// <param name="p_DllName">Dll name of the writer will be returned here</param>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName)
        {
            // Both outputs start empty, so a missing file, an empty decryption result, no matching
            // element or any exception leaves them as empty strings.
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection objFileProtection = null;
            XmlDocument doc = null;
            XmlNodeList nodeList = null;
            try
            {
                // The description file sits in an XML subfolder beside the running assembly and is
                // read through FileProtection.DecryptXMLFile into a string before parsing, not
                // loaded from disk directly.
                string WriterDescriptionFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\" + MessageClass.WriterXmlFilePath;
                if (File.Exists(WriterDescriptionFilePath))
                {
                    objFileProtection = new FileProtection();
                    string strXmldoc = objFileProtection.DecryptXMLFile(WriterDescriptionFilePath);
                    if (!string.IsNullOrEmpty(strXmldoc))
                    {
                        doc = new XmlDocument();

                        doc.LoadXml(strXmldoc);

                        nodeList = doc.GetElementsByTagName(MessageClass.WriterXMLTagName);

                        foreach (XmlNode node in nodeList)
                        {
                            // Elements lacking any of the Name, Dll or ClassName attributes are
                            // skipped; names compare case-insensitively and the first match wins,
                            // e.g. p_WriterName "pst" matches Name="PST".
                            if (node != null && node.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower() && node.Attributes[RdrWriXMlAttributes.Name] != null
                                && node.Attributes[RdrWriXMlAttributes.Dll] != null && node.Attributes[RdrWriXMlAttributes.ClassName] != null
                                && node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                            {

                                p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", e);
            }
        }


        /// <summary>
        /// Returns classname and dll for the selected writer, matching the version when one is given.
        /// </summary>
        /// <param name="p_WriterName">Name of the writer as defined in the XML</param>
        /// <param name="p_FactoryClassName">Factory Class Name will be returned here</param>
        /// <param name="p_DllName">Dll name of the writer will be returned here</param>
        /// <param name="p_Version">Version of the writer; ignored when empty</param>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName, string p_Version)
        {
            // Same lookup as the three-argument overload, with an extra filter on the Version
            // attribute.
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection objFileProtection = null;
            XmlDocument doc = null;
            XmlNodeList nodeList = null;
            try
            {
                string WriterDescriptionFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\" + MessageClass.WriterXmlFilePath;
                if (File.Exists(WriterDescriptionFilePath))
                {
                    objFileProtection = new FileProtection();
                    string strXmldoc = objFileProtection.DecryptXMLFile(WriterDescriptionFilePath);
                    if (!string.IsNullOrEmpty(strXmldoc))
                    {
                        doc = new XmlDocument();

                        doc.LoadXml(strXmldoc);

                        nodeList = doc.GetElementsByTagName(MessageClass.WriterXMLTagName);

                        foreach (XmlNode node in nodeList)
                        {
                            if (node != null && node.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower() && node.Attributes[RdrWriXMlAttributes.Name] != null
                                && node.Attributes[RdrWriXMlAttributes.Dll] != null && node.Attributes[RdrWriXMlAttributes.ClassName] != null)
                            {
                                // With a version given, both Name and Version must match
                                // case-insensitively, e.g. writer "pst" with version "2" matches
                                // only an element whose Version is "2"; with no version, the first
                                // name match is taken whatever its version.
                                if (!string.IsNullOrEmpty(p_Version))
                                {
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower() && node.Attributes[RdrWriXMlAttributes.Version].Value.ToLower() == p_Version.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", e);
            }
        }
        #endregion

    }
}
