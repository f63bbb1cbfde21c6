/*
 * Presents a DrcMvvmObsArray of MvvmCstIOSetupParam items as a list of MvvmExtCstIOSetupParam
 * extension objects. Each extension is created the first time its item is reached and is stored in
 * the item's m_PartialExt, so later reads through the indexer, enumerators, CreateItem or change
 * events return that same object. Most list, copy, save and state members hand their work straight
 * to Data. Collection changes from the inner array arrive through OnNotifyCollectionChange and are
 * raised again with inner items swapped for their extensions. Custom data wrappers from
 * AddCustomDW live either in a per-instance list or in a static dictionary keyed by string, and
 * the OnSave, OnCancel, OnClear and OnCopyTo hooks walk those stores.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections;
using System;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// The MvvmExtCstIOSetupParamObsArray class - Actions associated with the CstIOSetupParam table.
    /// </summary>
    public sealed class MvvmExtCstIOSetupParamObsArray : IMvvmPartialExtInterface, IDrcEditableObject, IList<MvvmExtCstIOSetupParam>, IMvvmPartialArray<MvvmExtCstIOSetupParam>, IMvvmPartialArray1D<MvvmExtCstIOSetupParam>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
    {
        /// <summary>
        /// Per-instance wrappers made by AddCustomDW without a key. The list stays null until the
        /// first such call, and every hook checks for null before using it. OnCopyTo pairs wrappers
        /// by position, so the order in which they are added matters.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;
        /// <summary>
        /// Static, so every instance of this class reads and writes the same dictionary. The first
        /// wrapper registered under a key is the one that later calls with that key receive.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
        /// <summary>
        /// With no staticKey, each call builds a new wrapper and appends it to the instance list.
        /// With a key, an existing wrapper is returned as is and initialValue and defaultValue are
        /// ignored; only the first call for a key builds one. If the key was first registered with
        /// a different FieldT, the cast in the else branch throws InvalidCastException.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ctiw;

            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                ctiw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(ctiw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper tmp;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out tmp))
                {
                    ctiw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ctiw);
                }
                else
                {
                    ctiw = (CustomDataWrapper<FieldT>)tmp;
                }
            }

            return ctiw;
        }
        /// <summary>
        /// Works like the overload above, but a newly built wrapper is constructed from
        /// linkedEnumStorage rather than from an initial value. Reuse by key and the
        /// InvalidCastException on a type mismatch behave the same way.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> ctiw;

            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                ctiw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(ctiw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                DrcBaseDataWrapper tmp;
                if (!m_SharedCustomsDW.TryGetValue(staticKey, out tmp))
                {
                    ctiw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, ctiw);
                }
                else
                {
                    ctiw = (CustomDataWrapper<FieldT>)tmp;
                }
            }

            return ctiw;
        }
        /// <summary>
        /// Gets or Sets the Data member.
        /// </summary>
        public DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam> Data { get; private set; }

        /// <summary>
        /// Gets or Sets the parent member. The parent object is the 'observable view'.
        /// </summary>
        public object Parent { get; private set; }

        /// <summary>
        /// Explicit interface implementation for partials that need it.
        /// </summary>
        object IMvvmPartialArray1D<MvvmExtCstIOSetupParam>.Data { get { return Data; } }

        /// <summary>
        /// Leaves Data and Parent null. Only the internal constructor sets them, and nearly every
        /// member here dereferences Data.
        /// </summary>
        private MvvmExtCstIOSetupParamObsArray()
        {
        }

        /// <summary>
        /// Stores the inner array and the parent as given. Data has a private setter, so the
        /// wrapped array cannot be replaced after construction.
        /// </summary>
        internal MvvmExtCstIOSetupParamObsArray(DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam> data, object parent)
        {
            Data = data;
            Parent = parent;
        }

        /// <summary>
        /// Creates an observable view object over this array.
        /// </summary>
        /// <returns>The view object.</returns>
        public DrcObsViewCol<MvvmExtCstIOSetupParam> CreateView()
        {
            // The view is built over this wrapper, not over Data, so it sees extension objects
            // rather than inner items.
            return new DrcObsViewCol<MvvmExtCstIOSetupParam>(this);
        }

        /// <summary>
        /// Sets the size of the array.
        /// </summary>
        /// <param name="newSize">New size.</param>
        public void SetSize(int newSize)
        {
            Data.SetSize(newSize);
        }

        /// <summary>
        /// Appends and returns a new item.
        /// </summary>
        /// <returns>Returns the item created.</returns>
        public MvvmExtCstIOSetupParam CreateItem()
        {
            // The new item comes from the inner array. Its extension is attached only if the slot
            // is empty, so an item that already has one keeps it.
            MvvmCstIOSetupParam innerObject = Data.CreateItem();
            if (innerObject.m_PartialExt == null)
                innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
            // If m_PartialExt already held an object of some other type, the as cast returns null.
            return innerObject.m_PartialExt as MvvmExtCstIOSetupParam;
        }

        /// <summary>
        /// Gets the observable read only enumerable.
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstIOSetupParam> Values { get { return new ReadOnlyCollection<MvvmExtCstIOSetupParam>(this); } }

        /// <summary>
        /// Appends an empty item at the end of the collection.
        /// </summary>
        /// <returns>Returns the index of the new empty item.</returns>
        public int Append()
        {
            return Data.Append();
        }

        /// <summary>
        /// Searchs and returns a given item object.
        /// </summary>
        /// <param name="item">Item to be located.</param>
        /// <returns>Found index or <c>-1</c> if not found.</returns>
        public int IndexOf(MvvmExtCstIOSetupParam item)
        {
            // Matches by the inner data object, so an extension over an item from another array
            // returns -1. Unlike Contains, a null item is not tested before item.Data is read.
            return Data.IndexOf(item.Data);
        }

        /// <summary>
        /// Inserts an empty item.
        /// </summary>
        /// <param name="index">Index where the object has to be inserted.</param>
        public void Insert(int index)
        {
            Data.Insert(index);
        }

        /// <summary>
        /// Inserts the specified item.
        /// </summary>
        /// <param name="index">Index of the position where a new item will be inserted into the collection.</param>
        /// <param name="item">Item to insert into the collection</param>
        public void Insert(int index, MvvmExtCstIOSetupParam item)
        {
            Data.Insert(index, item.Data);
        }

        /// <summary>
        /// Moves the specified position to a new position.
        /// </summary>
        /// <param name="oldIndex">Current position of element into the collection</param>
        /// <param name="newIndex">New position of element into the collection</param>
        public void Move(int oldIndex, int newIndex)
        {
            Data.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index position.</param>
        public void RemoveAt(int index)
        {
            Data.RemoveAt(index);
        }

        /// <summary>
        /// Indexer Accessor
        /// </summary>
        /// <param name="index">Item index</param>
        public MvvmExtCstIOSetupParam this[int index]
        {
            get
            {
                // Attaches the extension lazily in the same way as CreateItem, so repeated reads
                // of one index return the same object.
                MvvmCstIOSetupParam innerObject = Data[index];
                if (innerObject.m_PartialExt == null)
                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                return innerObject.m_PartialExt as MvvmExtCstIOSetupParam;
            }
            set
            {
                // Assignment does not store value in the list. It goes through CopyTo(value,
                // index), which passes value.Data to the inner array's CopyTo at that position.
                CopyTo(value, index);
            }
        }

        /// <summary>
        /// Adds a new object.
        /// </summary>
        public void Add()
        {
            Data.Add();
        }

        /// <summary>
        /// Adds the specified object.
        /// </summary>
        /// <param name="item">The object to add.</param>
        public void Add(MvvmExtCstIOSetupParam item)
        {
            Data.Add(item.Data);
        }

        /// <summary>
        /// Determines whether this DataArray contains a specific object.
        /// </summary>
        /// <param name="item">The object.</param>
        public bool Contains(MvvmExtCstIOSetupParam item)
        {
            // A null item returns false without reaching Data.
            return item != null && Data.Contains(item.Data);
        }

        /// <summary>
        /// Copies to the specified array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Destination index.</param>
        public void CopyTo(MvvmExtCstIOSetupParam[] array, int arrayIndex)
        {
            // The checks run in order: null array, then empty source, then start index, then room.
            // Because of the early return for an empty source, copying zero items succeeds even
            // with an out-of-range arrayIndex.
            if (array == null)
                throw new ArgumentNullException("array", "MvvmExtCstIOSetupParamObsArray.CopyTo: The supplied destination  array is a null reference.");
            if (Count == 0)
                return;
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstIOSetupParamObsArray.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            // Example: Count 3, array length 5. An arrayIndex of 2 fits, filling slots 2 to 4. An
            // arrayIndex of 3 fails because 3 > 5 - 3.
            if (Count > array.Length - arrayIndex)
                throw new ArgumentException(String.Format("MvvmExtCstIOSetupParamObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Count));
            int localIndex = arrayIndex;
            // Elements are read through the indexer, so every copied element gets its extension
            // attached if it lacked one.
            for (int i = 0; i < Count; ++i)
            {
                array[localIndex++] = this[i];
            }
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="srcIndex">Source index.</param>
        /// <param name="dstIndex">Destination index.</param>
        public void CopyTo(int srcIndex, int dstIndex)
        {
            // Both positions refer to this same array. Range handling is up to Data.CopyTo.
            Data.CopyTo(srcIndex, dstIndex);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="srcVal">Source value.</param>
        /// <param name="dstIndex">Destination index.</param>
        public void CopyTo(MvvmExtCstIOSetupParam srcVal, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, dstIndex);
        }

        /// <summary>
        /// Copies from the beginning to the destination array.
        /// </summary>
        /// <param name="srcIndex">Source Source.</param>
        /// <param name="dstArray">Destination array.</param>
        /// <param name="dstIndex">Destination index.</param>
        public void CopyTo(int srcIndex, IMvvmPartialArray1D<MvvmExtCstIOSetupParam> dstArray, int dstIndex)
        {
            // dstArray.Data is the explicit-interface object property, so any IMvvmPartialArray1D
            // destination is passed to Data as its untyped inner array.
            Data.CopyTo(srcIndex, dstArray.Data, dstIndex);
        }

        /// <summary>
        /// Copies the object to a destination array.
        /// </summary>
        /// <param name="srcVal">The source value.</param>
        /// <param name="dstArray">The destination.</param>
        /// <param name="dstIndex">Destination index.</param>
        public void CopyTo(MvvmExtCstIOSetupParam srcVal, IMvvmPartialArray1D<MvvmExtCstIOSetupParam> dstArray, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, dstArray.Data, dstIndex);
        }

        /// <summary>
        /// Copies the current array content its into the destination DataArray object.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public void CopyTo(IMvvmPartialArray1D<MvvmExtCstIOSetupParam> destination)
        {
            // Copies the whole contents into the destination's inner array. The typed overload
            // further down does the same for a concrete destination.
            Data.CopyTo(destination.Data);
        }

        /// <summary>
        /// Gets the number of elements contained in this array.
        /// </summary>
        /// <returns>Actual number of elements contained into the array.</returns>
        public int Count { get { return Data.Count; } }

        /// <summary>
        /// Removes the specified item from this DataArray.
        /// </summary>
        /// <param name="item">The object to remove.</param>
        public bool Remove(MvvmExtCstIOSetupParam item)
        {
            return Data.Remove(item.Data);
        }

        /// <summary>
        /// Gets an object enumerator to iterate into this DataArray.
        /// </summary>
        /// <returns>Enumerator object.</returns>
        public IEnumerator<MvvmExtCstIOSetupParam> GetEnumerator()
        {
            // As an iterator, the body runs only when MoveNext is first called. The Out call in
            // finally runs when enumeration ends or the enumerator is disposed, which foreach does
            // automatically.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.In);
                // Count is read again on every step. Items appended during enumeration are
                // therefore reached, and removals shorten the loop.
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.Out);
            }
        }

        /// <summary>
        /// Same as GetEnumerator(), just allows to specify the iteration start and end indexes.
        /// </summary>
        /// <param name="startIndex">Index of the first item to enumerate.</param>
        /// <param name="endIndex">Index of the last item to enumerate</param>
        /// <returns></returns>
        public IEnumerable<MvvmExtCstIOSetupParam> GetCustomEnumerator(int startIndex, int endIndex)
        {
            // Both indexes are inclusive and are clamped into 0..count-1. The walk goes backward
            // when startIndex is greater than endIndex.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.In);
                int count = Count;
                bool reverse = false;
                // Nothing is yielded when the array is empty or when both indexes fall on the same
                // outside side. Example: with count 5, (-2, -1) and (5, 9) both yield nothing.
                if (count == 0 || (startIndex < 0 && endIndex < 0) ||
                    (startIndex >= count && endIndex >= count))
                    yield break;
                // Example: count 5, start 7, end 2. Start is clamped to 4, reverse becomes true,
                // and the items yielded are 4, 3, 2. With start -3 and end 10, the range becomes
                // 0..4 and runs forward.
                if (startIndex < 0)
                    startIndex = 0;
                if (endIndex < 0)
                    endIndex = 0;
                if (startIndex >= count)
                    startIndex = count - 1;
                if (endIndex >= count)
                    endIndex = count - 1;
                if (startIndex > endIndex)
                    reverse = true;
                while (true)
                {
                    yield return this[startIndex];
                    // The comparison runs after the yield, so when startIndex equals endIndex
                    // exactly one item is returned.
                    if (startIndex == endIndex)
                        break;
                    if (!reverse)
                        ++startIndex;
                    else
                        --startIndex;
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.Out);
            }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            Data.CheckParentCollection(CheckParentCmd.In);
            Data.CheckParentCollection(CheckParentCmd.Out);
            // Items come through the indexer, so each one gets its extension attached, as in the
            // generic enumerator.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// This is an instance method, so C# picks it over the LINQ Any extension for variables of
        /// this type. It reads Count and does not enumerate.
        /// </summary>
        public bool Any()
        {
            if (Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// An extension object is converted to its data before it goes to the inner list. Any
        /// other value goes to the inner list as given.
        /// </summary>
        int IList.Add(object value) { var castValue = value as MvvmExtCstIOSetupParam; return ((IList)Data).Add(castValue != null ? castValue.Data : value); }
        /// <summary>
        /// Forwards straight to Data.Clear. The custom wrappers are left untouched; only OnClear
        /// clears them.
        /// </summary>
        void IList.Clear() { Data.Clear(); }
        /// <summary>
        /// A value that is not an extension object becomes null through the as cast, and Contains
        /// returns false for it.
        /// </summary>
        bool IList.Contains(object value) { return Contains(value as MvvmExtCstIOSetupParam); }
        /// <summary>
        /// Values of any other type return -1 without consulting Data.
        /// </summary>
        int IList.IndexOf(object value) { var castValue = value as MvvmExtCstIOSetupParam; if (castValue == null) return -1; return ((IList)Data).IndexOf(castValue.Data); }
        /// <summary>
        /// A value that is not an extension object is ignored without an exception. IList.Remove
        /// and the IList indexer setter below do the same.
        /// </summary>
        void IList.Insert(int index, object value) { var castValue = value as MvvmExtCstIOSetupParam; if (castValue == null) return; ((IList)Data).Insert(index, castValue.Data); }
        bool IList.IsFixedSize { get { return ((IList)Data).IsFixedSize; } }
        bool IList.IsReadOnly { get { return ((IList)Data).IsReadOnly; } }
        void IList.Remove(object value) { var castValue = value as MvvmExtCstIOSetupParam; if (castValue == null) return; ((IList)Data).Remove(castValue.Data); }
        void IList.RemoveAt(int index) { ((IList)Data).RemoveAt(index); }
        object IList.this[int index] { get { return this[index]; } set { var castValue = value as MvvmExtCstIOSetupParam; if (castValue != null) this[index] = castValue; } }
        /// <summary>
        /// Applies the same validation order and limits as the typed CopyTo. Array.SetValue throws
        /// InvalidCastException if the array's element type cannot hold MvvmExtCstIOSetupParam.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array", "MvvmExtCstIOSetupParamObsArray.CopyTo: The supplied destination  array is a null reference.");
            if (Count == 0)
                return;
            if (index < 0 || index >= array.Length)
                throw new ArgumentOutOfRangeException("array", String.Format("MvvmExtCstIOSetupParamObsArray.CopyTo: index: {0} do not fit inside array length: {1}", index, array.Length));
            if (Count > array.Length - index)
                throw new ArgumentException(String.Format("MvvmExtCstIOSetupParamObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Count));
            int localIndex = index;
            for (int i = 0; i < Count; ++i)
            {
                array.SetValue(this[i], localIndex++);
            }
        }
        int ICollection.Count { get { return Data.Count; } }
        /// <summary>
        /// Reports itself as not synchronized, and SyncRoot is this instance itself.
        /// </summary>
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        /// <summary>
        /// Saves every per-instance wrapper and then every shared one, passing both the same fixed
        /// flag value. Shared wrappers are static, so each instance whose OnSave runs saves them
        /// again.
        /// </summary>
        public void OnSave()
        {
            if (m_CustomsDW != null)
            {
                foreach (var customDW in m_CustomsDW)
                {
                    customDW.Save(unchecked((DrcCommitFlags)0x80000000));
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var customDW in m_SharedCustomsDW.Values)
                {
                    customDW.Save(unchecked((DrcCommitFlags)0x80000000));
                }
            }
        }
        public void OnSaved()
        {
        }
        public void OnCommit()
        {
        }
        /// <summary>
        /// Calls Cancel on the per-instance wrappers and then on the shared ones. Either store is
        /// skipped if it was never created.
        /// </summary>
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                foreach (var customDW in m_CustomsDW)
                {
                    customDW.Cancel();
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var customDW in m_SharedCustomsDW.Values)
                {
                    customDW.Cancel();
                }
            }
        }
        /// <summary>
        /// Calls Clear on the wrappers in both stores, in the same order as OnSave and OnCancel.
        /// </summary>
        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                foreach (var customDW in m_CustomsDW)
                {
                    customDW.Clear();
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var customDW in m_SharedCustomsDW.Values)
                {
                    customDW.Clear();
                }
            }
        }
        /// <summary>
        /// Copies only the per-instance wrappers, pairing index i with index i. Nothing is copied
        /// unless dest is this same type, both lists exist and their counts match. Shared wrappers
        /// are left alone because source and destination already reach the same objects through the
        /// static dictionary.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            MvvmExtCstIOSetupParamObsArray destExt = dest as MvvmExtCstIOSetupParamObsArray;
            if (destExt != null && m_CustomsDW != null && destExt.m_CustomsDW != null && m_CustomsDW.Count == destExt.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; ++i)
                {
                    m_CustomsDW[i].CopyTo(destExt.m_CustomsDW[i]);
                }
            }
        }
        public void OnRemove()
        {
        }
        public void OnDispose()
        {
        }

        /// <summary>
        /// Occurs when the collection has changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Called when the array received a collection change.
        /// </summary>
        /// <param name="args">Collection event arguments.</param>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            // With no subscribers the event arguments are not mapped at all, so extensions are not
            // attached on this path.
            if (CollectionChanged != null)
            {
                // Each item-bearing case copies the inner items into a new ArrayList and swaps
                // each one for its extension, attaching one where missing. Subscribers therefore
                // receive the same objects the indexer returns, and the incoming args lists are
                // left unchanged.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            ArrayList innerArrayList = new ArrayList(args.NewItems);
                            for (int i = 0; i < innerArrayList.Count; ++i)
                            {
                                MvvmCstIOSetupParam innerObject = innerArrayList[i] as MvvmCstIOSetupParam;
                                if (innerObject.m_PartialExt == null)
                                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                                innerArrayList[i] = innerObject.m_PartialExt;
                            }
                            // An Add event keeps the inner event's NewStartingIndex.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, innerArrayList, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        {
                            ArrayList innerArrayList = new ArrayList(args.OldItems);
                            for (int i = 0; i < innerArrayList.Count; ++i)
                            {
                                MvvmCstIOSetupParam innerObject = innerArrayList[i] as MvvmCstIOSetupParam;
                                if (innerObject.m_PartialExt == null)
                                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                                innerArrayList[i] = innerObject.m_PartialExt;
                            }
                            // A Remove event carries its items from OldItems and its position from
                            // OldStartingIndex.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, innerArrayList, args.OldStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        {
                            ArrayList innerArrayList1 = new ArrayList(args.NewItems);
                            for (int i = 0; i < innerArrayList1.Count; ++i)
                            {
                                MvvmCstIOSetupParam innerObject = innerArrayList1[i] as MvvmCstIOSetupParam;
                                if (innerObject.m_PartialExt == null)
                                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                                innerArrayList1[i] = innerObject.m_PartialExt;
                            }
                            ArrayList innerArrayList2 = new ArrayList(args.OldItems);
                            for (int i = 0; i < innerArrayList2.Count; ++i)
                            {
                                MvvmCstIOSetupParam innerObject = innerArrayList2[i] as MvvmCstIOSetupParam;
                                if (innerObject.m_PartialExt == null)
                                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                                innerArrayList2[i] = innerObject.m_PartialExt;
                            }
                            // A Replace event is rebuilt from the new list, the old list and
                            // NewStartingIndex, matching the constructor overload that takes all
                            // three.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, innerArrayList1, innerArrayList2, args.NewStartingIndex));
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        {
                            ArrayList innerArrayList = new ArrayList(args.NewItems);
                            for (int i = 0; i < innerArrayList.Count; ++i)
                            {
                                MvvmCstIOSetupParam innerObject = innerArrayList[i] as MvvmCstIOSetupParam;
                                if (innerObject.m_PartialExt == null)
                                    innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
                                innerArrayList[i] = innerObject.m_PartialExt;
                            }
                            // A Move event passes the moved items, then the new index, then the
                            // old index, which is the order the constructor overload expects.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, innerArrayList, args.NewStartingIndex, args.OldStartingIndex));
                        }
                        break;
                    default:
                        // Reset and any other action are passed through unchanged, since they
                        // carry no items to map.
                        CollectionChanged(this, args);
                        break;
                }
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when the collection received a property change.
        /// </summary>
        /// <param name="args">Property event arguments.</param>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            // The handlers receive this wrapper as sender, not the inner array. The args object is
            // passed on as received.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [need property change notification].
        /// </summary>
        /// <value><c>true</c> if [need property change notification]; otherwise, <c>false</c>.</value>
        public bool NeedsNotifyPropertyChange { get { return PropertyChanged != null; } }

        public void OnCollectionChange()
        {
        }

        /// <summary>
        /// Attaches an extension to the item at objectInfo.Index1 ahead of any read. The null check
        /// means an extension that is already there is kept.
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
            var data1d = this.Data;
            var innerObject = data1d[objectInfo.Index1];
            if (innerObject.m_PartialExt == null)
                innerObject.m_PartialExt = new MvvmExtCstIOSetupParam(innerObject, this);
        }

        public int ExtVersion { get { return 5; } }
        /// <summary>
        /// The members from here to the end forward to Data and add no logic of their own. Their
        /// defaults and results come from the inner array.
        /// </summary>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }
        /// <summary>
        /// Both the getter and the setter act on Data, so this wrapper holds no dirty flag or
        /// notification flags of its own.
        /// </summary>
        public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }
        public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
        public string MemberName { get { return Data.MemberName; } }
        public bool IsLocal { get { return Data.IsLocal; } }
        public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }
        public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }
        public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
        public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Minute)
        {
            Data.Parse(s, stTimePrecision);
        }
        /// <summary>
        /// The default flag value is handed to Data.Save unchanged. This call does not reach the
        /// custom wrappers; only OnSave saves them.
        /// </summary>
        public void Save(DrcCommitFlags autoCommit = (DrcCommitFlags)(2U))
        {
            Data.Save(autoCommit);
        }
        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }
        public void Commit(DrcCommitFlags flags = (DrcCommitFlags)(1U))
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
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Minute)
        {
            return Data.TryParse(s, stTimePrecision);
        }
        /// <summary>
        /// Overload for a concrete destination; it passes destination.Data directly instead of
        /// going through the interface property.
        /// </summary>
        public void CopyTo(MvvmExtCstIOSetupParamObsArray destination)
        {
            Data.CopyTo(destination.Data);
        }
        /// <summary>
        /// Like IList.Clear, this empties only the inner array and does not call OnClear.
        /// </summary>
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
        /// <summary>
        /// Disposes only the inner array. OnDispose is not called from here, and the custom
        /// wrappers are not touched.
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }
    }
}
