using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;

using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Sealed versioned readonly class MvvmExtCstScheduleOneEntryObsMapString
/// implementing the extended MvvmExtCstScheduleOneEntryObsMapString (V5) read only MVVM data map.
	/// </summary>
	/// <seealso cref="MvvmExtCstScheduleOneEntry"/>
	/// <seealso cref="MvvmCstScheduleOneEntry"/>
	/// <seealso cref="IMvvmPartialMap{K,V}"/>
	/// <seealso cref="IMvvmPartialExtInterface"/>
	/// <seealso cref="IDrcEditableObject"/>
	/// <seealso cref="IList"/>
	/// <seealso cref="IList{T}"/>
	/// <seealso cref="INotifyPropertyChanged"/>
	/// <seealso cref="INotifyCollectionChanged"/>
	/// <seealso cref="IComparable{T}"/>
	/// <seealso cref="IEquatable{T}"/>
	/// <seealso cref="XmlElement"/>
	/// <seealso cref="string"/>
	public sealed class MvvmExtCstScheduleOneEntryObsMapString : IMvvmPartialExtInterface, IDrcEditableObject,
		ICollection<MvvmExtCstScheduleOneEntry>, INotifyCollectionChanged, INotifyPropertyChanged, IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry>,
		IList, ICollection, IDisposable
	{
		//-------------------------------------------------------------------
		/// <summary>
		/// A list of customs dataWrapper to store some extensions properties into this MVVM Object.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		//-------------------------------------------------------------------
		/// <summary>
		/// A list of customs shared dataWrapper to store some extensions properties into this MVVM Object. This property is not cleared with the MVVM object
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		//-------------------------------------------------------------------
		/// <summary>
		/// Create a custom dataWrapper that can be use to store some extension properties into this MVVM object. 
		/// This dataWrapper will be saved when the MVVM Object is saved.
		/// This dataWrapper shall be used only for transient data used for UI interaction only. This dataWrapper doesn't sent any events!!
		/// </summary>
		/// <param name="initialValue">An initial value of the custom dataWrapper</param>
		/// <param name="defaultValue">A default value of the custom dataWrapper</param>
		/// <param name="staticKey">An optional key to share the same dataWrapper between all object of the same class, but to keep it different in other class</param>
		/// <returns>The created custom data Wrapper</returns>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			// Both overloads follow the same rule: with no staticKey the wrapper belongs to this
			// instance only, and with a staticKey it is shared by every instance of this class
			// through the static dictionary.
			CustomDataWrapper<FieldT> customDw;
			//---
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				
				// Per-instance wrappers keep the order in which they were added. OnCopyTo depends
				// on that order to pair them with the wrappers of another instance.
				customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(customDw);
			}
			else
			{
				// The shared dictionary is static, so it outlives every instance and is never
				// emptied by OnClear. Only the values inside it are cleared.
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				
				DrcBaseDataWrapper customSdw;
				// Callers that pass the same staticKey get the same wrapper object back. Later
				// calls with that key ignore their initialValue and defaultValue.
				if (m_SharedCustomsDW.TryGetValue(staticKey, out customSdw) == false)
				{
					customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customDw);
				}
				else
				{
					// A key reused with a different FieldT fails here with an
					// InvalidCastException, so each staticKey must always be used with one field
					// type.
					customDw = (CustomDataWrapper<FieldT>)customSdw;
				}
			}

			return customDw;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Create a custom dataWrapper that can be use to store some extension properties into this MVVM object. 
		/// This dataWrapper will be saved when the MVVM Object is saved.
		/// This dataWrapper shall be used only for transient data used for UI interaction only. This dataWrapper doesn't sent any events!!
		/// </summary>
		/// <param name="linkedEnumStorage">An linked EnumStorage dataWrapper that are linked with this dataWrapper. If the storage will change, the content of the custom dataWrapper will be updated by value conversion.</param>
		/// <param name="defaultValue">A default value of the custom dataWrapper</param>
		/// <param name="staticKey">An optional key to share the same dataWrapper between all object of the same class, but to keep it different in other class</param>
		/// <returns>The created custom data Wrapper</returns>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> customDw;
			//---
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				
				// This wrapper is built from the linked storage rather than from an initial value.
				// Its list position still counts toward the pairing done in OnCopyTo.
				customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(customDw);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				
				DrcBaseDataWrapper customSdw;
				if (m_SharedCustomsDW.TryGetValue(staticKey, out customSdw) == false)
				{
					customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					// When the key is new, the wrapper created here is the one stored under
					// staticKey and returned to this caller.
					m_SharedCustomsDW.TryAdd(staticKey, customDw);
				}
				else
				{
					customDw = (CustomDataWrapper<FieldT>)customSdw;
				}
			}

			return customDw;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// The encapsulated "MvvmCstScheduleOneEntry" idMap Object.
		/// </summary>
		public DrcMvvmObsMap<string, Id2sCstScheduleOneEntry, MvvmCstScheduleOneEntry> Data { get; private set; }
		//-------------------------------------------------------------------
		/// <summary>
		/// The parent object.
		/// </summary>
		public Object Parent { get; private set; }
		//-------------------------------------------------------------------
		/// <summary>
		/// The encapsulated "MvvmCstScheduleOneEntry" idMap Object.
		/// </summary>
		Object IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry>.Data
		{
			get { return this.Data; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Hidden constructor.
		/// </summary>
		private MvvmExtCstScheduleOneEntryObsMapString()
		{
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Hidden constructor.
		/// </summary>
		/// <param name="data">An instance of the encapsulated MvvmCstScheduleOneEntry idMap class.</param>
		/// <param name="parent">The parent object.</param>
		internal MvvmExtCstScheduleOneEntryObsMapString(DrcMvvmObsMap<string, Id2sCstScheduleOneEntry, MvvmCstScheduleOneEntry> data, object parent)
		{
			//---
			Data = data;
            Parent = parent;
        }
		//-------------------------------------------------------------------
		/// <summary>
		/// Create a standard WPF view.
		/// </summary>
		/// <returns>The view object to use with MVVM WPF List*, ItemsControl*, ComboBox* UI components.</returns>
		public DrcObsViewCol<MvvmExtCstScheduleOneEntry> CreateView()
		{
			return new DrcObsViewCol<MvvmExtCstScheduleOneEntry>(this);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the valueFoundResult element associated with the specified key.
		/// Only the set operation is supported in this map. If the key is not found, an argument it thrown with message: "MvvmExtCstScheduleOneEntryObsMapString[key]: Get failed because key was not found."
		/// </summary>
		/// <param name="key">Key of the valueFoundResult to access.</param>
		/// <returns>The valueFoundResult element that has the specified key.</returns>
		public MvvmExtCstScheduleOneEntry this[string key]
		{
			// An unknown key fails inside Data[key]. Unlike TryGetValue, this getter does not
			// return null.
			get 
			{
				//--- Mvvm Layer4
				MvvmCstScheduleOneEntry item = Data[key];
				//---
				if (item.m_PartialExt == null)
				{
					// The view-side wrapper is created once per stored entry and kept in
					// m_PartialExt. Every later lookup returns that same object, so UI bindings
					// and identity comparisons stay stable. Every path that hands out an entry
					// repeats this check.
					item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
				}
				//--
				return item.m_PartialExt as MvvmExtCstScheduleOneEntry;
			}
			// Setting a key copies the value's content into the entry stored under that key. The
			// assigned object itself is never stored in the map.
			set 
			{
				// Create every entry to avoid a nightmare!
				CopyTo(value, key);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Create a new entry element associated with the specified uid as key. If the key is inside the Idl map, it will0 simply return the element previously inside the map.
		/// </summary>
		/// <param name="key">Key to access for the new entry or for the existing entry inside the map</param>
		/// <returns>The valueFoundResult element that has the specified key.</returns>
		public MvvmExtCstScheduleOneEntry CreateItem(string key)
		{
			//--- Mvvm Layer4
			MvvmCstScheduleOneEntry item = Data.CreateItem(key);
			//---
			if (item.m_PartialExt == null)
			{
				item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
			}
			//--
			return item.m_PartialExt as MvvmExtCstScheduleOneEntry;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Create a new item element inside this map using the specified automatic key generation type. Possible key generation type: UID_Random, UID_Increasing, UID_RandomWithPrefix, UID_IncreasingWithPrefix, UID_RandomWithPrefix2, UID_IncreasingWithPrefix2.
		/// </summary>
		/// <param name="keyType">A valid automatic key generation type: UID_Random, UID_Increasing, UID_RandomWithPrefix, UID_IncreasingWithPrefix, UID_RandomWithPrefix2, UID_IncreasingWithPrefix2.</param>
		/// <returns>The valueFoundResult element that has the specified key.</returns>
		public MvvmExtCstScheduleOneEntry CreateItem(AutoKeyGenType keyType = AutoKeyGenType.RANDOM)
		{
			//--- Mvvm Layer4
			MvvmCstScheduleOneEntry item = Data.CreateItem(keyType);
			//---
			if (item.m_PartialExt == null)
			{
				item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
			}
			//--
			return item.m_PartialExt as MvvmExtCstScheduleOneEntry;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		/// <param name="key">Key of the value to access.</param>
		/// <param name="result">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
		/// <returns>true if the MyBigMapString contains an element with the specified key; otherwise, false.</returns>
		public bool TryGetValue(string key,
			out MvvmExtCstScheduleOneEntry valueFoundResult)
		{
			// return false and valueFoundResult = default for not supported value type or non existant key.
			MvvmCstScheduleOneEntry item;
			//---
			bool result = Data.TryGetValue(key, out item);
			// The output starts as null. If the key exists but its stored item is null, the method
			// returns true with a null value.
			valueFoundResult = null;
			//---
			if (result && item != null)
			{
				if (item.m_PartialExt == null)
				{
					item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
				}
				//---
				valueFoundResult = item.m_PartialExt as MvvmExtCstScheduleOneEntry;
			}
			//---
			return result;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Get the value associated with the specified key.
		/// </summary>
		/// <param name="key">Key of the value to access.</param>
		/// <returns>The value that has the specified key or null if it doesn't exist.</returns>
		public MvvmExtCstScheduleOneEntry GetValue(string key)
		{
			// A missing key gives null here instead of an exception. This is the non-throwing
			// counterpart of the indexer.
			MvvmExtCstScheduleOneEntry valueFound;
			TryGetValue(key, out valueFound);
			return valueFound;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets the key associated with the specified value.
		/// </summary>
		/// <param name="item">Value of the key to access.</param>
		/// <param name="keyFoundResult">When this method returns, contains the key associated with the specified value, if the value is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
		/// <returns>true if the MyBigMapString contains an element with the specified value; otherwise, false.</returns>
		public bool TryGetKey(MvvmExtCstScheduleOneEntry item,
			out string keyFoundResult)
		{
			// return false and valueFoundResult = default for not supported value type or non existant key.
			return Data.TryGetKey(item.Data, out keyFoundResult);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Get the key inside this map that is associated with the specified value.
		/// </summary>
		/// <param name="item">Value of the key to access.</param>
		/// <returns>The key that has the specified value or fail with exception if it doesn't exist.</returns>
		public string GetKey(MvvmExtCstScheduleOneEntry item)
		{
			// Lookup goes through the stored data object, so item must be a wrapper whose Data
			// belongs to this map.
			return Data.GetKey(item.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets an ICollection containing the values in the map.
		/// </summary>
		public ICollection<string> Keys
		{
			get
			{
				return Data.Keys;
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Get the internal List of values from this object.
		/// </summary>
		private List<MvvmExtCstScheduleOneEntry> m_Values;
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets an Read Only Collection containing the values in the map. Shall be used to browse and bind all the values available in this map. The values shall be changed only with the set by key accessor as most of the argument error are captured and can be handler at this level.
		/// </summary>
		public ReadOnlyCollection<MvvmExtCstScheduleOneEntry> Values
		{
			// The list is allocated on first access and filled by OnCollectionChange. Until then
			// OnCollectionChange does nothing, so no rebuild cost is paid while nobody reads
			// Values.
			get
			{
				//---
				if (m_Values == null) 
				{
					// Allocate the Array of IMvvmItemInterface used with the MVVM realize.
					m_Values = new List<MvvmExtCstScheduleOneEntry>(Data.Count); 
					// This must come after the allocation, because OnCollectionChange only refills
					// m_Values when it is not null.
					OnCollectionChange();
				}
				//---
				return new ReadOnlyCollection<MvvmExtCstScheduleOneEntry>(m_Values);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// [NOT VALID ONLY USE CreateItem METHOD INSTEAD] Adds an element with the provided key and value to the MvvmExtCstScheduleOneEntryObsMapString.
		/// </summary>
		/// <param name="item">The Value of the entry to add.</param>
		public void Add(MvvmExtCstScheduleOneEntry item)
		{
			// Every entry needs a key, so adding an item without a key is always rejected.
			throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Adds an element with the provided key and value to the MvvmExtCstScheduleOneEntryObsMapString.
		/// </summary>
		/// <param name="key">The key of the entry to add.</param>
		/// <param name="value">The value of the value to add. The value can be null for reference types.</param>
		public void Add(string key, MvvmExtCstScheduleOneEntry value)
		{
			// Only the stored data object goes into the map. The wrapper passed in is not
			// registered as this entry's m_PartialExt here.
			Data.Add(key, value.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item">The object to add to the collection.</param>
		public void Add(KeyValuePair<string, MvvmExtCstScheduleOneEntry> item)
		{
			Data.Add(new KeyValuePair<string, MvvmCstScheduleOneEntry>(item.Key, item.Value.Data));
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Determines whether the MvvmExtCstScheduleOneEntryObsMapString contains the specified value.
		/// </summary>
		/// <param name="item">The value to locate in the collection. The value can be null for reference types.</param>
		/// <returns>true if the MvvmExtCstScheduleOneEntryObsMapString contains the specified value; otherwise, false.</returns>
		public bool Contains(MvvmExtCstScheduleOneEntry item)
		{
			// A null item is reported as absent and is not passed on to Data.
			if (item == null)
			{
				return false;
			}
			//---
			return Data.Contains(item.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Determines whether an element is in the IList.
		/// </summary>
		/// <param name="item">The object to locate in the IList.</param>
		/// <returns>true if the object is found in the IList; otherwise, false.</returns>
		public bool Contains(object item)
		{
			return Contains(item as MvvmExtCstScheduleOneEntry);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Determines whether the MvvmExtCstScheduleOneEntryObsMapString contains the specified key.
		/// </summary>
		/// <param name="key">The key to locate in the collection.</param>
		/// <returns>true if the MvvmExtCstScheduleOneEntryObsMapString contains the specified key; otherwise, false.</returns>
		public bool ContainsKey(string key)
		{
			return Data.ContainsKey(key);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the ICollection to an array, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from MvvmExtCstScheduleOneEntryObsMapString. The Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo(MvvmExtCstScheduleOneEntry[] array, int arrayIndex)
		{
			//--- Argument checks
			if (array == null)
			{
				throw new ArgumentNullException("array", "MvvmExtCstScheduleOneEntryObsMapString.CopyTo: The supplied destination  array is a null reference.");
			}
			//---
			if (Values.Count == 0)
			{
				return;
			}
			//---
			if (arrayIndex < 0 || arrayIndex >= array.Length)
			{
				throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstScheduleOneEntryObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
			}
			//---
			if (Values.Count > (array.Length - arrayIndex))
			{
				throw new ArgumentException(String.Format("MvvmExtCstScheduleOneEntryObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
			}
			//---
			int index = arrayIndex;
			//--Mvvm Layer 4. Must be return with the extended type:
			foreach (var element in Values)
			{
				// The extended wrappers are written in the order of Values, not the stored data
				// objects.
				array[index++] = element;
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcKey">Source key.</param>
		/// <param name="dstKey">Destination key</param>
		public void CopyTo(string srcKey, string dstKey)
		{
			// Create every entry to avoid a nightmare!
			MvvmExtCstScheduleOneEntry srcValue; TryGetValue(srcKey, out srcValue); 
			// Reading the indexer makes sure the destination entry has its view-side wrapper
			// before the stored data is copied into it.
			var dstValue = this[dstKey]; // Auto create the destination from the source
			// From the encapsulated data:
			Data.CopyTo(srcKey, dstKey);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcVal">Source value.</param>
		/// <param name="dstKey">Destination key</param>
		public void CopyTo(MvvmExtCstScheduleOneEntry srcVal, string dstKey)
		{
			// Create every entry to avoid a nightmare!
			var dstValue = this[dstKey]; // Auto create the destination from the source
			// From the encapsulated data:
			Data.CopyTo(srcVal.Data, dstKey);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcVal">Source value.</param>
		/// <param name="dstVal">Destination value.</param>
		public void CopyTo(MvvmExtCstScheduleOneEntry srcVal, MvvmExtCstScheduleOneEntry dstVal)
		{
			// From the encapsulated data:
			Data.CopyTo(srcVal.Data, dstVal.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcKey">Source key.</param>
		/// <param name="dstKey">Destination key</param>
		public void CopyTo(string srcKey, IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry> dstMap, string dstKey)
		{
			// Create every entry to avoid a nightmare!
			MvvmExtCstScheduleOneEntry srcValue; TryGetValue(srcKey, out srcValue); 
			// The destination map's own indexer is read, so its wrapper is created by that map and
			// gets that map as its owner.
			var dstValue = dstMap[dstKey]; // Auto create the destination from the source
			// From the encapsulated data:
			Data.CopyTo(srcKey, (dynamic)dstMap.Data, dstKey);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcVal">Source value.</param>
		/// <param name="dstKey">Destination key</param>
		public void CopyTo(MvvmExtCstScheduleOneEntry srcVal, IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry> dstMap, string dstKey)
		{
			// Create every entry to avoid a nightmare!
			var dstValue = dstMap[dstKey]; // Auto create the destination from the source
			// From the encapsulated data:
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstKey);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the specified key to the new key location. Overwrite the value if the new key exist.
		/// </summary>
		/// <param name="srcVal">Source value.</param>
		/// <param name="dstVal">Destination value.</param>
		public void CopyTo(MvvmExtCstScheduleOneEntry srcVal, IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry> dstMap, MvvmExtCstScheduleOneEntry dstVal)
		{
			// From the encapsulated data:
			Data.CopyTo(srcVal.Data, (dynamic)dstMap.Data, dstVal.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of this observable map to another destination map with the same type class. Shall be use to copy the same map to another similar map. Compare Id and add or replace data.
		/// </summary>
		/// <param name="destination">The destination observable map that can be partially empty, or entirely empty to copy the object in a new instance or in new an existing instance.</param>
		public void CopyTo(IMvvmPartialMap<string, MvvmExtCstScheduleOneEntry> destination)
		{
			// From the encapsulated data:
			Data.CopyTo((dynamic)destination.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the ICollection to a new array of type MvvmExtCstScheduleOneEntry.
		/// </summary>
		/// <returns>An array containing copies of the elements of the ICollection.</returns>
		public MvvmExtCstScheduleOneEntry[] ToValueArray()
		{
			//---
			MvvmExtCstScheduleOneEntry[] array = new MvvmExtCstScheduleOneEntry[Values.Count];
			// The array is sized from Values before the loop, which also builds m_Values on the
			// first call.
			int i = 0;
			// From the encapsulated data:
			foreach(MvvmExtCstScheduleOneEntry item in Values)
			{
				array[i++] = item; 
			}
			//---
			return array;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the ICollection to a new array of type KeyValuePair{string,MvvmExtCstScheduleOneEntry}.
		/// </summary>
		/// <returns>An array containing copies of the elements of the ICollection.</returns>
		public KeyValuePair<string, MvvmExtCstScheduleOneEntry>[] ToKeyValuePairArray()
		{
			//---
			KeyValuePair<string, MvvmExtCstScheduleOneEntry>[] array = new KeyValuePair<string, MvvmExtCstScheduleOneEntry>[Values.Count];
			int i = 0;
			// From the encapsulated data:
			foreach(MvvmExtCstScheduleOneEntry item in Values)
			{
				// The key is read from each entry's object info instead of from Keys. The pairs
				// therefore follow the order of Values.
				array[i++] = new KeyValuePair<string, MvvmExtCstScheduleOneEntry>(item.Data.ObjectInfo.StringKey, item); 
			}
			//---
			return array;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets the number of elements contained in the ICollection.
		/// </summary>
		public int Count
		{
			get
			{
				return Data.Count;
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets a value indicating whether the IList has a fixed size.
		/// </summary>
		public bool IsFixedSize
		{
			get { return Data.IsFixedSize; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Removes the element with the specified key from the MvvmExtCstScheduleOneEntryObsMapString.
		/// </summary>
		/// <param name="key">The key of the element to remove.</param>
		/// <returns>true if the element is successfully removed; otherwise, false. This method also returns false if key was not found in the original MvvmExtCstScheduleOneEntryObsMapString.</returns>
		public bool Remove(string key)
		{
			return Data.Remove(key);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Removes the first occurrence of a specific object from the ICollection.
		/// </summary>
		/// <param name="item">The object to remove from the ICollection.</param>
		/// <returns>true if item was successfully removed from the ICollection; otherwise, false. This method also returns false if item is not found in the original ICollection.</returns>
		public bool Remove(MvvmExtCstScheduleOneEntry item)
		{
			//---
			return Data.Remove(item.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Move the element with the specified key to a new key.
		/// </summary>
		/// <param name="oldKey">The existing key of the element to move.</param>
		/// <param name="newKey">The new key of the element to move.</param>
		public void Move(string oldKey, string newKey)
		{
			//---
			Data.Move(oldKey, newKey);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Perform a foreach(item in collection). Return the enumerator.
		/// </summary>
		public IEnumerator<MvvmExtCstScheduleOneEntry> GetEnumerator()
		{
			// The parent collection stays locked for the whole enumeration. Because this is an
			// iterator, the finally block only runs once the loop ends or the enumerator is
			// disposed. A foreach that is never finished or disposed keeps the lock.
			Data.CheckParentCollection(CheckParentCmd.LOCK_COLLECTION);
			try
			{
				// Keys must be an IList<string>, and its count is taken once. Keys that disappear
				// during the loop are skipped by TryGetValueLocked rather than failing.
				IList<string> keyList = Data.Keys as IList<string>;
				//---
				for (int index = 0, size = keyList.Count; index < size; index++)
				{
					MvvmCstScheduleOneEntry item;
					//---
					if (Data.TryGetValueLocked(keyList[index], out item))
					{
						if (item.m_PartialExt == null)
						{
							item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
						}
						//--
						yield return (MvvmExtCstScheduleOneEntry)item.m_PartialExt;
					}
				}
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.UNLOCK_COLLECTION);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Return a LINQ enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// This enumerator walks the m_Values list, and the lock is released as soon as the
			// enumerator is returned. Enumeration itself therefore runs unlocked, unlike the
			// generic GetEnumerator.
			try
			{
				Data.CheckParentCollection(CheckParentCmd.LOCK_COLLECTION);
				return Values.GetEnumerator();
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.UNLOCK_COLLECTION);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Return the first Element. Throw an exception if the Queue is empty or not support Ilist.
		/// </summary>
		public MvvmExtCstScheduleOneEntry First()
		{
			//--- the children shall implement IList<T>
			var keyList = Data.Keys as IList<string>;
			//---
			if (keyList.Count > 0)
			{
				// GetValue gives null when the first key has no stored item, so First can return
				// null even though the map is not empty.
				return GetValue(keyList[0]);
			}
			//---
			throw new InvalidOperationException("NoElements");
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Return the first Element. Return null if there is no element in the Queue or if not support Ilist.
		/// </summary>
		public MvvmExtCstScheduleOneEntry FirstOrDefault()
		{
			//--- the children shall implement IList<T>
			var keyList = Data.Keys as IList<string>;
			//---
			if (keyList.Count > 0)
			{
				return GetValue(keyList[0]);
			}
			//---
			return null;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Verify if there is at least one item inside this IList.
		/// </summary>
		/// <returns></returns>
		public bool Any()
		{
			// Count comes from Data, so this never builds the Values list.
			if (Count > 0)
			{
				return true;
			}
			//---
			return false;
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// IList method. UnSupported: You need to use CreateItem because we need a valid key!!
		/// Adds an item to the IList.
		/// </summary>
		/// <param name="value">The object to add to the IList.</param>
		/// <returns>The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection.</returns>
		int IList.Add(object value)
		{
			// The object is passed to Data unchanged. An extended wrapper is not unwrapped here,
			// unlike in IndexOf and Remove.
			return ((IList)Data).Add(value);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// IList method. Removes all items from the IList.
		/// </summary>
		void IList.Clear()
		{
			Data.Clear();
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// ICollection method. Determines whether an element is in the IList.
		/// </summary>
		/// <param name="value">The object to locate in the IList.</param>
		/// <returns>true if the object is found in the IList; otherwise, false.</returns>
		bool IList.Contains(object value)
		{
			var instance = value as MvvmExtCstScheduleOneEntry;
			//--
			return Contains(instance);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// IList method. Determines the index of a specific item in the IList.
		/// </summary>
		/// <param name="value">The object to locate in the IList.</param>
		/// <returns>The index of value if found in the list; otherwise, -1.</returns>
		int IList.IndexOf(object value)
		{
			var instance = value as MvvmExtCstScheduleOneEntry;
			//---
			if (instance == null)
			{
				// Values of any other type count as absent, so -1 is returned instead of throwing.
				return -1;
			}
			//--
			return ((IList)Data).IndexOf(instance.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Inserts an item to the IList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The object to insert into the IList.</param>
		void IList.Insert(int index, object value)
		{
			((IList)Data).Insert(index, value);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets a value indicating whether the IList has a fixed size.
		/// </summary>
		bool IList.IsFixedSize
		{
			get { return Data.IsFixedSize; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets a value indicating whether the IList is read-only.
		/// </summary>
		bool IList.IsReadOnly
		{
			get { return Data.IsReadOnly; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Removes the first occurrence of a specific object from the IList.
		/// </summary>
		/// <param name="value">The object to remove from the IList.</param>
		void IList.Remove(object value)
		{
			var instance = value as MvvmExtCstScheduleOneEntry;
			//---
			if (instance == null)
			{
				// Values of another type are ignored without an exception.
				return;
			}
			//--
			((IList)Data).Remove(instance.Data);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Removes the IList item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		void IList.RemoveAt(int index)
		{
			((IList)Data).RemoveAt(index);
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The element at the specified index.</returns>
		object IList.this[int index]
		{
			get 
			{
				// The index is turned into a key first, so both get and set go through the
				// key-based indexer and its wrapper creation or copy rules.
				var currentKey = Data.KeyOfIndex(index);
				return this[currentKey];
			}
			set 
			{
				var currentKey = Data.KeyOfIndex(index);
				var item = value as MvvmExtCstScheduleOneEntry;
				//---
				if (item != null)
				{
					this[currentKey] = item;
				}
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Copies the elements of the ICollection to an array, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ObservableDictionary. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		void ICollection.CopyTo(Array array, int index)
		{
			//--- Argument checks
			if (array == null)
			{
				throw new ArgumentNullException("array", "MvvmExtCstScheduleOneEntryObsMapString.CopyTo: The supplied destination  array is a null reference.");
			}
			//---
			if (index < 0 || index >= array.Length)
			{
				throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstScheduleOneEntryObsMapString.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
			}
			//---
			if (Values.Count > (array.Length - index))
			{
				throw new ArgumentException(String.Format("MvvmExtCstScheduleOneEntryObsMapString.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
			}
			//---
			int currentOffset = index;
			//--Mvvm Layer 4. Must be return with the extended type:
			foreach (var element in Values)
			{
				// SetValue is used because the array type is unknown here. An array whose element
				// type cannot hold the wrapper fails on the first write.
				array.SetValue(element, currentOffset++);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets the number of elements contained in the ICollection.
		/// </summary>
		int ICollection.Count
		{
			get { return Data.Count; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets a value indicating whether synchronization with the ICollection is thread safe.
		/// Not supported.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets an object that can be used to synchronize access to the ICollection.
		/// Not supported.
		/// </summary>
		object ICollection.SyncRoot
		{
			// The map itself serves as SyncRoot, and IsSynchronized is always false. Callers that
			// lock on it must take care of synchronisation themselves.
			get { return this; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is requested to Save all data into its dataWrappers. Mainly used for pretreatments.
		/// </summary>
		public void OnSave()
		{
			if (m_CustomsDW != null)
			{
				// Custom wrappers are saved with NO_NOTIFICATION, so saving them raises no events.
				foreach (var customDw in m_CustomsDW)
				{ 
					customDw.Save(DrcCommitFlags.NO_NOTIFICATION);
				}
			}
			//---
			if (m_SharedCustomsDW != null)
			{
				// The shared wrappers are saved by every instance that saves, not only by the one
				// that created them.
				foreach (var customDw in m_SharedCustomsDW.Values)
				{ 
					customDw.Save(DrcCommitFlags.NO_NOTIFICATION);
				}
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object has been saved all data into its dataWrappers. Mainly used for postreatments.
		/// </summary>
		public void OnSaved()
		{
			//---
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is requested to Commit all data. Mainly used for pretreatments.
		/// </summary>
		public void OnCommit()
		{
			//---
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object has been cancel all data to the state of the dataWrappers. Mainly used for postreatments.
		/// </summary>
		public void OnCancel()
		{
			if (m_CustomsDW != null)
			{
				foreach (var customDw in m_CustomsDW)
				{ 
					// Cancel and Clear also reach the shared wrappers, so the call affects every
					// instance of this class that uses the same staticKey.
					customDw.Cancel(true);
				}
			}
			//---
			if (m_SharedCustomsDW != null)
			{
				foreach (var customDw in m_SharedCustomsDW.Values)
				{
					customDw.Cancel(true);
				}
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is requested to clear all value. Mainly used for pretreatments.
		/// </summary>
		public void OnClear()
		{
			if (m_CustomsDW != null)
			{
				foreach (var customDw in m_CustomsDW)
				{ 
					customDw.Clear();
				}
			}
			//---
			if (m_SharedCustomsDW != null)
			{
				foreach (var customDw in m_SharedCustomsDW.Values)
				{
					customDw.Clear();
				}
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is requested to copy all local value to another object. The object to copy into is of the same type but can contains different local dataWrappers.
		/// </summary>
		/// <param name="dest">The destination object to copy all local dataWrapper into.</param>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			// do something with the list of custom dataWrapper. The to must be create similar type.
			MvvmExtCstScheduleOneEntryObsMapString destInstance = dest as MvvmExtCstScheduleOneEntryObsMapString;
			//--- if the destination is null, it can't match the customDW!
			if (destInstance != null && m_CustomsDW != null && destInstance.m_CustomsDW != null && m_CustomsDW.Count == destInstance.m_CustomsDW.Count)
			{
				for(int index = 0; index < m_CustomsDW.Count; index++)
				{
					m_CustomsDW[index].CopyTo(destInstance.m_CustomsDW[index]);
				}
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is removed from the collection.
		/// </summary>
		public void OnRemove()
		{
			// Do nothing special.
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Method callback when this object is disposed "Dispose()".
		/// </summary>
		public void OnDispose()
		{
			// Do nothing special.
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// The notify collection changed method of INotifyCollectionChanged.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		//-------------------------------------------------------------------
		/// <summary>
		/// Call back method when the list changed. Start Layer 4 of MVVM.
		/// </summary>
		/// <param name="args">Event argument of the callback.</param>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			//--- this object (IDL Partial object is the instance. Overwrite the argument with the IMvvmItemInterface (MVVM Partial object!)
			if (CollectionChanged != null)
			{
				// Every data object in the incoming event is replaced with its extended wrapper,
				// so listeners only ever see MvvmExtCstScheduleOneEntry items, created here on
				// demand. The starting indexes are passed through unchanged.
				switch (args.Action)
				{
					case NotifyCollectionChangedAction.Add:
						{
							ArrayList array = new ArrayList(args.NewItems);
							for (int index = 0; index < array.Count; ++index)
							{
								// The cast assumes each changed item is an
								// MvvmCstScheduleOneEntry. Any other item gives null, and the
								// m_PartialExt access then throws.
								MvvmCstScheduleOneEntry item = array[index] as MvvmCstScheduleOneEntry;
								if (item.m_PartialExt == null)
								{
									item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
								}
								//---
								array[index] = item.m_PartialExt;
							}
							//---
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, array, args.NewStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Remove:
						{
							ArrayList array = new ArrayList(args.OldItems);
							for (int index = 0; index < array.Count; ++index)
							{
								MvvmCstScheduleOneEntry item = array[index] as MvvmCstScheduleOneEntry;
								if (item.m_PartialExt == null)
								{
									item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
								}
								//---
								array[index] = item.m_PartialExt;
							}
							//---
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, array, args.OldStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Replace:
						{
							ArrayList newArray = new ArrayList(args.NewItems);
							for (int index = 0; index < newArray.Count; ++index)
							{
								MvvmCstScheduleOneEntry item = newArray[index] as MvvmCstScheduleOneEntry;
								if (item.m_PartialExt == null)
								{
									item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
								}
								//---
								newArray[index] = item.m_PartialExt;
							}
							//--
							ArrayList oldArray = new ArrayList(args.OldItems);
							for (int index = 0; index < oldArray.Count; ++index)
							{
								MvvmCstScheduleOneEntry item = oldArray[index] as MvvmCstScheduleOneEntry;
								if (item.m_PartialExt == null)
								{
									item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
								}
								//---
								oldArray[index] = item.m_PartialExt;
							}
							//---
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newArray, oldArray, args.NewStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Move:
						{
							ArrayList array = new ArrayList(args.NewItems);
							for (int index = 0; index < array.Count; ++index)
							{
								MvvmCstScheduleOneEntry item = array[index] as MvvmCstScheduleOneEntry;
								if (item.m_PartialExt == null)
								{
									item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
								}
								//---
								array[index] = item.m_PartialExt;
							}
							//---
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, array, args.NewStartingIndex, args.OldStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Reset:
						{
							// A Reset event carries no items, so it is forwarded unchanged.
							CollectionChanged(this, args);
							break;
						}
				}
			}
		}
		//-------------------------------------------------------------------------------------
		/// <summary>
		/// Notify a changed property of this object.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		//-------------------------------------------------------------------
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			// Without subscribers the event is not raised. NeedsNotifyPropertyChange lets callers
			// skip building the event arguments in that case.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Gets whether this MVVM object needs the event NotifyPropertyChanged to be sent.
		/// </summary>
		public bool NeedsNotifyPropertyChange
		{
			get
			{
				return PropertyChanged != null;
			}
		}
		public void OnCollectionChange()
		{
			// The list is rebuilt from Data.Values only once Values has been read at least once.
			// Before that, changes leave m_Values null.
			if (m_Values != null) 
			{
				// To clear up the layer 4 wrapper for the items.
				ICollection<MvvmCstScheduleOneEntry> idlColl = Data.Values;
				//---
				m_Values.Clear();
				//---
				foreach (var item in idlColl)
				{
					if (item.m_PartialExt == null)
					{
						item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
					}
					//---
					m_Values.Add(item.m_PartialExt as MvvmExtCstScheduleOneEntry);
				}
			}
		}
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
			// Reading the new entry by its string key creates its wrapper as soon as the item
			// exists, before any consumer asks for it.
			var item = Data[objectInfo.StringKey];
			//---
			if (item.m_PartialExt == null)
			{
				item.m_PartialExt = new MvvmExtCstScheduleOneEntry(item, this);
			}
		}
		public int ExtVersion
		{
			get
			{
				// The value 5 matches the V5 extension level given in the class summary.
				return 5;
			}
		}
		//---
		/// <summary>
		/// Cancel all modifications done to rollback to the original data.
		/// </summary>
		public void Cancel(bool useLocalValue = true)
		{
			// Cancel is forwarded to the stored data. The custom wrappers are rolled back
			// separately through OnCancel.
			Data.Cancel(useLocalValue);
		}
		/// <summary>
		/// The internal dirty property: Obsolete: <see cref="IsDirty"/>
		/// </summary>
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
		/// <summary>
		/// The drc notification flags
		/// </summary>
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
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.MemberName"/>
		/// </summary>
		public string MemberName
		{
			get
			{
				return Data.MemberName;
			}
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.IsLocal"/>
		/// </summary>
		public bool IsLocal
		{
			get
			{
				return Data.IsLocal;
			}
		}
		/// <summary>
		/// The mvvm notification flags
		/// </summary>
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
		/// <summary>
		/// The DataWrapper mode to use automatic maximum value as an non valid value. Usually used for the salve layer!
		/// </summary>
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
		/// <summary>
		/// The DataWrapper mode to use automatic minimum value as an non valid value. Usually used for the master layer (Mvvm).
		/// </summary>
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
		/// <summary>
		/// Get the read only status of this Collection: A Read Only collection can't change it's size. Only child element can be changed if they are not in read only mode.
		/// </summary>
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
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.Parse(string, StPrecision)"/>
		/// </summary>
		public void Parse(string s, StPrecision stTimePrecision = StPrecision.Seconds)
		{
			Data.Parse(s, stTimePrecision);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.Save()"/>
		/// </summary>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.NOTIFY_MVVM_LAYER)
		{
			Data.Save(autoCommit);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.SaveAsXml(string)"/>
		/// </summary>
		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.Commit()"/>
		/// </summary>
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.SEND_TO_DRC_BACK_SIDE)
		{
			Data.Commit(flags);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.SetDrcDataMode(DrcDataMode?, bool?, bool?, bool?)"/>
		/// </summary>
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.ToString(string, IFormatProvider)"/>
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.TryParse(string, StPrecision)"/>
		/// </summary>
		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Seconds)
		{
			return Data.TryParse(s, stTimePrecision);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.CopyTo(DrcBaseDataWrapper)"/>
		/// </summary>
		public void CopyTo(MvvmExtCstScheduleOneEntryObsMapString destination)
		{
			// This copies the whole content of this map's data into the destination's data. Custom
			// wrappers only follow through OnCopyTo.
			Data.CopyTo(destination.Data);
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.Clear()"/>
		/// </summary>
		public void Clear()
		{
			Data.Clear();
		}
		/// <summary>
		/// Reset Data to Default <see cref="IDrcEditableObject.ResetData()"/>
		/// </summary>
		public void ResetData()
		{
			Data.ResetData();
		}
		/// <summary>
		/// Reset UI To Default <see cref="IDrcEditableObject.ResetUI()"/>
		/// </summary>
		public void ResetUI()
		{
			Data.ResetUI();
		}
		/// <summary>
		/// The local context
		/// </summary>
		public ADrcContext DataContext
		{
			get
			{
				return Data.DataContext;
			}
			set
			{
				Data.DataContext = value;
			}
		}
		/// <summary>
		/// Obsolete: <see cref="IDrcEditableObject.Dispose()"/>
		/// </summary>
		public void Dispose()
		{
			// Disposing the map disposes the wrapped data. The static shared wrappers are left
			// untouched.
			Data.Dispose();
		}
	}
}
