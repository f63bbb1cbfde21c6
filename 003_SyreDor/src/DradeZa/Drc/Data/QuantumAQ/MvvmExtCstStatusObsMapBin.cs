namespace DradeZa.Drc.Data.QuantumAQ
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Collections.Specialized;
    using DradeZa.Drc.DataDirectAcces;
    using System.Collections.Concurrent;
    /// <summary>
    /// Binding wrapper over a map of MvvmCstStatus items. Each inner item carries at most one
    /// MvvmExtCstStatus in m_PartialExt, created on first access and reused afterwards. Every read
    /// path returns the same wrapper object for the same item, so bindings and event listeners see
    /// stable identities.
    /// </summary>
    public sealed class MvvmExtCstStatusObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstStatus>, IMvvmPartialMap<ulong, MvvmExtCstStatus>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
    {
        /**
        Private fields to get/store DRC informations.
        */
        private List<DrcBaseDataWrapper>
            m_CustomsDW;
        /// <summary>
        /// Static, so it is shared by every instance of this class in the process. A wrapper
        /// registered under a staticKey by one collection is returned to all others that ask for
        /// the same key.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper>
            m_SharedCustomsDW;
        private List<MvvmExtCstStatus>
            m_Values;

        /**
        The Data property returns the complete MVVM collection of Id2sCstStatus items. You can access and manage all Id2sCstStatus key and value objects there. The Values property returns the wrapped items.
        */
        public DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus> Data { get; private set; }
        public object Parent { get; private set; }

        object IMvvmPartialMap<ulong, MvvmExtCstStatus>.Data { get { return Data; } }

        /// <summary>
        /// With no staticKey, each call adds a new per-instance wrapper. The position in
        /// m_CustomsDW matters, because OnCopyTo pairs wrappers by index.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT> (FieldT initialValue=default(FieldT), FieldT defaultValue=default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT>   result;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper> ();
                result      = new CustomDataWrapper<FieldT> (initialValue, defaultValue);
                m_CustomsDW.Add (result);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper> ();
                DrcBaseDataWrapper  existing;
                // The first registration under a staticKey wins. Later calls ignore their
                // initialValue and defaultValue and get the existing wrapper.
                if (m_SharedCustomsDW.TryGetValue (staticKey, out existing) == false)
                {
                    result      = new CustomDataWrapper<FieldT> (initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd (staticKey, result);
                }
                else
                    result      = (CustomDataWrapper<FieldT>)existing;
            }
            return result;
        }
        /// <summary>
        /// Same per-instance and shared rules as the overload above, but the wrapper is built over
        /// linkedEnumStorage instead of an initial value.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT> (DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue=default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT>   result;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper> ();
                result      = new CustomDataWrapper<FieldT> (linkedEnumStorage, defaultValue);
                m_CustomsDW.Add (result);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper> ();
                DrcBaseDataWrapper  existing;
                if (m_SharedCustomsDW.TryGetValue (staticKey, out existing) == false)
                {
                    result      = new CustomDataWrapper<FieldT> (linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd (staticKey, result);
                }
                else
                    result      = (CustomDataWrapper<FieldT>)existing;
            }
            return result;
        }
        /// <summary>
        /// Do not use directly. For view objects only.
        /// </summary>
        private MvvmExtCstStatusObsMapBin()
        {
        }

        /**
        Internal constructor to generate MVVM objects ... for user code, normally use direct MVVM access for model creation.
        */
        internal MvvmExtCstStatusObsMapBin (DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus> data, object parent)
        {
            Data                        = data;
            Parent                      = parent;
        }
        
        /**
        Bindable view on the MvvmExtCstStatus items ... used to process MVVM binding operations.
        */
        public DrcObsViewCol<MvvmExtCstStatus> CreateView()
        {
            return new DrcObsViewCol<MvvmExtCstStatus>(this);
        }

        /**
        Gets or sets the Id2sCstStatus value under a specific key.
        */
        public MvvmExtCstStatus this[ulong key]
        {
            get
            {
                // Data[key] decides what happens for a missing key. This getter only adds the
                // extended view.
                MvvmCstStatus   itemCst = Data[key];

                // The wrapper is cached on the inner item, so repeated reads of one key return the
                // same object.
                if (itemCst.m_PartialExt == null)
                    itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
                return itemCst.m_PartialExt as MvvmExtCstStatus;
            }
            // Assigning never replaces the stored object. The supplied value's content is copied
            // under the key, and the wrapper already attached there stays in place.
            set
            {
                /** Useful to copy old value over new one if key has already a value */
                CopyTo (value, key);
            }
        }

        /**
        Create a new MVVM Id2sCstStatus Value linked with the supplied key. The value is initialized with its default constructor and added to the MvvmMap collection.
        */
        public MvvmExtCstStatus CreateItem (ulong key)
        {
            // The inner map creates the item. Attaching the wrapper here means the first caller
            // already gets the cached instance.
            MvvmCstStatus   itemCst = Data.CreateItem (key);
            
            if (itemCst.m_PartialExt == null)
                itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
            return itemCst.m_PartialExt as MvvmExtCstStatus;
        }
        public MvvmExtCstStatus CreateItem (AutoKeyGenType keyType=AutoKeyGenType.Binary)
        {
            MvvmCstStatus   itemCst = Data.CreateItem (keyType);
            
            if (itemCst.m_PartialExt == null)
                itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
            return itemCst.m_PartialExt as MvvmExtCstStatus;
        }

        /**
        Returns true and a copy of the Id2sCstStatus value if a value is linked with the supplied key. In any case, a copy of the related data object is returned inside valueFoundResult.
        */
        public bool TryGetValue (ulong key, out MvvmExtCstStatus valueFoundResult)
        {
            MvvmCstStatus   itemCst;
            // The returned flag comes from the inner map. The out value stays null when the map
            // reports success but holds a null item.
            bool            result = Data.TryGetValue (key, out itemCst);
            
            valueFoundResult = null;
            if (result && itemCst != null)
            {
                if (itemCst.m_PartialExt == null)
                    itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
                valueFoundResult = itemCst.m_PartialExt as MvvmExtCstStatus;
            }
            return result;
        }

        /**
        Returns an enumerated value if a value is linked with the supplied key.
        */
        public MvvmExtCstStatus GetValue (ulong key)
        {
            // Returns null for a missing key instead of throwing.
            MvvmExtCstStatus result;
            
            TryGetValue (key, out result);
            return result;
        }

        /**
        Returns a true and the key value if item is inside the Id2sCstStatus collection. In any case, a copy of the related key object is returned inside valueFoundResult.
        */
        public bool TryGetKey (MvvmExtCstStatus item, out ulong keyFoundResult)
        {
            // Lookup goes through the wrapped item, so item must not be null.
            return Data.TryGetKey (item.Data, out keyFoundResult);
        }
            
        /**
        Returns the key value or a default object if item is NOT inside the Id2sCstStatus collection.
        */
        public ulong GetKey (MvvmExtCstStatus item)
        {
            return Data.GetKey (item.Data);
        }

        /**
        Return the list of keys of this Id2sCstStatus collection.
        */
        public ICollection<ulong> Keys { get { return Data.Keys; } }

        /**
        The Values property returns a ReadOnly collection of MVVM Id2sCstStatus items.
        */
        public ReadOnlyCollection<MvvmExtCstStatus> Values
        {
            get
            {
                // m_Values is built only on first access. OnCollectionChange refills it only once
                // it exists, so the list is allocated here and then filled by that call.
                if (m_Values == null)
                {
                    m_Values = new List<MvvmExtCstStatus> (Data.Count);
                    OnCollectionChange ();
                }
                // A new read-only wrapper is returned each time, but it views the live m_Values
                // list. Later rebuilds by OnCollectionChange show through it.
                return new ReadOnlyCollection<MvvmExtCstStatus> (m_Values);
            }
        }

        /**
        Add a value to the collection.
        IMPORTANT: Not valid for a MVVM map collection. A Map collection value MUST HAVE AN ASSOCIATED KEY
        */
        public void Add (MvvmExtCstStatus item)
        {
            throw new NotImplementedException ("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        /**
        Adds a new key and a value to the collection. 
        */
        public void Add (ulong key, MvvmExtCstStatus value)
        {
            // Only the inner item of value is stored, so value must not be null. Its wrapper
            // becomes the one cached on that item.
            Data.Add (key, value.Data);
        }

        /**
        Adds In item to the collection. 
        */
        public void Add (KeyValuePair<ulong, MvvmExtCstStatus> item)
        {
            Data.Add (new KeyValuePair<ulong, MvvmCstStatus>(item.Key, item.Value.Data));
        }
        
        /**
        Determines whether the collection contains the specific Value.
        */
        public bool Contains (MvvmExtCstStatus item)
        {
            // A null item is reported as absent instead of being passed to the inner map.
            return (item != null)? Data.Contains (item.Data) : false;
        }

        public bool Contains (object item)
        {
            return Contains (item as MvvmExtCstStatus);
        }
        
        /**
        Determines whether the collection contains a key.
        */
        public bool ContainsKey (ulong key)
        {
            return Data.ContainsKey (key);
        }

        /**
        Copies elements of this collection to the specified destination array starting at the specified index in destination array.
        */
        public void CopyTo (MvvmExtCstStatus[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException ("array", "MvvmExtCstStatusObsMapBin.CopyTo: The supplied destination  array is a null reference.");
                
            /** If there is no elements, no CopyTo is possible */
            if (Values.Count == 0)
                return;
                
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                throw new ArgumentOutOfRangeException ("array", string.Format ("MvvmExtCstStatusObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            
            // Example: array length 5 with arrayIndex 2 leaves room for 3 items, so a collection
            // of 4 throws here.
            if (Values.Count > (array.Length - arrayIndex))
                throw new ArgumentException (string.Format ("MvvmExtCstStatusObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
            
            int index = arrayIndex;
            
            foreach (MvvmExtCstStatus item in Values)
            {
                array[index++] = item;
            }
        }
        
        /**
        Copies Id2sCstStatus value from a srcKey to a dstKey. This force the creation of value under dstKey.
        */
        public void CopyTo (ulong srcKey, ulong dstKey)
        {
            MvvmExtCstStatus    itemSrc;
            
            // Reading through the indexer attaches a wrapper to the destination entry before the
            // inner map copies into it.
            TryGetValue (srcKey, out itemSrc);
            /** Just create the item */
            MvvmExtCstStatus    itemDst = this[dstKey];
            Data.CopyTo (srcKey, dstKey);
        }
        public void CopyTo (MvvmExtCstStatus srcVal, ulong dstKey)
        {
            /** Just create the item */
            MvvmExtCstStatus    itemDst = this[dstKey];
            Data.CopyTo (srcVal.Data, dstKey);
        }
        public void CopyTo (MvvmExtCstStatus srcVal, MvvmExtCstStatus dstVal)
        {
            Data.CopyTo (srcVal.Data, dstVal.Data);
        }
        public void CopyTo (ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstStatus> dstMap, ulong dstKey)
        {
            MvvmExtCstStatus    itemSrc;
            
            TryGetValue (srcKey, out itemSrc);
            /** Just create the item */
            MvvmExtCstStatus    itemDst = dstMap[dstKey];
            // The dynamic cast makes the runtime binder pick the Data.CopyTo overload from the
            // actual type of the destination's Data. If no overload matches, the call fails at run
            // time with a binder exception instead of at compile time.
            Data.CopyTo (srcKey, (dynamic)dstMap.Data, dstKey);
        }
        public void CopyTo (MvvmExtCstStatus srcVal, IMvvmPartialMap<ulong, MvvmExtCstStatus> dstMap, ulong dstKey)
        {
            /** Just create the item */
            MvvmExtCstStatus    itemDst = dstMap[dstKey];
            // Runtime overload resolution, as above. The destination wrapper is fetched through
            // dstMap's indexer first.
            Data.CopyTo (srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }
        public void CopyTo (MvvmExtCstStatus srcVal, IMvvmPartialMap<ulong, MvvmExtCstStatus> dstMap, MvvmExtCstStatus dstVal)
        {
            // Runtime overload resolution, as above.
            Data.CopyTo (srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }
        public void CopyTo (IMvvmPartialMap<ulong, MvvmExtCstStatus> destination)
        {
            // Copies the whole map. Runtime overload resolution, as above.
            Data.CopyTo ((dynamic)destination.Data);
        }
        /**
        Convert the Id2sCstStatus values collection to an CstStatus object array. The Id2sCstStatus value count is also copied inside Length property.
        */
        public MvvmExtCstStatus[] ToValueArray ()
        {
            // The array length is taken from the cached Values list, which is rebuilt from Data on
            // collection changes.
            MvvmExtCstStatus[]  dstArray = new MvvmExtCstStatus[Values.Count];
            int                 index = 0;
            
            foreach (MvvmExtCstStatus item in Values)
                dstArray[index++] = item;
            return dstArray;
        }
        /**
        Convert the Id2sCstStatus-(<key>, <value>) pairs to a KeyValuePair array.
        */
        public KeyValuePair<ulong, MvvmExtCstStatus>[] ToKeyValuePairArray ()
        {
            KeyValuePair<ulong, MvvmExtCstStatus>[] dstArray = new KeyValuePair<ulong, MvvmExtCstStatus>[Values.Count];
            int                                 index = 0;
            
            foreach (MvvmExtCstStatus item in Values)
                dstArray[index++] = new KeyValuePair<ulong, MvvmExtCstStatus> (item.Data.ObjectInfo.BinKey, item);
            return dstArray;
        }

        /**
        Returns the Id2sCstStatusObsMapBin items count.
        */
        public int Count { get { return Data.Count; } }

        /**
        Gets a value indicating whether the collection has a fixed size.
        */
        public bool IsFixedSize { get { return Data.IsFixedSize; } }

        /**
        Removes an Id2sCstStatus value from the map collection if it exists. Assocaited data object is also destroyd.
        */
        public bool Remove (ulong key)
        {
            return Data.Remove (key);
        }
        public bool Remove (MvvmExtCstStatus item)
        {
            return Data.Remove (item.Data);
        }
        /**
        Change associated binary key and related objects if a value exists.
        */
        public void Move (ulong oldKey, ulong newKey)
        {
            Data.Move (oldKey, newKey);
        }

        /**
        Returns an enumerator that iterates through the collection.
        */
        public IEnumerator<MvvmExtCstStatus> GetEnumerator()
        {
            try
            {
                // This is an iterator, so Enter runs on the first MoveNext, not when GetEnumerator
                // is called. The finally block runs Exit when iteration ends or the enumerator is
                // disposed, including after a foreach break.
                Data.CheckParentCollection(CheckParentCmd.EnterEnumeration);
                var keyList = Data.Keys as IList<ulong>;
                // The key list and its count are captured once. Data.Keys is cast to IList<ulong>,
                // so it must support indexing.
                var nbItem  = keyList.Count;
                for (int i = 0; i < nbItem; i++)
                {
                    MvvmCstStatus   itemCst = null;
                                    
                    // This is the locked lookup variant. The item is used without a null check, so
                    // every listed key must still resolve.
                    Data.TryGetValueLocked (keyList[i], out itemCst);
                    if (itemCst.m_PartialExt == null)
                        itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
                    MvvmExtCstStatus itemMvvm = itemCst.m_PartialExt as MvvmExtCstStatus;
                    yield return itemMvvm;
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.ExitEnumeration);
            }
        }

        /**
        Returns an enumerator that iterates through the collection.
        */
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The Enter/Exit pair here brackets only obtaining the enumerator over the cached
            // Values list. The iteration itself happens after Exit.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.EnterEnumeration);
                return Values.GetEnumerator();
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.ExitEnumeration);
            }
        }

        public MvvmExtCstStatus First ()
        {
            var keyList     = Data.Keys as IList<ulong>;

            // Throws InvalidOperationException when empty. FirstOrDefault returns null in the same
            // case.
            if (keyList.Count > 0)
            {
                return this.GetValue (keyList[0]);
            }
            throw new InvalidOperationException ("NoElements");
        }
        public MvvmExtCstStatus FirstOrDefault ()
        {
            var keyList     = Data.Keys as IList<ulong>;

            if (keyList.Count > 0)
            {
                return this.GetValue (keyList[0]);
            }
            return null;
        }
        public bool Any ()
        {
            if (Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Passes the raw value straight to the inner map's IList.Add without unwrapping it.
        /// </summary>
        int IList.Add (object value)
        {
            return ((IList)Data).Add (value);
        }

        void IList.Clear ()
        {
            ((DrcBaseDataWrapper)Data).Clear ();
        }

        bool IList.Contains (object value)
        {
            return Contains (value as MvvmExtCstStatus);
        }

        int IList.IndexOf (object value)
        {
            var item    = value as MvvmExtCstStatus;
            if (item == null)
                return -1;
            // Searches by the inner item. Anything that is not an MvvmExtCstStatus reports -1.
            return ((IList)Data).IndexOf (item.Data);
        }

        void IList.Insert (int index, object value)
        {
            ((IList)Data).Insert (index, value);
        }
        bool IList.IsFixedSize
        {
            get { return Data.IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return Data.IsReadOnly; }
        }

        void IList.Remove (object value)
        {
            var item        = value as MvvmExtCstStatus;
            if (item == null)
                return;
            ((IList)Data).Remove (item.Data);
        }

        void IList.RemoveAt (int index)
        {
            ((IList)Data).RemoveAt (index);
        }

        object IList.this[int index]
        {
            get
            {
                // The list index is translated to a map key, so positions follow the inner map's
                // key order.
                var key     = Data.KeyOfIndex (index);
                
                return this[key];
            }
            set
            {
                var key     = Data.KeyOfIndex (index);
                var val     = value as MvvmExtCstStatus;
                // Values that are not MvvmExtCstStatus are ignored. Otherwise the content is
                // copied under the key, as in the typed indexer.
                if (val != null)
                    this[key] = val;
            }
        }

        void ICollection.CopyTo (Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException ("array", "MvvmExtCstStatusObsMapBin.CopyTo: The supplied destination  array is a null reference.");
                
            // Unlike the typed CopyTo, the index is checked even when the collection is empty, so
            // a zero-length array always throws here.
            if (index < 0 || index >= array.Length)
                throw new ArgumentOutOfRangeException ("array", string.Format ("MvvmExtCstStatusObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            
            if (Values.Count > (array.Length - index))
                throw new ArgumentException (string.Format ("MvvmExtCstStatusObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            
            int idx = index;
            
            foreach (MvvmExtCstStatus item in Values)
            {
                array.SetValue (item, idx++);
            }
        }

        int ICollection.Count
        {
            get { return Data.Count; }
        }

        bool ICollection.IsSynchronized
        {
            // Reports the collection as unsynchronized. SyncRoot is this instance, for callers
            // that lock externally.
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

    // Interface Methods
        /**
        Called when current object must be saved to its destination (table, file).
        */
        public void OnSave ()
        {
            // Saves the per-instance custom wrappers first, then the shared ones. Because the
            // shared wrappers are static, every instance's save also saves them.
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_CustomsDW)
                    tmpit.Save (DrcCommitFlags.Internal);
            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_SharedCustomsDW.Values)
                    tmpit.Save (DrcCommitFlags.Internal);
        }
        /**
        Called when the save operation of the object has ended immediatly in DirectMode.
        */
        public void OnSaved ()
        {

        }
        /**
        Called when a value under this object have to be validated. If Extensions receiver are handling buffered data they can flush them or do not copy it.
        */
        public void OnCommit ()
        {
        }
        /**
        Called when a value under this object have to be canceled. If Extensions receiver are handling buffered data they can clear them or do not copy it.
        */
        public void OnCancel ()
        {
            // Cancel(true) is passed to every custom wrapper, per-instance and shared alike.
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_CustomsDW)
                    tmpit.Cancel (true);
            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_SharedCustomsDW.Values)
                    tmpit.Cancel (true);
        }
        /**
        Called when the given object can reset his content. If Extensions receiver are handling buffered data they can flush them internally.
        */
        public void OnClear ()
        {
            if (m_CustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_CustomsDW)
                    tmpit.Clear ();
            if (m_SharedCustomsDW != null)
                foreach (DrcBaseDataWrapper tmpit in m_SharedCustomsDW.Values)
                    tmpit.Clear ();
        }
        /**
        The mechanism can ask the current extension to copy its content inside the supplied destination.
        */
        public void OnCopyTo (IMvvmPartialExtInterface dest)
        {
            MvvmExtCstStatusObsMapBin    dstExt = dest as MvvmExtCstStatusObsMapBin;
            if (dstExt == null)
                return;
            // Only per-instance wrappers are copied, paired by index, and only when both lists
            // exist and have equal length. Shared wrappers are the same objects on both sides, so
            // they need no copy.
            if (m_CustomsDW != null && dstExt.m_CustomsDW != null && m_CustomsDW.Count == dstExt.m_CustomsDW.Count)
                for (int i=0; i<m_CustomsDW.Count; i++)
                    m_CustomsDW[i].CopyTo (dstExt.m_CustomsDW[i]);
        }
        /**
        Called when the given object is removed.
        */
        public void OnRemove ()
        {
        }
        /**
        The mechanism ask the given extension to destroy itself.
        */
        public void OnDispose ()
        {

        }

        public event NotifyCollectionChangedEventHandler
            CollectionChanged;
        public void OnNotifyCollectionChange (NotifyCollectionChangedEventArgs args)
        {
            NotifyCollectionChangedEventHandler collectionChanged;
            // The handler is read once into a local, so a handler removed concurrently cannot
            // cause a null call. Nothing is built when no handler is attached.
            if ((collectionChanged = this.CollectionChanged) != null)
            {
                switch (args.Action)
                {
                case NotifyCollectionChangedAction.Add:
                    // The items are copied into a new list, so the incoming args are never
                    // modified. Inner MvvmCstStatus items are swapped for their cached wrappers,
                    // so listeners receive the same objects the indexer returns. Any item that is
                    // not an MvvmCstStatus makes the wrapper access throw.
                    var newItems = new System.Collections.ArrayList(args.NewItems);
                    for (int i=0; i<newItems.Count; i++)
                    {
                        var tmpItem = newItems[i] as MvvmCstStatus;
                        if (tmpItem.m_PartialExt == null)
                            tmpItem.m_PartialExt = new MvvmExtCstStatus (tmpItem, this);
                        newItems[i] = tmpItem.m_PartialExt;
                    }
                    collectionChanged (this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var oldItems = new System.Collections.ArrayList(args.OldItems);
                    for (int i=0; i<oldItems.Count; i++)
                    {
                        var tmpItem = oldItems[i] as MvvmCstStatus;
                        if (tmpItem.m_PartialExt == null)
                            tmpItem.m_PartialExt = new MvvmExtCstStatus (tmpItem, this);
                        oldItems[i] = tmpItem.m_PartialExt;
                    }
                    collectionChanged (this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
                    break;
                case NotifyCollectionChangedAction.Replace:
                    newItems = new System.Collections.ArrayList(args.NewItems);
                    for (int i=0; i<newItems.Count; i++)
                    {
                        var tmpItem = newItems[i] as MvvmCstStatus;
                        if (tmpItem.m_PartialExt == null)
                            tmpItem.m_PartialExt = new MvvmExtCstStatus (tmpItem, this);
                        newItems[i] = tmpItem.m_PartialExt;
                    }
                    oldItems = new System.Collections.ArrayList(args.OldItems);
                    for (int i=0; i<oldItems.Count; i++)
                    {
                        var tmpItem = oldItems[i] as MvvmCstStatus;
                        if (tmpItem.m_PartialExt == null)
                            tmpItem.m_PartialExt = new MvvmExtCstStatus (tmpItem, this);
                        oldItems[i] = tmpItem.m_PartialExt;
                    }
                    // Replace passes new items, then old items, and the new starting index.
                    collectionChanged (this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
                    break;
                case NotifyCollectionChangedAction.Move:
                    newItems = new System.Collections.ArrayList(args.NewItems);
                    for (int i=0; i<newItems.Count; i++)
                    {
                        var tmpItem = newItems[i] as MvvmCstStatus;
                        if (tmpItem.m_PartialExt == null)
                            tmpItem.m_PartialExt = new MvvmExtCstStatus (tmpItem, this);
                        newItems[i] = tmpItem.m_PartialExt;
                    }
                    // For Move, only NewItems are translated. The event carries the new index
                    // first, then the old one.
                    collectionChanged (this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no items, so the original args are forwarded unchanged.
                    collectionChanged (this, args);
                    break;
                default:
                    break;
                }
            }
        }

        public event PropertyChangedEventHandler
            PropertyChanged;
        public void OnNotifyPropertyChange (PropertyChangedEventArgs args)
        {
            PropertyChangedEventHandler   propertyChanged;
            if ((propertyChanged = this.PropertyChanged) != null)
            {
                propertyChanged (this, args);
            }
        }
        /// <summary>
        /// Lets the caller skip building property-change args when nobody listens.
        /// </summary>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }
        /**
        Called when the given collection is modified. All Extensions can then clear they own buffered lists and request the mechanism to rebuild them.
        */
        public void    OnCollectionChange ()
        {
            // Does nothing until Values has been read once. After that, the list is cleared and
            // refilled in Data.Values order, reusing the cached wrappers.
            if (m_Values != null)
            {
                var binList     = Data.Values;
                m_Values.Clear ();
                foreach (MvvmCstStatus item in binList)
                {
                    if (item.m_PartialExt == null)
                        item.m_PartialExt = new MvvmExtCstStatus (item, this);
                    m_Values.Add (item.m_PartialExt as MvvmExtCstStatus);
                }
            }
        }
        /**
        The mechanism ask the given extension to created a new enumerated value under its collection, or under its parent.
        Extensions are in charge of getting/setting default values / default custom handlers.
        The parent reference of the supplied value must be initialized (setter or constructor). Th Mapping is untouched.
        */
        public void OnCreateItem (IMvvmObjectInfo objectInfo)
        {
            // Ensures a freshly created inner item already has its wrapper before any reader
            // reaches it. The item must already exist under BinKey.
            MvvmCstStatus   itemCst = Data[objectInfo.BinKey];
            if (itemCst.m_PartialExt == null)
                itemCst.m_PartialExt = new MvvmExtCstStatus (itemCst, this);
        }
        public int ExtVersion
        {
            get
            {
                return 5;
            }
        }
        /**
        All items can implement these IDrcEditableObject interface methods and save/revert data easily ...

        See the DRC/MVVM Framework Programmers manual paragraph DRC objects
        */

        /**
        Invalidate all buffered data with saved one.
        */
        public void Cancel (bool useLocalValue=true)
        {
            // Everything from here on delegates to the inner map. Custom wrappers are handled
            // separately by OnSave, OnCancel and OnClear.
            Data.Cancel (useLocalValue);
        }

        /**
        Returns true if the full object needs to be saved. Setyour inner data to force AutoCommit.
        */
        public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }

        #pragma warning disable 108
        public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
        #pragma warning restore 108

        public string MemberName {  get { return Data.MemberName; } }
        public bool IsLocal { get { return Data.IsLocal; } }

        #pragma warning disable 108

        public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }

        public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }

        public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
        #pragma warning restore 108

        /**
        Returns or sets the ReadOnly value for this object.
        */
        public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }

        #pragma warning disable 108
        public void Parse (string s, StPrecision stTimePrecision=StPrecision.ThsSec)
#pragma warning restore 108
        {
            Data.Parse (s, stTimePrecision);
        }
        /**
        Use to push this object in its destination (table, file).
        */
        public void Save (DrcCommitFlags autoCommit = DrcCommitFlags.Force)
        {
            Data.Save (autoCommit);
        }
        /**
        Save the current data object inside the supplied xml file.
        */
        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml (csFullPath);
        }
        /**
        Use to commit in memory of this object.
        */

        public void Commit (DrcCommitFlags flags = DrcCommitFlags.UseLocal)
        {
            Data.Commit (flags);
        }
        /**
        SetDrcDataMode can redefine the DataMode of the complete object on the fly.
        */
        public void SetDrcDataMode (DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode (dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        /**
        ToString prototype with format and format provider arguments. Use the C# static string.Format class to format it easily.
        */

        public string ToString (string format, IFormatProvider formatProvider)
        {
            return Data.ToString (format, formatProvider);
        }

        #pragma warning disable 108
        public bool TryParse (string s, StPrecision stTimePrecision=StPrecision.ThsSec)
        {
            return Data.TryParse (s, stTimePrecision);
        }
        #pragma warning restore 108

        /**
        Generic CopyTo method. Destination collection can also be a data map or an MvvmMap. This will copy each values of this map to the destination map.
        */
        public void CopyTo (MvvmExtCstStatusObsMapBin destination)
        {
            // Copies only the inner map content. This instance's custom wrappers are not included.
            Data.CopyTo (destination.Data);
        }

        /**
        Clear all components of all stored items.
        */
        public void Clear()
        {
            // Clears the inner map. The custom wrappers are handled by OnClear.
            Data.Clear ();
        }
        /**
        Resets the Data link of each component to default values ... do not make any more modification on UI and not the promary data source of the object.
        */
        public void ResetData ()
        {
            Data.ResetData ();
        }
        /**
        Resets all UI property links.
        */
        public void ResetUI ()
        {
            Data.ResetUI ();
        }
        public ADrcContext DataContext { get { return Data.DataContext; } set { Data.DataContext = value; } }
        /**
        Disposes the underlying data ... Called when the data file is closed.
        */
        public void Dispose()
        {
            // Disposes only the inner map. The shared custom wrappers stay registered in the
            // static dictionary.
            Data.Dispose ();
        }
    }
}
