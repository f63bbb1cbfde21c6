// Stand-in for the DRC installation's assembly manager (DradeZa.Drc.AssemblyManager.dll), not to be had:
// the programs' own DradeZa.Drc.AssemblyManager loads it by reflection and calls Start / StartDom. It lets
// the process resolve the runtime's assemblies from the installation folder "%StDrc64%\Assembly".
using System;
using System.IO;
using System.Reflection;

namespace DradeZa.Drc.AssemblyManager
{
    public static class AssemblyManager
    {
        private static string s_AssemblyFolder;

        public static bool DisableCopyLocal { get; set; }

        public static void Start(bool usePartitionDomain)
        {
            Register(AppDomain.CurrentDomain);
        }

        public static void StartDom(int appDomId, string exePath)
        {
            Register(AppDomain.CurrentDomain);
        }

        private static void Register(AppDomain domain)
        {
            if (s_AssemblyFolder != null) return;
            s_AssemblyFolder = Path.Combine(Environment.GetEnvironmentVariable("StDrc64") ?? "", "Assembly");
            domain.AssemblyResolve += (sender, e) =>
            {
                string path = Path.Combine(s_AssemblyFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }
    }
}
