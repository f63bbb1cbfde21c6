using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

using System.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using DradeZa.Drc;
using System.Collections.Specialized;
using System.Windows.Media;
using DradeZa.Drc.DataDirectAcces;
using WpfColor = System.Windows.Media.Color;
using DradeZa.Drc.Data.QuantumAQ;
using System.Linq;

namespace DradeZa.Drc.Data.QuantumAQ
{
#region MvvmCstRecordLapDistanceObsArray
public sealed class MvvmExtCstRecordLapDistanceObsArray :
        IMvvmPartialExtInterface, IDrcEditableObject,
        IList<MvvmExtCstRecordLapDistance>, // all DataWrapperCollection supports IList<MvvmExtCstRecordLapDistance>
        IMvvmPartialArray<MvvmExtCstRecordLapDistance>, IMvvmPartialArray1D<MvvmExtCstRecordLapDistance>,
        INotifyCollectionChanged, // indicates if the collection or his items has changed
        INotifyPropertyChanged, // tels something has changed
        IList, // all DataWrapperCollection supports IList
        IDisposable
{
        #region Partial Extensions
        List<DrcBaseDataWrapper> m_CustomsDW;
        static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        /// <summary>
        /// use this to add partial extension fields.
        /// You should NOT use non static CustomDataWrapper<FieldT> variables in this class => they WILL have plagues (especially with FTP in terminal)
        /// So => Never just instantiate "CustomDataWrapper<FieldT> MyCustomDW = new CustomDataWrapper<FieldT>"!!!
        /// For a non static 'CustomDataWrapper<FieldT>', you MUST use this method! (staticKey should be null)
        /// For a shared 'CustomDataWrapper<FieldT>', you should also use this method
        /// </summary>
        /// <param name="initialValue"></param>
        /// <param name="defaultValue"></param>
        /// <param name="staticKey"> if given, the CustomDataWrapper become a shared/static variable accessible through the key.</param>
        /// <returns></returns>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey=null)
        {
                CustomDataWrapper<FieldT> cstDW;

                // A null key gives a wrapper owned by this instance, kept in m_CustomsDW so that
                // OnSave, OnCancel, OnClear and OnCopyTo reach it. A non-null key shares one
                // wrapper through a static dictionary across all instances of this class;
                // initialValue and defaultValue only apply to the first call with that key.
                if (staticKey == null)
                {
                        if (m_CustomsDW == null)
                        {
                                m_CustomsDW = new List<DrcBaseDataWrapper>();
                        }
                        cstDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                        m_CustomsDW.Add(cstDW);
                }
                else
                {
                        // The lazy creation is not synchronized; two first calls running at once
                        // could each create a dictionary and one set of entries would be lost.
                        if (m_SharedCustomsDW == null)
                        {
                                m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                        }

                        DrcBaseDataWrapper linkedStorage;
                        // Read then add is two steps; if another thread adds the same key in
                        // between, TryAdd fails and this caller keeps a wrapper that is not the
                        // one stored, so the two do not share a value.
                        if (!m_SharedCustomsDW.TryGetValue(staticKey, out linkedStorage))
                        {
                                cstDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                                m_SharedCustomsDW.TryAdd(staticKey, cstDW);
                        }
                        else
                        {
                                // The cast throws InvalidCastException when the same key was first
                                // registered with a different FieldT.
                                cstDW = (CustomDataWrapper<FieldT>)linkedStorage;
                        }
                }

                return cstDW;
        }
        /// <summary>
        /// Same rules as the overload above, but the new wrapper is linked to an existing storage
        /// instead of taking an initial value; a key already present returns the stored wrapper and
        /// linkedEnumStorage is ignored.
        /// </summary>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
                CustomDataWrapper<FieldT> cstDW;

                if (staticKey == null)
                {
                        if (m_CustomsDW == null)
                        {
                                m_CustomsDW = new List<DrcBaseDataWrapper>();
                        }
                        cstDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                        m_CustomsDW.Add(cstDW);
                }
                else
                {
                        if (m_SharedCustomsDW == null)
                        {
                                m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
                        }

                        DrcBaseDataWrapper linkedStorage;
                        if (!m_SharedCustomsDW.TryGetValue(staticKey, out linkedStorage))
                        {
                                cstDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                                m_SharedCustomsDW.TryAdd(staticKey, cstDW);
                        }
                        else
                        {
                                cstDW = (CustomDataWrapper<FieldT>)linkedStorage;
                        }
                }

                return cstDW;
        }
        #endregion
        public DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance> Data { get; private set; }
        public object Parent { get; private set; } // to access the parent

