/*
 * Starts and stops a separate host process and holds one writer, loaded through WriterManager,
 * that folders and items are passed to. StartWCFService stops any host started earlier, so at most
 * one process is held, and starts the new one only if its file exists. StopWCFService kills the
 * process only while it still runs, and always drops it. CreateWriterObj must succeed before
 * AddFolder or AddItem can; until then, and after CloseWriterObj, both return false.
 */
using System;
using System.Diagnostics;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.SYSLocalLibrary
{
    /// <summary>
    /// Runs the PST (and Exchange 2003) writer beside a 64-bit Outlook: starts the host process
    /// MailMigrationWCFServiceHost.exe when it ships, and hands the folders and items to the
    /// writer it loads with WriterManager.
    /// </summary>
    public class WCFSeviceManager
    {
        public bool m_Use64BitProcess;
        private Process m_objHostProcess;
        private IWriter m_objWriter;

        public void StartWCFService(string p_strHostFilePath)
        {
            StopWCFService();
            if (File.Exists(p_strHostFilePath))
                m_objHostProcess = Process.Start(p_strHostFilePath);
        }

        public void StopWCFService()
        {
            if (m_objHostProcess != null && !m_objHostProcess.HasExited)
                m_objHostProcess.Kill();
            if (m_objHostProcess != null)
                m_objHostProcess.Dispose();
            m_objHostProcess = null;
        }

        public bool CreateWriterObj(string p_strDllPath, string p_strClassName, object[] p_objParams)
        {
            // The result is kept only if it implements IWriter; otherwise the field stays null and
            // the method returns false.
            m_objWriter = new TORTEZA.WriterManager.WriterManager().GetWriter(p_strDllPath, p_strClassName, p_objParams) as IWriter;
            return m_objWriter != null;
        }

        public bool AddFolder(Folder p_objFolder)
        {
            return m_objWriter != null && m_objWriter.AddFolder(p_objFolder);
        }

        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            return m_objWriter != null && m_objWriter.AddItem(p_objFolder, p_objParams);
        }

        public void CloseWriterObj()
        {
            if (m_objWriter != null)
                m_objWriter.Release();
            m_objWriter = null;
        }
    }
}
