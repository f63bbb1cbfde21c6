/*
 * Backs the meet manager screen: it lists the meet folders under the data folder, then opens,
 * creates and deletes meets. Opening a meet points the DRC data files at that meet's folder and
 * announces the change through AQ messages. The constructor creates the data folder if needed,
 * finishes deletions left pending in Meet2Delete.xml, builds the list and preselects the last
 * meet. Buttons, script commands and double clicks all route into OpenMeet, CreateNewMeet and
 * DeleteMeet, which share the static m_CurrentMeet and the DWSelectedMeetInLB selection. The home
 * message saves counts, stores the last meet name, closes the current meet and stops all
 * listening.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.Commanding;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Views;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Services;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.Translation;

namespace SyreDor.ViewModels
{
    /// <summary>
    /// Meet manager view model.
    /// Define all manager of meets functions (Open,Close,Delete,Create,Change...)
    /// </summary>
    public class MeetManagerViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so its value is shared by every instance of this view model.
        /// </summary>
        public static bool m_EventTabShown;
        public static bool m_EventTabIndex;
        /// <summary>
        /// The open meet, shared by all instances: SetCurrentMeet sets it, OnLeaveView clears it,
        /// and CanOnButtons and UpdateMeetsList read it.
        /// </summary>
        public static Meet m_CurrentMeet;
        IOSetupContext m_MyIOSetupContext;
        /// <summary>
        /// Set once in the constructor; OnMouseDoubleClick measures against it to drop double
        /// clicks that arrive right after the view is built.
        /// </summary>
        StTime TimeOfConstruction;
        ObservableCollection<Meet> m_MeetsList = new ObservableCollection<Meet>();
        public StCommand ButtonsCommand { get; private set; }

        public StCommand ScriptCommand { get; private set; }

        public StCommand MouseDoubleClick { get; private set; }
        AQDrcMessageList m_MyDrcMessageList;



        /// <summary>
        /// In the designer the constructor stops here, so no folders are created, no files are read
        /// and no messages are registered.
        /// </summary>
        public MeetManagerViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        /// <summary>
        /// The order matters: every wrapper must exist before UpdateMeetsList, UpdateHeaders and
        /// the command delegates touch them, and DeletePendingMeets runs before UpdateMeetsList so
        /// that folders it removes are not listed.
        /// </summary>
        private void ExtendedConstructor()
        {
            // Initialize header wrappers to get header translated correctly.
            NameHeader = new CustomDataWrapper<string>();
            NbRacesHeader = new CustomDataWrapper<string>();
            NbCompetitorsHeader = new CustomDataWrapper<string>();
            CreationDateHeader = new CustomDataWrapper<string>();
            DWSelectedMeetInLB = new CustomDataWrapper<Meet>();
            CurrentMeetIndex = new CustomDataWrapper<int>();
            IsScheduleAvailable = new CustomDataWrapper<bool>();
            IsStartListAvailable = new CustomDataWrapper<bool>();
            IsCompetitorsListAvailable = new CustomDataWrapper<bool>();
            IsRecordsListAvailable = new CustomDataWrapper<bool>();
            AreActionEnabled = new CustomDataWrapper<bool>();
            EnableMeetGroupBox = new CustomDataWrapper<bool>();
            SelectedMeets = new ObservableCollection<Meet>();

            // Check if meet and race directory exists. Create it if not.
            if (!Directory.Exists(MeetsDirectory))
            {
                Directory.CreateDirectory(MeetsDirectory);
            }

            // Meet actions stay disabled until OpenMeet sets this flag to true.
            AreActionEnabled.Value = false;
            EnableMeetGroupBox.Value = true; // You can always open a meet when you enter this view
            IsScheduleAvailable.Value = true;
            IsStartListAvailable.Value = true;
            IsCompetitorsListAvailable.Value = true;
            IsRecordsListAvailable.Value = true;

            // Deletions that failed earlier because a folder was in use are retried here, before
            // the list is built.
            DeletePendingMeets();
            UpdateMeetsList();
            UpdateHeaders();

            DWSelectedMeetInLB.PropertyChanged += (s, a) =>
            {
            };
            ButtonsCommand = new StCommand()
            {
                CanExecuteDelegate = CanOnButtons,
                ExecuteDelegate = OnButtons
            };

            MouseDoubleClick = new StCommand()
            {
                ExecuteDelegate = OnMouseDoubleClick
            };

            // The timestamp is taken after the list is loaded, so the double-click filter counts
            // from the end of construction.
            TimeOfConstruction = new StTime(); TimeOfConstruction.Now(); // Say Up And Run
            // Guarded inside, so a second call while registered does nothing.
            RegisterMyDrcMessages(true);

            this.ScriptCommand = new StCommand()
            {
                CanExecuteDelegate = (c) => { return true; },
                ExecuteDelegate = OnScriptCommand
            };

            // The type name is the key under which test scripts reach ScriptCommand.
            TestScripts.Instance.RegisterForTestScripts(this.GetType().Name, this, this.GetType());
            AQKeyboard.AddMyAccellerators(this);
            // OnLeaveView clears this same dictionary key.
            Misc.AddToDictionnary("MeetManagerViewModel", this);

            // Preselect la dernière réunion en sélection
            string sLastMeetName = DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet;
            if (sLastMeetName != "")
            {
                // If no listed folder has the stored name, FirstOrDefault yields null and nothing
                // is selected.
                DWSelectedMeetInLB.Value =  MeetsList.FirstOrDefault(p => p.Name.Value == sLastMeetName);
            }
        }

        /// <summary>
        /// Register/Unregister any messages this view model will listen to on the AQ message bus.
        /// </summary>
        /// <param name="fRegister">If true, messages are registered. Otherwise, they are unregistered.</param>
        /// <remarks>
        /// NOTE: it is the caller's responsibility to assure that this method is not twice registered or unregistered without an
        /// existing registration.
        /// </remarks>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            // These two guards make repeated register or unregister calls no-ops: a non-null list
            // means the messages are already registered.
            if (fRegister && m_MyDrcMessageList != null)
                return;
            if (!fRegister && m_MyDrcMessageList == null)
                return;

            if (m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }

            // The same call registers or unregisters, depending on fRegister, so both messages are
            // always handled together.
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), new StNetTask(OnLeaveView));
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), new StNetTask(OnSelectedTabChanged));

            if (!fRegister)
            {
                // Dropping the list lets the next register call start with a fresh one.
                m_MyDrcMessageList = null;
            }

        }

        #region Properties
        /// <summary>
        /// The meet highlighted in the list; Open, Delete and the script commands act on it, not on
        /// m_CurrentMeet.
        /// </summary>
        public CustomDataWrapper<Meet> DWSelectedMeetInLB { get; set; }

        public CustomDataWrapper<int> CurrentMeetIndex { get; set; }
        public CustomDataWrapper<string> NameHeader { get; set; }
        public CustomDataWrapper<string> NbRacesHeader { get; set; }
        public CustomDataWrapper<string> NbCompetitorsHeader { get; set; }
        public CustomDataWrapper<string> CreationDateHeader { get; set; }
        public CustomDataWrapper<bool> IsScheduleAvailable { get; private set; }
        public CustomDataWrapper<bool> IsStartListAvailable { get; private set; }
        public CustomDataWrapper<bool> IsCompetitorsListAvailable { get; private set; }
        public CustomDataWrapper<bool> IsRecordsListAvailable { get; private set; }
        public CustomDataWrapper<bool> AreActionEnabled { get; private set; }
        public CustomDataWrapper<bool> EnableMeetGroupBox { get; set; }
        /// <summary>
        /// Replacing the whole collection raises a change notification; changes to its items rely
        /// on the collection's own events.
        /// </summary>
        public ObservableCollection<Meet> MeetsList
        {
            get
            {
                return m_MeetsList;
            }
            set
            {
                m_MeetsList = value;
                NotifyPropertyChanged("MeetsList");
            }
        }

        /// <summary>
        /// DrcSwimmingData root folder.
        /// </summary>
        public static string MeetsDirectory
        {
            get
            {
                return App.DRCSwimmingDataFolder;
            }
        }

        /// <summary>
        /// Fetched lazily from the setup manager on the first get; setting null makes the next get
        /// fetch it again.
        /// </summary>
        public IOSetupContext MyIOSetupContext
        {
            get
            {
                if (m_MyIOSetupContext == null)
                {
                    m_MyIOSetupContext = DRCAccessIOSetupContextMgr.Instance.IOSetupContext;
                }
                return m_MyIOSetupContext;
            }
            set
            {
                m_MyIOSetupContext = value;
            }
        }
        #endregion
        /// <summary>
        /// The comparison is against the construction time, not the previous click: any double
        /// click within 500 StTime units of construction is ignored.
        /// </summary>
        private void OnMouseDoubleClick(object o)
        {
            try
            {
                StTime tCurrentTime = new StTime();
            tCurrentTime.Now();

            // Filter too close double click events (duplicate events)                 
            if (tCurrentTime.Time - TimeOfConstruction.Time < 500)    
                return;

            OpenMeet();
            // OpenMeet already clears this flag; setting it again here has the same effect.
            EnableMeetGroupBox.Value = false;
        }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Commands have the form "Name|arg". Step holds a progress marker that is written to the
        /// log when an exception is caught.
        /// </summary>
        private void OnScriptCommand(object o)
        {
            int step = 0;
            try
            {
                var tCmnd = o as string;
                if (tCmnd.Length == 0) return;
                string[] tArgList = tCmnd.Split('|');

                switch (tArgList[0])
                {
                    case "SelectMeet":
                        step = 10;
                        // "SelectMeet|2" selects the third meet. A non-numeric argument makes
                        // TryParse yield 0, which selects the first meet. An index at or past the
                        // end is ignored.
                        if (tArgList.Count() <= 1) break;
                        int tMeetIndex;
                        Int32.TryParse(tArgList[1], out tMeetIndex);
                        if (tMeetIndex >= MeetsList.Count()) break;
                        DWSelectedMeetInLB.Value = MeetsList[tMeetIndex];
                        NotifyPropertyChanged("MeetsList");
                        break;
                    // Opens the meet currently held in DWSelectedMeetInLB, so a SelectMeet
                    // normally comes first.
                    case "OpenMeet":
                        step = 20;
                        OpenMeet();
                        break;
                    case "NewMeet":
                        // The list count is appended to the name, so "NewMeet|Test" with 3 listed
                        // meets creates "Test3". The form is built but never shown; only its
                        // ImportCompetitorFromLastMeet value is read.
                        if (tArgList.Count() <= 1) break;
                        string sNewMeetName = tArgList[1] + MeetsList.Count().ToString();
                        NewMeetFormView mView = new NewMeetFormView();
                        NewMeetFormViewModel op = mView.DataContext as NewMeetFormViewModel;
                        if (op == null) break;

                        CreateNewMeet(sNewMeetName, op.ImportCompetitorFromLastMeet);
                        break;
                    case "DeleteMeet":
                        // Passing false deletes the selected meet without asking for confirmation.
                        DeleteMeet(false);
                        break;
                }
            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().ToString(), MethodInfo.GetCurrentMethod().Name, step, e.Message, EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Decides which buttons are enabled from the command string; any string not listed below
        /// yields false.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            switch (o as string)
            {
                case "Open":
                    return DWSelectedMeetInLB.Value != null;
                case "New":
                    return true;
                case "Change":
                    // Change needs an open meet, whatever is selected.
                    return m_CurrentMeet != null;
                case "Delete":
                    // Delete is disabled when the selected row is the open meet. With no meet open
                    // and nothing selected, both sides are null, so Delete is also disabled.
                    return !(m_CurrentMeet == DWSelectedMeetInLB.Value);
                default:
                    break;
            }
            return false;
        }
        private void OnButtons(object o)
        {
            var sCmnd = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodInfo.GetCurrentMethod().Name, sCmnd);
            switch (sCmnd)
            {
                case "Open":
                    OpenMeet();
                    break;
                case "New":
                    // The name is read after CreateMyPopup returns. An empty name means nothing is
                    // created. A new meet is also opened at once, because CreateNewMeet selects
                    // it.
                    NewMeetFormView mView = new NewMeetFormView();
                    NewMeetFormViewModel op = mView.DataContext as NewMeetFormViewModel;

                    AQPopupsAccess.Instance.CreateMyPopup(mView, this, "");

                    if (op.NewMeetName.Value.Length > 0)
                    {
                        CreateNewMeet(op.NewMeetName.Value, op.ImportCompetitorFromLastMeet);
                        OpenMeet();
                    }
                    break;
                case "Delete":
                    // A snapshot is taken so the loop is unaffected if SelectedMeets changes while
                    // meets are removed. Each meet is selected before DeleteMeet runs, because
                    // DeleteMeet acts on the selection, and the default argument asks for
                    // confirmation once per meet.
                    var selectedMeets = this.SelectedMeets.ToArray();
                    foreach (var m in selectedMeets)
                    {
                        this.DWSelectedMeetInLB.Value = m;
                        this.DeleteMeet();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Callback function for TVShell 'main menu bar notification' messages.
        /// This function cleans up, prepares to go to another meet.
        /// </summary>
        private void OnLeaveView(long lDummy1, long lDummy2, object oParam1, object oParam2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, string.Format("On Message{0} {1}", GetType(), MethodInfo.GetCurrentMethod().Name));
            UpdateMeetInformations();
            RegisterMyDrcMessages(false);     // Stop listening for Messages
            if (m_CurrentMeet != null)
                DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet = m_CurrentMeet.Name.Value;
            CloseCurrentMeet();
            Misc.AddToDictionnary("MeetManagerViewModel", null);
            Misc.AddToDictionnary("MeetManagerView", null);
            foreach (MvvmExtCstScheduleOneEntry oRaceEntry in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
            {
                oRaceEntry.RegisterMyDrcMessages(false);
            }
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig.RegisterMyDrcMessages(false);
            SetDefaultMeet();   // Set back the DRC files to default. ( non Meet specific )
            m_CurrentMeet = null;
            TimingEventsManager.Instance.TimingEventCloseAll();
        }

        /// <summary>
        /// Only a switch to the meet tab does anything here. It rebuilds the list, which picks up
        /// folders added or removed while another tab was shown, and records the tab in
        /// RaceViewModel.
        /// </summary>
        private void OnSelectedTabChanged(long lPrevSelectedTab, long lSelectedTab, object oParam1, object oParam2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, string.Format("On Message{0} {1}", GetType(), MethodInfo.GetCurrentMethod().Name));
            RaceTabs eSelectedTab = (RaceTabs)lSelectedTab;
            RaceTabs ePrevSelectedTab = (RaceTabs)lPrevSelectedTab;
            switch (eSelectedTab)
            {
                case RaceTabs.RACE_TAB_MEET:
                    UpdateMeetsList();
                    RaceViewModel.m_PreviousSelectedTab = (int)eSelectedTab;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Filled by the view's multi-selection; only the Delete button reads it.
        /// </summary>
        public ObservableCollection<Meet> SelectedMeets { get; set; }
        #region PrivateMethods
        /// <summary>
        /// Update the header of the different columns to keep it up to date after changing translation
        /// </summary>
        private void UpdateHeaders()
        {
            NameHeader.Value = TranslateProvider.GetTranslation("MeetMgr_MeetNameHeader_TX","Name");
            NbRacesHeader.Value = TranslateProvider.GetTranslation("MeetMgr_NbRacesHeader_TX","Nb of Races");
            NbCompetitorsHeader.Value = TranslateProvider.GetTranslation("MeetMgr_NbCompetitorsHeader_TX","Nb of Competitors");
            CreationDateHeader.Value = TranslateProvider.GetTranslation("MeetMgr_CreationDateHeader_TX","Creation Date");
        }

        /// <summary>
        /// Delete meets in LOG if they are requested by the user ( a meet that was open in this machine can not be deleted by any other machine )
        /// </summary>
        private void DeletePendingMeets()
        {
            try
            {
                if (File.Exists(MeetsDirectory + "\\Meet2Delete.xml"))
                {
                    // The paths come from the file's Directories2Delete list; each folder is
                    // deleted with all its contents.
                    foreach (string sPath in ((QuantumAQMeetDelete)XmlOptions.ReadOptions<QuantumAQMeetDelete>(MeetsDirectory + "\\Meet2Delete.xml")).MeetDelete.Directories2Delete)
                    {
                        Directory.Delete(sPath, true);
                        List<string> tList = QuantumAQMeetDeleteAccess.Instance.MeetDelete.Directories2Delete;
                        tList.Remove(sPath);
                        QuantumAQMeetDeleteAccess.Instance.SaveOptions(MeetsDirectory + "\\Meet2Delete.xml");
                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Gets the current running DRC file path containing information about the meet.
        /// </summary>
        /// <returns>
        /// DRC file path. 
        /// </returns>
        private string GetCurrentDRCFilePath()
        {
            return Path.GetDirectoryName(DRCAccessRace.Instance.DrcFileName.Value);
        }

        /// <summary>
        /// Updates meet details based on the context.
        /// </summary>
        private void UpdateMeetInformations()
        {
            try
            {
                RaceContext cRaceContext = DRCAccessRace.Instance.RaceContext;
                CompetitorsContext cCompetitorsContext = DRCAccessCompetitors.Instance.CompetitorsContext;
                QuantumAQMeetOptions tMeetOptions = (QuantumAQMeetOptions)XmlOptions.ReadOptions<QuantumAQMeetOptions>(GetCurrentDRCFilePath() + "\\MeetInformations.xml");
                if (cCompetitorsContext != null)
                {
                    if (cCompetitorsContext.Competitors != null)
                    {
                        // The competitor count is written only when the context and its list both
                        // exist; otherwise the value already in the options object is saved.
                        QuantumAQMeetOptionsAccess.Instance.MeetOptions.NbOfCompetitors = cCompetitorsContext.Competitors.Count;
                    }
                }
                QuantumAQMeetOptionsAccess.Instance.MeetOptions.NbOfRaces = cRaceContext.ScheduleEntries.Count;
                QuantumAQMeetOptionsAccess.Instance.SaveOptions(GetCurrentDRCFilePath() + "\\MeetInformations.xml");
                if (m_CurrentMeet != null)
                {
                    m_CurrentMeet.NbOfCompetitors.Value = cCompetitorsContext.Competitors.Count.ToString();
                    m_CurrentMeet.NbOfRaces.Value = cRaceContext.ScheduleEntries.Count.ToString();
                    // Meet's count wrappers do not move the row, so the default view is refreshed
                    // to redraw the grid.
                    CollectionViewSource.GetDefaultView(MeetsList).Refresh();
                }
                // Clearing this makes later code that reads Competitors see null until the data is
                // loaded again.
                cCompetitorsContext.Competitors = null; // Discard the competitors to reduce memory usage

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates a list of meets based on various conditions.
        /// </summary>
        private void UpdateMeetsList()
        {
            Meet currentMeet = m_CurrentMeet;
            int iAux = CurrentMeetIndex.Value;

            // Each subfolder of the data folder is one meet, except those whose names end in
            // "Private".
            List<string> tAllMeetsList = Directory.GetDirectories(MeetsDirectory).ToList();
            var privateDir = tAllMeetsList.FirstOrDefault(s => s.EndsWith("Private"));
            if (privateDir != null)
            {
                tAllMeetsList.Remove(privateDir);
            }

            QuantumAQMeetDelete tToDelete=null;
            if(File.Exists(MeetsDirectory + "\\Meet2Delete.xml"))
            {
                tToDelete = (QuantumAQMeetDelete)XmlOptions.ReadOptions<QuantumAQMeetDelete>(MeetsDirectory + "\\Meet2Delete.xml");
            }

            // The list is rebuilt only when the number of folders not queued for deletion differs
            // from the number of listed meets. A rename that keeps the count the same leaves the
            // list as it was.
            if (tAllMeetsList.Count(s => tToDelete == null || !tToDelete.MeetDelete.Directories2Delete.Contains(s)) == MeetsList.Count)
            {
                return;
            }

            MeetsList.Clear();
            foreach (string sMeetPath in tAllMeetsList)
            {
                if (!sMeetPath.EndsWith("Private"))
                {
                    //Remove Meet that we cant be deleted at the first load of this view
                    //The meet will be deleted during the loading of the App
                    if (tToDelete != null)
                    {
                        bool shouldReturn = false;
                        foreach (string sDeletePattern in tToDelete.MeetDelete.Directories2Delete)
                        {
                            if (sDeletePattern == sMeetPath)
                            {
                                shouldReturn = true;
                                break;
                            }
                        }

                        if (shouldReturn)
                            continue;
                    }

                    // The folder name is the meet name: "<meets>\Spring" gives "Spring". A folder
                    // without MeetInformations.xml shows 0 races and 0 competitors.
                    Meet tMeet = new Meet();
                    tMeet.Name.Value = sMeetPath.Substring(sMeetPath.LastIndexOf("\\") + 1);
                    tMeet.Path.Value = sMeetPath;
                    tMeet.IsCurrentMeet.Value = false;
                    if (File.Exists(tMeet.Path + "\\MeetInformations.xml"))
                    {
                        QuantumAQMeetOptions tMeetOptions = (QuantumAQMeetOptions)XmlOptions.ReadOptions<QuantumAQMeetOptions>(tMeet.Path + "\\MeetInformations.xml");
                        tMeet.NbOfRaces.Value = tMeetOptions.MeetOptions.NbOfRaces.ToString();
                        tMeet.NbOfCompetitors.Value = tMeetOptions.MeetOptions.NbOfCompetitors.ToString();

                    }
                    else
                    {
                        tMeet.NbOfRaces.Value = "0";
                        tMeet.NbOfCompetitors.Value =  "0";
                    }

                    // The date shown is the folder's creation time in long date format.
                    tMeet.CreationDate.Value =System.IO.File.GetCreationTime(sMeetPath).ToLongDateString();

                    MeetsList.Add(tMeet);
                }
            }
            m_CurrentMeet = currentMeet;

            if (m_CurrentMeet != null)
            {
                m_CurrentMeet.IsCurrentMeet.Value = true;
            }

            CurrentMeetIndex.Value = iAux;
            NotifyPropertyChanged("MeetsList");
        }

        /// <summary>
        /// Deletes the specified meet.
        /// </summary>
        /// <param name="fAsk">If a prompt box should be presented to the user.</param>
        private void DeleteMeet(bool fAsk = true)
        {
            // The message is built before the try, so it needs a selected meet.
            var message = string.Format(TranslateProvider.GetTranslation("MeetManager_MeetDeleteWarning_TX", "Are you sure that you want to suppress {0}\n all the data will be lost!"), this.DWSelectedMeetInLB.Value.Name.Value);
            var caption = TranslateProvider.GetTranslation("MeetManager_WarningCaption_TX", "Warning");

            if (!fAsk || CustomDialogResults.Yes == ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(message, (object[])null, caption, CustomDialogButtons.YesNo, CustomDialogIcons.Warning, CustomDialogResults.Yes))
            {
                try
                {
                    // A CLOSE command is posted for the meet before its folder is deleted.
                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.MEET_CMD.ToString(), (long)MEET_CMD.CLOSE, 0, this.DWSelectedMeetInLB.Value, null, DrcCmd.DRC_CMD_Nothing, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);
                    SetDefaultMeet();
                    Directory.Delete(this.DWSelectedMeetInLB.Value.Path.Value, true);
                    // The list is rebuilt after a 100 ms pause following the delete.
                    Thread.Sleep(100);
                    UpdateMeetsList();
                    DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ChangeMainTitle(TranslateProvider.GetTranslation("MeetManager_RaceMainTitle_TX", "Race"));
                    DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ChangeWindowTitle("Quantum AQ");
                    // Meet actions are disabled, just as when no meet has been opened.
                    AreActionEnabled.Value = false;
                }
                catch (Exception e)
                {
                    // "In use" is recognised from the sharing-violation code or the exception
                    // text. The meet is closed again, queued in Meet2Delete.xml and removed at the
                    // next start by DeletePendingMeets. Any other error is only logged.
                    if (e.Message.Contains("being used by another process") || (e.HResult & 0xFFFF) == 32)
                    {
                        //In this case we register directory for being deleted later
                        AQTasksAccess.Instance.AQPostMessage(DRCMsg.MEET_CMD.ToString(), (long)MEET_CMD.CLOSE, 0, this.DWSelectedMeetInLB.Value, null, DrcCmd.DRC_CMD_Nothing, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);
                        // The queue goes through the QuantumAQMeetDeleteAccess singleton, and the
                        // file is saved at once, so the entry is kept even if the program stops.
                        QuantumAQMeetDeleteAccess.Instance.MeetDelete.Directories2Delete.Add(this.DWSelectedMeetInLB.Value.Path.Value);
                        QuantumAQMeetDeleteAccess.Instance.SaveOptions(MeetsDirectory + "\\Meet2Delete.xml");
                        // The rebuild hides the queued folder, since UpdateMeetsList leaves out
                        // paths listed in Meet2Delete.xml.
                        UpdateMeetsList();
                        DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ChangeMainTitle(TranslateProvider.GetTranslation("MeetManager_RaceMainTitle_TX", "Race"));
                        DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ChangeWindowTitle("Quantum AQ");
                    }
                    else
                    {
                        Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Create new meet directory
        /// </summary>
        /// <param name="meetName">The meet's name</param>
        /// <param name="importCompetitorFromLastMeet">True if we want to import competitors from the last meet</param>
        private void CreateNewMeet(string meetName, bool importCompetitorFromLastMeet)
        {
            if (meetName == null)
            {
                return;
            }
            try
            {
                string tMeetDir, tFile;
                tMeetDir = Path.Combine(MeetsDirectory, meetName);
                Directory.CreateDirectory(tMeetDir);
                Directory.CreateDirectory(Path.Combine(tMeetDir, "RawPulses"));
                tFile = Path.Combine(MeetsDirectory, "Globals.d2dyn");
                if (File.Exists(tFile))
                {
                    // File.Copy is called without overwrite, so if any target file already exists
                    // the copy throws, the exception is logged, and the steps after it are
                    // skipped.
                    File.Copy(tFile, Path.Combine(tMeetDir, "Globals.d2dyn"));
                }
                tFile = Path.Combine(MeetsDirectory, "Globals.d2");
                if (File.Exists(tFile))
                {
                    File.Copy(Path.Combine(MeetsDirectory, "Globals.d2"), Path.Combine(tMeetDir, "Globals.d2"));
                }

                if (importCompetitorFromLastMeet)
                {
                    // The last meet is found by the name stored in the timing parameters; each
                    // competitor file is copied only if it exists in that meet's folder.
                    string lastMeetName = DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet;
                    if (!string.IsNullOrEmpty(lastMeetName))
                    {
                        string tCompD2 = Path.Combine(App.DRCSwimmingDataFolder, lastMeetName, "Competitors.d2");
                        if (File.Exists(tCompD2))
                        {
                            File.Copy(tCompD2, Path.Combine(tMeetDir, "Competitors.d2"));
                        }
                        tCompD2 = Path.Combine(App.DRCSwimmingDataFolder, lastMeetName, "Competitors.d2dyn");
                        if (File.Exists(tCompD2))
                        {
                            File.Copy(tCompD2, Path.Combine(tMeetDir, "Competitors.d2dyn"));
                        }
                    }
                }

                // Refresh Content
                UpdateMeetsList();
                // Selecting the new meet lets the New button call OpenMeet on it straight after.
                DWSelectedMeetInLB.Value = MeetsList.FirstOrDefault(p => p.Name.Value == meetName);

                // Generates an event to notify everyone
                IOData tData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.MeetNew);
                // Announces MeetNew to the rest of the program as a race event on the IO data
                // message.
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, tData, this, DrcCmd.DRC_CMD_Nothing, MethodInfo.GetCurrentMethod().Name, this);
            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Opens the meet
        /// </summary>
      private void OpenMeet()
        {
            SetCurrentMeet();
            EnableMeetGroupBox.Value = false;
            DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ChangeWindowTitle("Quantum AQ: " + m_CurrentMeet.Name.Value);
            // The default lists are updated against the globals context of the meet that was just
            // switched to.
            LangInterface.UpdateDefaultLists(DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx, false, false, false, false, false);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.MEET_CMD.ToString(), (long)MEET_CMD.OPEN, 0, m_CurrentMeet, null, DrcCmd.DRC_CMD_Nothing, MethodInfo.GetCurrentMethod().Name, this);
            AreActionEnabled.Value = true;
            EnableMeetGroupBox.Value = false;
            AQSoundAccess.Instance.Init();

            // If a synchronisation view model is registered in the dictionary, it stops listening
            // for messages while a meet is open.
            var synchroVM = Misc.GetFromDictionnary("SynchroViewModel") as SynchroViewModel;

            if (synchroVM != null)
            {
                synchroVM.RegisterMyDrcMessages(false);
            }
            AQDebugAccess.Instance.TimerLogMessage("Enter Meet {0}", m_CurrentMeet.Name.Value);
        }

        /// <summary>
        /// Close the current meet.
        /// </summary>
        private void CloseCurrentMeet()
        {
            if (m_CurrentMeet == null)
            {
                return;
            }
            IOData tData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.MeetClosed);
            AQTasksAccess.Instance.AQSendMessage(DRCMsg.IO_DATA.ToString(), 0, 0, tData, this, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);
            AQTasksAccess.Instance.AQSendMessage(DRCMsg.MEET_CMD.ToString(), (long)MEET_CMD.CLOSE, 0, m_CurrentMeet, null, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);

            
            foreach (MvvmExtCstScheduleOneEntry oRaceEntry in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
            {
                oRaceEntry.RegisterMyDrcMessages(false);
            }

            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig.RegisterMyDrcMessages(false);

            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx = null;
            DRCAccessCompetitors.Instance.CompetitorsContext = null;
        }

        /// <summary>
        /// Set current meet.
        /// </summary>
        private void SetCurrentMeet()
        {
            m_CurrentMeet = DWSelectedMeetInLB.Value;

            // Generates an event to notify everyone
            IOData tData = new IOData(null, IODType.RaceEvent, IODSRaceEvent.MeetOpened);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, tData, this, DrcCmd.DRC_CMD_Nothing, MethodInfo.GetCurrentMethod().Name, this, DebugCategory.None);

            foreach (Meet m in MeetsList)
            {
                m.IsCurrentMeet.Value = false;
            }
            AQDebugAccess.Instance.DebugMessage(DebugCategory.MeetMgmt, "Changes the DRC data files to the new path: " + m_CurrentMeet.Path.ToString());
            // Set drc forms to shared meet location
            DRCAccessGlobals.Instance.ChangeDrcFile(m_CurrentMeet.Path + @"\Globals");
            DRCAccessCompetitors.Instance.ChangeDrcFile(m_CurrentMeet.Path + @"\Competitors");
            DRCAccessRace.Instance.ChangeDrcFile(m_CurrentMeet.Path + @"\Races");

            m_CurrentMeet.IsCurrentMeet.Value = true;
        }

        /// <summary>
        /// Set the meet to defaults (set drc form to default app file path)
        /// </summary>
        private void SetDefaultMeet()
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.MeetMgmt, "Set Meet to defaults");
        }

        /// <summary>
        /// Apart from the base call, nothing else runs, whether in design mode or not.
        /// </summary>
        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();

            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
        }
        #endregion
    }
}
