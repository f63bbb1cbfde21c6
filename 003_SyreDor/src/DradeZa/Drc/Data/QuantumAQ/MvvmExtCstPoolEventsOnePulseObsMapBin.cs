/*
 * Wraps a DrcMvvmObsMap of MvvmCstPoolEventsOnePulse items keyed by ulong, and exposes each item
 * through a MvvmExtCstPoolEventsOnePulse wrapper. The wrapper is created on first access and
 * cached in the item's m_PartialExt field, so later lookups return the same wrapper. Most
 * collection, copy, edit and persistence members pass straight to Data, converting wrappers to
 * their Data on the way in and raw items to wrappers on the way out. Collection-change
 * notifications given to OnNotifyCollectionChange are raised again with wrappers in place of raw
 * items. Custom data wrappers are saved, cancelled and cleared through the
 * IMvvmPartialExtInterface hooks; they are either owned by this instance or shared under a static
 * key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;

using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Implements both the generic ICollection and the non-generic IList, so the same map can be
    /// bound by code that expects either interface. Members that need a key, such as the
    /// wrapper-only Add, throw or are routed to key-based overloads.
    /// </summary>
    public sealed class MvvmExtCstPoolEventsOnePulseObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstPoolEventsOnePulse>, IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse>, INotifyCollectionChanged, INotifyPropertyChanged, IList, IDisposable
    {
    	/// <summary>
    	/// Per-instance custom wrappers, created on the first AddCustomDW call without a static
    	/// key. The list order matters because OnCopyTo pairs wrappers by index with the
    	/// destination's list.
    	/// </summary>
    	private List<DrcBaseDataWrapper> m_CustomsDW = null;
    	/// <summary>
    	/// Static, so it is shared by every instance of this class. Under each key, the first
    	/// wrapper registered is returned to all later AddCustomDW callers with that key.
    	/// </summary>
    	private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;
    	public string ForInfo_AssociatedDrcFileName;
    	/// <summary>
    	/// Assigned only in the constructor. Every forwarding member assumes it is non-null.
    	/// </summary>
    	public DrcMvvmObsMap<ulong, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse> Data { get; private set; }
    	public object Parent {get; private set;}
        /// <summary>
        /// Exposes Data untyped so the CopyTo overloads that take an IMvvmPartialMap can pass
        /// dstMap.Data on to Data.CopyTo.
        /// </summary>
        object IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse>.Data { get { return this.Data; } }
    	
    	private void ConstructExt()
    	{
    	
    	}
    	
    	/// <summary>
    	/// Without staticKey, builds a new wrapper from initialValue and defaultValue and appends
    	/// it to this instance's list. With staticKey, returns the shared wrapper already stored
    	/// under that key if there is one; in that case both value arguments are ignored, and the
    	/// cast throws InvalidCastException if that wrapper was registered with a different FieldT.
    	/// </summary>
    	internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
    	{
    		CustomDataWrapper<FieldT> customDW;
    		
    		if (staticKey == null)
    		{
    			if (this.m_CustomsDW == null)
    				this.m_CustomsDW = new List<DrcBaseDataWrapper>();
    				
    			customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
    			this.m_CustomsDW.Add(customDW);
    		}
    		else
    		{
    			if (m_SharedCustomsDW == null)
    				m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
    				
    			DrcBaseDataWrapper storageWrapper;
    				
    			// A new shared wrapper is built only when the key is absent. It then becomes the
    			// value that every later instance asking for this key receives.
    			if (!m_SharedCustomsDW.TryGetValue(staticKey, out storageWrapper))
    			{
    				customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
    				m_SharedCustomsDW.TryAdd(staticKey, customDW);
    			}
    			else
    				customDW = (CustomDataWrapper<FieldT>)storageWrapper;
    		}
    		
    		return customDW;
    	}
    	
    	/// <summary>
    	/// Same storage rules as the overload above, but the wrapper is built from
    	/// linkedEnumStorage instead of an initial value. For a shared key that already exists,
    	/// linkedEnumStorage and defaultValue have no effect.
    	/// </summary>
    	internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    	{
    		CustomDataWrapper<FieldT> customDW;
    		
    		if (staticKey == null)
    		{
    			if (this.m_CustomsDW == null)
    				this.m_CustomsDW = new List<DrcBaseDataWrapper>();
    				
    			customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
    			this.m_CustomsDW.Add(customDW);
    		}
    		else
    		{
    			if (m_SharedCustomsDW == null)
    				m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
    				
    			DrcBaseDataWrapper storageWrapper;
    				
    			if (!m_SharedCustomsDW.TryGetValue(staticKey, out storageWrapper))
    			{
    				customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
    				m_SharedCustomsDW.TryAdd(staticKey, customDW);
    			}
    			else
    				customDW = (CustomDataWrapper<FieldT>)storageWrapper;
    		}
    		
    		return customDW;
    	}
    		
    	//Code common to all DataWrappers ended.
    //----------------------------------------------------------------------------------
    	
    	
    	//Default Constructor Hiding
    	private MvvmExtCstPoolEventsOnePulseObsMapBin(){}
    	
    	/// <summary>
    	/// Default constructor should only be used from within Property Changed Notification, it assumes the data is already initialized.
    	/// </summary>
    	internal MvvmExtCstPoolEventsOnePulseObsMapBin(DrcMvvmObsMap<ulong, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse> data, object parent)
    	{
    		// Data and Parent are set before ConstructExt runs, so the hook can rely on both.
    		this.Data = data;
    		this.Parent = parent;
    		this.ConstructExt();
    	}
    	/// <summary>
    	/// Creates a new DrcObsViewCol view based on this DrcObsMap collection. A DrcObsViewCol is an ObservableCollection-based class that gets synchronized when the DrcObsMap changes, raising CollectionChanged events.
    	/// </summary>
    	public DrcObsViewCol<MvvmExtCstPoolEventsOnePulse> CreateView()
    	{
    		// The view takes this wrapper map, not the raw Data, so its items are
    		// MvvmExtCstPoolEventsOnePulse wrappers.
    		return new DrcObsViewCol<MvvmExtCstPoolEventsOnePulse>(this);
    	}
    	/// <summary>
    	/// Getter reads the raw item from Data and lazily attaches its wrapper, so repeated reads
    	/// of one key return the same instance. Setter does not swap objects: it copies the content
    	/// of value into the item at key through CopyTo(value, key).
    	/// </summary>
    	public MvvmExtCstPoolEventsOnePulse this[ulong key] 
    	{
    		get 
    		{ 
    			MvvmCstPoolEventsOnePulse dataItem = this.Data[key];
    			if (dataItem.m_PartialExt == null)
    				dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
    			return dataItem.m_PartialExt as MvvmExtCstPoolEventsOnePulse;
    		}
    		set { CopyTo(value, key); }
    	}
    	/// <summary>
    	/// Creates the raw item under the given key through Data, then makes sure it has a wrapper,
    	/// which may already exist if OnCreateItem ran during creation.
    	/// </summary>
    	public MvvmExtCstPoolEventsOnePulse CreateItem(ulong key)
    	{
    		MvvmCstPoolEventsOnePulse dataItem = this.Data.CreateItem(key);
    		if (dataItem.m_PartialExt == null)
    			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
    		return dataItem.m_PartialExt as MvvmExtCstPoolEventsOnePulse;
    	}
    	/// <summary>
    	/// Key is chosen by Data according to keyType (default Key_0). The wrapper is attached the
    	/// same way as in the keyed overload.
    	/// </summary>
    	public MvvmExtCstPoolEventsOnePulse CreateItem(AutoKeyGenType keyType = AutoKeyGenType.Key_0)
    	{
    		MvvmCstPoolEventsOnePulse dataItem = this.Data.CreateItem(keyType);
    		if (dataItem.m_PartialExt == null)
    			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
    		return dataItem.m_PartialExt as MvvmExtCstPoolEventsOnePulse;
    	}
    	/// <summary>
    	/// Returns Data's result unchanged. If Data reports a hit with a null item, the method
    	/// returns true with a null output, so callers should check the value as well as the flag.
    	/// </summary>
    	public bool TryGetValue(ulong key, out MvvmExtCstPoolEventsOnePulse valueFoundResult)
    	{
    		MvvmCstPoolEventsOnePulse dataItem;
    		bool res = Data.TryGetValue(key, out dataItem);
    		// Cleared first so a miss always yields null rather than a stale value.
    		valueFoundResult = null;
    		if (res && dataItem != null)
    		{
    			if (dataItem.m_PartialExt == null)
    				dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
    			valueFoundResult = dataItem.m_PartialExt as MvvmExtCstPoolEventsOnePulse;
    		}
    		return res;
    	}
    	/// <summary>
    	/// Turns a miss into a null return instead of an exception.
    	/// </summary>
    	public MvvmExtCstPoolEventsOnePulse GetValue(ulong key)
    	{
    		MvvmExtCstPoolEventsOnePulse container = null;
    		TryGetValue(key, out container);
    		return container;
    	}
    	/// <summary>
    	/// Works on item.Data, so a null item throws NullReferenceException before Data is reached.
    	/// </summary>
    	public bool TryGetKey(MvvmExtCstPoolEventsOnePulse item, out ulong keyFoundResult)
    	{
    		return Data.TryGetKey(item.Data, out keyFoundResult);
    	}
    	public ulong GetKey(MvvmExtCstPoolEventsOnePulse item)
    	{
    		return Data.GetKey(item.Data);
    	}
    	public System.Collections.Generic.ICollection<ulong> Keys { get { return this.Data.Keys; } }
    	
    	/// <summary>
    	/// Null until Values is first read. After that it is kept filled only by
    	/// OnCollectionChange.
    	/// </summary>
    	private List<MvvmExtCstPoolEventsOnePulse> m_Values = null;
    	/// <summary>
    	/// The first read allocates m_Values and fills it through OnCollectionChange. Every read
    	/// returns a new read-only view over that same list, so it shows the contents as of the
    	/// last OnCollectionChange call, not necessarily the live Data.
    	/// </summary>
    	public System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstPoolEventsOnePulse> Values 
    	{ 
    		get 
    		{
    			if (m_Values == null)
    			{
    				m_Values = new List<MvvmExtCstPoolEventsOnePulse>(Data.Count);
    				OnCollectionChange();
    			}    				
    			return new System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstPoolEventsOnePulse>(m_Values);
    		}
    	}

    	#region Add
    	/// <summary>
    	/// Always throws, because a map entry needs a key. Use Add(key, value) or CreateItem
    	/// instead.
    	/// </summary>
    	public void Add(MvvmExtCstPoolEventsOnePulse item)
    	{
    	    throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
    	}
    	/// <summary>
    	/// Stores value.Data, the raw item under the wrapper, so value keeps pointing at the stored
    	/// item.
    	/// </summary>
    	public void Add(ulong key, MvvmExtCstPoolEventsOnePulse value)
    	{
    		Data.Add(key, value.Data);
    	}
    	public void Add(KeyValuePair<ulong, MvvmExtCstPoolEventsOnePulse> item)
    	{
    		// Rebuilds the pair with the raw item, because Data is keyed to
    		// MvvmCstPoolEventsOnePulse, not to the wrapper.
    		Data.Add(new KeyValuePair<ulong, MvvmCstPoolEventsOnePulse>(item.Key, item.Value.Data));
    	}
    	#endregion
    	#region Contains
    	public bool Contains(MvvmExtCstPoolEventsOnePulse item)
    	{
    		// A null item returns false instead of dereferencing Data.
    		return item != null && Data.Contains(item.Data);
    	}
    	public bool Contains(Object item)
    	{
    	    // Any object that is not a wrapper becomes null through the as-cast and so returns
    	    // false.
    	    return this.Contains(item as MvvmExtCstPoolEventsOnePulse);
    	}
    	public bool ContainsKey(ulong key)
    	{
    		return Data.ContainsKey(key);
    	}
    	#endregion
    	#region CopyTo
    	/// <summary>
    	/// Copies the Values snapshot. Checks run in this order: a null array throws; an empty
    	/// snapshot returns before the index is checked, so any arrayIndex is accepted when there
    	/// is nothing to copy; then range, then space. Example: 3 values into a length-5 array at
    	/// index 3 leaves room for only 5 - 3 = 2, so ArgumentException is thrown.
    	/// </summary>
    	public void CopyTo(MvvmExtCstPoolEventsOnePulse[] array, int arrayIndex)
    	{
    		if (array == null)
    			throw new ArgumentNullException("array", "MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: The supplied destination  array is a null reference.");
    		if (Values.Count == 0)
    			return;
    		if (arrayIndex < 0 || arrayIndex >= array.Length)
    			throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
    		if (Values.Count > array.Length - arrayIndex)
    			throw new ArgumentException(string.Format("MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
    		
    		int item = arrayIndex;
    		foreach (MvvmExtCstPoolEventsOnePulse value in Values)
    			array[item++] = value;
       	}
    	/// <summary>
    	/// Reading both keys first makes sure each item has a wrapper attached. The copy itself is
    	/// done by Data on the raw items.
    	/// </summary>
    	public void CopyTo(ulong srcKey, ulong dstKey)
        {
        	MvvmExtCstPoolEventsOnePulse srcVal;
        	TryGetValue(srcKey, out srcVal);
        	MvvmExtCstPoolEventsOnePulse dstVal = this[dstKey];
        	Data.CopyTo(srcKey, dstKey);
        }
        /// <summary>
        /// Looking up dstKey attaches the destination wrapper. The content of srcVal.Data is then
        /// copied into the item at dstKey.
        /// </summary>
        public void CopyTo(MvvmExtCstPoolEventsOnePulse srcVal, ulong dstKey)
        {
        	MvvmExtCstPoolEventsOnePulse dstVal = this[dstKey];
        	Data.CopyTo(srcVal.Data, dstKey);
        }
        /// <summary>
        /// Both wrappers already exist, so only their raw items are handed to Data.
        /// </summary>
        public void CopyTo(MvvmExtCstPoolEventsOnePulse srcVal, MvvmExtCstPoolEventsOnePulse dstVal)
        {
        	Data.CopyTo(srcVal.Data, dstVal.Data);
        }
        
        
        /// <summary>
        /// Same as the single-map key copy, but the destination wrapper is looked up in dstMap and
        /// the raw copy targets dstMap.Data.
        /// </summary>
        public void CopyTo(ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse> dstMap, ulong dstKey)
        {
        	MvvmExtCstPoolEventsOnePulse srcVal;
        	TryGetValue(srcKey, out srcVal);
        	MvvmExtCstPoolEventsOnePulse dstVal = dstMap[dstKey];
        	this.Data.CopyTo(srcKey, dstMap.Data, dstKey);
        }
        public void CopyTo(MvvmExtCstPoolEventsOnePulse srcVal, IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse> dstMap, ulong dstKey)
        {
        	MvvmExtCstPoolEventsOnePulse dstVal = dstMap[dstKey];
        	this.Data.CopyTo(srcVal.Data, dstMap.Data, dstKey);
        }
        public void CopyTo(MvvmExtCstPoolEventsOnePulse srcVal, IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse> dstMap, MvvmExtCstPoolEventsOnePulse dstVal)
        {
        	this.Data.CopyTo(srcVal.Data, dstMap.Data, dstVal.Data);
        }

        /// <summary>
        /// Copies the whole map into destination's underlying map.
        /// </summary>
        public void CopyTo(IMvvmPartialMap<ulong, MvvmExtCstPoolEventsOnePulse> destination)
        {
            this.Data.CopyTo(destination.Data);
        }       
        #endregion

        
        /// <summary>
        /// The array is sized from the Values snapshot, so it holds what the last
        /// OnCollectionChange call captured.
        /// </summary>
        public MvvmExtCstPoolEventsOnePulse[] ToValueArray()
        {
            MvvmExtCstPoolEventsOnePulse[] valueArray = new MvvmExtCstPoolEventsOnePulse[Values.Count];
            int vIndex = 0;
            foreach (MvvmExtCstPoolEventsOnePulse value in Values)
                valueArray[vIndex++] = value;

            return valueArray;
        }
        /// <summary>
        /// Each key is read from the item's ObjectInfo.BinKey rather than from Keys, so every pair
        /// carries the key recorded on the item itself.
        /// </summary>
        public KeyValuePair<ulong, MvvmExtCstPoolEventsOnePulse>[] ToKeyValuePairArray()
        {
            KeyValuePair<ulong, MvvmExtCstPoolEventsOnePulse>[] kvpArray = new KeyValuePair<ulong, MvvmExtCstPoolEventsOnePulse>[Values.Count];
            int kvpIndex = 0;
            foreach (MvvmExtCstPoolEventsOnePulse value in Values)
                kvpArray[kvpIndex++] = new KeyValuePair<ulong, MvvmExtCstPoolEventsOnePulse>(value.Data.ObjectInfo.BinKey, value);

            return kvpArray;
        }
        
        #region Properties
        /// <summary>
        /// Counts Data directly, which can differ from Values.Count until OnCollectionChange
        /// refreshes the snapshot.
        /// </summary>
        public int Count { get { return Data.Count; } }
        #endregion

        #region Header Properties
        public bool IsFixedSize { get { return Data.IsFixedSize; } }
        #endregion  

        #region Remove
        public bool Remove(ulong key)
        {
			return Data.Remove(key);
        }
        /// <summary>
        /// Passes item.Data, so a null item throws NullReferenceException.
        /// </summary>
        public bool Remove(MvvmExtCstPoolEventsOnePulse item)
        {
        	return Data.Remove(item.Data);
        }
        #endregion
        
        #region Move
        /// <summary>
        /// Move content from oldKey to newKey. OldKey content gets lost (no copy).
        /// </summary>
        public void Move(ulong oldKey, ulong newKey)
        {
        	// Per the summary, the content at oldKey is moved, not duplicated. Data performs the
        	// move.
        	Data.Move(oldKey, newKey);
        }
        #endregion

        #region Enumerator
        /// <summary>
        /// This is an iterator, so none of the body runs until the first MoveNext. EnumeratorGet is
        /// signalled then, and EnumeratorRelease runs in the finally block when iteration ends or
        /// the enumerator is disposed.
        /// </summary>
        public IEnumerator<MvvmExtCstPoolEventsOnePulse> GetEnumerator()
        {
        	this.Data.CheckParentCollection(CheckParentCmd.EnumeratorGet);
        	
        	// Requires Data.Keys to be an IList<ulong>. Otherwise keys is null and reading Count
        	// throws.
        	IList<ulong> keys = Data.Keys as IList<ulong>;
        	
        	// The count is taken once, so the loop visits positions 0 to count-1 of the key list
        	// as it stood at the start.
        	int count = keys.Count;
  			
  			try
  			{
  				for (int i=0; i<count; i++)
                {
                	MvvmCstPoolEventsOnePulse dataItem;
                	// Uses the locked lookup while inside the EnumeratorGet/EnumeratorRelease
                	// bracket. The item is dereferenced next without a null check.
                	Data.TryGetValueLocked(keys[i], out dataItem);
                	
                	if (dataItem.m_PartialExt == null)
        				dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
        			MvvmExtCstPoolEventsOnePulse value = dataItem.m_PartialExt as MvvmExtCstPoolEventsOnePulse;
                		
                  	yield return value;
                }
                
                keys = null; //Must be forced to null to reflect collection changes right away
                
            }
  			finally {this.Data.CheckParentCollection(CheckParentCmd.EnumeratorRelease);}          
        }

        /// <summary>
        /// Not an iterator, so the finally block releases as soon as the enumerator is returned.
        /// The Get/Release bracket covers only creating the enumerator, and iteration runs over the
        /// Values snapshot.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {         
            try
            {
                this.Data.CheckParentCollection(CheckParentCmd.EnumeratorGet);
                return Values.GetEnumerator();
            }
            finally {this.Data.CheckParentCollection(CheckParentCmd.EnumeratorRelease);}
        } 	 	   
        #endregion
        
        #region Custom from T object list
         
         #region Non Scriptable
         #endregion
         
         #region Scriptable
        /// <summary>Returns the first element of this DrcObsMap. Throws if map is empty.</summary>
         /// <returns>First element in the collection</returns>
         public MvvmExtCstPoolEventsOnePulse First()
         {
         	// The first element follows the order of Data.Keys as a list. An empty map throws
         	// InvalidOperationException.
         	IList<ulong> keys = Data.Keys as IList<ulong>;
         	if (keys.Count > 0)
         		return GetValue(keys[0]);
         	else
         		throw new InvalidOperationException("NoElements");
         }
         
         /// <summary>Returns the first element of this DrcObsMap. Returns null if map is empty.</summary>
         /// <returns>Null, if no elements, else the first element in the collection</returns>
         public MvvmExtCstPoolEventsOnePulse FirstOrDefault()
         {
         	// Same lookup as First, but returns null on an empty map.
         	IList<ulong> keys = Data.Keys as IList<ulong>;
         	if (keys.Count > 0)
         		return GetValue(keys[0]);
         	else
         		return null;
         }
         
         /// <summary>True if this functor returns any element</summary>
         public bool Any()
         {
         	// Based on Count, so it uses Data rather than the Values snapshot.
         	if (Count > 0)
         		return true;
         	else
         		return false;
         }
         #endregion
         
        #endregion     
        #region IList
        int IList.Add(object value)
        {
        	// The object is passed to Data's IList as it is, without unwrapping, unlike IndexOf
        	// and Remove below.
        	return (Data as IList).Add(value);
        }
        void IList.Clear()
        {
        	Data.Clear();
        }
        bool IList.Contains(object value)
        {
        	return Contains(value as MvvmExtCstPoolEventsOnePulse);
        }
        /// <summary>
        /// Non-wrapper values return -1. A wrapper is searched for by its raw item.
        /// </summary>
        int IList.IndexOf(object value)
        {
        	MvvmExtCstPoolEventsOnePulse item = value as MvvmExtCstPoolEventsOnePulse;
        	if (item == null)
        		return -1;
        
        	return (Data as IList).IndexOf(item.Data);
        }
        /// <summary>
        /// The value is passed to Data unchanged, like IList.Add.
        /// </summary>
        void IList.Insert(int index, object value)
        {
        	(Data as IList).Insert(index, value);
        }
        bool IList.IsFixedSize { get { return Data.IsFixedSize; } }
        bool IList.IsReadOnly { get { return Data.IsReadOnly; } }
        /// <summary>
        /// Values that are not wrappers are ignored silently. A wrapper is removed by its raw item.
        /// </summary>
        void IList.Remove(object value)
        {
        	MvvmExtCstPoolEventsOnePulse item = value as MvvmExtCstPoolEventsOnePulse;
        	if (item == null)
        		return;
        
        	(Data as IList).Remove(item.Data);
        }
        void IList.RemoveAt(int index)
        {
        	(Data as IList).RemoveAt(index);
        }
        /// <summary>
        /// Converts a position into a key with Data.KeyOfIndex, then uses the key indexer. Getting
        /// a position therefore returns the cached wrapper; setting one copies content, and
        /// non-wrapper values are ignored.
        /// </summary>
        object IList.this[int index]
        {
        	get
        	{
        		ulong key = Data.KeyOfIndex(index);
        		return this[key];
        	}
        	set
        	{
        		ulong key = Data.KeyOfIndex(index);
        		MvvmExtCstPoolEventsOnePulse item = value as MvvmExtCstPoolEventsOnePulse;
        		if (item != null)
        			this[key] = item;
        	}
        }
        #endregion

        #region ICollection
        /// <summary>
        /// Unlike the generic CopyTo, there is no early return for an empty map. The index must
        /// still fall inside the array, so an empty map copied into a zero-length array at index 0
        /// throws ArgumentOutOfRangeException because 0 &gt;= 0.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
    	{
    		if (array == null)
    			throw new ArgumentNullException("array", "MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: The supplied destination  array is a null reference.");
    		if (index < 0 || index >= array.Length)
    			throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
    		if (Values.Count > array.Length - index)
    			throw new ArgumentException(string.Format("MvvmExtCstPoolEventsOnePulseObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
    		
    		int item = index;
    		foreach (MvvmExtCstPoolEventsOnePulse value in Values)
    			array.SetValue(value, item++);
     	}

        int ICollection.Count { get { return Data.Count; } }
        /// <summary>
        /// Reports the collection as not synchronized and offers this wrapper as the lock object.
        /// No locking is done here.
        /// </summary>
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        #endregion
        
    	//Code common to all ExtDataWrappers started.
    //----------------------------------------------------------------------------------
    	/// <summary>
    	/// Occurs after this data object was saved.
    	/// </summary>
    	private void SaveExt()
    	{
    	}
    	/// <summary>
    	/// Occurs after this data object was canceled (e.g. with DataWrapper.Cancel(true)).
    	/// </summary>
    	private void CancelExt()
    	{
    	}
    	/// <summary>
    	/// Occurs after this data object was cleared.
    	/// </summary>
    	private void ClearExt()
    	{
    	}
    	/// <summary>
    	/// Occurs after the content of this data object was copied to an another data object
    	/// of the same type. You can use it e.g. to copy extended information created over it.
    	/// </summary>
    	/// <param name="destination">Object to which the data was copied.</param>
    	private void CopyToExt(MvvmExtCstPoolEventsOnePulseObsMapBin destination)
    	{
    	}

    
        
        #region IMvvmPartialExtInterface    
        /// <summary>
        /// Force-saves this instance's wrappers first, then all shared wrappers, then runs SaveExt.
        /// Because the shared dictionary is static, every instance's OnSave saves every shared
        /// wrapper.
        /// </summary>
        public void OnSave()
        {
        	if (m_CustomsDW != null)
        		foreach(DrcBaseDataWrapper customDW in this.m_CustomsDW)
        			customDW.Save(DrcCommitFlags.ForceSave);
        	if (m_SharedCustomsDW != null)
        		foreach(DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
        			customDW.Save(DrcCommitFlags.ForceSave);
        			
        	this.SaveExt();
        }
        /// <summary>
        /// Empty hooks kept to satisfy IMvvmPartialExtInterface.
        /// </summary>
        public void OnSaved()
        {}
        
        public void OnCommit()
        {}

        /// <summary>
        /// Cancels custom wrappers with Cancel(true), in the same order as OnSave: instance
        /// wrappers, then shared ones. CancelExt runs last.
        /// </summary>
        public void OnCancel()
        {
        	if (m_CustomsDW != null)
        		foreach(DrcBaseDataWrapper customDW in this.m_CustomsDW)
        			customDW.Cancel(true);
        	if (m_SharedCustomsDW != null)
        		foreach(DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
        			customDW.Cancel(true);
        			
        	this.CancelExt();
        }

        /// <summary>
        /// Clears instance wrappers, then shared ones, then runs ClearExt. The shared values are
        /// cleared for every instance.
        /// </summary>
        public void OnClear()
        {
        	if (m_CustomsDW != null)
        		foreach (DrcBaseDataWrapper customDW in this.m_CustomsDW)
        			customDW.Clear();
        	if (m_SharedCustomsDW != null)
        		foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
        			customDW.Clear();
        			
        	this.ClearExt();
        }
        /// <summary>
        /// Only applies when dest is the same class. Instance wrappers are copied pairwise by
        /// index, and only if both lists exist with equal counts; otherwise they are skipped
        /// silently. Shared wrappers are not copied because both sides already hold the same static
        /// dictionary. CopyToExt runs whenever the type matches.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
        	MvvmExtCstPoolEventsOnePulseObsMapBin destExt = dest as MvvmExtCstPoolEventsOnePulseObsMapBin;
        	
        	if (destExt != null)
        	{
        		if (m_CustomsDW != null && destExt.m_CustomsDW != null && m_CustomsDW.Count == destExt.m_CustomsDW.Count)
        		{
        			for (int i = 0; i < this.m_CustomsDW.Count; i++)
        				this.m_CustomsDW[i].CopyTo(destExt.m_CustomsDW[i]);
        		}
        		this.CopyToExt(destExt);
        	}
        }
    	#region INotifyCollectionChanged
    	public event NotifyCollectionChangedEventHandler CollectionChanged;
    	/// <summary>
    	/// Does nothing when no one has subscribed. Otherwise it swaps each raw item in the
    	/// arguments for its wrapper, creating the wrapper if needed, and raises new arguments with
    	/// the same action and indices. Example: an Add of one raw item at index 4 is raised as an
    	/// Add of its wrapper at index 4. An item that is not MvvmCstPoolEventsOnePulse becomes
    	/// null and throws when dereferenced.
    	/// </summary>
    	public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
    	{    		
    		if (CollectionChanged != null)
    		{
    			ArrayList list;
    			switch (args.Action)
    			{
	                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
	                	// Items are copied into a new ArrayList so the incoming arguments are left
	                	// unchanged while entries are replaced.
	                	list = new ArrayList(args.NewItems);
	                	for (int i=0; i<list.Count; i++)
	                	{
	                		MvvmCstPoolEventsOnePulse dataItem = list[i] as MvvmCstPoolEventsOnePulse;
	                		if (dataItem.m_PartialExt == null)
	                			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
	                		    			
	                		list[i] = dataItem.m_PartialExt;
	                	}
	                	
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs (args.Action, list, args.NewStartingIndex));
		                break;
		                
	                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
	                	list = new ArrayList(args.OldItems);
	                	for (int i=0; i<list.Count; i++)
	                	{
	                		MvvmCstPoolEventsOnePulse dataItem = list[i] as MvvmCstPoolEventsOnePulse;
	                		if (dataItem.m_PartialExt == null)
	                			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);

	                		list[i] = dataItem.m_PartialExt;
	                	}
	                	CollectionChanged(this, new NotifyCollectionChangedEventArgs (args.Action, list, args.OldStartingIndex));
		                break;
	                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
	                	// Replace needs both lists converted: new items into list, old items into
	                	// list2. The event uses NewStartingIndex.
	                	ArrayList list2;
	                	list = new ArrayList(args.NewItems);
	                	for (int i=0; i<list.Count; i++)
	                	{
	                		MvvmCstPoolEventsOnePulse dataItem = list[i] as MvvmCstPoolEventsOnePulse;
	                		if (dataItem.m_PartialExt == null)
	                			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
	                		    			
	                		list[i] = dataItem.m_PartialExt;
	                	}
	                	
	                	list2 = new ArrayList(args.OldItems);
		                for (int i=0; i<list2.Count; i++)
	                	{
	                		MvvmCstPoolEventsOnePulse dataItem = list2[i] as MvvmCstPoolEventsOnePulse;
	                		if (dataItem.m_PartialExt == null)
	                			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);

	                		list2[i] = dataItem.m_PartialExt;
	                	}
	                	CollectionChanged(this, new NotifyCollectionChangedEventArgs (args.Action, list, list2, args.NewStartingIndex));
	                	break;
                	case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                		// Move converts NewItems only and passes both the new and the old starting
                		// index.
                		list = new ArrayList(args.NewItems);
	                	for (int i=0; i<list.Count; i++)
	                	{
	                		MvvmCstPoolEventsOnePulse dataItem = list[i] as MvvmCstPoolEventsOnePulse;
	                		if (dataItem.m_PartialExt == null)
	                			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
	                		    			
	                		list[i] = dataItem.m_PartialExt;
	                	}
	                	
		                CollectionChanged(this, new NotifyCollectionChangedEventArgs (args.Action, list, args.NewStartingIndex, args.OldStartingIndex));
		                break;
	                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
		                // Reset carries no items, so the arguments are forwarded as they are.
		                CollectionChanged(this, args);
		                break;
		            default:
		            	break;
    			}
    		}
    	}       	
    	#endregion

    	#region INotifyPropertyChanged 	
    	public event PropertyChangedEventHandler PropertyChanged;
    	public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
    	{
        	// Raised with this wrapper as sender, not Data.
        	if (this.PropertyChanged != null)
        	{
        		this.PropertyChanged(this, args);
        	}
    	}
    	/// <summary>
    	/// Lets callers skip building PropertyChangedEventArgs when no one is listening.
    	/// </summary>
    	public bool NeedsNotifyPropertyChange { get { return this.PropertyChanged != null; } }
    	#endregion
		/// <summary>
    	/// Occurs when the collection has changed and m_Values is not null (m_Values=values obtained from the ReadOnlyCollection).
    	/// This allows resynchronization of the m_Values data if requested.
    	/// </summary>
    	public void OnCollectionChange()
    	{
    		// Does nothing until Values has been read once. After that it rebuilds the snapshot in
    		// Data.Values order and attaches wrappers to any items that lack one.
    		if (m_Values != null)
    		{
    			ICollection<MvvmCstPoolEventsOnePulse> dataValues = this.Data.Values;
    			m_Values.Clear();
    			foreach (MvvmCstPoolEventsOnePulse value in dataValues)
    			{
    				if (value.m_PartialExt == null)
		        			value.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(value, this);
    				m_Values.Add(value.m_PartialExt as MvvmExtCstPoolEventsOnePulse);
    			}
    		}
    	}
    	/// <summary>
    	/// Occurs when an item is added to the collection and a custom partial container has been created for this data object.
    	/// Example of use: set default values.
    	/// </summary>
    	/// <param name="objectInfo">ObjectInfo associated with the key.</param>
    	public void OnCreateItem(IMvvmObjectInfo objectInfo)
    	{
    		// Looks up the new item by objectInfo.BinKey and attaches its wrapper immediately
    		// rather than on first access.
    		MvvmCstPoolEventsOnePulse dataItem = this.Data[objectInfo.BinKey];
    		if (dataItem.m_PartialExt == null)
    			dataItem.m_PartialExt = new MvvmExtCstPoolEventsOnePulse(dataItem, this);
    	}
    	/// <summary>
    	/// Version of the Ext layer.
    	/// </summary>
        public int ExtVersion { get { return 5; } }
    #endregion
    #region IDrcEditableObject
    	public void Cancel(bool useLocalValue = true)
    	{
    		// This method and the IDrcEditableObject members below pass straight to Data, so
    		// flags, state and persistence all belong to the underlying map.
    		this.Data.Cancel(useLocalValue);
    	}
    	public bool IsDirty  { get { return this.Data.IsDirty; } set { this.Data.IsDirty = value; } }
    	public bool IsDrcNotificationActive  { get { return this.Data.IsDrcNotificationActive; } set { this.Data.IsDrcNotificationActive = value; } }
    	public string MemberName  { get { return this.Data.MemberName; } }
    	public bool IsLocal { get { return this.Data.IsLocal; } }
    	public bool IsMvvmNotificationActive  { get { return this.Data.IsMvvmNotificationActive; } set { this.Data.IsMvvmNotificationActive = value; } }
    	public bool IsNotValidIfMaxVal  { get { return this.Data.IsNotValidIfMaxVal; } set { this.Data.IsNotValidIfMaxVal = value; } }
    	public bool IsNotValidIfMinVal  { get { return this.Data.IsNotValidIfMinVal; } set { this.Data.IsNotValidIfMinVal = value; } }
    	public bool IsReadOnly { get { return this.Data.IsReadOnly; } set { this.Data.IsReadOnly = value; } }	
    	public void Parse(string s, StPrecision stTimePrecision = StPrecision.Millis)
    	{
    		this.Data.Parse(s, stTimePrecision);
    	}
    	public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommit)
    	{
    		this.Data.Save(autoCommit);
    	}
    	public void SaveAsXml(string csFullPath)
    	{
    		this.Data.SaveAsXml(csFullPath);
    	}
    	public void Commit(DrcCommitFlags flags = DrcCommitFlags.CommitLocally)
    	{
    		this.Data.Commit(flags);
    	}
    	public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
    	{
    		this.Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
    	}
    	
    	public string ToString(string format, System.IFormatProvider formatProvider)
    	{
    		return this.Data.ToString(format, formatProvider);
    	}
    	
    	public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Millis)
    	{
    		return this.Data.TryParse(s, stTimePrecision);
    	}
    	
    	/// <summary>
    	/// Copies only the map content through Data. The custom wrappers are copied by OnCopyTo,
    	/// not here.
    	/// </summary>
    	public void CopyTo(MvvmExtCstPoolEventsOnePulseObsMapBin destination)
    	{
    		this.Data.CopyTo(destination.Data);
    	}
    	public void Clear()
    	{
    		this.Data.Clear();
    	}
    	public void ResetData()
    	{
    		this.Data.ResetData();
    	}
    	public void ResetUI()
    	{
    		this.Data.ResetUI();
    	}
    	public ADrcContext DataContext
    	{
    		get { return this.Data.DataContext; }
    		set { this.Data.DataContext = value; }
    	}
   		public void Dispose()
   		{
			// Disposes the underlying map. OnRemove and OnDispose below are empty hooks.
			this.Data.Dispose();
   		}
   		public void OnRemove()
   		{
   		}
   		public void OnDispose()
   		{
   		}
   #endregion
   #region Generated method
   		/// <summary>creates a new pulse at the end of the collection (factory method)</summary>
        public MvvmExtCstPoolEventsOnePulse CreateNewPulse()
        {
        	// The new key comes from the wrapper type's static CreateNewKey as a uint and is
        	// widened to ulong for the lookup. The pulse is then fetched through the key indexer,
        	// and its SeqID is set to that same key so the stored sequence ID matches the map key.
        	uint newKey = MvvmExtCstPoolEventsOnePulse.CreateNewKey;
        	MvvmExtCstPoolEventsOnePulse pulse = this[newKey];
        	pulse.SeqID.Value = newKey;
        	
        	return pulse;
        }
        #endregion
    }
}
