/*
 * Wraps a D2fQuantumAQ_FT_IOSETUP data object for MVVM use. It exposes the data's IOs and
 * IODefaultTypeParams elements as lazily built extension objects, and it passes file operations
 * such as open, clear, update and XML load/save straight to Data. Both constructors set Data,
 * leave Parent null and then run ConstructExt, which registers SelectedIOKey through AddCustomDW.
 * The data-context methods need m_GenDCM, which only the static TheDataContextManager assigns.
 * Custom wrappers are held either per instance or in a static dictionary, keyed by name, that
 * every instance of this class shares.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed partial class MvvmExtQuantumAQFT_IOSETUP: IDrcFile
    {
        #region DRC SECTION QOMPLETE - Do not update - DRC-SECTION-151210-083200
        #region Custom component DataWrapper member handling
        // At least one member is using custom memberwrapper
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so a wrapper stored under a key is shared by every instance of this class; it is
        /// created on the first keyed AddCustomDW call.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        /// <summary>
        /// Set only by TheDataContextManager on the file instance held by the manager; the The...DC
        /// methods dereference it, so they require that call to have happened first.
        /// </summary>
        private DrcGenericContextManager<MvvmExtQuantumAQFT_IOSETUP> m_GenDCM;

        /// <summary>
        /// With no staticKey, a new wrapper is created and kept in this instance's list. With a
        /// key, the wrapper already stored under that key is returned, or a new one is created and
        /// stored. For example, two instances that ask for "k" get the same wrapper, and only the
        /// first call's initialValue and defaultValue take effect. A key must always be used with
        /// the same FieldT, because a mismatch makes the cast throw InvalidCastException.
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
        /// Keeps the same keying rules as the overload above, but builds the wrapper around
        /// linkedEnumStorage instead of an initial value.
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
        /// The generated data object that every forwarded method and element getter acts on.
        /// </summary>
        public D2fQuantumAQ_FT_IOSETUP Data { get; private set; }
        public object Parent { get; private set; }

        /// <summary>
        /// Starts from a fresh, empty data object.
        /// </summary>
        public MvvmExtQuantumAQFT_IOSETUP()
        {
            Data = new D2fQuantumAQ_FT_IOSETUP();
            Parent = null;
            ConstructExt();
        }

        /// <summary>
        /// Stores data as given with no null check; the element getters and forwarded methods
        /// dereference it.
        /// </summary>
        public MvvmExtQuantumAQFT_IOSETUP(D2fQuantumAQ_FT_IOSETUP data)
        {
            Data = data; 
            Parent = null; 
            ConstructExt();
        }
        /// <summary>
        /// Looks up the manager for key. If one exists, it writes itself back into its file's
        /// m_GenDCM so that file's data-context methods can reach it. If Instance yields null, null
        /// is returned and no file is wired.
        /// </summary>
        public static DrcGenericContextManager<MvvmExtQuantumAQFT_IOSETUP> TheDataContextManager(object key)
        {
            var gDCM = DrcGenericContextManager<MvvmExtQuantumAQFT_IOSETUP>.Instance(key);
            if (gDCM != null)
                gDCM.TheFile.m_GenDCM = gDCM;
            return gDCM;
        }
        #endregion

        #region IOs Element
        /// <summary>
        /// Builds the extension object on first read and caches it in the data element's
        /// m_PartialExt, with this wrapper as its owner, so later reads return the same object. If
        /// m_PartialExt holds another type, the as-cast yields null.
        /// </summary>
        public MvvmExtCstIOSetupOneEntryObsMapBin IOsMvvm
        {
            get
            {
                var partialExt = Data.IOsMvvm;
                if (partialExt.m_PartialExt == null)
                    partialExt.m_PartialExt = new MvvmExtCstIOSetupOneEntryObsMapBin(partialExt, this);
                return (partialExt.m_PartialExt as MvvmExtCstIOSetupOneEntryObsMapBin);
            }
        }

        /// <summary>
        /// Passed as the delegate for GetDC, so the root is resolved through the property, and
        /// created if needed, whenever the context asks for it.
        /// </summary>
        private MvvmExtCstIOSetupOneEntryObsMapBin GetIOsMvvmRoot()
        {
            return IOsMvvm;
        }

        /// <summary>
        /// Asks the context manager for a data context over the IOs root, passing every option
        /// through unchanged.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstIOSetupOneEntryObsMapBin> TheIOsMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.Replicated, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var gomfdc = new GetMvvmObjForDC<MvvmExtCstIOSetupOneEntryObsMapBin>(GetIOsMvvmRoot);
            return m_GenDCM.GetDC(gomfdc, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }
        #endregion

        #region IODefaultTypeParams Element
        /// <summary>
        /// Follows the same lazy create-and-cache pattern as IOsMvvm, for the default type
        /// parameters array.
        /// </summary>
        public MvvmExtCstIOSetupParamObsArray IODefaultTypeParamsMvvm
        {
            get
            {
                var partialExt = Data.IODefaultTypeParamsMvvm;
                if (partialExt.m_PartialExt == null)
                    partialExt.m_PartialExt = new MvvmExtCstIOSetupParamObsArray(partialExt, this);
                return (partialExt.m_PartialExt as MvvmExtCstIOSetupParamObsArray);
            }
        }

        private MvvmExtCstIOSetupParamObsArray GetIODefaultTypeParamsMvvmRoot()
        {
            return IODefaultTypeParamsMvvm;
        }

        /// <summary>
        /// Follows the same pattern as TheIOsMvvmDC, for the default type parameters root.
        /// </summary>
        public DrcGenericDataContext<MvvmExtCstIOSetupParamObsArray> TheIODefaultTypeParamsMvvmDC(bool shared = true, DrcDataMode dataMode = DrcDataMode.Replicated, bool useMvvmNotification = false, bool useDrcNotification = false, bool useAutoCommit = false)
        {
            var gomfdc = new GetMvvmObjForDC<MvvmExtCstIOSetupParamObsArray>(GetIODefaultTypeParamsMvvmRoot);
            return m_GenDCM.GetDC(gomfdc, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }
        #endregion

        #region Access to generated methods
        /// <summary>
        /// Each method from here to UnLoad passes its arguments straight to Data and returns its
        /// result unchanged.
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
        /// The Save, Cancel, Clear and CopyTo hooks do nothing for this file.
        /// </summary>
        private void SaveExt()
        {
        }
        
        private void CancelExt()
        {
        }
        
        private void ClearExt()
        {
        }
        
        private void CopyToExt(MvvmExtQuantumAQFT_IOSETUP destination)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Assigned in ConstructExt. The public setter lets callers swap in another wrapper after
        /// construction.
        /// </summary>
        public CustomDataWrapper<ulong> SelectedIOKey { get; set; }

    }

}
