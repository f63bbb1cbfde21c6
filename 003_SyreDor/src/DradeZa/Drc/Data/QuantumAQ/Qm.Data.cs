/*
 * Keeps the view-model state of one lane in a pool race heat: competitor data, per-side lap
 * counts, touchpad arming with timed progress bars, reaction and relay times, rank display and
 * competitor status. Timing pulses enter through SetCurrentPulseSeqIdChanged and through timer
 * callbacks scheduled on DrcApp (backup time, relay window, reaction window, display clearing),
 * and each one updates lap records in Laps, the per-side state and the heat returned by
 * GetHeatParent. Property-change handlers wired in ConstructExt chain the steps: a new platform
 * seq id leads to ManageReactionTime, a full arm progress arms the touchpad, and the arm flags
 * refresh heat-level state. Persistence members forward to the wrapped Data object, while the
 * extra CustomDataWrapper values live either in this instance or in a dictionary shared by every
 * instance.
 */
using SyreDor;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace DradeZa.Drc.Data.QuantumAQ
{
	///<summary>
	/// Class MvvmExtCstCompOneLane
	///</summary>
	public sealed class MvvmExtCstCompOneLane : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Wrappers added through AddCustomDW without a static key; the list is created on first
		/// use and belongs to this instance, so OnSave, OnCancel, OnClear and OnCopyTo walk it only
		/// when it is non-null.
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW;
		/// <summary>
		/// Static, so one dictionary serves every instance of this class: a wrapper registered
		/// under a key is the same object in all lanes, and each lane's OnSave, OnCancel and
		/// OnClear acts on all of them.
		/// </summary>
		private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
		/// <summary>
		/// Side on which the lane's next touch is expected; set by UpdateRankAndDirection and
		/// IncrementLaps, flipped by ToggleNextTouch, and read through NextTouch and
		/// UpdateCurrentRank.
		/// </summary>
		private HASide m_NextTouch;

		/// <summary>
		/// Generated lane object that this extension wraps; the lap list, competitor ids, lane
		/// number, sort id and status come from it, and the persistence members further down
		/// forward to it.
		/// </summary>
		public MvvmCstCompOneLane Data { get; private set; }
		/// <summary>
		/// Expected to be the lane map (MvvmExtCstCompOneLaneObsMapBin) whose own Parent is the
		/// heat; GetHeatParent returns null for any other shape.
		/// </summary>
		public object Parent { get; private set; }

		/// <summary>
		/// Builds every custom wrapper before InitDefaultValues writes to them, and subscribes the
		/// handlers only afterwards, so the default writes fire none of the handlers attached
		/// below; the two commands are created last.
		/// </summary>
		private void ConstructExt()
		{
			CompetitorName = new CustomDataWrapper<string>();
			TeamName = new CustomDataWrapper<string>();
			CompetitorCategory = new CustomDataWrapper<string>();
			CompetitorNation = new CustomDataWrapper<string>();
			CompetitorClub = new CustomDataWrapper<string>();
			CompetitorBirthYear = new CustomDataWrapper<string>();
			CompetitorScbName = new CustomDataWrapper<string>();
			CompetitorRelay = new CustomDataWrapper<int>();
			StatusDesc = new CustomDataWrapper<string>();
			StatusDescAbbrev = new CustomDataWrapper<string>();
			ShowLeftSide = new CustomDataWrapper<bool>();
			ShowRightSide = new CustomDataWrapper<bool>();
			LeftLapTime = new CustomDataWrapper<string>();
			RightLapTime = new CustomDataWrapper<string>();
			LeftLap = new CustomDataWrapper<int>();
			RightLap = new CustomDataWrapper<int>();
			LeftModuleStatus = new CustomDataWrapper<int>();
			RightModuleStatus = new CustomDataWrapper<int>();
			RightTPIsPressed = new CustomDataWrapper<int>();
			LeftTPIsPressed = new CustomDataWrapper<int>();
			RightReactionTime = new CustomDataWrapper<string>();
			LeftReactionTime = new CustomDataWrapper<string>();
			RankAndDirection = new CustomDataWrapper<string>();
			Rank = new CustomDataWrapper<int>();
			RankOrder = new CustomDataWrapper<int>();
			SummaryRank = new CustomDataWrapper<int>();
			ExpectedRightLap = new CustomDataWrapper<int>();
			ExpectedLeftLap = new CustomDataWrapper<int>();
			LeftLaneStatus = new CustomDataWrapper<LaneStatus>();
			RightLaneStatus = new CustomDataWrapper<LaneStatus>();
			ShowRightLaneActions = new CustomDataWrapper<bool>();
			ShowLeftLaneActions = new CustomDataWrapper<bool>();
			IsLaneON = new CustomDataWrapper<bool>();
			IsLaneDSQ = new CustomDataWrapper<bool>();
			IsLaneDNF = new CustomDataWrapper<bool>();
			IsLaneDNS = new CustomDataWrapper<bool>();
			IsLeftArmed = new CustomDataWrapper<bool>();
			IsRightArmed = new CustomDataWrapper<bool>();
			RecordType = new CustomDataWrapper<string>();
			CurrentPulseSeqId = new CustomDataWrapper<uint>();
			CurrentPlatformSeqId = new CustomDataWrapper<uint>();
			DeltaBackupTime = new CustomDataWrapper<StTime>();
			RightArmProgress = new TimeProgress();
			LeftArmProgress = new TimeProgress();
			WarningFlagTooltip = new CustomDataWrapper<string>();
			WarningFlag = new CustomDataWrapper<bool>();
			ShowQuickBackupTimePBLeft = new CustomDataWrapper<bool>();
			ShowQuickBackupTimePBRight = new CustomDataWrapper<bool>();
			// DeltaBackupTime starts out holding an StTime instance rather than the wrapper's
			// default value.
			DeltaBackupTime.Value = new StTime();
			InitDefaultValues();

			// StatusId and CurrentLap are wrappers owned by Data; their handlers ignore
			// notifications whose PropertyName is not Value.
			StatusId.PropertyChanged += (s, a) => OnStatusIdChanged(a);
			// A changed CurrentPlatformSeqId, as written by DetermineReactionTimeAtStart and
			// DetermineLastTimeInWindow, runs OnCurrentPlatformSeqIdChanged and through it
			// ManageReactionTime.
			CurrentPlatformSeqId.PropertyChanged += (s, a) => OnCurrentPlatformSeqIdChanged(a);
			CurrentLap.PropertyChanged += (s, a) => OnCurrentLapChanged(a);
			// Left arm progress: a value of 100 arms the pad through ArmDisarmTP with AfterTime,
			// but only while the lane is on; every other value change sends a disarm to the
			// hardware and clears IsLeftArmed.
			LeftArmProgress.PerCent2_3.PropertyChanged += (s, a) =>
			{
				if (a.PropertyName != "Value")
				{
					return;
				}
				if (LeftArmProgress.PerCent2_3.Value == 100)
				{
					if (IsLaneON.Value)
					{
						ArmDisarmTP(HASide.Left, true, ArmTPSource.AfterTime);
					}
				}
				else
				{
					TimerActionAccess.Instance.ArmTouchPad(HASide.Left, Lane.Value, false);
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} {1} is DisArmed", new object[] { Lane.Value, HASide.Left.ToString() });
					IsLeftArmed.Value = false;
				}
			};
			// Right arm progress follows the same rule without an IsLaneON test: 100 calls
			// ArmDisarmTP with AfterTime, and any other value disarms the right pad and clears
			// IsRightArmed.
			RightArmProgress.PerCent2_3.PropertyChanged += (s, a) =>
			{
				if (a.PropertyName != "Value")
				{
					return;
				}
				if (RightArmProgress.PerCent2_3.Value == 100)
				{
					ArmDisarmTP(HASide.Right, true, ArmTPSource.AfterTime);
					return;
				}
				TimerActionAccess.Instance.ArmTouchPad(HASide.Right, Lane.Value, false);
				AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} {1} is DisArmed", new object[] { Lane.Value, HASide.Right.ToString() });
				IsRightArmed.Value = false;
			};
			// No PropertyName filter here, so any notification from an arm flag makes the heat
			// recount whether all lanes are armed and re-evaluate its first-lane status for this
			// lane.
			IsRightArmed.PropertyChanged += (s, a) =>
			{
				GetHeatParent().UpdateAreAllArmed();
				GetHeatParent().DetermineFirstLaneStatus(this);
			};
			IsLeftArmed.PropertyChanged += (s, a) =>
			{
				GetHeatParent().UpdateAreAllArmed();
				GetHeatParent().DetermineFirstLaneStatus(this);
			};

			// Both commands can always execute; ShowLaneActions receives the string parameters
			// built by MyContextMenu, and CancelArmTimeCommand receives a side name.
			ShowLaneActions = new StCommand();
			ShowLaneActions.CanExecuteDelegate = new Predicate<object>(CanOnShowLaneActions);
			ShowLaneActions.ExecuteDelegate = new Action<object>(OnShowLaneActions);
			CancelArmTimeCommand = new StCommand();
			CancelArmTimeCommand.CanExecuteDelegate = new Predicate<object>(CanOnCancelArmTime);
			CancelArmTimeCommand.ExecuteDelegate = new Action<object>(OnCancelArmTime);
		}

		/// <summary>
		/// Without staticKey the wrapper is per-instance and appended to m_CustomsDW. With a key,
		/// the first caller creates it and stores it in the static dictionary, and later callers
		/// from any instance get that same wrapper, so their initialValue and defaultValue are
		/// ignored. A key must always be used with the same FieldT, because the stored wrapper is
		/// cast back and a different type throws InvalidCastException.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> wrapper;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				wrapper = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				m_CustomsDW.Add(wrapper);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper existing;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out existing))
				{
					wrapper = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, wrapper);
				}
				else
				{
					wrapper = (CustomDataWrapper<FieldT>)(object)existing;
				}
			}
			return wrapper;
		}

		/// <summary>
		/// Same registration rules as the overload above, but the new wrapper is built over
		/// linkedEnumStorage instead of an initial value.
		/// </summary>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> wrapper;
			if (staticKey == null)
			{
				if (m_CustomsDW == null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				wrapper = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				m_CustomsDW.Add(wrapper);
			}
			else
			{
				if (m_SharedCustomsDW == null)
				{
					m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				DrcBaseDataWrapper existing;
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out existing))
				{
					wrapper = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, wrapper);
				}
				else
				{
					wrapper = (CustomDataWrapper<FieldT>)(object)existing;
				}
			}
			return wrapper;
		}

		private MvvmExtCstCompOneLane() { }

		/// <summary>
		/// Data and Parent are assigned first so that the handlers subscribed in ConstructExt can
		/// reach Data and, through Parent, the heat.
		/// </summary>
		internal MvvmExtCstCompOneLane(MvvmCstCompOneLane data, object parent)
		{
			this.Data = data;
			Parent = parent;
			ConstructExt();
		}

		/// <summary>
		/// Creates the lap-list extension once and caches it in the underlying array's
		/// m_PartialExt, so every read returns the same MvvmExtCstCompOneLapObsArray bound to this
		/// lane.
		/// </summary>
		public MvvmExtCstCompOneLapObsArray Laps
		{
			get
			{
				DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap> laps = this.Data.Laps;
				if (laps.m_PartialExt == null)
				{
					laps.m_PartialExt = new MvvmExtCstCompOneLapObsArray(laps, this);
				}
				return laps.m_PartialExt as MvvmExtCstCompOneLapObsArray;
			}
		}

		public DrcSimpleDataWrapper<int> CurrentLap { get { return this.Data.CurrentLap; } }

		/// <summary>
		/// Same lazy, cached extension for the competitor id map; in relay races UpdateTeamName
		/// reads index 0 as the team, and DetermineRelayCompetitorIndex picks the leg index, 1 on
		/// lap 0.
		/// </summary>
		public MvvmExtCstCompetitorsIdsObsMapBin CompetitorId
		{
			get
			{
				DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds> ids = this.Data.CompetitorId;
				if (ids.m_PartialExt == null)
				{
					ids.m_PartialExt = new MvvmExtCstCompetitorsIdsObsMapBin(ids, this);
				}
				return ids.m_PartialExt as MvvmExtCstCompetitorsIdsObsMapBin;
			}
		}

		public DrcSimpleDataWrapper<int> Lane { get { return this.Data.Lane; } }
		public DrcSimpleDataWrapper<int> SortId { get { return this.Data.SortId; } }
		public DrcSimpleDataWrapper<int> StatusId { get { return this.Data.StatusId; } }
		public DrcSimpleDataWrapper<string> LHandicap { get { return this.Data.LHandicap; } }

		/// <summary>
		/// Empty hooks, called at the end of OnSave, OnCancel, OnClear and OnCopyTo.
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

		private void CopyToExt(MvvmExtCstCompOneLane destination)
		{
		}

		/// <summary>
		/// ViewModel committed the changes, ObsCollection has to save it's values in the destination object / user destination object
		/// </summary>
		public void OnSave()
		{
			// Saves the per-instance wrappers and then the shared ones with ClearDirtyFlags;
			// shared wrappers get saved by whichever lane calls this.
			if (m_CustomsDW != null)
			{
				foreach (var e1 in m_CustomsDW) { e1.Save(DrcCommitFlags.ClearDirtyFlags); }
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var e1 in m_SharedCustomsDW.Values) { e1.Save(DrcCommitFlags.ClearDirtyFlags); }
			}
			SaveExt();
		}

		/// <summary>
		/// DataObject saved the changes, ObsCollection has to clean it's internal state / user destination object
		/// </summary>
		public void OnSaved() {}

		/// <summary>
		/// ViewModel committed the changes, ObsCollection has to save it's values in the destination object / isc monitor destination object
		/// </summary>
		public void OnCommit() {}

		/// <summary>
		/// ViewModel canceled the changes, ObsCollection has to restore the last saved state
		/// </summary>
		public void OnCancel()
		{
			// Cancel(true) on each wrapper, the instance list first, then the shared dictionary.
			if (m_CustomsDW != null)
			{
				foreach (var e1 in m_CustomsDW) { e1.Cancel(true); }
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var e1 in m_SharedCustomsDW.Values) { e1.Cancel(true); }
			}
			CancelExt();
		}

		/// <summary>
		/// Resets the Obs Item to their default values
		/// </summary>
		public void OnClear()
		{
			// Clear resets every wrapper, including the shared ones that all lanes see.
			if (m_CustomsDW != null)
			{
				foreach (var e1 in m_CustomsDW) { e1.Clear(); }
			}
			if (m_SharedCustomsDW != null)
			{
				foreach (var e1 in m_SharedCustomsDW.Values) { e1.Clear(); }
			}
			ClearExt();
		}

		/// <summary>
		/// copys the data to the ViewModel, the ObsCollections destination
		/// </summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			MvvmExtCstCompOneLane destination = dest as MvvmExtCstCompOneLane;
			if (destination != null)
			{
				// Copies pairwise by position, and only when both lanes have instance lists of
				// equal length; otherwise nothing is copied. Shared wrappers are not copied, since
				// both lanes already hold the same objects.
				if ((m_CustomsDW != null) && (destination.m_CustomsDW != null) && (m_CustomsDW.Count == destination.m_CustomsDW.Count))
				{
					for (int ii = 0; ii < m_CustomsDW.Count; ii++)
					{
						m_CustomsDW[ii].CopyTo(destination.m_CustomsDW[ii]);
					}
				}
				CopyToExt(destination);
			}
		}

		/// <summary>
		/// called by the parent that holds this object in an collection. remove is invalid and the object must be disposed by the parent 
		/// </summary>
		public void OnRemove() {}

		/// <summary>
		/// called after the entire document got disposed. application or user has to free the object by calling dispose
		/// </summary>
		public void OnDispose() {}

		#region INotifyPropertyChanged

		///<summary>
		/// Event notification interface. Forward this event to the ViewModels eventhandler
		///</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// called to forward the event to the ViewModel
		/// </summary>
		/// <param name="args">the event that must be forwarded to the most propertychanged eventhandler</param>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			// Raises PropertyChanged with this object as sender; NeedsNotifyPropertyChange tells
			// callers whether any handler is attached.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		public bool NeedsNotifyPropertyChange { get { return this.PropertyChanged != null; } }

		#endregion

		#region INotifyCollectionChanged

		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
		}

		public void OnCollectionChange()
		{
		}

		#endregion

		public IMvvmObjectInfo ObjectInfo { get { return Data.ObjectInfo; } }

		/// <summary>
		/// an Item has beaen created in a collection ViewModels must sync that somewhere
		/// </summary>
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
		}

		#region MvvmDispatch

		public int ExtVersion { get { return 5; } }

		#endregion

		/// <summary>
		/// The members from here through Dispose forward to Data, so dirty state, notification
		/// switches, parsing and persistence are those of the wrapped object, not of the custom
		/// wrappers.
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

		public void Parse(string s, StPrecision stTimePrecision = StPrecision.Default)
		{
			Data.Parse(s, stTimePrecision);
		}

		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.ApplyAsync)
		{
			Data.Save(autoCommit);
		}

		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		public void Commit(DrcCommitFlags flags = DrcCommitFlags.Apply)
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

		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Default)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		#region IMvvmObject

		/// <summary>
		/// Copies only Data; OnCopyTo handles the custom wrappers.
		/// </summary>
		public void CopyTo(MvvmExtCstCompOneLane destination)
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

		/// <summary>
		/// Disposes only Data.
		/// </summary>
		public void Dispose()
		{
			Data.Dispose();
		}

		#endregion

		#region Custom properties

		/// <summary>
		/// Arming progress per side; ConstructExt watches their PerCent2_3 value to arm or disarm,
		/// and StartLane, UpdateLaneStatus, IncrementLaps, DecrementLaps and the backup-time
		/// actions restart or reset them.
		/// </summary>
		public TimeProgress LeftArmProgress { get; set; }
		public TimeProgress RightArmProgress { get; set; }

		/// <summary>
		/// Read-only view of m_NextTouch.
		/// </summary>
		public HASide NextTouch { get { return m_NextTouch; } }

		/// <summary>
		/// Per-side flags that show a quick backup-time button; ComputeBackupTime sets them, and a
		/// counted touch, a lap change, a status wipe or the TakeBackupTime action clears them.
		/// </summary>
		public CustomDataWrapper<bool> ShowQuickBackupTimePBLeft { get; set; }
		public CustomDataWrapper<bool> ShowQuickBackupTimePBRight { get; set; }

		public StCommand CancelArmTimeCommand { get; private set; }
		public StCommand ShowLaneActions { get; private set; }

		/// <summary>
		/// Formats the official net time of the finish lap, or returns an empty string when that
		/// lap has no official pulse. GetLap may append lap records up to the finish lap as a side
		/// effect.
		/// </summary>
		public string FinishTimeStr
		{
			get
			{
				OneLapInfo finishLap = LapsInfo.GetFinishLapInfo();
				MvvmExtCstPoolEventsOnePulse pulse = GetLap(finishLap.Lap).OfficialTimePulse;
				string result = "";
				if (pulse != null)
				{
					result = pulse.NetTime.Value.AQFormated();
				}
				return result;
			}
		}

		/// <summary>
		/// Tooltip text for the current lap's backup time on the left side: the formatted time,
		/// followed by the formatted delta in parentheses when DeltaTime is set. Null when there is
		/// no current lap, the lap is not on the left side, or no backup net time exists; an
		/// exception is logged and gives an empty string.
		/// </summary>
		public string LeftLapTimeToolTip
		{
			get
			{
				try
				{
					if (CurrentMvvmLap == null)
					{
						return null;
					}
					OneLapInfo lapInfo = LapsInfo.GetLapInfo(CurrentMvvmLap.Lap.Value);
					if (lapInfo == null)
					{
						return null;
					}
					if (lapInfo.Side != HASide.Left)
					{
						return null;
					}
					if (CurrentMvvmLap.BackupTimesPulse == null)
					{
						return null;
					}
					StTime backupTime = CurrentMvvmLap.BackupTimesPulse.NetTime.Value;
					if (backupTime == null)
					{
						return null;
					}
					string text = backupTime.AQFormated();
					StTime delta = CurrentMvvmLap.DeltaTime;
					if (delta != null)
					{
						text = text + "(" + delta.AQDeltaFormated() + ")";
					}
					return text;
				}
				catch (Exception ex)
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
				return "";
			}
		}

		/// <summary>
		/// Right-side twin of LeftLapTimeToolTip; here a missing backup pulse returns an empty
		/// string instead of null.
		/// </summary>
		public string RightLapTimeToolTip
		{
			get
			{
				try
				{
					if (CurrentMvvmLap == null)
					{
						return null;
					}
					OneLapInfo lapInfo = LapsInfo.GetLapInfo(CurrentMvvmLap.Lap.Value);
					if (lapInfo == null)
					{
						return null;
					}
					if (lapInfo.Side != HASide.Right)
					{
						return null;
					}
					if (CurrentMvvmLap.BackupTimesPulse == null)
					{
						return "";
					}
					StTime backupTime = CurrentMvvmLap.BackupTimesPulse.NetTime.Value;
					if (backupTime == null)
					{
						return null;
					}
					string text = backupTime.AQFormated();
					StTime delta = CurrentMvvmLap.DeltaTime;
					if (delta != null)
					{
						text = text + "(" + delta.AQDeltaFormated() + ")";
					}
					return text;
				}
				catch (Exception ex)
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				}
				return "";
			}
		}

		/// <summary>
		/// Per-side display values; the left and right sets mirror each other and InitDefaultValues
		/// resets most of them.
		/// </summary>
		public CustomDataWrapper<string> LeftLapTime { get; set; }
		public CustomDataWrapper<int> LeftLap { get; set; }
		public CustomDataWrapper<string> LeftReactionTime { get; set; }
		public CustomDataWrapper<int> LeftModuleStatus { get; private set; }
		public CustomDataWrapper<int> LeftTPIsPressed { get; private set; }
		public CustomDataWrapper<bool> ShowLeftLaneActions { get; private set; }
		public CustomDataWrapper<LaneStatus> LeftLaneStatus { get; private set; }
		public CustomDataWrapper<bool> ShowRightSide { get; set; }
		public CustomDataWrapper<string> RightLapTime { get; set; }
		public CustomDataWrapper<int> RightLap { get; set; }
		public CustomDataWrapper<string> RightReactionTime { get; set; }
		public CustomDataWrapper<int> RightModuleStatus { get; private set; }
		public CustomDataWrapper<int> RightTPIsPressed { get; private set; }
		public CustomDataWrapper<bool> ShowRightLaneActions { get; private set; }
		public CustomDataWrapper<LaneStatus> RightLaneStatus { get; private set; }
		public CustomDataWrapper<bool> ShowLeftSide { get; set; }
		/// <summary>
		/// Lap index that each side waits for next, written by ComputeExpectedLaps; 0 means none
		/// computed yet, which IncrementLaps reads as lap 1.
		/// </summary>
		public CustomDataWrapper<int> ExpectedRightLap { get; private set; }
		public CustomDataWrapper<int> ExpectedLeftLap { get; private set; }
		public CustomDataWrapper<string> RankAndDirection { get; private set; }
		public CustomDataWrapper<int> Rank { get; private set; }
		public CustomDataWrapper<int> RankOrder { get; private set; }
		public CustomDataWrapper<int> SummaryRank { get; private set; }
		/// <summary>
		/// IsLaneON and the three status flags are derived from StatusId in SetCompetitorStatus.
		/// </summary>
		public CustomDataWrapper<bool> IsLaneON { get; private set; }
		public CustomDataWrapper<bool> IsLaneDSQ { get; private set; }
		public CustomDataWrapper<bool> IsLaneDNF { get; private set; }
		public CustomDataWrapper<bool> IsLaneDNS { get; private set; }
		/// <summary>
		/// CurrentPulseSeqId is the seq id of the last timing pulse handled for this lane; a change
		/// of CurrentPlatformSeqId triggers reaction-time handling.
		/// </summary>
		public CustomDataWrapper<uint> CurrentPulseSeqId { get; set; }
		public CustomDataWrapper<uint> CurrentPlatformSeqId { get; set; }
		public CustomDataWrapper<string> WarningFlagTooltip { get; set; }
		public CustomDataWrapper<bool> WarningFlag { get; set; }
		public CustomDataWrapper<StTime> DeltaBackupTime { get; private set; }
		public CustomDataWrapper<bool> IsLeftArmed { get; private set; }
		public CustomDataWrapper<bool> IsRightArmed { get; private set; }
		public CustomDataWrapper<string> RecordType { get; set; }
		public CustomDataWrapper<string> CompetitorName { get; private set; }
		public CustomDataWrapper<string> TeamName { get; private set; }
		public CustomDataWrapper<string> CompetitorCategory { get; private set; }
		public CustomDataWrapper<string> CompetitorNation { get; private set; }
		public CustomDataWrapper<string> CompetitorClub { get; private set; }
		public CustomDataWrapper<string> CompetitorBirthYear { get; private set; }
		public CustomDataWrapper<string> CompetitorScbName { get; private set; }
		public CustomDataWrapper<int> CompetitorRelay { get; private set; }
		public CustomDataWrapper<string> StatusDesc { get; private set; }
		public CustomDataWrapper<string> StatusDescAbbrev { get; private set; }

		/// <summary>
		/// Pool config of the current meet, read from the global context rather than from the heat.
		/// </summary>
		public MvvmExtCstPoolConfig MyPoolConfig
		{
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig; }
		}

		/// <summary>
		/// Lap layout of the heat; nearly every lap lookup in this class goes through it.
		/// </summary>
		public LapsInfo LapsInfo
		{
			get { return GetHeatParent().LapsInfo; }
		}

		/// <summary>
		/// Lap record for CurrentLap, or null when AQUtils.CheckLimits rejects CurrentLap for the
		/// range 0 to Laps.Count - 1, so this getter does not extend the list through GetLap.
		/// </summary>
		public MvvmExtCstCompOneLap CurrentMvvmLap
		{
			get
			{
				if (AQUtils.CheckLimits(CurrentLap.Value, 0, Laps.Count() - 1))
				{
					return GetLap(CurrentLap.Value);
				}
				return null;
			}
		}

		public GlobalsContext CurrentMeetGlobalsCtx
		{
			get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; }
		}

		/// <summary>
		/// Getter with a side effect: it sets the heat's ActiveSide before building the menu, and
		/// MyContextMenu reads that side to suffix each command parameter, e.g. AddLapLeft.
		/// </summary>
		public ObservableCollection<WPFMenuItem> MyContextMenuLeft
		{
			get
			{
				GetHeatParent().ActiveSide.Value = HASide.Left;
				return MyContextMenu;
			}
		}

		public ObservableCollection<WPFMenuItem> MyContextMenuRight
		{
			get
			{
				GetHeatParent().ActiveSide.Value = HASide.Right;
				return MyContextMenu;
			}
		}

		/// <summary>
		/// Builds a new menu on every read from the competitor status: OK adds lap -1 and +1, arm,
		/// disarm and, on the finish side, edit finish; any status but NONE adds DSQ, DNS and DNF
		/// with an icon on the current one; OK also adds take backup time; Used/Unused and the lane
		/// entry always appear.
		/// </summary>
		public ObservableCollection<WPFMenuItem> MyContextMenu
		{
			get
			{
				string header;
				ObservableCollection<WPFMenuItem> menu = new ObservableCollection<WPFMenuItem>();
				string sideName = "Left";
				if (GetHeatParent().ActiveSide.Value == HASide.Right)
				{
					sideName = "Right";
				}
				WPFMenuItem item;
				if (GetCompetitorStatus() == CompetitorStatus.OK)
				{
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_RemoveLap_MN", "Lap _-1");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "RemoveLap" + sideName;
					menu.Add(item);
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_AddLap_MN", "Lap _+1");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "AddLap" + sideName;
					menu.Add(item);
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_Arm_MN", "_Q: Arm touchpad");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "Arm" + sideName;
					menu.Add(item);
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_Disarm_MN", "_Y: DisArm touchpad");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "Disarm" + sideName;
					menu.Add(item);
					// Edit Finish Time is offered only when the active side is the side of the
					// finish lap.
					if (GetHeatParent().ActiveSide.Value == GetHeatParent().LapsInfo.GetFinishLapInfo().Side)
					{
						header = TranslateProvider.GetTranslation("TimingView_LaneMenu_EditFinish_MN", "Edit _Finish Time");
						item = new WPFMenuItem(header);
						item.Command = ShowLaneActions;
						item.CommandParameter = "EditFinishTime";
						menu.Add(item);
					}
				}
				if (GetCompetitorStatus() != CompetitorStatus.NONE)
				{
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_DSQ_MN", "_DSQ");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "SetDSQ" + sideName;
					if (GetCompetitorStatus() == CompetitorStatus.DSQ)
					{
						item.IconUrl = "/Images/Misc/ISDSQ.png";
					}
					menu.Add(item);
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_DNS_MN", "DN_S");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "SetDNS" + sideName;
					if (GetCompetitorStatus() == CompetitorStatus.DNS)
					{
						item.IconUrl = "/Images/Misc/ISDNS.png";
					}
					menu.Add(item);
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_DNF_MN", "DNF");
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "SetDNF" + sideName;
					if (GetCompetitorStatus() == CompetitorStatus.DNF)
					{
						item.IconUrl = "/Images/Misc/ISDNF.png";
					}
					menu.Add(item);
				}
				if (GetCompetitorStatus() == CompetitorStatus.OK)
				{
					header = TranslateProvider.GetTranslation("TimingView_LaneMenu_TakeBackupTime_MN", "Take _Backup Time");
					// Refreshes the lap's backup pulse so that the header can show the backup time
					// after the label.
					if (CurrentMvvmLap != null)
					{
						CurrentMvvmLap.DetermineBackupPulse();
						if (CurrentMvvmLap.BackupTimesPulse != null)
						{
							StTime backupTime = CurrentMvvmLap.BackupTimesPulse.NetTime.Value;
							if (backupTime != null)
							{
								header = header + " " + backupTime.AQFormated();
							}
						}
					}
					item = new WPFMenuItem(header);
					item.Command = ShowLaneActions;
					item.CommandParameter = "TakeBackupTime" + sideName;
					menu.Add(item);
				}
				header = TranslateProvider.GetTranslation("TimingView_LaneMenu_Used_MN", "_Used / Unused");
				item = new WPFMenuItem(header);
				item.Command = ShowLaneActions;
				item.CommandParameter = "Unused" + sideName;
				menu.Add(item);
				// The last item shows the lane number, e.g. #_4; its CloseMe parameter matches no
				// case in OnShowLaneActions, so choosing it only logs and runs the checks after
				// the switch there.
				header = "#_" + Lane.Value.ToString();
				item = new WPFMenuItem(header);
				item.Command = ShowLaneActions;
				item.CommandParameter = "CloseMe";
				menu.Add(item);
				return menu;
			}
		}

		#endregion

		/// <summary>
		/// On a lap change the relay leg's competitor is reloaded, the heat refreshes distances and
		/// its first-lane status, and both quick backup buttons are hidden.
		/// </summary>
		private void OnCurrentLapChanged(PropertyChangedEventArgs args)
		{
			if (args.PropertyName != "Value")
			{
				return;
			}
			AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "OnCurrentLapChanged Lane {0}: {1}", new object[] { Lane.Value, CurrentLap.Value });
			if (LapsInfo.IsRaceRelay)
			{
				UpdateCompetitorData(-1);
			}
			GetHeatParent().DisplayDistances();
			GetHeatParent().DetermineFirstLaneStatus(this);
			ShowQuickBackupTimePBLeft.Value = false;
			ShowQuickBackupTimePBRight.Value = false;
		}

		/// <summary>
		/// A new StatusId value refreshes the status description strings.
		/// </summary>
		private void OnStatusIdChanged(PropertyChangedEventArgs args)
		{
			if (args.PropertyName != "Value")
			{
				return;
			}
			UpdateStatusStrings();
		}

		/// <summary>
		/// Entry point for a timing pulse for this lane: it accepts either the pulse object or its
		/// uint seq id, and any other argument keeps the current CurrentPulseSeqId. Nothing happens
		/// when there is no pulse object and the id is 0.
		/// </summary>
		public void SetCurrentPulseSeqIdChanged(object pOrId)
		{
			// step records how far processing got and is passed to the exception log.
			int step = 0;
			MvvmExtCstPoolEventsOnePulse pulse = null;
			if (pOrId is MvvmExtCstPoolEventsOnePulse)
			{
				pulse = pOrId as MvvmExtCstPoolEventsOnePulse;
				CurrentPulseSeqId.Value = pulse.SeqID.Value;
			}
			else if (pOrId is uint)
			{
				CurrentPulseSeqId.Value = (uint)pOrId;
			}
			if (pulse == null && CurrentPulseSeqId.Value == 0)
			{
				return;
			}
			try
			{
				if (pulse == null)
				{
					// A seq id alone is resolved through the heat's timing event.
					pulse = GetCurrentTimingEvent().GetPulse(CurrentPulseSeqId.Value);
				}
				if (pulse == null)
				{
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "MvvmExtCstCompOneLane - OnCurrentPulseSeqIdChanged unable to read pulse data for seqId {0}", new object[] { CurrentPulseSeqId.Value });
					return;
				}
				step = 10;
				// The side lap and CurrentLap are set from the lap layout before ManageRank, which
				// writes into the record for CurrentLap.
				OneLapInfo lapInfo = LapsInfo.GetLapInfo(pulse.Lap.Value);
				if (lapInfo != null)
				{
					if (pulse.HaSide.Value == HASide.Left)
					{
						LeftLap.Value = lapInfo.LapNbForSide;
					}
					else
					{
						RightLap.Value = lapInfo.LapNbForSide;
					}
					CurrentLap.Value = lapInfo.Lap;
				}
				step = 20;
				// Only touchpad and backup pulses count as a touch here.
				if (pulse.ContactType.Value == Contact.TouchPad || pulse.PulseType == P_Type.BACKUP_PULSE || pulse.PulseType == P_Type.BACKUP_CALCULATED)
				{
					// On a side without touchpads, the backup pulse itself becomes the official
					// pulse.
					if (!GetHeatParent().MyPoolConfig.IsTP(pulse.HaSide.Value))
					{
						pulse.PulseType = P_Type.OFFICIAL_PULSE;
					}
					// Order matters: the rank is recorded and the direction text rebuilt first,
					// then the time is shown, printed and scheduled for clearing, and the lane
					// status restarts the arm progress.
					ManageRank(pulse.HaSide.Value);
					TouchAction(pulse.HaSide.Value, pulse.NetTime.Value);
					step = 30;
					AQPrinterAccess.Instance.PrintOfficialNetTime(pulse);
					step = 50;
					ManageTimers(pulse.HaSide.Value);
					step = 60;
					UpdateLaneStatus(pulse.Lap.Value);
					step = 70;
					// The running-time stop is set up on the side opposite the touch.
					ManageRTStop(pulse.HaSide.Value);
					if (pulse.HaSide.Value == HASide.Left)
					{
						ShowQuickBackupTimePBLeft.Value = false;
					}
					else
					{
						ShowQuickBackupTimePBRight.Value = false;
					}
				}
				// In relay races a platform window is scheduled after each pulse to find the
				// takeover pulse.
				if (LapsInfo.IsRaceRelay)
				{
					AQDebugAccess.Instance.DebugMessage(DebugCategory.ReactionTime, "Current SeqId = {0}, Lane = {1}", new object[] { CurrentPulseSeqId.Value, Lane.Value });
					ManageRelay(pulse.HaSide.Value);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Stores the platform pulse's seq id in slot 1 of its lap's Time list, beside the touch
		/// seq id that ManageRank puts in slot 0, then computes and shows the reaction or takeover
		/// time.
		/// </summary>
		private void OnCurrentPlatformSeqIdChanged(PropertyChangedEventArgs args)
		{
			try
			{
				if (args.PropertyName != "Value")
				{
					return;
				}
				MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse(CurrentPlatformSeqId.Value);
				if (pulse == null)
				{
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "MvvmExtCstCompOneLane - OnCurrentPlatformSeqIdChanged unable to read pulse data for seqId {0}", new object[] { CurrentPulseSeqId.Value });
					return;
				}
				int lap = pulse.Lap.Value;
				GetLap(lap).Time[1].Item.Value = CurrentPlatformSeqId.Value;
				ManageReactionTime();
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private bool CanOnCancelArmTime(object o)
		{
			return true;
		}

		/// <summary>
		/// Toggles arming for one side: the parameter Left selects the left side and any other
		/// value, null included, the right; an unarmed side is armed and an armed side disarmed,
		/// both as ManualCommand.
		/// </summary>
		public void OnCancelArmTime(object o)
		{
			if (o as string == "Left")
			{
				if (!IsLeftArmed.Value)
				{
					ArmDisarmTP(HASide.Left, true, ArmTPSource.ManualCommand);
					return;
				}
				ArmDisarmTP(HASide.Left, false, ArmTPSource.ManualCommand);
				return;
			}
			if (!IsRightArmed.Value)
			{
				ArmDisarmTP(HASide.Right, true, ArmTPSource.ManualCommand);
				return;
			}
			ArmDisarmTP(HASide.Right, false, ArmTPSource.ManualCommand);
		}

		/// <summary>
		/// Any side other than Left reports the right flag.
		/// </summary>
		public bool IsArmed(HASide side)
		{
			if (side == HASide.Left)
			{
				return IsLeftArmed.Value;
			}
			return IsRightArmed.Value;
		}

		/// <summary>
		/// Arms or disarms one side's touchpad. Arming first recomputes the expected lap and
		/// returns without arming when the side has no last lap or the expected lap lies past it,
		/// e.g. expected 5 against a last lap of 4 for that side. A manual arm only calls
		/// SetFull1_2 on the progress and returns before the hardware call, the armed flag and the
		/// leader event.
		/// </summary>
		public void ArmDisarmTP(HASide side, bool arm, ArmTPSource source)
		{
			if (arm)
			{
				ComputeExpectedLaps(side, true);
			}
			// On the left side the last-lap guard also covers a disarm request.
			if (side == HASide.Left)
			{
				OneLapInfo lastLap = LapsInfo.GetLastLapForSide(side);
				if (lastLap == null || ExpectedLeftLap.Value > lastLap.Lap)
				{
					return;
				}
				if (arm)
				{
					if (source == ArmTPSource.ManualCommand)
					{
						LeftArmProgress.SetFull1_2();
						return;
					}
					bool doArm = true;
					// With touchpads disabled for splits, the hardware arm is skipped unless the
					// side's next lap is the finish; the side is still flagged as armed, and the
					// heat's TPDisabledForSplits flag records which way it went.
					if (GetRaceParent().TPDisabledForSplits && !LapsInfo.GetNextLapForMySide(side, LeftLap.Value).IsFinish)
					{
						doArm = false;
						GetHeatParent().TPDisabledForSplits.Value = true;
					}
					if (doArm)
					{
						TimerActionAccess.Instance.ArmTouchPad(HASide.Left, Lane.Value, true);
						AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} Left is Armed", new object[] { Lane.Value });
						GetHeatParent().TPDisabledForSplits.Value = false;
					}
					IsLeftArmed.Value = true;
					// The running-time stop is set on the side just armed.
					SetUpRTStop(HASide.Left);
				}
				else
				{
					LeftArmProgress.Reset();
					TimerActionAccess.Instance.ArmTouchPad(HASide.Left, Lane.Value, false);
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} Left is Disarmed", new object[] { Lane.Value });
					IsLeftArmed.Value = false;
				}
			}
			else if (arm)
			{
				// The right side applies the same guards when arming, does not touch the heat's
				// TPDisabledForSplits flag, and its disarm branch below runs without the last-lap
				// check.
				OneLapInfo lastLap = LapsInfo.GetLastLapForSide(side);
				if (lastLap == null || ExpectedRightLap.Value > lastLap.Lap)
				{
					return;
				}
				if (source == ArmTPSource.ManualCommand)
				{
					RightArmProgress.SetFull1_2();
					return;
				}
				bool doArm = true;
				if (GetRaceParent().TPDisabledForSplits && !LapsInfo.GetNextLapForMySide(side, RightLap.Value).IsFinish)
				{
					doArm = false;
				}
				if (doArm)
				{
					TimerActionAccess.Instance.ArmTouchPad(HASide.Right, Lane.Value, true);
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} Right is Armed", new object[] { Lane.Value });
				}
				IsRightArmed.Value = true;
				SetUpRTStop(HASide.Right);
			}
			else
			{
				RightArmProgress.Reset();
				TimerActionAccess.Instance.ArmTouchPad(HASide.Right, Lane.Value, false);
				AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Lane {0} Right is Disarmed", new object[] { Lane.Value });
				IsRightArmed.Value = false;
			}
			if (arm)
			{
				// Leader test: rank 1, or no rank yet and this is the first lane in the heat's
				// results whose IsLaneON is set.
				bool isLeader = false;
				if (Rank.Value == 1)
				{
					isLeader = true;
				}
				else if (Rank.Value == 0)
				{
					if (GetHeatParent().LaneResults.FirstOrDefault(l => l.IsLaneON.Value).Lane.Value == Lane.Value)
					{
						isLeader = true;
					}
				}
				if (isLeader)
				{
					// The event carries the expected lap and switches to WaitingForFinish when
					// that lap is the finish.
					IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.WaitingForSplit);
					OneLapInfo expectedLap = LapsInfo.GetLapInfo(GetExpectedLap(side));
					ioData.Obj = expectedLap;
					if (expectedLap != null && expectedLap.IsFinish)
					{
						ioData.Subtype = IODSRaceEvent.WaitingForFinish;
					}
					AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
				}
			}
		}

		/// <summary>
		/// Returns 0 for a side that is neither Left nor Right.
		/// </summary>
		public int GetExpectedLap(HASide side)
		{
			if (side == HASide.Left)
			{
				return ExpectedLeftLap.Value;
			}
			if (side == HASide.Right)
			{
				return ExpectedRightLap.Value;
			}
			return 0;
		}

		/// <summary>
		/// When arming, the expected lap is the side's next lap after its lap count, or the finish
		/// lap + 1 when none remains, which makes the guard in ArmDisarmTP stop. Otherwise it is
		/// the side's previous lap, or 0 when there is none.
		/// </summary>
		public void ComputeExpectedLaps(HASide side, bool arm)
		{
			OneLapInfo nextLap = LapsInfo.GetNextLapForMySide(side, side == HASide.Left ? LeftLap.Value : RightLap.Value);
			OneLapInfo prevLap = LapsInfo.GetPrevLapForMySide(side, side == HASide.Left ? LeftLap.Value : RightLap.Value);
			if (arm)
			{
				int expected;
				if (nextLap == null)
				{
					expected = LapsInfo.GetFinishLapInfo().Lap + 1;
				}
				else
				{
					expected = nextLap.Lap;
				}
				if (side == HASide.Left)
				{
					ExpectedLeftLap.Value = expected;
					return;
				}
				ExpectedRightLap.Value = expected;
				return;
			}
			int previous = 0;
			if (prevLap != null)
			{
				previous = prevLap.Lap;
			}
			if (side == HASide.Left)
			{
				ExpectedLeftLap.Value = previous;
				return;
			}
			ExpectedRightLap.Value = previous;
		}

		/// <summary>
		/// Derives the overall lap from both side counts; the formulas assume laps alternate sides.
		/// With lap 0 on the left, left count n gives 2n and right count m gives 2m - 1; e.g. left
		/// 1 and right 2 give max(2, 3) = 3. With lap 0 on the right the two formulas swap.
		/// </summary>
		public void ComputeCurrentLap(HASide side)
		{
			int leftLap;
			if (LapsInfo.GetLapInfo(0).Side == HASide.Left)
			{
				leftLap = LeftLap.Value * 2;
			}
			else
			{
				leftLap = LeftLap.Value * 2 - 1;
			}
			int rightLap;
			if (LapsInfo.GetLapInfo(0).Side == HASide.Left)
			{
				rightLap = RightLap.Value * 2 - 1;
			}
			else
			{
				rightLap = RightLap.Value * 2;
			}
			CurrentLap.Value = Math.Max(leftLap, rightLap);
		}

		private bool CanOnShowLaneActions(object o)
		{
			return true;
		}

		/// <summary>
		/// Runs a lane action named by a string, mostly from MyContextMenu. Status actions rerun
		/// the rankings afterwards, and an action that switches the lane on either reinitialises it
		/// while the heat waits for start or arms both sides manually.
		/// </summary>
		public void OnShowLaneActions(object o)
		{
			// Captured before the switch so that an off-to-on change can be detected at the end.
			bool wasLaneOn = IsLaneON.Value;
			bool statusChanged = false;
			string action = o as string;
			AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2} Lane:{3} Lap:{4}", new object[] { GetType().Name, MethodBase.GetCurrentMethod().Name, action, Lane.Value, CurrentLap.Value });
			switch (action)
			{
				case "ShowLeft":
					{
						GetHeatParent().ActiveSide.Value = HASide.Left;
						// Holding left Shift and left Ctrl turns the click into a manual touch;
						// otherwise the lane menu opens through the timing view's shortcut
						// command.
						TimingViewModel timingViewModel = Misc.GetFromDictionnary("TimingViewModel") as TimingViewModel;
						if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
						{
							timingViewModel.OnManualTouch(Lane.Value.ToString());
						}
						else
						{
							timingViewModel.OnShortCutsCommand("LaneMenu|" + Lane.Value.ToString());
						}
						break;
					}
				case "ShowRight":
					{
						GetHeatParent().ActiveSide.Value = HASide.Right;
						TimingViewModel timingViewModel = Misc.GetFromDictionnary("TimingViewModel") as TimingViewModel;
						if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
						{
							timingViewModel.OnManualTouch(Lane.Value.ToString());
						}
						else
						{
							timingViewModel.OnShortCutsCommand("LaneMenu|" + Lane.Value.ToString());
						}
						break;
					}
				case "ArmLeft":
					ArmDisarmTP(HASide.Left, true, ArmTPSource.ManualCommand);
					break;
				case "ArmRight":
					ArmDisarmTP(HASide.Right, true, ArmTPSource.ManualCommand);
					break;
				case "AddLapLeft":
					IncrementLaps(HASide.Left, true);
					break;
				case "AddLapRight":
					IncrementLaps(HASide.Right, true);
					break;
				case "RemoveLapLeft":
					DecrementLaps(HASide.Left);
					break;
				case "RemoveLapRight":
					DecrementLaps(HASide.Right);
					break;
				case "DisarmLeft":
					ArmDisarmTP(HASide.Left, false, ArmTPSource.ManualCommand);
					break;
				case "DisarmRight":
					ArmDisarmTP(HASide.Right, false, ArmTPSource.ManualCommand);
					break;
				// The left and right variants of a status action do the same thing, since the
				// status belongs to the lane rather than to a side.
				case "SetDSQLeft":
				case "SetDSQRight":
					ToggleCompetitorStatus(CompetitorStatus.DSQ);
					statusChanged = true;
					break;
				case "SetDNSLeft":
				case "SetDNSRight":
					ToggleCompetitorStatus(CompetitorStatus.DNS);
					statusChanged = true;
					break;
				case "SetDNFLeft":
				case "SetDNFRight":
					ToggleCompetitorStatus(CompetitorStatus.DNF);
					statusChanged = true;
					break;
				case "UnusedLeft":
				case "UnusedRight":
					ToggleCompetitorStatus(CompetitorStatus.NONE);
					statusChanged = true;
					break;
				// A finish time edit goes through the finish lap's record, obtained with GetLap,
				// with the value -2.
				case "EditFinishTime":
					{
						OneLapInfo finishLap = LapsInfo.GetFinishLapInfo();
						if (finishLap == null)
						{
							break;
						}
						MvvmExtCstCompOneLap lap = GetLap(finishLap.Lap);
						if (lap == null)
						{
							break;
						}
						lap.ChangedTouchpad(-2);
						break;
					}
				// Takes the backup time as the touch: it needs a backup time for the awaited lap,
				// advances the lap first when the side was armed, applies it to that lap with -3,
				// stops the running time for the leader, restarts the arm progress from the touch
				// moment when more laps remain, and handles a relay takeover.
				case "TakeBackupTimeLeft":
					{
						ShowQuickBackupTimePBLeft.Value = false;
						if (!IsThereABackupTime(HASide.Left))
						{
							return;
						}
						// TouchAction clears the armed flag on a counted touch, so a side still
						// armed has not counted this lap yet and advances before the lap record is
						// looked up.
						if (IsLeftArmed.Value)
						{
							IncrementLaps(HASide.Left, false);
						}
						OneLapInfo lapInfo = LapsInfo.GetLapInfo(HASide.Left, LeftLap.Value);
						if (lapInfo == null)
						{
							break;
						}
						MvvmExtCstCompOneLap lap = GetLap(lapInfo.Lap);
						if (lap != null)
						{
							lap.ChangedTouchpad(-3);
						}
						if (Rank.Value == 1)
						{
							TimerActionAccess.Instance.StopRunningTime();
							IOData ioData = new IOData(GetHeatParent(), IODType.RunningTime, IODSRunningTime.StopRunningTime);
							AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
						}
						if (lapInfo.LapNbForSide < LapsInfo.GetLastLapForSide(HASide.Left).LapNbForSide)
						{
							// Rebuilds the boot tick of the touch: the day-time difference divided
							// by 1000 is taken as elapsed ms and subtracted from the boot tick
							// count, e.g. 2,500,000 gives 2,500, and an arm time of 20 is passed
							// as 20000.
							long elapsedMs = (StTimerShell.NewTimer.GetCurrentDayTime().Time - lap.OfficialTimePulse.TimeOfPulse.Value.Time) / 1000L;
							ulong touchTick = DrcApp.TickCountFromBoot - (ulong)elapsedMs;
							int armTimeMs = GetArmTime(HASide.Left) * 1000;
							LeftArmProgress.SetToFromTime(touchTick, (ulong)armTimeMs);
						}
						if (lapInfo.IsRelay)
						{
							ManageRelayForBackup(HASide.Left, lap);
						}
						break;
					}
				// Right-side mirror of TakeBackupTimeLeft.
				case "TakeBackupTimeRight":
					{
						ShowQuickBackupTimePBRight.Value = false;
						if (!IsThereABackupTime(HASide.Right))
						{
							return;
						}
						if (IsRightArmed.Value)
						{
							IncrementLaps(HASide.Right, false);
						}
						OneLapInfo lapInfo = LapsInfo.GetLapInfo(HASide.Right, RightLap.Value);
						if (lapInfo == null)
						{
							break;
						}
						MvvmExtCstCompOneLap lap = GetLap(lapInfo.Lap);
						if (lap != null)
						{
							lap.ChangedTouchpad(-3);
						}
						if (Rank.Value == 1)
						{
							TimerActionAccess.Instance.StopRunningTime();
							IOData ioData = new IOData(GetHeatParent(), IODType.RunningTime, IODSRunningTime.StopRunningTime);
							AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
						}
						if (lapInfo.LapNbForSide < LapsInfo.GetLastLapForSide(HASide.Right).LapNbForSide)
						{
							long elapsedMs = (StTimerShell.NewTimer.GetCurrentDayTime().Time - lap.OfficialTimePulse.TimeOfPulse.Value.Time) / 1000L;
							ulong touchTick = DrcApp.TickCountFromBoot - (ulong)elapsedMs;
							int armTimeMs = GetArmTime(HASide.Right) * 1000;
							RightArmProgress.SetToFromTime(touchTick, (ulong)armTimeMs);
						}
						if (lapInfo.IsRelay)
						{
							ManageRelayForBackup(HASide.Right, lap);
						}
						break;
					}
			}
			// DNS, DNF and DSQ wipe the display and print the lane status, NONE only wipes it, and
			// every status change then recomputes all lap rankings.
			if (statusChanged)
			{
				switch (GetCompetitorStatus())
				{
					case CompetitorStatus.DNS:
					case CompetitorStatus.DNF:
					case CompetitorStatus.DSQ:
						ClearAllDisplayedInformations();
						AQPrinterAccess.Instance.PrintLaneStatus(this);
						break;
					case CompetitorStatus.NONE:
						ClearAllDisplayedInformations();
						break;
					case CompetitorStatus.OK:
						break;
				}
				RestoreRanking();
			}
			// Lane just switched on: before the start it is reinitialised, during the race both
			// sides are re-armed manually.
			if (IsLaneON.Value && !wasLaneOn)
			{
				if (GetHeatParent().ExtHeatStatus.Value == RacesStatus.WaitingForStart)
				{
					InitLane();
					return;
				}
				ArmDisarmTP(HASide.Left, true, ArmTPSource.ManualCommand);
				ArmDisarmTP(HASide.Right, true, ArmTPSource.ManualCommand);
			}
		}

		/// <summary>
		/// When the side is armed the backup time belongs to its next lap, otherwise to the lap the
		/// side last counted; false when no such lap exists.
		/// </summary>
		private bool IsThereABackupTime(HASide side)
		{
			OneLapInfo lapInfo;
			if (side == HASide.Left)
			{
				lapInfo = LapsInfo.GetLapInfo(HASide.Left, LeftLap.Value);
				if (IsLeftArmed.Value)
				{
					lapInfo = LapsInfo.GetNextLapForMySide(side, LeftLap.Value);
				}
			}
			else
			{
				lapInfo = LapsInfo.GetLapInfo(HASide.Right, RightLap.Value);
				if (IsRightArmed.Value)
				{
					lapInfo = LapsInfo.GetNextLapForMySide(side, RightLap.Value);
				}
			}
			if (lapInfo != null)
			{
				return GetLap(lapInfo.Lap).BackupTimesPulse != null;
			}
			return false;
		}

		/// <summary>
		/// Timer callback scheduled by ManageReactionTimesAtStart, with lHalfWindow and lSide
		/// carrying the window and the side. It picks the last pulse within the window around the
		/// start seq id, from the touchpad input for in-water starts and from the platform input
		/// otherwise.
		/// </summary>
		private void DetermineReactionTimeAtStart(long lHalfWindow, long lSide, object obj, object sender)
		{
			if (!IsLaneON.Value)
			{
				return;
			}
			HASide side = (HASide)lSide;
			ModuleID moduleId = MyPoolConfig.GetModuleIdFromLaneNb(Lane.Value, side);
			HAId haId = MyPoolConfig.GetHaId(side);
			if (moduleId == ModuleID.None)
			{
				return;
			}
			if (haId == HAId.None)
			{
				return;
			}
			TimingEvents timingEvent = GetCurrentTimingEvent();
			if (timingEvent == null)
			{
				return;
			}
			uint startSeqId = timingEvent.StartSeqId;
			AQDebugAccess.Instance.DebugMessage(DebugCategory.ReactionTime, "Current seqId : {0}, Lane = {1}", new object[] { startSeqId, Lane.Value });
			List<MvvmExtCstPoolEventsOnePulse> pulses = null;
			if (GetRaceParent().IsStartInWater)
			{
				TfInputID inputId = MvvmExtCstPoolConfig.GetInputId(haId, moduleId, Contact.TouchPad);
				pulses = timingEvent.GetPulsesInWindowList((int)inputId, false, (int)lHalfWindow, startSeqId);
			}
			else
			{
				TfTsInputID inputId = MvvmExtCstPoolConfig.GetInputId(haId, moduleId, Contact.Platform, null);
				pulses = timingEvent.GetPulsesInWindowList((int)inputId, true, (int)lHalfWindow, startSeqId);
			}
			MvvmExtCstPoolEventsOnePulse lastPulse = null;
			if (pulses != null && pulses.Count > 0)
			{
				lastPulse = pulses.Last();
			}
			if (lastPulse == null)
			{
				return;
			}
			// The changed CurrentPlatformSeqId triggers ManageReactionTime through its handler
			// before the event is posted and the pulse is marked official.
			CurrentPlatformSeqId.Value = lastPulse.SeqID.Value;
			IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.ReactionTimeAtStart);
			ioData.PulseSeqId = lastPulse.SeqID.Value;
			ioData.Lane = Lane.Value;
			AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, null, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			lastPulse.PulseType = P_Type.OFFICIAL_PULSE;
		}

		public bool UpdateWarningFlag()
		{
			bool warning = false;
			string tooltip = "";
			foreach (MvvmExtCstCompOneLap lap in Laps)
			{
				if (lap.PlatformTimePulse != null && lap.PlatformTimePulse.NetTime.Value.Negative)
				{
					OneLapInfo lapInfo = LapsInfo.GetLapInfo(lap.Lap.Value);
					if (lapInfo != null)
					{
						tooltip = tooltip + "@" + lapInfo.Distance.ToString() + "m   ";
					}
					warning = true;
				}
			}
			WarningFlagTooltip.Value = tooltip;
			WarningFlag.Value = warning;
			return warning;
		}

		/// <summary>
		/// Timer callback from ManageRelay, also called directly by ManageRelayForBackup: finds the
		/// last pulse of the given contact within the half window around CurrentPulseSeqId, or
		/// around the start seq id on lap 0 for platform and touchpad.
		/// </summary>
		private void DetermineLastTimeInWindow(long lHalfWindow, long lSide, object objContact, object sender)
		{
			HASide side = (HASide)lSide;
			Contact contact = (Contact)objContact;
			ModuleID moduleId = MyPoolConfig.GetModuleIdFromLaneNb(Lane.Value, side);
			HAId haId = MyPoolConfig.GetHaId(side);
			if (moduleId == ModuleID.None)
			{
				return;
			}
			if (haId == HAId.None)
			{
				return;
			}
			uint seqId = CurrentPulseSeqId.Value;
			int halfWindow = (int)lHalfWindow;
			TimingEvents timingEvent = GetCurrentTimingEvent();
			if (timingEvent == null)
			{
				return;
			}
			if (contact == Contact.Platform || contact == Contact.TouchPad)
			{
				if (CurrentLap.Value == 0)
				{
					seqId = timingEvent.StartSeqId;
				}
			}
			AQDebugAccess.Instance.DebugMessage(DebugCategory.ReactionTime, "Current seqId : {0}, Lane = {1}", new object[] { seqId, Lane.Value });
			List<MvvmExtCstPoolEventsOnePulse> pulses;
			if (contact == Contact.TouchPad)
			{
				TfInputID inputId = MvvmExtCstPoolConfig.GetInputId(haId, moduleId, contact);
				pulses = timingEvent.GetPulsesInWindowList((int)inputId, false, halfWindow, seqId);
			}
			else
			{
				TfTsInputID inputId = MvvmExtCstPoolConfig.GetInputId(haId, moduleId, contact, null);
				pulses = timingEvent.GetPulsesInWindowList((int)inputId, true, halfWindow, seqId);
			}
			if (pulses == null || pulses.Count == 0)
			{
				return;
			}
			uint lastSeqId = 0;
			switch (contact)
			{
				case Contact.Platform:
					if (IsLaneON.Value)
					{
						// In a relay past lap 0, each platform pulse in the window is tied to the
						// current touch through ReferenceSeqId.
						if (LapsInfo.GetNbOfRelays(side) > 0 && CurrentLap.Value != 0)
						{
							foreach (MvvmExtCstPoolEventsOnePulse pulse in pulses)
							{
								pulse.ReferenceSeqId.Value = CurrentPulseSeqId.Value;
							}
						}
						lastSeqId = pulses[pulses.Count - 1].SeqID.Value;
						CurrentPlatformSeqId.Value = lastSeqId;
						IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.ReactionTimeAtStart);
						ioData.PulseSeqId = lastSeqId;
						ioData.Lane = Lane.Value;
						// Past lap 0 the event reports a relay delta instead of a start reaction
						// time.
						if (CurrentLap.Value != 0)
						{
							ioData.Subtype = IODSRaceEvent.DeltaRelayTime;
						}
						AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
						UpdateWarningFlag();
					}
					break;
				case Contact.TouchPad:
					{
						lastSeqId = pulses[pulses.Count - 1].SeqID.Value;
						CurrentPlatformSeqId.Value = lastSeqId;
						IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.ReactionTimeAtStart);
						ioData.PulseSeqId = lastSeqId;
						ioData.Lane = Lane.Value;
						AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
						break;
					}
				case Contact.B1:
					break;
				case Contact.B2:
					break;
				case Contact.B3:
					break;
			}
			// The pulse stored under lastSeqId in the timing event's tree is marked official.
			timingEvent.MyPoolEventMvvmTree[lastSeqId].PulseType = P_Type.OFFICIAL_PULSE;
		}

		/// <summary>
		/// Timer callback from LaunchBackupComputationTimer, with par carrying the pulse seq id. It
		/// does nothing when the pulse is unknown or its side has no backup modules; the side
		/// defaults to Left when the lap has no layout entry.
		/// </summary>
		private void ComputeBackupTime(long cmd, long par, object data, object sender)
		{
			int step = 0;
			try
			{
				MvvmExtCstPoolEventsOnePulse pulse = GetCurrentTimingEvent().GetPulse((uint)par);
				if (pulse == null)
				{
					return;
				}
				int lap = pulse.Lap.Value;
				OneLapInfo lapInfo = LapsInfo.GetLapInfo(lap);
				HASide side = HASide.Left;
				if (lapInfo != null)
				{
					side = lapInfo.Side;
				}
				if (MyPoolConfig.GetNbBx(side) == 0)
				{
					return;
				}
				GetLap(lap).DetermineBackupPulse();
				MvvmExtCstPoolEventsOnePulse backupPulse = GetLap(lap).BackupTimesPulse;
				bool hasTouchPad = MyPoolConfig.IsTP(side);
				step = 40;
				// Without a touchpad the backup pulse is fed in as the lane's timing pulse, where
				// SetCurrentPulseSeqIdChanged marks it official. With a touchpad, an OK lane with
				// quick backup enabled shows the button when a backup exists and no official pulse
				// does.
				if (!hasTouchPad)
				{
					if (backupPulse != null)
					{
						SetCurrentPulseSeqIdChanged(backupPulse.SeqID.Value);
					}
				}
				else if (GetCompetitorStatus() == CompetitorStatus.OK && CurrentMeetGlobalsCtx.TimingParams.EnableQuickBackupTime)
				{
					if (side == HASide.Left)
					{
						ShowQuickBackupTimePBLeft.Value = backupPulse != null && GetLap(lap).OfficialTimePulse == null;
					}
					else
					{
						ShowQuickBackupTimePBRight.Value = backupPulse != null && GetLap(lap).OfficialTimePulse == null;
					}
				}
				// The tooltip getters compute on every read, so only a change notification is
				// raised.
				if (side == HASide.Left)
				{
					NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "LeftLapTimeToolTip");
				}
				else
				{
					NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "RightLapTimeToolTip");
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Timer callbacks that blank a displayed lap time after the hold period and clear the
		/// current lap's backup-delta limit flags; this generic one takes the side from data.
		/// </summary>
		private void ClearNetTime(long cmd, long par, object data, object sender)
		{
			if ((HASide)data == HASide.Left)
			{
				LeftLapTime.Value = "";
			}
			else
			{
				RightLapTime.Value = "";
			}
			CurrentMvvmLap.DtBupTimeOverLimit.Value = false;
			CurrentMvvmLap.DtBupTimeUnderLimit.Value = false;
		}

		private void ClearNetTimeLeft(long cmd, long par, object data, object sender)
		{
			LeftLapTime.Value = "";
			CurrentMvvmLap.DtBupTimeOverLimit.Value = false;
			CurrentMvvmLap.DtBupTimeUnderLimit.Value = false;
		}

		private void ClearNetTimeRight(long cmd, long par, object data, object sender)
		{
			RightLapTime.Value = "";
			CurrentMvvmLap.DtBupTimeOverLimit.Value = false;
			CurrentMvvmLap.DtBupTimeUnderLimit.Value = false;
		}

		/// <summary>
		/// Clears both reaction times; scheduled by ManageReactionTime.
		/// </summary>
		private void ClearReactionTime(long cmd, long par, object data, object sender)
		{
			LeftReactionTime.Value = "";
			RightReactionTime.Value = "";
		}

		/// <summary>
		/// Hides the action panel of the side passed in data; any side other than Right hides the
		/// left one.
		/// </summary>
		public void HideLaneActions(long cmd, long par, object data, object sender)
		{
			if ((HASide)data == HASide.Right)
			{
				ShowRightLaneActions.Value = false;
				return;
			}
			ShowLeftLaneActions.Value = false;
		}

		public TimeProgress ArmProgress(HASide side)
		{
			if (side == HASide.Left)
			{
				return LeftArmProgress;
			}
			return RightArmProgress;
		}

		public void ShowTouch(HASide side)
		{
			if (side == HASide.Left)
			{
				LeftTPIsPressed.Value = 1;
				return;
			}
			RightTPIsPressed.Value = 1;
		}

		/// <summary>
		/// cmd 0 refreshes both sides' module status and cmd 1 the touchpad pressed flags, where a
		/// contact status of 0 is shown as pressed (1). Values are written only when they change,
		/// and nothing is read for a negative lane number.
		/// </summary>
		public void HarnessStatusUpdated(long cmd)
		{
			try
			{
				if (cmd == 0L)
				{
					if (Lane.Value >= 0)
					{
						int status = HarnessStatusManager.Instance.GetStatus(HASide.Left, Lane.Value);
						if (status != LeftModuleStatus.Value)
						{
							LeftModuleStatus.Value = status;
						}
						status = HarnessStatusManager.Instance.GetStatus(HASide.Right, Lane.Value);
						if (status != RightModuleStatus.Value)
						{
							RightModuleStatus.Value = status;
						}
					}
				}
				else if (cmd == 1L)
				{
					if (Lane.Value >= 0)
					{
						int pressed = InputContactStatusManager.Instance.GetStatus(HASide.Left, Lane.Value) == 0 ? 1 : 0;
						if (pressed != LeftTPIsPressed.Value)
						{
							LeftTPIsPressed.Value = pressed;
						}
						pressed = InputContactStatusManager.Instance.GetStatus(HASide.Right, Lane.Value) == 0 ? 1 : 0;
						if (pressed != RightTPIsPressed.Value)
						{
							RightTPIsPressed.Value = pressed;
						}
					}
				}
			}
			catch (Exception)
			{
				DrcApp.Log("Warning OnHarness StatusUdated Needs to unregister");
			}
		}

		/// <summary>
		/// OK and NONE both toggle between NONE and OK; DNS, DNF and DSQ set that status, or revert
		/// to OK when it is already set.
		/// </summary>
		public void ToggleCompetitorStatus(CompetitorStatus cs)
		{
			switch (cs)
			{
				case CompetitorStatus.OK:
				case CompetitorStatus.NONE:
					if (GetCompetitorStatus() != CompetitorStatus.NONE)
					{
						SetCompetitorStatus(CompetitorStatus.NONE);
						return;
					}
					SetCompetitorStatus(CompetitorStatus.OK);
					return;
				case CompetitorStatus.DNS:
				case CompetitorStatus.DNF:
				case CompetitorStatus.DSQ:
					if (GetCompetitorStatus() == cs)
					{
						SetCompetitorStatus(CompetitorStatus.OK);
						return;
					}
					SetCompetitorStatus(cs);
					return;
				default:
					return;
			}
		}

		public void RefreshCompetitorStatus()
		{
			SetCompetitorStatus((CompetitorStatus)StatusId.Value);
		}

		/// <summary>
		/// Stores the status and sets the matching flag. IsLaneON is then set from StatusId alone:
		/// true only when the stored value is 0, overriding what the switch set. A changed value
		/// posts LaneStatusChanged, and the StatusId write itself refreshes the status strings
		/// through its handler.
		/// </summary>
		public void SetCompetitorStatus(CompetitorStatus cs)
		{
			int previousStatus = StatusId.Value;
			StatusId.Value = (int)cs;
			IsLaneDNF.Value = false;
			IsLaneDNS.Value = false;
			IsLaneDSQ.Value = false;
			IsLaneON.Value = true;
			switch (cs)
			{
				case CompetitorStatus.DNS:
					IsLaneDNS.Value = true;
					break;
				case CompetitorStatus.DNF:
					IsLaneDNF.Value = true;
					break;
				case CompetitorStatus.DSQ:
					IsLaneDSQ.Value = true;
					break;
				case CompetitorStatus.NONE:
					IsLaneON.Value = false;
					break;
				case CompetitorStatus.OK:
					break;
			}
			if (StatusId.Value == 0)
			{
				IsLaneON.Value = true;
			}
			else
			{
				IsLaneON.Value = false;
			}
			if (previousStatus != StatusId.Value)
			{
				IOData ioData = new IOData() { Type = IODType.RaceEvent, Subtype = IODSRaceEvent.LaneStatusChanged, Heat = GetHeatParent(), Lane = Lane.Value };
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, null, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			}
		}

		public CompetitorStatus GetCompetitorStatus()
		{
			return (CompetitorStatus)StatusId.Value;
		}

		public void SetLaneStatus(HASide side, LaneStatus status)
		{
			if (side == HASide.Left)
			{
				LeftLaneStatus.Value = status;
			}
			if (side == HASide.Right)
			{
				RightLaneStatus.Value = status;
			}
		}

		public LaneStatus GetLaneStatus(HASide side)
		{
			if (side == HASide.Left)
			{
				return LeftLaneStatus.Value;
			}
			if (side == HASide.Right)
			{
				return RightLaneStatus.Value;
			}
			return LaneStatus.Unknown;
		}

		/// <summary>
		/// Fills the description strings from the meet's status table and posts a lane status
		/// change with the lane's visual position; an unknown id leaves the strings unchanged and
		/// posts nothing.
		/// </summary>
		public void UpdateStatusStrings()
		{
			GlobalsContext globals = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
			if (globals.Status.ContainsKey((ulong)StatusId.Value))
			{
				StatusDesc.Value = globals.Status[(ulong)StatusId.Value].StatusDesc.Value;
				StatusDescAbbrev.Value = globals.Status[(ulong)StatusId.Value].StatusDescAbbrev.Value;
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.LANE_STATUS_CHANGED.ToString(), 0L, MyPoolConfig.GetVisualPositionFromLaneNb(Lane.Value), null, null, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			}
		}

		/// <summary>
		/// Returns 0 for an index past the map's end; callers treat ids below 1 as no competitor.
		/// </summary>
		public int GetCompetitorId(int index)
		{
			if (index >= CompetitorId.Count)
			{
				return 0;
			}
			return CompetitorId.ElementAt(index).CompetitorId.Value;
		}

		public MvvmExtCstCompetitor GetCompetitor(int index)
		{
			CompetitorsContext competitorsContext = DRCAccessCompetitors.Instance.CompetitorsContext;
			int competitorId = GetCompetitorId(index);
			if (competitorId < 1)
			{
				return null;
			}
			if (competitorsContext.Competitors.ContainsKey((ulong)competitorId))
			{
				return competitorsContext.Competitors[(ulong)competitorId];
			}
			return null;
		}

		/// <summary>
		/// Empty string when no id is set; a set id without a competitor record gives a translated
		/// not-found text containing the id.
		/// </summary>
		public string GetCompetitorName(int index)
		{
			try
			{
				MvvmExtCstCompetitor competitor = GetCompetitor(index);
				if (competitor == null)
				{
					int competitorId = GetCompetitorId(index);
					if (competitorId < 1)
					{
						return "";
					}
					return string.Format(TranslateProvider.GetTranslation("OneLaneSwimmerNotFound_TX", "Swimmer with ID {0} not Found"), competitorId);
				}
				return competitor.Name.Value;
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				return "";
			}
		}

		/// <summary>
		/// Relay leg index into CompetitorId: 1 on lap 0, otherwise the lap's RelaySeq, or 0 when
		/// the lap has no layout entry or the lookup throws.
		/// </summary>
		public int DetermineRelayCompetitorIndex(int lap)
		{
			try
			{
				if (lap == 0)
				{
					return 1;
				}
				OneLapInfo lapInfo = LapsInfo.GetLapInfo(lap);
				return lapInfo != null ? lapInfo.RelaySeq : 0;
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
				return 0;
			}
		}

		/// <summary>
		/// An inactive lane resets both bars; an active one advances them with Update(0).
		/// </summary>
		public void UpdateArmTimer()
		{
			if (!IsLaneON.Value)
			{
				LeftArmProgress.Reset();
				RightArmProgress.Reset();
				return;
			}
			RightArmProgress.Update(0ul);
			LeftArmProgress.Update(0ul);
		}

		public void UpdateCurrentRank()
		{
			try
			{
				UpdateRankAndDirection(m_NextTouch);
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Resets the lane before a race: cancels its timer callbacks in DrcApp, sets the lap-0
		/// statuses, chooses the visible sides, restores default status and values, reloads
		/// competitor data and disarms both pads.
		/// </summary>
		public void InitLane()
		{
			DrcApp.Remove(new StNetTask(HideLaneActions));
			DrcApp.Remove(new StNetTask(DetermineLastTimeInWindow));
			DrcApp.Remove(new StNetTask(DetermineReactionTimeAtStart));
			DrcApp.Remove(new StNetTask(ClearNetTime));
			DrcApp.Remove(new StNetTask(ClearReactionTime));
			UpdateLaneStatus(0);
			RightArmProgress.Reset();
			LeftArmProgress.Reset();
			// Side visibility trace: OneHarnessCfgSide Left shows only the left side, Right shows
			// only the right side, and any other value shows both.
			if (MyPoolConfig.OneHarnessCfgSide == HASide.Left)
			{
				ShowLeftSide.Value = true;
				ShowRightSide.Value = false;
			}
			else
			{
				ShowRightSide.Value = true;
			}
			if (MyPoolConfig.OneHarnessCfgSide == HASide.Right)
			{
				ShowRightSide.Value = true;
				ShowLeftSide.Value = false;
			}
			else
			{
				ShowLeftSide.Value = true;
			}
			// InitDefaultValues runs after InitDefaultStatus, so the status description strings
			// end blank even if the StatusId write refreshed them.
			InitDefaultStatus();
			InitDefaultValues();
			UpdateCompetitorData(-1);
			DisarmTouchPads();
			LeftArmProgress.Reset();
			RightArmProgress.Reset();
		}

		/// <summary>
		/// Returns the lap record at index lap, first appending records until it exists; each new
		/// record gets its index as Lap and a refreshed competitor name. E.g. with 3 records,
		/// GetLap(5) adds indices 3, 4 and 5.
		/// </summary>
		public MvvmExtCstCompOneLap GetLap(int lap)
		{
			while (Laps.Count <= lap)
			{
				Laps.Add();
				int newIndex = Laps.Count - 1;
				Laps[newIndex].Lap.Value = newIndex;
				Laps[newIndex].UpdateCompetitorName();
			}
			return Laps[lap];
		}

		/// <summary>
		/// Only a list longer than the lap count + 1 triggers ClearLaps, which also zeroes all lap
		/// times.
		/// </summary>
		public void CheckValidity()
		{
			if (Laps.Count > LapsInfo.GetNbOfLaps(HASide.None) + 1)
			{
				ClearLaps();
			}
		}

		/// <summary>
		/// Leaves exactly lap count + 1 records numbered from 0, with every Time slot zeroed and
		/// CurrentLap reset. E.g. with 4 laps and 7 records, indices 6, 5 and 4 are removed and
		/// index 4 is added back, leaving 5.
		/// </summary>
		public void ClearLaps()
		{
			if (Laps.Count > LapsInfo.GetNbOfLaps(HASide.None) + 1)
			{
				for (int index = Laps.Count - 1; index >= LapsInfo.GetNbOfLaps(HASide.None); index--)
				{
					Laps.RemoveAt(index);
				}
			}
			for (int lap = 0; lap <= LapsInfo.GetNbOfLaps(HASide.None); lap++)
			{
				if (Laps.Count <= lap)
				{
					Laps.Add();
				}
				Laps[lap].Lap.Value = lap;
				Laps[lap].UpdateCompetitorName();
				foreach (MvvmSimpleObsItem<uint> time in Laps[lap].Time)
				{
					time.Item.Value = 0u;
				}
			}
			CurrentLap.Value = 0;
		}

		/// <summary>
		/// Starts the lane: resets values and pads, opens the reaction-time window on the start
		/// side, shows the start direction, sets the running-time stop on the opposite side, and
		/// starts the arm progress for each side that has laps.
		/// </summary>
		public void StartLane()
		{
			try
			{
				InitDefaultValues();
				DisarmTouchPads();
				HASide startSide = LapsInfo.GetLapInfo(0).Side;
				ManageReactionTimesAtStart(startSide);
				UpdateRankAndDirection(startSide);
				if (startSide == HASide.Left)
				{
					SetUpRTStop(HASide.Right);
				}
				else
				{
					SetUpRTStop(HASide.Left);
				}
				if (LapsInfo.GetNbOfLaps(HASide.Left) > 0)
				{
					// On lap 0 GetArmTime gives the start arm time for the side opposite the start
					// and the regular arm time for the start side; the value times 1000 is passed
					// to SetToFromNow.
					LeftArmProgress.SetToFromNow((ulong)GetArmTime(HASide.Left) * 1000ul);
				}
				else
				{
					LeftArmProgress.Reset();
				}
				if (LapsInfo.GetNbOfLaps(HASide.Right) > 0)
				{
					RightArmProgress.SetToFromNow((ulong)GetArmTime(HASide.Right) * 1000ul);
				}
				else
				{
					RightArmProgress.Reset();
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Re-syncs both arm bars to the actual start: the start moment is turned into a boot tick
		/// (current tick minus elapsed) and handed to SetToFromTime for both bars with each side's
		/// arm time.
		/// </summary>
		public void UpdateArmingAccordingToStart()
		{
			StTime startTime = GetCurrentTimingEvent().StartTime;
			int armTimeMs = GetArmTime(HASide.Left) * 1000;
			// Now() of a default StTime counts ms; the start pulse's time is in µs, so only it is
			// brought to ms before the subtraction.
			long elapsed = new StTime().Now() - startTime.Time / 1000L;
			ulong startTick = DrcApp.TickCountFromBoot - (ulong)elapsed;
			LeftArmProgress.SetToFromTime(startTick, (ulong)armTimeMs);
			armTimeMs = GetArmTime(HASide.Right) * 1000;
			RightArmProgress.SetToFromTime(startTick, (ulong)armTimeMs);
		}

		/// <summary>
		/// Difference between the official net times of the current and previous laps, or null
		/// before lap 2; a missing official pulse on the current lap ends in the catch and also
		/// returns null. E.g. current lap 3 returns net(3) - net(2).
		/// </summary>
		public StTime GetLastLapTime()
		{
			try
			{
				if (CurrentLap.Value < 2)
				{
					return null;
				}
				MvvmExtCstCompOneLap currentLap = GetLap(CurrentLap.Value);
				MvvmExtCstCompOneLap previousLap = GetLap(CurrentLap.Value - 1);
				StTime currentTime = currentLap.OfficialTimePulse.NetTime.Value;
				if (previousLap == null || previousLap.OfficialTimePulse == null)
				{
					return null;
				}
				StTime previousTime = previousLap.OfficialTimePulse.NetTime.Value;
				return currentTime - previousTime;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Same difference for any lap index, with null checks on both official pulses; GetLap may
		/// append records.
		/// </summary>
		public StTime GetLapTime(int lap)
		{
			try
			{
				if (lap < 2)
				{
					return null;
				}
				MvvmExtCstCompOneLap thisLap = GetLap(lap);
				MvvmExtCstCompOneLap previousLap = GetLap(lap - 1);
				if (thisLap?.OfficialTimePulse == null || previousLap?.OfficialTimePulse == null)
				{
					return null;
				}
				StTime thisTime = thisLap.OfficialTimePulse.NetTime.Value;
				StTime previousTime = previousLap.OfficialTimePulse.NetTime.Value;
				return thisTime - previousTime;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public TimingEvents GetCurrentTimingEvent()
		{
			MvvmExtCstCompOneHeat heat = GetHeatParent();
			if (heat == null)
			{
				return null;
			}
			return heat.MyTimingEvent;
		}

		private void PlayTouchSound(int lane)
		{
			AQSoundAccess.Instance.PlayTouch(lane);
		}

		private void UpdateTeamName()
		{
			try
			{
				MvvmExtCstCompetitor team = GetCompetitor(0);
				if (team != null)
				{
					TeamName.Value = team.Name.Value;
				}
				else
				{
					int teamId = GetCompetitorId(0);
					if (teamId < 1)
					{
						TeamName.Value = "";
					}
					else
					{
						string format = TranslateProvider.GetTranslation("OneLaneTeamNotFound_TX", "Team with ID {0} not Found");
						TeamName.Value = string.Format(format, teamId);
					}
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Walks Parent, the lane map, to its own Parent, the heat; null when either link is
		/// missing or of another type.
		/// </summary>
		public MvvmExtCstCompOneHeat GetHeatParent()
		{
			MvvmExtCstCompOneLaneObsMapBin lanes = null;
			if (Parent != null)
			{
				lanes = Parent as MvvmExtCstCompOneLaneObsMapBin;
			}
			if (lanes != null)
			{
				return lanes.Parent as MvvmExtCstCompOneHeat;
			}
			return null;
		}

		/// <summary>
		/// Race entry of the heat, or null without a heat.
		/// </summary>
		public MvvmExtCstScheduleOneEntry GetRaceParent()
		{
			if (GetHeatParent() != null)
			{
				return GetHeatParent().GetRaceParent();
			}
			return null;
		}

		/// <summary>
		/// Blanks the displayed times, hides the quick backup buttons and zeroes this lane's rank
		/// on every lap, with the heat re-ranking each lap, then refreshes all ranks and the
		/// winner's time.
		/// </summary>
		private void ClearAllDisplayedInformations()
		{
			RightLapTime.Value = "";
			LeftLapTime.Value = "";
			RightReactionTime.Value = "";
			LeftReactionTime.Value = "";
			ShowQuickBackupTimePBLeft.Value = false;
			ShowQuickBackupTimePBRight.Value = false;
			foreach (MvvmExtCstCompOneLap lap in Laps)
			{
				lap.Rank.Value = 0;
				GetHeatParent().ComputeRanking(lap.Lap.Value, false);
			}
			GetHeatParent().UpdateAllRanks();
			GetHeatParent().UpdateWinnerNetTime();
		}

		/// <summary>
		/// Re-ranks every lap without resetting this lane's stored ranks first, then refreshes all
		/// ranks and the winner's time.
		/// </summary>
		private void RestoreRanking()
		{
			foreach (MvvmExtCstCompOneLap lap in Laps)
			{
				GetHeatParent().ComputeRanking(lap.Lap.Value, false);
			}
			GetHeatParent().UpdateAllRanks();
			GetHeatParent().UpdateWinnerNetTime();
		}

		/// <summary>
		/// Stores the touch pulse seq id in slot 0 of the current lap's Time list, lets the heat
		/// handle the lap change, then rebuilds the rank-and-direction text.
		/// </summary>
		private void ManageRank(HASide side)
		{
			GetLap(CurrentLap.Value).Lap.Value = CurrentLap.Value;
			GetLap(CurrentLap.Value).Time[0].Item.Value = CurrentPulseSeqId.Value;
			GetHeatParent().OnHandleLapChange(Lane.Value, CurrentLap.Value);
			UpdateRankAndDirection(side);
		}

		/// <summary>
		/// Removes ComputeBackupTime from DrcApp and schedules it again with seqID as its par
		/// argument and 1000 as the timer value.
		/// </summary>
		public void LaunchBackupComputationTimer(ulong seqID)
		{
			DrcApp.Remove(new StNetTask(ComputeBackupTime));
			DrcApp.Timer(new StNetTask(ComputeBackupTime), 0L, (long)seqID, null, 1000L, 0L, DrcCmd.Async);
			AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, string.Format("**** TIMERAT : {0} {1}", GetType(), MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// RelayHalfWindow times 1000 is both the window passed to DetermineLastTimeInWindow and,
		/// plus 100, its timer value; e.g. 2 gives 2000 and 2100. Scheduled only when the side's
		/// current lap is a relay platform lap.
		/// </summary>
		private void ManageRelay(HASide pulseSide)
		{
			int halfWindow = CurrentMeetGlobalsCtx.TimingParams.RelayHalfWindow * 1000;
			int sideLap = RightLap.Value;
			if (pulseSide == HASide.Left)
			{
				sideLap = LeftLap.Value;
			}
			if (LapsInfo.IsRelayPF(pulseSide, sideLap))
			{
				DrcApp.Remove(new StNetTask(DetermineLastTimeInWindow));
				DrcApp.Timer(new StNetTask(DetermineLastTimeInWindow), halfWindow, (long)pulseSide, Contact.Platform, halfWindow + 100, 0L, DrcCmd.Async);
				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, string.Format("**** TIMERAT : {0} {1}", GetType(), MethodBase.GetCurrentMethod().Name));
			}
		}

		/// <summary>
		/// Runs the relay window search at once for a backup time, when enabled in the timing
		/// params and the lap is a relay lap. CurrentPulseSeqId is swapped to the lap's official
		/// pulse, since DetermineLastTimeInWindow centres its window on it, and restored
		/// afterwards.
		/// </summary>
		private void ManageRelayForBackup(HASide pulseSide, MvvmExtCstCompOneLap ll)
		{
			if (!CurrentMeetGlobalsCtx.TimingParams.EnableRelayTOTimeOnBackupTime)
			{
				return;
			}
			OneLapInfo lapInfo = LapsInfo.LapList.FirstOrDefault(L => L.Lap == ll.Lap.Value);
			if (lapInfo != null && lapInfo.IsRelay)
			{
				uint savedSeqId = CurrentPulseSeqId.Value;
				CurrentPulseSeqId.Value = ll.OfficialTimePulse.SeqID.Value;
				int halfWindow = CurrentMeetGlobalsCtx.TimingParams.RelayHalfWindow * 1000;
				DetermineLastTimeInWindow(halfWindow, (long)pulseSide, Contact.Platform, this);
				CurrentPulseSeqId.Value = savedSeqId;
				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, string.Format("**** TIMERAT : {0} {1}", GetType(), MethodBase.GetCurrentMethod().Name));
			}
		}

		/// <summary>
		/// Schedules the start reaction-time search only for a side with platforms;
		/// ReactionHalfWindow times 1000 is the window, and that plus 500 the timer value.
		/// </summary>
		private void ManageReactionTimesAtStart(HASide pulseSide)
		{
			int halfWindow = CurrentMeetGlobalsCtx.TimingParams.ReactionHalfWindow * 1000;
			if (MyPoolConfig.IsPF(pulseSide))
			{
				DrcApp.Remove(new StNetTask(DetermineReactionTimeAtStart));
				DrcApp.Timer(new StNetTask(DetermineReactionTimeAtStart), halfWindow, (long)pulseSide, null, halfWindow + 500, 0L, DrcCmd.Async);
				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, string.Format("**** TIMERAT : {0} {1}", GetType(), MethodBase.GetCurrentMethod().Name));
			}
		}

		/// <summary>
		/// Sets both sides' lane status for lap Lap and restarts the touched side's arm progress
		/// when it has laps left. Before lap 1 the start side waits for the start and the other
		/// side waits for a split, or for the finish in a one-lap race.
		/// </summary>
		public void UpdateLaneStatus(int Lap)
		{
			HASide otherSide;
			if (Lap < 1)
			{
				otherSide = LapsInfo.GetLapInfo(0).Side != HASide.Left ? HASide.Left : HASide.Right;
				SetLaneStatus(LapsInfo.GetLapInfo(0).Side, LaneStatus.WaitingStart);
				if (LapsInfo.GetNbOfLaps(HASide.None) != 1)
				{
					SetLaneStatus(otherSide, LaneStatus.WaitingSplit);
					return;
				}
				SetLaneStatus(otherSide, LaneStatus.WaitingFinish);
				return;
			}
			OneLapInfo lapInfo = LapsInfo.GetLapInfo(Lap);
			if (lapInfo == null)
			{
				return;
			}
			otherSide = lapInfo.Side != HASide.Left ? HASide.Left : HASide.Right;
			// A finish lap marks the finishing side Finished and the other FinishedSplit, and
			// stops both arm bars.
			if (lapInfo.IsFinish)
			{
				SetLaneStatus(lapInfo.Side, LaneStatus.Finished);
				SetLaneStatus(otherSide, LaneStatus.FinishedSplit);
				RightArmProgress.Reset();
				LeftArmProgress.Reset();
				return;
			}
			// IsFinish is false at this point, so this always sets WaitingSplit.
			SetLaneStatus(lapInfo.Side, lapInfo.IsFinish ? LaneStatus.WaitingFinish : LaneStatus.WaitingSplit);
			int armTimeMs = GetArmTime(lapInfo.Side) * 1000;
			int nbOfLaps = LapsInfo.GetNbOfLaps(lapInfo.Side);
			// E.g. a right side with 2 laps and RightLap 1 restarts its bar; at RightLap 2 the bar
			// is reset.
			if (lapInfo.Side == HASide.Right)
			{
				if (nbOfLaps > RightLap.Value)
				{
					RightArmProgress.SetToFromNow((ulong)armTimeMs);
				}
				else
				{
					RightArmProgress.Reset();
				}
			}
			if (lapInfo.Side == HASide.Left)
			{
				if (nbOfLaps > LeftLap.Value)
				{
					LeftArmProgress.SetToFromNow((ulong)armTimeMs);
					return;
				}
				LeftArmProgress.Reset();
			}
		}

		/// <summary>
		/// Shows the touch indicator and clears the side's armed flag; the formatted net time and
		/// the touch sound appear only when StatusId is 0.
		/// </summary>
		private void TouchAction(HASide side, StTime netTime)
		{
			ShowTouch(side);
			if (side == HASide.Left)
			{
				if (StatusId.Value == 0)
				{
					LeftLapTime.Value = netTime.AQFormated();
					PlayTouchSound(Lane.Value);
				}
				IsLeftArmed.Value = false;
				return;
			}
			if (StatusId.Value == 0)
			{
				RightLapTime.Value = netTime.AQFormated();
				PlayTouchSound(Lane.Value);
			}
			IsRightArmed.Value = false;
		}

		/// <summary>
		/// Undoes the current lap: clears its rank and Time slots 0, 1, 5, 6 and 7, steps the side
		/// count back, reports the removed seq id and rank in a LapMinusOne event, then re-ranks
		/// and re-arms. The code after the side branch runs even when the side count was already 0.
		/// </summary>
		private void DecrementLaps(HASide side)
		{
			MvvmExtCstCompOneLap l = GetLap(CurrentLap.Value);
			int previousRank = l.Rank.Value;
			uint previousSeqId = l.Time[0].Item.Value;
			l.Rank.Value = 0;
			l.Time[0].Item.Value = 0u;
			l.Time[1].Item.Value = 0u;
			l.Time[5].Item.Value = 0u;
			l.Time[6].Item.Value = 0u;
			l.Time[7].Item.Value = 0u;
			if (side == HASide.Left)
			{
				if (LeftLap.Value - 1 >= 0)
				{
					LeftLap.Value--;
					// With one harness the overall lap simply steps back; otherwise it is rebuilt
					// from both side counts by ComputeCurrentLap.
					if (MyPoolConfig.IsOneHarnessCfg)
					{
						CurrentLap.Value--;
					}
					else
					{
						ComputeCurrentLap(side);
					}
					AQPrinterAccess.Instance.PrintManualLapChange(false, HASide.Left, this);
					IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.LapMinusOne);
					ioData.PulseSeqId = previousSeqId;
					ioData.Rank = previousRank;
					ioData.Lane = Lane.Value;
					AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
					ToggleNextTouch();
					LeftArmProgress.Reset();
					LeftArmProgress.SetFull1_2();
					SetLaneStatus(side, LaneStatus.WaitingSplit);
				}
			}
			else if (RightLap.Value - 1 >= 0)
			{
				RightLap.Value--;
				if (MyPoolConfig.IsOneHarnessCfg)
				{
					CurrentLap.Value--;
				}
				else
				{
					ComputeCurrentLap(side);
				}
				AQPrinterAccess.Instance.PrintManualLapChange(false, HASide.Right, this);
				IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.LapMinusOne);
				ioData.PulseSeqId = previousSeqId;
				ioData.Rank = previousRank;
				ioData.Lane = Lane.Value;
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
				ToggleNextTouch();
				RightArmProgress.Reset();
				RightArmProgress.SetFull1_2();
				SetLaneStatus(side, LaneStatus.WaitingSplit);
			}
			AQDebugAccess.Instance.DebugMessage(DebugCategory.Results, "HighestLap = {0}", new object[] { GetHeatParent().UpdateHighestLap() });
			GetHeatParent().ComputeRanking(GetHeatParent().UpdateHighestLap(), false);
			GetHeatParent().UpdateAllRanks();
			LeftLapTime.Value = "";
			RightLapTime.Value = "";
			// If this lane led the removed lap and nobody is ranked on it any more, the running
			// time restarts; otherwise the winner's time is recomputed.
			if (previousRank == 1)
			{
				if (!GetHeatParent().IsThereAnyRanked(CurrentLap.Value + 1))
				{
					TimerActionAccess.Instance.RestartRunningTime(GetHeatParent(), true);
				}
				else
				{
					GetHeatParent().UpdateWinnerNetTime();
				}
			}
			// The re-arm follows the same split rule as ArmDisarmTP: skipped only when splits are
			// disabled and the side's next lap is not the finish.
			bool doArm = true;
			if (GetRaceParent().TPDisabledForSplits)
			{
				if (!LapsInfo.GetNextLapForMySide(side, side == HASide.Left ? LeftLap.Value : RightLap.Value).IsFinish)
				{
					doArm = false;
				}
			}
			if (doArm)
			{
				TimerActionAccess.Instance.ArmTouchPad(side, Lane.Value, true);
			}
		}

		/// <summary>
		/// Flips m_NextTouch; any value other than Left becomes Left.
		/// </summary>
		private void ToggleNextTouch()
		{
			if (m_NextTouch == HASide.Left)
			{
				m_NextTouch = HASide.Right;
				return;
			}
			m_NextTouch = HASide.Left;
		}

		/// <summary>
		/// Advances the lane to the side's expected lap. Ignored while the heat waits for the
		/// start, and for a manual request once CurrentLap reaches the lap count; an expected lap
		/// of 0 is read as 1. Afterwards the expected lap is recomputed and the arm bar filled, or
		/// reset when no further lap exists, and a LapPlusOne event with seq id 0 is posted.
		/// </summary>
		internal void IncrementLaps(HASide side, bool manual)
		{
			int step = 0;
			try
			{
				if (GetHeatParent().ExtHeatStatus.Value == RacesStatus.WaitingForStart)
				{
					return;
				}
				if (CurrentLap.Value >= LapsInfo.GetNbOfLaps(HASide.None) && manual)
				{
					return;
				}
				int expectedLap = side == HASide.Left ? ExpectedLeftLap.Value : ExpectedRightLap.Value;
				if (expectedLap == 0)
				{
					expectedLap++;
				}
				OneLapInfo lapInfo = LapsInfo.GetLapInfo(expectedLap);
				if (lapInfo == null)
				{
					return;
				}
				CurrentLap.Value = lapInfo.Lap;
				if (side == HASide.Left)
				{
					LeftLap.Value = lapInfo.LapNbForSide;
					step = 10;
					m_NextTouch = HASide.Left;
					if (manual)
					{
						AQPrinterAccess.Instance.PrintManualLapChange(true, HASide.Left, this);
					}
					ComputeExpectedLaps(side, true);
					lapInfo = LapsInfo.GetLapInfo(ExpectedLeftLap.Value);
					if (lapInfo == null)
					{
						LeftArmProgress.Reset();
					}
					else
					{
						LeftArmProgress.SetFull1_2();
					}
				}
				else
				{
					RightLap.Value = lapInfo.LapNbForSide;
					m_NextTouch = HASide.Right;
					if (manual)
					{
						AQPrinterAccess.Instance.PrintManualLapChange(true, HASide.Right, this);
					}
					ComputeExpectedLaps(side, true);
					lapInfo = LapsInfo.GetLapInfo(ExpectedRightLap.Value);
					if (lapInfo == null)
					{
						RightArmProgress.Reset();
					}
					else
					{
						RightArmProgress.SetFull1_2();
					}
				}
				GetHeatParent().UpdateAllRanks();
				IOData ioData = new IOData(GetHeatParent(), IODType.RaceEvent, IODSRaceEvent.LapPlusOne);
				ioData.PulseSeqId = 0u;
				ioData.Lane = Lane.Value;
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.Async, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Handles a new platform seq id: for a relay platform lap the pulse's net time is
		/// recomputed, shown as a delta on its side and printed. Whenever the pulse is found, a
		/// clear of both reaction times is scheduled with NetHoldTime times 1000.
		/// </summary>
		private void ManageReactionTime()
		{
			try
			{
				TimingEvents timingEvent = GetCurrentTimingEvent();
				if (timingEvent == null)
				{
					return;
				}
				MvvmExtCstPoolEventsOnePulse pulse = timingEvent.GetPulse(CurrentPlatformSeqId.Value);
				if (pulse == null)
				{
					AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "MvvmExtCstCompOneLane - OnCurrentPulseSeqIdChanged unable to read pulse data for seqId {0}", new object[] { CurrentPlatformSeqId.Value });
					return;
				}
				if (LapsInfo.IsRelayPF(pulse.Lap.Value))
				{
					pulse.CallUpdateNetTime();
					if (pulse.HaSide.Value == HASide.Left)
					{
						LeftReactionTime.Value = pulse.NetTime.Value.AQDeltaFormated();
					}
					else
					{
						RightReactionTime.Value = pulse.NetTime.Value.AQDeltaFormated();
					}
					AQPrinterAccess.Instance.PrintOfficialNetTime(pulse);
				}
				int holdTimeMs = CurrentMeetGlobalsCtx.TimingParams.NetHoldTime * 1000;
				DrcApp.Remove(new StNetTask(ClearReactionTime));
				DrcApp.Timer(new StNetTask(ClearReactionTime), 0L, 0L, null, holdTimeMs, 0L, DrcCmd.Async);
				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// On every lap but the last, the side's displayed time is cleared after NetHoldTime times
		/// 1000; the final time stays shown.
		/// </summary>
		private void ManageTimers(HASide side)
		{
			if (CurrentLap.Value != LapsInfo.GetNbOfLaps(HASide.None))
			{
				int holdTimeMs = CurrentMeetGlobalsCtx.TimingParams.NetHoldTime * 1000;
				if (side == HASide.Left)
				{
					DrcApp.Remove(new StNetTask(ClearNetTimeLeft));
					DrcApp.Timer(new StNetTask(ClearNetTimeLeft), 0L, 0L, side, holdTimeMs, 0L, DrcCmd.Async);
				}
				else
				{
					DrcApp.Remove(new StNetTask(ClearNetTimeRight));
					DrcApp.Timer(new StNetTask(ClearNetTimeRight), 0L, 0L, side, holdTimeMs, 0L, DrcCmd.Async);
				}
				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + GetType() + " " + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Sets the running-time stop on the side opposite the touch; failures are logged.
		/// </summary>
		private void ManageRTStop(HASide side)
		{
			try
			{
				if (side == HASide.Left)
				{
					SetUpRTStop(HASide.Right);
				}
				else
				{
					SetUpRTStop(HASide.Left);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Builds the rank-and-direction text and sets m_NextTouch: lap 0 gives &gt; or &lt;; a
		/// middle lap gives the lap's rank before &gt; or after &lt;, e.g. 3&gt; or &lt;3; on the
		/// final lap only the rank at the heat's current lap is shown and m_NextTouch keeps its
		/// value.
		/// </summary>
		private void UpdateRankAndDirection(HASide side)
		{
			try
			{
				if (CurrentLap.Value == 0)
				{
					if (side == HASide.Left)
					{
						RankAndDirection.Value = ">";
						m_NextTouch = HASide.Left;
					}
					else
					{
						RankAndDirection.Value = "<";
						m_NextTouch = HASide.Right;
					}
				}
				else if (CurrentLap.Value != LapsInfo.GetNbOfLaps(HASide.None))
				{
					if (side == HASide.Left)
					{
						RankAndDirection.Value = GetLap(CurrentLap.Value).Rank.Value.ToString() + ">";
						m_NextTouch = HASide.Left;
					}
					else
					{
						RankAndDirection.Value = "<" + GetLap(CurrentLap.Value).Rank.Value.ToString();
						m_NextTouch = HASide.Right;
					}
				}
				else
				{
					RankAndDirection.Value = GetLap(GetHeatParent().CurrentLap.Value).Rank.Value.ToString();
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Chooses the arm time from the timing params: on lap 0 the side opposite the start uses
		/// the start arm time, every other case the regular one; a pool length of 25 uses the 25 m
		/// values and any other length the 50 m values.
		/// </summary>
		private int GetArmTime(HASide side)
		{
			int armTime;
			int poolLength = GetHeatParent().MyPoolConfig.GetPoolLength();
			HASide startSide = LapsInfo.GetLapInfo(0).Side;
			if (CurrentLap.Value == 0 && startSide != side)
			{
				if (poolLength == 25)
				{
					armTime = CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m;
				}
				else
				{
					armTime = CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m;
				}
			}
			else if (poolLength == 25)
			{
				armTime = CurrentMeetGlobalsCtx.TimingParams.ArmTime25m;
			}
			else
			{
				armTime = CurrentMeetGlobalsCtx.TimingParams.ArmTime50m;
			}
			return armTime;
		}

		/// <summary>
		/// Falls back to the other side when neither harness flag is set for the requested side.
		/// </summary>
		private HASide CheckActiveSide(HASide sideToCheck)
		{
			if (sideToCheck == HASide.Left)
			{
				if (!MyPoolConfig.Ha1Left.Value && !MyPoolConfig.Ha2Left.Value)
				{
					sideToCheck = HASide.Right;
				}
			}
			else if (!MyPoolConfig.Ha1Right.Value && !MyPoolConfig.Ha2Right.Value)
			{
				sideToCheck = HASide.Left;
			}
			return sideToCheck;
		}

		/// <summary>
		/// Skipped when the heat's current lap is ahead of this lane's. Otherwise points the
		/// running-time stop at this lane's touchpad input on the side chosen by CheckActiveSide.
		/// </summary>
		public void SetUpRTStop(HASide side)
		{
			if (GetHeatParent().CurrentLap.Value > CurrentLap.Value)
			{
				return;
			}
			side = CheckActiveSide(side);
			AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "Stops to display RT for Lane {0}, {1} Side ", new object[] { Lane.Value, side == HASide.Left ? "Left" : "Right" });
			HAId haId = MyPoolConfig.GetHaId(side);
			ModuleID moduleId = MyPoolConfig.GetModuleIdFromLaneNb(Lane.Value, side);
			TfInputID inputId = MvvmExtCstPoolConfig.GetInputId(haId, moduleId, Contact.TouchPad);
			TimerActionAccess.Instance.InitializeRunningTimeStop(inputId);
		}

		/// <summary>
		/// Refreshes the competitor fields. In relays an index of -1 becomes the leg for CurrentLap
		/// and the team name is refreshed; elsewhere -1 means index 0. An index past the id list
		/// blanks every field, a missing competitor falls back to index 0, and the scoreboard name
		/// is SCBName1 when not blank, else the name; each lap's competitor name is refreshed
		/// afterwards.
		/// </summary>
		public void UpdateCompetitorData(int index = -1)
		{
			try
			{
				if (GetHeatParent() != null)
				{
					GetHeatParent().UpdateCompetitorsList();
				}
				if (CompetitorId.Count == 0)
				{
					return;
				}
				if (LapsInfo.IsRaceRelay && index == -1)
				{
					index = DetermineRelayCompetitorIndex(CurrentLap.Value);
				}
				if (LapsInfo.IsRaceRelay)
				{
					UpdateTeamName();
				}
				if (index == -1)
				{
					index = 0;
				}
				CompetitorName.Value = GetCompetitorName(index);
				if (index >= CompetitorId.Count)
				{
					CompetitorCategory.Value = "";
					CompetitorNation.Value = "";
					CompetitorBirthYear.Value = "";
					CompetitorScbName.Value = "";
					CompetitorName.Value = "";
					CompetitorClub.Value = "";
					foreach (MvvmExtCstCompOneLap lap in Laps)
					{
						lap.UpdateCompetitorName();
					}
					return;
				}
				MvvmExtCstCompetitor competitor = GetCompetitor(index);
				if (competitor == null)
				{
					competitor = GetCompetitor(0);
				}
				if (competitor != null)
				{
					CompetitorCategory.Value = competitor.CategoryString.Value;
					CompetitorNation.Value = competitor.Nation.Value;
					CompetitorClub.Value = competitor.Club.Value;
					CompetitorBirthYear.Value = competitor.BirthYear.Value;
					CompetitorName.Value = competitor.Name.Value;
					CompetitorScbName.Value = CompetitorName.Value;
					if (!string.IsNullOrWhiteSpace(competitor.SCBName1.Value))
					{
						CompetitorScbName.Value = competitor.SCBName1.Value;
					}
				}
				else
				{
					CompetitorCategory.Value = "";
					CompetitorNation.Value = "";
					CompetitorClub.Value = "";
					CompetitorBirthYear.Value = "";
					CompetitorScbName.Value = "";
					CompetitorName.Value = "";
				}
				foreach (MvvmExtCstCompOneLap lap in Laps)
				{
					lap.UpdateCompetitorName();
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// StatusId 0 with the lane on and no status or warning flags.
		/// </summary>
		private void InitDefaultStatus()
		{
			IsLaneON.Value = true;
			IsLaneDSQ.Value = false;
			IsLaneDNF.Value = false;
			IsLaneDNS.Value = false;
			StatusId.Value = 0;
			WarningFlagTooltip.Value = "";
			WarningFlag.Value = false;
		}

		/// <summary>
		/// Clears the per-race display and lap state; status flags are left to InitDefaultStatus.
		/// </summary>
		private void InitDefaultValues()
		{
			ShowRightLaneActions.Value = false;
			ShowLeftLaneActions.Value = false;
			ShowQuickBackupTimePBLeft.Value = false;
			ShowQuickBackupTimePBRight.Value = false;
			ExpectedRightLap.Value = 0;
			ExpectedLeftLap.Value = 0;
			CurrentPulseSeqId.Value = 0u;
			RightLap.Value = 0;
			LeftLap.Value = 0;
			RightLapTime.Value = "";
			LeftLapTime.Value = "";
			RightReactionTime.Value = "";
			LeftReactionTime.Value = "";
			RankAndDirection.Value = "";
			IsLeftArmed.Value = false;
			IsRightArmed.Value = false;
			RecordType.Value = "";
			StatusDesc.Value = "";
			StatusDescAbbrev.Value = "";
		}

		/// <summary>
		/// Disarms both pads unless the lane number is -1.
		/// </summary>
		private void DisarmTouchPads()
		{
			if (Lane.Value != -1)
			{
				TimerActionAccess.Instance.ArmTouchPad(HASide.Right, Lane.Value, false);
				TimerActionAccess.Instance.ArmTouchPad(HASide.Left, Lane.Value, false);
			}
		}
	}
}
