using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DradeZa.Drc
{
	/// <summary>
	/// Specific version of the Assembly Manager initialization for the
	/// DRC applications.
	/// </summary>
	/// <remarks>
	/// The sole purpose of this class is to isolate all the logic used
	/// to dynamically load the Assembly Manager in a part of the 
	/// assembly that has no explicit references to the Assembly 
	/// Manager. 
	/// 
	/// If we contain this logic in the constructor for the class that
	/// will initialize the Assembly Manager, all we are doing is 
	/// pushing the problem elsewhere. The second the .Net Framework 
	/// detects a reference to the Assembly Manager (i.e. to initialize
	/// it) it will attempt to load the Assembly Manager.
	/// 
	/// To avoid the problem, we have to initialize the Assembly Manager
	/// from a separate assembly through reflection as only reflection,
	/// or dynamic methods, do not actively try to load the assembly
	/// being referenced.
	/// 
	/// This class should be the ONLY one in the DRC Framework with an
	/// implementation that is so convoluted. The DRC Framework is the
	/// foundation for all applications using the Assembly Manager and
	/// none of the Helios base classes will work before the Assembly
	/// Manager is properly initialized.
	/// </remarks>
	internal static class AssemblyManager
	{
		/// <summary>
		/// Name of the assembly holding the Assembly Manager.
		/// </summary>
		internal const string ASSEMBLY_MANAGER_ASSEMBLY_NAME = "DradeZa.Drc.AssemblyManager";

		/// <summary>
		/// Name of the type of the assembly manager, i.e. name of the main class.
		/// </summary>
		internal const string ASSEMBLY_MANAGER_TYPE_NAME = "DradeZa.Drc.AssemblyManager.AssemblyManager";

		/// <summary>
		/// Indicates to the assembly manager whether it has been 
		/// started from an application DOM or not.
		/// </summary>
		private static bool IsDomStart;

		#region GetEnvVar()
		/// <summary>
		/// Get environment variable.
		/// </summary>
		/// <remarks>
		/// Use this method instead of Environment.GetEnvironmentVariable() because
		/// on some Windows servers a changed environment variable transmitted by
		/// Windows could not be retrieved. As a workaround this method explicitely
		/// looks for the variable first in the machine environment, then in the user
		/// environment, and then in the process environment.
		/// </remarks>
		internal static string GetEnvVar(string varName)
		{
			// Null or blank names return null without consulting any environment.
			String value = null;
			if (!String.IsNullOrWhiteSpace(varName))
			{
				// Machine scope wins over user scope, which wins over the process scope; an empty
				// value counts as found and stops the search.
				value = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.Machine);
				if (value == null)
				{
					value = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.User);
					if (value == null)
					{
						value = Environment.GetEnvironmentVariable(varName, EnvironmentVariableTarget.Process);
					}
				}
			}
			return value;
		}
		#endregion GetEnvVar()

		/// <summary>
		/// Indicates whether the assemby can be loaded from the DRC installation folder 
		/// or is copied to the local application folder.
		/// </summary>
		public static bool DisableCopyLocal { get; set; }

		/// <summary>
		/// Path of the EXE application from which the 
		/// Assembly Manager Launcher is invoked.
		/// </summary>
		/// <remarks>
		/// While this is generally just the running applications
		/// path it can also be that of the main Application Domain
		/// when running with multiply application domains. In the 
		/// later case it will be the location of the main ".exe" file
		/// that was first invoked by the OS.
		/// </remarks>
		internal static string ExePath { get; set; }

		/// <summary>
		/// Registers an Eventhandler, that maps the name of the assembly
		/// manager to the actual one.
		/// </summary>
		/// <param name="usePartitionDomain">if True usage of an application domain is activated.
		/// Default is False(without specifiel appdoms).</param>
		internal static void Start(Boolean usePartitionDomain = false)
		{
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                // The directory of the entry assembly is the copy target for the assembly manager.
                ExePath = assembly.Location;
            }
            else
            {
                // Without an entry assembly, a file name under the current directory is made up
                // only so GetDirectoryName below yields that directory.
                ExePath = System.IO.Path.Combine(Environment.CurrentDirectory, "Unknown.exe");
            }

			ExePath = System.IO.Path.GetDirectoryName(ExePath);
			// Must be cleared before DynamicStart, which copies the assembly manager locally only
			// for a non-domain start.
			IsDomStart = false;

			DynamicStart("Start", usePartitionDomain);
		}

		/// <summary>
		/// Registers an Eventhandler, that maps the name of the assembly
		/// manager to the actual one.
		/// </summary>
		internal static void StartDom(int appDomId, string exePath)
		{
			// A domain start skips the local copy in DynamicStart; the passed path is given to the
			// assembly manager's StartDom.
			IsDomStart = true;
			DynamicStart("StartDom", appDomId, exePath);
		}

		/// <summary>
		/// Dynamically loads the assemply manager from the DRC assembly folder 
		/// and calls the Start method using the provided parameters.
		/// </summary>
		/// <remarks>
		/// The reason for using reflection rather than the explicit reference to
		/// initialize the Assembly Manager is to allow the creation of the Assembly
		/// Manager even when the assembly itself cannot be found or loaded.  
		/// 
		/// If, as would be the case if we use the normal code, we created the 
		/// AssemblyManager at the first method call that could be delegated to
		/// the AssemblyManager, the Framework will first attempt to locate and load
		/// the AssemblyManager.
		/// 
		/// Using reflection allows us to stay away from that initial loading and
		/// creation and to create it only when we are really ready and for us
		/// to load it from the right location.
		/// </remarks>
		/// <param name="startMethodName">Name of the static start method to invoke on the Assembly Manager.</param>
		private static void DynamicStart(string startMethodName, params object[] startMethodArgs)
		{
			// Any failure here is logged to the event log, shown in a message box, and ends the
			// process with exit code 33000.
			try
			{
				
				// Read the value of the environment variable used as a reference to 
				// the path of the DRC installation.
				string drcInstallationPath = GetEnvVar("StDrc64");
				if (drcInstallationPath == null)
				{
					// A DRC installation has either been extracted from an installer or
					// has been extracted from source code versioning (SVN).  Depending
					// how this has been done, normally one MUST NOT expect the DRC
					// installation to list its files (besides help files) in the
					// registry uninstall list!  So, DO NOT look for the qualifier
					// "unistinstal" somewhere!

					throw new Exception("The environment variable \"StDrc64\" is not defined. Please install the DRC Framework or repair your installation."
						+ Environment.NewLine + "If you just installed it, you may need to log off and back in to complete the installation.");
				}

				// Path and name of the assembly manager assembly inside the DRC installation folder.
				string drcAssemblyPath = System.IO.Path.Combine(drcInstallationPath, "Assembly");
				string sourceAssembly = System.IO.Path.Combine(drcAssemblyPath, ASSEMBLY_MANAGER_ASSEMBLY_NAME + ".dll");

				// Check whether the file is available, i.e. the DRC is installed.
				if (!System.IO.File.Exists(sourceAssembly))
				{
					throw new System.IO.FileNotFoundException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "The assembly of the Assembly Manager ({0}) could not be found in {1}.", ASSEMBLY_MANAGER_ASSEMBLY_NAME + ".dll", drcAssemblyPath), sourceAssembly);
				}

				// Path and name of the assembly manager in the local folder of the application!
				// This creates a local copy of the Assembly Manager if the executing assembly 
				// is not running from the DRC assembly folder itself.
				if (!IsDomStart)
				{
					string destinationAssembly = System.IO.Path.Combine(ExePath, ASSEMBLY_MANAGER_ASSEMBLY_NAME + ".dll");
					// An existing local copy is replaced only when its write time differs from the
					// installed one, so an unchanged file in use is left alone.
					if (System.IO.File.Exists(destinationAssembly))
					{
						System.IO.FileInfo srcFileInfo = new System.IO.FileInfo(sourceAssembly);
						System.IO.FileInfo destFileInfo = new System.IO.FileInfo(destinationAssembly);

						if (srcFileInfo.LastWriteTime != destFileInfo.LastWriteTime)
						{
							// Only copy if different, i.e. if the error was not due to the destination file
							// currently in use; in that case we cannot to anything...
							try
							{
								// A failed overwrite is swallowed and the existing local copy is
								// loaded instead.
								System.IO.File.Copy(sourceAssembly, destinationAssembly, true);
							}
							catch (System.Exception)
							{
								// Just ignore as the local copy is current...
							}
						}
					}
					else
					{
						// If the assembly manager could not be found in the local folder,
						// always attempt a copy as this should always work assuming
						// the application folder has proper rights.
						System.IO.File.Copy(sourceAssembly, destinationAssembly, true);
					}
				}

				// Locate the type of the Assembly Manager. As the Assembly Manager is a
				// singleton, this is the only and automatic way to also locate it and
				// dynamically load it.
				Type factoryType = Assembly.Load(ASSEMBLY_MANAGER_ASSEMBLY_NAME)
						.GetType(ASSEMBLY_MANAGER_TYPE_NAME, true);

				if (DisableCopyLocal)
				{
					// The flag is only ever pushed as true; the assembly manager's own default
					// applies otherwise.
					PropertyInfo copyLocalTypePropInfo = factoryType.GetProperty("DisableCopyLocal");
					if (copyLocalTypePropInfo != null)
					{
						// Set the property to whatever is the desired value for this setting
						copyLocalTypePropInfo.SetValue(null, true);
					}
				}				

				// Get the single method that loads the assembly and dynamically creates the registration
				MethodInfo methodInfo = factoryType.GetMethod(startMethodName);

				// Make the actual static method call using the provided arguments.
				if (methodInfo != null)
				{
					// The arguments must match the target start method's parameters, or Invoke
					// throws and the process exits.
					methodInfo.Invoke(null, startMethodArgs);
				}
				else
				{
					throw new System.Exception("Could not find the start method on the Assembly Manager class.");
				}
			}
			catch (System.Exception ex)
			{
				string userMessage = "The Assembly Manager failed to initialize for the following reason: " + ex.Message
					+ Environment.NewLine + Environment.NewLine + "The application cannot continue and will exit.";

				try
				{
					// Writing to the event log can fail, for instance when the source cannot be
					// created; that must not stop the message and exit below.
					System.Diagnostics.EventLog.WriteEntry("DRC", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{1}{2}", userMessage, System.Environment.NewLine, ex), System.Diagnostics.EventLogEntryType.Error, 33000);
				}
				catch { }
				
				MessageBox(IntPtr.Zero, userMessage, "DRC Assembly Manager Error", unchecked((uint)0x00000010L)); // 0x00000010L == MB_ICONERROR
				
				Environment.Exit(33000); // ErrorCode for Assembly Manager error.
			}
		}

		/// <summary>
		///  Procedure call the Windows MessageBox (taken from the DRC Framework or rather imported from user32.dll)
		/// </summary>
		/// <param name="hWnd">handle to owner window</param>
		/// <param name="text">text in message box</param>
		/// <param name="caption">dialog box title</param>
		/// <param name="type">dialog box style</param>
		/// <returns>Return Value no: Int32</returns>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int MessageBox(IntPtr hWnd, String text, String caption, uint type);
	}
}
