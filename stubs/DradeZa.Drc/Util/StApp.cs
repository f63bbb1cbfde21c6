// Stand-in for the DRC runtime's StApp (DradeZa.Util): starts and ends the runtime for an application.
// Start requires the runtime's licence; the stand-in has no licence server, so it stops with a licence error.
using System;
using System.Linq;
using System.Threading;
using DradeZa.Drc;

namespace DradeZa.Util
{
    public static class StApp
    {
        private static string[] s_Args;

        public static Version DrcFrameworkVersion
        {
            get { return typeof(DrcApp).Assembly.GetName().Version; }
        }

        public static void Start(DrcConnectionType connection, string[] args, string appName = null)
        {
            if (!DrcApp.Licensed)
                throw new UnauthorizedAccessException("DRC runtime licence error: no valid licence, the application cannot start.");
            s_Args = args;
            DrcApp.AppName = appName;
            DrcApp.AttachProcThread(SynchronizationContext.Current);
            DrcApp.Log("DRC runtime started ({0})", connection);
        }

        public static void End()
        {
            DrcApp.RemoveAllTasks();
            DrcApp.DetachProcThread();
            DrcApp.Log("DRC runtime ended");
        }

        /// <summary>The command-line arguments (those given to Start, else the process's), environment variables expanded.</summary>
        public static string[] ExpandCommandLineArgs()
        {
            var args = s_Args ?? Environment.GetCommandLineArgs().Skip(1).ToArray();
            return args.Select(Environment.ExpandEnvironmentVariables).ToArray();
        }
    }
}
