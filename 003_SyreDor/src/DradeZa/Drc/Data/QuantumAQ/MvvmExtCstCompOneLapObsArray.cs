//
// MvvmExtCstCompOneLapObsArray.cs
//
// This file was automatically created by the DRC Mvvm code generator,
// can be modified, if necessary; but if the file is regenerated only missing
// methods will be added.
//
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

using DradeZa;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    #pragma warning disable 162 // Unreachable code detected
    #pragma warning disable 219 // The variable 'xxx' is assigned but its value is never used
    #pragma warning disable 414 // The field 'xxx' is assigned but its value is never used
    #pragma warning disable 649 // Field 'xxx' is never assigned to, and will always have its default value 'yyy'

    /// <summary>
    /// Contains a list of elements of type <see cref="MvvmExtCstCompOneLap"/>, based on the provided <see cref="Id2sCstCompOneLap"/> Mvvm Data structure, <see cref="DrcMvvmObsArray{TData, TValue}"/> data array wrapper, <see cref="MvvmCstCompOneLap"/> data wrapper and <see cref="DrcObsViewCol{TValue}"/> collections.
    /// <para>Uses the <see cref="IMvvmPartialArray{TObj}"/> interface defined in DradeZa.Drc.DataDirectAcces namespace.</para>
    /// </summary>
    public sealed class MvvmExtCstCompOneLapObsArray : IMvvmPartialExtInterface, IDrcEditableObject, IList<MvvmExtCstCompOneLap>, IMvvmPartialArray<MvvmExtCstCompOneLap>, INotifyCollectionChanged, INotifyPropertyChanged, IList, ICollection, IDisposable
    {
        /// <summary>
        /// This list is created on first use, so it stays null until a non-shared wrapper is added.
        /// The order of additions matters, because OnCopyTo pairs wrappers between instances by
        /// their position in this list.
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;

        /// <summary>
        /// This dictionary is static, so wrappers stored under a staticKey are shared by every
        /// instance of this class in the process. OnSave, OnCancel and OnClear on any single
        /// instance therefore act on all shared wrappers, including those added through other
        /// instances.
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        // The data array.
        public DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap> Data { get; private set; }

        // The 'Parent' property.
        public object Parent { get; private set; }

        // For internal use only.
        object IMvvmPartialArray1D<MvvmExtCstCompOneLap>.Data { get { return this.Data; } }

        /// <summary>
        /// This method allows to add a Custom DataWrapper to the current Mvvm Obj.
        /// <para>Custom DataWrappers are GarbageCollector optimized and can be used, for example,
        /// to store calculated results from some DataBinding converters to an intermediate storage (FieldT).</para>
        /// <para>You can use the optional 'staticKey' parameter to provide a 'shared' data storage (FieldT), that
        /// can be shared between multiple instances of a class, saving memory.</para>
        /// <para>However, allocation and retrieval of the data storage value from the DataWrapper is slower
        /// than accessing a local FieldT directly (x10 slower or even more), but you can save a lot of memory 
        /// and the costs may be negligeable compared with the data conversion.</para>
        /// <para>Note:</para>
        /// <para>1)'staticKey' shared mode is slow, do not use it with a simple ObsField(T); in that case, you
        /// can use AddCustomDW() without the 'staticKey' parameter to create a custom ObsField(T) (fastest method).</para>
        /// <para>2)Even if this method is a little bit slower than accessing a field directly, it can totally
        /// support MvvmNotifications, DrcDataModes and automatic commit behaviors.</para>
        /// </summary>
        /// <typeparam name="FieldT">The new field type. May be a .Net data type or a MvvmExtendedObj.</typeparam>
        /// <param name="initialValue">The new initial value.</param>
        /// <param name="defaultValue">The new default value.</param>
        /// <param name="staticKey">Will be used as a key to retrieve the DW from a static list. DW must aware of the objetc type and the MemberName when converting this property to data member ID.</param>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            // Without a staticKey, every call creates and records a new wrapper owned only by this
            // instance. With a staticKey, a call returns the wrapper already stored under that
            // key, and the initial and default values of later calls are ignored.
            CustomDataWrapper<FieldT> dw;

            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper existingDW;

                // The lookup and the add are two separate steps. If two callers race on the same
                // key, both may build a wrapper; only the first TryAdd is stored, and the other
                // caller gets back a wrapper that is not in the dictionary.
                if (m_SharedCustomsDW.TryGetValue(staticKey, out existingDW) == false)
                {
                    dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    // The result of TryAdd is ignored; the newly built wrapper is returned even if
                    // another thread stored a different one first.
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                {
                    // A key that was first registered with a different FieldT makes this cast
                    // throw InvalidCastException, so a staticKey must always be used with the same
                    // field type.
                    dw = (CustomDataWrapper<FieldT>)existingDW;
                }
            }

            return dw;
        }

        /// <summary>
        /// This method allows to add a Custom DataWrapper to the current Mvvm Obj.
        /// <para>Custom DataWrappers are GarbageCollector optimized and can be used, for example,
        /// to store calculated results from some DataBinding converters to an intermediate storage (FieldT).</para>
        /// <para>You can use the optional 'staticKey' parameter to provide a 'shared' data storage (FieldT), that
        /// can be shared between multiple instances of a class, saving memory.</para>
        /// <para>However, allocation and retrieval of the data storage value from the DataWrapper is slower
        /// than accessing a local FieldT directly (x10 slower or even more), but you can save a lot of memory 
        /// and the costs may be negligeable compared with the data conversion.</para>
        /// <para>Note:</para>
        /// <para>1)'staticKey' shared mode is slow, do not use it with a simple ObsField(T); in that case, you
        /// can use AddCustomDW() without the 'staticKey' parameter to create a custom ObsField(T) (fastest method).</para>
        /// <para>2)Even if this method is a little bit slower than accessing a field directly, it can totally
        /// support MvvmNotifications, DrcDataModes and automatic commit behaviors.</para>
        /// </summary>
        /// <typeparam name="FieldT">The new field type. May be a .Net data type or a MvvmExtendedObj.</typeparam>
        /// <param name="linkedEnumStorage">Used to construct an enum reference container.</param>
        /// <param name="defaultValue">The new default value.</param>
        /// <param name="staticKey">Will be used as a key to retrieve the DW from a static list. DW must aware of the objetc type and the MemberName when converting this property to data member ID.</param>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;

            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                {
                    m_CustomsDW = new List<DrcBaseDataWrapper>();
                }

                dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                {
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                }

                DrcBaseDataWrapper existingDW;

                if (m_SharedCustomsDW.TryGetValue(staticKey, out existingDW) == false)
                {
                    dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
                else
                {
                    // As in the other overload, a key shared with a different FieldT throws
                    // InvalidCastException on this cast.
                    dw = (CustomDataWrapper<FieldT>)existingDW;
                }
            }

            return dw;
        }

        // Internal constructors, called from code only, should not be called directly.

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        private MvvmExtCstCompOneLapObsArray()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        internal MvvmExtCstCompOneLapObsArray(DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap> data, object parent)
        {
            this.Data = data;
            Parent = parent;
        }

        /// <summary>
        /// Creates a proxy for the <see cref="DrcMvvmObsArray{TData, TValue}"/> array.
        /// <para>This method creates a new view (a new window) to the array data.</para>
        /// </summary>
        public DrcObsViewCol<MvvmExtCstCompOneLap> CreateView()
        {
            return new DrcObsViewCol<MvvmExtCstCompOneLap>(this);
        }

        /// <summary>
        /// Sets the size of the array.
        /// <para>The array is automatically enlarged (with, eventually, new created empty item(s)) or shortened if necessary.</para>
        /// </summary>
        public void SetSize(int newSize)
        {
            Data.SetSize(newSize);
        }

        /// <summary>
        /// Creates a new item of the array (<see cref="MvvmExtCstCompOneLap"/> type).
        /// <para>The new created item is not part of the array, to add it into the array use <see cref="MvvmExtCstCompOneLapObsArray.Append()"/>.</para>
        /// </summary>
        public MvvmExtCstCompOneLap CreateItem()
        {
            // The created item is not yet part of the array; the extension is attached at once, so
            // the caller gets a usable MvvmExtCstCompOneLap.
            var obj = Data.CreateItem();

            // If m_PartialExt is null, attempts to create a new MvvmExtCstCompOneLap obj. to extend the base DataWrapper MvvmCstCompOneLap.
            if (obj.m_PartialExt == null)
            {
                // The extension stored here is reused by the indexer and by the collection change
                // events, so no item ever gets a second extension.
                obj.m_PartialExt = new MvvmExtCstCompOneLap(obj, this);
            }

            // Return MvvmExtCstCompOneLap obj. to the user.
            return obj.m_PartialExt as MvvmExtCstCompOneLap;
        }

        /// <summary>
        /// An array of <see cref="MvvmCstCompOneLap"/> items that contains the associated list of <see cref="MvvmExtCstCompOneLap"/> items.
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstCompOneLap> Values
        {
            get
            {
                // Each read returns a new read-only wrapper over this list, not a snapshot, so it
                // follows later changes to the list.
                return new ReadOnlyCollection<MvvmExtCstCompOneLap>(this);
            }
        }

        /// <summary>
        /// Append a new item to the end of the array.
        /// <para>Use this function only after the creation of an item through <see cref="MvvmExtCstCompOneLapObsArray.CreateItem()"/>.</para>
        /// </summary>
        public int Append()
        {
            return Data.Append();
        }

        /// <summary>
        /// Searches for the item and returns the zero-based index of the first occurrence of the related <see cref="MvvmCstCompOneLap"/> item within the list of <see cref="MvvmExtCstCompOneLap"/> items.
        /// </summary>
        public int IndexOf(MvvmExtCstCompOneLap item)
        {
            // Items are located by their underlying data object, so two extension objects that
            // wrap the same data item find the same index.
            return Data.IndexOf(item.Data);
        }

        /// <summary>
        /// Insert a new item to the given index inside the array.
        /// <para>Use this function only after the creation of an item through <see cref="MvvmExtCstCompOneLapObsArray.CreateItem()"/>.</para>
        /// </summary>
        public void Insert(int index)
        {
            Data.Insert(index);
        }

        /// <summary>
        /// Insert a <see cref="MvvmExtCstCompOneLap"/> item to the given index inside the array.
        /// </summary>
        public void Insert(int index, MvvmExtCstCompOneLap item)
        {
            Data.Insert(index, item.Data);
        }

        /// <summary>
        /// Move an item from one index to another inside the array
        /// <para>Use this function only after the creation of an item through <see cref="MvvmExtCstCompOneLapObsArray.CreateItem()"/>.</para>
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            Data.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            Data.RemoveAt(index);
        }

        /// <summary>
        /// Gets or sets the <see cref="MvvmCstCompOneLap"/> item at the specified index.
        /// </summary>
        public MvvmExtCstCompOneLap this[int index]
        {
            get
            {
                // Every access goes through the base item, and the extension is attached to it on
                // first read, so repeated reads of one index return the same extension object.
                var obj = Data[index];

                // If m_PartialExt is null, attempts to create a new MvvmExtCstCompOneLap obj. to extend the base DataWrapper MvvmCstCompOneLap.
                if (obj.m_PartialExt == null)
                {
                    obj.m_PartialExt = new MvvmExtCstCompOneLap(obj, this);
                }

                // Return MvvmExtCstCompOneLap obj. to the user.
                return obj.m_PartialExt as MvvmExtCstCompOneLap;
            }
            set
            {
                // Setting an index copies the value into the existing item at that index rather
                // than replacing the stored reference.
                CopyTo(value, index);
            }
        }

        /// <summary>
        /// Adds an item to the array.
        /// <para>Usefull only if used with <see cref="MvvmStorage"/>.</para>
        /// </summary>
        public void Add()
        {
            Data.Add();
        }

        /// <summary>
        /// Adds a <see cref="MvvmExtCstCompOneLap"/> item to the array.
        /// </summary>
        public void Add(MvvmExtCstCompOneLap item)
        {
            Data.Add(item.Data);
        }

        /// <summary>
        /// Searches for the item in the list.
        /// </summary>
        public bool Contains(MvvmExtCstCompOneLap item)
        {
            // A null item returns false before it is dereferenced; Remove, IndexOf, Add and Insert
            // that take an item have no such check and would throw on null.
            if (item == null)
                return false;

            return Data.Contains(item.Data);
        }

        /// <summary>
        /// Copies the items of the list to an array, starting at a particular array index.
        /// </summary>
        public void CopyTo(MvvmExtCstCompOneLap[] array, int arrayIndex)
        {
            // Check the params values.
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstCompOneLapObsArray.CopyTo: The supplied destination  array is a null reference.");
            }

            // An empty list returns before the index checks, so even an out-of-range arrayIndex is
            // accepted when there is nothing to copy.
            if (Count == 0)
            {
                return;
            }

            if ((arrayIndex < 0) || (arrayIndex >= array.Length))
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompOneLapObsArray.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
            }

            // For example, with 4 items, an array of length 10 and arrayIndex 7, only 3 slots are
            // free, so this throws ArgumentException.
            if (Count > (array.Length - arrayIndex))
            {
                throw new ArgumentException(string.Format("MvvmExtCstCompOneLapObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Count));
            }

            // Copy all items from the List to the 'array' [from 'arrayIndex' to Count].
            int j = arrayIndex;
            for (int i = 0; i < Count; i++)
            {
                array[j++] = this[i];
            }
        }

        /// <summary>
        /// Copies the item at the given source index to the destination item index.
        /// </summary>
        /// <param name="srcIndex">The source item index.</param>
        /// <param name="dstIndex">The destination item index.</param>
        public void CopyTo(int srcIndex, int dstIndex)
        {
            Data.CopyTo(srcIndex, dstIndex);
        }

        /// <summary>
        /// Copies the value to the given destination index.
        /// </summary>
        /// <param name="srcVal">The source value of the item.</param>
        /// <param name="dstIndex">The destination item index.</param>
        public void CopyTo(MvvmExtCstCompOneLap srcVal, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, dstIndex);
        }

        /// <summary>
        /// Copies the item at the given source index to the destination item array.
        /// </summary>
        /// <param name="srcIndex">The source item index.</param>
        /// <param name="dstArray">The destination array.</param>
        /// <param name="dstIndex">The destination item index.</param>
        public void CopyTo(int srcIndex, IMvvmPartialArray1D<MvvmExtCstCompOneLap> dstArray, int dstIndex)
        {
            // The dynamic cast resolves the matching CopyTo overload on the underlying array at
            // run time, using the actual type of the destination's data.
            Data.CopyTo(srcIndex, (dynamic)dstArray.Data, dstIndex);
        }

        /// <summary>
        /// Copies the value to the given destination item array.
        /// </summary>
        /// <param name="srcVal">The source value of the item.</param>
        /// <param name="dstArray">The destination item array.</param>
        /// <param name="dstIndex">The destination item index.</param>
        public void CopyTo(MvvmExtCstCompOneLap srcVal, IMvvmPartialArray1D<MvvmExtCstCompOneLap> dstArray, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, (dynamic)dstArray.Data, dstIndex);
        }

        /// <summary>
        /// Copies the entire current <see cref="MvvmExtCstCompOneLapObsArray"/> array to the destination array.
        /// </summary>
        /// <param name="destination">The destination <see cref="MvvmExtCstCompOneLapObsArray"/> array.</param>
        /// <exception cref="InvalidCastException">Source and the destination arrays must be of same element size.</exception>
        public void CopyTo(IMvvmPartialArray1D<MvvmExtCstCompOneLap> destination)
        {
            Data.CopyTo((dynamic)destination.Data);
        }

        /// <summary>
        /// Gets the number of items contained in the <see cref="MvvmExtCstCompOneLapObsArray"/> array.
        /// </summary>
        public int Count
        {
            get
            {
                return Data.Count;
            }
        }

        /// <summary>
        /// Removes a <see cref="MvvmExtCstCompOneLap"/> item from the array.
        /// </summary>
        public bool Remove(MvvmExtCstCompOneLap item)
        {
            return Data.Remove(item.Data);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the list of items.
        /// </summary>
        public IEnumerator<MvvmExtCstCompOneLap> GetEnumerator()
        {
            try
            {
                // The try/finally ensures that the closing CheckParentCollection call runs even
                // when the caller stops enumerating early or disposes the enumerator partway
                // through.
                Data.CheckParentCollection(CheckParentCmd.InvokedFromGetStaticCtor);

                // Count and the indexer are read again on every step, so items added or removed
                // during enumeration change how far the loop goes instead of throwing.
                for (int i = 0; i < this.Count; i++)
                {
                    yield return this[i];
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.InvokedFromStaticCtor);
            }
        }

        /// <summary>
        /// Provides a custom enumerator that allows to iterate over a subset of the elements of the collection at the given indexes (from 'startIndex' to 'endIndex').
        /// <para>The iteration is done in ascending or descending order depending of the 'startIndex' and 'endIndex' order; if 'startIndex' has greater value than 'endIndex', then the iteration is done in reverse (descending) order.</para>
        /// </summary>
        public IEnumerable<MvvmExtCstCompOneLap> GetCustomEnumerator(int startIndex, int endIndex)
        {
            try
            {
                Data.CheckParentCollection(CheckParentCmd.InvokedFromGetStaticCtor);

                int count = Count;

                // Nothing is yielded when the list is empty or when both indexes lie on the same
                // side outside the range. For example, with count 5, the pair (-3, -1) or the pair
                // (6, 9) yields nothing.
                if ((count == 0) || ((startIndex < 0) && (endIndex < 0)) || ((startIndex >= count) && (endIndex >= count)))
                {
                    yield break;
                }

                // Validate indexes.
                if (startIndex < 0)
                    startIndex = 0;

                if (endIndex < 0)
                    endIndex = 0;

                if (startIndex >= count)
                    startIndex = count - 1;

                if (endIndex >= count)
                    endIndex = count - 1;

                bool reverse = false;

                if (startIndex > endIndex)
                    reverse = true;

                // Iterate over the elements.
                while (true)
                {
                    // The start item is always yielded, so equal indexes give exactly one item,
                    // and the end index is included in the range.
                    yield return this[startIndex];

                    if (startIndex == endIndex)
                        break;

                    if (!reverse)
                        startIndex++;
                    else
                        startIndex--;
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.InvokedFromStaticCtor);
            }
        }

        /// <summary>
        /// See <see cref="GetEnumerator"/>
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Unlike the generic enumerator, both checks run one after the other before any item
            // is yielded, and neither runs until MoveNext is first called, because this is an
            // iterator method.
            Data.CheckParentCollection(CheckParentCmd.InvokedFromGetStaticCtor);

            Data.CheckParentCollection(CheckParentCmd.InvokedFromStaticCtor);

            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Returns a value indicating whether there is any element in the array; true if any element were found.
        /// </summary>
        /// <returns>true if any element were found; otherwise false.</returns>
        public bool Any()
        {
            if(Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// See <see cref="Add(MvvmExtCstCompOneLap)"/>
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            // Like Insert and Remove, a wrapper is unwrapped to its data item; any other value is
            // passed to the underlying data array unchanged.
            var obj = value as MvvmExtCstCompOneLap;
            return ((System.Collections.IList)Data).Add(obj != null ? obj.Data : value);
        }

        /// <summary>
        /// See <see cref="Clear()"/>
        /// </summary>
        void System.Collections.IList.Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// See <see cref="Contains(MvvmExtCstCompOneLap)"/>
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            // Any value that is not a MvvmExtCstCompOneLap becomes null through the cast and so
            // returns false.
            return Contains(value as MvvmExtCstCompOneLap);
        }

        /// <summary>
        /// See <see cref="IndexOf(MvvmExtCstCompOneLap)"/>
        /// </summary>
        int System.Collections.IList.IndexOf(object value)
        {
            var obj = value as MvvmExtCstCompOneLap;
            if (obj == null)
            {
                // A value of any other type, or null, is reported as not found.
                return -1;
            }

            return ((System.Collections.IList)Data).IndexOf(obj.Data);
        }

        /// <summary>
        /// See <see cref="Insert(int, MvvmExtCstCompOneLap)"/>
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            var obj = value as MvvmExtCstCompOneLap;
            if (obj == null)
            {
                // A value of any other type, or null, is ignored and nothing is inserted, without
                // an error.
                return;
            }

            ((System.Collections.IList)Data).Insert(index, obj.Data);
        }

        /// <summary>
        /// Returns the value of the underlying data array.
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return ((System.Collections.IList)Data).IsFixedSize;
            }
        }

        /// <summary>
        /// Returns the value of the underlying data array.
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                 return ((System.Collections.IList)Data).IsReadOnly;
            }
        }

        /// <summary>
        /// See <see cref="Remove(MvvmExtCstCompOneLap)"/>
        /// </summary>
        void System.Collections.IList.Remove(object value)
        {
            var obj = value as MvvmExtCstCompOneLap;
            if (obj == null)
            {
                // A value of any other type, or null, is ignored and nothing is removed, without
                // an error.
                return;
            }

            ((System.Collections.IList)Data).Remove(obj.Data);
        }

        /// <summary>
        /// See <see cref="RemoveAt(int)"/>
        /// </summary>
        void System.Collections.IList.RemoveAt(int index)
        {
            ((System.Collections.IList)Data).RemoveAt(index);
        }

        /// <summary>
        /// See <see cref="this[int]"/>
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                var obj = value as MvvmExtCstCompOneLap;

                // Assigning null or a value of another type is ignored without an error.
                if (obj!=null)
                    this[index] = obj;
            }
        }

        /// <summary>
        /// See <see cref="CopyTo(MvvmExtCstCompOneLap[], int)"/>
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Check the params values.
            if (array == null)
            {
                throw new ArgumentNullException("array", "MvvmExtCstCompOneLapObsArray.CopyTo: The supplied destination  array is a null reference.");
            }

            // As in the generic CopyTo, an empty list returns before the index is checked.
            if (Count == 0)
            {
                return;
            }

            if ((index < 0) || (index >= array.Length))
            {
                throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompOneLapObsArray.CopyTo: index: {0} do not fit inside array length: {1}", index, array.Length));
            }

            if (Count > (array.Length - index))
            {
                throw new ArgumentException(string.Format("MvvmExtCstCompOneLapObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Count));
            }

            // Copy all items from the List to the 'array' [from 'index' to Count].
            int j = index;
            for (int i = 0; i < Count; i++)
            {
                // SetValue throws InvalidCastException if the element type of the array cannot
                // hold a MvvmExtCstCompOneLap.
                array.SetValue(this[i], j++);
            }
        }

        /// <summary>
        /// See <see cref="Count"/>
        /// </summary>
        int System.Collections.ICollection.Count
        {
            get
            {
                return Data.Count;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The object itself.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        // START of - Used internally, should not be called directly

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnSave()
        {
            // Save our 'non-Shared' datawrappers.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    // Shared wrappers are saved with auto-commit disabled, just like the wrappers
                    // owned by this instance.
                    dw.Save(DrcCommitFlags.Disable_AutoCommit);
                }
            }

            // Save our 'Shared' datawrappers.
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Save(DrcCommitFlags.Disable_AutoCommit);
                }
            }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnSaved()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnCommit()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnCancel()
        {
            // Cancel our 'non-Shared' datawrappers.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    dw.Cancel(true);
                }
            }

            // Cancel our 'Shared' datawrappers.
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Cancel(true);
                }
            }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnClear()
        {
            // Clear our 'non-Shared' datawrappers.
            if (m_CustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_CustomsDW)
                {
                    dw.Clear();
                }
            }

            // Clear our 'Shared' datawrappers.
            if (m_SharedCustomsDW != null)
            {
                foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
                {
                    dw.Clear();
                }
            }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            // A destination of any other type is ignored without an error.
            var destExt = dest as MvvmExtCstCompOneLapObsArray;
            if (destExt == null)
            {
                return;
            }

            // The fields are read into locals once, so the checks below and the copy loop work on
            // the same two lists.
            var customsDW = m_CustomsDW;
            var DestCustomsDW = destExt.m_CustomsDW;
            // The copy is skipped without any error when either side has no custom wrappers or the
            // counts differ. For example, a source with 3 wrappers and a destination with 2 copies
            // nothing at all.
            if (customsDW == null || DestCustomsDW == null || customsDW.Count != DestCustomsDW.Count)
            {
                return;
            }

            // Copy our 'non-Shared' datawrappers.
            for (int i = 0; i < customsDW.Count; i++)
            {
                // Same Type and Field.
                customsDW[i].CopyTo(DestCustomsDW[i]);
            }

            // No need to copy our 'Shared' datawrappers.
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnRemove()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnDispose()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            // Only the Add, Remove, Replace and Move actions are rewritten here; every other
            // action, such as Reset, is forwarded with the original args unchanged. The rewritten
            // args keep the starting indexes of the source event, so subscribers see the same
            // positions with the extension items in place of the base items.
            if (CollectionChanged != null)
            {
                ArrayList newItems;
                ArrayList oldItems;

                switch (args.Action)
                {
                    // The NotifyCollectionChangedEventArgs.NewItems and NotifyCollectionChangedEventArgs.OldItems
                    // store the MvvmCstCompOneLap items; we need to send, instead, the equivalent MvvmExtCstCompOneLap items to the subscriber. 
                    // If the subscriber use the NotifyCollectionChangedEventArgs.ToSourceItem extension method, this
                    // will revert back the MvvmCstCompOneLap items to the correct Mvvm Obj.

                    case NotifyCollectionChangedAction.Add:

                        // A copy of NewItems is made so that the replacement of base items by
                        // extension items does not alter the list held by the incoming args.
                        newItems = new ArrayList(args.NewItems);
                        for (int i = 0; i < newItems.Count; i++)
                        {
                            // The cast result is dereferenced without a null check, so every entry
                            // in NewItems must be a MvvmCstCompOneLap; any other item type throws
                            // a NullReferenceException here.
                            var mvvm = newItems[i] as MvvmCstCompOneLap;

                            // The extension is created lazily and stored back on the base item, so
                            // later reads through the indexer or another event return this same
                            // MvvmExtCstCompOneLap instance instead of a new one.
                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstCompOneLap(mvvm, this);
                            }

                            newItems[i] = mvvm.m_PartialExt;
                        }

                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
                    break;

                    case NotifyCollectionChangedAction.Remove:

                        // OldItems is copied and converted the same way as NewItems in the Add
                        // case; removed items still get an extension attached if they never had
                        // one.
                        oldItems = new ArrayList(args.OldItems);
                        for (int i = 0; i < oldItems.Count; i++)
                        {
                            var mvvm = oldItems[i] as MvvmCstCompOneLap;

                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstCompOneLap(mvvm, this);
                            }

                            oldItems[i] = mvvm.m_PartialExt;
                        }

                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
                    break;

                    case NotifyCollectionChangedAction.Replace:

                        newItems = new ArrayList(args.NewItems);
                        for (int i = 0; i < newItems.Count; i++)
                        {
                            var mvvm = newItems[i] as MvvmCstCompOneLap;

                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstCompOneLap(mvvm, this);
                            }

                            newItems[i] = mvvm.m_PartialExt;
                        }

                        oldItems = new ArrayList(args.OldItems);
                        for (int i = 0; i < oldItems.Count; i++)
                        {
                            var mvvm = oldItems[i] as MvvmCstCompOneLap;

                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstCompOneLap(mvvm, this);
                            }

                            oldItems[i] = mvvm.m_PartialExt;
                        }

                        // The Replace constructor used here takes new items first and old items
                        // second, and only NewStartingIndex is passed on.
                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
                    break;

                    case NotifyCollectionChangedAction.Move:

                        // For Move, only NewItems is converted; the moved items are sent as the
                        // changed list together with both the new and the old starting index.
                        newItems = new ArrayList(args.NewItems);
                        for (int i = 0; i < newItems.Count; i++)
                        {
                            var mvvm = newItems[i] as MvvmCstCompOneLap;

                            if (mvvm.m_PartialExt == null)
                            {
                                mvvm.m_PartialExt = new MvvmExtCstCompOneLap(mvvm, this);
                            }

                            newItems[i] = mvvm.m_PartialExt;
                        }

                        CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
                    break;

                    default:
                        CollectionChanged(this, args);
                    break;
                }
            }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public bool NeedsNotifyPropertyChange
        {
            // This is true only while at least one handler is subscribed, so notifications can be
            // skipped when no one is listening.
            get { return PropertyChanged != null; }
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnCollectionChange()
        {
        }

        /// <summary>
        /// Used internally, should not be called directly.
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
            // Only the extension is attached here; objectInfo.Index1 must be a valid index into
            // Data.
            var obj = Data[objectInfo.Index1];

            // If m_PartialExt is null, attempt to create a new MvvmExtCstCompOneLap obj. to extend the base DataWrapper MvvmCstCompOneLap.
            if (obj.m_PartialExt == null)
            {
                obj.m_PartialExt = new MvvmExtCstCompOneLap(obj, this);
            }
        }

        public int ExtVersion
        {
            get
            {
                // This value is fixed and does not depend on any state of the instance.
                return 5;
            }
        }

        // END of - Used internally, should not be called directly

        /// <summary>
        /// Cancels last User modifications and sets value to last Initial value or last 'Committed' value.
        /// </summary>
        /// <param name="useLocalValue">If true, sets value to last 'Committed' value; otherwise to last Initial value.</param>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value contained inside has changed, or is currently changing.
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
        /// Used by DRC internally.
        /// <para>Overridable; If false, then 'NotifyChange' and 'NotifyMemberChange' will not work, so no drc specific activity will be triggered.</para>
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
        /// Returns the name of the associated [Class.]member, if provided; otherwise an empty string.
        /// </summary>
        public string MemberName
        {
            get
            {
                return Data.MemberName;
            }
        }

        /// <summary>
        /// Returns the value of Is_Local property.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return Data.IsLocal;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the 'NotifyPropertyChanged' event is triggered.
        /// <para>Default is true.</para>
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
        /// Gets or sets a value indicating whether a max. constraint will produce a not-valid value inside a bindable(Mvvm) obj..
        /// <para>This value only has restricted influence on manual binding; usually, you use the 'Validation System' when binding Mvvm data to your Controls in the DataTemplates.</para>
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
        /// Gets or sets a value indicating whether a min. constraint will produce a not-valid value inside a bindable(Mvvm) obj.
        /// <para>This value only has restricted influence on manual binding; usually, you use the 'Validation System' when binding Mvvm data to your Controls in the DataTemplates.</para>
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
        /// Gets or sets a value indicating whether the 'NotifyPropertyChanged' event is triggered to notify observers that the underlying data has changed.
        /// <para>This value only has restricted influence on manual binding; usually, you use the 'Validation System' when binding Mvvm data to your Controls in the DataTemplates.</para>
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
        /// Parse the given string and tries to assign the value to the underlying data. 
        /// </summary>
        /// <param name="s">The input string</param>
        public void Parse(string s, StPrecision stTimePrecision = StPrecision.ResultLine)
        {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        /// Saves value directly in memory, then commits to UI and Backend.
        /// </summary>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommit)
        {
            Data.Save(autoCommit);
        }

        /// <summary>
        /// Saves the current extended object as an XML file and the data payload, using the file path provided.
        /// <para>This feature must be enable by the data model definition (see .drc file).</para>
        /// </summary>
        /// <param name="csFullPath">The path where the data should be saved.</param>
        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        /// <summary>
        /// Commits a change of the DataWrapper's value to the UserInterface and the StDrc (explicitly).
        /// </summary>
        /// <param name="flags">Commit flags</param>
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.UpdateStateOnly)
        {
            Data.Commit(flags);
        }

        /// <summary>
        /// Sets several modes for this DataWrapper. Can be used to constraint the underlying value to max, min or rounding (formating)...
        /// </summary>
        /// <param name="dataMode">Mode to use. Can be none(0) or more than one.</param>
        /// <param name="enableMvvmNotification">If true, ask for a MvvmNotification to be sent; default=true(MvvmDataMode or Mixed uses that mode).</param>
        /// <param name="enableDrcNotification">If true, ask for a DrcNotification to be sent; default=false.</param>
        /// <param name="enableAutomaticCommit">Automatic commit started or not, default=true(MvvmDataMode or Mixed uses that mode).</param>
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        /// <summary>
        /// Returns the class instance value as a formatted string.
        /// </summary>
        /// <param name="format">The string holding the numeric format code; may be null to use the default.</param>
        /// <param name="formatProvider">Format provider; may be null to use the current format provider.</param>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }

        /// <summary>
        /// Converts the specified string representation of a 'T' object to its 'T' equivalent and returns true if the conversion succeded.
        /// </summary>
        /// <param name="s">A string containing the value to convert.</param>
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.ResultLine)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// Copies the entire <see cref="MvvmExtCstCompOneLapObsArray"/> array to the destination array.
        /// </summary>
        /// <param name="destination">The destination <see cref="MvvmExtCstCompOneLapObsArray"/> array.</param>
        public void CopyTo(MvvmExtCstCompOneLapObsArray destination)
        {
            Data.CopyTo(destination.Data);
        }

        /// <summary>
        /// Clears the content of the underlying data (set to 0 or null).
        /// </summary>
        public void Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// Resets this datawrapper to its original (default) value.
        /// </summary>
        public void ResetData()
        {
            Data.ResetData();
        }

        /// <summary>
        /// Resets data bindings used to display the value of this datawrapper.
        /// </summary>
        public void ResetUI()
        {
            Data.ResetUI();
        }

        /// <summary>
        /// Optional Mvvm Dependency Property. Defines the Mvvm data related to this Mvvm Obj.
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
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            // Only the underlying array is disposed. The custom wrappers, including the static
            // shared ones, are not released here.
            Data.Dispose();
        }
    }
}
