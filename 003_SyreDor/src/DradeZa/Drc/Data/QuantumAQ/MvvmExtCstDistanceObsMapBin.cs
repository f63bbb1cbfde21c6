namespace DradeZa.Drc.Data.QuantumAQ
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using DradeZa.Drc.DataDirectAcces;
    using DradeZa;
    using System.Collections.Generic;

    /// <summary>
    /// Mapping class to manage a bin ObsMap of MvvmCstDistance. Can encapsulate a Id2sCstDistance as well as the partial extended class MvvmExtCstDistance.
    /// </summary>
    public sealed class MvvmExtCstDistanceObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, System.Collections.Generic.ICollection<MvvmExtCstDistance>, IMvvmPartialMap<UInt64, MvvmExtCstDistance>, INotifyCollectionChanged, INotifyPropertyChanged, System.Collections.IList, System.Collections.ICollection, IDisposable
    {
        // optional custom variables
        private List<DrcBaseDataWrapper> m_CustomsDW = null;

        // optional custom static variables
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;

        // cached list of the extended values
        private List<MvvmExtCstDistance> m_Values = null;

        /// <summary>
        /// Every collection operation is forwarded to this map. This class only adds the extended
        /// objects and the custom values on top of it.
        /// </summary>
        public DrcMvvmObsMap<UInt64, Id2sCstDistance, MvvmCstDistance> Data { get; private set; }
        public object Parent { get; private set; }

        /// <summary>
        /// Explicit interface form that exposes the map untyped. CopyTo overloads that take another
        /// IMvvmPartialMap read the destination's map through it.
        /// </summary>
        object IMvvmPartialMap<UInt64, MvvmExtCstDistance>.Data
        {
            get
            {
                return this.Data;
            }
        }

        #region optional custom property definition

        #region custom CustomDataWrapper tools

        /// <summary>
        /// Internal create method for complex optional custom storage (not supported by Drc).
        /// Can only be called by constructor of this class.
        /// </summary>
        /// <typeparam name="FieldT">Type of the filed to save</typeparam>
        /// <param name="initialValue">Initial value of the custom field</param>
        /// <param name="defaultValue">Default value of the custom field</param>
        /// <param name="staticKey">Key of the shared custom field, null to keep it inside this instance</param>
        /// <returns>new instance of customDataWrapper</returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, string staticKey = null) {
            // A null staticKey keeps the value with this instance. Any other key puts it in a
            // dictionary that is static, so all instances of this class share it.
            CustomDataWrapper<FieldT> newCustomDW = null;
            if (staticKey == null) {
                // The instance list is only created when the first custom value is added. Save,
                // cancel, clear and copy all skip it while it is still null.
                if (m_CustomsDW == null) {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                newCustomDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                // List order is the order of registration. OnCopyTo matches values between two
                // maps by this position, so both maps must register their custom values in the
                // same order.
                m_CustomsDW.Add(newCustomDW);
            }
            else {
                // The shared dictionary is created on first use of any static key and is then held
                // by all instances.
                if (m_SharedCustomsDW == null) {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper oWrapper;
                // Only the first registration of a key builds a wrapper, so its initialValue and
                // defaultValue are the ones kept. Later calls with the same key get that existing
                // wrapper and their own values are ignored.
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out oWrapper)) {
                    newCustomDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, newCustomDW);
                }
                else {
                    // If the stored wrapper was built for a different FieldT, this cast gives
                    // null.
                    newCustomDW = oWrapper as CustomDataWrapper<FieldT>;
                }
            }
            return newCustomDW;
        }

        /// <summary>
        /// Internal create method for complex optional custom storage (not supported by Drc).
        /// Can only be called by constructor of this class.
        /// </summary>
        /// <typeparam name="FieldT">Enum type of the filed to save</typeparam>
        /// <param name="linkedEnumStorage">The value is stored inside other data saved inside the current wrapper storage</param>
        /// <param name="defaultValue">Default value of the custom field</param>
        /// <param name="staticKey">Key of the shared custom field, null to keep it inside this instance</param>
        /// <returns>new instance of customDataWrapper</returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default, string staticKey = null) {
            // Same rules as the overload above, except the value lives inside linkedEnumStorage
            // instead of having its own initial value.
            CustomDataWrapper<FieldT> newCustomDW = null;
            if (staticKey == null) {
                if (m_CustomsDW == null) {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                newCustomDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(newCustomDW);
            }
            else {
                if (m_SharedCustomsDW == null) {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper oWrapper;
                // The first registration of a key decides linkedEnumStorage and defaultValue for
                // every instance that uses that key.
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out oWrapper)) {
                    newCustomDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, newCustomDW);
                }
                else {
                    // A wrapper stored under this key with a different FieldT gives null here.
                    newCustomDW = oWrapper as CustomDataWrapper<FieldT>;
                }
            }
            return newCustomDW;
        }
        #endregion
        
        #endregion

        #region constructors

        /// <summary>
        /// Create a new empty instance
        /// </summary>
        private MvvmExtCstDistanceObsMapBin()
        {
        }

        /// <summary>
        /// Create a new instance with the specified data
        /// </summary>
        /// <param name="data">Data to create the wrapper from</param>
        /// <param name="parent">Parent collection of this instance</param>
        internal MvvmExtCstDistanceObsMapBin(DrcMvvmObsMap<UInt64, Id2sCstDistance, MvvmCstDistance> data, object parent)
        {
            // No check is made for null. Nearly every member dereferences Data, so the map must be
            // supplied.
            Data = data;
            Parent = parent;
        }

        #endregion

        /// <summary>
        /// Get a view of this map by build a view to its values.
        /// </summary>
        /// <returns>Returns the view</returns>
        public DrcObsViewCol<MvvmExtCstDistance> CreateView()
        {
            // The view is built over this wrapper, so it sees MvvmExtCstDistance items rather than
            // raw records.
            return new DrcObsViewCol<MvvmExtCstDistance>(this);
        }

        #region IDictionary Members

        /// <summary>
        /// Gets or sets the value associated  with the specified key
        /// </summary>
        /// <param name="key">Key to find</param>
        /// <returns>Returns the value ossicated with the key if found, otherwise throws an exception</returns>
        public MvvmExtCstDistance this[UInt64 key]
        {
            get
            {
                // The lookup is left to the map, so a missing key behaves as Data's indexer does.
                var wrapper = Data[key];
                // The extended object is created lazily and stored on the record, so later reads
                // return the same instance.
                if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
                return wrapper.m_PartialExt as MvvmExtCstDistance;
            }

            // Assigning through the indexer copies the record's content into the row at key. It
            // does not store the supplied object, so it stays a separate instance from the row.
            set
            {
                // Copy the supplied value
                CopyTo(value, key);
            }
        }

        /// <summary>
        /// Create a new item inside the collection
        /// </summary>
        /// <param name="key">Key associated with the value to create</param>
        /// <returns>Returns the new created item</returns>
        public MvvmExtCstDistance CreateItem(UInt64 key) {
            // The map may already have fired OnCreateItem, which attaches the extended object.
            // This null check keeps the existing one instead of replacing it.
            var wrapper = Data.CreateItem(key);
            if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
            return wrapper.m_PartialExt as MvvmExtCstDistance;
        }

        /// <summary>
        /// Create a new item inside the collection
        /// </summary>
        /// <param name="keyType">Type of key to create</param>
        /// <returns>Returns the new created item</returns>
        public MvvmExtCstDistance CreateItem(AutoKeyGenType keyType = AutoKeyGenType.none) {
            // Same as the keyed overload. How the key is generated is left to the map.
            var wrapper = Data.CreateItem(keyType);
            if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
            return wrapper.m_PartialExt as MvvmExtCstDistance;
        }

        /// <summary>
        /// Try to get the value associated with the specified key
        /// </summary>
        /// <param name="key">Key to find</param>
        /// <param name="valueFoundResult">If key found contains the corresponding value otherwise null.</param>
        /// <returns>Returns true if if found otherwise returns false.</returns>
        public bool TryGetValue(UInt64 key, out MvvmExtCstDistance valueFoundResult)
        {
            MvvmCstDistance wrapper;
            var found = this.Data.TryGetValue(key, out wrapper);
            valueFoundResult = null;
            // A key that is present but holds a null record returns true with a null value.
            // Callers must check the value and not just the result.
            if (found && wrapper != null) {
                if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
                valueFoundResult = wrapper.m_PartialExt as MvvmExtCstDistance;
            }
            // This reports the map's result, not whether a value was produced.
            return found;
        }

        /// <summary>
        /// Try to get the value associated with the specified key
        /// </summary>
        /// <param name="key">Key to find</param>
        /// <returns>Returns the value if is found in the collection otherwise returns null.</returns>
        public MvvmExtCstDistance GetValue(UInt64 key)
        {
            MvvmExtCstDistance value;
            // Returns null for a missing key, so a null result cannot tell a missing key apart
            // from a key stored with a null record.
            this.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Get the associated key of the supplied value
        /// </summary>
        /// <param name="item">Value item to get the copr. key</param>
        /// <param name="keyFoundResult">Result key if found item</param>
        /// <returns>Returns true if found otherwise false.</returns>
        public bool TryGetKey(MvvmExtCstDistance item, out UInt64 keyFoundResult)
        {
            // Takes item.Data without a null check, so a null item throws.
            return this.Data.TryGetKey(item.Data, out keyFoundResult);
        }

        /// <summary>
        /// Get the associated key of the supplied value
        /// </summary>
        /// <param name="item">Value item to get the copr. key</param>
        /// <returns>Returns the key</returns>
        public UInt64 GetKey(MvvmExtCstDistance item)
        {
            return this.Data.GetKey(item.Data);
        }

        /// <summary>
        /// Get a list of all Keys
        /// </summary>
        public ICollection<UInt64> Keys
        {
            get
            {
                // This returns the map's own key collection. Other members cast it to
                // IList<UInt64> to read keys by position.
                return this.Data.Keys;
            }
        }

        /// <summary>
        /// Get a list of all values
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstDistance> Values
        {
            get
            {
                // The cached list is built on first use and filled by OnCollectionChange. After
                // that it is refreshed only when the map calls OnCollectionChange.
                if (m_Values == null) {
                    m_Values = new List<MvvmExtCstDistance>(this.Data.Count);
                    OnCollectionChange();
                }
                // Each call returns a new read-only wrapper around the same cached list, so
                // earlier results show later refreshes.
                return new ReadOnlyCollection<MvvmExtCstDistance>(m_Values);
            }
        }

        /// <summary>
        /// Not supported for a map collection: always throws, use CreateItem or Add (key, value) instead.
        /// </summary>
        /// <param name="item">Value to add</param>
        public void Add(MvvmExtCstDistance item)
        {
            // Plain ICollection.Add has no key, so a map cannot place the item. Use CreateItem or
            // Add(key, value) instead.
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        /// <summary>
        /// Add a new Item inside the collection
        /// </summary>
        /// <param name="key">Key to use to add the new item</param>
        /// <param name="value">Value to add</param>
        public void Add(UInt64 key, MvvmExtCstDistance value)
        {
            // Only the record inside value is stored. The extended object is attached to that
            // record when it is read.
            this.Data.Add(key, value.Data);
        }

        /// <summary>
        /// Add a new Item inside the collection
        /// </summary>
        /// <param name="item"> Item to add to the collection </param>
        public void Add(KeyValuePair<UInt64, MvvmExtCstDistance> item)
        {
            this.Data.Add(new KeyValuePair<UInt64, MvvmCstDistance>(item.Key, item.Value.Data));
        }

        /// <summary>
        /// Check if an item is inside the collection
        /// </summary>
        /// <param name="item">Item to find</param>
        /// <returns>Returns true if the item is found otherwise returns false.</returns>
        public bool Contains(MvvmExtCstDistance item)
        {
            // A null item returns false instead of throwing.
            return (item != null) && this.Data.Contains(item.Data);
        }

        /// <summary>
        /// Check if an item is inside the collection
        /// </summary>
        /// <param name="item">Item to find</param>
        /// <returns>Returns true if the item is found otherwise returns false.</returns>
        public bool Contains(object item)
        {
            // Anything that is not an MvvmExtCstDistance turns into null through the cast, so it
            // reports false.
            return Contains(item as MvvmExtCstDistance);
        }

        /// <summary>
        /// Check if the collection contains an associated value with the supplied key
        /// </summary>
        /// <param name="key">Key to find</param>
        /// <returns>Returns true if a corresponding value has been found otherwise false.</returns>
        public bool ContainsKey(UInt64 key)
        {
            return this.Data.ContainsKey(key);
        }

        /// <summary>
        /// Copy the collection inside the destination array from the position arrayIndex (be sure that there is enough place)
        /// </summary>
        /// <param name="array">Destination array</param>
        /// <param name="arrayIndex">Index to copy</param>
        public void CopyTo(MvvmExtCstDistance[] array, int arrayIndex)
        {
            if (array == null) {
                throw new ArgumentNullException("array", "MvvmExtCstDistanceObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            // An empty map returns before the index checks, so any arrayIndex is accepted when
            // there is nothing to copy.
            if (this.Values.Count == 0) {
                return;
            }
            if (arrayIndex < 0 || arrayIndex >= array.Length) {
                throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstDistanceObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            }
            // Example: 3 values, array length 5. Index 2 leaves 3 free slots and fits, while index
            // 3 leaves 2 and throws.
            if (this.Values.Count > (array.Length - arrayIndex)) {
                throw new ArgumentException(String.Format("MvvmExtCstDistanceObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, this.Values.Count));
            }
            int arraySlot = arrayIndex;
            foreach (var item in Values) {
                array[arraySlot++] = item;
            }
        }

        /// <summary>
        /// Copy an existing key and value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcKey">Source row Key</param>
        /// <param name="dstKey">Destination row Key (is created if not found)</param>
        public void CopyTo(UInt64 srcKey, UInt64 dstKey)
        {
            // The source lookup and the destination indexer read make sure both rows have their
            // extended objects before the map copies the record data. A missing dstKey goes
            // through the indexer, so it behaves as that lookup does.
            MvvmExtCstDistance srcVal = null;
            this.TryGetValue(srcKey, out srcVal);
            MvvmExtCstDistance dstVal = this[dstKey];
            this.Data.CopyTo(srcKey, dstKey);
        }

        /// <summary>
        /// Copy an existing value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcVal">Source value (aka row to copy)</param>
        /// <param name="dstKey">Destination row Key (is created if not found)</param>
        public void CopyTo(MvvmExtCstDistance srcVal, UInt64 dstKey)
        {
            // The destination row is read first so its extended object exists before its content
            // is replaced.
            MvvmExtCstDistance dstVal = this[dstKey];
            this.Data.CopyTo(srcVal.Data, dstKey);
        }

        /// <summary>
        /// Copy an existing value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcVal">Source value (aka row to copy)</param>
        /// <param name="dstVal">Destination value (aka row to fill)</param>
        public void CopyTo(MvvmExtCstDistance srcVal, MvvmExtCstDistance dstVal)
        {
            // Only the records are copied. The extended objects keep their identity and see the
            // new content through their records.
            this.Data.CopyTo(srcVal.Data, dstVal.Data);
        }

        /// <summary>
        /// Copy an existing key and value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcKey">Source row Key</param>
        /// <param name="dstMap">Destination Map</param>
        /// <param name="dstKey">Destination row Key (is created if not found)</param>
        public void CopyTo(UInt64 srcKey, IMvvmPartialMap<UInt64, MvvmExtCstDistance> dstMap, UInt64 dstKey)
        {
            MvvmExtCstDistance srcVal = null;
            this.TryGetValue(srcKey, out srcVal);
            // The destination is read through the other map's indexer so that map creates its own
            // extended object for the row.
            MvvmExtCstDistance dstVal = dstMap[dstKey];
            // The copy goes through the untyped destination map exposed by IMvvmPartialMap.Data.
            this.Data.CopyTo(srcKey, dstMap.Data, dstKey);
        }

        /// <summary>
        /// Copy an existing key and value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcVal">Source value (aka row to copy)</param>
        /// <param name="dstMap">Destination Map</param>
        /// <param name="dstKey">Destination row Key (is created if not found)</param>
        public void CopyTo(MvvmExtCstDistance srcVal, IMvvmPartialMap<UInt64, MvvmExtCstDistance> dstMap, UInt64 dstKey)
        {
            // The destination row is read first so that it has its extended object before the
            // copy.
            MvvmExtCstDistance dstVal = dstMap[dstKey];
            this.Data.CopyTo(srcVal.Data, dstMap.Data, dstKey);
        }

        /// <summary>
        /// Copy an existing value (aka row) to another other (aka AddNew)
        /// </summary>
        /// <param name="srcVal">Source value (aka row to copy)</param>
        /// <param name="dstMap">Destination Map</param>
        /// <param name="dstVal">Destination value (aka row to fill)</param>
        public void CopyTo(MvvmExtCstDistance srcVal, IMvvmPartialMap<UInt64, MvvmExtCstDistance> dstMap, MvvmExtCstDistance dstVal)
        {
            this.Data.CopyTo(srcVal.Data, dstMap.Data, dstVal.Data);
        }

        /// <summary>
        /// Copy the collection to the supplied destination: by replacing all the previous value inside the destination
        /// </summary>
        /// <param name="destination">Destination</param>
        public void CopyTo(IMvvmPartialMap<UInt64, MvvmExtCstDistance> destination)
        {
            // The destination map's previous content is replaced by this map's content.
            this.Data.CopyTo(destination.Data);
        }

        /// <summary>
        /// Convert the current collection to an array containing values
        /// </summary>
        /// <returns>Returns an array of values</returns>
        public MvvmExtCstDistance[] ToValueArray()
        {
            // The array is sized from the cached Values list. If that list has not been refreshed
            // since the last change, its size can differ from Count.
            var valueArray = new MvvmExtCstDistance[this.Values.Count];
            int arraySlot = 0;
            foreach (var item in Values) {
                valueArray[arraySlot++] = item;
            }
            return valueArray;
        }

        /// <summary>
        /// Convert the current collection to an array containing pairs of key and value
        /// </summary>
        /// <returns>Returns an array of value</returns>
        public KeyValuePair<UInt64, MvvmExtCstDistance>[] ToKeyValuePairArray()
        {
            var kvpArray = new KeyValuePair<UInt64, MvvmExtCstDistance>[this.Values.Count];
            int arraySlot = 0;
            foreach (var item in Values) {
                // Each key is read from the record's BinKey, not from the key collection.
                kvpArray[arraySlot++] = new KeyValuePair<UInt64, MvvmExtCstDistance>(item.Data.ObjectInfo.BinKey, item);
            }
            return kvpArray;
        }
        #endregion

        #region ICollection Members

        /// <summary>
        /// Get the number of items inside the map
        /// </summary>
        public int Count
        {
            // Counts straight from the map, not from the cached Values list.
            get { return this.Data.Count; }
        }

        /// <summary>
        /// Check if the collection size is fixed
        /// </summary>
        public bool IsFixedSize
        {
            get { return this.Data.IsFixedSize; }
        }

        /// <summary>
        /// Remove the associated item with the supplied key
        /// </summary>
        /// <param name="key">Key associated with the item to remove</param>
        /// <returns>Returns true if the value has been removed otherwise false.</returns>
        public bool Remove(UInt64 key)
        {
            // Removal goes to the map. Change notifications come back through
            // OnNotifyCollectionChange.
            return this.Data.Remove(key);
        }

        /// <summary>
        /// Remove the associated item with the supplied key
        /// </summary>
        /// <param name="item">Item to remove</param>
        /// <returns>Returns true if the value has been removed otherwise false.</returns>
        public bool Remove(MvvmExtCstDistance item)
        {
            return this.Data.Remove(item.Data);
        }

        /// <summary>
        /// Move an item to a new key: Please attention the previous object use for old key will be hot recycled.
        /// </summary>
        /// <param name="oldKey">Old key to find</param>
        /// <param name="newKey">New key used to move the item</param>
        public void Move(UInt64 oldKey, UInt64 newKey)
        {
            // The map reuses the object that held oldKey, so references to that row's extended
            // object then describe the row under newKey.
            this.Data.Move(oldKey, newKey);
        }

        /// <summary>
        /// Get the enumerator of the values alias Rows
        /// </summary>
        /// <returns>Returns the enumerator</returns>
        public IEnumerator<MvvmExtCstDistance> GetEnumerator()
        {
            // The parent collection stays locked from the first MoveNext until the enumeration
            // ends or is disposed. Callers must finish the loop or dispose the enumerator, or the
            // lock stays held.
            Data.CheckParentCollection(CheckParentCmd.Lock);
            try {
                // The number of keys is read once, so the loop assumes the keys do not change
                // while the lock is held.
                var keys = this.Data.Keys as IList<UInt64>;
                int nbKeys = keys.Count;
                for (int i = 0; i < nbKeys; i++) {
                    MvvmCstDistance wrapper;
                    // The locked variant is used because this enumerator already holds the parent
                    // lock.
                    Data.TryGetValueLocked(keys[i], out wrapper);

                    if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
                    var oExtWrapper = wrapper.m_PartialExt as MvvmExtCstDistance;
                    yield return oExtWrapper;
                }
            }
            finally {
                // This runs when the iterator finishes or is disposed, which releases the lock
                // taken above.
                Data.CheckParentCollection(CheckParentCmd.Unlock);
            }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Get the enumerator of the values alias Rows
        /// </summary>
        /// <returns>Returns the enumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            try {
                // Here the lock only covers taking an enumerator from the cached Values list.
                // Enumeration itself happens after the unlock, over that list.
                Data.CheckParentCollection(CheckParentCmd.Lock);
                return this.Values.GetEnumerator();
            }
            finally {
                Data.CheckParentCollection(CheckParentCmd.Unlock);
            }
        }
        #endregion
        
        #region LINQ Friend Functions

        /// <summary>
        /// Get the first element inside the collection.
        /// </summary>
        /// <returns>Returns the first found item</returns>
        public MvvmExtCstDistance First()
        {
            // Reads the key at position 0, so this depends on the key collection supporting IList
            // access.
            var KList = this.Data.Keys as IList<UInt64>;
            if (KList.Count > 0) {
                return this.GetValue(KList[0]);
            }
            // Behaves like LINQ First: an empty map throws.
            throw new InvalidOperationException("NoElements");
        }

        /// <summary>
        /// Get the first element inside the collection, or null if the collection is empty.
        /// </summary>
        /// <returns>Returns the first found item</returns>
        public MvvmExtCstDistance FirstOrDefault()
        {
            // Returns null both for an empty map and for a first key whose record is null.
            var KList = this.Data.Keys as IList<UInt64>;
            if (KList.Count > 0) {
                return this.GetValue(KList[0]);
            }
            return null;
        }

        /// <summary>
        /// Returns a value if there is at least one element inside the collection.
        /// </summary>
        /// <returns>Returns true if there is at least one item otherwise false.</returns>
        public bool Any()
        {
            // Answers from the map count without enumerating, so no parent lock is taken.
            if (this.Count > 0) {
                return true;
            }
            return false;
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Add a new item to the collection using the reflection object
        /// </summary>
        /// <param name="value">Item to add</param>
        /// <returns>Returns the inserted key</returns>
        int System.Collections.IList.Add(object value)
        {
            // The raw value goes to the map unchanged, so it must be a type the map accepts, not
            // an MvvmExtCstDistance.
            return ((System.Collections.IList)Data).Add(value);
        }

        /// <summary>
        /// Clear the RowsCollection
        /// </summary>
        void System.Collections.IList.Clear()
        {
            ((DrcBaseDataWrapper)Data).Clear();
        }

        /// <summary>
        /// Check whether an item value is inside the collection.
        /// </summary>
        /// <param name="value">Item value to find</param>
        /// <returns>Returns true if the item has been found otherwise returns false.</returns>
        bool System.Collections.IList.Contains(object value)
        {
            return Contains(value as MvvmExtCstDistance);
        }

        /// <summary>
        /// Find an item inside the collection
        /// </summary>
        /// <param name="item">Item to find</param>
        /// <returns>Returns the key associated with the item if found otherwise returns -1.</returns>
        int System.Collections.IList.IndexOf(object value)
        {
            // Anything that is not an extended object gives -1. The position is looked up on the
            // underlying record.
            var oValue = value as MvvmExtCstDistance;
            if (oValue == null) {
                return -1;
            }
            return ((System.Collections.IList)Data).IndexOf(oValue.Data);
        }

        /// <summary>
        /// RowsCollection does not allow to call this IList function.
        /// </summary>
        /// <param name="index">Index where to insert the value</param>
        /// <param name="value">Value to insert</param>
        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList)Data).Insert(index, value);
        }

        /// <summary>
        /// Get if the lost is fixed size
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get { return Data.IsFixedSize; }
        }

        /// <summary>
        /// Get if the collection is readonly
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get { return Data.IsReadOnly; }
        }

        /// <summary>
        /// Remove the supplied item from the collection
        /// </summary>
        /// <param name="value">Item to remove</param>
        void System.Collections.IList.Remove(object value)
        {
            // Values that are not extended objects are ignored without an error.
            var oValue = value as MvvmExtCstDistance;
            if (oValue == null) {
                return;
            }
            ((System.Collections.IList)Data).Remove(oValue.Data);
        }

        /// <summary>
        /// Remove the item at the supplied index
        /// </summary>
        /// <param name="index">Index of the item to remove</param>
        void System.Collections.IList.RemoveAt(int index)
        {
           ((System.Collections.IList)Data).RemoveAt(index);
        }

        /// <summary>
        /// Indexer to get or set an item, based on its index in the collection
        /// </summary>
        /// <param name="index">Index of the item to be get or set</param>
        /// <returns>The item as an MvvmExtCstDistance if the index is valid</returns>
        /// <remarks>A value that is not an MvvmExtCstDistance is ignored by the setter</remarks>
        object System.Collections.IList.this[int index]
        {
            get
            {
                // The index is turned into a key first, so these positions follow the map's key
                // order.
                var key = Data.KeyOfIndex(index);
                return this[key] as object;
            }
            set
            {
                var key = Data.KeyOfIndex(index);
                var value2 = value as MvvmExtCstDistance;
                // Values of any other type are dropped, so the row keeps its content.
                if (value2 != null) {
                    this[key] = value2;
                }
            }
        }
        #endregion

        #region ICollection Members
        /// <summary>
        /// Copy the collection inside the supplied array from the index
        /// </summary>
        /// <param name="array">Array to write</param>
        /// <param name="index">Index of the array</param>
        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            if (array == null) {
                throw new ArgumentNullException("array", "MvvmExtCstDistanceObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            // As in the typed overload, an empty map returns before the index is validated.
            if (this.Values.Count == 0) {
                return;
            }
            if (index < 0 || index >= array.Length) {
                throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstDistanceObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            }
            if (this.Values.Count > (array.Length - index)) {
                throw new ArgumentException(String.Format("MvvmExtCstDistanceObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, this.Values.Count));
            }
            int arraySlot = index;
            foreach (var item in this.Values) {
                // SetValue is used because the array's element type is unknown. An array whose
                // element type cannot hold MvvmExtCstDistance throws here.
                array.SetValue(item, arraySlot++);
            }
        }

        /// <summary>
        /// Get the number of items inside the collection
        /// </summary>
        int System.Collections.ICollection.Count
        {
            get { return Data.Count; }
        }

        /// <summary>
        /// Check if the collection must be synchronized
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            // Always false: this class does no synchronization of its own for ICollection callers.
            get { return false; }
        }

        /// <summary>
        /// Get the object used to synchronize the collection
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            // The wrapper itself is the SyncRoot, not the underlying map, so locks taken on this
            // do not cover direct users of Data.
            get { return this; }
        }
        #endregion

        #region IMvvmPartialExtInterface Members (StrictNotImpl)
        /// <summary>
        /// Saves this instance's custom values, then the shared ones, all with the same commit flag
        /// value. The map is not saved here.
        /// </summary>
        public void OnSave() {
            if (m_CustomsDW != null) {
                foreach (var each in m_CustomsDW) {
                    each.Save(unchecked((DrcCommitFlags)Int32.MinValue));
                }
            }
            if (m_SharedCustomsDW != null) {
                // The shared values belong to every instance, so each instance saving also saves
                // the values used by the others.
                foreach (var each in m_SharedCustomsDW.Values) {
                    each.Save(unchecked((DrcCommitFlags)Int32.MinValue));
                }
            }
        }
        public void OnSaved() {
        }
        public void OnCommit() {
        }
        /// <summary>
        /// Cancel(true) is used for both lists. Shared values are also reverted for every other
        /// instance.
        /// </summary>
        public void OnCancel() {
            if (m_CustomsDW != null) {
                foreach (var each in m_CustomsDW) {
                    each.Cancel(true);
                }
            }
            if (m_SharedCustomsDW != null) {
                foreach (var each in m_SharedCustomsDW.Values) {
                    each.Cancel(true);
                }
            }
        }
        /// <summary>
        /// Clearing the shared values clears them for every instance of this class.
        /// </summary>
        public void OnClear() {
            if (m_CustomsDW != null) {
                foreach (var each in m_CustomsDW) {
                    each.Clear();
                }
            }
            if (m_SharedCustomsDW != null) {
                foreach (var each in m_SharedCustomsDW.Values) {
                    each.Clear();
                }
            }
        }
        /// <summary>
        /// Only this instance's custom values are copied, one by one by position. Shared values
        /// need no copy, since both maps already use the same ones.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest) {
            var dest2 = dest as MvvmExtCstDistanceObsMapBin;
            // If either map has no custom values or their counts differ, nothing is copied and no
            // error is raised.
            if (dest2 != null && this.m_CustomsDW != null && dest2.m_CustomsDW != null && this.m_CustomsDW.Count == dest2.m_CustomsDW.Count) {
                for (int i = 0; i < this.m_CustomsDW.Count; i++) {
                    this.m_CustomsDW[i].CopyTo(dest2.m_CustomsDW[i]);
                }
            }
        }
        public void OnRemove() {
        }
        public void OnDispose() {
        }
        #endregion

        #region INotifyCollectionChanged Members
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Turns the map's notifications, which carry raw records, into ones that carry extended
        /// objects. Bound views then get the same item type that enumeration gives them.
        /// </summary>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) {
            // Without subscribers nothing is converted, so no extended objects are created just
            // for notifications.
            if (CollectionChanged != null) {
                switch (args.Action) {
                    case NotifyCollectionChangedAction.Add: {
                            var newValues = new System.Collections.ArrayList(args.NewItems);
                            for (int i = 0; i < newValues.Count; i++) {
                                MvvmCstDistance value = newValues[i] as MvvmCstDistance;
                                // Each item is cast without a null check, so every changed item
                                // must be an MvvmCstDistance.
                                if (value.m_PartialExt == null) value.m_PartialExt = new MvvmExtCstDistance(value, this);
                                newValues[i] = value.m_PartialExt;
                            }
                            // The new event keeps the original starting index, so positions stay
                            // in line with the map.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newValues, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove: {
                            // For removals the old items and OldStartingIndex are used, because
                            // NewItems is empty for this action.
                            var newValues = new System.Collections.ArrayList(args.OldItems);
                            for (int i = 0; i < newValues.Count; i++) {
                                MvvmCstDistance value = newValues[i] as MvvmCstDistance;
                                if (value.m_PartialExt == null) value.m_PartialExt = new MvvmExtCstDistance(value, this);
                                newValues[i] = value.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newValues, args.OldStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace: {
                            // A Replace event needs both lists converted so subscribers can match
                            // old and new items by identity.
                            var newValues = new System.Collections.ArrayList(args.NewItems);
                            for (int i = 0; i < newValues.Count; i++) {
                                MvvmCstDistance value = newValues[i] as MvvmCstDistance;
                                if (value.m_PartialExt == null) value.m_PartialExt = new MvvmExtCstDistance(value, this);
                                newValues[i] = value.m_PartialExt;
                            }
                            var oldValues = new System.Collections.ArrayList(args.OldItems);
                            for (int i = 0; i < oldValues.Count; i++) {
                                MvvmCstDistance value = oldValues[i] as MvvmCstDistance;
                                if (value.m_PartialExt == null) value.m_PartialExt = new MvvmExtCstDistance(value, this);
                                oldValues[i] = value.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newValues, oldValues, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Move: {
                            var newValues = new System.Collections.ArrayList(args.NewItems);
                            for (int i = 0; i < newValues.Count; i++) {
                                MvvmCstDistance value = newValues[i] as MvvmCstDistance;
                                if (value.m_PartialExt == null) value.m_PartialExt = new MvvmExtCstDistance(value, this);
                                newValues[i] = value.m_PartialExt;
                            }
                            // A Move event carries the new index first and then the old one, as
                            // this constructor of NotifyCollectionChangedEventArgs requires.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newValues, args.NewStartingIndex, args.OldStartingIndex));
                        }
                        break;
                    default:
                        // Reset and any other action carries no items, so the original arguments
                        // are passed on unchanged with this wrapper as sender.
                        CollectionChanged(this, args);
                        break;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnNotifyPropertyChange(PropertyChangedEventArgs args) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Lets callers skip building property-change arguments when nobody is listening.
        /// </summary>
        public bool NeedsNotifyPropertyChange {
            get { return PropertyChanged != null; }
        }
        #endregion

        #region IMvvmPartialMap Members
        /// <summary>
        /// Refreshes the cached Values list only after it has been requested once. Before that it
        /// does nothing.
        /// </summary>
        public void OnCollectionChange() {
            if (m_Values != null) {
                var thisValues = this.Data.Values;
                // The list is cleared and refilled in place, so read-only wrappers returned
                // earlier by Values see the new content.
                this.m_Values.Clear();
                foreach (var obj in thisValues) {
                    if (obj.m_PartialExt == null) obj.m_PartialExt = new MvvmExtCstDistance(obj, this);
                    m_Values.Add(obj.m_PartialExt as MvvmExtCstDistance);
                }
            }
        }

        public void OnCreateItem(IMvvmObjectInfo objectInfo) {
            // Called by the map after it creates a record, so the extended object exists before
            // any caller reads the row.
            MvvmCstDistance wrapper = this.Data[objectInfo.BinKey];
            if (wrapper.m_PartialExt == null) wrapper.m_PartialExt = new MvvmExtCstDistance(wrapper, this);
        }
        #endregion

        #region IMvvmPartialExtInterface Members (Autogen Forward)
        public int ExtVersion {
            get {
                return 5; // a new version must be supplied when member(s) are changed
            }
        }
        /// <summary>
        /// Cancels the map's data. The custom values are handled separately by OnCancel.
        /// </summary>
        public void Cancel(bool useLocalValue = true) {
            this.Data.Cancel(useLocalValue);
        }
        public bool IsDirty {
            get {
                return this.Data.IsDirty;
            }
            set {
                this.Data.IsDirty = value;
            }
        }
        public bool IsDrcNotificationActive {
            get {
                return this.Data.IsDrcNotificationActive;
            }
            set {
                this.Data.IsDrcNotificationActive = value;
            }
        }
        public string MemberName {
            get {
                return this.Data.MemberName;
            }
        }
        public bool IsLocal {
            get {
                return this.Data.IsLocal;
            }
        }
        public bool IsMvvmNotificationActive {
            get {
                return this.Data.IsMvvmNotificationActive;
            }
            set {
                this.Data.IsMvvmNotificationActive = value;
            }
        }
        public bool IsNotValidIfMaxVal {
            get {
                return this.Data.IsNotValidIfMaxVal;
            }
            set {
                this.Data.IsNotValidIfMaxVal = value;
            }
        }
        public bool IsNotValidIfMinVal {
            get {
                return this.Data.IsNotValidIfMinVal;
            }
            set {
                this.Data.IsNotValidIfMinVal = value;
            }
        }
        public bool IsReadOnly {
            get {
                return this.Data.IsReadOnly;
            }
            set {
                this.Data.IsReadOnly = value;
            }
        }
        public void Parse(string s, DradeZa.Drc.StPrecision stTimePrecision = default) {
            this.Data.Parse(s, stTimePrecision);
        }
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.RestoreKeyForOldValue) {
            this.Data.Save(autoCommit);
        }
        public void SaveAsXml(string csFullPath) {
            this.Data.SaveAsXml(csFullPath);
        }
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.RemoveElseInit) {
            this.Data.Commit(flags);
        }
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) {
            this.Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }
        public string ToString(string format, IFormatProvider formatProvider) {
            return this.Data.ToString(format, formatProvider);
        }
        public bool TryParse(string s, DradeZa.Drc.StPrecision stTimePrecision = default) {
            return this.Data.TryParse(s, stTimePrecision);
        }
        /// <summary>
        /// This typed overload copies the whole map, replacing the destination's content, just like
        /// the IMvvmPartialMap overload.
        /// </summary>
        public void CopyTo(MvvmExtCstDistanceObsMapBin destination) {
            this.Data.CopyTo(destination.Data);
        }
        /// <summary>
        /// Clears only the map. The custom values are cleared by OnClear.
        /// </summary>
        public void Clear() {
            this.Data.Clear();
        }
        public void ResetData() {
            this.Data.ResetData();
        }
        public void ResetUI() {
            this.Data.ResetUI();
        }
        public ADrcContext DataContext {
            get {
                return this.Data.DataContext;
            }
            set {
                this.Data.DataContext = value;
            }
        }
        /// <summary>
        /// Disposes the underlying map. The custom values, and the shared dictionary in particular,
        /// stay as they are.
        /// </summary>
        public void Dispose() {
            this.Data.Dispose();
        }
        #endregion
    }
}
