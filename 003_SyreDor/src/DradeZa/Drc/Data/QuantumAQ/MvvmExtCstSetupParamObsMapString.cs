using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Wraps a DrcMvvmObsMap keyed by string and hands out one MvvmExtCstSetupParam per entry,
	/// created lazily and cached in the entry's m_PartialExt, so repeated lookups of the same key
	/// return the same extension object.
	/// </summary>
	public sealed class MvvmExtCstSetupParamObsMapString : IMvvmPartialExtInterface, ICollection<MvvmExtCstSetupParam>, IMvvmPartialMap<string, MvvmExtCstSetupParam>, IList, ICollection
	{
		// custom storage.
		List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so entries added with a staticKey are shared by every instance of this class;
		/// the first caller for a key fixes its initial and default values.
		/// </summary>
		static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		/// <summary>
		/// Without staticKey the wrapper is owned by this instance and kept in creation order,
		/// which OnCopyTo relies on to pair wrappers by index.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, string staticKey = null)
		{
			CustomDataWrapper<FieldT> dataWrapper;
			// A null staticKey means per-instance storage; any other key, including an empty
			// string, goes to the shared dictionary.
			if (staticKey == null) 
			{
				if (m_CustomsDW == null)  
				{ 
					m_CustomsDW = new List<DrcBaseDataWrapper>(); 
				}
				dataWrapper = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(dataWrapper);
			}
			else
			{
				// The null check and creation are not atomic, so two threads arriving together can
				// each create a dictionary and one of them is lost.
				if (m_SharedCustomsDW == null)  
				{ 
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper dataWrapperRes;
				// The lookup and TryAdd are separate steps; if another thread adds the same key in
				// between, TryAdd returns false and the wrapper returned here is not the stored
				// one.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out dataWrapperRes))
				{
					dataWrapper = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, dataWrapper);
				}
				else
				{
					// If a different FieldT was first registered under the same staticKey, the
					// cast yields null and null is returned.
					dataWrapper = dataWrapperRes as CustomDataWrapper<FieldT>;
				}
			}
			return dataWrapper;
		}
		/// <summary>
		/// Same rules as the overload above, but the wrapper is built on linkedEnumStorage instead
		/// of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default, string staticKey = null)
		{
			CustomDataWrapper<FieldT> dataWrapper;
			if (staticKey == null) 
			{
				if (m_CustomsDW == null)  
				{ 
					m_CustomsDW = new List<DrcBaseDataWrapper>(); 
				}
				dataWrapper = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(dataWrapper);
			}
			else
			{
				if (m_SharedCustomsDW == null)  
				{ 
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper dataWrapperRes;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out dataWrapperRes))
				{
					dataWrapper = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, dataWrapper);
				}
				else
				{
					dataWrapper = dataWrapperRes as CustomDataWrapper<FieldT>;
				}
			}
			return dataWrapper;
		}


		/// <summary>
		/// Underlying map; every read, write and notification in this class is forwarded to it.
		/// </summary>
		public DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam> Data { get; private set; }
		private MvvmExtCstSetupParamObsMapString () { }

		/// <summary>
		/// Owner object passed in at construction; it is only stored here.
		/// </summary>
		public object Parent { get; private set; }

		object IMvvmPartialMap<string, MvvmExtCstSetupParam>.Data { get { return Data; } }

		/// <summary>
		/// The map and parent are set once here and never changed by this class.
		/// </summary>
		internal MvvmExtCstSetupParamObsMapString (DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam> data, object parent)
		{ 
			Data = data; 
			Parent = parent; 
		}

		// constructor to link the map to the view (the wpf control will create and attach the view.)
		public DrcObsViewCol<MvvmExtCstSetupParam> CreateView ()
		{
			// The view takes this wrapper as its source, so it sees extension objects rather than
			// the raw entries.
			return new DrcObsViewCol<MvvmExtCstSetupParam>(this);
		}


		// Returns the value associated with the specified key, if the key is found.
		// Throws System.Collections.Generic.KeyNotFoundException, if the key is not found.
		// key: // The key of the value to get or set.
		public MvvmExtCstSetupParam this[string key] { 
			// Throws KeyNotFoundException for a missing key, coming from Data, before any
			// extension is created.
			get { MvvmCstSetupParam extData = Data[key];
				  if (extData.m_PartialExt == null) extData.m_PartialExt = new MvvmExtCstSetupParam(extData, this);
				  return extData.m_PartialExt as MvvmExtCstSetupParam; }
			// Assigning copies the value's content into the entry for key and creates that entry
			// if it is missing; the stored object is not replaced by value.
			set { CopyTo(value, key); }
		}

		// Creates a new item with this key.
		// returns the extension already set.
		public MvvmExtCstSetupParam CreateItem (string key)
		{
			// Creating the extension right away means the caller never sees an entry without its
			// extension.
			MvvmCstSetupParam extData = Data.CreateItem(key);
			if (extData.m_PartialExt == null) extData.m_PartialExt = new MvvmExtCstSetupParam(extData, this);
			return extData.m_PartialExt as MvvmExtCstSetupParam;
		}

		// Creates a new item with auto generated key.
		// returns the extension already set.
		public MvvmExtCstSetupParam CreateItem (AutoKeyGenType keyType = AutoKeyGenType.NoBlankNormalized)    
		{
			// The key is generated by Data according to keyType; the default asks for a normalized
			// key without blanks.
			MvvmCstSetupParam extData = Data.CreateItem(keyType);
			if (extData.m_PartialExt == null) extData.m_PartialExt = new MvvmExtCstSetupParam(extData, this);
			return extData.m_PartialExt as MvvmExtCstSetupParam;
		}

		// Gets the value associated with the specified key.
		// returns If the collection contains an element with the specified key, returns the boolean value of TRUE; otherwise, the method returns FALSE. 
		// key: // The key of the value to get.
		// valueFoundResult:  When this method returns, if the collection contains an element with the specified key, returns the value associated with the specified key, this parameter is the found value; otherwise, the method returns NULL. 
		public bool TryGetValue (string key, out MvvmExtCstSetupParam valueFoundResult)
		{
			MvvmCstSetupParam extData;
			bool bRes = Data.TryGetValue(key, out extData);
			// Set to null first so that a missing key, or a key mapped to null, gives null while
			// still returning the map's own result.
			valueFoundResult = null;
			if (bRes && extData != null)
			{
				if (extData.m_PartialExt == null) extData.m_PartialExt = new MvvmExtCstSetupParam(extData, this);
				valueFoundResult = extData.m_PartialExt as MvvmExtCstSetupParam;
			}
			// Can return true with a null valueFoundResult when the key exists but its entry is
			// null.
			return bRes;
		}

		// Returns the value associated with the specified key, if the key is found, else returns NULL.
		// key: // The key of the value to get.
		public MvvmExtCstSetupParam GetValue (string key)
		{
			// The bool result is discarded; a missing key and a null entry both come back as null.
			TryGetValue(key, out MvvmExtCstSetupParam valueFoundResult);
			return valueFoundResult;
		}

		// Returns the value of the key, if the values is found
		// returns If the collection contains an element with the specified value, returns the boolean value of TRUE; otherwise, the method returns FALSE. 
		// item: // The value of the key to get.
		// keyFoundResult:  When this method returns, if the collection contains an element with the specified value, returns the key associated with the specified value, this parameter is the found key; otherwise, the method returns NULL. 
		public bool TryGetKey (MvvmExtCstSetupParam item, out string keyFoundResult) 
		{
			// Lookup uses the wrapped entry, so item must not be null.
			return Data.TryGetKey(item.Data, out keyFoundResult);
		}

		// Returns the key of the specified value, if the value is found, else returns NULL
		// item: // The value of the key to get.
		public string GetKey (MvvmExtCstSetupParam item)
		{
			return Data.GetKey(item.Data);
		}
		//
		// Summary:
		//     Gets an // List<T> containing the keys of the // Dictionary<TKey,TValue>.
		//
		// Returns:
		//     A // List<T> containing the keys of the // Dictionary<TKey,TValue>.
		public ICollection<string> Keys { get { return Data.Keys; } }

		// Values
		private List<MvvmExtCstSetupParam> m_Values;
		/// <summary>
		/// The backing list is built on first access and then refreshed by OnCollectionChange; each
		/// call returns a new read-only wrapper over that shared list.
		/// </summary>
		public ReadOnlyCollection<MvvmExtCstSetupParam> Values
		{
			get
			{
				// Before the first access m_Values is null, and OnCollectionChange skips the
				// refresh until then.
				if (m_Values == null) 
				{
					m_Values = new List<MvvmExtCstSetupParam>(Data.Count);
					OnCollectionChange();
				}
				return new ReadOnlyCollection<MvvmExtCstSetupParam>(m_Values);
			}
		}

		// Not valid for a map collection: always throws.
		public void Add (MvvmExtCstSetupParam item)
		{
			// A key is required to place an entry, so the key-less ICollection Add is refused.
			throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}

		// Adds an element with the provided key and value to the System.Collections.Generic.Dictionary`2.
		// key: // The object to use as the key of the element to add.
		// value: // The object to use as the value of the element to add.
		public void Add (string key, MvvmExtCstSetupParam value)
		{
			// Only value.Data is stored; value must not be null.
			Data.Add(key, value.Data);
		}

		// Adds an element with the provided key and value to the System.Collections.Generic.Dictionary`2.
		// key: // The object to use as the key of the element to add.
		// value: // The object to use as the value of the element to add.
		public void Add (KeyValuePair<string, MvvmExtCstSetupParam> item)
		{
			Data.Add(new KeyValuePair<string, MvvmCstSetupParam>(item.Key, item.Value.Data));
		}

		// Determines whether the System.Collections.Generic.ICollection`1 contains a specific value.
		// returns: // true if item is found in the System.Collections.Generic.ICollection`1; otherwise, false.
		// item: // The object to locate in the System.Collections.Generic.ICollection`1.
		public bool Contains (MvvmExtCstSetupParam item)
		{
			// A null item gives false here rather than throwing.
			return item != null && Data.Contains (item.Data);
		}
		public bool Contains (object item)
		{
			return Contains(item as MvvmExtCstSetupParam);
		}

		// Determines whether the System.Collections.Generic.Dictionary`2 contains the specified key.
		// returns: // true if the System.Collections.Generic.Dictionary`2 contains an element with the specified key; otherwise, false.
		// key: // The key to locate in the // Dictionary<TKey,TValue>.
		public bool ContainsKey (string key)
		{
			 return Data.ContainsKey(key);
		}

		// Copies the elements of the System.Collections.ICollection to an System.Array,
		// starting at a particular System.Array index.
		// array: // The one-dimensional System.Array that is the destination of the elements copied from System.Collections.ICollection. The System.Array must have zero-based indexing.
		// arrayIndex: // The zero-based index in array at which copying begins.
		public void CopyTo (MvvmExtCstSetupParam[] array, int arrayIndex)
		{
			if (array == null)
			{
				 throw new ArgumentNullException ("array", "MvvmExtCstSetupParamObsMapString.CopyTo: The supplied destination  array is a null reference.");
			}
			// With an empty collection nothing is checked beyond the null test, so any arrayIndex
			// is accepted, even on a zero-length array.
			if (Values.Count == 0)
			{
				 return;
			}
			// When the collection is not empty the index must point inside the array; for example,
			// index 5 on a length-5 array throws.
			if (arrayIndex < 0 || arrayIndex >= array.Length)
			{
				 throw new ArgumentOutOfRangeException ("array", string.Format("MvvmExtCstSetupParamObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}",
				                                        arrayIndex, array.Length));
			}
			// For example, 3 values with arrayIndex 8 in a length-10 array leave only 2 free slots
			// and throw.
			if (Values.Count > (array.Length - arrayIndex))
			{
				 throw new ArgumentException(string.Format("MvvmExtCstSetupParamObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.",
				                            arrayIndex, array.Length, Values.Count));
			}

			int i = arrayIndex;
			foreach (MvvmExtCstSetupParam extData in Values)
			{
				array[i++] = extData;
			}
		}

		// Copy the source value to this object ( the this collection is automatically extended with dest key if needed ).
		// srcKey: // The collection key which you want to copy.
		// dstKey: // The target key to which you want copy to.
		public void CopyTo (string srcKey, string dstKey)
		{
			// Looking up srcKey here only makes sure the source entry has its extension before the
			// copy.
			_ = TryGetValue (srcKey, out MvvmExtCstSetupParam srcVal);
			// The indexer getter creates the extension for dstKey and throws if dstKey is missing,
			// even though the comment above says the key is added.
			MvvmExtCstSetupParam dstVal = this[dstKey];
			Data.CopyTo (srcKey, dstKey);
		}

		// Copy passed source value object to this object with the specified destination key ( the this collection is automatically extended with dest key if needed ).
		// srcVal: // The source value which you want to copy.
		// dstKeys: // The target key to which you want copy to.
		public void CopyTo (MvvmExtCstSetupParam srcVal, string dstKey)
		{
			// Same indexer access: throws KeyNotFoundException if dstKey is not in the map yet.
			MvvmExtCstSetupParam dstVal = this[dstKey];
			Data.CopyTo (srcVal.Data, dstKey);
		}

		// Copy passed source value object to passed destination value object. With a full copy in destination map of the key.
		// srcVal: // The source value which you want to copy.
		// dstVal: // The target value to which you want copy to (this destination object must exist in destination map).
		public void CopyTo (MvvmExtCstSetupParam srcVal, MvvmExtCstSetupParam dstVal)
		{
			Data.CopyTo (srcVal.Data, dstVal.Data);
		}


		// Copy the source value for the src key to the destination data and the key in destination data ( the destination collection is automatically extended with dst key if needed ).
		// srcKey: // The source value key that you want to copy.
		// dstMap: // The target data map to which you want copy to.
		// dstKeys: // The target key in the destination data to which you want copy to.
		public void CopyTo (string srcKey, IMvvmPartialMap<string, MvvmExtCstSetupParam> dstMap, string dstKey)
		{
			_ = TryGetValue (srcKey, out MvvmExtCstSetupParam srcVal);
			// Reads dstMap through its indexer, so dstKey must already exist in dstMap.
			MvvmExtCstSetupParam dstVal = dstMap [dstKey];
			Data.CopyTo (srcKey, dstMap.Data, dstKey);
		}

		// Copy passed source value object to the destinnation data with the specified destination key ( the destination collection is automatically extended with dst key if needed ).
		// srcVal: // The source value which you want to copy.
		// dstKeys: // The target key to which you want copy to.
		public void CopyTo (MvvmExtCstSetupParam srcVal, IMvvmPartialMap<string, MvvmExtCstSetupParam> dstMap, string dstKey)
		{
			MvvmExtCstSetupParam dstVal = dstMap[dstKey];
			Data.CopyTo (srcVal.Data, dstMap.Data, dstKey);
		}

		// Copy passed source value object to passed destination value object( the destination collection is automatically extended with dst key if needed ).
		// srcVal: // The source value which you want to copy.
		// dstVal: // The target value to which you want copy to (this destination object must exist in destination map).
		public void CopyTo (MvvmExtCstSetupParam srcVal, IMvvmPartialMap<string, MvvmExtCstSetupParam> dstMap, MvvmExtCstSetupParam dstVal)
		{
			Data.CopyTo (srcVal.Data, dstMap.Data, dstVal.Data);
		}

		// Copy all items from this collection to destination passed map (the collection of destination is automatically extended if needed ).
		// destination: // The target collection to which you want copy to.
		public void CopyTo  (IMvvmPartialMap<string, MvvmExtCstSetupParam> destination) 
		{
			// Copies the entries only; the custom per-instance values are copied through OnCopyTo.
			Data.CopyTo(destination.Data);
		}

		// Convert the values collection to an array of T.
		public MvvmExtCstSetupParam[] ToValueArray()
		{
			// Sized from Values, which also builds the cached list the first time it is used.
			var arr = new MvvmExtCstSetupParam[Values.Count];
			int i = 0;
			foreach (MvvmExtCstSetupParam extData in Values)
			{
			  	 arr[i++] = extData;
			}
			return arr;
		}

		// Convert the values collection to an array of KeyValuePair <string, MvvmExtCstSetupParam>.
		public KeyValuePair<string, MvvmExtCstSetupParam>[] ToKeyValuePairArray()
		{
			var arr = new KeyValuePair<string, MvvmExtCstSetupParam>[Values.Count];
			int i = 0;
			foreach (MvvmExtCstSetupParam extData in Values)
			{
			  	 // The key is read from each entry's ObjectInfo rather than from Keys, so the
			  	 // pairs follow the order of Values.
			  	 arr[i++] = new KeyValuePair<string, MvvmExtCstSetupParam>(extData.Data.ObjectInfo.StringKey, extData);
			}
			return arr;
		}

		// Gets the number of key/value pairs contained in the // Dictionary<TKey,TValue>.
		// returns: // The number of key/value pairs contained in the Dictionary<TKey,TValue>.
		public int Count { get { return Data.Count; } }

		// Gets a value indicating whether the System.Collections.IList has a fixed size.
		// returns: // true if the System.Collections.IList has a fixed size; otherwise, false.
		public bool IsFixedSize { get { return Data.IsFixedSize; } }

		// Removes the value with the specified key from the System.Collections.Generic.Dictionary`2.
		// returns: // true if the element is successfully removed; otherwise, false. This method also returns false if key was not found in the original System.Collections.Generic.Dictionary`2.
		// key: // The key of the element to remove.
		public bool Remove (string key)
		{
			return Data.Remove(key);
		}

		// Removes the first occurrence of a specific value from the System.Collections.Generic.ICollection`1.
		// returns: // true if item was successfully removed from the System.Collections.Generic.ICollection`1; otherwise, false. This method also returns false if item is not found in the original System.Collections.Generic.ICollection`1.
		// item: // The object to remove from the System.Collections.Generic.ICollection`1.
		public bool Remove (MvvmExtCstSetupParam item)
		{
			return Data.Remove(item.Data);
		}


		public void Move (string oldKey, string newKey)
		{
			Data.Move(oldKey, newKey);	
		}

		// Returns an enumerator that iterates through the collection.
		public IEnumerator<MvvmExtCstSetupParam> GetEnumerator()
		{
			// Raises the parent's read count for the whole iteration; the finally block lowers it
			// again only if this call succeeded.
			bool valid = (Data as DrcBaseDataWrapper).CheckParentCollection(CheckParentCmd.IncReadCnt);
			try
			{
				// Assumes Keys can be cast to IList<string> so keys can be read by index.
				var keysCollection = Data.Keys as IList<string>;
				// The count is taken once, so entries added during iteration are not visited.
				int nbElt = keysCollection.Count;

				for (int i = 0 ; i < nbElt ; i++)
				{
					MvvmCstSetupParam extData;
					// Uses the locked lookup because the read count is already held.
					Data.TryGetValueLocked(keysCollection[i], out extData);
					if (extData.m_PartialExt == null) extData.m_PartialExt = new MvvmExtCstSetupParam(extData, this);
					yield return extData.m_PartialExt as MvvmExtCstSetupParam;
				}
			}
			finally
			{
				// Also runs when the caller stops iterating early and disposes the enumerator.
				if (valid) (Data as DrcBaseDataWrapper).CheckParentCollection(CheckParentCmd.DecReadCnt);
			}
		}

		// Returns an enumerator that iterates through a collection.
		// returns: // An System.Collections.IEnumerator object that can be used to iterate through the collection.
		IEnumerator IEnumerable.GetEnumerator()
		{
			try
			{
				(Data as DrcBaseDataWrapper).CheckParentCollection(CheckParentCmd.IncReadCnt);

				// The read count is released as soon as this returns, before the caller iterates
				// the snapshot in Values.
				return Values.GetEnumerator();
			}
			finally
			{
				(Data as DrcBaseDataWrapper).CheckParentCollection(CheckParentCmd.DecReadCnt);
			}
		}

		// Returns the first value of a sequence.
		public MvvmExtCstSetupParam First()
		{
			// The first element is the first key in Keys order.
			var list = Data.Keys as IList<string>;
			if (list.Count > 0) 
			{
				return GetValue(list[0]);
			}
			else throw new InvalidOperationException("NoElements");
		}

		// Returns the first value of a sequence or a default value if the sequence is empty.
		public MvvmExtCstSetupParam FirstOrDefault()
		{
			var list = Data.Keys as IList<string>;
			if (list.Count > 0) 
			{
				return GetValue(list[0]);
			}
			else return null;
		}

		public bool Any()
		{
			// Reads Count directly and never enumerates.
			if (this.Count > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


	#region IDictionary members

		// Implement IList interface.

		// Adds an item to the System.Collections.IList.
		// returns: // The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection,
		// value: // The object to add to the System.Collections.IList.
		int IList.Add(object value)
		{
			// Passes the raw object to Data without unwrapping an extension.
			return ((IList)Data).Add(value);
		}

		// Removes all items from the System.Collections.IList.
		void IList.Clear()
		{
			Data.Clear();
		}

		// Determines whether the System.Collections.IList contains a specific value.
		// returns: // true if the System.Object is found in the System.Collections.IList; otherwise, false.
		// value: // The object to locate in the System.Collections.IList.
		bool IList.Contains(object value)
		{
			return Contains(value as MvvmExtCstSetupParam);
		}

		// Determines the index of a specific item in the System.Collections.IList.
		// returns: // The index of value if found in the list; otherwise, -1.
		// value: // The object to locate in the System.Collections.IList.
		int IList.IndexOf(object value)
		{
			var extValue = value as MvvmExtCstSetupParam;
			if (extValue == null) return -1;
			// Unwraps to the underlying entry, so the index is the one Data holds.
			return ((IList)Data).IndexOf(extValue.Data);
		}

		// Inserts an item to the System.Collections.IList at the specified index.
		// index: // The zero-based index at which value should be inserted.
		// value: // The object to insert into the System.Collections.IList.
		void IList.Insert(int index, object value)
		{
			((IList)Data).Insert(index, value);
		}

		// Gets a value indicating whether the System.Collections.IList has a fixed size.
		// returns: // true if the System.Collections.IList has a fixed size; otherwise, false.
		bool IList.IsFixedSize { get { return Data.IsFixedSize; } }

		// Gets a value indicating whether the System.Collections.IList is read-only.
		// returns: // true if the System.Collections.IList is read-only; otherwise, false.
		bool IList.IsReadOnly { get { return Data.IsReadOnly; } }

		// Removes the first occurrence of a specific object from the System.Collections.IList.
		// value: // The object to remove from the System.Collections.IList.
		void IList.Remove(object value)
		{
			var extValue = value as MvvmExtCstSetupParam;
			// Anything that is not an extension object is ignored without error.
			if (extValue == null) return;
			((IList)Data).Remove(extValue.Data);
		}

		// Removes the System.Collections.IList item at the specified index.
		// index: // The zero-based index of the item to remove.
		void IList.RemoveAt(int index)
		{
			((IList)Data).RemoveAt(index);
		}

		// Gets or sets the element at the specified index.
		// returns: // The element at the specified index.
		// index: // The zero-based index of the element to get or set.
		object IList.this[int index] { 
			get {
				// Index to key goes through Data, and the extension is then obtained through the
				// key indexer.
				string key = Data.KeyOfIndex(index);
				return this[key];
			}
			set {
				string key = Data.KeyOfIndex(index);
				var extValue = value as MvvmExtCstSetupParam;
				// Values of any other type are ignored without error.
				if (extValue != null) this[key] = extValue;
			}
		}
		// Copies the elements of the System.Collections.ICollection to an System.Array, starting
		// at a particular System.Array index.
		// array: // The one-dimensional System.Array that is the destination of the elements
		// copied from System.Collections.ICollection. The System.Array must have zero-based
		// indexing.
		// index: // The zero-based index in array at which copying begins.
		void ICollection.CopyTo(Array array, int index)
		{
			if (array == null)
			{
				 throw new ArgumentNullException ("array", "MvvmExtCstSetupParamObsMapString.CopyTo: The supplied destination  array is a null reference.");
			}
			// Unlike the typed overload, there is no early return for an empty collection, so an
			// empty array throws here.
			if (index < 0 || index >= array.Length)
			{
				 throw new ArgumentOutOfRangeException ("array", string.Format("MvvmExtCstSetupParamObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}",
				                                        index, array.Length));
			}
			if (Values.Count > (array.Length - index))
			{
				 throw new ArgumentException(string.Format("MvvmExtCstSetupParamObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.",
				                            index, array.Length, Values.Count));
			}

			int i = index;
			foreach (MvvmExtCstSetupParam extData in Values)
			{
    			// SetValue throws if the array's element type cannot hold MvvmExtCstSetupParam.
    			array.SetValue(extData, i++);
			}
		}
	#endregion

		// Gets the number of elements contained in the System.Collections.ICollection.
		// returns: // The number of elements contained in the System.Collections.ICollection.
		int ICollection.Count { get { return Data.Count; } }

		// Gets a value indicating whether access to the System.Collections.ICollection is
		// synchronized (thread safe).
		// returns: // true if access to the System.Collections.ICollection is synchronized
		// (thread safe); otherwise, false.
		bool ICollection.IsSynchronized { get { return false; } }

		// Gets an object that can be used to synchronize access to the class
		// returns: // An object that can be used to synchronize access to the // ObservableDictionary<TKey,TElt> .
		object ICollection.SyncRoot { get { return this; } }
		
		// save points
		// ------------------
		public void OnSave()
		{
			// Saves both per-instance and shared custom values with the internal commit flag, so
			// tree counters and data versions are not updated for them.
			if (m_CustomsDW != null)
			{
				foreach(var c in m_CustomsDW) c.Save(DrcCommitFlags.InternalCommitWithoutTreeCounterAndDataVersionUpdate);
			}
			if (m_SharedCustomsDW != null)
			{
				// Shared values are saved by every instance, so one instance saving also saves the
				// values other instances share.
				foreach(var c in m_SharedCustomsDW.Values) c.Save(DrcCommitFlags.InternalCommitWithoutTreeCounterAndDataVersionUpdate);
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
			if (m_CustomsDW != null)
			{
				foreach(var c in m_CustomsDW) c.Cancel();
			}
			if (m_SharedCustomsDW != null)
			{
				foreach(var c in m_SharedCustomsDW.Values) c.Cancel();
			}
		}
		public void OnClear()
		{
			if (m_CustomsDW != null)
			{
				foreach(var c in m_CustomsDW) c.Clear();
			}
			if (m_SharedCustomsDW != null)
			{
				foreach(var c in m_SharedCustomsDW.Values) c.Clear();
			}
		}
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var destCollectionPartialExt = dest as MvvmExtCstSetupParamObsMapString;
			// Values are copied by position only when both sides have the same number of
			// per-instance wrappers; otherwise nothing is copied. Shared values are never copied.
			if (destCollectionPartialExt != null && m_CustomsDW != null && destCollectionPartialExt.m_CustomsDW != null && m_CustomsDW.Count == destCollectionPartialExt.m_CustomsDW.Count)
			{
				for (int i = 0; i < m_CustomsDW.Count; i++) {
					m_CustomsDW[i].CopyTo(destCollectionPartialExt.m_CustomsDW[i]);
				}
			}
		}
		public void OnRemove()
		{
		}
		public void OnDispose()
		{
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// Rewrites the map's event so listeners receive extension objects instead of raw entries,
		/// creating any extension that does not exist yet.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			if (CollectionChanged != null)
			{
				switch(args.Action)
				{
					case NotifyCollectionChangedAction.Add:
						{
							// Copied into a new list so the source event arguments are left
							// unchanged.
							var newItems = new System.Collections.ArrayList(args.NewItems);
							for (int i = 0; i < newItems.Count; i++)
							{
								MvvmCstSetupParam meta = newItems[i] as MvvmCstSetupParam;
								if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
								newItems[i] = meta.m_PartialExt;
							}
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
						}
						break;
					case NotifyCollectionChangedAction.Remove:
						{
							var oldItems = new System.Collections.ArrayList(args.OldItems);
							for (int i = 0; i < oldItems.Count; i++)
							{
								MvvmCstSetupParam meta = oldItems[i] as MvvmCstSetupParam;
								if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
								oldItems[i] = meta.m_PartialExt;
							}
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
						}
						break;
					case NotifyCollectionChangedAction.Replace:
						{
							var newItems = new System.Collections.ArrayList(args.NewItems);
							for (int i = 0; i < newItems.Count; i++)
							{
								MvvmCstSetupParam meta = newItems[i] as MvvmCstSetupParam;
								if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
								newItems[i] = meta.m_PartialExt;
							}
							var oldItems = new System.Collections.ArrayList(args.OldItems);
							for (int i = 0; i < oldItems.Count; i++)
							{
								MvvmCstSetupParam meta = oldItems[i] as MvvmCstSetupParam;
								if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
								oldItems[i] = meta.m_PartialExt;
							}
							// Uses the new starting index for both sides, which is correct for an
							// in-place replacement.
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
						}
						break;
					case NotifyCollectionChangedAction.Move:
						{
							var newItems = new System.Collections.ArrayList(args.NewItems);
							for (int i = 0; i < newItems.Count; i++)
							{
								MvvmCstSetupParam meta = newItems[i] as MvvmCstSetupParam;
								if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
								newItems[i] = meta.m_PartialExt;
							}
							// Forwards both the new and the old starting index so the view can
							// move the item.
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
						}
						break;
					default:
						// Reset and any other actions carry no items to wrap and pass through
						// unchanged.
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
		public bool NeedsNotifyPropertyChange
		{
			get
			{
				return (PropertyChanged != null);
			}
		}
		/// <summary>
		/// Rebuilds the cached Values list to match Data; it does nothing until Values has been
		/// read once.
		/// </summary>
		public void OnCollectionChange()
		{
			if (m_Values != null)
			{
				var list = Data.Values;
				m_Values.Clear();
				foreach (var meta in list)
				{
					if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
					m_Values.Add(meta.m_PartialExt as MvvmExtCstSetupParam);
				}
			}
		}
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
			// Makes sure the new entry has its extension before any view reads it.
			var meta = Data[objectInfo.StringKey];
			if (meta.m_PartialExt == null) meta.m_PartialExt = new MvvmExtCstSetupParam(meta, this);
		}
		/// <summary>
		/// A fixed number reported to callers through the interface.
		/// </summary>
		public int ExtVersion { get { return 5; } }
	#region IDrcEditableObject members and access to Data IDrcEditableObject methods and properties.

		public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
		public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }
		public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
		public string MemberName { get { return Data.MemberName; } }
		public bool IsLocal { get { return Data.IsLocal; } }
		public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }
		public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }
		public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
		public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
		public void Parse(string s, StPrecision stTimePrecision = StPrecision.Hours) { Data.Parse(s, stTimePrecision); }
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Deferred) { Data.Save(autoCommit); }
		public void SaveAsXml(string csFullPath) { Data.SaveAsXml(csFullPath); }
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Immediate) { Data.Commit(flags); }
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) { Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }
		public string ToString(string format, IFormatProvider formatProvider) { return Data.ToString(format, formatProvider); }
		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Hours) { return Data.TryParse(s, stTimePrecision); }
		/// <summary>
		/// Copies the map content only; the custom values follow through OnCopyTo if the map calls
		/// it.
		/// </summary>
		public void CopyTo(MvvmExtCstSetupParamObsMapString destination) { Data.CopyTo(destination.Data); }
		public void Clear() { Data.Clear(); }
		public void ResetData() { Data.ResetData(); }
		public void ResetUI() { Data.ResetUI(); }	
		public ADrcContext DataContext 
		{ 
			get { return Data.DataContext; } 
			set  { Data.DataContext = value; } 
		}
		public void Dispose() { Data.Dispose(); }

	#endregion
	} // MvvmExtCstSetupParamObsMapString
}
