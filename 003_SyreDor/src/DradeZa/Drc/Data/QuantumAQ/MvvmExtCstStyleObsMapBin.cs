/// <summary>
/// Wrapper class for DrcMapBin of CstStyles per key.
/// </summary>
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.ComponentModel;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc;

namespace DradeZa.Drc.Data.QuantumAQ
{
	public sealed class MvvmExtCstStyleObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstStyle>, IMvvmPartialMap<UInt64, MvvmExtCstStyle>, INotifyCollectionChanged, INotifyPropertyChanged, IList, IDisposable
	{
		#region Private constructors
#pragma warning disable 169
		private MvvmExtCstStyleObsMapBin(){}     // Disable parameterless constructor default call
#pragma warning restore

		internal MvvmExtCstStyleObsMapBin(DrcMvvmObsMap<UInt64, Id2sCstStyle, MvvmCstStyle> data, object parent)
		{
			this.Data = data;
			this.Parent = parent;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Create a View collection around the list. The bindings of the View collection can have a special component to use the current item of the view (i.e Path=CurrentItem.News, see DrcMapBinView class).
		/// </summary>
		/// <returns>Created View Collection.</returns>
		public DrcObsViewCol<MvvmExtCstStyle> CreateView()
		{
			return new DrcObsViewCol<MvvmExtCstStyle>(this);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Container object of the (Sorted) dictionary.
		/// </summary>
		public DrcMvvmObsMap<UInt64, Id2sCstStyle, MvvmCstStyle> Data { get; private set; }

		/// <summary>
		/// Parent object of this collection.
		/// </summary>
		public object Parent { get; private set; }

		object IMvvmPartialMap<UInt64, MvvmExtCstStyle>.Data { get { return Data; } }
		#endregion

		#region Custom properties
		List<DrcBaseDataWrapper> m_CustomsDW;
		static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		/// <summary>
		/// Without staticKey the wrapper belongs to this instance and is kept in creation order;
		/// OnCopyTo relies on that order. With staticKey the wrapper is shared by every instance
		/// through a static map, and the first registration's initial and default values are the
		/// ones kept.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> newDW;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				newDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(newDW);
			}
			else
			{
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				DrcBaseDataWrapper foundDW;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out foundDW))
				{
					newDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					// If two threads race on the same key, TryAdd keeps only the first wrapper,
					// and the second caller gets back a wrapper that is not stored in the map.
					m_SharedCustomsDW.TryAdd(staticKey, newDW);
				}
				else
					newDW = (CustomDataWrapper<FieldT>)foundDW;
			}
			return newDW;
		}
		/// <summary>
		/// Same rules as the overload above, except that the new wrapper is linked to
		/// linkedEnumStorage instead of holding its own initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> newDW;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				newDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(newDW);
			}
			else
			{
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				DrcBaseDataWrapper foundDW;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out foundDW))
				{
					newDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, newDW);
				}
				else
					newDW = (CustomDataWrapper<FieldT>)foundDW;
			}
			return newDW;
		}
		#endregion

		#region Public Methods

		#region IMapInterface methods

		#region IDictionary<UInt64, MvvmExtCstStyle> members

		#region Indexer
		/// <summary>
		/// Gets or sets the element for the specified key.
		/// </summary>
		/// <param name="key">Key of the item to get or set.</param>
		/// <returns>Getter: Element found or a NULL if key is not present inside Map (Add or Copyto methods will help in this case).
		/// Setter: simply calls CopyTo(value, key)</returns>
		public MvvmExtCstStyle this [UInt64 key]
		{
			get
			{
				// Each record keeps a single extension wrapper in m_PartialExt, created on first
				// access and reused afterwards, so every path hands out the same instance for the
				// same record and views can compare items by reference.
				MvvmCstStyle dw = Data[key];
				// Create a new extension wrapper
				if(dw.m_PartialExt == null)
					dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
				return dw.m_PartialExt as MvvmExtCstStyle;
			}
			
			set { CopyTo(value, key); }
		}
		#endregion

		#region CreateItem method
		/// <summary>
		/// Add a new item to the end of sorted dictionary or insert it at the right position (see class description).
		/// Use ObjectInfo property of the returned item to modify its properties Precondition, Order, Crossing or EventID.
		/// </summary>
		/// <param name="key">New key to find.</param>
		public MvvmExtCstStyle CreateItem(UInt64 key)
		{
			MvvmCstStyle dw = Data.CreateItem(key);
			// Create a new extension wrapper
			if(dw.m_PartialExt == null)
				dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
			return dw.m_PartialExt as MvvmExtCstStyle;
		}
		#endregion

		#region CreateItem method
		/// <summary>
		/// Add a new item to the container at the end of IObservableMap or insert it in the sorted dictionary (see class description).
		/// Use ObjectInfo property of the returned item to modify its properties Precondition, Order, Crossing or EventID.
		/// </summary>
		/// <param name="keyType">Special key type to use (see AutoKeyGenType).</param>
		public MvvmExtCstStyle CreateItem(AutoKeyGenType keyType = AutoKeyGenType.NoKeyGeneration)
		{
			MvvmCstStyle dw = Data.CreateItem(keyType);
			// Create a new extension wrapper
			if(dw.m_PartialExt == null)
				dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
			return dw.m_PartialExt as MvvmExtCstStyle;
		}
		#endregion
		
		#region TryGetValue method
		/// <summary>
		/// Try to get an item by its unique key.
		/// </summary>
		/// <param name="key">Item unique identifier to find.</param>
		/// <param name="valueFoundResult">Item found (can be NULL if not found).</param>
		/// <returns>True if the item is found, false if not.</returns>
		public bool TryGetValue(UInt64 key, out MvvmExtCstStyle valueFoundResult)
		{
			MvvmCstStyle getValue;
			var success = Data.TryGetValue(key, out getValue);
			// The result stays null whenever the underlying lookup fails or returns a null record,
			// even though the returned flag still reports the lookup's own result.
			valueFoundResult = null;
			if (success && getValue != null)
			{
				// Create a new extension wrapper
				if(getValue.m_PartialExt == null)
					getValue.m_PartialExt = new MvvmExtCstStyle(getValue, this);
				valueFoundResult = getValue.m_PartialExt as MvvmExtCstStyle;
			}
			return success;	
		}
		#endregion

		#region GetValue method
		/// <summary>
		/// Get a single item by its unique key with direct return of the item found.
		/// </summary>
		/// <param name="key">Item unique identifier to find.</param>
		/// <returns>Item found or NULL if not found.</returns>
		public MvvmExtCstStyle GetValue(UInt64 key)
		{
			MvvmExtCstStyle result;
			TryGetValue(key, out result);
			return result;
		}
		#endregion

		#region TryGetKey method
		/// <summary>
		/// Search and get the key of an item.
		/// </summary>
		/// <param name="item">Item to use to search the key.</param>
		/// <param name="keyFoundResult">Key found.</param>
		/// <returns>True if the key is found, false if not.</returns>
		public bool TryGetKey(MvvmExtCstStyle item, out UInt64 keyFoundResult)
		{
			// The lookup goes through the wrapped record, so item must not be null.
			return Data.TryGetKey(item.Data, out keyFoundResult);
		}
		#endregion

		#region GetKey method
		/// <summary>
		/// Search and get a single item key with direct return of the key found.
		/// </summary>
		/// <param name="item">Item to use to search the key.</param>
		/// <returns>Key found or zero (default of type) if key not found.</returns>
		public UInt64 GetKey(MvvmExtCstStyle item)
		{
			return Data.GetKey(item.Data);
		}
		#endregion

		public ICollection<UInt64> Keys
		{
			get
			{
				return Data.Keys;
			}
		}

		List<MvvmExtCstStyle> m_Values;
		public ReadOnlyCollection<MvvmExtCstStyle> Values
		{
			get
			{
				// Create MvvmExtCstStyle for each MvvmCstStyle of the DrcMapBin
				if(m_Values == null)
				{
					m_Values = new List<MvvmExtCstStyle>(Data.Count);
					OnCollectionChange();
				}
				// A new read-only view is returned on each call, but it wraps the live cached
				// list, so it shows later rebuilds.
				return new ReadOnlyCollection<MvvmExtCstStyle>(m_Values);
			}
		}

		#endregion

		#region IObservableMap<UInt64, MvvmExtCstStyle> members

		#region Add method
		/// <summary>
		/// Do not use.
		/// In a DRC MVVM map, the collection type must be specified to the data constructor: Use CreateItem (newKey) or Add (key, value).
		/// </summary>
		public void Add(MvvmExtCstStyle item)
		{
			throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}

		/// <summary>
		/// Add an item to the map by its key.
		/// </summary>
		/// <param name="key">Key to use to add this item and identify it.</param>
		/// <param name="value">Item to add or modify.</param>
		public void Add(UInt64 key, MvvmExtCstStyle value)
		{
			Data.Add(key, value.Data);
		}

		/// <summary>
		/// Append a new item to the map using a KeyValuePair.
		/// </summary>
		/// <param name="item">KeyValuePair item to add or modify.</param>
		public void Add(KeyValuePair<UInt64, MvvmExtCstStyle> item)
		{
			Data.Add(new KeyValuePair<UInt64,MvvmCstStyle>(item.Key, item.Value.Data));
		}
		#endregion

		#region Contains method
		/// <summary>
		/// Check if an item is present inside map.
		/// </summary>
		/// <param name="item">Item to test.</param>
		/// <returns>True if item is present, false if not.</returns>
		public bool Contains(MvvmExtCstStyle item)
		{
			return item != null && Data.Contains(item.Data);
		}

		/// <summary>
		/// Check if an object is present inside map.
		/// </summary>
		/// <param name="item">Object to test.</param>
		/// <returns>True if object is present, false if not.</returns>
		public bool Contains(object item)
		{
			return Contains(item as MvvmExtCstStyle);
		}

		/// <summary>
		/// Check if a key is present inside map.
		/// </summary>
		/// <param name="key">Key to test.</param>
		/// <returns>True if key is present, false if not.</returns>
		public bool ContainsKey(UInt64 key)
		{
			return Data.ContainsKey(key);
		}
		#endregion

		#region CopyTo methods
		/// <summary>
		/// Copy all items to an array.
		/// </summary>
		/// <param name="array">Destination array.</param>
		/// <param name="arrayIndex">Index to use for destination array copy.</param>
		public void CopyTo(MvvmExtCstStyle[] array, int arrayIndex)
		{
			// Check rules
			if(array == null)
				throw new ArgumentNullException("array", "MvvmExtCstStyleObsMapBin.CopyTo: The supplied destination  array is a null reference.");
			// Reading Values may build the wrapper cache on first use.
			var Values = this.Values;
			// An empty map returns before the index checks, so any arrayIndex, even one past the
			// array end, is accepted when there is nothing to copy.
			if(Values.Count == 0)
				return;
			if(arrayIndex < 0 || arrayIndex >= array.Length)
				throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStyleObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
			// Example: array length 10, arrayIndex 7 leaves 3 slots, so 4 or more values throw.
			if(Values.Count > array.Length - arrayIndex)
				throw new ArgumentException(string.Format("MvvmExtCstStyleObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
			// Copy inside destination array
			var curIdx = arrayIndex;
			foreach(var item in Values)
				array[curIdx++] = item;
		}

		/// <summary>
		/// Create a new item inside dictionary (or get the existing one) and copy all fields from a source item defined by its own key.
		/// </summary>
		/// <param name="srcKey">Source key = source item.</param>
		/// <param name="dstKey">Destination key = destination item.</param>
		public void CopyTo(UInt64 srcKey, UInt64 dstKey)
		{
			// Reading the source and indexing the destination make sure both records have their
			// extension wrapper before the data copy runs, so change notices raised by the copy
			// can map them.
			var v1 = default(MvvmExtCstStyle);
			var v = TryGetValue(srcKey, out v1);
			var v2 = this[dstKey];
			// Use the underlaying map
			Data.CopyTo(srcKey, dstKey);				
		}

		/// <summary>
		/// Create a new item inside dictionary (or get the existing one) and copy all fields from a source item defined directly.
		/// </summary>
		/// <param name="srcVal">Source item.</param>
		/// <param name="dstKey">Destination key.</param>
		public void CopyTo(MvvmExtCstStyle srcVal, UInt64 dstKey)
		{
			// Indexing the destination first makes sure its wrapper exists before the underlying
			// copy runs.
			var v = this[dstKey];
			// Use the underlaying data
			Data.CopyTo(srcVal.Data, dstKey);				
		}

		/// <summary>
		/// Copy all fields from a source item to a destination item (item are directly defined).
		/// </summary>
		/// <param name="srcVal">Source item.</param>
		/// <param name="dstVal">Destination item.</param>
		public void CopyTo(MvvmExtCstStyle srcVal, MvvmExtCstStyle dstVal)
		{
			// Use the underlaying data
			Data.CopyTo(srcVal.Data, dstVal.Data);				
		}
		/// <summary>
		/// Create a new item inside target map (or get the existing one) and copy all fields from a source item defined by its own key.
		/// </summary>
		/// <param name="srcKey">Source key = source item.</param>
		/// <param name="dstMap">Destination map</param>
		/// <param name="dstKey">Destination key = destination item.</param>
		public void CopyTo(UInt64 srcKey, IMvvmPartialMap<UInt64, MvvmExtCstStyle> dstMap, UInt64 dstKey)
		{
			var v1 = default(MvvmExtCstStyle);
			var v = TryGetValue(srcKey, out v1);
			// Indexing the destination map creates that map's wrapper for the target record before
			// the copy.
			var v2 = dstMap[dstKey];
			// Use the underlaying data
			Data.CopyTo(srcKey, dstMap.Data, dstKey);				
		}

		/// <summary>
		/// Create a new item inside target map (or get the existing one) and copy all fields from a source item defined directly.
		/// </summary>
		/// <param name="srcVal">Source item.</param>
		/// <param name="dstMap">Destination map</param>
		/// <param name="dstKey">Destination key.</param>
		public void CopyTo(MvvmExtCstStyle srcVal, IMvvmPartialMap<UInt64, MvvmExtCstStyle> dstMap, UInt64 dstKey)
		{
			var v = dstMap[dstKey];
			// Use the underlaying data
			Data.CopyTo(srcVal.Data, dstMap.Data, dstKey);				
		}

		/// <summary>
		/// Copy all fields from a source item defined directly to a destination item defined directly inside target map.
		/// </summary>
		/// <param name="srcVal">Source item.</param>
		/// <param name="dstMap">Destination map</param>
		/// <param name="dstVal">Destination item.</param>
		public void CopyTo(MvvmExtCstStyle srcVal, IMvvmPartialMap<UInt64, MvvmExtCstStyle> dstMap, MvvmExtCstStyle dstVal)
		{
			// Use the underlaying data
			Data.CopyTo(srcVal.Data, dstMap.Data, dstVal.Data);				
		}

		/// <summary>
		/// Copy all items to another map.
		/// </summary>
		/// <param name="destination">Destination map.</param>
		public void CopyTo(IMvvmPartialMap<UInt64, MvvmExtCstStyle> destination)
		{
			Data.CopyTo(destination.Data);
		}

		public MvvmExtCstStyle[] ToValueArray()
		{
			var destArray = new MvvmExtCstStyle[Values.Count];
			var	index = 0;
			foreach(var item in Values)
				destArray[index++] = item;
			return destArray;
		}
		public KeyValuePair<UInt64, MvvmExtCstStyle>[] ToKeyValuePairArray()
		{
			var destArray = new KeyValuePair<UInt64, MvvmExtCstStyle>[Values.Count];
			var	index = 0;
			foreach(var item in Values)
				destArray[index++] = new KeyValuePair<UInt64, MvvmExtCstStyle>(item.Data.ObjectInfo.BinKey, item);
			return destArray;
		}
		#endregion

		public int Count
		{
			get { return Data.Count; }
		}

		public bool IsFixedSize
		{
			get { return Data.IsFixedSize; }
		}

		#region Remove methods
		/// <summary>
		/// Remove the item(s) found by their key.
		/// </summary>
		/// <param name="key">Key of the item.</param>
		/// <returns>Boolean to indicate if at least on item has been removed.</returns>
		public bool Remove(UInt64 key)
		{
			return Data.Remove(key);
		}

		/// <summary>
		/// Remove the item(s) found from their instance.
		/// </summary>
		/// <param name="item">Item to test.</param>
		/// <returns>Boolean to indicate if at least on item has been removed.</returns>
		public bool Remove(MvvmExtCstStyle item)
		{
			return Data.Remove(item.Data);
		}
		#endregion

		#region Move method
		/// <summary>
		/// Move an element from an old key to a new one.
		/// </summary>
		/// <param name="oldKey">Actual key of the item.</param>
		/// <param name="newKey">New key and destination to move the item.</param>
		public void Move(UInt64 oldKey, UInt64 newKey)
		{
			Data.Move(oldKey, newKey);
		}
		#endregion

		#region Enumerator

		public IEnumerator<MvvmExtCstStyle> GetEnumerator()
		{
			// Locked by DrcBaseDataWrapper.CheckParentCollection
			Data.CheckParentCollection(CheckParentCmd.Enumeration_WaitWhile_CurrentThreadIsWriter_BeginInternal);
			try
			{
				// Keys are read by position, so the map's key collection must support IList; the
				// count is taken once, so keys added during the loop are not visited.
				var keysArray = Data.Keys as IList<UInt64>;
				var count = keysArray.Count;
				// Loop without current() process to avoid releasing lock
				for(int i = 0; i < count; i++)
				{
					MvvmCstStyle dw;
					// The locked lookup is used because the enumeration lock is already held; a
					// normal lookup here could try to take it again.
					Data.TryGetValueLocked(keysArray[i], out dw); // Silent mode
					if(dw.m_PartialExt == null)
						dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
					var item = dw.m_PartialExt as MvvmExtCstStyle;
					// Yielding inside the try keeps the lock held between items, which is why
					// items are not built through a separate Current step.
					yield return item;
				}
				keysArray = null;
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.Enumeration_EndInternal);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			try
			{
				// Locked by DrcBaseDataWrapper.CheckParentCollection
				Data.CheckParentCollection(CheckParentCmd.Enumeration_WaitWhile_CurrentThreadIsWriter_BeginInternal);
				return Values.GetEnumerator();
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.Enumeration_EndInternal);
			}
		}
		#endregion

		#region LINQ methods

		/// <summary>
		/// Return the first element that exists in this map.
		/// </summary>
		/// <returns>The first element found in the map, or an exception.</returns>
		public MvvmExtCstStyle First()
		{
			// Like GetEnumerator, this requires the key collection to be an IList.
			var keysArray = Data.Keys as IList<UInt64>;
			if(keysArray.Count > 0)
				return GetValue(keysArray[0]);
			else
				throw new InvalidOperationException("NoElements");
		}

		/// <summary>
		/// Return the first element that exists in this map, or NULL if not.
		/// </summary>
		/// <returns>The first element found in the map, or NULL.</returns>
		public MvvmExtCstStyle FirstOrDefault()
		{
			var keysArray = Data.Keys as IList<UInt64>;
			if(keysArray.Count > 0)
				return GetValue(keysArray[0]);
			else
				return null;
		}

		/// <summary>
		/// Return TRUE if at least the map is not empty.
		/// </summary>
		/// <returns>TRUE if at least one item exists inside the map.</returns>
		public bool Any()
		{
			if(Count > 0)
				return true;
			return false;
		}
		#endregion

		#endregion
	
		#region IList interface methods
		int IList.Add(Object value)
		{
			// The value goes straight to the underlying map without being unwrapped, unlike Remove
			// and IndexOf.
			return ((IList)Data).Add(value);
		}

		void IList.Clear()
		{
			Data.Clear();
		}

		bool IList.Contains(Object value) 
		{ 
			return Contains(value as MvvmExtCstStyle);
		}

		int IList.IndexOf(Object value)
		{
			var dw = value as MvvmExtCstStyle;
			if(dw == null)
				return -1;
			return ((IList)Data).IndexOf(dw.Data);
		}

		void IList.Insert(int index, Object value)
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

		void IList.Remove(Object value) 
		{
			var dw = value as MvvmExtCstStyle;
			if(dw == null)
				return;
			((IList)Data).Remove(dw.Data);
		}

		void IList.RemoveAt(int index)
		{
			((IList)Data).RemoveAt(index);
		}

		/// <summary>
		/// Positions are turned into keys through the underlying map's ordering. The setter ignores
		/// values that are not MvvmExtCstStyle, and a matching value is copied into the existing
		/// record through the indexer setter rather than replacing it.
		/// </summary>
		Object IList.this[int index] 
		{
			get
			{
				var key = Data.KeyOfIndex(index);
				return this[key];
			}
			set
			{
				var key = Data.KeyOfIndex(index);
				var item = value as MvvmExtCstStyle;
				if(item != null)
					this[key] = item;
			}
		}

		void ICollection.CopyTo(Array array, int index) 
		{
			// Check rules
			if(array == null)
				throw new ArgumentNullException("array", "MvvmExtCstStyleObsMapBin.CopyTo: The supplied destination  array is a null reference.");
			var Values = this.Values;
			// Unlike the typed CopyTo, there is no early return for an empty map, so an index
			// outside the array throws even when there is nothing to copy.
			if(index < 0 || index >= array.Length)
				throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStyleObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
			if(Values.Count > array.Length - index)
				throw new ArgumentException(string.Format("MvvmExtCstStyleObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
			// Copy inside destination array
			var curIdx = index;
			foreach(var item in Values)
				array.SetValue(item, curIdx++);
		}

		int ICollection.Count
		{
			get { return Data.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}
		#endregion

		#region Low level Custom DW methods

		public void OnSave()
		{
			if(m_CustomsDW != null)
			{
				foreach(var customDW in m_CustomsDW)
					customDW.Save(DrcCommitFlags.ForceCheck);
			}
			if(m_SharedCustomsDW != null)
			{
				foreach(var pairKV in m_SharedCustomsDW)
					pairKV.Value.Save(DrcCommitFlags.ForceCheck);
			}
		}

		public void OnSaved(){}

		public void OnCommit(){}

		public void OnCancel()
		{
			if(m_CustomsDW != null)
			{
				foreach(var customDW in m_CustomsDW)
					customDW.Cancel(true);
			}
			if(m_SharedCustomsDW != null)
			{
				foreach(var pairKV in m_SharedCustomsDW)
					pairKV.Value.Cancel(true);
			}
		}

		public void OnClear()
		{
			if(m_CustomsDW != null)
			{
				foreach(var customDW in m_CustomsDW)
					customDW.Clear();
			}
			if(m_SharedCustomsDW != null)
			{
				foreach(var pairKV in m_SharedCustomsDW)
					pairKV.Value.Clear();
			}
		}

		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var dest2 = dest as MvvmExtCstStyleObsMapBin;
			// Custom wrappers are copied by position, and only when both maps registered the same
			// number of them; shared wrappers are not copied because both maps already use the
			// same instances.
			if(dest2 != null && m_CustomsDW != null && dest2.m_CustomsDW != null)
			{
				if(m_CustomsDW.Count == dest2.m_CustomsDW.Count)
				{
					for(var i = 0; i < m_CustomsDW.Count; i++)
						m_CustomsDW[i].CopyTo(dest2.m_CustomsDW[i]);
				}
			}
		}

		public void OnRemove(){}

		public void OnDispose(){}
		#endregion

		#region Collection notification

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Records from the underlying map are replaced by their extension wrappers before the
		/// event is raised again, so bound views only see MvvmExtCstStyle items. Every item in
		/// NewItems or OldItems must be an MvvmCstStyle; any other item leaves dw null and fails.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			if (CollectionChanged != null)
			{
				switch(args.Action)
				{
					case NotifyCollectionChangedAction.Add:
						var lstAdd = new ArrayList(args.NewItems);
						for(int i = 0; i < lstAdd.Count; i++) 
						{
							var dw = lstAdd[i] as MvvmCstStyle;
							if(dw.m_PartialExt == null)
								dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
							lstAdd[i] = dw.m_PartialExt;
						}
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, lstAdd, args.NewStartingIndex));
						break;
					case NotifyCollectionChangedAction.Remove:
						var lstRem = new ArrayList(args.OldItems);
						for(int i = 0; i < lstRem.Count; i++) 
						{
							var dw = lstRem[i] as MvvmCstStyle;
							if(dw.m_PartialExt == null)
								dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
							lstRem[i] = dw.m_PartialExt;
						}
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, lstRem, args.OldStartingIndex));
						break;
					case NotifyCollectionChangedAction.Replace:
						var lstRepl = new ArrayList(args.NewItems);
						for(int i = 0; i < lstRepl.Count; i++) 
						{
							var dw = lstRepl[i] as MvvmCstStyle;
							if(dw.m_PartialExt == null)
								dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
							lstRepl[i] = dw.m_PartialExt;
						}
						var lstRepl2 = new ArrayList(args.OldItems);
						for(int i = 0; i < lstRepl2.Count; i++) 
						{
							var dw = lstRepl2[i] as MvvmCstStyle;
							if(dw.m_PartialExt == null)
								dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
							lstRepl2[i] = dw.m_PartialExt;
						}
						// For Replace, the new wrappers come first and the old wrappers second,
						// matching the order the event args constructor expects.
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, lstRepl, lstRepl2, args.NewStartingIndex));
						break;
					case NotifyCollectionChangedAction.Move:
						var lstMove = new ArrayList(args.NewItems);
						for(int i = 0; i < lstMove.Count; i++) 
						{
							var dw = lstMove[i] as MvvmCstStyle;
							if(dw.m_PartialExt == null)
								dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
							lstMove[i] = dw.m_PartialExt;
						}
						// For Move, only NewItems are wrapped, and the new index comes before the
						// old one, which is the order the constructor expects.
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, lstMove, args.NewStartingIndex, args.OldStartingIndex));
						break;
					// Reset and any other action carry no items to map, so the original args are
					// passed through with this collection as the sender.
					default: // Including NotifyCollectionChangedAction.Reset
						CollectionChanged(this, args);
						break;
				}
			}
		}
		#endregion

		#region NotifyMvvmPropertyChange
		public event PropertyChangedEventHandler PropertyChanged;
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, args);
		}

		public bool NeedsNotifyPropertyChange
		{
			get 
			{ 
				return PropertyChanged != null; 
			}
		}
		#endregion

		/// <summary>
		/// This only refreshes the cache when Values has already been read; until then it does
		/// nothing, so the cost is paid only by users of Values.
		/// </summary>
		public void OnCollectionChange()
		{
			// Create MvvmExtCstStyle for each MvvmCstStyle of the DrcMapBin
			if(m_Values != null)
			{
				var dwMap = Data.Values;
				m_Values.Clear();
				foreach(var dw in dwMap)
				{
					// Create a new extension wrapper
					if(dw.m_PartialExt == null)
						dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
					m_Values.Add(dw.m_PartialExt as MvvmExtCstStyle);
				}
			}
		}

		/// <summary>
		/// Gives the new record its wrapper as soon as the underlying map creates it, so notices
		/// raised later find it already in place.
		/// </summary>
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
			var dw = Data[objectInfo.BinKey];
			// Create a new extension wrapper
			if(dw.m_PartialExt == null)
				dw.m_PartialExt = new MvvmExtCstStyle(dw, this);
		}
		
		public int ExtVersion { get { return 5; } }
		#endregion
		#endregion

		#region Redirect methods to DrcMapBin member
		#region public methods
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

		public void Parse(string s, StPrecision stTimePrecision = StPrecision.None)
		{
			Data.Parse(s, stTimePrecision);
		}

		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.BeginEndUpdateUiParentItemAndCollection)
		{
			Data.Save(autoCommit);
		}

		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.SaveAndForceNotifyUiParentItem)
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

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.None)
		{
			return Data.TryParse(s, stTimePrecision);
		}
		#endregion

		#region IMapInterface methods
		public void CopyTo(MvvmExtCstStyleObsMapBin destination)
		{
			Data.CopyTo(destination.Data);
		}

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
		#endregion
		#endregion

		#region IDisposable interface

		public void Dispose()
		{
			Data.Dispose();
		}

		#endregion
	}
}
