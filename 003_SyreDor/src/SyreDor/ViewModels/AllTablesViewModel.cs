/*
 * Backs the meet's reference tables (distances, rounds, styles, categories, statuses and records)
 * held in the current meet globals context. It exposes one selection wrapper per table and a
 * single string-keyed button command for add, delete, save, cancel and default-list refresh. The
 * context is read afresh from DRCAccessGlobals on every access. When the meet tab changes, the
 * registered message handler re-announces the context and resets each selection to its first
 * entry. On the records tab, a checkbox narrows CurrentRaceRecords to the up to three records
 * keyed from the race selected in the time table view, and while it is on, a timer task polls for
 * that race to change and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
    public class AllTablesViewModel : ViewModelBase
    {
        /// <summary>
        /// In the designer the constructor returns at once, so every wrapper, the command and the
        /// collection stay null and no message is registered; bindings must tolerate that.
        /// </summary>
        public AllTablesViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        /// <summary>
        /// Wrappers are created before any value is assigned because the assignments below and
        /// UpdateDistanceTableHeaders write through them; the tab-change message is registered last
        /// so its handler never meets a half-built instance. Only the execute delegate of
        /// ButtonsCommand is set here.
        /// </summary>
        void ExtendedConstructor()
        {
            ButtonsCommand = new StCommand();
            ButtonsCommand.ExecuteDelegate = (o) => { OnButtons(o); };

            // Filled by UpdateRecordsForCurrentRace only while the current-race filter is on;
            // otherwise it keeps whatever it last held.
            CurrentRaceRecords = new ObservableCollection<MvvmExtCstRecordEntry>();

            // Various bind properties 
            SelectedDistance = new CustomDataWrapper<MvvmExtCstDistance>();
            SelectedRound = new CustomDataWrapper<MvvmExtCstRound>();
            SelectedStyle = new CustomDataWrapper<MvvmExtCstStyle>();
            SelectedCategory = new CustomDataWrapper<MvvmExtCstCategory>();
            SelectedStatus = new CustomDataWrapper<MvvmExtCstStatus>();
            SelectedListItem = new CustomDataWrapper<int>();
            SelectedRecord = new CustomDataWrapper<MvvmExtCstRecordEntry>();

            // Intialise selected entries with first value avail in the list
            SelectedDistance.Value = CurrentMeetGlobalsCtx.Distances.FirstOrDefault();
            SelectedRound.Value = CurrentMeetGlobalsCtx.Rounds.FirstOrDefault();
            SelectedCategory.Value = CurrentMeetGlobalsCtx.Categories.FirstOrDefault();
            SelectedStyle.Value = CurrentMeetGlobalsCtx.Styles.FirstOrDefault();
            SelectedStatus.Value = CurrentMeetGlobalsCtx.Status.FirstOrDefault();
            // Unlike RefreshTableView, the constructor also seeds SelectedRecord; FirstOrDefault
            // leaves a selection null when its table is empty, and CanOnButtons reads a null
            // selection as no Add or Delete for that table.
            SelectedRecord.Value = CurrentMeetGlobalsCtx.Records.FirstOrDefault();
            SelectedListItem.Value = 0;

            ShowOnlyCurrentRaceRecords = new CustomDataWrapper<bool>();
            // The wrapper starts at the bool default, false, so no polling runs until the box is
            // ticked.
            ShowOnlyCurrentRaceRecords.ValueChanged += ShowOnlyCurrentRaceRecords_ValueChanged;

            DistanceHeader = new CustomDataWrapper<string>();
            DistanceSTRHeader = new CustomDataWrapper<string>();
            NumberOfRelaysHeader = new CustomDataWrapper<string>();
            UnitHeader = new CustomDataWrapper<string>();

            UpdateDistanceTableHeaders();

            // RefreshTableView runs whenever the meet's selected tab changes and receives the
            // previous and new tab ids as its two long arguments.
            DrcApp.RegMess(DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), new StNetTask(this.RefreshTableView));
        }

        /// <summary>
        /// Fills the four distance column headers from the translation provider, passing each key
        /// together with its English text.
        /// </summary>
        private void UpdateDistanceTableHeaders()
        {
            DistanceHeader.Value = TranslateProvider.GetTranslation("DistanceTable_DistanceHeader_TX", "Distance");
            DistanceSTRHeader.Value = TranslateProvider.GetTranslation("DistanceTable_DistanceStrHeader_TX", "Distance STR");
            NumberOfRelaysHeader.Value = TranslateProvider.GetTranslation("DistanceTable_NumberOfRelaysHeader_TX", "Nb of Relays");
            UnitHeader.Value = TranslateProvider.GetTranslation("DistanceTable_UnitsHeader_TX", "Unit");
        }

        /// <summary>
        /// Reacts to a tab switch, reading selectedTab as a DRCMeetTables value. Every switch
        /// re-announces the context, resets the five table selections to their first entries and
        /// SelectedListItem to 0, and refreshes the online heat's records. Only a switch to RECORDS
        /// also refreshes the three shared record labels and the current-race filter.
        /// </summary>
        void RefreshTableView(long prevSelectedTab, long selectedTab, Object data, Object sender)
        {
            DRCMeetTables tab = (DRCMeetTables) selectedTab;

            // Refresh DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx when we are called
            this.NotifyPropertyChanged("CurrentMeetGlobalsCtx");

            // Intialise selected entries with first value avail in the list
            SelectedDistance.Value = CurrentMeetGlobalsCtx.Distances.FirstOrDefault();
            SelectedRound.Value = CurrentMeetGlobalsCtx.Rounds.FirstOrDefault();
            SelectedCategory.Value = CurrentMeetGlobalsCtx.Categories.FirstOrDefault();
            SelectedStyle.Value = CurrentMeetGlobalsCtx.Styles.FirstOrDefault();
            SelectedStatus.Value = CurrentMeetGlobalsCtx.Status.FirstOrDefault();
            SelectedListItem.Value = 0;

            // Refresh the current race records
            RefreshCurrentRaceRecords();

            if (tab == DRCMeetTables.RECORDS)
            {
                // Update records text
                this.NotifyPropertyChanged("Rec1Text");
                this.NotifyPropertyChanged("Rec2Text");
                this.NotifyPropertyChanged("Rec3Text");

                // Setting false then true passes the handler both values: the first stops polling
                // and refreshes, and the second restarts polling and rebuilds CurrentRaceRecords
                // from the race selected now.
                if (this.ShowOnlyCurrentRaceRecords.Value == true)
                {
                    // Force check to recompute data we just reload the table
                    this.ShowOnlyCurrentRaceRecords.Value = false;
                    this.ShowOnlyCurrentRaceRecords.Value = true;
                }
                else
                {
                    // Just restart polling
                    this.StartPollingForRaceChange(false);
                }
            }
        }

        /// <summary>
        /// Not cached: each read returns whatever context DRCAccessGlobals holds now, so raising a
        /// change for this name makes bindings pick up a context replaced elsewhere.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            }
        }

        public CustomDataWrapper<string> DistanceHeader { get; private set; }
        public CustomDataWrapper<string> DistanceSTRHeader { get; private set; }
        public CustomDataWrapper<string> NumberOfRelaysHeader { get; private set; }
        public CustomDataWrapper<string> UnitHeader { get; private set; }


        public CustomDataWrapper<MvvmExtCstDistance> SelectedDistance { get; private set; }
        public CustomDataWrapper<MvvmExtCstRound> SelectedRound { get; private set; }
        public CustomDataWrapper<MvvmExtCstCategory> SelectedCategory { get; private set; }
        public CustomDataWrapper<MvvmExtCstStatus> SelectedStatus { get; private set; }
        public CustomDataWrapper<MvvmExtCstRecordEntry> SelectedRecord { get; set; }
        public CustomDataWrapper<MvvmExtCstStyle> SelectedStyle { get; private set; }
        public CustomDataWrapper<int> SelectedListItem { get; private set; }
        public CustomDataWrapper<bool> ShowOnlyCurrentRaceRecords { get; set; }

        public ObservableCollection<MvvmExtCstRecordEntry> CurrentRaceRecords { get; set; }

        public StCommand ButtonsCommand { get; private set; }

        #region Records

        /// <summary>
        /// Rec1Text to Rec3Text forward to static properties of MvvmExtCstRecordEntry, so a value
        /// set here is shared by every record entry rather than held per view model. Nothing here
        /// raises a change on set, which is why RefreshTableView notifies the three names itself.
        /// </summary>
        public string Rec1Text
        {
            get
            {
                return MvvmExtCstRecordEntry.Rec1Text;
            }
            set
            {
                MvvmExtCstRecordEntry.Rec1Text = value;
            }
        }

        public string Rec2Text
        {
            get
            {
                return MvvmExtCstRecordEntry.Rec2Text;
            }
            set
            {
                MvvmExtCstRecordEntry.Rec2Text = value;
            }
        }

        public string Rec3Text
        {
            get
            {
                return MvvmExtCstRecordEntry.Rec3Text;
            }
            set
            {
                MvvmExtCstRecordEntry.Rec3Text = value;
            }
        }

        /// <summary>
        /// Reads the heat from the on-race timing events on each access, and returns null while no
        /// timing events object exists.
        /// </summary>
        MvvmExtCstCompOneHeat CurrentOnlineHeat
        {
            get 
            {
                TimingEvents currEvents = TimingEventsManager.Instance.OnRaceTimingEvents;
                if (currEvents == null)
                {
                    return null;
                }
                return currEvents.m_CurrentHeat;
            }
        }
       
        /// <summary>
        /// Polling is started or stopped first, then the list is rebuilt once at once so the view
        /// does not wait for the first timer tick. When unchecked, only the online heat's records
        /// are reset and CurrentRaceRecords keeps its last contents.
        /// </summary>
        private void ShowOnlyCurrentRaceRecords_ValueChanged(bool ischecked)
        {
            StartPollingForRaceChange(ischecked);

            MvvmExtCstScheduleOneEntry race = FindCurrentRace();

            if (ischecked)
            {
                UpdateRecordsForCurrentRace(race);
            }
            else
            {
                // Refresh whole list
                RefreshCurrentRaceRecords();
            }
        }
        /// <summary>
        /// Rebuilds CurrentRaceRecords from scratch. It tries record indexes 0, 1 and 2, each
        /// through the key KeyFromRace derives from the race, and adds only keys already in the
        /// meet's Records table, so the list holds zero to three entries in index order. A null
        /// race leaves it empty; if only indexes 0 and 2 exist for the race, two rows appear.
        /// </summary>
        private void UpdateRecordsForCurrentRace(MvvmExtCstScheduleOneEntry race)
        {
            CurrentRaceRecords.Clear();
            if (race != null)
            {
                for (Byte recordIndex = 0; recordIndex < 3; recordIndex++)
                {
                    String recordKey = MvvmExtCstRecordEntry.KeyFromRace(race, recordIndex);

                    // Is entry with Key in existing list
                    if (CurrentMeetGlobalsCtx.Records.ContainsKey(recordKey))
                    {
                        // Get the record
                        MvvmExtCstRecordEntry record = CurrentMeetGlobalsCtx.Records[recordKey];
                        CurrentRaceRecords.Add(record);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the race from SelectedRace of the TimeTableViewModel registered under that name in
        /// the shared dictionary, and returns null when no such view model is registered.
        /// </summary>
        MvvmExtCstScheduleOneEntry FindCurrentRace()
        {
            MvvmExtCstCompOneHeat currentHeat = null;
            MvvmExtCstScheduleOneEntry currentRace = null;

            if (currentHeat == null)
            {
                // Use the race selected in the time table view
                TimeTableViewModel vm = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
                if (vm != null)
                {
                    currentRace = vm.SelectedRace.Value;
                }
            }
            else
            {
                currentRace = currentHeat.GetRaceParent();
            }

            return currentRace;
        }
        /// <summary>
        /// Called with true each time the box is ticked and on every RECORDS tab visit, so removing
        /// the task first avoids stacking timers; false only removes it.
        /// </summary>
        private void StartPollingForRaceChange(bool ischecked)
        {
            if (ischecked == true)
            {
                // Make sure not existing task is waiting (probably not needed)
                DrcApp.Remove(new StNetTask(CheckForSelectedRaceChange));

                // Start processing rank in real time
                DrcApp.Timer(new StNetTask(CheckForSelectedRaceChange), 0, 0, null, 500, 500, DrcCmd.TIMER);
            }
            else
            {
                DrcApp.Remove(new StNetTask(CheckForSelectedRaceChange));
            }
        }

        /// <summary>
        /// Last race seen by the polling task, compared by reference; it starts null and is written
        /// only by CheckForSelectedRaceChange.
        /// </summary>
        MvvmExtCstScheduleOneEntry lastRace = null;
        /// <summary>
        /// Timer callback that rebuilds CurrentRaceRecords only when the found race is a different
        /// object from the previous tick, so an unchanged selection costs one lookup per tick.
        /// Going from a race to none also counts as a change and empties the list.
        /// </summary>
        void CheckForSelectedRaceChange(long cmd, long param, object data, object sender)
        {
            MvvmExtCstScheduleOneEntry race = FindCurrentRace();
            if (race != lastRace)
            {
                UpdateRecordsForCurrentRace(race);
                lastRace = race;
            }
        }

        /// <summary>
        /// Touches only the records of the heat currently on the timer, calling ResetUI on each.
        /// With no online heat it does nothing, and it never changes CurrentRaceRecords.
        /// </summary>
        void RefreshCurrentRaceRecords()
        {
            MvvmExtCstCompOneHeat currentHeat = CurrentOnlineHeat;
            if (currentHeat != null)
            {
                // force refresh of records to get record desc
                foreach (MvvmExtCstRecordEntry record in currentHeat.Records)
                {
                    record.ResetUI();
                }
            }
        }
        #endregion 

        #region Buttons management

        /// <summary>
        /// Add and Delete for a table need a selection in that table, while Apply and Cancel need
        /// the table to have unsaved changes (IsDirty). Any other parameter, including null or a
        /// non-string, is allowed, and since record add and delete are not listed they are always
        /// allowed.
        /// </summary>
        bool CanOnButtons(object o)
        {
            switch ((o as String))
            {
                case "DeleteRound":
                    return SelectedRound.Value != null;
                case "AddRound":
                    return SelectedRound.Value != null;
                case "DeleteDistance":
                    return SelectedDistance.Value != null;
                case "AddDistance":
                    return SelectedDistance.Value != null;
                case "DeleteStyle":
                    return SelectedStyle.Value != null;
                case "AddStyle":
                    return SelectedStyle.Value != null;
                case "DeleteCategory":
                    return SelectedCategory.Value != null;
                case "AddCategory":
                    return SelectedCategory.Value != null;
                case "DeleteStatus":
                    return SelectedStatus.Value != null;
                case "AddStatus":
                    return SelectedStatus.Value != null;
                case "ApplyDistances":
                    return (CurrentMeetGlobalsCtx.Distances.IsDirty == true);
                case "CancelDistances":
                    return (CurrentMeetGlobalsCtx.Distances.IsDirty == true);
                case "ApplyRounds":
                    return (CurrentMeetGlobalsCtx.Rounds.IsDirty == true);
                case "CancelRounds":
                    return (CurrentMeetGlobalsCtx.Rounds.IsDirty == true);
                case "ApplyStyles":
                    return (CurrentMeetGlobalsCtx.Styles.IsDirty == true);
                case "CancelStyles":
                    return (CurrentMeetGlobalsCtx.Styles.IsDirty == true);
                case "ApplyCategories":
                    return (CurrentMeetGlobalsCtx.Categories.IsDirty == true);
                case "CancelCategories":
                    return (CurrentMeetGlobalsCtx.Categories.IsDirty == true);
                case "ApplyStatus":
                    return (CurrentMeetGlobalsCtx.Status.IsDirty == true);
                case "CancelStatus":
                    return (CurrentMeetGlobalsCtx.Status.IsDirty == true);
                case "ApplyRecords":
                    return (CurrentMeetGlobalsCtx.Records.IsDirty == true);
                case "CancelRecords":
                    return (CurrentMeetGlobalsCtx.Records.IsDirty == true);
            }
            return true;
        }


        /// <summary>
        /// Logs the view model, method and parameter, then dispatches on the parameter string;
        /// unknown strings do nothing. The five UpdateDefaultLists flags are, in order, distances,
        /// styles, rounds, categories and statuses, so ForceStyleUpdate sets only the second.
        /// </summary>
        void OnButtons(object o)
        {
            String param = o as String;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", new Object[] { this.GetType().Name, MethodBase.GetCurrentMethod().Name, param });

            switch (param)
            {
                case "ForceRoundUpdate":
                    LangInterface.UpdateDefaultLists(CurrentMeetGlobalsCtx, false, false, true, false, false);
                    break;
                case "ForceCategoryUpdate":
                    LangInterface.UpdateDefaultLists(CurrentMeetGlobalsCtx, false, false, false, true, false);
                    break;
                case "ForceStyleUpdate":
                    LangInterface.UpdateDefaultLists(CurrentMeetGlobalsCtx, false, true, false, false, false);
                    break;
                case "ForceDistanceUpdate":
                    LangInterface.UpdateDefaultLists(CurrentMeetGlobalsCtx, true, false, false, false, false);
                    break;
                case "ForceStatusUpdate":
                    LangInterface.UpdateDefaultLists(CurrentMeetGlobalsCtx, false, false, false, false, true);
                    break;
                case "DeleteRound":
                    // Removes until the selection wrapper reads null, so it returns only once
                    // removing the selected entry clears the bound selection; the other Delete
                    // cases follow the same rule.
                    while (SelectedRound.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Rounds.Remove(SelectedRound.Value);
                    } 
                    break;
                case "AddRound":
                    AddRound();
                    break;
                case "DeleteDistance":
                    while (SelectedDistance.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Distances.Remove(SelectedDistance.Value);
                    } 
                    break;
                case "AddDistance":
                    AddDistance();
                    break;
                case "DeleteStyle":
                    while (SelectedStyle.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Styles.Remove(SelectedStyle.Value);
                    } 
                    break;
                case "AddStyle":
                    AddStyle();
                    break;
                case "DeleteCategory":
                    while (SelectedCategory.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Categories.Remove(SelectedCategory.Value);
                    } 
                    break;
                case "AddCategory":
                    AddCategory();
                    break;
                case "DeleteStatus":
                    while (SelectedStatus.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Status.Remove(SelectedStatus.Value);
                    } 
                    break;
                case "AddStatus":
                    AddStatus();
                    break;
                case "AddRecords":
                    AddRecords();
                    break;
                case "DeleteRecords":
                    while (SelectedRecord.Value != null)
                    {
                        CurrentMeetGlobalsCtx.Records.Remove(SelectedRecord.Value);
                    } 
                    break;
                case "ApplyDistances":
                    // Apply saves the table asynchronously and Cancel discards its edits;
                    // CanOnButtons gates both on that table's IsDirty.
                    CurrentMeetGlobalsCtx.Distances.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelDistances":
                    CurrentMeetGlobalsCtx.Distances.Cancel(true);
                    break;
                case "ApplyRounds":
                    CurrentMeetGlobalsCtx.Rounds.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelRounds":
                    CurrentMeetGlobalsCtx.Rounds.Cancel(true);
                    break;
                case "ApplyStyles":
                    CurrentMeetGlobalsCtx.Styles.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelStyles":
                    CurrentMeetGlobalsCtx.Styles.Cancel(true);
                    break;
                case "ApplyCategories":
                    CurrentMeetGlobalsCtx.Categories.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelCategories":
                    CurrentMeetGlobalsCtx.Categories.Cancel(true);
                    break;
                case "ApplyStatus":
                    CurrentMeetGlobalsCtx.Status.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelStatus":
                    CurrentMeetGlobalsCtx.Status.Cancel(true);
                    break;
                case "ApplyRecords":
                    CurrentMeetGlobalsCtx.Records.Save(DrcCommitFlags.ASYNC);
                    break;
                case "CancelRecords":
                    CurrentMeetGlobalsCtx.Records.Cancel(true);
                    break;
                case "RecordTextUpdate":
                    // Calls ResetUI on the whole Records table so its rows redraw their text.
                    CurrentMeetGlobalsCtx.Records.ResetUI();
                    break;
            }
        }

        /// <summary>
        /// Asks Distances for the entry at position Count, the slot just after the last (index 3
        /// when three distances exist), and treats it as the new row. It fills the row with
        /// placeholder values and selects it.
        /// </summary>
        void AddDistance()
        {
            MvvmExtCstDistance distance = CurrentMeetGlobalsCtx.Distances[(ulong) CurrentMeetGlobalsCtx.Distances.Count];
            // Initalise with temp values
            distance.Distance.Value = 0;
            distance.DistanceStr.Value = "xx";
            distance.DistanceUnit.Value = "m";
            distance.NbOfRelays.Value = 1;
            SelectedDistance.Value = distance;
        }

        /// <summary>
        /// Same pattern as AddDistance, with placeholder names for the new round; AddStyle,
        /// AddCategory and AddStatus repeat it for their tables.
        /// </summary>
        void AddRound()
        {
            MvvmExtCstRound round = CurrentMeetGlobalsCtx.Rounds[(ulong) CurrentMeetGlobalsCtx.Rounds.Count];
            // Initalise with temp values
            round.RoundName.Value = "xx";
            round.ShortRoundName.Value = "xx";
            round.OneRoundName.Value = "xx";
            SelectedRound.Value = round;
        }

        void AddStyle()
        {
            MvvmExtCstStyle style = CurrentMeetGlobalsCtx.Styles[(ulong) CurrentMeetGlobalsCtx.Styles.Count];
            // Initalise with temp values
            style.Style.Value = "xx";
            style.StyleAbbrev.Value = "xx";
            SelectedStyle.Value = style;
        }

        void AddCategory()
        {
            MvvmExtCstCategory cat = CurrentMeetGlobalsCtx.Categories[(ulong) CurrentMeetGlobalsCtx.Categories.Count];
            // Initalise with temp values
            cat.Category.Value = "xx";
            cat.CategoryAbbrev.Value = "xx";
            SelectedCategory.Value = cat;
        }

        void AddStatus()
        {
            MvvmExtCstStatus status = CurrentMeetGlobalsCtx.Status[(ulong) CurrentMeetGlobalsCtx.Status.Count];
            // Initalise with temp values
            status.StatusDesc.Value = "xx";
            status.StatusDescAbbrev.Value = "xx";
            SelectedStatus.Value = status;
        }

        /// <summary>
        /// For every race in the schedule, gets or adds the three records keyed by KeyFromRace for
        /// indexes 0 to 2, then overwrites their index, category, distance and style ids from the
        /// race, so existing records are re-linked too; 8 scheduled races touch 24 keys. The whole
        /// table is then saved asynchronously and the context re-announced.
        /// </summary>
        void AddRecords()
        {
            MvvmExtCstRecordEntry record;
            foreach (MvvmExtCstScheduleOneEntry race in DRCAccessRace.Instance.RaceContext.ScheduleEntries)
            {
                for (byte indx = 0; indx < 3; indx++)
                {
                    String key = MvvmExtCstRecordEntry.KeyFromRace(race, indx);

                    // Get or add the record
                    record = CurrentMeetGlobalsCtx.Records[key];
                    // Init with the race values
                    record.idRec.Value = indx;
                    record.idCat.Value = race.CategoryId.Value;
                    record.idLen.Value = race.DistanceId.Value;
                    record.IdStyle.Value = race.StyleId.Value;
                }
            }
            CurrentMeetGlobalsCtx.Records.Save(DrcCommitFlags.ASYNC);
            this.NotifyPropertyChanged("CurrentMeetGlobalsCtx");
        }

        #endregion
    }
}
