/*
 * Wraps a MvvmCstCompetitor record so views can bind to it, while adding extra wrapped values of
 * its own. The field properties and the save, parse, commit and notification members pass straight
 * through to Data. Extra values come from AddCustomDW, which keeps per-object wrappers in a list
 * and keyed wrappers in a static dictionary that every instance of this class shares. OnSave,
 * OnCancel and OnClear walk both collections and then call the matching private Ext step, and
 * OnCopyTo pairs the per-object wrappers by position. The constructor calls ConstructExt, from the
 * other part of this partial class, to build the category text values.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
namespace DradeZa.Drc.Data.QuantumAQ
{
	public sealed partial class MvvmExtCstCompetitor : IMvvmPartialExtInterface
	{
		/// <summary>
		/// The wrapped record; any member below that reaches through it throws
		/// NullReferenceException if it is null.
		/// </summary>
		public MvvmCstCompetitor Data { get; private set; }
		/// <summary>
		/// Raised only from OnNotifyPropertyChange, never by the pass-through setters below.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		public object Parent { get; private set; }

		#region CustomDataWrapper management

		/// <summary>
		/// Per-object wrappers in the order AddCustomDW created them. It stays null until the first
		/// call without a key, and OnCopyTo relies on this order to pair entries with another
		/// instance.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		// Shared key means that we disable type checking.
		// You should use the same type for same key.
		// Please note that this list of key is never cleared for the time being.
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		/// <summary>
		/// With a staticKey, returns the wrapper already stored under that key, or creates, stores
		/// and returns a new one. Later calls with the same key get that same object, even from
		/// other instances, and the values passed on those calls are ignored. On a hit the cast
		/// throws InvalidCastException if the key was first used with another FieldT. Without a
		/// key, each call makes a new wrapper and appends it to m_CustomsDW.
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
		/// Same lookup-or-create rules as the overload above, but a new wrapper is built from
		/// linkedEnumStorage and defaultValue instead of an initial value.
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
		/// Private, so outside code cannot make an instance without a record.
		/// </summary>
		private MvvmExtCstCompetitor()
		{
		}

		internal MvvmExtCstCompetitor(MvvmCstCompetitor data, object parent)
		{
			this.Data = data;
			this.Parent = parent;
			// Runs last, because ConstructExt reads CategoryId from Data and subscribes to its
			// change event.
			ConstructExt();
		}

		public DrcSimpleDataWrapper<string> Name
		{
			get
			{
				return this.Data.Name;
			}
		}

		public DrcSimpleDataWrapper<string> SCBName1
		{
			get
			{
				return this.Data.SCBName1;
			}
		}

		public DrcSimpleDataWrapper<string> Nation
		{
			get
			{
				return this.Data.Nation;
			}
		}

		public DrcSimpleDataWrapper<string> BirthYear
		{
			get
			{
				return this.Data.BirthYear;
			}
		}

		public DrcSimpleDataWrapper<int> CategoryId
		{
			get
			{
				return this.Data.CategoryId;
			}
		}

		public DrcSimpleDataWrapper<int> CompetitorId
		{
			get
			{
				return this.Data.CompetitorId;
			}
		}

		public DrcSimpleDataWrapper<string> Club
		{
			get
			{
				return this.Data.Club;
			}
		}

		public DrcSimpleDataWrapper<string> Handicap
		{
			get
			{
				return this.Data.Handicap;
			}
		}

		#region  IMvvmPartialExtInterface Members

		/// <summary>
		/// These four steps run at the end of OnSave, OnCancel, OnClear and OnCopyTo, and they do
		/// nothing here.
		/// </summary>
		private void SaveExt()
		{
		}

		private void CancelExt()
		{
		}

		private void ClearExt()
		{
		}

		private void CopyToExt(MvvmExtCstCompetitor destination)
		{
		}

		/// <summary>
		/// Saves every per-object wrapper, then every keyed wrapper, all with the Stastics flag,
		/// and last runs SaveExt. The keyed wrappers are shared, so saving any one instance also
		/// saves the values seen by all the others.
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

			SaveExt();
		}

		public void OnSaved()
		{
		}

		public void OnCommit()
		{
		}

		/// <summary>
		/// Same walk as OnSave, but it calls Cancel on each wrapper. It touches only the custom
		/// wrappers, while Cancel(bool) below goes to the record.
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
			CancelExt();
		}

		/// <summary>
		/// Clears per-object wrappers, then the shared keyed ones, so clearing one instance also
		/// empties the keyed values for every other instance.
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

			ClearExt();
		}

		/// <summary>
		/// Copies each per-object wrapper onto the wrapper at the same index in dest. This happens
		/// only when dest is this type and both lists exist with equal counts; otherwise no
		/// wrappers are copied. Keyed wrappers are skipped because both sides already hold the same
		/// objects, and a dest of another type does nothing at all.
		/// </summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var destination = dest as MvvmExtCstCompetitor;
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

				CopyToExt(destination);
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
		/// Raises PropertyChanged with this wrapper as sender, and only when a handler is
		/// subscribed.
		/// </summary>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, args);
		}

		/// <summary>
		/// True only while at least one handler is subscribed to PropertyChanged.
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
		/// From here on, members act on Data alone and leave the custom wrappers untouched.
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
		/// Copies only the record, and destination must not be null; the custom wrappers move
		/// through OnCopyTo instead.
		/// </summary>
		public void CopyTo(MvvmExtCstCompetitor destination)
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

		#region "GENERATED_HELPERS"

		/// <summary>
		/// Set in ConstructExt and refilled from the category table whenever CategoryId changes.
		/// They are created directly rather than through AddCustomDW, so OnSave, OnCancel, OnClear
		/// and OnCopyTo leave them alone.
		/// </summary>
		public CustomDataWrapper<string> CategoryString { get; private set; }
		public CustomDataWrapper<string> CategoryAbbrevString { get; private set; }

		/// <summary>
		/// Read from DRCAccessGlobals on every access, so it follows whichever meet context is
		/// current at that moment.
		/// </summary>
		public GlobalsContext CurrentMeetGlobalsCtx
		{
			get
			{
				return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
			}
		}

		#endregion
	}
}
