/*
 * Wraps one log4net logger, named at construction, and forwards error, debug and information
 * messages to it; each error entry is prefixed with a class and method name so it shows where it
 * was raised.
 */
using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// The log of the readers and writers, written through log4net.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        /// <param name="p_strName">log4net logger name</param>
        public ExceptionLogger(string p_strName)
        {
            // A null or empty name falls back to the logger named ExceptionLogger, so every
            // instance has a logger.
            m_objLog = LogManager.GetLogger(string.IsNullOrEmpty(p_strName) ? "ExceptionLogger" : p_strName);
        }

        public void LogError(string p_strClass, string p_strMethod, string p_strMessage)
        {
            m_objLog.Error(p_strClass + "." + p_strMethod + " : " + p_strMessage);
        }

        public void LogError(string p_strClass, string p_strMethod, Exception p_objEx)
        {
            m_objLog.Error(p_strClass + "." + p_strMethod, p_objEx);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }

        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }
    }
}
