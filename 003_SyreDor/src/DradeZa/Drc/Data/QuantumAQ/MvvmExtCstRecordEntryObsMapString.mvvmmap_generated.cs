/*
 * Forwards the editing, persistence, validation-flag, notification-mode and lifecycle members of
 * the map to the wrapped Data. Most calls go through a cast to DrcBaseDataWrapper, so state such
 * as IsDirty and DataContext lives only in Data and is never copied here.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed partial class MvvmExtCstRecordEntryObsMapString : IDrcEditableObject, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
    {
        public DrcMvvmObsMap<string, Id2sCstRecordEntry,MvvmCstRecordEntry> Data { get; private set; }
        
        public object Parent { get; private set; }
       
        /// <summary>
        /// Exposes Data as object through the interface. The CopyTo overloads in the other part
        /// cast this value with dynamic.
        /// </summary>
        object IMvvmPartialMap<string, MvvmExtCstRecordEntry>.Data
        {
            get { return Data; }
        }
        public void Cancel(bool useLocalValue = true) { ((DrcBaseDataWrapper)Data).Cancel(useLocalValue); }
        /// <summary>
        /// Setting IsDirty writes straight to Data's flag, so it also changes what Data's own save
        /// and commit see.
        /// </summary>
        public bool IsDirty { get { return ((DrcBaseDataWrapper)Data).IsDirty; } set { ((DrcBaseDataWrapper)Data).IsDirty = value; } }
        public bool IsDrcNotificationActive { get { return ((DrcBaseDataWrapper)Data).IsDrcNotificationActive; } set { ((DrcBaseDataWrapper)Data).IsDrcNotificationActive = value; } }
        public string MemberName { get { return ((DrcBaseDataWrapper)Data).MemberName; } }
        public bool IsLocal { get { return ((DrcBaseDataWrapper)Data).IsLocal; } }
        public bool IsMvvmNotificationActive { get { return ((DrcBaseDataWrapper)Data).IsMvvmNotificationActive; } set { ((DrcBaseDataWrapper)Data).IsMvvmNotificationActive = value; } }
        public bool IsNotValidIfMaxVal { get { return ((DrcBaseDataWrapper)Data).IsNotValidIfMaxVal; } set { ((DrcBaseDataWrapper)Data).IsNotValidIfMaxVal = value; } }
        public bool IsNotValidIfMinVal { get { return ((DrcBaseDataWrapper)Data).IsNotValidIfMinVal; } set { ((DrcBaseDataWrapper)Data).IsNotValidIfMinVal = value; } }
        public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Milli) { ((DrcBaseDataWrapper)Data).Parse(s, stTimePrecision); }
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.PushAndConfirm) { ((DrcBaseDataWrapper)Data).Save(autoCommit); }
        public void SaveAsXml(string csFullPath) { ((DrcBaseDataWrapper)Data).SaveAsXml(csFullPath); }
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.Force | DrcCommitFlags.ForceConfirmPush) { ((DrcBaseDataWrapper)Data).Commit(flags); }
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) { ((DrcBaseDataWrapper)Data).SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }
        public string ToString(string format, IFormatProvider formatProvider) { return ((DrcBaseDataWrapper)Data).ToString(format, formatProvider); }
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Milli) { return ((DrcBaseDataWrapper)Data).TryParse(s, stTimePrecision); }
        /// <summary>
        /// Copies the whole inner map into the destination's inner map. The destination's ext
        /// objects and custom wrappers are not involved.
        /// </summary>
        public void CopyTo(MvvmExtCstRecordEntryObsMapString destination) { ((DrcBaseDataWrapper)Data).CopyTo((DrcBaseDataWrapper)destination.Data); }
        /// <summary>
        /// Goes through the map's own Clear, while IList.Clear calls Clear through the
        /// DrcBaseDataWrapper cast.
        /// </summary>
        public void Clear() { Data.Clear(); }
        public void ResetData() { Data.ResetData(); }
        public void ResetUI() { Data.ResetUI(); }
        public ADrcContext DataContext {get{ return ((DrcBaseDataWrapper)Data).DataContext; }set { ((DrcBaseDataWrapper)Data).DataContext = value; }}
        /// <summary>
        /// Disposes the wrapped Data, so the map passed to the constructor cannot be used
        /// afterwards through this or any other holder.
        /// </summary>
        public void Dispose() { ((DrcBaseDataWrapper)Data).Dispose(); }
    }
}