        object IMvvmPartialArray1D<MvvmExtCstRecordLapDistance>.Data => Data;

        /// <summary>
        /// Kept private so that an instance always has Data set by the internal constructor; every
        /// member uses Data without a null check.
        /// </summary>
        private MvvmExtCstRecordLapDistanceObsArray()
        {
        }                

        internal MvvmExtCstRecordLapDistanceObsArray(DrcMvvmObsArray<Id2sCstRecordLapDistance, MvvmCstRecordLapDistance> data, object parent)
        {
            Data = data;
            Parent = parent;
        }

        /// <summary>
        /// to create a FilteredDataDescriptorCollection , to filter data without any copy/delete of the source data
        /// FilteredDataDescriptorCollection automatically destroy & deregister himself when not in use
        /// FilteredDataDescriptorCollection gives back his own MvvmObsCollection to attach to the UI DataGrid
        /// </summary>
        /// <returns></returns>
        public DrcObsViewCol<MvvmExtCstRecordLapDistance> CreateView()
        {
            return new DrcObsViewCol<MvvmExtCstRecordLapDistance>(this);
        }

        #region Static Methodes
        public void SetSize(int newSize)
        {
            Data.SetSize(newSize);
        }
        public MvvmExtCstRecordLapDistance CreateItem()
        {
            // Data.CreateItem may hand back an item that already has a wrapper; one is made only
            // if missing.
            MvvmCstRecordLapDistance mvvm = Data.CreateItem();
            if (mvvm.m_PartialExt == null)
            {
                mvvm.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvm, this);
            }
            return mvvm.m_PartialExt as MvvmExtCstRecordLapDistance;
        }
        #endregion

        #region IList<MvvmExtCstRecordLapDistance> interface
        /// <summary>
        /// returns an observable readonly Items list for bindings, that automatically keep synchronized with the source values when modified.
        /// But when Values list is modified by source => 'SetToNotSynchronized' must be called to notify about it.
        /// </summary>
        public ReadOnlyCollection<MvvmExtCstRecordLapDistance> Values => new ReadOnlyCollection<MvvmExtCstRecordLapDistance>(this);

        public int Append()
        {
            return Data.Append();
        }

        public int IndexOf(MvvmExtCstRecordLapDistance item)
        {
            return Data.IndexOf(item.Data);
        }

        public void Insert(int index)
        {
            Data.Insert(index);
        }

        public void Insert(int index, MvvmExtCstRecordLapDistance item)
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

        /// <summary>
        /// get/set to Items by index. More efficient than Current().
        /// </summary>
        /// <param name="index">goto element with this index</param>
        /// <returns>the Item</returns>
        public MvvmExtCstRecordLapDistance this[int index]
        {
            get
            {
                // The wrapper is created on first access and stored on the item, so later reads
                // return the same object; reference equality and bindings depend on this.
                MvvmCstRecordLapDistance mvvm = Data[index];
                if (mvvm.m_PartialExt == null)
                {
                    mvvm.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvm, this);
                }
                return mvvm.m_PartialExt as MvvmExtCstRecordLapDistance;
            }
            set
            {
                // Assignment copies the value into the existing slot rather than replacing the
                // stored item, so the wrapper already at that index stays the same.
                CopyTo((MvvmExtCstRecordLapDistance)value, index);
            }
        }

        /// <summary>
        /// Add a new item
        /// </summary>
        public void Add()
        {
            Data.Add();
        }

        /// <summary>
        /// add a new item and copy the passed item
        /// </summary>
        /// <param name="item"></param>
        public void Add(MvvmExtCstRecordLapDistance item)
        {
            Data.Add(item.Data);
        }

        /// <summary>
        /// Test if the list contains this item (search the item)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(MvvmExtCstRecordLapDistance item)
        {
            // A null item returns false instead of throwing; Remove, IndexOf and Insert
            // dereference item.Data and throw on null.
            return (item != null && Data.Contains(item.Data));
        }

        /// <summary>
        /// copy to an array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(MvvmExtCstRecordLapDistance[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array",
                    "MvvmExtCstRecordLapDistanceObsArray.CopyTo: The supplied destination " +
                    " array is a null reference.");
            }
            // With no items the method returns before checking arrayIndex, so an empty collection
            // accepts any index, even one outside the array.
            if (Count == 0)
            {
                return;
            }
            // An index equal to array.Length is rejected even if Count is 0, but that case has
            // already returned above.
            if (arrayIndex < 0 || arrayIndex >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array",
                    string.Format("MvvmExtCstRecordLapDistanceObsArray.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));

            }
            // Example: with 5 items, array length 8 and arrayIndex 4, only 4 slots remain, so this
            // throws.
            if (Count > array.Length - arrayIndex)
            {
                throw new ArgumentException(string.Format("MvvmExtCstRecordLapDistanceObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Count));
            }
            int k = arrayIndex;
            for (int i = 0; i < Count; ++i)
            {
                array[k++] = this[i];
            }
        }

        public void CopyTo(int srcIndex, int dstIndex)
        {
            Data.CopyTo(srcIndex, dstIndex);
        }

        public void CopyTo(MvvmExtCstRecordLapDistance srcVal, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, dstIndex);
        }

        public void CopyTo(int srcIndex, IMvvmPartialArray1D<MvvmExtCstRecordLapDistance> dstArray, int dstIndex)
        {
            // The dynamic cast resolves the Data.CopyTo overload at run time from the concrete
            // type of the destination's Data, which is typed as object through
            // IMvvmPartialArray1D.
            Data.CopyTo(srcIndex, (dynamic)dstArray.Data, dstIndex);
        }

        public void CopyTo(MvvmExtCstRecordLapDistance srcVal, IMvvmPartialArray1D<MvvmExtCstRecordLapDistance> dstArray, int dstIndex)
        {
            Data.CopyTo(srcVal.Data, (dynamic)dstArray.Data, dstIndex);
        }

        public void CopyTo(IMvvmPartialArray1D<MvvmExtCstRecordLapDistance> destination)
        {
            Data.CopyTo((dynamic)destination.Data);
        }

        // -- Iterator
        public int Count => Data.Count;

        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(MvvmExtCstRecordLapDistance item)
        {
            return Data.Remove(item.Data);
        }

        /// <summary>
        /// note: use 'foreach' as preferred mode
        /// To be used with 'LINQ'
        /// This is the standard usage of the enumerator
        /// <para>eg: foreach (var item in collection)</para>
        /// <para>  {</para>
        /// <para>       item = ....;</para>
        /// <para>  }</para>
        /// </summary>
        /// <returns></returns>
        public IEnumerator<MvvmExtCstRecordLapDistance> GetEnumerator()
        {
            // The prepare and stop notices bracket the whole loop; the finally block also runs
            // when a foreach exits early or throws.
            try
            {
                Data.CheckParentCollection(CheckParentCmd.PrepareEnumerator);
                // Count is read again on each pass, so items added or removed during iteration
                // change how far the loop goes.
                for (int i = 0; i < Count; ++i)
                {
                    yield return this[i];
                }
            }
            finally
            {
                Data.CheckParentCollection(CheckParentCmd.StopEnumerator);
            }
        }

        /// <summary>
        /// To get a custom iterator with a specified start and end index
        /// Use like this:
        /// <para>foreach (var rec in collection.GetCustomEnumerator(10, 20))</para>
        /// <para>{</para>
        /// <para>       rec ....;</para>
        /// <para>}</para>
        ///
        /// or use 'Reverse' extension methode to get the values in backward order:
        /// <para>foreach (var rec in collection.GetCustomEnumerator(10, 20).Reverse())</para>
        /// <para>{</para>
        /// <para>       rec ....;</para>
        /// <para>}</para>
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public IEnumerable<MvvmExtCstRecordLapDistance> GetCustomEnumerator(int startIndex, int endIndex)
        {
            try
            {
                Data.CheckParentCollection(CheckParentCmd.PrepareEnumerator);
                // Count is read once here, so the clamped bounds follow the size at the time
                // enumeration begins.
                int localCount = Count;
                bool reverse = false;
                // Nothing is returned when the collection is empty or both bounds lie on the same
                // side outside the range. Example: with 10 items, (-3, -1) and (12, 15) return
                // nothing.
                if (localCount == 0 || (startIndex < 0 && endIndex < 0) || (startIndex >= localCount && endIndex >= localCount))
                {
                    yield break;
                }
                else
                {
                    // Bounds are clamped into 0..Count-1. Example: with 10 items, (-5, 20) becomes
                    // 0..9 and (15, 2) becomes 9 down to 2.
                    if (startIndex < 0)
                        startIndex = 0;
                    if (endIndex < 0)
                        endIndex = 0;
                    if (startIndex >= localCount)
                        startIndex = localCount - 1;
                    if (endIndex >= localCount)
                        endIndex = localCount - 1;
                    // A start above the end walks backward, so both bounds are always inclusive in
                    // either direction.
                    if (startIndex > endIndex)
                        reverse = true;
                }

                while (true)
                {
                    yield return this[startIndex];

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
                Data.CheckParentCollection(CheckParentCmd.StopEnumerator);
            }
        }

        #endregion

        // IEnumerable interface
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Both enumerator notices are sent before the first item is produced, so no
            // enumeration is bracketed here, unlike the generic GetEnumerator which keeps the stop
            // notice in a finally block until iteration ends or is disposed.
            Data.CheckParentCollection(CheckParentCmd.PrepareEnumerator);
            Data.CheckParentCollection(CheckParentCmd.StopEnumerator);
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }

        #region Extra functions
        public bool Any()
        {
                if (Count > 0)
                        return true;

                return false;
        }
        #endregion

        /// <summary>
        /// This is for IList interface implementation.
        /// Try not to use, it's the most consumming CPU way to manipulate an array.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int IList.Add(object value)
        {
            // A wrapper is unwrapped to its item.Data, like Insert and Remove; any other value goes
            // to the store as is.
            var item = value as MvvmExtCstRecordLapDistance;
            return ((IList)Data).Add(item != null ? item.Data : value);
        }

        /// <summary>
        /// This is for IList interface implementation.
        /// Try not to use, it's the most consuming CPU way to manipulate an array item.
        /// </summary>
        void IList.Clear()
        {
            Data.Clear();
        }

        bool IList.Contains(object value)
        {
            return Contains(value as MvvmExtCstRecordLapDistance);
        }

        int IList.IndexOf(object value)
        {
            var item = value as MvvmExtCstRecordLapDistance;
            // An object that is not a MvvmExtCstRecordLapDistance gives -1; Insert and Remove
            // below silently ignore it.
            if(item == null)
            {
                return -1;
            }
            return ((IList)Data).IndexOf(item.Data);
        }

        void IList.Insert(int index, object value)
        {
            var item = value as MvvmExtCstRecordLapDistance;
            if (item == null)
            {
                return;
            }
            ((IList)Data).Insert(index, item.Data);
        }

        bool IList.IsFixedSize => ((IList)Data).IsFixedSize;

        bool IList.IsReadOnly => ((IList)Data).IsReadOnly;

        void IList.Remove(object value)
        {
            var item = value as MvvmExtCstRecordLapDistance;
            if (item == null)
            {
                return;
            }
            ((IList)Data).Remove(item.Data);
        }

        void IList.RemoveAt(int index)
        {
            ((IList)Data).RemoveAt(index);
        }

        /// <summary>
        /// This is for IList interface implementation.
        /// Avoid to use. it's more efficient to use IList<MvvmExtCstRecordLapDistance> or IMvvmPartialArray1D<MvvmExtCstRecordLapDistance> interface.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                var item = value as MvvmExtCstRecordLapDistance;
                // A value of the wrong type, or null, is ignored without an error.
                if (item != null)
                {
                    this[index] = item;
                }
            }
        }

        /// <summary>
        /// This is for IList interface implementation.
        /// Avoid to use. it's more efficient to use IList<MvvmExtCstRecordLapDistance> or IMvvmPartialArray1D<MvvmExtCstRecordLapDistance> interface.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array",
                        "MvvmExtCstRecordLapDistanceObsArray.CopyTo: The supplied destination " +
                        " array is a null reference.");
            }
            // Unlike the generic CopyTo, there is no early exit when Count is 0, so the index is
            // checked even for an empty collection.
            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("array",
                        string.Format("MvvmExtCstRecordLapDistanceObsArray.CopyTo: index: {0} do not fit inside array length: {1}", index, array.Length));
            }
            if (Count > array.Length - index)
            {
                throw new ArgumentException(string.Format("MvvmExtCstRecordLapDistanceObsArray.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Count));
            }
            int k = index;
            for (int i = 0; i < Count; ++i)
            {
                array.SetValue(this[i], k++);
            }
        }

        int ICollection.Count => Data.Count;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => this;

        #region Standard Interface Methodes
        /// <summary>
        /// Owned and shared custom fields are saved with OnSuccessV3. Shared ones belong to every
        /// instance, so each instance that saves saves them again.
        /// </summary>
        public void OnSave()
        {
            if (m_CustomsDW != null)
            {
                foreach(var cstDW in m_CustomsDW)
                {
                    cstDW.Save(DrcCommitFlags.OnSuccessV3);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var cstDW in m_SharedCustomsDW.Values)
                {
                    cstDW.Save(DrcCommitFlags.OnSuccessV3);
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
        /// Cancel(true) keeps the local value as the cancelled value for every custom field, shared
        /// ones included, which affects all instances.
        /// </summary>
        public void OnCancel()
        {
            if (m_CustomsDW != null)
            {
                foreach(var cstDW in m_CustomsDW)
                {
                    cstDW.Cancel(true);
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var cstDW in m_SharedCustomsDW.Values)
                {
                    cstDW.Cancel(true);
                }
            }
        }

        public void OnClear()
        {
            if (m_CustomsDW != null)
            {
                foreach (var cstDW in m_CustomsDW)
                {
                    cstDW.Clear();
                }
            }
            if (m_SharedCustomsDW != null)
            {
                foreach (var cstDW in m_SharedCustomsDW.Values)
                {
                    cstDW.Clear();
                }
            }
        }
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var destCopy = dest as MvvmExtCstRecordLapDistanceObsArray;
            if (destCopy == null)
            {
                return; // nothing to do then
            }
            // Owned wrappers are copied position by position, so both sides must have registered
            // their custom fields in the same order; when the counts differ nothing is copied.
            // Shared wrappers are not copied, as both sides already see the same instances.
            if (m_CustomsDW != null && destCopy.m_CustomsDW != null && m_CustomsDW.Count == destCopy.m_CustomsDW.Count)
            {
                for (int i = 0; i < m_CustomsDW.Count; ++i)
                {
                    m_CustomsDW[i].CopyTo(destCopy.m_CustomsDW[i]);
                }
            }
        }
        public void OnRemove()
        {
        }

        public void OnDispose()
        {
        }

        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Lets the store skip building event args when nothing is listening.
        /// </summary>
        public bool NeedsNotifyPropertyChange => PropertyChanged != null;

        public void OnCollectionChange() { }
        #endregion

        #region Interface INotifyCollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Items from the underlying store arrive as MvvmCstRecordLapDistance; each is swapped for
        /// its cached MvvmExtCstRecordLapDistance wrapper, so subscribers see the same element type
        /// as the indexer returns. Reset carries no items and is passed on as is.
        /// </summary>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
            {
                switch(args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            var newItems = new ArrayList(args.NewItems);
                            for (int i = 0; i < newItems.Count; ++i)
                            {
                                // The "as" cast is not checked; an item of another type would
                                // throw a NullReferenceException on the next line.
                                var mvvmItem = newItems[i] as MvvmCstRecordLapDistance;
                                if (mvvmItem.m_PartialExt == null)
                                {
                                    mvvmItem.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvmItem, this);
                                }
                                newItems[i] = mvvmItem.m_PartialExt;
                            }
                            // Copying into a new ArrayList keeps the caller's NewItems untouched
                            // while its entries are replaced by wrappers.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
                        }
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        {
                            var oldItems = new ArrayList(args.OldItems);
                            for (int i = 0; i < oldItems.Count; ++i)
                            {
                                MvvmCstRecordLapDistance mvvmItem = oldItems[i] as MvvmCstRecordLapDistance;
                                if (mvvmItem.m_PartialExt == null)
                                {
                                    mvvmItem.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvmItem, this);
                                }
                                oldItems[i] = mvvmItem.m_PartialExt;
                            }
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
                        }
                        break;

                    case NotifyCollectionChangedAction.Replace:
                        {
                            var newItems = new ArrayList(args.NewItems);
                            for (int i = 0; i < newItems.Count; ++i)
                            {
                                var mvvmItem = newItems[i] as MvvmCstRecordLapDistance;
                                if (mvvmItem.m_PartialExt == null)
                                {
                                    mvvmItem.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvmItem, this);
                                }
                                newItems[i] = mvvmItem.m_PartialExt;
                            }
                            var oldItems = new ArrayList(args.OldItems);
                            for (int i = 0; i < oldItems.Count; ++i)
                            {
                                var mvvmItem = oldItems[i] as MvvmCstRecordLapDistance;
                                if (mvvmItem.m_PartialExt == null)
                                {
                                    mvvmItem.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvmItem, this);
                                }
                                oldItems[i] = mvvmItem.m_PartialExt;
                            }
                            // The replace notice keeps the new starting index only; the old
                            // starting index of the incoming args is not forwarded.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
                        }
                        break;

                    case NotifyCollectionChangedAction.Move:
                        {
                            var newItems = new ArrayList(args.NewItems);
                            for (int i = 0; i < newItems.Count; ++i)
                            {
                                var mvvmItem = newItems[i] as MvvmCstRecordLapDistance;
                                if (mvvmItem.m_PartialExt == null)
                                {
                                    mvvmItem.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvmItem, this);
                                }
                                newItems[i] = mvvmItem.m_PartialExt;
                            }
                            // Move is raised with the new items and both indexes; for a single
                            // moved item the moved item list serves as both old and new content.
                            CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
                        }
                        break;

                    case NotifyCollectionChangedAction.Reset:
                        CollectionChanged(this, args);
                        break;

                    // Any action without a case is dropped and subscribers receive nothing.
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Interface INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Creates the wrapper when the store reports a new item, so it exists before any notice or
        /// indexer access.
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
            var mvvm = Data[objectInfo.Index1];
            if (mvvm.m_PartialExt == null)
            {
                mvvm.m_PartialExt = new MvvmExtCstRecordLapDistance(mvvm, this);
            }
        }

        public int ExtVersion => 5;

        #region DrcEditable implementation
        /// <summary>
        /// don't commit but keep local records
        /// </summary>
        /// <param name="useLocalValue">
        /// if true, use the new local value as Cancelled value. (default is true)
        /// <para>       if false, use the Old commited value and reset Current value with it.</para>
        /// </param>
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

        /// <summary>
        /// Get the MemberName Name for notifying (not used by user)
        /// </summary>
        public string MemberName => Data.MemberName;

        public bool IsLocal => Data.IsLocal;

        /// <summary>
        /// Get/Set the MvvmNotification state by giving a bool
        /// <para>if true, MVVM notifycation is authorized. </para>
        /// <para>if false, No MVVM notifycation is performed. MVVM Events are completly canceled. </para>
        /// <para>=> Very useful for high refresh rate for data acquisition while keeping GUI responsive</para>
        /// </summary>
        public bool IsMvvmNotificationActive
        {
            get { return Data.IsMvvmNotificationActive; }
            set { Data.IsMvvmNotificationActive = value; }
        }

        /// <summary>
        /// Get/Set if the maxVal is accepted or not
        /// </summary>
        public bool IsNotValidIfMaxVal
        {
            get { return Data.IsNotValidIfMaxVal; }
            set { Data.IsNotValidIfMaxVal = value; }
        }

        /// <summary>
        /// Get/Set if the minVal is accepted or not
        /// </summary>
        public bool IsNotValidIfMinVal
        {
            get { return Data.IsNotValidIfMinVal; }
            set { Data.IsNotValidIfMinVal = value; }
        }

        /// <summary>
        /// get/set if the item is accepted to be modified
        /// </summary>
        public bool IsReadOnly
        {
            get { return Data.IsReadOnly; }
            set { Data.IsReadOnly = value; }
        }

        public void Parse(string s, StPrecision stTimePrecision = StPrecision.Millisecond)
        {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        /// Save and reset modified flags
        /// </summary>
        /// <param name="autoCommit"></param>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.ForceCommit)
        {
            Data.Save(autoCommit);
        }

        public void SaveAsXml(string csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        /// <summary>
        /// Commit after save all modified fields
        /// </summary>
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.Default)
        {
            Data.Commit(flags);
        }

        /// <summary>
        /// set all DRC behaviors at once (max efficiency)
        /// </summary>
        /// <param name="dataMode"></param>
        /// <param name="enableMvvmNotification"></param>
        /// <param name="enableDrcNotification"></param>
        /// <param name="enableAutomaticCommit"></param>
        public void SetDrcDataMode(DrcDataMode? dataMode,
             bool? enableMvvmNotification = null,
             bool? enableDrcNotification = null,
             bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }
        public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Millisecond)
        {
            return Data.TryParse(s, stTimePrecision);
        }
        public void CopyTo(MvvmExtCstRecordLapDistanceObsArray destination)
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

        public ADrcContext DataContext { get => Data.DataContext; set => Data.DataContext = value; }
        #endregion

        public void Dispose()
        {
            Data.Dispose();
        }
}
#endregion
}
