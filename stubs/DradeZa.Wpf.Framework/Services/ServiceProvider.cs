// Stand-in for the maker's DradeZa.Wpf.Framework.Services.ServiceProvider (not to be had):
// hands out the services the program resolves and the shared logger.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace DradeZa.Wpf.Framework.Services
{
    public sealed class ServiceProvider
    {
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>
        {
            { typeof(IMessageBoxService), new MessageBoxService() }
        };

        public static ServiceProvider Instance { get; } = new ServiceProvider();
        public static Logger Logger { get; } = new Logger();

        public T Resolve<T>()
        {
            object service;
            if (!m_Services.TryGetValue(typeof(T), out service))
                throw new InvalidOperationException("No service registered for " + typeof(T).Name);
            return (T)service;
        }
    }

    /// <summary>
    /// Writes the entries to the Windows event log "DRC" under the program's name (where the
    /// backup reads them back) and to the trace listeners; Display also shows the entry.
    /// </summary>
    public sealed class Logger
    {
        private const string LogName = "DRC";
        private static readonly string Source = Assembly.GetEntryAssembly()?.GetName().Name ?? AppDomain.CurrentDomain.FriendlyName;
        private bool? m_EventLogReady;

        public void Log(EventLogEntryType level, int id, string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, level, id, message));
            try
            {
                if (m_EventLogReady == null)
                {
                    if (!EventLog.SourceExists(Source))
                        EventLog.CreateEventSource(Source, LogName);
                    m_EventLogReady = true;
                }
                if (m_EventLogReady == true)
                    EventLog.WriteEntry(Source, message, level, id);
            }
            catch (Exception)
            {
                // No event log here (no rights to create the source, or not Windows): the trace line stays.
                m_EventLogReady = false;
            }
        }

        /// <summary>
        /// The exception's messages, inner ones included, follow the text; withStackTrace adds the stack.
        /// </summary>
        public void Log(EventLogEntryType level, int id, Exception exception, bool withStackTrace, string message)
        {
            Log(level, id, Describe(exception, withStackTrace, message));
        }

        /// <summary>
        /// Logs the entry, formatted with args when given, and shows it in a message box.
        /// </summary>
        public void Display(EventLogEntryType level, int id, string message, params object[] args)
        {
            Show(level, id, args.Length == 0 ? message : string.Format(message, args));
        }

        public void Display(EventLogEntryType level, int id, Exception exception, bool withStackTrace, string message)
        {
            Show(level, id, Describe(exception, withStackTrace, message));
        }

        private void Show(EventLogEntryType level, int id, string text)
        {
            Log(level, id, text);
            IMessageBoxService box = ServiceProvider.Instance.Resolve<IMessageBoxService>();
            if (level == EventLogEntryType.Error || level == EventLogEntryType.FailureAudit)
                box.ShowError(text);
            else if (level == EventLogEntryType.Warning)
                box.ShowWarning(text);
            else
                box.ShowInformation(text);
        }

        private static string Describe(Exception exception, bool withStackTrace, string message)
        {
            string text = message;
            for (Exception e = exception; e != null; e = e.InnerException)
                text += Environment.NewLine + e.GetType().Name + ": " + e.Message;
            return withStackTrace ? text + Environment.NewLine + exception.StackTrace : text;
        }
    }
}
