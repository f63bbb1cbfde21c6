// Stand-in for the maker's DrcMvvmObsArray<I,M> and DrcMvvmObsArray1D<T,M> (DRC data runtime):
// observable views by index over a record array (IDrcArray<I>) and over a fixed size array of
// values (IDrcArray1D<T>), handing out one proxy per element.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    public class DrcMvvmObsArray<I, M> : DrcBaseDataWrapper, IEnumerable<M>, INotifyCollectionChanged
        where I : class
        where M : DrcBaseDataWrapper, new()
    {
        public DrcMvvmObsArray(IDrcArray<I> collection, DrcBaseDataWrapper parent, int propIndex) : base(parent, propIndex)
        {
            m_Coll = collection;
        }

        private IDrcArray<I> m_Coll;
        private readonly List<M> m_Items = new List<M>();
        private M m_Pending;
        private readonly object m_Sync = new object();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>The record array; setting it points the handed out proxies at its records.</summary>
        public IDrcArray<I> m_DrcCollection
        {
            get { return m_Coll; }
            set
            {
                lock (m_Sync)
                {
                    m_Coll = value;
                    Rebind(0, true);
                }
            }
        }

        public int Count { get { return m_Coll == null ? 0 : m_Coll.Count; } }

        /// <summary>Keeps the proxies in line with the records from index 'from' on; repoint binds them to the records again.</summary>
        private void Rebind(int from, bool repoint = false)
        {
            int n = Count;
            if (m_Items.Count > n) m_Items.RemoveRange(n, m_Items.Count - n);
            while (m_Items.Count < n) m_Items.Add(null);
            for (int i = from; i < n; i++)
            {
                M item = m_Items[i];
                if (item == null) continue;
                item.m_ObjectInfo = new DrcObjectInfo(i, i);
                ADrcMvvmObject<I> proxy = item as ADrcMvvmObject<I>;
                if (repoint && proxy != null) proxy.m_DrcData = m_Coll[(uint)i];
            }
        }

        public M this[int index]
        {
            get
            {
                lock (m_Sync)
                {
                    if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index", "DrcMvvmObsArray: no item " + index + " in " + MemberName);
                    while (m_Items.Count < Count) m_Items.Add(null);
                    M item = m_Items[index];
                    if (item == null)
                    {
                        item = ((IDrcMvvmObsInternUse<M>)m_Coll).GetMvvmInstance(this, (uint)index, 0, 0, 0);
                        item.m_ObjectInfo = new DrcObjectInfo(index, index);
                        m_Items[index] = item;
                    }
                    return item;
                }
            }
        }

        private void Notify(NotifyCollectionChangedEventArgs args)
        {
            IMvvmPartialExtInterface ext = Ext;
            if (IsMvvmNotificationActive)
            {
                CollectionChanged?.Invoke(this, args);
                if (ext != null) ext.OnNotifyCollectionChange(args);
            }
            if (ext != null) ext.OnCollectionChange();
            RaisePropertyChanged("Count");
        }

        /// <summary>Inserts a record at index; a proxy made by CreateItem () is bound to it.</summary>
        private M InsertAt(int index, M source)
        {
            M item;
            lock (m_Sync)
            {
                if (m_Coll == null) throw new DrcKernelException("DrcMvvmObsArray: not connected to data, member " + MemberName);
                if (index < 0 || index > Count) throw new ArgumentOutOfRangeException("index");
                while (m_Items.Count < Count) m_Items.Add(null);
                I rec = m_Coll.Insert(index);
                m_Items.Insert(index, null);
                Rebind(index + 1);
                M pending = m_Pending;
                m_Pending = null;
                ADrcMvvmObject<I> proxy = pending as ADrcMvvmObject<I>;
                if (proxy != null)
                {
                    pending.m_ObjectInfo = new DrcObjectInfo(index, index);
                    m_Items[index] = pending;
                    proxy.Attach(rec);
                }
                item = this[index];
            }
            if (source != null) source.CopyTo(item);
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnCreateItem(item.m_ObjectInfo);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            return item;
        }

        /// <summary>A new item that is not yet in the array; Append or Insert puts it there.</summary>
        public M CreateItem()
        {
            M item = new M();
            item.m_Parent = this;
            m_Pending = item;
            return item;
        }

        public M Add()
        {
            return InsertAt(Count, null);
        }

        public M Add(M item)
        {
            return InsertAt(Count, item);
        }

        public int Append()
        {
            return InsertAt(Count, null).m_ObjectInfo.Index1;
        }

        public void Insert(int index)
        {
            InsertAt(index, null);
        }

        public void Insert(int index, M item)
        {
            InsertAt(index, item);
        }

        public void RemoveAt(int index)
        {
            M item = this[index];
            IMvvmPartialExtInterface itemExt = item.Ext;
            if (itemExt != null) itemExt.OnRemove();
            lock (m_Sync)
            {
                m_Coll.RemoveAt(index);
                m_Items.RemoveAt(index);
                Rebind(index);
            }
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public bool Remove(M item)
        {
            int index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public int IndexOf(M item)
        {
            lock (m_Sync) return item == null ? -1 : m_Items.IndexOf(item);
        }

        public bool Contains(M item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>Grows the array with empty items or cuts it.</summary>
        public void SetSize(int newSize)
        {
            if (m_Coll == null || newSize == Count) return;
            lock (m_Sync)
            {
                m_Coll.SetSize(newSize);
                Rebind(0);
            }
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex) return;
            M item = this[oldIndex];
            lock (m_Sync)
            {
                m_Coll.Move(oldIndex, newIndex);
                m_Items.RemoveAt(oldIndex);
                m_Items.Insert(newIndex, item);
                Rebind(0);
            }
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        public void CopyTo(int srcIndex, int dstIndex)
        {
            this[srcIndex].CopyTo(this[dstIndex]);
        }

        public void CopyTo(M srcVal, int dstIndex)
        {
            if (srcVal != null) srcVal.CopyTo(this[dstIndex]);
        }

        public void CopyTo(int srcIndex, DrcMvvmObsArray<I, M> dstArray, int dstIndex)
        {
            this[srcIndex].CopyTo(dstArray[dstIndex]);
        }

        public void CopyTo(M srcVal, DrcMvvmObsArray<I, M> dstArray, int dstIndex)
        {
            if (srcVal != null) srcVal.CopyTo(dstArray[dstIndex]);
        }

        /// <summary>Makes the destination array hold the same items as this one.</summary>
        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            DrcMvvmObsArray<I, M> dst = destination as DrcMvvmObsArray<I, M>;
            if (dst == null || dst == this) return;
            dst.SetSize(Count);
            for (int i = 0; i < Count; i++) this[i].CopyTo(dst[i]);
            IMvvmPartialExtInterface ext = Ext, dstExt = dst.Ext;
            if (ext != null && dstExt != null) ext.OnCopyTo(dstExt);
        }

        private List<M> Created
        {
            get { lock (m_Sync) return m_Items.Where(i => i != null).ToList(); }
        }

        protected override void SaveEdits(DrcCommitFlags flags)
        {
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnSave();
            foreach (M item in Created) item.Save(flags);
            if ((flags & DrcCommitFlags.NoCommit) == 0) IsDirty = false;
            if (ext != null) ext.OnSaved();
        }

        public override void Cancel(bool useLocalValue = true)
        {
            foreach (M item in Created) item.Cancel(useLocalValue);
            IsDirty = false;
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnCancel();
        }

        /// <summary>Removes every item.</summary>
        public override void Clear()
        {
            SetSize(0);
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnClear();
        }

        public override void ResetData()
        {
            foreach (M item in Created) item.ResetData();
            IsDirty = false;
            ResetUI();
        }

        public override void ResetUI()
        {
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public override void Dispose()
        {
            foreach (M item in Created) item.Dispose();
            lock (m_Sync) m_Items.Clear();
            base.Dispose();
        }

        public IEnumerator<M> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override XElement ToXml(string name)
        {
            return new XElement(name, this.Select(i => i.ToXml("Item")));
        }

        internal override void FromXml(XElement element, StPrecision precision)
        {
            List<XElement> items = element.Elements("Item").ToList();
            SetSize(items.Count);
            for (int i = 0; i < items.Count; i++) this[i].FromXml(items[i], precision);
        }
    }

    public class DrcMvvmObsArray1D<T, M> : DrcBaseDataWrapper, IEnumerable<M>
        where M : DrcBaseDataWrapper
    {
        public DrcMvvmObsArray1D(IDrcArray1D<T> collection, DrcBaseDataWrapper parent, int propIndex, T defaultValue, int itemCount)
            : base(parent, propIndex)
        {
            m_Coll = collection;
            m_Default = defaultValue;
            m_Items = new M[itemCount];
        }

        private IDrcArray1D<T> m_Coll;
        private readonly T m_Default;
        private readonly M[] m_Items;

        /// <summary>The value array; setting it points the handed out elements at it.</summary>
        public IDrcArray1D<T> m_DrcCollection
        {
            get { return m_Coll; }
            set
            {
                m_Coll = value;
                foreach (M item in m_Items)
                {
                    MvvmSimpleObsItem<T> e = item as MvvmSimpleObsItem<T>;
                    if (e == null) continue;
                    e.m_Array = value;
                    e.Cancel();
                }
            }
        }

        public M this[int index]
        {
            get
            {
                M item = m_Items[index];
                if (item == null)
                {
                    item = m_Coll != null
                        ? ((IDrcMvvmObsInternUse<M>)m_Coll).GetMvvmInstance(this, (uint)index, 0, 0, 0)
                        : (M)(object)new MvvmSimpleObsItem<T>(m_Default, this);
                    MvvmSimpleObsItem<T> e = item as MvvmSimpleObsItem<T>;
                    if (e != null)
                    {
                        e.m_Array = m_Coll;
                        e.m_Index = (uint)index;
                        e.m_Default = m_Default;
                    }
                    item.m_ObjectInfo = new DrcObjectInfo(index, index);
                    m_Items[index] = item;
                }
                return item;
            }
        }

        public IEnumerator<M> GetEnumerator()
        {
            for (int i = 0; i < m_Items.Length; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void SaveEdits(DrcCommitFlags flags)
        {
            foreach (M item in m_Items) if (item != null) item.Save(flags);
            if ((flags & DrcCommitFlags.NoCommit) == 0) IsDirty = false;
        }

        public override void Cancel(bool useLocalValue = true)
        {
            foreach (M item in m_Items) if (item != null) item.Cancel(useLocalValue);
            IsDirty = false;
        }

        /// <summary>Sets every element to the default value.</summary>
        public override void Clear()
        {
            foreach (M item in this) item.Clear();
        }

        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            DrcMvvmObsArray1D<T, M> dst = destination as DrcMvvmObsArray1D<T, M>;
            if (dst == null || dst == this) return;
            for (int i = 0; i < Math.Min(m_Items.Length, dst.m_Items.Length); i++) this[i].CopyTo(dst[i]);
        }

        public override void ResetData()
        {
            Cancel();
        }

        public override void ResetUI()
        {
            foreach (M item in m_Items) if (item != null) item.ResetUI();
        }

        internal override XElement ToXml(string name)
        {
            return new XElement(name, this.Select(i => i.ToXml("Item")));
        }

        internal override void FromXml(XElement element, StPrecision precision)
        {
            int i = 0;
            foreach (XElement item in element.Elements("Item"))
                if (i < m_Items.Length) this[i++].FromXml(item, precision);
        }
    }
}
