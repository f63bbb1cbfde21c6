using System;
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Class that produced Map of objects of type MvvmExtCstPoolConfigOneLane that implement
    ///  the MVVM behavior for DRC database.
    /// </summary>
    public sealed class MvvmExtCstPoolConfigOneLaneObsMapBin : 
        IMvvmPartialExtInterface, 
        IDrcEditableObject, 
        //Add collection section
        System.Collections.Generic.ICollection<MvvmExtCstPoolConfigOneLane>,
        System.Collections.Specialized.INotifyCollectionChanged,
        System.Collections.IList,
        //End Add collection section
        IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane>
    {

        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(
        FieldT initialValue = default(FieldT),
        FieldT defaultValue = default(FieldT),
        string staticKey = null)
        {
            CustomDataWrapper<FieldT> customValue;
            // A null key gives a wrapper owned by this map alone; any other key gives one shared
            // through the static dictionary.
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                customValue = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(customValue);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper optionalValue;
                // Lookup then TryAdd is not atomic. If two threads race on the same new key, both
                // build a wrapper and only one is stored, so the loser returns an instance the
                // dictionary does not hold.
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out optionalValue))
                {
                    customValue = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customValue);
                }
                else
                {
                    // The cast throws InvalidCastException if the same static key was first
                    // registered with a different FieldT.
                    customValue = (CustomDataWrapper<FieldT>)optionalValue;
                }
            }

            return customValue;
        }

        /// <summary>
        /// Same as the overload above, but the wrapper is built over linkedEnumStorage instead of
        /// an initial value; the same static-key sharing rules apply.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(
        DrcBaseDataWrapper linkedEnumStorage,
        FieldT defaultValue = default(FieldT),
        string staticKey = null)
        {
            CustomDataWrapper<FieldT> customValue;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                customValue = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(customValue);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper optionalValue;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out optionalValue))
                {
                    customValue = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customValue);
                }
                else
                {
                    customValue = (CustomDataWrapper<FieldT>)optionalValue;
                }
            }

            return customValue;
        }

        /// <summary>
        /// Static, so every map of this type shares it: a custom wrapper registered under a static
        /// key is created once, and later calls with that key return the first instance.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// Per-instance custom wrappers, in creation order; OnCopyTo pairs them by index, so two
        /// maps only exchange custom data when both hold the same count.
        /// </summary>
        private System.Collections.Generic.List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Stays null until Values is first read; after that OnCollectionChange keeps it rebuilt. A
        /// null here means no one has asked for the values list yet.
        /// </summary>
        private System.Collections.Generic.List<MvvmExtCstPoolConfigOneLane> m_Values;

        /// <summary>
        /// The wrapped MVVM map.
        /// </summary>
        public DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane, MvvmCstPoolConfigOneLane> Data { get; private set; }

        /// <summary>
        /// The parent MVVM structure in the database.
        /// </summary>
        public object Parent { get; private set; }

        /// <summary>
        /// Private, so instances come only from the internal constructor with a store map and a
        /// parent.
        /// </summary>
        private MvvmExtCstPoolConfigOneLaneObsMapBin() { }
        /// <summary>
        /// Wraps an MVVM map. 
        /// </summary>
        /// <param name="data">The MVVM map that will be extended with extensions methods.</param>
        /// <param name="parent">The parent MVVM structure in the database.</param>
        internal MvvmExtCstPoolConfigOneLaneObsMapBin(DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane,MvvmCstPoolConfigOneLane> data, object parent)
        {
            Data = data;
            Parent = parent;
        }

        /// <summary>
        /// Create View on top of the map.
        /// </summary>
        public DrcObsViewCol<MvvmExtCstPoolConfigOneLane> CreateView()
        {
            return new DrcObsViewCol<MvvmExtCstPoolConfigOneLane>(this);
        }
        
        #region IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane> Members

        /// <summary>
        /// Accessor to Data.
        /// </summary>
        object DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane>.Data => Data;

        #endregion

        #region Shared Read Methods

        /// <summary>
        /// Access to an existing element by its key. Set insert (or replace: depending on AddMode) an element in the map.
        /// </summary>
        public MvvmExtCstPoolConfigOneLane this[ ulong key]
        {
            get 
            {
                // Data[key] is the store indexer; the extension object is created lazily on first
                // access and then reused for that record.
                MvvmCstPoolConfigOneLane result = Data[key];
                if (result.m_PartialExt == null)
                {
                    result.m_PartialExt = new MvvmExtCstPoolConfigOneLane(result, this);
                }
                return result.m_PartialExt as MvvmExtCstPoolConfigOneLane;
            }
            // Setting copies the given value's content into the record at key; it does not store
            // the given instance.
            set { CopyTo(value, key); }
        }

        /// <summary>
        /// Create an element inside the map and return it, using a manual key.
        /// </summary>
        public MvvmExtCstPoolConfigOneLane CreateItem(ulong key)
        {
            // The key is chosen by the caller; what happens on a duplicate key is left to the
            // store map.
            MvvmCstPoolConfigOneLane result = Data.CreateItem(key);
            if (result.m_PartialExt == null)
            {
                result.m_PartialExt = new MvvmExtCstPoolConfigOneLane(result, this);
            }
            return result.m_PartialExt as MvvmExtCstPoolConfigOneLane;
        }

        /// <summary>
        /// Create an element inside the map and return it, using automatic key. 
        /// </summary>
        /// <returns>Element created.</returns>
        public MvvmExtCstPoolConfigOneLane CreateItem(DradeZa.Drc.DataDirectAcces.AutoKeyGenType keyType = 0)
        {
            MvvmCstPoolConfigOneLane result = Data.CreateItem(keyType);
            if (result.m_PartialExt == null)
            {
                result.m_PartialExt = new MvvmExtCstPoolConfigOneLane(result, this);
            }
            return result.m_PartialExt as MvvmExtCstPoolConfigOneLane;
        }

        /// <summary>
        /// Search by key using a TryGet method. 
        /// </summary>
        /// <param name="key">Search Key.</param>
        /// <param name="valueFoundResult">Same as return value.</param>
        /// <returns>True if found.</returns>
        public bool TryGetValue(ulong key, out MvvmExtCstPoolConfigOneLane valueFoundResult)
        {
            // On success the out value is the cached extension; on failure or a null record it
            // stays null, while the return still reports what the store said.
            MvvmCstPoolConfigOneLane internalExt;
            bool isSuccess = Data.TryGetValue(key, out internalExt); 

            valueFoundResult = null;
            if (isSuccess && internalExt != null)
            {
                if (internalExt.m_PartialExt == null)
                {
                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                }
                valueFoundResult = internalExt.m_PartialExt as MvvmExtCstPoolConfigOneLane; 
            }

            return isSuccess;
        }

        /// <summary>
        /// Search Value by key, assumes that the key exists.
        /// null value is returned if key is not found.
        /// </summary>
        /// <param name="key">Search Key.</param>
        /// <returns>Value found or null if key not found.</returns>
        public MvvmExtCstPoolConfigOneLane GetValue(ulong key)
        {
            MvvmExtCstPoolConfigOneLane result;
            // The TryGetValue result is ignored, so a missing key yields null rather than an
            // exception.
            TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// Search key knowing the value using a TryGet method.
        /// </summary>
        /// <param name="item">Search Value.</param>
        /// <param name="keyFoundResult">Search Key result.</param>
        /// <returns>Same as return value.</returns>
        public bool TryGetKey(MvvmExtCstPoolConfigOneLane item, out UInt64 keyFoundResult)
        {
            // Matches on the wrapped record, so only an extension over a record of this map will
            // be found.
            return Data.TryGetKey(item.Data, out keyFoundResult);
        }

        /// <summary>
        /// Search key knowing the value.
        /// </summary>
        /// <param name="item">Search Value.</param>
        /// <returns>Same as return value.</returns>
        public UInt64 GetKey(MvvmExtCstPoolConfigOneLane item)
        {
            return Data.GetKey(item.Data);
        }

        /// <summary>
        /// List of keys, don't create any allocation. 
        /// </summary>
        public ICollection<UInt64> Keys => Data.Keys;

        /// <summary>
        /// List of values, as a ReadOnlyCollection. 
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstPoolConfigOneLane> Values
        {
            get 
            {
                //Added collection section
                if (m_Values == null)
                {
                    // First read creates the list with capacity Data.Count, then fills it through
                    // OnCollectionChange. Each read returns a new ReadOnlyCollection view over the
                    // same list.
                    m_Values = new List<MvvmExtCstPoolConfigOneLane>(Data.Count);
                    OnCollectionChange();
                }
                //End Added collection section
                return new ReadOnlyCollection<MvvmExtCstPoolConfigOneLane>(m_Values);
            }
        }
        #endregion

        #region Supplementary Methods

        /// <summary>
        /// Not used for Map, need a key..
        /// </summary>
        public void Add(MvvmExtCstPoolConfigOneLane item) 
        {
            // A map entry needs a key, so the keyless ICollection Add always throws.
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }
        /// <summary>
        /// isert a key and value (by copy). 
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void Add(UInt64 key, MvvmExtCstPoolConfigOneLane value) 
        {
            // The value's record is handed to the store map, which decides how the content is
            // stored.
            Data.Add(key, value.Data);
        }

        /// <summary>
        /// Interface method.
        /// </summary>
        /// <param name="item">key and value</param>
        public void Add(KeyValuePair<UInt64, MvvmExtCstPoolConfigOneLane> item) 
        {
            Data.Add(new KeyValuePair<UInt64, MvvmCstPoolConfigOneLane>(item.Key, item.Value.Data));
        }

        /// <summary>
        /// Check if item exist.
        /// </summary>
        /// <param name="item">Check item.</param>
        /// <returns>True if contains.</returns>
        public bool Contains(MvvmExtCstPoolConfigOneLane item) 
        {
            // A null item, or an object of another type passed through the object overload, counts
            // as not contained.
            if (item == null)
            {
                return false; 
            }
            return Data.Contains(item.Data);
        }

        /// <summary>
        /// Check if item exist.
        /// </summary>
        /// <param name="item">Check item.</param>
        /// <returns>True if contains.</returns>
        public bool Contains(object item)
        {
            return Contains(item as MvvmExtCstPoolConfigOneLane); 
        }

        /// <summary>
        /// Check if item exist.
        /// </summary>
        /// <param name="key">Check key.</param>
        /// <returns>True if contains.</returns>
        public bool ContainsKey(UInt64 key)
        {
            return Data.ContainsKey(key);
        }

        /// <summary>
        /// Copy to an array from an index.
        /// </summary>
        /// <param name="array">Array to copy.</param>
        /// <param name="arrayIndex">Start index.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLane[] array, int arrayIndex) 
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: The supplied destination  array is a null reference."); 
            }

            // No partial copy. Do nothing if the map is empty.
            if (Values.Count == 0)
            {
                return; 
            }
            if (arrayIndex < 0 || arrayIndex >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));                 
            }
            // Example: 3 values, array length 5, arrayIndex 3 leaves only 2 free slots and throws.
            if (Values.Count > array.Length - arrayIndex)
            {
                throw new ArgumentException(string.Format("MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
            }

            int dstArr = arrayIndex; 
            foreach (var value in Values)
            {
                array[dstArr++] = value; 
            }
        }

        /// <summary>
        /// CopyTo from a source key in a map to a destination key in this map. 
        /// </summary>
        /// <param name="srcKey">source key in a map.</param>
        /// <param name="dstKey">destination key in this map.</param>
        public void CopyTo(UInt64 srcKey, UInt64 dstKey)
        {
            // Reading the source and the destination first makes sure both records have their
            // extension objects before the store copies the data. The indexer on dstKey goes
            // through Data[key].
            MvvmExtCstPoolConfigOneLane elt;
            TryGetValue(srcKey, out elt);
            elt = this[dstKey];
            Data.CopyTo(srcKey, dstKey);
        }

        /// <summary>
        /// CopyTo from a source value to a destination key in this map. 
        /// </summary>
        /// <param name="srcVal">source value in a map.</param>
        /// <param name="dstKey">destination key in this map.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLane srcVal, UInt64 dstKey)
        {
            // Reading through the indexer attaches the extension object to the destination before
            // the copy.
            var tmp = this[dstKey];
            Data.CopyTo(srcVal.Data, dstKey);
        }

        /// <summary>
        /// CopyTo from a source value to a destination value in this map. 
        /// </summary>
        /// <param name="srcVal">source value in a map.</param>
        /// <param name="dstVal">destination value in this map.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLane srcVal, MvvmExtCstPoolConfigOneLane dstVal)
        {
            Data.CopyTo(srcVal.Data, dstVal.Data);
        }

        /// <summary>
        /// CopyTo : Copy the source element to the destination element.
        /// </summary>
        /// <param name="srcKey">Key of the 1st element.</param>
        /// <param name="dstMap">Destination map.</param>
        /// <param name="dstKey">Key of 2nd element.</param>
        public void CopyTo(UInt64 srcKey, IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane> dstMap, UInt64 dstKey)
        {
            MvvmExtCstPoolConfigOneLane elt;
            TryGetValue(srcKey, out elt);

            // The destination is read through its own map's indexer, so its extension object
            // exists before the store copies into it.
            elt = dstMap[dstKey];
            // dynamic binds at run time to the store overload that matches the real type of the
            // destination's Data, so a mismatched map type fails when the call runs.
            Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
        }

        /// <summary>
        /// CopyTo : Copy the source value to the destination element.
        /// </summary>
        /// <param name="srcVal">Value to copy.</param>
        /// <param name="dstMap">Destination map.</param>
        /// <param name="dstKey">Key of 2nd element.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLane srcVal, IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane> dstMap, UInt64 dstKey)
        {
            var tmp = dstMap[dstKey]; 
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }

        /// <summary>
        /// CopyTo: Copy the source element to the destination value param.
        /// </summary>
        /// <param name="srcVal">Value to copy.</param>
        /// <param name="dstMap">Destination map.</param>
        /// <param name="dstVal">Destination value.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLane srcVal, IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane> dstMap, MvvmExtCstPoolConfigOneLane dstVal)
        {
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }

        /// <summary>
        /// CopyTo : Copy this map content into the destination map.
        /// </summary>
        /// <param name="destination">Destination where to cpy</param>
        public void CopyTo(IMvvmPartialMap<UInt64, MvvmExtCstPoolConfigOneLane> destination)
        {
            // Resolved at run time as above; the custom wrappers are not copied here.
            Data.CopyTo((dynamic)destination.Data);
        }

        public MvvmExtCstPoolConfigOneLane[] ToValueArray()
        {
            // Array length comes from Values, the cached list, so it matches the loop below.
            MvvmExtCstPoolConfigOneLane[] result = new MvvmExtCstPoolConfigOneLane[Values.Count];
            int index = 0;
            foreach (var value in Values)
            {
                result[index++] = value; 
            }
            return result;
        }

        public KeyValuePair<UInt64, MvvmExtCstPoolConfigOneLane>[] ToKeyValuePairArray()
        {
            KeyValuePair<UInt64, MvvmExtCstPoolConfigOneLane>[] result = new KeyValuePair<UInt64, MvvmExtCstPoolConfigOneLane>[Values.Count];
            int index = 0; 
            foreach (var value in Values)
            {
                // The key is read from each record's object info instead of from Keys, so each
                // pair keeps its key and value together even if the orderings differ.
                result[index++] = new KeyValuePair<UInt64, MvvmExtCstPoolConfigOneLane>(value.Data.ObjectInfo.BinKey, value);
            }
            return result;
        }

        /// <summary>
        /// Act like a collection. Return the number of item.
        /// </summary>
        public int Count => Data.Count;

        /// <summary>
        /// Map is always not be fixed size.
        /// </summary>
        public bool IsFixedSize => Data.IsFixedSize;

        /// <summary>
        /// Remove an item by key.
        /// </summary>
        /// <param name="key">Key to remove.</param>
        /// <returns>True if found.</returns>
        public bool Remove(UInt64 key)
        {
            return Data.Remove(key); 
        }

        /// <summary>
        /// Remove an item by value.
        /// </summary>
        /// <param name="item">Value to remove.</param>
        /// <returns>True if found.</returns>
        public bool Remove(MvvmExtCstPoolConfigOneLane item)
        {
            return Data.Remove(item.Data);
        }

        /// <summary>
        /// Move a item by old key to new key.
        /// </summary>
        /// <param name="oldKey">Key to move from.</param>
        /// <param name="newKey">Key to move to.</param>
        public void Move(ulong oldKey, ulong newKey)
        {
            Data.Move(oldKey, newKey);
        }

        /// <summary>
        /// Enumerator over the extended map.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<MvvmExtCstPoolConfigOneLane> GetEnumerator()
        {
            // The open and close calls bracket the enumeration. Because this is an iterator, the
            // finally block runs only when iteration finishes or the enumerator is disposed.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.EnumeratorOpen);
                var keys = Data.Keys as System.Collections.Generic.IList<ulong>;
                // The count is taken once, so keys added during iteration are not visited.
                int n = keys.Count;
                for(int i=0; i<n; i++)
                {
                    MvvmCstPoolConfigOneLane monObs = null;
                    Data.TryGetValueLocked(keys[i], out monObs);
                    // Assumes every listed key still resolves to a record; a null here throws
                    // NullReferenceException.
                    if(monObs.m_PartialExt == null)
                    {
                        monObs.m_PartialExt = new MvvmExtCstPoolConfigOneLane(monObs, this);
                    }
                    MvvmExtCstPoolConfigOneLane ext = monObs.m_PartialExt as MvvmExtCstPoolConfigOneLane;
                    yield return ext; 
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.EnumeratorClose);
            }
        }
        #endregion

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Close runs as soon as the enumerator is returned, so the walk over the Values
            // snapshot happens outside the open/close bracket.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.EnumeratorOpen);
                return Values.GetEnumerator();
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.EnumeratorClose);
            }
        }

        /// <summary>
        /// Convenience Liqum like methods.
        /// </summary>
        /// <returns>Return the first element.</returns>
        public MvvmExtCstPoolConfigOneLane First()
        {
            var keys = Data.Keys as System.Collections.Generic.IList<ulong>;
            // With no elements, First throws while FirstOrDefault returns null.
            if (keys.Count > 0)
            {
                return GetValue(keys[0]);
            }

            throw new InvalidOperationException("NoElements");
        }

        /// <summary>
        /// Convenience Liqum like methods.
        /// </summary>
        /// <returns>Return the first element.</returns>
        public MvvmExtCstPoolConfigOneLane FirstOrDefault()
        {
            var keys = Data.Keys as System.Collections.Generic.IList<ulong>;
            if (keys.Count > 0)
            {
                return GetValue(keys[0]);
            }

            return null;
        }

        /// <summary>
        /// Convenience Liqum like methods.
        /// </summary>
        /// <returns>Return if any elements exist.</returns>
        public bool Any()
        {
            if (Count > 0)
            {
                return true;
            }

            return false;
        }


        #region IList<MvvmCstPoolConfigOneLane> Members

        /// <summary>
        /// IList implementation.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            // These non-generic IList calls go straight to the store map, which handles any
            // conversion from extension to record.
            return ((IList)Data).Add(value);
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        void System.Collections.IList.Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            return Contains(value as MvvmExtCstPoolConfigOneLane);
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        int System.Collections.IList.IndexOf(object value)
        {
            MvvmExtCstPoolConfigOneLane val = value as MvvmExtCstPoolConfigOneLane;
            if (val == null)
            {
                return -1;
            }

            // The index is taken from the store map's order of records.
            return ((IList)Data).IndexOf(val.Data);
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            ((IList)Data).Insert(index, value);
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get { return Data.IsFixedSize; }
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get { return Data.IsReadOnly; }
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        void System.Collections.IList.Remove(object value)
        {
            MvvmExtCstPoolConfigOneLane val = value as MvvmExtCstPoolConfigOneLane;
            if (val == null)
            {
                // Objects of another type are ignored silently instead of raising an error.
                return;
            }

            ((IList)Data).Remove(val.Data); 
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        void System.Collections.IList.RemoveAt(int index)
        {
            ((IList)Data).RemoveAt(index);
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                // The position is turned into a key, so index access follows the store map's key
                // order.
                UInt64 key = Data.KeyOfIndex(index);
                return this[key];
            }
            set
            {
                UInt64 key = Data.KeyOfIndex(index);
                MvvmExtCstPoolConfigOneLane val = value as MvvmExtCstPoolConfigOneLane;
                // Assigning null or an object of another type is ignored.
                if (val != null)
                {
                    this[key] = val;
                }
            }
        }

        /// <summary>
        /// IList implementation.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }

            // Unlike the generic CopyTo, there is no early return for an empty map, so an
            // out-of-range index throws even when there is nothing to copy.
            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            }

            if (Values.Count > array.Length - index)
            {
                throw new ArgumentException(string.Format("MvvmExtCstPoolConfigOneLaneObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            }

            int arrIndex = index; 
            foreach (var value in Values)
            {
                array.SetValue(value, arrIndex++); 
            }
        }

        //IList implementation.
        int System.Collections.ICollection.Count
        {
            get { return Data.Count; }
        }

        //IList implementation.
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        //IList implementation.
        object System.Collections.ICollection.SyncRoot
        {
            // The map itself is the sync root; IsSynchronized is false, so callers do their own
            // locking.
            get { return this; }
        }
        #endregion

        /// <summary>
        /// Called before save. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnSave() 
        {
            // Automatic drc custom types save.
            if (m_CustomsDW != null)
            {
                // Custom wrappers save with Auto flags whatever flags the caller passed to Save.
                // Shared wrappers are saved here as well, so saving any one map saves the wrappers
                // shared by all maps of this type.
                foreach (var item in m_CustomsDW)
                {
                    item.Save(DrcCommitFlags.Auto);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var item in m_SharedCustomsDW.Values)
                {
                    item.Save(DrcCommitFlags.Auto);
                }
            }
        }

        /// <summary>
        /// Called after save. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnSaved() { }
        
        /// <summary>
        /// Called before commit. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnCommit() { }

        /// <summary>
        /// Called before cancel. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                foreach (var item in m_CustomsDW)
                {
                    // Cancel and clear also reach the shared wrappers, so they affect every map
                    // using the same static key.
                    item.Cancel(true);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var item in m_SharedCustomsDW.Values)
                {
                    item.Cancel(true);
                }
            }
        }
        
        /// <summary>
        /// Called before clear. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                foreach (var item in m_CustomsDW)
                {
                    item.Clear();
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var item in m_SharedCustomsDW.Values)
                {
                    item.Clear();
                }
            }
        }

        /// <summary>
        /// Called before CopyTo. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest) 
        {
            // Automatic drc custom types copyTo.
            MvvmExtCstPoolConfigOneLaneObsMapBin otherExt = dest as MvvmExtCstPoolConfigOneLaneObsMapBin; 
            // Only per-instance wrappers are copied, paired by index, and only when both maps have
            // the same count; shared wrappers are already common to both.
            if (otherExt != null && m_CustomsDW != null && otherExt.m_CustomsDW != null && m_CustomsDW.Count == otherExt.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; i++)
                {
                    m_CustomsDW[i].CopyTo(otherExt.m_CustomsDW[i]); 
                }
            }
        }
        
        /// <summary>
        /// Called before remove. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnRemove()
        { }

        /// <summary>
        /// Called before delete. See IMvvmPartialExtInterface.
        /// </summary>
        public void OnDispose()
        {}

        #region INotifyCollectionChanged Members

        /// <summary>
        /// COLLECTION CHANGED EVENT
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        
        /// <summary>
        /// Called when notified the collection that need to send collection changed notification. 
        /// </summary>
        /// <param name="args"></param>
        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        {
                            // Store events carry records; each one is replaced by its extension
                            // object so listeners see the same type as the indexer returns. The
                            // store's index is passed through unchanged.
                            ArrayList addedItems = new ArrayList(args.NewItems);
                            for (int i = 0; i < addedItems.Count; i++)
                            {
                                MvvmCstPoolConfigOneLane internalExt = (addedItems[i] as MvvmCstPoolConfigOneLane);
                                if (internalExt.m_PartialExt == null)
                                {
                                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                                }
                                addedItems[i] = internalExt.m_PartialExt;
                            }
                            CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, addedItems, args.NewStartingIndex));
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        {
                            ArrayList removedItems = new ArrayList(args.OldItems);
                            for (int i = 0; i < removedItems.Count; i++)
                            {
                                MvvmCstPoolConfigOneLane internalExt = (removedItems[i] as MvvmCstPoolConfigOneLane);
                                if (internalExt.m_PartialExt == null)
                                {
                                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                                }
                                removedItems[i] = internalExt.m_PartialExt;
                            }
                            CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, removedItems, args.OldStartingIndex));
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        {
                            ArrayList addedItems = new ArrayList(args.NewItems);
                            for(int i=0; i<addedItems.Count; i++)
                            {
                                MvvmCstPoolConfigOneLane internalExt = (addedItems[i] as MvvmCstPoolConfigOneLane);
                                if (internalExt.m_PartialExt == null)
                                {
                                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                                }
                                addedItems[i] = internalExt.m_PartialExt;
                            }

                            ArrayList removedItems = new ArrayList(args.OldItems);
                            for (int i = 0; i < removedItems.Count; i++)
                            {
                                MvvmCstPoolConfigOneLane internalExt = (removedItems[i] as MvvmCstPoolConfigOneLane);
                                if (internalExt.m_PartialExt == null)
                                {
                                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                                }
                                removedItems[i] = internalExt.m_PartialExt;
                            }
                            // The Replace constructor takes the new items first, then the old
                            // items.
                            CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, addedItems, removedItems, args.NewStartingIndex));
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        {
                            ArrayList addedItems = new ArrayList(args.NewItems);
                            for(int i=0; i<addedItems.Count; i++)
                            {
                                MvvmCstPoolConfigOneLane internalExt = (addedItems[i] as MvvmCstPoolConfigOneLane);
                                if (internalExt.m_PartialExt == null)
                                {
                                    internalExt.m_PartialExt = new MvvmExtCstPoolConfigOneLane(internalExt, this);
                                }
                                addedItems[i] = internalExt.m_PartialExt;
                            }
                            // Move passes the new index before the old index, as the event-args
                            // constructor expects.
                            CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, addedItems, args.NewStartingIndex, args.OldStartingIndex));
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // Reset carries no items, so the store's args are forwarded as they are,
                        // with this map as sender.
                        CollectionChanged(this, args);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Called when an element of the map rise a notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// See IMvvmPartialExtInterface.OnNotifyPropertyChange().
        /// </summary>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args); 
            }
        }

        /// <summary>
        /// Return if map rise OnNotifyPropertyChange event.
        /// </summary>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }

        /// <summary>
        /// Allow to update the values collection.
        /// </summary>
        public void OnCollectionChange()
        {
            if (m_Values != null)
            {
                // Rebuilt in place so every ReadOnlyCollection handed out by Values sees the new
                // content.
                var monMap = Data.Values;
                m_Values.Clear();
                foreach (var item in monMap)
                {
                    if(item.m_PartialExt == null)
                    {
                        item.m_PartialExt = new MvvmExtCstPoolConfigOneLane(item, this);
                    }

                    m_Values.Add(item.m_PartialExt as MvvmExtCstPoolConfigOneLane); 
                }
            }
        }

        /// <summary>
        /// See IMvvmPartialExtInterface.OnCreateItem().
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo) 
        {
            // Attaches the extension as soon as the store creates a record, so later events and
            // lookups find it ready.
            var obs = Data[objectInfo.BinKey];
            if (obs.m_PartialExt == null)
            {
                obs.m_PartialExt = new MvvmExtCstPoolConfigOneLane(obs, this);
            }
        }
        #endregion

        /// <summary>
        /// See IMvvmPartialExtInterface.ExtVersion.
        /// </summary>
        public int ExtVersion 
        {
            // Fixed value reported through IMvvmPartialExtInterface.
            get { return 5; }
        }

        #region IDrcEditableObject Members

        /// <summary>
        /// The remaining members forward to the store map. Cancel, Clear and Save do not touch the
        /// custom wrappers here; that is left to the On* callbacks.
        /// </summary>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }

        public bool IsDirty
        {
            get { return Data.IsDirty; }
            set { Data.IsDirty = value;  }
        }

        public bool IsDrcNotificationActive
        {
            get { return Data.IsDrcNotificationActive; }
            set { Data.IsDrcNotificationActive = value; }
        }

        public string MemberName { get { return Data.MemberName; } }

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

        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Milliseconds)
        {
			Data.Parse(s, stTimePrecision); 
        }

        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Auto)
        {
            
            Data.Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        public void Commit(DrcCommitFlags flags = DrcCommitFlags.Logged)
        {
            Data.Commit(flags);
        }

        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Milliseconds)
        {
			return Data.TryParse(s, stTimePrecision);
        }
        #endregion

        /// <summary>
		/// Copy to another object. 
        /// </summary>
        /// <param name="destination">Destination map.</param>
        public void CopyTo(MvvmExtCstPoolConfigOneLaneObsMapBin destination)
        {
            
            // Copies only the store content; custom wrappers follow only if the store calls
            // OnCopyTo.
            Data.CopyTo(destination.Data);
        }

        /// <summary>
        /// Clear the object. Set to 0 and clear any custom drc data wrappers.
        /// </summary>
        public void Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// Clear the object. Set to 0 and clear any custom drc data wrappers.
        /// </summary>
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

        public void Dispose()
        {
            Data.Dispose();
        }

    }

}
