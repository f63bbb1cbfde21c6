/*
 * Presents a string-keyed map of MvvmCstCompOneHeat items as a map of MvvmExtCstCompOneHeat
 * extension objects, forwarding storage, editing, copying and saving to the wrapped DrcMvvmObsMap
 * in Data. Each item keeps its extension in its m_PartialExt field, created on first access with
 * this map as owner, so every read path returns the same extension object for an item.
 * Collection-change notifications coming from Data are re-raised with underlying items swapped for
 * their extensions, and a cached value list is rebuilt on each change once it exists. Custom data
 * wrappers, either per instance or shared through a static dictionary by key, follow the save,
 * cancel and clear callbacks.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using DradeZa.Drc;
	using DradeZa.Drc.DataDirectAcces;

	#region Specialized DrcMvvmObsMap CodeGeneration.Generated ExtDataObj

	/// <summary>
	/// Collection, list and dictionary-style members all read through Data, so Count, order and
	/// keys are those of the wrapped map; the only state of its own is the custom wrapper list, the
	/// shared wrapper dictionary and the cached value list.
	/// </summary>
	public sealed class MvvmExtCstCompOneHeatObsMapString : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstCompOneHeat>, IMvvmPartialMap<string, MvvmExtCstCompOneHeat>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
	{
		/// <summary>
		/// Per-instance custom wrappers in creation order; created on the first AddCustomDW call
		/// without a static key, and null until then, which the On* callbacks check for.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so one dictionary is shared by every instance of this class; wrappers stored
		/// here are saved, cancelled and cleared by each instance's callbacks.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		public DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat> Data { get; private set; }

		public object Parent { get; private set; } = null;

		object IMvvmPartialMap<string, MvvmExtCstCompOneHeat>.Data { get { return Data; } }
		/// <summary>
		/// Without staticKey a fresh wrapper is appended to this instance's list; with a key, the
		/// wrapper first stored under that key is returned to every later caller, and its
		/// initialValue and defaultValue arguments are then ignored.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, string staticKey = null)
		{
			CustomDataWrapper<FieldT> customDW;
			if (staticKey == null)
			{
				if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
				customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(customDW);
			}
			else
			{
				if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
				DrcBaseDataWrapper exitingCustomDW;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out exitingCustomDW))
				{
					customDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customDW);
				}
				else customDW = (CustomDataWrapper<FieldT>)exitingCustomDW;
			}
			return customDW;
		}
		/// <summary>
		/// Same lookup and sharing rules as the other overload, but the new wrapper is built over
		/// linkedEnumStorage instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default, string staticKey = null)
		{
			CustomDataWrapper<FieldT> customDW;
			if (staticKey == null)
			{
				if (m_CustomsDW == null) { m_CustomsDW = new List<DrcBaseDataWrapper>(); }
				customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(customDW);
			}
			else
			{
				if (m_SharedCustomsDW == null) { m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>(); }
				DrcBaseDataWrapper exitingCustomDW;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out exitingCustomDW))
				{
					customDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customDW);
				}
				else customDW = (CustomDataWrapper<FieldT>)exitingCustomDW;
			}
			return customDW;
		}

		/// <summary>
		/// Parameterless constructor is private, so instances come only from the internal
		/// constructor with a map and a parent.
		/// </summary>
		MvvmExtCstCompOneHeatObsMapString() { }

		/// <summary>
		/// Stores the map and parent as given; no extension objects are created here, they appear
		/// lazily as items are read.
		/// </summary>
		internal MvvmExtCstCompOneHeatObsMapString(DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat> data, object parent)
		{
			Data = data;
			Parent = parent;
		}

		#region Partial methods

		public DrcObsViewCol<MvvmExtCstCompOneHeat> CreateView() => new DrcObsViewCol<MvvmExtCstCompOneHeat>(this);

		#region About MVVM Map extension

		/// <summary>
		/// Reads fetch the underlying item and attach its extension on first use; writes do not
		/// replace the stored object but copy the given value's data into the item at key through
		/// CopyTo.
		/// </summary>
		public MvvmExtCstCompOneHeat this[string key]
		{
			get
			{
				var item = Data[key];
				if (item.m_PartialExt == null) { item.m_PartialExt = new MvvmExtCstCompOneHeat(item, this); }
				return item.m_PartialExt as MvvmExtCstCompOneHeat;
			}
			set { CopyTo(value, key); }
		}

		/// <summary>
		/// Creates the item in Data under the given key, then returns its extension, attaching one
		/// if Data did not.
		/// </summary>
		public MvvmExtCstCompOneHeat CreateItem(string key)
		{
			var item = Data.CreateItem(key);
			if (item.m_PartialExt == null) { item.m_PartialExt = new MvvmExtCstCompOneHeat(item, this); }
			return item.m_PartialExt as MvvmExtCstCompOneHeat;
		}

		public MvvmExtCstCompOneHeat CreateItem(AutoKeyGenType keyType = AutoKeyGenType.KeyMaxValPlusOne)
		{
			var item = Data.CreateItem(keyType);
			if (item.m_PartialExt == null) { item.m_PartialExt = new MvvmExtCstCompOneHeat(item, this); }
			return item.m_PartialExt as MvvmExtCstCompOneHeat;
		}

		/// <summary>
		/// Returns Data's containsKey result even when the stored item is null; in that case the
		/// out value stays null.
		/// </summary>
		public bool TryGetValue(string key, out MvvmExtCstCompOneHeat valueFoundResult)
		{
			MvvmCstCompOneHeat item;
			var containsKey = Data.TryGetValue(key, out item);
			valueFoundResult = null;
			if (containsKey && item != null)
			{
				if (item.m_PartialExt == null) { item.m_PartialExt = new MvvmExtCstCompOneHeat(item, this); }
				valueFoundResult = item.m_PartialExt as MvvmExtCstCompOneHeat;
			}
			return containsKey;
		}

		/// <summary>
		/// Returns null when the key is absent, because the TryGetValue result is discarded.
		/// </summary>
		public MvvmExtCstCompOneHeat GetValue(string key)
		{
			MvvmExtCstCompOneHeat value;
			TryGetValue(key, out value);
			return value;
		}

		/// <summary>
		/// Keys are looked up by the underlying item, so an extension belonging to another map's
		/// item is only found if its Data is stored here.
		/// </summary>
		public bool TryGetKey(MvvmExtCstCompOneHeat item, out string keyFoundResult) => Data.TryGetKey(item.Data, out keyFoundResult);

		public string GetKey(MvvmExtCstCompOneHeat item) => Data.GetKey(item.Data);

		public ICollection<string> Keys => Data.Keys;

		/// <summary>
		/// The first read allocates the cache and fills it through OnCollectionChange; later reads
		/// return a new read-only wrapper over the same list, so earlier wrappers see later
		/// rebuilds.
		/// </summary>
		public ReadOnlyCollection<MvvmExtCstCompOneHeat> Values
		{
			get
			{
				if (m_Values == null)
				{
					m_Values = new List<MvvmExtCstCompOneHeat>(Data.Count);
					OnCollectionChange();
				}
				return new ReadOnlyCollection<MvvmExtCstCompOneHeat>(m_Values);
			}
		}
		private List<MvvmExtCstCompOneHeat> m_Values;

		/// <summary>
		/// Values need keys in this map, so adding without a key always throws.
		/// </summary>
		public void Add(MvvmExtCstCompOneHeat item) => throw new System.NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");

		public void Add(string key, MvvmExtCstCompOneHeat value) => Data.Add(key, value.Data);

		public void Add(KeyValuePair<string, MvvmExtCstCompOneHeat> item) => Data.Add(new KeyValuePair<string, MvvmCstCompOneHeat>(item.Key, item.Value.Data));

		/// <summary>
		/// A null item returns false instead of reaching Data.
		/// </summary>
		public bool Contains(MvvmExtCstCompOneHeat item) => item == null ? false : Data.Contains(item.Data);
		public bool Contains(object item) => Contains(item as MvvmExtCstCompOneHeat);

		public bool ContainsKey(string key) => Data.ContainsKey(key);

		public void CopyTo(MvvmExtCstCompOneHeat[] array, int arrayIndex)
		{
			if (array == null) { throw new ArgumentNullException("array", $"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: The supplied destination  array is a null reference."); }
			// Returning before the index checks means an empty map accepts any arrayIndex without
			// throwing.
			if (Values.Count == 0) { return; }
			if (arrayIndex < 0 || arrayIndex >=  array.Length) { throw new ArgumentOutOfRangeException("array",
				$"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: arrayIndex: {arrayIndex} do not fit inside array length: {array.Length}"); }
			// Example: array length 5, arrayIndex 3, 3 values: 3 > 5 - 3, so ArgumentException is
			// thrown before anything is written.
			if ((Values.Count) > array.Length - arrayIndex) { throw new ArgumentException(
				$"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: No enough space inside array[{arrayIndex}..{array.Length}] to store {Values.Count} items."); }

			int val_i = arrayIndex;
			foreach (var item in Values) { array[val_i++] = item; }
		}

		/// <summary>
		/// Reading the source through TryGetValue and the destination through the indexer attaches
		/// extension objects to both items before Data copies the data.
		/// </summary>
		public void CopyTo(string srcKey, string dstKey)
		{
			MvvmExtCstCompOneHeat srcVal; TryGetValue(srcKey, out srcVal);
			var dstVal = this[dstKey];
			Data.CopyTo(srcKey, dstKey);
		}

		public void CopyTo(MvvmExtCstCompOneHeat srcVal, string dstKey)
		{
			var dstVal = this[dstKey];
			Data.CopyTo(srcVal.Data, dstKey);
		}

		public void CopyTo(MvvmExtCstCompOneHeat srcVal, MvvmExtCstCompOneHeat dstVal)
		{
			Data.CopyTo(srcVal.Data, dstVal.Data);
		}


		/// <summary>
		/// dstMap.Data is exposed only as object, so the dynamic cast lets the Data.CopyTo overload
		/// be chosen at run time from the destination map's real type.
		/// </summary>
		public void CopyTo(string srcKey, IMvvmPartialMap<string, MvvmExtCstCompOneHeat> dstMap, string dstKey)
		{
			MvvmExtCstCompOneHeat srcVal; TryGetValue(srcKey, out srcVal);
			var dstVal = dstMap[dstKey];
			Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
		}

		public void CopyTo(MvvmExtCstCompOneHeat srcVal, IMvvmPartialMap<string, MvvmExtCstCompOneHeat> dstMap, string dstKey)
		{
			var dstVal = dstMap[dstKey];
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
		}

		public void CopyTo(MvvmExtCstCompOneHeat srcVal, IMvvmPartialMap<string, MvvmExtCstCompOneHeat> dstMap, MvvmExtCstCompOneHeat dstVal)
		{
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
		}

		public void CopyTo(IMvvmPartialMap<string, MvvmExtCstCompOneHeat> destination)
		{
			Data.CopyTo((dynamic)destination.Data);
		}

		/// <summary>
		/// Order follows the cached Values list, which matches Data.Values at its last rebuild.
		/// </summary>
		public MvvmExtCstCompOneHeat[] ToValueArray()
		{
			var keyValues = new MvvmExtCstCompOneHeat[Values.Count];
			int i = 0;
			foreach (var item in Values) { keyValues[i++] = item; }
			return keyValues;
		}

		public KeyValuePair<string, MvvmExtCstCompOneHeat>[] ToKeyValuePairArray()
		{
			var keyValues = new KeyValuePair<string, MvvmExtCstCompOneHeat>[Values.Count];
			int i = 0;
			// The key is read from each item's ObjectInfo.StringKey, not from Data.Keys.
			foreach (var item in Values) { keyValues[i++] = new KeyValuePair<string, MvvmExtCstCompOneHeat>(item.Data.ObjectInfo.StringKey, item); }
			return keyValues;
		}
		#endregion
		#endregion

		#region ICollection<ItemT>, IEnumerable<ItemT> members

		public int Count => Data.Count;

		public bool IsFixedSize => Data.IsFixedSize;

		/// <summary>
		/// Remove, Count, Move and IsFixedSize all act on Data; extension objects stay attached to
		/// their items.
		/// </summary>
		public bool Remove(string key) => Data.Remove(key);

		public bool Remove(MvvmExtCstCompOneHeat item) => Data.Remove(item.Data);

		public void Move(string oldKey, string newKey)
		{
			Data.Move(oldKey, newKey);
		}

		/// <summary>
		/// Being an iterator, BeginEnumUI runs on the first MoveNext and EndEnumUI in finally when
		/// iteration ends or the enumerator is disposed. The key count is read once at the start,
		/// and Data.Keys must be an IList&lt;string&gt;.
		/// </summary>
		public IEnumerator<MvvmExtCstCompOneHeat> GetEnumerator()
		{
			try
			{
				Data.CheckParentCollection(CheckParentCmd.BeginEnumUI);
				var keys = Data.Keys as IList<string>;
				var len = keys.Count;
				for (int i = 0; i < len; i++)
				{
					MvvmCstCompOneHeat item;
					// The locked lookup is used while the BeginEnumUI bracket is open.
					Data.TryGetValueLocked(keys[i], out item);
					if (item.m_PartialExt == null) { item.m_PartialExt = new MvvmExtCstCompOneHeat(item, this); }
					var value = item.m_PartialExt as MvvmExtCstCompOneHeat;
					yield return value;
				}
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndEnumUI);
			}
		}
		/// <summary>
		/// The finally runs as soon as the enumerator is returned, so the Begin/End pair surrounds
		/// only the Values read, and iteration then walks the cached list.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			try
			{
				Data.CheckParentCollection(CheckParentCmd.BeginEnumUI);
				return Values.GetEnumerator();
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndEnumUI);
			}
		}

		#region Recompose Results

		/// <returns>first value in the dictionary</returns>
		public MvvmExtCstCompOneHeat First()
		{
			// Position 0 of Data.Keys defines the first value.
			var keys = Data.Keys as IList<string>;

			if (keys.Count > 0) { return GetValue(keys[0]); }
			// An empty map throws here; FirstOrDefault returns null instead.
			throw new InvalidOperationException("NoElements");

		}

		public MvvmExtCstCompOneHeat FirstOrDefault()
		{
			var keys = Data.Keys as IList<string>;

			if (keys.Count > 0) { return GetValue(keys[0]); }
			return default(MvvmExtCstCompOneHeat);
		}

		public bool Any()
		{
			if (Count > 0) { return true; }
			return false;
		}

		#endregion

		#endregion
		#region ICollection members
		/// <summary>
		/// Add and Insert pass the object unchanged to Data's IList, while IndexOf and Remove below
		/// unwrap an extension to its Data first.
		/// </summary>
		int IList.Add(object value) => ((IList)Data).Add(value);

		void IList.Clear() => Data.Clear();
		bool IList.Contains(object value) => Contains(value as MvvmExtCstCompOneHeat);
		int IList.IndexOf(object value)
		{
			if (value is MvvmExtCstCompOneHeat v) { return ((IList)Data).IndexOf(v.Data); }
			return -1;
		}

		void IList.Insert(int index, object value) => ((IList)Data).Insert(index, value);

		bool IList.IsFixedSize => Data.IsFixedSize;

		bool IList.IsReadOnly => Data.IsReadOnly;

		void IList.Remove(object value) { if (value is MvvmExtCstCompOneHeat v) { ((IList)Data).Remove(v.Data); } }

		void IList.RemoveAt(int index) => ((IList)Data).RemoveAt(index);

		object IList.this[int index]
		{
			get
			{
				// Converts the position to a key so the extension object is returned through the
				// string indexer.
				var key = Data.KeyOfIndex(index);
				return this[key];
			}
			set
			{
				var key = Data.KeyOfIndex(index);
				// Values of other types are ignored without error.
				if (value is MvvmExtCstCompOneHeat typedValue) { this[key] = typedValue; }
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null) { throw new ArgumentNullException("array", $"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: The supplied destination  array is a null reference."); }
			// No empty-map shortcut here: an empty map with index 0 and an empty array still
			// throws because 0 >= 0.
			if (index < 0 || index >= array.Length) { throw new ArgumentOutOfRangeException("array",
				$"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: arrayIndex: {index} do not fit inside array length: {array.Length}"); }
			if ((Values.Count) > array.Length - index) { throw new ArgumentException(
				$"{nameof(MvvmExtCstCompOneHeatObsMapString)}.{nameof(CopyTo)}: No enough space inside array[{index}..{array.Length}] to store {Values.Count} items."); }

			int val_i = index;
			foreach (var item in Values) { array.SetValue(item, val_i++); }
		}

		int System.Collections.ICollection.Count => this.Count;
		bool ICollection.IsSynchronized => false;
		/// <summary>
		/// Locking uses this instance, and IsSynchronized reports no built-in synchronization.
		/// </summary>
		object ICollection.SyncRoot => this;
		#endregion
		#region Part of IMvvmPartialExtInterface members

		public void OnSave()
		{
		   // Saving uses DrcCommitFlags.StatusExtension; shared wrappers are saved again by every
		   // instance that calls OnSave.
		   if (m_CustomsDW != null) foreach (var customDW in m_CustomsDW) { customDW.Save(DrcCommitFlags.StatusExtension); }
		   if (m_SharedCustomsDW != null) foreach (var customDW in m_SharedCustomsDW.Values) { customDW.Save(DrcCommitFlags.StatusExtension); }
		}
		public void OnSaved() { } 
		public void OnCommit() { } 
		public void OnCancel()
		{
		   if (m_CustomsDW != null) foreach (var customDW in m_CustomsDW) { customDW.Cancel(); }
		   if (m_SharedCustomsDW != null) foreach (var customDW in m_SharedCustomsDW.Values) { customDW.Cancel(); }
		}
		public void OnClear()
		{
		   if (m_CustomsDW != null) foreach (var customDW in m_CustomsDW) { customDW.Clear(); }
		   if (m_SharedCustomsDW != null) foreach (var customDW in m_SharedCustomsDW.Values) { customDW.Clear(); }
		}
		/// <summary>
		/// Only per-instance wrappers are copied, pairwise by position, and only when the
		/// destination is this type and both lists exist with equal counts; otherwise nothing is
		/// copied. Shared wrappers are already the same static objects for both maps.
		/// </summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{ 
			var destObj = dest as MvvmExtCstCompOneHeatObsMapString;
			if (destObj != null && m_CustomsDW != null && destObj.m_CustomsDW != null && m_CustomsDW.Count == destObj.m_CustomsDW.Count)
			{
				for (int i = 0; i < m_CustomsDW.Count; i++) m_CustomsDW[i].CopyTo(destObj.m_CustomsDW[i]);
			}	
		}
		public void OnRemove(){ }
		public void OnDispose() 
		{
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Each case copies the item lists into new ArrayLists, replaces every underlying item with
		/// its extension (creating it if needed) and re-raises with this as sender, keeping the
		/// original indexes, so listeners never see MvvmCstCompOneHeat objects. Nothing is built
		/// when there are no subscribers.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
		   if (CollectionChanged != null)
		   {
			  switch (args.Action)
			  {
				 case NotifyCollectionChangedAction.Add:
					{
					   var newItems = new System.Collections.ArrayList(args.NewItems);
					   for (int i = 0; i < newItems.Count; i++)
					   {
						  var dataItem = newItems[i] as MvvmCstCompOneHeat;
						  if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
						  newItems[i] = dataItem.m_PartialExt;
					   }
					   CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
				   }
				   break;
				 case NotifyCollectionChangedAction.Remove:
					{
					   var oldItems = new System.Collections.ArrayList(args.OldItems);
					   for (int i = 0; i < oldItems.Count; i++)
					   {
						  var dataItem = oldItems[i] as MvvmCstCompOneHeat;
						  if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
						  oldItems[i] = dataItem.m_PartialExt;
					   }
					   CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
				   }
				   break;
				 case NotifyCollectionChangedAction.Replace:
					{
					   var newItems = new System.Collections.ArrayList(args.NewItems);
					   for (int i = 0; i < newItems.Count; i++)
					   {
						  var dataItem = newItems[i] as MvvmCstCompOneHeat;
						  if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
						  newItems[i] = dataItem.m_PartialExt;
					   }
					   var oldItems = new System.Collections.ArrayList(args.OldItems);
					   for (int i = 0; i < oldItems.Count; i++)
					   {
						  var dataItem = oldItems[i] as MvvmCstCompOneHeat;
						  if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
						  oldItems[i] = dataItem.m_PartialExt;
					   }
					   CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
				   }
				   break;
				 case NotifyCollectionChangedAction.Move:
					{
					   var newItems = new System.Collections.ArrayList(args.NewItems);
					   for (int i = 0; i < newItems.Count; i++)
					   {
						  var dataItem = newItems[i] as MvvmCstCompOneHeat;
						  if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
						  newItems[i] = dataItem.m_PartialExt;
					   }
					   // For a move, the same items sit at both positions, so only NewItems is
					   // converted and both starting indexes are passed.
					   CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
				   }
				   break;
				 case NotifyCollectionChangedAction.Reset:
					{
					   // Reset carries no items, so the original arguments are forwarded
					   // unchanged.
					   CollectionChanged(this, args);
				   }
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
		/// Nothing is built until Values has been read once; after that each call clears the cache
		/// and refills it in Data.Values order.
		/// </summary>
		public void OnCollectionChange()
		{
		   if (m_Values != null)
		   {
			  var currCol = Data.Values;
			  m_Values.Clear();
			  foreach (var dataItem in currCol)
			  {
				 if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
				 m_Values.Add(dataItem.m_PartialExt as MvvmExtCstCompOneHeat);
			  }
		   }
		}

		/// <summary>
		/// Attaches the extension as soon as Data reports a new item, looked up by its string key.
		/// </summary>
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
		   var dataItem = Data[objectInfo.StringKey];
		   if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompOneHeat(dataItem, this); }
		}

		public int ExtVersion { get { return 5; } }

		#endregion

		#region IDrcEditableObject implementation

		/// <summary>
		/// All IDrcEditableObject members forward to Data, so dirty state, notifications, modes and
		/// read-only flags are those of the wrapped map.
		/// </summary>
		public void Cancel(bool useLocalValue = true) => Data.Cancel(useLocalValue);

		public bool IsDirty { get => Data.IsDirty; set => Data.IsDirty = value; }

		public bool IsDrcNotificationActive { get => Data.IsDrcNotificationActive; set => Data.IsDrcNotificationActive = value; }

		public string MemberName => Data.MemberName;

		public bool IsLocal => Data.IsLocal;

		public bool IsMvvmNotificationActive { get => Data.IsMvvmNotificationActive; set => Data.IsMvvmNotificationActive = value; }

		public bool IsNotValidIfMaxVal { get => Data.IsNotValidIfMaxVal; set => Data.IsNotValidIfMaxVal = value; }

		public bool IsNotValidIfMinVal { get => Data.IsNotValidIfMinVal; set => Data.IsNotValidIfMinVal = value; }

		public bool IsReadOnly { get => Data.IsReadOnly; set => Data.IsReadOnly = value; }

		public void Parse(string s, StPrecision stTimePrecision = StPrecision.StSec) => Data.Parse(s, stTimePrecision);

		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Data) => Data.Save(autoCommit);

		public void SaveAsXml(string csFullPath) => Data.SaveAsXml(csFullPath);

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.EventUI) => Data.Commit(flags);

		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
				=> Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);

		public string ToString(string format, IFormatProvider formatProvider) => Data.ToString(format, formatProvider);

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.StSec) => Data.TryParse(s, stTimePrecision);

		#endregion

		#region MVVM ICollection<MvvMCstCell> and MVVM IDictionary<string, MvvCstCell> implementation

		/// <summary>
		/// Copies the whole underlying map into the destination's map.
		/// </summary>
		public void CopyTo(MvvmExtCstCompOneHeatObsMapString destination) => Data.CopyTo(destination.Data);

		public void Clear() => Data.Clear();

		/// <summary>
		/// Reset local modification and reset field value with their default value
		/// </summary>
		public void ResetData() => Data.ResetData();

		/// <summary>
		/// Reset local modification and reset field value with their current stored values (ie last save state)
		/// </summary>
		public void ResetUI() => Data.ResetUI();

		public ADrcContext DataContext { get => Data.DataContext; set => Data.DataContext = value; }
		#endregion

		/// <summary>
		/// Disposes the wrapped map passed to the constructor; OnDispose above does nothing.
		/// </summary>
		public void Dispose() => Data.Dispose();
	}
	#endregion
}
