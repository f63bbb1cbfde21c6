/*
 * Presents a UInt64-keyed DrcMvvmObsMap of MvvmCstIOSetupOneEntry models as a map of
 * MvvmExtCstIOSetupOneEntry wrappers. Each wrapper is created on first use and cached in the
 * model's m_PartialExt field, so later reads of the same model return the same wrapper. Lookups,
 * item creation, enumeration and change notifications all go through that wrap-on-demand step,
 * while writes, removals, copies and state members are forwarded to Data. Change events from Data
 * are re-raised with models swapped for their wrappers. Custom data wrappers added through
 * AddCustomDW follow this instance's save, cancel, clear and copy commands, and those added under
 * a static key are shared by every instance of the class.
 */
#pragma warning disable CS8019
#region usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
#endregion

#region namespace declaration
namespace DradeZa.Drc.Data.QuantumAQ
{ 
	public sealed class MvvmExtCstIOSetupOneEntryObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstIOSetupOneEntry>, IMvvmPartialMap<UInt64, MvvmExtCstIOSetupOneEntry>, INotifyCollectionChanged, INotifyPropertyChanged, IList, IDisposable
	{
	#region Private List storage
	/// <summary>
	/// Wrappers added without a static key belong to this instance only. The list stays null until
	/// the first such AddCustomDW call, and the edit methods skip it while it is null. OnCopyTo
	/// pairs these wrappers by position, so the order in which they are added matters.
	/// </summary>
	private List<DrcBaseDataWrapper>  m_CustomsDW=null; 
	/// <summary>
	/// With a null staticKey this always creates and registers a new wrapper. With a key it returns
	/// the wrapper already stored under that key in the static dictionary, and creates one from
	/// initialValue and defaultValue only on the first call for that key, so the values passed on
	/// later calls are not applied.
	/// </summary>
	internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue=default(FieldT), string staticKey=null)
	{ CustomDataWrapper<FieldT> result;
		// create a local shared custom data wrapper
		if (staticKey == null)
		{
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DrcBaseDataWrapper>();
			}
			result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
			m_CustomsDW.Add(result);
		}
		else
		{
			//create or use a staticKey, shared Custom Data Wrapper if provided
			if (m_SharedCustomsDW == null)
			{
				m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
			}

			DrcBaseDataWrapper dw;
			// Example: the first call with some key creates and stores a wrapper, and a later call
			// with the same key, from this or any other instance, gets that same object back.
			if (!m_SharedCustomsDW.TryGetValue(staticKey, out dw))
			{
				result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_SharedCustomsDW.TryAdd(staticKey, result);
			}
			else
			{
				// The stored wrapper is cast to the requested FieldT, so asking for an existing
				// key with a different FieldT than the one it was created with throws
				// InvalidCastException.
				result = (CustomDataWrapper<FieldT>)dw;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Works like the overload above, but builds the wrapper over linkedEnumStorage instead of an
	/// initial value. It uses the same static dictionary, so a key first created by either overload
	/// is returned by both.
	/// </summary>
	internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue=default(FieldT), string staticKey=null)
	{ CustomDataWrapper<FieldT> result;
		// create a local shared custom data wrapper
		if (staticKey == null)
		{
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DrcBaseDataWrapper>();
			}
			result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
			m_CustomsDW.Add(result);
		}
		else
		{
			//create or use a staticKey, shared Custom Data Wrapper if provided
			if (m_SharedCustomsDW == null)
			{
				m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
			}
			DrcBaseDataWrapper dw;
			if (!m_SharedCustomsDW.TryGetValue(staticKey, out dw))
			{
				result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_SharedCustomsDW.TryAdd(staticKey, result);
			}
			else
			{
				result = (CustomDataWrapper<FieldT>)dw;
			}
		}
		return result;
	}
	/// <summary>
	/// Static: one dictionary serves all instances, so OnSave, OnCancel and OnClear on any instance
	/// act on every shared wrapper. It is created on the first keyed AddCustomDW call.
	/// </summary>
	private static ConcurrentDictionary<string, DrcBaseDataWrapper>  m_SharedCustomsDW=null; 
	#endregion Private List storage
	
