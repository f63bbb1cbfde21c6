#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
#pragma warning disable 1573 // Parameter has no matching param tag in the XML comment (but other parameters do)
namespace DradeZa.Drc.Data.QuantumAQ {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Specialized;
    using DradeZa.Drc;
    using DradeZa.Drc.DataDirectAcces;

   /// <summary>
    ///    Observable Map wrapper of the database data class: MvvmCstCategory
    /// </summary>
    public sealed class MvvmExtCstCategoryObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstCategory>, IEnumerable<MvvmExtCstCategory>, IEnumerable, IMvvmPartialMap<ulong, MvvmExtCstCategory>, INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged, IList, ICollection, IDisposable {
        /// <summary>
        /// Cache of extension objects backing Values. It stays null until Values is first read, and
        /// OnCollectionChange refills it only once it exists.
        /// </summary>
        private List<MvvmExtCstCategory> m_Values;

        /// <summary>
        /// Static, so every instance of this class shares these wrappers. OnSave, OnCancel and
        /// OnClear on any one instance act on all of them.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// Wrappers owned by this instance, kept in the order they were added. OnCopyTo pairs them
        /// by that position.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;

        /// <summary>
        ///    The wrapped database map
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, DradeZa.Drc.Data.QuantumAQ.Id2sCstCategory, DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory> Data { get; private set; }

        /// <summary>
        ///    The parent object owning this map
        /// </summary>
        public Object Parent { get; private set; }

        /// <summary>
        /// Explicit interface form that returns the wrapped map as object. The cross-map CopyTo
        /// overloads read this and dispatch on it through dynamic.
        /// </summary>
        object IMvvmPartialMap<ulong, MvvmExtCstCategory>.Data {
            get { return this.Data; }
        }

        /// <summary>
        ///    Adds a new custom data wrapper.
        /// </summary>
        /// <typeparam name="FieldT">The data type of the custom data wrapper to add.</typeparam>
        /// <param name="defaultValue">A default value for the custom data wrapper.</param>
        /// <param name="staticKey">When supplied (not null) the wrapper is static and shared for all instances of this class.</param>
        /// <returns>The new data wrapper added.</returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null) {
            // A null staticKey gives a new wrapper that only this instance owns.
            if(staticKey == null) {
                if (m_CustomsDW == null) m_CustomsDW = new System.Collections.Generic.List<DrcBaseDataWrapper>();
                CustomDataWrapper<FieldT> newCdw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(newCdw);
                return newCdw;
            }
            else {
                if(m_SharedCustomsDW==null) {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper ddw;
                // When the key already exists, the stored wrapper is returned and initialValue and
                // defaultValue are ignored. If it was created with a different FieldT, the cast
                // throws InvalidCastException.
                if(!m_SharedCustomsDW.TryGetValue(staticKey, out ddw)) {
                    CustomDataWrapper<FieldT> newCdw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, newCdw);
                    return newCdw;
                }
                else {
                    // The cast requires the stored wrapper to be a CustomDataWrapper of this exact
                    // FieldT.
                    return (CustomDataWrapper<FieldT>)ddw;
                }
            }
        }


