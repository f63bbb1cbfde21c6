/*
 * Drives the pool test screen: it turns contact pulses from the pool harnesses into a per-lane,
 * per-side tally and a short-lived display of the last contact. The tab-change and home-event
 * messages stay registered for the life of the object, while pulse and harness-status messages are
 * registered only while the pool test tab is selected. Each pulse is first counted by
 * UpdatePulseCount, then filtered in TreatImpulse by hold state, input, lane, contact type and
 * side, shown, posted as IO data, and followed by the clear timer. Starts are armed by a 2 s timer
 * task when the tab is entered and after each start pulse, and disarmed when the tab is left.
 * Reset rebuilds the lane rows and cycles the harness enables, while hold time and sound are read
 * from and saved to the current meet parameters.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ExtensionMethod;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using UI = DradeZa.Quantum.UILib.Helpers;


namespace SyreDor.ViewModels
{
    public class PoolTestViewModel : ViewModelBase, INotifyPropertyChanged
    {
        public static bool m_EventTabShown;
        /// <summary>
        /// Bound by the view; it is created near the end of construction with OnButtons as its
        /// delegate.
        /// </summary>
        public StCommand ButtonsCommand { get; private set; }
        /// <summary>
        /// Set on the first keep-alive tick that reports the timer alive and cleared when one
        /// reports it not alive, so the IO setup in NewTimer_OnKeepAliveUI runs once per alive
        /// period rather than on every tick.
        /// </summary>
        private bool m_IsTimerInitialized;
        /// <summary>
        /// Backing list for the side combo, filled once by UpdateSideSelectionList in the order
        /// Left, Right, Both.
        /// </summary>
        private ObservableCollection<string> m_SideSelectionList = new ObservableCollection<string>();
        /// <summary>
        /// Lane combo entries: one two-digit lane id per configured lane followed by a final All
        /// entry; LaneSelected indexes into it.
        /// </summary>
        private ObservableCollection<string> m_LaneSelectionList = new ObservableCollection<string>();
        /// <summary>
        /// Created on first use by RegisterMyDrcMessages and holds both registration groups.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;
        /// <summary>
        /// True while a shown pulse is held for HoldOffTime; StartClearTimer sets it and
        /// ClearCurrentContact clears it. While it is set, TreatImpulse still counts pulses but
        /// leaves the display unchanged.
        /// </summary>
        private bool HoldingDisplay { get; set; }

        public PoolTestViewModel()
        {
            // In the designer none of the wrappers, lists or message registrations are created, so
            // the bound properties stay null there.
            if (UI.DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();

        }

        /// <summary>
        /// Order matters: every list and wrapper is created before UpdateSideSelectionList,
        /// UpdateLaneSelectionList and OnButtons write into them, and only the constructor-lifetime
        /// messages are registered here; pulse and harness messages wait until the pool test tab is
        /// selected.
        /// </summary>
        private void ExtendedConstructor()
        {
            // Lists
            LeftContactList = new ObservableCollection<OneSideContacts>();
            RightContactList = new ObservableCollection<OneSideContacts>();

            CurrentSide = new CustomDataWrapper<HASide>();
            CurrentDayTime = new CustomDataWrapper<string>();

            IsLeftSideExpanded = new CustomDataWrapper<bool>();
            IsRightSideExpanded = new CustomDataWrapper<bool>();

            CurrentTypeOfContact = new CustomDataWrapper<Contact>();
            CurrentContact = new CustomDataWrapper<string>();

            CurrentSide = new CustomDataWrapper<HASide>();
            SideSelected = new CustomDataWrapper<int>();
            LaneSelected = new CustomDataWrapper<int>();

            // All ten contact-type filters start checked, so ShouldWeShowThis lets every type
            // through until the user unchecks one.
            TestTP_Left = new CustomDataWrapper<bool>(true, true);
            TestPF_Left = new CustomDataWrapper<bool>(true, true);
            TestB1_Left = new CustomDataWrapper<bool>(true, true);
            TestB2_Left = new CustomDataWrapper<bool>(true, true);
            TestB3_Left = new CustomDataWrapper<bool>(true, true);

            TestTP_Right = new CustomDataWrapper<bool>(true, true);
            TestPF_Right = new CustomDataWrapper<bool>(true, true);
            TestB1_Right = new CustomDataWrapper<bool>(true, true);
            TestB2_Right = new CustomDataWrapper<bool>(true, true);
            TestB3_Right = new CustomDataWrapper<bool>(true, true);

            UpdateSideSelectionList();
            UpdateLaneSelectionList();
            // SideSelected holds a Side value cast to int; TreatImpulse and UpdatePulseCount
            // compare it against Side.Left, Side.Right and Side.Both.
            SideSelected.Value = (int)Side.Both;
            // With NbLanes lanes the All entry sits at index NbLanes, the same index
            // UpdateLaneSelectionList already chose; for example, 8 lanes give indexes 0 to 7 for
            // lanes and 8 for All.
            LaneSelected.Value = MyPoolConfig.NbLanes.Value;
            // Init empties the display and rebuilds both contact lists with one row per lane
            // before the column flags are applied to those rows.
            OnButtons("Init");
            UpdateExpandersConfiguration();
            UpdateColumnsDisplay();

            //Init Data from harness
            HarnessStatusManager.Instance.GetStatus(HASide.Left, 0);

            // Xaml commands
            ButtonsCommand = new StCommand();
            // XAML buttons pass their command parameter as a string; OnButtons acts only on Init
            // and Reset.
            ButtonsCommand.ExecuteDelegate = OnButtons;

            RegisterMyDrcMessages(true, AQRegisterMsgMode.InConstructorDestructor);
            Misc.AddToDictionnary("PoolTestViewModel", this);
            // Hooks the keep-alive so the IO setup is repeated each time the timer comes alive
            // again.
            StTimerShell.NewTimer.OnKeepAliveUI += NewTimer_OnKeepAliveUI;
        }

        /// <summary>
        /// Two registration groups exist. InConstructorDestructor covers tab-change and home events
        /// for the life of the view model, and any other mode covers pulse and harness-status
        /// messages, which are only wanted while the pool test tab is showing. fRegister true
        /// subscribes and false unsubscribes, with the same handlers in both cases.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister, AQRegisterMsgMode rm)
        {
            if (m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }
            if (rm == AQRegisterMsgMode.InConstructorDestructor)
            {
                m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);
                m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

            }
            else
            {
                m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.PULSE_RECEIVED.ToString(), OnPulseReceived);
                m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(), OnQuantumHarnessStatusUpdated);

            }
        }

        private void NewTimer_OnKeepAliveUI(object Sender, DradeZa.Quantum.Core.TfKeepAliveEventArgs KeepAliveInfo)
        {

            // Runs the one-time IO setup on the transition to alive: initialise IO, enable the
            // contacts the pool configuration calls for, and set direct pulse printing off.
            if (KeepAliveInfo.IsAlive && !m_IsTimerInitialized)
            {
                m_IsTimerInitialized = true;
                TimerActionAccess.Instance.InitIOFirstTime();
                TimerActionAccess.Instance.EnableAllContactAccordingToPoolConfig(MyPoolConfig);
                DirectPrintPulse.Instance.PrintPulseMode = DirectPrintPulse.PrintMode.Off;
            }
            else if (!KeepAliveInfo.IsAlive)
            {
                m_IsTimerInitialized = false;
            }
        }

        /// <summary>
        /// This is the list of contat inputs of the left side expender.
        /// There is one entry per lane for the 5 possible buttons: TP, PL, B1, B2, B3.
        /// </summary>
        public ObservableCollection<OneSideContacts> LeftContactList { get; private set; }
        /// <summary>
        /// Row i holds the lane that GetLaneNbFromPosition returns for position i on this side, and
        /// TreatImpulse and UpdatePulseCount index these rows with GetVisualPositionFromLaneNb.
        /// </summary>
        public ObservableCollection<OneSideContacts> RightContactList { get; private set; }
        /// <summary>
        /// Set by UpdateExpandersConfiguration: a side is expanded when either harness is
        /// configured on that side.
        /// </summary>
        public CustomDataWrapper<bool> IsRightSideExpanded { get; private set; }
        public CustomDataWrapper<bool> IsLeftSideExpanded { get; private set; }
        /// <summary>
        /// Type of the last shown contact; TreatImpulse sets it only for the five counted types,
        /// and ClearCurrentContact resets it to Invalid.
        /// </summary>
        public CustomDataWrapper<Contact> CurrentTypeOfContact { get; private set; }
        /// <summary>
        /// Name of the contact of the last pulse received
        /// </summary>
        public CustomDataWrapper<string> CurrentContact { get; private set; }

        /// <summary>
        /// Time of the last shown pulse; ClearCurrentContact empties it.
        /// </summary>
        public CustomDataWrapper<string> CurrentDayTime { get; private set; }
        /// <summary>
        /// Side of the last shown pulse, set to None after clearing.
        /// </summary>
        public CustomDataWrapper<HASide> CurrentSide { get; private set; }

        public CustomDataWrapper<int> SideSelected { get; private set; }

        /// <summary>
        /// An index into LaneSelectionList, not a lane number; the last index means All.
        /// </summary>
        public CustomDataWrapper<int> LaneSelected { get; private set; }

        /// <summary>
        /// Left-side contact-type filters, read by ShouldWeShowThis.
        /// </summary>
        public CustomDataWrapper<bool> TestTP_Left { get; set; }
        public CustomDataWrapper<bool> TestPF_Left { get; set; }
        public CustomDataWrapper<bool> TestB1_Left { get; set; }
        public CustomDataWrapper<bool> TestB2_Left { get; set; }
        public CustomDataWrapper<bool> TestB3_Left { get; set; }

        /// <summary>
        /// Right-side contact-type filters; ShouldWeShowThis uses them for any pulse whose side
        /// isn't Left.
        /// </summary>
        public CustomDataWrapper<bool> TestTP_Right { get; set; }
        public CustomDataWrapper<bool> TestPF_Right { get; set; }
        public CustomDataWrapper<bool> TestB1_Right { get; set; }
        public CustomDataWrapper<bool> TestB2_Right { get; set; }
        public CustomDataWrapper<bool> TestB3_Right { get; set; }

        /// <summary>
        /// This lis will allow the user to choose between left or right side. On none side will be usefull for manual stop but not for test.
        /// </summary>
        public ObservableCollection<string> SideSelectionList
        {
            get { return m_SideSelectionList; }
            set
            {
                m_SideSelectionList = value;
                this.NotifyPropertyChanged("SideSelectionList");
            }
        }

        public ObservableCollection<string> LaneSelectionList
        {
            get { return m_LaneSelectionList; }
            set
            {
                m_LaneSelectionList = value;
                this.NotifyPropertyChanged("LaneSelectionList");
            }
        }

        /// <summary>
        /// Seconds a shown pulse is held before the clear timer wipes it, stored as text in the
        /// meet parameter TestPool_HoldTime_EF and saved on every set.
        /// </summary>
        public double HoldOffTime
        {
            get
            {
                const double c_DefaultValue = 1.5;
                double holdOffTime = c_DefaultValue;
                // The text is parsed with the current culture, the same one the setter's ToString
                // uses. If it doesn't parse, TryParse sets holdOffTime to 0, which StartClearTimer
                // treats as no hold.
                double.TryParse(DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter("TestPool_HoldTime_EF",
                                                                     c_DefaultValue.ToString()), out holdOffTime);
                return holdOffTime;
            }
            set
            {
                DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter("TestPool_HoldTime_EF", value.ToString());
                DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params["TestPool_HoldTime_EF"].Save();
            }
        }

        /// <summary>
        /// Decides whether TreatImpulse plays the lane sound for a shown pulse; saved as the bool's
        /// text under TestPoolWithSound.
        /// </summary>
        public bool WithSound
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetParameter("TestPoolWithSound", false);
            }
            set
            {
                DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.SetParameter("TestPoolWithSound", value.ToString());
                DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params["TestPoolWithSound"].Save();
            }
        }
        /// <summary>
        /// Read from the current meet context on every access, so each method uses the
        /// configuration current at the time of the call.
        /// </summary>
        public MvvmExtCstPoolConfig MyPoolConfig => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;

        /// <summary>
        /// This callback have to be reused...
        /// </summary>
        /// <param name="o"></param>
        private void OnButtons(object o)
        {
            var cmd = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, cmd);
            switch (cmd)
            {
                case "Init":
                    {
                        // Called with cmd 0, so it clears the display without posting the clear
                        // event that the timer path sends.
                        ClearCurrentContact(0, 0, null, null);

                        ClearContactLists();
                        UpdateColumnsDisplay();

                        break;
                    }
                case "Reset":
                    {

                        ClearCurrentContact(0, 0, null, null);  //reset what's displayed
                        ClearContactLists();
                        UpdateColumnsDisplay();

                        // Reset also switches both harnesses off at once and queues EnableHarness
                        // to switch them back on, according to the configuration, 1000 ms later;
                        // Remove is called for that task before Timer.
                        TimerActionAccess.Instance.EnableHarness(false, false);

                        DrcApp.Remove(new StNetTask(EnableHarness));
                        DrcApp.Timer(new StNetTask(EnableHarness), 0, 0, 0, 1000, 0, DrcCmd.NoQueued);


                        break;
                    }
            }

        }

        /// <summary>
        /// Used both as a timer callback and as a direct reset of the last-contact display.
        /// StartClearTimer schedules it with cmd 1 and the Init/Reset commands call it with cmd 0.
        /// Clearing HoldingDisplay lets the next pulse be shown.
        /// </summary>
        private void ClearCurrentContact(long cmd, long par, object data, object sender)
        {
            CurrentContact.Value = "  ";
            CurrentDayTime.Value = "";
            CurrentTypeOfContact.Value = Contact.Invalid;
            CurrentSide.Value = HASide.None;
            HoldingDisplay = false;
            if (cmd == 1)   //if not null sender, ensure IOData.Lane == -1 otherwise isn't taken account into clearlap 
            {               // in HairTriggerLogger because of live battery and pool test battery not having the same cycles...
                IOData myIoData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.TestPoolEvent);
                myIoData.Lane = -1;
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, myIoData, this, DrcCmd.NoQueued, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
            }
        }

        /// <summary>
        /// Harness 1 is enabled when it is configured on either side, and harness 2 likewise; for
        /// example, Ha1Left alone with no Ha2 side gives EnableHarness(true, false).
        /// </summary>
        private void EnableHarness(long cmd, long par, object data, object sender)
        {
            bool I1 = false;
            bool I2 = false;
            I1 = MyPoolConfig.Ha1Left.Value || MyPoolConfig.Ha1Right.Value;
            I2 = MyPoolConfig.Ha2Left.Value || MyPoolConfig.Ha2Right.Value;


            TimerActionAccess.Instance.EnableHarness(I1, I2);

        }

        /// <summary>
        /// seqId is the pulse sequence id carried by the message. The pulse is looked up in the
        /// race timing event list, and the message is dropped quietly when the list or the pulse is
        /// missing.
        /// </summary>
        private void OnPulseReceived(long seqId, long dummy2, object sender, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            var oPoolEventList = TimingEventsManager.Instance.OnRaceTimingEvents;

            if (oPoolEventList == null)
            {
                return;
            }
            var pulseCpy = oPoolEventList.GetPulse((uint)seqId); //Quantum64 does not like unsigned long, extra trouble with another cast
            if (pulseCpy == null)
            {
                return;
            }

            TreatImpulse(pulseCpy);
        }

        /// <summary>
        /// On the home event only the constructor-lifetime messages are unregistered, and both
        /// dictionary entries are set to null; the tab-lifetime group is unregistered by
        /// OnSelectedTabChanged when the tab is left.
        /// </summary>
        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

            RegisterMyDrcMessages(false, AQRegisterMsgMode.InConstructorDestructor);

            Misc.AddToDictionnary("PoolTestViewModel", null);
            Misc.AddToDictionnary("PoolTestView", null);
        }

        /// <summary>
        /// Update the list of contact of both sides. (Process alarms)
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="par"></param>
        /// <param name="data"></param>
        /// <param name="sender"></param>
        private void OnQuantumHarnessStatusUpdated(long cmd, long par, object data, object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.HarnessStatus, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

            switch (cmd)
            {
                case 0:
                    foreach (OneSideContacts myContact in LeftContactList)
                    {
                        myContact.ModuleStatus.Value = HarnessStatusManager.Instance.GetStatus(HASide.Left, myContact.Lane.Value);
                    }
                    foreach (OneSideContacts myContact in RightContactList)
                    {
                        myContact.ModuleStatus.Value = HarnessStatusManager.Instance.GetStatus(HASide.Right, myContact.Lane.Value);
                    }
                    break;
                case 1:
                    foreach (OneSideContacts myContact in LeftContactList)
                    {
                        // An input status of 1 clears TouchpadShortCut; any other value, such as 0
                        // or 2, sets it.
                        myContact.TouchpadShortCut.Value = InputContactStatusManager.Instance.GetStatus(HASide.Left, myContact.Lane.Value) == 1 ? false : true;
                    }
                    foreach (OneSideContacts myContact in RightContactList)
                    {
                        myContact.TouchpadShortCut.Value = InputContactStatusManager.Instance.GetStatus(HASide.Right, myContact.Lane.Value) == 1 ? false : true;
                    }
                    break;
            }
        }

        /// <summary>
        /// The parameters are the previous and new tab indexes, read as RaceTabs. Entering the pool
        /// test tab registers pulse and harness messages, resets the display from the current
        /// configuration and queues the 2 s re-arm. Leaving it cancels the re-arm, drops ready,
        /// posts the disarm event and unregisters. A change between two other tabs does nothing.
        /// </summary>
        private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

            RaceTabs myTab = (RaceTabs)((int)selectedTab);
            RaceTabs prevTab = (RaceTabs)((int)prevSelectedTab);
            if (myTab == RaceTabs.PoolTest)
            {
                RegisterMyDrcMessages(true, AQRegisterMsgMode.InSelectedTabChanged);
                // Init runs before the expanders and columns are refreshed because it rebuilds the
                // rows they apply to. The lane list is rebuilt as well, so it follows the
                // configuration at that moment.
                OnButtons("Init");
                UpdateExpandersConfiguration();
                UpdateColumnsDisplay();
                UpdateLaneSelectionList();
                RearmStart();
                RaceViewModel.m_PreviousSelectedTab = (int)myTab;
            }
            else
            {
                if (prevTab == RaceTabs.PoolTest)
                {
                    // The pending re-arm is removed before SetReady(false), so the starts aren't
                    // armed again after leaving.
                    DrcApp.Remove(new StNetTask(RearmStart));
                    // switch off bell, disabled start, iocheck
                    TimerActionAccess.Instance.SetReady(false);
                    IOData myIoData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.TestPoolDisarmStart);

                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, myIoData, this, DrcCmd.NoQueued, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
                    RegisterMyDrcMessages(false, AQRegisterMsgMode.InSelectedTabChanged);
                }
            }
        }

        /// <summary>
        /// This will update the two expender visibility.
        /// </summary>
        private void UpdateExpandersConfiguration()
        {
            IsLeftSideExpanded.Value = MyPoolConfig.Ha1Left.Value || MyPoolConfig.Ha2Left.Value;
            IsRightSideExpanded.Value = MyPoolConfig.Ha1Right.Value || MyPoolConfig.Ha2Right.Value;

        }

        /// <summary>
        /// This will manage the display of the lane table View.
        /// </summary>
        private void UpdateColumnsDisplay()
        {
            // Contact slots 0 to 4 of the side's configuration map to the TP, PF, B1, B2 and B3
            // columns. Every row on a side gets the same flags, and rows added later keep their
            // defaults until this runs again.
            foreach (var contacts in LeftContactList)
            {
                contacts.ShowTP.Value = MyPoolConfig.LeftContacts[0].m_Contact.Value;
                contacts.ShowPF.Value = MyPoolConfig.LeftContacts[1].m_Contact.Value;
                contacts.ShowB1.Value = MyPoolConfig.LeftContacts[2].m_Contact.Value;
                contacts.ShowB2.Value = MyPoolConfig.LeftContacts[3].m_Contact.Value;
                contacts.ShowB3.Value = MyPoolConfig.LeftContacts[4].m_Contact.Value;
            }

            foreach (var contacts in RightContactList)
            {
                contacts.ShowTP.Value = MyPoolConfig.RightContacts[0].m_Contact.Value;
                contacts.ShowPF.Value = MyPoolConfig.RightContacts[1].m_Contact.Value;
                contacts.ShowB1.Value = MyPoolConfig.RightContacts[2].m_Contact.Value;
                contacts.ShowB2.Value = MyPoolConfig.RightContacts[3].m_Contact.Value;
                contacts.ShowB3.Value = MyPoolConfig.RightContacts[4].m_Contact.Value;
            }
        }

        /// <summary>
        /// Rebuilds both lists with NbLanes rows each, row i holding the lane number for position i
        /// on that side. New rows start with zero counts, so this also resets all tallies; with
        /// NbLanes 0 both lists stay empty.
        /// </summary>
        private void ClearContactLists()
        {
            LeftContactList.Clear();
            RightContactList.Clear();
            for (int i = 0; i < MyPoolConfig.NbLanes.Value; i++)
            {
                OneSideContacts myLeftSideContacts = new OneSideContacts();
                OneSideContacts myRightSideContacts = new OneSideContacts();

                myLeftSideContacts.Lane.Value = MyPoolConfig.GetLaneNbFromPosition(HASide.Left, i);
                LeftContactList.Add(myLeftSideContacts);

                myRightSideContacts.Lane.Value = MyPoolConfig.GetLaneNbFromPosition(HASide.Right, i);
                RightContactList.Add(myRightSideContacts);
            }
        }

        /// <summary>
        /// This method will build the list for the side selection: left, right or both
        /// </summary>
        private void UpdateSideSelectionList()
        {
            SideSelectionList.Add(TranslateProvider.GetTranslation("PoolTest_SideSelectionListLeft_TX", "Left"));
            SideSelectionList.Add(TranslateProvider.GetTranslation("PoolTest_SideSelectionListRight_TX", "Right"));
            SideSelectionList.Add(TranslateProvider.GetTranslation("PoolTest_SideSelectionListboth_TX", "Both"));
            SideSelected.Value = (int)Side.Both;
        }

        /// <summary>
        /// This method will build the list for the lane selection
        /// </summary>
        private void UpdateLaneSelectionList()
        {
            // Cleared first because this runs again on each tab entry. Each configured lane adds a
            // two-digit id (lane id 3 becomes 03), and the translated All entry is appended last
            // and selected.
            LaneSelectionList.Clear();
            for (int i = 0; i < MyPoolConfig.NbLanes.Value; i++)
            {
                LaneSelectionList.Add(MyPoolConfig.Lanes[(uint)i].m_LaneID.Value.ToString("00"));
            }

            LaneSelectionList.Add(TranslateProvider.GetTranslation("PoolTest_LaneSelectionListAll_TX", "All"));
            LaneSelected.Value = LaneSelectionList.Count - 1;
        }

        /// <summary>
        /// This is where we will treat the pulse and the view.
        /// We will discard pulse that are outside the display area (side, lane)
        /// </summary>
        /// <param name="pulse"></param>
        private void TreatImpulse(MvvmExtCstPoolEventsOnePulse pulse)
        {
            int pulseCnt = UpdatePulseCount(pulse);
            if (HoldingDisplay)
            {
                return; //if not over, keep currently display anyway.
            }
            var myiodata = new IOData(null, IODType.RaceEvent, IODSRaceEvent.TestPoolEvent);
            // The IO data carries the per-lane count from UpdatePulseCount as its sequence id.
            myiodata.PulseSeqId = (uint)pulseCnt;
            myiodata.Obj = pulse;
            // A start pulse skips the lane, side and type filters: it is shown, ready is dropped,
            // the re-arm is queued 2 s ahead, and it is posted with Contact.Start.
            if (pulse.ContactType.Value == Contact.Start)   //ST
            {
                CurrentContact.Value = pulse.Lane.Value.ToString("ST");
                CurrentDayTime.Value = pulse.TimeOfPulse.Value.ToString("hh:mm:ss.dcmd", null);
                StartClearTimer();

                TimerActionAccess.Instance.SetReady(false);
                RearmStart();
                myiodata.Contact = Contact.Start;
                myiodata.PulseSeqId = (uint)pulseCnt;


                AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, myiodata, this, DrcCmd.NoQueued, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
                return; //Impulse ST does not come from HarnessModule but from ClockModule (MasterClock singleton)
            }
            else
            {
                if (!pulse.TfTs.Value)
                {
                    // Pulses without the TfTs flag and with an input id below 8 are dropped here,
                    // after being counted but before any display or posting.
                    if (pulse.InputID.Value < 8)
                    {
                        return;//R2D-3382
                    }
                }
            }
            int selectedLane;
            // The All entry doesn't parse, so selectedLane becomes 99 for it. A pulse passes when
            // its lane equals the parsed lane or when the All index NbLanes is selected; for
            // example, with an entry reading 03 chosen, only lane 3 gets through.
            if (!Int32.TryParse(LaneSelectionList[LaneSelected.Value], out selectedLane))
                selectedLane = 99;
            if (pulse.Lane.Value != selectedLane
                && LaneSelected.Value != MyPoolConfig.NbLanes.Value)    //not salso what the User ask.
            {
                return;
            }

            // A lane the configuration can't place shows ?? with the pulse's side for the hold
            // time and is not posted.
            var visualPosition = MyPoolConfig.GetVisualPositionFromLaneNb(pulse.Lane.Value);
            if (visualPosition < 0)   //not a lane ?!
            {
                CurrentContact.Value = "??";
                CurrentSide.Value = pulse.HaSide.Value;
                StartClearTimer();
                return;
            }
            // An unchecked contact type stops the pulse before it is posted or shown.
            if (!ShouldWeShowThis(pulse))
            {
                return;
            }
            // Posted before the side check, so a pulse from a side that isn't selected is still
            // sent as IO data but not shown.
            myiodata.Lane = (int)pulse.Lane.Value;
            myiodata.Contact = pulse.ContactType.Value;
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, myiodata, this, DrcCmd.NoQueued, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);

            if (pulse.HaSide.Value == HASide.Left)
            {
                // Only a selected side updates the display: optional sound, the lane as two
                // digits, the side, then the hold timer.
                if (SideSelected.Value == (int)Side.Left || SideSelected.Value == (int)Side.Both)
                {
                    if (WithSound)
                    {
                        AQSoundAccess.Instance.PlayLane(pulse.Lane.Value);
                    }

                    CurrentContact.Value = pulse.Lane.Value.ToString("00");
                    CurrentSide.Value = HASide.Left;
                    StartClearTimer();
                    // If the visual position is outside the row list, the exception is logged and
                    // the time and type keep their old values, although the lane and side were
                    // already shown.
                    try
                    {
                        LeftContactList[visualPosition].Lane.Value = (int)pulse.Lane.Value;
                    }
                    catch (Exception ex)
                    {
                        Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
                        return;
                    }

                    CurrentDayTime.Value = pulse.TimeOfPulse.Value.AQFormated();
                    // Start, Backup and Invalid leave CurrentTypeOfContact unchanged; each of the
                    // five counted types sets it to itself.
                    switch (pulse.ContactType.Value)
                    {
                        case Contact.Start:
                        case Contact.Backup:
                        case Contact.Invalid:
                            break;
                        case Contact.TouchPad:
                            CurrentTypeOfContact.Value = Contact.TouchPad;
                            break;
                        case Contact.Platform:
                            CurrentTypeOfContact.Value = Contact.Platform;
                            break;
                        case Contact.B1:
                            CurrentTypeOfContact.Value = Contact.B1;
                            break;
                        case Contact.B2:
                            CurrentTypeOfContact.Value = Contact.B2;
                            break;
                        case Contact.B3:
                            CurrentTypeOfContact.Value = Contact.B3;
                            break;
                    }
                }


            }
            else
            {
                // Mirrors the left branch for every side other than Left, including None.
                if (SideSelected.Value == (int)Side.Right || SideSelected.Value == (int)Side.Both)
                {
                    if (WithSound)
                    {
                        AQSoundAccess.Instance.PlayLane(pulse.Lane.Value);

                    }
                    CurrentContact.Value = pulse.Lane.Value.ToString("00");
                    CurrentSide.Value = HASide.Right;
                    StartClearTimer();
                    try
                    {
                        RightContactList[visualPosition].Lane.Value = (int)pulse.Lane.Value;
                    }
                    catch (Exception ex)
                    {
                        Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
                        return;
                    }

                    CurrentDayTime.Value = pulse.TimeOfPulse.Value.AQFormated();
                    switch (pulse.ContactType.Value)
                    {
                        case Contact.Start:
                        case Contact.Backup:
                        case Contact.Invalid:
                            break;
                        case Contact.TouchPad:
                            CurrentTypeOfContact.Value = Contact.TouchPad;
                            break;
                        case Contact.Platform:
                            CurrentTypeOfContact.Value = Contact.Platform;
                            break;
                        case Contact.B1:
                            CurrentTypeOfContact.Value = Contact.B1;
                            break;
                        case Contact.B2:
                            CurrentTypeOfContact.Value = Contact.B2;
                            break;
                        case Contact.B3:
                            CurrentTypeOfContact.Value = Contact.B3;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Update the count in the OneSideContact matrix.
        /// </summary>
        /// <param name="pulse"></param>
        /// <returns>the number matching this contact type on this lane. (+1 as we don't count them in our buffer?)</returns>
        private int UpdatePulseCount(MvvmExtCstPoolEventsOnePulse pulse)
        {
            ObservableCollection<OneSideContacts> targetSide = null;
            var visualPosition = MyPoolConfig.GetVisualPositionFromLaneNb(pulse.Lane.Value);
            if (pulse.HaSide.Value == HASide.Left)
            {
                if (SideSelected.Value == (int)Side.Left || SideSelected.Value == (int)Side.Both)
                {
                    targetSide = LeftContactList;
                }

            }
            else if (SideSelected.Value == (int)Side.Right || SideSelected.Value == (int)Side.Both)
            {
                targetSide = RightContactList;
            }

            if (targetSide != null)
            {
                if (visualPosition < 0 || visualPosition >= targetSide.Count)  //invalid lane ?!
                {
                    return 0;
                }
                int count = 0;
                switch (pulse.ContactType.Value)
                {
                    case Contact.TouchPad:
                        count = targetSide[visualPosition].TouchpadPulsesCount.Value++;
                        break;
                    case Contact.Platform:
                        count = targetSide[visualPosition].PlatformPulsesCount.Value++;
                        break;
                    case Contact.B1:
                        count = targetSide[visualPosition].B1PulsesCount.Value++;
                        break;
                    case Contact.B2:
                        count = targetSide[visualPosition].B2PulsesCount.Value++;
                        break;
                    case Contact.B3:
                        count = targetSide[visualPosition].B3PulsesCount.Value++;
                        break;
                    // Start and Backup match no case, so they leave every counter unchanged and
                    // return 1, while Invalid returns 0.
                    case Contact.Invalid:
                        return 0;
                }
                return ++count; //as we count the first pulse
            }
            return 0;
        }

        /// <summary>
        /// Returns the side's check box for the five counted types, and true for any other type
        /// such as Backup. Any side other than Left reads the right-hand boxes.
        /// </summary>
        private bool ShouldWeShowThis(MvvmExtCstPoolEventsOnePulse pulse)
        {
            if (pulse.HaSide.Value == HASide.Left)
            {
                switch (pulse.ContactType.Value)
                {
                    case Contact.TouchPad:
                        return TestTP_Left.Value;
                    case Contact.Platform:
                        return TestPF_Left.Value;
                    case Contact.B1:
                        return TestB1_Left.Value;
                    case Contact.B2:
                        return TestB2_Left.Value;
                    case Contact.B3:
                        return TestB3_Left.Value;
                    default:
                        break;
                }
            }
            else
            {
                switch (pulse.ContactType.Value)
                {
                    case Contact.TouchPad:
                        return TestTP_Right.Value;
                    case Contact.Platform:
                        return TestPF_Right.Value;
                    case Contact.B1:
                        return TestB1_Right.Value;
                    case Contact.B2:
                        return TestB2_Right.Value;
                    case Contact.B3:
                        return TestB3_Right.Value;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Timer task target: arms the starts, then posts the test-pool arm event.
        /// </summary>
        private void RearmStart(long p1, long p2, object obj, object sender)
        {

            //switch on All bells and enable timer.
            TimerActionAccess.Instance.ArmStarts();
            IOData myIoData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.TestPoolArmStart);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, myIoData, this, DrcCmd.NoQueued, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);

        }

        /// <summary>
        /// Each 2s, re-arm the starting: Bell, Timer and waiting for detection.
        /// </summary>
        private void RearmStart()
        {
            DrcApp.Remove(new StNetTask(RearmStart));
            DrcApp.Timer(new StNetTask(RearmStart), 0, 0, null, 2000, 0, DrcCmd.NoQueued);
        }

        /// <summary>
        /// This  method is used to hour off the last pulse of the Ui.
        /// </summary>
        private void StartClearTimer()
        {
            // The hold is converted to milliseconds, so 1.5 s gives 1500; values under 1 ms
            // truncate to 0. At 0 no clear timer is queued and HoldingDisplay isn't set, so each
            // new pulse simply replaces the display.
            DrcApp.Remove(new StNetTask(ClearCurrentContact));
            var ms = (int)(HoldOffTime * 1000);
            if (ms != 0)
            {
                DrcApp.Remove(new StNetTask(ClearCurrentContact));
                // HoldingDisplay blocks display updates until ClearCurrentContact runs with cmd 1,
                // which also posts the lane -1 test-pool event.
                HoldingDisplay = true;
                // This is to timeout and reset the Player
                DrcApp.Timer(new StNetTask(ClearCurrentContact), 1, 0, null, ms, 0, DrcCmd.NoQueued);
            }

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, string.Format("**** TIMERAT : {0} {1}", this.GetType(), MethodBase.GetCurrentMethod().Name));
        }

        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();
            bool isInDesignModeStatic = UI.DesignModeHelper.IsInDesignModeStatic;

        }
    }




}
