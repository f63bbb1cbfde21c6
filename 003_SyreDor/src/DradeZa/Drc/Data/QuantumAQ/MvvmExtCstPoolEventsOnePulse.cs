/*
 * Extends one pooled pulse record (Data) with derived, display-ready values such as contact label,
 * lane, side arrow, net time and official or backup flags, each held in a custom data wrapper. The
 * constructor stores Data and Parent and then builds the wrappers and subscribes to Value changes
 * on several Data members, so a change to time, status, armed state, contact type, side or
 * reference id recomputes the matching derived wrappers. Lifecycle calls (OnSave, OnCancel,
 * OnClear, OnCopyTo) pass over the per-instance wrapper list and, except for copying, the static
 * keyed set shared by all instances. Most other members forward straight to Data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Reflection;
using System.Diagnostics;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc;
using SyreDor.ExtensionMethod;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// Represents a class of type 'MvvmExtCstPoolEventsOnePulse'.
	/// </summary>
	public sealed class MvvmExtCstPoolEventsOnePulse : IMvvmPartialExtInterface
	{
		/// <summary>
		/// Per-instance wrappers in creation order; OnCopyTo pairs them by index, so the order of
		/// AddCustomDW calls in ConstructExt fixes each wrapper's position.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so wrappers registered under a key are one object for every instance of this
		/// class, and saving, cancelling or clearing any instance also acts on them.
		/// </summary>
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		/// <summary>
		/// The pooled pulse record that every pass-through member reads and writes; the event hooks
		/// in ConstructExt rely on it being set.
		/// </summary>
		public MvvmCstPoolEventsOnePulse Data { get; private set; }

		/// <summary>
		/// Container object; GetParent expects it to be the pulse map whose own Parent is the raw
		/// pulses file.
		/// </summary>
		public Object Parent { get; private set; }

		/// <summary>
		/// Needs Data assigned first, since TimeOfPulse, Armed and Status below read through Data.
		/// The handlers subscribe after the wrappers exist, because a handler such as
		/// OnStatusChanged writes into IsBackupTime, IsOfficialTime and PulseTypeStr.
		/// </summary>
		private void ConstructExt()
		{
		   ContactType = AddCustomDW(Contact.Invalid, Contact.Invalid);
		   ModuleId = AddCustomDW(ModuleID.None, ModuleID.None);
		   HaId = AddCustomDW(HAId.None, HAId.None);
		   HaSide = AddCustomDW(HASide.None, HASide.None);
		   Lane = AddCustomDW(0, 0);
		   LaneStr = AddCustomDW("", (string)null);
		   Distance = AddCustomDW("", "");
		   PulseTypeStr = AddCustomDW("", (string)null);
		   NetTime = AddCustomDW(new StTime(StPrecision.UserMilli), new StTime(StPrecision.UserMilli));
		   NetTimeStr = AddCustomDW("", (string)null);
		   ReferenceSeqId = AddCustomDW(0U, 0U);
		   ContactTypeStr = AddCustomDW("??", "??");
		   SideStr = AddCustomDW("-", "-");
		   ArmedPulse = AddCustomDW(" ", " ");
		   IsOfficialTime = AddCustomDW(false, false);
		   IsBackupTime = AddCustomDW(false, false);

			TimeOfPulse.PropertyChanged += (s, a) => OnTimeOfPulseChanged(a);
			ReferenceSeqId.PropertyChanged += (s, a) => OnReferenceSeqIdChanged(a);
			ContactType.PropertyChanged += (s, a) => OnContactTypeChanged(a);
			HaSide.PropertyChanged += (s, a) => OnHaSideChanged(a);
			Armed.PropertyChanged += (s, a) => OnArmedChanged(a);
			Status.PropertyChanged += (s, a) => OnStatusChanged(a);
		}

		/// <summary>
		/// With no key, creates a new wrapper, appends it to the instance list, and creates the
		/// list on first use. With a key, returns the wrapper already stored under that key, so the
		/// initial and default values apply only on the first call for that key.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), String staticKey = null)
		{
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				var drcDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(drcDW);
				return drcDW;

			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper drcDW;
				// The first caller for a key creates and stores the wrapper. Later callers get
				// that same object back.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out drcDW))
				{
					var newDrcDW = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, newDrcDW);
					return newDrcDW;
				}
				// The cast throws InvalidCastException if the key was first registered with a
				// different field type.
				return (CustomDataWrapper<FieldT>)drcDW;
			}

		}


		/// <summary>
		/// Same as the overload above, except the wrapper is built on a linked storage wrapper
		/// instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), String staticKey = null)
		{
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				var drcDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(drcDW);
				return drcDW;
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper drcDW;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out drcDW))
				{
					var newDrcDW = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, newDrcDW);
					return newDrcDW;
				}
				return (CustomDataWrapper<FieldT>)drcDW;
			}
		}
		
		/// <summary>
		/// Leaves Data and Parent unset and registers no wrappers or handlers.
		/// </summary>
		MvvmExtCstPoolEventsOnePulse()
		{
		}

		/// <summary>
		/// Data must be assigned before ConstructExt runs, or the event subscriptions there would
		/// fail on a null Data.
		/// </summary>
		internal MvvmExtCstPoolEventsOnePulse(MvvmCstPoolEventsOnePulse data, Object parent)
		{
			Data = data;
			Parent = parent;
			ConstructExt();
		}
		
		/// <summary>
		/// The members from here to LapInitial return Data's own wrappers, so handlers subscribed
		/// to them see changes made through Data directly.
		/// </summary>
		public DrcSimpleDataWrapper<UInt32> SeqID
		{
			get
			{
				return Data.SeqID;
			}
		}

		public DrcSimpleDataWrapper<Int32> Lap
		{
			get
			{
				return Data.Lap;
			}
		}

		public DrcSimpleDataWrapper<Int32> InputID
		{
			get
			{
				return Data.InputID;
			}
		}

		public DrcSimpleDataWrapper<StTime> TimeOfPulse
		{
			get
			{
				return Data.TimeOfPulse;
			}
		}

		public DrcSimpleDataWrapper<Boolean> Armed
		{
			get
			{
				return Data.Armed;
			}
		}

		public DrcSimpleDataWrapper<Boolean> RealPulse
		{
			get
			{
				return Data.RealPulse;
			}
		}

		public DrcSimpleDataWrapper<Boolean> TfTs
		{
			get
			{
				return Data.TfTs;
			}
		}

		public DrcSimpleDataWrapper<Int32> Status
		{
			get
			{
				return Data.Status;
			}
		}

		public DrcSimpleDataWrapper<Int32> LapInitial
		{
			get
			{
				return Data.LapInitial;
			}
		}
		

		private void SaveExt()
		{
		}

		private void CancelExt()
		{
		}

		private void ClearExt()
		{
		}

		private void CopyToExt(MvvmExtCstPoolEventsOnePulse destination)
		{
		}

		/// <summary>
		/// Saves each local wrapper and then each shared wrapper with cascade commit, then runs the
		/// save hook.
		/// </summary>
		public void OnSave()
		{
			if (m_CustomsDW != null)
			{
				foreach (var drcDw in m_CustomsDW)
				{
					drcDw.Save(DrcCommitFlags.Cascade);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var drcDw in m_SharedCustomsDW.Values)
				{
					drcDw.Save(DrcCommitFlags.Cascade);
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
		/// Cancels every local wrapper and then every shared wrapper, passing true to each.
		/// </summary>
		public void OnCancel()
		{
			if (m_CustomsDW != null)
			{
				foreach (var drcDw in m_CustomsDW)
				{
					drcDw.Cancel(true);
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var drcDw in m_SharedCustomsDW.Values)
				{
					drcDw.Cancel(true);
				}
			}

			CancelExt();
		}

		/// <summary>
		/// Clears local and then shared wrappers. Because shared wrappers are static, this also
		/// clears the values other instances see.
		/// </summary>
		public void OnClear()
		{
			if (m_CustomsDW != null)
			{
				foreach (var drcDw in m_CustomsDW)
				{
					drcDw.Clear();
				}
			}

			if (m_SharedCustomsDW != null)
			{
				foreach (var drcDw in m_SharedCustomsDW.Values)
				{
					drcDw.Clear();
				}
			}

			ClearExt();
		}

		/// <summary>
		/// Copies only when dest is this same type. Shared wrappers are not copied, since both
		/// sides already hold the same objects.
		/// </summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var destImplem = dest as MvvmExtCstPoolEventsOnePulse;
			if (destImplem != null)
			{
				// The 2 objects comes from the same pool (and so has same custom dw)
				if(m_CustomsDW != null && destImplem.m_CustomsDW != null && m_CustomsDW.Count == destImplem.m_CustomsDW.Count)
				{
					// Copies element i to element i, so this is correct only while both lists were
					// built by the same ConstructExt sequence. The count check skips the copy
					// entirely when the lists differ in length.
					for (int i = 0; i < m_CustomsDW.Count; i++)
					{
						m_CustomsDW[i].CopyTo(destImplem.m_CustomsDW[i]);
					}
				}
				CopyToExt(destImplem);
			}
		}

		public void OnRemove() { }

		public void OnDispose()
		{
		}

		#region INotifyPropertyChanged implementation

		/// <summary>
		/// Raised only through OnNotifyPropertyChange; the derived wrappers raise their own change
		/// events.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		/// <summary>
		/// Lets callers skip building event arguments when no one is subscribed.
		/// </summary>
		public Boolean NeedsNotifyPropertyChange
		{
			get
			{
				return PropertyChanged != null;
			}
		}

		#endregion
		

		#region INotifyCollectionChanged implementation

		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) { }

		public void OnCollectionChange() { }

		#endregion	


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

		public Int32 ExtVersion
		{
			get
			{
				return 5;
			}
		}

		#region Shortcuts		
		/// <summary>
		/// The shortcut members below forward to Data and do not touch the custom wrappers, unlike
		/// OnCancel and OnClear.
		/// </summary>
		public void Cancel(Boolean useLocalValue = true)
		{
			Data.Cancel(useLocalValue);
		}

		public Boolean IsDirty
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

		public Boolean IsDrcNotificationActive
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

		public String MemberName
		{
			get
			{
				return Data.MemberName;
			}
		}

		public Boolean IsLocal
		{
			get
			{
				return Data.IsLocal;
			}
		}

		public Boolean IsMvvmNotificationActive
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

		public Boolean IsNotValidIfMaxVal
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

		public Boolean IsNotValidIfMinVal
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

		public Boolean IsReadOnly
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

		public void Parse(String s, StPrecision stTimePrecision = (StPrecision)0)
		{
			Data.Parse(s, stTimePrecision);
		}

		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.AsyncTransaction)
		{
			Data.Save(autoCommit);
		}

		public void SaveAsXml(String csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Local)
		{
			Data.Commit(flags);
		}

		public void SetDrcDataMode(DrcDataMode? dataMode, Boolean? enableMvvmNotification = default(Boolean?), Boolean? enableDrcNotification = default(Boolean?), Boolean? enableAutomaticCommit = default(Boolean?))
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		public String ToString(String format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		public Boolean TryParse(String s, StPrecision stTimePrecision = (StPrecision)0)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		/// <summary>
		/// Copies only the underlying Data records; the custom wrappers are copied through OnCopyTo
		/// instead.
		/// </summary>
		public void CopyTo(MvvmExtCstPoolEventsOnePulse destination)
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
			get
			{
				return Data.DataContext;
			}
			set
			{
				Data.DataContext = value;
			}
		}

		public void Dispose()
		{
			Data.Dispose();
		}
		#endregion		

		#region CustomDataWrappers

		public CustomDataWrapper<Contact> ContactType { get; private set; }

		public CustomDataWrapper<ModuleID> ModuleId { get; private set; }

		public CustomDataWrapper<HAId> HaId { get; private set; }

		public CustomDataWrapper<HASide> HaSide { get; private set; }

		public CustomDataWrapper<int> Lane { get; private set; }

		public CustomDataWrapper<string> LaneStr { get; private set; }

		public CustomDataWrapper<string> Distance { get; private set; }

		public CustomDataWrapper<string> PulseTypeStr { get; private set; }

		public CustomDataWrapper<UInt32> ReferenceSeqId { get; private set; }

		public CustomDataWrapper<StTime> NetTime { get; private set; }

		public CustomDataWrapper<string> NetTimeStr { get; private set; }
		/// <summary>
		/// TP, B1, START...
		/// </summary>
		public CustomDataWrapper<string> ContactTypeStr { get; private set; }

		public CustomDataWrapper<string> SideStr { get; private set; }
		
		public CustomDataWrapper<string> ArmedPulse { get; private set; }

		public CustomDataWrapper<bool> IsOfficialTime { get; private set; }
		
		public CustomDataWrapper<bool> IsBackupTime { get; private set; }

		/// <summary>
		/// Reads and writes the pulse type as Status cast to or from the enum. Setting it assigns
		/// Status.Value, which OnStatusChanged handles to refresh the backup flag, the official
		/// flag and the type text.
		/// </summary>
		public SyreDor.Events.P_Type PulseType
		{
			get
			{
				return (SyreDor.Events.P_Type)Status.Value;
			}
			set
			{
				Status.Value = (int)value;
			}
		}
		#endregion
		#region static member

		/// <summary>
		/// Static counter behind CreateNewKey and LastKey, shared by every instance.
		/// </summary>
		static uint sm_LastSeqId = 0;
		/// <summary>
		/// Each read advances the counter by 100 before returning it. Starting from 0, the first
		/// read gives 100 and the second gives 200.
		/// </summary>
		public static uint CreateNewKey
		{
			get
			{
				sm_LastSeqId += 100;
				return sm_LastSeqId;
			}
		}
		/// <summary>
		/// Setting LastKey resets where CreateNewKey continues. For example, after LastKey is set
		/// to 500, CreateNewKey returns 600.
		/// </summary>
		public static uint LastKey
		{
			get { return sm_LastSeqId; }
			set { sm_LastSeqId = value; }
		}


		/// <summary>
		/// Read on each access from the global singleton, so it reflects the meet that is current
		/// at that moment.
		/// </summary>
		public SyreDor.Class.GlobalsContext CurrentMeetGlobalsCtx { get { return SyreDor.DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }
		#endregion
		#region private members
		/// <summary>
		/// The handlers below ignore change events for any property other than Value, so changes to
		/// flags such as IsDirty do not trigger recomputation.
		/// </summary>
		void OnStatusChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateIsBackupTime();
			UpdateIsOfficialTime();
			UpdatePulseTypeStr();
		}
		void OnArmedChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateArmedPulse();
		}
		void OnHaSideChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateSideStr();
		}
		void OnContactTypeChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateContactType();
		}
		/// <summary>
		/// Both the pulse time and the reference id feed into the net time, so either change
		/// recomputes it.
		/// </summary>
		void OnTimeOfPulseChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateNetTime();
		}
		void OnReferenceSeqIdChanged(PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;
			UpdateNetTime();
		}
		
		/// <summary>
		/// Public entry point for callers that need the net time recomputed without a change event,
		/// for example after the event start time is set.
		/// </summary>
		public void CallUpdateNetTime()
		{
			UpdateNetTime();
		}
		/// <summary>
		/// Used to Display on Meet Display
		/// </summary>
		public String GetDisplayString()
		{
			// Starts from the formatted net time and adds the trimmed pulse type text and a space
			// in front of it unless the contact and pulse type checks both pass.
			string s = NetTime.Value.AQFormated();
			if (!ContactType.Equals(Contact.TouchPad) || (PulseType != SyreDor.Events.P_Type.OFFICIAL_PULSE))
			{
				s = PulseTypeStr.Value.Trim() + " " + s.Trim();
			}
			return s;
		}
		/// <summary>
		/// Walks two levels up the parent chain. It returns null if Parent is missing, is not the
		/// pulse map, or the map's Parent is not the raw pulses file.
		/// </summary>
		MvvmExtQuantumAQFT_RAW_PULSES GetParent()
		{
			MvvmExtCstPoolEventsOnePulseObsMapBin p = null;
			if (Parent != null)
			{
				p = Parent as MvvmExtCstPoolEventsOnePulseObsMapBin;
			}
			if (p != null)
			{
				return p.Parent as MvvmExtQuantumAQFT_RAW_PULSES;
			}
			return null;
		}
		/// <summary>
		/// Works out NetTime from the owning raw pulses file and then builds its display text. On
		/// any exception it logs the last errLoc marker reached and leaves the values already
		/// written in place.
		/// </summary>
		void UpdateNetTime()
		{
			// Progress marker written into the log entry so that a failure can be placed within
			// the method.
			int errLoc = 0;
			try
			{
				SyreDor.Class.GlobalsContext gc = SyreDor.DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
				MvvmExtQuantumAQFT_RAW_PULSES test = GetParent();

				// When UpdateNetTime is called before the parent start is set
				// (preloaded data etc.), fall back on the MeetOnRaceTimingEvents.DrcFile
				if (test == null && SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents != null)
				{
					test = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents.DrcFile;
				}
				
				if (test == null)
				{
					return;
				}
				errLoc = 10;
				// A nonzero reference id that exists in the file's pulse tree makes the net time a
				// difference between two pulses. For example, a pulse at 30.00 with its reference
				// at 5.00 gets 25.00.
				if (ReferenceSeqId.Value != 0 && test.MyPoolEventMvvmTree.ContainsKey(ReferenceSeqId.Value))
				{
					errLoc = 20;
					MvvmExtCstPoolEventsOnePulse p = test.MyPoolEventMvvmTree[ReferenceSeqId.Value];
					NetTime.Value = TimeOfPulse.Value - p.TimeOfPulse.Value;
					errLoc = 30;
				}
				else
				{
					errLoc = 100;
					if (test != null && test.MyPoolEventMvvmTree != null)
					{
						// A start pulse keeps its raw time as its net time, with no subtraction
						// and no rounding.
						if (ContactType.Value == Contact.Start)
						{
							errLoc = 110;
							NetTime.Value = TimeOfPulse.Value;
						}
						else
						{
							errLoc = 120;
							// Other pulses measure from the event start and are then rounded to
							// the meet's precision. For example, a pulse at 62.347 with the start
							// at 2.000 gives 60.347 before rounding.
							NetTime.Value = TimeOfPulse.Value - test.AssociatedTimingEvent.StartTime;
							NetTime.Value = NetTime.Value.Round(StRoundMode.Auto, gc.GetRoundPrecisionEnum());
						}
					}
				}
				// Start times use the plain ToString form, while other pulses use AQFormated. In
				// both cases "M" is appended when the pulse is not a real one.
				if (ContactType.Value == Contact.Start)
				{
					NetTimeStr.Value = NetTime.Value.ToString();
					if (!this.RealPulse.Value)
					{
						NetTimeStr.Value += "M";
					}
				}
				else
				{
					NetTimeStr.Value = NetTime.Value.AQFormated();
					if (!this.RealPulse.Value)
					{
						NetTimeStr.Value += "M";
					}
				}
			}
			catch (Exception ex)
			{
				DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), errLoc, ex.Message, EventLogEntryType.Error);
			}
		}
		#endregion
		#region public method
		/// <summary>
		/// Recomputes contact, module, HA, lane, side, pulse text and distance from the input id
		/// and the pool configuration. It does nothing when both arguments are null, and it falls
		/// back to the heat's pool configuration when none is given.
		/// </summary>
		public void UpdatePartialMembers(MvvmExtCstCompOneHeat heat, MvvmExtCstPoolConfig poolConfig = null)
		{
			if (heat == null && poolConfig == null)
				return;

			if (poolConfig == null)
				poolConfig = heat.MyPoolConfig;
			ModuleID mId = MvvmExtCstPoolConfig.GetModuleIdFromInputId(InputID.Value, TfTs.Value);
			var haId = MvvmExtCstPoolConfig.GetHaIdFromInputId(InputID.Value, TfTs.Value);

			// A contact already marked Backup keeps that type rather than being re-derived from
			// the input id.
			if (this.ContactType.Value != Contact.Backup)
				ContactType.Value = MvvmExtCstPoolConfig.GetContact(InputID.Value, TfTs.Value);

			// Start pulses skip the module, HA, armed and official or backup refresh. Lane and
			// side are still set below if a configuration exists.
			if (ContactType.Value != Contact.Start)
			{
				ModuleId.Value = mId;
				HaId.Value = haId;
				UpdateArmedPulse();
				UpdateIsOfficialTime();
				UpdateIsBackupTime();
			}
			if (poolConfig != null)
			{
				var side = poolConfig.GetHaSide(haId);
				int laneNb = poolConfig.GetLaneNbFromModuleId(mId, side);
				this.Lane.Value = laneNb;
				this.HaSide.Value = side;

				// A lane number of -1 is shown as an empty lane text.
				if (Lane.Value == -1)
				{
					LaneStr.Value = "";
				}
				else
				{

					LaneStr.Value = Lane.Value.ToString();
				}
			}
			this.UpdatePulseTypeStr();
			// LapInitial is captured only while it is still -1, so it holds the first lap seen and
			// later lap changes leave it alone.
			if (LapInitial.Value == -1)
			{
				LapInitial.Value = Lap.Value;
			}
			if (heat != null)
			{
				SyreDor.Class.OneLapInfo oneLapInfo = heat.LapsInfo.GetLapInfo(Lap.Value);
				if (oneLapInfo != null)
				{
					Distance.Value = oneLapInfo.Distance.ToString();
				}

				// Marks a pulse whose lap changed since capture. For example, lap 3 with initial
				// lap 2 and a distance of 100 gives "100*".
				if (Lap.Value != LapInitial.Value)
				{
					Distance.Value += "*";
				}
			}
		}
		/// <summary>
		/// Sets the translated contact label, using each key's built-in text as the fallback.
		/// </summary>
		void UpdateContactType()
		{
			switch (ContactType.Value)
			{
				case Contact.TouchPad:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_TP", "TP");
					break;
				case Contact.Platform:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_PF", "PF");
					break;
				// A B1 contact whose pulse type is a calculated backup uses the backup label key
				// instead of B1.
				case Contact.B1:
					if ((PulseType == SyreDor.Events.P_Type.BACKUP_CALCULATED) || (PulseType == SyreDor.Events.P_Type.BACKUP_CALCULATED_OFFICIAL))
					{						
						ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_BACKUP", "Av");
					}
					else
					{
						ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_B1", "B1");
					}
					break;
				case Contact.B2:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_B2", "B2");
					break;
				case Contact.B3:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_B3", "B3");
					break;
				case Contact.Start:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_START", "START");
					break;
				case Contact.Backup:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_BACKUP", "Backup");
					break;
				case Contact.Invalid:
				default:
					ContactTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_ContactType_??", "??");
					break;
			}
		}
		/// <summary>
		/// Maps the pulse type to a short translated code. Official and raw pulses default to an
		/// empty code.
		/// </summary>
		void UpdatePulseTypeStr()
		{
			switch (PulseType)
			{
				case SyreDor.Events.P_Type.BACKUP_CALCULATED:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_BC", "A");
					break;
				case SyreDor.Events.P_Type.BACKUP_PULSE:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_BP", "B");
					break;
				case SyreDor.Events.P_Type.BACKUP_CALCULATED_OFFICIAL:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_OC", "A");
					break;
				case SyreDor.Events.P_Type.OFFICIAL_EDITED:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_OE", "E");
					break;
				case SyreDor.Events.P_Type.OFFICIAL_PULSE:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_O", "");
					// Official and raw pulses get "M" appended when they are not real pulses,
					// matching the suffix on the net time text.
					if(this.RealPulse.Value == false)
					{
						PulseTypeStr.Value += "M";
					}
					break;
				case SyreDor.Events.P_Type.RAW_PULSE:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_RP", "");
					if (this.RealPulse.Value == false)
					{
						PulseTypeStr.Value += "M";
					}
					break;
				case SyreDor.Events.P_Type.BACKUP_PULSE_OFFICIAL:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_BPO", "B");
					break;
				case SyreDor.Events.P_Type.UNDEFINED:
					PulseTypeStr.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("OnePulse_PulseType_UN", "N/A");
					break;
				// An unmapped pulse type gets "??" without going through translation.
				default:
					PulseTypeStr.Value = "??";
					break;
			}
		}
		/// <summary>
		/// Shows an arrow for the left or right side and " - " for any other side value.
		/// </summary>
		void UpdateSideStr()
		{
			if (HaSide.Value == HASide.Left)
			{
				SideStr.Value = "<--";
			}
			else if (HaSide.Value == HASide.Right)
			{
				SideStr.Value = "-->";
			}
			else
			{
				SideStr.Value = " - ";
			}
		}
		/// <summary>
		/// Sets the armed column to "X" when Armed is true and to a single space otherwise.
		/// </summary>
		public void UpdateArmedPulse()
		{
			if (Armed.Value)
			{
				ArmedPulse.Value = "X";
			}
			else
			{
				ArmedPulse.Value = " ";
			}
		}
		/// <summary>
		/// Four pulse types count as official: official, official edited, calculated backup
		/// official and backup pulse official. Every other type is not official.
		/// </summary>
		public void UpdateIsOfficialTime()
		{
			switch (PulseType)
						{
							case SyreDor.Events.P_Type.OFFICIAL_PULSE:
								IsOfficialTime.Value = true;
								break;
							case SyreDor.Events.P_Type.BACKUP_CALCULATED_OFFICIAL:
								IsOfficialTime.Value = true;
								break;
							case SyreDor.Events.P_Type.OFFICIAL_EDITED:
								IsOfficialTime.Value = true;
								break;
							case SyreDor.Events.P_Type.BACKUP_PULSE_OFFICIAL:

								IsOfficialTime.Value = true;
								break;
							default:
								IsOfficialTime.Value = false;
                                break;
						}
		}
		/// <summary>
		/// Only the backup pulse and calculated backup types set the backup flag. Their official
		/// variants set it to false and count as official instead.
		/// </summary>
		void UpdateIsBackupTime()
		{
			if (PulseType == SyreDor.Events.P_Type.BACKUP_PULSE)
			{
				IsBackupTime.Value = true;
			}
			else if (PulseType == SyreDor.Events.P_Type.BACKUP_CALCULATED)
			{
				IsBackupTime.Value = true;
			}
			else
			{
				IsBackupTime.Value = false;
			}
		}
		#endregion
	}
}
