namespace MailMigrationWizard
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using log4net;
    using SysFramework.Tools;

    /// <summary>
    /// This program is to start the application
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Object of Log4net.
        /// </summary>
        private static ILog m_objLogFile = LogManager.GetLogger("MailMigrationWizard.Program");
        /// <summary>
        /// This function is to start the application. This function will initialize the "MainForm" and checks if another
        /// instance of the application is running or not.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // With any other argument count the program exits without a window or a message.
                if (args.Length == 2)
                {
                    String p_DownLoadPath = args[0];
                    String p_XMLName = args[1];
                    if (CheckIfAppRunning())
                    {
                        SysUtil.ShowAlert(MessageClass.strAppName, "Another instance of " + MessageClass.strAppName + " is already running. Please close the previous instance and try it again.", Choice.OK, IconType.Info);
                    }
                    else
                    {
                        // Both calls must come before MainForm is built;
                        // SetCompatibleTextRenderingDefault throws once a window exists.
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        Application.Run(new MainForm(p_DownLoadPath, p_XMLName));
                    }
                }
            }
            catch (Exception objEx)
            {
                // Errors are only logged here; the user sees nothing.
                m_objLogFile.Error("MailMigrationWizard.Program", objEx);
            }
        }
        /// <summary>
        /// This function is used to check if an instance of this application is already running. If already, running it will 
        /// show a message.
        /// </summary>
        static bool CheckIfAppRunning()
        {
            bool bIsAppOpen = false;
            try
            {
                string p_AppName = Process.GetCurrentProcess().ProcessName;
                Process[] procByName = Process.GetProcessesByName(p_AppName);
                // The current process is always in this list, so more than one match means another
                // process with the same name is running.
                if (procByName.Length > 1)
                {
                    bIsAppOpen = true;
                }
            }
            catch (Exception objEx)
            {
                // On failure this returns false, so startup goes ahead.
                m_objLogFile.Error("MailMigrationWizard.Program->CheckIfAppRunning(): ", objEx);
            }
            return bIsAppOpen;
        }
    }
}
