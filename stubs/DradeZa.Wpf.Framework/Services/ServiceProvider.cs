// Stand-in for the maker's DradeZa.Wpf.Framework.Services.ServiceProvider (not to be had):
// hands out the services the program resolves and the shared logger.
using System;
using System.Diagnostics;

namespace DradeZa.Wpf.Framework.Services
{
    public sealed class ServiceProvider
    {
        public static ServiceProvider Instance { get; } = new ServiceProvider();
        public static Logger Logger { get; } = new Logger();
    }

    public sealed class Logger
    {
        public void Log(EventLogEntryType level, int id, string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, level, id, message));
        }
    }
}
