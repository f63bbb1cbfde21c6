/*
 * Extends a single MvvmCstStyle item with optional custom data wrappers and exposes the item's
 * members through forwarding calls. A wrapper registered without a key lives in this instance's
 * list, while a keyed one lives in a static dictionary that every instance of this class shares.
 * The OnSave, OnCancel, OnClear and OnCopyTo hooks carry those wrappers along with the item. Any
 * instance running a hook therefore also touches keyed wrappers registered through other
 * instances.
 */
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>Auto-generated (type: BasDataCstXMLquantumXML) class for MvvmcstStyle data item customization</summary>
    public sealed class MvvmExtCstStyle : IMvvmPartialExtInterface
    {
        //automatic generated internals
        List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// A single static map for the whole class, built on the first keyed registration. Entries
        /// are only ever added, never removed, by this class.
        /// </summary>
        static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// An unkeyed call always yields a fresh wrapper appended to the per-instance list, which
        /// is created when first needed. A keyed call returns the stored wrapper for that key, or
        /// stores a new one built from initialValue and defaultValue. Later calls with the same key
        /// ignore both values. Reusing a key with a different FieldT makes the cast back fail with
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
        /// Same rules as the overload above, except that a new wrapper is linked to
        /// linkedEnumStorage. An existing keyed wrapper is returned unchanged, whatever storage is
        /// passed.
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
        /// Keeps the class from being built without a data item.
        /// </summary>
        private MvvmExtCstStyle() { }
        /// <summary>
        /// Every forwarding member dereferences Data, so a null data argument surfaces later as
        /// NullReferenceException. Parent is kept but never read in this class.
        /// </summary>
        internal MvvmExtCstStyle(MvvmCstStyle data, object parent)
        {
            Data = data;
            Parent = parent;
        }
        public MvvmCstStyle Data { get; private set; }
        public object Parent { get; private set; }

        /// <summary>
        /// Style and StyleAbbrev read Data's property on every access.
        /// </summary>
        public DrcSimpleDataWrapper<string> Style
        {
           get { return Data.Style; }
        }
        
        public DrcSimpleDataWrapper<string> StyleAbbrev
        {
           get { return Data.StyleAbbrev; }
        }
        
        /// <summary>Called before save</summary>
        public void OnSave()
        {
            // Each group is skipped while still null, meaning nothing was registered in it.
            // Otherwise every wrapper in it is saved with the same flags value.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper customData in m_CustomsDW)
                    customData.Save(unchecked((DrcCommitFlags)int.MinValue));
            }
            // The static group is shared, so saving it here saves keyed wrappers owned by all
            // instances.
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
            // Reverts every custom wrapper with Cancel(true), per-instance ones first. The shared
            // group's revert is visible to every instance using those keys.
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
            // Only custom wrappers are cleared here, and the item is cleared by Clear below.
            // Shared keyed values become cleared for all instances.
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
            var destCustom = dest as MvvmExtCstStyle;
            // Pairs wrappers by list index, so source and destination must have registered
            // matching wrappers in the same order. A non-matching dest type, a missing list or
            // unequal counts (such as 2 against 4) leaves the destination untouched. Shared
            // wrappers need no copy, since both sides reference the same ones.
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
        /// Passes args on unchanged with this extension as the sender, only when handlers are
        /// attached.
        /// </summary>
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }

        /// <summary>
        /// Reports whether any handler is attached to PropertyChanged.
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
         /// The remaining members only forward to Data. This Cancel reverts the item alone, and
         /// custom wrappers are reverted through OnCancel.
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
        /// Save defaults to HasResults, whereas Commit defaults to IsNotScreenshot.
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
        /// Copies the item only, while OnCopyTo copies custom wrappers. The destination must not be
        /// null.
        /// </summary>
        public void CopyTo(MvvmExtCstStyle destination)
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
        /// Disposes only Data, leaving custom wrappers alive, and OnDispose adds no cleanup.
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }
    }
}
