/*
 * Wraps an MvvmCstIOSetupParam held in Data, exposes its string data wrappers, and passes the
 * editing operations (save, cancel, commit, parse, copy, clear, reset, dispose) straight through
 * to it. It also manages extra custom data wrappers in two stores: a per-instance list, and a
 * static dictionary keyed by a string that every instance shares. OnSave, OnCancel and OnClear
 * walk both stores, then call an empty Ext hook. OnCopyTo pairs only the per-instance wrappers, by
 * position. DisplayName looks up a translation from the LanguageId and Name values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Drc.DataDirectAcces;
// IDT_DrcDirectAccesCodeGen_AdditionalUsingDeclaration_Begin
// IDT_DrcDirectAccesCodeGen_AdditionalUsingDeclaration_End

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmExtCstIOSetupParam : IMvvmPartialExtInterface, IDrcEditableObject
    {
        /// <summary>
        /// Per-instance custom wrappers, created lazily by AddCustomDW when no staticKey is given.
        /// Insertion order matters because OnCopyTo pairs entries by index with another instance's
        /// list.
        /// </summary>
        List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so one dictionary serves every instance. OnSave, OnCancel and OnClear on any
        /// instance act on every shared entry, including those registered by other instances.
        /// </summary>
        static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        public MvvmCstIOSetupParam Data { get; private set; }
        public Object Parent { get; private set; }

        /// <summary>
        /// Runs as the last step of the public constructor, after Data and Parent are set, so hook
        /// code may read both.
        /// </summary>
        void ConstructExt()
        {
            // IDT_DrcDirectAccesCodeGen_ObjectConstructor_Begin

            // IDT_DrcDirectAccesCodeGen_ObjectConstructor_End
        }

        /// <summary>
        /// With a null staticKey, a fresh wrapper is built from the initial and default values and
        /// appended to this instance's list. With a key, the wrapper already stored under that key
        /// is returned, and the given values are ignored. For example, two instances both calling
        /// with key "k" receive the same wrapper object, holding the first caller's initial value.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> result;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(result);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper dbdw;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out dbdw))
                {
                    result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, result);
                }
                else
                {
                    // The cast throws InvalidCastException if the key was first registered with a
                    // different FieldT.
                    result = (CustomDataWrapper<FieldT>)dbdw;
                }
            }

            return result;
        }

        /// <summary>
        /// Same lookup-or-create rules as the overload above, but the new wrapper is built over
        /// linkedEnumStorage instead of an initial value. A shared key reused with a different
        /// FieldT fails on the cast here too.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> result;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(result);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper dbdw;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out dbdw))
                {
                    result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, result);
                }
                else
                {
                    result = (CustomDataWrapper<FieldT>)dbdw;
                }
            }

            return result;
        }

        /// <summary>
        /// Leaves Data and Parent unset and skips ConstructExt. Every forwarding member
        /// dereferences Data, so they cannot be used on an instance built this way.
        /// </summary>
        MvvmExtCstIOSetupParam()
        { }

        /// <summary>
        /// data must be non-null because every exposed wrapper and forwarded operation reads
        /// through it. parent is stored as given and not used elsewhere in this class.
        /// </summary>
        internal MvvmExtCstIOSetupParam(MvvmCstIOSetupParam data, Object parent)
        {
            Data = data;
            Parent = parent;
            ConstructExt();
        }

        /// <summary>
        /// Returns Data's wrapper object itself, not a copy of its value, so edits made through it
        /// change Data. The same holds for the four string properties below.
        /// </summary>
        public DrcSimpleDataWrapper<System.String> IOType
        {
            get { return Data.IOType; }
        }

        public DrcSimpleDataWrapper<System.String> Name
        {
            get { return Data.Name; }
        }

        public DrcSimpleDataWrapper<System.String> LanguageId
        {
            get { return Data.LanguageId; }
        }

        public DrcSimpleDataWrapper<System.String> Value
        {
            get { return Data.Value; }
        }

        public DrcSimpleDataWrapper<System.String> DefaultValue
        {
            get { return Data.DefaultValue; }
        }

        /// <summary>
        /// Evaluated on every get with the current LanguageId and Name values, so it follows
        /// changes to either without any caching.
        /// </summary>
        public string DisplayName
        {
            get { return DradeZa.Quantum.Translation.TranslateProvider.GetTranslation(LanguageId.Value, Name.Value); }
        }

        void SaveExt()
        {
            // IDT_DrcDirectAccesCodeGen_ObjectSave_Begin

            // IDT_DrcDirectAccesCodeGen_ObjectSave_End
        }

        void CancelExt()
        {
            // IDT_DrcDirectAccesCodeGen_ObjectCancel_Begin

            // IDT_DrcDirectAccesCodeGen_ObjectCancel_End
        }

        void ClearExt()
        {
            // IDT_DrcDirectAccesCodeGen_ObjectClear_Begin

            // IDT_DrcDirectAccesCodeGen_ObjectClear_End
        }

        void CopyToExt(MvvmExtCstIOSetupParam destination)
        {
            // IDT_DrcDirectAccesCodeGen_ObjectCopyTo_Begin

            // IDT_DrcDirectAccesCodeGen_ObjectCopyTo_End
        }


        #region INTERFACE IMvvmPartialExtInterface

        /// <summary>
        /// Commits each custom wrapper with ResetValueWithLocal, per-instance entries first and
        /// then shared ones, and only then runs SaveExt.
        /// </summary>
        public void OnSave()
        {
            // Local variables
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_CustomsDW)
                {
                    dbdw.Save(DrcCommitFlags.ResetValueWithLocal);
                }
            }

            // Static variables
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_SharedCustomsDW.Values)
                {
                    dbdw.Save(DrcCommitFlags.ResetValueWithLocal);
                }
            }

            SaveExt();
        }

        public void OnSaved()
        {}

        public void OnCommit()
        {}

        /// <summary>
        /// Cancels each custom wrapper with true as its argument, in the same order as OnSave,
        /// before CancelExt runs.
        /// </summary>
        public void OnCancel()
        {
            // Local variables
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_CustomsDW)
                {
                    dbdw.Cancel(true);
                }
            }

            // Static variables
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_SharedCustomsDW.Values)
                {
                    dbdw.Cancel(true);
                }
            }

            CancelExt();
        }

        /// <summary>
        /// Clears every custom wrapper, per-instance then shared, then runs ClearExt. Data itself
        /// is not cleared here; Clear below does that.
        /// </summary>
        public void OnClear()
        {
            // Local variables
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_CustomsDW)
                {
                    dbdw.Clear();
                }
            }

            // Static variables
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dbdw in m_SharedCustomsDW.Values)
                {
                    dbdw.Clear();
                }
            }

            ClearExt();
        }

        /// <summary>
        /// Acts only when dest is also an MvvmExtCstIOSetupParam. Shared wrappers are the same
        /// objects on both sides, so only per-instance ones are copied.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var destExt = dest as MvvmExtCstIOSetupParam;
            if (destExt != null)
            {
                // Local variable
                if (m_CustomsDW != null && destExt.m_CustomsDW != null && m_CustomsDW.Count == destExt.m_CustomsDW.Count)
                {
                    for (int i = 0; i < m_CustomsDW.Count; ++i)
                    {
                        m_CustomsDW[i].CopyTo(destExt.m_CustomsDW[i]);
                    }
                }

                CopyToExt(destExt);
            }
        }

        public void OnRemove()
        { }

        public void OnDispose()
        { }

        #endregion // INTERFACE IMvvmPartialExtInterface


        #region INTERFACE IDrcEditableObject

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this object as sender, only when at least one handler is
        /// attached.
        /// </summary>
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// True only while at least one PropertyChanged handler is subscribed.
        /// </summary>
        public bool NeedsNotifyPropertyChange
        {
            get { return PropertyChanged != null; }
        }

        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        { }

        public void OnCollectionChange()
        { }

        public IMvvmObjectInfo ObjectInfo
        {
            get { return Data.ObjectInfo; }
        }

        /// <summary>
        /// This method is callable for newly added object
        /// </summary>
        /// <param name="objectInfo">Object info of this object</param>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        { }

        /// <summary>
        /// A fixed value of 5, read through the IDrcEditableObject interface.
        /// </summary>
        public int ExtVersion
        {
            get {return 5;}
        }

        #endregion IDrcEditableObject

        #region FORWARD DrcBaseDataWrapper FROM Data

        /// <summary>
        /// Members from here to the end pass their arguments unchanged to the matching member of
        /// Data and return its result. The custom wrappers are not involved.
        /// </summary>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }

        public bool IsDirty
        {
            get { return Data.IsDirty; }
            set { Data.IsDirty = value; }
        }

        public bool IsDrcNotificationActive
        {
            get { return Data.IsDrcNotificationActive; }
            set { Data.IsDrcNotificationActive = value; }
        }

        public string MemberName
        {
            get { return Data.MemberName; }
        }

        public bool IsLocal
        {
            get { return Data.IsLocal; }
        }

        public bool IsMvvmNotificationActive
        {
            get { return Data.IsMvvmNotificationActive; }
            set { Data.IsMvvmNotificationActive = value; }
        }

        public bool IsNotValidIfMaxVal
        {
            get { return Data.IsNotValidIfMaxVal; }
            set { Data.IsNotValidIfMaxVal = value; }
        }

        public bool IsNotValidIfMinVal
        {
            get { return Data.IsNotValidIfMinVal; }
            set { Data.IsNotValidIfMinVal = value; }
        }

        public bool IsReadOnly
        {
            get { return Data.IsReadOnly; }
            set { Data.IsReadOnly = value; }
        }

        public void Parse(string s, DradeZa.Drc.StPrecision stTimePrecision = StPrecision.Second)
        {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        /// With no argument, the flags passed on are Auto combined with End.
        /// </summary>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Auto | DrcCommitFlags.End)
        {
            Data.Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        /// <summary>
        /// With no argument, the flags passed on are Local combined with Drc.
        /// </summary>
        public void Commit(DrcCommitFlags flags=DrcCommitFlags.Local|DrcCommitFlags.Drc)
        {
            Data.Commit(flags);
        }

        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(String format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }

        public bool TryParse(string s, DradeZa.Drc.StPrecision stTimePrecision = StPrecision.Second)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// Copies Data into destination.Data only; the custom wrappers are left alone, unlike
        /// OnCopyTo. destination must be non-null, since its Data is read.
        /// </summary>
        public void CopyTo(MvvmExtCstIOSetupParam destination)
        {
            Data.CopyTo(destination.Data);
        }

        public void Clear()
        {
            Data.Clear();
        }

        public void ResetData()
        {
            Data.ResetData();
        }

        public void ResetUI()
        {
            Data.ResetUI();
        }

        public ADrcContext DataContext
        {
            get { return Data.DataContext; }
            set { Data.DataContext = value; }
        }

        /// <summary>
        /// Disposes only Data. The custom wrappers and the shared dictionary are untouched, and
        /// OnDispose does nothing.
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }
        #endregion
    }

}
