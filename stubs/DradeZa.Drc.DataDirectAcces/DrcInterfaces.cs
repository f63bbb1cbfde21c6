// Stand-in for the interfaces and small types of the maker's DRC data runtime
// (DradeZa.Drc.DataDirectAcces): the storage side the generated D2 classes implement, the hooks
// of the MVVM extensions, member descriptions, events and the kernel exception.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DradeZa.Drc.DataDirectAcces
{
    /// <summary>Keyed storage of records, walked in key order.</summary>
    public interface IDrcMap<K, V> : IEnumerable<V>
    {
        V this[uint hPos] { get; }
        int Count { get; }
        bool ContainsKey(K key);
        /// <summary>Returns the record of the key, created when missing.</summary>
        V Create(K key);
        bool Remove(K key);
        IEnumerable<K> Keys { get; }
        /// <summary>Handle of the key's entry for GetMvvmInstance, 0 when absent.</summary>
        uint PosOf(K key);
    }

    /// <summary>Storage of records by 0-based index.</summary>
    public interface IDrcArray<V> : IEnumerable<V>
    {
        V this[uint index] { get; }
        int Count { get; }
        V Insert(int index);
        void RemoveAt(int index);
        void SetSize(int n);
        void Move(int from, int to);
    }

    /// <summary>Fixed size array of simple values.</summary>
    public interface IDrcArray1D<T> : IEnumerable<T>
    {
        T this[uint index] { get; set; }
    }

    public interface IDrcUpdatableObject
    {
        event ObjectChangedEventHandler ObjectChanged;
    }

    public interface IDrcObjMap<K, V> : IDrcMap<K, V>, IDrcUpdatableObject
    {
    }

    public interface IDrcObjArray<V> : IDrcArray<V>, IDrcUpdatableObject
    {
    }

    /// <summary>Builds the MVVM proxy of the entry at a handle (i1) of the collection.</summary>
    public interface IDrcMvvmObsInternUse<M>
    {
        M GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4);
    }

    public interface IDrcHandleFixInternUse
    {
    }

    public interface IDrcObjInternal
    {
    }

    /// <summary>Field access of a proxy by slot: GetVal loads the local value, SetVal writes it.</summary>
    public interface IADrcMvvmInternUse
    {
        void GetVal(int iPropIndex, bool bClear);
        void SetVal(int iPropIndex);
        DrcMemberInfo GetMembInfo(int iPropIndex);
    }

    public interface IMvvmObjectInfo
    {
        dynamic Key { get; }
        ulong BinKey { get; }
        string StringKey { get; }
        int Index1 { get; }
    }

    public interface IMvvmPartialExtInterface
    {
        void OnSave();
        void OnSaved();
        void OnCommit();
        void OnCancel();
        void OnClear();
        void OnCopyTo(IMvvmPartialExtInterface dest);
        void OnRemove();
        void OnDispose();
        void OnCreateItem(IMvvmObjectInfo objectInfo);
        bool NeedsNotifyPropertyChange { get; }
        void OnNotifyPropertyChange(PropertyChangedEventArgs args);
        void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args);
        void OnCollectionChange();
    }

    public interface IMvvmPartialMap<K, V> : IList
    {
        dynamic Data { get; }
        V this[K key] { get; }
    }

    public interface IMvvmPartialArray<V> : IMvvmPartialArray1D<V>
    {
    }

    public interface IMvvmPartialArray1D<T>
    {
        dynamic Data { get; }
    }

    public interface IDrcEditableObject
    {
        ADrcContext DataContext { get; set; }
    }

    public class DrcMemberInfo
    {
        public DrcMemberInfo(string name, int size, int elemSize, bool dynamic)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public class DrcKernelException : Exception
    {
        public DrcKernelException(string message) : base(message) { }
        public DrcKernelException(string format, params object[] args) : base(string.Format(format, args)) { }
    }

    public class DrcObjectChangedEventArgs : EventArgs
    {
    }

    public delegate void ObjectChangedEventHandler(object sender, DrcObjectChangedEventArgs e);

    /// <summary>Where a proxy sits in its collection.</summary>
    internal sealed class DrcObjectInfo : IMvvmObjectInfo
    {
        internal DrcObjectInfo(object key, int index)
        {
            m_Key = key;
            Index1 = index;
        }

        private readonly object m_Key;
        public dynamic Key { get { return m_Key; } }
        public ulong BinKey { get { return m_Key is string || m_Key == null ? 0UL : Convert.ToUInt64(m_Key); } }
        public string StringKey { get { return m_Key == null ? null : m_Key.ToString(); } }
        public int Index1 { get; internal set; }
    }
}
