/*
 * Two sealed classes wrap a generated data object held in Data. They forward most editing,
 * parsing, saving and notification members to it unchanged, and add extra custom data wrappers of
 * their own. AddCustomDW puts each wrapper either in a list owned by the instance or, when a key
 * is given, in a static dictionary shared by every instance of that class. OnSave, OnCancel and
 * OnClear then walk the instance list first and the shared dictionary second; OnCopyTo copies only
 * the instance list, pairing wrappers by index. MvvmExtCstRound also registers one int wrapper at
 * construction, lazily attaches a companion object to its TextMap, and converts that map to and
 * from a delimited string.
 */
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Registers no custom wrappers in its constructor, so m_CustomsDW stays null until the first
    /// call to AddCustomDW without a key.
    /// </summary>
    public sealed class MvvmExtCstCategory : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Per-instance wrappers in the order they were added; OnCopyTo relies on that order to
        /// pair a source wrapper with its destination.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so one dictionary serves every MvvmExtCstCategory; a Save, Cancel or Clear on
        /// any instance also reaches the wrappers registered by other instances.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        
        public MvvmCstCategory Data { get; private set; }
        public object Parent { get; private set; }
        /// <summary>
        /// Without a key, this always creates a new wrapper and appends it to the instance list.
        /// With a key, it returns the wrapper already stored under that key and ignores both value
        /// arguments. For example, AddCustomDW&lt;int&gt;(5, 0, "k") followed by
        /// AddCustomDW&lt;int&gt;(9, 0, "k") returns the first wrapper, which still holds 5. The
        /// cast on the stored path throws InvalidCastException if the key was first registered with
        /// another FieldT.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ret;
            if (staticKey == null)
            {
                if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
                ret = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(ret);
            }
            else
            {
                if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
                DrcBaseDataWrapper v;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out v))
                {
                    ret = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ret);
                }
                else
                {
                    ret = (CustomDataWrapper<FieldT>)v;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same key rules as the other overload, but the wrapper is built from linkedEnumStorage
        /// rather than from an initial value.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ret;
            if (staticKey == null)
            {
                if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
                ret = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(ret);
            }
            else
            {
                if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
                DrcBaseDataWrapper v;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out v))
                {
                    ret = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ret);
                }
                else
                {
                    ret = (CustomDataWrapper<FieldT>)v;
                }
            }
            return ret;
        }

        /// <summary>
        /// Blocks construction without a Data object, which every forwarding member dereferences.
        /// </summary>
        private MvvmExtCstCategory() { }

        /// <summary>
        /// Data must be non-null: Category, the lifecycle forwarders and Dispose all read through
        /// it without a check.
        /// </summary>
        internal MvvmExtCstCategory(MvvmCstCategory data, object parent)
        {
            Data = data;
            Parent = parent;
        }

        
		/// <summary>
		/// These return Data's own wrapper objects, so edits through them change Data directly.
		/// </summary>
		public DrcSimpleDataWrapper<string> Category { get { return Data.Category; } }
		public DrcSimpleDataWrapper<string> CategoryAbbrev { get { return Data.CategoryAbbrev; } }
        /// <summary>
        /// Saves with the Associative flag, first the instance wrappers and then the shared ones;
        /// it does nothing when neither collection was ever created.
        /// </summary>
        public void OnSave() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Save(DrcCommitFlags.Associative); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Save(DrcCommitFlags.Associative); } } }
        public void OnSaved() { }
        public void OnCommit() { }
        /// <summary>
        /// Same traversal as OnSave, calling Cancel on each wrapper.
        /// </summary>
        public void OnCancel() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Cancel(); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Cancel(); } } }
        /// <summary>
        /// Same traversal as OnSave, calling Clear on each wrapper.
        /// </summary>
        public void OnClear() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Clear(); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Clear(); } } }
        /// <summary>
        /// Copies only when dest is the same class and both lists exist with equal counts, so a
        /// source with 2 wrappers and a destination with 1 copies nothing. Shared wrappers are not
        /// copied, since both sides already see the same objects.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest) { MvvmExtCstCategory d = dest as MvvmExtCstCategory; if (d != null) {  if ( m_CustomsDW != null && d.m_CustomsDW != null && m_CustomsDW.Count == d.m_CustomsDW.Count)  {  for (int i=0;i<m_CustomsDW.Count;i++)  {   m_CustomsDW[i].CopyTo(d.m_CustomsDW[i]); } } } }
        public void OnRemove() { }
        public void OnDispose() { }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The sender is this wrapper rather than Data; NeedsNotifyPropertyChange lets callers skip
        /// building the arguments when nobody listens.
        /// </summary>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args) { if (PropertyChanged != null) { PropertyChanged(this, args); } }
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) { }
        public void OnCollectionChange() { }
        /// <summary>
        /// The as cast yields null when Data is not an ADrcMvvmObject&lt;Id2sCstCategory&gt;, and
        /// the property access then throws NullReferenceException.
        /// </summary>
        public IMvvmObjectInfo ObjectInfo { get { return (Data as ADrcMvvmObject<Id2sCstCategory>).ObjectInfo; } }
        public void OnCreateItem(IMvvmObjectInfo objectInfo) { }
        public int ExtVersion { get { return 5; } }
        /// <summary>
        /// From here on, members pass their arguments unchanged to Data and do not touch the custom
        /// wrappers.
        /// </summary>
        public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
        public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }
        public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
        public string MemberName { get { return Data.MemberName; } }
        public bool IsLocal { get { return Data.IsLocal; } }
        public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }
        public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }
        public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
        public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Ms) { Data.Parse(s, stTimePrecision); }
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Last) { Data.Save(autoCommit); }
        public void SaveAsXml(string csFullPath) { Data.SaveAsXml(csFullPath); }
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.First) { Data.Commit(flags); }
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) { Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }
        public string ToString(string format, IFormatProvider formatProvider) { return Data.ToString(format, formatProvider); }
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Ms) { return Data.TryParse(s, stTimePrecision); }
        /// <summary>
        /// Copies Data only; custom wrappers are copied by OnCopyTo. destination must be non-null.
        /// </summary>
        public void CopyTo(MvvmExtCstCategory destination) { Data.CopyTo(destination.Data); }
        public void Clear() { Data.Clear(); }
        public void ResetData() { Data.ResetData(); }
        public void ResetUI() { Data.ResetUI(); }
        public ADrcContext DataContext { get { return Data.DataContext; } set { Data.DataContext = value; } }
        /// <summary>
        /// Disposes the Data object that was passed to the constructor.
        /// </summary>
        public void Dispose() { Data.Dispose(); }
    }
}

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Same pattern as MvvmExtCstCategory, plus an extension wrapper DwInt, empty Ext hooks and a
    /// string view of TextMap.
    /// </summary>
    public sealed class MvvmExtCstRound : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
    {
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Separate from the category class's dictionary, because a static field belongs to its own
        /// declaring class.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        
        public MvvmCstRound Data { get; private set; }
        public object Parent { get; private set; }
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ret;
            if (staticKey == null)
            {
                if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
                ret = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(ret);
            }
            else
            {
                if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
                DrcBaseDataWrapper v;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out v))
                {
                    ret = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ret);
                }
                else
                {
                    ret = (CustomDataWrapper<FieldT>)v;
                }
            }
            return ret;
        }

        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ret;
            if (staticKey == null)
            {
                if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
                ret = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(ret);
            }
            else
            {
                if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
                DrcBaseDataWrapper v;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out v))
                {
                    ret = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ret);
                }
                else
                {
                    ret = (CustomDataWrapper<FieldT>)v;
                }
            }
            return ret;
        }

        private MvvmExtCstRound() { }

        internal MvvmExtCstRound(MvvmCstRound data, object parent)
        {
            Data = data;
            Parent = parent;
            // Runs after Data and Parent are set. Because it registers DwInt first, index 0 of
            // m_CustomsDW is DwInt in every instance, and OnCopyTo therefore pairs DwInt with
            // DwInt.
            ConstructExt();
        }

        /// <summary>
        /// Keyless, so each instance gets its own wrapper, built with the initial and default
        /// values given here.
        /// </summary>
        private void ConstructExt() { DwInt = this.AddCustomDW<int>(1234567, int.MinValue); }

        
		public DrcSimpleDataWrapper<string> RoundName { get { return Data.RoundName; } }
		public DrcSimpleDataWrapper<string> OneRoundName { get { return Data.OneRoundName; } }
		public DrcSimpleDataWrapper<string> ShortRoundName { get { return Data.ShortRoundName; } }
		public DrcMvvmObsArray1D<int, MvvmSimpleObsItem<int>> IdList { get { return Data.IdList; } }
		public DrcSimpleDataWrapper<int> NBMaxRounds { get { return Data.NBMaxRounds; } }
		/// <summary>
		/// The companion is stored in the map's m_PartialExt, so repeated reads return the same
		/// companion, parented to the first MvvmExtCstRound that read it.
		/// </summary>
		public MvvmExtCstStringObsMapBin TextMap { get { var tmp = Data.TextMap; if (tmp.m_PartialExt == null) { tmp.m_PartialExt = new MvvmExtCstStringObsMapBin(tmp, this);} return tmp.m_PartialExt as MvvmExtCstStringObsMapBin; } }
        /// <summary>
        /// Empty hooks, each called at the end of its matching lifecycle method.
        /// </summary>
        private void SaveExt() {  }
        private void CommitExt() {  }
        private void CancelExt() {  }
        private void ClearExt() {  }
        private void CopyToExt(MvvmExtCstRound destination) {  }
        /// <summary>
        /// The custom wrappers are saved first, then SaveExt runs.
        /// </summary>
        public void OnSave() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Save(DrcCommitFlags.Associative); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Save(DrcCommitFlags.Associative); } } SaveExt(); }
        public void OnSaved() { }
        public void OnCommit() { CommitExt(); }
        public void OnCancel() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Cancel(); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Cancel(); } } CancelExt(); }
        public void OnClear() { if (m_CustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_CustomsDW) { customdw.Clear(); } } if (m_SharedCustomsDW != null) { foreach (DrcBaseDataWrapper customdw in m_SharedCustomsDW.Values) { customdw.Clear(); } } ClearExt(); }
        /// <summary>
        /// CopyToExt runs whenever dest is an MvvmExtCstRound, even when the wrapper lists were
        /// skipped because they differ.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest) { MvvmExtCstRound d = dest as MvvmExtCstRound; if (d != null) {  if ( m_CustomsDW != null && d.m_CustomsDW != null && m_CustomsDW.Count == d.m_CustomsDW.Count)  {  for (int i=0;i<m_CustomsDW.Count;i++)  {   m_CustomsDW[i].CopyTo(d.m_CustomsDW[i]); } } CopyToExt(d); } }
        public void OnRemove() { }
        public void OnDispose() { }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args) { if (PropertyChanged != null) { PropertyChanged(this, args); } }
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) { }
        public void OnCollectionChange() { }
        public IMvvmObjectInfo ObjectInfo { get { return (Data as ADrcMvvmObject<Id2sCstRound>).ObjectInfo; } }
        public void OnCreateItem(IMvvmObjectInfo objectInfo) { }
        public int ExtVersion { get { return 5; } }
        public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
        public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }
        public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
        public string MemberName { get { return Data.MemberName; } }
        public bool IsLocal { get { return Data.IsLocal; } }
        public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }
        public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }
        public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
        public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Ms) { Data.Parse(s, stTimePrecision); }
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Last) { Data.Save(autoCommit); }
        public void SaveAsXml(string csFullPath) { Data.SaveAsXml(csFullPath); }
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.First) { Data.Commit(flags); }
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) { Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }
        public string ToString(string format, IFormatProvider formatProvider) { return Data.ToString(format, formatProvider); }
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Ms) { return Data.TryParse(s, stTimePrecision); }
        public void CopyTo(MvvmExtCstRound destination) { Data.CopyTo(destination.Data); }
        public void Clear() { Data.Clear(); }
        public void ResetData() { Data.ResetData(); }
        public void ResetUI() { Data.ResetUI(); }
        public ADrcContext DataContext { get { return Data.DataContext; } set { Data.DataContext = value; } }
        public void Dispose() { Data.Dispose(); }


        /// <summary>
        /// Set once, by ConstructExt.
        /// </summary>
        public CustomDataWrapper<int> DwInt { get; private set; }

        /// <summary>
        /// Le texte représentant des heats de ces tours
        /// La liste est source de l'énumération Id2sCstString
        /// </summary>
        public string HeatListAsAString
        {
            get
            {
                // Each item is followed by ';', the last one included, and an empty map yields "".
                string s = "";
                // Items are sorted by ObjectInfo.Key, and each value is trimmed. For example, key
                // 0 holding " A " and key 1 holding "B" gives "A;B;".
                foreach (var aRound in from aRound in TextMap orderby aRound.ObjectInfo.Key select aRound)
				{
                    s += aRound.str.Value.Trim() + ";";
                }
                return s;
            }
            set
            {
                // ';', ' ' and ',' all act as separators, and empty pieces are dropped, so "A;
                // B,,C" gives A, B and C. A null value throws at Trim.
                string[] sl = value.Trim().Replace("  ", " ").Split(new char[] { ';', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                // If nothing is left after splitting, such as for "" or " ; ", the map is left as
                // it was rather than cleared.
                if (sl.Count() > 0)
                {
                    // Items are rebuilt with keys 0 to n-1 in input order, so the getter returns
                    // them in the same order: "A,B" is read back as "A;B;".
                    TextMap.Clear();
                    ulong l = 0;
                    foreach (string s in sl)
                    {
                        TextMap.CreateItem(l).str.Value = s;
                        l++;
                    }
                }
            }
        }
    }
}
