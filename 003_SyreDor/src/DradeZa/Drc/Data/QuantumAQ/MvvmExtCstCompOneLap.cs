
/*
 * Adds timing logic to one lap of a lane in a heat. The lap's Time array holds pulse sequence ids
 * in fixed slots, and each pulse property looks its id up in the heat's timing event.
 * ChangedTouchpad, ChangedPlatform and ChangedBx each rewrite one slot, demote the pulse that held
 * it and promote the new one by changing its PulseType, then post an EditedTimeChange IO message.
 * ChangedBx also reruns DetermineBackupPulse, which picks or builds the backup pulse and sets the
 * delta-limit flags. Save, cancel, clear and copy calls reach the extra wrappers registered
 * through AddCustomDW; the remaining members forward to Data.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	using System;
	using System.Linq;
	using System.Windows;
	using SyreDor;
	using SyreDor.Class;
	using System.Reflection;
	using System.Diagnostics;
	using System.ComponentModel;
	using SyreDor.DataAccess;
	using SyreDor.Events;
	using SyreDor.Views;
	using SyreDor.ViewModels;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Collections.Specialized;
	using DradeZa.Drc;
	using DradeZa.Drc.DataDirectAcces;
	using DradeZa.Quantum.UILib.BaseView;
	using DradeZa.Quantum.UILib.Class;
	using DradeZa.Wpf.Framework.ViewModel;

	/// <summary>
	/// Data and Parent must both be set before any member that reads Lap, Time or the parent chain
	/// runs. The parent chain goes lap array, lane, lane map, heat.
	/// </summary>
	public sealed class MvvmExtCstCompOneLap : IMvvmPartialExtInterface
	{
		#region Properties

		public MvvmCstCompOneLap Data { get; private set; }
		public object Parent { get; private set; }

		#endregion

		#region public

		#region INIT and TOOLS

		/// <summary>
		/// The wrappers are created before UpdateCompetitorName, which writes CompetitorName.Value.
		/// The Lap subscription comes last, so an exception in UpdateCompetitorName (for example,
		/// no heat parent yet) is only logged and leaves Lap changes unobserved.
		/// </summary>
		void ConstructExt()
		{
			try
			{
				CompetitorName = new CustomDataWrapper<string>();
				DtBupTimeOverLimit = new CustomDataWrapper<bool>();
				DtBupTimeUnderLimit = new CustomDataWrapper<bool>();
				UpdateCompetitorName();
				Lap.PropertyChanged += (s, a) =>
				{
					OnLapChanged(a);
				};
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		// Dans mon Partial je peux ajouter des variables
		// Le multi-thread est géré par DRC la création se fera obligatoirement dans le contexte de création du conteneur
		// (Uniquement des variables de UI)
		List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so wrappers registered with a staticKey are shared by every instance of this
		/// class; each instance's OnSave, OnCancel and OnClear therefore also acts on all of them.
		/// </summary>
		static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

		// Pour ajouter des CustomDataWrapper en temps que propriétés il faut l'ajouter à m_CustomsDW
		// Il faut appeler cette fonction des le constructeur
		internal CustomDataWrapper<FieldT> AddCustomDW< FieldT >(FieldT initialValue = default, FieldT defaultValue = default, string staticKey = null)
		{
			// Without a staticKey the wrapper belongs to this instance only, and its position in
			// m_CustomsDW is what OnCopyTo later pairs on.
			CustomDataWrapper<FieldT> customDw;

			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(customDw);
			}
			else
			{
				// The first caller for a key decides the initial and default values; later calls
				// with the same key get the existing wrapper and their arguments are ignored.
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary< string, DrcBaseDataWrapper >();
				DrcBaseDataWrapper temp;
				if (m_SharedCustomsDW.TryGetValue(staticKey, out temp) == false)
				{
					customDw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customDw);
				}
				else
				{
					// The cast throws InvalidCastException if the same key was first registered
					// with a different FieldT.
					customDw = (CustomDataWrapper<FieldT>)temp;
				}
			}
			return customDw;
		}

		/// <summary>
		/// Same registration rules as the overload above, but the wrapper is built over
		/// linkedEnumStorage instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default, string staticKey = null)
		{
			CustomDataWrapper<FieldT> customDw;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(customDw);
			}
			else
			{
				if (m_SharedCustomsDW == null)
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				DrcBaseDataWrapper temp;
				if (m_SharedCustomsDW.TryGetValue(staticKey, out temp) == false)
				{
					customDw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, customDw);
				}
				else
				{
					customDw = (CustomDataWrapper<FieldT>)temp;
				}
			}
			return customDw;
		}

		// Dans mon Partial j'ai un constructeur privée pour pas tomber par erreur sur celui
		// qui sera appelé par DRC (C'est à fin de faire planter les choses tôt, plutôt que tard)
		MvvmExtCstCompOneLap()
		{
		}

		// Dans mon Partial je dois imperativement faire cela pour permettre l'exec de ma partie de construction
		// Et venant de DRC construction normal => pas de parametre additionnel
		internal MvvmExtCstCompOneLap(MvvmCstCompOneLap data, object parent)
		{
			// Data and Parent are assigned first because ConstructExt reads Lap through Data and
			// the heat through Parent.
			Data = data;
			Parent = parent;
			ConstructExt();
		}

		public DrcSimpleDataWrapper<int> Lap => Data.Lap;

		/// <summary>
		/// Slots are read by index: 0 official, 1 platform, 2 to 4 the B1 to B3 contacts, 5 chosen
		/// backup, 6 calculated, 7 lap time. Each slot holds a pulse SeqID, and 0 means no pulse.
		/// </summary>
		public DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>> Time => Data.Time;

		public DrcSimpleDataWrapper<int> Rank => Data.Rank;

		public DrcSimpleDataWrapper<int> SortId => Data.SortId;

		#endregion

		#region Save/commit/Cancel/Clear

		void SaveExt() {
		}
		void CancelExt() {
		}
		void ClearExt() {
		}

		void CopyToExt(MvvmExtCstCompOneLap destination)
		{
		}

		#endregion

		#region IMvvmPartialExtInterface

		/// <summary>
		/// Per-instance wrappers are saved first, then the shared ones, all with NoCommit, so
		/// committing stays with the caller.
		/// </summary>
		public void OnSave()
		{
			if (m_CustomsDW != null)
			{
				foreach (var customDw in m_CustomsDW)
					customDw.Save(DrcCommitFlags.NoCommit);
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var customDw in m_SharedCustomsDW.Values)
					customDw.Save(DrcCommitFlags.NoCommit);
			}
			SaveExt();
		}

		public void OnSaved() { }

		public void OnCommit() { }

		/// <summary>
		/// Cancels the same two wrapper sets in the same order as OnSave.
		/// </summary>
		public void OnCancel() { 
			if (m_CustomsDW != null)
			{
				foreach (var customDw in m_CustomsDW)
					customDw.Cancel();
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var customDw in m_SharedCustomsDW.Values)
					customDw.Cancel();
			}
			CancelExt();
		}

		/// <summary>
		/// Clears the same two wrapper sets in the same order as OnSave.
		/// </summary>
		public void OnClear()
		{
			if (m_CustomsDW != null)
			{
				foreach (var customDw in m_CustomsDW)
					customDw.Clear();
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var customDw in m_SharedCustomsDW.Values)
					customDw.Clear();
			}
			ClearExt(); ;
		}

		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			if (dest is MvvmExtCstCompOneLap destination)
			{
				// Pairs wrappers by index, so copying is only correct when both instances
				// registered the same wrappers in the same order. On a count mismatch nothing is
				// copied. Shared wrappers are not copied, since both sides already hold the same
				// objects.
				if (m_CustomsDW != null && destination.m_CustomsDW != null && m_CustomsDW.Count == destination.m_CustomsDW.Count)
				{
					for (int i = 0; i < m_CustomsDW.Count; i++)
						m_CustomsDW[i].CopyTo(destination.m_CustomsDW[i]);
				}
				CopyToExt(destination);
			}
		}

		public void OnRemove() { }

		public void OnDispose() { }

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		/// <summary>
		/// Lets callers skip building PropertyChangedEventArgs when nobody is listening.
		/// </summary>
		public bool NeedsNotifyPropertyChange => PropertyChanged != null;

		#endregion

		#region INotifyCollectionChanged

		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) { }

		#endregion

		#region Deleguate DrcBaseDataWrapper

		public void OnCollectionChange() { }

		public IMvvmObjectInfo ObjectInfo => Data.ObjectInfo;

		public void OnCreateItem(IMvvmObjectInfo objectInfo) { }

		public int ExtVersion => 5;

		/// <summary>
		/// This and the following members pass straight through to Data.
		/// </summary>
		public void Cancel(bool useLocalValue = true) => Data.Cancel(useLocalValue);

		public bool IsDirty { get => Data.IsDirty; set => Data.IsDirty = value; }

		public bool IsDrcNotificationActive { get => Data.IsDrcNotificationActive; set => Data.IsDrcNotificationActive = value; }

		public string MemberName => Data.MemberName;

		public bool IsLocal => Data.IsLocal;

		public bool IsMvvmNotificationActive { get => Data.IsMvvmNotificationActive; set => Data.IsMvvmNotificationActive = value; }

		public bool IsNotValidIfMaxVal { get => Data.IsNotValidIfMaxVal; set => Data.IsNotValidIfMaxVal = value; }

		public bool IsNotValidIfMinVal { get => Data.IsNotValidIfMinVal; set => Data.IsNotValidIfMinVal = value; }

		public bool IsReadOnly { get => Data.IsReadOnly; set => Data.IsReadOnly = value; }

		public void Parse(string s, StPrecision stTimePrecision = StPrecision.DefaultStPrecision) => Data.Parse(s, stTimePrecision);

		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Delayed) => Data.Save(autoCommit);

		public void SaveAsXml(string csFullPath) => Data.SaveAsXml(csFullPath);

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Now) => Data.Commit(flags);

		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) => Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);

		public string ToString(string format, IFormatProvider formatProvider) => Data.ToString(format, formatProvider);

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.DefaultStPrecision) => Data.TryParse(s, stTimePrecision);

		/// <summary>
		/// Copies the wrapped Data objects only; the extension wrappers are copied through
		/// OnCopyTo.
		/// </summary>
		public void CopyTo(MvvmExtCstCompOneLap destination) => Data.CopyTo(destination.Data);

		public void Clear() => Data.Clear();

		public void ResetData() => Data.ResetData();

		public void ResetUI() => Data.ResetUI();

		public ADrcContext DataContext { get => Data.DataContext; set => Data.DataContext = value; }

		public void Dispose() => Data.Dispose();

		#endregion

		#region OtherProperties

		public int ExAequo { get; set; }

		/// <summary>
		/// Each read looks the pulse up again from slot 0, so it reflects the current slot value.
		/// It returns null when there is no heat, no timing event or no pulse with that id.
		/// </summary>
		public MvvmExtCstPoolEventsOnePulse OfficialTimePulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[0].Item.Value);
			}
		}

		/// <summary>
		/// Reads through the lane's tooltip wrapper; no null check, so it needs a lane parent.
		/// </summary>
		public string WarningFlagMessage => LaneParent.WarningFlagTooltip.Value;

		public bool WarningFlag => GetLaneParent().WarningFlag.Value;

		/// <summary>
		/// Reading this property also calls CallUpdateNetTime on the pulse, so each read can change
		/// that pulse's net time.
		/// </summary>
		public MvvmExtCstPoolEventsOnePulse PlatformTimePulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				var pulse = te?.GetPulse(Time[1].Item.Value);
				if (pulse != null)
					pulse.CallUpdateNetTime();
				return pulse;
			}
		}

		public MvvmExtCstPoolEventsOnePulse B1Pulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[2].Item.Value);
			}
		}
		public MvvmExtCstPoolEventsOnePulse B2Pulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[3].Item.Value);
			}
		}
		public MvvmExtCstPoolEventsOnePulse B3Pulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[4].Item.Value);
			}
		}
		/// <summary>
		/// Resolves slot 5, which DetermineBackupPulse fills.
		/// </summary>
		public MvvmExtCstPoolEventsOnePulse BackupTimesPulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[5].Item.Value);
			}
		}

		/// <summary>
		/// Backup net time minus official net time; null unless both pulses resolve. Example:
		/// backup 25.10 and official 25.00 give 0.10, a positive delta.
		/// </summary>
		public StTime DeltaTime
		{
			get
			{
				var pp = BackupTimesPulse;
				if (pp != null)
				{
					var time = OfficialTimePulse;
					if (time != null)
						return pp.NetTime.Value - time.NetTime.Value;
				}
				return null;

			}
		}
		public MvvmExtCstPoolEventsOnePulse CalculatedTimePulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[6].Item.Value);
			}
		}

		public MvvmExtCstPoolEventsOnePulse LapTimePulse
		{
			get
			{
				var te = GetCurrentTimingEvent();
				return te?.GetPulse(Time[7].Item.Value);
			}
		}

		/// <summary>
		/// Created directly in ConstructExt rather than through AddCustomDW, so OnSave, OnCancel
		/// and OnClear do not reach them.
		/// </summary>
		public CustomDataWrapper<string> CompetitorName { get; private set; }
		public CustomDataWrapper<bool> DtBupTimeOverLimit { get; private set; }
		public CustomDataWrapper<bool> DtBupTimeUnderLimit { get; private set; }

		public GlobalsContext CurrentMeetGlobalsCtx => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

		#endregion

		#endregion

		void OnLapChanged(PropertyChangedEventArgs a)
		{
			// Only a change of the lap number's Value matters, because the relay competitor
			// depends on the lap.
			if (a.PropertyName != nameof(Lap.Value))
				return;
			UpdateCompetitorName();
		}

		/// <summary>
		/// Determine automatically the backup pulse (between Bx)
		/// </summary>
		public uint DetermineBackupPulse()
		{
			try
			{
				var oos = GetCurrentTimingEvent();
				if (oos == null)
					return 0;
				// Only the B1 to B3 contacts that currently resolve to a pulse take part, so the
				// list holds zero to three pulses.
				var pulseList = new List<MvvmExtCstPoolEventsOnePulse>();
				var b1Pulse = oos.GetPulse(Time[2].Item.Value);
				var b2Pulse = oos.GetPulse(Time[3].Item.Value);
				var b3Pulse = oos.GetPulse(Time[4].Item.Value);
				if (b1Pulse != null)
					pulseList.Add(b1Pulse);
				if (b2Pulse != null)
					pulseList.Add(b2Pulse);
				if (b3Pulse != null)
					pulseList.Add(b3Pulse);

				// Each candidate that is not the official time first goes back to RAW_PULSE; the
				// case chosen below then re-marks the one used as backup.
				foreach (var pp in pulseList)
				{
					if (!pp.IsOfficialTime.Value)
						pp.PulseType = P_Type.RAW_PULSE;
				}

				switch (pulseList.Count)
				{
				// This path returns before the delta-limit flags below, so the flags keep their
				// previous values.
				case 0:
					{
						// Si y a plus rien, y o plus rien ;)
						Time[5].Item.Value = 0;
						return 0;
					}
				// A single contact becomes the backup as it is, unless it is already the official
				// time.
				case 1:
					{
						if (!pulseList[0].IsOfficialTime.Value)
							pulseList[0].PulseType = P_Type.BACKUP_PULSE;
						Time[5].Item.Value = pulseList[0].SeqID.Value;
						break;
					}
				case 2:
					{
						// Two contacts are averaged on net time and moved onto the start-time
						// base. Example: net values 25000 and 25100 sum to 50100, average 25050,
						// and the start time's signed value is added.
						var total = pulseList.Sum(item => item.NetTime.Value.SignedTime);
						var lTime = total / pulseList.Count + oos.StartTime.SignedTime;
						var lBackup = new StTime(StPrecision.MilliSec, lTime);
						var myPoolEventMvvmTree = oos.MyPoolEventMvvmTree;
						// An existing Backup-contact pulse for the first contact's lane and lap is
						// reused and its time overwritten, so repeated calls do not add more
						// backup pulses.
						if (myPoolEventMvvmTree.Any(p => p.Lane.Value == pulseList.ElementAt(0).Lane.Value && p.Lap.Value == pulseList.ElementAt(0).Lap.Value && p.ContactType.Value == Contact.Backup))
						{
							var backupPulses = myPoolEventMvvmTree.Where(ll => ll.Lane.Value == pulseList.ElementAt(0).Lane.Value && ll.Lap.Value == pulseList.ElementAt(0).Lap.Value && ll.ContactType.Value == Contact.Backup).ToList();
							backupPulses.ElementAt(0).TimeOfPulse.Value = lBackup;
							Time[5].Item.Value = backupPulses.ElementAt(0).SeqID.Value;
						}
						else
						{
							AQDebugAccess.Instance.DebugMessage(DebugCategory.Results, "Creating backup time : {0}", lBackup.ToString());

							// Otherwise a BACKUP_CALCULATED pulse is added for that lane and lap,
							// passing the first contact's SeqID, and the returned id goes into
							// slot 5.
							var seqid = oos.AddBackupPulseDRC(P_Type.BACKUP_CALCULATED, lBackup, pulseList.ElementAt(0).Lap.Value, pulseList.ElementAt(0).Lane.Value, Contact.Backup, pulseList.ElementAt(0).SeqID.Value);
							Time[5].Item.Value = seqid;
						}
						break;
					}
				case 3:
					{
						// With three contacts the middle one by pulse time is the backup. Example:
						// times 10, 12 and 11 order to 10, 11, 12, and the pulse at 11 is chosen.
						var orderedBx = pulseList.OrderBy(pp => pp.TimeOfPulse.Value.SignedTime);
						if (!orderedBx.ElementAt(1).IsOfficialTime.Value)
							orderedBx.ElementAt(1).PulseType = P_Type.BACKUP_PULSE;
						// Removes the backup pulse of that lane and lap through the timing event,
						// since a real contact now serves as backup.
						oos.RemoveBackupPulseDRC(pulseList[0].Lane.Value, pulseList[0].Lap.Value);
						Time[5].Item.Value = orderedBx.ElementAt(1).SeqID.Value;
						break;
					}
				default:
					Time[5].Item.Value = 0;
					break;
				}

				// DeltaTime is read after slot 5 is set, so it uses the newly chosen backup.
				var calculate = DeltaTime;
				if (calculate != null)
				{
					var overTime = CurrentMeetGlobalsCtx.TimingParams.DeltaBackupOver;
					// Over-limit needs a non-negative delta above DeltaBackupOver. Example: delta
					// 0.30 against a limit of 0.20 sets the flag.
					DtBupTimeOverLimit.Value = calculate.Negative != true && calculate > new StTime(StPrecision.DefaultStPrecision, overTime);
					var underTime = CurrentMeetGlobalsCtx.TimingParams.DeltaBackupUnder;
					// Under-limit needs a negative delta below minus DeltaBackupUnder. Example:
					// delta -0.30 against 0.20 sets the flag, while -0.10 clears it.
					DtBupTimeUnderLimit.Value = calculate.Negative && calculate < new StTime(StPrecision.DefaultStPrecision, -underTime);
				}
				
				return Time[5].Item.Value;
			}
			catch (Exception ex)
			{
				// Failures are logged and the method returns 0, the same value as having no
				// backup.
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			return 0;
		}

		/// <summary>
		/// Get parent's timing event
		/// </summary>
		/// <returns>Timing event</returns>
		public TimingEvents GetCurrentTimingEvent()
		{
			// Returns null whenever the lap is not yet attached to a heat.
			var header = GetHeatParent();
			if (header == null)
				return null;

			return header.MyTimingEvent;
		}

		public MvvmExtCstCompOneLane LaneParent => GetLaneParent();

		/// <summary>
		/// Get parent's lane
		/// </summary>
		public MvvmExtCstCompOneLane GetLaneParent()
		{
			// Requires Parent to be a MvvmExtCstCompOneLapObsArray. Otherwise the cast yields null
			// and reading its Parent throws.
			return (Parent as MvvmExtCstCompOneLapObsArray).Parent as MvvmExtCstCompOneLane;
		}

		/// <summary>
		/// Get parent's heat
		/// </summary>
		/// <returns>Heat</returns>
		public MvvmExtCstCompOneHeat GetHeatParent()
		{
			var laneParent = GetLaneParent();
			if (laneParent != null)
			{
				// The lane's parent must be the lane map bin, whose parent is the heat; any other
				// shape returns null.
				return (laneParent.Parent as MvvmExtCstCompOneLaneObsMapBin)?.Parent as MvvmExtCstCompOneHeat;
			}
			return null;
		}


		/// <summary>
		/// Return lap distance in meter
		/// </summary>
		/// <returns>Lap distance</returns>
		public String GetLapDistanceStr()
		{
			// No null checks, so a heat parent and lap info are required. A Distance of 50 gives
			// "50m".
			return GetHeatParent().LapsInfo.GetLapInfo(Lap.Value).Distance + "m";
		}

		/// <param name="newSeqId">
		///		-3 = use backup time
		///		-2 = edit time
		///		-1 = stop
		///		other = new pulse
		///</param>
		public bool ChangedTouchpad(int newSeqId)
		{
			// Step marker passed to LogException so a logged failure shows which stage (0, 10, 20
			// or 30) was reached.
			var test = 0;
			try
			{
				// The current official pulse is demoted first, mapping each official type back to
				// its non-official counterpart.
				if (OfficialTimePulse != null)
				{
					switch (OfficialTimePulse.PulseType)
					{
						case P_Type.OFFICIAL_PULSE:
							OfficialTimePulse.PulseType = P_Type.RAW_PULSE;
							break;
						case P_Type.BACKUP_CALCULATED_OFFICIAL:
							OfficialTimePulse.PulseType = P_Type.BACKUP_CALCULATED;
							break;
						case P_Type.OFFICIAL_EDITED:
							// An edited official time is removed from the timing event instead of
							// being retyped.
							GetCurrentTimingEvent().RemoveBackupPulseDRC(OfficialTimePulse.Lane.Value, OfficialTimePulse.Lap.Value);
							break;
						case P_Type.BACKUP_PULSE_OFFICIAL:
							OfficialTimePulse.PulseType = P_Type.BACKUP_PULSE;
							break;
						default:
							OfficialTimePulse.PulseType = P_Type.UNDEFINED;
							break;
					}
				}
				test = 10;
				uint seqId;
				switch (newSeqId)
				{
					// Opens the edit popup. The popup call comes before EditedTime is checked, so
					// the entered value is read once the popup has returned.
					case -2:
					{
						// Start the edit time process View
						var editTime = new EditTimeView();
						var cContainer = Misc.GetFromDictionnary("TimingView") as StUserControl;
						if (cContainer != null)
							editTime.Owner = Window.GetWindow(cContainer);

						var dData = editTime.DataContext as EditTimeViewModel;
						// ReSharper disable once PossibleNullReferenceException
						dData.InitString(Contact.TouchPad);
						AQPopupsAccess.Instance.CreateMyPopup(editTime,this, "PopupCommand",true);

						// A null EditedTime means nothing was entered, yet the method still
						// returns true after the demotion above.
						if (dData.EditedTime != null)
						{
							var li = GetCurrentTimingEvent().m_CurrentHeat.LapsInfo.GetLapInfo(Lap.Value);

							if (li != null)
							{
								GetLaneParent().CurrentLap.Value = li.Lap;
								if (li.Side == HASide.Left)
									GetLaneParent().LeftLap.Value = li.LapNbForSide;
								if (li.Side == HASide.Right)
									GetLaneParent().RightLap.Value = li.LapNbForSide;

								GetLaneParent().ArmDisarmTP(li.Side, false, ArmTPSource.ManualCommand);
								// The edited time is applied through a OneLap bound to this lap
								// rather than by writing slot 0 here.
								var lap = new OneLap( null ) {m_DRCOneLap = this};
								lap.OnNewEditedTime(Contact.TouchPad, dData.EditedTime);

								//Set Lane Status to Finished if needed
								if (li.IsFinish)
									GetLaneParent().SetLaneStatus(li.Side, LaneStatus.Finished);
							}
							AQPrinterAccess.Instance.PrintEditTime(true, this);
						}
						// The edit path returns here, skipping the ranking, platform relink and IO
						// message below.
						return true;
					}
					case -1:
					{
						seqId = 0;
						break;
					}
					case -3:
					{
						// The -3 path can return false after the demotion above, leaving no
						// official pulse marked.
						var i = BackupTimesPulse;
						if (i == null)
							return false;
						seqId = i.SeqID.Value;
						AQPrinterAccess.Instance.PrintTakeBackupTime(true, this);
						break;
					}
					default:
					{
						// Any other value is taken as a pulse SeqID; -1 above clears the slot by
						// storing 0.
						seqId = (uint)newSeqId;
						AQPrinterAccess.Instance.PrintPulseSelected(true, this);
						break;
					}
				}
				Time[0].Item.Value = seqId;

				// The new official pulse is promoted according to its current type. Other types
				// keep their value but still get their net time updated.
				if (OfficialTimePulse != null)
				{
					switch (OfficialTimePulse.PulseType) {
						case P_Type.UNDEFINED:
						case P_Type.RAW_PULSE:
							OfficialTimePulse.PulseType = P_Type.OFFICIAL_PULSE;
							break;
						case P_Type.BACKUP_PULSE:
							OfficialTimePulse.PulseType = P_Type.BACKUP_PULSE_OFFICIAL;
							break;
						case P_Type.BACKUP_CALCULATED:
							OfficialTimePulse.PulseType = P_Type.BACKUP_CALCULATED_OFFICIAL;
							break;
					}
					OfficialTimePulse.CallUpdateNetTime();
				}

				test = 20;
				// The lane's current lap only moves forward; setting an earlier lap leaves it
				// unchanged.
				GetLaneParent().CurrentLap.Value = Math.Max(GetLaneParent().CurrentLap.Value, Lap.Value);
				GetHeatParent().ComputeRanking(Lap.Value, false);
				GetHeatParent().UpdateAllRanks();

				// Relinking the platform pulse with its own id makes its ReferenceSeqId point at
				// the new official pulse.
				var ooPlatform = PlatformTimePulse;
				if (ooPlatform != null)
					ChangedPlatform((int)ooPlatform.SeqID.Value);

				test = 30;
				//Internal message SyreDor.Class.IODSRaceEvent.EditedTimeChange
				var io = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.EditedTimeChange) { PulseSeqId = seqId, Lane = LaneParent.Lane.Value, Rank = LaneParent.CurrentMvvmLap.Rank.Value};
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.DirectCmd, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);

				this.NotifyPropertyChanged(nameof(OfficialTimePulse));

				// Side lap counters and times are only shown for the current heat.
				if (GetHeatParent().IsCurrentHeat.Value)
				{
					var li = GetLaneParent().LapsInfo.GetLapInfo(Lap.Value);
					if (li != null)
					{
						string sTime = "";
						if (OfficialTimePulse != null)
							sTime = OfficialTimePulse.GetDisplayString();
						if (li.Side == HASide.Left)
						{
							// The counter is only raised, and the time is shown only when the
							// counter equals this lap's number for its side. Example: LeftLap 3
							// with LapNbForSide 2 changes nothing, while LapNbForSide 4 raises it
							// to 4 and writes the time.
							if (GetLaneParent().LeftLap.Value < li.LapNbForSide)
								GetLaneParent().LeftLap.Value = li.LapNbForSide;
							if (GetLaneParent().LeftLap.Value == li.LapNbForSide)
								GetLaneParent().LeftLapTime.Value = sTime;
						}
						else if (li.Side == HASide.Right)
						{
							if (GetLaneParent().RightLap.Value < li.LapNbForSide)
								GetLaneParent().RightLap.Value = li.LapNbForSide;
							if (GetLaneParent().RightLap.Value == li.LapNbForSide)
								GetLaneParent().RightLapTime.Value = sTime;
						}
					}
					GetLaneParent().UpdateLaneStatus(GetLaneParent().CurrentLap.Value);
				}

				return true;
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, test, ex.Message, EventLogEntryType.Error);
			}
			return false;
		}

		public void ChangedPlatform(int newSeqId)
		{
			// Edit (-2) and backup (-3) requests are logged and leave seqId at 0, so slot 1 is
			// cleared.
			if (PlatformTimePulse != null)
				PlatformTimePulse.PulseType = P_Type.RAW_PULSE;

			uint seqId = 0;
			switch (newSeqId)
			{
				case -2:
					{
						Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, "Should not process Edit Pulse here", EventLogEntryType.Error);
						break;
					}
				case -1:
					{
						seqId = 0;
						break;
					}
				case -3:
					{
						Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, "Should not process Edit Pulse here", EventLogEntryType.Error);
						break;
					}
				default:
					{
						seqId = (uint)newSeqId;
						break;
					}
			}
			// Reading the timing event here has no null check, so the lap must belong to a heat
			// with a timing event.
			Time[1].Item.Value = seqId;
			var platform = GetCurrentTimingEvent().GetPulse(seqId);
			// The platform pulse records the official pulse it belongs to.
			if (platform != null)
				platform.ReferenceSeqId.Value = Time[0].Item.Value;

			if (PlatformTimePulse != null)
			{
				PlatformTimePulse.PulseType = P_Type.OFFICIAL_PULSE;
				PlatformTimePulse.CallUpdateNetTime();
			}

			//Internal message SyreDor.Class.IODSRaceEvent.EditedTimeChange
			var io = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.EditedTimeChange) { PulseSeqId = seqId, Lane = LaneParent.Lane.Value };
			AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.DirectCmd, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);

			this.NotifyPropertyChanged(nameof(PlatformTimePulse));
		}

		public void ChangedBx(int newSeqId, Contact contact)
		{
			MvvmExtCstPoolEventsOnePulse prev, actual;
			int pid;
			// Maps the contact to its slot, 2 to 4. Any other contact returns before anything
			// changes.
			switch (contact)
			{
				case Contact.B1:
					prev = B1Pulse; pid = 2;
					break;
				case Contact.B2:
					prev = B2Pulse; pid = 3;
					break;
				case Contact.B3:
					prev = B3Pulse; pid = 4;
					break;
				default:
					return;
			}

			if (prev != null)
				prev.PulseType = P_Type.RAW_PULSE;

			// As in ChangedPlatform, -2 and -3 are only logged and clear the slot.
			uint seqId = 0;
			switch (newSeqId)
			{
				case -2:
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, "Should not process Edit Pulse here", EventLogEntryType.Error);
					break;
				}
				case -1:
				{
					seqId = 0;
					break;
				}
				case -3:
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, "Should not process Edit Pulse here", EventLogEntryType.Error);
					break;
				}
				default:
				{
					seqId = (uint)newSeqId;
					break;
				}
			}
			Time[pid].Item.Value = seqId;
			switch (contact)
			{
				case Contact.B1:
					actual = B1Pulse;
					break;
				case Contact.B2:
					actual = B2Pulse;
					break;
				case Contact.B3:
					actual = B3Pulse;
					break;
				default:
					return;
			}

			// A pulse whose SeqID is 0 is never promoted.
			if (actual != null && actual.SeqID.Value > 0)
			{
				actual.PulseType = P_Type.OFFICIAL_PULSE;
				actual.CallUpdateNetTime();
			}

			// The backup choice and the delta flags are recomputed from all three contacts after
			// this one changes.
			DetermineBackupPulse();
			if (actual != null)
				GetLaneParent().CurrentLap.Value = Math.Max(GetLaneParent().CurrentLap.Value, actual.Lap.Value);

			//Internal message SyreDor.Class.IODSRaceEvent.EditedTimeChange
			var io = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.EditedTimeChange) { PulseSeqId = seqId, Lane = LaneParent.Lane.Value };
			AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.DirectCmd, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
		}

		public void UpdateCompetitorName()
		{
			// Non-relay races always use competitor index 0; relays pick the competitor swimming
			// this lap.
			var index = 0;
			if (GetHeatParent().LapsInfo.IsRaceRelay)
				index = GetLaneParent().DetermineRelayCompetitorIndex(Lap.Value);

			CompetitorName.Value = GetLaneParent().GetCompetitorName(index);
		}
	}
}
