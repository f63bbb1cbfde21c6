/*
 * Wraps a MvvmCstString record with a single str field, and passes its save, parse, commit and
 * notification members through to Data. It has the same custom-wrapper store as the competitor
 * wrapper. AddCustomDW either appends a per-object wrapper to a list or returns a keyed wrapper
 * from a static dictionary shared by all instances of this class. OnSave, OnCancel and OnClear
 * walk both collections. Unlike the competitor wrapper, it has no extra hook steps and builds no
 * wrappers of its own.
 */
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
namespace DradeZa.Drc.Data.QuantumAQ
{
	public sealed class MvvmExtCstString : IMvvmPartialExtInterface
	{
		public MvvmCstString Data { get; private set; }
		public event PropertyChangedEventHandler PropertyChanged;
		public object Parent { get; private set; }

		#region CustomDataWrapper management

		/// <summary>
		/// Per-object wrappers in creation order. It is null until the first call to AddCustomDW
		/// without a key, and OnCopyTo pairs its entries by index.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		// Shared key means that we disable type checking.
		// You should use the same type for same key.
		// Please note that this list of key is never cleared for the time being.
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		/// <summary>
		/// A non-null staticKey returns the stored wrapper for that key, creating it only on the
		/// first call; initialValue and defaultValue then matter only for that first call. If a key
		/// is reused with a different FieldT, the cast throws InvalidCastException. A null key
		/// always creates a new wrapper and appends it to m_CustomsDW.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(
			FieldT initialValue = default(FieldT),
			FieldT defaultValue = default(FieldT),
			string staticKey = null)
		{
			CustomDataWrapper<FieldT> result;

			// Single instance for all
			if (staticKey != null)
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper existingResult;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out existingResult))
				{
					result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, result);
				}
				else
				{
					result = (CustomDataWrapper<FieldT>)existingResult;
				}
				return result;
			}

			// Unique instance
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DrcBaseDataWrapper>();
			}

			result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
			m_CustomsDW.Add(result);

			return result;
		}

		/// <summary>
		/// Same rules as the overload above, except that a new wrapper is built from
		/// linkedEnumStorage plus defaultValue.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(
			DrcBaseDataWrapper linkedEnumStorage,
			FieldT defaultValue = default(FieldT),
			string staticKey = null)
		{
			CustomDataWrapper<FieldT> result;

			// Single instance for all
			if (staticKey != null)
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}

				DrcBaseDataWrapper existingResult;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out existingResult))
				{
					result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, result);
				}
				else
				{
					result = (CustomDataWrapper<FieldT>)existingResult;
				}
				return result;
			}

			// Unique instance
			if (m_CustomsDW == null)
			{
				m_CustomsDW = new List<DrcBaseDataWrapper>();
			}

			result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
			m_CustomsDW.Add(result);

			return result;
		}

		#endregion

		/// <summary>
		/// Private, so instances come only from the internal constructor with a record.
		/// </summary>
		private MvvmExtCstString()
		{
		}

		/// <summary>
		/// Builds no wrappers, so m_CustomsDW stays null until AddCustomDW is called without a key.
		/// </summary>
		internal MvvmExtCstString(MvvmCstString data, object parent)
		{
			this.Data = data;
			this.Parent = parent;
		}

		public DrcSimpleDataWrapper<string> str
		{
			get
			{
				return this.Data.str;
			}
		}

		#region  IMvvmPartialExtInterface Members

		/// <summary>
		/// Saves each per-object wrapper, then each shared keyed wrapper, with the Stastics flag.
		/// With both collections null, nothing happens.
		/// </summary>
		public void OnSave()
		{
			if (this.m_CustomsDW != null)
			{
				foreach (var dw in m_CustomsDW)
				{
					dw.Save(DrcCommitFlags.Stastics);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var dw in m_SharedCustomsDW.Values)
				{
					dw.Save(DrcCommitFlags.Stastics);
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
		/// Cancels the per-object wrappers and then the shared keyed ones; the record itself is
		/// cancelled only through Cancel(bool).
		/// </summary>
		public void OnCancel()
		{
			if (this.m_CustomsDW != null)
			{
				foreach (var dw in m_CustomsDW)
				{
					dw.Cancel();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var dw in m_SharedCustomsDW.Values)
				{
					dw.Cancel();
				}
			}
		}

		/// <summary>
		/// Clearing also empties the shared keyed wrappers, which every other instance of this
		/// class sees as well.
		/// </summary>
		public void OnClear()
		{
			if (this.m_CustomsDW != null)
			{
				foreach (var dw in m_CustomsDW)
				{
					dw.Clear();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var dw in m_SharedCustomsDW.Values)
				{
					dw.Clear();
				}
			}
		}

		/// <summary>
		/// Copies per-object wrappers index by index, only when dest is this type and both lists
		/// exist with the same count. Keyed wrappers need no copy, since both sides hold the same
		/// objects.
		/// </summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var destination = dest as MvvmExtCstString;
			if (destination != null)
			{
				if (this.m_CustomsDW != null
					&& destination.m_CustomsDW != null
					&& this.m_CustomsDW.Count == destination.m_CustomsDW.Count)
				{
					for (int i = 0; i < m_CustomsDW.Count; i++)
					{
						this.m_CustomsDW[i].CopyTo(destination.m_CustomsDW[i]);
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

		#endregion

		#region IDrcMvvmObject Members

		/// <summary>
		/// Raises PropertyChanged with this wrapper as sender, if any handler is subscribed.
		/// </summary>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, args);
		}

		/// <summary>
		/// Lets callers skip building event arguments when no handler is subscribed.
		/// </summary>
		public Boolean NeedsNotifyPropertyChange
		{
			get
			{
				return (this.PropertyChanged != null);
			}
		}

		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
		}

		public void OnCollectionChange()
		{
		}

		public IMvvmObjectInfo ObjectInfo
		{
			get
			{
				return Data.ObjectInfo;
			}
		}
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
		}
		public int ExtVersion
		{
			get
			{
				return 5;
			}
		}
		#endregion

		/// <summary>
		/// The members below reach Data only; none of them touch the custom wrappers.
		/// </summary>
		public void Cancel(bool useLocalValue = true)
		{
			this.Data.Cancel(useLocalValue);
		}
		public bool IsDirty
		{
			get
			{
				return this.Data.IsDirty;
			}
			set
			{
				this.Data.IsDirty = value;
			}
		}
		public bool IsDrcNotificationActive
		{
			get
			{
				return this.Data.IsDrcNotificationActive;
			}
			set
			{
				this.Data.IsDrcNotificationActive = value;
			}
		}
		public string MemberName
		{
			get
			{
				return this.Data.MemberName;
			}
		}
		public bool IsLocal
		{
			get
			{
				return this.Data.IsLocal;
			}
		}
		public bool IsMvvmNotificationActive
		{
			get
			{
				return this.Data.IsMvvmNotificationActive;
			}
			set
			{
				this.Data.IsMvvmNotificationActive = value;
			}
		}
		public bool IsNotValidIfMaxVal
		{
			get
			{
				return this.Data.IsNotValidIfMaxVal;
			}
			set
			{
				this.Data.IsNotValidIfMaxVal = value;
			}
		}
		public bool IsNotValidIfMinVal
		{
			get
			{
				return this.Data.IsNotValidIfMinVal;
			}
			set
			{
				this.Data.IsNotValidIfMinVal = value;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return this.Data.IsReadOnly;
			}
			set
			{
				this.Data.IsReadOnly = value;
			}
		}
		public void Parse(string s, StPrecision stTimePrecision = StPrecision.None)
		{
			this.Data.Parse(s, stTimePrecision);
		}
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.DoCommit)
		{
			this.Data.Save(autoCommit);
		}
		public void SaveAsXml(string csFullPath)
		{
			this.Data.SaveAsXml(csFullPath);
		}
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.BaseOnly)
		{
			this.Data.Commit(flags);
		}
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			this.Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return this.Data.ToString(format, formatProvider);
		}
		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.None)
		{
			return this.Data.TryParse(s, stTimePrecision);
		}
		/// <summary>
		/// Copies the record only, and destination must not be null; custom wrappers are copied
		/// through OnCopyTo.
		/// </summary>
		public void CopyTo(MvvmExtCstString destination)
		{
			this.Data.CopyTo(destination.Data);
		}
		public void Clear()
		{
			this.Data.Clear();
		}
		public void ResetData()
		{
			this.Data.ResetData();
		}
		public void ResetUI()
		{
			this.Data.ResetUI();
		}
		public ADrcContext DataContext
		{
			get
			{
				return this.Data.DataContext;
			}
			set
			{
				this.Data.DataContext = value;
			}
		}
		public void Dispose()
		{
			this.Data.Dispose();
		}
	}
}
