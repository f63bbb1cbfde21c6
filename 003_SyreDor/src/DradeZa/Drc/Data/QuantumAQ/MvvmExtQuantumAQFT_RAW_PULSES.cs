/*
 * Wraps a D2fQuantumAQ_FT_RAW_PULSES data object in the same way as the IO setup wrapper. It
 * exposes the PoolEvents and AssociatedPoolConfig elements as cached extension objects and passes
 * file operations straight to Data. It also holds a working pool-events tree. On first read, that
 * tree is switched to Master data mode, tagged with the file's full path and logged. Assigning the
 * tree first saves the one already held to memory and then replaces it. ConstructExt is empty
 * here, so construction registers no custom wrappers.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Events;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmExtQuantumAQFT_RAW_PULSES: IDrcFile
    {
        #region DRC SECTION QOMPLETE - Do not update - DRC-SECTION-151210-083200
        #region Custom component DataWrapper member handling
        // At least one member is using custom memberwrapper
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static and keyed by name; it is shared across all instances of this class and created on
        /// first keyed use.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        /// <summary>
        /// Filled only by TheDataContextManager; the The...DC methods need it set beforehand.
        /// </summary>
        private DrcGenericContextManager<MvvmExtQuantumAQFT_RAW_PULSES> m_GenDCM;

        /// <summary>
        /// An unkeyed call creates a wrapper owned by this instance. A keyed call returns the
        /// wrapper already stored under the key, or creates and stores one, so initial values from
        /// later callers with the same key are ignored. Reusing a key with a different FieldT
        /// throws on the cast.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> customDW;
            if(staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();

                customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(customDW);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();

                DrcBaseDataWrapper customBaseDW;
                if(!m_SharedCustomsDW.TryGetValue(staticKey, out customBaseDW))
                {
                    customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customDW);
                }
                else
                {
                    customDW = (CustomDataWrapper<FieldT>)(object)customBaseDW;
                }
            }

            return customDW;
        }

        /// <summary>
        /// Follows the same rules as above, with the wrapper linked to linkedEnumStorage instead of
        /// an initial value.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> customDW;
            if(staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();

                customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(customDW);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();

                DrcBaseDataWrapper customBaseDW;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out customBaseDW))
                {
                    customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customDW);
                }
                else
                {
                    customDW = (CustomDataWrapper<FieldT>)(object)customBaseDW;
                }
            }

            return customDW;
        }
        #endregion
        #region Propertyless members and global methods
        /// <summary>
        /// The data object that the element getters and forwarded methods operate on.
        /// </summary>
        public D2fQuantumAQ_FT_RAW_PULSES Data { get; private set; }
        public object Parent { get; private set; }

        public MvvmExtQuantumAQFT_RAW_PULSES()
        {
            Data = new D2fQuantumAQ_FT_RAW_PULSES();
            Parent = null;
            ConstructExt();
        }

        /// <summary>
        /// Stores data without a null check; PoolEventsMvvm and the forwarded methods dereference
        /// it.
        /// </summary>
        public MvvmExtQuantumAQFT_RAW_PULSES(D2fQuantumAQ_FT_RAW_PULSES data)
        {
            Data = data; 
            Parent = null; 
            ConstructExt();
        }
        /// <summary>
        /// Fetches the manager for key and points its file's m_GenDCM back at it. If Instance
        /// yields null, null is returned.
        /// </summary>
        public static DrcGenericContextManager<MvvmExtQuantumAQFT_RAW_PULSES> TheDataContextManager(object key)
        {
            var gDCM = DrcGenericContextManager<MvvmExtQuantumAQFT_RAW_PULSES>.Instance(key);
            if (gDCM != null)
                gDCM.TheFile.m_GenDCM = gDCM;
            return gDCM;
        }
        #endregion

        #region PoolEvents Element
        /// <summary>
        /// Creates the extension on first access and caches it in the element's m_PartialExt, so
        /// MyPoolEventMvvmTree and this property hand out the same object.
        /// </summary>
        public MvvmExtCstPoolEventsOnePulseObsMapBin PoolEventsMvvm
        {
            get
            {
                var partialExt = Data.PoolEventsMvvm;
                if (partialExt.m_PartialExt == null)
                    partialExt.m_PartialExt = new MvvmExtCstPoolEventsOnePulseObsMapBin(partialExt, this);
                return (partialExt.m_PartialExt as MvvmExtCstPoolEventsOnePulseObsMapBin);
            }
        }

        /// <summary>
        /// Used as the GetDC callback, so the root is fetched through the property when the context
        /// needs it.
        /// </summary>
        private MvvmExtCstPoolEventsOnePulseObsMapBin GetPoolEventsMvvmRoot()
        {
            return PoolEventsMvvm;
        }

        /// <summary>
        /// Builds a data context over the pool-events root from m_GenDCM with the caller's options.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstPoolEventsOnePulseObsMapBin> ThePoolEventsMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.Replicated, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var gomfdc = new GetMvvmObjForDC<MvvmExtCstPoolEventsOnePulseObsMapBin>(GetPoolEventsMvvmRoot);
            return m_GenDCM.GetDC(gomfdc, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }
        #endregion

        #region AssociatedPoolConfig Element
        /// <summary>
        /// Follows the same lazy, cached extension pattern, for the associated pool configuration.
        /// </summary>
        public MvvmExtCstPoolConfig AssociatedPoolConfigMvvm
        {
            get
            {
                var partialExt = Data.AssociatedPoolConfigMvvm;
                if (partialExt.m_PartialExt == null)
                    partialExt.m_PartialExt = new MvvmExtCstPoolConfig(partialExt, this);
                return (partialExt.m_PartialExt as MvvmExtCstPoolConfig);
            }
        }

        private MvvmExtCstPoolConfig GetAssociatedPoolConfigMvvmRoot()
        {
            return AssociatedPoolConfigMvvm;
        }

        /// <summary>
        /// Builds a data context over the pool-config root; requires TheDataContextManager to have
        /// run.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstPoolConfig> TheAssociatedPoolConfigMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.Replicated, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var gomfdc = new GetMvvmObjForDC<MvvmExtCstPoolConfig>(GetAssociatedPoolConfigMvvmRoot);
            return m_GenDCM.GetDC(gomfdc, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }
        #endregion

        #region Access to generated methods
        /// <summary>
        /// From here to UnLoad, every method passes straight to Data and returns its result.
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
        public bool IsOpen()
        {
            return Data.IsOpen();
        }
        public int Open(string csPath, string csAlias1, string csAlias2, string csMode, string csFileSet, bool bCreate, Modim ObjDim = null, long liDimDyn = 0, long liDimExp = 0)
        {
            return Data.Open(csPath, csAlias1, csAlias2, csMode, csFileSet, bCreate, ObjDim, liDimDyn, liDimExp);
        }
        public bool SaveFileAsXml(string csFullPath)
        {
            return Data.SaveFileAsXml(csFullPath);
        }
        public bool UpdateFileFromXml(string csFullPath)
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
        public bool UnLoad()
        {
            return Data.UnLoad();
        }
        /// <summary>
        /// Left empty, so neither constructor adds anything beyond Data and Parent.
        /// </summary>
        private void ConstructExt()
        {
        }

        private void SaveExt()
        {
        }
        
        private void CancelExt()
        {
        }
        
        private void ClearExt()
        {
        }
        
        private void CopyToExt(MvvmExtQuantumAQFT_RAW_PULSES destination)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Plain storage behind AssociatedTimingEvent; nothing in this class reads it.
        /// </summary>
        private TimingEvents m_associatedTimingEvent;
        /// <summary>
        /// Caches the configured pool-events tree; null means the next get must configure it again.
        /// </summary>
        private MvvmExtCstPoolEventsOnePulseObsMapBin m_myPoolEventMvvmTree;

        public TimingEvents AssociatedTimingEvent
        {
            get { return m_associatedTimingEvent; }
            set { m_associatedTimingEvent = value; }
        }
        /// <summary>
        /// The getter returns the cached tree, or configures PoolEventsMvvm as Master on first use.
        /// The setter saves the current tree to memory before replacing it.
        /// </summary>
        public MvvmExtCstPoolEventsOnePulseObsMapBin MyPoolEventMvvmTree
        {
            get
            {
                // Configuration runs only while the field is null. A non-null tree assigned
                // through the setter is therefore not switched to Master mode or tagged with a
                // path.
                if(m_myPoolEventMvvmTree == null)
                {
                    m_myPoolEventMvvmTree = PoolEventsMvvm;
                    // Because PoolEventsMvvm returns the cached extension, this switches the same
                    // object that other readers of PoolEventsMvvm see.
                    m_myPoolEventMvvmTree.SetDrcDataMode(DrcDataMode.Master, true, true, true);
                    // Records the file path on the tree so that log lines name the file it came
                    // from.
                    m_myPoolEventMvvmTree.ForInfo_AssociatedDrcFileName = GetFullPath();

                    // Inside an accessor, GetCurrentMethod().Name is the accessor name, so the
                    // message reads like "get_MyPoolEventMvvmTree GET: <full path>".
                    string debugMessage = System.Reflection.MethodInfo.GetCurrentMethod().Name + " GET: " + m_myPoolEventMvvmTree.ForInfo_AssociatedDrcFileName;
                    SyreDor.Class.AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimingEvents, debugMessage);
                }
                return m_myPoolEventMvvmTree;
            }
            set
            {
                // Assigning null acts as a release: the old tree is saved, and the next get
                // rebuilds and reconfigures from PoolEventsMvvm. The save also runs when the same
                // tree is assigned again.
                if(m_myPoolEventMvvmTree != null)
                {
                    // Commits pending changes in memory only, before the reference is dropped or
                    // replaced.
                    m_myPoolEventMvvmTree.Save(DrcCommitFlags.MemoryOnly);
                    // Logged as "set_MyPoolEventMvvmTree RELEASE: <path>", naming the tree being
                    // released.
                    string debugMessage = System.Reflection.MethodInfo.GetCurrentMethod().Name + " RELEASE: " + m_myPoolEventMvvmTree.ForInfo_AssociatedDrcFileName;
                    SyreDor.Class.AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimingEvents, debugMessage);
                }

                m_myPoolEventMvvmTree = value;
            }
        }
    }
}