	/// <summary>
	/// Cache behind Values. It stays null until Values is first read, and after that
	/// OnCollectionChange refills it each time it is called.
	/// </summary>
	private List<MvvmExtCstIOSetupOneEntry> m_Values;
	
	/// <summary>
	/// Root Data Storage
	/// </summary>
	public DrcMvvmObsMap<System.UInt64, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry> Data 
		{ 
		get; 
		private set; 
		}		
	
	/// <summary>
	/// Parent instance from which this instance has been accessed
	/// </summary>
	public Object Parent 
		{ 
		get; 
		private set; 
		}		
	
	private MvvmExtCstIOSetupOneEntryObsMapBin()
	{ }
	
	/// <summary>
	/// Data and Parent are set only here, since their setters are private and the parameterless
	/// constructor is private too.
	/// </summary>
	internal MvvmExtCstIOSetupOneEntryObsMapBin(DrcMvvmObsMap<System.UInt64, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry> data, Object parent)
		{ 
		this.Data = data;
		this.Parent = parent;
		}
		
	/// <summary>
	/// Hands this wrapper map to the view, not Data.
	/// </summary>
	public DrcObsViewCol<MvvmExtCstIOSetupOneEntry> CreateView()
		{ 
		return new DrcObsViewCol<MvvmExtCstIOSetupOneEntry>(this);
		}

	/// <summary>
	/// Explicit member returning Data as Object. The CopyTo overloads that take another map read
	/// the other map's Data through this member.
	/// </summary>
	Object IMvvmPartialMap<System.UInt64, MvvmExtCstIOSetupOneEntry>.Data { get { return this.Data; } }
	
	#region IDictionary<UInt64, MvvmExtCstIOSetupOneEntry> implementation
	/// <summary>
	/// The getter fetches the model from Data and returns its cached wrapper, creating the wrapper,
	/// tied to this map, if the model has none yet. The setter copies the value's model into the
	/// entry at key through CopyTo(value, key).
	/// </summary>
	public MvvmExtCstIOSetupOneEntry this[UInt64 key]
		{ 
		get 
		{
			var data = Data[key];
			if (data.m_PartialExt == null)
				data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
			
			return data.m_PartialExt as MvvmExtCstIOSetupOneEntry;
		}
		set
		{
			CopyTo(value, key);
		}
		}
	
	/// <summary>
	/// Creates the model through Data under the given key. If Data has already attached a wrapper
	/// (for example through OnCreateItem), that wrapper is returned instead of a new one.
	/// </summary>
	public MvvmExtCstIOSetupOneEntry CreateItem(UInt64 key)
		{ 
		var data = Data.CreateItem(key);
		if (data.m_PartialExt == null)
			data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
		
		return data.m_PartialExt as MvvmExtCstIOSetupOneEntry;
		}
	
	/// <summary>
	/// Same as above, but Data generates the key according to keyType.
	/// </summary>
	public MvvmExtCstIOSetupOneEntry CreateItem(AutoKeyGenType keyType = AutoKeyGenType.None)
		{ 
		var data = Data.CreateItem(keyType);
		if (data.m_PartialExt == null)
			data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
		
		return data.m_PartialExt as MvvmExtCstIOSetupOneEntry;
		}
		
	/// <summary>
	/// valueFoundResult is left null when the lookup fails or the found model is null. The returned
	/// flag is Data's result unchanged.
	/// </summary>
	public Boolean TryGetValue(UInt64 key, out MvvmExtCstIOSetupOneEntry valueFoundResult)
	{
		MvvmCstIOSetupOneEntry data;
		var res = Data.TryGetValue(key, out data);
		valueFoundResult = null; 
		if (res && data != null)
			{ 
			if (data.m_PartialExt == null)
				data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
			
			valueFoundResult = data.m_PartialExt as MvvmExtCstIOSetupOneEntry;
			} 
		return res;
	}
	