        /// <summary>
        ///    Adds a new custom enumeration data wrapper
        /// </summary>
        /// <typeparam name="FieldT">Data type of the custom data wrapper</typeparam>
        /// <param name="linkedEnumStorage">Storage used by the new data wrapper</param>
        /// <param name="defaultValue">A default value for the custom data wrapper.</param>
        /// <param name="staticKey">When supplied (not null) the wrapper is static and shared for all instances of this class.</param>
        /// <returns>The new data wrapper added.</returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null) {
            // Same rules as the other overload. The only difference is that the wrapper is built
            // over linkedEnumStorage instead of an initial value.
            if(staticKey == null) {
                if (m_CustomsDW == null) m_CustomsDW = new System.Collections.Generic.List<DrcBaseDataWrapper>();
                CustomDataWrapper<FieldT> newCdw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(newCdw);
                return newCdw;
            }
            else {
                if(m_SharedCustomsDW==null) {
                    m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper ddw;
                // An existing wrapper under staticKey wins, and linkedEnumStorage and defaultValue
                // are ignored for it.
                if(!m_SharedCustomsDW.TryGetValue(staticKey, out ddw)) {
                    CustomDataWrapper<FieldT> newCdw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, newCdw);
                    return newCdw;
                }
                else {
                    // Throws InvalidCastException when the key was first registered with another
                    // FieldT.
                    return (CustomDataWrapper<FieldT>)ddw;
                }
            }
        }


        /// <summary>
        /// Parameterless constructor. It leaves Data and Parent null.
        /// </summary>
        private MvvmExtCstCategoryObsMapBin() : base () {}
        
        internal MvvmExtCstCategoryObsMapBin(DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, DradeZa.Drc.Data.QuantumAQ.Id2sCstCategory, DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory> data, Object parent) : base () {
            Data = data;
            Parent = parent;
        }

        /// <summary>
        ///    Create a new View over this data
        /// </summary>
        /// <returns></returns>
        public DradeZa.Drc.DataDirectAcces.DrcObsViewCol<MvvmExtCstCategory> CreateView() {
            // The view is built over this wrapper, so it sees extension objects rather than raw
            // records.
            return new DradeZa.Drc.DataDirectAcces.DrcObsViewCol<MvvmExtCstCategory>(this);
        }
        
        /// <summary>
        /// Check if the map contains at least one data matching the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(ulong key) {
            return Data.ContainsKey(key);
        }

        /// <summary>
        /// Get or replace the data matching the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory this[ulong key] {
            get {
                // Behaviour for a missing key comes from the wrapped map's indexer.
                var currVal = Data[key];
                // The extension is created once and cached on the record. Later reads then return
                // the same object, so UI bindings keep one instance per record.
                if (currVal.m_PartialExt == null) {
                    currVal.m_PartialExt = new MvvmExtCstCategory(currVal, this);
                }
                return currVal.m_PartialExt as MvvmExtCstCategory;
            }
            set { 
                // Assigning copies the contents of value into the record at key. It does not store
                // the value reference itself.
                CopyTo(value, key);
            }
        }

        /// <summary>
        /// Create a new item with the specified key and add it inside the map
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory CreateItem(ulong key) {
            // The new record gets its extension straight away, so the caller always receives a
            // non-null MvvmExtCstCategory.
            var asObject = Data.CreateItem(key);
            if(asObject.m_PartialExt==null) {
                asObject.m_PartialExt=new MvvmExtCstCategory(asObject, this);
            }
            return asObject.m_PartialExt as MvvmExtCstCategory;
        }

        /// <summary>
        /// Create a new item with an automatically generated key
        /// </summary>
        /// <param name="keyType"></param>
        /// <returns></returns>
        public DradeZa.Drc.Data.QuantumAQ. MvvmExtCstCategory CreateItem(AutoKeyGenType keyType = AutoKeyGenType.CountFromZero) {
            // Key generation follows keyType; the default counts from zero.
            var asObject = Data.CreateItem(keyType);
            if(asObject.m_PartialExt==null) {
                asObject.m_PartialExt=new MvvmExtCstCategory(asObject, this);
            }
            return asObject.m_PartialExt as MvvmExtCstCategory;
        }
        
        /// <summary>
        /// Try getting the data matching the specified key
        /// </summary>
        /// <param name="key">The key to search inside contained data</param>
        /// <param name="valueFoundResult">Contains the value searched if found, otherwise will be 'null'</param>
        /// <returns>True if the value is found, else false</returns>
        public bool TryGetValue(ulong key, out DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory valueFoundResult) {
            DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory found;
            bool result = Data.TryGetValue(key, out found);
            // Set to null first, so a miss or a null record always yields null even when result is
            // true.
            valueFoundResult = null;
            // A key mapped to a null record returns true with a null value.
            if(result && found!=null) {
                if(found.m_PartialExt == null) {
                    found.m_PartialExt = new MvvmExtCstCategory(found, this);
                }
                valueFoundResult = found.m_PartialExt as MvvmExtCstCategory;
            }
            return result;
        }

        /// <summary>
        /// Try getting the data matching the specified key
        /// </summary>
        /// <param name="key">The key to search inside contained data</param>
        /// <returns>Contains the value searched if found, otherwise will be 'null'</returns>
        public DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory GetValue(ulong key) {
            DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory found;
            // The found flag is dropped; a missing key yields null instead of throwing.
            TryGetValue(key, out found);
            return found;
        }

        /// <summary>
        /// Try getting the key matching the specified data
        /// </summary>
        /// <param name="item">The data to search inside contained data</param>
        /// <param name="keyFoundResult">Contains the value searched if found, otherwise will be '0'</param>
        /// <returns>True if the key is found, else false</returns>
        public bool TryGetKey(MvvmExtCstCategory item, out ulong keyFoundResult) {
            // Lookup is by the underlying record (item.Data). A null item throws before the map is
            // reached.
            return Data.TryGetKey(item.Data, out keyFoundResult);
        }

        /// <summary>
        /// Get the key matching the specified data
        /// </summary>
        /// <param name="item">The data to search inside contained data</param>
        /// <returns>Contains the key searched if found, otherwise will be '0'</returns>
        public ulong GetKey(MvvmExtCstCategory item) {
            return Data.GetKey(item.Data);
        }
        
        /// <summary>
        /// Get the collection of contained keys.
        /// </summary>
        public System.Collections.Generic.ICollection<ulong> Keys {
            get{
                return Data.Keys;
            }
        }

        /// <summary>
        /// Get the collection of contained values.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory> Values {
            get {
                if (m_Values == null) {
                    // Capacity is sized to the current count, to avoid growth while filling.
                    m_Values = new System.Collections.Generic.List<MvvmExtCstCategory>(Data.Count);
                    // To create and fill m_Values
                    OnCollectionChange();
                }                
                // A new read-only wrapper is returned on each call, but it reads the live list.
                // Later refills through OnCollectionChange show up through an earlier returned
                // collection.
                return new System.Collections.ObjectModel.ReadOnlyCollection<DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory>(m_Values);
            }
        }

        /// <summary>
        ///  Add a new value inside the map
        /// </summary>
        /// <param name="item">Added value</param>
        public void Add(DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory item) {
            // Always throws. A value alone carries no key, so CreateItem or Add(key, value) must
            // be used.
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        /// <summary>
        /// Add a new Key/Value pair inside the map.
        /// </summary>
        /// <param name="key">The key value associated to the value added</param>
        /// <param name="value">The value added associated to the key supplied</param>
        public void Add(ulong key, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory value) {
            // Only the underlying record is stored. Its extension is attached when the record is
            // next read through this class.
            Data.Add(key, value.Data);
        }

        /// <summary>
        /// Add a new data with key/value.
        /// </summary>
        /// <param name="item">KeyValuePair containing the new key/value to add.</param>
        public void Add(KeyValuePair<ulong, DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory> item) {
            Data.Add(new KeyValuePair<ulong, DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory>(item.Key, item.Value.Data));
        }

        /// <summary>
        /// Check if the map contain at least one instance of the specified data
        /// </summary>
        /// <param name="item">The data which must be searched inside the map</param>
        /// <returns></returns>
        public Boolean Contains(DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory item) {
            // Null yields false rather than reaching the wrapped map.
            return item==null ? false : Data.Contains(item.Data);
        }
        
        /// <summary>
        /// Check if the map contain at least one instance of the specified data
        /// </summary>
        /// <param name="item">The data which must be searched inside the map</param>
        /// <returns></returns>
        public Boolean Contains(Object item) {
            // Any object that is not an MvvmExtCstCategory becomes null and so yields false.
            return Contains(item as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory);
        }

        /// <summary>
        /// Create a full copy of 'this' inside the supplied target array
        /// </summary>
        /// <param name="array">Destination array</param>
        /// <param name="arrayIndex">Starting index inside array</param>
        public void CopyTo(MvvmExtCstCategory[] array, int arrayIndex) {
            // The null check comes first, so a null array throws even when the map is empty.
            if(array == null) {
                throw new ArgumentNullException("array", "MvvmExtCstCategoryObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            // An empty map returns before the index checks, so any arrayIndex is accepted then.
            if(Values.Count==0) return;
            if(arrayIndex<0 || arrayIndex >= array.Length ) { 
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCategoryObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex,array.Length));
            }
            // Room check. For example, 3 values with array length 5 fit at index 2 (5 - 2 = 3) but
            // throw at index 3.
            if(Values.Count > array.Length-arrayIndex) {
                throw new ArgumentException( string.Format("MvvmExtCstCategoryObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length,Values.Count));
            }
            int dstIndex = arrayIndex;
            foreach(var item in Values) {
                // Items are copied in Values order.
                array[dstIndex++] = item;
            }
        }

        /// <summary>
        /// Copy from oldKey to newKey
        /// </summary>
        /// <param name="srcKey">The copy source key</param>
        /// <param name="dstKey">The copy destination key</param>
        public void CopyTo(ulong srcKey, ulong dstKey) {
            MvvmExtCstCategory srcVal;
            // Reading the source first makes sure an extension is attached to it before the copy.
            TryGetValue(srcKey, out srcVal);  // to create it in case it does not exist.
            // Reading the destination attaches its extension, and may create the entry, before the
            // underlying copy runs.
            var dstVal = this[dstKey];
            Data.CopyTo(srcKey, dstKey);
        }

        /// <summary>
        /// Set the supplied source value inside a given destination key.
        /// The destination is initialized with the supplied source.
        /// </summary>
        /// <param name="srcVal">A source value</param>
        /// <param name="dstKey">The destination key</param>
        public void CopyTo(MvvmExtCstCategory srcVal, ulong dstKey) {
            // Reading the destination first attaches its extension before the record is
            // overwritten.
            var dstVal = this[dstKey];
            Data.CopyTo(srcVal.Data, dstKey);
        }

        /// <summary>
        /// Copy from key srcVal to key dstVal
        /// </summary>
        /// <param name="srcVal">The copy source value</param>
        /// <param name="dstVal">The copy destination value</param>
        public void CopyTo(MvvmExtCstCategory srcVal, MvvmExtCstCategory dstVal) {
            // Copies record to record. Neither value has to be reachable through a key of this
            // map.
            Data.CopyTo(srcVal.Data, dstVal.Data);
        }

        /// <summary>
        /// Copy from oldKey to newKey
        /// </summary>
        /// <param name="srcKey">The copy source key</param>
        /// <param name="dstMap">The destination map</param>
        /// <param name="dstKey">The copy destination key</param>
        public void CopyTo(ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstCategory> dstMap, ulong dstKey) {
            MvvmExtCstCategory srcVal;
            // Attaches an extension to the source record before copying.
            TryGetValue(srcKey, out srcVal);  // to create it in case it does not exist.
            // Reading through the destination map attaches the destination extension before the
            // copy.
            var dstVal = dstMap[dstKey];
            // dstMap.Data is typed object, so dynamic picks the wrapped map's overload at run
            // time. A destination of an unexpected type fails with a RuntimeBinderException.
            this.Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
        }

        /// <summary>
        /// Copy the srcVal inside the destination map at the specified destination key
        /// </summary>
        /// <param name="srcVal">The source value to copy from</param>
        /// <param name="dstMap">The destination map to copy to</param>
        /// <param name="dstKey">The destination key where the value is stored inside the destination map</param>
        public void CopyTo(MvvmExtCstCategory srcVal, IMvvmPartialMap<ulong, MvvmExtCstCategory> dstMap, ulong dstKey) {
            // Attaches the destination extension first, as in the other keyed overloads.
            var dstVal = dstMap[dstKey];
            // Overload resolution on the destination map happens at run time through dynamic.
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }

	    /// <summary>
        /// Copy from srcVal to dstVal
        /// </summary>
        /// <param name="srcVal">The copy source value</param>
        /// <param name="dstMap">The destination map</param>
        /// <param name="dstVal">The destination instance to initialize</param>
        public void CopyTo(MvvmExtCstCategory srcVal, IMvvmPartialMap<ulong, MvvmExtCstCategory> dstMap, MvvmExtCstCategory dstVal) {
            // No key lookup takes place; the destination record is written directly.
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }

        /// <summary>
        /// Create a full copy of 'this' inside the supplied destination map
        /// </summary>
        /// <param name="destination">Destination map to initialize</param>
        public void CopyTo(IMvvmPartialMap<ulong, MvvmExtCstCategory> destination) {
            // Whole-map copy. The destination's concrete map type is resolved at run time through
            // dynamic.
            Data.CopyTo((dynamic)destination.Data);
        }

        /// <summary>
        /// Create a new array with a snapshot of contained values.
        /// </summary>
        /// <returns>The array containing snapshot of contained data</returns>
        public MvvmExtCstCategory[] ToValueArray() {
            // The array length comes from Values, which also builds the value cache on first use.
            MvvmExtCstCategory[] result = new MvvmExtCstCategory[this.Values.Count];
            int i=0;
            foreach(var item in this.Values) {
                result[i++] = item;
            }
            return result;
        }

        /// <summary>
        /// Create a new array with a snapshot of contained KeyValue pairs.
        /// </summary>
        /// <returns>Returns the array containing snapshot of contained data</returns>
        public System.Collections.Generic.KeyValuePair<ulong, MvvmExtCstCategory>[] ToKeyValuePairArray() {
            System.Collections.Generic.KeyValuePair<ulong, MvvmExtCstCategory>[] result 
                = new System.Collections.Generic.KeyValuePair<ulong, MvvmExtCstCategory>[this.Values.Count];
            int i=0;
            foreach(var item in this.Values) {
                // The key comes from the record's BinKey, not from a lookup in the map.
                result[i++] = new System.Collections.Generic.KeyValuePair<ulong, MvvmExtCstCategory>(item.Data.ObjectInfo.BinKey, item);
            }
            return result;
        }

        /// <summary>
        /// Number of contained data
        /// </summary>
        public int Count {
            get { return Data.Count; }
        }

        /// <summary>
        ///    Check if the map has a FIXED size.
        /// </summary>
        public Boolean IsFixedSize {
            get { return Data.IsFixedSize; }
        }

        /// <summary>
        /// Remove the data matching the supplied key
        /// </summary>
        /// <param name="key">Key value of the data to remove.</param>
        /// <returns>Returns true if at least one data has been removed</returns>
        public Boolean Remove(ulong key) {
            // Extensions cached on removed records are not touched here.
            return Data.Remove(key);
        }

        /// <summary>
        /// Remove all instances of the specified data.
        /// </summary>
        /// <param name="item">Data to be removed.</param>
        /// <returns>Returns true if at least one data has been removed</returns>
        public Boolean Remove(MvvmExtCstCategory item) {
            // Removal is by the underlying record. A null item throws.
            return Data.Remove(item.Data);
        }
        
        /// <summary>
        /// Change the key of an item with the new one supplied without changing order
        /// </summary>
        /// <param name="oldKey">Key value to be changed</param>
        /// <param name="newKey">Key value to use instead of the old one.</param>
        public void Move(ulong oldKey, ulong newKey) {
            Data.Move(oldKey, newKey);
        }
        
        /// <summary>
        /// Create a new Enumerator for this collection
        /// </summary>
        /// <returns>Return the enumerator created.</returns>
        public IEnumerator<DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory> GetEnumerator() {
            // This is an iterator, so CheckEnum runs on the first MoveNext, not when GetEnumerator
            // is called. The finally runs ExitEnum when the loop ends or the enumerator is
            // disposed.
            try {
                Data.CheckParentCollection(CheckParentCmd.CheckEnum);
                // The keys must be exposed as an IList, because the loop reads them by index.
                IList<ulong> Keys = Data.Keys as IList<ulong>;
                // The count is read once. Keys added during enumeration are not visited.
                int keysCount = Keys.Count;
                for(int i=0; i<keysCount; ++i) {
                    DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory found;
                    // A locked read of each record while the parent collection is marked as
                    // enumerating.
                    Data.TryGetValueLocked(Keys[i], out found);
                    // Extensions are created lazily during enumeration, as they are in the
                    // indexer.
                    if(found.m_PartialExt == null) {
                        found.m_PartialExt = new MvvmExtCstCategory(found, this);
                    }
                    var asPartial = found.m_PartialExt as MvvmExtCstCategory;
                    { yield return asPartial;}
                }
            } finally {
                Data.CheckParentCollection(CheckParentCmd.ExitEnum);
            }
        }
        
        /// <summary>
        /// Create a new Enumerator for this collection
        /// </summary>
        /// <returns>Return the enumerator created.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            // Unlike the generic form, CheckEnum and ExitEnum both run before this returns. The
            // caller then walks the cached Values list outside that bracket.
            try {
                Data.CheckParentCollection(CheckParentCmd.CheckEnum);
                return Values.GetEnumerator();
            } finally {
                Data.CheckParentCollection(CheckParentCmd.ExitEnum);
            }
        }

        /// <summary>
        /// Get the first instance contained inside the map or throws System.InvalidOperationException if the map is empty.
        /// </summary>
        /// <returns>The first instance of the contained data</returns>
        public MvvmExtCstCategory First() {
            // "First" means the first key in the map's key order.
            IList<ulong> Keys = Data.Keys as IList<ulong>;
            if(Keys.Count>0) {
                // Returns null if the record under the first key is null.
                return GetValue(Keys[0]);
            } else {
              throw new System.InvalidOperationException("NoElements");
            }
        }

        /// <summary>
        /// Get the first data contained inside the map or the default value for this type if the map is empty.
        /// </summary>
        /// <returns>The first data contained or the default value for this type</returns>
        public MvvmExtCstCategory FirstOrDefault() {
            // Returns null for an empty map, because MvvmExtCstCategory is a reference type.
            IList<ulong> Keys = Data.Keys as IList<ulong>;
            if(Keys.Count>0) {
                return GetValue(Keys[0]);
            }
            return default(MvvmExtCstCategory);
        }

        /// <summary>
        /// Check if the map is not empty
        /// </summary>
        /// <returns>True if the map is not empty otherwise false</returns>
        public bool Any() {
            // Counts the records in the wrapped map, not the Values cache.
            if(this.Count > 0 ) return true;
            return false;
        }

        /// <summary>
        /// To disambiguate the base interface declared method with same signature
        /// </summary>
        /// <param name="value">Value to be added</param>
        /// <returns>The result of the wrapped map</returns>
        int System.Collections.IList.Add(Object value) {
            // The value goes to the wrapped map as is, without being unwrapped to its record.
            return ((IList)Data).Add(value);
        }

        void System.Collections.IList.Clear() {
            Data.Clear();
        }

        bool System.Collections.IList.Contains(Object value) {
            return Contains(value as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory);
        }

        int System.Collections.IList.IndexOf(Object value) {
            DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory item = value as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory;
            // Index lookup uses the underlying record. A foreign or null value yields -1.
            return item==null ? -1 : ((IList)Data).IndexOf(item.Data);
        }

        /// <summary>
        /// Passes the value to the wrapped map unconverted.
        /// </summary>
        void System.Collections.IList.Insert(int index, Object value) {
            ((IList)Data).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize {
            get { return Data.IsFixedSize; }
        }

        bool System.Collections.IList.IsReadOnly {
            get { return Data.IsReadOnly; }
        }

        void System.Collections.IList.Remove(Object value) {
            DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory item = value as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory;
            // Values that are not extension objects are silently ignored.
            if(item==null) return;
            ((IList)Data).Remove(item.Data);
        }

        /// <summary>
        /// Position comes from the wrapped map's index order.
        /// </summary>
        void System.Collections.IList.RemoveAt(int index) {
            ((IList)Data).RemoveAt(index);
        }

        Object System.Collections.IList.this[int index] {
            get {
                // The index is turned into a key so that the extension-returning indexer is used.
                ulong key = Data.KeyOfIndex(index);
                return this[key];
            }
            set {
                ulong key = Data.KeyOfIndex(index);
                DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory item = value as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCategory;
                // Non-matching values are ignored. A matching value is copied into the record at
                // that key, not stored by reference.
                if(item!=null) this[key]=item;
            }
        }

        /// <summary>
        /// The same rules as the typed CopyTo apply: a null array throws, an empty map returns
        /// early, and the same range and space checks follow.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index) {
            if(array == null) {
                throw new ArgumentNullException("array", "MvvmExtCstCategoryObsMapBin.CopyTo: The supplied destination  array is a null reference.");
            }
            if(Values.Count==0) return;
            if(index<0 || index >= array.Length ) { 
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCategoryObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index,array.Length));
            }
            if(Values.Count > array.Length-index) {
                throw new ArgumentException( string.Format("MvvmExtCstCategoryObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length,Values.Count));
            }
            int dstIndex = index;
            foreach(var item in Values) {
                // SetValue throws if the array's element type cannot hold an MvvmExtCstCategory.
                array.SetValue(item, dstIndex++);
            }
        }

        int System.Collections.ICollection.Count {
            get { return Data.Count; }
        }

        /// <summary>
        /// The collection reports itself as not synchronized; callers must lock externally.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized {
            get { return false; }
        }

        /// <summary>
        /// Callers that lock on SyncRoot lock this instance.
        /// </summary>
        object System.Collections.ICollection.SyncRoot {
            get { return this; }
        }

        /// <summary>
        ///    Called to save local data to database.
        ///
        ///    Automatically called at database level when the parent item is saved.
        /// </summary>
        public void OnSave() {
            // Save custom data wrappers
            if(m_CustomsDW!=null) {
                // NoSignalDrc saves each wrapper without signalling on its own.
                foreach(var dw in m_CustomsDW) {
                    dw.Save(DrcCommitFlags.NoSignalDrc);
                }
            }
            // Shared wrappers are saved too, so saving any instance saves the values common to all
            // instances.
            if(m_SharedCustomsDW!=null) {
                foreach(var dw in m_SharedCustomsDW.Values) {
                    dw.Save(DrcCommitFlags.NoSignalDrc);
                }
            }

        }

        /// <summary>
        ///   Called when Saved at MVVM level
        /// </summary>
        public void OnSaved() {}

        /// <summary>
        ///   Called when Committed at MVVM level
        /// </summary>
        public void OnCommit() {}

        /// <summary>
        ///   Need to cancel new values at UI level and reset initial values
        /// </summary>
        public void OnCancel() {
            // Cancel custom data wrappers
            if(m_CustomsDW!=null) {
                foreach(var dw in m_CustomsDW) {
                    // true is passed to every wrapper; the same flag is used for own and shared
                    // wrappers.
                    dw.Cancel(true);
                }
            }
            if(m_SharedCustomsDW!=null) {
                // Shared wrappers are cancelled for every instance, not only this one.
                foreach(var dw in m_SharedCustomsDW.Values) {
                    dw.Cancel(true);
                }
            }
        }

        /// <summary>
        ///    Called to clear local key/value pairs and reset limits.
        ///
        ///    Automatically called at database level when the parent item is cleared.
        /// </summary>
        public void OnClear() {
            // Clear custom data wrappers
            if(m_CustomsDW!=null) {
                foreach(var dw in m_CustomsDW) {
                    dw.Clear();
                }
            }
            if(m_SharedCustomsDW!=null) {
                // Clearing one instance also clears the shared wrappers seen by all instances.
                foreach(var dw in m_SharedCustomsDW.Values) {
                    dw.Clear();
                }
            }
        }

        /// <summary>
        ///    Called when 'this' instance is CopyTo another instance
        ///    The destination data must be initialized
        /// </summary>
        /// <param name="dest"></param>
        public void OnCopyTo(IMvvmPartialExtInterface dest) {
            // Only another map of this same class receives custom values; other targets get
            // nothing.
            if(dest is MvvmExtCstCategoryObsMapBin) {
                // Copies only when both sides have their own wrappers and the counts match. The
                // lists are paired by position, so both must add them in the same order. Shared
                // wrappers are never copied, since both sides already hold the same objects.
                if(m_CustomsDW!=null && ((MvvmExtCstCategoryObsMapBin)dest).m_CustomsDW!=null && m_CustomsDW.Count == ((MvvmExtCstCategoryObsMapBin)dest).m_CustomsDW.Count) {
                    for(int i=0; i< m_CustomsDW.Count; ++i) {
                        m_CustomsDW[i].CopyTo(((MvvmExtCstCategoryObsMapBin)dest).m_CustomsDW[i]);
                    }
                }
            }
        }

        /// <summary>
        ///    Called when an item is removed from database.
        ///
        ///    Automatically called at database level when the parent is removed.
        /// </summary>
        public void OnRemove() {}

        /// <summary>
        ///    Called when parent object is destroyed
        /// </summary>
        public void OnDispose() {}

        /// <summary>
        ///    Event occoured when a collection change
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Called when modifying Version(s) of data.
        /// </summary>
        /// <param name="args">Modified data</param>
        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
            // With no subscribers nothing is translated, and no extensions are created here.
            if(CollectionChanged!=null) {
                switch(args.Action) {
                    case NotifyCollectionChangedAction.Add: {
                        // Works on a copy, so the incoming args are not changed while raw records
                        // are swapped for extension objects.
                        ArrayList newItems = new ArrayList(args.NewItems);
                        for(int i=0; i<newItems.Count; ++i) {
                            var item=newItems[i] as DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory;
                            // Listeners always receive extension objects, created on demand for
                            // records not yet wrapped.
                            if(item.m_PartialExt==null) {
                                item.m_PartialExt=new MvvmExtCstCategory(item, this);
                            }
                            newItems[i] = item.m_PartialExt;
                        }
                        // The starting index from the underlying event is kept unchanged.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
                        break;
                    }
                    case NotifyCollectionChangedAction.Remove: {
                        // Removed records are still wrapped, so listeners can match them to the
                        // extension instances they hold.
                        ArrayList oldItems = new ArrayList(args.OldItems);
                        for(int i=0; i<oldItems.Count; ++i) {
                            var item=oldItems[i] as DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory;
                            if(item.m_PartialExt==null) {
                                item.m_PartialExt=new MvvmExtCstCategory(item, this);
                            }
                            oldItems[i] = item.m_PartialExt;
                        }
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
                        break;
                    }
                    // Both new and old items are translated, so old and new items arrive as the
                    // same kind of object.
                    case NotifyCollectionChangedAction.Replace: {
                        ArrayList newItems = new ArrayList(args.NewItems);
                        for(int i=0; i<newItems.Count; ++i) {
                            var item=newItems[i] as DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory;
                            if(item.m_PartialExt==null) {
                                item.m_PartialExt=new MvvmExtCstCategory(item, this);
                            }
                            newItems[i] = item.m_PartialExt;
                        }
                        ArrayList oldItems = new ArrayList(args.OldItems);
                        for(int i=0; i<oldItems.Count; ++i) {
                            var item=oldItems[i] as DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory;
                            if(item.m_PartialExt==null) {
                                item.m_PartialExt=new MvvmExtCstCategory(item, this);
                            }
                            oldItems[i] = item.m_PartialExt;
                        }
                        // The new starting index is used as the replace position.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
                        break;
                    }
                    // Only NewItems is translated. The moved records are the same objects, so one
                    // list serves for this move event.
                    case NotifyCollectionChangedAction.Move: {
                        ArrayList newItems = new ArrayList(args.NewItems);
                        for(int i=0; i<newItems.Count; ++i) {
                            var item=newItems[i] as DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory;
                            if(item.m_PartialExt==null) {
                                item.m_PartialExt=new MvvmExtCstCategory(item, this);
                            }
                            newItems[i] = item.m_PartialExt;
                        }
                        // The argument order is the new index, then the old index, as this
                        // event-args constructor expects for Move.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
                        break;
                    }
                    case NotifyCollectionChangedAction.Reset: {
                        // A reset carries no items, so the original args are forwarded unchanged.
                        CollectionChanged(this, args);
                        break;
                    }
                }
            }
        }
  
        /// <summary>
        ///    Event occoured when a property change
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when modifying Key / Value pairs.
        /// </summary>
        /// <param name="args">Modified value</param>
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args) {
            if(PropertyChanged!=null) {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Property 'NeedsNotifyPropertyChange' value
        /// </summary>
        public bool NeedsNotifyPropertyChange {
            get {
                // True only while at least one handler is attached.
                return PropertyChanged!=null;
            }
        }        

        /// <summary>
        /// Update 'm_PartialExt' inside all contained values
        /// </summary>
        public void OnCollectionChange() { // For all collections: Items or Keys/Values
            // Does nothing until Values has been read once. That keeps the cache lazy.
            if(m_Values != null) {
                var all = Data.Values;
                // Rebuilt from scratch each time, so the cache follows the wrapped map's current
                // value order.
                m_Values.Clear();
                foreach(var item in all) {
                    // Any record not yet wrapped gets its extension here, so the cache never holds
                    // raw records.
                    if(item.m_PartialExt==null) {
                        item.m_PartialExt=new MvvmExtCstCategory(item, this);
                    }
                    m_Values.Add(item.m_PartialExt as MvvmExtCstCategory);
                }
            }
        }

        /// <summary>
        /// Update 'm_PartialExt' after Created a new item
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo) {
            // Runs after the wrapped map creates a record, so the new record has its extension
            // before anyone reads it.
            var asObject = Data[objectInfo.BinKey];
            if(asObject.m_PartialExt==null) {
                asObject.m_PartialExt=new MvvmExtCstCategory(asObject, this);
            }
        }

        /// <summary>
        ///    Wrapped extension version.
        /// </summary>
        public int ExtVersion => 5;

        /// <summary>
        ///   Cancel any change done and restore the initial value
        /// </summary>
        /// <param name="useLocalValue">If true the value saved into the local storage is used otherwise the database value is loaded.</param>
        public void Cancel(bool useLocalValue = true) {
            // useLocalValue true uses the locally saved value; false reloads from the database.
            Data.Cancel(useLocalValue);
        }

        /// <summary>
        ///   Sets the data with dirty flag
        /// </summary>
        public bool IsDirty {
            get { return Data.IsDirty; }
            set { Data.IsDirty = value; }
        }

        /// <summary>
        ///   Enables or disables DRC data notification
        /// </summary>
        public bool IsDrcNotificationActive {
            get { return Data.IsDrcNotificationActive; }
            set { Data.IsDrcNotificationActive = value; }
        }

        /// <summary>
        ///   Defines the member name includes its object ID
        /// </summary>
        public string MemberName {
            get { return Data.MemberName; }
        }

        /// <summary>
        ///   True if a local value is contained
        /// </summary>
        public bool IsLocal {
            get { return Data.IsLocal; }
        }

        /// <summary>
        ///   Enables or disables MVVM notification
        /// </summary>
        public bool IsMvvmNotificationActive {
            get { return Data.IsMvvmNotificationActive; }
            set { Data.IsMvvmNotificationActive = value; }
        }

        /// <summary>
        ///   Returns 'true' if the data is normally limited to its maximum allowed value
        /// </summary>
        public bool IsNotValidIfMaxVal {
            get { return Data.IsNotValidIfMaxVal; }
            set { Data.IsNotValidIfMaxVal = value; }
        }

        /// <summary>
        ///    Returns 'true' if the data is normally limited to its minimum allowed value
        /// </summary>
        public bool IsNotValidIfMinVal {
            get { return Data.IsNotValidIfMinVal; }
            set { Data.IsNotValidIfMinVal = value; }
        }

        /// <summary>
        ///   Defines if this collection is read-only (can not be modified).
        /// </summary>
        public bool IsReadOnly {
            get { return Data.IsReadOnly; }
            set { Data.IsReadOnly = value; }
        }

        /// <summary>
        ///   To expose a Parse function required by IDrcEditableObject
        /// </summary>
        /// <param name="s"></param>
        /// <param name="stTimePrecision"></param>
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Milliseconds) {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        ///   Save all local changes to the database
        /// </summary>
        /// <param name="autoCommit">Automatically sent data to device. Default: DrcCommitFlags.SendWithoutCheck</param>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.SendWithoutCheck) {
            // By default the data is sent to the device without checking.
            Data.Save(autoCommit);
        }
 
        /// <summary>
        /// Save a representation of the current object as XML file
        /// </summary>
        /// <param name="csFullPath"></param>
        public void SaveAsXml(string csFullPath) {
            Data.SaveAsXml(csFullPath);
        }
 
        /// <summary>
        ///   Send to all Receivers (with no database saving)
        /// </summary>
        /// <param name="flags"></param>
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.Default) {
            Data.Commit(flags);
        }
 
        /// <summary>
        ///   Change DRC Data mode of all enabled fields within structure
        /// </summary>
        /// <param name="dataMode">New data mode to assign or 'null' if no change</param>
        /// <param name="enableMvvmNotification">New MVVM notification state to assign or 'null' if no change</param>
        /// <param name="enableDrcNotification">New DRC notification state to assign or 'null' if no change</param>
        /// <param name="enableAutomaticCommit">New auto-commit of field state to assign or 'null' if no change</param>
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        /// <summary>
        ///   ToString to use 'this' in a text context
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string ToString(string format, System.IFormatProvider formatProvider) {
            return Data.ToString(format, formatProvider);
        }

        /// <summary>
        ///   Parse (set) 'this' from a text representation
        /// </summary>
        /// <param name="s">The source text representation</param>
        /// <param name="stTimePrecision">The precision used only if this is a time of day data type</param>
        /// <returns></returns>
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Milliseconds) {
            return Data.TryParse(s,  stTimePrecision);
        }

        /// <summary>
        /// Create a full copy of 'this' inside the supplied target
        /// </summary>
        /// <param name="destination">Destination object to initialize</param>
        public void CopyTo(MvvmExtCstCategoryObsMapBin destination) {
            // The typed overload is picked at compile time; no dynamic dispatch is used.
            Data.CopyTo(destination.Data);
        }

        /// <summary> Clear</summary>
        public void Clear() {
            // Clears the records in the wrapped map. The custom wrappers are reset separately
            // through OnClear.
            Data.Clear();
        }

        /// <summary> Clear Data Only</summary>
        public void ResetData() {
            Data.ResetData();
        }

        /// <summary> Clear UI Only</summary>
        public void ResetUI() {
            Data.ResetUI();
        }

        /// <summary> Defines the Data Context bound to this class</summary>
        public ADrcContext DataContext {
            get { return Data.DataContext; }
            set { Data.DataContext= value; }
        }

        /// <summary>
        /// Dispose inner data
        /// </summary>
        public void Dispose() {
            // Disposes the wrapped map. The custom wrappers and the Values cache are left as they
            // are.
            Data.Dispose();
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 1573
