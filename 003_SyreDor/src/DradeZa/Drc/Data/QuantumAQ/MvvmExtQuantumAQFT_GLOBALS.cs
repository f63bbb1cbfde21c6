/*
 * Wraps a D2fQuantumAQ_FT_GLOBALS data object for MVVM binding. Each sub-structure property builds
 * an MVVM extension object on first read and caches it in that structure's m_PartialExt slot. A
 * matching The...DC method passes a getter for that object to the generic context manager and
 * returns a data context. File operations (open, clear, update, unload, XML save and load) are
 * forwarded to Data. Custom data wrappers can be added per instance, or shared across all
 * instances under a string key. The The...DC methods read m_GenDCM, which only
 * TheDataContextManager sets, on the manager's TheFile instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DradeZa.Drc.DataDirectAcces;
using System.Collections.Concurrent;
using System.ComponentModel;
using DradeZa.Drc;
using System.Collections.ObjectModel;
namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Implements IDrcFile by delegating each file operation to the wrapped Data object, and adds
    /// MVVM extension objects and a bindable categories list on top of it.
    /// </summary>
    public sealed class MvvmExtQuantumAQFT_GLOBALS : IDrcFile
    {
        /// <summary>
        /// Per-instance list of unshared custom wrappers, created on the first AddCustomDW call
        /// that has no staticKey; before that it is null.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so a wrapper stored under a key is seen by every instance of this class; created
        /// on the first keyed AddCustomDW call.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        /// <summary>
        /// With a null staticKey, each call builds a new wrapper and appends it to this instance's
        /// list. With a key, the first call stores and returns a new wrapper, and later calls
        /// return that same object. For example, a second call under the same key returns the first
        /// wrapper with its first initialValue and defaultValue; the new values are not used.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            if(staticKey == null) {
                if (m_CustomsDW == null) {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                var lCustomDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(lCustomDW);
                return lCustomDW;
            } else {
                // Lazy creation: the dictionary stays null until some keyed wrapper is requested.
                if (m_SharedCustomsDW == null) {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper lSharedCustomDW;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out lSharedCustomDW)) {
                    var lCustomDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, lCustomDW);
                    return lCustomDW;
                } else {
                    // Throws InvalidCastException if the wrapper stored under this key was created
                    // with a different FieldT.
                    return (CustomDataWrapper<FieldT>)(object)lSharedCustomDW;
                }
            }
        }
        /// <summary>
        /// Same per-instance and shared rules as the other overload, but the wrapper is built from
        /// linkedEnumStorage instead of an initial value. On a shared-key hit the existing wrapper
        /// is returned and linkedEnumStorage is not applied.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            if (staticKey == null) {
                if (m_CustomsDW == null) {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                var lCustomDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(lCustomDW);
                return lCustomDW;
            } else {
                if (m_SharedCustomsDW == null) {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper lSharedCustomDW;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out lSharedCustomDW)) {
                    var lCustomDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, lCustomDW);
                    return lCustomDW;
                } else {
                    return (CustomDataWrapper<FieldT>)(object)lSharedCustomDW;
                }
            }
        }

        /// <summary>
        /// Underlying object: every sub-structure property reads from it, and every file operation
        /// below forwards to it.
        /// </summary>
        public D2fQuantumAQ_FT_GLOBALS Data { get; private set; }
        /// <summary>
        /// Both constructors set this to null, and the private setter is not called anywhere else
        /// in this class.
        /// </summary>
        public object Parent { get; private set; }
        /// <summary>
        /// Both constructors end with ConstructExt, so CategoriesList is non-null before any caller
        /// can reach it.
        /// </summary>
        public MvvmExtQuantumAQFT_GLOBALS()
        {
            Data = new D2fQuantumAQ_FT_GLOBALS();
            Parent = null;
            ConstructExt();
        }
        public MvvmExtQuantumAQFT_GLOBALS(D2fQuantumAQ_FT_GLOBALS data)
        {
            Data = data;
            Parent = null;
            ConstructExt();
        }
        /// <summary>
        /// Context manager used by every The...DC method. Set only by TheDataContextManager, so it
        /// stays null on an instance that has not been a manager's TheFile.
        /// </summary>
        private DrcGenericContextManager<MvvmExtQuantumAQFT_GLOBALS> m_GenDCM;
        /// <summary>
        /// Gets the manager for key and writes it back into the manager's own TheFile. That file's
        /// The...DC methods can then reach it. If Instance returns null, nothing is set and null is
        /// returned.
        /// </summary>
        public static DrcGenericContextManager<MvvmExtQuantumAQFT_GLOBALS> TheDataContextManager(object key)
        {
            var lGenDCM = DrcGenericContextManager<MvvmExtQuantumAQFT_GLOBALS>.Instance(key);
            if (lGenDCM != null)  {
                lGenDCM.TheFile.m_GenDCM = lGenDCM;
            }
            return lGenDCM;
        }

        /// <summary>
        /// On the first read the slot on Data.PoolConfigMvvm is empty, so an extension bound to
        /// that structure and to this file is created and stored. Later reads through the same slot
        /// return that object. The "as" cast yields null if the slot holds another type.
        /// </summary>
        public MvvmExtCstPoolConfig PoolConfigMvvm 
        { 
            get { 
                var lStruct =  Data.PoolConfigMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstPoolConfig(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstPoolConfig;
            }
        }
        
        /// <summary>
        /// Target of the GetMvvmObjForDC delegate built in ThePoolConfigMvvmDC. Calling it goes
        /// through the property, so it reuses the cached extension or creates it.
        /// </summary>
        private MvvmExtCstPoolConfig GetPoolConfigMvvmRoot()
        {
            return PoolConfigMvvm;
        }

        /// <summary>
        /// Wraps the root getter in a delegate and passes it, with the options, to m_GenDCM.GetDC.
        /// By default the context is shared, uses DRC mode, and has notifications and auto-commit
        /// off.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstPoolConfig> ThePoolConfigMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstPoolConfig>(GetPoolConfigMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstPoolConfig>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same create-once-and-cache pattern as PoolConfigMvvm, applied to the default distances
        /// map.
        /// </summary>
        public MvvmExtCstDistanceObsMapBin DistancesDefaultMvvm 
        { 
            get { 
                var lStruct =  Data.DistancesDefaultMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstDistanceObsMapBin(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstDistanceObsMapBin;
            }
        }
        
        private MvvmExtCstDistanceObsMapBin GetDistancesDefaultMvvmRoot()
        {
            return DistancesDefaultMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the distances extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstDistanceObsMapBin> TheDistancesDefaultMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstDistanceObsMapBin>(GetDistancesDefaultMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstDistanceObsMapBin>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern, applied to the default styles map.
        /// </summary>
        public MvvmExtCstStyleObsMapBin StylesDefaultMvvm 
        { 
            get { 
                var lStruct =  Data.StylesDefaultMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstStyleObsMapBin(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstStyleObsMapBin;
            }
        }
        
        private MvvmExtCstStyleObsMapBin GetStylesDefaultMvvmRoot()
        {
            return StylesDefaultMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the styles extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstStyleObsMapBin> TheStylesDefaultMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstStyleObsMapBin>(GetStylesDefaultMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstStyleObsMapBin>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern for the default categories map; PopulateCategoriesList reads its
        /// Values through this property.
        /// </summary>
        public MvvmExtCstCategoryObsMapBin CategoriesDefaultMvvm 
        { 
            get { 
                var lStruct =  Data.CategoriesDefaultMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstCategoryObsMapBin(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstCategoryObsMapBin;
            }
        }
        
        private MvvmExtCstCategoryObsMapBin GetCategoriesDefaultMvvmRoot()
        {
            return CategoriesDefaultMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the categories extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstCategoryObsMapBin> TheCategoriesDefaultMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstCategoryObsMapBin>(GetCategoriesDefaultMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstCategoryObsMapBin>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern, applied to the default rounds map.
        /// </summary>
        public MvvmExtCstRoundObsMapBin RoundsDefaultMvvm 
        { 
            get { 
                var lStruct =  Data.RoundsDefaultMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstRoundObsMapBin(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstRoundObsMapBin;
            }
        }
        
        private MvvmExtCstRoundObsMapBin GetRoundsDefaultMvvmRoot()
        {
            return RoundsDefaultMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the rounds extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstRoundObsMapBin> TheRoundsDefaultMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstRoundObsMapBin>(GetRoundsDefaultMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstRoundObsMapBin>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern, applied to the status defaults map.
        /// </summary>
        public MvvmExtCstStatusObsMapBin StatusDefaultsMvvm 
        { 
            get { 
                var lStruct =  Data.StatusDefaultsMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstStatusObsMapBin(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstStatusObsMapBin;
            }
        }
        
        private MvvmExtCstStatusObsMapBin GetStatusDefaultsMvvmRoot()
        {
            return StatusDefaultsMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the status extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstStatusObsMapBin> TheStatusDefaultsMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstStatusObsMapBin>(GetStatusDefaultsMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstStatusObsMapBin>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern, applied to the string-keyed setup parameters map.
        /// </summary>
        public MvvmExtCstSetupParamObsMapString ParametersMvvm 
        { 
            get { 
                var lStruct =  Data.ParametersMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstSetupParamObsMapString(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstSetupParamObsMapString;
            }
        }
        
        private MvvmExtCstSetupParamObsMapString GetParametersMvvmRoot()
        {
            return ParametersMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the parameters extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstSetupParamObsMapString> TheParametersMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstSetupParamObsMapString>(GetParametersMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstSetupParamObsMapString>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Same caching pattern, applied to the string-keyed records map.
        /// </summary>
        public MvvmExtCstRecordEntryObsMapString RecordsMvvm 
        { 
            get { 
                var lStruct =  Data.RecordsMvvm;
                if (lStruct.m_PartialExt == null) lStruct.m_PartialExt = new MvvmExtCstRecordEntryObsMapString(lStruct, this);
                return lStruct.m_PartialExt as MvvmExtCstRecordEntryObsMapString;
            }
        }
        
        private MvvmExtCstRecordEntryObsMapString GetRecordsMvvmRoot()
        {
            return RecordsMvvm;
        }

        /// <summary>
        /// Same as ThePoolConfigMvvmDC, rooted at the records extension.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstRecordEntryObsMapString> TheRecordsMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.DRC, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var lRootGetter = new GetMvvmObjForDC<MvvmExtCstRecordEntryObsMapString>(GetRecordsMvvmRoot);
            return m_GenDCM.GetDC<MvvmExtCstRecordEntryObsMapString>(lRootGetter, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);    
        }
    
        /// <summary>
        /// Each of these members forwards directly to Data and returns its result unchanged; none
        /// of them touches the cached extensions or CategoriesList.
        /// </summary>
        public void Clear(DrcCmd liFlags)                                   { Data.Clear(liFlags); }
        public string GetFullPath()                                         { return Data.GetFullPath(); }
        public Modim GetObjInd()                                            { return Data.GetObjInd(); }
        public bool IsOpen()                                                { return Data.IsOpen(); }
        /// <summary>
        /// Passes every argument through to Data.Open. The defaults are a null ObjDim and zero for
        /// both dimension counts.
        /// </summary>
        public int  Open(string csPath,string csAlias1,string csAlias2,string csMode,string csFileSet,bool bCreate,Modim ObjDim = null,Int64 liDimDyn = 0,Int64 liDimExp = 0)
        { 
            return Data.Open(csPath, csAlias1, csAlias2, csMode, csFileSet, bCreate, ObjDim, liDimDyn, liDimExp); 
        }
        public bool SaveFileAsXml(string csFullPath)        { return Data.SaveFileAsXml(csFullPath); }
        public bool UpdateFileFromXml(string csFullPath)    { return Data.UpdateFileFromXml(csFullPath); }

        /// <summary>
        /// The selected path and file set come back through the out parameters that
        /// Data.SelectFileDlg fills.
        /// </summary>
        public bool SelectFileDlg(string csAlias1, string csRootPath, out string csPathSel, out string csFileSetSel, bool bUsePath, bool bEnableScanDisk)
        {
            return Data.SelectFileDlg(csAlias1, csRootPath, out csPathSel, out csFileSetSel, bUsePath, bEnableScanDisk); 
        }
        public void SetObjInd(Modim ObjIndSrc)                              { Data.SetObjInd(ObjIndSrc); }
        public void Update (DrcCmd liFlags)                                 { Data.Update(liFlags); }
        public bool UnLoad ()                                               { return Data.UnLoad(); } 
        private void SaveExt ()                                             { }
        private void CancelExt ()                                           { }
        private void ClearExt ()                                            { }
        private void CopyToExt (MvvmExtQuantumAQFT_GLOBALS destination)     { }

        /// <summary>
        /// An ObservableCollection, so bound views see its Clear and Add calls. It is created empty
        /// in ConstructExt and filled only by PopulateCategoriesList.
        /// </summary>
        public ObservableCollection<string> CategoriesList {get; private set;}

        /// <summary>
        /// Runs at the end of both constructors, after Data is assigned.
        /// </summary>
        private void ConstructExt ()
        {
            CategoriesList = new ObservableCollection<string>(); 
        }

        /// <summary>
        /// Ignores every property change whose name is not "Value". A "Value" change rebuilds the
        /// whole list rather than patching one entry.
        /// </summary>
        private void OnHandleCategoriesChanged(PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Value")
            {
                return;
            }

            PopulateCategoriesList();
        }

        /// <summary>
        /// Clears the list, then adds each entry's Category.Value in the enumeration order of the
        /// map's Values. An empty map leaves the list empty, and duplicate category names appear
        /// once per entry. Reading CategoriesDefaultMvvm creates the categories extension if it is
        /// not cached yet.
        /// </summary>
        public void PopulateCategoriesList()
        {
            CategoriesList.Clear();
            foreach (MvvmExtCstCategory x in CategoriesDefaultMvvm.Values)
            {
                CategoriesList.Add(x.Category.Value);
            }
        }
    }
}