	/// <summary>
	/// Reports a missing key by returning null.
	/// </summary>
	public MvvmExtCstIOSetupOneEntry GetValue(UInt64 key)
	{
		MvvmExtCstIOSetupOneEntry res;
		TryGetValue(key, out res);
		return res;
	}
	
	/// <summary>
	/// The lookup uses the wrapped model, so the key is found through the model the wrapper holds.
	/// </summary>
	public Boolean TryGetKey(MvvmExtCstIOSetupOneEntry item, out UInt64 keyFoundResult)
	{
		return Data.TryGetKey(item.Data, out keyFoundResult);
	}

	public UInt64 GetKey(MvvmExtCstIOSetupOneEntry item)
		{ 
		return Data.GetKey(item.Data);
		}

	public ICollection<UInt64>  Keys
		{ 
		get { return Data.Keys; } 
		}
	
	/// <summary>
	/// The first read allocates the list with capacity Data.Count before calling
	/// OnCollectionChange, because that method only fills a non-null list. Each read returns a new
	/// read-only view over the same cached list.
	/// </summary>
	public ReadOnlyCollection<MvvmExtCstIOSetupOneEntry>  Values
	{ 
		get 
		{
			if (m_Values == null)
			{
				m_Values = new List<MvvmExtCstIOSetupOneEntry>(Data.Count);
				OnCollectionChange();
			}
			
			return new ReadOnlyCollection<MvvmExtCstIOSetupOneEntry>(m_Values);
		} 
	}
	
	/// <summary>
	/// Always throws, because an entry cannot be added without a key.
	/// </summary>
	public void Add(MvvmExtCstIOSetupOneEntry item)
		{
		throw new System.NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}
		
	/// <summary>
	/// Data stores the value's model, not the wrapper.
	/// </summary>
	public void Add(System.UInt64 key, MvvmExtCstIOSetupOneEntry value)
		{ 
		Data.Add(key, value.Data);
		}		
		
	public void Add(KeyValuePair< UInt64, MvvmExtCstIOSetupOneEntry > item)
		{
		Data.Add(new KeyValuePair<UInt64, MvvmCstIOSetupOneEntry>(item.Key, item.Value.Data) );
		}		 		
		
	/// <summary>
	/// A null item, or an object that is not an entry (see the Object overload below), gives false.
	/// </summary>
	public Boolean Contains(MvvmExtCstIOSetupOneEntry item)
		{ 
		return (item != null) && Data.Contains(item.Data);
		}		

	public Boolean Contains(Object item)
	{
		return Contains(item as MvvmExtCstIOSetupOneEntry);
	}

