using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
/// Wraps a keyed map of raw contact items so that each item is exposed through one cached
/// MvvmExtCstOneContact view. Reads, edits, copies, saves and notifications are passed on to Data,
/// so this map keeps no copy of the items apart from the Values snapshot.
/// </summary>
public sealed class MvvmExtCstOneContactObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstOneContact>, IEnumerable<MvvmExtCstOneContact>, IEnumerable, IMvvmPartialMap<ulong, MvvmExtCstOneContact>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
    {
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// This field is static, so every instance of this map uses the same dictionary. A wrapper
        /// stored under a static key is therefore shared by all maps, and OnSave, OnCancel and
        /// OnClear act on it once for each map instance that runs them.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        private List<MvvmExtCstOneContact> m_Values;

        // DataDirectDAccess neutral Members
        public DrcMvvmObsMap<ulong, Id2sCstOneContact, MvvmCstOneContact> Data { get; private set; }
        public object Parent { get; private set; }

        // Explicit interface implementations
        object IMvvmPartialMap<ulong, MvvmExtCstOneContact>.Data { get { return Data; } }

        // Custom DataWrappers
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper base_dw;
                // The first caller for a static key decides the wrapper's initial and default
                // values. Later callers get that same wrapper and their own arguments are ignored.
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out base_dw))
                {
                    dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    // If another thread adds the same key between the lookup and this call, TryAdd
                    // returns false. This caller then keeps its own wrapper, which is not the one
                    // stored in the dictionary.
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                    dw = (CustomDataWrapper<FieldT>)base_dw;
            }
            return dw;
        }

        /// <summary>
        /// This overload is the same as the one above, except that the wrapper is backed by
        /// linkedEnumStorage instead of by an initial value. The same static-key sharing rules
        /// apply.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper base_dw;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out base_dw))
                {
                    dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                    dw = (CustomDataWrapper<FieldT>)base_dw;
            }
            return dw;
        }


        //---------------------------------------------
        private MvvmExtCstOneContactObsMapBin() // Non construible
        {
        }
        //---------------------------------------------
        internal MvvmExtCstOneContactObsMapBin(DrcMvvmObsMap<ulong, Id2sCstOneContact, MvvmCstOneContact> data, object parent)
        {
            Data = data; Parent = parent;
        }
        //---------------------------------------------
        public DrcObsViewCol<MvvmExtCstOneContact> CreateView() { return new DrcObsViewCol<MvvmExtCstOneContact>(this); }
        //---------------------------------------------
        /// <summary>Gets the element with the specified key or set the element with the specified key .</summary>
        /// <param name="key">The key of the element to get.</param>
        /// <returns>The Value of the Key/Value pair.</returns>
        /// <exception cref="T:System.Exception">The index is equal to or greater than <see cref="P:System.Collections.Generic.ICollection`1.Count"/>.</exception>
        public MvvmExtCstOneContact this[ulong key]
        {
            get
            {
                // Every lookup path creates the view lazily and caches it on the raw item in
                // m_PartialExt. The same key therefore always returns the same view object, which
                // keeps UI bindings and reference comparisons stable.
                var value = Data[key];
                if (value.m_PartialExt == null)
                    value.m_PartialExt = new MvvmExtCstOneContact(value, this);
                return value.m_PartialExt as MvvmExtCstOneContact;
            }
            set
            {
                // Assigning through the indexer does not replace the stored item. It copies the
                // given item's data into the item under the key, creating that item first if it is
                // missing.
                CopyTo(value, key);
            }
        }

        public MvvmExtCstOneContact CreateItem(ulong key)
        {
            var value = Data.CreateItem(key);
            if (value.m_PartialExt == null)
                value.m_PartialExt = new MvvmExtCstOneContact(value, this);
            return value.m_PartialExt as MvvmExtCstOneContact;
        }
        public MvvmExtCstOneContact CreateItem(AutoKeyGenType keyType = AutoKeyGenType.Linear)
        {
            var value = Data.CreateItem(keyType);
            if (value.m_PartialExt == null)
                value.m_PartialExt = new MvvmExtCstOneContact(value, this);
            return value.m_PartialExt as MvvmExtCstOneContact;
        }
        /// <summary>
        /// When this method returns, if the key/value was found in the List&lt;T&gt;,
        /// contains the object with the key  and <c>true</c>;
        /// otherwise, contains the key of <c>false</c>.
        /// </summary>
        public bool TryGetValue(ulong key, out MvvmExtCstOneContact valueFoundResult)
        {
            MvvmCstOneContact value;
            var @bool = Data.TryGetValue(key, out value);
            valueFoundResult = null;
            // The method can return true while the out value is still null, when the key exists
            // but holds a null item. Callers should check the result, not only the return value.
            if (@bool && value != null)
            {
                if (value.m_PartialExt == null)
                    value.m_PartialExt = new MvvmExtCstOneContact(value, this);
                valueFoundResult = value.m_PartialExt as MvvmExtCstOneContact;
            }
            return @bool;
        }
        /// <summary>
        /// Retrieves the specified  from the map.
        /// </summary>
        /// <returns>The <see cref="MvvmExtCstOneContact"/>.</returns>
        /// <param name="key">The key.</param>
        public MvvmExtCstOneContact GetValue(ulong key)
        {
            MvvmExtCstOneContact value;
            // The result of the lookup is ignored, so a missing key gives null here instead of an
            // exception.
            TryGetValue(key, out value);
            return value;
        }
        public bool TryGetKey(MvvmExtCstOneContact item, out ulong keyFoundResult) { return Data.TryGetKey(item.Data, out keyFoundResult); }
        public ulong GetKey(MvvmExtCstOneContact item) { return Data.GetKey(item.Data); }
        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public ICollection<ulong> Keys { get { return Data.Keys; } }
        /// <summary>
        /// Gets the Items.
        /// </summary>
        /// <value>The items.</value>
        public ReadOnlyCollection<MvvmExtCstOneContact> Values
        {
            get
            {
                // The snapshot list is created on first use and filled by OnCollectionChange.
                // After that it is only refilled when OnCollectionChange runs again, so between
                // refreshes it can be older than Data.
                if (m_Values == null)
                {
                    m_Values = new List<MvvmExtCstOneContact>(Data.Count);
                    OnCollectionChange();
                }
                // Callers get a read-only wrapper around the live list. A later refresh changes
                // what they see, but they cannot change the list themselves.
                return new ReadOnlyCollection<MvvmExtCstOneContact>(m_Values);
            }
        }
        /// <summary>
        /// Add elements to the list
        /// </summary>
        /// <param name="item">The element to add.</param>
        public void Add(MvvmExtCstOneContact item)
        {
            // Keyed storage needs a key, so adding an item without one is rejected. Use CreateItem
            // or Add(key, value) instead.
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }
        /// <summary>Add elements to the list.</summary>/// <param name="key">The key of the element to add.</param><param name="value">The value of the element to add.</param>
        public void Add(ulong key, MvvmExtCstOneContact value)
        {
            Data.Add(key, value.Data);
        }
        /// <summary>Add elements to the list.</summary>/// <param name="item">The item.</param>
        public void Add(KeyValuePair<ulong, MvvmExtCstOneContact> item)
        {
            Data.Add(new KeyValuePair<ulong, MvvmCstOneContact>(item.Key, item.Value.Data));
        }
        /// <summary>
        /// Determines whether the list contains a specific value.
        /// </summary>
        /// <returns><c>true</c> if the item is found in the list; otherwise, <c>false</c>.</returns>
        /// <param name="item">The object to locate in the list.</param>
        public bool Contains(MvvmExtCstOneContact item)
        {
            if (item == null)
                return false;
            return Data.Contains(item.Data);
        }
        public bool Contains(object item)
        {
            return Contains(item as MvvmExtCstOneContact);
        }
        /// <summary>Determines whether the list contains a specific key.</summary>
        /// <param name="key">The key to locate in the list.</param>
        /// <returns>True if the key is found in the list; otherwise, false.
        /// </returns>
        public bool ContainsKey(ulong key)
        {
            return Data.ContainsKey(key);
        }
        /// <summary>
        /// Copy elements from the list to an ICollection, startIng at an array index.
        /// </summary>
        /// <param name="array">The destination array.</param>
        /// <param name="arrayIndex">The array index to start at.</param>
        public void CopyTo(MvvmExtCstOneContact[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstOneContactObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            // This check comes before the index checks, so copying an empty map succeeds for any
            // arrayIndex, even an invalid one.
            if (Values.Count == 0)
                return;

            if (arrayIndex < 0 || arrayIndex >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstOneContactObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            }

            // This makes sure the items fit after arrayIndex. For example, with an array length of
            // 10, arrayIndex 7 and 4 items, only 3 slots are free, so the call throws.
            if (Values.Count > (array.Length - arrayIndex))
            {
                throw new ArgumentException(string.Format("MvvmExtCstOneContactObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
            }
            int index = arrayIndex;
            foreach (var element in Values)
            {
                array[index++] = element;
            }
        }
        /// <summary>Copy element. Perform a deep copy of obsolete version</summary>
        /// <param name="srcKey">key of the element to copy.</param>
        /// <param name="dstKey">key of the destination element.</param>
        /// <exception cref="Exception">The index is equal to or greater than <see cref="P:Count"/>.</exception>
        public void CopyTo(ulong srcKey, ulong dstKey)
        {
            MvvmExtCstOneContact element;
            // The result of this lookup is not used. Only its side effect of creating the source
            // view matters.
            TryGetValue(srcKey, out element);
            // The indexer is read so that the destination item and its view exist before Data
            // copies into the destination key.
            element = this[dstKey]; // Create an element if not preset
            Data.CopyTo(srcKey, dstKey);
        }
        /// <summary>Copy element. Perform a deep copy of obsolete version</summary>
        /// <param name="srcVal">The element to copy.</param>
        /// <param name="dstKey">key of the destination element.</param>
        /// <exception cref="Exception">The index is equal to or greater than <see cref="P:Count"/>.</exception>
        public void CopyTo(MvvmExtCstOneContact srcVal, ulong dstKey)
        {
            var dstVal = this[dstKey]; // Create an element if not present
            Data.CopyTo(srcVal.Data, dstKey);
        }
        /// <summary>Copy element. Perform a deep copy of obsolete version</summary>
        /// <param name="srcVal">The element to copy.</param>
        /// <param name="dstVal">The destination element.</param>
        public void CopyTo(MvvmExtCstOneContact srcVal, MvvmExtCstOneContact dstVal)
        {
            Data.CopyTo(srcVal.Data, dstVal.Data);
        }
        /// <summary>Move the data and DataStatus  from one map to an other</summary>
        /// <param name="dstMap">The target map.</param>
        /// <param name="srcKey">The element key.</param>
        /// <exception cref="Exception">The index is equal to or greater than <see cref="P:Count"/>.</exception>
        public void CopyTo(ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstOneContact> dstMap, ulong dstKey)
        {
            MvvmExtCstOneContact element;
            TryGetValue(srcKey, out element);

            // The destination view is created in the target map first, so its own wrapper exists
            // when the data arrives.
            element = dstMap[dstKey]; // Create an element if not exist

            // Parce que on ne sait pas faire sinon!!!
            Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
        }
        /// <summary>Move the data and DataStatus  from one map to an other</summary>
        /// <param name="dstMap">The target map.</param>
        /// <param name="srcVal">The element to copy.</param>
        /// <exception cref="Exception">The index is equal to or greater than <see cref="P:Count"/>.</exception>
        public void CopyTo(MvvmExtCstOneContact srcVal, IMvvmPartialMap<ulong, MvvmExtCstOneContact> dstMap, ulong dstKey)
        {
            var dstVal = dstMap[dstKey]; // Create an element if not exist

            // Parce que on ne sait pas faire sinon!!!
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }
        /// <summary>Move the data and DataStatus  from one map to an other</summary>
        /// <param name="dstMap">The target map.</param>
        /// <param name="srcVal">The element to copy.</param>
        public void CopyTo(MvvmExtCstOneContact srcVal, IMvvmPartialMap<ulong, MvvmExtCstOneContact> dstMap, MvvmExtCstOneContact dstVal)
        {
            // Parce que on ne sait pas faire sinon!!!
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }
        /// <summary>Copy all element of the map</summary>
        /// <param name="destination">The target map.</param>
        public void CopyTo(IMvvmPartialMap<ulong, MvvmExtCstOneContact> destination)
        {
            // Parce que on ne sait pas faire sinon!!!
            Data.CopyTo((dynamic)destination.Data);
        }

        /// <summary>Returns the backing array for the map. </summary>
        /// <returns></returns>
        public MvvmExtCstOneContact[] ToValueArray()
        {
            // The array is sized from the Values snapshot, not from Count, so it has the same
            // length as the loop below.
            var retVal = new MvvmExtCstOneContact[Values.Count];
            int c = 0;
            foreach (var v in Values)
            {
                retVal[c++] = v;
            }
            return retVal;
        }
        /// <summary>Returns the backing array for the map which consists of KeyValuePair of the key and a linear blitted copy of the map values.</summary>
        /// <returns></returns>
        public KeyValuePair<ulong, MvvmExtCstOneContact>[] ToKeyValuePairArray()
        {
            var retVal = new KeyValuePair<ulong, MvvmExtCstOneContact>[Values.Count];
            int i = 0;
            foreach (var v in Values)
            {
                // The key is read from each item's BinKey, not from the key list, so the pairs
                // follow the order of the snapshot.
                retVal[i++] = new KeyValuePair<ulong, MvvmExtCstOneContact>(v.Data.ObjectInfo.BinKey, v);
            }
            return retVal;
        }
        //--------

        public int Count { get { return Data.Count; } }
        /// <summary>Gets a value indicating whether this instance is fixed size.</summary>
        /// <value><c>true</c> if this instance is fixed size; otherwise, <c>false</c>.</value>
        public bool IsFixedSize { get { return Data.IsFixedSize; } }
        /// <summary>Remove a particular element.</summary>
        /// <param name="key">The element key to remove</param>
        /// <returns>True if the particular element has been succesfully removed, false else</returns>
        public bool Remove(ulong key)
        {
            return Data.Remove(key);
        }
        /// <summary>Remove a particular element.</summary>
        /// <param name="item">The item.</param>
        /// <returns>True if the particular element has been succesfully removed, false else</returns>
        public bool Remove(MvvmExtCstOneContact item)
        {
            return Data.Remove(item.Data);
        }
        /// <summary>Moves the specified old key.</summary>
        /// <param name="oldKey">The old key.</param>
        /// <param name="newKey">The new key.</param>
        public void Move(ulong oldKey, ulong newKey)
        {
            Data.Move(oldKey, newKey);
        }
        //--------
        /// <summary>Returns an enumerator that allows iteration.</summary>
        /// <returns>An enumerator that allows iteration.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            try
            {
                // Parent collection checks are turned off while reading and turned back on in
                // finally, even when the read throws.
                Data.CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.DisableForRead);
                // The finally block runs as soon as this method returns the enumerator. The loop
                // that uses the enumerator happens after that block has run.
                return Values.GetEnumerator();
            }
            finally
            {
                Data.CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.EnableForWrite);
            }
        }

        /// <summary>Returns an enumerator that allows ienumerable to iterate over itself.</summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<MvvmExtCstOneContact> GetEnumerator()
        {
            // Because this is an iterator, the finally block runs only when enumeration finishes
            // or the enumerator is disposed. A foreach that stops early still triggers it through
            // Dispose, but an enumerator that is dropped without being disposed leaves the checks
            // turned off.
            try // Collection read error can occurs during enumeration
            {

                //hide the parent class checks during reading:

                Data.CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.DisableForRead);

                // Key order is taken from Data.Keys, which must also be an IList. If it is not,
                // the cast gives null and the next line throws.
                var keyArray = Data.Keys as IList<ulong>;
                // The count is read once, before the loop. If items are removed during
                // enumeration, the loop can read past the end of the key list.
                int maxKey = keyArray.Count;
                for (int i = 0; i < maxKey; i++)
                {
                    MvvmCstOneContact element;
                    // The locked lookup is expected to find every key in the list. A missing item
                    // would be null, and the next line would throw.
                    Data.TryGetValueLocked(keyArray[i], out element);
                    if (element.m_PartialExt == null)
                        element.m_PartialExt = new MvvmExtCstOneContact(element, this);
                    MvvmExtCstOneContact retValue = element.m_PartialExt as MvvmExtCstOneContact;


                    yield return retValue;
                }
            }
            finally
            {
                Data.CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.EnableForWrite);
            }
        }

        //---------------------------------------------
        /// <summary>Returns first element</summary>
        public MvvmExtCstOneContact First()
        {
            // Here "first" means the first entry in the key list, not the smallest key.
            var keys = Data.Keys as IList<ulong>;
            if (keys.Count > 0)
                return GetValue(keys[0]);
            throw new InvalidOperationException("NoElements");
        }

        /// <summary>Returns first element or null</summary>
        public MvvmExtCstOneContact FirstOrDefault()
        {
            var keys = Data.Keys as IList<ulong>;
            if (keys.Count > 0)
                return GetValue(keys[0]);
            return null;
        }

        /// <summary>Returns whether the map holds any element</summary>
        public bool Any()
        {
            if (Count > 0) return true;
            return false;
        }
        //---------------------------------------------
        int IList.Add(object value)
        {
            // Items added through the non-generic interface go straight to Data, so the value must
            // be a type Data accepts, not a view.
            return ((IList)Data).Add(value);
        }
        void IList.Clear()
        {
            Data.Clear();
        }
        bool IList.Contains(object value)
        {
            return Contains(value as MvvmExtCstOneContact);
        }
        int IList.IndexOf(object value)
        {
            var item = value as MvvmExtCstOneContact;
            if (item == null) return -1;
            return ((IList)Data).IndexOf(item.Data);
        }
        /// <summary>
        /// The value is passed to Data unchanged, just as in IList.Add above.
        /// </summary>
        void IList.Insert(int index, object value) { ((IList)Data).Insert(index, value); }
        bool IList.IsFixedSize { get { return Data.IsFixedSize; } }
        bool IList.IsReadOnly { get { return Data.IsReadOnly; } }
        void IList.Remove(object value)
        {
            var item = value as MvvmExtCstOneContact; // can be null due to type incompatibility!
            if (item == null) return;
            // Etant donné l'object assignable à T peut être ValueType ou un Ref type
            ((IList)Data).Remove(item.Data);
        }
        void IList.RemoveAt(int index) { ((IList)Data).RemoveAt(index); }
        object IList.this[int index]
        {
            get
            {
                // A position is turned into a key through Data, and the keyed indexer is then
                // used, so lookups by position return the same cached views.
                var key = Data.KeyOfIndex(index);
                return this[key];
            }
            set
            {
                var key = Data.KeyOfIndex(index);
                MvvmExtCstOneContact item = value as MvvmExtCstOneContact;
                // Values that are not MvvmExtCstOneContact are ignored without raising an error.
                if (item != null)
                    this[key] = item;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstOneContactObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            // Unlike the generic CopyTo, this check runs even when the map is empty, so an empty
            // map with an index of 0 still throws for an empty array.
            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstOneContactObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            }
            if (Values.Count > (array.Length - index))
            {
                throw new ArgumentException(string.Format("MvvmExtCstOneContactObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            }
            foreach (var elem in Values)
            {
                // SetValue throws if the array's element type cannot hold a view.
                array.SetValue(elem, index++);
            }
        }



        int ICollection.Count { get { return Data.Count; } }
        bool ICollection.IsSynchronized { get { return false; } }
        /// <summary>
        /// IsSynchronized is false, and the map itself is returned as the lock object. Nothing in
        /// this class takes that lock.
        /// </summary>
        object ICollection.SyncRoot { get { return this; } }

        // ------------
        // IMvvmPartialExtInterface implementation
        // ------------
        // Those block have not to be modified
        public void OnSave()
        {
            // Save custom DataWrappers
            if (m_CustomsDW != null)
            {
                // NoCheckChildDataContext is passed to every custom wrapper's save, for both
                // per-instance and shared wrappers.
                foreach (var dw in m_CustomsDW)
                    dw.Save(DrcCommitFlags.NoCheckChildDataContext);
            }

            if (m_SharedCustomsDW != null)
            {
                // Shared wrappers are saved from every map instance that runs OnSave, not only
                // from the one that created them.
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Save(DrcCommitFlags.NoCheckChildDataContext);
            }
        }
        public void OnSaved() { }
        public void OnCommit()
        {
        }
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                foreach (var dw in m_CustomsDW)
                    dw.Cancel();
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Cancel();
            }
        }
        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                foreach (var dw in m_CustomsDW)
                    dw.Clear();
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Clear();
            }
        }
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            MvvmExtCstOneContactObsMapBin tDest = dest as MvvmExtCstOneContactObsMapBin;
            if (tDest != null)
            {
                // Wrappers are matched by position, so both maps must have added their custom
                // wrappers in the same order. If either map has no list, or the counts differ,
                // nothing is copied. Shared wrappers are not copied because both maps already use
                // the same objects.
                if (m_CustomsDW != null
                    && tDest.m_CustomsDW != null
                    && m_CustomsDW.Count == tDest.m_CustomsDW.Count)
                {
                    for (int idx = 0; idx < m_CustomsDW.Count; idx++)
                    {
                        m_CustomsDW[idx].CopyTo(tDest.m_CustomsDW[idx]);
                    }
                }
            }
        }
        public void OnRemove() // From the map
        {
            // Not used,
        }
        public void OnDispose() // called by partial map Dispose()
        {
            // Not used,
        }
        //--------------------------------
        #region Notifications
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Called by base class after the collection has changed.</summary>
        /// <param name="args">The arguments of the event.</param>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
            {
                // Every event from Data carries raw items. Each branch replaces them with their
                // cached views, so subscribers only ever see MvvmExtCstOneContact objects. The
                // starting indexes are passed on unchanged.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            var arrayList = new ArrayList(args.NewItems);
                            for (int idx = 0; idx < arrayList.Count; idx++)
                            {
                                // Each new item must be a MvvmCstOneContact. Any other type gives
                                // null here, and the next line throws.
                                var data = arrayList[idx] as MvvmCstOneContact;
                                if (data.m_PartialExt == null)
                                    data.m_PartialExt = new MvvmExtCstOneContact(data, this);
                                arrayList[idx] = data.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, arrayList, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        {
                            var arrayList = new ArrayList(args.OldItems);
                            for (int idx = 0; idx < arrayList.Count; idx++)
                            {
                                var data = arrayList[idx] as MvvmCstOneContact;
                                if (data.m_PartialExt == null)
                                    data.m_PartialExt = new MvvmExtCstOneContact(data, this);
                                arrayList[idx] = data.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, arrayList, args.OldStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        {
                            var arrayList1 = new ArrayList(args.NewItems);
                            for (int idx = 0; idx < arrayList1.Count; idx++)
                            {
                                var data = arrayList1[idx] as MvvmCstOneContact;
                                if (data.m_PartialExt == null)
                                    data.m_PartialExt = new MvvmExtCstOneContact(data, this);
                                arrayList1[idx] = data.m_PartialExt;
                            }
                            var arrayList2 = new ArrayList(args.OldItems);
                            for (int idx = 0; idx < arrayList2.Count; idx++)
                            {
                                var data = arrayList2[idx] as MvvmCstOneContact;
                                if (data.m_PartialExt == null)
                                    data.m_PartialExt = new MvvmExtCstOneContact(data, this);
                                arrayList2[idx] = data.m_PartialExt;
                            }
                            // The new items come before the old items, in the order the Replace
                            // constructor of NotifyCollectionChangedEventArgs expects.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, arrayList1, arrayList2, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        {
                            // A Move event takes its moved items from NewItems. The new index is
                            // passed before the old index, in the order the Move constructor
                            // expects.
                            var arrayList = new ArrayList(args.NewItems);
                            for (int idx = 0; idx < arrayList.Count; idx++)
                            {
                                var data = arrayList[idx] as MvvmCstOneContact;
                                if (data.m_PartialExt == null)
                                    data.m_PartialExt = new MvvmExtCstOneContact(data, this);
                                arrayList[idx] = data.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, arrayList, args.NewStartingIndex, args.OldStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset carries no items, so the original event arguments are passed on as
                        // they are.
                        CollectionChanged(this, args);
                        break;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by base class after the property has changed.
        /// </summary>
        /// <param name="args">The arguments of the event.</param>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }

        /// <summary>
        /// Called by base class to know whether the property has to be notified.
        /// </summary>
        /// <returns>True, if the property needs to be notified. False else.</returns>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }
        /// <summary>
        /// Called by base class to notify that a collection has changed, due to a content reset.
        /// </summary>
        public void OnCollectionChange()
        {
            // The snapshot is refilled only if Values has already been read. Until then it stays
            // null and costs nothing.
            if (m_Values != null)
            {
                var items = Data.Values;
                m_Values.Clear();
                foreach (var value in items)
                {
                    if (value.m_PartialExt == null)
                        value.m_PartialExt = new MvvmExtCstOneContact(value, this);
                    m_Values.Add(value.m_PartialExt as MvvmExtCstOneContact);
                }
            }
        }

        /// <summary>
        /// Called by base class when a new item has been created within the list.
        /// </summary>
        /// <param name="objectInfo">The information of the new item.</param>
        /// <remarks><b>Remark:</b> Id of the item is valid.</remarks>
        public void OnCreateItem(DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo objectInfo)
        {
            // A view is created as soon as Data reports a new item, so the item keeps the same
            // view from the start. The key in objectInfo must already be valid.
            var data = Data[objectInfo.BinKey];
            if (data.m_PartialExt == null)
                data.m_PartialExt = new MvvmExtCstOneContact(data, this);
        }

        #endregion Notifications

        #region Abstract

        public int ExtVersion
        {
            // A fixed number returned to the interface that asks for it.
            get { return 5; }
        }
        //---------------------------------------------
        // Interface IDrcCollection
        //---------------------------------------------
        /// <summary>
        /// Annule le stockage modifié, s'il existe.
        /// </summary>
        public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
        #region Data
        #region Properties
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
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.NoPrecisionChange)
        {
            Data.Parse(s, stTimePrecision);
        }
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommit)
        {
            Data.Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.IgnoreOneStopCommitRequest)
        {
            Data.Commit(flags);
        }
        public void SetDrcDataMode(DrcDataMode? dataMode
            , bool? enableMvvmNotification = null
            , bool? enableDrcNotification = null
            , bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.NoPrecisionChange)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// This overload is chosen at compile time for destinations of this exact type, so it does
        /// not need the run-time dispatch used by the interface-typed CopyTo.
        /// </summary>
        public void CopyTo(MvvmExtCstOneContactObsMapBin destination)
        {
            Data.CopyTo(destination.Data);
        }
        public void Clear() { Data.Clear(); }
        public void ResetData() { Data.ResetData(); }
        public void ResetUI() { Data.ResetUI(); }

        public DradeZa.Drc.DataDirectAcces.ADrcContext DataContext
        {
            get { return Data.DataContext; }
            set { Data.DataContext = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only Data is disposed. Custom wrappers and event subscribers are not released here.
        /// </summary>
        public void Dispose() { Data.Dispose(); }
        #endregion Methods
        #endregion Data
        #endregion Abstract
	}
}
