/*
 * Adds custom data wrappers to a contact data object and passes the editable-object members
 * through to the wrapped object. There are two kinds of custom wrapper: ones owned by this
 * instance, kept in a list, and shared ones, kept under a string key in a static dictionary that
 * all instances use. OnSave, OnCancel and OnClear walk both collections, while OnCopyTo copies
 * only the per-instance wrappers, pairing them by position. The remaining members forward to Data,
 * which only the internal constructor sets, so those members need an instance built that way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using Microsoft.Win32;
using DradeZa;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System.Collections.Specialized;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed class MvvmExtCstOneContact : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Per-instance wrappers, created lazily on the first unkeyed AddCustomDW call; the order
        /// they are added in matters because OnCopyTo pairs source and destination wrappers by
        /// index.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so every instance sees the same entries: OnSave, OnCancel or OnClear on any one
        /// instance saves, cancels or clears every shared wrapper, including those registered
        /// through other instances.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        public MvvmCstOneContact Data { get; private set; }
        public object Parent { get; private set; }

        /// <summary>
        /// Without staticKey, a new wrapper is always created and appended to this instance's list.
        /// With a key, the first call stores a new wrapper and later calls with the same key return
        /// that same object. The cast at the reuse step throws InvalidCastException if the key was
        /// first registered with a different FieldT.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper sharedDw;
                // if the dw already exists, the initialValue and the defaultValue is ignored as the previous one is reused
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out sharedDw))
                {
                    dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                {
                    dw = (CustomDataWrapper<FieldT>)sharedDw;
                }
            }
            return dw;
        }

        /// <summary>
        /// Same keyed or unkeyed lookup as the overload above, except the new wrapper is built
        /// around linkedEnumStorage instead of an initial value; on reuse, linkedEnumStorage is
        /// ignored as well.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                // The shared custom DW are never destroyed (to keep track of the shared enums language management)
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper sharedDw;
                // if the dw already exists, the initialValue and the defaultValue is ignored as the previous one is reused
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out sharedDw))
                {
                    dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                {
                    dw = (CustomDataWrapper<FieldT>)sharedDw;
                }
            }
            return dw;
        }

        /// <summary>
        /// Leaves Data and Parent null, so any forwarding member called on such an instance would
        /// throw NullReferenceException.
        /// </summary>
        private MvvmExtCstOneContact()
        {
        }

        internal MvvmExtCstOneContact(MvvmCstOneContact data, object parent)
        {
            this.Data = data;
            this.Parent = parent;
        }

        /// <summary>
        /// Returns Data's own wrapper rather than a copy, so edits made through it change the
        /// underlying contact.
        /// </summary>
        public DrcSimpleDataWrapper<bool> m_Contact => Data.m_Contact;

        /// <summary>
        /// Saves only the custom wrappers, each with DrcCommitFlags.All; Data itself is saved
        /// through Save, not here.
        /// </summary>
        public void OnSave()
        {
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    dw.Save(DrcCommitFlags.All);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Save(DrcCommitFlags.All);
                }
            }
        }

        public void OnSaved()
        {
        }

        public void OnCommit()
        {
        }

        /// <summary>
        /// Cancels every custom wrapper with Cancel(true), shared ones included.
        /// </summary>
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    dw.Cancel(true);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Cancel(true);
                }
            }
        }

        /// <summary>
        /// Clears the per-instance and shared custom wrappers; Data is cleared separately through
        /// Clear.
        /// </summary>
        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    dw.Clear();
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Clear();
                }
            }
        }

        /// <summary>
        /// Copies nothing unless dest is this type and both sides have per-instance lists of equal
        /// length. For example, with three source wrappers and two in dest, the call returns
        /// without copying. Shared wrappers need no copy because both sides already hold the same
        /// objects.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            MvvmExtCstOneContact extDest = dest as MvvmExtCstOneContact;
            if (extDest != null && m_CustomsDW != null && extDest.m_CustomsDW != null && m_CustomsDW.Count == extDest.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; i++)
                {
                    m_CustomsDW[i].CopyTo(extDest.m_CustomsDW[i]);
                }
            }
        }

        public void OnRemove()
        {
        }

        public void OnDispose()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses this extension as the sender; when no handler is attached, the call does nothing.
        /// </summary>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, args);
            }
        }

        /// <summary>
        /// True only while at least one PropertyChanged handler is attached.
        /// </summary>
        public bool NeedsNotifyPropertyChange => PropertyChanged != null;

        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
        }

        public void OnCollectionChange()
        {
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException at run time if Data does not derive from
        /// ADrcMvvmObject&lt;Id2sCstOneContact&gt;.
        /// </summary>
        public IMvvmObjectInfo ObjectInfo => ((ADrcMvvmObject<Id2sCstOneContact>)Data).ObjectInfo;

        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
        }

        /// <summary>
        /// Extension version
        /// </summary>
        public int ExtVersion => 5;

        /// <summary>
        /// From here on, members pass straight through to Data; unlike the On hooks above, none of
        /// them touch the custom wrappers.
        /// </summary>
        public void Cancel(bool useLocalValue = true) => Data.Cancel(useLocalValue);
        public bool IsDirty { get => Data.IsDirty; set => Data.IsDirty = value; }
        public bool IsDrcNotificationActive { get => Data.IsDrcNotificationActive; set => Data.IsDrcNotificationActive = value; }
        public string MemberName => Data.MemberName;
        public bool IsLocal => Data.IsLocal;
        public bool IsMvvmNotificationActive { get => Data.IsMvvmNotificationActive; set => Data.IsMvvmNotificationActive = value; }
        public bool IsNotValidIfMaxVal { get => Data.IsNotValidIfMaxVal; set => Data.IsNotValidIfMaxVal = value; }
        public bool IsNotValidIfMinVal { get => Data.IsNotValidIfMinVal; set => Data.IsNotValidIfMinVal = value; }
        public bool IsReadOnly { get => Data.IsReadOnly; set => Data.IsReadOnly = value; }
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.SECOND) => Data.Parse(s, stTimePrecision);
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.CurrentClasse) => Data.Save(autoCommit);
        public void SaveAsXml(string csFullPath) => Data.SaveAsXml(csFullPath);
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.Local) => Data.Commit(flags);
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = default(bool?), bool? enableDrcNotification = default(bool?), bool? enableAutomaticCommit = default(bool?)) => Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        public string ToString(string format, IFormatProvider formatProvider) => Data.ToString(format, formatProvider);
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.SECOND) => Data.TryParse(s, stTimePrecision);
        /// <summary>
        /// Copies only Data into destination.Data; custom wrappers move through OnCopyTo. A null
        /// destination throws NullReferenceException.
        /// </summary>
        public void CopyTo(MvvmExtCstOneContact destination) => Data.CopyTo(destination.Data);
        public void Clear() => Data.Clear();
        public void ResetData() => Data.ResetData();
        public void ResetUI() => Data.ResetUI();
        public ADrcContext DataContext { get => Data.DataContext; set => Data.DataContext = value; }
        /// <summary>
        /// Disposes only Data; the static shared wrappers stay in the dictionary after this
        /// instance is disposed.
        /// </summary>
        public void Dispose() => Data.Dispose();
    }
}
