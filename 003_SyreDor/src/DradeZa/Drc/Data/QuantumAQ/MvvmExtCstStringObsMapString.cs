/*
 * Exposes a string-keyed observable map of MvvmCstString items as a collection of MvvmExtCstString
 * wrappers for data binding and list access. Each lookup, creation, enumeration and change
 * notification goes to the inner Data map and then swaps the inner item for its extension wrapper,
 * which is created on first need and cached in the item's m_PartialExt field, so later calls get
 * the same wrapper back. Editing, saving, committing and the state flags are passed to Data
 * through its DrcBaseDataWrapper base. Extra custom data wrappers can be attached, either per
 * instance or shared by key across all instances, and the OnSave, OnCancel, OnClear and OnCopyTo
 * hooks handle them alongside the map. The Values snapshot list is filled only when
 * OnCollectionChange runs.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{

//--- MVVM Template -When using the wrapper with Mvvm mode, MODIFY ONLY FROM THIS LINE----
#region MVVM
    /// <summary>
    /// A collection is defined as key value pairs: 
    /// - MvvmCstString Keys: This is the XAML bindables sources 
    /// - string Values: Keep this string value in your source code to use MVVM
    /// sample use: MvvmExtCstStringObsMapString.Keys or MvvmExtCstStringObsMapString[MvvmCstString Id key].
    /// </summary>
    public sealed class MvvmExtCstStringObsMapString : DradeZa.Drc.DataDirectAcces.IMvvmPartialExtInterface, DradeZa.Drc.DataDirectAcces.IDrcEditableObject, System.Collections.Generic.ICollection<MvvmExtCstString>, System.Collections.Generic.IEnumerable<MvvmExtCstString>, System.Collections.IEnumerable, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString>, System.Collections.Specialized.INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged, System.Collections.IList, System.Collections.ICollection, System.IDisposable
    {

        /// <summary>
        /// m_CustomsDW holds per-instance custom wrappers in the order they were added, and
        /// OnCopyTo relies on that order to pair them by index. It stays null until the first
        /// unkeyed AddCustomDW call. m_SharedCustomsDW is static, so one dictionary serves every
        /// instance of this class, keyed by the staticKey given to AddCustomDW.
        /// </summary>
        private System.Collections.Generic.List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> m_CustomsDW; private static System.Collections.Concurrent.ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// Backing list for Values. It stays null until Values is first read, and after that only
        /// OnCollectionChange clears and refills it.
        /// </summary>
        private System.Collections.Generic.List<MvvmExtCstString> m_Values;



        /// <summary>
        /// The raw observable map. By default(if you do not modify this generated code) methods and properties work directly against the data in 
        /// this observable map(i.e. not wrapped data). MVVM successive actions
        /// is disabled(for performance tuning). 
        /// On Set...(bool commit) methods, if you set commit=false then MVVM Update method is executed, otherwise the rawdata is committed in real-time and directly written in the DRC. 
        /// FirstValue usage : Only for code readability, it provides the first value of
        /// Values ReadOnly Observable Collection. 
        /// Note: ReadOnly Observable Collection are rights for ComboBox.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<string, Data.QuantumAQ.Id2sCstString, MvvmCstString> Data { get; private set; }

        /// <summary>
        /// Set only by the internal constructor.
        /// </summary>
        public object Parent { get; private set; }


        /// <summary>
        /// Supports embedded collections
        /// </summary>
        object DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString>.Data { get { return this.Data; } }



        #region Custom DW Support
        /// <summary>
        /// Add a new custom Data Wrapper to this collection. Normally CustomsDW stay alive as long this collection exist(never release or dispose it).
        /// </summary>
        /// <param name="initialValue"></param>
        /// <param name="defaultValue"></param>
        /// <param name="staticKey">for static/shared CustomDw(underscore + property Name) use this key to distinguish the created custum data wrapper</param>
        /// <returns></returns>
        internal DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            // Both AddCustomDW overloads follow the same path and differ only in the constructor
            // arguments they pass to CustomDataWrapper.
            DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT> result;
            // Without a key, a fresh wrapper is always created and kept by this instance. With a
            // key, the wrapper is looked up in the static dictionary and reused if it exists.
            if(staticKey is null)
            {
                // The list is created lazily, so an instance that never adds custom wrappers keeps
                // m_CustomsDW null, and the OnSave, OnCancel, OnClear and OnCopyTo hooks skip it.
                if(m_CustomsDW == null) { m_CustomsDW = new System.Collections.Generic.List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>(); }
                result = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(result);
            }
            else
            {
                if(m_SharedCustomsDW == null) { m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>(); }

                // Only the first call for a given staticKey creates the wrapper, so its
                // initialValue and defaultValue are the ones kept. For example, a first call with
                // key "_Total" and initialValue 3 and a later call with the same key and
                // initialValue 7 both return the wrapper holding 3.
                if(!m_SharedCustomsDW.TryGetValue(staticKey, out var founDW))
                {
                    result = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, result);
                }
                else
                {
                    // The stored wrapper is cast back to CustomDataWrapper<FieldT>. If the same
                    // key was first registered with a different FieldT, this cast throws
                    // InvalidCastException.
                    result = (DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>)(object)founDW;
                }
            }
            return result;
        }

        /// <summary>
        /// Add a new enum gui custom data wrapper.
        /// </summary>
        /// <param name="linkedEnumStorage"></param>
        /// <param name="defaultValue"></param>
        /// <param name="staticKey">for static/shared CustomDw(underscore + property Name) use this key to distinguish the created custum data wrapper</param>
        /// <returns></returns>
        internal DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT> result;
            // Same as the overload above, except that the wrapper is built from a linked enum
            // storage wrapper instead of initial and default values.
            if(staticKey is null)
            {
                if(m_CustomsDW == null) { m_CustomsDW = new System.Collections.Generic.List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>(); }
                result = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(result);
            }
            else
            {
                if(m_SharedCustomsDW == null) { m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>(); }

                // As above, the first registration under staticKey wins, and later callers get
                // that wrapper whatever linkedEnumStorage they pass.
                if(!m_SharedCustomsDW.TryGetValue(staticKey, out var founDW))
                {
                    result = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, result);
                }
                else
                {
                    // As above, a FieldT that differs from the one first registered under this key
                    // makes the cast throw InvalidCastException.
                    result = (DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT>)(object)founDW;
                }
            }
            return result;
        }
        #endregion



        /// <summary>
        /// Being private, this constructor blocks creation from outside the class without a backing
        /// map.
        /// </summary>
        private MvvmExtCstStringObsMapString()
        {
        }

        /// <summary>
        /// The only way to build a usable instance. Data and Parent have private setters and are
        /// assigned only here, so every other member assumes Data is set.
        /// </summary>
        internal MvvmExtCstStringObsMapString(DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<string, Data.QuantumAQ.Id2sCstString, MvvmCstString> data, object parent)
        {
            Data = data;
            Parent = parent;
        }

        public DradeZa.Drc.DataDirectAcces.DrcObsViewCol<MvvmExtCstString> CreateView()
        {
            // The view is built over this wrapper collection, not over Data, so it sees
            // MvvmExtCstString items.
            return new DradeZa.Drc.DataDirectAcces.DrcObsViewCol<MvvmExtCstString>(this);
        }

        public MvvmExtCstString this[string key]
        {
            get
            {
                // The key is resolved by Data's own indexer. The extension wrapper is created once
                // per inner item and stored on it, so repeated reads of the same key return the
                // same MvvmExtCstString instance.
                MvvmCstString data = Data[key];
                if ((data.m_PartialExt == null)) { data.m_PartialExt = new MvvmExtCstString(data, this); }
                return (data.m_PartialExt as MvvmExtCstString);
            }
            set
            {
                // Assigning does not put the given object into the map. It copies the source
                // item's data into the entry at key through CopyTo(value, key).
                CopyTo(value, key);
            }
        }

        public MvvmExtCstString CreateItem(string key)
        {
            // The new inner item comes from Data, and its wrapper is attached at once so the
            // caller gets the extension object directly.
            MvvmCstString data = Data.CreateItem(key);
            if ((data.m_PartialExt == null)) { data.m_PartialExt = new MvvmExtCstString(data, this); }
            return (data.m_PartialExt as MvvmExtCstString);
        }

        public MvvmExtCstString CreateItem(DradeZa.Drc.DataDirectAcces.AutoKeyGenType keyType = DradeZa.Drc.DataDirectAcces.AutoKeyGenType.Average)
        {
            // Same as CreateItem(key), but Data generates the key according to keyType, which
            // defaults to Average.
            MvvmCstString data = Data.CreateItem(keyType);
            if ((data.m_PartialExt == null)) { data.m_PartialExt = new MvvmExtCstString(data, this); }
            return (data.m_PartialExt as MvvmExtCstString);
        }

        public bool TryGetValue(string key, out MvvmExtCstString valueFoundResult)
        {
            MvvmCstString data;
            // The boolean returned is Data's own result. If Data reports success but hands back a
            // null item, the method still returns true while valueFoundResult stays null.
            bool result = Data.TryGetValue(key, out data);
            valueFoundResult = null;
            if (result && data != null)
            {
                if ((data.m_PartialExt == null)) { data.m_PartialExt = new MvvmExtCstString(data, this); }
                valueFoundResult = (data.m_PartialExt as MvvmExtCstString);
            }
            return result;
        }

        public MvvmExtCstString GetValue(string key)
        {
            MvvmExtCstString valueFound;
            // A missing key gives null here instead of an exception, unlike the indexer, which
            // leaves missing keys to Data's indexer.
            TryGetValue(key, out valueFound);
            return valueFound;
        }

        public bool TryGetKey(MvvmExtCstString item, out string keyFoundResult)
        {
            // item must not be null, because its Data is read before the lookup.
            return Data.TryGetKey(item.Data, out keyFoundResult);
        }

        public string GetKey(MvvmExtCstString item)
        {
            return Data.GetKey(item.Data);
        }

        public System.Collections.Generic.ICollection<string> Keys
        {
            get
            {
                // Returned straight from Data. GetEnumerator, First and FirstOrDefault cast this
                // collection to IList<string> to reach keys by position.
                return Data.Keys;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstString> Values
        {
            get
            {
                // On first access the list is sized to Data.Count and filled by
                // OnCollectionChange. Later reads reuse it as it stands and wrap it in a new
                // read-only view each time.
                if (m_Values == null)
                {
                    m_Values = new System.Collections.Generic.List<MvvmExtCstString>(Data.Count); OnCollectionChange();
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstString>(m_Values);
            }
        }

        public void Add(MvvmExtCstString item)
        {
            // ICollection<T>.Add has no key to store the item under, so it always throws. Keyed
            // inserts go through CreateItem or Add(key, value).
            throw new System.NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        public void Add(string key, MvvmExtCstString value)
        {
            // Only the inner item, value.Data, is added to the map. A wrapper is attached to it
            // later, when it is first read or notified.
            Data.Add(key, value.Data);
        }

        public void Add(System.Collections.Generic.KeyValuePair<string, MvvmExtCstString> item)
        {
            Data.Add(new System.Collections.Generic.KeyValuePair<string, MvvmCstString>(item.Key, item.Value.Data));
        }

        public bool Contains(MvvmExtCstString item)
        {
            // A null item gives false instead of throwing, and Contains(object) relies on that for
            // values that are not MvvmExtCstString.
            return (item != null && Data.Contains(item.Data));
        }

        public bool Contains(object item)
        {
            return (Contains(item as MvvmExtCstString));
        }

        public bool ContainsKey(string key)
        {
            return Data.ContainsKey(key);
        }



        public void CopyTo(MvvmExtCstString[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException("array", "MvvmExtCstStringObsMapString.CopyTo: The supplied destination  array is a null reference.");
            }
            else
            {
                // An empty Values returns before arrayIndex is checked, so any index, even a
                // negative one, is accepted when there is nothing to copy.
                if (Values.Count == 0) return;
                else if (arrayIndex < 0 || (arrayIndex >= array.Length))
                {
                    throw new System.ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStringObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
                }
                else if (Values.Count > (array.Length - arrayIndex))
                {
                    throw new System.ArgumentException(string.Format("MvvmExtCstStringObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
                }
                else
                {
                    int n = arrayIndex;
                    // The copy walks Values, the list last filled by OnCollectionChange, in its
                    // order.
                    foreach (MvvmExtCstString item in Values)
                    {
                        array[n++] = item;
                    }
                }
            }
        }

        public void CopyTo(string srcKey, string dstKey)
        {
            MvvmExtCstString valueFound;
            // Both lookups run before the data copy. Reading this[dstKey] makes sure the
            // destination entry already has its extension wrapper when Data.CopyTo changes it. The
            // value from TryGetValue is overwritten at once and used only for that effect.
            TryGetValue(srcKey, out valueFound); valueFound = this[dstKey]; Data.CopyTo(srcKey, dstKey);
        }

        public void CopyTo(MvvmExtCstString srcVal, string dstKey)
        {
            // The discard read serves the same purpose: the destination entry's wrapper exists
            // before its data is overwritten from srcVal.
            _ = this[dstKey]; Data.CopyTo(srcVal.Data, dstKey);
        }

        public void CopyTo(MvvmExtCstString srcVal, MvvmExtCstString dstVal)
        {
            Data.CopyTo(srcVal.Data, dstVal.Data);
        }

        public void CopyTo(string srcKey, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString> dstMap, string dstKey)
        {
            // The destination map is reached through its IMvvmPartialMap.Data, which is typed
            // object. Casting it to dynamic lets the matching Data.CopyTo overload be chosen at
            // run time from the real map type.
            TryGetValue(srcKey, out MvvmExtCstString valueFound); valueFound = dstMap[dstKey]; Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
        }

        public void CopyTo(MvvmExtCstString srcVal, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString> dstMap, string dstKey)
        {
            // As above, the destination entry is read first so that its wrapper exists, and the
            // overload is chosen at run time through dynamic.
            _ = dstMap[dstKey]; Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }

        public void CopyTo(MvvmExtCstString srcVal, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString> dstMap, MvvmExtCstString dstVal)
        {
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }

        public void CopyTo(DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<string, MvvmExtCstString> destination)
        {
            // Copies the whole map into destination's backing map, with the overload chosen at run
            // time through dynamic.
            Data.CopyTo((dynamic)destination.Data);
        }

        public MvvmExtCstString[] ToValueArray()
        {
            // The array length and its contents both come from the Values snapshot, so the result
            // matches Values and not necessarily Data.Count.
            MvvmExtCstString[] result = new MvvmExtCstString[Values.Count];
            int i = 0;
            foreach (MvvmExtCstString item in Values) { result[i++] = item; }
            return result;
        }

        public System.Collections.Generic.KeyValuePair<string, MvvmExtCstString>[] ToKeyValuePairArray()
        {
            System.Collections.Generic.KeyValuePair<string, MvvmExtCstString>[] result = new System.Collections.Generic.KeyValuePair<string, MvvmExtCstString>[Values.Count];
            int i = 0;
            // Each key is read back from the item's own ObjectInfo.StringKey, not from Keys, so
            // every pair matches the item it holds.
            foreach (MvvmExtCstString item in Values) { result[i++] = new System.Collections.Generic.KeyValuePair<string, MvvmExtCstString>(item.Data.ObjectInfo.StringKey, item); }
            return result;
        }
        #region IDrcMvvmWrapperCollectionInterface


        public int Count
        {
            get
            {
                // Count reads the live map, while Values and the array exports read the snapshot
                // list.
                return Data.Count;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return Data.IsFixedSize;
            }
        }

        public bool Remove(string key)
        {
            return Data.Remove(key);
        }

        public bool Remove(MvvmExtCstString item)
        {
            // item must not be null, because item.Data is read to find the inner entry to remove.
            return Data.Remove(item.Data);
        }

        public void Move(string oldKey, string newKey)
        {
            Data.Move(oldKey, newKey);
        }
        #endregion

        #region IEnumerable


        /// <summary>
        /// Being an iterator, this method runs nothing until the first MoveNext. BeginRead is
        /// signalled then, and EndRead runs in the finally block when the loop ends or the
        /// enumerator is disposed early, such as by a break in a foreach.
        /// </summary>
        public System.Collections.Generic.IEnumerator<MvvmExtCstString> GetEnumerator()
        {
            try
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.BeginRead);
                System.Collections.Generic.IList<string> keys = Data.Keys as System.Collections.Generic.IList<string>;
                // The key count is read once at the start, and each item is then fetched with the
                // locked lookup while the read bracket is open.
                int count = keys.Count;
                for (int i = 0; i < count; i++)
                {
                    MvvmCstString dw = null; Data.TryGetValueLocked(keys[i], out dw);
                    // The wrapper is created on demand for items not yet seen, so enumerating also
                    // attaches wrappers to every entry it reaches.
                    if ((dw.m_PartialExt == null)) { dw.m_PartialExt = new MvvmExtCstString(dw, this); }
                    MvvmExtCstString item = (dw.m_PartialExt as MvvmExtCstString);
                    yield return item;
                }
                keys = null;
            }
            finally
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.EndRead);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Here the finally block runs as soon as the enumerator is returned, so EndRead
            // follows BeginRead straight away. The iteration itself then walks the Values snapshot
            // list, not the live keys.
            try { ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.BeginRead); return Values.GetEnumerator(); }
            finally { ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).CheckParentCollection(DradeZa.Drc.DataDirectAcces.CheckParentCmd.EndRead); }
        }
        #endregion

        #region IReadOnlyCollection
        public MvvmExtCstString First()
        {
            // The first value is the one under the key at position 0 of Keys. An empty map throws
            // InvalidOperationException here, while FirstOrDefault returns null.
            if (((System.Collections.Generic.IList<string>)Data.Keys).Count > 0)
            {
                return GetValue((Data.Keys as System.Collections.Generic.IList<string>)[0]);
            }
            else
            {
                throw new System.InvalidOperationException("NoElements");
            }
        }

        public MvvmExtCstString FirstOrDefault()
        {
            if (((System.Collections.Generic.IList<string>)Data.Keys).Count > 0)
            {
                return GetValue((Data.Keys as System.Collections.Generic.IList<string>)[0]);
            }
            else
            {
                return null;
            }
        }

        public bool Any()
        {
            // Uses the live Count of Data, not the Values snapshot.
            if (Count > 0) return true; return false;
        }
        #endregion

        #region IList, ICollection


        int System.Collections.IList.Add(object value)
        {
            // The object is passed to Data unchanged, not unwrapped to its inner item the way
            // IndexOf and Remove unwrap it.
            return ((System.Collections.IList)Data).Add(value);
        }

        void System.Collections.IList.Clear()
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains(value as MvvmExtCstString);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            MvvmExtCstString item = value as MvvmExtCstString;
            // A null or an object that is not MvvmExtCstString gives -1. Otherwise the position of
            // its inner item in Data is returned.
            if (item == null)
            {
                return -1;
            }
            else
            {
                return ((System.Collections.IList)Data).IndexOf(item.Data);
            }
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList)Data).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return Data.IsFixedSize;
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return Data.IsReadOnly;
            }
        }

        void System.Collections.IList.Remove(object value)
        {
            MvvmExtCstString item = (value as MvvmExtCstString);
            if (item == null)
            {
                // Values that are not MvvmExtCstString are ignored without an error.
                return;
            }
            ((System.Collections.IList)Data).Remove(item.Data);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            ((System.Collections.IList)Data).RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                // A list position is turned into a key with Data.KeyOfIndex and then read through
                // the keyed indexer, so the result is the cached extension wrapper.
                string key = Data.KeyOfIndex(index);
                return this[key];
            }
            set
            {
                string key = Data.KeyOfIndex(index);
                MvvmExtCstString item = value as MvvmExtCstString;
                // A value that is not MvvmExtCstString is ignored. Otherwise its data is copied
                // into the entry at that position through the keyed setter.
                if (item != null) { this[key] = item; }
            }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException("array", "MvvmExtCstStringObsMapString.CopyTo: The supplied destination  array is a null reference.");
            }
            else if (index < 0 || (index >= array.Length))
            {
                throw new System.ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStringObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            }
            else if (Values.Count > (array.Length - index))
            {
                throw new System.ArgumentException(string.Format("MvvmExtCstStringObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            }
            else
            {
                int n = index;
                foreach (object item in Values)
                {
                    // Array.SetValue does the element typing, so an array whose element type
                    // cannot hold MvvmExtCstString fails at the first store.
                    array.SetValue(item, n++);
                }
            }
        }

        int System.Collections.ICollection.Count
        {
            get
            {
                return Data.Count;
            }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                // Always reports not synchronized, and SyncRoot is this instance.
                return false;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region IDrcParentStorage        
        /// <summary>
        /// Save all Custom Data Wrappers
        /// </summary>
        public void OnSave()
        {
            // Per-instance wrappers are saved first and then the shared ones, all with the
            // AutoSave flag. Because the shared dictionary is static, every instance's OnSave also
            // saves the wrappers that other instances share.
            if (m_CustomsDW != null)
            {
                foreach (DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper item in m_CustomsDW)
                {
                    item.Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags.AutoSave);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                // Enumerating a ConcurrentDictionary does not throw if another thread adds a key
                // meanwhile, so a wrapper added during the loop may or may not be saved.
                foreach (System.Collections.Generic.KeyValuePair<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> item in m_SharedCustomsDW)
                {
                    item.Value.Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags.AutoSave);
                }
            }
        }

        /// <summary>
        /// On auto commit, inform value(s) has been saved to release lock, or only once on backward
        /// </summary>
        public void OnSaved() { }


        public void OnCommit() { }


        /// <summary>
        /// Cancel all Custom Data Wrappers
        /// </summary>
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                // Each custom wrapper is cancelled with true, and the shared ones are cancelled
                // for every instance, as in OnSave.
                foreach (DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper item in m_CustomsDW) { item.Cancel(true); }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> item in m_SharedCustomsDW)
                {
                    item.Value.Cancel(true);
                }
            }
        }

        /// <summary>
        /// On clear if you need to reinitialize value
        /// </summary>
        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                // Clears per-instance and then shared custom wrappers. The map entries themselves
                // are not cleared here.
                foreach (DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper item in m_CustomsDW) { item.Clear(); }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> item in m_SharedCustomsDW)
                {
                    item.Value.Clear();
                }
            }
        }

        /// <summary>
        /// On Copyto(destination), to copy additional data not already copied from extensions
        /// </summary>
        /// <param name="dest"></param>
        public void OnCopyTo(DradeZa.Drc.DataDirectAcces.IMvvmPartialExtInterface dest)
        {
            // Only per-instance wrappers are copied, pairwise by index, and only when the
            // destination is this same type, both lists exist and both hold the same number of
            // wrappers. In any other case nothing is copied. Shared wrappers are skipped, since
            // both sides already use the same static dictionary.
            if (dest is MvvmExtCstStringObsMapString castedDest && m_CustomsDW != null && castedDest.m_CustomsDW != null && m_CustomsDW.Count == castedDest.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; i++)
                {
                    m_CustomsDW[i].CopyTo(castedDest.m_CustomsDW[i]);
                }
            }
        }


        /// <summary>
        /// Detect remove action
        /// </summary>
        public void OnRemove()
        {
        }


        /// <summary>
        /// Detect dispose action
        /// </summary>
        public void OnDispose() { }



        #endregion

        #region Collection Support
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        public void OnNotifyCollectionChange(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // With no subscribers nothing happens, including no wrapper creation. Otherwise the
            // inner MvvmCstString items in the event are swapped for their extension wrappers so
            // that bound views only ever see MvvmExtCstString.
            if (CollectionChanged != null)
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // The items are copied into a new ArrayList so the event args from Data
                        // are not changed. Each item is assumed to be an MvvmCstString, since a
                        // null result from the cast would throw on the m_PartialExt check.
                        System.Collections.ArrayList newList = new System.Collections.ArrayList(args.NewItems);
                        for (int i = 0; i < newList.Count; i++)
                        {
                            MvvmCstString item = newList[i] as MvvmCstString;
                            if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                            newList[i] = (item.m_PartialExt as MvvmExtCstString);
                        }
                        // The new event keeps the original action and starting index and carries
                        // the wrapped items.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newList, args.NewStartingIndex)); break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        System.Collections.ArrayList oldList = new System.Collections.ArrayList(args.OldItems);
                        for (int i = 0; i < oldList.Count; i++)
                        {
                            MvvmCstString item = oldList[i] as MvvmCstString;
                            if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                            oldList[i] = (item.m_PartialExt as MvvmExtCstString);
                        }
                        // Removed items are wrapped too, creating a wrapper if one never existed,
                        // so subscribers can match them against what they hold.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, oldList, args.OldStartingIndex)); break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        newList = new System.Collections.ArrayList(args.NewItems);
                        for (int i = 0; i < newList.Count; i++)
                        {
                            MvvmCstString item = newList[i] as MvvmCstString;
                            if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                            newList[i] = (item.m_PartialExt as MvvmExtCstString);
                        }
                        oldList = new System.Collections.ArrayList(args.OldItems);
                        for (int i = 0; i < oldList.Count; i++)
                        {
                            MvvmCstString item = oldList[i] as MvvmCstString;
                            if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                            oldList[i] = (item.m_PartialExt as MvvmExtCstString);
                        }
                        // For Replace, both the new and the old item lists are wrapped, and the
                        // event is raised with NewStartingIndex only.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newList, oldList, args.NewStartingIndex)); break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        newList = new System.Collections.ArrayList(args.NewItems);
                        for (int i = 0; i < newList.Count; i++)
                        {
                            MvvmCstString item = newList[i] as MvvmCstString;
                            if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                            newList[i] = (item.m_PartialExt as MvvmExtCstString);
                        }
                        // For Move, the moved items are wrapped and reported with their new index
                        // first and their old index second.
                        CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, newList, args.NewStartingIndex, args.OldStartingIndex)); break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // Reset carries no items, so the original args are passed through, with
                        // this collection as the sender.
                        CollectionChanged(this, args); break;
                    default:
                        // Any other action raises no event.
                        break;
                }
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnNotifyPropertyChange(System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Forwards the args as they are, with this collection as the sender.
            if (PropertyChanged != null) { PropertyChanged(this, args); }
        }

        /// <summary>
        /// return TRUE if there is subscription to PropertyChanged event, otherwise FALSE.
        /// </summary>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }

        public void OnCollectionChange()
        {
            // Does nothing until Values has been read at least once. After that, m_Values is
            // cleared and rebuilt in Data.Values order, with wrappers created for items that have
            // none.
            if (m_Values != null)
            {
                var oa = Data.Values; m_Values.Clear();

                foreach (MvvmCstString item in oa)
                {
                    if ((item.m_PartialExt == null)) { item.m_PartialExt = new MvvmExtCstString(item, this); }
                    m_Values.Add(item.m_PartialExt as MvvmExtCstString);
                }
            }
        }

        public void OnCreateItem(DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo objectInfo)
        {
            // Reads the new item by its StringKey and makes sure its wrapper exists, so later
            // lookups and notifications reuse that instance.
            MvvmCstString data = Data[objectInfo.StringKey];
            if ((data.m_PartialExt == null)) { data.m_PartialExt = new MvvmExtCstString(data, this); }
        }

        #endregion

        #region Wrapper Members
        public int ExtVersion
        {
            // A fixed value reported by this class.
            get { return 5; }
        }

        /// <summary>
        /// From here on, each member passes its call to Data cast to DrcBaseDataWrapper, so the
        /// state, flags and persistence belong to the backing map and not to this wrapper.
        /// </summary>
        public void Cancel(bool useLocalValue = true)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Cancel(useLocalValue);
        }

        public bool IsDirty
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsDirty;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsDirty = value;
            }
        }

        public bool IsDrcNotificationActive
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsDrcNotificationActive;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsDrcNotificationActive = value;
            }
        }

        public string MemberName
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).MemberName;
            }
        }

        public bool IsLocal
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsLocal;
            }
        }

        public bool IsMvvmNotificationActive
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsMvvmNotificationActive;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsMvvmNotificationActive = value;
            }
        }

        public bool IsNotValidIfMaxVal
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsNotValidIfMaxVal;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsNotValidIfMaxVal = value;
            }
        }

        public bool IsNotValidIfMinVal
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsNotValidIfMinVal;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).IsNotValidIfMinVal = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Unlike the members around it, IsReadOnly is read and written on Data's own type
                // without the DrcBaseDataWrapper cast.
                return Data.IsReadOnly;
            }
            set
            {
                Data.IsReadOnly = value;
            }
        }

        public void Parse(string s, DradeZa.Drc.StPrecision stTimePrecision = DradeZa.Drc.StPrecision.Unknown)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Parse(s, stTimePrecision);
        }

        /// <summary>
        /// Save defaults to the Backward flag, while OnSave uses AutoSave for the custom wrappers.
        /// </summary>
        public void Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags autoCommit = DradeZa.Drc.DataDirectAcces.DrcCommitFlags.Backward)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).SaveAsXml(csFullPath);
        }

        public void Commit(DradeZa.Drc.DataDirectAcces.DrcCommitFlags flags = DradeZa.Drc.DataDirectAcces.DrcCommitFlags.AutomaticDataTransfer)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Commit(flags);
        }

        public void SetDrcDataMode(System.Nullable<DradeZa.Drc.DataDirectAcces.DrcDataMode> dataMode, System.Nullable<bool> enableMvvmNotification = null, System.Nullable<bool> enableDrcNotification = null, System.Nullable<bool> enableAutomaticCommit = default(System.Nullable<bool>))
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(string format, System.IFormatProvider formatProvider)
        {
            return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).ToString(format, formatProvider);
        }

        public bool TryParse(string s, DradeZa.Drc.StPrecision stTimePrecision = DradeZa.Drc.StPrecision.Unknown)
        {
            return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).TryParse(s, stTimePrecision);
        }

        public void CopyTo(MvvmExtCstStringObsMapString destination)
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).CopyTo(((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)destination.Data));
        }

        public void Clear()
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Clear();
        }

        public void ResetData()
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).ResetData();
        }

        public void ResetUI()
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).ResetUI();
        }

        public DradeZa.Drc.DataDirectAcces.ADrcContext DataContext
        {
            get
            {
                return ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).DataContext;
            }
            set
            {
                ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).DataContext = value;
            }
        }

        public void Dispose()
        {
            ((DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper)Data).Dispose();
        }
        #endregion
    }// MVVM Template
#endregion
}
