/*
 * Presents a string-keyed observable map of MvvmCstIOSetupParam items as a collection of
 * MvvmExtCstIOSetupParam wrappers. Each wrapper is built on first need and cached in its item's
 * m_PartialExt field, so every later lookup returns the same wrapper object. Nearly every map,
 * list, editing and persistence call is passed to the inner map in Data. On top of that, the class
 * keeps a lazily filled Values cache and rewrites collection-change events so listeners see
 * wrappers instead of inner items. It also owns custom data wrappers, held per instance in a list
 * or shared by every instance in a static dictionary, and saves, cancels, clears and copies them
 * in the OnSave, OnCancel, OnClear and OnCopyTo hooks.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Instances can only be built through the internal constructor, which fixes the inner map and
    /// parent for the object's lifetime, since both setters are private.
    /// </summary>
    public sealed class MvvmExtCstIOSetupParamObsMapString : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstIOSetupParam>, IMvvmPartialMap<string, MvvmExtCstIOSetupParam>, INotifyCollectionChanged, INotifyPropertyChanged, System.Collections.IList, IDisposable
    {
        /// <summary>
        /// Per-instance custom wrappers kept in creation order; OnCopyTo relies on that order to
        /// pair them index by index with another instance's list, and the list stays null until the
        /// first unkeyed AddCustomDW.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so every instance of this class sees the same wrappers under a given key;
        /// created on the first keyed AddCustomDW call.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

	    /// <summary>
	    /// Without staticKey, each call creates a new wrapper and appends it to this instance's
	    /// list. With staticKey, an existing wrapper under that key is returned and initialValue
	    /// and defaultValue are ignored. Example: a call with key "k" and initialValue 5 stores a
	    /// new wrapper, and a later call with key "k" and initialValue 9 returns that same wrapper,
	    /// still built from 5. A stored wrapper of a different FieldT makes the cast throw
	    /// InvalidCastException.
	    /// </summary>
	    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
            CustomDataWrapper <FieldT> customDW;
			if (staticKey == null)
			{
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(customDW);
			}
			else
			{
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper localGenericDW;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out localGenericDW))
                {
                    customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customDW);
                }
                else
                {
                    customDW = (CustomDataWrapper<FieldT>)localGenericDW;
                }
            }

            return customDW;
		}

		/// <summary>
		/// Same keyed and unkeyed behaviour as the overload above, but the wrapper is built around
		/// a linked storage wrapper instead of an initial value; a shared wrapper found under
		/// staticKey ignores linkedEnumStorage.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> customDW;
			if (staticKey == null)
			{
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }
                customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(customDW);
			}
			else
			{
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }
                DrcBaseDataWrapper localGenericDW;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out localGenericDW))
                {
                    customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, customDW);
                }
                else
                {
                    customDW = (CustomDataWrapper<FieldT>)localGenericDW;
                }
            }
			return customDW;
		}

		private MvvmExtCstIOSetupParamObsMapString() { } //Prevent the default ctor.

	    #region partial default ctor

	    /// <summary>
	    /// Only stores the references; no wrappers are created here, because every item gets its
	    /// wrapper on first access.
	    /// </summary>
	    internal MvvmExtCstIOSetupParamObsMapString(DrcMvvmObsMap<string, Id2sCstIOSetupParam, MvvmCstIOSetupParam> data, object parent)
	    {
		    Data = data;
		    Parent = parent;
	    }

		/// <summary>
		/// The view is built over this wrapper collection, so it receives the translated wrapper
		/// events from OnNotifyCollectionChange rather than the inner items.
		/// </summary>
		public DrcObsViewCol<MvvmExtCstIOSetupParam> CreateView()
	    {
		    var result = new DrcObsViewCol<MvvmExtCstIOSetupParam>(this);
		    return result;
	    }

	    #endregion DrcPartialExt

	    #region partial PartialMap  implementation

        public DrcMvvmObsMap<string, Id2sCstIOSetupParam, MvvmCstIOSetupParam> Data { get; private set; }

        public object Parent { get; private set; }

		/// <summary>
		/// Exposes the inner map untyped, so the CopyTo overloads taking another map can reach its
		/// Data and dispatch on its runtime type.
		/// </summary>
		object IMvvmPartialMap<string, MvvmExtCstIOSetupParam>.Data => Data;

        /// <summary>
        /// The getter reads the inner item through Data's indexer, so a missing key behaves however
        /// that indexer does. It then attaches a wrapper on first access. The setter does not
        /// replace the stored item; it copies the value's data into the item already under key.
        /// </summary>
        public MvvmExtCstIOSetupParam this[string key]
        {
            get
            {
                var data = Data[key];
                if (data.m_PartialExt == null)
                {
                    data.m_PartialExt = new MvvmExtCstIOSetupParam(data, this);
                }
                return data.m_PartialExt as MvvmExtCstIOSetupParam;    
            }
            set
            {
                CopyTo(value, key);
            }
        }

        /// <summary>
        /// Data may already have attached a wrapper while creating the item (see OnCreateItem); one
        /// is only built here if it has not.
        /// </summary>
        public MvvmExtCstIOSetupParam CreateItem(string key)
        {
            var data = Data.CreateItem(key);
            if (data.m_PartialExt == null)
            {
                data.m_PartialExt = new MvvmExtCstIOSetupParam(data, this);
            }
            return data.m_PartialExt as MvvmExtCstIOSetupParam;
        }

        public MvvmExtCstIOSetupParam CreateItem(AutoKeyGenType keyType = AutoKeyGenType.None)
        {
            var data = Data.CreateItem(keyType);
            if (data.m_PartialExt == null)
            {
                data.m_PartialExt = new MvvmExtCstIOSetupParam(data, this);
            }
            return data.m_PartialExt as MvvmExtCstIOSetupParam;
        }

        /// <summary>
        /// Returns Data's result unchanged, so true can come back with a null value when the key
        /// maps to a null item; false always yields null.
        /// </summary>
        public bool TryGetValue(string key, out MvvmExtCstIOSetupParam valueFoundResult)
        {
            MvvmCstIOSetupParam localData;
            var result = Data.TryGetValue(key, out localData);
            valueFoundResult = null;
            if (result &&
                localData != null)
            {
                if (localData.m_PartialExt == null)
                {
                    localData.m_PartialExt = new MvvmExtCstIOSetupParam(localData, this);
                }
                valueFoundResult = localData.m_PartialExt as MvvmExtCstIOSetupParam;
            }

            return result;
        }

        /// <summary>
        /// Unlike the indexer, a missing key gives null instead of whatever Data's indexer does.
        /// </summary>
        public MvvmExtCstIOSetupParam GetValue(string key)
        {
            MvvmExtCstIOSetupParam valueFound;
            TryGetValue(key, out valueFound);
            return valueFound;
        }

        /// <summary>
        /// The key is resolved through the wrapper's inner item, so item must not be null.
        /// </summary>
        public bool TryGetKey(MvvmExtCstIOSetupParam item, out string keyFoundResult)
        {
            return Data.TryGetKey(item.Data, out keyFoundResult);
        }

        public string GetKey(MvvmExtCstIOSetupParam item)
        {
            return Data.GetKey(item.Data);
        }


        public ICollection<string> Keys => Data.Keys;

	    /// <summary>
	    /// Cached wrappers in Data.Values order. It stays null until Values is first read, and
	    /// afterwards only OnCollectionChange refills it.
	    /// </summary>
	    List<MvvmExtCstIOSetupParam> m_Values;
        public ReadOnlyCollection<MvvmExtCstIOSetupParam> Values
	    {
		    get
		    {
                // The first read allocates the list with capacity Data.Count and lets
                // OnCollectionChange fill it, since that method only works once m_Values is
                // non-null. Each read returns a new read-only view over the same list, so held
                // views reflect later refills.
                if (m_Values == null)
                {
                    m_Values = new List<MvvmExtCstIOSetupParam>(Data.Count);
                    OnCollectionChange();
                }
		        return new ReadOnlyCollection<MvvmExtCstIOSetupParam>(m_Values);			
		    }
	    }

        /// <summary>
        /// Always throws, because a wrapper alone carries no key to store it under.
        /// </summary>
        public void Add(MvvmExtCstIOSetupParam item)
        {
            throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
        }

        /// <summary>
        /// Only the inner item is stored; its wrapper is found again through m_PartialExt.
        /// </summary>
        public void Add(string key, MvvmExtCstIOSetupParam value)
        {
			Data.Add(key, value.Data);
        }

        public void Add(KeyValuePair<string, MvvmExtCstIOSetupParam> item)
        {
			Data.Add(new KeyValuePair<string, MvvmCstIOSetupParam>(item.Key, item.Value.Data));
        }

        /// <summary>
        /// A null item returns false without consulting Data.
        /// </summary>
        public bool Contains(MvvmExtCstIOSetupParam item)
        {
            return (item != null) && Data.Contains(item.Data);
        }

        /// <summary>
        /// Any object that is not a wrapper becomes null through the as cast and so gives false.
        /// </summary>
        public bool Contains(object item)
        {
            return Contains(item as MvvmExtCstIOSetupParam);
        }

        public bool ContainsKey(string key)
        {
            return Data.ContainsKey(key);
        }

        /// <summary>
        /// Copies the cached wrappers. An empty collection returns before the index checks, so any
        /// arrayIndex is accepted then. Example: with 3 values, an array of length 5 and arrayIndex
        /// 3, 3 &gt; 5 - 3 = 2, so it throws ArgumentException before writing anything.
        /// </summary>
        public void CopyTo(MvvmExtCstIOSetupParam[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstIOSetupParamObsMapString.CopyTo: The supplied destination  array is a null reference.");
            }
            if (Values.Count == 0)
            {
                return; //Nothing to copy.
            }

            if (arrayIndex < 0 || arrayIndex >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstIOSetupParamObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            }

            if (Values.Count > array.Length - arrayIndex)
            {
				throw new ArgumentException(string.Format("MvvmExtCstIOSetupParamObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
            }

            int index = arrayIndex;
            foreach (var localExt in Values)
            {
                array[index++] = localExt; 
            }
        }

        /// <summary>
        /// dstVal comes from the indexer, so a missing dstKey meets Data's indexer behaviour before
        /// any copying starts.
        /// </summary>
        public void CopyTo(string srcKey, string dstKey)
        {
            MvvmExtCstIOSetupParam srcVal; TryGetValue(srcKey, out srcVal); //Ensure the ext object is created to be able to find in this.All     
            MvvmExtCstIOSetupParam dstVal = this[dstKey];
            Data.CopyTo(srcKey, dstKey);
        }

        public void CopyTo(MvvmExtCstIOSetupParam srcVal, string dstKey)
        {
            MvvmExtCstIOSetupParam dstVal = this[dstKey]; //Ensure the ext object is created to be able to find in this.All     
            Data.CopyTo(srcVal.Data, dstKey);
        }

        /// <summary>
        /// Both wrappers already exist here, so the copy goes straight to their inner items.
        /// </summary>
        public void CopyTo(MvvmExtCstIOSetupParam srcVal, MvvmExtCstIOSetupParam dstVal)
        {
            Data.CopyTo(srcVal.Data, dstVal.Data);
        }

        /// <summary>
        /// The dynamic cast lets the runtime pick the Data.CopyTo overload that matches the
        /// destination's concrete inner map type; with no matching overload the call fails at run
        /// time with a RuntimeBinderException.
        /// </summary>
        public void CopyTo(string srcKey, IMvvmPartialMap<string, MvvmExtCstIOSetupParam> dstMap, string dstKey)
        {
            MvvmExtCstIOSetupParam srcVal; TryGetValue(srcKey, out srcVal); //Ensure the ext object is created to be able to find in this.All     
            var dstVal = dstMap[dstKey];//Ensure the ext object is created to be able to find in this.All
            Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
        }

        public void CopyTo(MvvmExtCstIOSetupParam srcVal, IMvvmPartialMap<string, MvvmExtCstIOSetupParam> dstMap, string dstKey)
        {
            var dstVal = dstMap[dstKey];//Ensure the ext object is created to be able to find in this.All
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
        }

        public void CopyTo(MvvmExtCstIOSetupParam srcVal, IMvvmPartialMap<string, MvvmExtCstIOSetupParam> dstMap, MvvmExtCstIOSetupParam dstVal)
        {
            Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
        }

        /// <summary>
        /// Copies the whole inner map; no destination wrappers are created beforehand, since they
        /// appear when items are next accessed.
        /// </summary>
        public void CopyTo(IMvvmPartialMap<string, MvvmExtCstIOSetupParam> destination)
        {
            Data.CopyTo((dynamic)destination.Data);
        }


	    /// <summary>
	    /// Sized from Values, so the first call also fills the cache. Example: 4 cached wrappers
	    /// give an array of length 4 filled in Data.Values order.
	    /// </summary>
	    public MvvmExtCstIOSetupParam[] ToValueArray()
	    {
			MvvmExtCstIOSetupParam[] valueArray = new MvvmExtCstIOSetupParam[Values.Count];
            int index = 0;
            foreach (var localExt in Values)
            {
                valueArray[index++] = localExt;
            }
		    return valueArray;
	    }

		/// <summary>
		/// Each key is read from the item's ObjectInfo.StringKey rather than from Keys, so the
		/// pairs follow the order of the cached Values.
		/// </summary>
		public KeyValuePair<string, MvvmExtCstIOSetupParam>[] ToKeyValuePairArray()
		{
			var valueArray = new KeyValuePair<string, MvvmExtCstIOSetupParam>[Values.Count];
			int index = 0;
			foreach (var localExt in Values)
			{
				valueArray[index++] = new KeyValuePair<string, MvvmExtCstIOSetupParam>(localExt.Data.ObjectInfo.StringKey, localExt);
			}
			return valueArray;
		}


		/// <summary>
		/// Reads Data directly, while Values, CopyTo and ToValueArray use the cached list that
		/// OnCollectionChange refreshes.
		/// </summary>
		public int Count => Data.Count;

        public bool IsFixedSize => Data.IsFixedSize;

        public bool Remove(string key)
        {
            return Data.Remove(key);
        }

        /// <summary>
        /// Removes the wrapper's inner item from Data; the wrapper stays attached to that item.
        /// </summary>
        public bool Remove(MvvmExtCstIOSetupParam item)
        {
			return Data.Remove(item.Data);
        }

        public void Move(string oldKey, string newKey)
        {
            Data.Move(oldKey, newKey);
        }

        /// <summary>
        /// As an iterator, nothing runs until the first MoveNext. DisposeImplied is signalled
        /// before the first item, and Free runs in finally when enumeration ends or the enumerator
        /// is disposed, as foreach does. The key count is read once at the start, and each value is
        /// fetched with TryGetValueLocked and wrapped if it has no wrapper yet.
        /// </summary>
        public IEnumerator<MvvmExtCstIOSetupParam> GetEnumerator()
        {
            try
            {
                Data.CheckParentCollection(CheckParentCmd.DisposeImplied);
                // Requires Data.Keys to implement IList<string>; otherwise keys is null and
                // reading Count throws NullReferenceException.
                var keys = Data.Keys as IList<string>;
                int count = keys.Count;
                for (int i = 0; i < count; i++)
                {
                    MvvmCstIOSetupParam val = null;
                    Data.TryGetValueLocked(keys[i], out val);
                    if (val.m_PartialExt == null)
                    {
                        val.m_PartialExt = new MvvmExtCstIOSetupParam(val, this);
                    }
                    var extVal = val.m_PartialExt as MvvmExtCstIOSetupParam;
                    yield return extVal;
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.Free);
            }
        }

        /// <summary>
        /// Returns an enumerator over a fresh read-only view of the cached Values, so Free in
        /// finally runs as soon as the enumerator is returned, not after enumeration.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            try
            {
                Data.CheckParentCollection(CheckParentCmd.DisposeImplied);
                return Values.GetEnumerator();
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.Free);
            }
        }

	    /// <summary>
	    /// Follows Data's key order and throws InvalidOperationException with "NoElements" on an
	    /// empty map; a null stored item yields null through GetValue.
	    /// </summary>
	    public MvvmExtCstIOSetupParam First()
	    {
		    var keys = Data.Keys as IList<string>;
		    if (keys.Count > 0)
		    {
			    return GetValue(keys[0]);
		    }
		    throw new InvalidOperationException("NoElements");
	    }

	    /// <summary>
	    /// Same as First, but returns null for an empty map.
	    /// </summary>
	    public MvvmExtCstIOSetupParam FirstOrDefault()
	    {
		    var keys = Data.Keys as IList<string>;
		    if (keys.Count > 0)
		    {
			    return GetValue(keys[0]);
		    }
		    return null;
	    }

	    /// <summary>
	    /// Uses Count, so it reflects Data even before the Values cache exists.
	    /// </summary>
	    public bool Any()
	    {
		    if (Count > 0)
		    {
			    return true;
			}
		    return false;
	    }

	    #endregion

        #region IList members

        /// <summary>
        /// The object goes to the inner map as it is, with no unwrapping as Contains, IndexOf and
        /// Remove do.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            return ((System.Collections.IList) Data).Add(value);
        }

        void System.Collections.IList.Clear()
        {
            Data.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return (Contains(value as MvvmExtCstIOSetupParam));
        }

        /// <summary>
        /// Unwraps to the inner item, so the index is its position in Data; a non-wrapper or null
        /// gives -1.
        /// </summary>
        int System.Collections.IList.IndexOf(object value)
        {
            MvvmExtCstIOSetupParam partialValue = value as MvvmExtCstIOSetupParam;
            if (partialValue == null)
            {
                return -1;
            }
            return ((System.Collections.IList) Data).IndexOf(partialValue.Data);
        }

        /// <summary>
        /// Like IList.Add, passes the object through unchanged.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            ((System.Collections.IList) Data).Insert(index, value);
        }

        bool System.Collections.IList.IsFixedSize => Data.IsFixedSize;
        bool System.Collections.IList.IsReadOnly => Data.IsReadOnly;

        /// <summary>
        /// A non-wrapper or null value is silently ignored.
        /// </summary>
        void System.Collections.IList.Remove(object value)
        {
            MvvmExtCstIOSetupParam partialValue = value as MvvmExtCstIOSetupParam;
            if (partialValue == null)
            {
                return;
            }
			((System.Collections.IList) Data).Remove(partialValue.Data);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
			((System.Collections.IList) Data).RemoveAt(index);
        }

        /// <summary>
        /// The index is turned into a key with KeyOfIndex and then goes through the string indexer,
        /// so the wrapper is created if needed. The setter ignores non-wrapper and null values and
        /// copies data into the item already at that key.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                string keyOfIndex = Data.KeyOfIndex(index);
                return this[keyOfIndex];
            }
            set
            {
                string keyOfIndex = Data.KeyOfIndex(index);
                MvvmExtCstIOSetupParam partialValue = value as MvvmExtCstIOSetupParam;
                if (partialValue != null)
                {
                    this[keyOfIndex] = partialValue;
                }
            }
        }

        /// <summary>
        /// Same checks as the typed CopyTo, but SetValue throws InvalidCastException if the array's
        /// element type cannot hold a wrapper.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstIOSetupParamObsMapString.CopyTo: The supplied destination  array is a null reference.");
            }
            if (Values.Count == 0)
            {
                return; //Nothing to copy.
            }

            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstIOSetupParamObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
            }

            if (Values.Count > array.Length - index)
            {
				throw new ArgumentException(string.Format("MvvmExtCstIOSetupParamObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
            }

            int localIndex = index;
            foreach (var localExt in Values)
            {
                array.SetValue(localExt, localIndex++);
            }
        }

        int System.Collections.ICollection.Count => Data.Count;
        /// <summary>
        /// No synchronization is offered; callers locking on SyncRoot lock on this object.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized => false;
        object System.Collections.ICollection.SyncRoot => this;


        #endregion

	    public event NotifyCollectionChangedEventHandler CollectionChanged;

	    #region IMvvmPartialInterface members

        /// <summary>
        /// A fixed value of 5 for this implementation.
        /// </summary>
        public int ExtVersion => 5;

	    /// <summary>
	    /// Saves every per-instance and shared wrapper with AutoSaveChange; because shared wrappers
	    /// are static, saving any instance saves them for all instances.
	    /// </summary>
	    public void OnSave()
	    {
		    if (m_CustomsDW != null)
		    {
			    foreach (var s in m_CustomsDW)
			    {
				    s.Save(DrcCommitFlags.AutoSaveChange);
			    }
		    }

		    if (m_SharedCustomsDW != null)
		    {
			    foreach (var s in m_SharedCustomsDW.Values)
			    {
				    s.Save(DrcCommitFlags.AutoSaveChange);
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
        /// Cancels per-instance and shared wrappers; shared ones are cancelled for every instance
        /// at once.
        /// </summary>
        public void OnCancel()
        {
	        if (m_CustomsDW != null)
	        {
		        foreach (var s in m_CustomsDW)
		        {
			        s.Cancel();
		        }
	        }

	        if (m_SharedCustomsDW != null)
	        {
		        foreach (var s in m_SharedCustomsDW.Values)
		        {
			        s.Cancel();
		        }
	        }
	    }

	    /// <summary>
	    /// Clears custom wrappers only; the items in Data are cleared by Clear, not here.
	    /// </summary>
	    public void OnClear()
	    {
	        if (m_CustomsDW != null)
	        {
	            foreach (var s in m_CustomsDW)
	            {
	                s.Clear();
	            }
	        }

	        if (m_SharedCustomsDW != null)
	        {
	            foreach (var s in m_SharedCustomsDW.Values)
	            {
	                s.Clear();
	            }
	        }
        }

	    /// <summary>
	    /// Copies only per-instance wrappers, pairing them by index, and only when dest is this
	    /// class and both lists exist with equal counts. Example: 3 wrappers here and 2 in dest
	    /// copy nothing. Shared wrappers need no copy, since both sides already see the same ones.
	    /// </summary>
	    public void OnCopyTo(IMvvmPartialExtInterface dest)
	    {
	        var localDest = dest as MvvmExtCstIOSetupParamObsMapString;
	        if (localDest != null &&
	            m_CustomsDW != null &&
	            localDest.m_CustomsDW != null &&
	            m_CustomsDW.Count == localDest.m_CustomsDW.Count)
	        {
	            for (int i = 0; i < m_CustomsDW.Count; i++)
	            {
	                m_CustomsDW[i].CopyTo(localDest.m_CustomsDW[i]);
	            }
	        }
        }

		public void OnRemove()
		{
		}

		public void OnDispose()
		{
		}

		/// <summary>
		/// Rewrites inner-item events into wrapper events, building new ArrayLists so the incoming
		/// args are left untouched. With no subscribers nothing happens, so no wrappers are
		/// created. Every listed item must be a non-null MvvmCstIOSetupParam, or the m_PartialExt
		/// access throws NullReferenceException. Reset is forwarded unchanged because it carries no
		/// items.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
		    if (CollectionChanged != null)
		    {
		        switch (args.Action)
		        {
		            case NotifyCollectionChangedAction.Add:
		                var newList = new System.Collections.ArrayList(args.NewItems);
		                for (int index = 0; index < newList.Count; index++)
		                {
		                    MvvmCstIOSetupParam item = newList[index] as MvvmCstIOSetupParam;
		                    if (item.m_PartialExt == null)
		                    {
		                        item.m_PartialExt = new MvvmExtCstIOSetupParam(item, this);
		                    }
		                    newList[index] = item.m_PartialExt;
                        }				
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList, args.NewStartingIndex));
		                break;
		            case NotifyCollectionChangedAction.Remove:
		                var oldList = new System.Collections.ArrayList(args.OldItems);
		                for (int index = 0; index < oldList.Count; index++)
		                {
		                    MvvmCstIOSetupParam item = oldList[index] as MvvmCstIOSetupParam;
		                    if (item.m_PartialExt == null)
		                    {
		                        item.m_PartialExt = new MvvmExtCstIOSetupParam(item, this);
		                    }
		                    oldList[index] = item.m_PartialExt;
                        }				
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldList, args.OldStartingIndex));
		                break;
		            // Both wrapped lists are reported at NewStartingIndex.
		            case NotifyCollectionChangedAction.Replace:
		                newList = new System.Collections.ArrayList(args.NewItems);
		                for (int index = 0; index < newList.Count; index++)
		                {
		                    MvvmCstIOSetupParam item = newList[index] as MvvmCstIOSetupParam;
		                    if (item.m_PartialExt == null)
		                    {
		                        item.m_PartialExt = new MvvmExtCstIOSetupParam(item, this);
		                    }
		                    newList[index] = item.m_PartialExt;
		                }
		                oldList = new System.Collections.ArrayList(args.OldItems);
		                for (int index = 0; index < oldList.Count; index++)
		                {
		                    MvvmCstIOSetupParam item = oldList[index] as MvvmCstIOSetupParam;
		                    if (item.m_PartialExt == null)
		                    {
		                        item.m_PartialExt = new MvvmExtCstIOSetupParam(item, this);
		                    }
		                    oldList[index] = item.m_PartialExt;
		                }
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList, oldList, args.NewStartingIndex));
		                break;
		            // Only the new items are wrapped, and the new index is passed before the old
		            // one.
		            case NotifyCollectionChangedAction.Move:
		                newList = new System.Collections.ArrayList(args.NewItems);
		                for (int index = 0; index < newList.Count; index++)
		                {
		                    MvvmCstIOSetupParam item = newList[index] as MvvmCstIOSetupParam;
		                    if (item.m_PartialExt == null)
		                    {
		                        item.m_PartialExt = new MvvmExtCstIOSetupParam(item, this);
		                    }
		                    newList[index] = item.m_PartialExt;
		                }
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList, args.NewStartingIndex, args.OldStartingIndex));
		                break;
		            case NotifyCollectionChangedAction.Reset:
		                CollectionChanged(this, args);
		                break;
		        }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
	    }

		public bool NeedsNotifyPropertyChange => PropertyChanged != null;

        /// <summary>
        /// Refills the cache from Data.Values in order, wrapping items as needed; before the first
        /// Values read it does nothing, and it raises no events itself.
        /// </summary>
        public void OnCollectionChange()
        {
            if (m_Values != null)
            {
                var localList = Data.Values;
                m_Values.Clear();            
                foreach (var val in localList)
                {
                    if (val.m_PartialExt == null)
                    {
                        val.m_PartialExt = new MvvmExtCstIOSetupParam(val, this);
                    }
                    m_Values.Add(val.m_PartialExt as MvvmExtCstIOSetupParam);
                }
            } 
        }

        /// <summary>
        /// Attaches a wrapper to a newly created item, looked up by its StringKey, so later lookups
        /// and events reuse it.
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
            var data = Data[objectInfo.StringKey];
            if (data.m_PartialExt == null)
            {
                data.m_PartialExt = new MvvmExtCstIOSetupParam(data, this);
            }
        }
	    #endregion

	    #region REGION IDrcEditableObject Implementation
	    /// <summary>
	    /// From here on, the editing state lives entirely in Data, and each member forwards to it.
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

	    public string MemberName => Data.MemberName;

	    public bool IsLocal => Data.IsLocal;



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

		public void Parse(string s, StPrecision stTimePrecision = StPrecision.StExtendedTime)
	    {
	        Data.Parse(s, stTimePrecision);
        }

        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Default)
	    {
	        Data.Save(autoCommit);
        }

	    public void SaveAsXml(string csFullPath)
	    {
	        Data.SaveAsXml(csFullPath);
	    }

	    public void Commit(DrcCommitFlags flags = DrcCommitFlags.Changed)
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

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.StExtendedTime)
	    {
	        return Data.TryParse(s, stTimePrecision);
        }

	    /// <summary>
	    /// The typed overload needs no dynamic dispatch, since the destination's Data type is
	    /// known.
	    /// </summary>
	    public void CopyTo(MvvmExtCstIOSetupParamObsMapString destination)
	    {
		    Data.CopyTo(destination.Data);
	    }

	    /// <summary>
	    /// Only Data is cleared; custom wrappers are cleared separately by OnClear.
	    /// </summary>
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
		/// Disposes the inner map only; custom wrappers and event subscribers are left as they are.
		/// </summary>
		public void Dispose()
	    {
		    Data.Dispose();
	    }

	    #endregion
    }
}
