/*
 * Drives a laps-timing grid for one heat at a time, held in CurrentlyViewedHeat, with a mini list
 * of lap labels, a selected lap index and one OneLap row per lane. DRC messages for meet, race,
 * home and tab changes close the view, switch it to the heat chosen in the time table, or start
 * and stop the refresh timer. Button, shortcut and grid commands move the selected lap, toggle
 * follow mode, edit a pulse through a combo, officialize or print the heat. A self-rearming DrcApp
 * timer calls RefreshListIntern, which resizes the row cache to the lane count, rebuilds the mini
 * lap list, recomputes column visibility and adds, removes and sorts the shown rows. FollowLaps
 * and the m_LapChangedSource flag are shared by most methods and decide whether writing
 * CurrentSelectedLap notifies, clamps or drops follow mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using SyreDor.Class;
using SyreDor.Events;
using DradeZa.Wpf.Framework.Services;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
using System.Printing; // for PrintQueueCollection
using System.Xml.Serialization;
using SyreDor.DataAccess;
using SyreDor.Views;
using SyreDor.Print;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using System.Windows.Media.TextFormatting;
using StTimerShell = DradeZa.Quantum.UILib.BaseView.StTimerShell;

namespace SyreDor.ViewModels
{
	// =====================================
	//  LapsTimingViewModel
	// =====================================

	public class LapsTimingViewModel : ViewModelBase, INotifyPropertyChanged
	{

		#region "Private variables"
		/// <summary>
		/// Null means no message is registered: RegisterMyDrcMessages creates the list when
		/// registering and sets it back to null after unregistering, so its nullness is the
		/// registration state.
		/// </summary>
		private AQDrcMessageList m_MyDrcMessageList;   // All the messages received that can launch actions on this VM.
		/// <summary>
		/// Backing field of CurrentSelectedLap, an index into MiniLapListData where -1 means no
		/// lap; OnMouseSelect and UpdateMiniLapsList write it around the setter's usual checks.
		/// </summary>
		private int m_CurrentSelectedLap;

		/// <summary>
		/// Row whose pulse combo is open; set only by OnLapViewCurrentCellChanged when that row has
		/// combo entries, and receives ComboPulseIndex on "Apply" or from the ComboPulseIndex
		/// handler.
		/// </summary>
		private OneLap m_CurrentOneLap;

		private ObservableCollection<string> m_ComboPulseList;
		
		/// <summary>
		/// Starts true, so a new view follows the live heat; SetLiveHeatAndRace clears this field
		/// directly, bypassing the FollowLaps setter and its notification.
		/// </summary>
		private bool m_BFollowLaps = true;

		/// <summary>
		/// Holds one slot per LapsHeadersEnum member, indexed by the member's int value;
		/// VisibilityColumnsDataGridUI fills it and RefreshCollumnVisibility copies it onto the
		/// grid columns.
		/// </summary>
		private ObservableCollection<System.Windows.Visibility> m_ColumnsVisibility = new ObservableCollection<System.Windows.Visibility>();

		/// <summary>
		/// One reusable OneLap per lane of the viewed heat; RefreshListIntern refreshes every
		/// entry, and ViewedLaps holds the subset actually shown.
		/// </summary>
		private List<OneLap> ViewedLapsCache = new List<OneLap>();

		public CustomDataWrapper<int> ComboPulseIndex { get; set; }

		/// <summary>
		/// Tells the CurrentSelectedLap setter who is writing: Normal is a user change and turns
		/// follow mode off, FromCode only stores the value, FromFollowHeat notifies and clamps but
		/// keeps follow mode on.
		/// </summary>
		private enum LapChangedSource
		{
			Normal,
			FromCode,
			FromFollowHeat
		}

		private LapChangedSource m_LapChangedSource = LapChangedSource.Normal;

		/// <summary>
		/// Pixel height for the grid: 208 until a heat is viewed, then recomputed by
		/// SetHeightOfGrid from the lane count.
		/// </summary>
		public CustomDataWrapper<int> HeightOfGrid { get; set; } 

		/// <summary>
		/// Passed to ReReadPulsesListsDict as its last argument; toggling it while the combo editor
		/// is open rebuilds the combo entries.
		/// </summary>
		public CustomDataWrapper<bool> AllInComboPulseList { get; set; }

		public CustomDataWrapper<OneLap> SelectedOneLap { get; set; }

		public CustomDataWrapper<LapsHeadersEnum> SelectedColumn { get; set; } 

		public ObservableCollection<string> ComboPulseList
		{
			// Created lazily so a binding never reads null before OnLapViewCurrentCellChanged
			// assigns a row's list.
			get { return m_ComboPulseList ?? (m_ComboPulseList = new ObservableCollection<string>()); }
			set
			{
				m_ComboPulseList = value;
				NotifyPropertyChanged("ComboPulseList");
			}
		}

		#endregion

		#region "Constructor"
		public LapsTimingViewModel()
		{
			// In the designer nothing is wired: no wrappers, commands, message registration or
			// timers are created.
			if (DesignModeHelper.IsInDesignModeStatic) return;
			ExtendedConstructor();
		}

		private void ExtendedConstructor()
		{
			IsClosable = true;

			IsExpanded = new CustomDataWrapper<bool>();
			IsExpanded.Value = true;
			CurrentlyViewedHeat = new CustomDataWrapper<MvvmExtCstCompOneHeat>();
			CurrentlyViewedRaceName = new CustomDataWrapper<string>();
			CurrentRankList = new CustomDataWrapper<string>();
			HeightOfGrid = new CustomDataWrapper<int>();
			HeightOfGrid.Value = 208;

			MiniLapListData = new ObservableCollection<string>();
			IsSCBON = new CustomDataWrapper<bool>();
			ShowEditingCO = new CustomDataWrapper<bool>();

			// InitVariables writes the Value of IsSCBON, IsExpanded and ShowEditingCO, so these
			// wrappers have to exist before this call.
			InitVariables();
			// Must run before any visibility computation, because VisibilityColumnsDataGridUI
			// writes by index into the collection this fills.
			InitVisibilityColumnsDataGridUI();

			CurrentlyViewedHeat.PropertyChanged += (s, a) =>
			{
				if (a.PropertyName != "Value") return;
				if (CurrentlyViewedHeat.Value == null) return;

				// A live heat shows no extra race name; any other heat shows its short title so
				// the user can tell the view is not on the live race.
				if (TimingEventsManager.Instance.CurrentHeat == CurrentlyViewedHeat.Value) CurrentlyViewedRaceName.Value = "";
				else CurrentlyViewedRaceName.Value = CurrentlyViewedHeat.Value.GetTitle(HeatTitle.ShortHeat);
			};

			// Close the popup if closing on the view.
			this.IsExpanded.PropertyChanged += (s, a) =>
			{
				// Collapsing the view also closes the pulse editing popup.
				if (!this.IsExpanded.Value) ShowEditingCO.Value = false;
			};

			#region Registration of the commands in the ViewModel

			MouseSel = new StCommand();
			MouseSel.CanExecuteDelegate = c => true;
			MouseSel.ExecuteDelegate = this.OnMouseSelect;

			LapViewBeginningEdit = new StCommand();
			LapViewBeginningEdit.CanExecuteDelegate = c => true;
			LapViewBeginningEdit.ExecuteDelegate = this.OnLapViewBeginningEdit;

			LapViewCurrentCellChanged = new StCommand();
			LapViewCurrentCellChanged.CanExecuteDelegate = c => true;
			LapViewCurrentCellChanged.ExecuteDelegate = this.OnLapViewCurrentCellChanged;

			ButtonsCommand = new StCommand();
			ButtonsCommand.CanExecuteDelegate = this.CanOnButtons;
			ButtonsCommand.ExecuteDelegate = this.OnButtons;

			AllInComboPulseList = new CustomDataWrapper<bool>();
			SelectedOneLap = new CustomDataWrapper<OneLap>();
			SelectedColumn = new CustomDataWrapper<LapsHeadersEnum>();
			AllInComboPulseList.PropertyChanged += this.AllInComboPulseListOnPropertyChanged;

			ComboPulseIndex = new CustomDataWrapper<int>();
			ComboPulseIndex.PropertyChanged += (s, a) =>
			{
				if (a.PropertyName != "Value") return;
				if (ComboPulseIndex.Value == -1) return;
				// An index of -1 is ignored; otherwise the choice is pushed into the open row at
				// once only when that row's ComboPulsesListDict entry for the index is -2, and in
				// every other case it waits for the "Apply" button.
				if (m_CurrentOneLap != null && m_CurrentOneLap.ComboPulsesListDict[ComboPulseIndex.Value] !=-2) return;
				if (m_CurrentOneLap != null) m_CurrentOneLap.ComboPulseIndex.Value = ComboPulseIndex.Value;
			};
	
			#endregion

			// Constructor mode also registers the home event and tab-change messages, which
			// OnLeaveView removes by unregistering in the same mode.
			RegisterMyDrcMessages(true, AQRegisterMsgMode.InConstructorDestructor);

			#region Register Keyboard Shortcuts
			ShortCutsCommand = new StCommand();
			ShortCutsCommand.CanExecuteDelegate = c => true;
			ShortCutsCommand.ExecuteDelegate = o => this.OnShortCutsCommand(o);
			// Binds the shortcut keys to ShortCutsCommand; OnLeaveView removes them again.
			AQKeyboard.AddMyAccellerators(this);
			#endregion

			// Now that this is done, we're able to find this ViewModel from other views, that need 
			//	to call methods on this ViewModel.
			Misc.AddToDictionnary("LapsTimingViewModel", this); 

			TestScripts.Instance.RegisterForTestScripts("LapsTimingViewModel", this, this.GetType());
		
			// Any change of viewed heat resizes the grid to the new heat's lane count.
			CurrentlyViewedHeat.ValueChanged += heat => SetHeightOfGrid();
		}

		private void AllInComboPulseListOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Acts only while the combo editor is open with a selected row and a viewed heat; the
			// row's lane is matched by lane number and its lists reread for the current lap and
			// column.
			if ( ! ShowEditingCO.Value) return;
			if (SelectedOneLap.Value == null) return;
			if (CurrentlyViewedHeat.Value == null) return;

			var lane = CurrentlyViewedHeat.Value.LaneResults.FirstOrDefault(l => SelectedOneLap.Value.Lane.Value ==
				l.Lane.Value);
			if (lane == null) return;

			int lapIndex = CurrentSelectedLap;

			SelectedOneLap.Value.ReReadPulsesListsDict(lapIndex, SelectedColumn.Value, lane, AllInComboPulseList.Value);

			// Rebuild the combo list
			ComboPulseList.NotifyPropertiesChanged();
		}

		#endregion

		#region Register/Unregister DrcMessages

		public void RegisterMyDrcMessages(bool fRegister, AQRegisterMsgMode rm)
		{
			// Calls are idempotent: a second register or a second unregister returns here without
			// touching the list, so callers need not track the state.
			if (fRegister && m_MyDrcMessageList != null)
			{ // Already registered
				return;
			}
			if (!fRegister && m_MyDrcMessageList == null)
			{ // Already unregistered
				return;
			}

			if (m_MyDrcMessageList == null)
			{ // First use : we create the list of messages
				m_MyDrcMessageList = new AQDrcMessageList();
			}

			// These messages need to be received also in LaptimingView, because it works also in offline mode
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_CMD.ToString(), OnMeetCmd);			
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_CMD.ToString(), OnRaceCmd);

			// These messages must be received in LaptimingView too because it must work also in offline mode.
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_CMD.ToString(), OnMeetCmd);

			// Unregistering must pass the same mode as registering, otherwise the home event and
			// tab-change handlers stay registered after the list is dropped.
			if (rm == AQRegisterMsgMode.InConstructorDestructor)
			{	//  here the messages that openLaptimingView can send are processed only when it is visible.
				m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);
				m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);
			}

			if (!fRegister)
			{ // Last use, after unregistering : we release the list of messages
				m_MyDrcMessageList = null;
			}
		}

		public CustomDataWrapper<MvvmExtCstCompOneHeat> CurrentlyViewedHeat { get; set; }
		public CustomDataWrapper<string> CurrentlyViewedRaceName { get; set; }
		public CustomDataWrapper<bool> IsExpanded { get; set; }
		public CustomDataWrapper<bool> IsSCBON { get; set; }

		public CustomDataWrapper<string> CurrentRankList { get; set; }

		public CustomDataWrapper<bool> ShowEditingCO { get; set; }

		public ObservableCollection<System.Windows.Visibility> ColumnsVisibility
		{
			get { return m_ColumnsVisibility; }
			set
			{
				m_ColumnsVisibility = value;
				NotifyPropertyChanged("ColumnsVisibility");
            }
		}

		public bool IsResultOfficial
		{
			get
			{
				// With no heat viewed the result reads as not official.
				if(CurrentlyViewedHeat.Value == null) return false;
				return CurrentlyViewedHeat.Value.IsResultOfficial;
			}
		}

		public int CurrentSelectedLap
		{
			get
			{
				return m_CurrentSelectedLap;
			}
			set
			{
				// The value is stored before any check, so in FromCode mode even an out-of-range
				// index is kept as is.
				m_CurrentSelectedLap = value;

				if(m_LapChangedSource == LapChangedSource.FromCode) return;

				// Only a Normal write turns follow mode off; FromFollowHeat writes keep it on.
				if (FollowLaps && m_LapChangedSource == LapChangedSource.Normal)
				{
					FollowLaps = false;
				}
				NotifyPropertyChanged("CurrentSelectedLap");
				                          
				// Clamping happens after the notification: with 5 entries in MiniLapListData,
				// setting 7 stores 4 and returns before the column visibility is recomputed;
				// setting 0 on an empty list stores -1.
				if(m_CurrentSelectedLap < -1)
				{
					m_CurrentSelectedLap = -1;
					return;
				}

				if(m_CurrentSelectedLap >= MiniLapListData.Count)
				{
					m_CurrentSelectedLap = MiniLapListData.Count - 1;
					return;
				}

				// Each accepted lap change recomputes which grid columns suit that lap's side and
				// pool configuration.
				VisibilityColumnsDataGridUI();
			}
		}

		public bool FollowLaps
		{
			get { return m_BFollowLaps; }
			set
			{
				m_BFollowLaps = value;
				NotifyPropertyChanged("FollowLaps");

				if (value)
				{
					// Turning follow on while a non-live heat is viewed first switches to the live
					// heat and rebuilds the lap labels.
					if (!IsCurrentHeatLive())
					{
						FollowHeat();
						UpdateMiniLapsList();
					}
					
					if (CurrentlyViewedHeat.Value != null)
					{
						// FromFollowHeat lets the jump to the heat's current lap notify and clamp
						// without the setter switching follow mode back off.
						m_LapChangedSource = LapChangedSource.FromFollowHeat;
						CurrentSelectedLap = CurrentlyViewedHeat.Value.CurrentLap.Value;
						m_LapChangedSource = LapChangedSource.Normal;
					}
				}
				NotifyPropertyChanged("FollowLaps");
			}
		}

		public ObservableCollection<string> MiniLapListData { get; set; }

		public GlobalsContext CurrentMeetGlobalsCtx { get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }

		private void OnLeaveView(long dummy1, long dummy2, Object param1, Object param2)
		{
			// Leaving the view tears everything down: a RACE_CMD CLOSE is posted, the refresh
			// timer stops, messages and shortcuts are unregistered, and the dictionary entries are
			// cleared.
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage,
												"On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

			AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_CMD.ToString(), (long)RACE_CMD.CLOSE, 0, null, null,
													 DrcCmd.SHARED, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			// Remove the refresh list timer
			DrcApp.Remove(RefreshList);
			RegisterMyDrcMessages(false, AQRegisterMsgMode.InConstructorDestructor);

			// clean references to commands
			AQKeyboard.RemoveMyAccellerators(this);

			// Clearing both entries makes later lookups by other views, and by AssignHeaderNames
			// and RefreshCollumnVisibility here, find nothing.
			Misc.AddToDictionnary("LapsTimingViewModel", null);
			Misc.AddToDictionnary("LapsTimingView", null);
		}

		// Message to tell that we want to switch races
		private void OnRaceCmd(long cmd, long dummy2, Object meet, Object param2)
		{
			// OPEN_OFFLINE with a heat argument closes the current heat, loads the one selected in
			// the time table and expands the view; a null argument leaves everything as it is.
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage,
												"On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
			switch ((RACE_CMD)cmd)
			{
				case RACE_CMD.OPEN_OFFLINE:
					// if meet is null -> we're switching from online to offline mode; there is no need to do begin/end
					if (meet != null)
					{
						using (new WaitCursor()) // to have the cursor in wait state while in the using (), then restore its initial state
						{
							CloseView();
							SwitchRaces();
							IsExpanded.Value = true;
						}
					}
					break;
				case RACE_CMD.CLOSE:
					CloseView();
					break;
			}
		}

		internal void CmdOpenHeat(long cmd, long dummy2, Object meet, Object param2)
		{
			try
			{
				// A heat is only taken when none is viewed or follow mode is on, so a heat chosen
				// by hand is never replaced by an incoming one.
				if (meet != null)
				{
					if (CurrentlyViewedHeat.Value == null || FollowLaps)
					{
						CurrentlyViewedHeat.Value = meet as MvvmExtCstCompOneHeat;
						// Rows are cleared so the next refresh adds rows for the new heat's lanes;
						// setting FollowLaps then jumps to its current lap.
						ViewedLaps.Clear();
						FollowLaps = true;
					}
				}
				else AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name + " with Heat = null");
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void SetHeightOfGrid() {
			if (CurrentlyViewedHeat.Value == null) return;
			var lanesCount = CurrentlyViewedHeat.Value.LaneResults.Count;
			// 40 pixels plus 16 per lane: 8 lanes give 40 + 128 = 168.
			HeightOfGrid.Value = 40 + lanesCount * 16;
		}

		private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, Object param1, Object param2)
		{
			// Entering the LapsTiming tab restarts the refresh timer; leaving the Timing tab stops
			// it; other tab changes leave the timer as it was.
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage,
												"On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

			// If the new selected tab is RaceTab.LapsTiming, start RefreshList timer
			if ((int) selectedTab == (int) RaceTabs.LapsTiming) InitRefreshList();
			else // stop the refresh timer only when leaving the race view
				if ((RaceTabs) prevSelectedTab == RaceTabs.Timing)
					DrcApp.Remove(RefreshList);
		}

		private void OnMeetCmd(long dummy1, long dummy2, Object param1, Object param2)
		{
			// Any meet command closes the view.
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage,
												"On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
			CloseView();
		}

		private void DetermineAllLanesStatuses()
		{
			// For each lane whose finish-side contact is not Finished and whose status is 0,
			// checks whether any lap has an official pulse with a positive SeqID.
			foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults)
			{
				bool fCurLaneBoth = ((int)l.RightLaneStatus.Value != (int)LaneStatus.Finished && l.StatusId.Value == 0);		// Current contact is not finished and status is none
				// The finish lap's side picks which contact status counts; the right contact is
				// used unless the finish is on the left.
				if ((int)CurrentlyViewedHeat.Value.LapsInfo.GetFinishLapInfo().Side == (int)HASide.Left)
					fCurLaneBoth = ((int)l.LeftLaneStatus.Value != (int)LaneStatus.Finished && l.StatusId.Value == 0);	// Current contact is not finished and status is none
				if (fCurLaneBoth)	// if left and right contacts are not yet finished
				{
					bool fAbsentAll = true;
					int nMaxLapPassed = 0;
					foreach (MvvmExtCstCompOneLap oLap in l.Laps)
					{
						if (oLap.OfficialTimePulse != null && oLap.OfficialTimePulse.SeqID.Value > 0)
						{
							fAbsentAll = false;
							nMaxLapPassed = Math.Max(nMaxLapPassed, oLap.Lap.Value);
						}
					}
					// A lane with no passed lap and no competitor id above 0 is switched off, but
					// only while the viewed heat is the live one.
					if (fAbsentAll && l.CompetitorId.ElementAt(0).CompetitorId.Value <= 0)
					{
						// if for the moment there is no corresponding bib, we DNS it only is race is Live to avoid problems aat the start of a race
						if (IsCurrentHeatLive())
						{
							l.IsLaneON.Value = false;
						}
					}
					else if (l.CompetitorId.ElementAt(0).CompetitorId.Value <= 0 && fAbsentAll)		// if no bib, then DNS
					{
						// if for the moment there is no corresponding bib, we DNS it only is race is Live to avoid problems aat the start of a race
						if (IsCurrentHeatLive())
						{
							l.IsLaneDNS.Value = true;
						}
						l.StatusId.Value = 1;	// DNS
					}
				}
			}
		}

		private StTime GetStartTime()
		{
			if (CurrentlyViewedHeat == null) return new StTime();
			return CurrentlyViewedHeat.Value.GetStartTime();
		}

		public TimingEvents GetCurrentTimingEvent() {
			if (CurrentlyViewedHeat == null) return null;
			return CurrentlyViewedHeat.Value.MyTimingEvent;
		}

		private void InitVariables() 
		{
			IsSCBON.Value = false;
			IsExpanded.Value = true;
			ShowEditingCO.Value = false;
		}

		/// <summary>
		/// One Visible per enum member, so slot i matches the member with int value i.
		/// </summary>
		private void InitVisibilityColumnsDataGridUI()
		{
			foreach (int headerEnum in Enum.GetValues(typeof(LapsHeadersEnum)))
			{
				m_ColumnsVisibility.Add(Visibility.Visible);
			}
		}

		private void UpdateMiniLapsList()
		{
			try
			{
				// With no heat the labels are cleared; the notification at the end still runs.
				if (CurrentlyViewedHeat.Value == null)
				{
					MiniLapListData.Clear();
					return;
				}

				// The selection is saved so it can be restored after the list is resized.
				int nPreviousSelectedLap = CurrentSelectedLap;

				int nMaxLaps = 0; 

				List<MvvmExtCstCompOneLane> laneResults = CurrentlyViewedHeat.Value.LaneResults.ToList();
				
				foreach (MvvmExtCstCompOneLane mvvmExtCstCompOneLane in laneResults)
				{
					// The label count follows the furthest lane: lap 0 plus one label per lap up
					// to the highest CurrentLap of any lane.
					nMaxLaps = Math.Max(mvvmExtCstCompOneLane.CurrentLap.Value, nMaxLaps);
				}

				// FromCode makes the temporary -1 and the restore below store the value without
				// notifying, clamping or touching follow mode.
				m_LapChangedSource = LapChangedSource.FromCode;

				CurrentSelectedLap = -1;
                while (MiniLapListData.Count > nMaxLaps + 1)
				{
					MiniLapListData.RemoveAt(MiniLapListData.Count - 1);
				}
				while (MiniLapListData.Count < nMaxLaps + 1)
				{
					// Labels are added for lap 0 upward until the list holds one entry per lap or
					// a lap has no lap info.
					OneLapInfo oneLapInfo = CurrentlyViewedHeat.Value.LapsInfo.GetLapInfo(MiniLapListData.Count);

					// if the oneLapInfo is null we get out of this loop (would happen for instance if lap 151 in a 150 laps race)
					if (oneLapInfo == null) break;

					string strToAdd = "";
					// Lap 0 shows only the distance; later laps get "<-" for a left side and "->"
					// otherwise, so laps at 50 right and 100 left read "->50" and "<-100".
					if (oneLapInfo.Lap > 0)
					{
						if ((int)oneLapInfo.Side == (int)HASide.Left)
						{
							strToAdd = "<-";
						}
						else
						{
							strToAdd = "->";
						}
					}
					strToAdd += oneLapInfo.Distance.ToString();
					MiniLapListData.Add(strToAdd);
				}
				CurrentSelectedLap = nPreviousSelectedLap;
				m_LapChangedSource = LapChangedSource.Normal;

				// In follow mode the selection jumps to the last label; FromFollowHeat keeps
				// follow on.
				if (FollowLaps && CurrentSelectedLap != (MiniLapListData.Count() - 1))
				{
					m_LapChangedSource = LapChangedSource.FromFollowHeat;
					CurrentSelectedLap = (MiniLapListData.Count() - 1);
					m_LapChangedSource = LapChangedSource.Normal;
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
			NotifyPropertyChanged("MiniLapListData");
		}

		private void SetLiveHeatAndRace()
		{
			try
			{
				// Without a live heat, follow mode is cleared directly and the viewed heat stays
				// unchanged.
				if (TimingEventsManager.Instance.CurrentHeat == null)
				{
					m_BFollowLaps = false;
					return;
				}

				MvvmExtCstCompOneHeat heat = TimingEventsManager.Instance.CurrentHeat;

				if (heat != CurrentlyViewedHeat.Value)
				{
					// The timing event of the heat being left is released only when it differs
					// from the live heat.
					TimingEventsManager.Instance.TimingEventRelease(CurrentlyViewedHeat.Value);
				}
				CurrentlyViewedHeat.Value = heat;
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void VisibilityColumnsDataGridUI()
		{
			if (CurrentlyViewedHeat.Value == null) return;

			MvvmExtCstPoolConfig pc = CurrentlyViewedHeat.Value.MyPoolConfig;

			// The selected lap's info gives the side used for every pool-configuration check; an
			// index with no lap info leaves the columns as they were.
			OneLapInfo lapInfo = CurrentlyViewedHeat.Value.LapsInfo.GetLapInfo(m_CurrentSelectedLap);

			if (lapInfo == null) return;

			HASide eSide = lapInfo.Side;

			int nbBx = pc.GetNbBx(eSide);

			bool isTp = pc.IsTP(eSide);

			// Lap 0 counts as the start: rank, official, backup and B1 to B3 columns are shown
			// only for later laps.
			bool bSelectedLapNotNull = m_CurrentSelectedLap > 0;
			
			foreach (LapsHeadersEnum headerEnum in Enum.GetValues(typeof(LapsHeadersEnum)))
			{
				Visibility visibility = Visibility.Collapsed;
				switch (headerEnum)
				{
					case LapsHeadersEnum.LapsTimingView_LaneWarning_TX:
					case LapsHeadersEnum.LapsTimingView_LaneHeader_TX:
					case LapsHeadersEnum.LapsTimingView_NameHeader_TX:
						visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_NationHeader_TX:
						visibility = (CurrentMeetGlobalsCtx.TimingParams.DisplayNation ? Visibility.Visible : Visibility.Collapsed);
						break;
					case LapsHeadersEnum.LapsTimingView_ClubHeader_TX:
						visibility = (CurrentMeetGlobalsCtx.TimingParams.DisplayClub ? Visibility.Visible : Visibility.Collapsed);
						break;
					case LapsHeadersEnum.LapsTimingView_RankHeader_TX:
					case LapsHeadersEnum.LapsTimingView_OfficialHeader_TX:
						if ( bSelectedLapNotNull ) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_BackupHeader_TX:
						// Backup needs more than one Bx on that side, while delta backup needs at
						// least one, both only when IsTP holds.
						if (bSelectedLapNotNull && nbBx > 1 && isTp) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_DeltaBackupHeader_TX:
						if (bSelectedLapNotNull && nbBx > 0 && isTp) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_B1Header_TX:
						if (bSelectedLapNotNull && pc.IsB1(eSide)) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_B2Header_TX:
						if (bSelectedLapNotNull && pc.IsB2(eSide)) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_B3Header_TX:
						if (bSelectedLapNotNull && pc.IsB3(eSide)) visibility = Visibility.Visible;
						break;
					case LapsHeadersEnum.LapsTimingView_ReactHeader_TX:
						// With IsPF on that side, the React column shows at lap 0 and, on later
						// laps, only when IsRelayPF holds for that lap index.
						if (pc.IsPF(eSide))
						{
							if (!bSelectedLapNotNull)
							{
								visibility = Visibility.Visible;
							}
							else
							{
								int nDists = m_CurrentSelectedLap;
                                if (CurrentlyViewedHeat.Value.LapsInfo.IsRelayPF(nDists))
								{
									visibility = Visibility.Visible;
								}
							}
						}
						break;
					case LapsHeadersEnum.LapsTimingView_TeamNameHeader_TX:
						if (CurrentlyViewedHeat.Value.LapsInfo.IsRaceRelay) visibility = Visibility.Visible;
						break;
				}
				// Every member is written each time, so a column not matched by the switch ends up
				// Collapsed.
				m_ColumnsVisibility[(int)headerEnum] = visibility;
			}
		}


		private void SwitchRaces()
		{
			string raceAndRoundKey = "";
			string heatIdKey = "";
			try
			{
				// The race and heat come from the time table's selection; if no TimeTableViewModel
				// is registered this returns from the whole method and nothing changes.
				TimeTableViewModel vm = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;

				if (vm == null) return;

				raceAndRoundKey = vm.SelectedRace.Value.RaceAndRoundID;
				heatIdKey = vm.SelectedHeat.Value.HeatId.Value;

				MvvmExtCstScheduleOneEntry entry = null;
				// Both keys must be non-empty and the race must be in the schedule before the heat
				// is swapped and its ranking computed.
				if(raceAndRoundKey.Length>0 && heatIdKey.Length>0)
				{
                    if (DRCAccessRace.Instance.RaceContext.ScheduleEntries.ContainsKey(raceAndRoundKey))
					{
                        entry = DRCAccessRace.Instance.RaceContext.ScheduleEntries[raceAndRoundKey];
					}
					if (entry != null)
					{
						if (entry.Heats[heatIdKey] != CurrentlyViewedHeat.Value)
						{
							TimingEventsManager.Instance.TimingEventRelease(CurrentlyViewedHeat.Value);
						}
						CurrentlyViewedHeat.Value = entry.Heats[heatIdKey];
						CurrentlyViewedHeat.Value.ComputeRanking(0, true);
					}
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}

			try
			{
				// Follow mode goes off first, so the lap change below is a Normal write that does
				// not need to turn it off again.
				FollowLaps = false;
				CurrentlyViewedHeat.Value.RefreshAllPartial();
				ViewedLaps.Clear();

				UpdateMiniLapsList();

				// Starts the grid at the heat's current lap, clamped to the rebuilt label list.
				CurrentSelectedLap = CurrentlyViewedHeat.Value.CurrentLap.Value;

				// Make sure low level race context set up properly
				AQTasksAccess.Instance.AQPostMessage(DRCMsg.LAPS_TIMING_VIEW_MODE.ToString(), (long) LapsModeFrom.Register, 0, null, null, DrcCmd.SHARED, 
					MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void CloseView() 
		{
			// The live heat's timing event is left alone; any other viewed heat is released before
			// the view is emptied.
			if(CurrentlyViewedHeat.Value != null && !CurrentlyViewedHeat.Value.IsCurrentHeat.Value)
			{
				TimingEventsManager.Instance.TimingEventRelease(CurrentlyViewedHeat.Value);
			}
			CurrentlyViewedHeat.Value = null;
			FollowLaps = false;
			MiniLapListData.Clear();
			// With the label list just cleared, the setter clamps this 0 to -1.
			CurrentSelectedLap = 0;
			NotifyPropertyChanged("MiniLapListData");

			CurrentlyViewedRaceName.Value = "";
		}

		private void FollowHeat()
		{
			try
			{
				// Switches to the live heat; when one is found, the time table is synchronized and
				// LAPS_TIMING_VIEW_MODE Unregister is posted, the counterpart of the Register
				// posted by SwitchRaces.
				SetLiveHeatAndRace();

				if (CurrentlyViewedHeat.Value != null)
				{
					SynchronizeTimeTable();

					AQTasksAccess.Instance.AQPostMessage(DRCMsg.LAPS_TIMING_VIEW_MODE.ToString(), (long)LapsModeFrom.Unregister, 0, null, null,
													 DrcCmd.SHARED, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}


		private void SynchronizeTimeTable()
		{
			try
			{
				if (TimingEventsManager.Instance.CurrentHeat != null) return; // That means that the race is live : no need to synchronize time table.

				// We make sure that TimeTabeViewModel exists (Mainly for Data Checker)
				TimeTableViewModel vm = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
				// Asks the time table to open the viewed heat, but only when the time table view
				// model is registered and a heat is viewed.
				if (vm != null && CurrentlyViewedHeat.Value!=null)
				{
					AQTasksAccess.Instance.AQPostMessage(DRCMsg.TIMETABLE_CMD.ToString(), (long)TT_CMD.OPEN_SELECTED_HEAT, 0, 
						CurrentlyViewedHeat.Value, this, DrcCmd.SHARED, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private bool IsCurrentHeatLive()
		{
			if (CurrentlyViewedHeat.Value == null) return false;
			// Reference comparison: the viewed heat is live only if it is the same object as the
			// manager's current heat.
			if (TimingEventsManager.Instance.CurrentHeat == CurrentlyViewedHeat.Value)
			{
				return true;
			}
			return false;
		}

		private void PrintFunction(bool fromOfficial)

		{
			try
			{
		        if (CurrentlyViewedHeat.Value == null) return;

				FullPrinter printer = new FullPrinter(CurrentlyViewedHeat.Value);
				// When called from officializing, printing only happens if the printer parameters
				// enable AutoPrintOnOfficial; a manual print always goes ahead.
				if (fromOfficial && ! printer.prm.AutoPrintOnOfficial) return;
				StTime dt = GetStartTime(); 
				printer.SetStartTime(dt);

				printer.Print();
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		#endregion


		#region Public Commands

		private bool CanOnButtons(object o) {
			return true;
		}

		/// <summary>
		/// OnShortCutsCommand (As opposed to OnCommand, this is only called if the command is not filtered out 
		/// by the task manager).
		/// </summary>
		/// <param name="o"></param>
		public void OnShortCutsCommand(object o)
		{
			try
			{
				string param = o as string;
				// Only the part before the first '|' selects the action; any error, including a
				// non-string parameter, ends in the logged catch.
				if (param.Length == 0) return;
				AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, param);  

				switch (param.Split('|')[0])
				{
					case "ToggleLapsView":
						IsExpanded.Value = ! IsExpanded.Value;
					break;
					case "FocusTiming":
						SynchronizeTimeTable();
						// FocusTiming turns follow mode on and closes the combo editor only when
						// follow mode was off.
						if (!FollowLaps)
						{
							FollowLaps = true;
							ShowEditingCO.Value = false;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}


		/// <summary>
		/// OnCommand
		/// </summary>
		/// <param name="o"></param>
		private void OnButtons(object o)
		{
			// Every button closes the combo editor first, before the chosen action runs.
			ShowEditingCO.Value = false;
			string param = o as string;

			// Runs before the try; with no heat viewed the title is left empty.
			string strHeat = CurrentlyViewedHeat.Value != null ? CurrentlyViewedHeat.Value.GetTitle(HeatTitle.TopLeftWindow) : "";
			AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2} Heat:{3}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, param, strHeat);

			try
			{
				switch (param)
				{
					// Follow mode goes off before stepping, and the setter clamps, so NextLap on
					// the last label stays on the last label.
					case "NextLap":
						FollowLaps = false;
						CurrentSelectedLap++;
						break;
					case "PrevLap":
						FollowLaps = false;
						CurrentSelectedLap--;
						break;
					// Follow toggles the mode and then always calls FollowHeat, whether the mode
					// was turned on or off.
					case "Follow":
						FollowLaps = ! FollowLaps;
						FollowHeat();
						break;
					case "SwitchRace":
						SwitchRaces();
						break;
					// Pushes the combo choice into the row being edited, which is how indices not
					// applied at once by the ComboPulseIndex handler take effect.
					case "Apply":
						if (m_CurrentOneLap != null)
						{
							m_CurrentOneLap.ComboPulseIndex.Value = ComboPulseIndex.Value;
						}
						ShowEditingCO.Value = false;
						break;
					case "Official":
						{
							// Make sure that the race is really finished before the official race may be saved
							if(CurrentlyViewedHeat.Value == null) return;

							// This code makes the assumption that all the lanes have the same side. 
							// There are several reasons to make this assumption but the most valid are 
							// 1) never in the last year should there have been double-sided events 
							// 2) The day this assumption does not hold, error messages are tied to the Left/Right property of the lanes
							// which is sufficient to cover the two sided cases.
							HASide eSide = CurrentlyViewedHeat.Value.LapsInfo.GetFinishLapInfo().Side;
							// The first flag is set if any lane finished on the finish side, has a
							// competitor status or reached the finish lap; the second if any lane
							// is short of the finish lap.
							bool fFinishedAllOUmDNS = false, fNFinishedOUmDNS = false;
							foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults)
							{
								if ((l.GetLaneStatus(eSide)==LaneStatus.Finished || l.GetCompetitorStatus() != 0))
								{
									fFinishedAllOUmDNS = true;
								}
								else
								{
									if(l.CurrentLap.Value == CurrentlyViewedHeat.Value.LapsInfo.GetFinishLapInfo().Lap) // Current lap cannot be greater than finish lap
									{
										fFinishedAllOUmDNS = true;
									}
									else
									{
										fNFinishedOUmDNS = true; // Current lap is lower the finish lap so the race is not finished for this lane
									}
								}
							}
							// If no lane qualifies nothing is officialized; with 3 lanes, two
							// finished and one at lap 5 of 8, both flags are set and the warning
							// below can appear.
							if (!fFinishedAllOUmDNS) break;
							if(fNFinishedOUmDNS && CurrentMeetGlobalsCtx.TimingParams.CheckIfNotFinishWarning)
							{
								string sMessage = TranslateProvider.GetTranslation("LapsTimingView_OfficialNotPossible", "The race is not finished !\nDo you still want to officialize it?");
								string sMessageCaption = TranslateProvider.GetTranslation("LapsTimingView_OfficialNotPossible_CAP", "OFFICIAL END ?");
								// The dialog defaults to No, and any answer but Yes returns
								// without officializing.
								CustomDialogResults result = ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(
									sMessage, null, sMessageCaption,
									CustomDialogButtons.YesNo, CustomDialogIcons.Warning, CustomDialogResults.No);

								if (result != CustomDialogResults.Yes) return;
							}

							// ============ if we reach this point the race has to be officialized ============

							CurrentlyViewedHeat.Value.ExtHeatStatus.Value = RacesStatus.Official;
							// The heat status is set before the lane statuses and the IO_DATA
							// record, so the posted record already carries the Official status.
							if (StTimerShell.NewTimer.IsTimerAlive) CurrentlyViewedHeat.Value.SetParam(HeatParams.IsPry.ToString(), StTimerShell.NewTimer.IsMainTimer.ToString(CultureInfo.InvariantCulture)); 
							DetermineAllLanesStatuses();
							IOData recordData = new IOData(CurrentlyViewedHeat.Value, IODType.RaceEvent, IODSRaceEvent.Official);
							AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, recordData, this, DrcCmd.SHARED, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
							
							try
							{
								// Only rank-1 lanes with an official pulse on the finish lap are
								// checked for a broken record; an exception in this loop is
								// swallowed so the remaining steps still run.
								foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults)
								{
									if (l.Rank.Value == 1) //  lane is 1st (first rank) in race results
									{
										MvvmExtCstCompOneLap finishLap =
											l.GetLap(CurrentlyViewedHeat.Value.LapsInfo.GetFinishLapInfo().Lap);
										if (finishLap != null)
										{
											MvvmExtCstPoolEventsOnePulse p = finishLap.OfficialTimePulse;
											if (p != null)
											{
												l.RecordType.Value = CurrentlyViewedHeat.Value.CheckForBrokenRecord(p);
											}
										}
									}
								}
							}
							catch
							{
							}

							CurrentlyViewedHeat.Value.UpdateBrokenRecord();

							CurrentlyViewedHeat.ResetUI();

							// The serial results print and the full print each check their own
							// parameters.
							if (new SerialPrinterParams().AutoPrintOnOfficial)
								AQPrinterAccess.Instance.PrintResults(CurrentlyViewedHeat.Value, CurrentSelectedLap,
									GetStartTime());
							PrintFunction(true);

						}
						break;
					case "Print":
						// The serial print is sent only when the serial printer is enabled; the
						// full print follows.
						if (new SerialPrinterParams().Enabled)
							AQPrinterAccess.Instance.PrintResults(CurrentlyViewedHeat.Value, CurrentSelectedLap, GetStartTime());
						PrintFunction(false);
						break;

					case "Close":
						CloseView();
						break;
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		private void OnMouseSelect(object o)
		{
			int laneIndexToSelect = 0;
			try
			{
				object param = ((SCommandArgs)o).CommandParameter;
				if (param != null)
				{
					// The command parameter, when present, is taken as the lap index; without one
					// lap 0 is selected.
					laneIndexToSelect = (int)param;
				}

				m_CurrentSelectedLap = laneIndexToSelect;
				FollowLaps = false;

				// A Normal write that notifies, clamps and recomputes the column visibility.
				CurrentSelectedLap = laneIndexToSelect;
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}
		#endregion

		#region Commands
		public StCommand MouseSel { get; private set; }
		public StCommand MouseDoubleClick { get; private set; }
		public StCommand LapViewBeginningEdit { get; private set; }
		public StCommand LapViewCurrentCellChanged { get; private set; }
		public StCommand ButtonsCommand { get; private set; }

		public StCommand ShortCutsCommand { get; private set; }

		#region ViewedLaps
		private ObservableCollection<OneLap> m_ViewedLaps;
		public ObservableCollection<OneLap> ViewedLaps
		{
			get
			{
				// The first read of the rows also starts the refresh timer.
				if (m_ViewedLaps == null)
				{
					m_ViewedLaps = new ObservableCollection<OneLap>();
					InitRefreshList();
				}
				return m_ViewedLaps;
			}
		}
		#endregion

		// OnBeginTouchEvents
		// This method is called on entering in an edit cell containing touchEvent
		private void OnLapViewBeginningEdit(object o)
		{
			try
			{
				// The grid column's display index is cast straight to LapsHeadersEnum, so the enum
				// order must match the column order.
				DataGrid dataGrid = (o as SCommandArgs).Sender as DataGrid;

				FollowLaps = false;
				OneLap oneLap = dataGrid.SelectedItem as OneLap;

				LapsHeadersEnum colHeaderEnum = (LapsHeadersEnum)dataGrid.CurrentColumn.DisplayIndex;

				SelectedColumn.Value = colHeaderEnum;

				foreach (var l in CurrentlyViewedHeat.Value.LaneResults)
				{
					int lane_index = l.Lane.Value;
					if (lane_index == oneLap.Lane.Value)
					{
						// Re read pulses list
						int nLap = CurrentSelectedLap;
						AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView, "BeginingEdit, lane {0},lap {1}, contact{2} ", lane_index, nLap, colHeaderEnum.ToString());							
						// Rereads the edited row's pulse lists for its lane at the selected lap
						// and column.
						oneLap.ReReadPulsesListsDict(nLap, colHeaderEnum, l, AllInComboPulseList.Value);
					}
				}
			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		// OnCurrentCellChanged
		// This method is called when the current cell changes (not because of the begining of touch edit)
		private void OnLapViewCurrentCellChanged(object o)
		{
			try
			{
				// With no heat viewed the combo editor is closed and nothing else is done.
				if (CurrentlyViewedHeat.Value == null)
				{
					ShowEditingCO.Value = false;
					return;
				}

				DataGrid dataGrid = (o as SCommandArgs).Sender as DataGrid;
				OneLap oneLap = dataGrid.CurrentItem as OneLap;

				if(dataGrid.CurrentColumn == null) return; // tends to happen when the user clicks on the headers of the datagrid

				LapsHeadersEnum colHeaderEnum = (LapsHeadersEnum)dataGrid.CurrentColumn.DisplayIndex;
				
				SelectedColumn.Value = colHeaderEnum;

				FollowLaps = false;
				// The editor and its row are reset before the lookup, so a cell that offers no
				// combo leaves the editor closed.
				m_CurrentOneLap = null;
				ShowEditingCO.Value = false;
				if (oneLap == null) return;
				foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults)
				{
					int lane_index = l.Lane.Value;
					if (lane_index == oneLap.Lane.Value)
					{
						// Re read pulses lists
						int nLap = CurrentSelectedLap;
						AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView, "BeginingEdit, lane {0},lap {1}, contact{2} ", lane_index, nLap, colHeaderEnum.ToString());
						string currentValue = oneLap.ReReadPulsesListsDict(nLap, colHeaderEnum, l, AllInComboPulseList.Value);

						// Determine what is the selected value
						string foundToTest = string.Empty;
						// Picks the first combo entry containing the trimmed current value; with
						// no match the index is -1, which the ComboPulseIndex handler ignores.
						foundToTest = oneLap.ComboPulseList.FirstOrDefault(i => i.Contains(currentValue.Trim()));
						int foundindex = oneLap.ComboPulseList.IndexOf(foundToTest);

						ComboPulseList = oneLap.ComboPulseList;
						// m_CurrentOneLap is still null here, so the ComboPulseIndex handler does
						// not push this initial index into the row.
						ComboPulseIndex.Value = foundindex;
						ComboPulseList.NotifyPropertiesChanged();

						// The editor opens only when the row has at least one combo entry.
						if (oneLap.ComboPulseList.Count > 0)
						{
							m_CurrentOneLap = oneLap;
							ShowEditingCO.Value = true;
						}
						break;
					}
				}

			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// The int value of each member indexes ColumnsVisibility and the grid columns, and its
		/// name is the translation key for the column header.
		/// </summary>
		public enum LapsHeadersEnum
			{
				// Beware the order of the following enum items defines the order of the columns in the Laps grid (LapsTimingView.xaml).
				LapsTimingView_LaneWarning_TX,
				LapsTimingView_RankHeader_TX,
				LapsTimingView_LaneHeader_TX,
				LapsTimingView_ReactHeader_TX,
				LapsTimingView_OfficialHeader_TX,
				LapsTimingView_B1Header_TX,
				LapsTimingView_B2Header_TX,
				LapsTimingView_B3Header_TX,
				LapsTimingView_BackupHeader_TX,
				LapsTimingView_DeltaBackupHeader_TX,
				LapsTimingView_TeamNameHeader_TX,
				LapsTimingView_NameHeader_TX,
				LapsTimingView_NationHeader_TX,
				LapsTimingView_ClubHeader_TX,
			}


		private void InitRefreshList()
		{
			AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView, "Start RefreshList Timer. Period: {0}ms ", 511L);
			// Removing first keeps repeated starts from adding a second pending RefreshList; the
			// first run is scheduled with a delay of 100.
			DrcApp.Remove(RefreshList);
			DrcApp.Timer(RefreshList, 0, 0, null, 100, 0, DrcCmd.SHARED);
		}

		private void RefreshList(long dummy1, long dummy2, Object param1, Object param2)
		{
			// Each run re-arms itself with a delay of 487, so refreshing continues until
			// DrcApp.Remove is called from OnLeaveView or a tab change.
			Chrono x = new Chrono();
			x.Start();
			RefreshListIntern(dummy1, dummy2, param1, param2);
			x.End();
			DrcApp.Remove(RefreshList);
			DrcApp.Timer(RefreshList, 0, 0, null, 487, 0, DrcCmd.SHARED);
		}

		private void RefreshListIntern(long dummy1, long dummy2, Object param1, Object param2)
		{
			bool fChangedCount = false;
			// nPhase records how far the refresh got and is logged with any exception to locate
			// the failing step.
			int nPhase = 0;

			// if no heat selected, clear the grid and return
			if (CurrentlyViewedHeat.Value == null) {
				// With no heat viewed the shown rows are cleared once; later ticks find the list
				// empty and do nothing.
				if (ViewedLaps.Count > 0) {
					ViewedLaps.Clear();
					NotifyPropertyChanged("ViewedLaps");
					CollectionViewSource.GetDefaultView(ViewedLaps).Refresh();
				}
				return;
			}

			try
			{
				var e = CollectionViewSource.GetDefaultView(ViewedLaps) as IEditableCollectionView;

				// Refreshing is skipped while a cell is being edited, so a refresh does not
				// interrupt the user's edit.
				if (e != null && e.IsEditingItem)
				{ // this is made to avoid that when the grid is being edited, it auto refreshes which prevents from editing it.
					return;
				}

				// remove possible extra laps that are too much compared to those present in the MouseDoable
				if (ViewedLapsCache.Count > CurrentlyViewedHeat.Value.LaneResults.Count)
				{
					// A cache larger than the lane count is dropped and rebuilt: going from 8
					// lanes to 6 gives 6 new OneLap objects.
					ViewedLapsCache.Clear();
				}

				nPhase = 10;
				while (ViewedLapsCache.Count < CurrentlyViewedHeat.Value.LaneResults.Count)
				{
					ViewedLapsCache.Add(new OneLap(ViewedLaps));
					fChangedCount = true;
				}

				nPhase = 20;
				if (fChangedCount)
				{ // if the number of lanes has changed
					nPhase = 30;
					AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView,
						"RefreshList Changed Count: {0} ",
						CurrentlyViewedHeat.Value.LaneResults.Count);

					// Lane numbers and sort ids are assigned by position only when the count
					// changed, and the column headers are translated again.
					int i = 0;
					foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults)
					{ // for each line
						var oneLap = ViewedLapsCache[i];
						oneLap.Lane.Value = l.Lane.Value;
						oneLap.SortId.Value = l.SortId.Value;
						i++;
					}
					AssignHeaderNames();
				}

				nPhase = 40;
				// The labels are rebuilt before the selected lap is read, because in follow mode
				// this moves the selection to the last lap.
				UpdateMiniLapsList();
				int lapToRefresh = CurrentSelectedLap;

				// With no lap selected the rows are not refreshed.
				if (lapToRefresh < 0)
				{
					return;
				}

				int nRowsShown = 0; // count the rows that are displayed in the screen.
				VisibilityColumnsDataGridUI();

				RefreshCollumnVisibility();

				nPhase++;
				foreach (MvvmExtCstCompOneLane l in CurrentlyViewedHeat.Value.LaneResults.ToList()) 
				{
					int lane_index = l.Lane.Value;
					var resultlane = ViewedLapsCache.FirstOrDefault(s => s.Lane.Value.Equals(lane_index));
                    // Each lane's cached row is refreshed for the selected lap, and nRowsShown
                    // counts the rows that report themselves as shown.
                    resultlane.Refresh(lapToRefresh, l, ref nRowsShown);
					nPhase++;
				}

				#region Sort and refresh the display

				if (nRowsShown != 0)
				{
					// When collapsed past lap 0, a compact ranking string is built in SortId
					// order: lanes 4, 2 and 5, with lane 2 unranked, give " 4-2 5".
					if (!IsExpanded.Value && lapToRefresh > 0)
					{
						var viewedLaps = ViewedLapsCache.OrderBy(lane => lane.SortId.Value);
						string tmpRanking = "";

						foreach (OneLap lap in viewedLaps)
						{
							if ((lap.m_DRCOneLap.GetLaneParent().GetCompetitorStatus() == 0 && lap.ShowInList))
							{
								if (lap.Rank.Value == "") tmpRanking += "-";
								else tmpRanking += " ";

								tmpRanking += lap.Lane.Value.ToString();
							}
						}
						CurrentRankList.Value = tmpRanking;
					}
					else
					{
						CurrentRankList.Value = "";
					}

					nPhase = 60;
					AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView, "RefreshList SortId Refreshed:");

					// Rows are sorted by SortId; the sort is reset and reapplied only when at
					// least one row is shown.
					var sortListDes = new SortDescription("SortId.Value", ListSortDirection.Ascending);

					ICollectionView dataView = CollectionViewSource.GetDefaultView(ViewedLaps);
					if (dataView != null)
					{
						dataView.SortDescriptions.Clear();
						dataView.SortDescriptions.Insert(0, sortListDes);
						dataView.Refresh();
					}
				}

				#endregion

				foreach (OneLap oneLap in ViewedLapsCache)
				{
					// A row is added when it is shown or follow mode is off, and only once per
					// lane number.
					if (oneLap.ShowInList || (!FollowLaps))
					{
						if (ViewedLaps.FirstOrDefault(p => p.Lane.Value == oneLap.Lane.Value) == null)
						{
							ViewedLaps.Add(oneLap);
							if (oneLap.m_DRCOneLap.Lap.Value == 0)
							{
								// Rows at lap 0 get SortId -1 on their underlying lap so they sort
								// before the rest.
								oneLap.m_DRCOneLap.SortId.Value = -1;
							}
						}
					}
				}

				for (int i = 0; i < ViewedLaps.Count(); i++)
				{
					// In follow mode hidden rows are removed; stepping the index back rechecks the
					// row that moved into the freed slot.
					if (!ViewedLaps[i].ShowInList && FollowLaps)
					{
						ViewedLaps.RemoveAt(i);
						i--;
					}
				}

				nPhase = 70;

			}
			catch (Exception ex)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, nPhase, ex.Message, EventLogEntryType.Error);
			}
		}

		private void AssignHeaderNames()
		{
			var view = Misc.GetFromDictionnary("LapsTimingView") as LapsTimingView;

			if (view == null) return;

			for (int i = 0; i < view.LapsViewDataGrid.Columns.Count; i++) {
				// Column i gets the translation of the enum member with value i, falling back to
				// the member name itself.
				LapsHeadersEnum headerEnum = (LapsHeadersEnum)Enum.ToObject(typeof(LapsHeadersEnum), i);
				string translate = headerEnum.ToString();
				translate = TranslateProvider.GetTranslation(translate, translate);
				view.LapsViewDataGrid.Columns[i].Header = translate;
			}
		}

		private void RefreshCollumnVisibility()
		{
			var view = Misc.GetFromDictionnary("LapsTimingView") as LapsTimingView;

			if (view == null) return;

			bool bNeedRefresh = false;

			for (int i = 0; i < view.LapsViewDataGrid.Columns.Count; i++) {
				// Only columns whose visibility differs are written, and columns beyond the
				// collection's count are left alone.
				if (i < ColumnsVisibility.Count && view.LapsViewDataGrid.Columns[i].Visibility != ColumnsVisibility[i])
				{
					view.LapsViewDataGrid.Columns[i].Visibility = ColumnsVisibility[i];
					bNeedRefresh = true;
				}
			}

			if (bNeedRefresh)
			{
				// To rebind the collumns
				var willToBeRestored = view.LapsViewDataGrid.ItemsSource;
				// Detaching and reattaching ItemsSource rebinds the grid so the changed column
				// visibility takes effect.
				view.LapsViewDataGrid.ItemsSource = null;
				view.LapsViewDataGrid.ItemsSource = willToBeRestored;
			}
		}
	}
	#endregion
}
