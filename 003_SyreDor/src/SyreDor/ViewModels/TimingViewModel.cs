/*
 * Drives the timing screen of one heat: it opens or resumes a heat, arms and disarms the start,
 * and reacts to DRC messages about pulses, race status, harness status, tab changes and leaving
 * the view. Button and keyboard commands arrive as strings and are dispatched in OnButtons and
 * OnShortCutsCommand. Other code reaches this instance through the Misc dictionary and TestScripts
 * under the key "TimingViewModel". Heat state lives in CurrentHeat, while pulses and start
 * candidates live in the TimingEventsManager singleton, which several methods read. Opening,
 * resuming, a received start, a recovered start and a race close all pass through ArmDisarmStart,
 * which restarts the heat's arm timer unless it returns early.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.Services;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
	public partial class TimingViewModel : ViewModelBase, INotifyPropertyChanged
	{
        #region Fields

        /// <summary>
        /// Filled lazily by the RaceContext getter.
        /// </summary>
        private RaceContext m_RaceContext;
        /// <summary>
        /// CmdOpenHeat sets this from its force argument: 1 gives true, anything else false.
        /// ArmDisarmStart reads it to skip the restart confirmation for a heat that is already past
        /// WaitingForStart.
        /// </summary>
        private bool m_ForceWithoutMsgBox;
        /// <summary>
        /// True while the start-time editor popup opened by OnSelectedStartChanged is on screen.
        /// While it is set, another "Edit" entry selected before the popup returns is ignored
        /// instead of opening a second editor.
        /// </summary>
        private bool m_StartEditing;
        /// <summary>
        /// Left reaction label visibility saved when the left lane action menu opens and written
        /// back when that menu closes.
        /// </summary>
        private bool m_PreviousLeftReactionTimevisbilityAttribute;
        /// <summary>
        /// Right-side counterpart of the saved reaction label visibility, handled by
        /// OnShowRightLanesActionsPropertyChange.
        /// </summary>
        private bool m_PreviousRightReactionTimevisbilityAttribute;
        /// <summary>
        /// Static, so it is shared by every instance; each constructor run outside design mode sets
        /// it to true.
        /// </summary>
        public static bool m_EventTabShown;
        public static bool m_EventTabIndex;
        /// <summary>
        /// Null means no DRC handlers are registered. RegisterMyDrcMessages creates it when
        /// registering and sets it back to null when unregistering, and its guards test this null
        /// state.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        #endregion

        #region ARC Property Wrappers

        /// <summary>
        /// Tool tip status text
        /// </summary>
        public CustomDataWrapper<string> ToolTipPrimaryStartReady { get; set; }
        /// <summary>
        /// Tool tip status text
        /// </summary>
        public CustomDataWrapper<string> ToolTipSecondaryStartReady { get; set; }
        /// <summary>
        /// Tool tip status text
        /// </summary>
        public CustomDataWrapper<string> ToolTipAux1StartReady { get; set; }
        /// <summary>
        /// Tool tip status text
        /// </summary>
        public CustomDataWrapper<string> ToolTipAux2StartReady { get; set; }
        /// <summary>
        /// Be part of the race view. When another tab is selected -> false else true
        /// </summary>
        public CustomDataWrapper<bool> FocusToRace { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// The list belongs to the TimingEventsManager singleton. AttribStart and
        /// OnNewEditedStartPulse pick its first entry, and RecoverStartPulse marks which entry is
        /// the assigned start.
        /// </summary>
        public ObservableCollection<OneStartPulse> StartPulsesList
        {
            get { return SyreDor.DataAccess.TimingEventsManager.Instance.m_StartPulsesList; }
        }

        /// <summary>
        /// When the manager reports that it changed the list itself, OnSelectedStartChanged ignores
        /// the selection change, so no start gets assigned by accident.
        /// </summary>
        public bool StartPulsesListChangedByCode
        {
            get { return SyreDor.DataAccess.TimingEventsManager.Instance.m_StartPulsesListChangedByCode; }
        }

        public CustomDataWrapper<bool> ShowTimingView { get; set; }
        public CustomDataWrapper<bool> ShowLeftSide { get; set; }
        public CustomDataWrapper<bool> ShowRightSide { get; set; }
        public CustomDataWrapper<string> NextHeatTitle { get; set; }
        /// <summary>
        /// Setting a non-null value runs OnSelectedStartChanged. That handler either opens the time
        /// editor or assigns the pulse as the start, then sets this back to null.
        /// </summary>
        public CustomDataWrapper<OneStartPulse> SelectedStart { get; set; }
        /// <summary>
        /// Null between a CLOSED race command and the next open or resume. Many handlers test for
        /// null before using it, though some command paths dereference it directly.
        /// </summary>
        public CustomDataWrapper<MvvmExtCstCompOneHeat> CurrentHeat { get; set; }
        public CustomDataWrapper<string> RunningTime { get; set; }
        public CustomDataWrapper<string> StartTime { get; set; }
        public CustomDataWrapper<string> ArmStartButtonText { get; set; }
        public CustomDataWrapper<bool> StartArmed { get; set; }
        public CustomDataWrapper<bool> HarnessesStatus { get; set; }
        /// <summary>
        /// Each of the six ready indicators moves between Unused, Waiting, Ok and Abnormal.
        /// OnButtons switches between Unused and Waiting; HarnessStatusUpdated sets Ok or Abnormal
        /// from the input contacts.
        /// </summary>
        public CustomDataWrapper<ReadyState> S1MReady { get; set; }
        public CustomDataWrapper<ReadyState> S2MReady { get; set; }
        public CustomDataWrapper<ReadyState> S1BReady { get; set; }
        public CustomDataWrapper<ReadyState> S2BReady { get; set; }
        public CustomDataWrapper<ReadyState> AuxReady { get; set; }
        public CustomDataWrapper<ReadyState> HsvReady { get; set; }
        public CustomDataWrapper<bool> ShowLeftLanesActions { get; set; }
        public CustomDataWrapper<bool> ShowRightLanesActions { get; set; }
        public CustomDataWrapper<bool> HasKeyboardFocus { get; set; }

        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get { return SyreDor.DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; }
        }

        /// <summary>
        /// The first read fetches the context from the DRCAccessRace singleton and caches it.
        /// Assigning null makes the next read fetch it again.
        /// </summary>
        public RaceContext RaceContext
        {
            get { return m_RaceContext ?? (m_RaceContext = SyreDor.DataAccess.DRCAccessRace.Instance.RaceContext); }
            set { m_RaceContext = value; }
        }

        #endregion

        #region  Commands

        public StCommand ButtonsCommand { get; private set; }
        public StCommand ManualTouchCommand { get; private set; }
        public StCommand ShowAllLanesActions { get; private set; }
        public StCommand ScriptCommand { get; private set; }
        public StCommand ShortCutsCommand { get; private set; }
        public StCommand MouseDoubleClick { get; private set; }

        #endregion

		/// <summary>
		/// In the designer this returns before any command, wrapper, message registration or
		/// singleton access, so every wrapper property stays null there.
		/// </summary>
		public TimingViewModel()
		{
			if (DesignModeHelper.IsInDesignModeStatic)
				return;

			ExtendedConstructor();
		}

		/// <summary>
		/// Wrappers must be created before InitVariables, because it writes their Value. Handlers
		/// are attached after it, and DRC registration and the timer subscription come last, once
		/// all state they touch exists.
		/// </summary>
		private void ExtendedConstructor()
		{
            IsClosable = true;

            // CanOnButtons always returns true, so the buttons' enabled state does not depend on
            // this command.
            ButtonsCommand = new StCommand();
			ButtonsCommand.CanExecuteDelegate = CanOnButtons;
			ButtonsCommand.ExecuteDelegate = OnButtons;

			ManualTouchCommand = new StCommand();
			ManualTouchCommand.ExecuteDelegate = OnManualTouch;

			ShowAllLanesActions = new StCommand();
			ShowAllLanesActions.ExecuteDelegate = OnShowAllLanesActions;

			MouseDoubleClick = new StCommand();
			MouseDoubleClick.ExecuteDelegate = OnMouseDoubleClick;

			ScriptCommand = new StCommand();
			ScriptCommand.ExecuteDelegate = OnScriptCommand;

			CurrentHeat = new CustomDataWrapper<MvvmExtCstCompOneHeat>();
			SelectedStart = new CustomDataWrapper<OneStartPulse>();
			RunningTime = new CustomDataWrapper<string>();
			StartTime = new CustomDataWrapper<string>();
			ArmStartButtonText = new CustomDataWrapper<string>();
			StartArmed = new CustomDataWrapper<bool>();
			HarnessesStatus = new CustomDataWrapper<bool>();
			ShowTimingView = new CustomDataWrapper<bool>();
			ShowLeftSide = new CustomDataWrapper<bool>();
			ShowRightSide = new CustomDataWrapper<bool>();
			NextHeatTitle = new CustomDataWrapper<string>();
			S1MReady = new CustomDataWrapper<ReadyState>();
			S2MReady = new CustomDataWrapper<ReadyState>();
			S1BReady = new CustomDataWrapper<ReadyState>();
			S2BReady = new CustomDataWrapper<ReadyState>();
			AuxReady = new CustomDataWrapper<ReadyState>();
			HsvReady = new CustomDataWrapper<ReadyState>();
            ToolTipPrimaryStartReady = new CustomDataWrapper<string>();
            ToolTipSecondaryStartReady = new CustomDataWrapper<string>();
            ToolTipAux1StartReady = new CustomDataWrapper<string>();
            ToolTipAux2StartReady = new CustomDataWrapper<string>();
            FocusToRace = new CustomDataWrapper<bool>();
			ShowLeftLanesActions = new CustomDataWrapper<bool>();
			ShowRightLanesActions = new CustomDataWrapper<bool>();
			HasKeyboardFocus = new CustomDataWrapper<bool>();

			// InitVariables runs before the ready-state handlers below are attached. Its Unused
			// assignments therefore do not fill the tooltip texts; each tooltip stays unset until
			// its state first changes.
			InitVariables();

            ShowTimingView.Value = false;
            m_EventTabShown = true;
            HarnessesStatus.Value = true;

			// Each of these handlers checks the PropertyName itself and acts only on "Value".
			ShowLeftLanesActions.PropertyChanged += (s, a) => { OnShowLeftLanesActionsPropertyChange(a); };
			ShowRightLanesActions.PropertyChanged += (s, a) => { OnShowRightLanesActionsPropertyChange(a); };
			SelectedStart.PropertyChanged += (s, a) => { OnSelectedStartChanged(a); };

			// Four of the six ready states drive a tooltip: S1M the primary one, S1B the secondary
			// one, Hsv Aux1 and Aux Aux2. S2M and S2B have none. Any value other than Ok,
			// including Waiting and Unused, selects the NOT Ready text.
			S1MReady.PropertyChanged += (s, a) =>
			{
				if (S1MReady.Value == ReadyState.Ok)
					ToolTipPrimaryStartReady.Value = TranslateProvider.GetTranslation("TimingView_PrimaryReadyToolTip", "Primary Start Ready");
				else
					ToolTipPrimaryStartReady.Value = TranslateProvider.GetTranslation("TimingView_PrimaryNotReadyToolTip", "Primary Start NOT Ready");
			};

			S1BReady.PropertyChanged += (s, a) =>
			{
				if (S1BReady.Value == ReadyState.Ok)
                    ToolTipSecondaryStartReady.Value = TranslateProvider.GetTranslation("TimingView_SecondaryReadyToolTip", "Secondary Start Ready");
				else
                    ToolTipSecondaryStartReady.Value = TranslateProvider.GetTranslation("TimingView_SecondaryNotReadyToolTip", "Secondary Start NOT Ready");
			};

			HsvReady.PropertyChanged += (s, a) =>
			{
				if (HsvReady.Value == ReadyState.Ok)
                    ToolTipAux1StartReady.Value = TranslateProvider.GetTranslation("TimingView_Aux1ReadyToolTip", "Aux1 Start Ready");
				else
                    ToolTipAux1StartReady.Value = TranslateProvider.GetTranslation("TimingView_Aux1NotReadyToolTip", "Aux1 Start NOT Ready");
			};

			AuxReady.PropertyChanged += (s, a) =>
			{
				if (AuxReady.Value == ReadyState.Ok)
                    ToolTipAux2StartReady.Value = TranslateProvider.GetTranslation("TimingView_Aux2ReadyToolTip", "Aux2 Start Ready");
				else
                    ToolTipAux2StartReady.Value = TranslateProvider.GetTranslation("TimingView_Aux2NotReadyToolTip", "Aux2 Start NOT Ready");
			};

			// Registering also starts InputContactStatusManager polling. OnLeaveView reverses both
			// by calling this with false.
			RegisterMyDrcMessages(true);

			//ARC Timing
			StTimerShell.NewTimer.OnRollingTimeEndPeriodUI += StTimerShell_OnRollingTimeEndPeriod;

			ShortCutsCommand = new StCommand();
			ShortCutsCommand.CanExecuteDelegate = o =>
			{
				return true;
			};
			ShortCutsCommand.ExecuteDelegate = OnShortCutsCommand;

			// The accelerators are removed again in OnLeaveView.
			AQKeyboard.AddMyAccellerators(this);

			// This registration is how ArmDisarmStart's SendGenericCmd("TimingViewModel",
			// "ShortCutsCommand:FocusTiming") reaches OnShortCutsCommand. The Misc entry lets
			// other view models look this instance up; OnLeaveView clears both.
			TestScripts.Instance.RegisterForTestScripts("TimingViewModel", this, this.GetType());
			Misc.AddToDictionnary("TimingViewModel", this);
		}

        #region DrC Methodes

        /// <summary>
        /// Register/Unregister DRC messages
        /// </summary>
        /// <param name="fRegister"></param>
        public void RegisterMyDrcMessages(bool fRegister)
		{
			// These guards make the method idempotent. Registering twice, or unregistering when
			// nothing is registered, returns at once, so this method does not attach handlers
			// twice or start polling twice.
			if ((true == fRegister) && (null != m_MyDrcMessageList))
				return;

			if ((false == fRegister) && (null == m_MyDrcMessageList))
				return;

			// Reached with a null list only when registering, because the unregister-with-null
			// case has already returned.
			if (null == m_MyDrcMessageList)
				m_MyDrcMessageList = new AQDrcMessageList();

			// The same six message and handler pairs serve both registering and unregistering, so
			// any change here applies to both directions.
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView); 
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_STATUS_CHANGED.ToString(), OnRaceStatusChanged); 
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.PULSE_RECEIVED.ToString(), OnPulseReceived);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_CMD.ToString(), OnRaceCmd);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(), HarnessStatusUpdated);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);

			if (fRegister)
                SyreDor.DataAccess.InputContactStatusManager.Instance.StartPolling();
			else
                SyreDor.DataAccess.InputContactStatusManager.Instance.StopPolling();

			// Dropping the list restores the "not registered" state that the guards above test.
			if (false == fRegister)
				m_MyDrcMessageList = null;
		}

		/// <summary>
		/// Opening a heat means switching CurrentHeat, resetting the clock texts, notifying IO
		/// listeners with EnterRace and then arming the start. Arming clears the laps and the pulse
		/// tree and reinitialises the heat.
		/// </summary>
		private void OpenNewHeat(MvvmExtCstCompOneHeat heat)
		{
            // The previous heat's timing events are released only when the heat actually changes.
            // Reopening the same heat keeps them until ArmDisarmStart clears the pulse tree.
            if (CurrentHeat.Value != heat)
                SyreDor.DataAccess.TimingEventsManager.Instance.TimingEventRelease(CurrentHeat.Value);

			CurrentHeat.Value = heat;

			RunningTime.Value = new StTime().ToString("hh:mm:ss.d");
			StartTime.Value = "";

			// This is the same IO_DATA running-time notice that ResumeHeat posts, here with the
			// EnterRace subtype.
			IOData ioData = new IOData(CurrentHeat.Value, IODType.RunningTime, IODSRunningTime.EnterRace);
			AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, ioData, this);

			// Arming here can show the restart confirmation. CmdOpenHeat therefore sets
			// m_ForceWithoutMsgBox before calling this method, so the force flag takes effect.
			ArmDisarmStart(true);

			UpdateShowSide();
			// The race argument is only tested for null; the title text itself comes from
			// CurrentHeat.
			SetTimerShellTitle(CurrentHeat.Value.GetRaceParent());
		}

		/// <summary>
		/// Update every events
		/// </summary>
		/// <param name="heat"></param>
		private void ResumeHeat(MvvmExtCstCompOneHeat heat)
		{
            // Resuming rebuilds lane state from the laps already recorded instead of clearing
            // them, and then rebuilds relay references and net times from the stored pulses.
            if (CurrentHeat.Value != heat)
                SyreDor.DataAccess.TimingEventsManager.Instance.TimingEventRelease(CurrentHeat.Value);

            CurrentHeat.Value = heat;

			MvvmExtCstScheduleOneEntry race = heat.GetRaceParent();
			SetTimerShellTitle(race);

			//Determine what side has to be shown (updown is not only the left side or right side anymore)
			UpdateShowSide();

			//Get maximum lap and update all UpDown Laps
			int maxLap = 0;
			// The competitor status is read before InitLane and written back after it, so the lane
			// keeps the status it had before the reset.
			foreach (MvvmExtCstCompOneLane oneLane in heat.LaneResults)
			{
				CompetitorStatus competitorStatus = oneLane.GetCompetitorStatus();
				oneLane.InitLane();
				oneLane.ShowLeftSide.Value = ShowLeftSide.Value;
				oneLane.ShowRightSide.Value = ShowRightSide.Value;
				oneLane.SetCompetitorStatus(competitorStatus);
				
				// Recover expected lap
				int lastLap = -1;
				// lastLap is the number of the last lap, in collection order, that has any
				// non-zero time. For example, if laps 1 and 2 have times and lap 3 is empty,
				// lastLap is 2 and CurrentLap becomes 2. A lane with no timed lap gets CurrentLap
				// 0.
				foreach (MvvmExtCstCompOneLap oneLap in oneLane.Laps)
				{
					if (oneLap.Time.Any(ii => ii.Item.Value != 0))
						lastLap = oneLap.Lap.Value;
				}
				oneLane.CurrentLap.Value = (lastLap == -1 ? 0 : lastLap);
				// A lane with no timed lap contributes -1 here, so it leaves maxLap unchanged.
				maxLap = Math.Max(maxLap, lastLap);

				if (oneLane.CurrentLap.Value != -1)
				{
					//Lap info
					OneLapInfo o = heat.LapsInfo.GetLapInfo(oneLane.CurrentLap.Value);
					// The current lap sets the lap number for its own side, then the previous lap
					// sets it for its side. Example: lap 3 on Right with LapNbForSide 2 and lap 2
					// on Left with LapNbForSide 1 give RightLap 2 and LeftLap 1. If both laps are
					// on the same side, the previous lap's number wins.
					if (o != null)
					{
						if (o.Side == HASide.Left)
							oneLane.LeftLap.Value = o.LapNbForSide;
						
						if (o.Side == HASide.Right)
							oneLane.RightLap.Value = o.LapNbForSide;

						OneLapInfo oPrev = heat.LapsInfo.GetPrevLap(o.Lap);
						if (oPrev != null)
						{
							if (oPrev.Side == HASide.Left)
								oneLane.LeftLap.Value = oPrev.LapNbForSide;

							if (oPrev.Side == HASide.Right)
								oneLane.RightLap.Value = oPrev.LapNbForSide;
						}

						oneLane.ComputeExpectedLaps(HASide.Left, true);
						oneLane.ComputeExpectedLaps(HASide.Right, true);
					}

					//Automi arming
					OneLapInfo lapLeft = heat.LapsInfo.GetLastLapForSide(HASide.Left);
					if (lapLeft != null && (lapLeft.Lap >= oneLane.GetExpectedLap(HASide.Left)))
						oneLane.ArmDisarmTP(HASide.Left, true, ArmTPSource.ManualCommand);

					OneLapInfo lapRight = heat.LapsInfo.GetLastLapForSide(HASide.Right);
					if (lapRight != null && (lapRight.Lap >= oneLane.GetExpectedLap(HASide.Right)))
						oneLane.ArmDisarmTP(HASide.Right, true, ArmTPSource.ManualCommand);

					//Finish status
					if (lastLap == heat.LapsInfo.GetFinishLapInfo().Lap)
						oneLane.SetLaneStatus(heat.LapsInfo.GetFinishLapInfo().Side, LaneStatus.Finished);
				}
			}

			//Assign current lap in heat
			heat.CurrentLap.Value = maxLap;

			//Reset running time
			RunningTime.Value = new StTime().ToString("hh:mm:ss.d");
			StartTime.Value = "";

			//Send running info to clocks
			IOData ioData = new IOData(heat, IODType.RunningTime, IODSRunningTime.Resume);
			AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, ioData, this);

			// This disarms the start. The disarm path does not clear the pulse tree, so the stored
			// pulses survive for the recovery below.
			ArmDisarmStart(false);

			//Refresh start time
            TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
            // Without timing events the resume stops here. No relay references, net times, running
            // time, distances or focus are restored.
            if (timingEvent == null)
                return;
            timingEvent.RefreshStartTime();

            //getting the delay for a relay (used to determine if we have to add waiting for a BX)
            int relayDelay = CurrentMeetGlobalsCtx.TimingParams.ReactionHalfWindow;

            foreach (MvvmExtCstPoolEventsOnePulse pulse in timingEvent.MyPoolEventMvvmTree)
            {
                pulse.UpdatePartialMembers(heat, heat.MyPoolConfig);

                // For a relay takeoff, meaning a platform pulse on a lap after 0, this searches
                // the touchpad pulses of the same module within the window around the pulse's
                // sequence id. It then links the takeoff to an official touch.
                if (pulse.ContactType.Value == Contact.Platform && pulse.Lap.Value > 0)
                {
                    int id = (int)MvvmExtCstPoolConfig.GetInputId(pulse.HaId.Value, pulse.ModuleId.Value, Contact.TouchPad);
                    List<MvvmExtCstPoolEventsOnePulse> list = timingEvent.GetPulsesInWindowList(id, false, relayDelay, pulse.SeqID.Value);

                    if (list != null && list.Count > 0)
                    {
                        // Resetting to 0 first makes 0 mean that no official touch was found in
                        // the window.
                        pulse.ReferenceSeqId.Value = 0;
                        foreach (MvvmExtCstPoolEventsOnePulse p in list)
                        {
                            p.UpdateIsOfficialTime();
                            if (p.IsOfficialTime.Value)
                            {
                                // The first official touch found becomes the reference. Any
                                // further official touch in the same window is only written to the
                                // debug log.
                                if (pulse.ReferenceSeqId.Value == 0)
                                {
                                    pulse.ReferenceSeqId.Value = p.SeqID.Value;
                                }
                                else
                                {
                                    AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "More than one Official Time for a relay: {0}{1} Lane:{2},Lap:{3}", heat.GetRaceParent().RaceAndRoundID, heat.HeatId.Value, pulse.Lane.Value, pulse.Lap.Value);
                                }
                            }
                        }
                    }
                }
                // Net time is recomputed for every pulse, not only for the relay platform pulses.
                pulse.CallUpdateNetTime();
            }

			//Set Last pulse here
            MvvmExtCstPoolEventsOnePulse lastPulse = timingEvent.MyPoolEventMvvmTree.LastOrDefault();
            if (lastPulse != null)
                MvvmExtCstPoolEventsOnePulse.LastKey = lastPulse.SeqID.Value;

            CurrentHeat.Value.ResetUI();

			//Get the Running Time
			TimerActionAccess.Instance.RecoverRunningTime(timingEvent.StartTime);

			// Race Distances
			heat.InitDistances();
			heat.DisplayDistances();

			//FocusOnTheme
			OnShortCutsCommand("FocusTiming");
		}

		/// <summary>
		/// Timer callback scheduled by OnShowAllLanesActions with a boxed HASide as data. Right
		/// closes the right menu; any other side closes the left one. Focus then returns to the
		/// timing tab.
		/// </summary>
		private void HideLaneActions(long cmd, long par, object data, object sender)
		{
			HASide side = (HASide)data;
			if (side == HASide.Right)
				ShowRightLanesActions.Value = false;
			else
				ShowLeftLanesActions.Value = false;

			OnShortCutsCommand("FocusTiming");
		}

        /// <summary>
        /// Only the ascending chronometer updates the display, and only while the heat is past Idle
        /// and WaitingForStart. In those two states RunningTime keeps the reset value written by
        /// OpenNewHeat, ResumeHeat or OnRaceStatusChanged.
        /// </summary>
        private void StTimerShell_OnRollingTimeEndPeriod(object sender, TfRollingTimeEndPeriodEventArgs endPeriodInfo)
		{
			if ((endPeriodInfo.RollingTimeId == TfRollTimeID.TF_RT_Ascending_Chronometer) && (CurrentHeat.Value != null))
			{
				RacesStatus raceStatus = CurrentHeat.Value.ExtHeatStatus.Value;
				if ((raceStatus != RacesStatus.Idle) && (raceStatus != RacesStatus.WaitingForStart))
					RunningTime.Value = endPeriodInfo.RollingTimeValue.ToString("hh:mm:ss.d");
			}
        }

        private void OnMouseDoubleClick(object o)
        {
            try
            {
                // Any exception from posting is logged with code 0 instead of being thrown into
                // the UI.
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.TIMETABLE_CMD.ToString(), (long)RACE_CMD.ROUND_SELECTED, 0, null);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }

		#region Commands

		private void OnScriptCommand(object o)
		{
		}

		/// <summary>
		/// According to a received string displays the right menu in the lane list
		/// </summary>
		/// <param name="o"></param>
		private void OnShowAllLanesActions(object o)
		{
			// "ShowLeft" and "ShowRight" switch the side's action menu and call HideAllLanes with
			// -1 on that side. The four lap strings change every lane's lap on one side and then
			// schedule the menu to close. Any other string does nothing.
			string type = o as string;
			if (type == "ShowLeft")
			{
				ShowLeftLanesActions.Value = !ShowLeftLanesActions.Value;
				CurrentHeat.Value.HideAllLanes(-1, HASide.Left);
			}
			else if (type == "ShowRight")
			{
				ShowRightLanesActions.Value = !ShowRightLanesActions.Value;
				CurrentHeat.Value.HideAllLanes(-1, HASide.Right);
			}
			else if (type == "AddLapRight")
			{
				CurrentHeat.Value.IncrementAllLaps(HASide.Right);

				// Any pending HideLaneActions callback is removed before a new one is scheduled
				// with a delay of 500. Repeated lap clicks therefore push the menu close back
				// instead of queuing several closes.
				DrcApp.Remove(HideLaneActions);
				DrcApp.Timer(HideLaneActions, 0, 0, HASide.Right, 500);
                AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            }
			else if (type == "RemoveLapRight")
			{
				CurrentHeat.Value.DecrementAllLaps(HASide.Right);

				DrcApp.Remove(HideLaneActions);
				DrcApp.Timer(HideLaneActions, 0, 0, HASide.Right, 500);
                AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            }
			else if (type == "AddLapLeft")
			{
				CurrentHeat.Value.IncrementAllLaps(HASide.Left);

				DrcApp.Remove(HideLaneActions);
				DrcApp.Timer(HideLaneActions, 0, 0, HASide.Left, 500);
                AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            }
			else if (type == "RemoveLapLeft")
			{
				CurrentHeat.Value.DecrementAllLaps(HASide.Left);

				DrcApp.Remove(HideLaneActions);
				DrcApp.Timer(HideLaneActions, 0, 0, HASide.Left, 500);
                AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            }
		}

		private bool CanOnButtons(object o)
		{
			return true;
		}

		private void OnButtons(object o)
		{
			// A non-string parameter becomes null, matches no case and does nothing beyond the log
			// line.
			string s = o as string;
			AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, s);

			switch (s)
			{
				// Heat and race navigation is forwarded to TimeTableViewModel as
				// "Command:parameter" strings through TestScripts.
				case "Close":
					TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ButtonsCommand:CloseHeat");
					break;
				case "NextHeat":
				case "OpenNextHeat":
                    TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ShortCutsCommand:OpenNextHeat");
					break;
				case "OpenNextRace":
                    TestScripts.Instance.SendGenericCmd("TimeTableViewModel", "ShortCutsCommand:OpenNextRace");
					break;
				// Switches the start between armed and disarmed. Arming may still be cancelled
				// inside ArmDisarmStart by the restart confirmation.
				case "ArmStart":
					if (StartArmed.Value)
						ArmDisarmStart(false);
					else
						ArmDisarmStart(true);
					break;
				// Clears every entry's Selected flag and marks only the first one. Assigning
				// SelectedStart beforehand runs OnSelectedStartChanged, which assigns that pulse
				// as the start. An empty list changes nothing.
				case "AttribStart":
					ObservableCollection<OneStartPulse> pulses = StartPulsesList;
					if ((pulses.Count > 0))
					{
						SelectedStart.Value = pulses[0];
						foreach (OneStartPulse pulseItem in pulses)
						{
							pulseItem.Selected.Value = false;
						}
						pulses[0].Selected.Value = true;
					}
					break;
				case "ArmAllRight":
                    // Arming all lanes of one side applies only to a started heat; in any other
                    // status the button does nothing.
                    if (CurrentHeat.Value.ExtHeatStatus.Value == RacesStatus.Started)
						CurrentHeat.Value.ArmAllLanes(HASide.Right);
					break;
				case "ArmAllLeft":
                    if (CurrentHeat.Value.ExtHeatStatus.Value == RacesStatus.Started)
						CurrentHeat.Value.ArmAllLanes(HASide.Left);
					break;

				// Unused becomes Waiting, and any other state becomes Unused; for example Ok goes
				// to Unused. HarnessStatusUpdated then turns an enabled indicator into Ok or
				// Abnormal.
				case "EnableS1MRdy":
					if (S1MReady.Value == ReadyState.Unused)
						S1MReady.Value = ReadyState.Waiting;
					else
						S1MReady.Value = ReadyState.Unused;
					break;
				case "EnableS2MRdy":
					if (S2MReady.Value == ReadyState.Unused)
						S2MReady.Value = ReadyState.Waiting;
					else
						S2MReady.Value = ReadyState.Unused;
					break;
				case "EnableS1BRdy":
					if (S1BReady.Value == ReadyState.Unused)
						S1BReady.Value = ReadyState.Waiting;
					else
						S1BReady.Value = ReadyState.Unused;
					break;
				case "EnableS2BRdy":
					if (S2BReady.Value == ReadyState.Unused)
						S2BReady.Value = ReadyState.Waiting;
					else
						S2BReady.Value = ReadyState.Unused;
					break;
				case "EnableAuxRdy":
					if (AuxReady.Value == ReadyState.Unused)
						AuxReady.Value = ReadyState.Waiting;
					else
						AuxReady.Value = ReadyState.Unused;
					break;
				case "EnableHsvRdy":
					if (HsvReady.Value == ReadyState.Unused)
						HsvReady.Value = ReadyState.Waiting;
					else
						HsvReady.Value = ReadyState.Unused;
					break;
				case "ChangeRaceParameters":
					// The popup's view model is read after CreateMyPopup returns. The distance
					// changes only when the dialog flags it, but the arming times display is
					// refreshed in every case.
					EditRaceParametersFormView editRaceParameters = new EditRaceParametersFormView();
					EditRaceParametersFormViewModel editRaceParametersVM = editRaceParameters.DataContext as EditRaceParametersFormViewModel;

					AQPopupsAccess.Instance.CreateMyPopup(editRaceParameters, this, "", true);

					if (editRaceParametersVM.DistanceChanged.Value)
					{
						MvvmExtCstDistance newDistnace = editRaceParametersVM.SelectedDistance.Value;
						CurrentHeat.Value.ChangeDistance(newDistnace);
					}
					CurrentHeat.Value.UpdateArmingTimesDisplay();
					break;
				case "EnableDisableHarnesses":
					{
						// Confirmation is asked only when harnesses are being switched off while
						// the heat is past WaitingForStart. Answering No returns before anything
						// is toggled.
						if (HarnessesStatus.Value && CurrentHeat != null)
						{
							if (CurrentHeat.Value.ExtHeatStatus.Value != RacesStatus.WaitingForStart)
							{
								string message = TranslateProvider.GetTranslation("TimingViewModel_DisconnectHarness_MSG", "A race is already started.\nYES will disconnect the harness");
								string Caption = TranslateProvider.GetTranslation("ID_Warning", "Warning");
								if (ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(message, null, Caption, CustomDialogButtons.YesNo, CustomDialogIcons.None, CustomDialogResults.No) == CustomDialogResults.No)
									return;
							}
						}
						HarnessesStatus.Value = !HarnessesStatus.Value;

						// A harness is enabled when the pool config uses it on either side and
						// harnesses are now on. Example: Ha1Left true, Ha2 unused, toggling from
						// on to off gives EnableHarness(false, false).
						bool ha1DualMono = CurrentHeat.Value.MyPoolConfig.Ha1Left.Value || CurrentHeat.Value.MyPoolConfig.Ha1Right.Value;
						bool ha2DualMono = CurrentHeat.Value.MyPoolConfig.Ha2Left.Value || CurrentHeat.Value.MyPoolConfig.Ha2Right.Value;

						ha1DualMono = ha1DualMono && HarnessesStatus.Value;
						ha2DualMono = ha2DualMono && HarnessesStatus.Value;

						TimerActionAccess.Instance.EnableHarness(ha1DualMono, ha2DualMono);
					}
					break;
			}
		}

		/// <summary>
		/// OnExec of ShortCutsCommand
		/// </summary>
		/// <param name="o"></param>
		public void OnShortCutsCommand(object o)
		{
			// The format is "Command|argument". An empty string returns at once. A null or
			// non-string argument throws on the Length check, and the catch logs it with code 0.
			int errorCode = 0;
			try
			{
				string shortCutParameters = o as string;
				if (shortCutParameters.Length == 0)
					return;
				AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, shortCutParameters);
				string[] elems = shortCutParameters.Split('|');
				switch (elems[0])
				{
					case "FocusTiming":
						{
							(Misc.GetFromDictionnary("RaceViewModel") as RaceViewModel).SelectedTab.Value = (int)RaceTabs.Timing;

							// Writing false and then true produces a transition every time, even
							// when the value was already true.
							FocusToRace.Value = false;
							FocusToRace.Value = true;

							TimeTableViewModel timeTableViewModel = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
							if (timeTableViewModel != null)
							{
								// The title is "no more heats" when there is no next heat, "next
								// event" when the next heat belongs to another race, and empty
								// when it is in the same race.
								MvvmExtCstCompOneHeat nextHeat = timeTableViewModel.DetermineNextHeat(CurrentHeat.Value);

								if (nextHeat == null)
									NextHeatTitle.Value = TranslateProvider.GetTranslation("TimingView_NoMoreHeat_TX", "NO MORE HEATS AVAILABLE");
								else if (nextHeat.GetRaceParent() != CurrentHeat.Value.GetRaceParent())
									NextHeatTitle.Value = TranslateProvider.GetTranslation("TimingView_NextRace_TX", "NEXT EVENT");
								else
									NextHeatTitle.Value = "";
							}

							AQTasksAccess.Instance.AQPostMessage(DRCMsg.TIMETABLE_CMD.ToString(), (long)RACE_CMD.SELECT_NEXT_ROUND, 0, CurrentHeat.Value, this);
                            break;
						}

					case "LaneMenu":
						{
							// errorCode records how far a command got. An exception while it is
							// still exactly 10 or 20 is dropped silently; once incremented, for
							// example to 11 after the lane lookup, the exception is logged with
							// that code.
							errorCode = 10;
							//LaneMenu|LANENUMBER|
							if (elems.Count() > 1)
							{
								int laneNb;
								if (int.TryParse(elems[1], out laneNb))
								{
									MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.Lane.Value.Equals(laneNb));
									if (lane != null)
									{
										errorCode++;
										TimingView viewTiming = Misc.GetFromDictionnary("TimingView") as TimingView;
										if (viewTiming != null)
										{
											ListView results = viewTiming.FindName("LaneResultsListView") as ListView;
											if (results != null)
											{
												results.SelectedItem = lane;

												IEnumerable<UIElement> listAll = results.FindChildren(typeof(ListViewItem));
												List<UIElement> list = listAll.ToList();

												// Rows are indexed by visual position, not by lane
												// number, so the pool config maps the lane number to
												// its row index.
												int visualPosition = CurrentHeat.Value.MyPoolConfig.GetVisualPositionFromLaneNb(laneNb);
												if ((listAll != null) && (list.Count() > visualPosition))
												{
													// With the right side active, the right module
													// button's menu opens to its left; otherwise the
													// left button's menu opens to its right.
													string nameButton = "LeftModuleButton";

													PlacementMode placmentMode = PlacementMode.Right;
													if (CurrentHeat.Value.ActiveSide.Value == HASide.Right)
													{
														nameButton = "RightModuleButton";
														placmentMode = PlacementMode.Left;
													}

													Button button = list.ElementAt(visualPosition).FindChild<Button>(nameButton);

													if ((button != null) && (button.ContextMenu != null))
													{
														button.ContextMenu.PlacementTarget = button;
														button.ContextMenu.Placement = placmentMode;
														button.ContextMenu.IsOpen = true;
													}
												}
											}
										}
									}
								}
							}
						}
						break;

					case "LapMinus":
						{
							errorCode = 20;
                            // "*" removes a lap on the active side for every lane. Without it, the
                            // first lane with an open action menu loses a lap on whichever sides
                            // have their menu open, and then both menus are closed.
                            if (elems.Count() > 1 && elems[1] == "*")
                            {
                                foreach (MvvmExtCstCompOneLane c in CurrentHeat.Value.LaneResults)
                                {
                                    if (CurrentHeat.Value.ActiveSide.Value == HASide.Left)
                                        c.OnShowLaneActions("RemoveLapLeft");
                                    else
                                        c.OnShowLaneActions("RemoveLapRight");
                                }

                                OnShortCutsCommand("FocusTiming");
                            }
                            else
                            {
                                // When no lane has a menu open, focus simply returns to the timing
                                // tab.
                                MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.ShowLeftLaneActions.Value.Equals(true) || c.ShowRightLaneActions.Value.Equals(true));
                                errorCode++;
                                if (lane != null)
                                {

                                    if (lane.ShowLeftLaneActions.Value)
                                        lane.OnShowLaneActions("RemoveLapLeft");

                                    if (lane.ShowRightLaneActions.Value)
                                        lane.OnShowLaneActions("RemoveLapRight");

                                    lane.ShowLeftLaneActions.Value = false;
                                    lane.ShowRightLaneActions.Value = false;
                                }
                                else
                                {
                                    OnShortCutsCommand("FocusTiming");
                                }
                            }
                        }
						break;

					case "LapPlus":
						{
                            // Same selection rules as LapMinus, but adding a lap. Focus returns to
                            // the timing tab whether or not a lane was found.
                            if (elems.Count() > 1 && elems[1] == "*")
                            {
                                foreach (MvvmExtCstCompOneLane c in CurrentHeat.Value.LaneResults)
                                {
                                    if (CurrentHeat.Value.ActiveSide.Value == HASide.Left)
                                        c.OnShowLaneActions("AddLapLeft");
                                    else
                                        c.OnShowLaneActions("AddLapRight");
                                }

                                OnShortCutsCommand("FocusTiming");
                            }
                            else
                            {
                                errorCode = 20;
                                MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.ShowLeftLaneActions.Value.Equals(true) || c.ShowRightLaneActions.Value.Equals(true));
                                errorCode++;
                                if (lane != null)
                                {
                                    if (lane.ShowLeftLaneActions.Value)
                                        lane.OnShowLaneActions("AddLapLeft");

                                    if (lane.ShowRightLaneActions.Value)
                                        lane.OnShowLaneActions("AddLapRight");

                                    lane.ShowLeftLaneActions.Value = false;
                                    lane.ShowRightLaneActions.Value = false;
                                }

                                OnShortCutsCommand("FocusTiming");
                            }
                        }
						break;

					case "Used":
						{
							errorCode = 30;
							// Applies the "UnusedLeft" lane action to the first lane with an open
							// menu, whichever side that menu is on, and then closes both menus.
							MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.ShowLeftLaneActions.Value.Equals(true) || c.ShowRightLaneActions.Value.Equals(true));
							errorCode++;
							if (lane != null)
							{
								lane.OnShowLaneActions("UnusedLeft");
								lane.ShowLeftLaneActions.Value = false;
								lane.ShowRightLaneActions.Value = false;
							}
						}
						break;

					case "ArmOn":
						{
							errorCode = 40;
							// "*" arms the active-side touchpad of every lane. Otherwise only the
							// first lane with an open action menu is armed, after its menus are
							// closed.
							if (elems.Count() > 1 && elems[1] == "*")
							{
								foreach (MvvmExtCstCompOneLane lane in CurrentHeat.Value.LaneResults)
                                    lane.ArmDisarmTP(CurrentHeat.Value.ActiveSide.Value, true, ArmTPSource.ManualCommand);
                            }
							else
							{
								MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.ShowLeftLaneActions.Value.Equals(true) || c.ShowRightLaneActions.Value.Equals(true));
								if (lane != null)
								{
									errorCode++;
									lane.ShowLeftLaneActions.Value = false;
									lane.ShowRightLaneActions.Value = false;
                                    lane.ArmDisarmTP(CurrentHeat.Value.ActiveSide.Value, true, ArmTPSource.ManualCommand);
								}
							}
						}
						break;

					case "ArmOff":
						{
							errorCode = 40;
							// Mirror of ArmOn: disarms instead, with the same "*" and open-menu
							// selection.
							if (elems.Count() > 1 && elems[1] == "*")
							{
								foreach (MvvmExtCstCompOneLane lane in CurrentHeat.Value.LaneResults)
                                    lane.ArmDisarmTP(CurrentHeat.Value.ActiveSide.Value, false, ArmTPSource.ManualCommand);
                            }
							else
							{
								MvvmExtCstCompOneLane lane = CurrentHeat.Value.LaneResults.FirstOrDefault(c => c.ShowLeftLaneActions.Value.Equals(true) || c.ShowRightLaneActions.Value.Equals(true));
								errorCode++;
								if (lane != null)
								{
									lane.ShowLeftLaneActions.Value = false;
									lane.ShowRightLaneActions.Value = false;
                                    lane.ArmDisarmTP(CurrentHeat.Value.ActiveSide.Value, false, ArmTPSource.ManualCommand);
                                }
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
                // These are the codes of LaneMenu and LapMinus before their lane lookups succeed.
                // For those codes the failure is ignored without logging.
                if (errorCode == 10 || errorCode == 20)
                    return;

				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, errorCode, ex.Message, EventLogEntryType.Error);
			}
		}

		#endregion

		#region Routed messages

		#region Init

		/// <summary>
		/// Puts every ready indicator in Unused and closes both lane-action menus. The start starts
		/// disarmed.
		/// </summary>
		private void InitVariables()
		{
			NextHeatTitle.Value = "";

			S1MReady.Value = ReadyState.Unused;
			S2MReady.Value = ReadyState.Unused;
			S1BReady.Value = ReadyState.Unused;
			S2BReady.Value = ReadyState.Unused;
			AuxReady.Value = ReadyState.Unused;
			HsvReady.Value = ReadyState.Unused;

			ShowLeftLanesActions.Value = false;
			ShowRightLanesActions.Value = false;

			StartArmed.Value = false;
			HasKeyboardFocus.Value = false;
		}

		#endregion
		#region On Receive Messages

		/// <summary>
		/// Teardown that mirrors ExtendedConstructor. It unhooks the chronometer, posts a CLOSED
		/// race command, unregisters the DRC handlers (which also stops polling), cancels any
		/// pending menu-hide timer, and clears this instance's script and dictionary entries.
		/// </summary>
		private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
		{
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

            //ARC Timing
            StTimerShell.NewTimer.OnRollingTimeEndPeriodUI -= StTimerShell_OnRollingTimeEndPeriod;

			AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_CMD.ToString(), (long)RACE_CMD.CLOSED, 0, null);
			RegisterMyDrcMessages(false);

			DrcApp.Remove(HideLaneActions);

			AQKeyboard.RemoveMyAccellerators(this);
			TestScripts.Instance.RemoveMe(this);
			Misc.AddToDictionnary("TimingView", null);
			Misc.AddToDictionnary("TimingViewModel", null);
		}

		private void OnRaceCmd(long cmd, long force, object meet, object param2)
		{
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            // Only CLOSED is handled. ArmDisarmStart runs while CurrentHeat is still set, because
            // it does nothing once the heat is null.
            if (cmd == (long)RACE_CMD.CLOSED)
			{
				ArmDisarmStart(false);
				ShowTimingView.Value = false;

				if (CurrentHeat.Value != null)
				{ 					
					CurrentHeat.Value.StopArmTimer();
					// The heat's timing-event link and arm timer are stopped before CurrentHeat is
					// cleared, so the closed heat keeps no running timer.
					CurrentHeat.Value.MyTimingEvent = null;
					CurrentHeat.Value = null;
				}
				SetTimerShellTitle(null);
			}
		}

        /// <summary>
        /// OPEN_HEAT command received - TimingView control is open
        /// </summary>
        /// <param name="meet"></param>
        internal void CmdOpenHeat(long cmd, long force, object meet, object param2)
		{
			// The heat arrives in the meet parameter. A null or non-heat value, or a command other
			// than OPEN_HEAT or RESUME, changes nothing.
			MvvmExtCstCompOneHeat paramHeat = meet as MvvmExtCstCompOneHeat;

			RACE_CMD raceCmd = (RACE_CMD)cmd;
			if (paramHeat != null)
			{
				if (raceCmd == RACE_CMD.OPEN_HEAT)
				{
					// m_ForceWithoutMsgBox must be set before OpenNewHeat, because the arming
					// inside it reads the flag.
					if (force == 1)
						m_ForceWithoutMsgBox = true;
					else
						m_ForceWithoutMsgBox = false;

					OpenNewHeat(paramHeat);
					ShowTimingView.Value = true;
				}
				else if (raceCmd == RACE_CMD.RESUME)
				{
					ResumeHeat(paramHeat);					
					ShowTimingView.Value = true;
				}				
			}
		}

        private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object param1, object param2) 
		{
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
			AQDebugAccess.Instance.TimerLogMessage("RaceViewTabChanged from {0} to {1}", prevSelectedTab, selectedTab);

			// Only a switch to the Timing tab triggers work here.
			RaceTabs newTab = (RaceTabs)(int)selectedTab;
			RaceTabs formerTab = (RaceTabs)(int)prevSelectedTab;
			if (newTab == RaceTabs.Timing)
			{
				RaceViewModel.m_PreviousSelectedTab = (int)newTab;
				if (CurrentHeat.Value != null)
				{
					// Returning from PoolTest with a heat still waiting for its start tells the
					// timer that the system is ready again.
					if ((CurrentHeat.Value.ExtHeatStatus.Value == RacesStatus.WaitingForStart) && (formerTab == RaceTabs.PoolTest))
						TimerActionAccess.Instance.SetReady(true);

					foreach (MvvmExtCstCompOneLane oneLane in CurrentHeat.Value.LaneResults)
					{
						oneLane.LeftArmProgress.RefreshColors();
						oneLane.RightArmProgress.RefreshColors();
					}

					//Last competitor has been changed while we were on schedule tab, so we have to init the heat again.
					if (CurrentHeat.Value.ExtHeatStatus.Value == RacesStatus.Idle)
						CurrentHeat.Value.InitHeat(null);
				}
			}
		}

		private void HarnessStatusUpdated(long cmd, long par, object data, object sender)
		{
            AQDebugAccess.Instance.DebugMessage(DebugCategory.HarnessStatus, String.Format("On Message{0} {1}", this.GetType(), MethodBase.GetCurrentMethod().Name));
			// Only Current status updates are handled. Input indices map to 0 for S1M, 4 for S2M,
			// 1 for S1B, 5 for S2B, 3 for Aux and 2 for Hsv.
			if (cmd == (long)HaStatusType.Current)
			{
				// An indicator is updated when it is enabled or when its contact reads OFF. An OFF
				// contact therefore forces Abnormal even on an Unused indicator. An Unused
				// indicator whose contact is not OFF stays Unused; an enabled one becomes Ok.
				if ((S1MReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(0) == InputContactStatusEnum.OFF))
				{
					S1MReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(0) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}

				if ((S2MReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(4) == InputContactStatusEnum.OFF))
				{
					S2MReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(4) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}

				if ((S1BReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(1) == InputContactStatusEnum.OFF))
				{
					S1BReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(1) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}

				if ((S2BReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(5) == InputContactStatusEnum.OFF))
				{
					S2BReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(5) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}

				if ((AuxReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(3) == InputContactStatusEnum.OFF))
				{
					AuxReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(3) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}

				if ((HsvReady.Value != ReadyState.Unused) || (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(2) == InputContactStatusEnum.OFF))
				{
					HsvReady.Value = (SyreDor.DataAccess.InputContactStatusManager.Instance.GetReady(2) == InputContactStatusEnum.OFF) ? ReadyState.Abnormal : ReadyState.Ok;
				}
			}
		}

		private void OnPulseReceived(long seqId, long dummy2, object param1, object param2)
		{
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, String.Format("On Message{0} {1}", this.GetType(), MethodBase.GetCurrentMethod().Name));
			TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
			if (timingEvent == null)
				return;

			// The long message parameter carries the pulse sequence id, used as the lookup key
			// into the current timing events.
			MvvmExtCstPoolEventsOnePulse pulse = timingEvent.GetPulse((uint)seqId);
			if (pulse == null)
				return;

			if (CurrentHeat.Value == null)
				return;

			// Lane, lap and side fields are filled from the current heat and its pool config
			// before any decision below uses them.
			pulse.UpdatePartialMembers(CurrentHeat.Value, CurrentHeat.Value.MyPoolConfig);
			pulse.CallUpdateNetTime();

			// Start 
			if (pulse.Armed.Value && pulse.ContactType.Value == Contact.Start)
			{
                // An armed Start contact starts the heat. It stores the start sequence id, prints
                // and sounds the start, disarms the start input and shows the start time. A pulse
                // that did not come from hardware gets an "M" suffix.
                timingEvent.StartSeqId = (uint)seqId;

				AQPrinterAccess.Instance.PrintStartTime(pulse);
				AQSoundAccess.Instance.PlayStart();

				CurrentHeat.Value.StartHeat();

				ArmDisarmStart(false);
				StartTime.Value = pulse.TimeOfPulse.Value.ToString("hh:mm:ss.dcmd");
                if (!pulse.RealPulse.Value)
                    StartTime.Value += "M";

                SelectedStart.Value = null;
				return;
			}

			// Other Contacts than Start
			if (!CurrentHeat.Value.LaneResults.ContainsKey((ulong)pulse.Lane.Value))
			{
				// Pulses for lane numbers that are not in the heat's lane results are only logged
				// and then dropped.
				AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "TimingViewModel - OnPulseReceived Warning pulse received outside the bounds of the poolconfig (lane {0})", pulse.Lane.Value);
				return;
			}
			MvvmExtCstCompOneLane currentLane = CurrentHeat.Value.GetLane(pulse.Lane.Value);
			if (currentLane == null)
				return;

			// TP when already TP armed
			if (pulse.Armed.Value)
			{
				// An armed touchpad touch is rejected once the lane's current lap already exceeds
				// the race's total lap count.
				if (pulse.ContactType.Value == Contact.TouchPad)
				{
					if (currentLane.CurrentLap.Value > CurrentHeat.Value.LapsInfo.GetNbOfLaps(HASide.None))
					{
						AQDebugAccess.Instance.DebugMessage(DebugCategory.Race, "TimingViewModel - OnPulseReceived Warning number of laps higher than the number of Race laps )", pulse.Lane.Value);
						return;
					}

					currentLane.SetCurrentPulseSeqIdChanged(pulse);

					if (currentLane.GetLaneStatus(pulse.HaSide.Value) == LaneStatus.Finished)
					{
						// After a finishing touch the record check runs. For the rank 1 lane, the
						// record marker text is put in front of that side's lap time.
						currentLane.RecordType.Value = CurrentHeat.Value.CheckForBrokenRecord(pulse);
						
						if (currentLane.Rank.Value == 1)
						{
							if (pulse.HaSide.Value == HASide.Left)
								currentLane.LeftLapTime.Value = currentLane.RecordType.Value + currentLane.LeftLapTime.Value;
							else
								currentLane.RightLapTime.Value = currentLane.RecordType.Value + currentLane.RightLapTime.Value;
						}
					}
				}
			}
			//Manage button contact pad
			//Buttons contacts are used to determine wether the race is over and some competitors are waiting for the next heat
			else if (pulse.ContactType.Value == Contact.B1 || pulse.ContactType.Value == Contact.B2 || pulse.ContactType.Value == Contact.B3)
			{
				//Race is started or finished: time of the last contact is recorded, competitors are no more waiting
				if ((CurrentHeat.Value.ExtHeatStatus.Value != RacesStatus.Idle) && (CurrentHeat.Value.ExtHeatStatus.Value != RacesStatus.WaitingForStart))
				{
					// Button contacts on a started or finished heat go to ManageButtonsPulses. On
					// an idle or waiting heat they are only shown as touches.
					ManageButtonsPulses(pulse, currentLane);
				}

				//Get Force touch contact on some special Qtronics
				if (!CurrentHeat.Value.MyPoolConfig.IsTP(pulse.HaSide.Value))
				{
					// On a side without a touchpad in the pool config, the button press is shown
					// as a touch on that side.
					currentLane.ShowTouch(pulse.HaSide.Value);
				}
			}
			//TP when race is idle - but we have to show touch anyway
			else if (pulse.ContactType.Value == Contact.TouchPad)
			{
				// An unarmed touchpad pulse changes no results but is still shown on the lane.
				currentLane.ShowTouch(pulse.HaSide.Value);
			}
		}

		private void OnRaceStatusChanged(long lrs, long nbLaps, object currentSeqId, object sender)
		{
			// The lrs parameter is the new race status; currentSeqId boxes the sequence id of the
			// pulse whose net time becomes the running time.
			RacesStatus status = (RacesStatus)((int)lrs);
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, String.Format("On Message{0} {1}", this.GetType(), MethodBase.GetCurrentMethod().Name));
            switch (status)
			{
				case RacesStatus.Idle:
				case RacesStatus.WaitingForStart:
					RunningTime.Value = new StTime().ToString("hh:mm:ss.d");
					StartTime.Value = "";
					break;

				case RacesStatus.Started:
				case RacesStatus.Finished:
					{
						if (currentSeqId != null && nbLaps != 0)
						{
							// A zero id, a zero lap count, a null id or a pulse that is not found
							// leaves RunningTime as it was.
							uint seqId = (uint)currentSeqId;

							if (seqId == 0)
								return;

							TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
                            if (timingEvent == null)
                                return;

                            MvvmExtCstPoolEventsOnePulse pulse = timingEvent.GetPulse(seqId);
                            if (pulse == null)
                                return;
                            RunningTime.Value = pulse.NetTime.Value.AQFormated();
                        }
                        break;
					}
			}
		}

		#endregion
		#endregion

		#endregion

		#region Class methods

		private void OnShowLeftLanesActionsPropertyChange(PropertyChangedEventArgs a)
		{
			// Opening the left action menu hides the left reaction label and remembers its
			// visibility; closing the menu restores the remembered value.
			if (a.PropertyName != "Value")
				return;

			if (CurrentHeat.Value == null)
				return;

			if (ShowLeftLanesActions.Value)
			{
				m_PreviousLeftReactionTimevisbilityAttribute = CurrentHeat.Value.LeftReactionLabelVisibility.Value;
				CurrentHeat.Value.LeftReactionLabelVisibility.Value = false;
			}
			else
				CurrentHeat.Value.LeftReactionLabelVisibility.Value = m_PreviousLeftReactionTimevisbilityAttribute;
		}

		private void OnShowRightLanesActionsPropertyChange(PropertyChangedEventArgs a)
		{
			// Right-side counterpart of the reaction label handling above.
			if (a.PropertyName != "Value")
				return;

			if (CurrentHeat.Value == null)
				return;

			if (ShowRightLanesActions.Value)
			{
				m_PreviousRightReactionTimevisbilityAttribute = CurrentHeat.Value.RightReactionLabelVisibility.Value;
				CurrentHeat.Value.RightReactionLabelVisibility.Value = false;
			}
			else
				CurrentHeat.Value.RightReactionLabelVisibility.Value = m_PreviousRightReactionTimevisbilityAttribute;
		}

		/// <summary>
		/// Called when the user selects a start in the start list: edits a new start time or assigns the selected one
		/// </summary>
		/// <param name="a"></param>
		private void OnSelectedStartChanged(PropertyChangedEventArgs a)
		{
			// Ignored when the value is cleared, when the manager changed the list itself, or for
			// property names other than "Value".
			if (a.PropertyName != "Value")
				return;

			if (SelectedStart.Value == null)
				return;

			if (StartPulsesListChangedByCode)
				return;

			// An "Edit" entry opens the start-time editor. A time entered there is inserted as a
			// new start pulse, and the selection is then cleared.
			if (SelectedStart.Value.DayTime.Value != null && SelectedStart.Value.DayTime.Value.Contains("Edit") && !m_StartEditing)
			{
				m_StartEditing = true;

				EditTimeView editTimeView = new EditTimeView();
				StUserControl timingView = Misc.GetFromDictionnary("TimingView") as StUserControl;
				if (timingView != null)
					editTimeView.Owner = Window.GetWindow(timingView);

				EditTimeViewModel editTimeVM = editTimeView.DataContext as EditTimeViewModel;
				editTimeVM.InitString(Contact.Start);
				AQPopupsAccess.Instance.CreateMyPopup(editTimeView, this, "PopupCommand", true);

				if (editTimeVM.EditedTime != null)
					OnNewEditedStartPulse(editTimeVM.EditedTime);

				m_StartEditing = false;
				SelectedStart.Value = null;
				return;
			}

			// This branch runs unless the entry is "Edit" while an edit is already in progress. It
			// reuses the stored pulse whose time equals the entry's pulse time, or adds the entry
			// as a new raw pulse, and then recovers that pulse as the start.
			if (SelectedStart.Value.DayTime.Value == null || !SelectedStart.Value.DayTime.Value.Contains("Edit") || !m_StartEditing)
			{
				TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
				if (timingEvent == null)
					return;

				MvvmExtCstPoolEventsOnePulse existingPulse = timingEvent.MyPoolEventMvvmTree.FirstOrDefault(p => p.TimeOfPulse.Value == SelectedStart.Value.m_Args.DayTimeAtPulse);

				uint key;
				if (existingPulse != null)
					key = existingPulse.SeqID.Value;
				else
					key = timingEvent.AddRawPulse(SelectedStart.Value.m_Args, SelectedStart.Value.Armed.Value, true);

				RecoverStartPulse(key);
				SelectedStart.Value = null;

				// Posts an IO_DATA REFRESH command for the current heat after a start has been
				// assigned.
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 6, new IOData(CurrentHeat.Value, IODType.Command, IODSCommand.REFRESH));
			}
		}

		/// <summary>
		/// Called when user has entered a new time for the start
		/// </summary>
		/// <param name="newEditedPulse"></param>
		private void OnNewEditedStartPulse(object newEditedPulse)
		{
			try
			{
				// Anything other than an StTime is ignored. Failures while inserting are logged
				// with code 0.
				StTime newEditedStartTime = newEditedPulse as StTime;
				if (newEditedStartTime == null)
					return;

				TfInputPulseEventArgs pulseArgs = new TfInputPulseEventArgs(0, newEditedStartTime, false);
				// The edited start is built as an unarmed and unselected candidate.
				// RecoverStartPulse arms it later if it is assigned.
				OneStartPulse newEditedStartPulse = new OneStartPulse() { m_Args = pulseArgs, Armed = { Value = false }, Selected = {Value = false} };
				newEditedStartPulse.Refresh();
                SyreDor.DataAccess.TimingEventsManager.Instance.InsertEditedStartPulse(newEditedStartPulse);

				m_StartEditing = false;
				// Selecting the first list entry runs OnSelectedStartChanged again. Unless the
				// manager flags its own change, that applies the entry through the same path as a
				// manual pick.
				SelectedStart.Value = StartPulsesList[0];

				StartTime.Value = newEditedStartTime.ToString("hh:mm:ss.dcmd");
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void RecoverStartPulse(uint key)
		{

			TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
			if (timingEvent == null)
				return;

            // StartSeqId is written before the lookup, so it changes even when no pulse with this
            // key exists.
            timingEvent.StartSeqId = key;
            MvvmExtCstPoolEventsOnePulse startPulse = timingEvent.GetPulse(key);
            if (startPulse == null)
                return;

            startPulse.Armed.Value = true;
            // The running clock is rebuilt from the chosen pulse's time, then the heat is started
            // and the start input disarmed.
            TimerActionAccess.Instance.RecoverRunningTime(startPulse.TimeOfPulse.Value);

			CurrentHeat.Value.StartHeat();

			ArmDisarmStart(false);
            AQPrinterAccess.Instance.PrintStartTime(timingEvent.MyPoolEventMvvmTree[key]);
            StartTime.Value = timingEvent.StartTime.ToString("hh:mm:ss.dcmd");

            // Entries are matched to the start by comparing their "hh:mm:ss.dcmd" text, so exactly
            // the entries with that text end up selected.
            foreach (OneStartPulse old in StartPulsesList)
            {
                if (old.DayTime.Value == startPulse.TimeOfPulse.Value.ToString("hh:mm:ss.dcmd"))
                {
                    old.Selected.Value = true;
                }
                else
                {
                    old.Selected.Value = false;
                }
            }

            // Net times depend on the start, so every stored pulse is recomputed, and lane arming
            // is then brought in line with the new start.
            foreach (MvvmExtCstPoolEventsOnePulse p in timingEvent.MyPoolEventMvvmTree)
            {
                p.CallUpdateNetTime();
            }

            foreach (MvvmExtCstCompOneLane oneLane in CurrentHeat.Value.LaneResults)
            {
                oneLane.UpdateArmingAccordingToStart();
            }
        }

        private void FindUnusedLanes()
        {
			// Runs only when automatic unused lanes is on in the meet's timing parameters.
			if (CurrentMeetGlobalsCtx.TimingParams.AutoUnusedLanes == false)
				return;

			// If no lane has a competitor with an id above 0, nothing is changed, so an empty
			// start list does not mark every lane unused.
			if (!CurrentHeat.Value.LaneResults.Any(item => item.CompetitorId.Count > 0 && item.CompetitorId.First().CompetitorId.Value > 0))
				return;

			foreach (MvvmExtCstCompOneLane item in CurrentHeat.Value.LaneResults)
			{
				// Example: eight lanes with competitors only in lanes 2 to 7 give status NONE to
				// lanes 1 and 8, but only if those lanes are switched on.
				if ((item.CompetitorId.Count == 0) || (item.CompetitorId.First().CompetitorId.Value) < 1)
				{
					if (item.IsLaneON.Value)
						item.SetCompetitorStatus(CompetitorStatus.NONE);
				}
			}
		}

		private void ArmDisarmStart(bool arm)
		{
			if (CurrentHeat.Value == null)
				return;


            AQDebugAccess.Instance.TimerLogMessage("ArmStart {0} Race: {1} ", arm, CurrentHeat.Value.GetTitle(HeatTitle.TopLeftWindow));

			if (arm == true)
			{
				TimerActionAccess.Instance.InitStartInputs();

                // Re-arming a heat that is past WaitingForStart asks first, unless the open was
                // forced. Answering No refocuses the timing tab and returns before any state
                // changes or the arm timer restarts.
                if (CurrentHeat.Value.ExtHeatStatus.Value != RacesStatus.Idle &&
                    CurrentHeat.Value.ExtHeatStatus.Value != RacesStatus.WaitingForStart &&
                    !m_ForceWithoutMsgBox)
				{
					string message = TranslateProvider.GetTranslation("TimingViewModel_RaceStartedRestartWarning_MSG", "Warning this race is already started, do you want to restart it?");
					string caption = TranslateProvider.GetTranslation("TimingViewModel_RaceStartedRestartWarning_CAP", "Race already started");
					if (ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(message, null, caption, CustomDialogButtons.YesNo, CustomDialogIcons.None, CustomDialogResults.No) == CustomDialogResults.No)
					{
						TestScripts.Instance.SendGenericCmd("TimingViewModel", "ShortCutsCommand:FocusTiming");
						return;
					}
				}

				// Arming needs the harnesses on. With harnesses currently off, the toggle in
				// OnButtons turns them on without asking.
				if (HarnessesStatus.Value == false)
					OnButtons("EnableDisableHarnesses");

				CurrentHeat.Value.StopArmTimer();

                CurrentHeat.Value.SetDrcDataMode(DrcDataMode.Update);
				// The laps are cleared while in Update data mode, before the heat is saved and
				// switched to Both mode below.
				CurrentHeat.Value.ClearAllLaps();

				TimerActionAccess.Instance.ArmStarts();

				//if this heat is not the current one, make it current one (from the race context point of view)
				if (!CurrentHeat.Value.IsCurrentHeat.Value)
					CurrentHeat.Value.SetCurrentHeat(true);

				//If race is into a split race, and split system duel mono alread arming start
				//the TPArmed has to be enable.
                if (CurrentHeat.Value.GetRaceParent().TPDisabledForSplits)
                {
                    // Split timing stays disabled only while every harness in use has a Bx count
                    // other than 0. Any used harness with no Bx re-enables it on the race, and the
                    // heat copies the race's flag.
                    bool stillDisabled = true;
                    HASide ha1side = CurrentHeat.Value.MyPoolConfig.GetHaSide(HAId.HA1);
                    if ((ha1side != HASide.None) && (CurrentHeat.Value.MyPoolConfig.GetNbBx(ha1side) == 0))
                        stillDisabled = false;
                    ha1side = CurrentHeat.Value.MyPoolConfig.GetHaSide(HAId.HA2);
                    if ((ha1side != HASide.None) && (CurrentHeat.Value.MyPoolConfig.GetNbBx(ha1side) == 0))
                        stillDisabled = false;

                    if (stillDisabled == false)
                        CurrentHeat.Value.GetRaceParent().TPDisabledForSplits = false;

                    CurrentHeat.Value.TPDisabledForSplits.Value = CurrentHeat.Value.GetRaceParent().TPDisabledForSplits;
                }

                CurrentHeat.Value.Save(DrcCommitFlags.DRC_TRAN_ROLLBACK | DrcCommitFlags.DRC_TRAN_NONE);
                CurrentHeat.Value.SetDrcDataMode(DrcDataMode.Both, true, true, true);

                CurrentHeat.Value.InitHeat(null);

				TimingEvents timingEvent = SyreDor.DataAccess.TimingEventsManager.Instance.OnRaceTimingEvents;
				if (timingEvent != null)
					timingEvent.MyPoolEventMvvmTree.Clear();

				// The running time is reinitialised once the pulse tree has been cleared for the
				// new start.
				TimerActionAccess.Instance.InitialiseRunningTime(); 

				ArmStartButtonText.Value = TranslateProvider.GetTranslation("TimingView_ArmedText_BT", "Start Armed");
				StartArmed.Value = true;

				FindUnusedLanes();

				// The active side starts as the side of lap 1. Without lap 1 information the side
				// is left unchanged.
				OneLapInfo lapInfo = CurrentHeat.Value.LapsInfo.GetLapInfo(1);
				if (lapInfo != null)
					CurrentHeat.Value.ActiveSide.Value = lapInfo.Side;

				if (timingEvent != null)
					timingEvent.MyPoolEventMvvmTree.Clear();

                CurrentHeat.Value.LaneResults.ResetUI();

				TestScripts.Instance.SendGenericCmd("TimingViewModel", "ShortCutsCommand:FocusTiming");
            }

			else // DISARM
			{
				// Disarming resets the button text and the armed flag before touching any clock
				// text.
				ArmStartButtonText.Value = TranslateProvider.GetTranslation("TimingView_DisarmedText_BT", "Arm Start");
				StartArmed.Value = false;

				// A waiting heat whose clock still shows 0.0 goes back to Idle with an empty
				// clock. A started heat keeps its status and time.
				if ((RunningTime.Value.TrimStart(' ') == "0.0") && (CurrentHeat.Value.ExtHeatStatus.Value == RacesStatus.WaitingForStart))
				{
					RunningTime.Value = "";
					CurrentHeat.Value.ExtHeatStatus.Value = RacesStatus.Idle;
				}

				//Forget about start time (used in DrawDistance)
				StartTime.Value = "";

				TimerActionAccess.Instance.DisarmStarts();
			}

			// Both the arm and the disarm paths end by restarting the heat's arm timer.
			CurrentHeat.Value.StopArmTimer();
			CurrentHeat.Value.StartArmTimer();
		}

		private void SetTimerShellTitle(MvvmExtCstScheduleOneEntry race)
		{
            // A null race shows the ".-." placeholder title. Otherwise the title is read from
            // CurrentHeat, not from the race argument.
            if (race == null)
			{
				StTimerShell.Shell.ChangeMainTitle(".-.");
			}
			else
			{
				string heatInfo = CurrentHeat.Value.GetTitle(HeatTitle.TopLeftWindow);
				StTimerShell.Shell.ChangeMainTitle(heatInfo);
			}
		}

        /// <summary>
        /// Determine what side has to be shown (updown is not only the left side or right side anymore)
        /// </summary>
		public void UpdateShowSide()
		{
			// Left shows only the left side and Right shows only the right side. Any other
			// configured side ends with both sides shown, because each check's else branch turns
			// the other side on.
			MvvmExtCstPoolConfig poolConfig = CurrentHeat.Value.MyPoolConfig;
			if (poolConfig.OneHarnessCfgSide == HASide.Left)
			{
				ShowLeftSide.Value = true;
				ShowRightSide.Value = false;
			}
			else
				ShowRightSide.Value = true;

			if (poolConfig.OneHarnessCfgSide == HASide.Right)
			{
				ShowRightSide.Value = true;
				ShowLeftSide.Value = false;
			}
			else
				ShowLeftSide.Value = true;
		}

		#endregion
        private static readonly long[] sm_rtbuffer = new long[17];
    }
}
