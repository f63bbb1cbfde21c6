namespace DradeZa.Drc.Data.QuantumAQ
{
	#region namespaces
	using DradeZa.Drc;
	using DradeZa.Drc.DataDirectAcces;
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Collections;
	using System.ComponentModel;
	using System.Resources;
	using System.Linq;
	#endregion

	/// <summary>[PM]MvvmExtCstCompOneLaneObsMapBin</summary>
	public sealed class MvvmExtCstCompOneLaneObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstCompOneLane>, IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
	{
		#region private members

		/// <summary>
		/// Wrappers owned by this instance alone. OnCopyTo pairs them by position, so the order of
		/// AddCustomDW calls must match between instances.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;

		/// <summary>
		/// One store for the whole process, shared by every instance, so a value registered under a
		/// key is seen, saved, cancelled and cleared by each map that holds it.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		/// <summary>
		/// Cache of view-model items behind Values. It stays null until Values is first read and is
		/// then rebuilt by OnCollectionChange.
		/// </summary>
		private List<MvvmExtCstCompOneLane> m_Values;
		#endregion

		#region public members

		/// <summary>[PM]Data</summary>
		public DrcMvvmObsMap<UInt64, Id2sCstCompOneLane, MvvmCstCompOneLane> Data { get; private set; }

		/// <summary>[PM]Parent</summary>
		public Object Parent { get; private set; }

		#region IMvvmPartialMap Members

		Object IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane>.Data { get { return Data; } }
		#endregion IMvvmPartialMap Members


		/// <summary>
		/// Registers a custom value. With a null staticKey the wrapper is private to this instance;
		/// with a key it is taken from, or added to, the process-wide store.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, string staticKey=null)
		{
			CustomDataWrapper<FieldT> cdw;
			if(staticKey==null)
			{
				if(m_CustomsDW==null)
				{
					m_CustomsDW=new List<DrcBaseDataWrapper>();
				}
				cdw=new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(cdw);
			}
			else
			{
				// The lazy creation is not guarded, so two threads arriving at once can each build
				// a dictionary, and the entries added to the one that is replaced are lost.
				if(m_SharedCustomsDW==null)
				{
					m_SharedCustomsDW=new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				// A key seen before returns the wrapper already stored and ignores initialValue
				// and defaultValue. A second call with the same key but another FieldT throws
				// InvalidCastException at the cast below.
				if(!m_SharedCustomsDW.TryGetValue(staticKey, out DrcBaseDataWrapper dw))
				{
					cdw=new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					// If another thread added the key between the lookup and this call, TryAdd
					// returns false and this caller keeps a wrapper that is not the one stored.
					m_SharedCustomsDW.TryAdd(staticKey, cdw);
				}
				else
				{
					cdw=(CustomDataWrapper<FieldT>)dw;
				}
			}
			return cdw;
		}

		/// <summary>
		/// Same rules as the overload above, but the wrapper is built over linkedEnumStorage
		/// instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey=null)
		{
			CustomDataWrapper<FieldT> cdw;
			if(staticKey==null)
			{
				if(m_CustomsDW==null)
				{
					m_CustomsDW=new List<DrcBaseDataWrapper>();
				}
				cdw=new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(cdw);
			}
			else
			{
				if(m_SharedCustomsDW==null)
				{
					m_SharedCustomsDW=new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				if(!m_SharedCustomsDW.TryGetValue(staticKey, out DrcBaseDataWrapper dw))
				{
					cdw=new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, cdw);
				}
				else
				{
					cdw=(CustomDataWrapper<FieldT>)dw;
				}
			}
			return cdw;
		}
		#endregion public members

		#region protected and private members

		private MvvmExtCstCompOneLaneObsMapBin()
		{
		}

		// Intern use only. User must call DrcManager.CreateItem instead.
		internal MvvmExtCstCompOneLaneObsMapBin(DrcMvvmObsMap<UInt64, Id2sCstCompOneLane, MvvmCstCompOneLane> data, Object parent)
		{
			Data = data;
			Parent = parent;
		}
		#endregion protected and private members

		#region public methods
		/// <summary>[PM]CreateView</summary>
		/// <returns>the new view</returns>
		/// <example>
		/// <code>
		/// foreach(var vi in myMap.CreateView())
		/// {
		///     DrcMessageBox.Show(vi.ToString());
		/// }
		/// </code>
		/// </example>
		public DrcObsViewCol<MvvmExtCstCompOneLane> CreateView()
		{
			return new DrcObsViewCol<MvvmExtCstCompOneLane>(this);
		}

		/// <summary>[PM]this[key]</summary>
		/// <param name="key">The key of the item.</param> 
		/// <returns>The item = null is the key does not exists.</returns>
		public MvvmExtCstCompOneLane this[UInt64 key]
		{
			// Every accessor builds the view-model item on first access and stores it on the data
			// item, so the same key always returns the same wrapper object.
			get
			{
				MvvmCstCompOneLane d=Data[key];
				if(d.m_PartialExt==null)
				{
					d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
				}
				return d.m_PartialExt as MvvmExtCstCompOneLane;
			}
			set
			{
				// Assignment copies the value's data into the item at key and never replaces the
				// stored object.
				CopyTo(value, key);
			}
		}

		/// <summary>[PM]CreateItem</summary>
		/// <param name="key">The key to create the item with.</param> 
		/// <returns>The created item (Old item if it already exists)</returns>
		public MvvmExtCstCompOneLane CreateItem(UInt64 key)
		{
			MvvmCstCompOneLane d=Data.CreateItem(key);
			if(d.m_PartialExt==null)
			{
				d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
			}
			return d.m_PartialExt as MvvmExtCstCompOneLane;
		}
		/// <summary>[PM]CreateItem</summary>
		/// <param name="keyType">Type of automatically generated key. Default = SameAsBaseType.</param> 
		/// <returns>A newly created item.</returns>
		public MvvmExtCstCompOneLane CreateItem(AutoKeyGenType keyType =AutoKeyGenType.SameAsBaseType)
		{
			MvvmCstCompOneLane d=Data.CreateItem(keyType);
			if(d.m_PartialExt==null)
			{
				d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
			}
			return d.m_PartialExt as MvvmExtCstCompOneLane;
		}
		/// <summary>[PM]TryGetValue</summary>
		/// <param name="key">The key for which a value is required.</param> 
		/// <param name="valueFoundResult">The out parameter receiving the item if found or null if not found.</param> 
		/// <returns>True if item is found in collection or false if not.</returns>
		public bool TryGetValue(UInt64 key, out MvvmExtCstCompOneLane valueFoundResult)
		{
			MvvmCstCompOneLane d;
			bool result=Data.TryGetValue(key, out d);
			valueFoundResult=null;
			// A found entry whose data is null still returns true, but gives a null item.
			if(result && d!=null)
			{
				if(d.m_PartialExt==null)
				{
					d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
				}
				valueFoundResult=d.m_PartialExt as MvvmExtCstCompOneLane;
			}
			return result;
		}

		/// <summary>[PM]GetValue</summary>
		/// <param name="key">The key for which a value is required.</param> 
		/// <returns>The found item or null if not found.</returns>
		public MvvmExtCstCompOneLane GetValue(UInt64 key)
		{
			MvvmExtCstCompOneLane myResult;
			TryGetValue(key, out myResult);
			return myResult;
		}
		/// <summary>[PM]TryGetKey</summary>
		/// <param name="item">The item for which a key is required.</param> 
		/// <param name="keyFoundResult">The out parameter receiving the key if found or zero if not found.</param> 
		/// <returns>True if item is found in collection or false if not.</returns>
		public bool TryGetKey(MvvmExtCstCompOneLane item, out UInt64 keyFoundResult)
		{
			return Data.TryGetKey(item.Data, out keyFoundResult);
		}
		/// <summary>[PM]GetKey</summary>
		/// <param name="item">The item for which a key is required.</param> 
		/// <returns>The key of found item or zero if not found.</returns>
		public UInt64 GetKey(MvvmExtCstCompOneLane item)
		{
			return Data.GetKey(item.Data);
		}

		/// <summary>[PM]Keys</summary>
		public ICollection<UInt64> Keys { get { return Data.Keys; } }

		/// <summary>[PM]Values</summary>
		public ReadOnlyCollection<MvvmExtCstCompOneLane> Values
		{
			get
			{
				if(m_Values==null)
				{
					// OnCollectionChange refills only a non-null list, so the list must be created
					// before it is called. After that first read the cache is kept current by
					// later collection changes.
					m_Values=new List<MvvmExtCstCompOneLane>(Data.Count);
					OnCollectionChange();
				}
				// A new read-only wrapper around the live list on each read. An enumerator taken
				// from it fails if the list is refilled during iteration.
				return new ReadOnlyCollection<MvvmExtCstCompOneLane>(m_Values);
			}
		}

		/// <summary>[PM]Add</summary>
		/// <param name="item">The key of the item.</param> 
		public void Add(MvvmExtCstCompOneLane item)
		{
			// Items carry no key here, so a plain Add is refused. Use CreateItem or a keyed Add.
			throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}
		/// <summary>[PM]Add</summary>
		/// <param name="key">The key of the item.</param> 
		/// <param name="value">The item to add.</param> 
		public void Add(UInt64 key, MvvmExtCstCompOneLane value)
		{
			Data.Add(key, value.Data);
		}
		/// <summary>[PM]Add</summary>
		/// <param name="item">The item to add containing the key and the item.</param> 
		public void Add(KeyValuePair<UInt64, MvvmExtCstCompOneLane> item)
		{
			Data.Add(new KeyValuePair<UInt64, MvvmCstCompOneLane>(item.Key, item.Value.Data));
		}

		/// <summary>[PM]Contains</summary>
		/// <param name="item">The item to search.</param> 
		/// <returns>True: if object item is found in list / False object is not in list.</returns>
		/// <returns>False: if object item = null</returns>
		public bool Contains(MvvmExtCstCompOneLane item)
		{
			if(item==null)
			{
				return false;
			}
			return Data.Contains(item.Data);
		}

		/// <summary>[PM]Contains</summary>
		/// <param name="item">The item to search.</param> 
		public bool Contains(object item)
		{
			return Contains(item as MvvmExtCstCompOneLane);
		}

		/// <summary>[PM]ContainsKey</summary>
		/// <param name="key">The key of the item.</param> 
		public bool ContainsKey(UInt64 key)
		{
			return Data.ContainsKey(key);
		}


		/// <summary>[PM]CopyTo</summary>
		/// <param name="array">The destination array.</param> 
		/// <param name="arrayIndex">The starting index inside the destination array.</param> 
		public void CopyTo(MvvmExtCstCompOneLane[] array, int arrayIndex)
		{
			if(array==null)
			{
				throw new System.ArgumentNullException("array", "MvvmExtCstCompOneLaneObsMapBin.CopyTo: The supplied destination  array is a null reference.");
			}
			// An empty map returns before the index checks, so any arrayIndex is accepted when
			// there is nothing to copy.
			if(Values.Count==0)
			{
				return;
			}
			if(arrayIndex<0 || (arrayIndex>=array.Length))
			{
				throw new System.ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompOneLaneObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
			}
			// Example: with array length 10 and arrayIndex 7 there is room for 3 items, so 4 items
			// throw.
			if(Values.Count>(array.Length-arrayIndex))
			{
				throw new System.ArgumentException(string.Format("MvvmExtCstCompOneLaneObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
			}
			var newIndex=arrayIndex;
			foreach(var item in Values)
			{
				array[newIndex++]=item;
			}
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcKey">The source key.</param> 
		/// <param name="dstKey">The destination key.</param> 
		public void CopyTo(UInt64 srcKey, UInt64 dstKey)
		{
			MvvmExtCstCompOneLane srcVal;
			TryGetValue(srcKey, out srcVal);
			// Reading through the indexer makes sure the destination has its view-model item
			// before the data copy. The value itself is not used.
			var dstVal = this[dstKey];
			Data.CopyTo(srcKey, dstKey);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcVal">The source value.</param> 
		/// <param name="dstKey">The destination key.</param> 
		public void CopyTo(MvvmExtCstCompOneLane srcVal, UInt64 dstKey)
		{
			var dstVal = this[dstKey];
			Data.CopyTo(srcVal.Data, dstKey);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcVal">The source value.</param> 
		/// <param name="dstVal">The destination value.</param> 
		public void CopyTo(MvvmExtCstCompOneLane srcVal, MvvmExtCstCompOneLane dstVal)
		{
			Data.CopyTo(srcVal.Data, dstVal.Data);
		}


		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcKey">The source key.</param> 
		/// <param name="dstMap">The destination map.</param> 
		/// <param name="dstKey">The destination key.</param> 
		public void CopyTo(UInt64 srcKey, IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane> dstMap, UInt64 dstKey)
		{
			MvvmExtCstCompOneLane srcVal;
			TryGetValue(srcKey, out srcVal);
			// Reading dstMap at dstKey makes sure the destination has its view-model item before
			// the copy.
			var dstVal = dstMap[dstKey];
			Data.CopyTo(srcKey, dstMap.Data, dstKey);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcVal">The source value.</param> 
		/// <param name="dstMap">The destination map.</param> 
		/// <param name="dstKey">The destination key.</param> 
		public void CopyTo(MvvmExtCstCompOneLane srcVal, IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane> dstMap, UInt64 dstKey)
		{
			var dstVal = dstMap[dstKey];
			Data.CopyTo(srcVal.Data, dstMap.Data, dstKey);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="srcVal">The source value.</param> 
		/// <param name="dstMap">The destination map.</param> 
		/// <param name="dstVal">The destination value.</param> 
		public void CopyTo(MvvmExtCstCompOneLane srcVal, IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane> dstMap, MvvmExtCstCompOneLane dstVal)
		{
			Data.CopyTo(srcVal.Data, dstMap.Data, dstVal.Data);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="destination">The destination map.</param> 
		public void CopyTo(IMvvmPartialMap<UInt64, MvvmExtCstCompOneLane> destination)
		{
			Data.CopyTo(destination.Data);
		}

		/// <summary>[PM]ToValueArray</summary>
		public MvvmExtCstCompOneLane[] ToValueArray()
		{
			MvvmExtCstCompOneLane[] buffer=new MvvmExtCstCompOneLane[Values.Count];
			int ix = 0;
			foreach(var item in Values)
			{
				buffer[ix++]=item;
			}
			return buffer;
		}

		/// <summary>[PM]ToKeyValuePairArray</summary>
		public KeyValuePair<UInt64, MvvmExtCstCompOneLane>[] ToKeyValuePairArray()
		{
			KeyValuePair<UInt64, MvvmExtCstCompOneLane>[] buffer=new KeyValuePair<UInt64, MvvmExtCstCompOneLane>[Values.Count];
			int index =0;
			foreach(MvvmExtCstCompOneLane item in Values)
			{
				// The key comes from the item's own object info, not from a lookup in Keys.
				buffer[index++] = new KeyValuePair<UInt64, MvvmExtCstCompOneLane>(item.Data.ObjectInfo.BinKey, item);
			}
			return buffer;
		}

		/// <summary>[PM]Count</summary>
		public int Count { get { return Data.Count; } }

		/// <summary>[PM]IsFixedSize</summary>
		public bool IsFixedSize { get { return Data.IsFixedSize; } }

		/// <summary>[PM]Remove</summary>
		/// <param name="key">The key of the item.</param> 
		public bool Remove(UInt64 key)
		{
			return Data.Remove(key);
		}

		/// <summary>[PM]Remove</summary>
		/// <param name="item">The value to remove with associated Key.</param> 
		public bool Remove(MvvmExtCstCompOneLane item)
		{
			return Data.Remove(item.Data);
		}

		/// <summary>[PM]Move</summary>
		/// <param name="oldKey">The key to change.</param> 
		/// <param name="newKey">The new key.</param> 
		public void Move(UInt64 oldKey, UInt64 newKey)
		{
			Data.Move(oldKey, newKey);
		}

		/// <summary>[PM]GetEnumerator</summary>
		public IEnumerator<MvvmExtCstCompOneLane> GetEnumerator()
		{
			// Every BeginIteration must be paired with an EndIteration. Because this is an
			// iterator, the finally runs only when the loop ends or the enumerator is disposed.
			Data.CheckParentCollection(CheckParentCmd.BeginIteration);
			try
			{
				// The count is read once, so keys added during the loop are not visited.
				var keys=Data.Keys as IList<UInt64>;
				int icount = keys.Count;
				for(int ix=0; ix<icount; ix++)
				{
					MvvmCstCompOneLane item;
					// Keys are read by position, so removing entries during the loop can shift or
					// skip items.
					Data.TryGetValueLocked(keys[ix], out item);
					if(item.m_PartialExt==null)
					{
						item.m_PartialExt=new MvvmExtCstCompOneLane(item, this);
					}
					MvvmExtCstCompOneLane val = item.m_PartialExt as MvvmExtCstCompOneLane;
					yield return val;
				}
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndIteration);
			}
		}

		#region Interface Implementation (System.Collections.IEnumerable).
		/// <summary>
		/// Implementation of System.Collections.IEnumerable interface 
		/// </summary>
		/// <returns>An IEnumerator that can be used to browse this class as a System.Collections.IEnumerable implementation.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			try
			{
				Data.CheckParentCollection(CheckParentCmd.BeginIteration);
				// The begin/end pair only covers building the enumerator over the cached list, not
				// walking it.
				return this.Values.GetEnumerator();
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndIteration);
			}
		}
		#endregion Interface Implementation (System.Collections.IEnumerable).

		/// <summary>[PM]First</summary>
		public MvvmExtCstCompOneLane First()
		{
			// Keys must be an IList; a key collection of any other type gives a null reference
			// here.
			var keys=Data.Keys as IList<ulong>;
			if(keys.Count>0)
			{
				return GetValue(keys[0]);
			}
			throw new System.InvalidOperationException("NoElements");
		}
		/// <summary>[PM]FirstOrDefault</summary>
		public MvvmExtCstCompOneLane FirstOrDefault()
		{
			var keys=Data.Keys as IList<ulong>;
			if(keys.Count>0)
			{
				return GetValue(keys[0]);
			}
			return null;
		}

		/// <summary>[PM]Any</summary>
		public bool Any()
		{
			if(Count>0)
			{
				return true;
			}
			return false;
		}

		#region Interface Implementation (System.Collections.IList).
		/// <summary>
		///Implementation of System.Collections.IList
		/// </summary>
		int IList.Add(object value)
		{
			// Passes the raw value through to the underlying store without converting it from a
			// view-model item.
			return ((IList)Data).Add(value);
		}
		/// <summary>
		///Implementation of System.Collections.IList
		/// </summary>
		void IList.Clear()
		{
			Data.Clear();
		}
		/// <summary>
		///Implementation of System.Collections.IList
		/// </summary>
		bool IList.Contains(object value)
		{
			return Contains(value as MvvmExtCstCompOneLane);
		}
		/// <summary>
		///Implementation of System.Collections.IList
		/// </summary>
		int IList.IndexOf(object value)
		{
			var item=value as MvvmExtCstCompOneLane;
			if(item==null)
			{
				return -1;
			}
			return ((IList)Data).IndexOf(item.Data);
		}
		/// <summary>
		///Implementation of System.Collections.IList
		/// </summary>
		void IList.Insert(int index, object value)
		{
			((IList)Data).Insert(index, value);
		}

		/// <summary>
		///Returns a value indicating whether the System.Collections.IList has a fixed size.
		/// </summary>
		bool IList.IsFixedSize
		{
			get { return Data.IsFixedSize; }
		}

		/// <summary>
		///Returns a value indicating whether the System.Collections.IList is read-only.
		/// </summary>
		bool IList.IsReadOnly
		{
			get { return Data.IsReadOnly; }
		}

		void IList.Remove(object value)
		{
			var item=value as MvvmExtCstCompOneLane;
			if(item==null)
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
				// The index is mapped to a key through the store's ordering, so a position follows
				// the store's key order.
				var key=Data.KeyOfIndex(index);
				return this[key];
			}
			set
			{
				var key=Data.KeyOfIndex(index);
				var val=value as MvvmExtCstCompOneLane;
				// Values that are not view-model items of this type are ignored silently.
				if(val!=null)
				{
					this[key]=val;
				}
			}
		}
		#endregion

		#region Interface Implementation (System.Collections.ICollection).
		void ICollection.CopyTo(System.Array array, int index)
		{
			if(array==null)
			{
				throw new System.ArgumentNullException("array", "MvvmExtCstCompOneLaneObsMapBin.CopyTo: The supplied destination  array is a null reference.");
			}
			if(Values.Count==0)
			{
				return;
			}
			if(index<0 || (index>=array.Length))
			{
				throw new System.ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompOneLaneObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
			}
			if(Values.Count>(array.Length-index))
			{
				throw new System.ArgumentException(string.Format("MvvmExtCstCompOneLaneObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
			}
			var newIndex=index;
			foreach(var item in Values)
			{
				array.SetValue(item, newIndex++);
			}
		}

		/// <summary>
		///Returns the number of elements contained in the System.Collections.ICollection.
		/// </summary>
		int ICollection.Count
		{
			get { return Data.Count; }
		}
		/// <summary>
		///Returns true if access to the System.Collections.ICollection is synchronized (thread-safe).
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}
		/// <summary>
		///Returns an object that can be used to synchronize access to the System.Collections.ICollection.
		/// </summary>
		object ICollection.SyncRoot
		{
			get { return this; }
		}
		#endregion Interface Implementation (System.Collections.ICollection).
		#endregion public methods

		#region internal Methods

		#region IMvvmPartialExtInterface Members

		// Internal use only
		public void OnSave()
		{
			if(m_CustomsDW!=null)
			{
				foreach(var cdw in m_CustomsDW)
				{
					// Shared wrappers are also saved by every other instance that holds them, so
					// one save can run several times.
					cdw.Save(DrcCommitFlags.InternalFromPod);
				}
			}
			if(m_SharedCustomsDW!=null)
			{
				foreach(var cdw in m_SharedCustomsDW.Values)
				{
					cdw.Save(DrcCommitFlags.InternalFromPod);
				}
			}
		}

		// Internal use only
		public void OnSaved()
		{
		}

		// Internal use only
		public void OnCommit()
		{
		}

		// Internal use only
		public void OnCancel()
		{
		 	if(m_CustomsDW!=null)
			{
				foreach(var cdw in m_CustomsDW)
				{
					cdw.Cancel(true);
				}
			}
			if(m_SharedCustomsDW!=null)
			{
				foreach(var cdw in m_SharedCustomsDW.Values)
				{
					cdw.Cancel(true);
				}
			}
		}

		// Internal use only
		public void OnClear()
		{
		 	if(m_CustomsDW!=null)
			{
				foreach(var cdw in m_CustomsDW)
				{
					cdw.Clear();
				}
			}
			if(m_SharedCustomsDW!=null)
			{
				foreach(var cdw in m_SharedCustomsDW.Values)
				{
					cdw.Clear();
				}
			}
		}

		// Internal use only
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var destExt=dest as MvvmExtCstCompOneLaneObsMapBin;
			// Copies only when both sides have private wrappers in equal number, pairing them by
			// index. Any mismatch skips the copy silently, and shared wrappers are never copied
			// because both sides already hold the same objects.
			if(destExt!=null && m_CustomsDW!=null && destExt.m_CustomsDW!=null && m_CustomsDW.Count==destExt.m_CustomsDW.Count)
			{
				for(int i=0; i<m_CustomsDW.Count; i++)
				{
					m_CustomsDW[i].CopyTo(destExt.m_CustomsDW[i]);
				}
			}
		}
		#endregion

		#region IDrcEditableObject Members
		public void OnRemove()
		{
		}

		public void OnDispose()
		{
		}
		#endregion

		#region INotifyCollectionChanged members

		/// <summary>[PM]CollectionChanged</summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>OnNotifyCollectionChange</summary>
		/// <param name="args">arguments.</param>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			if(CollectionChanged!=null)
			{
				switch(args.Action)
				{
				case NotifyCollectionChangedAction.Add:
				{
					// Store events carry data items. Each one is swapped for its view-model item,
					// created on demand, so listeners only ever see this map's item type.
					var newItems=new ArrayList(args.NewItems);
					for(int i=0; i<newItems.Count; i++)
					{
						var val=newItems[i] as MvvmCstCompOneLane;
						if(val.m_PartialExt==null)
						{
							val.m_PartialExt=new MvvmExtCstCompOneLane(val, this);
						}
						newItems[i]=val.m_PartialExt;
					}
					// The new event keeps the store's starting index, so positions in both
					// collections stay aligned.
					CollectionChanged.Invoke(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
					break;
				}
				case NotifyCollectionChangedAction.Remove:
				{
					var oldItems=new ArrayList(args.OldItems);
					for(int i=0; i<oldItems.Count; i++)
					{
						var val=oldItems[i] as MvvmCstCompOneLane;
						if(val.m_PartialExt==null)
						{
							val.m_PartialExt=new MvvmExtCstCompOneLane(val, this);
						}
						oldItems[i]=val.m_PartialExt;
					}
					CollectionChanged.Invoke(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
					break;
				}
				case NotifyCollectionChangedAction.Replace:
				{
					var newItems=new ArrayList(args.NewItems);
					for(int i=0; i<newItems.Count; i++)
					{
						var val=newItems[i] as MvvmCstCompOneLane;
						if(val.m_PartialExt==null)
						{
							val.m_PartialExt=new MvvmExtCstCompOneLane(val, this);
						}
						newItems[i]=val.m_PartialExt;
					}
					var oldItems=new ArrayList(args.OldItems);
					for(int i=0; i<oldItems.Count; i++)
					{
						var val=oldItems[i] as MvvmCstCompOneLane;
						if(val.m_PartialExt==null)
						{
							val.m_PartialExt=new MvvmExtCstCompOneLane(val, this);
						}
						oldItems[i]=val.m_PartialExt;
					}
					CollectionChanged.Invoke(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
					break;
				}
				case NotifyCollectionChangedAction.Move:
				{
					var newItems=new ArrayList(args.NewItems);
					for(int i=0; i<newItems.Count; i++)
					{
						var val=newItems[i] as MvvmCstCompOneLane;
						if(val.m_PartialExt==null)
						{
							val.m_PartialExt=new MvvmExtCstCompOneLane(val, this);
						}
						newItems[i]=val.m_PartialExt;
					}
					// Only the new items are converted. Both indexes are passed on unchanged.
					CollectionChanged.Invoke(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
					break;
				}
				case NotifyCollectionChangedAction.Reset:
				{
					// A reset carries no items, so the store's arguments are passed on as they
					// are.
					CollectionChanged.Invoke(this, args);
					break;
				}
				} //switch
			}
		}

		#endregion INotifyCollectionChanged members

		#region INotifyPropertyChanged members
		/// <summary>[PM]PropertyChanged</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>OnNotifyPropertyChange</summary>
		/// <param name="args">arguments.</param>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if(PropertyChanged!=null)
			{
				PropertyChanged.Invoke(this, args);
			}
		}

		/// <summary>[PM]NeedsNotifyPropertyChange</summary>
		public bool NeedsNotifyPropertyChange
		{
			get
			{
				return(PropertyChanged!=null);
			}
		}

		#endregion INotifyPropertyChanged members

		// Internal use only
		public void OnCollectionChange()
		{
			if(m_Values!=null)
			{
				// Refills the cache in the store's value order, reusing each item's existing
				// view-model wrapper.
				var dataValues=Data.Values; // ICollection<MvvmCstCompOneLane>
				m_Values.Clear();
				foreach(var d in dataValues)
				{
					if(d.m_PartialExt==null)
					{
						d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
					}
					m_Values.Add(d.m_PartialExt as MvvmExtCstCompOneLane);
				}
			}
		}

		// Internal use only
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
			// Fetches the stored data item with the indexer. A key that is not yet stored is not
			// guarded here.
			var d=Data[objectInfo.BinKey];
			if(d.m_PartialExt==null)
			{
				d.m_PartialExt=new MvvmExtCstCompOneLane(d, this);
			}
		}

		// Internal use only
		public int ExtVersion
		{
			// Fixed version number reported to callers of the ext interface.
			get { return 5; }
		}
		#endregion internal Methods

		#region IDrcEditableObject Members

		/// <summary>[PM]Cancel</summary>
		/// <param name="useLocalValue">local value.</param>
		public void Cancel(bool useLocalValue = true)
		{
			Data.Cancel(useLocalValue);
		}

		/// <summary>[PM]IsDirty</summary>
		public bool IsDirty
		{
			get { return Data.IsDirty; }
			set { Data.IsDirty = value; }
		}
		/// <summary>[PM]IsDrcNotificationActive</summary>
		public bool IsDrcNotificationActive
		{
			get { return Data.IsDrcNotificationActive; }
			set { Data.IsDrcNotificationActive = value; }
		}
		/// <summary>[PM]MemberName</summary>
		public string MemberName
		{
			get { return Data.MemberName; }
		}
		/// <summary>[PM]IsLocal</summary>
		public bool IsLocal
		{
			get { return Data.IsLocal; }
		}
		/// <summary>[PM]IsMvvmNotificationActive</summary>
		public bool IsMvvmNotificationActive
		{
			get { return Data.IsMvvmNotificationActive; }
			set { Data.IsMvvmNotificationActive = value; }
		}
		/// <summary>[PM]IsNotValidIfMaxVal</summary>
		public bool IsNotValidIfMaxVal
		{
			get { return Data.IsNotValidIfMaxVal; }
			set { Data.IsNotValidIfMaxVal = value; }
		}
		/// <summary>[PM]IsNotValidIfMinVal</summary>
		public bool IsNotValidIfMinVal
		{
			get { return Data.IsNotValidIfMinVal; }
			set { Data.IsNotValidIfMinVal = value; }
		}
		/// <summary>[PM]IsReadOnly</summary>
		public bool IsReadOnly
		{
			get { return Data.IsReadOnly; }
			set { Data.IsReadOnly = value; }
		}

		/// <summary>[PM]Parse</summary>
		/// <param name="s">The string to parse.</param>
		/// <param name="stTimePrecision">The global time precision.</param>
		public void Parse(String s, StPrecision stTimePrecision = StPrecision.milliseconds)
		{
			Data.Parse(s, stTimePrecision);
		}

		/// <summary>[PM]Save</summary>
		/// <param name="autoCommit">automatic commit.</param>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommit)
		{
			Data.Save(autoCommit);
		}
		/// <summary>[PM]SaveAsXml</summary>
		/// <param name="csFullPath">The destination path and file name.</param>
		public void SaveAsXml(String csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		/// <summary>[PM]Commit</summary>
		/// <param name="flags">The flags.</param>
		/// <example>
		/// <code>Commit values</code>
		/// </example>
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Notify)
		{
			Data.Commit(flags);
		}

		/// <summary>[PM]SetDrcDataMode</summary>
		/// <param name="dataMode">The data mode.</param>
		/// <param name="enableMvvmNotification">true to activate MVVM notification.</param>
		/// <param name="enableDrcNotification">true to activate Drc BO notification.</param>
		/// <param name="enableAutomaticCommit">true to enable automatic commit.</param>
		public void SetDrcDataMode(DrcDataMode? dataMode, System.Nullable<bool> enableMvvmNotification=null, System.Nullable<bool> enableDrcNotification=null
		, System.Nullable<bool> enableAutomaticCommit=null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		/// <summary>[PM]ToString</summary>
		/// <param name="format">The format string.</param>
		/// <param name="formatProvider">The format provider.</param>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		/// <summary>[PM]TryParse</summary>
		/// <param name="s">The string to parse.</param>
		/// <param name="stTimePrecision">The hour precision.</param>
		public bool TryParse(String s, StPrecision stTimePrecision = StPrecision.milliseconds)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		/// <summary>[PM]CopyTo</summary>
		/// <param name="destination">The destination.</param>
		public void CopyTo(MvvmExtCstCompOneLaneObsMapBin destination)
		{
			Data.CopyTo(destination.Data);
		}


		/// <summary>[PM]Clear</summary>
		public void Clear()
		{
			Data.Clear();
		}

		/// <summary>[PM]ResetData</summary>
		public void ResetData()
		{
			Data.ResetData();
		}
		/// <summary>[PM]ResetUI</summary>
		public void ResetUI()
		{
			Data.ResetUI();
		}

		/// <summary>[PM]DataContext</summary>
		public ADrcContext DataContext
		{
			get { return Data.DataContext; }
			set { Data.DataContext = value; }
		}
		#endregion IDrcEditableObject Members

		/// <summary>[PM]Dispose</summary>
		public void Dispose()
		{
			Data.Dispose();
		}
	}
}
