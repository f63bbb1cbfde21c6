using System.Collections.Generic;
using System.Diagnostics;
using DradeZa.Wpf.Framework.Services;

namespace DradeZa.Quantum.UILib.BaseView
{
    /// <summary>
    /// Shared helpers: the error log, and the registry through which views and view models find
    /// each other by name.
    /// </summary>
    public static class Misc
    {
        public enum LogDestinationEnum
        {
            EventLog
        }

        private static readonly Dictionary<string, object> m_Dictionnary = new Dictionary<string, object>();

        /// <summary>
        /// Where LogException writes; EventLog sends the entries, with their level, to the
        /// framework logger.
        /// </summary>
        public static LogDestinationEnum LogDestination { get; set; } = LogDestinationEnum.EventLog;

        public static void LogException(string className, string methodName, int step, string exceptionMessage, EventLogEntryType logLevel = EventLogEntryType.Error)
        {
            string logMessage = string.Format("{0}.{1},step:{2}, error: {3}", className, methodName, step, exceptionMessage);
            switch (LogDestination)
            {
                case LogDestinationEnum.EventLog:
                    ServiceProvider.Logger.Log(logLevel, 0, logMessage);
                    break;
            }
        }

        /// <summary>
        /// Registers an object under a key, replacing any earlier one; null unregisters it.
        /// </summary>
        public static void AddToDictionnary(string key, object obj)
        {
            lock (m_Dictionnary)
            {
                if (obj == null)
                {
                    m_Dictionnary.Remove(key);
                }
                else
                {
                    m_Dictionnary[key] = obj;
                }
            }
        }

        /// <summary>
        /// Returns the object registered under the key, or null.
        /// </summary>
        public static object GetFromDictionnary(string key)
        {
            lock (m_Dictionnary)
            {
                object obj;
                m_Dictionnary.TryGetValue(key, out obj);
                return obj;
            }
        }
    }
}
