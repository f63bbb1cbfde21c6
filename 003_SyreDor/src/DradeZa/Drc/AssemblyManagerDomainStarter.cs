using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace  DradeZa.Drc
{
	/// <summary>
	/// This class is marshalled into the custom app domain by the application and has been
	/// created by it by stating from the required assemblies path.
	/// It is used to execute the assembly start code for the AssemblyManager in the
	/// specialized app domain.
	/// </summary>
	internal class AssemblyManagerDomainStarter : MarshalByRefObject
	{
		/// <summary>
		/// Sets the flag for disabling the copying of local components.
		/// </summary>
		public bool DisableCopyLocal { get; set; }

		/// <summary>
		/// Constructor for instantiation of the stater object.
		/// </summary>
		public AssemblyManagerDomainStarter()
		{
		}

		/// <summary>
		/// Creates an instance of the AssemblyManagerDomainStarter through appdomains unwrap.
		/// </summary>
		/// <param name="appDomain">Specific AppDomain</param>
		/// <returns>return AssemblyManagerDomainStarter Object.</returns>
		public static AssemblyManagerDomainStarter Create(AppDomain appDomain)
		{
			if (appDomain == null)
			{
				throw new ArgumentNullException("appDomain");
			}
			
			// Instantiating from this assembly's file lets the new domain load the starter without
			// probing its own base path.
			string locationOfAssemblyManagerDominiStarter = Assembly.GetExecutingAssembly().Location;

			AssemblyManagerDomainStarter objectInCustomDomain = (AssemblyManagerDomainStarter)
			appDomain.CreateInstanceFromAndUnwrap(locationOfAssemblyManagerDominiStarter, typeof(AssemblyManagerDomainStarter).FullName);

			// Looks the assembly manager up only if already resolvable here; with false, a missing
			// type leaves the default false flag.
			Type assemblyManagerType = Type.GetType("DradeZa.Drc.AssemblyManager.AssemblyManager, DradeZa.Drc.AssemblyManager", false);
		
			if (assemblyManagerType != null)
			{			
				PropertyInfo copyLocalTypePropInfo = assemblyManagerType.GetProperty("DisableCopyLocal");


				if (copyLocalTypePropInfo != null)
				{
					// The flag is copied into the proxy because static state in this domain is not
					// seen by the other domain.
					objectInCustomDomain.DisableCopyLocal = (bool)copyLocalTypePropInfo.GetValue(null);
				}
			}		
			
			return objectInCustomDomain;
		}

		/// <summary>
		/// Import and Start the AssemblyManager in the different domain.
		/// </summary>
		/// <param name="appDomId">Specific AppDomain Id</param>
		public void StartAssemblyManager(int appDomId)
		{
			// Inside the custom domain the entry assembly may be missing, so the process's main
			// module gives the program folder.
			AssemblyManager.ExePath = Process.GetCurrentProcess().MainModule.FileName;
			AssemblyManager.ExePath = Path.GetDirectoryName(AssemblyManager.ExePath);
			AssemblyManager.DisableCopyLocal = this.DisableCopyLocal;

			// StartDom marks a domain start, so no local copy is made in this domain.
			AssemblyManager.StartDom(appDomId, AssemblyManager.ExePath);
		}
	}
}
