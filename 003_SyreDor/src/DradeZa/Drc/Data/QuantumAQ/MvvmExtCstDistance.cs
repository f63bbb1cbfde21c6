/*
 * Wraps one MvvmCstStyle item and lets callers attach extra custom data wrappers to it.
 * AddCustomDW registers a wrapper either in a per-instance list or, when a key is given, in a
 * static dictionary shared by every instance of this class. The On* hooks then drive those
 * wrappers through save, cancel, clear and copy alongside the item. The remaining members forward
 * straight to Data. Because the shared dictionary is static, a hook run on any one instance acts
 * on every keyed wrapper.
 */
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>Auto-generated (type: BasDataCstXMLquantumXML) class for MvvmcstDistance data item customization</summary>
    public sealed class MvvmExtCstDistance : IMvvmPartialExtInterface
    {
        //automatic generated internals
        List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Shared by all instances of this class and created lazily on the first keyed
        /// registration. Nothing in this class removes entries, so a key keeps mapping to the same
        /// wrapper once stored.
        /// </summary>
        static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// Without a key, this always creates a new wrapper from initialValue and defaultValue and
        /// appends it to the per-instance list, creating the list on first use. The list order is
        /// the registration order that OnCopyTo depends on. With a key, it returns the wrapper
        /// already stored under it, or creates and stores one, so initialValue and defaultValue
        /// only count on the first call for that key. A key must always be used with the same
        /// FieldT, because the stored wrapper is cast back and a mismatch throws
        /// InvalidCastException.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> res;
            if (staticKey == null)
            {
                if (m_CustomsDW != null)
                {
                    res = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_CustomsDW.Add(res);
                    return res;
                }
                else
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                    res = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_CustomsDW.Add(res);
                    return res;
                }
            }
            else
            {
                m_SharedCustomsDW = m_SharedCustomsDW ?? new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper resBase;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out resBase))
                {
                    res = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, res);
                }
                else
                {
                    res = (CustomDataWrapper<FieldT>)resBase;
                }
                return res;
            }
        }
        /// <summary>
        /// Follows the same registration rules as the overload above, but builds the wrapper from
        /// linkedEnumStorage instead of an initial value. A keyed call that finds an existing
        /// wrapper ignores both linkedEnumStorage and defaultValue.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> res;
            if (staticKey == null)
            {
                if (m_CustomsDW != null)
                {
                    res = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_CustomsDW.Add(res);
                    return res;
                }
                else
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                    res = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_CustomsDW.Add(res);
                    return res;
                }
            }
            else
            {
                m_SharedCustomsDW = m_SharedCustomsDW ?? new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper resBase;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out resBase))
                {
                    res = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, res);
                }
                else
                {
                    res = (CustomDataWrapper<FieldT>)resBase;
                }
                return res;
            }
        }
        /// <summary>
        /// Blocks parameterless construction, so instances come only from the internal constructor
        /// that binds a data item.
        /// </summary>
        private MvvmExtCstDistance() { }
        /// <summary>
        /// Data must not be null, because every forwarding member below dereferences it. Parent is
        /// stored as given and not read anywhere in this class.
        /// </summary>
        internal MvvmExtCstDistance(MvvmCstDistance data, object parent)
        {
            Data = data;
            Parent = parent;
        }
        public MvvmCstDistance Data { get; private set; }
        public object Parent { get; private set; }

        /// <summary>
        /// Gets the Distance
        /// </summary>
        public DrcSimpleDataWrapper<int> Distance
        {
            // These four getters read Data's property on every call, so nothing is cached in this
            // extension.
            get { return Data.Distance; }
        }
        /// <summary>
        /// Gets the NbOfRelays
        /// </summary>
        public DrcSimpleDataWrapper<int> NbOfRelays
        {
            get { return Data.NbOfRelays; }
        }
        /// <summary>
        /// Gets the DistanceStr
        /// </summary>
        public DrcSimpleDataWrapper<string> DistanceStr
        {
            get { return Data.DistanceStr; }
        }
        /// <summary>
        /// Gets the DistanceUnit
        /// </summary>
        public DrcSimpleDataWrapper<string> DistanceUnit
        {
            get { return Data.DistanceUnit; }
        }

        /// <summary>Called before save</summary>
        public void OnSave()
        {
            // A null list or dictionary means nothing was registered in that group, so it is
            // skipped. Per-instance wrappers are saved first and shared ones second, with the same
            // flags value passed to both.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_CustomsDW)
                    customData.Save(unchecked((DrcCommitFlags)int.MinValue));
            }
            // The shared group is saved from whichever instance runs this hook, so one instance's
            // save also saves keyed wrappers that other instances registered.
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_SharedCustomsDW.Values)
                    customData.Save(unchecked((DrcCommitFlags)int.MinValue));
            }
        }

        /// <summary>Called after save</summary>
        public void OnSaved()
        {
        }

        /// <summary>Called before Commit</summary>
        public void OnCommit()
        {
        }

        /// <summary>Called before Cancel</summary>
        public void OnCancel()
        {
            // Every custom wrapper gets Cancel(true), per-instance ones first. Cancelling the
            // shared group also reverts keyed values that other instances see.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_CustomsDW)
                    customData.Cancel(true);
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_SharedCustomsDW.Values)
                    customData.Cancel(true);
            }
        }

        /// <summary>Called before Clear</summary>
        public void OnClear()
        {
            // Clears custom wrappers only, while Data itself is cleared through Clear further
            // down. Clearing the shared group resets the keyed values seen by all instances.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_CustomsDW)
                    customData.Clear();
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_SharedCustomsDW.Values)
                    customData.Clear();
            }
        }

        //called after copyTo & explicit copy
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var destCustom = dest as MvvmExtCstDistance;
            // Copies per-instance wrappers pairwise by index, so both sides must have registered
            // the same wrapper types in the same order. If dest is another type, either list is
            // null, or the counts differ (for example 3 against 2), nothing is copied at all.
            // Shared wrappers are skipped because both instances already hold the same objects.
            if (destCustom != null && m_CustomsDW != null && destCustom.m_CustomsDW != null && m_CustomsDW.Count == destCustom.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; i++)
                    m_CustomsDW[i].CopyTo(destCustom.m_CustomsDW[i]);
            }
        }

        public void OnRemove()
        {
        }

        public void OnDispose()
        {
        }

        //handling of mvvm notification
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this extension as the sender, and does nothing when there
        /// are no subscribers.
        /// </summary>
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }

        /// <summary>
        /// True only while at least one handler is subscribed to PropertyChanged.
        /// </summary>
        public bool NeedsNotifyPropertyChange
        {
            get { return PropertyChanged != null; }
        }

        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
        }

        public void OnCollectionChange()
        {
        }

        //Keep track of ObjectInfo
        public DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo ObjectInfo { get { return Data.ObjectInfo; } }

        /// <summary>Called for each item after LoadAllAsync() activation.</summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo) { }

        public int ExtVersion { get { return 5; } }

         /// <summary>
         /// From here on each member forwards to Data and leaves the custom wrappers untouched.
         /// Cancel here reverts only the item, while OnCancel handles the wrappers.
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

        public void Parse(string s, StPrecision stTimePrecision = StPrecision.High)
        {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        /// The default flags differ: Save uses HasResults while Commit uses IsNotScreenshot.
        /// </summary>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.HasResults)
        {
            Data.Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        public void Commit(DrcCommitFlags flags = DrcCommitFlags.IsNotScreenshot)
        {
            Data.Commit(flags);
        }

        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = default(bool?), bool? enableDrcNotification = default(bool?), bool? enableAutomaticCommit = default(bool?))
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }

        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.High)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// Copies only the data item, since custom wrappers are copied by OnCopyTo. A null
        /// destination throws NullReferenceException.
        /// </summary>
        public void CopyTo(MvvmExtCstDistance destination)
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
        /// Disposes only Data. Custom wrappers are disposed neither here nor in OnDispose, which is
        /// empty.
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }
    }
}
