/*
 * Backs the pool configuration tab: pool length, lane numbering, and the left and right module ids
 * of each lane in the current meet's pool config. The constructor creates the commands and a
 * lane-count list, registers for the home and tab-changed messages, and clamps the stored pool
 * length into the timing limits. Entering the tab decides whether the user may edit; editing is
 * locked when the timing view has a current heat or any scheduled race has heats. Leaving the tab
 * unregisters the pool config's messages and re-enables contacts to match the config. Save pushes
 * the config into idle heats, and the home message removes every registration this view model
 * made.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using DorroTra;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework.Services;
using Colors = System.Windows.Media.Colors;

namespace SyreDor.ViewModels
{
    public class PoolConfigViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so one value is shared by every instance.
        /// </summary>
        public static bool m_EventTabShown = false;
        public static bool m_EventTabIndex = false;

        public StCommand ButtonsCommand { get; private set; }
        public StCommand LaneButtonsCommand { get; private set; }

        /// <summary>
        /// Bounds for NbLanesList. With 0 and 12, CreateNbLaneList fills it with 1 through 12.
        /// </summary>
        private int m_MaxLanes;
        private int m_MinLanes;

        ObservableCollection<string> m_PoolConfigSources = new ObservableCollection<string>();
        ObservableCollection<int> m_NbLanesList = new ObservableCollection<int>();

        /// <summary>
        /// Set while OnSelectedTabChanged writes CanUserModifyConfig, so that write skips the
        /// confirmation dialog.
        /// </summary>
        private bool m_ChangedByCode;


        private RaceContext m_RaceContext;

        /// <summary>
        /// Null while unregistered. RegisterMyDrcMessages relies on this to ignore a repeated
        /// register or unregister.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        private bool m_ContactOut;
        public PoolConfigViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
                return;

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            m_MaxLanes = 12;
            m_MinLanes = 0;
            LeftLaneSelectedItem = new CustomDataWrapper<int>();
            CanUserModifyConfig = new CustomDataWrapper<bool>();

            CreateNbLaneList();

            CanUserModifyConfig.Value = true;

            LaneButtonsCommand = new StCommand();
            LaneButtonsCommand.CanExecuteDelegate = c => true;
            LaneButtonsCommand.ExecuteDelegate = OnLaneButtons;

            ButtonsCommand = new StCommand();
            ButtonsCommand.CanExecuteDelegate = CanOnButtons;
            ButtonsCommand.ExecuteDelegate = OnButtons;

            RegisterMyDrcMessages(true);

            AQKeyboard.AddMyAccellerators(this);

            // The handler sees every PropertyChanged of the wrapper, so
            // OnCanUserModifyConfigChanged filters for "Value" itself.
            CanUserModifyConfig.PropertyChanged += (s, a) =>
            {
                OnCanUserModifyConfigChanged(a);
            };
            int iMax = CurrentMeetGlobalsContext.TimingParams.PoolLengthMax;
            int iMin = CurrentMeetGlobalsContext.TimingParams.PoolLengthMin;

            // A stored length below the minimum is first replaced: 1 becomes 25, and any other
            // value becomes 50. The next line still clamps the result, so with limits 10 and 40 a
            // stored 3 ends at 40. Each assignment goes through the setter and saves.
            if (PoolLengthValue < iMin)
            {
                if (PoolLengthValue == 1)
                    PoolLengthValue = 25;
                else
                    PoolLengthValue = 50;
            }

            PoolLengthValue = Math.Max(iMin, Math.Min(iMax, PoolLengthValue));
        }

        public void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
                return;
            if (!fRegister && m_MyDrcMessageList == null)
                return;

            // After an unregister the list is null, so a later register builds a fresh list.
            if (m_MyDrcMessageList == null)
                m_MyDrcMessageList = new AQDrcMessageList();

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);

            // Dropping the list lets a later RegisterMyDrcMessages(true) pass its early-return
            // check.
            if (!fRegister)
                m_MyDrcMessageList = null;
        }
        /// <summary>
        /// Read on every access rather than cached, unlike RaceContext.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsContext => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
        public GlobalsContext GlobalsCtx => DRCAccessGlobals.Instance.GlobalsCtx;
        public RaceContext RaceContext
        {
            // Setting null makes the next get fetch the shared context again.
            get { return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext); }
            set
            {
                m_RaceContext = value;
            }
        }
        public CustomDataWrapper<int> LeftLaneSelectedItem { get; private set; }
        public CustomDataWrapper<bool> CanUserModifyConfig { get; private set; }
        public ObservableCollection<string> PoolConfigSources
        {
            get { return m_PoolConfigSources; }
            set
            {
                m_PoolConfigSources = value;
                this.NotifyPropertyChanged("PoolConfigSources");
            }
        }
        public bool ContactOut
        {
            get { return m_ContactOut; }
            set
            {
                m_ContactOut = value;
                // Drives generic output MEET_AREA_4 with 1 for true and 0 for false. The getter
                // returns the stored field and never reads the output back.
                StTimerShell.NewTimer.SetOneGenericOutput(value ? 1 : 0, DradeZa.Quantum.Core.TfGenOutputID.MEET_AREA_4);
            }
        }

        /// <summary>
        /// Always Collapsed, whatever the configuration.
        /// </summary>
        public Visibility MiscParametersVisibility => Visibility.Collapsed;

        public ObservableCollection<int> NbLanesList
        {
            get { return m_NbLanesList; }
            set
            {
                m_NbLanesList = value;
                this.NotifyPropertyChanged("NbLanesList");
            }
        }

        public int PoolLengthValue
        {
            get { return CurrentMeetGlobalsContext.PoolConfig.PoolLength.Value; }
            // Clamps before storing, so with limits 10 and 50 an input of 100 stores 50. Every set
            // saves locally, even when the value is unchanged.
            set
            {
                int iMax = CurrentMeetGlobalsContext.TimingParams.PoolLengthMax;
                int iMin = CurrentMeetGlobalsContext.TimingParams.PoolLengthMin;
                int iValue = Math.Max(iMin, Math.Min(iMax, value));
                CurrentMeetGlobalsContext.PoolConfig.PoolLength.Value = iValue;
                CurrentMeetGlobalsContext.PoolConfig.Save(DrcCommitFlags.Local);
            }
        }


        private void OnCanUserModifyConfigChanged(System.ComponentModel.PropertyChangedEventArgs a)
        {
            // Writes made by code are ignored, which keeps the tab-entry update from prompting the
            // user.
            if (m_ChangedByCode)
                return;

            string propertyName = a.PropertyName;

            if (propertyName != "Value")
                return;


            // Only turning editing on asks for confirmation. Answering No sets Value back to
            // false, which re-enters this handler, but with Value false it returns without
            // prompting.
            if (CanUserModifyConfig.Value)
            {
                string msg = string.Format(TranslateProvider.GetTranslation("PoolConfig_ChangeWarning_TX", $"It is not recommended to change the pool configation when a schedule is already loaded.\nMaking change to the Pool configuration can affect the current schedule.\n Are you sure you want this ?"));
                string caption = TranslateProvider.GetTranslation("PoolConfig_WarningCaption_TX", "Warning");
                if (ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(msg, null, caption, CustomDialogButtons.YesNo, CustomDialogIcons.None, CustomDialogResults.Yes) == CustomDialogResults.No)
                    CanUserModifyConfig.Value = false;

            }
        }
        /// <summary>
        /// The parameter string is matched by substring. "Lane" or "Left" picks the lane-id or
        /// left-module column, and anything else picks the right module. "Invert" or "Up" picks the
        /// operation, and anything else rotates down.
        /// </summary>
        private void OnLaneButtons(object o)
        {
            var s = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);
            List<int> ll = new List<int>();
            foreach (MvvmExtCstPoolConfigOneLane lane in CurrentMeetGlobalsContext.PoolConfig.Lanes)
            {
                int i = 0;
                if (s.Contains("Lane"))
                    i = lane.m_LaneID.Value;
                else if (s.Contains("Left"))
                    i = lane.m_LeftModuleID.Value;
                else
                    i = lane.m_RightModuleID.Value;

                ll.Add(i);
            }


            // "Invert" is tested first, so a parameter containing both "Invert" and "Up" inverts.
            // With ids 1,2,3,4: Up gives 2,3,4,1, Down gives 4,1,2,3, and Invert gives 4,3,2,1.
            if (s.Contains("Invert"))
                Invert(ll);
            else if (s.Contains("Up"))
                Increment(ll);
            else Decrement(ll);


            // Writes back in enumeration order, so the nth lane receives the nth value of the
            // transformed list.
            int n = 0;
            foreach (MvvmExtCstPoolConfigOneLane lane in CurrentMeetGlobalsContext.PoolConfig.Lanes)
            {
                int i = ll[n++];
                if (s.Contains("Lane"))
                    lane.m_LaneID.Value = i;
                else if (s.Contains("Left"))
                    lane.m_LeftModuleID.Value = i;
                else
                    lane.m_RightModuleID.Value = i;
            }

            // Called once, after every lane has its new value.
            CurrentMeetGlobalsContext.PoolConfig.UpdateDictionaries();
        }

        private bool CanOnButtons(object o) { return true; }
        private void OnButtons(object o)
        {
            var s = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);

            // A null or non-string parameter does nothing, and an unknown string matches no case.
            if (s != null)
            {
                switch (s)
                {
                    case "0-9":
                        CurrentMeetGlobalsContext.PoolConfig.SetTenLanes(0);
                        break;
                    case "1-10":
                        CurrentMeetGlobalsContext.PoolConfig.SetTenLanes(1);
                        break;
                    case "1-8":
                        CurrentMeetGlobalsContext.PoolConfig.SetEightLanes();
                        break;
                    // The config is saved before it is copied into the heats.
                    case "Save":
                        CurrentMeetGlobalsContext.PoolConfig.Save();
                        UpdateAllPoolConfigs();
                        break;
                    case "Cancel":
                        CurrentMeetGlobalsContext.PoolConfig.Cancel(true);
                        break;
                    case "Browse":
                        DrcApp.Browse();
                        break;
                    case "Up":
                        // Steps the selected left lane up by one unless nothing is selected (-1)
                        // or it already equals the lane count. With 8 lanes, 7 becomes 8 and 8
                        // stays 8.
                        if (LeftLaneSelectedItem.Value != -1 && LeftLaneSelectedItem.Value != CurrentMeetGlobalsContext.PoolConfig.NbLanes.Value)
                            LeftLaneSelectedItem.Value += 1;
                        break;
                    case "SaveDefault":
                        {
                            // The default config is switched to DbOnly for the copy and the local
                            // save, then set back to AutoSync with all three flags true.
                            GlobalsCtx.PoolConfig.SetDrcDataMode(DrcDataMode.DbOnly, false, false, false);
                            CurrentMeetGlobalsContext.PoolConfig.CopyTo(GlobalsCtx.PoolConfig);
                            GlobalsCtx.PoolConfig.Save(DrcCommitFlags.Local);
                            GlobalsCtx.PoolConfig.SetDrcDataMode(DrcDataMode.AutoSync, true, true, true);
                        }
                        break;
                    case "RestoreDefault":
                        // Copies in the opposite direction with CopyTo2 and refreshes the UI.
                        // Unlike SaveDefault, no Save is called here.
                        GlobalsCtx.PoolConfig.CopyTo2(CurrentMeetGlobalsContext.PoolConfig);
                        CurrentMeetGlobalsContext.PoolConfig.ResetUI();
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the home message. It removes the accelerators and both message registrations,
        /// then stores null under "PoolConfigView" in the shared dictionary.
        /// </summary>
        private void OnLeaveView(Int64 dummy1, Int64 dummy2, Object param1, Object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);

            AQKeyboard.RemoveMyAccellerators(this, true);
            RegisterMyDrcMessages(false);
            CurrentMeetGlobalsContext.PoolConfig.RegisterMyDrcMessages(false);
            Misc.AddToDictionnary("PoolConfigView", null);
        }

        private void OnSelectedTabChanged(Int64 prevSelectedTab, Int64 selectedTab, Object param1, Object param2)
        {
            // The message carries tab indices as Int64; they are narrowed to int before the enum
            // cast.
            var newSelectedTab = (RaceTabs)(int)selectedTab;
            var oldSelectedTab = (RaceTabs)(int)prevSelectedTab;
            if (newSelectedTab == RaceTabs.PoolConfig)
            {
                PoolLengthValue = PoolLengthValue; // CurrentPoolConfig may have been updated
                this.NotifyPropertyChanged(nameof(CurrentMeetGlobalsContext));

                //Force show the pool config
                RaceViewModel.m_PreviousSelectedTab = (int)(newSelectedTab); //Avoid to have Race view inlights.
                // Editing starts allowed and is switched off by either check below.
                bool fAllowUserModify = true;
                CurrentMeetGlobalsContext.PoolConfig.RegisterMyDrcMessages(true);
                var tvm = Misc.GetFromDictionnary("TimingViewModel") as TimingViewModel;
                if (tvm != null && tvm.CurrentHeat.Value != null)
                {
                    fAllowUserModify = false;
                }
                // => don't allow to change Pool if we have a schedule entry with at least one heat
                foreach (MvvmExtCstScheduleOneEntry schedule in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
                {
                    if (schedule.Heats.Count > 0)
                    {
                        fAllowUserModify = false;
                        break;
                    }
                }
                // The flag brackets the write so OnCanUserModifyConfigChanged returns early.
                m_ChangedByCode = true;
                CanUserModifyConfig.Value = fAllowUserModify;
                m_ChangedByCode = false;
            }
            else if (oldSelectedTab == RaceTabs.PoolConfig)
            {
                CurrentMeetGlobalsContext.PoolConfig.RegisterMyDrcMessages(false);
                TimerActionAccess.Instance.EnableAllContactAccordingToPoolConfig(CurrentMeetGlobalsContext.PoolConfig);
            }
        }

        /// <summary>
        /// Only heats whose status is Idle take the new config; heats in any other status keep the
        /// copy they already hold.
        /// </summary>
        private void UpdateAllPoolConfigs()
        {
            foreach (MvvmExtCstScheduleOneEntry schedule in RaceContext.ScheduleEntries)
            {
                foreach (MvvmExtCstCompOneHeat heat in schedule.Heats)
                {
                    if (heat.ExtHeatStatus.Value == RacesStatus.Idle)
                        CurrentMeetGlobalsContext.PoolConfig.CopyTo(heat.PoolConfig);
                }
            }
        }

        /// <summary>
        /// Rotates left: the first value moves to the end, so 1,2,3 becomes 2,3,1.
        /// </summary>
        private void Increment(List<int> ll)
        {
            int i = (int)ll[0];
            ll.RemoveAt(0);
            ll.Add(i);
        }

        private void Invert(List<int> ll)
        {
            ll.Reverse();
        }

        /// <summary>
        /// Rotates right: the last value moves to the front, so 1,2,3 becomes 3,1,2.
        /// </summary>
        private void Decrement(List<int> ll)
        {
            int i = (int)ll[ll.Count - 1];
            ll.RemoveAt(ll.Count - 1);
            ll.Insert(0, i);
        }

        /// <summary>
        /// The loop runs from m_MinLanes + 1 through m_MaxLanes inclusive and appends to the list
        /// created with its field.
        /// </summary>
        private void CreateNbLaneList()
        {
            for (var i = m_MinLanes + 1; i < m_MaxLanes + 1; i++)
            {
                NbLanesList.Add(i);
            }
        }

        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();

            if (DesignModeHelper.IsInDesignModeStatic)
                return;
        }
    }
}
