/*
 * Presents a UInt64-keyed map of MvvmCstRound objects as a bindable collection of MvvmExtCstRound
 * extension objects. Each lookup and enumeration path attaches one MvvmExtCstRound to an item's
 * m_PartialExt the first time the item is reached and reuses it afterwards, so callers, views and
 * notifications all see the same wrapper per item. Mutations, copies, save, cancel and editing
 * state are forwarded to the wrapped Data map. The OnSave, OnCancel, OnClear and OnCopyTo hooks
 * extend those operations to custom data wrappers registered through AddCustomDW, either per
 * instance or in a static dictionary shared by every instance. Change events from the underlying
 * map are raised again with the items replaced by their wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
#pragma warning disable CS0414
#pragma warning disable CS0219
#pragma warning disable CS0162
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.DataDirectAcces;



namespace DradeZa.Drc.Data.QuantumAQ
{
// DRC Data Type MvvmCstRoundObsMap: ObsMap(UINT64, Id2sObject)



public sealed class MvvmExtCstRoundObsMapBin: IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstRound>,IEnumerable<MvvmExtCstRound>, IEnumerable, IMvvmPartialMap<UInt64, MvvmExtCstRound>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
{
	
	/// <summary>
	/// Custom wrappers owned by this instance, created on the first AddCustomDW call without a
	/// static key. OnCopyTo pairs them by position, so the order in which they are added matters.
	/// </summary>
	private List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> m_CustomsDW;
	/// <summary>
	/// Static, so one dictionary is shared by every instance of this class. A wrapper registered
	/// under a key is saved, cancelled and cleared by each instance's hooks.
	/// </summary>
	static ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper> m_SharedCustomsDW;	

	/// <summary>
	/// The underlying map that holds the real items and does the storage, change tracking and
	/// persistence work. Nearly every member here forwards to it.
	/// </summary>
	public DrcMvvmObsMap <UInt64, Id2sCstRound , MvvmCstRound> Data { get; private set; }

	public object Parent { get; private set; }

	/// <summary>
	/// Exposes the typed map as object for callers that only know the interface. The cross-map
	/// CopyTo overloads read it back through dynamic.
	/// </summary>
	object IMvvmPartialMap<UInt64, MvvmExtCstRound>.Data
	{
		get
		{
			return this.Data;
		}
	}

	/// <summary>
	/// Without a static key, a new wrapper is always created and kept in m_CustomsDW. With a key,
	/// the first caller creates and stores the wrapper, and later callers get that same instance:
	/// their initialValue and defaultValue are ignored. The cast throws InvalidCastException if a
	/// later call uses a different FieldT for the same key.
	/// </summary>
	internal CustomDataWrapper <FieldT> AddCustomDW <FieldT> (FieldT initialValue= default(FieldT) , FieldT defaultValue= default(FieldT), string staticKey= null)
	{
		CustomDataWrapper <FieldT> customDW;
		if (staticKey == null)
		{
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>();
			}

			customDW = new CustomDataWrapper <FieldT>(initialValue, defaultValue);
			m_CustomsDW.Add(customDW);
		}
		else
		{
			if (m_SharedCustomsDW == null)
			{
				m_SharedCustomsDW = new ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>();
			}

			DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper existingCustomDW;
			if (m_SharedCustomsDW.TryGetValue(staticKey, out existingCustomDW) == false)
			{
				customDW = new CustomDataWrapper <FieldT>(initialValue, defaultValue);
				m_SharedCustomsDW.TryAdd(staticKey, customDW);
			}
			else
			{
				customDW = (CustomDataWrapper <FieldT>)existingCustomDW;
			}
		}
		return customDW;
	}

	/// <summary>
	/// Same registration rules as the overload above. The new wrapper is built around
	/// linkedEnumStorage instead of an initial value.
	/// </summary>
	internal CustomDataWrapper <FieldT> AddCustomDW <FieldT> (DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper linkedEnumStorage , FieldT defaultValue= default(FieldT), string staticKey= null)
	{
		CustomDataWrapper <FieldT> customDW;
		if (staticKey == null)
		{
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>();
			}

			customDW = new CustomDataWrapper <FieldT>(linkedEnumStorage, defaultValue);
			m_CustomsDW.Add(customDW);
		}
		else
		{
			if (m_SharedCustomsDW == null)
			{
				m_SharedCustomsDW = new ConcurrentDictionary<string, DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper>();
			}

			DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper existingCustomDW;

			if (m_SharedCustomsDW.TryGetValue(staticKey, out existingCustomDW) == false)
			{
				customDW = new CustomDataWrapper <FieldT>(linkedEnumStorage, defaultValue);
				m_SharedCustomsDW.TryAdd(staticKey, customDW);
			}
			else
			{
				customDW = (CustomDataWrapper <FieldT>)existingCustomDW;
			}
		}
		return customDW;
	}

	
	/// <summary>
	/// Not reachable from outside the class. Instances are built through the internal constructor
	/// so that Data is set.
	/// </summary>
	private MvvmExtCstRoundObsMapBin() {}


    internal MvvmExtCstRoundObsMapBin(DrcMvvmObsMap <UInt64, Id2sCstRound , MvvmCstRound> data, object parent)
	{
		Data = data;
		Parent = parent;	
	}

	/// <summary>
	/// The view is given this map rather than Data, so it works with MvvmExtCstRound wrappers
	/// rather than the raw items.
	/// </summary>
	public DrcObsViewCol <MvvmExtCstRound> CreateView()
	{
		return new DrcObsViewCol <MvvmExtCstRound>(this);
	}

	new public MvvmExtCstRound this[UInt64 key]
	{
		// Reads the item from Data, then creates its wrapper on first access. Repeated reads of
		// the same key return the same MvvmExtCstRound object.
		get
		{
			MvvmCstRound mvvmValue = Data[key];
			if (mvvmValue.m_PartialExt == null)
			{
				mvvmValue.m_PartialExt = new MvvmExtCstRound(mvvmValue, this);
			}
			return mvvmValue.m_PartialExt as MvvmExtCstRound;
		}
        set
        {
            // Assignment copies the contents of value into the item stored at key. The object in
            // the map is not replaced.
            CopyTo(value ,key);
        }
	}

	new public MvvmExtCstRound CreateItem(UInt64 key)
	{
		// The item is created by Data, and its wrapper is attached at once so the caller gets an
		// extension object.
		MvvmCstRound mvvmValue = Data.CreateItem(key);
		if (mvvmValue.m_PartialExt == null)
		{
			mvvmValue.m_PartialExt = new MvvmExtCstRound(mvvmValue, this);
		}
		return mvvmValue.m_PartialExt as MvvmExtCstRound;
	}

    new public MvvmExtCstRound CreateItem(AutoKeyGenType keyType = AutoKeyGenType.Random)
    {
        MvvmCstRound mvvmValue = Data.CreateItem(keyType);
        if (mvvmValue.m_PartialExt == null)
        {
            mvvmValue.m_PartialExt = new MvvmExtCstRound(mvvmValue, this);
        }
        return mvvmValue.m_PartialExt as MvvmExtCstRound;
    }

	new public bool TryGetValue(UInt64 key, out MvvmExtCstRound valueFoundResult)
	{
		MvvmCstRound mvvmValue;
		// Data's own result is returned unchanged. If the key exists but holds null, the method
		// returns true with a null out value. If the key is missing, it returns false with null.
		bool valueFound = Data.TryGetValue(key, out mvvmValue);
		valueFoundResult = null;
		if (valueFound && mvvmValue != null)
		{
			if (mvvmValue.m_PartialExt == null)
			{
				mvvmValue.m_PartialExt = new MvvmExtCstRound(mvvmValue, this);
			}
			valueFoundResult = mvvmValue.m_PartialExt as MvvmExtCstRound;
		}
		return valueFound;
	}

	/// <summary>
	/// Returns null for a missing key instead of throwing.
	/// </summary>
	new public MvvmExtCstRound GetValue(UInt64 key)
	{
		MvvmExtCstRound outValue;
		TryGetValue(key, out outValue);
		return outValue;
	}

	new public bool TryGetKey(MvvmExtCstRound item, out UInt64 keyFoundResult)
	{
		// Looks the key up by the underlying item. A null item throws NullReferenceException when
		// item.Data is read.
		return Data.TryGetKey(item.Data, out keyFoundResult);
	}

	new public UInt64 GetKey(MvvmExtCstRound item)
	{
		return Data.GetKey(item.Data);
	}

	/// <summary>
	/// Returns Data's key collection itself, so it reflects later changes to the map.
	/// </summary>
	new public ICollection<UInt64> Keys
	{
		get
		{
			return Data.Keys;
		}
	}

	/// <summary>
	/// Cached wrapper list behind Values, built on first read. OnCollectionChange refills it when
	/// it is called.
	/// </summary>
	List<MvvmExtCstRound> m_Values;
	public new ReadOnlyCollection<MvvmExtCstRound> Values
	{
		get
		{
			if (m_Values == null)
			{
				// Creating the list before calling OnCollectionChange is needed, because that
				// method only refills an existing list.
				m_Values = new List<MvvmExtCstRound>(Data.Count);
				OnCollectionChange();
			}
			return m_Values.AsReadOnly();
		}
	}

	new public void Add(MvvmExtCstRound item)
	{
		// A bare value carries no key, so the key-less ICollection Add is rejected.
		throw new System.NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
	}

	new public void Add(UInt64 key, MvvmExtCstRound value)
	{
		// Stores the underlying item, not the wrapper.
		Data.Add(key, value.Data);
	}
	
	new public void Add(KeyValuePair<UInt64, MvvmExtCstRound> item)
	{
		Data.Add(new KeyValuePair <UInt64, MvvmCstRound> (item.Key, item.Value.Data));
	}

	new public bool Contains(MvvmExtCstRound item)
	{
		// The type test makes a null item return false without touching Data.
		return (item is MvvmExtCstRound) && Data.Contains(item.Data);
	}

	public new bool Contains(object item)
	{
		// Objects of any other type become null through the as cast and so return false.
		return Contains(item as MvvmExtCstRound);
	}

	new public bool ContainsKey(UInt64 key)
	{
		return Data.ContainsKey(key);
	}

	new public void CopyTo(MvvmExtCstRound[] array, int arrayIndex)
	{
		if (array == null)
		{
			throw new System.ArgumentNullException("array", "MvvmExtCstRoundObsMapBin.CopyTo: The supplied destination  array is a null reference.");
		}
		
		// An empty map returns before arrayIndex is checked, so even an out-of-range index is
		// accepted when there is nothing to copy.
		if (Values.Count == 0)
		{
			return; // nothing to copy
		}
		
		if (arrayIndex < 0 || arrayIndex >= array.Length)
		{
			throw new System.ArgumentOutOfRangeException("array", String.Format("MvvmExtCstRoundObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
		}
		
		// For example, an array of length 5 with arrayIndex 3 has room for 2 items, so copying 3
		// values throws ArgumentException.
		if (Values.Count > (array.Length - arrayIndex))
		{
			throw new System.ArgumentException(String.Format("MvvmExtCstRoundObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
		}

        int index = arrayIndex;
        
        foreach (MvvmExtCstRound value in Values)
        {
            array[index++] = value;
        }
	}

    new public void CopyTo(UInt64 srcKey, UInt64 dstKey)
    {
        MvvmExtCstRound dummy;  
        // Both lookups make sure the source and destination items have their wrappers attached
        // before Data performs the copy.
        TryGetValue(srcKey, out dummy);           // to enforce "after copy fire" if any: even in srcKey = dstKey case
        dummy = this[dstKey];

        Data.CopyTo(srcKey, dstKey);
    }

    new public void CopyTo(MvvmExtCstRound srcVal, UInt64 dstKey)
    {
        {
            // Reading the destination through the indexer attaches its wrapper before the copy.
            MvvmExtCstRound dummy = this[dstKey]; 
        }

        Data.CopyTo(srcVal.Data, dstKey);
    }

    new public void CopyTo(MvvmExtCstRound srcVal, MvvmExtCstRound dstVal)
    {
        Data.CopyTo(srcVal.Data, dstVal.Data);
    }
    
    new public void CopyTo(UInt64 srcKey, IMvvmPartialMap <UInt64, MvvmExtCstRound> dstMap, UInt64 dstKey)
    {
        MvvmExtCstRound dummy;
        TryGetValue(srcKey, out dummy);     // to enforce "after copy fire" if any: even in srcKey = dstKey case
        dummy = dstMap[dstKey];

        // dstMap.Data is typed as object on the interface, so dynamic picks the matching
        // Data.CopyTo overload at run time from the destination map's actual type.
        Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
    }

    new public void CopyTo(MvvmExtCstRound srcVal, IMvvmPartialMap <UInt64, MvvmExtCstRound> dstMap, UInt64 dstKey)
    {
        {
            dynamic dstVal = dstMap[dstKey];    // to enforce "after copy fire" if any: even in srcVal = dstVal case
        }
        Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
    }

    new public void CopyTo(MvvmExtCstRound srcVal, IMvvmPartialMap <UInt64, MvvmExtCstRound> dstMap, MvvmExtCstRound dstVal)
    {
        Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
    }

    /// <summary>
    /// Copies the whole contents of this map into the destination map, resolved at run time through
    /// dynamic.
    /// </summary>
    new public void CopyTo(IMvvmPartialMap <UInt64, MvvmExtCstRound> destination)
    {
        Data.CopyTo((dynamic)destination.Data);
    }

	new public MvvmExtCstRound[] ToValueArray()
	{
		// Reading Values builds or reuses the cached wrapper list, so the array follows that
		// list's order.
		MvvmExtCstRound[] array = new MvvmExtCstRound[Values.Count];
		
		int index = 0;
		
		foreach (MvvmExtCstRound value in Values)
		{
			array[index++] = value;
		}
		
		return array;
	}

	new public KeyValuePair<UInt64, MvvmExtCstRound>[] ToKeyValuePairArray()
	{
		KeyValuePair<UInt64, MvvmExtCstRound>[] array = new KeyValuePair<UInt64, MvvmExtCstRound>[Values.Count];

		int index = 0;

		foreach (MvvmExtCstRound value in Values)
		{
			// Each key is read from the item's own object info rather than from the Keys
			// collection.
			array[index++] = new KeyValuePair<UInt64, MvvmExtCstRound>(value.Data.ObjectInfo.BinKey, value);
		}

		return array;
	}

	new public int Count
	{
		get
		{
			return Data.Count;
		}
	}

	new public bool IsFixedSize
	{
		get
		{
			return Data.IsFixedSize;
		}
	}

	new public bool Remove(UInt64 key)
	{	
		return Data.Remove(key);
	}
	
	new public bool Remove(MvvmExtCstRound item)
	{
		return Data.Remove(item.Data);
	}
	
	new public void Move(UInt64 oldKey, UInt64 newKey)
	{
		Data.Move(oldKey,newKey);
	}


    /// <summary>
    /// As an iterator, the try block first runs on the first MoveNext. The finally block runs when
    /// enumeration ends or the enumerator is disposed, which pairs BeginForeach with EndForeach.
    /// The count is read once, and Data.Keys must be an IList or keys is null.
    /// </summary>
    new public IEnumerator<MvvmExtCstRound> GetEnumerator()
    {
		try
        {
			Data.CheckParentCollection(CheckParentCmd.BeginForeach);

			IList<UInt64> keys = Data.Keys as IList<UInt64>;
			Int32 count = keys.Count;
			MvvmCstRound mvvmValue;
			MvvmExtCstRound enumerationExt;

			for (Int32 index = 0; index < count; index++)
			{
				// Each item is read through the locked lookup, and its wrapper is created on first
				// access just as in the indexer.
				Data.TryGetValueLocked(keys[index], out mvvmValue);

				if (mvvmValue.m_PartialExt == null)
				{
					mvvmValue.m_PartialExt = new MvvmExtCstRound(mvvmValue, this);
				}

				enumerationExt = mvvmValue.m_PartialExt as MvvmExtCstRound;
				yield return enumerationExt;
			}
        }
        finally
        {
            Data.CheckParentCollection(CheckParentCmd.EndForeach);
        }   
    }
	
	/// <summary>
	/// Not an iterator, so BeginForeach and EndForeach both run before the caller moves the
	/// returned enumerator. That enumerator walks the cached Values list.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
    {
		try
        {
			Data.CheckParentCollection(CheckParentCmd.BeginForeach);

			return Values.GetEnumerator();
        }
        finally
        {
            Data.CheckParentCollection(CheckParentCmd.EndForeach);
        }   
    }


	new public MvvmExtCstRound First()
	{
		// "First" means the first key in Data's key order. The value then goes through GetValue,
		// so it comes back wrapped.
		IList<UInt64> keys = Data.Keys as IList<UInt64>;
			
		if (keys.Count > 0)
		{
			return GetValue(keys[0]);
		}	
		else
		{
			throw new System.InvalidOperationException("NoElements");
		}
	}
	
	new public MvvmExtCstRound FirstOrDefault()
	{
		IList<UInt64> keys = Data.Keys as IList<UInt64>;
		
		if (keys.Count > 0)
		{
			return GetValue(keys[0]);
		}	
		else
		{
			return null;
		}
	}

	new public bool Any()
	{
		if (Count > 0)
		{
			return true;
		}
		return false;
	}

    int IList.Add(object value)
    {
        // The value is handed to Data as is, without unwrapping.
        return ((IList)Data).Add(value);
    }

    void IList.Clear()
    {
        Data.Clear();
    }

    bool IList.Contains(object value)
    {
        return Contains(value as MvvmExtCstRound);
    }

    int IList.IndexOf(object value)
    {
        // Values that are not wrappers give -1. Wrappers are looked up by their underlying item.
        MvvmExtCstRound item = value as MvvmExtCstRound;

        if (item == null)
        {
            return -1;
        }

        return ((IList)Data).IndexOf(item.Data);
    }

    void IList.Insert(int index, object value)
    {
        ((IList)Data).Insert(index, value);
    }

    bool IList.IsFixedSize
    {
        get { return Data.IsFixedSize; }
    }

    bool IList.IsReadOnly
    {
        get { return Data.IsReadOnly; }
    }

    void IList.Remove(object value)
    {
        // Values that are not wrappers are ignored without raising an error.
        MvvmExtCstRound item = value as MvvmExtCstRound;

        if (item == null)
        {
            return;
        }

        ((IList)Data).Remove(item.Data);
    }

    void IList.RemoveAt(int index)
    {
        ((IList)Data).RemoveAt(index);
    }

    object IList.this[int index]
    {
        get
        {
            // Converts the list position to a key through Data, then reads through the map indexer
            // so the result is a wrapper.
            UInt64 key = Data.KeyOfIndex(index);
            return this[key];
        }
        set
        {
            UInt64 key = Data.KeyOfIndex(index);
            // Values that are not wrappers are dropped without raising an error. A wrapper is
            // copied into the item at that position by the map indexer's setter.
            MvvmExtCstRound item = value as MvvmExtCstRound;

            if (item == null)
            {
                return;
            }

            this[key] = item;
        }
    }

    /// <summary>
    /// Same checks and order as the typed CopyTo. Array.SetValue throws if the array's element type
    /// cannot hold MvvmExtCstRound.
    /// </summary>
    void ICollection.CopyTo(Array array, int index)
    {
        if (array == null)
        {
            throw new System.ArgumentNullException("array", "MvvmExtCstRoundObsMapBin.CopyTo: The supplied destination  array is a null reference.");
        }

        if (Values.Count == 0)
        {
            return; // nothing to copy
        }

        if (index < 0 || index >= array.Length)
        {
            throw new System.ArgumentOutOfRangeException("array", String.Format("MvvmExtCstRoundObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
        }

        if (Values.Count > (array.Length - index))
        {
            throw new System.ArgumentException(String.Format("MvvmExtCstRoundObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
        }
        int arrayIndex = index;
        foreach (MvvmExtCstRound value in Values)
        {
            array.SetValue(value, arrayIndex++);
        }
    }

    int ICollection.Count
    {
        get { return this.Count; }
    }

    bool ICollection.IsSynchronized
    {
        // Reports false, and SyncRoot returns the map itself.
        get { return false; }
    }

    object ICollection.SyncRoot
    {
        get { return this; }
    }






	#region IMvvmPartialExtInterface Members


	public void OnSave()
	{

		if (m_CustomsDW != null)
		{
			foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
			{
				// Per-instance wrappers are saved first, then every shared wrapper. Any instance's
				// OnSave therefore also saves wrappers registered by other instances.
				customDW.Save(DrcCommitFlags.MinValue);
			}
		}

		if (m_SharedCustomsDW != null)
		{
			foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
			{
				customDW.Save(DrcCommitFlags.MinValue);
			}
		}
	}





	public void OnSaved()
	{
	}

	public void OnCommit()
	{
	}

	public void OnCancel()
	{
		// Cancels both sets of wrappers in the same order as OnSave.
		if (m_CustomsDW != null)
		{
			foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
			{
				customDW.Cancel(true);
			}
		}

		if (m_SharedCustomsDW != null)
		{
			foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
			{
				customDW.Cancel(true);
			}
		}
	}

    public void OnClear()
    {
        // Clears the per-instance wrappers, then the shared ones.
        if (m_CustomsDW != null)
        {
            foreach (DrcBaseDataWrapper customDW in m_CustomsDW)
            {
                customDW.Clear(); 
            }
        }

        if (m_SharedCustomsDW != null)
        {
            foreach (DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values)
            {
                customDW.Clear(); 
            }
        }
    }

    public void OnCopyTo(IMvvmPartialExtInterface dest)
    {
        // Only per-instance wrappers are copied, pairwise by index, and only when both maps hold
        // the same number. Otherwise nothing is copied. Shared wrappers need no copy because both
        // maps use the same static dictionary.
        MvvmExtCstRoundObsMapBin mapDest = dest as MvvmExtCstRoundObsMapBin ;

        if (mapDest != null)
        {
            if (this.m_CustomsDW != null)
            {
                if (mapDest.m_CustomsDW != null)
                {
                    if (this.m_CustomsDW.Count == mapDest.m_CustomsDW.Count)
                    {
                        for (Int32 ind = 0; ind < this.m_CustomsDW.Count; ind++)
                        {
                            this.m_CustomsDW[ind].CopyTo(mapDest.m_CustomsDW[ind]);
                        }
                    }
                }
            }
        }
    }


    public void OnRemove()
    {
        // Ok there is nothing to do here
    }

	public void OnDispose()
	{
	}

	#endregion

	#region INotifyCollectionChanged Members


	public event NotifyCollectionChangedEventHandler CollectionChanged;
 
	public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
	{
		// With no subscribers, the underlying event is dropped before any wrappers are created.
		if (CollectionChanged != null)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
                    {
                        // The items go into a new ArrayList so the replacement by wrappers does
                        // not change the incoming args. Each raw MvvmCstRound is swapped for its
                        // wrapper, which is created if missing.
                        ArrayList items = new ArrayList(args.NewItems);

                        for (int ind = 0; ind < items.Count; ind++)
                        {
                            MvvmCstRound mvvm = items[ind] as MvvmCstRound;
                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstRound(mvvm, this);
                            }
                            items[ind] = mvvm.m_PartialExt;
                        }

                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, items, args.NewStartingIndex));
                    }
					break;
				case NotifyCollectionChangedAction.Move:
                    {
                        ArrayList items = new ArrayList(args.NewItems);

                        for (int ind = 0; ind < items.Count; ind++)
                        {
                            MvvmCstRound mvvm = items[ind] as MvvmCstRound;
                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstRound(mvvm, this);
                            }
                            items[ind] = mvvm.m_PartialExt;
                        }

						// Move keeps both the new and old starting indexes, with the moved items
						// given as wrappers.
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, items, args.NewStartingIndex, args.OldStartingIndex));
                    }
					break;
				case NotifyCollectionChangedAction.Remove:
                    {
                        // Removed items come from OldItems and are reported at the old starting
                        // index.
                        ArrayList items = new ArrayList(args.OldItems);

                        for (int ind = 0; ind < items.Count; ind++)
                        {
                            MvvmCstRound mvvm = items[ind] as MvvmCstRound;
                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstRound(mvvm, this);
                            }
                            items[ind] = mvvm.m_PartialExt;
                        }
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, items, args.OldStartingIndex));
                    }
					break;
				case NotifyCollectionChangedAction.Replace:
                    {
                        // Replace converts both the new and the old item lists, so subscribers
                        // receive wrappers on both sides.
                        ArrayList newItems = new ArrayList(args.NewItems);
                        
                        for (int ind = 0; ind < newItems.Count; ind++)
                        {
                            MvvmCstRound mvvm = newItems[ind] as MvvmCstRound;
                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstRound(mvvm, this);
                            }
                            newItems[ind] = mvvm.m_PartialExt;
                        }

                        ArrayList oldItems = new ArrayList(args.OldItems);

                        for (int ind = 0; ind < oldItems.Count; ind++)
						{
							MvvmCstRound mvvm = oldItems[ind] as MvvmCstRound;
							if (mvvm.m_PartialExt == null)
							{
								mvvm.m_PartialExt = new MvvmExtCstRound(mvvm, this);
							}
							oldItems[ind] = mvvm.m_PartialExt;
						}

						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
                    }
					break;
				default:
					// Other actions, such as Reset, are passed on unchanged with this map as the
					// sender.
					CollectionChanged(this, args);
					break;
			}
		}
	}

	#endregion

	#region INotifyPropertyChanged Members


	public event PropertyChangedEventHandler PropertyChanged;
 
	public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, args);
		}
	}


	public bool NeedsNotifyPropertyChange
	{
		get
		{
			// Lets callers skip building property-change args when nobody is listening.
			return PropertyChanged != null;
		}
	}

	#endregion
    #region IMvvmPartialExtInterface Members

    /// <summary>
    /// Method called after collection change ( Only called if m_Values is created )
    /// </summary>
    public void OnCollectionChange()
    {
		if (m_Values != null)
		{
			// Clears the cache and rebuilds it from Data.Values in order, attaching wrappers to
			// items that lack one.
			ICollection<MvvmCstRound> srcValues = Data.Values;
			m_Values.Clear();

			foreach (MvvmCstRound srcValue in srcValues)
			{
				if (srcValue.m_PartialExt == null)
				{
					srcValue.m_PartialExt = new MvvmExtCstRound(srcValue, this);
				}
				m_Values.Add(srcValue.m_PartialExt as MvvmExtCstRound);
			}
		}
    }

    /// <summary>
    /// Method called after create item (key and default value) in collection
    /// </summary>
    public void OnCreateItem(IMvvmObjectInfo objectInfo)
    {
        // Attaches the wrapper as soon as the item is created, so later events and lookups find it
        // in place.
        MvvmCstRound srcValue = Data[objectInfo.BinKey];

        if (srcValue.m_PartialExt == null)
        {
            srcValue.m_PartialExt = new MvvmExtCstRound(srcValue, this);
        }
    }
   
    public int ExtVersion
    {
		get
		{
	        return 5;
		}
    }

    #endregion

    #region IDrcEditableObject Members

    public void Cancel(bool useLocalValue = true)
    {
        // These editable-object members all forward to Data. Cancel here affects only the map's
        // data; the custom wrappers are cancelled through OnCancel.
        Data.Cancel(useLocalValue);
        
    }

    public bool IsDirty
    {
        get
        {
            return Data.IsDirty;
        }
        set
        {
            Data.IsDirty = value;
        }
    }

    public bool IsDrcNotificationActive
    {
        get
        {
            return Data.IsDrcNotificationActive;
        }
        set
        {
            Data.IsDrcNotificationActive = value;
        }
    }

    public string MemberName
    {
        get
        {
            return Data.MemberName;
        }
    }

    public bool IsLocal
    {
        get
        {
            return Data.IsLocal;
        }
    }

    public bool IsMvvmNotificationActive
    {
        get
        {
            return Data.IsMvvmNotificationActive;
        }
        set
        {
            Data.IsMvvmNotificationActive = value;
        }
    }

    public bool IsNotValidIfMaxVal
    {
        get
        {
            return Data.IsNotValidIfMaxVal;
        }
        set
        {
            Data.IsNotValidIfMaxVal = value;
        }
    }

    public bool IsNotValidIfMinVal
    {
        get
        {
            return Data.IsNotValidIfMinVal;
        }
        set
        {
            Data.IsNotValidIfMinVal = value;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return Data.IsReadOnly;
        }
        set
        {
            Data.IsReadOnly = value;
        }
    }

    public void Parse(string s, StPrecision stTimePrecision = StPrecision.Day)
    {
        Data.Parse(s, stTimePrecision);
    }

    public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Automatic) 
    {
        Data.Save(autoCommit);
    }

    public void SaveAsXml(string csFullPath)
    {
        Data.SaveAsXml(csFullPath);
    }

    public void Commit(DrcCommitFlags flags = DrcCommitFlags.ForceCommit)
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

    public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Day)
    {
        return Data.TryParse(s, stTimePrecision);
    }

    new public void CopyTo(MvvmExtCstRoundObsMapBin destination)
    {
        // Copies only the map data. The custom wrappers are copied through OnCopyTo.
        Data.CopyTo(destination.Data);
    }

    new public void Clear()
    {
        Data.Clear();
    }

    new public void ResetData()
    {
        Data.ResetData();
    }

    new public void ResetUI()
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
        // Disposes only the underlying map. The custom wrappers and the cached Values list are
        // left as they are.
        Data.Dispose();
    }

    #endregion
}

}
