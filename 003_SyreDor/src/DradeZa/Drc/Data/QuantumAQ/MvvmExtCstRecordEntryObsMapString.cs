/*
 * Wraps a string-keyed observable map of MvvmCstRecordEntry items so callers see
 * MvvmExtCstRecordEntry items instead. The ext for an item is created on first access, stored in
 * that item's m_PartialExt, and reused after that. Nearly every read, write, copy, remove and
 * enumeration is forwarded to the inner Data map, and the results are translated back to ext
 * items. Change events from Data come in through OnNotifyCollectionChange and are raised again
 * with this object as sender and ext items in place of inner ones. The class also holds extra
 * custom data wrappers, some per instance and some static and shared by key, which the save,
 * cancel and clear hooks process together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed partial class MvvmExtCstRecordEntryObsMapString : IMvvmPartialExtInterface, ICollection<MvvmExtCstRecordEntry>, IEnumerable<MvvmExtCstRecordEntry>, IMvvmPartialMap<string, MvvmExtCstRecordEntry>
    {
        #region LocalTempsDeStockagePourLExtensionObsMapString

        /// <summary>
        /// Per-instance custom wrappers, created on first use. OnCopyTo relies on their order,
        /// matching them by position between two maps.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW = null;
        /// <summary>
        /// Static, so every instance of this class shares one keyed set of wrappers. Saving,
        /// cancelling or clearing any instance also saves, cancels or clears these shared wrappers.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;

         /// <summary>
         /// With no staticKey, a new wrapper is appended to this instance's list on every call.
         /// With a staticKey, the first call for that key creates and stores the wrapper, and later
         /// calls from any instance return the same one. Those later calls ignore initialValue and
         /// defaultValue. The cast throws InvalidCastException if the stored wrapper was made with
         /// a different FieldT.
         /// </summary>
         internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            var cdw = default(CustomDataWrapper<FieldT>);
            if (staticKey == null)
            {
                if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
                cdw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(cdw);
            }
            else
            {
                if (m_SharedCustomsDW == null) m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper sdw;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out sdw))
                {
                    cdw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, cdw);
                }
                else
                    cdw = (CustomDataWrapper<FieldT>)sdw;
            }
            return cdw;
        }

         /// <summary>
         /// Same rules as the overload above, except the new wrapper is built on linkedEnumStorage
         /// instead of an initial value.
         /// </summary>
         internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            var cdw = default(CustomDataWrapper<FieldT>);
            if (staticKey == null)
            {
                if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
                cdw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(cdw);
            }
            else
            {
                if (m_SharedCustomsDW == null) m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper sdw;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out sdw))
                {
                    cdw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, cdw);
                }
                else
                    cdw = (CustomDataWrapper<FieldT>)sdw;
            }
            return cdw;
        }
        #endregion


        /// <summary>
        /// Hidden so that every instance gets its Data and Parent from the internal constructor.
        /// </summary>
        private MvvmExtCstRecordEntryObsMapString() { }

		internal MvvmExtCstRecordEntryObsMapString(DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry> data, object parent)
		{
			Data = data;
            Parent = parent;
        }

        public DrcObsViewCol<MvvmExtCstRecordEntry> CreateView()
        {
            return new DrcObsViewCol<MvvmExtCstRecordEntry>(this);
        }



        #region MvvmObsMap SpecificImplementation
        /// <summary>
        /// The getter creates the ext on first access and returns the cached one after that. The
        /// setter copies value's inner data into the entry at key through CopyTo(value, key); it
        /// does not store the ext object itself.
        /// </summary>
        public MvvmExtCstRecordEntry this[string key] { get {
				var val = Data[key];
				if (val.m_PartialExt == null) val.m_PartialExt = new MvvmExtCstRecordEntry(val, this);
				return val.m_PartialExt as MvvmExtCstRecordEntry;
			} set { CopyTo(value, key); } }


        /// <summary>
        /// The new item comes from Data, and its ext is created right away so callers always get a
        /// non-null wrapper.
        /// </summary>
        public MvvmExtCstRecordEntry CreateItem(string key)
        {
            var val = Data.CreateItem(key);
            if (val.m_PartialExt == null) val.m_PartialExt = new MvvmExtCstRecordEntry(val, this);
            return val.m_PartialExt as MvvmExtCstRecordEntry;
        }

        public MvvmExtCstRecordEntry CreateItem(AutoKeyGenType keyType = AutoKeyGenType.StringObjectInfo)
        {
            var val = Data.CreateItem(keyType);
            if (val.m_PartialExt == null) val.m_PartialExt = new MvvmExtCstRecordEntry(val, this);
            return val.m_PartialExt as MvvmExtCstRecordEntry;
        }

        /// <summary>
        /// Returns Data's result as it is. If Data reports success with a null item, the method
        /// returns true while valueFoundResult stays null.
        /// </summary>
        public bool TryGetValue(string key, out MvvmExtCstRecordEntry valueFoundResult)
        {
            MvvmCstRecordEntry val;
            bool result = Data.TryGetValue(key, out val);
            valueFoundResult = null;
            if (result && val != null)
            {
                if (val.m_PartialExt == null) val.m_PartialExt = new MvvmExtCstRecordEntry(val, this);
                valueFoundResult = val.m_PartialExt as MvvmExtCstRecordEntry;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the key is missing, because the bool from TryGetValue is discarded.
        /// </summary>
        public MvvmExtCstRecordEntry GetValue(string key)
        {
            MvvmExtCstRecordEntry result;
            TryGetValue(key, out result);
            return result;
        }


        /// <summary>
        /// The lookup is done on the inner item, so item must be non-null.
        /// </summary>
        public bool TryGetKey(MvvmExtCstRecordEntry item, out string keyFoundResult)
        {
            return Data.TryGetKey(item.Data, out keyFoundResult);
        }

        public string GetKey(MvvmExtCstRecordEntry item)
        {
            return Data.GetKey(item.Data);
        }

		public ICollection<string> Keys { get { return Data.Keys; } }
        List<MvvmExtCstRecordEntry> m_Values;
        /// <summary>
        /// The cache is built on first read and refreshed only when OnCollectionChange runs. Each
        /// read wraps the same list in a new read-only view, so an earlier view also shows later
        /// refreshes.
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstRecordEntry> Values { get {
                if (m_Values == null)
                {
                    m_Values = new List<MvvmExtCstRecordEntry>(Data.Count);
                    OnCollectionChange();
				}
				return new ReadOnlyCollection<MvvmExtCstRecordEntry>(m_Values); } }

        /// <summary>
        /// Always throws, because a map entry needs a key. Use Add(key, value) or CreateItem
        /// instead.
        /// </summary>
        public void Add(MvvmExtCstRecordEntry item)
        {
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        /// <summary>
        /// Only value's inner item is stored in Data. Its ext is not attached here.
        /// </summary>
        public void Add(string key, MvvmExtCstRecordEntry value)
        {
            Data.Add(key, value.Data);
        }

        public void Add(KeyValuePair<string, MvvmExtCstRecordEntry> item)
        {
            Data.Add(new KeyValuePair<string, MvvmCstRecordEntry>(item.Key, item.Value.Data));
        }

        /// <summary>
        /// A null item, or an object that is not an ext entry in the object overload, returns false
        /// without querying Data.
        /// </summary>
        public bool Contains(MvvmExtCstRecordEntry item)
        {
            return item != null && Data.Contains(item.Data);
        }

        public bool Contains(object item)
        {
            return Contains(item as MvvmExtCstRecordEntry);
        }

        public bool ContainsKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public void CopyTo(MvvmExtCstRecordEntry[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array", "MvvmExtCstRecordEntryObsMapString.CopyTo: The supplied destination  array is a null reference.");
            // An empty map returns before the index checks, so a bad arrayIndex goes unreported in
            // that case.
            if (Values.Count == 0)
                return;
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstRecordEntryObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            // Example: array length 5, arrayIndex 3 and 3 values gives 3 > 2, which throws instead
            // of writing past the end.
            if (Values.Count > array.Length - arrayIndex)
                throw new ArgumentException(string.Format("MvvmExtCstRecordEntryObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
            int i = arrayIndex;
            foreach (MvvmExtCstRecordEntry element in Values)
                array[i++] = element;
        }

		
        /// <summary>
        /// Reading the source and destination first makes sure both inner items have their ext
        /// before Data copies the content. dumy is not used after that.
        /// </summary>
        public void CopyTo(string srcKey, string dstKey) { MvvmExtCstRecordEntry dumy; TryGetValue(srcKey, out dumy); dumy = this[dstKey]; Data.CopyTo(srcKey, dstKey); }
        public void CopyTo(MvvmExtCstRecordEntry srcVal, string dstKey) { var dumy = this[dstKey]; Data.CopyTo(srcVal.Data, dstKey); }
        public void CopyTo(MvvmExtCstRecordEntry srcVal, MvvmExtCstRecordEntry dstVal) { Data.CopyTo(srcVal.Data, dstVal.Data); }

        /// <summary>
        /// dstMap.Data is typed object, so the dynamic cast lets the runtime pick the matching
        /// Data.CopyTo overload for the destination's actual map type.
        /// </summary>
        public void CopyTo(string srcKey, IMvvmPartialMap<string, MvvmExtCstRecordEntry> dstMap, string dstKey) { MvvmExtCstRecordEntry dumy; TryGetValue(srcKey, out dumy); dumy = dstMap[dstKey]; Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey); }
        public void CopyTo(MvvmExtCstRecordEntry srcVal, IMvvmPartialMap<string, MvvmExtCstRecordEntry> dstMap, string dstKey) { var dumy = dstMap[dstKey]; Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey); }
        public void CopyTo(MvvmExtCstRecordEntry srcVal, IMvvmPartialMap<string, MvvmExtCstRecordEntry> dstMap, MvvmExtCstRecordEntry dstVal) { Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data); }

        /// <summary>
        /// Copies the whole inner map into the destination's inner map, again choosing the overload
        /// at run time.
        /// </summary>
        public void CopyTo(IMvvmPartialMap<string, MvvmExtCstRecordEntry> destination) { Data.CopyTo((dynamic)destination.Data); }


        public MvvmExtCstRecordEntry[] ToValueArray()
        {
            var resultArray = new MvvmExtCstRecordEntry[Values.Count];
            int i = 0;
            foreach (MvvmExtCstRecordEntry element in Values)
                resultArray[i++] = element;
            return resultArray;
        }

        /// <summary>
        /// Each pair uses the key from the item's ObjectInfo.StringKey, not from Data.Keys. Pairs
        /// come in the order of the cached Values list.
        /// </summary>
        public KeyValuePair<string, MvvmExtCstRecordEntry>[] ToKeyValuePairArray()
        {
            var resultArray = new KeyValuePair<string, MvvmExtCstRecordEntry>[Values.Count];
            int i = 0;
            foreach (MvvmExtCstRecordEntry element in Values)
                resultArray[i++] = new KeyValuePair<string, MvvmExtCstRecordEntry>(element.Data.ObjectInfo.StringKey, element);
            return resultArray;
        }


        public int Count { get { return Data.Count; } }
		public bool IsFixedSize { get { return Data.IsFixedSize; } }
		/// <summary>
		/// Removal goes through Data. Any change to the Values cache arrives only later, through
		/// OnCollectionChange.
		/// </summary>
		public bool Remove(string key) { return Data.Remove(key); }

        public bool Remove(MvvmExtCstRecordEntry item)
        {
            return Data.Remove(item.Data);
        }

        public void Move(string oldKey, string newKey) { Data.Move(oldKey, newKey); }

        /// <summary>
        /// Because this is an iterator, the parent collection is locked at the first MoveNext, not
        /// when this method is called. The lock is released in finally, when enumeration ends or
        /// the enumerator is disposed. The key count is read once, so each ext is created lazily as
        /// it is yielded.
        /// </summary>
        public IEnumerator<MvvmExtCstRecordEntry> GetEnumerator()
        {
            ((DrcBaseDataWrapper)Data).CheckParentCollection(CheckParentCmd.Locked);
            try
            {
                IList<string> keys = Data.Keys as System.Collections.Generic.IList<string>;
                int listCount = keys.Count;
                for (int i = 0; i < listCount; i++)
                {
					var obj = default(MvvmCstRecordEntry);
					Data.TryGetValueLocked(keys[i], out obj);
					if (obj.m_PartialExt == null) obj.m_PartialExt = new MvvmExtCstRecordEntry(obj, this);
					MvvmExtCstRecordEntry objExt = obj.m_PartialExt as MvvmExtCstRecordEntry;
					yield return objExt;
				}
            }
            finally
            {
                ((DrcBaseDataWrapper)Data).CheckParentCollection(CheckParentCmd.Unlocked);
            }
        }

        /// <summary>
        /// This lock covers only the fetch of Values and is released before the caller iterates.
        /// Iteration then runs over the cached list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            try
            {
                ((DrcBaseDataWrapper)Data).CheckParentCollection(CheckParentCmd.Locked);
                return Values.GetEnumerator();
            }
            finally
            {
                ((DrcBaseDataWrapper)Data).CheckParentCollection(CheckParentCmd.Unlocked);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty map, while FirstOrDefault returns null.
        /// </summary>
        public MvvmExtCstRecordEntry First()
        {
            IList<string> _keys = (Data.Keys as IList<string>);
            if (_keys.Count > 0)
                return GetValue(_keys[0]);
            else
                throw new InvalidOperationException("NoElements");
        }

        public MvvmExtCstRecordEntry FirstOrDefault()
        {
            IList<string> _keys = (Data.Keys as IList<string>);
            if (_keys.Count > 0)
                return GetValue(_keys[0]);
            else
                return null;
        }

        public bool Any()
        {
            if (Count > 0) return true;
            else return false;
        }
        #endregion

        #region IList implementation
        /// <summary>
        /// Unlike Remove and IndexOf, this passes the object on unchanged and does not unwrap an
        /// ext entry.
        /// </summary>
        int IList.Add(object value) { return ((IList)Data).Add(value); }
        void IList.Clear() { ((DrcBaseDataWrapper)Data).Clear(); }
        bool IList.Contains(object value) { return Contains(value as MvvmExtCstRecordEntry); }
        /// <summary>
        /// Returns -1 for null or for objects that are not ext entries. Otherwise it returns the
        /// inner item's position in Data.
        /// </summary>
        int IList.IndexOf(object value)
        {
            MvvmExtCstRecordEntry cstMvvmVal = value as MvvmExtCstRecordEntry;
            if (cstMvvmVal == null)
                return -1;
            return ((IList)Data).IndexOf(cstMvvmVal.Data);
        }
        void IList.Insert(int index, object value) { ((IList)Data).Insert(index, value); }

        bool IList.IsFixedSize { get { return Data.IsFixedSize; } }

        bool IList.IsReadOnly { get { return Data.IsReadOnly; } }

        /// <summary>
        /// Objects that are not ext entries are ignored without error.
        /// </summary>
        void IList.Remove(object value)
        {
            MvvmExtCstRecordEntry cstMvvmVal = value as MvvmExtCstRecordEntry;
            if (cstMvvmVal == null)
                return;
            ((IList)Data).Remove(cstMvvmVal.Data);
        }

        void IList.RemoveAt(int index){ ((IList)Data).RemoveAt(index);}

        /// <summary>
        /// The index is turned into a key through Data.KeyOfIndex, then the string indexer is used.
        /// The setter ignores values that are not ext entries.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                string key = Data.KeyOfIndex(index);
                return this[key];
            }
            set
            {
                string key = Data.KeyOfIndex(index);
                MvvmExtCstRecordEntry mvvmV = value as MvvmExtCstRecordEntry;
                if (mvvmV != null) this[key] = mvvmV;
            }
        }

        /// <summary>
        /// Unlike the generic CopyTo, this has no early return for an empty map. For example, a
        /// zero-length array with index 0 throws ArgumentOutOfRangeException even when there is
        /// nothing to copy.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array", "MvvmExtCstRecordEntryObsMapString.CopyTo: The supplied destination  array is a null reference.");
            if (index < 0 || index >= array.Length)
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstRecordEntryObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            if (Values.Count > array.Length - index)
                throw new ArgumentException(string.Format("MvvmExtCstRecordEntryObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            int i = index;
            foreach (MvvmExtCstRecordEntry element in Values)
                array.SetValue(element, i++);
        }

        int ICollection.Count { get { return Data.Count; } }

        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { return this; } }
        #endregion



        #region IMvvmExtInterface
        /// <summary>
        /// Force-saves every per-instance and shared wrapper. The shared ones are saved on behalf
        /// of all instances.
        /// </summary>
        public void OnSave()
        {
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_CustomsDW)
                    cdw.Save(DrcCommitFlags.Force);

            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_SharedCustomsDW.Values)
                    cdw.Save(DrcCommitFlags.Force);
        }

        public void OnSaved() { }
		public void OnCommit() { }

		public void OnCancel()
        {
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_CustomsDW)
                    cdw.Cancel();

            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_SharedCustomsDW.Values)
                    cdw.Cancel();
        }

        public void OnClear()
        {
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_CustomsDW)
                    cdw.Clear();

            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper cdw in m_SharedCustomsDW.Values)
                    cdw.Clear();
        }

        /// <summary>
        /// Copies per-instance wrappers pair by pair, by position, only when both maps have lists
        /// of equal length. Otherwise nothing is copied. Shared wrappers are skipped because both
        /// maps already hold the same objects.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var destMvvmA = dest as MvvmExtCstRecordEntryObsMapString;
            if (destMvvmA != null && m_CustomsDW != null && destMvvmA.m_CustomsDW != null && m_CustomsDW.Count == destMvvmA.m_CustomsDW.Count)
                for (int i = 0; i < m_CustomsDW.Count; i++)
                    m_CustomsDW[i].CopyTo(destMvvmA.m_CustomsDW[i]);
        }

        public void OnRemove() { }
        public void OnDispose() { }
        #endregion

        #region INotifyCollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Each item in the inner event gets its ext (created if missing), and the event is raised
        /// again from this object. The ArrayList copies leave the caller's args unchanged. Nothing
        /// happens when no handler is attached.
        /// </summary>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    {
                        ArrayList newMvvmList = new ArrayList(args.NewItems);
                        for (int i = 0; i < newMvvmList.Count; i++)
                        {
                            MvvmCstRecordEntry v = newMvvmList[i] as MvvmCstRecordEntry;
                            if (v.m_PartialExt == null) v.m_PartialExt = new MvvmExtCstRecordEntry(v, this);
                            newMvvmList[i] = v.m_PartialExt;
                        }
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newMvvmList, args.NewStartingIndex));
                    }
                    break;
                    case NotifyCollectionChangedAction.Remove:
                    {
                        ArrayList oldMvvmList = new ArrayList(args.OldItems);
                        for (int i = 0; i < oldMvvmList.Count; i++)
                        {
                            MvvmCstRecordEntry v = oldMvvmList[i] as MvvmCstRecordEntry;
                            if (v.m_PartialExt == null) v.m_PartialExt = new MvvmExtCstRecordEntry(v, this);
                            oldMvvmList[i] = v.m_PartialExt;
                        }
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldMvvmList, args.OldStartingIndex));
                    }
                    break;
                    case NotifyCollectionChangedAction.Replace:
                    {
                        var newMvvmList = new ArrayList(args.NewItems);
                        for (int i = 0; i < newMvvmList.Count; i++)
                        {
                            MvvmCstRecordEntry v = newMvvmList[i] as MvvmCstRecordEntry;
                            if (v.m_PartialExt == null) v.m_PartialExt = new MvvmExtCstRecordEntry(v, this);
                            newMvvmList[i] = v.m_PartialExt;
                        }
                        var oldMvvmList = new ArrayList(args.OldItems);
                        for (int i = 0; i < oldMvvmList.Count; i++)
                        {
                            MvvmCstRecordEntry v = oldMvvmList[i] as MvvmCstRecordEntry;
                            if (v.m_PartialExt == null) v.m_PartialExt = new MvvmExtCstRecordEntry(v, this);
                            oldMvvmList[i] = v.m_PartialExt;
                        }
                        // Replace reports both the new and old ext lists at NewStartingIndex.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newMvvmList, oldMvvmList, args.NewStartingIndex));
                    }
                    break;
                    case NotifyCollectionChangedAction.Move:
                    {
                        var newMvvmList = new ArrayList(args.NewItems);
                        for (int i = 0; i < newMvvmList.Count; i++)
                        {
                            MvvmCstRecordEntry v = newMvvmList[i] as MvvmCstRecordEntry;
                            if (v.m_PartialExt == null) v.m_PartialExt = new MvvmExtCstRecordEntry(v, this);
                            newMvvmList[i] = v.m_PartialExt;
                        }
                        // Move reports only the new items, at both the new and old indices.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newMvvmList, args.NewStartingIndex, args.OldStartingIndex));
                    }
                    break;
                    // Reset has no item lists, so the original args are passed through.
                    case NotifyCollectionChangedAction.Reset:
                        CollectionChanged(this, args);
                        break;
                }
            }
      
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }

        /// <summary>
        /// Lets callers skip building PropertyChanged arguments when no handler is attached.
        /// </summary>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }
        #endregion

        #region IDataMapObsNotification Extension Method

        /// <summary>
        /// Does nothing until Values has been read once. After that, each call rebuilds the cache
        /// in Data's current order and creates any missing ext along the way.
        /// </summary>
        public void OnCollectionChange()
        {
            if (m_Values != null)
            {
                var collMvvmMap = Data.Values;
                m_Values.Clear();
                foreach (var element in collMvvmMap)
                {
                    if (element.m_PartialExt == null) element.m_PartialExt = new MvvmExtCstRecordEntry(element, this);
                    m_Values.Add(element.m_PartialExt as MvvmExtCstRecordEntry);
                }
            }
        }
#pragma warning disable CA1801 // Review unused parameters
        /// <summary>
        /// Makes sure a newly created inner item already has its ext, looked up by the item's
        /// string key.
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo) {
            var val = Data[objectInfo.StringKey];
            if (val.m_PartialExt == null) val.m_PartialExt = new MvvmExtCstRecordEntry(val, this);
        }
#pragma warning restore CA1801 // Review unused parameters
		#endregion
		public int ExtVersion { get { return 5 ; } }
    }

}
