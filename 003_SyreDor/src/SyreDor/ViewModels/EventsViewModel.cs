/*
 * Keeps a filtered, SeqID-ordered list of timing pulse rows for a view, taken from the current
 * heat's timing event or, failing that, the on-race one. Users filter by lane, lap distance, armed
 * state, side and contact type. FilterFunc rebuilds ExtractedRawCollection from the event's pulse
 * tree, while PULSE_RECEIVED appends single matching pulses as they arrive. Other DRC messages
 * registered through RegisterMyDrcMessages trigger refreshes, and leaving the view unregisters
 * them. GetMyTimingEvent runs before most steps and empties the table whenever the resolved timing
 * event changes, so a stale heat's rows are never mixed with a new one.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Translation = DradeZa.Quantum.Translation;

namespace SyreDor.ViewModels
{
	public class EventsViewModel : ViewModelBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Rows shown in the list; cleared and refilled by FilterFunc, appended to by
		/// OnPulseReceived and emptied when the timing event switches.
		/// </summary>
		private ObservableCollection<MvvmExtCstPoolEventsOnePulse> m_ExtractedRawCollection = new ObservableCollection<MvvmExtCstPoolEventsOnePulse>();

		private ObservableCollection<string> m_Lanes;

		private ObservableCollection<string> m_ArmedCases;

		private ObservableCollection<string> m_EventLaps;

		private ObservableCollection<string> m_Sides;

		private ObservableCollection<string> m_ContactTypes;

		/// <summary>
		/// Timing event returned by the previous GetMyTimingEvent call; comparing against it is how
		/// a heat switch is detected and the old event released.
		/// </summary>
		private TimingEvents m_TmpTimingEvent;

		/// <summary>
		/// Non-null exactly while the message handlers are registered; RegisterMyDrcMessages uses
		/// that as its registration flag.
		/// </summary>
		private AQDrcMessageList m_MyDrcMessageList;

		public CustomDataWrapper<int> SelectedIndex
		{
			get;
			private set;
		}

		public CustomDataWrapper<MvvmExtCstPoolEventsOnePulse> SelectedItem
		{
			get;
			private set;
		}

		public CustomDataWrapper<HASide> SelectedSideFilter
		{
			get;
			set;
		}

		public CustomDataWrapper<Contact> SelectedContactTypeFilter
		{
			get;
			set;
		}

		public CustomDataWrapper<ArmStatus> ArmedFilter
		{
			get;
			set;
		}

		public CustomDataWrapper<string> SelectedLaneFilter
		{
			get;
			set;
		}

		public CustomDataWrapper<string> SelectedLapFilter
		{
			get;
			set;
		}

		public EventsViewModel()
		{
			// Skips message registration, dictionary lookups and pool configuration reads while a
			// designer instantiates the view model.
			if (!DesignModeHelper.IsInDesignModeStatic)
			{
				ExtendedConstructor();
			}
		}

		private void ExtendedConstructor()
		{
			SelectedIndex = new CustomDataWrapper<int>();
			SelectedItem = new CustomDataWrapper<MvvmExtCstPoolEventsOnePulse>();
			SeqIDHeader = new CustomDataWrapper<string>();
			LaneHeader = new CustomDataWrapper<string>();
			ContactHeader = new CustomDataWrapper<string>();
			SideHeader = new CustomDataWrapper<string>();
			TimeHeader = new CustomDataWrapper<string>();
			LapHeader = new CustomDataWrapper<string>();
			ArmedHeader = new CustomDataWrapper<string>();
			IsOfficialHeader = new CustomDataWrapper<string>();
			DistanceHeader = new CustomDataWrapper<string>();
			SelectedLapFilter = new CustomDataWrapper<string>();
			EventLaps = new ObservableCollection<string>();
			SelectedSideFilter = new CustomDataWrapper<HASide>();
			SelectedContactTypeFilter = new CustomDataWrapper<Contact>();
			ArmedFilter = new CustomDataWrapper<ArmStatus>();
			SelectedLaneFilter = new CustomDataWrapper<string>();
			SelectedLapFilter = new CustomDataWrapper<string>();
			// "*" in the lane and lap filters, Invalid for armed and contact, and None for side
			// all mean "no filtering" in FilterFunc and OnPulseReceived.
			SelectedLaneFilter.Value = "*";
			SelectedLapFilter.Value = "*";
			ArmedFilter.Value = ArmStatus.Invalid;
			SelectedSideFilter.Value = HASide.None;
			SelectedContactTypeFilter.Value = Contact.Invalid;
			ButtonCommand = new StCommand();
			ButtonCommand.CanExecuteDelegate = ((object c) => true);
			ButtonCommand.ExecuteDelegate = OnButton;
			ButtonCommand.CanExecuteDelegate = CanOnButton;
			MouseDoubleClick = new StCommand();
			MouseDoubleClick.ExecuteDelegate = OnMouseDoubleClick;
			// After a lane change the list is rebuilt and the selection jumps to the last row, so
			// the newest pulse for that lane is shown.
			SelectedLaneFilter.PropertyChanged += delegate(object s, PropertyChangedEventArgs a)
			{
				FilterFunc();
				SelectedIndex.Value = ExtractedRawCollection.Count - 1;
			};
			AQKeyboard.AddMyAccellerators(this);
			RegisterMyDrcMessages(fRegister: true);
			SelectedLapFilter.PropertyChanged += delegate(object s, PropertyChangedEventArgs a)
			{
				OnSelectedLapChanged(a);
			};
			InitializesHeaders();
			InitializeFilterLists();
			// Publishes this instance under a key so other components can fetch it by name, as
			// this class does with LapsTimingViewModel and EventsView.
			Misc.AddToDictionnary("EventsViewModel", this);
		}

		public void RegisterMyDrcMessages(bool fRegister)
		{
			// Repeated register or unregister calls return early, so handlers are never added
			// twice or removed from a list that is gone.
			if ((fRegister && m_MyDrcMessageList != null) || (!fRegister && m_MyDrcMessageList == null))
			{
				return;
			}
			if (m_MyDrcMessageList == null)
			{
				m_MyDrcMessageList = new AQDrcMessageList();
			}
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.LAPS_TIMING_VIEW_MODE.ToString(), OnLapsTimingViewMode);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.PULSE_RECEIVED.ToString(), OnPulseReceived);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_STATUS_CHANGED.ToString(), OnRaceStatusChanged);
			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.REFRESH_PULSE_LIST.ToString(), OnPulseListNeedsRefresh);
			// Dropping the list after unregistering lets a later register call start from a fresh
			// one.
			if (!fRegister)
			{
				m_MyDrcMessageList = null;
			}
		}

		public TimingEvents GetMyTimingEvent()
		{
			// A heat being viewed in the laps timing screen takes precedence; the on-race timing
			// event is the fallback when none is viewed.
			LapsTimingViewModel lapsTimingViewModel = Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;
			TimingEvents timingEvents = null;
			if (lapsTimingViewModel != null && lapsTimingViewModel.CurrentlyViewedHeat.Value != null)
			{
				timingEvents = lapsTimingViewModel.CurrentlyViewedHeat.Value.MyTimingEvent;
			}
			if (timingEvents == null)
			{
				timingEvents = TimingEventsManager.Instance.OnRaceTimingEvents;
			}
			// On first use m_TmpTimingEvent is null, so the table is cleared and nothing is
			// released; on a later switch the old event's heat is released before the field is
			// overwritten.
			if (timingEvents != m_TmpTimingEvent)
			{
				ExtractedRawCollection.Clear();
				ReleaseMyTimingEvent();
			}
			m_TmpTimingEvent = timingEvents;
			return timingEvents;
		}

		private void ReleaseMyTimingEvent()
		{
			if (m_TmpTimingEvent != null)
			{
				TimingEventsManager.Instance.TimingEventRelease(m_TmpTimingEvent.m_CurrentHeat);
			}
		}

		public ObservableCollection<string> Sides => m_Sides;

		public ObservableCollection<string> ContactTypes => m_ContactTypes;

		public ObservableCollection<string> ArmedCases => m_ArmedCases;

		public ObservableCollection<string> EventLaps
		{
			get
			{
				return m_EventLaps;
			}
			set
			{
				m_EventLaps = value;
				NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "EventLaps");
			}
		}

		public ObservableCollection<string> Lanes => m_Lanes;

		public ObservableCollection<MvvmExtCstPoolEventsOnePulse> ExtractedRawCollection
		{
			get
			{
				return m_ExtractedRawCollection;
			}
			set
			{
				m_ExtractedRawCollection = value;
			}
		}

		/// <summary>
		/// Index matches the ArmedCases list order: 0 "*", 1 "yes", 2 "no"; any other value clears
		/// the armed filter.
		/// </summary>
		public int ArmedFilterIndex
		{
			get
			{
				if (ArmedFilter.Value == ArmStatus.Armed)
				{
					return 1;
				}
				if (ArmedFilter.Value == ArmStatus.NotArmed)
				{
					return 2;
				}
				return 0;
			}
			set
			{
				switch (value)
				{
				case 1:
					ArmedFilter.Value = ArmStatus.Armed;
					break;
				case 2:
					ArmedFilter.Value = ArmStatus.NotArmed;
					break;
				default:
					ArmedFilter.Value = ArmStatus.Invalid;
					break;
				}
				FilterFunc();
				NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "ArmedFilter");
			}
		}

		/// <summary>
		/// Index matches the Sides list order: 0 "*", 1 "&lt;--" (Left), 2 "--&gt;" (Right); any
		/// other value clears the side filter.
		/// </summary>
		public int SelectedSideIndex
		{
			get
			{
				if (SelectedSideFilter.Value == HASide.Left)
				{
					return 1;
				}
				if (SelectedSideFilter.Value == HASide.Right)
				{
					return 2;
				}
				return 0;
			}
			set
			{
				switch (value)
				{
				case 1:
					SelectedSideFilter.Value = HASide.Left;
					break;
				case 2:
					SelectedSideFilter.Value = HASide.Right;
					break;
				default:
					SelectedSideFilter.Value = HASide.None;
					break;
				}
				FilterFunc();
				NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "SelectedSideIndex");
			}
		}

		/// <summary>
		/// This index mapping is fixed in code and does not depend on the enum order used to build
		/// the ContactTypes list; 0 or any unlisted index clears the contact filter.
		/// </summary>
		public int SelectedContactTypeIndex
		{
			get
			{
				switch (SelectedContactTypeFilter.Value)
				{
				case Contact.TouchPad:
					return 1;
				case Contact.Platform:
					return 2;
				case Contact.B1:
					return 3;
				case Contact.B2:
					return 4;
				case Contact.B3:
					return 5;
				case Contact.Start:
					return 6;
				case Contact.Backup:
					return 7;
				default:
					return 0;
				}
			}
			set
			{
				Contact contact;
				switch (value)
				{
				case 1:
					contact = Contact.TouchPad;
					break;
				case 2:
					contact = Contact.Platform;
					break;
				case 3:
					contact = Contact.B1;
					break;
				case 4:
					contact = Contact.B2;
					break;
				case 5:
					contact = Contact.B3;
					break;
				case 6:
					contact = Contact.Start;
					// Selecting Start also resets the lane, lap and side filters, and these resets
					// can refilter while the old contact filter is still set; the FilterFunc at
					// the end then applies Start.
					SelectedLaneFilter.Value = "*";
					SelectedLapFilter.Value = "*";
					SelectedSideIndex = 0;
					break;
				case 7:
					contact = Contact.Backup;
					break;
				default:
					contact = Contact.Invalid;
					break;
				}
				SelectedContactTypeFilter.Value = contact;
				FilterFunc();
			}
		}

		public CustomDataWrapper<string> SeqIDHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> LaneHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> ContactHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> SideHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> TimeHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> LapHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> ArmedHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> IsOfficialHeader
		{
			get;
			set;
		}

		public CustomDataWrapper<string> DistanceHeader
		{
			get;
			set;
		}

		private void OnPulseListNeedsRefresh(long cmd, long param, object data, object sender)
		{
			OnButton("RefreshTable");
		}

		private void OnRaceStatusChanged(long rs, long rank, object currentSeqId, object sender)
		{
			// Only the move to WaitingForStart rebuilds the lists and table; other race states are
			// ignored here.
			switch ((RacesStatus)rs)
			{
			case RacesStatus.WaitingForStart:
				OnButton("RefreshTable");
				break;
			}
		}

		private void OnPulseReceived(long seqid, long prm2, object param1, object param2)
		{
			TimingEvents myTimingEvent = GetMyTimingEvent();
			// The sequence id arrives as a long and is narrowed to uint for the lookup; unknown
			// ids yield null and the message is ignored.
			MvvmExtCstPoolEventsOnePulse mvvmExtCstPoolEventsOnePulse = myTimingEvent.GetPulse((uint)seqid);
			if (mvvmExtCstPoolEventsOnePulse != null)
			{
				// Same predicate as FilterFunc, applied to one pulse; e.g. lane filter "3" and
				// Armed keeps only armed pulses on lane 3, while "*" or Invalid lets everything
				// pass for that criterion.
				if ((SelectedLaneFilter.Value.Contains("*") || mvvmExtCstPoolEventsOnePulse.Lane.Value == int.Parse(SelectedLaneFilter.Value)) && (SelectedLapFilter.Value.Contains("*") || mvvmExtCstPoolEventsOnePulse.Distance.Value == SelectedLapFilter.Value) && (ArmedFilter.Value == ArmStatus.Invalid || (mvvmExtCstPoolEventsOnePulse.Armed.Value && ArmedFilter.Value == ArmStatus.Armed) || (!mvvmExtCstPoolEventsOnePulse.Armed.Value && ArmedFilter.Value == ArmStatus.NotArmed)) && (SelectedSideFilter.Value == HASide.None || mvvmExtCstPoolEventsOnePulse.HaSide.Value == SelectedSideFilter.Value) && (SelectedContactTypeFilter.Value == Contact.Invalid || mvvmExtCstPoolEventsOnePulse.ContactType.Value == SelectedContactTypeFilter.Value))
				{
					ExtractedRawCollection.Add(mvvmExtCstPoolEventsOnePulse);
					NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "ExtractedRawCollection");
					// The selection follows the newest row unless it already sits at or beyond the
					// end.
					if (SelectedIndex.Value < ExtractedRawCollection.Count - 1)
					{
						SelectedIndex.Value = ExtractedRawCollection.Count - 1;
					}
				}
				// Without a current heat, the shown rows can outnumber the pulse tree, for example
				// after the tree was cleared; in that case the table is rebuilt from the tree.
				if (myTimingEvent.m_CurrentHeat == null && ExtractedRawCollection.Count > myTimingEvent.MyPoolEventMvvmTree.Count)
				{
					FilterFunc();
				}
			}
		}

		private void OnLapsTimingViewMode(long cmdID, long dummy2, object param1, object param2)
		{
			LTVM lTVM = (LTVM)cmdID;
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
			// Both OFFLINE and ONLINE empty the table first; every mode then falls through to a
			// full refresh.
			switch (lTVM)
			{
			case LTVM.OFFLINE:
				ExtractedRawCollection.Clear();
				NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "ExtractedRawCollection");
				break;
			case LTVM.ONLINE:
				ExtractedRawCollection.Clear();
				NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "ExtractedRawCollection");
				break;
			}
			OnButton("RefreshTable");
		}

		private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
		{
			// Called on the home-screen message so that a view that is no longer shown stops
			// receiving pulses and key accelerators.
			RegisterMyDrcMessages(fRegister: false);
			AQKeyboard.RemoveMyAccellerators(this, true);
		}

		private void OnSelectedLapChanged(PropertyChangedEventArgs a)
		{
			// Only changes to the wrapper's Value react; other property notifications are ignored.
			if (!(a.PropertyName != "Value"))
			{
				if (SelectedLapFilter.Value != null)
				{
					SelectedLapFilter.Value = SelectedLapFilter.Value;
				}
				if (SelectedLapFilter.Value != "*")
				{
					int result;
					// A numeric lap filter is treated as a distance; the lap info for that
					// distance sets the side filter, e.g. distance 50 with a Left lap info gives
					// SelectedSideIndex 1.
					if (GetMyTimingEvent().m_CurrentHeat != null && int.TryParse(SelectedLapFilter.Value, out result))
					{
						OneLapInfo lapInfoFromDistance = GetMyTimingEvent().m_CurrentHeat.LapsInfo.GetLapInfoFromDistance(result);
						if (lapInfoFromDistance != null)
						{
							int selectedSideIndex = SelectedSideIndex;
							switch (lapInfoFromDistance.Side)
							{
							case HASide.Left:
								SelectedSideIndex = 1;
								break;
							case HASide.Right:
								SelectedSideIndex = 2;
								break;
							default:
								SelectedSideIndex = 0;
								break;
							}
							// The side index setter already refilters; this extra pass covers the
							// case where the side stays the same.
							if (selectedSideIndex == SelectedSideIndex)
							{
								FilterFunc();
							}
						}
					}
				}
				else
				{
					// Choosing "*" for the lap only needs a plain refilter, since the side filter
					// is left as it is.
					FilterFunc();
				}
			}
		}

		private void InitializesHeaders()
		{
			SeqIDHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_SeqIdHeader_TX", "SeqID");
			LaneHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_LaneHeader_TX", "Lane");
			ContactHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_ContactHeader_TX", "Contact");
			SideHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_SideHeader_TX", "Side");
			TimeHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_TimeHeader_TX", "Time");
			LapHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_LapHeader_TX", "Lap");
			ArmedHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_ArmedHeader_TX", "Armed");
			IsOfficialHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_IsOfficialHeader_TX", "Off.");
			DistanceHeader.Value = Translation.TranslateProvider.GetTranslation("EventsView_Distance_TX", "Distance");
		}

		private void InitializeFilterLists()
		{
			GlobalsContext currentMeetGlobalsCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
			m_Lanes = new ObservableCollection<string>();
			m_Lanes.Add("*");
			// Lane entries are "*" followed by the configured lane IDs for indexes 0 to NbLanes-1,
			// so a non-"*" lane filter must parse as a number in FilterFunc.
			for (int i = 0; i < currentMeetGlobalsCtx.PoolConfig.NbLanes.Value; i++)
			{
				m_Lanes.Add(currentMeetGlobalsCtx.PoolConfig.Lanes[(ulong)i].m_LaneID.ToString());
			}
			NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "Lanes");
			m_ArmedCases = new ObservableCollection<string>();
			m_ArmedCases.Add("*");
			m_ArmedCases.Add("yes");
			m_ArmedCases.Add("no");
			m_Sides = new ObservableCollection<string>();
			m_Sides.Add("*");
			m_Sides.Add("<--");
			m_Sides.Add("-->");
			// EventLaps is emptied and refilled rather than replaced, so bindings to the existing
			// collection keep working.
			EventLaps.Clear();
			EventLaps.Add("*");
			if (GetMyTimingEvent().m_CurrentHeat != null)
			{
				foreach (OneLapInfo lap in GetMyTimingEvent().m_CurrentHeat.LapsInfo.LapList)
				{
					EventLaps.Add(lap.Distance.ToString());
				}
			}
			// Resetting the lap filter to "*" can run OnSelectedLapChanged and so trigger a
			// refilter during initialization.
			SelectedLapFilter.Value = "*";
			m_ContactTypes = new ObservableCollection<string>();
			m_ContactTypes.Add("*");
			// Contact entries are "*" followed by every Contact enum name in declaration order.
			foreach (Contact value in Enum.GetValues(typeof(Contact)))
			{
				m_ContactTypes.Add(value.ToString());
			}
		}

		public void FilterFunc()
		{
			// Without a pulse tree there is nothing to filter, and the current rows are left
			// untouched.
			if (GetMyTimingEvent().MyPoolEventMvvmTree == null)
			{
				return;
			}
			// Criteria are combined with AND; a "*" lane or lap, Invalid armed or contact, and
			// None side skip that criterion. Lap filtering compares the pulse's distance text
			// directly with the filter string.
			IOrderedEnumerable<MvvmExtCstPoolEventsOnePulse> orderedEnumerable = from rawPulse in from rawPulse in GetMyTimingEvent().MyPoolEventMvvmTree
					where (SelectedLaneFilter.Value.Contains("*") || rawPulse.Lane.Value == short.Parse(SelectedLaneFilter.Value)) && (SelectedLapFilter.Value.Contains("*") || rawPulse.Distance.Value == SelectedLapFilter.Value) && (ArmedFilter.Value == ArmStatus.Invalid || (rawPulse.Armed.Value && ArmedFilter.Value == ArmStatus.Armed) || (!rawPulse.Armed.Value && ArmedFilter.Value == ArmStatus.NotArmed)) && (SelectedSideFilter.Value == HASide.None || rawPulse.HaSide.Value == SelectedSideFilter.Value) && (SelectedContactTypeFilter.Value == Contact.Invalid || rawPulse.ContactType.Value == SelectedContactTypeFilter.Value)
					select rawPulse
				orderby rawPulse.SeqID.Value
				select rawPulse;
			ExtractedRawCollection.Clear();
			foreach (MvvmExtCstPoolEventsOnePulse item in orderedEnumerable)
			{
				ulong seqId = item.SeqID.Value;
				// Rows are taken from the tree by sequence id, so the list shows the tree's
				// entries in ascending SeqID order.
				ExtractedRawCollection.Add(GetMyTimingEvent().MyPoolEventMvvmTree[seqId]);
			}
			NotifyPropertyChangedExtensions.NotifyPropertyChanged(this, "ExtractedRawCollection");
		}

		/// <summary>
		/// Empties both the view and the timing event's pulse tree; OnButton only calls this when
		/// the dummy timing event is active.
		/// </summary>
		private void ResetTable()
		{
			ExtractedRawCollection.Clear();
			if (GetMyTimingEvent().MyPoolEventMvvmTree != null)
			{
				GetMyTimingEvent().MyPoolEventMvvmTree.Clear();
			}
		}

		public StCommand ButtonCommand
		{
			get;
			private set;
		}

		public StCommand MouseDoubleClick
		{
			get;
			private set;
		}

		private bool CanOnButton(object o)
		{
			string text = o as string;
			// ResetTable is enabled only on the dummy timing event and Properties only on a real
			// one; any other parameter, including null, is always enabled.
			if (text == "ResetTable" && GetMyTimingEvent() == TimingEventsManager.Instance.DummyTimingEvents)
			{
				return true;
			}
			if (text == "Properties" && GetMyTimingEvent() != TimingEventsManager.Instance.DummyTimingEvents)
			{
				return true;
			}
			if (text != "ResetTable" && text != "Properties")
			{
				return true;
			}
			return false;
		}

		private void OnButton(object o)
		{
			string text = o as string;
			try
			{
				switch (text)
				{
				// The dummy check is repeated here, so a reset never clears a real event's pulse
				// tree even when called without CanOnButton.
				case "ResetTable":
					if (GetMyTimingEvent() == TimingEventsManager.Instance.DummyTimingEvents)
					{
						ResetTable();
					}
					break;
				case "RefreshTable":
					// The filter lists are rebuilt first so the new heat's laps and lanes exist
					// before the table is refiltered.
					InitializeFilterLists();
					FilterFunc();
					break;
				case "Properties":
				{
					PulseModifyView pulseModifyView = new PulseModifyView();
					PulseModifyViewModel pulseModifyViewModel = pulseModifyView.DataContext as PulseModifyViewModel;
					EventsView eventsView = Misc.GetFromDictionnary("EventsView") as EventsView;
					if (eventsView != null)
					{
						pulseModifyView.Owner = Window.GetWindow(eventsView);
						// The edit popup gets the current heat and every pulse selected in the
						// view's list; if no EventsView is registered, the popup is still created
						// but with no pulses and no owner.
						pulseModifyViewModel.CurrentHeat = GetMyTimingEvent().m_CurrentHeat;
						foreach (object selectedItem in eventsView.Lv.SelectedItems)
						{
							DradeZa.Drc.Data.QuantumAQ.MvvmExtCstPoolEventsOnePulse mvvmExtCstPoolEventsOnePulse = selectedItem as DradeZa.Drc.Data.QuantumAQ.MvvmExtCstPoolEventsOnePulse;
							pulseModifyViewModel.AddOnePulse(mvvmExtCstPoolEventsOnePulse);
						}
					}
					AQPopupsAccess.Instance.CreateMyPopup(pulseModifyView, eventsView, "", true);
					break;
				}
				}
			}
			catch (Exception e)
			{
				// Any failure while handling a button is logged as an error and not passed on to
				// the command caller.
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
			}
		}

		private void OnMouseDoubleClick(object o)
		{
			try
			{
				// A double click opens the same pulse edit popup as the Properties button.
				OnButton("Properties");
			}
			catch (Exception e)
			{
				Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
			}
		}
	}
}
