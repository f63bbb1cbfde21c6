using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using DorroTra;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Files of type QuantumAQ.FT.RACES 'Competition heats' 
	/// </summary>
	public sealed  class MvvmExtQuantumAQFT_RACES : IDrcFile
	{
		/// <summary>
		/// Hook called at the end of both constructors. It is empty here, so construction does only
		/// the data assignment.
		/// </summary>
		private void ConstructExt()
		{
		}
		private List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so keyed wrappers are shared by all instances of this heat file type.
		/// </summary>
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		/// <summary>
		/// Without staticKey, a new per-instance wrapper is made on every call. With staticKey, the
		/// first registration wins, and later callers get that wrapper regardless of the values
		/// they pass.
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
				// Lazy creation is not atomic, so concurrent first calls can each build their own
				// dictionary.
				if (m_SharedCustomsDW == null) m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

				DrcBaseDataWrapper dbwRead;
				// Lookup then add are separate steps. If a parallel add wins, TryAdd returns false
				// and the wrapper returned here is not the stored one.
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
		/// Linked-storage variant with the same sharing rules. An existing shared entry is returned
		/// unchanged, even if it is linked elsewhere.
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
		/// Data File Element D2fQuantumAQ_FT_RACES 'Competition heats'
		/// </summary>
		public D2fQuantumAQ_FT_RACES Data { get; private set; }

		public Object Parent { get; private set; }
		#endregion

		#region file constructors, init code
		/// <summary>
		/// Default constructor. Construct new file data. No file IO.
		/// </summary> 
		public MvvmExtQuantumAQFT_RACES()
		{
			Data = new D2fQuantumAQ_FT_RACES();
			Parent = null;
			ConstructExt();
		}
		/// <summary>
		/// Constructor reusing given file data. Provided in order to update file mvvm from file xml.
		/// </summary>
		/// <param name="data">Data file, to be embedded. No file io </param>
		public MvvmExtQuantumAQFT_RACES(D2fQuantumAQ_FT_RACES data)
		{
			Data = data;
			Parent = null;
			ConstructExt();
		}
		/// <summary>
		/// Return Singleton per page or file. Matching data source context manager. 
		/// </summary> 
		public static DrcGenericContextManager<MvvmExtQuantumAQFT_RACES> TheDataContextManager(object key)
		{
			DrcGenericContextManager<MvvmExtQuantumAQFT_RACES> theDataContextManager;
			theDataContextManager = DrcGenericContextManager<MvvmExtQuantumAQFT_RACES>.Instance(key);
			// Gives the file its manager, because TheScheduleEntriesMvvmDC calls m_GenDCM and
			// would fail on null until this has run for the file.
			if (theDataContextManager != null) theDataContextManager.TheFile.m_GenDCM = theDataContextManager;
			return theDataContextManager;
		}
		DrcGenericContextManager<MvvmExtQuantumAQFT_RACES> m_GenDCM;      // logical backtracking for TheDataContextManager
		#endregion


		#region ScheduleEntries
		/// <summary>
		/// Mvvm iList view to fields in StringMap named 'ScheduleEntries' 
		/// </summary>
		public MvvmExtCstScheduleOneEntryObsMapString ScheduleEntriesMvvm
		{
			get
			{
				// Map keyed by string. The extension is created once and cached on the map, so
				// later calls return the same instance.
				DrcMvvmObsMap<string, Id2sCstScheduleOneEntry, MvvmCstScheduleOneEntry> dummy = Data.ScheduleEntriesMvvm;
				if (dummy.m_PartialExt == null) dummy.m_PartialExt = new MvvmExtCstScheduleOneEntryObsMapString(dummy, this);
				return dummy.m_PartialExt as MvvmExtCstScheduleOneEntryObsMapString;

			}

		}
		// Wrapper Getter needed for DataContext call
		private MvvmExtCstScheduleOneEntryObsMapString GetScheduleEntriesMvvmRoot()
		{
			return ScheduleEntriesMvvm;
		}
		/// <summary>Convience accessor of DrcGenericDataContext<MvvmExtCstScheduleOneEntryObsMapString> named 'TheScheduleEntriesMvvmDC' 
		/// frames access to the 'ScheduleEntriesMvvm' File element data.</summary>
		/// <param name="shared">Unique Data Context Key = allow sharing of Data Context</param>
		/// <param name="dataMode">DrcDataMode.Direct: Get / Set methods work directly on the origin data. DrcDataMode.Cached: Modified marker are available. Get / Set are done on a mirrored (pending) data copy</param>
		/// <param name="useMvvmNotification">True: Listen mirrored Mvvm-Notification, change cache instead Mvvm. Direct mode only.</param>
		/// <param name="useDrcNotification">True: Listen origin Drc-Notification. Mvvm-Notification is disabled. Cached mode only.</param>
		/// <param name="useAutoCommit">True: Commit performed each 2 seconds. CachedMode only.</param>
		public DrcGenericDataContext<MvvmExtCstScheduleOneEntryObsMapString> TheScheduleEntriesMvvmDC(Boolean shared = true, DrcDataMode dataMode = DrcDataMode.Direct, Boolean useMvvmNotification = false, Boolean useDrcNotification = false, Boolean useAutoCommit = false)
		{
			GetMvvmObjForDC<MvvmExtCstScheduleOneEntryObsMapString> getMvvmObjForDC = new GetMvvmObjForDC<MvvmExtCstScheduleOneEntryObsMapString>(GetScheduleEntriesMvvmRoot);
			// Requires TheDataContextManager to have been called first, so that m_GenDCM is set.
			return m_GenDCM.GetDC<MvvmExtCstScheduleOneEntryObsMapString>(getMvvmObjForDC, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
		}
		#endregion
		#region IDrcFile implementation
		 
		/// <summary>
		/// The IDrcFile members below forward unchanged to Data.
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

		public int Open(String csPath, String csAlias1, String csAlias2, String csMode, String csFileSet, Boolean bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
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
		#region some ext methods
		private void SaveExt()
		{

		}

		private void CancelExt()
		{
		}

		private void ClearExt()
		{
		}

		private void CopyToExt(MvvmExtQuantumAQFT_RACES destination)
		{
		}

		/// <summary>
		/// Source heats picked for copying results or start lists. They are only held here and are
		/// null until a caller sets them.
		/// </summary>
		public MvvmExtCstCompOneHeat CopyResultsFromHeat { get; set; }
		public MvvmExtCstCompOneHeat CopyStartListFromHeat { get; set; }

		public string GetCompetitionFolder()
		{
			// The folder of the open file's full path, e.g. "C:\Comp\Races.xml" gives "C:\Comp". A
			// root path yields null, and an empty or invalid path throws ArgumentException.
			string csDataPath = System.IO.Path.GetDirectoryName(GetFullPath());
			return csDataPath;
		}

		#endregion

		#region per competition file accessors
		/// <summary>
		/// Only the "Value" property is checked, and either way the handler returns without further
		/// action.
		/// </summary>
		private void OnHandleIDChanged(System.ComponentModel.PropertyChangedEventArgs a)
		{
			if (a.PropertyName == "Value")
				return;
		}
		#endregion

	}
}
