/*
 * Drives the main race shell: it owns the tab visibility flags, the selected tab index and two
 * battery indicators that a view binds to. Outside design mode, the constructor creates every
 * wrapper, shows only the meet manager tab and calls RegisterMyDrcMessages, which subscribes to
 * meet, race and leave messages and starts a repeating battery check. Meet and race commands then
 * show or hide tabs and move SelectedTab. Each change of SelectedTab saves the printer expander
 * state of the tab being left, restores the state of the new tab and posts
 * MEET_SELECTED_TAB_CHANGED with both indices. The static m_PreviousSelectedTab carries the index
 * being left across these steps.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Reflection;

using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Printing;

using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.Core;
using DradeZa.Wpf.Framework;

using SyreDor.DataAccess;
using SyreDor.Class;
using SyreDor.Views;
using System.Management;

namespace SyreDor.ViewModels
{

    public class RaceViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Private members

        //==========================================================
        private StUserControl               m_ScheduleView = null;
        /// <summary>
        /// Translated once in the constructor and reused each time a meet opens and the schedule
        /// tab is added again.
        /// </summary>
        private string                      m_ScheduleViewTabName = null;

        /// <summary>
        /// Static, so every instance shares it. OnSelectedTabChanged reads it as the index being
        /// left, and then overwrites it with the new index once the change message has been posted.
        /// </summary>
        public static int                   m_PreviousSelectedTab = 0;
        /// <summary>
        /// Stays null until messages are registered and is set back to null on unregister;
        /// RegisterMyDrcMessages uses null to tell whether it is registered.
        /// </summary>
        private AQDrcMessageList            m_MyDrcMessageList = null;

        /// <summary>
        /// Battery 1 normally shows AuxVoltage1. When both levels are 0, CheckForBatteryLevel shows
        /// the timer input voltage here instead.
        /// </summary>
        public CustomDataWrapper<System.Windows.Visibility> Battery1Visibility { get; set; }
        public CustomDataWrapper<int> Battery1Level { get; set; }
        public CustomDataWrapper<string> Battery1Text { get; set; }

        public CustomDataWrapper<System.Windows.Visibility> Battery2Visibility { get; set; }
        public CustomDataWrapper<int> Battery2Level { get; set; }
        public CustomDataWrapper<string> Battery2Text { get; set; }
        #endregion

        #region Constructors and Destructors


        public RaceViewModel()
        {
            // prevent from using this code in design mode.
            // some objects are static, not initialized in design mode and would give exception.
            // just return
            if (DradeZa.Quantum.UILib.Helpers.DesignModeHelper.IsInDesignModeStatic)
            {
                // Returning here leaves every wrapper property null, so bindings get nothing in
                // the designer.
                return;
            }

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            Battery1Visibility = new CustomDataWrapper<System.Windows.Visibility>();
            Battery1Level = new CustomDataWrapper<int>();
            Battery1Text = new CustomDataWrapper<string>();

            Battery2Visibility = new CustomDataWrapper<System.Windows.Visibility>();
            Battery2Level = new CustomDataWrapper<int>();
            Battery2Text = new CustomDataWrapper<string>();


            ShowMeetManagerView = new CustomDataWrapper<bool>();
            ShowConfigurationView = new CustomDataWrapper<bool>();
            ShowTimingView = new CustomDataWrapper<bool>();
            ShowIOSetupView = new CustomDataWrapper<bool>();
            ShowPoolTestView = new CustomDataWrapper<bool>();
            EnablePoolTestViewTab = new CustomDataWrapper<bool>();
            ShowPoolConfigView = new CustomDataWrapper<bool>();
            SelectedTab = new CustomDataWrapper<System.Int32>();

            // Sets a flag on the shell class itself, so it affects the shell and not just this
            // view model.
            StTimerShell.OnlyQuitWithMenu = true;

            ShowMeetManagerView.Value = true;
            ShowConfigurationView.Value = false;
            ShowTimingView.Value = false;
            ShowIOSetupView.Value = false;
            ShowPoolTestView.Value = false;
            ShowPoolConfigView.Value = false;
            SelectedTab.Value = 0;
            // Seeds the shared previous index so that the first tab change saves the expander
            // state for tab 0.
            m_PreviousSelectedTab = SelectedTab.Value;

            StTimerShell.Shell.ExpandPrinter(true);

            this.RegisterMyDrcMessages(true);

            // Only changes reported with the property name "Value" get past the filter in
            // OnSelectedTabChanged, so events for other properties of the wrapper are ignored.
            this.SelectedTab.PropertyChanged += delegate (object s, PropertyChangedEventArgs a) { OnSelectedTabChanged(a); };

            m_ScheduleViewTabName = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("TimeTable_TabName_TAB", "Schedule");

            // Publishes this instance under a fixed key so other view models can fetch it.
            // OnLeaveView clears the entry again.
            DradeZa.Quantum.UILib.BaseView.Misc.AddToDictionnary("RaceViewModel", this);
        }

        #endregion

        #region Drc

        /// <summary>
        /// Registers (true) or unregisters (false) this view model's message handlers and the
        /// battery timer. Calls that repeat the current state return early, so registering twice
        /// does not add handlers twice.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if ( fRegister && m_MyDrcMessageList != null )
            {
                return;
            }
            if (!fRegister && m_MyDrcMessageList == null)
            {
                return;
            }

            // Only reached when fRegister is false with a list present, or when fRegister is true
            // with no list yet, so a new list is created only for registration.
            if ( m_MyDrcMessageList == null )
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_CMD.ToString(), OnMeetCmd);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_CMD.ToString(), OnRaceCmd);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

            // Fonction checkBatter
            DrcApp.Remove(CheckForBatteryLevel);
            // The battery callback is always removed first and re-added only when registering, so
            // at most one timer for it exists and unregistering stops it.
            if (fRegister)
            {
                DrcApp.Timer(CheckForBatteryLevel, 0, 0, null, 100, 10000, DrcCmd.MESSAGE_IMMEDIATELY);
            }

            // Cleared only after the handlers were removed through it. The next
            // RegisterMyDrcMessages(true) then builds a fresh list.
            if ( ! fRegister)
            {
                m_MyDrcMessageList = null;
            }

            // Notifications
            if (!DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.IAmTheGlobalCtx)
            { // Not notification to me, but to global ctx.
              // don't want to be notified anymore !

                DRCAccessGlobals.Instance.GlobalsCtx.Params.IsDrcNotificationActive = false;
                // Notifications on the global parameters are switched off while entries are copied
                // in below and switched back on afterwards. This block runs on both register and
                // unregister whenever the current meet context is not the global one.
                DRCAccessGlobals.Instance.GlobalsCtx.Params.IsMvvmNotificationActive = false;

                // Walks every parameter of the current meet context. Entries under the three
                // listed keys are skipped; every other entry is written into the global parameters
                // under the same key, replacing any existing value.
                foreach ( DradeZa.Drc.Data.QuantumAQ.MvvmExtCstSetupParam obj in (DradeZa.Drc.Data.QuantumAQ.MvvmExtCstSetupParamObsMapString) DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params)
                {
                    dynamic key = obj.ObjectInfo.Key;
                    if (key == "abc")
                    { // this is event globals.
                    }
                    else if (key == "def")
                    { // this is event globals.
                    }
                    else if (key == "hij")
                    {
                    }
                    else // new parameters must be added to global
                    {
                        DRCAccessGlobals.Instance.GlobalsCtx.Params[obj.ObjectInfo.Key] = obj; // add can be used
                    }
                }

                DRCAccessGlobals.Instance.GlobalsCtx.Params.IsDrcNotificationActive = true;
                DRCAccessGlobals.Instance.GlobalsCtx.Params.IsMvvmNotificationActive = true;
            }

        }

        #endregion

        #region properties

        public CustomDataWrapper<bool>      ShowMeetManagerView { get; private set; }
        public CustomDataWrapper<bool>      ShowConfigurationView { get; private set; }
        public CustomDataWrapper<bool>      ShowTimingView { get; private set; }
        public CustomDataWrapper<bool>      ShowIOSetupView { get; private set; }
        public CustomDataWrapper<bool>      ShowPoolTestView { get; private set; }
        public CustomDataWrapper<bool>      ShowPoolConfigView { get; private set; }
        public CustomDataWrapper<int>       SelectedTab { get; private set; }
        public CustomDataWrapper<bool>      EnablePoolTestViewTab { get; private set; }

        public AQLaptopPowerMonitor LaptopPower
        {
            get
            {
                return AQLaptopPowerMonitor.Instance;
            }
        }
        
        #endregion

        /// <summary>
        /// Tab changed
        /// </summary>
        private void OnSelectedTabChanged(PropertyChangedEventArgs a)
        {
            // Any property name other than "Value" means the selected index did not change.
            if (a.PropertyName != "Value")
            {
                return;
            }


            // Order matters: the save step reads m_PreviousSelectedTab and must run before that
            // field is updated below. The restore step reads the new SelectedTab.Value.
            SaveCurrentExpander();
            RestoreCurrentExpander();

            AQTasksAccess.Instance.AQPostMessage(
                                                    DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(),
                                                    RaceViewModel.m_PreviousSelectedTab,
                                                    SelectedTab.Value,
                                                    null,
                                                    null,
                                                    (DrcCmd)Convert.ToInt64(DrcCmd.MESSAGE_IMMEDIATELY),
                                                    MethodBase.GetCurrentMethod().Name,
                                                    this,
                                                    DebugCategory.None
                                                    );

            // Runs after the message is posted, so the message carries the old index and the new
            // one. For example, going from 0 to 5 posts (0, 5), and 5 becomes the previous index.
            RaceViewModel.m_PreviousSelectedTab = SelectedTab.Value;
        }



        /// <summary>
        /// Handles meet open and close. On OPEN the meet manager tab is hidden and the working tabs
        /// are shown; on CLOSE those tabs are hidden and the view goes back to tab 0. Other
        /// commands are ignored.
        /// </summary>
        private void OnMeetCmd(long cmd, long dummy2, object meet, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType().ToString() + " " + MethodBase.GetCurrentMethod().Name);
            MEET_CMD mC = (MEET_CMD)cmd;
            AQDebugAccess.Instance.TimerLogMessage("OnMeetCmd {0}", mC.ToString());

            switch (mC)
            {
            case MEET_CMD.OPEN:
                {
                    ShowMeetManagerView.Value = false;

                    ShowConfigurationView.Value = true;
                    ShowPoolTestView.Value = true;
                    EnablePoolTestViewTab.Value = true;
                    ShowPoolConfigView.Value = true;
                    ShowIOSetupView.Value = true;
                    ShowTimingView.Value = true;

                    // The old schedule view's model stops listening to messages before a new
                    // schedule view replaces it below.
                    if (null != m_ScheduleView && null != m_ScheduleView.DataContext)
                    {
                        TimeTableViewModel tVM = m_ScheduleView.DataContext as TimeTableViewModel;
                        tVM?.UnregisterMessages();
                    }

                    // Removed first and added back only when the simulator is enabled, so
                    // reopening a meet never leaves two Simu tabs, and one is removed if the
                    // simulator was turned off.
                    StTimerShell.Shell.RemoveTabView("Simu");
                    if (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Enable_Simulator)
                    {
                        StUserControl simulatorView = (StUserControl)Activator.CreateInstance(typeof(GlobalSimuView));
                        StTimerShell.Shell.AddTabView(simulatorView, "Simu", DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("SimulatorView_Tab_TX", "Simu"), -1);
                    }

                    StTimerShell.Shell.RemoveTabView("ScheduleTab");
                    m_ScheduleView = (StUserControl)Activator.CreateInstance(typeof(SmallTimeTableView));
                    StTimerShell.Shell.AddTabView(m_ScheduleView, "ScheduleTab", m_ScheduleViewTabName, -1);

                    TimerActionAccess.Instance.InitIO();

                    // Both view models are looked up by their dictionary key and skipped if they
                    // are not registered there.
                    ConfigurationViewModel confVM = DradeZa.Quantum.UILib.BaseView.Misc.GetFromDictionnary("ConfigurationViewModel") as ConfigurationViewModel;
                    if (confVM != null)
                        confVM.ConfigurationMode = ConfigurationViewModel.CONFIGURATION_MODE.In_RaceTab;

                    EventsViewModel eventsVM = DradeZa.Quantum.UILib.BaseView.Misc.GetFromDictionnary("EventsViewModel") as EventsViewModel;
                    if (eventsVM != null)
                        eventsVM.RegisterMyDrcMessages(true);

                    // Setting the index triggers OnSelectedTabChanged. Index 1 has no case in
                    // SaveCurrentExpander or RestoreCurrentExpander, so the printer expander is
                    // left as it is.
                    SelectedTab.Value = 1; 
                }
                break;
            case MEET_CMD.CLOSE:
                {
                    ShowConfigurationView.Value = false;
                    ShowPoolTestView.Value = false;
                    ShowIOSetupView.Value = false;
                    ShowTimingView.Value = false;
                    ShowPoolConfigView.Value = false;

                    // Records the tab being left before the switch to 0, which triggers the
                    // handler.
                    m_PreviousSelectedTab = SelectedTab.Value;
                    SelectedTab.Value = 0;

                    TimerActionAccess.Instance.EnableHarness(false,false);

                    StTimerShell.Shell.RemoveTabView("ScheduleTab");

                    
                }
                break;

            default:
                break;
            }
        }


        /// <summary>
        /// Opening a race in any of the three open modes moves to tab 5, but only if a meet object
        /// was passed. Pool testing stays enabled only in offline mode, and CLOSE enables it again
        /// whatever the mode was.
        /// </summary>
        private void OnRaceCmd(long cmd, long dummy2, object meet, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType().ToString() + " " + MethodBase.GetCurrentMethod().Name);
            RACE_CMD rC = (RACE_CMD)cmd;

            switch (rC)
            {
                case RACE_CMD.OPEN_OFFLINE:
                case RACE_CMD.OPEN_ONLINE:
                case RACE_CMD.OPEN_SIMULATED_OFFLINE:
                    if (meet != null)
                    {
                        ShowTimingView.Value = true;
                        m_PreviousSelectedTab = SelectedTab.Value;
                        // Tab 5 takes its printer expander state from TimingViewModel in
                        // RestoreCurrentExpander.
                        SelectedTab.Value = 5; 
                        if (rC != RACE_CMD.OPEN_OFFLINE)
                        {
                            // Pool test not authorized in online mode
                            EnablePoolTestViewTab.Value = false;
                        }
                    }

                    break;
                case RACE_CMD.CLOSE:
                    EnablePoolTestViewTab.Value = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Leave event
        /// </summary>
        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType().ToString() + " " + MethodBase.GetCurrentMethod().Name);
            // Stops message handling and the battery timer before the extra tabs and the
            // dictionary entries are removed.
            this.RegisterMyDrcMessages(false);

            StTimerShell.Shell.RemoveTabView("ScheduleTab");
            StTimerShell.Shell.RemoveTabView("Simu");

            // Setting both keys to null lets later lookups, such as the ones in OnMeetCmd, find
            // nothing instead of a view that has been left.
            DradeZa.Quantum.UILib.BaseView.Misc.AddToDictionnary("RaceViewModel", null);
            DradeZa.Quantum.UILib.BaseView.Misc.AddToDictionnary("RaceView", null);
        }


        /// <summary>
        /// Timer callback that turns voltages into a 0–100 level. The voltage is capped at 12.6 V
        /// and the level is (V − 10) × 100 / 2.6, with values below 10 V giving 0. For example,
        /// 11.3 V gives 1.3 × 100 / 2.6 = 50, and 13 V is capped to 12.6 and gives 100.
        /// </summary>
        private void CheckForBatteryLevel( long p1, long p2, object o1, object o2)
        {
            if ( StTimerShell.NewTimer.IsTimerAlive )
            {
                try
                {
                    TfVoltageMeasure VM = StTimerShell.NewTimer.GetVoltageValues();

                    // Timer voltages on CP
                    if (StTimerShell.Shell != null)
                    {

                        decimal voltage;
                        const decimal minVoltageValue = (decimal)12.6;

                        // Battery 1 counts as present only above 5 V. At 5 V or less the indicator
                        // is hidden and the level keeps the capped raw value cut to an int; 3.7 V
                        // gives 3.
                        voltage = Math.Min(minVoltageValue, VM.AuxVoltage1);

                        if (voltage > (decimal)5.0) // External power supply detected
                        {
                            voltage = voltage - (decimal)10.0;
                            voltage = Math.Max(0, voltage);
                            voltage = 100 * voltage / (decimal)(minVoltageValue - (decimal)10.0);
                            Battery1Visibility.Value = Visibility.Visible;
                        }
                        else
                        {
                            Battery1Visibility.Value = Visibility.Hidden;
                        }

                        Battery1Level.Value = (int)voltage;
                        Battery1Text.Value = string.Format("Bat 1: {0:0.0}V", VM.AuxVoltage1);

                        voltage = Math.Min(minVoltageValue, VM.AuxVoltage2);
                        // Battery 2 uses a lower threshold of 1 V. At or below it the battery is
                        // hidden and, as for battery 1, the level is the raw value cut to an int.
                        if (voltage > (decimal)1.0) // External power supply detected
                        {
                            voltage = voltage - (decimal)10.0;
                            voltage = Math.Max(0, voltage);
                            voltage = 100 * voltage / (decimal)(minVoltageValue - (decimal)10.0);
                            Battery2Visibility.Value = Visibility.Visible;
                        }
                        else
                        {
                            Battery2Visibility.Value = Visibility.Hidden;
                        }

                        Battery2Level.Value = (int)voltage;
                        Battery2Text.Value = string.Format("Bat 2: {0:0.0}V", VM.AuxVoltage2);

                    }

                    // When both levels are 0, battery 1 switches to the timer input voltage. That
                    // happens, for example, when both aux voltages are at or below 10 V but above
                    // their thresholds. If Shell was null, the levels from the previous call are
                    // the ones tested here.
                    if (Battery1Level.Value == 0 && Battery2Level.Value == 0)
                    { // Use QA Computer measurement if AuxPort harness not connected
                        // Timer voltages on CP
                        decimal voltage;
                        const decimal minVoltageValue = (decimal)12.6;

                        voltage = Math.Min(minVoltageValue, VM.QuantumInputVoltage);

                        // Any positive input voltage is treated as present and scaled like the aux
                        // voltages; battery 2 is left as set above.
                        if (voltage > (decimal)0) // External power supply detected
                        {
                            voltage = voltage - (decimal)10.0;
                            voltage = Math.Max(0, voltage);
                            voltage = 100 * voltage / (decimal)(minVoltageValue - (decimal)10.0);
                            Battery1Visibility.Value = Visibility.Visible;
                        }
                        else
                        {
                            Battery1Visibility.Value = Visibility.Hidden;
                        }

                        Battery1Level.Value = (int)voltage;
                        Battery1Text.Value = string.Format("Timer V: {0:0.0}V", VM.QuantumInputVoltage);
                    }
                }
                catch (System.Exception e)
                {
                    // Any failure while reading or converting voltages is logged, and the
                    // indicators keep their previous values until the next timer call.
                    Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message.ToString());
                }
            }
            else
            {
                // With no live timer both indicators are hidden, but the levels and texts keep
                // their last values.
                Battery1Visibility.Value = Visibility.Hidden;
                Battery2Visibility.Value = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Stores whether the printer panel is expanded in a static field of the view model that
        /// owns the tab being left (0, 2, 3, 4 or 5). Index 1 and unknown indices store nothing.
        /// </summary>
        private void SaveCurrentExpander()
        {
            switch ( RaceViewModel.m_PreviousSelectedTab)
            {
                case 0:
                    MeetManagerViewModel.m_EventTabShown = StTimerShell.Shell.IsPrinterExpanded();
                    break;
                case 1:
                    break;
                case 2:
                    IOSetupViewModel.m_EventTabShown = StTimerShell.Shell.IsPrinterExpanded();
                    break;
                case 3:
                    PoolConfigViewModel.m_EventTabShown = StTimerShell.Shell.IsPrinterExpanded();
                    break;
                case 4:
                    PoolTestViewModel.m_EventTabShown = StTimerShell.Shell.IsPrinterExpanded();
                    break;
                case 5:
                    TimingViewModel.m_EventTabShown = StTimerShell.Shell.IsPrinterExpanded();
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Mirror of SaveCurrentExpander for the newly selected tab: it expands or collapses the
        /// printer panel from that view model's stored flag. Index 1 and unknown indices leave the
        /// panel unchanged.
        /// </summary>
        private void RestoreCurrentExpander()
        {
            switch (this.SelectedTab.Value)
            {
                case 0:
                    StTimerShell.Shell.ExpandPrinter(MeetManagerViewModel.m_EventTabShown);
                    break;
                case 1:
                    break;
                case 2:
                    StTimerShell.Shell.ExpandPrinter(IOSetupViewModel.m_EventTabShown);
                    break;
                case 3:
                    StTimerShell.Shell.ExpandPrinter(PoolConfigViewModel.m_EventTabShown);
                    break;
                case 4:
                    StTimerShell.Shell.ExpandPrinter(PoolTestViewModel.m_EventTabShown);
                    break;
                case 5:
                    StTimerShell.Shell.ExpandPrinter(TimingViewModel.m_EventTabShown);
                    break;
                default:
                    break;

            }
        }
    }
}
