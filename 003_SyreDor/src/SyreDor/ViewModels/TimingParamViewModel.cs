/*
 * Edits timing display settings for the whole application or for one meet: the colours and frame
 * radius for arming, armed, waiting-touch and selected-side states, plus arming times for the
 * current pool length. The constructor builds the bound wrappers, loads them from the active
 * globals context and fills the meet list from the data folder's subdirectories. It then wires
 * change handlers and registers for DRC messages. Picking a meet switches the DRC file and reloads
 * the wrappers, while user edits to the wrappers are written back into the context's timing
 * parameters. Apply saves and copies the parameters into the global context, and Cancel restores
 * them and refreshes every bound value.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.Translation;



namespace SyreDor.ViewModels
{
    public class TimingParamViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Root folder holding one subdirectory per meet plus the shared "Globals" file; it is
        /// created on construction if absent and scanned by UpdateMeetsList.
        /// </summary>
        private readonly string m_MeetsDirectory = App.DRCSwimmingDataFolder;

        /// <summary>
        /// True while UpdateSettings copies stored values into the wrappers, so OnHandleParamChange
        /// skips those events. Without it, setting Color1 during a reload would write Color2 to
        /// Color4 and Radius, still holding the previous context's values, into the newly loaded
        /// context.
        /// </summary>
        private bool m_IsUpdating;

        /// <summary>
        /// Null whenever the messages are not registered; RegisterMyDrcMessages creates it on
        /// registration and drops it on unregistration.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        #region Public Method

        /// <summary>
        /// Reads and writes the 25 m field only when the pool length is exactly 25; any other
        /// length, such as 50 or 33, uses the 50 m field. Nothing is cached, so bindings only see a
        /// new value when a change notification is raised, as Cancel does.
        /// </summary>
        public int ArmingTime
        {
            get
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                {
                    return CurrentMeetGlobalsCtx.TimingParams.ArmTime25m;
                }
                else
                {
                    return CurrentMeetGlobalsCtx.TimingParams.ArmTime50m;
                }
            }
            set
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                {
                    CurrentMeetGlobalsCtx.TimingParams.ArmTime25m = value;
                }
                else
                {
                    CurrentMeetGlobalsCtx.TimingParams.ArmTime50m = value;
                }
            }
        }

        /// <summary>
        /// Same pool-length selection as ArmingTime, applied to the arming time used at the start.
        /// </summary>
        public int ArmingTimeAtStart
        {
            get
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                {
                    return CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m;
                }
                else
                {
                    return CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m;
                }
            }
            set
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                {
                    CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m = value;
                }
                else
                {
                    CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m = value;
                }
            }
        }
        

        public CustomDataWrapper<bool> AdvancedView { get; set; }
        /// <summary>
        /// Colour wrappers hold colour names drawn from ColorList; edits to them and to Radius are
        /// pushed into TimingParams by OnHandleParamChange.
        /// </summary>
        public CustomDataWrapper<string> Color1 { get; set; }
        public CustomDataWrapper<string> Color2 { get; set; }
        public CustomDataWrapper<string> Color3 { get; set; }
        public CustomDataWrapper<string> Color4 { get; set; }
        public CustomDataWrapper<int> Radius { get; set; }

        public CustomDataWrapper<bool> ShowMeetSelectionCombo { get; set; }

        /// <summary>
        /// Filled once with the names of the static properties of System.Windows.Media.Colors.
        /// </summary>
        public ObservableCollection<string> ColorList { get; set; }

        #endregion PUBLIC METHOD

        #region Constructor

        public TimingParamViewModel()
        {
            // In the designer the constructor stops here, so no folder, DRC file or message
            // endpoint is touched and the wrapper properties stay null.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        #endregion CONSTRUCTOR

        #region Private Method

        /// <summary>
        /// Order matters: the wrappers must exist before UpdateSettings assigns them, and the meet
        /// list is built before the CurrentMeet handler is attached.
        /// </summary>
        private void ExtendedConstructor()
        {
            if (!Directory.Exists(m_MeetsDirectory))
            {
                Directory.CreateDirectory(m_MeetsDirectory);
            }

            ButtonsCommand = new StCommand();

            CurrentMeet = new CustomDataWrapper<Meet>();

            AdvancedView = new CustomDataWrapper<bool>();

            Color1 = new CustomDataWrapper<string>();
            Color2 = new CustomDataWrapper<string>();
            Color3 = new CustomDataWrapper<string>();
            Color4 = new CustomDataWrapper<string>();
            Radius = new CustomDataWrapper<int>();
            ColorList = new ObservableCollection<string>();

            ShowMeetSelectionCombo = new CustomDataWrapper<bool>();

            UpdateSettings();

            ButtonsCommand.CanExecuteDelegate = CanOnButtons;
            ButtonsCommand.ExecuteDelegate = OnButtons;

            UpdateMeetsList();

            // Attached only after UpdateMeetsList, so the repeated assignments to
            // CurrentMeet.Value during the scan do not switch DRC files; later selections do.
            CurrentMeet.PropertyChanged += (s, a) => OnHandleCurrentMeetChange(a);
            Color1.PropertyChanged += (s, a) => OnHandleParamChange(a);
            Color2.PropertyChanged += (s, a) => OnHandleParamChange(a);
            Color3.PropertyChanged += (s, a) => OnHandleParamChange(a);
            Color4.PropertyChanged += (s, a) => OnHandleParamChange(a);
            Radius.PropertyChanged += (s, a) => OnHandleParamChange(a);

            // The meet selection combo starts visible and is hidden when meet command 0 arrives.
            ShowMeetSelectionCombo.Value = true;

            RegisterMyDrcMessages(true);
        }

        #region DRC

        /// <summary>
        /// Safe to call repeatedly: registering while already registered, or unregistering while
        /// not registered, returns without doing anything.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
            {
                return;
            }
            if (!fRegister && m_MyDrcMessageList == null)
            {
                return;
            }

            //Create the endpoint if not exists
            if (m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }

            //Register/Unregister
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_CMD.ToString(), OnMeetCmd);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

            //Remove the endpoint when unregistering
            if (!fRegister)
            {
                // Clearing the list lets a later call with true build a fresh endpoint instead of
                // returning early.
                m_MyDrcMessageList = null;
            }
        }

        private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);

            // Only the waiting-parameters tab triggers a refresh; the notification makes bindings
            // re-read the whole context, including values changed elsewhere.
            if ((TWNewParamsTabDisplay)selectedTab == TWNewParamsTabDisplay.TwWaitingParametersPage)
            {
                this.NotifyPropertyChanged(nameof(CurrentMeetGlobalsCtx));
            }
        }
        /// <summary>
        /// The home event detaches all three handlers, so this view model ignores further meet and
        /// tab messages until RegisterMyDrcMessages(true) runs again.
        /// </summary>
        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            RegisterMyDrcMessages(false);
        }

        private void OnMeetCmd(long cmd, long dummy2, object meet, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);

            // Only command 0 is acted on; it hides the meet combo and reloads the wrappers from
            // whichever context is active now.
            switch (cmd)
            {
                case 0:
                    ShowMeetSelectionCombo.Value = false;
                    UpdateSettings();
                    break;
            }
        }

        #endregion DRC


        /// <summary>
        /// Pulls the active context's timing values into the bound wrappers and guarantees the
        /// colour list is populated.
        /// </summary>
        private void UpdateSettings()
        {
            m_IsUpdating = true;

            // The list is filled only on the first call; later calls just refresh its default view
            // so bound selectors re-evaluate against the current values.
            if (ColorList.Count == 0)
            {
                foreach (PropertyInfo oPropertyInfo in typeof(Colors).GetProperties()) { ColorList.Add(oPropertyInfo.Name); }//Add colors availables
            }
            ICollectionView view = CollectionViewSource.GetDefaultView(ColorList);
            if (view != null)
            {
                view.Refresh();
            }

            //Set views
            Color1.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorArming;
            Color2.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorArmed;
            Color3.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorWaitingTouch;
            Radius.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.Arming_Frame_Radius;
            Color4.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.ColorSelectedSide;

            m_IsUpdating = false;
        }


        #endregion PRIVATE METHOD

        #region Public Properties

        /// <summary>
        /// Returns whatever context the singleton holds at the moment, so after ChangeDrcFile every
        /// property reading it sees the newly loaded file.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            }
        }


        /// <summary>
        /// Gets or sets the ButtonsCommand.
        /// </summary>
        /// <value>The ButtonsCommand.</value>
        public StCommand ButtonsCommand { get; private set; }

        /// <summary>
        /// The current meet
        /// </summary>
        public CustomDataWrapper<Meet> CurrentMeet { get; set; }
        /// <summary>
        /// UpdateMeetsList clears and refills this same instance rather than replacing it, so its
        /// setter is not involved there.
        /// </summary>
        private ObservableCollection<Meet> m_MeetsList = new ObservableCollection<Meet>();
        public ObservableCollection<Meet> MeetsList
        {
            get
            {
                return m_MeetsList;
            }
            set
            {
                m_MeetsList = value;
                this.NotifyPropertyChanged(nameof(MeetsList));
            }
        }

        /// <summary>
        /// Passes straight through to a static flag on MvvmExtCstRecordEntry, so its value is
        /// shared rather than held per view model.
        /// </summary>
        public bool AutomaticallyUpdateRecords
        {
            get
            {
                return MvvmExtCstRecordEntry.AutomaticallyUpdateRecords;
            }
            set
            {
                MvvmExtCstRecordEntry.AutomaticallyUpdateRecords = value;
            }
        }
        #endregion PUBLIC PROPERTIES

        #region Private Methods

        private bool CanOnButtons(object o)
        {
            // Apply and Cancel are enabled only while the parameters have unsaved changes; any
            // other command parameter is always enabled.
            switch (o as string)
            {
                case "ApplyParams":
                    return CurrentMeetGlobalsCtx.Params.IsDirty;
                case "CancelParams":
                    return CurrentMeetGlobalsCtx.Params.IsDirty;
            }
            return true;
        }

        private void OnButtons(object o)
        {
            string sButton = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, sButton);
            switch (sButton)
            {
                case "ApplyParams":
                    // Saves with flush first, then copies each parameter's value into the
                    // application-wide context by its key, keeping that context's in-memory values
                    // in step with what was saved.
                    CurrentMeetGlobalsCtx.Params.Save(DrcCommitFlags.Flush);
                    GlobalsContext oCurrentGlobalContext = DRCAccessGlobals.Instance.GlobalsCtx;
                    foreach (MvvmExtCstSetupParam oSetupParam in CurrentMeetGlobalsCtx.Params)
                    {
                        oCurrentGlobalContext.Params[oSetupParam.ObjectInfo.Key].Value.Value = oSetupParam.Value.Value;
                    }
                    break;
                case "CancelParams":
                    // Cancel(true) restores the parameters; ArmingTime, ArmingTimeAtStart and
                    // AutomaticallyUpdateRecords read their sources directly, so they need
                    // explicit notifications to refresh.
                    CurrentMeetGlobalsCtx.Params.Cancel(true);
                    // The screen shows the restored values, and the colour and radius wrappers hold them again.
                    UpdateSettings();
                    this.NotifyPropertyChanged(nameof(CurrentMeetGlobalsCtx));
                    this.NotifyPropertyChanged(nameof(ArmingTime));
                    this.NotifyPropertyChanged(nameof(ArmingTimeAtStart));
                    this.NotifyPropertyChanged(nameof(AutomaticallyUpdateRecords));
                    break;
            }
        }

        #region Meet

        /// <summary>
        /// Rebuilds the meet list: entry 0 is the translated "Global" item without a path, followed
        /// by one entry per meet subdirectory.
        /// </summary>
        private void UpdateMeetsList()
        {
            string[] directories = Directory.GetDirectories(m_MeetsDirectory);
            MeetsList.Clear();

            Meet newMeet0 = new Meet();
            newMeet0.Name.Value = TranslateProvider.GetTranslation("AQParameters_Global_LB", "Global");

            MeetsList.Add(newMeet0);

            foreach (string directory in directories)
            {
                // The check runs on the full path, so any directory whose path contains that
                // marker is left out.
                if (directory.Contains("TOBEDELETED"))
                {
                    continue;
                }

                Meet newMeet = new Meet();
                // The name is the text after the last backslash, so a directory "D:\Swim\Meet1"
                // yields "Meet1".
                newMeet.Name.Value = directory.Substring(directory.LastIndexOf("\\") + 1);
                newMeet.Path.Value = directory;
                CurrentMeet.Value = newMeet;
                // Race and competitor counts come from the meet's MeetInformations.xml when
                // present; otherwise both show "0".
                if (File.Exists(newMeet.Path + "\\" + "MeetInformations.xml"))
                {
                    QuantumAQMeetOptions myQuantumOptions = XmlOptions.ReadOptions<QuantumAQMeetOptions>(newMeet.Path + "\\" + "MeetInformations.xml");
                    newMeet.NbOfRaces.Value = myQuantumOptions.MeetOptions.NbOfRaces.ToString();
                    newMeet.NbOfCompetitors.Value = myQuantumOptions.MeetOptions.NbOfCompetitors.ToString();
                }
                else
                {
                    newMeet.NbOfRaces.Value = "0";
                    newMeet.NbOfCompetitors.Value = "0";
                }
                newMeet.CreationDate.Value = File.GetCreationTime(directory).ToLongDateString();
                MeetsList.Add(newMeet);
            }

            if (MeetsList.Count <= 0 && CurrentMeet != null)
            {
                return;
            }


            if (CurrentMeet != null)
            {
                // Whatever the loop assigned, selection ends on the "Global" entry.
                CurrentMeet.Value = MeetsList[0];
            }

            this.NotifyPropertyChanged(nameof(MeetsList));

        }

        private void OnHandleCurrentMeetChange(PropertyChangedEventArgs a)
        {
            // Only changes of the selected value matter; other property notifications from the
            // wrapper are ignored.
            if (a.PropertyName != "Value") { return; };

            // The entry is recognised by its translated label, so a meet directory with exactly
            // that name would also load the shared Globals file.
            if (CurrentMeet.Value.Name.Value == TranslateProvider.GetTranslation("AQParameters_Global_LB", "Global"))
            {
                DRCAccessGlobals.Instance.ChangeDrcFile(Path.Combine(App.DRCSwimmingDataFolder, "Globals"));
            }
            else
            {
                // Each meet keeps its own "Globals" file inside its directory, for example
                // "D:\Swim\Meet1\Globals".
                DRCAccessGlobals.Instance.ChangeDrcFile(CurrentMeet.Value.Path + "\\Globals");
            }

            UpdateSettings();
        }

        #endregion Meet

        /// <summary>
        /// Any single edit writes all five values back together, which works because every wrapper
        /// holds the context's current value after UpdateSettings.
        /// </summary>
        private void OnHandleParamChange(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value" || m_IsUpdating) { return; };

            CurrentMeetGlobalsCtx.TimingParams.ColorArming = Color1.Value;
            CurrentMeetGlobalsCtx.TimingParams.ColorArmed = Color2.Value;
            CurrentMeetGlobalsCtx.TimingParams.ColorWaitingTouch = Color3.Value;
            CurrentMeetGlobalsCtx.TimingParams.ColorSelectedSide = Color4.Value;
            CurrentMeetGlobalsCtx.TimingParams.Arming_Frame_Radius = Radius.Value;

        }

        #endregion PRIVATE METHODS
    }
}
