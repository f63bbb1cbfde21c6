/*
 * Wraps a DRC map of MvvmCstCompetitor items, keyed by ulong, as a collection of
 * MvvmExtCstCompetitor objects that views and bindings can use. Each inner item holds its wrapper
 * in m_PartialExt, which every lookup, enumeration and notification path creates on first need, so
 * an item keeps the same wrapper from then on. Storage, keys, locking and persistence calls go to
 * the inner Data map; this class translates items in both directions and forwards
 * collection-change events with the inner items replaced by their wrappers. It also keeps
 * per-instance and process-wide custom data wrappers that take part in the save, cancel, clear and
 * copy hooks.
 */
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Concurrent;

namespace DradeZa.Drc.Data.QuantumAQ
{
  /*
    * This class is a MVVM wrapper around a DRC collection. 
    * This is the MVVM level 2 version where the collection view is a simple list of Business Object instances.
    * The collection does not need to be designed for MVVM view so it can be any type of collection.
    */
  public sealed class MvvmExtCstCompetitorObsMapBin : IMvvmPartialExtInterface, IDrcEditableObject, ICollection<MvvmExtCstCompetitor>, IMvvmPartialMap<ulong, MvvmExtCstCompetitor>, INotifyCollectionChanged, INotifyPropertyChanged, IList, IDisposable
  {
    /// <summary>
    /// Custom data wrappers owned by this instance, created on first use by AddCustomDW when no
    /// static key is given; their list order is what OnCopyTo relies on to pair them with another
    /// instance's wrappers.
    /// </summary>
    private List<DrcBaseDataWrapper> m_CustomsDW;
    /// <summary>
    /// Custom data wrappers shared by every instance of this class, keyed by the caller's static
    /// key; the same key always returns the same wrapper object.
    /// </summary>
    private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
    /// <summary>
    /// With no staticKey, a new wrapper is made and kept in this instance's list. With a staticKey,
    /// the shared dictionary is searched first and an existing wrapper is returned unchanged, so
    /// initialValue and defaultValue only matter on the first call for that key.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      if (staticKey == null)
      {
        if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
        var result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
        m_CustomsDW.Add(result);
        return result;
      }
      var staticResult = default(CustomDataWrapper<FieldT>);
      if (m_SharedCustomsDW == null) m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
      DrcBaseDataWrapper baseResult;
      if (!m_SharedCustomsDW.TryGetValue(staticKey, out baseResult)) 
      { 
        staticResult = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
        m_SharedCustomsDW.TryAdd(staticKey, staticResult); 
      }
      else{ staticResult = (CustomDataWrapper<FieldT>) baseResult; }
      return staticResult;
    }
    /// <summary>
    /// Same lookup-or-create rules as the overload above, but the new wrapper is built around
    /// linkedEnumStorage instead of an initial value.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      if (staticKey == null)
      {
        if (m_CustomsDW == null) m_CustomsDW = new List<DrcBaseDataWrapper>();
        var result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
        m_CustomsDW.Add(result);
        return result;
      }
      var staticResult = default(CustomDataWrapper<FieldT>);
      if (m_SharedCustomsDW == null) m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
      DrcBaseDataWrapper baseResult;
      if (!m_SharedCustomsDW.TryGetValue(staticKey, out baseResult))
      { 
        staticResult = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
        m_SharedCustomsDW.TryAdd(staticKey, staticResult); 
      }
      else{ staticResult = (CustomDataWrapper<FieldT>) baseResult; }
      return staticResult;
    }

    // The drc data wrapper around the DRC instance managing the DRC map view.
    public DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor> Data { get; private set; }

    /// <summary>
    /// Explicit interface member returning the typed map as dynamic, so code holding only the
    /// interface can still reach the inner map in the CopyTo overloads.
    /// </summary>
    dynamic IMvvmPartialMap<ulong, MvvmExtCstCompetitor>.Data
    {
      get { return Data; }
    }

    // Building a MVVM object requires a parent reference. There is no parent in a BI list.
    private MvvmExtCstCompetitorObsMapBin() { }
    /// <summary>
    /// Parent is kept only for the Parent property; all data access goes through the supplied map.
    /// </summary>
    internal MvvmExtCstCompetitorObsMapBin(DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor> data, object parent)
    {
      Data = data;
      Parent = parent;
    }
    // Create a MVVM collection view.
    public DrcObsViewCol<MvvmExtCstCompetitor> CreateView()
    {
      // The view is built over this wrapper, so it sees MvvmExtCstCompetitor items rather than the
      // inner items.
      return new DrcObsViewCol<MvvmExtCstCompetitor>(this);
    }

    // IMvvmMap map storage.

    // This is a short-hand method to get/set items in the collection.
    public MvvmExtCstCompetitor this[ulong key]
    {
      get
      {
        // Lookup goes to the inner map; the wrapper is attached to the found item on first access
        // and reused afterwards.
        var result = Data[key];
        if (result.m_PartialExt == null) { result.m_PartialExt = new MvvmExtCstCompetitor(result, this); }
        return result.m_PartialExt as MvvmExtCstCompetitor;
      }
      // Assignment copies the value's data into the item at key through CopyTo instead of
      // replacing the stored object, so existing references to that item stay valid.
      set { CopyTo(value, key); return; }
    }

    // This is a short-cut to create a new empty item with a given specific key.
    public MvvmExtCstCompetitor CreateItem(ulong key)
    {
      // The inner map creates the item; the wrapper is attached right away so callers get an
      // MvvmExtCstCompetitor.
      var dataItem = Data.CreateItem(key);
      if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompetitor(dataItem, this); }
      return dataItem.m_PartialExt as MvvmExtCstCompetitor;
    }

    // This is a short-cut to create a new empty item with an automatic key value.
    public MvvmExtCstCompetitor CreateItem(AutoKeyGenType keyType = AutoKeyGenType.BestFit)
    {
      // The key comes from the inner map's automatic key generation, chosen by keyType.
      var dataItem = Data.CreateItem(keyType);
      if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompetitor(dataItem, this); }
      return dataItem.m_PartialExt as MvvmExtCstCompetitor;
    }

    public bool TryGetValue(ulong key, out MvvmExtCstCompetitor valueFoundResult)
    {
      MvvmCstCompetitor result;
      bool found = Data.TryGetValue(key, out result);
      // Cleared first so a miss, or a key mapped to a null item, yields null while the returned
      // flag still reflects the inner lookup.
      valueFoundResult = null;
      if (found && result != null)
      {
        if (result.m_PartialExt == null) { result.m_PartialExt = new MvvmExtCstCompetitor(result, this); }
        valueFoundResult = result.m_PartialExt as MvvmExtCstCompetitor;
      }
      return found;
    }
    /// <summary>
    /// Returns null for a missing key instead of throwing, because the TryGetValue result is not
    /// checked.
    /// </summary>
    public MvvmExtCstCompetitor GetValue(ulong key)
    {
      MvvmExtCstCompetitor result;
      TryGetValue(key, out result);
      return result;
    }
    public bool TryGetKey(MvvmExtCstCompetitor item, out ulong keyFoundResult)
    {
      // Keys are looked up by the wrapped inner item, so the wrapper itself need not be stored
      // anywhere.
      return Data.TryGetKey(item.Data, out keyFoundResult);
    }
    public ulong GetKey(MvvmExtCstCompetitor item)
    {
      return Data.GetKey(item.Data);
    }
    public ICollection<ulong> Keys
    {
      get { return Data.Keys; }
    }
    /// <summary>
    /// Cached list of wrappers built on the first read of Values; OnCollectionChange refills it
    /// from the inner map whenever it exists.
    /// </summary>
    private List<MvvmExtCstCompetitor> m_Values;
    public System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstCompetitor> Values
    {
      get
      {
        // On first access the list is created empty and filled by OnCollectionChange; later reads
        // return the cached list, kept current only through OnCollectionChange calls.
        if (m_Values == null)
        {
          m_Values = new List<MvvmExtCstCompetitor>(Data.Count);
          OnCollectionChange();
        }
        // Each read returns a fresh read-only view over the same cached list.
        return new System.Collections.ObjectModel.ReadOnlyCollection<MvvmExtCstCompetitor>(m_Values);
      }
    }

    // This is a short-hand method to add new items in the collection.
    public void Add(MvvmExtCstCompetitor item)
    {
      // A map entry needs a key, so plain Add is refused; keyed Add or CreateItem must be used.
      throw new NotImplementedException("Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value).");
    }
    /// <summary>
    /// The wrapper's inner item is what gets stored; the wrapper is reattached when read back.
    /// </summary>
    public void Add(ulong key, MvvmExtCstCompetitor value) { Data.Add(key, value.Data); }
    public void Add(KeyValuePair<ulong, MvvmExtCstCompetitor> item) 
    { 
      Data.Add(new KeyValuePair<ulong, MvvmCstCompetitor>(item.Key, item.Value.Data)); 
      return; 
    }
    public bool Contains(MvvmExtCstCompetitor item)
    {
      if (item == null) return false;
      return Data.Contains(item.Data);
    }
    /// <summary>
    /// Non-MvvmExtCstCompetitor objects become null and so return false.
    /// </summary>
    public bool Contains(object item)
    {
      return Contains(item as MvvmExtCstCompetitor);
    }
    public bool ContainsKey(ulong key)
    {
      return Data.ContainsKey(key);
    }
    public void CopyTo(MvvmExtCstCompetitor[] array, int arrayIndex)
    {
      if (array == null) throw new ArgumentNullException("array", "MvvmExtCstCompetitorObsMapBin.CopyTo: The supplied destination  array is a null reference.");
      // An empty collection returns here, before the index checks, so any arrayIndex is accepted
      // when there is nothing to copy.
      if (Values.Count == 0) return;
      if ((arrayIndex < 0) || (arrayIndex >= array.Length))
        throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompetitorObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length));
      // Example: array length 5, arrayIndex 3 and 3 values gives 3 > 2, so ArgumentException is
      // thrown before anything is written.
      if ((Values.Count) > (array.Length - arrayIndex))
        throw new ArgumentException(string.Format("MvvmExtCstCompetitorObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count));
      int i = arrayIndex;
      foreach (var item in Values) { array[i++] = item; }
    }

    // Copying items from one another.
    public void CopyTo(ulong srcKey, ulong dstKey)
    {
      MvvmExtCstCompetitor srcItem;
      TryGetValue(srcKey, out srcItem);
      // Reading this[dstKey] makes sure the destination item has its wrapper attached before the
      // inner copy runs.
      var dstItem = this[dstKey];
      Data.CopyTo(srcKey, dstKey); 
    }
    public void CopyTo(MvvmExtCstCompetitor srcVal, ulong dstKey)
    {
      var dstItem = this[dstKey];
      Data.CopyTo(srcVal.Data, dstKey);
    }
    public void CopyTo(MvvmExtCstCompetitor srcVal, MvvmExtCstCompetitor dstVal)
    {
      Data.CopyTo(srcVal.Data, dstVal.Data);
    }
    public void CopyTo(ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstCompetitor> dstMap, ulong dstKey)
    {
      MvvmExtCstCompetitor srcItem;
      TryGetValue(srcKey, out srcItem);
      // The destination map's indexer is read first so its item has a wrapper before the inner
      // copy.
      var dstItem = dstMap[dstKey];
      Data.CopyTo(srcKey, dstMap.Data, dstKey);
    }
    public void CopyTo(MvvmExtCstCompetitor srcVal, IMvvmPartialMap<ulong, MvvmExtCstCompetitor> dstMap, ulong dstKey)
    {
      var dstItem = dstMap[dstKey];
      Data.CopyTo(srcVal.Data, dstMap.Data, dstKey);
    }
    public void CopyTo(MvvmExtCstCompetitor srcVal, IMvvmPartialMap<ulong, MvvmExtCstCompetitor> dstMap, MvvmExtCstCompetitor dstVal)
    {
      Data.CopyTo(srcVal.Data, dstMap.Data, dstVal.Data);
    }
    /// <summary>
    /// Whole-map copy done by the inner maps, with the destination's inner map reached through the
    /// dynamic Data member.
    /// </summary>
    public void CopyTo(IMvvmPartialMap<ulong, MvvmExtCstCompetitor> destination)
    {
      Data.CopyTo(destination.Data);
    }

    public MvvmExtCstCompetitor[] ToValueArray()
    {
      // Array size is taken from the cached Values list, which also builds that list on first use.
      var result = new MvvmExtCstCompetitor[Values.Count];
      int i = 0;
      foreach (var item in Values) { result[i++] = item; }
      return result;
    }
    public KeyValuePair<ulong, MvvmExtCstCompetitor>[] ToKeyValuePairArray()
    {
      var result = new KeyValuePair<ulong, MvvmExtCstCompetitor>[Values.Count];
      int i = 0;
      // Each key is read from the item's ObjectInfo.BinKey rather than from the inner map's key
      // list.
      foreach (var item in Values) { result[i++] = new KeyValuePair<ulong, MvvmExtCstCompetitor>(item.Data.ObjectInfo.BinKey, item); }
      return result;
    }

    public int Count
    {
      get { return Data.Count; }
    }
    public bool IsFixedSize
    {
      get { return Data.IsFixedSize; }
    }

    // This is a short-hand method to remove items from the collection.
    public bool Remove(ulong key) { return Data.Remove(key); }
    /// <summary>
    /// Removal is by the wrapped inner item, so it finds the entry only if that item is stored in
    /// this map.
    /// </summary>
    public bool Remove(MvvmExtCstCompetitor item) { return Data.Remove(item.Data); }

    // This is a short-hand method to change the key of an item in the collection.
    public void Move(ulong oldKey, ulong newKey)
    {
      // The item keeps its data and wrapper and only moves to newKey; the inner map handles the
      // rest.
      Data.Move(oldKey, newKey);
    }

    // Enumerating the collection works by enumerating the keys then returning
    // the business object from the collection/dictionary.
    public IEnumerator<MvvmExtCstCompetitor> GetEnumerator()
    {
      MvvmCstCompetitor value = null;
      try
      {
        // A read lock on the parent collection is taken here and held across every yield, and the
        // finally block releases it when enumeration ends or the enumerator is disposed.
        Data.CheckParentCollection(CheckParentCmd.WantRead);
        // Keys are read once through the IList view, and the count is fixed before the loop
        // starts.
        var keys = Data.Keys as IList<ulong>;
        int count = keys.Count;
        for (int i = 0; i < count; i++)
        {
          // The locked lookup is used because the read lock is already held by this enumerator.
          Data.TryGetValueLocked(keys[i], out value);
          if (value.m_PartialExt == null) { value.m_PartialExt = new MvvmExtCstCompetitor(value, this); }
          yield return value.m_PartialExt as MvvmExtCstCompetitor;
        }
      }
      finally
      {
        Data.CheckParentCollection(CheckParentCmd.ReleaseRead);
      }
    }

    // This is the classic way to do an enumeration.
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
      // Returns an enumerator over the cached Values list, taking and releasing the read lock
      // around building it.
      try
      {
        Data.CheckParentCollection(CheckParentCmd.WantRead);
        return Values.GetEnumerator();
      }
      finally
      {
        Data.CheckParentCollection(CheckParentCmd.ReleaseRead);
      }
    }

    public MvvmExtCstCompetitor First()
    {
      // First follows the inner map's key order; an empty map throws InvalidOperationException, as
      // LINQ's First does.
      var keys = Data.Keys as IList<ulong>;
      if (keys.Count > 0) { return GetValue(keys[0]); }
      throw new InvalidOperationException("NoElements");
    }

    public MvvmExtCstCompetitor FirstOrDefault()
    {
      var keys = Data.Keys as IList<ulong>;
      if (keys.Count > 0) { return GetValue(keys[0]); }
      return null;
    }

    public bool Any()
    {
      if (Count > 0) { return true; }
      return false;
    }

    /// <summary>
    /// The object is passed to the inner map as given, without being unwrapped from an
    /// MvvmExtCstCompetitor.
    /// </summary>
    int IList.Add(object value) { return ((IList)Data).Add(value); }
    void IList.Clear() { Data.Clear(); }
    bool IList.Contains(object value) { return Contains(value as MvvmExtCstCompetitor); }
    int IList.IndexOf(object value) 
    { 
      var lValue = value as MvvmExtCstCompetitor;
      if (lValue == null) return -1;
      // The index is looked up by the inner item, so the result matches the index the inner map
      // reports.
      return ((IList)Data).IndexOf(lValue.Data); 
    }
    void IList.Insert(int index, object value) { ((IList)Data).Insert(index, value); }
    bool IList.IsFixedSize { get { return Data.IsFixedSize; } }
    bool IList.IsReadOnly { get { return Data.IsReadOnly; } }
    void IList.Remove(object value) 
    {
      MvvmExtCstCompetitor lValue = value as MvvmExtCstCompetitor;
      if (lValue == null) return; 
      ((IList)Data).Remove(lValue.Data); 
    }
    void IList.RemoveAt(int index) { ((IList)Data).RemoveAt(index); }
    object IList.this[int index] 
    { 
      // Index-based access maps the position to a key through KeyOfIndex and then uses the keyed
      // indexer, so a wrapper is attached on read.
      get { ulong key = Data.KeyOfIndex(index); return this[key]; }
      // Values that are not MvvmExtCstCompetitor are ignored; others are copied into the item at
      // that position.
      set { ulong key = Data.KeyOfIndex(index); var lValue = value as MvvmExtCstCompetitor; if (lValue != null) this[key] = lValue; }
    }

    /// <summary>
    /// Same checks and order as the typed CopyTo; SetValue is used because the target array's
    /// element type is not known here.
    /// </summary>
    void ICollection.CopyTo(Array array, int index)
    {
      if (array == null) throw new ArgumentNullException("array", "MvvmExtCstCompetitorObsMapBin.CopyTo: The supplied destination  array is a null reference.");
      if (Values.Count == 0) return;
      if ((index < 0) || (index >= array.Length))
        throw new ArgumentOutOfRangeException("array", string.Format("MvvmExtCstCompetitorObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length));
      if ((Values.Count) > (array.Length - index))
        throw new ArgumentException(string.Format("MvvmExtCstCompetitorObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count));
      int i = index;
      foreach (var item in Values) { array.SetValue(item, i++); }
    }
    int ICollection.Count { get { return Data.Count; } }
    bool ICollection.IsSynchronized { get { return false; } }
    /// <summary>
    /// The wrapper itself is the sync root.
    /// </summary>
    object ICollection.SyncRoot { get { return this; } }

    /// <summary>
    /// Saves every custom wrapper, the per-instance ones and then the shared ones, so shared
    /// wrappers are saved by each instance that runs this hook.
    /// </summary>
    public void OnSave()
    {
      if (m_CustomsDW != null)
      {
        foreach (var item in m_CustomsDW) { item.Save(DrcCommitFlags.CheckDrcSaveMode); }
      }
      if (m_SharedCustomsDW != null)
      {
        foreach (var item in m_SharedCustomsDW.Values) { item.Save(DrcCommitFlags.CheckDrcSaveMode); }
      }
    }
    public void OnSaved() { }
    public void OnCommit() { }
    /// <summary>
    /// Cancels pending changes in both custom wrapper sets, in the same order as OnSave.
    /// </summary>
    public void OnCancel()
    {
      if (m_CustomsDW != null)
      {
        foreach (var item in m_CustomsDW) { item.Cancel(); }
      }
      if (m_SharedCustomsDW != null)
      {
        foreach (var item in m_SharedCustomsDW.Values) { item.Cancel(); }
      }
    }
    /// <summary>
    /// Clears both custom wrapper sets; the shared ones are cleared for every instance that uses
    /// them.
    /// </summary>
    public void OnClear()
    {
      if (m_CustomsDW != null)
      {
        foreach (var item in m_CustomsDW) { item.Clear(); }
      }
      if (m_SharedCustomsDW != null)
      {
        foreach (var item in m_SharedCustomsDW.Values) { item.Clear(); }
      }
    }
    /// <summary>
    /// Only per-instance custom wrappers are copied, paired by list position, and only when the
    /// destination is the same class and both lists have the same count; shared wrappers are the
    /// same objects on both sides and are not copied.
    /// </summary>
    public void OnCopyTo(IMvvmPartialExtInterface dest)
    {
      var destPartialExt = dest as MvvmExtCstCompetitorObsMapBin;
      if (destPartialExt != null)
      {
        if (m_CustomsDW != null && destPartialExt.m_CustomsDW != null && m_CustomsDW.Count == destPartialExt.m_CustomsDW.Count)
        {
          for (var i = 0; i < m_CustomsDW.Count; i++)
          {
            m_CustomsDW[i].CopyTo(destPartialExt.m_CustomsDW[i]);
          }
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
    /// Raised with MvvmExtCstCompetitor items in place of the inner items, so listeners never see
    /// MvvmCstCompetitor objects.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;
    public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
    {
      // With no subscribers, the translation work is skipped.
      if (CollectionChanged == null) return;
      switch (args.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Items are copied into a new ArrayList so the original event arguments stay untouched
          // while each entry is replaced by its wrapper.
          var newItems = new ArrayList(args.NewItems);
          for (int i = 0; i < newItems.Count; i++)
          {
            var srcObj = newItems[i] as MvvmCstCompetitor;
            if (srcObj.m_PartialExt == null) { srcObj.m_PartialExt = new MvvmExtCstCompetitor(srcObj, this); }
            newItems[i] = srcObj.m_PartialExt;
          }
          CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex));
          break;
        case NotifyCollectionChangedAction.Remove:
          var oldItems = new ArrayList(args.OldItems);
          for (int i = 0; i < oldItems.Count; i++)
          {
            var srcObj = oldItems[i] as MvvmCstCompetitor;
            if (srcObj.m_PartialExt == null) { srcObj.m_PartialExt = new MvvmExtCstCompetitor(srcObj, this); }
            oldItems[i] = srcObj.m_PartialExt;
          }
          CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, oldItems, args.OldStartingIndex));
          break;
        case NotifyCollectionChangedAction.Replace:
          newItems = new ArrayList(args.NewItems);
          for (int i = 0; i < newItems.Count; i++)
          {
            var srcObj = newItems[i] as MvvmCstCompetitor;
            if (srcObj.m_PartialExt == null) { srcObj.m_PartialExt = new MvvmExtCstCompetitor(srcObj, this); }
            newItems[i] = srcObj.m_PartialExt;
          }
          oldItems = new ArrayList(args.OldItems);
          for (int i = 0; i < oldItems.Count; i++)
          {
            var srcObj = oldItems[i] as MvvmCstCompetitor;
            if (srcObj.m_PartialExt == null) { srcObj.m_PartialExt = new MvvmExtCstCompetitor(srcObj, this); }
            oldItems[i] = srcObj.m_PartialExt;
          }
          // Replace carries the new and old wrapped items and the new starting index.
          CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, oldItems, args.NewStartingIndex));
          break;
        case NotifyCollectionChangedAction.Move:
          newItems = new ArrayList(args.NewItems);
          for (int i = 0; i < newItems.Count; i++)
          {
            var srcObj = newItems[i] as MvvmCstCompetitor;
            if (srcObj.m_PartialExt == null) { srcObj.m_PartialExt = new MvvmExtCstCompetitor(srcObj, this); }
            newItems[i] = srcObj.m_PartialExt;
          }
          // Move passes both the new and the old starting index so listeners can move the items.
          CollectionChanged(this, new NotifyCollectionChangedEventArgs(args.Action, newItems, args.NewStartingIndex, args.OldStartingIndex));
          break;
        case NotifyCollectionChangedAction.Reset:
          // Reset carries no items, so the original arguments are forwarded as they are.
          CollectionChanged(this, args);
          break;
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
    {
      if (PropertyChanged != null) { PropertyChanged(this, args); }
    }
    /// <summary>
    /// Lets callers skip building property-change arguments when no one listens.
    /// </summary>
    public bool NeedsNotifyPropertyChange
    {
      get { return PropertyChanged != null; }
    }


    /// <summary>
    /// Rebuilds the cached Values list from the inner map's values, attaching wrappers as needed;
    /// it does nothing until Values has been read once.
    /// </summary>
    public void OnCollectionChange()
    {
      if (m_Values != null)
      {
        var keyValues = Data.Values;
        m_Values.Clear();
        foreach (var dataItem in keyValues)
        {
          if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompetitor(dataItem, this); }
          m_Values.Add(dataItem.m_PartialExt as MvvmExtCstCompetitor);
        }
      }
    }
    /// <summary>
    /// Attaches the wrapper to a newly created inner item, found by its BinKey.
    /// </summary>
    public void OnCreateItem(IMvvmObjectInfo objectInfo)
    {
      var dataItem = Data[objectInfo.BinKey];
      if (dataItem.m_PartialExt == null) { dataItem.m_PartialExt = new MvvmExtCstCompetitor(dataItem, this); }
    }
    /// <summary>
    /// Fixed extension version reported to callers.
    /// </summary>
    public int ExtVersion { get { return 5; } }
    /// <summary>
    /// Cancels pending changes in the inner map; the custom wrappers are handled separately in
    /// OnCancel.
    /// </summary>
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
    public string MemberName
    {
      get { return Data.MemberName; }
    }
    public bool IsLocal
    {
      get { return Data.IsLocal; }
    }
    public bool IsMvvmNotificationActive 
    {
      get { return Data.IsMvvmNotificationActive; }
      set { Data.IsMvvmNotificationActive = value; }    
    }
    public bool IsNotValidIfMaxVal
    {
      get { return Data.IsNotValidIfMaxVal; }
      set { Data.IsNotValidIfMaxVal = value; }    
    }
    public bool IsNotValidIfMinVal
    {
      get { return Data.IsNotValidIfMinVal; }
      set { Data.IsNotValidIfMinVal = value; }    
    }
    public bool IsReadOnly
    {
      get { return Data.IsReadOnly; }
      set { Data.IsReadOnly = value; }    
    }
    public void Parse(string s, StPrecision stTimePrecision = StPrecision.DeciSec)
    {
        Data.Parse(s, stTimePrecision);
    }
    public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommit)
    {
        Data.Save(autoCommit);
    }
    public void SaveAsXml(string csFullPath)
    {
        Data.SaveAsXml(csFullPath);
    }
    public void Commit(DrcCommitFlags flags = DrcCommitFlags.MoveToDefaultValueIfMax)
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
    public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.DeciSec)
    {
        return Data.TryParse(s, stTimePrecision);
    }
    /// <summary>
    /// Typed copy to another instance of this class, done wholly by the inner maps.
    /// </summary>
    public void CopyTo(MvvmExtCstCompetitorObsMapBin destination)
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
    public ADrcContext DataContext 
    {
      get { return Data.DataContext; }
      set { Data.DataContext = value; }
    }
    public object Parent { get; private set; }
    /// <summary>
    /// Disposes the inner map only; the custom wrappers are not disposed here.
    /// </summary>
    public void Dispose()
    {
      Data.Dispose();
    }
  };
}
