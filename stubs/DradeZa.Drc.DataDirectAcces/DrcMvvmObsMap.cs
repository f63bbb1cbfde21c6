// Stand-in for the maker's DrcMvvmObsMap<K,I,M> (DRC data runtime): an observable, key ordered
// view over a record map (IDrcMap<K,I>) that hands out one proxy M per record. The indexer creates
// a missing entry; ContainsKey / TryGetValue do not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    public class DrcMvvmObsMap<K, I, M> : DrcBaseDataWrapper, IEnumerable<M>, IList, INotifyCollectionChanged
        where I : class
        where M : DrcBaseDataWrapper
    {
        public DrcMvvmObsMap(IDrcMap<K, I> collection, DrcBaseDataWrapper parent, int propIndex) : base(parent, propIndex)
        {
            m_Coll = collection;
        }

        private IDrcMap<K, I> m_Coll;
        private readonly Dictionary<K, M> m_Items = new Dictionary<K, M>();
        private readonly object m_Sync = new object();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>The record map; setting it points the handed out proxies at its records.</summary>
        public IDrcMap<K, I> m_DrcCollection
        {
            get { return m_Coll; }
            set
            {
                lock (m_Sync)
                {
                    m_Coll = value;
                    foreach (K key in m_Items.Keys.ToList())
                    {
                        ADrcMvvmObject<I> proxy = m_Items[key] as ADrcMvvmObject<I>;
                        if (m_Coll != null && m_Coll.ContainsKey(key)) { if (proxy != null) proxy.m_DrcData = m_Coll[m_Coll.PosOf(key)]; }
                        else m_Items.Remove(key);
                    }
                }
            }
        }

        private M Get(K key, bool create, int index = -1)
        {
            bool created = false;
            M item;
            lock (m_Sync)
            {
                if (m_Coll == null) return null;
                if (!m_Coll.ContainsKey(key))
                {
                    m_Items.Remove(key);
                    if (!create) return null;
                    m_Coll.Create(key);
                    created = true;
                }
                if (!m_Items.TryGetValue(key, out item))
                {
                    item = ((IDrcMvvmObsInternUse<M>)m_Coll).GetMvvmInstance(this, m_Coll.PosOf(key), 0, 0, 0);
                    item.m_ObjectInfo = new DrcObjectInfo(key, index >= 0 ? index : IndexOfKey(key));
                    m_Items[key] = item;
                }
            }
            if (created)
            {
                IMvvmPartialExtInterface ext = Ext;
                if (ext != null) ext.OnCreateItem(item.m_ObjectInfo);
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, item.m_ObjectInfo.Index1));
            }
            return item;
        }

        private int IndexOfKey(K key)
        {
            return Keys.ToList().IndexOf(key);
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

        /// <summary>The proxy of the key's record, created with the record when missing.</summary>
        public M this[K key] { get { return Get(key, true); } }

        public M CreateItem(K key)
        {
            return Get(key, true);
        }

        public M CreateItem(AutoKeyGenType keyType)
        {
            return Get(NewKey(keyType), true);
        }

        private K NewKey(AutoKeyGenType keyType)
        {
            HashSet<ulong> used = new HashSet<ulong>();
            foreach (K k in Keys)
            {
                ulong n;
                if (ulong.TryParse(Convert.ToString(k, CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture, out n)) used.Add(n);
            }
            ulong key;
            switch (keyType)
            {
                case AutoKeyGenType.KeyMaxValPlusOne:
                    key = used.Count == 0 ? 1 : used.Max() + 1;
                    break;
                case AutoKeyGenType.TryCompactFromStart:
                    for (key = 0; used.Contains(key); key++) { }
                    break;
                case AutoKeyGenType.Random:
                    Random rnd = new Random();
                    do key = (ulong)rnd.Next(1, int.MaxValue); while (used.Contains(key));
                    break;
                default:
                    throw new DrcKernelException("DrcMvvmObsMap.CreateItem: no key generation for " + MemberName);
            }
            return (K)Convert.ChangeType(key, typeof(K), CultureInfo.InvariantCulture);
        }

        public void Add(K key, M value)
        {
            M item = Get(key, true);
            if (item != null && value != null) value.CopyTo(item);
        }

        public void Add(KeyValuePair<K, M> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(K key)
        {
            M item = Get(key, false);
            if (item == null) return false;
            int index = ((DrcObjectInfo)item.m_ObjectInfo).Index1 = IndexOfKey(key);
            IMvvmPartialExtInterface itemExt = item.Ext;
            if (itemExt != null) itemExt.OnRemove();
            lock (m_Sync)
            {
                m_Coll.Remove(key);
                m_Items.Remove(key);
            }
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public bool Remove(M item)
        {
            K key;
            return TryGetKey(item, out key) && Remove(key);
        }

        public bool ContainsKey(K key)
        {
            return m_Coll != null && m_Coll.ContainsKey(key);
        }

        public bool Contains(M item)
        {
            K key;
            return TryGetKey(item, out key);
        }

        public bool TryGetValue(K key, out M value)
        {
            value = Get(key, false);
            return value != null;
        }

        public bool TryGetValueLocked(K key, out M value)
        {
            lock (m_Sync) value = Get(key, false);
            return value != null;
        }

        public bool TryGetKey(M item, out K key)
        {
            key = default(K);
            if (item == null || item.m_Parent != this || !(item.m_ObjectInfo is DrcObjectInfo)) return false;
            K k = (K)(object)item.m_ObjectInfo.Key;
            M cached;
            if (!m_Items.TryGetValue(k, out cached) || cached != item || !ContainsKey(k)) return false;
            key = k;
            return true;
        }

        public K GetKey(M item)
        {
            K key;
            if (!TryGetKey(item, out key)) throw new KeyNotFoundException("DrcMvvmObsMap.GetKey: item not in " + MemberName);
            return key;
        }

        public K KeyOfIndex(int index)
        {
            return Keys.ToList()[index];
        }

        /// <summary>The keys in key order.</summary>
        public ICollection<K> Keys
        {
            get { return m_Coll == null ? new List<K>() : new List<K>(m_Coll.Keys); }
        }

        /// <summary>The proxies in key order.</summary>
        public ICollection<M> Values
        {
            get { return this.ToList(); }
        }

        public int Count { get { return m_Coll == null ? 0 : m_Coll.Count; } }

        public bool IsFixedSize { get { return false; } }

        /// <summary>Gives the record of srcKey a new key.</summary>
        public void Move(K oldKey, K newKey)
        {
            M src = Get(oldKey, false);
            if (src == null || EqualityComparer<K>.Default.Equals(oldKey, newKey)) return;
            M dst = Get(newKey, true);
            src.CopyTo(dst);
            dst.Save();
            Remove(oldKey);
        }

        public void CopyTo(K srcKey, K dstKey)
        {
            CopyTo(srcKey, this, dstKey);
        }

        public void CopyTo(M srcVal, K dstKey)
        {
            CopyTo(srcVal, this, dstKey);
        }

        public void CopyTo(M srcVal, M dstVal)
        {
            if (srcVal != null && dstVal != null) srcVal.CopyTo(dstVal);
        }

        public void CopyTo(K srcKey, DrcMvvmObsMap<K, I, M> dstMap, K dstKey)
        {
            CopyTo(Get(srcKey, false), dstMap, dstKey);
        }

        public void CopyTo(M srcVal, DrcMvvmObsMap<K, I, M> dstMap, K dstKey)
        {
            if (srcVal != null) srcVal.CopyTo(dstMap[dstKey]);
        }

        public void CopyTo(M srcVal, DrcMvvmObsMap<K, I, M> dstMap, M dstVal)
        {
            CopyTo(srcVal, dstVal);
        }

        /// <summary>Makes the destination map hold the same keys and values as this one.</summary>
        public override void CopyTo(DrcBaseDataWrapper destination)
        {
            DrcMvvmObsMap<K, I, M> dst = destination as DrcMvvmObsMap<K, I, M>;
            if (dst == null || dst == this) return;
            ICollection<K> keys = Keys;
            foreach (K key in dst.Keys)
                if (!keys.Contains(key)) dst.Remove(key);
            foreach (K key in keys) CopyTo(key, dst, key);
            IMvvmPartialExtInterface ext = Ext, dstExt = dst.Ext;
            if (ext != null && dstExt != null) ext.OnCopyTo(dstExt);
        }

        private List<M> Created
        {
            get { lock (m_Sync) return m_Items.Values.ToList(); }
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

        /// <summary>Removes every entry.</summary>
        public override void Clear()
        {
            foreach (K key in Keys) Remove(key);
            IMvvmPartialExtInterface ext = Ext;
            if (ext != null) ext.OnClear();
        }

        public override void ResetData()
        {
            m_DrcCollection = m_Coll;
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
            int index = 0;
            foreach (K key in Keys)
            {
                M item = Get(key, false, index++);
                if (item != null) yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override XElement ToXml(string name)
        {
            XElement e = new XElement(name);
            foreach (K key in Keys)
            {
                XElement item = Get(key, false).ToXml("Item");
                item.SetAttributeValue("Key", ToText(key));
                e.Add(item);
            }
            return e;
        }

        internal override void FromXml(XElement element, StPrecision precision)
        {
            foreach (XElement item in element.Elements("Item"))
                Get((K)FromText(typeof(K), (string)item.Attribute("Key"), precision), true).FromXml(item, precision);
        }

        int IList.Add(object value)
        {
            M item = CreateItem(AutoKeyGenType.KeyMaxValPlusOne);
            CopyTo(value as M, item);
            return item.m_ObjectInfo.Index1;
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException("DrcMvvmObsMap: the entries of a map are ordered by key; use CreateItem (key).");
        }

        void IList.Remove(object value) { Remove(value as M); }
        void IList.RemoveAt(int index) { Remove(KeyOfIndex(index)); }
        bool IList.Contains(object value) { return Contains(value as M); }

        int IList.IndexOf(object value)
        {
            K key;
            return TryGetKey(value as M, out key) ? IndexOfKey(key) : -1;
        }

        object IList.this[int index]
        {
            get { return Get(KeyOfIndex(index), false); }
            set { CopyTo(value as M, KeyOfIndex(index)); }
        }

        bool IList.IsReadOnly { get { return IsReadOnly; } }
        void IList.Clear() { Clear(); }
        int ICollection.Count { get { return Count; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return m_Sync; } }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (M item in this) array.SetValue(item, index++);
        }
    }
}
