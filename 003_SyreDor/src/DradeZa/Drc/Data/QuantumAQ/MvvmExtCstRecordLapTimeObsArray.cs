using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using DradeZa.Drc.DataDirectAcces;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// array of Record laptimes specific for quantum
	/// </summary>
	public sealed class MvvmExtCstRecordLapTimeObsArray : IMvvmPartialExtInterface, IDrcEditableObject, IList<MvvmExtCstRecordLapTime>, IMvvmPartialArray<MvvmExtCstRecordLapTime>, IMvvmPartialArray1D<MvvmExtCstRecordLapTime>, INotifyCollectionChanged, INotifyPropertyChanged, IList, IDisposable
	{
		#region Data constructor part

		public DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime> Data { get; private set; }
		/// <summary>
		/// Store the custom partial dataWrapper objects defined in Extension file
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;  // do not remove, needed for direct access
		/// <summary>
		/// Store the custom static partial dataWrapper objects defined in Extension file
		/// </summary>
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;  // do not remove, needed for direct access

		#region Custom property storage for MvvmExtCstRecordLapTimeObsArray

		// PartialCustomStorage file for ObsArray

		/// <summary>
		/// Create and store custom data storage that will only exist in extension context
		/// use sample: public xx xx { get { return CheckedConfig.GetValue(() => xx); } set { CheckedConfig.SetValue(() => xx, value); } } (where Data is the datawrapper object created in Extension)
		/// </summary>
		/// <typeparam name="FieldT">The type of data stored</typeparam>
		/// <param name="initialValue">value to be use at start up</param>
		/// <param name="defaultValue">value to be use at default to reset the data</param>
		/// <param name="staticKey">the key used to share a common instance</param>
		/// <returns></returns>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> value;

			// With no key, each call makes a new wrapper owned by this instance, kept in creation
			// order; OnCopyTo matches wrappers by that order.
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				value = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(value);
			}
			else
			{
				// The shared dictionary is static, so keyed wrappers outlive any single array and
				// are saved, cancelled and cleared by every instance.
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper temp;
				// A key that is already present returns the stored wrapper, so initialValue and
				// defaultValue from this call are ignored and every instance sharing the key sees
				// the same value.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out temp))
				{
					value = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, value);
				}
				else
				{
					// A staticKey must always be used with the same FieldT; a different type under
					// the same key makes this cast throw InvalidCastException.
					value = (CustomDataWrapper<FieldT>)temp;
				}
			}

			return value;
		}

		/// <summary>
		/// Create and store custom data storage that will only exist in extension context
		/// use sample: public xx xx { get { return CheckedConfig.GetValue(() => xx); } set { CheckedConfig.SetValue(() => xx, value); } } (where Data is the datawrapper object created in Extension)
		/// </summary>
		/// <typeparam name="FieldT">The type of data stored</typeparam>
		/// <param name="linkedEnumStorage">the enum storage to be linked with</param>
		/// <param name="defaultValue">value to be use at default to reset the data</param>
		/// <param name="staticKey">the key used to share a common instance</param>
		/// <returns></returns>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> value;

			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				value = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(value);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper temp;
				// A key that is already present returns the stored wrapper, so linkedEnumStorage
				// and defaultValue from this call are ignored for that key.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out temp))
				{
					value = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, value);
				}
				else
				{
					// A staticKey must always be used with the same FieldT, or this cast throws
					// InvalidCastException.
					value = (CustomDataWrapper<FieldT>)temp;
				}
			}

			return value;
		}

		#endregion Custom property storage for MvvmExtCstRecordLapTimeObsArray


		/// <summary>
		/// Chaining to drc parent object
		/// </summary>
		public object Parent { get; private set;  }
		object IMvvmPartialArray1D<MvvmExtCstRecordLapTime>.Data { get { return Data; } }

		#endregion Data constructor part

		#region constructors

		private MvvmExtCstRecordLapTimeObsArray()
		{

		}

		internal MvvmExtCstRecordLapTimeObsArray(DrcMvvmObsArray<Id2sCstRecordLapTime, MvvmCstRecordLapTime> data, object parent)
		{
			// Data is only set here, so every member that reads it assumes this constructor was
			// used; the parameterless constructor leaves it null.
			Data = data;
			Parent = parent;
		}

		#endregion constructors


		#region Interface IMvvmPartialArray1D

		public DrcObsViewCol<MvvmExtCstRecordLapTime> CreateView()
		{
			return new DrcObsViewCol<MvvmExtCstRecordLapTime>(this);
		}

		public  void SetSize(int newSize)
		{
			Data.SetSize(newSize);
		}

		/// <summary>
		/// The extension object is created once and stored on the underlying item, so later reads
		/// through the indexer return the same instance.
		/// </summary>
		public MvvmExtCstRecordLapTime CreateItem()
		{
			var dataWrp = Data.CreateItem();
			if (dataWrp.m_PartialExt == null)
				dataWrp.m_PartialExt = new MvvmExtCstRecordLapTime(dataWrp, this);
			return dataWrp.m_PartialExt as MvvmExtCstRecordLapTime;
		}

		/// <summary>
		/// get an array of MvvmExtCstRecordLapTime corresponding to the current active Data
		/// Data being partitioned into MvvmExtCstRecordLapTimeObsArray
		/// </summary>
		public ReadOnlyCollection<MvvmExtCstRecordLapTime> Values
		{
			// The read-only collection wraps this list rather than copying it, so it reflects
			// later changes.
			get { return new ReadOnlyCollection<MvvmExtCstRecordLapTime>(this); }
		}

		public int Append()
		{
			return (Data.Append());
		}

		public int IndexOf(MvvmExtCstRecordLapTime item)
		{
			return Data.IndexOf(item.Data);
		}

		public void Insert(int index)
		{
			Data.Insert(index);
		}

		public void Insert(int index, MvvmExtCstRecordLapTime item)
		{
			Data.Insert(index, item.Data);
		}

		public void Move(int oldIndex, int newIndex)
		{
			Data.Move(oldIndex, newIndex);
		}

		public void RemoveAt(int index)
		{
			Data.RemoveAt(index);
		}

		public MvvmExtCstRecordLapTime this[int index]
		{
			get
			{
				var dataWrp = Data[index];
				// Creating the extension object lazily and storing it on the item keeps one
				// wrapper per item, so reference equality and bindings stay stable across reads.
				if (dataWrp.m_PartialExt == null)
					dataWrp.m_PartialExt = new MvvmExtCstRecordLapTime(dataWrp, this);
				return dataWrp.m_PartialExt as MvvmExtCstRecordLapTime;
			}
			set
			{
				// Setting an element copies the given value's data into the slot at index; the
				// stored item is not replaced by the given object.
				CopyTo(value, index);
			}
		}


		#endregion Interface IMvvmPartialArray1D

		#region Interface IList<MvvmExtCstRecordLapTime>

		public void Add()
		{
			Data.Add();
		}

		public void Add(MvvmExtCstRecordLapTime item)
		{
			Data.Add(item.Data);
		}

		public bool Contains(MvvmExtCstRecordLapTime item)
		{
			// A null item returns false instead of reading item.Data.
			return (item != null) && Data.Contains(item.Data);
		}

		public void CopyTo(MvvmExtCstRecordLapTime[] array, int arrayIndex)
		{
			string error;
			if (array == null)
			{
				error = "MvvmExtCstRecordLapTimeObsArray.CopyTo: The supplied destination " +
						" array is a null reference.";
				throw new ArgumentNullException("array",error);
			}

			// An empty list returns before the index checks, so any arrayIndex, even out of range,
			// is accepted when there is nothing to copy.
			if (Count == 0)
				return;
			else if (arrayIndex < 0 || arrayIndex >= array.Length)
			{
				error = String.Format("MvvmExtCstRecordLapTimeObsArray.CopyTo: arrayIndex: " +
					"{0} do not fit inside array length: {1}",
					arrayIndex, array.Length);
				throw new ArgumentOutOfRangeException("array",error);
			}
			else if (Count > (array.Length - arrayIndex))
			{
				// not enough room in array to store all our items
				error = String.Format("MvvmExtCstRecordLapTimeObsArray.CopyTo: " +
					"No enough space inside array[{0}..{1}] to store {2} items.",
					arrayIndex, array.Length,Count);
				throw new ArgumentException(error);
			}
			else
			{
				int indexArray = arrayIndex;
				for (int i = 0; i < Count; i++)
				{
					array[indexArray++] = this[i];
				}
			}
		}

		public void CopyTo(int srcIndex, int dstIndex)
		{
			Data.CopyTo(srcIndex, dstIndex);
		}

		public void CopyTo(MvvmExtCstRecordLapTime srcVal, int dstIndex)
		{
			Data.CopyTo(srcVal.Data, dstIndex);
		}

		public void CopyTo(int srcIndex, IMvvmPartialArray1D<MvvmExtCstRecordLapTime> dstArray, int dstIndex)
		{
			// The destination's data is exposed only as object, so dynamic dispatch selects the
			// matching CopyTo overload of the underlying collection at run time.
			Data.CopyTo(srcIndex, (dynamic)dstArray.Data, dstIndex);
		}

		public void CopyTo(MvvmExtCstRecordLapTime srcVal, IMvvmPartialArray1D<MvvmExtCstRecordLapTime> dstArray, int dstIndex)
		{
			Data.CopyTo(srcVal.Data, (dynamic)dstArray.Data, dstIndex);
		}

		public void CopyTo(IMvvmPartialArray1D<MvvmExtCstRecordLapTime> destination)
		{
			Data.CopyTo((dynamic)destination.Data);
		}

		public int Count
		{
			get { return Data.Count; }
		}

		public bool Remove(MvvmExtCstRecordLapTime item)
		{
			return Data.Remove(item.Data);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		/// <filterpriority>1</filterpriority>
		public IEnumerator<MvvmExtCstRecordLapTime> GetEnumerator()
		{
			// BeginForEach and EndForEach are paired through finally, so EndForEach runs even when
			// the caller stops enumerating early or an exception is thrown.
			try
			{
				Data.CheckParentCollection(CheckParentCmd.BeginForEach);
				for (int i = 0; i < Count; i++)
					yield return this[i];
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndForEach);
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection, providing more enumeration option than the default GetEnumerator 
		/// </summary>
		/// <param name="startIndex">the first index to enumerate</param>
		/// <param name="endIndex">the last index to enumerate</param>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerable<MvvmExtCstRecordLapTime> GetCustomEnumerator(int startIndex, int endIndex)
		{
			try
			{
				Data.CheckParentCollection(CheckParentCmd.BeginForEach);

				int nb = Count;
				bool reverse = false;
				// Nothing is yielded when the list is empty or when both bounds fall on the same
				// side outside the list, e.g. with 5 items (-3,-1) or (5,9) yields nothing.
				if ((nb == 0) || ((startIndex < 0) && (endIndex < 0)) || ((startIndex >= nb) && (endIndex >= nb)))
					yield break;

				// Bounds are clamped into 0..Count-1, so with 5 items (-2,10) becomes (0,4) and
				// yields all items.
				if (startIndex < 0)
					startIndex = 0;
				if (endIndex < 0)
					endIndex = 0;
				if (startIndex >= nb)
					startIndex = (nb - 1);
				if (endIndex >= nb)
					endIndex = (nb - 1);

				// A start above the end walks backwards, e.g. (3,1) yields items 3, 2, 1; both
				// bounds are inclusive.
				if (startIndex > endIndex)
					reverse = true;

				while (true)
				{
					yield return this[startIndex];
					// Checking equality before stepping makes a single-item range such as (2,2)
					// yield exactly one item and end the loop in both directions.
					if (startIndex == endIndex)
						break;
					if (reverse == false)
						startIndex++;
					else
						startIndex--;
				}
			}
			finally
			{
				Data.CheckParentCollection(CheckParentCmd.EndForEach);
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		IEnumerator IEnumerable.GetEnumerator()
		{
			Data.CheckParentCollection(CheckParentCmd.BeginForEach);
			Data.CheckParentCollection(CheckParentCmd.EndForEach);
			for (int i = 0; i < Count; i++)
				yield return this[i];
		}

		public Boolean Any()
		{
			if (Count > 0)
				return true;
			else
				return false;
		}

		int System.Collections.IList.Add(object value)
		{
			MvvmExtCstRecordLapTime obj = value as MvvmExtCstRecordLapTime;
			return ((System.Collections.IList)Data).Add(obj != null ? obj.Data : value);
		}

		void System.Collections.IList.Clear()
		{
			((DrcBaseDataWrapper)Data).Clear();
		}

		bool System.Collections.IList.Contains(object value)
		{
			return Contains(value as MvvmExtCstRecordLapTime);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			MvvmExtCstRecordLapTime index = value as MvvmExtCstRecordLapTime;
			// Values that are not MvvmExtCstRecordLapTime, including null, report -1 as not found.
			if (index == null)
				return -1;
			return((System.Collections.IList)Data).IndexOf(index.Data);
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			MvvmExtCstRecordLapTime obj = value as MvvmExtCstRecordLapTime;
			// Values of any other type are ignored without an exception.
			if (obj == null)
				return;
			((System.Collections.IList)Data).Insert(index, obj.Data);
		}

		bool System.Collections.IList.IsFixedSize
		{
			get { return ((System.Collections.IList)Data).IsFixedSize; }
		}

		bool System.Collections.IList.IsReadOnly
		{
			get { return ((System.Collections.IList)Data).IsReadOnly; }
		}

		void System.Collections.IList.Remove(object value)
		{
			MvvmExtCstRecordLapTime obj = value as MvvmExtCstRecordLapTime;
			if (obj == null)
				return;
			((System.Collections.IList)Data).Remove(obj.Data);
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			((System.Collections.IList)Data).RemoveAt(index);
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				MvvmExtCstRecordLapTime drcValue = value as MvvmExtCstRecordLapTime;
				// Values of any other type are ignored, leaving the slot unchanged.
				if (drcValue != null)
					this[index] = drcValue;
			}
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			string error;
			if (array == null)
			{
				error = "MvvmExtCstRecordLapTimeObsArray.CopyTo: The supplied destination " +
						" array is a null reference.";
				throw new ArgumentNullException("array", error);
			}

			// As in the generic CopyTo, an empty list skips the index checks.
			if (Count == 0)
				return;
			else if (index < 0 || index >= array.Length)
			{
				error = String.Format("MvvmExtCstRecordLapTimeObsArray.CopyTo: index: " +
					"{0} do not fit inside array length: {1}",
					index, array.Length);
				throw new ArgumentOutOfRangeException("array",error);
			}
			else if (Count > (array.Length - index))
			{
				// not enough room in array to store all our items
				error = String.Format("MvvmExtCstRecordLapTimeObsArray.CopyTo: " +
					"No enough space inside array[{0}..{1}] to store {2} items.",
					index, array.Length,Count);
				throw new ArgumentException(error);
			}
			else
			{
				int indexArray = index;
				for (int i = 0; i < Count; i++)
				{
					// SetValue is used because the destination is an untyped Array; an element
					// type that cannot hold the item throws at this call.
					array.SetValue(this[i], indexArray++);
				}
			}
		}

		int System.Collections.ICollection.Count
		{
			get { return Data.Count; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return this; }
		}

		#endregion Interface IList<MvvmExtCstRecordLapTime>

		#region Interface IDrcEditableObject

		/// <summary>
		/// DrcMvvmViewCol item in Save function (not in edition)
		/// </summary>
		public void OnSave()
		{
			// Custom wrappers are saved with the partial-local mask, separately from the
			// underlying data's own save.
			if (m_CustomsDW != null)
			{
				foreach (var item in m_CustomsDW)
				{
					item.Save(DrcCommitFlags.PartialLocalMask);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var item in m_SharedCustomsDW.Values)
				{
					item.Save(DrcCommitFlags.PartialLocalMask);
				}
			}
		}

		public void OnSaved()
		{

		}

		public void OnCommit()
		{

		}

		//
		//      CAUTION: you should never call OnCancel by yourself
		// 
		/// <summary>
		/// DrcMvvmViewCol item in Cancel function (not in edition)
		/// </summary>
		public void OnCancel()
		{
			if (m_CustomsDW != null)
			{
				foreach (var item in m_CustomsDW)
				{
					// Cancel(true) restores the local value of each custom wrapper, matching the
					// default of Cancel on this list.
					item.Cancel(true);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var item in m_SharedCustomsDW.Values)
				{
					item.Cancel(true);
				}
			}
		}

		public void OnClear()
		{
			if (m_CustomsDW != null)
			{
				foreach (var item in m_CustomsDW)
				{
					item.Clear();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var item in m_SharedCustomsDW.Values)
				{
					item.Clear();
				}
			}
		}

		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var that = dest as MvvmExtCstRecordLapTimeObsArray;
			// Only per-instance wrappers are copied, and only when both sides hold the same number
			// of them; shared wrappers are already common to both, and a count mismatch copies
			// nothing.
			if (that != null && m_CustomsDW != null && that.m_CustomsDW != null && m_CustomsDW.Count == that.m_CustomsDW.Count)
			{
				for (int i = 0; i < m_CustomsDW.Count; i++)
				{
					// Wrappers are paired by position, so both arrays must have added their custom
					// wrappers in the same order and with matching types.
					m_CustomsDW[i].CopyTo(that.m_CustomsDW[i]);
				}
			}
		}

		public void OnRemove()
		{

		}

		public void OnDispose()
		{

		}


		#endregion Interface IDrcEditableObject

		#region Interface INotifyCollectionChanged / INotifyPropertyChanged

		/// <summary>
		/// Occurs when an item is added, removed, or when the whole list is refreshed.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// Underlying items in the event arguments are replaced by their extension objects, so
		/// listeners bound to this list only ever receive MvvmExtCstRecordLapTime items.
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
			if (CollectionChanged != null)
			{
				switch (args.Action)
				{
					case NotifyCollectionChangedAction.Add:
						{
							// The items are copied into a new list so the replacement does not
							// alter the argument list owned by the underlying collection.
							var newList = new ArrayList(args.NewItems);
							for (int i = 0; i < newList.Count; i++)
							{
								var obj = newList[i] as MvvmCstRecordLapTime;
								if (obj.m_PartialExt == null)
									obj.m_PartialExt = new MvvmExtCstRecordLapTime(obj, this);
								newList[i] = obj.m_PartialExt;
							}

							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList , args.NewStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Remove:
						{
							var oldList = new ArrayList(args.OldItems);
							for (int i = 0; i < oldList.Count; i++)
							{
								var obj = oldList[i] as MvvmCstRecordLapTime;
								if (obj.m_PartialExt == null)
									obj.m_PartialExt = new MvvmExtCstRecordLapTime(obj, this);
								oldList[i] = obj.m_PartialExt;
							}

							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldList, args.OldStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Replace:
						{
							var newList = new ArrayList(args.NewItems);
							for (int i = 0; i < newList.Count; i++)
							{
								var obj = newList[i] as MvvmCstRecordLapTime;
								if (obj.m_PartialExt == null)
									obj.m_PartialExt = new MvvmExtCstRecordLapTime(obj, this);
								newList[i] = obj.m_PartialExt;
							}

							var oldList = new ArrayList(args.OldItems);
							for (int i = 0; i < oldList.Count; i++)
							{
								var obj = oldList[i] as MvvmCstRecordLapTime;
								if (obj.m_PartialExt == null)
									obj.m_PartialExt = new MvvmExtCstRecordLapTime(obj, this);
								oldList[i] = obj.m_PartialExt;
							}

							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList, oldList, args.NewStartingIndex));
							break;
						}
					case NotifyCollectionChangedAction.Move:
						{
							var newList = new ArrayList(args.NewItems);
							for (int i = 0; i < newList.Count; i++)
							{
								var obj = newList[i] as MvvmCstRecordLapTime;
								if (obj.m_PartialExt == null)
									obj.m_PartialExt = new MvvmExtCstRecordLapTime(obj, this);
								newList[i] = obj.m_PartialExt;
							}
							// Move arguments take the moved items, the new index, then the old
							// index.
							CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newList, args.NewStartingIndex, args.OldStartingIndex));
							break;
						}						
					// A reset carries no items, so the original arguments are passed through
					// unchanged.
					case NotifyCollectionChangedAction.Reset:
						CollectionChanged(this, args);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		///Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		/// <summary>
		/// Lets callers skip building event arguments when nobody is listening.
		/// </summary>
		public bool NeedsNotifyPropertyChange
		{
			get { return PropertyChanged != null; }
		}

		public void OnCollectionChange()
		{
			
		}

		#endregion Interface INotifyCollectionChanged / INotifyPropertyChanged

		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
			// Index1 selects the underlying item, so it must be a valid index in Data when this is
			// called.
			var dataWrp = Data[objectInfo.Index1];
			if (dataWrp.m_PartialExt == null)
				dataWrp.m_PartialExt = new MvvmExtCstRecordLapTime(dataWrp, this);
		}

		public int ExtVersion { get { return 5; } }

		#region extra functions (defined in extension)


		#endregion extra functions (defined in extension)


													#region copy of IDrcEditableObject methods
			
		/// <summary>
		/// Cancel data edition calling Cancel on all modified grid item
		/// </summary>
		///<param name="useLocalValue">true to active local value / false to active global value (default)</param>
		public void Cancel(bool useLocalValue = true)
		{
			Data.Cancel(useLocalValue);
		}




		/// <summary>
		/// Dirty flag indicating if current grid has modified item(s)
		/// </summary>
		public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }

		/// <summary>
		/// Indicating if drc notification is activated ot not (vs mvvm notification)
		/// </summary>
		public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }

		/// <summary>
		/// MemberName of this array
		/// </summary>
		public string MemberName { get { return Data.MemberName; } }

		/// <summary>
		/// Local content (no ABC sent)
		/// </summary>
		public bool IsLocal { get { return Data.IsLocal; } }

		/// <summary>
		/// Indicating if mvvm notification is activated ot not (vs drc notification)
		/// </summary>
		public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }

		/// <summary>
		/// Not aloowed to set to NOT dirty a value with its MaxValue
		/// </summary>
		public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }

		/// <summary>
		/// Not aloowed to set to NOT dirty a value with its MinValue
		/// </summary>
		public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }

		/// <summary>
		/// Is readonly?
		/// </summary>
		public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }

		/// <summary>
		/// Parse string value to datawrapper
		/// </summary>
		/// <param name="s"></param>
		/// <param name="stTimePrecision">A value indicating DrcObsTime time precision used during parsing (if this DrcMvvmViewCol type illustrates a StTimePrecCol type).</param>
		public void Parse(string s, StPrecision stTimePrecision = default(StPrecision))
		{
			Data.Parse(s, stTimePrecision);
		}

		/// <summary>
		/// Save user's modification of data (since the last save)
		/// </summary>
		///<param name="autocommit">Act to commit automatically modifications that have been saved or not.</param>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Local)
		{
			Data.Save(autoCommit);
		}

		/// <summary>
		/// Save current drc collection data to xml
		/// </summary>
		/// <param name="csFullPath">The destination file name</param>
		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		/// <summary>
		/// apply user's modification of data (since the last save)
		/// </summary>
		///<param name="flags">modifier for commit</param>
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Global)
		{
			Data.Commit(flags);
		}

		/// <summary>
		/// Specialize a type of data mode
		/// </summary>
		/// <param name="dataMode">DataMode to be updated</param>
		/// <param name="enableMvvmNotification">null to keep current value</param>
		/// <param name="enableDrcNotification">null to keep current value</param>
		/// <param name="enableAutomaticCommit">null to keep current value</param>		
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		/// <summary>
		/// Formats the value of the current instance using the specified format.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String" /> containing the value of the current instance in the specified format.
		/// </returns>
		/// <param name="format">The <see cref="T:System.String" /> specifying the format to use.
		///                     -or-
		///                     null to use the default format defined for the type of the <see cref="T:System.IFormattable" /> implementation.</param>
		/// <param name="formatProvider">The <see cref="T:System.IFormatProvider" /> to use to format the value.
		///                     -or-
		///                     null to obtain the format information from the current locale setting of the operating system.</param>
		/// <exception cref="T:System.FormatException">The value of the current instance cannot be formatted as specified by the <paramref name="format" /> parameter.</exception>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		/// <summary>
		/// Allow parsing from a string text (incl. types precision like secs/100, secs/1000, min:sec, hour:min...
		/// Empty string is forbidden --> Call Cancel() if you want to create an invalid state
		/// </summary>
		/// <param name="s"></param>
		/// <param name="stTimePrecision">A value indicating DrcObsTime time precision used during parsing (if this DrcMvvmViewCol type illustrates a StTimePrecCol type).</param>
		public bool TryParse(string s, StPrecision stTimePrecision = default(StPrecision))
		{
			var x = Data;
			return x.TryParse(s, stTimePrecision);
		}

		/// <summary>
		/// Ensures that destination array has the defined minimum capacity.// 
		/// If not, a new underlying array is allocated and items from old array are copied to new one.
		/// </summary>
		/// <param name="destination">the destination array which has a length that must be (at least) equal to minLength and completed items with valid index, behind minLength, should not be changed</param>
		public void CopyTo(MvvmExtCstRecordLapTimeObsArray destination)
		{
			Data.CopyTo(destination.Data);
		}

		/// <summary>
		/// Erase all the items of this collection (resize to 0)
		/// </summary>
		public void Clear()
		{
			Data.Clear();
		}

		/// <summary>
		/// Reset user's modification of data (since the last save) and call all OnReset(false) of each modified cell
		/// </summary>
		public void ResetData()
		{
			Data.ResetData();
		}

		/// <summary>
		/// Reset user's modification of data (since the last save) and call all OnReset(true) of each modified cell
		/// </summary>
		public void ResetUI()
		{
			Data.ResetUI();
		}

		/// <summary>
		/// Gets or sets the data context. Must be set after Init()
		/// </summary>
		/// <remarks>
		/// bypass to DataContext of the Data member
		/// </remarks>
		public ADrcContext DataContext
		{
			get { return Data.DataContext; }
			set { Data.DataContext = value; }
		}


		public void Dispose()
		{
			Data.Dispose();
		}

		#endregion copy of DrcMvvmViewCol methods
	}
}
