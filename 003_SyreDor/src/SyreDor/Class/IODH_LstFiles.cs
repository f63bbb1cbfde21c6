/*
 * Connects the timing application to a folder of LST text files: it imports the meet schedule and
 * start lists from those files and writes heat results back into a results file. A
 * FileSystemWatcher on the folder re-checks, on the UI dispatcher, whether the files needed for
 * import are present and updates the dashboard's Enabled value. Imports run through
 * ImportCompetitionInternal and ImportStartListInternal, which collect parser errors in the shared
 * ExceptionList that callers drain with GetExceptionArray. Exports are queued on a background
 * thread, where ExportTask builds result rows with FillListToAdd and merges them into a cached
 * LSTResults object before rewriting the file. The folder path comes from DetermineDHPath, which
 * can append a day suffix taken from the current meet's name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using SyreDor.DataAccess;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOs;
using SyreDor.IOsParams;
using SyreDor.ViewModels;
using DradeZa.Drc;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

// ReSharper disable PossibleNullReferenceException

namespace SyreDor.Class
{
    /// <summary>
    /// Dashboard-visible IO that reads the schedule and start lists from LST files and writes
    /// results to them; it keeps import errors, the cached results file and the pending export rows
    /// as instance state.
    /// </summary>
    internal class IODH_LstFiles : IO_Base, IDHImport, IDHExport, IODashBoard
    {
        /// <summary>
        /// Created once and reused across register/unregister cycles; only its path and handlers
        /// change each time.
        /// </summary>
        private readonly FileSystemWatcher m_FileChangeWatcher = new FileSystemWatcher();
        /// <summary>
        /// Rows built by FillListToAdd for one export; each ExportTask replaces it with a fresh
        /// list before filling.
        /// </summary>
        private List<OneResultElem> m_ListToAdd;
        /// <summary>
        /// Cached results file: read from disk only on the first export, then merged and rewritten
        /// in memory by each later export, and replaced by an empty instance when a new meet is
        /// created.
        /// </summary>
        private LSTResults m_LSTResults;
        /// <summary>
        /// Backing field for the lazily built Params property; use Params rather than this field
        /// directly.
        /// </summary>
        private IODH_LstFilesParams m_params;

        /// <summary>
        /// Builds the dashboard wrappers from the parent's settings and computes the info text, so
        /// Params is first created here through UpdateInfo.
        /// </summary>
        public IODH_LstFiles(object parent)
            : base(parent)
        {
            // Created first because the import and export paths add to it without checking for
            // null.
            ExceptionList = new List<Exception>();
            Parent.SetParameter("SerialPortId", "", true);
            SendCommand = new StCommand {ExecuteDelegate = o => OnSendCommand(o)};

            // Determine Main Menu
            ContextMenu = CreateContextMenu();

            // Each wrapper is created once here; later updates only change its Value, so views
            // bound to these objects keep working.
            Progress = new CustomDataWrapper<int> {Value = 0};
            Parent.LinkOn.Value = 2;
            Enabled = new CustomDataWrapper<int> {Value = Parent.LinkOn.Value};
            Name = new CustomDataWrapper<string> {Value = Parent.Name.Value};
            IsIOActive = new CustomDataWrapper<bool> {Value = Parent.ActivateAtStartup.Value == 1};

            Progressing = new CustomDataWrapper<bool> {Value = false};

            //Determine Image information
            IsConnected = new CustomDataWrapper<int> {Value = 0};
            IsBidirectional = new CustomDataWrapper<bool> {Value = false};
            UpdateInfo();

            ShortCutsCommand = new StCommand();
            ShortCutsCommand.ExecuteDelegate = OnShortCutsCommand;
        }

        #region IODH_LstFiles members

        /// <summary>
        /// A non-null m_MyDrcMessageList counts as already registered, so repeated register or
        /// unregister calls return early and the watcher handlers are not attached twice.
        /// </summary>
        public override void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null) return;
            if (!fRegister && m_MyDrcMessageList == null) return;

            base.RegisterMyDrcMessages(fRegister);

            RegisterFileChangeWatcher(fRegister);

            // The owner key combines the class name and the IO position, so that each instance's
            // accelerators are added and removed under its own key.
            var owner = GetType().Name + "_" + DetermineIOPos();
            if (fRegister)
            {
                AQKeyboard.AddMyAccellerators(owner, this);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, "RegisterMessages {0} / {1}", owner, GetType().ToString());
            }
            else
            {
                AQKeyboard.RemoveMyAccellerators(owner, true);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.DH, "UnRegisterMessages {0}", GetType().ToString());
                // Clearing the list lets the next register call pass the guard above.
                m_MyDrcMessageList = null;
            }
        }

        public List<Exception> ExceptionList { get; set; }

        public RaceContext RaceContext
        {
            get { return DRCAccessRace.Instance.RaceContext; }
        }

        public override object MyParamsObject
        {
            get { return Params; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Lazily builds the parameter object from Parent on first access and then returns the same
        /// instance.
        /// </summary>
        private IODH_LstFilesParams Params
        {
            get
            {
                if (m_params == null)
                {
                    m_params = new IODH_LstFilesParams(Parent);

                }
                return m_params;
            }
        }

        /// <summary>
        /// When registering, watches the current DH folder for LST*.txt files being written,
        /// created, deleted or renamed; an empty path or a path the watcher rejects leaves the
        /// watcher without handlers and with events off.
        /// </summary>
        private void RegisterFileChangeWatcher(bool fRegister)
        {
            if (fRegister)
            {
                var path = DetermineDHPath();
                // DetermineDHPath returns an empty string when no files path is configured, so
                // nothing is watched then.
                if (path == "")
                    return;

                try
                {
                    // Setting Path throws when the directory does not exist; the error is logged
                    // and registration stops before any handler is attached.
                    m_FileChangeWatcher.Path = path;
                }
                catch (Exception ex)
                {
                    Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message);
                    return;
                }
                m_FileChangeWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
                m_FileChangeWatcher.Filter = "LST*.txt";
                m_FileChangeWatcher.Changed += OnFileChanged;
                m_FileChangeWatcher.Created += OnFileChanged;
                m_FileChangeWatcher.Deleted += OnFileChanged;
                m_FileChangeWatcher.Renamed += OnFileChanged;
                m_FileChangeWatcher.EnableRaisingEvents = true;
            }
            else
            {
                // Removing a handler that is not attached does nothing, so unregistering is
                // harmless even when registration stopped early.
                m_FileChangeWatcher.Changed -= OnFileChanged;
                m_FileChangeWatcher.Created -= OnFileChanged;
                m_FileChangeWatcher.Deleted -= OnFileChanged;
                m_FileChangeWatcher.Renamed -= OnFileChanged;
                m_FileChangeWatcher.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// FileSystemWatcher raises its events on a worker thread, so the check is posted to the
        /// WPF dispatcher at ContextIdle priority instead of touching bound values here.
        /// </summary>
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(CheckFiles), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Enabled becomes 1 when every file required for a schedule import is present in the DH
        /// folder, otherwise 2.
        /// </summary>
        private void CheckFiles()
        {
            if (CanImportCompetitions())
            {
                Enabled.Value = 1;
            }
            else
            {
                Enabled.Value = 2;
            }
        }

        /// <summary>
        /// Only Command and RaceEvent data are dispatched; any other type, or data that is not an
        /// IOData, is ignored.
        /// </summary>
        public override void OnIOData(long cmd, long state, object objIOData, object param2)
        {
            var iodata = objIOData as IOData;
            if (iodata == null) return;

            switch (iodata.Type)
            {
                case IODType.Undefined:
                    break;
                case IODType.Command:
                    OnDHCommand(iodata);
                    break;
                case IODType.Misc:
                    break;
                case IODType.RaceEvent:
                    OnRaceEvent(iodata);
                    break;
                case IODType.RunningTime:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reacts to race events: exports a heat when it becomes official, re-points the watcher
        /// when a meet opens and writes an empty results file when a meet is created; any exception
        /// is logged with step 0.
        /// </summary>
        protected void OnRaceEvent(IOData iodata)
        {
            var uStep = 0;
            try
            {
                // The subtype is cast through dynamic so that whatever object Subtype holds is
                // converted to IODSRaceEvent at run time.
                switch ((IODSRaceEvent) ((dynamic) iodata.Subtype))
                {
                    case IODSRaceEvent.Official:
                        {
                            if (Params.SaveResultFileOnOfficial)
                            {
                                // Only ids are passed and the heat is left null, so ExportTask
                                // looks the heat up from these ids on the background thread.
                                var op = new DHExportOption
                                {
                                    m_RaceAndRoundId = iodata.Heat.GetRaceParent().RaceAndRoundID,
                                    m_HeatId = iodata.Heat.HeatId.ToString()
                                };
                                Export(op, null);
                            }
                            break;
                        }

                    case IODSRaceEvent.MeetOpened:
                        // Unregister first so the handlers are not added twice, then register
                        // again so the watcher uses the path for the newly opened meet, whose name
                        // may select another day folder.
                        RegisterFileChangeWatcher(false);
                        RegisterFileChangeWatcher(true);
                        CheckFiles();
                        break;
                    // A new meet gets an empty results object written to its folder, and later
                    // exports merge into this object instead of reading older results from disk.
                    case IODSRaceEvent.MeetNew:
                        var filePath = DetermineDHPath();
                        m_LSTResults = new LSTResults();
                        m_LSTResults.WriteFile(filePath);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, uStep, ex.Message);
            }
        }

        protected void OnDHCommand(IOData iodata)
        {
        }

        /// <summary>
        /// Changes only the active flag shown on the dashboard; registration is handled elsewhere.
        /// </summary>
        public override void SetActive(bool on)
        {
            IsIOActive.Value = on;
        }

        /// <summary>
        /// Re-reads the dashboard values from the parent settings and resets progress.
        /// </summary>
        public override void UpdateValues()
        {
            //Determine Main Menu
            ContextMenu = CreateContextMenu();

            Progress.Value = 0;

            Parent.LinkOn.Value = 1;
            Enabled.Value = Parent.LinkOn.Value;
            Name.Value = Parent.Name.Value;
            IsIOActive.Value = Parent.ActivateAtStartup.Value == 1;

            Progressing.Value = false;
        }

        /// <summary>
        /// Shows the configured files path (not the day-specific folder) as the parent's info text.
        /// </summary>
        public override void UpdateInfo()
        {
            Parent.Info.Value = Params.FilesPath;
        }

        /// <summary>
        /// Builds the folder that holds the LST files: FilesPath, plus a subfolder made of
        /// SessionMask and the day number when a mask is set and a meet is open.
        /// </summary>
        public string DetermineDHPath()
        {
            var AddExtension = Params.SessionMask;
            var path = Params.FilesPath;
            if (path == null)
                return "";

            // Without a current meet, or with an empty mask, the plain files path is used.
            if (AddExtension != "" && MeetManagerViewModel.m_CurrentMeet != null)
            {
                var name = MeetManagerViewModel.m_CurrentMeet.Name.Value;
                var count = name.Length;
                var dayno = -1;
                var i = count;
                var j = 1;
                // Tries longer and longer suffixes of the meet name and keeps the last one that
                // parses as an integer. For the name "Gala12": "2" gives 2, "12" gives 12, "a12"
                // fails, so dayno is 12 and the path ends with \ + mask + "12".
                while (i > 0)
                {
                    int d;
                    if (!(int.TryParse(name.Substring(count - j), out d)))
                        break;
                    dayno = d;
                    i--;
                    j++;
                }
                // A name that does not end in a digit leaves dayno at -1 and the path without a
                // day folder.
                if (dayno != -1)
                    path = path + @"\" + AddExtension + dayno;
            }

            return path;
        }

        /// <summary>
        ///     Multithread callable version of ImportCompetition
        /// </summary>
        /// <param name="op"></param>
        /// <param name="raceAndRoundId"></param>
        /// <param name="heatId"></param>
        /// <returns></returns>
        public bool ImportCompetitionInternal(DHImportOption op, string raceAndRoundId, string heatId)
        {
            // Forces the first heat offset to 1 and saves it before any import, so the parsed heat
            // numbers are applied with that offset.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 1;
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();

            var currentDHDir = DetermineDHPath();
            // Clears the errors of any earlier import; callers read the errors of this run through
            // GetExceptionArray.
            ExceptionList.Clear();

            // Only the two meet options import anything; for other options the list stays empty
            // after Clear and the method returns true.
            if (op == DHImportOption.ImportOneMeet || op == DHImportOption.ImportOneMeetAndStartList)
            {
                // The schedule is disconnected during the bulk changes; doReconnect tells whether
                // it must be connected again afterwards.
                var doReconnect = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();

                ShowImportProgress(0);
                Progressing.Value = true;

                // The LST files are read one after another, each adding its parse errors to
                // ExceptionList and moving the progress bar on by 10, up to 70 after the records
                // file.
                var lststyle = new LSTStyle();
                lststyle.ReadFile(currentDHDir, true);
                foreach (var err in lststyle.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(10);

                var lstdistance = new LSTDistance();
                lstdistance.ReadFile(currentDHDir, true);
                foreach (var err in lstdistance.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(20);

                var lstcategory = new LSTCategory();
                lstcategory.ReadFile(currentDHDir, true);
                foreach (var err in lstcategory.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(30);

                var lstround = new LSTRound();
                lstround.ReadFile(currentDHDir, true);
                foreach (var err in lstround.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(40);

                var lststatus = new LSTStatus();
                lststatus.ReadFile(currentDHDir, true);
                foreach (var err in lststatus.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(50);

                // Heats are filtered at parse time according to the DoNotImportHeatsWithX setting,
                // which is also passed to the start list parser.
                var lstrace = new LSTRace(Params.DoNotImportHeatsWithX);
                lstrace.ReadFile(currentDHDir, true);
                foreach (var err in lstrace.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(60);

                var lstrecords = new LSTRecords();
                lstrecords.ReadFile(currentDHDir, true);
                foreach (var err in lstrecords.Errors)
                    ExceptionList.Add(err);
                ShowImportProgress(70);

                var nbrewr = 0;
                foreach (var ev in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
                {
                    nbrewr++;
                    // Progress is the share of schedule entries already handled, using integer
                    // division: with 4 entries it shows 25, 50, 75 and 100. With no entries the
                    // loop body never runs, so there is no division by zero.
                    var pct = nbrewr * 100 / DRCAccessRace.Instance.RaceContext.ScheduleEntries.Count();
                    ShowImportProgress(pct);
                    foreach (MvvmExtCstCompOneHeat ht in ev.Heats)
                    {
                        // Only heats that have not started yet get their lanes reordered.
                        if (ht.ExtHeatStatus.Value == RacesStatus.Idle)
                            ht.ReorderLanes();
                        ShowImportProgress(pct);
                    }

                    // When AutoSetRTInWater is on, events with style id 1, and events with style
                    // id 4 and more than one relay swimmer, are marked as starting in the water.
                    if (Params.AutoSetRTInWater && ev.StyleId.Value == 1)
                    {
                        ev.IsStartInWater = true;
                    }
                    if (Params.AutoSetRTInWater && ev.StyleId.Value == 4 && ev.DistanceInfo.NbOfRelays.Value > 1)
                    {
                        ev.IsStartInWater = true;
                    }
                }

                if (doReconnect) DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                ShowImportProgress(50);

                // The start list is always imported with the meet-and-start-list option here,
                // whichever of the two meet options was asked for.
                ImportStartListInternal(DHImportOption.ImportOneMeetAndStartList, raceAndRoundId, heatId, currentDHDir);

                DRCAccessRace.Instance.RaceContext.ScheduleEntries.ResetUI();

                ShowImportProgress(100);
                Progressing.Value = false;
                // The start list import's heat count message is no error.
                return ExceptionList.Count() == 1;
            }

            return ExceptionList.Count() == 0;
        }

        /// <summary>
        /// Reads competitors and then the start list from the given folder, records every parse
        /// error, refreshes the heats that were changed and returns false if either file produced
        /// errors.
        /// </summary>
        private bool ImportStartListInternal(DHImportOption op, string raceAndRoundId, string heatId, string currentDHDir)
        {
            bool parsedOk = true;
            var lstcompetitors = new LSTCompetitor();
            lstcompetitors.ReadFile(currentDHDir, true);
            foreach (var err in lstcompetitors.Errors)
            {
                ExceptionList.Add(err);
                parsedOk = false;
            }

            var doReconnect = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();

            // The parser gets this dashboard through IODashBoard and the same heat filter setting
            // as the schedule import.
            var lststartlist = new LSTStartList(Params.DoNotImportHeatsWithX);
            lststartlist.IODashBoard = this;
            lststartlist.ReadFile(currentDHDir, true);
            foreach (var err in lststartlist.Errors)
            {
                ExceptionList.Add(err);
                parsedOk = false;
            }

            // With RemoveEmptyHeats set, heats that the start list did not touch are removed.
            if (Params.RemoveEmptyHeats)
            {
                lststartlist.RemoveUntouchedHeat();
            }
            // Added as an entry in ExceptionList although it is only a count message; callers of
            // ImportCompetitionInternal take this into account when judging success.
            var exp = new LSTFileError(String.Format(TranslateProvider.GetTranslation("IODH_LstFiles_MSG_NbHeatsTouched", "{0} heats have been loaded"),
                lststartlist.ListOfHeatsThatHaveBeenTouched.Count()), -1);
            ExceptionList.Add(exp);

            // Each touched heat rebuilds its competitor list; heats that are already waiting,
            // started, finished or official also refresh the competitor names on their lap
            // results.
            foreach (var htt in lststartlist.ListOfHeatsThatHaveBeenTouched)
            {
                htt.UpdateCompetitorsList();
                if (htt.ExtHeatStatus.Value == RacesStatus.WaitingForStart
                    || htt.ExtHeatStatus.Value == RacesStatus.Started
                    || htt.ExtHeatStatus.Value == RacesStatus.Finished
                    || htt.ExtHeatStatus.Value == RacesStatus.Official)
                {
                    foreach (var cx in htt.LaneResults)
                        foreach (var ht in cx.Laps)
                            ht.UpdateCompetitorName();
                }
            }

            Progressing.Value = true;
            Progress.Value = 99;


            if (doReconnect) DRCAccessRace.Instance.RaceContext.ScheduleConnect();

            // Looks up the time table view model, if one is registered, and resets the selected
            // race's UI only when both a heat and a race are selected.
            var tt = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
            if ((tt != null) && (tt.SelectedHeat.Value != null) && (tt.SelectedRace.Value != null))
            {
                tt.SelectedRace.Value.ResetUI();
            }

            Progressing.Value = false;
            Progress.Value = 99;

            // The heat count message is not counted here; only errors from the two parsers make
            // the result false.
            return parsedOk;
        }

        public void ShowImportProgress(int progress)
        {
            // For some reason, you need a forced Application.DoEvents() to refresh the progress bar on the view,
            //  When you are on a proc thread
            if (DrcApp.CurrentStThread() != StThread.DrcStThreadEnum.DRC_PROC)
            {
                // Off the DRC_PROC thread the update is posted to the dispatcher instead of set
                // directly.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { Progress.Value = progress; } ));
            }
            else
            {
                Progress.Value = progress;
            }
            App.DoEvents();
        }

        public bool IsActive()
        {
            return Parent.ActivateAtStartup.Value == 1;
        }

        /// <summary>
        /// Returns the collected errors and empties the list, so each error is handed out once.
        /// </summary>
        public Exception[] GetExceptionArray()
        {
            var arr = ExceptionList.ToArray();
            ExceptionList.Clear();
            return arr;
        }

        public bool CanExportHeat()
        {
            return true;
        }

        public bool StopExportProcess { get; set; }

        /// <summary>
        /// Queues ExportTask on a background thread and returns true at once, before the export has
        /// run.
        /// </summary>
        public bool Export(DHExportOption op, MvvmExtCstCompOneHeat heat)
        {
            DrcApp.Task(new StNetTask(ExportTask), 0, 0, op, heat, DrcCmd.DRC_CALL_THREAD_BCKG);
            return true;
        }

        /// <summary>
        /// Writes one heat's results into the results file. An option that targets another class
        /// name is skipped; an empty target or "*" matches every exporter.
        /// </summary>
        public void ExportTask(long p1, long p2, object objOp, object obHeat)
        {
            var op = objOp as DHExportOption;
            var heat = obHeat as MvvmExtCstCompOneHeat;

            if (op.m_TargetType.Length != 0
                && op.m_TargetType != "*"
                && op.m_TargetType != GetType().Name)
            {
                return;
            }

            // Export passes a null heat from race events, so the heat is found from the option's
            // race-and-round and heat ids; if none is found nothing is written.
            if (heat == null)
            {
                heat = RaceContext.GetOneHeat(op.m_RaceAndRoundId, op.m_HeatId);
            }
            if (heat == null) return;

            uint step = 0;
            try
            {
                // Nothing is exported until the heat has a start time.
                if (heat.GetStartTime().Time == 0) return; // wait for a start time

                // A fresh list per export; FillListToAdd, called on the DRC_PROC thread, reads
                // this instance through its sender argument and appends the rows to it.
                m_ListToAdd = new List<OneResultElem>();
                DrcApp.CallTh(new StNetTask(FillListToAdd), 0, 0, heat, this, DrcCmd.DRC_CALL_THREAD_PROC);
                step = 200;

                // get current file

                var currentDHDir = DetermineDHPath();
                // The file is read only when no results object is cached; later exports reuse it,
                // so changes made to the file outside this class after the first read are
                // overwritten.
                if (m_LSTResults == null)
                {
                    m_LSTResults = new LSTResults();
                    m_LSTResults.ReadFile(currentDHDir, true);
                }
                // Errors of the cached object are copied into ExceptionList and the option's
                // progress messages on every export.
                foreach (var err in m_LSTResults.Errors)
                {
                    ExceptionList.Add(err);
                    op.AddProgressMessage(err.ToString());
                }

                // New rows are merged into the cached results and the whole file is written back.
                m_LSTResults.MergeListWithNewElem(m_ListToAdd);
                m_LSTResults.WriteFile(currentDHDir);

                if (m_LSTResults.Errors.Count() == 0)
                {
                    op.AddProgressMessage(string.Format("OK:{0} - {1}", heat.GetRaceParent().RaceAndRoundID, heat.HeatId));
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, (int) step, ex.Message);
            }
        }


        /// <summary>
        /// True when the required-files test for a schedule import returns 0 for the current DH
        /// folder.
        /// </summary>
        public bool CanImportCompetitions()
        {
            return LSTDHFiles.TestRequiredFilesForImport(DetermineDHPath(), DHImportOption.ImportOneMeet) == 0;
        }

        /// <summary>
        /// Same test as above, for the files needed by a schedule and start list import.
        /// </summary>
        public bool CanImportStartList()
        {
            return LSTDHFiles.TestRequiredFilesForImport(DetermineDHPath(), DHImportOption.ImportOneMeetAndStartList) == 0;
        }

        public bool CanStopImportProcess()
        {
            return false;
        }

        public bool ImportCompetition(DHImportOption op, string raceAndRoundId, string heatId)
        {
            return ImportCompetitionInternal(op, raceAndRoundId, heatId);
        }

        /// <summary>
        /// Refreshes the start list only: applies the same first heat offset as the full import,
        /// clears old errors and reads competitors and start list from the current folder.
        /// </summary>
        public bool ImportStartList(DHImportOption op, string raceAndRoundId, string heatId)
        {
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 1;
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();

            var currentDHDir = DetermineDHPath();
            ExceptionList.Clear();
            return ImportStartListInternal(op, raceAndRoundId, heatId, currentDHDir);
        }

        public bool StopImportProcess()
        {
            return true;
        }

        #endregion

        #region private Helper, Static method

        /// <summary>
        /// Maps a competitor status to the code written in a result row's Status field; OK and NONE
        /// both give "0" and any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private static string ConvertStatusId(CompetitorStatus status)
        {
            switch (status)
            {
                case CompetitorStatus.OK:
                    return "0";
                case CompetitorStatus.DNS:
                    return "64";
                case CompetitorStatus.DNF:
                    return "32";
                case CompetitorStatus.DSQ:
                    return "128";
                case CompetitorStatus.NONE:
                    return "0";
            }
            throw new ArgumentOutOfRangeException("status");
        }

        /// <summary>
        /// Builds the result rows for one heat: a heat row carrying the start time, then one row
        /// per lap of every lane. Run as a task, it receives the IODH_LstFiles instance as sender
        /// and adds to its m_ListToAdd; exceptions are logged with the last step reached, and rows
        /// already added stay in the list.
        /// </summary>
        private static void FillListToAdd(long prm, long prm2, object objHeat, object sender)
        {
            var heat = objHeat as MvvmExtCstCompOneHeat;
            var me = sender as IODH_LstFiles;
            var uStep = 0;
            var globalsCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            try
            {
                // The heat row uses 0 for lap, lane, rank and status; only its time fields come
                // from the start time.
                var ore = new OneResultElem();
                ore.SetField(OneResultElem.FieldPos.Event, heat.GetRaceParent().RaceId.Value);
                ore.SetField(OneResultElem.FieldPos.Round, heat.GetRaceParent().RoundId.Value.ToString());
                ore.SetField(OneResultElem.FieldPos.Heat, heat.HeatId.Value);
                ore.SetField(OneResultElem.FieldPos.Lap, "0");
                ore.SetField(OneResultElem.FieldPos.Lane, "0");
                ore.SetField(OneResultElem.FieldPos.Rank, "0");
                ore.SetField(OneResultElem.FieldPos.Status, "0");

                uStep = 10;
                var st = heat.GetStartTime();
                // Without a start time the method returns before adding any row, including the
                // heat row.
                if (st == null || st.Time == 0) return; // wait for a start time

                uStep = 20;
                // The time is divided by 10 for PrecS10 and by 1000 for PrecS1000, with integer
                // division; a time of 45678 at PrecS1000 is written as "45", and other precisions
                // are written unchanged.
                long divholiver = 1;
                switch (st.Precision)
                {
                    case StPrecision.PrecS10:
                        divholiver = 10;
                        break;
                    case StPrecision.PrecS1000:
                        divholiver = 1000;
                        break;
                }

                ore.SetField(OneResultElem.FieldPos.Time, (st.Time/divholiver).ToString());
                ore.SetField(OneResultElem.FieldPos.Result, st.AQFormated());
                me.m_ListToAdd.Add(ore);

                // ToList takes a copy of the lanes, so the loop walks a fixed list of lanes.
                foreach (var lane in heat.LaneResults.ToList())
                {
                    uStep = 100;
                    foreach (var lap in lane.Laps)
                    {
                        uStep = 110;
                        // The Lap field holds the lap's distance from the heat's lap info, or 0
                        // when that lap has no info.
                        var iDist = 0;
                        var lapInfo = heat.LapsInfo.GetLapInfo(lap.Lap.Value);
                        if (lapInfo != null)
                        {
                            iDist = lapInfo.Distance;
                        }
                        ore = new OneResultElem();
                        ore.SetField(OneResultElem.FieldPos.Event, heat.GetRaceParent().RaceId.Value);
                        ore.SetField(OneResultElem.FieldPos.Round, heat.GetRaceParent().RoundId.Value.ToString());
                        ore.SetField(OneResultElem.FieldPos.Heat, heat.HeatId.Value);
                        ore.SetField(OneResultElem.FieldPos.Lap, iDist.ToString());
                        ore.SetField(OneResultElem.FieldPos.Lane, lane.Lane.Value.ToString());
                        ore.SetField(OneResultElem.FieldPos.Rank, lap.Rank.Value.ToString());
                        ore.SetField(OneResultElem.FieldPos.Status, ConvertStatusId((CompetitorStatus) (long) lane.StatusId.Value));

                        uStep = 120;
                        // The official time, when present, has its net time updated, rounded with
                        // the meet's rounding precision and scaled like the start time, then fills
                        // the Time and Result fields.
                        var ex = lap.OfficialTimePulse;
                        if (ex != null)
                        {
                            ex.CallUpdateNetTime();
                            var tmw = ex.NetTime.Value.Round(StRoundMode.P, globalsCtx.GetRoundPrecisionEnum()).Time;
                            switch (ex.NetTime.Value.Precision)
                            {
                                case StPrecision.PrecS10:
                                    tmw /= 10;
                                    break;
                                case StPrecision.PrecS1000:
                                    tmw /= 1000;
                                    break;
                            }
                            ore.SetField(OneResultElem.FieldPos.Time, tmw.ToString());
                            ore.SetField(OneResultElem.FieldPos.Result, ex.NetTime.Value.AQFormated());
                        }

                        uStep = 130;
                        // The backup time goes through the same steps into the BupTime and
                        // BupResult fields.
                        ex = lap.BackupTimesPulse;
                        if (ex != null)
                        {
                            ex.CallUpdateNetTime();
                            var tmw = ex.NetTime.Value.Round(StRoundMode.P, globalsCtx.GetRoundPrecisionEnum()).Time;
                            switch (ex.NetTime.Value.Precision)
                            {
                                case StPrecision.PrecS10:
                                    tmw /= 10;
                                    break;
                                case StPrecision.PrecS1000:
                                    tmw /= 1000;
                                    break;
                            }
                            ore.SetField(OneResultElem.FieldPos.BupTime, tmw.ToString());
                            ore.SetField(OneResultElem.FieldPos.BupResult, ex.NetTime.Value.AQFormated());
                        }

                        uStep = 140;
                        // The platform time fills the relay fields; it is rounded and scaled the
                        // same way, and its sign is put back after scaling because a negative net
                        // time is flagged separately.
                        if (lap.PlatformTimePulse != null)
                        {
                            if (lap.PlatformTimePulse.SeqID.Value % 100 != 0)
                            {
                                uStep = uStep + 1;
                            }
                            long tmw = lap.PlatformTimePulse.NetTime.Value.Round(StRoundMode.P, globalsCtx.GetRoundPrecisionEnum()).Time;
                            switch (lap.PlatformTimePulse.NetTime.Value.Precision)
                            {
                                case StPrecision.PrecS10:
                                    tmw /= 10;
                                    break;
                                case StPrecision.PrecS1000:
                                    tmw /= 1000;
                                    break;
                            }
                            if (lap.PlatformTimePulse.NetTime.Value.Negative ) 
                                tmw = tmw * -1;

                            ore.SetField(OneResultElem.FieldPos.RelayTime, tmw.ToString());
                            // The result text uses the delta format, unlike the official and
                            // backup results.
                            ore.SetField(OneResultElem.FieldPos.RelayResult, lap.PlatformTimePulse.NetTime.Value.AQDeltaFormated());
                        }

                        // Each lap row is added even when it has none of the three times, so it
                        // still carries lane, rank and status.
                        me.m_ListToAdd.Add(ore);
                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(me.GetType().Name, MethodBase.GetCurrentMethod().Name, (int) uStep, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// This overload ignores its arguments and reports failure; start list refreshes go through
        /// the option-and-id overload.
        /// </summary>
        public bool ImportStartList(DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
        {
            return false;
        }

        #region IODashBoard Members

        /// <summary>
        /// Each read builds a new menu, so the Import Schedule entry follows the current heat
        /// state; assigned values are discarded.
        /// </summary>
        public ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem> ContextMenu
        {
            get { return CreateContextMenu(); }
            set { ;}
        }

        public CustomDataWrapper<int> Enabled { get; set; }
        public CustomDataWrapper<bool> IsIOActive { get; set; }
        public CustomDataWrapper<int> IsConnected { get; set; }
        public CustomDataWrapper<bool> IsBidirectional { get; set; }
        public CustomDataWrapper<int> Progress { get; set; }
        public CustomDataWrapper<string> Name { get; set; }
        public CustomDataWrapper<bool> Progressing { get; set; }

        /// <summary>
        /// Builds the dashboard menu; every entry sends its command string through SendCommand to
        /// OnSendCommand.
        /// </summary>
        public ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem> CreateContextMenu()
        {
            var ret = new ObservableCollection<DradeZa.Wpf.Framework.UI.WPFMenuItem>();
            DradeZa.Wpf.Framework.UI.WPFMenuItem menuEntry;

            menuEntry = new DradeZa.Wpf.Framework.UI.WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHLstFilesDashBoard_RefreshStartList", "Refresh StartList"))
            {
                Command = SendCommand, CommandParameter = "RefreshStartList"
            };
            ret.Add(menuEntry);

            // Import Schedule is offered only while no heat is current in the timing events
            // manager.
            if (TimingEventsManager.Instance.CurrentHeat == null)
            {
                menuEntry = new DradeZa.Wpf.Framework.UI.WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHLstFilesDashBoard_LoadDHFiles", "Import Schedule"))
                {
                    Command = SendCommand, CommandParameter = "LoadDHFiles"
                };
                ret.Add(menuEntry);
            }

            // An item with a null title is placed between the import entries and the export entry.
            ret.Add(new DradeZa.Wpf.Framework.UI.WPFMenuItem(null));

            menuEntry = new DradeZa.Wpf.Framework.UI.WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHLstFilesDashBoard_Export", "Export all results"))
            {
                Command = SendCommand, CommandParameter = "ExportAll"
            };
            ret.Add(menuEntry);

            return ret;
        }

        public void SetLinkOn(int state)
        {
        }

        public StCommand SendCommand { get; set; }

        /// <summary>
        /// Runs a dashboard command: RefreshStartList runs on the calling thread, LoadDHFiles is
        /// queued on the DRC_PROC thread, and ExportAll is sent as a script command to
        /// IOSetupViewModel; unknown strings are ignored.
        /// </summary>
        public void OnSendCommand(object o)
        {
            var cmd = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, cmd);
            switch (cmd)
            {
                case "RefreshStartList":
                    ImportStartList(DHImportOption.ImportOneHeat, "", "");
                    break;
                case "LoadDHFiles":
                    DrcApp.Task(new StNetTask(TaskLoadDHFiles), 0, 0, null, null, DrcCmd.DRC_CALL_THREAD_PROC);
                    break;
                case "ExportAll":
                    TestScripts.Instance.SendGenericCmd("IOSetupViewModel", "ScriptCommand:ExportAll|IODH_LstFiles");
                    break;
                default:
                    break;
            }
        }

        public StCommand ShortCutsCommand { get; set; }


        /// <summary>
        /// Keyboard shortcuts pass their command string to the same handler as the menu.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            var cmd = o as string;
            OnSendCommand(cmd);
        }

        #endregion

        /// <summary>
        /// Full schedule and start list import on the DRC_PROC thread, followed by the removal of
        /// empty heats and a UI refresh task.
        /// </summary>
        private void TaskLoadDHFiles(long dummy1, long dummy2, object o2, object o3)
        {
            ImportCompetition(DHImportOption.ImportOneMeetAndStartList, "", "");
            if (Params.RemoveEmptyHeats)
            {
                foreach (var evt in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
                {
                    // A heat counts as empty when no lane's first competitor has an id above 0;
                    // ToList takes a copy so heats can be removed from evt.Heats while looping.
                    foreach (var ht in evt.Heats.Where(heat => !heat.LaneResults.Any(p => p.CompetitorId[0].CompetitorId.Value > 0)).ToList())
                    {
                        evt.Heats.Remove(ht);
                    }
                }
            }
            // The schedule UI is reset in a separate queued task after the import and the
            // removals.
            DrcApp.Task(new StNetTask(RefreshUI), 0, 0, null, this, DrcCmd.DRC_CALL_THREAD_PROC);
        }

        /// <summary>
        /// Resets the schedule entries' UI; called as a task, so its arguments are not used.
        /// </summary>
        private void RefreshUI(long cmd, long param, object data, object sender)
        {
            DRCAccessRace.Instance.RaceContext.ScheduleEntries.ResetUI();
        }
    }
}