	public Boolean ContainsKey(UInt64 key)
		{ 
		return Data.ContainsKey(key);
		}
	/// <summary>
	/// When Values is empty this returns before any index check, so any arrayIndex is accepted.
	/// Example: with 3 values and an array of length 5, arrayIndex 2 passes (3 &gt; 3 is false) and
	/// fills slots 2 to 4, while arrayIndex 3 throws ArgumentException (3 &gt; 2).
	/// </summary>
	public void CopyTo(MvvmExtCstIOSetupOneEntry[] array, int arrayIndex)
	{
		if (array == null)
		{
			throw new ArgumentNullException("array", "MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: The supplied destination  array is a null reference.");
		}
		else
		{
			if (Values.Count == 0)
				return;
			else 
			{
				if ( (arrayIndex < 0) || (arrayIndex >= array.Length) )
				{
					throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
				}
				else 
				{
					if (Values.Count > array.Length - arrayIndex)
					{
						throw new ArgumentException(string.Format("MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
					}
					else
					{
						var pos = arrayIndex;
						foreach (var item in Values)
						{
							array[pos++] = item;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The source is read first and the destination through the indexer, so both models have
	/// wrappers before Data copies between them. The value read into a is not used.
	/// </summary>
	public void CopyTo(UInt64 srcKey, UInt64 dstKey)
	{ MvvmExtCstIOSetupOneEntry a;
		TryGetValue(srcKey, out a); //Ensure We have a value
		a = this[dstKey]; //Ensure we have a dst value
		Data.CopyTo(srcKey, dstKey);
	}
	
	/// <summary>
	/// Reading this[dstKey] gives the destination model a wrapper before Data copies srcVal's model
	/// into it. The indexer setter relies on this overload.
	/// </summary>
	public void CopyTo(MvvmExtCstIOSetupOneEntry srcVal, UInt64 dstKey)
	{ //Ensure a.m_Partial is not null
		var un = this[dstKey]; //Ensure we have a value
		Data.CopyTo(srcVal.Data, dstKey);
	}
	
	/// <summary>
	/// Copies directly from model to model. No wrapper is created, since both wrappers already
	/// exist.
	/// </summary>
	public void CopyTo(MvvmExtCstIOSetupOneEntry srcVal, MvvmExtCstIOSetupOneEntry dstVal)
	{
		Data.CopyTo(srcVal.Data, dstVal.Data);
	}
	
	/// <summary>
	/// The destination wrapper is created through dstMap's own indexer. dstMap.Data is cast to
	/// dynamic so that the Data.CopyTo overload is picked at run time from the real map type, and a
	/// type that matches no overload fails then with RuntimeBinderException.
	/// </summary>
	public void CopyTo(UInt64 srcKey, IMvvmPartialMap<UInt64, MvvmExtCstIOSetupOneEntry> dstMap, UInt64 dstKey)
	{ MvvmExtCstIOSetupOneEntry a;
		TryGetValue(srcKey, out a); //Ensure We have a value
		a = dstMap[dstKey]; //Ensure we have a dst value
		Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
	}
	
	public void CopyTo(MvvmExtCstIOSetupOneEntry srcVal, IMvvmPartialMap<UInt64, MvvmExtCstIOSetupOneEntry> dstMap, UInt64 dstKey)
	{ //Ensure a.m_Partial is not null
		var un = dstMap[dstKey]; //Ensure we have a value
		Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
	}
	
	public void CopyTo(MvvmExtCstIOSetupOneEntry srcVal, IMvvmPartialMap<UInt64, MvvmExtCstIOSetupOneEntry> dstMap, MvvmExtCstIOSetupOneEntry dstVal)
	{
		Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
	}

	/// <summary>
	/// Copies the whole map, passing the destination's Data as dynamic for the same run-time
	/// overload choice.
	/// </summary>
	public void CopyTo(IMvvmPartialMap<UInt64, MvvmExtCstIOSetupOneEntry> destination)
	{
		Data.CopyTo((dynamic)destination.Data);
	}
	/// <summary>
	/// Sized and filled from Values, so the order is the one OnCollectionChange takes from
	/// Data.Values.
	/// </summary>
	public MvvmExtCstIOSetupOneEntry[] ToValueArray()
	{
		var arr = new MvvmExtCstIOSetupOneEntry[Values.Count];
		int pos = 0;
		
		foreach (var item in Values)
		{
			arr[pos++] = item;
		}
		return arr;
	}
	
	/// <summary>
	/// Each key is read from the model's ObjectInfo.BinKey, which pairs every wrapper with the key
	/// stored on its own model.
	/// </summary>
	public KeyValuePair< UInt64, MvvmExtCstIOSetupOneEntry >[] ToKeyValuePairArray()
	{
		var arr = new KeyValuePair<UInt64, MvvmExtCstIOSetupOneEntry>[Values.Count];
		int pos = 0;

		foreach(var item in Values)
		{ 
			arr[pos++] = new KeyValuePair<UInt64, MvvmExtCstIOSetupOneEntry>(item.Data.ObjectInfo.BinKey, item);
		}
		return arr;
	}
	
	/// <summary>
	/// Counts the entries in Data, not the cached list.
	/// </summary>
	public Int32 Count
		{ 
		get { return Data.Count; } 
		}

	public Boolean IsFixedSize
		{ 
		get { return Data.IsFixedSize; } 
		}
		
	public Boolean Remove(UInt64 key)
		{ 
		return Data.Remove(key);
		}
		
	public Boolean Remove(MvvmExtCstIOSetupOneEntry item)
		{
		return Data.Remove(item.Data);
		}

	public void Move(UInt64 oldKey, UInt64 newKey)
		{
		Data.Move(oldKey, newKey);
		}
	
	#endregion IDictionary<System.UInt64, MvvmExtCstIOSetupOneEntry> implementation


	#region IEnumerable<MvvmExtCstIOSetupOneEntry> implementation
	/// <summary>
	/// Data is told ModifyingCollection before the walk and ModifingCollectionDone in finally. The
	/// finally runs when the walk ends or when the enumerator is disposed, as foreach does, so
	/// leaving the loop early still sends Done. The key count is read once, at the start.
	/// </summary>
	public IEnumerator<MvvmExtCstIOSetupOneEntry> GetEnumerator()
	{
		try 
		{
			Data.CheckParentCollection(CheckParentCmd.ModifyingCollection);
			var keys = Data.Keys as IList<UInt64>; //Reduce multiple access to keys
			var keysLength = keys.Count; // Avoid reevaluation of length at each loop
			for (int pos = 0; pos < keysLength; pos++)
			{
				MvvmCstIOSetupOneEntry data;
				this.Data.TryGetValueLocked(keys[pos], out data);
				if (data.m_PartialExt == null)
					data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
				yield return data.m_PartialExt as MvvmExtCstIOSetupOneEntry;
			}
		}
		finally 
		{ 
			Data.CheckParentCollection(CheckParentCmd.ModifingCollectionDone); 
		}
	}
	
	/// <summary>
	/// Here the Done command is sent as soon as the enumerator is returned, before any item is
	/// read. It walks the cached Values list, not Keys.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		try 
		{
			Data.CheckParentCollection(CheckParentCmd.ModifyingCollection);
			return Values.GetEnumerator();
		}
		finally 
		{ 
			Data.CheckParentCollection(CheckParentCmd.ModifingCollectionDone); 
		}
	}
	#endregion IEnumerable<MvvmExtCstIOSetupOneEntry> implementation

	#region Methods 'First' added By DRC
	/// <summary>
	/// Uses the order of Data.Keys. On an empty map First throws InvalidOperationException, while
	/// FirstOrDefault below returns null.
	/// </summary>
	public MvvmExtCstIOSetupOneEntry First()
	{
		var keys = Data.Keys as IList<UInt64>;
		if (keys.Count > 0)
			return GetValue(keys[0]);

		throw new InvalidOperationException("NoElements");
	}
	public MvvmExtCstIOSetupOneEntry FirstOrDefault()
	{
		var keys = Data.Keys as IList<UInt64>;
		if (keys.Count > 0)
			return GetValue(keys[0]);
		return null;
	}
	#endregion Methods 'First' added By DRC

	#region Any() extension method support
	/// <summary>
	/// An instance method, so a call to Any() on this type binds here rather than to the LINQ
	/// extension. It only checks Count &gt; 0, without enumerating.
	/// </summary>
	public bool Any()
	{
		if (this.Count > 0)
			return true;
		return false;
	}
	#endregion

	#region IList implementation
	int IList.Add(object value)
	{
		return ((IList)Data).Add(value);
	}
	
	void IList.Clear()
	{
		Data.Clear();
	}
	bool IList.Contains(object value)
	{
		return Contains(value as MvvmExtCstIOSetupOneEntry);
	}
	/// <summary>
	/// The wrapper is unwrapped to its model before the lookup. Objects that are not entries give
	/// -1, and in Remove below they are ignored.
	/// </summary>
	int IList.IndexOf(object value)
	{
		var it = value as MvvmExtCstIOSetupOneEntry;
		if (it == null)
			return -1;
		return ((IList)Data).IndexOf(it.Data);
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
		var it = value as MvvmExtCstIOSetupOneEntry;
		if (it == null)
			return;
		((IList)Data).Remove(it.Data);
	}
	void IList.RemoveAt(int index)
	{
		((IList)Data).RemoveAt(index);
	}
	/// <summary>
	/// The index becomes a key through Data.KeyOfIndex. The getter returns the wrapper for that
	/// key. The setter ignores values that are not entries and otherwise copies into the existing
	/// entry at that position.
	/// </summary>
	object IList.this[int index]
	{
		get
		{
			var key = Data.KeyOfIndex(index);
			return this[key];
		}
		set
		{
			// accept only a value of type MvvmExtCstIOSetupOneEntry
			var key = Data.KeyOfIndex(index);
			var val = value as MvvmExtCstIOSetupOneEntry;
			if (val != null)
				this[key] = val;
		}
	}
	#endregion IList implementation
	#region ICollection implementation
	/// <summary>
	/// Unlike the generic CopyTo, the index is checked even when there is nothing to copy, so an
	/// index equal to array.Length always throws.
	/// </summary>
	void ICollection.CopyTo(Array array, int index)
	{
		if (array == null)
		{
			throw new ArgumentNullException("array", "MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: The supplied destination  array is a null reference.");
		}
		else
		{
			if ((index < 0) || (index >= array.Length))
			{
				throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
			}
			else
			{
				if (Values.Count > array.Length - index)
				{
					throw new ArgumentException(string.Format("MvvmExtCstIOSetupOneEntryObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
				}
				else
				{
					var pos = index;
					foreach (var item in Values)
					{
						array.SetValue(item, pos++);
					}
				}
			}
		}
	}
	int ICollection.Count
	{
		get { return Data.Count; }
	}
	/// <summary>
	/// Reports that access is not synchronized. SyncRoot returns this instance.
	/// </summary>
	bool ICollection.IsSynchronized
	{
		get { return false; }
	}
	object ICollection.SyncRoot
	{
		get { return this; }
	}
	#endregion ICollection implementation

	#region IMVVMPARTIAL implementation

	public event NotifyCollectionChangedEventHandler CollectionChanged;
	
	/// <summary>
	/// Does nothing, and creates no wrappers, when no handler is subscribed. Each case copies the
	/// item list into a new ArrayList and swaps each model for its wrapper, so the incoming args
	/// are left unchanged.
	/// </summary>
	public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
	{
		if (CollectionChanged != null)
		{
			switch (args.Action)
			{ 
			case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
			{
				var argModel = new ArrayList(args.NewItems);
				for (int pos = 0; pos < argModel.Count; pos++)
				{
					var item = argModel[pos] as MvvmCstIOSetupOneEntry;
					if (item.m_PartialExt == null)
						item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
					argModel[pos] = item.m_PartialExt;
				}
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, argModel, args.NewStartingIndex));
				break;
			}
			case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
			{
				var argModel = new ArrayList(args.OldItems);
				for (int pos = 0; pos < argModel.Count; pos++)
				{
					var item = argModel[pos] as MvvmCstIOSetupOneEntry;
					if (item.m_PartialExt == null)
						item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
					argModel[pos] = item.m_PartialExt;
				}
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, argModel, args.OldStartingIndex));
				break;
			}
			case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
			{
				var argModel = new ArrayList(args.NewItems);
				for (int pos = 0; pos < argModel.Count; pos++)
				{
					var item = argModel[pos] as MvvmCstIOSetupOneEntry;
					if (item.m_PartialExt == null)
						item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
					argModel[pos] = item.m_PartialExt;
				}
				var argModel2 = new ArrayList(args.OldItems);
				for (int pos = 0; pos < argModel2.Count; pos++)
				{
					var item = argModel2[pos] as MvvmCstIOSetupOneEntry;
					if (item.m_PartialExt == null)
						item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
					argModel2[pos] = item.m_PartialExt;
				}
				// Replace carries both the new and the old wrappers, with the new starting index.
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, argModel, argModel2, args.NewStartingIndex));
				break;
			}
			case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
			{
				var argModel = new ArrayList(args.NewItems);
				for (int pos = 0; pos < argModel.Count; pos++)
				{
					var item = argModel[pos] as MvvmCstIOSetupOneEntry;
					if (item.m_PartialExt == null)
						item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
					argModel[pos] = item.m_PartialExt;
				}
				// The arguments match the NotifyCollectionChangedEventArgs constructor that takes
				// the items, then the new index, then the old index.
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, argModel, args.NewStartingIndex, args.OldStartingIndex));
				break;
			}
			case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
			{
				// Reset carries no items, so the args are passed on unchanged.
				CollectionChanged(this, args);
				break;
			}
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
	
	/// <summary>
	/// True only while someone listens, so callers can skip building args.
	/// </summary>
	public Boolean NeedsNotifyPropertyChange
	{
		get { return PropertyChanged != null; }
	}

	/// <summary>
	/// Does nothing until Values has been read. After that it clears and rebuilds the cache in the
	/// order of Data.Values, wrapping each model as needed.
	/// </summary>
	public void OnCollectionChange()
	{
		if (m_Values != null)
		{
			var dataColl = Data.Values;
			m_Values.Clear();
			foreach(var item in dataColl)
			{
				if (item.m_PartialExt == null)
					item.m_PartialExt = new MvvmExtCstIOSetupOneEntry(item, this);
				m_Values.Add(item.m_PartialExt as MvvmExtCstIOSetupOneEntry);
			}
		}
	}
	
	/// <summary>
	/// Attaches a wrapper to the model Data reports as created, so later reads and CreateItem reuse
	/// that wrapper.
	/// </summary>
	public void OnCreateItem(IMvvmObjectInfo objectInfo)
	{
		var data = Data[objectInfo.BinKey];
		if (data.m_PartialExt == null)
			data.m_PartialExt = new MvvmExtCstIOSetupOneEntry(data, this);
	}

	
	#endregion IMVVMPARTIAL implementation
	#region DRC_LIB IDrcEditableObject implementation
	// Forwards all commands to (encapsulated) DrcDataWrapper

	public void OnSave()
	{
		// Saves the local wrappers first, then the static shared ones, which belong to every
		// instance.
		if (m_CustomsDW != null)
		{ 
			foreach( var dw in m_CustomsDW)
			{ 
				dw.Save();
			}
		}
		if (m_SharedCustomsDW != null)
		{ 
			foreach( var dw in m_SharedCustomsDW.Values)
			{ 
				dw.Save();
			}
		}
	}

	public void OnSaved()
	{ }

	public void OnCommit()
	{ }

	public void OnCancel()
	{
		// Cancels the local wrappers, then the shared ones, in the same order as OnSave.
		if (m_CustomsDW != null)
		{ 
			foreach( var dw in m_CustomsDW)
			{ 
				dw.Cancel();
			}
		}
		if (m_SharedCustomsDW != null)
		{ 
			foreach( var dw in m_SharedCustomsDW.Values)
			{ 
				dw.Cancel();
			}
		}
	}

	public void OnClear()
	{
		// Clears the local wrappers, then the shared ones.
		if (m_CustomsDW != null)
		{ 
			foreach( var dw in m_CustomsDW)
			{ 
				dw.Clear();
			}
		}
		if (m_SharedCustomsDW != null)
		{ 
			foreach( var dw in m_SharedCustomsDW.Values)
			{ 
				dw.Clear();
			}
		}
	}
	
	/// <summary>
	/// Copies only local wrappers, position by position, and only when both instances have local
	/// wrappers in equal number. Example: two and two copies [0] to [0] and [1] to [1], while two
	/// and three copies nothing. Shared wrappers are the same objects for both instances.
	/// </summary>
	public void OnCopyTo(IMvvmPartialExtInterface dest)
	{ var dest2 = dest as MvvmExtCstIOSetupOneEntryObsMapBin;
		if ( (dest2 != null) && (m_CustomsDW != null) && (dest2.m_CustomsDW != null) && (m_CustomsDW.Count == dest2.m_CustomsDW.Count) )
		{ 
		for(int pos=0; pos < m_CustomsDW.Count; pos++)
		{ 
			m_CustomsDW[pos].CopyTo(dest2.m_CustomsDW[pos]);
		}
		}
	}
	
	public int ExtVersion { get {return (int) 5; } }
	
	public void OnRemove() {}
	public void OnDispose() {}
	#endregion DRC_LIB IDrcEditableObject implementation

	#region System.Object interface forwarding
	#region FROM ADrcMvvmObject
	/// <summary>
	/// This member and those that follow forward to Data. State such as IsDirty and IsReadOnly is
	/// held by Data.
	/// </summary>
	public void Cancel(bool useLocalValue = true)
	{
		this.Data.Cancel(useLocalValue);
	}
	public Boolean IsDirty
	{
		get
		{
			return this.Data.IsDirty;
		}
		set
		{
			this.Data.IsDirty = value;
		}
	}
	public Boolean IsDrcNotificationActive
	{
		get
		{
			return this.Data.IsDrcNotificationActive;
		}
		set
		{
			this.Data.IsDrcNotificationActive = value;
		}
	}
	public string MemberName
	{
		get
		{
			return this.Data.MemberName;
		}
	}
	public Boolean IsLocal
	{
		get
		{
			return this.Data.IsLocal;
		}
	}
	public bool IsMvvmNotificationActive
	{
		get
		{
			return this.Data.IsMvvmNotificationActive;
		}
		set
		{
			this.Data.IsMvvmNotificationActive = value;
		}
	}
	public bool IsNotValidIfMaxVal
	{
		get
		{
			return this.Data.IsNotValidIfMaxVal;
		}
		set
		{
			this.Data.IsNotValidIfMaxVal = value;
		}
	}
	public bool IsNotValidIfMinVal
	{
		get
		{
			return this.Data.IsNotValidIfMinVal;
		}
		set
		{
			this.Data.IsNotValidIfMinVal = value;
		}
	}
	public Boolean IsReadOnly
	{
		get
		{
			return this.Data.IsReadOnly;
		}
		set
		{
			this.Data.IsReadOnly = value;
		}
	}
	public void Parse(string s, StPrecision stTimePrecision = StPrecision.Standard)
	{
		this.Data.Parse(s, stTimePrecision);
	}
	public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.SendOverTcp)
	{
		this.Data.Save(autoCommit);
	}
	public void SaveAsXml(string csFullPath)
	{
		this.Data.SaveAsXml(csFullPath);
	}
	public void Commit(DrcCommitFlags flags=DrcCommitFlags.Local)
	{
		this.Data.Commit(flags);
	}
	public void SetDrcDataMode(DrcDataMode? dataMode, Boolean? enableMvvmNotification = null, Boolean? enableDrcNotification = null, Boolean? enableAutomaticCommit = null)
	{
		this.Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
	}
	public string ToString(string format, IFormatProvider formatProvider)
	{
		return this.Data.ToString(format, formatProvider);
	}
	public Boolean TryParse(string s, StPrecision stTimePrecision = StPrecision.Standard)
	{
		return this.Data.TryParse(s, stTimePrecision);
	}
	#endregion FROM ADrcMvvmObject
	#region FROM ADrcMvvmObjectMap
	/// <summary>
	/// Copies this map's Data into the destination's Data.
	/// </summary>
	public void CopyTo(MvvmExtCstIOSetupOneEntryObsMapBin destination)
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
		get
		{
			return this.Data.DataContext;
		}
		set
		{
			this.Data.DataContext=value;
		}
	}
	/// <summary>
	/// Only Data is disposed. The cached list and the custom wrappers are left as they are.
	/// </summary>
	public void Dispose()
	{
		this.Data.Dispose();
	}
	#endregion FROM ADrcMvvmObjectMap
	#endregion System.Object interface forwarding
}
#endregion namespace QuantumAQ
}
#pragma warning restore CS8019
