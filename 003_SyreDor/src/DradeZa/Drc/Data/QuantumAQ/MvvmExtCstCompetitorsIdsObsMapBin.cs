/*
 * Wraps a DrcMvvmObsMap keyed by ulong so that callers see MvvmExtCstCompetitorsIds extension
 * objects instead of the underlying MvvmCstCompetitorsIds items. Each underlying item keeps its
 * extension in m_PartialExt. The lookups, enumerators and change notifications here create that
 * extension the first time it is needed, with this map as owner, and reuse it afterwards. Storage,
 * dirty state, save, commit and copy calls are mostly passed straight to Data. Collection changes
 * raised by Data come in through OnNotifyCollectionChange and are raised again with each item
 * swapped for its extension. Extra values added through AddCustomDW are kept per instance or in a
 * static keyed table, and they follow the OnSave, OnCancel, OnClear and OnCopyTo hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Implements the generic and non-generic collection interfaces over the same Data map. The
	/// explicit IList and ICollection members give index-based access by turning an index into a
	/// key through Data.KeyOfIndex.
	/// </summary>
	public sealed class MvvmExtCstCompetitorsIdsObsMapBin
	 : DradeZa.Drc.DataDirectAcces.IMvvmPartialExtInterface,  DradeZa.Drc.DataDirectAcces.IDrcEditableObject, System.Collections.Generic.ICollection< MvvmExtCstCompetitorsIds>, System.Collections.Generic.IEnumerable< MvvmExtCstCompetitorsIds>, System.Collections.IEnumerable, DradeZa.Drc.DataDirectAcces.IMvvmPartialMap<ulong, MvvmExtCstCompetitorsIds>, System.Collections.Specialized.INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged, System.Collections.IList, System.Collections.ICollection, System.IDisposable
	{
		
		/// <summary>
		/// Custom wrappers owned by this instance, in the order AddCustomDW created them. OnCopyTo
		/// pairs them by that position, so two maps must add them in the same order for a copy to
		/// line up. The list stays null until the first AddCustomDW call without a key.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW = null;
		/// <summary>
		/// Static, so wrappers added with a staticKey are shared by every instance of this class. A
		/// later call with the same key returns the first wrapper and ignores its own initial and
		/// default values. The table is created on the first keyed call.
		/// </summary>
		static System.Collections.Concurrent.ConcurrentDictionary< string, DrcBaseDataWrapper> m_SharedCustomsDW = null;
		
		/// <summary>
		/// Creates a custom value wrapper that starts at initialValue. With no staticKey the
		/// wrapper belongs to this instance only. With a key, it is looked up in the shared table
		/// and created only when absent. If the key was first registered with a different FieldT,
		/// the cast on the found entry throws InvalidCastException.
		/// </summary>
		internal DradeZa.Drc.DataDirectAcces.CustomDataWrapper<FieldT> AddCustomDW<FieldT>( FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null )
		{
			CustomDataWrapper<FieldT> c;
			if( staticKey == null ) {
				if( m_CustomsDW == null ) {
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				c = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(c);
			} else {
				if( m_SharedCustomsDW == null ) {
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary< string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper dbdw;
				if( m_SharedCustomsDW.TryGetValue( staticKey, out dbdw ) == false ) {
					c = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, c);
				} else {
					c = ( CustomDataWrapper<FieldT> )dbdw;
				}
			}
			return c;
		}
		
		/// <summary>
		/// Works like the other overload, but builds the wrapper from linkedEnumStorage instead of
		/// an initial value. The same per-instance and shared-key rules apply.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>( DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null )
		{
			CustomDataWrapper<FieldT> c;
			if( staticKey == null ) {
				if( m_CustomsDW == null ) {
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				c = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(c);
			} else {
				if( m_SharedCustomsDW == null ) {
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary< string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper dbdw;
				if( m_SharedCustomsDW.TryGetValue( staticKey, out dbdw ) == false ) {
					c = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, c);
				} else {
					c = ( CustomDataWrapper<FieldT> )dbdw;
				}
			}
			return c;
		}
		
		
		/// <summary>
		/// The wrapped map that holds the actual items and state; almost every member below
		/// forwards to it. Only the internal constructor sets it.
		/// </summary>
		public DrcMvvmObsMap< ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds > Data
		{
			get;
			private set;
		}
		
		
		public object Parent
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Returns Data as object, which lets the CopyTo overloads that take another
		/// IMvvmPartialMap reach that map's storage and hand it on through dynamic dispatch.
		/// </summary>
		object IMvvmPartialMap< ulong, MvvmExtCstCompetitorsIds>.Data
		{
			get { return Data; }
		}
		
		
		private MvvmExtCstCompetitorsIdsObsMapBin()
		{
		}
		
		internal MvvmExtCstCompetitorsIdsObsMapBin( DrcMvvmObsMap< ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds> data, object parent )
		{
			Data = data;
			Parent = parent;
		}
		
		/// <summary>
		/// The view is given this wrapper, so it sees extension objects rather than raw items.
		/// </summary>
		public DrcObsViewCol<MvvmExtCstCompetitorsIds> CreateView()
		{
			return new DrcObsViewCol<MvvmExtCstCompetitorsIds>( this );
		}

		

		/// <summary>
		/// Cache behind Values, filled from Data by OnCollectionChange. It stays null until Values
		/// is first read, and until then OnCollectionChange skips refilling it.
		/// </summary>
		private List<MvvmExtCstCompetitorsIds> m_Values = null;
		
		/// <summary>
		/// The getter reads Data[key], so a missing key is handled however Data handles it. It then
		/// returns the item's extension, creating and storing one on first access, so later reads
		/// of the same key return the same object. The setter does not store the given object; it
		/// copies that object's content into the item at key through CopyTo.
		/// </summary>
		public MvvmExtCstCompetitorsIds this[ ulong key ] 
		{
			get 
			{
				MvvmCstCompetitorsIds mvvmItem = Data[ key ];
				if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
				return mvvmItem.m_PartialExt as MvvmExtCstCompetitorsIds;
			}
		 	set
			{
				CopyTo( value, key );
			}
		}
		
		
		/// <summary>
		/// Asks Data to create the item under the given key and returns its extension, attaching
		/// one if the new item has none yet.
		/// </summary>
		public MvvmExtCstCompetitorsIds CreateItem( ulong key )
		{
			MvvmCstCompetitorsIds mvvmItem = Data.CreateItem( key );
			if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
			return mvvmItem.m_PartialExt as MvvmExtCstCompetitorsIds;
		}

		/// <summary>
		/// Same as the key overload, but Data picks the key according to keyType, which defaults to
		/// AutoKeyGen_MaxKey01.
		/// </summary>
		public MvvmExtCstCompetitorsIds CreateItem( AutoKeyGenType keyType = AutoKeyGenType.AutoKeyGen_MaxKey01 )
		{			
			MvvmCstCompetitorsIds mvvmItem = Data.CreateItem( keyType );
			if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
			return mvvmItem.m_PartialExt as MvvmExtCstCompetitorsIds;
		}
		
		/// <summary>
		/// Returns Data's found flag unchanged. The out value is null when the key is absent, and
		/// also when Data reports success with a null item, so callers should test the out value
		/// and not only the return.
		/// </summary>
		public bool TryGetValue( ulong key, out MvvmExtCstCompetitorsIds valueFoundResult )
		{
			MvvmCstCompetitorsIds candidate;
			bool result = Data.TryGetValue( key, out candidate );
			valueFoundResult = null;
			if( result && ( candidate != null ) ) {
				if( candidate.m_PartialExt == null ) candidate.m_PartialExt = new MvvmExtCstCompetitorsIds( candidate, this );
				valueFoundResult = candidate.m_PartialExt as MvvmExtCstCompetitorsIds;
			}
			return result;
		}
		
		
		/// <summary>
		/// Returns null when the key is absent instead of throwing; the indexer getter leaves that
		/// case to Data.
		/// </summary>
		public MvvmExtCstCompetitorsIds GetValue( ulong key )
		{
			MvvmExtCstCompetitorsIds valueFoundResult;
			TryGetValue( key, out valueFoundResult );
			return valueFoundResult;
		}

		/// <summary>
		/// Looks up the key of the underlying item that the extension wraps (item.Data). A null
		/// item throws NullReferenceException here.
		/// </summary>
		public bool TryGetKey( MvvmExtCstCompetitorsIds item, out ulong keyFoundResult )
		{
			return Data.TryGetKey( item.Data, out keyFoundResult );
		}
		
		public ulong GetKey( MvvmExtCstCompetitorsIds item )
		{
			return Data.GetKey( item.Data );
		}


		public ICollection< ulong > Keys
		{
			get { return Data.Keys; }
		}
		
		/// <summary>
		/// The first read allocates m_Values and fills it through OnCollectionChange; later reads
		/// reuse that list as OnCollectionChange keeps it current. Each read wraps the same list in
		/// a new ReadOnlyCollection, so a collection you hold shows later refills of m_Values.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection< MvvmExtCstCompetitorsIds > Values
		{
			get 
			{
				if( m_Values == null ) {
					m_Values = new List< MvvmExtCstCompetitorsIds>( Data.Count );
					OnCollectionChange();
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection< MvvmExtCstCompetitorsIds>( m_Values );
			}
		}

		
		/// <summary>
		/// Throws because an item without a key can't be placed in a keyed map; use CreateItem or
		/// Add(key, value).
		/// </summary>
		public void Add( MvvmExtCstCompetitorsIds item )
		{
			throw new NotImplementedException( "Add: Not valid for a MVVM map collection. Please use CreateItem (newKey) or Add (key, value)." );
		}

		/// <summary>
		/// Stores the underlying item of value, not the extension, so value must not be null.
		/// </summary>
		public void Add( ulong key, MvvmExtCstCompetitorsIds value )
		{
			Data.Add( key, value.Data );
		}

		public void Add( KeyValuePair<ulong, MvvmExtCstCompetitorsIds> item )
		{
			Data.Add( new KeyValuePair<ulong, MvvmCstCompetitorsIds>( item.Key, item.Value.Data ) );
		}
		
		public bool Contains( MvvmExtCstCompetitorsIds item )
		{
			return (item != null) && Data.Contains( item.Data );
		}
		
		/// <summary>
		/// An object of another type becomes null and yields false.
		/// </summary>
		public bool Contains( object item )
		{
			return Contains( item as MvvmExtCstCompetitorsIds );
		}
		
		public bool ContainsKey( ulong key )
		{
			return Data.ContainsKey( key );
		}
		
		/// <summary>
		/// Copies from Values, the cached list, in its order. With no items it returns before the
		/// index checks, so an empty map accepts even an out-of-range arrayIndex. Example: with 3
		/// items and array length 5, arrayIndex 2 fits because 3 &lt;= 5 - 2, while arrayIndex 3
		/// throws ArgumentException.
		/// </summary>
		public void CopyTo( MvvmExtCstCompetitorsIds[] array, int arrayIndex )
		{
			if( array == null ) {
				throw new ArgumentNullException( "array", "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: The supplied destination  array is a null reference." );
			}
			if( Values.Count == 0 ) {
				return;
			}
			else if( (arrayIndex < 0) || (arrayIndex >= array.Length) ) {
				throw new ArgumentOutOfRangeException( "array", string.Format( "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", arrayIndex, array.Length ) );
			}
			else if( (Values.Count) > (array.Length - arrayIndex) ) {
				throw new ArgumentException( string.Format( "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", arrayIndex, array.Length, Values.Count ) );
			} else {
				int dest = arrayIndex;
				foreach( MvvmExtCstCompetitorsIds item in Values ) {
					array[ dest++ ] = item;
				}
			}
		}
		
		
		/// <summary>
		/// Both lookups attach extensions to the source and destination items. Data then copies the
		/// content at srcKey into dstKey; the destination lookup goes through Data[dstKey].
		/// </summary>
		public void CopyTo( ulong srcKey, ulong dstKey )
		{
			// ensure source existence and get its value
			MvvmExtCstCompetitorsIds srcVal;
			TryGetValue( srcKey, out srcVal );
			// ensure destination existence and get its value
			MvvmExtCstCompetitorsIds dstVal = this[dstKey];
			Data.CopyTo( srcKey, dstKey );
		}
		
		
		/// <summary>
		/// The indexer setter uses this overload. It reads dstKey through the indexer first, then
		/// has Data copy the source's underlying item into that key.
		/// </summary>
		public void CopyTo( MvvmExtCstCompetitorsIds srcVal, ulong dstKey )
		{
			// ensure destination existence and get its value
			MvvmExtCstCompetitorsIds dstVal = this[dstKey];
			Data.CopyTo( srcVal.Data, dstKey );
		}

		/// <summary>
		/// Copies between two underlying items directly; no key lookup happens here.
		/// </summary>
		public void CopyTo( MvvmExtCstCompetitorsIds srcVal, MvvmExtCstCompetitorsIds dstVal )
		{
			Data.CopyTo( srcVal.Data, dstVal.Data );
		}


		/// <summary>
		/// Reads the destination through dstMap's own indexer, so dstMap attaches its own
		/// extension. It then passes dstMap.Data as dynamic, so the matching Data.CopyTo overload
		/// is chosen at run time from the destination map's actual type.
		/// </summary>
		public void CopyTo( ulong srcKey, IMvvmPartialMap<ulong, MvvmExtCstCompetitorsIds> dstMap, ulong dstKey )
		{
			// ensure source existence and get its value
			MvvmExtCstCompetitorsIds srcVal;
			TryGetValue( srcKey, out srcVal );
			// ensure destination existence and get its value
			MvvmExtCstCompetitorsIds dstVal = dstMap[dstKey];
			Data.CopyTo( srcKey, (dynamic)dstMap.Data, dstKey );
		}
		
		
		public void CopyTo( MvvmExtCstCompetitorsIds srcVal, IMvvmPartialMap<ulong, MvvmExtCstCompetitorsIds> dstMap, ulong dstKey )
		{
			// ensure destination existence and get its value
			MvvmExtCstCompetitorsIds dstVal = dstMap[dstKey];
			Data.CopyTo( srcVal.Data, (dynamic)dstMap.Data, dstKey );
		}

		
		/// <summary>
		/// No lookups happen here; both items are passed as their underlying objects.
		/// </summary>
		public void CopyTo( MvvmExtCstCompetitorsIds srcVal, IMvvmPartialMap<ulong, MvvmExtCstCompetitorsIds> dstMap, MvvmExtCstCompetitorsIds dstVal )
		{
			Data.CopyTo( srcVal.Data, (dynamic)dstMap.Data, dstVal.Data );
		}

		/// <summary>
		/// Copies the whole map into destination's storage, with the overload chosen at run time.
		/// </summary>
		public void CopyTo( IMvvmPartialMap<ulong, MvvmExtCstCompetitorsIds> destination )
		{
			Data.CopyTo( (dynamic)destination.Data );
		}

		
		/// <summary>
		/// Built from Values, so order and content follow the cached list, which the first call
		/// fills.
		/// </summary>
		public MvvmExtCstCompetitorsIds[] ToValueArray()
		{
			MvvmExtCstCompetitorsIds[] result = new MvvmExtCstCompetitorsIds[Values.Count];
			int idx = 0;
			foreach( MvvmExtCstCompetitorsIds item in Values ) {
				result[idx++] = item;
			}
			return result;
		}

		/// <summary>
		/// Each pair takes its key from the item's ObjectInfo.BinKey rather than from Keys.
		/// </summary>
		public KeyValuePair<ulong, MvvmExtCstCompetitorsIds>[] ToKeyValuePairArray()
		{
			KeyValuePair<ulong, MvvmExtCstCompetitorsIds>[] result = new KeyValuePair<ulong, MvvmExtCstCompetitorsIds>[Values.Count];
			int idx = 0;
			foreach( MvvmExtCstCompetitorsIds item in Values ) {
				result[idx++] = new KeyValuePair<ulong, MvvmExtCstCompetitorsIds>( item.Data.ObjectInfo.BinKey, item );
			}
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
		
		public bool Remove( ulong key )
		{
			return Data.Remove( key );
		}
		
		public bool Remove( MvvmExtCstCompetitorsIds item )
		{
			return Data.Remove( item.Data );
		}

		/// <summary>
		/// Forwarded to Data, which decides what happens if newKey is already in use.
		/// </summary>
		public void Move( ulong oldKey, ulong newKey )
		{
			Data.Move( oldKey, newKey );
		}

		/// <summary>
		/// Marks the start of enumeration on Data, then walks the keys by position, fetches each
		/// item with TryGetValueLocked and yields its extension. The key count is taken once, at
		/// the start, and Data.Keys must be an IList&lt;ulong&gt; for the cast to work. The finally
		/// block marks the end when enumeration finishes or the enumerator is disposed.
		/// </summary>
		public IEnumerator<MvvmExtCstCompetitorsIds> GetEnumerator()
		{
			try {
				Data.CheckParentCollection( CheckParentCmd.GetEnumerator );
				IList<ulong> dataKeys = Data.Keys as IList<ulong>;
				int keyCount = dataKeys.Count;
				for( int i = 0; i < keyCount; i++ ) {
					MvvmCstCompetitorsIds candidate = null;
					Data.TryGetValueLocked( dataKeys[i], out candidate );
					if( candidate.m_PartialExt == null ) candidate.m_PartialExt = new MvvmExtCstCompetitorsIds( candidate, this );
					yield return candidate.m_PartialExt as MvvmExtCstCompetitorsIds;
				}
			} finally {
				Data.CheckParentCollection( CheckParentCmd.GetEnumeratorEnd );
			}
		}
		
		/// <summary>
		/// Both marks are issued within this call, around creating an enumerator over the cached
		/// Values list. The items are read from that list later, as the caller advances.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			try {
				Data.CheckParentCollection( CheckParentCmd.GetEnumerator );
				return Values.GetEnumerator();
			} finally {
				Data.CheckParentCollection( CheckParentCmd.GetEnumeratorEnd );
			}
		}
		
		/// <summary>
		/// Uses the first key in Data's key order. Throws InvalidOperationException when the map is
		/// empty, as LINQ's First does.
		/// </summary>
		public MvvmExtCstCompetitorsIds First()
		{
			IList< ulong> dataKeys = Data.Keys as IList< ulong>;
			if( dataKeys.Count > 0 ) {
				return GetValue( dataKeys[ 0 ] );
			}
			throw new InvalidOperationException( "NoElements" );
		}
		
		/// <summary>
		/// Same as First, but returns null when the map is empty.
		/// </summary>
		public MvvmExtCstCompetitorsIds FirstOrDefault()
		{
			IList< ulong> dataKeys = Data.Keys as IList< ulong>;
			if( dataKeys.Count > 0 ) {
				return GetValue( dataKeys[ 0 ] );
			}
			return null;
		}
		
		public bool Any()
		{
			if( Count > 0 ) {
				return true;
			}
			return false;
		}
		


		/// <summary>
		/// Passes value to Data as given.
		/// </summary>
		int IList.Add( object value )
		{
			return ((IList)Data).Add( value );
		}
		
		void IList.Clear()
		{
			Data.Clear();
		}
		
		bool IList.Contains( object value )
		{
			return Contains( value as MvvmExtCstCompetitorsIds );
		}
		
		/// <summary>
		/// Returns -1 for anything that isn't an extension object; otherwise returns the position
		/// of its underlying item in Data.
		/// </summary>
		int IList.IndexOf( object value )
		{
			MvvmExtCstCompetitorsIds mvvmExtItem = value as MvvmExtCstCompetitorsIds;
			if( mvvmExtItem == null ) return -1;
			return ((IList)Data).IndexOf( mvvmExtItem.Data );
		}
		
		void IList.Insert( int index, object value )
		{
			((IList)Data).Insert( index, value );
		}
		
		bool IList.IsFixedSize
		{
			get { return Data.IsFixedSize; }
		}
		
		bool IList.IsReadOnly
		{
			get { return Data.IsReadOnly; }
		}
		
		void IList.Remove( object value )
		{
			MvvmExtCstCompetitorsIds mvvmExtItem = value as MvvmExtCstCompetitorsIds;
			if( mvvmExtItem == null ) return;
			((IList)Data).Remove( mvvmExtItem.Data );
		}
		
		void IList.RemoveAt( int index )
		{
			((IList)Data).RemoveAt( index );
		}
		
		/// <summary>
		/// Turns the index into a key with Data.KeyOfIndex, then uses the key-based indexer. Reads
		/// therefore get the cached extension, and writes copy content. A write whose value isn't
		/// an extension object is ignored.
		/// </summary>
		object IList.this[ int index ] 
		{
			get 
			{
				ulong key = Data.KeyOfIndex( index );
				return this[ key ];
			}
		 	set
			{
				ulong key = Data.KeyOfIndex( index );
				MvvmExtCstCompetitorsIds mvvmExtItem = value as MvvmExtCstCompetitorsIds;
				if( mvvmExtItem != null ) {
					this[ key ] = mvvmExtItem;
				}
			}
		}

		/// <summary>
		/// Same checks and order as the typed CopyTo, but writes through SetValue. The array's
		/// element type must accept extension objects, or SetValue throws InvalidCastException.
		/// </summary>
		void ICollection.CopyTo( Array array, int index )
		{
			if( array == null ) {
				throw new ArgumentNullException( "array", "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: The supplied destination  array is a null reference." );
			}
			if( Values.Count == 0 ) {
				return;
			}
			else if( (index < 0) || (index >= array.Length) ) {
				throw new ArgumentOutOfRangeException( "array", string.Format( "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: arrayIndex: {0} do not fit inside array length: {1}", index, array.Length ) );
			}
			else if( (Values.Count) > (array.Length - index) ) {
				throw new ArgumentException( string.Format( "MvvmExtCstCompetitorsIdsObsMapBin.CopyTo: No enough space inside array[{0}..{1}] to store {2} items.", index, array.Length, Values.Count ) );
			} else {
				int dest = index;
				foreach( MvvmExtCstCompetitorsIds item in Values ) {
					array.SetValue( item, dest++ );
				}
			}
		}
		
		int ICollection.Count
		{
			get { return Data.Count; }
		}
		
		/// <summary>
		/// Reports false, since no locking is done here; SyncRoot is this instance.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}
		
		object ICollection.SyncRoot
		{
			get { return this; }
		}

		/// <summary>
		/// Saves every custom wrapper, both per-instance and shared, with LocalOnly. The map's own
		/// content is saved through Save, not here. Shared wrappers are saved by every instance
		/// that calls this.
		/// </summary>
		public void OnSave()
		{
			if( m_CustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_CustomsDW ) {
					customDW.Save( DrcCommitFlags.LocalOnly );
				}
			}
			if( m_SharedCustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values ) {
					customDW.Save( DrcCommitFlags.LocalOnly );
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
		/// Cancels every custom wrapper with true; Data itself is cancelled through Cancel.
		/// </summary>
		public void OnCancel()
		{
			if( m_CustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_CustomsDW ) {
					customDW.Cancel(true);
				}
			}
			if( m_SharedCustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values ) {
					customDW.Cancel(true);
				}
			}
		}

		public void OnClear()
		{
			if( m_CustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_CustomsDW ) {
					customDW.Clear();
				}
			}
			if( m_SharedCustomsDW != null ) {
				foreach( DrcBaseDataWrapper customDW in m_SharedCustomsDW.Values ) {
					customDW.Clear();
				}
			}
		}

		/// <summary>
		/// Copies only the per-instance custom wrappers, paired by index. It does so only when dest
		/// is this same class, both lists exist and their counts are equal; otherwise nothing is
		/// copied. Shared wrappers are skipped because both sides already hold the same ones.
		/// </summary>
		public void OnCopyTo( IMvvmPartialExtInterface dest )
		{
			MvvmExtCstCompetitorsIdsObsMapBin dstExt = dest as MvvmExtCstCompetitorsIdsObsMapBin;
			if( dstExt != null && m_CustomsDW != null && dstExt.m_CustomsDW != null && m_CustomsDW.Count == dstExt.m_CustomsDW.Count ) {
				for( int i = 0; i < m_CustomsDW.Count; i++ ) {
					m_CustomsDW[i].CopyTo( dstExt.m_CustomsDW[i] );
				}
			}
		}

		public void OnRemove()
		{

		}

		public void OnDispose()
		{

		}

		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
		
		/// <summary>
		/// Does nothing when there are no subscribers. For Add, Remove, Replace and Move, it copies
		/// the item lists into new ArrayLists and swaps each underlying item for its extension,
		/// creating one when missing, so listeners only see extension objects; indexes pass through
		/// unchanged. Each item must be a MvvmCstCompetitorsIds, or the as-cast gives null and the
		/// m_PartialExt access throws.
		/// </summary>
		public void OnNotifyCollectionChange( NotifyCollectionChangedEventArgs args )
		{
			if( CollectionChanged != null ) {
				switch( args.Action ) {
					case NotifyCollectionChangedAction.Add:
						ArrayList addedItems = new ArrayList(args.NewItems);
						for( int i = 0; i < addedItems.Count; i++ ) {
							MvvmCstCompetitorsIds mvvmItem = addedItems[i] as MvvmCstCompetitorsIds;
							if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
							addedItems[i] = mvvmItem.m_PartialExt;
						}
						CollectionChanged( this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, addedItems, args.NewStartingIndex ) );
						break;
					case NotifyCollectionChangedAction.Remove:
						ArrayList removedItems = new ArrayList(args.OldItems);
						for( int i = 0; i < removedItems.Count; i++ ) {
							MvvmCstCompetitorsIds mvvmItem = removedItems[i] as MvvmCstCompetitorsIds;
							if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
							removedItems[i] = mvvmItem.m_PartialExt;
						}
						CollectionChanged( this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, removedItems, args.OldStartingIndex ) );
						break;
					case NotifyCollectionChangedAction.Replace:
						addedItems = new ArrayList(args.NewItems);
						for( int i = 0; i < addedItems.Count; i++ ) {
							MvvmCstCompetitorsIds mvvmItem = addedItems[i] as MvvmCstCompetitorsIds;
							if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
							addedItems[i] = mvvmItem.m_PartialExt;
						}
						removedItems = new ArrayList(args.OldItems);
						for( int i = 0; i < removedItems.Count; i++ ) {
							MvvmCstCompetitorsIds mvvmItem = removedItems[i] as MvvmCstCompetitorsIds;
							if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
							removedItems[i] = mvvmItem.m_PartialExt;
						}
						// Uses the new-items, old-items constructor with NewStartingIndex as the
						// single index.
						CollectionChanged( this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, addedItems, removedItems, args.NewStartingIndex ) );
						break;
					case NotifyCollectionChangedAction.Move:
						ArrayList movedItems = new ArrayList(args.NewItems );
						for( int i = 0; i < movedItems.Count; i++ ) {
							MvvmCstCompetitorsIds mvvmItem = movedItems[i] as MvvmCstCompetitorsIds;
							if( mvvmItem.m_PartialExt == null ) mvvmItem.m_PartialExt = new MvvmExtCstCompetitorsIds( mvvmItem, this );
							movedItems[i] = mvvmItem.m_PartialExt;
						}
						// Move carries one item list; passing both indexes keeps the new and old
						// positions.
						CollectionChanged( this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(args.Action, movedItems, args.NewStartingIndex, args.OldStartingIndex ) );
						break;
					case NotifyCollectionChangedAction.Reset:
						// Reset carries no items, so the original args are passed on as they are.
						CollectionChanged( this, args );
						break;
					default:
						break; // unknown change type
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		public void OnNotifyPropertyChange( System.ComponentModel.PropertyChangedEventArgs args )
		{
			if( PropertyChanged != null ) {
				PropertyChanged( this, args );
			}
		}
		
		/// <summary>
		/// Lets callers skip building PropertyChangedEventArgs when no one is listening.
		/// </summary>
		public bool NeedsNotifyPropertyChange
		{
			get 
			{
				return PropertyChanged != null;
			}
		}
		
		/// <summary>
		/// Rebuilds m_Values in full from Data.Values on every call, attaching extensions as
		/// needed. Until Values has been read once it does nothing, so a map whose Values is never
		/// read pays no cost.
		/// </summary>
		public void OnCollectionChange()
		{
			if( m_Values != null ) {
				var srcCollection = Data.Values;
				m_Values.Clear();
				foreach( MvvmCstCompetitorsIds item in srcCollection ) {
					if( item.m_PartialExt == null ) item.m_PartialExt = new MvvmExtCstCompetitorsIds( item, this );
					m_Values.Add( item.m_PartialExt as MvvmExtCstCompetitorsIds );
				}
			}
		}

		/// <summary>
		/// Attaches an extension to the item just created under objectInfo.BinKey, so it exists
		/// before any lookup through this map.
		/// </summary>
		public void OnCreateItem( IMvvmObjectInfo objectInfo )
		{
			MvvmCstCompetitorsIds newItem = Data[objectInfo.BinKey];
			if( newItem.m_PartialExt == null ) newItem.m_PartialExt = new MvvmExtCstCompetitorsIds( newItem, this );
		}

		public int ExtVersion { get { return 5; } }

		public void Cancel( bool useLocalValue = true )
		{
			Data.Cancel( useLocalValue );
		}

		/// <summary>
		/// The dirty, notification, validation and read-only flags below all live on Data, so
		/// setting them here changes Data directly.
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

		public string MemberName
		{
			get
			{
				return Data.MemberName;
			}
		}

		public bool IsLocal
		{
			get
			{
				return Data.IsLocal;
			}
		}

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


		public void Parse( string s, StPrecision stTimePrecision = StPrecision.Precision1s )
		{
			Data.Parse( s, stTimePrecision );
		}

		public void Save( DrcCommitFlags autoCommit = DrcCommitFlags.AutoCommitAccepted )
		{
			Data.Save( autoCommit );
		}

		public void SaveAsXml( string csFullPath )
		{
			Data.SaveAsXml( csFullPath );
		}

		public void Commit( DrcCommitFlags flags =  DrcCommitFlags.SendToDrc )
		{
			Data.Commit( flags );
		}

		public void SetDrcDataMode( DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null )
		{
			Data.SetDrcDataMode( dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit );
		}

		public string ToString( string format, IFormatProvider formatProvider )
		{
			return Data.ToString( format, formatProvider );
		}

		public bool TryParse( string s, StPrecision stTimePrecision = StPrecision.Precision1s )
		{
			return Data.TryParse( s, stTimePrecision );
		}

		/// <summary>
		/// Typed overload that needs no dynamic dispatch, because the destination's Data type is
		/// known.
		/// </summary>
		public void CopyTo( MvvmExtCstCompetitorsIdsObsMapBin destination )
		{
			Data.CopyTo( destination.Data );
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

		/// <summary>
		/// Disposes Data; the custom wrappers and event subscribers are left untouched.
		/// </summary>
		public void Dispose()
		{
			Data.Dispose();
		}

	}


}
