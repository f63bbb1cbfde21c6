using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DradeZa.Drc
{
	/// <summary>
	/// Handles the subscription to the appDomain.AssemblyResolve event.
	/// The purpose is to redirect any assembly request to the DRC Framework directory.
	/// </summary>
	internal static class AssemblyManager
	{
		/// <summary>
		/// These names must match the assembly and type in the DRC Framework folder. Both the
		/// Assembly.Load and Type.GetType lookups use them.
		/// </summary>
		internal const string ASSEMBLY_MANAGER_ASSEMBLY_NAME = "DradeZa.Drc.AssemblyManager";
		internal const string ASSEMBLY_MANAGER_TYPE_NAME = "DradeZa.Drc.AssemblyManager.AssemblyManager";
		/// <summary>
		/// Marks whether the current start comes through StartDom. That path skips refreshing the
		/// local copy of the dll.
		/// </summary>
		private static bool IsDomStart = false;
		/// <summary>
		/// Start the assembly manager, this is to be called as the first line of the Main method of the initial program
		/// </summary>
		/// <remarks>
		/// This method will dynamically load the AssemblyManager from the DRC Framework, no other DRC assembly must be accessed
		/// before calling this method, else an assembly resolve failure might occur
		/// </remarks>
		internal static void Start(bool usePartitionDomain = false)
		{

			// GetEntryAssembly is null when the code is hosted from unmanaged code. The current
			// directory is then used instead; the placeholder file name is only there so that
			// GetDirectoryName returns that directory.
			var startup = Assembly.GetEntryAssembly();
			if (startup != null)
			{
				ExePath = startup.Location;
			}
			else
			{
				ExePath = Path.Combine(Environment.CurrentDirectory, "Unknown.exe");
			}

			// ExePath ends up holding the directory, not the exe file.
			ExePath = Path.GetDirectoryName(ExePath);
			IsDomStart = false;
			// The name must match a public static method on the framework's manager type. It is
			// looked up by reflection.
			DynamicStart("Start", usePartitionDomain);
		}

		/// <summary>
		/// This assumes ExePath was set by the caller, as AssemblyManagerDomainStarter does.
		/// </summary>
		internal static void StartDom(int appDomId,string exePath)
		{

			IsDomStart = true;
			DynamicStart("StartDom",appDomId, exePath);
		}


		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int MessageBox(IntPtr hWnd, String text, String caption, uint type);

		internal static string ExePath { get; set; }

		/// <summary>
		/// Lookup order is Machine, then User, then Process. The first non-null value wins, so a
		/// Process override cannot shadow a machine-level value. Blank names return null.
		/// </summary>
		internal static string GetEnvVar(string varName)
		{
			string ret = null;
			if (!string.IsNullOrWhiteSpace(varName))
			{
				ret = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.Machine);
				if (ret == null)
				{
					ret = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.User);

					if (ret == null)
					{
						ret = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.Process);
					}
				}

			}
			return ret;
		}

		public static bool DisableCopyLocal { get; set; }


		/// <summary>
		/// Any failure in here logs the error, shows a message box, and ends the process with code
		/// 33000. It never returns to the caller on error.
		/// </summary>
		private static void DynamicStart(string startMethodName, params object[] startMethodArgs)
		{
			try
			{
				string StDrc = GetEnvVar(@"StDrc64");
				if (StDrc == null)
				{
					throw new Exception("The environment variable \"StDrc64\" is not defined. Please install the DRC Framework or repair your installation." + Environment.NewLine + "If you just installed it, you may need to log off and back in to complete the installation.");
				}

				// The framework root comes from StDrc64. The manager dll is expected in its
				// Assembly subfolder.
				string amPath = Path.Combine(StDrc,"Assembly");
				string filePath = Path.Combine(amPath, "DradeZa.Drc.AssemblyManager.dll");
				if (!File.Exists(filePath))
				{
					throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "The assembly of the Assembly Manager ({0}) could not be found in {1}.", ASSEMBLY_MANAGER_ASSEMBLY_NAME + ".dll", amPath), filePath);
				}
				// allow restartable subprocess can load a newer version of the assembly
				if (!IsDomStart)
				{
					// Outside StartDom, the framework dll is copied next to the exe before
					// loading. Assembly.Load by name then resolves it from the application folder.
					string localFilePath = Path.Combine(ExePath, "DradeZa.Drc.AssemblyManager.dll");
					if (File.Exists(localFilePath))
					{
						FileInfo frameFile = new FileInfo(filePath);
						FileInfo localFile = new FileInfo(localFilePath);
						// A differing timestamp, older or newer, triggers a copy. A failed copy
						// (for example, a locked file) is ignored and the existing local copy is
						// loaded.
						if (frameFile.LastWriteTime != localFile.LastWriteTime)
						{
								try
								{
									File.Copy(filePath, localFilePath, true);
								}
								catch (Exception)
								{

								}

						}
					}
					else
					{
						// This first copy is not wrapped, so failing here (for example, a
						// read-only folder) ends up in the fatal handler.
						File.Copy(filePath, localFilePath, true);

					}
				}
				// The second argument true makes a missing type throw rather than return null.
				var type = Assembly.Load(ASSEMBLY_MANAGER_ASSEMBLY_NAME).GetType(ASSEMBLY_MANAGER_TYPE_NAME, true);
				if (DisableCopyLocal)
				{
					// The property is optional on the manager type. Older managers without it are
					// left unchanged.
					var fi = type.GetProperty("DisableCopyLocal");
					if (fi != null)
					{
						fi.SetValue(null, true);
					}
				}
				var startMethod = type.GetMethod(startMethodName);
				if (startMethod != null)
				{
					// Static invoke. The argument count and types must match the method picked by
					// name: none beyond the partition flag for Start, and (int, string) for
					// StartDom.
					startMethod.Invoke(null, startMethodArgs);
				}
				else
				{
					throw new Exception("Could not find the start method on the Assembly Manager class.");
				}
			}
			catch (Exception exc)
			{
				string errMsg = "The Assembly Manager failed to initialize for the following reason: " + exc.Message + Environment.NewLine + Environment.NewLine + "The application cannot continue and will exit.";
				try
				{
					// The event log write can fail, for example when the "DRC" source is not
					// registered. That is ignored so the message box and exit still happen.
					EventLog.WriteEntry("DRC", string.Format(CultureInfo.InvariantCulture, "{0}{1}{1}{2}", errMsg, Environment.NewLine, exc), EventLogEntryType.Error, 33000);
				}
				catch
				{
				}
				// 0x10 is MB_ICONERROR. The box blocks until it is dismissed, and exit follows.
				MessageBox(IntPtr.Zero, errMsg, "DRC Assembly Manager Error", 0x00000010);

				Environment.Exit(33000);
			}
		}
	}

	/// <summary>
	/// Starts the assembly manager inside another application domain.
	/// </summary>
	internal class AssemblyManagerDomainStarter : MarshalByRefObject
	{
		/// <summary>
		/// This value is copied into the other domain when the instance is created, because
		/// AssemblyManager's static state is separate per AppDomain.
		/// </summary>
		public bool DisableCopyLocal { get; set; }

		/// <summary>
		/// Creates a starter instance in the given application domain, carrying over the DisableCopyLocal setting.
		/// </summary>
		public static AssemblyManagerDomainStarter Create(AppDomain appDomain)
		{
			if (appDomain == null)
			{
				throw new ArgumentNullException("appDomain");
			}

			string location = Assembly.GetExecutingAssembly().Location;
			// The starter is created in the target domain, so its methods run there through a
			// remoting proxy.
			var starter = (AssemblyManagerDomainStarter)appDomain.CreateInstanceFromAndUnwrap(location, typeof(AssemblyManagerDomainStarter).FullName);
			// This reads the setting from the manager already loaded in this domain. If that type
			// cannot be resolved, the default false is kept.
			var managerType = Type.GetType(AssemblyManager.ASSEMBLY_MANAGER_TYPE_NAME + ", " + AssemblyManager.ASSEMBLY_MANAGER_ASSEMBLY_NAME, false);
			if (managerType != null)
			{
				var pi = managerType.GetProperty("DisableCopyLocal");
				if (pi != null)
				{
					starter.DisableCopyLocal = (bool)pi.GetValue(null);
				}
			}
			return starter;
		}

		public void StartAssemblyManager(int appDomId)
		{
			// Inside a secondary domain, ExePath is taken from the process's main module, not the
			// entry assembly.
			AssemblyManager.ExePath = Process.GetCurrentProcess().MainModule.FileName;
			AssemblyManager.ExePath = Path.GetDirectoryName(AssemblyManager.ExePath);
			AssemblyManager.DisableCopyLocal = DisableCopyLocal;
			AssemblyManager.StartDom(appDomId, AssemblyManager.ExePath);
		}
	}
}
