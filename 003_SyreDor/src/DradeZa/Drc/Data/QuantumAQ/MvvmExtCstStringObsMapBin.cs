using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// 'MvvmExtCstStringObsMapBin' stores in its primary 'Data' property a collection of 'MvvmExtCstString' in using a map, which can be accessed thru a key of type ulong.
	/// </summary>
	public sealed class MvvmExtCstStringObsMapBin: DradeZa.Drc.DataDirectAcces.IMvvmPartialExtInterface, DradeZa.Drc.DataDirectAcces.IDrcEditableObject, System.Collections.Generic.ICollection<QuantumAQ.MvvmExtCstString>, System.Collections.Specialized.INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, QuantumAQ.MvvmExtCstString>, System.Collections.IList, System.IDisposable
	{
		/// <summary>
		/// Extention object for container MvvmExtCstStringObsMapBin of items MvvmExtCstString
		/// Contains the encapsulated map of MvvmCstString objects.
		/// </summary>
		public DrcMvvmObsMap<ulong, Id2sCstString, MvvmCstString> Data { get; private set; }
		/// <summary>
		/// Owner of this container object.
		/// </summary>
		public object Parent { get; private set; }
		#region IMvvmPartialMap Members

		object DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, QuantumAQ.MvvmExtCstString>.Data { get { return Data; } }

		#endregion IMvvmPartialMap Members

		#region yCustomWrappers
		List<DrcBaseDataWrapper> m_CustomsDW;
		static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		/// <summary>
		/// Creates a wrapper to add a new custom field of type FieldT into this extention object
		/// </summary>
		/// <param name="initialValue">initial value of the new custom field</param>
		/// <param name="defaultValue">When using  the method Cancel (restore initial value) or DataContext (restore value from another object)</param>
		/// <param name="staticKey">any custom value with the same static key is shared between all instances of this type</param>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, String staticKey = null)
		{
			CustomDataWrapper<FieldT> customValue;
			// A null staticKey gives a wrapper private to this instance; a non-null key gives one
			// stored in a static dictionary and shared by every instance of this class.
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				customValue = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(customValue);
			}
			else
			{
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				DrcBaseDataWrapper customValueAsDbdObject;
				// The first caller for a key creates the wrapper; later callers get that same
				// object and their initialValue and defaultValue are ignored.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out customValueAsDbdObject))
				{
					customValue = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					// If another thread adds the same key between the lookup and this call, TryAdd
					// returns false and this caller keeps a wrapper that is not stored.
					m_SharedCustomsDW.TryAdd(staticKey, customValue);
				}
				else
					customValue = (CustomDataWrapper<FieldT>)customValueAsDbdObject;
			}
			return customValue;
		}

		
		/// <summary>
		/// Creates a wrapper to add a new custom field into this extention object and linked to an enum storage field
		/// </summary>
		/// <param name="linkedEnumStorage">Enum storage field</param>
		/// <param name="defaultValue">When using  the method Cancel (restore initial value) or DataContext (restore value from another object)</param>
		/// <param name="staticKey">any custom value with the same static key is shared between all instances of this type</param>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default, String staticKey = null)
		{
			CustomDataWrapper<FieldT> customValue;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				customValue = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(customValue);
			}
			else
			{
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				DrcBaseDataWrapper customValueAsDbdObject;
				// Same rules as the other overload: the first registration for a key wins, and a
				// different FieldT for the same key fails at the cast.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out customValueAsDbdObject))
				{
					customValue = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customValue);
				}
				else
					customValue = (CustomDataWrapper<FieldT>)customValueAsDbdObject;
			}
			return customValue;
		}
		#endregion yCustomWrappers

		#region Creation/Destruction

		/// <summary>
		/// Empty constructor.
		/// </summary>
		MvvmExtCstStringObsMapBin()
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		internal MvvmExtCstStringObsMapBin(DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstString, MvvmCstString> data, object parent)
		{
			this.Data = data;
			Parent = parent;
		}

		/// <summary>
		/// Creates a view on this collection
		/// </summary>
		public DradeZa.Drc.DataDirectAcces.DrcObsViewCol<MvvmExtCstString> CreateView()
		{
			DrcObsViewCol<MvvmExtCstString> interfaceValue = new DrcObsViewCol<MvvmExtCstString>(this);
			return interfaceValue;
		}
		#endregion Creation/Destruction

		#region IMapLikeCollection Members

		/// <summary>
		/// Returns an item that is already instantiated, otherwise it is automatically created with default values.
		/// </summary>
		public MvvmExtCstString this[ulong key]
		{
			get
			{
				// Whatever Data's indexer does for a missing key applies here; the wrapper is then
				// attached to the item it returns.
				MvvmCstString ui = Data[key];
				if (ui.m_PartialExt == null)
					ui.m_PartialExt = new MvvmExtCstString(ui, this);
				return ui.m_PartialExt as MvvmExtCstString;
			}
			set
			{
				// Assigning through the indexer copies the value's contents into the item at key;
				// the stored item object is not replaced.
				CopyTo(value, key);
			}
		}

		#region Entry Creation/Remove
		/// <summary>
		/// Adds a new item having the given key
		/// </summary>
		public MvvmExtCstString CreateItem(ulong key)
		{
			MvvmCstString ui = Data.CreateItem(key);
			if (ui.m_PartialExt == null)
				ui.m_PartialExt = new MvvmExtCstString(ui, this);
			return ui.m_PartialExt as MvvmExtCstString;
		}

		/// <summary>
		/// Searches for a free key and if found adds a new item having the given key
		/// </summary>
		public MvvmExtCstString CreateItem(DradeZa.Drc.DataDirectAcces.AutoKeyGenType keyType = DradeZa.Drc.DataDirectAcces.AutoKeyGenType.TryCompactFromStart)
		{
			MvvmCstString ui = Data.CreateItem(keyType);
			if (ui.m_PartialExt == null)
				ui.m_PartialExt = new MvvmExtCstString(ui, this);
			return ui.m_PartialExt as MvvmExtCstString;
		}
		#endregion Entry Creation/Remove

		#region Accessor
		///<summary>
		/// Determines whether the map contains the specified key and return it if found.
		///</summary>
		public bool TryGetValue(ulong key, out MvvmExtCstString valueFoundResult)
		{
			MvvmCstString ui;
			var result = Data.TryGetValue(key, out ui);
			// The output is null whenever the lookup fails, but the lookup result is returned
			// unchanged, so it can be true with a null output if the stored item is null.
			valueFoundResult = null;
			if (result && ui != null)
			{
				if (ui.m_PartialExt == null)
					ui.m_PartialExt = new MvvmExtCstString(ui, this);
				valueFoundResult = ui.m_PartialExt as MvvmExtCstString;
			}
			return result;
		}

		///<summary>
		/// Returns an expected item that should already have been instantiated
		///</summary>
		/// <returns>null if not found</returns>
		public MvvmExtCstString GetValue(ulong key)
		{
			MvvmExtCstString valueFound;
			TryGetValue(key, out valueFound);
			return valueFound;
		}

		/// <summary>
		/// Gets the key linked to a given value.
		/// </summary>
		public bool TryGetKey(MvvmExtCstString item, out ulong keyFoundResult)
		{
			return Data.TryGetKey(item.Data, out keyFoundResult);
		}

		/// <summary>
		/// Gets the key of this item inside the map. It is a ulong object acting as an index directly from the database! 
		///</summary>
		/// <returns>0 if not found</returns>
		public ulong GetKey(MvvmExtCstString item)
		{
			return Data.GetKey(item.Data);
		}

		/// <summary>
		/// Gets an enumerable of unique keys in the map.
		/// </summary>
		public ICollection<ulong> Keys
		{
			get
			{
				return Data.Keys;
			}
		}
		#endregion Accessor

		List<MvvmExtCstString> m_Values;
		/// <summary>
		/// Gets the collection of values in the map.
		/// </summary>
		public ReadOnlyCollection<MvvmExtCstString> Values
		{
			get
			{
				if (m_Values == null)
				{
					// The list is only created on first access; from then on OnCollectionChange
					// refills it, so Values reflects changes only after that first read.
					m_Values = new List<MvvmExtCstString>(Data.Count);
					// Called after the list is assigned because OnCollectionChange does nothing
					// while m_Values is still null.
					OnCollectionChange();
				}
				// A new read-only view is returned each time, but it wraps the same list, so later
				// refills show through views already handed out.
				return new ReadOnlyCollection<MvvmExtCstString>(m_Values);
			}
		}
		#endregion IMapLikeCollection Members

		#region ICollection Members

		/// <summary>
		/// Thrown to show that CSV files never contain implicit key indexing
		/// </summary>
		public void Add(MvvmExtCstString item)
		{
			// Items in this map need an explicit key, so keyless adds are refused.
			throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}
		/// <summary>
		/// Adds the specified unique key and value to the map.
		/// </summary>
		public void Add(ulong key, MvvmExtCstString value)
		{
			Data.Add(key, value.Data);
		}

		public void Add(KeyValuePair<ulong, MvvmExtCstString> item)
		{
			Data.Add(new KeyValuePair<ulong, MvvmCstString>(item.Key, item.Value.Data));
		}

		public bool Contains(MvvmExtCstString item)
		{
			// A null item counts as not contained instead of throwing.
			return (item == null || !Data.Contains(item.Data)) ? false : true;
		}

		public bool Contains(object item)
		{
			return Contains(item as MvvmExtCstString);
		}

		/// <summary>
		/// Determines whether the map contains the specified key.
		/// </summary>
		public bool ContainsKey(ulong key)
		{
			return Data.ContainsKey(key);
		}

		///<summary>
		/// Copies the values of this map to the destination and do not copy the Ids (the key). 
		/// You may want to use CopyTo(IMvvmPartialMap dstMap, TKey dstKey) instead.
		///</summary>
		/// <param name="array">The dest array.</param>
		/// <param name="arrayIndex">Starting destination index [0..First.Dimension-1]</param>
		/// <remarks>To copy from a multi-dimensional array to an single-dimensional array, use CopyTo(Array array, int index) instead.</remarks>
		public void CopyTo(MvvmExtCstString[] array, int arrayIndex)
		{
			if(array == null)
				throw new ArgumentNullException("array", "MvvmExtCstStringObsMapBin.CopyTo: The supplied destination  array is a null reference.");

			// With nothing to copy, the array and index are not range-checked, so any arrayIndex
			// is accepted.
			if (Values.Count == 0)
				return;

			// An index equal to array.Length is rejected even when the copy would be empty;
			// copying into an empty array with items present always fails here.
			if (arrayIndex < 0 || arrayIndex >= array.Length)
				throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStringObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
			// Example: for an array of length 10 and arrayIndex 7, only 3 items fit, so 4 or more
			// items throw.
			if( Values.Count > array.Length - arrayIndex)
				throw new ArgumentException(string.Format("MvvmExtCstStringObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
			int destIndex = arrayIndex;
			foreach (var item in Values)
			{
				array[destIndex++] = item;
			}
		}

		#region Asynchronous copy from one other item's map inside the SAME instance of QuantumAQ

		/// <summary>
		/// Overwrites the given destination key (entry) inside this map container with a source key (entry) belonging to this same map container.
		/// The key remains the same, but the contents of the value-object is overwritten.
		/// </summary>
		public void CopyTo(ulong srcKey, ulong dstKey)
		{
			MvvmExtCstString srcInterfaceValue;
			TryGetValue(srcKey, out srcInterfaceValue);
			// The source and destination wrappers are fetched before the copy so that both items
			// have wrappers attached while the copy raises its notifications.
			var interfaceValue = this[dstKey];
			Data.CopyTo(srcKey, dstKey);
		}

		/// <summary>
		/// Overwrites the destination key (entry) inside this map from the source value belonging to the other map.
		/// The key remains the same, but the contents of the value-object is overwritten.
		/// </summary>
		public void CopyTo(MvvmExtCstString srcVal, ulong dstKey)
		{
			// Reading the indexer makes sure the destination item has a wrapper before it is
			// overwritten.
			var interfaceValue = this[dstKey];
			Data.CopyTo(srcVal.Data, dstKey);
		}

		/// <summary>
		/// 'destination.Replace(source, key)' to be executed inside this MVVM map.
		/// Overwrites the given destination item value from the given source item.
		/// </summary>
		public void CopyTo(MvvmExtCstString srcVal, MvvmExtCstString dstVal)
		{
			Data.CopyTo(srcVal.Data, dstVal.Data);
		}
		#endregion Asynchronous copy from one other item's map inside the SAME instance of QuantumAQ

		#region Asynchronous copy of one item's map to/from the OTHER instance of QuantumAQ
		///<summary>
		/// Overwrites the given destination item key (location) with the value belonging to the current source map.
		/// The key remains the same, but the contents of the value-object is overwritten.
		///</summary>
		public void CopyTo(ulong srcKey, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, MvvmExtCstString> dstMap, ulong dstKey)
		{
			MvvmExtCstString srcInterfaceValue;
			TryGetValue(srcKey, out srcInterfaceValue);
			// The destination map's Data is cast to dynamic so the call binds at run time to the
			// overload matching its concrete map type.
			var interfaceValue = dstMap[dstKey];
			Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
		}

		///<summary>
		/// Overwrites the given destination item key (location) with the value belonging to the current source map.
		/// The key remains the same, but the contents of the value-object is overwritten.
		///</summary>
		public void CopyTo(MvvmExtCstString srcVal, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, MvvmExtCstString> dstMap, ulong dstKey)
		{
			var interfaceValue = dstMap[dstKey];
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
		}

		/// <summary>
		/// 'destination.Replace(source)' to be executed inside this MVVM map.
		/// Overwrites the given destination item (belonging to The given destination MVVM map) value from the given source item (already belonging to this MVVM map).
		/// </summary>
		public void CopyTo(MvvmExtCstString srcVal, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, MvvmExtCstString> dstMap, MvvmExtCstString dstVal)
		{
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
		}
		#endregion Copy from/to another instance of QuantumAQ

		/// <summary>
		/// Overwrites the entries of the given map with the contents of the current source map
		/// </summary>
		public void CopyTo(DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, MvvmExtCstString> destination)
		{
			// Binding is dynamic, so a destination whose Data has no matching CopyTo overload
			// fails only at run time.
			Data.CopyTo((dynamic)destination.Data);
		}
		#endregion ICollection Members
		#region IDataSourcesObjectWithGenerics Members

		/// <summary>
		/// Creates a new array with only the current item's values
		/// </summary>
		public MvvmExtCstString[] ToValueArray()
		{
			var result = new MvvmExtCstString[Values.Count];
			var ie = 0;
			foreach (var value in Values)
			{
				result[ie++] = value;
			}
			return result;
		}

		/// <summary>
		/// Create an array of Key-Value pairs in order of insertion (zero-based index)
		/// </summary>
		public KeyValuePair<ulong, MvvmExtCstString>[] ToKeyValuePairArray()
		{
			var result = new KeyValuePair<ulong, MvvmExtCstString>[Values.Count];
			var ie = 0;
			foreach (var mo in Values)
			{
				// The key is read from each item's BinKey instead of a key lookup; the pairs
				// follow the order of Values.
				result[ie++] = new KeyValuePair<ulong, MvvmExtCstString>(mo.Data.ObjectInfo.BinKey, mo);
			}
			return result;
		}

		/// <summary>
		/// Get current number of used entries in the map.
		/// </summary>
		public Int32 Count
		{
			get
			{
				return Data.Count;
			}
		}
		#endregion IDataSourcesObjectWithGenerics Members

		#region MemWrapper Methods

		/// <summary>
		/// Returns yFixedSize
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return Data.IsFixedSize;
			}
		}

		#region Entry Creation/Remove
		/// <summary>
		/// Removes the given key (either used or not used)
		/// </summary>
		public bool Remove(ulong key)
		{
			return Data.Remove(key);
		}

		public bool Remove(MvvmExtCstString item)
		{
			return Data.Remove(item.Data);
		}

		///<summary>
		/// Upper layer application (DCA) UI helper infrastructure. Modifies the key of an existing item
		///</summary>
		public void Move(ulong oldKey, ulong newKey)
		{
			Data.Move(oldKey, newKey);
		}
		#endregion Entry Creation/Remove
		#endregion MemWrapper Methods

		#region IEnumerable Members

		///<summary>
		/// Returns an enumerator that iterates through the Current() values!
		///</summary>
		public IEnumerator<MvvmExtCstString> GetEnumerator()
		{
			try
			{
				// NotifyStart and NotifyStop bracket the whole iteration; the finally block runs
				// when the caller disposes the enumerator, even if the loop is left early.
				Data.CheckParentCollection(CheckParentCmd.NotifyStart);
				foreach (var ie in Data.Keys)
				{
					MvvmCstString ui;
					Data.TryGetValueLocked(ie, out ui);
					// Lazily attaches the wrapper so that items reached only by enumeration still
					// get one, and later lookups return this same instance.
					if (ui.m_PartialExt == null)
						ui.m_PartialExt = new MvvmExtCstString(ui, this);
					var interfaceValue = ui.m_PartialExt as MvvmExtCstString;
					yield return interfaceValue;

				}
			}
			finally
			{

				Data.CheckParentCollection(CheckParentCmd.NotifyStop);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			try
			{
				Data.CheckParentCollection(CheckParentCmd.NotifyStart);
				// The enumerator is returned before the finally block runs, so NotifyStop is sent
				// before any item is read, unlike the generic enumerator, which keeps the bracket
				// open for the whole loop.
				return Values.GetEnumerator();
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.NotifyStop);
			}
		}

		/// <summary>
		/// First value in automatically sorted Value of keys
		/// </summary>
		public MvvmExtCstString First()
		{
			// The 'as' cast gives null if Keys is not an IList<ulong>, and the next line then
			// throws.
			var indexable = Data.Keys as IList<ulong>; // keys are always sorted
			if (indexable.Count > 0)
				return GetValue(indexable[0]);
			// Mirrors the LINQ First contract: an empty map throws, while FirstOrDefault returns
			// null.
			throw new InvalidOperationException("NoElements");
		}

		/// <summary>
		///First value in automatically sorted Value of keys
		/// </summary>
		public MvvmExtCstString FirstOrDefault()
		{
			var indexable = Data.Keys as IList<ulong>; // keys are always sorted
			if (indexable.Count > 0)
				return GetValue(indexable[0]);
			return null;
		}
		/// <summary>
		///True if at least one value
		/// </summary>
		public bool Any()
		{
			return Count > 0;
		}


		#endregion IEnumerable Members
		#region IList Members

		int System.Collections.IList.Add(Object value)
		{
			// The value goes to the underlying map unchanged, so it must be of the type that map
			// accepts, not a wrapper.
			return ((IList)Data).Add(value);
		}

		void System.Collections.IList.Clear()
		{
			Data.Clear();
		}

		bool System.Collections.IList.Contains(Object value)
		{
			return Contains(value as MvvmExtCstString);
		}

		int System.Collections.IList.IndexOf(Object value)
		{
			var destVal = value as MvvmExtCstString;
			if (destVal == null)
				return -1;
			// The wrapper is unwrapped first because the underlying map holds MvvmCstString
			// objects.
			return ((IList)Data).IndexOf(destVal.Data);
		}

		void System.Collections.IList.Insert(Int32 index, Object value)
		{
			((IList)Data).Insert(index, value);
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

		void System.Collections.IList.Remove(Object value)
		{
			var destVal = value as MvvmExtCstString;
			if (destVal == null)
				return;
			((IList)Data).Remove(destVal.Data);
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			((IList)Data).RemoveAt(index);
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				// The list index is turned into a map key first, so positions follow the order of
				// the map's keys.
				var key = Data.KeyOfIndex((int)index);
				return this[key];
			}
			set
			{
				var key = Data.KeyOfIndex((int)index);
				var dstVal = value as MvvmExtCstString;
				// A value that is not an MvvmExtCstString is silently ignored.
				if (dstVal != null)
					this[key] = dstVal;
			}
		}
		#endregion IList Members

		#region ICollection Members

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			if(array == null)
				throw new ArgumentNullException("array", "MvvmExtCstStringObsMapBin.CopyTo: The supplied destination  array is a null reference.");

			// This range check runs before any count check, so even an empty map rejects an
			// out-of-range index.
			if(index < 0 ||  index >= array.Length)
				throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstStringObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
			if( Values.Count > array.Length - index)
				throw new ArgumentException(string.Format("MvvmExtCstStringObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
			int destIndex = index;
			foreach (var	 item in Values)
			{
				array.SetValue(item, destIndex++);
			}
		}
		/// <summary>
		/// Get current number of used entries in the map.
		/// </summary>
		int System.Collections.ICollection.Count
		{
			get
			{
				return Data.Count;
			}
		}

		// bool Is...  'false' is assumed for our collections, i.e. no thread-safe + generic functions.
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The collection reports itself as the lock object, although none of its own members take
		/// that lock.
		/// </summary>
		object System.Collections.ICollection.SyncRoot { get { return this; } }

		#endregion ICollection Members

		#region IDrcEditableObject Members

		#region extBase functions and Object Locking
		/// <summary>
		/// Called just before saving to the database
		/// </summary>
		public void OnSave()
		{
			// Shared custom values are saved too, so saving any one instance saves the values
			// shared by all instances.
			if (m_CustomsDW != null)
				foreach (var customValue in m_CustomsDW)
					customValue.Save(DrcCommitFlags.IsInReceives);
			if (m_SharedCustomsDW != null)
				foreach (var customValue in m_SharedCustomsDW.Values)
					customValue.Save(DrcCommitFlags.IsInReceives);
		}

		/// <summary>
		/// Not used yet
		/// </summary>
		public void OnSaved()
		{
		}

		/// <summary>
		/// Not used yet
		/// </summary>
		public void OnCommit()
		{
		}

		/// <summary>
		/// Restores the custom values.
		/// </summary>
		public void OnCancel()
		{
			// Cancelling one instance also restores the shared custom values for every other
			// instance.
			if (m_CustomsDW != null)
				foreach (var customValue in m_CustomsDW)
					customValue.Cancel(true);
			if (m_SharedCustomsDW != null)
				foreach (var customValue in m_SharedCustomsDW.Values)
					customValue.Cancel(true);
		}

		public void OnClear()
		{
			if (m_CustomsDW != null)
				foreach (var customValue in m_CustomsDW)
					customValue.Clear();
			if (m_SharedCustomsDW != null)
				foreach (var customValue in m_SharedCustomsDW.Values)
					customValue.Clear();
		}

		public void OnCopyTo(DradeZa.Drc.DataDirectAcces.IMvvmPartialExtInterface dest)
		{
			var ext = dest as MvvmExtCstStringObsMapBin;
			// Custom values are paired by position, so they are copied only when both objects hold
			// the same number of them; otherwise nothing is copied. Shared values need no copy
			// because both sides already hold the same object.
			if (ext != null && m_CustomsDW != null && ext.m_CustomsDW != null && m_CustomsDW.Count == ext.m_CustomsDW.Count)
			{
				for (int i = 0; i < m_CustomsDW.Count; i++)
				{
					var custom = m_CustomsDW[i];
					custom.CopyTo(ext.m_CustomsDW[i]);
				}
			}
		}

		public void OnRemove()
		{
		}


		public void OnDispose()
		{
		}

		#endregion extBase functions and Object Locking

		#endregion IDrcEditableObject Members

		#region INotifyCollectionChanged Members

		/// <summary>
		/// Indicates to an UI component that the binded object is a collection. Information about the change is transfered thru the transmitted arguments.
		/// </summary>
		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Notification method used for multiple changes and resets.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			// With no listener the args are not translated, which also skips creating wrappers for
			// the changed items.
			if (CollectionChanged == null)
				return;
			var originalArgs = args;
			switch (originalArgs.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						// The items arrive as underlying MvvmCstString objects and are replaced by
						// their wrappers, so listeners only ever see MvvmExtCstString items.
						var content = new ArrayList(originalArgs.NewItems);
						for (int i = 0; i < content.Count; i++)
						{
							// Assumes every item in the args is an MvvmCstString; any other type
							// gives null here and the next line throws.
							var ui = content[i] as MvvmCstString;
							if (ui.m_PartialExt == null)
								ui.m_PartialExt = new MvvmExtCstString(ui, this);
							content[i] = ui.m_PartialExt;
								}
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(originalArgs.Action, content, originalArgs.NewStartingIndex));
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					{
						var content = new ArrayList(originalArgs.OldItems);
						for (int i = 0; i < content.Count; i++)
						{
							var ui = content[i] as MvvmCstString;
							if (ui.m_PartialExt == null)
								ui.m_PartialExt = new MvvmExtCstString(ui, this);
							content[i] = ui.m_PartialExt;
						}
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(originalArgs.Action, content, originalArgs.OldStartingIndex));
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					{
						var newContent = new ArrayList(originalArgs.NewItems);
						for (int i = 0; i < newContent.Count; i++)
						{
							var ui = newContent[i] as MvvmCstString;
							if (ui.m_PartialExt == null)
								ui.m_PartialExt = new MvvmExtCstString(ui, this);
							newContent[i] = ui.m_PartialExt;
						}
						// Old items are translated too, so a listener can match the replaced
						// wrapper against the one it already holds.
						var oldContent = new ArrayList(originalArgs.OldItems);
						for (int i = 0; i < oldContent.Count; i++)
						{
							var ui = oldContent[i] as MvvmCstString;
							if (ui.m_PartialExt == null)
								ui.m_PartialExt = new MvvmExtCstString(ui, this);
							oldContent[i] = ui.m_PartialExt;
						}
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(originalArgs.Action, newContent, oldContent, originalArgs.NewStartingIndex));
					}
					break;
				case NotifyCollectionChangedAction.Move:
					{
						// A move carries the same items in NewItems and OldItems, so translating
						// NewItems is enough; both indexes are passed on.
						var content = new ArrayList(originalArgs.NewItems);
						for (int i = 0; i < content.Count; i++)
						{
							var ui = content[i] as MvvmCstString;
							if (ui.m_PartialExt == null)
								ui.m_PartialExt = new MvvmExtCstString(ui, this);
							content[i] = ui.m_PartialExt;
						}
						CollectionChanged(this, new NotifyCollectionChangedEventArgs(originalArgs.Action, content, originalArgs.NewStartingIndex, originalArgs.OldStartingIndex));
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					// Reset carries no items, so the args are passed on unchanged.
					CollectionChanged(this, originalArgs);
					break;
			}
		}

		#endregion INotifyCollectionChanged Members

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Reciprocating property needed because the interface 'INotifyPropertyChanged' does not support inheritance by itself.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the property change notification with the given arguments.
		/// </summary>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, args);
		}

		/// <summary>
		/// Return true if the property changed UI change notification is connected to at least one listener.
		/// </summary>
		/// <value>
		/// <c>true</c> if [needs notify property change]; otherwise, <c>false</c>.
		/// </value>
		public bool NeedsNotifyPropertyChange
		{
			get
			{
				return PropertyChanged != null;
			}
		}

		/// <summary>
		/// Called when the internal map dictionary changes without going thru the cyclic data form
		/// </summary>
		public void OnCollectionChange()
		{
			// Nothing is rebuilt until Values has been read once; before that, m_Values is null
			// and this call has no effect.
			if (m_Values != null)
			{
				var collection = Data.Values;
				// The list is cleared and refilled in place rather than replaced, so read-only
				// views from Values stay attached to it.
				m_Values.Clear();
				foreach (var ui in collection)
				{
					if (ui.m_PartialExt == null)
						ui.m_PartialExt = new MvvmExtCstString(ui, this);
					m_Values.Add(ui.m_PartialExt as MvvmExtCstString);
				}
			}
		}

		#endregion INotifyPropertyChanged Members
		#region ChangeCallbacks

		public void OnCreateItem(DradeZa.Drc.DataDirectAcces.IMvvmObjectInfo objectInfo)
		{
			// Attaches the wrapper as soon as the item is created, so later notifications find it
			// already set.
			var ui = Data[objectInfo.BinKey];
			if (ui.m_PartialExt == null)
				ui.m_PartialExt = new MvvmExtCstString(ui, this);
		}
		#endregion ChangeCallbacks

		#region Object Version
		/// <summary>
		/// This version value should be updated whenever the object properties are modified:
		/// It allows for the user to check if the running application is using a valid QuantumAQ instance.
		/// </summary>
		public Int32 ExtVersion{get{return 5;}}
		#endregion Object Version
		#region IMvvmPartialExtInterface Members
		/// <summary>
		/// Restores the value from the database (binary value). Resets the dirty flag.
		/// </summary>
		/// <param name="useLocalValue">if true use DataContext.ManagerNotifyableDR object if it exists.</param>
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

		public String MemberName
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

		/// <summary>
		/// Parses the string 's' and assigns it to the underlying data.
		/// </summary>
		public void Parse(string s, StPrecision stTimePrecision = StPrecision.Second)
		{
			Data.Parse(s, stTimePrecision);
		}

		/// <summary>
		/// Saves the underlying data using the given commit flags.
		/// </summary>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Notify)
		{
			Data.Save(autoCommit);
		}
		public void SaveAsXml(String csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.BackgroundThreadRecommended)
		{
			Data.Commit(flags);
		}
		/// <summary>
		/// Set the operational mode of the underlying data
		/// </summary>
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		/// <summary>
		/// Returns a string representation of the value formatedusing the format and optional culture.
		/// </summary>
		public String ToString(String format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		/// <summary>
		/// Parse the string 's' if recognized then assign it and returns true
		/// else return false.
		/// </summary>
		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Second)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		public void CopyTo(MvvmExtCstStringObsMapBin destination)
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

		public ADrcContext DataContext { get { return Data.DataContext; } set { Data.DataContext = value; } }

		#endregion IMvvmPartialExtInterface Members

		#region IDisposable Members

		/// <summary>
		/// Disposes the underlying data.
		/// </summary>
		public void Dispose()
		{
			Data.Dispose();
		}

		#endregion IDisposable Members

	}
}
