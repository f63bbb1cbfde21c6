using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System.Collections.Concurrent;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Files of type QuantumAQ.FT.COMPETITORS 'Competitors' 
	/// </summary>
	public sealed class MvvmExtQuantumAQFT_COMPETITORS : IDrcFile
	{
		/// <summary>
		/// Wrappers created without a static key, kept for the life of this file wrapper. The list
		/// is created on first use, so it stays null until the first call.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so wrappers stored under a key are shared by every instance of this file type,
		/// not only this one.
		/// </summary>
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		/// <summary>
		/// Without staticKey, a new wrapper is created and kept per instance on every call. With
		/// staticKey, the first call for that key creates and stores the wrapper, and later calls
		/// return that same wrapper, ignoring their initial and default values.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> sdfRet;
			if (staticKey == null)
			{
				if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
				sdfRet = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(sdfRet);
			}
			else
			{
				// The null check and creation here are not atomic, so two threads arriving first
				// at once could each build their own dictionary.
				if (m_SharedCustomsDW == null) m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

				DrcBaseDataWrapper dbwRead;
				// Lookup and add are two separate steps. If another thread adds the key in
				// between, TryAdd fails and this caller gets a wrapper that is not the stored one.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out dbwRead))
				{
					sdfRet = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, sdfRet);
				}
				else sdfRet = (CustomDataWrapper<FieldT>)dbwRead;
			}
			return sdfRet;
		}
		/// <summary>
		/// Same rules as the overload above, but the new wrapper is linked to linkedEnumStorage
		/// rather than given an initial value. A shared key returns the existing wrapper even if it
		/// is linked to other storage.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> sdfRet;
			if (staticKey == null)
			{
				if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
				sdfRet = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(sdfRet);
			}
			else
			{
				if (m_SharedCustomsDW == null) m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

				DrcBaseDataWrapper dbwRead;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out dbwRead))
				{
					sdfRet = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, sdfRet);
				}
				else sdfRet = (CustomDataWrapper<FieldT>)dbwRead;
			}
			return sdfRet;
		}
		#region IDrcFile Interface zerlegt

		/// <summary>
		/// Data File Element D2fQuantumAQ_FT_COMPETITORS 'Competitors'
		/// </summary>
		public D2fQuantumAQ_FT_COMPETITORS Data { get; private set; }

		public Object Parent { get; private set; }
		#endregion
		#region file constructors, init code
		/// <summary>
		/// Default constructor. Construct new file data. No file IO.
		/// </summary> 
		public MvvmExtQuantumAQFT_COMPETITORS()
		{
			Data = new D2fQuantumAQ_FT_COMPETITORS();
			Parent = null;
		}
		/// <summary>
		/// Constructor reusing given file data. Provided in order to update file mvvm from file xml.
		/// </summary>
		/// <param name="data">Data file, to be embedded. No file io </param>
		public MvvmExtQuantumAQFT_COMPETITORS(D2fQuantumAQ_FT_COMPETITORS data)
		{
			Data = data;
			Parent = null;
		}
		/// <summary>
		/// Return Singleton per page or file. Matching data source context manager. 
		/// </summary> 
		public static DrcGenericContextManager<MvvmExtQuantumAQFT_COMPETITORS> TheDataContextManager(object key)
		{
			DrcGenericContextManager<MvvmExtQuantumAQFT_COMPETITORS> theDataContextManager;
			theDataContextManager = DrcGenericContextManager<MvvmExtQuantumAQFT_COMPETITORS>.Instance(key);
			// Stores the manager back into its file, because the data context accessors below call
			// m_GenDCM and would fail on null if this had not run first.
			if (theDataContextManager != null) theDataContextManager.TheFile.m_GenDCM = theDataContextManager;
			return theDataContextManager;
		}
		DrcGenericContextManager<MvvmExtQuantumAQFT_COMPETITORS> m_GenDCM;      // logical backtracking for TheDataContextManager
		#endregion


		#region CompetitorsStringMap
		/// <summary>
		/// Mvvm iList view to fields in StringMap named 'Competitors' 
		/// </summary>
		public MvvmExtCstCompetitorObsMapBin CompetitorsStringMapMvvm
		{
			get
			{
				// The extension object is cached in the map's m_PartialExt slot. Every call after
				// the first returns the same instance tied to the first file wrapper that asked.
				DrcMvvmObsMap<UInt64, Id2sCstCompetitor, MvvmCstCompetitor> dummy = Data.CompetitorsStringMapMvvm;
				if (dummy.m_PartialExt == null) dummy.m_PartialExt = new MvvmExtCstCompetitorObsMapBin(dummy, this);
				// "as" gives null if m_PartialExt was filled with a different type.
				return dummy.m_PartialExt as MvvmExtCstCompetitorObsMapBin;

			}

		}
		// Wrapper Getter needed for DataContext call
		private MvvmExtCstCompetitorObsMapBin GetCompetitorsStringMapMvvmRoot()
		{
			return CompetitorsStringMapMvvm;
		}
		/// <summary>Convience accessor of DrcGenericDataContext<MvvmExtCstCompetitorObsMapBin> named 'TheCompetitorsStringMapMvvmDC' 
		/// frames access to the 'CompetitorsStringMapMvvm' File element data.</summary>
		/// <param name="shared">Unique Data Context Key = allow sharing of Data Context</param>
		/// <param name="dataMode">DrcDataMode.Direct: Get / Set methods work directly on the origin data. DrcDataMode.Cached: Modified marker are available. Get / Set are done on a mirrored (pending) data copy</param>
		/// <param name="useMvvmNotification">True: Listen mirrored Mvvm-Notification, change cache instead Mvvm. Direct mode only.</param>
		/// <param name="useDrcNotification">True: Listen origin Drc-Notification. Mvvm-Notification is disabled. Cached mode only.</param>
		/// <param name="useAutoCommit">True: Commit performed each 2 seconds. CachedMode only.</param>
		public DrcGenericDataContext<MvvmExtCstCompetitorObsMapBin> TheCompetitorsStringMapMvvmDC(Boolean shared = true, DrcDataMode dataMode = DrcDataMode.Direct, Boolean useMvvmNotification = false, Boolean useDrcNotification = false, Boolean useAutoCommit = false)
		{
			// The getter is passed as a delegate rather than a value, so the context reads the
			// list when it needs it.
			GetMvvmObjForDC<MvvmExtCstCompetitorObsMapBin> getMvvmObjForDC = new GetMvvmObjForDC<MvvmExtCstCompetitorObsMapBin>(GetCompetitorsStringMapMvvmRoot);
			// m_GenDCM is only set by TheDataContextManager, so that must be called for this file
			// before asking for a data context.
			return m_GenDCM.GetDC<MvvmExtCstCompetitorObsMapBin>(getMvvmObjForDC, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
		}
		#endregion
		#region IDrcFile implementation
		 
		/// <summary>
		/// Every IDrcFile member below passes straight through to Data and returns what it returns.
		/// </summary>
		public void Clear(DrcCmd liFlags)
		{
			Data.Clear(liFlags);
		} 

		public string GetFullPath()
		{
			return Data.GetFullPath();
		}

		public Modim GetObjInd()
		{
			return Data.GetObjInd();
		}

		public Boolean IsOpen()
		{
			return Data.IsOpen();
		}

		public int Open(String csPath, String csAlias1, String csAlias2, String csMode, String csFileSet, Boolean bCreate, Modim ObjDim = null, long liDimDyn = 0, long liDimExp = 0)
		{
			return Data.Open(csPath, csAlias1, csAlias2, csMode, csFileSet, bCreate, ObjDim, liDimDyn, liDimExp);
		}

		public Boolean SaveFileAsXml(String csFullPath)
		{
			return Data.SaveFileAsXml(csFullPath);
		}

		public Boolean UpdateFileFromXml(String csFullPath)
		{
			return Data.UpdateFileFromXml(csFullPath);
		}

		public bool SelectFileDlg(string csAlias1, string csRootPath, out string csPathSel, out string csFileSetSel, bool bUsePath, bool bEnableScanDisk)
		{
			return Data.SelectFileDlg(csAlias1, csRootPath, out csPathSel, out csFileSetSel, bUsePath, bEnableScanDisk);
		}

		public void SetObjInd(Modim ObjIndSrc)
		{
			Data.SetObjInd(ObjIndSrc);
		}

		public void Update(DrcCmd liFlags)
		{
			Data.Update(liFlags);
		}
		public Boolean UnLoad()
		{
			return Data.UnLoad();
		}
		#endregion
	}
}
