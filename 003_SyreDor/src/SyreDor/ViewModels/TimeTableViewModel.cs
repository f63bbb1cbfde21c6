/*
 * Keeps the time table of the current meet: the selected race and heat, the order of races and
 * heats, and the actions that move timing from one heat to another. Races and heats are ordered by
 * the sort column and direction in the meet's timing params, and "next heat" and "next race" are
 * found in that order. A heat is opened by posting RACE_CMD and by calling the timing and laps
 * view models found by name in the Misc dictionary; a heat is closed by posting CLOSE and then
 * CLOSED. The heat being timed (TimingEventsManager.CurrentHeat) takes precedence over the
 * selected heat. ExtendedConstructor registers the messages and the dictionary name, and
 * UnregisterMessages undoes both.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using SyreDor.Class;
using SyreDor.Comparers;
using SyreDor.DataAccess;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
    /// <summary>
    /// The schedule of the current meet (races and their heats) in the order chosen for the time
    /// table: selection, opening and closing heats, and going on to the next heat or race.
    /// </summary>
    public class TimeTableViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Non-null only while the messages are registered, so RegisterMyDrcMessages reads it as
        /// its registered flag.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        public CustomDataWrapper<MvvmExtCstScheduleOneEntry> SelectedRace { get; private set; }
        public CustomDataWrapper<MvvmExtCstCompOneHeat> SelectedHeat { get; private set; }

        public RaceContext RaceContext { get { return DRCAccessRace.Instance.RaceContext; } }

        public StCommand ButtonsCommand { get; private set; }
        public StCommand ShortCutsCommand { get; private set; }

        public TimeTableViewModel()
        {
            // In the designer nothing is created, so the wrappers and commands stay null there.
            if (!DesignModeHelper.IsInDesignModeStatic)
            {
                this.ExtendedConstructor();
            }
        }

        private void ExtendedConstructor()
        {
            // The wrappers and commands are created before the messages are registered, so the
            // handlers and commands work on non-null wrappers.
            SelectedRace = new CustomDataWrapper<MvvmExtCstScheduleOneEntry>();
            SelectedHeat = new CustomDataWrapper<MvvmExtCstCompOneHeat>();
            ButtonsCommand = new StCommand { ExecuteDelegate = OnButtons };
            ShortCutsCommand = new StCommand { ExecuteDelegate = OnShortCutsCommand };

            RegisterMyDrcMessages(true);
            RegisterScheduleEntries();
            // UnregisterMessages clears this name only while it still points to this instance.
            Misc.AddToDictionnary("TimeTableViewModel", this);
            TestScripts.Instance.RegisterForTestScripts("TimeTableViewModel", this, GetType());
        }

        #region Router Event Handling
        public void RegisterMyDrcMessages(bool fRegister)
        {
            // Registering twice or unregistering when not registered does nothing, so callers can
            // repeat either call.
            if (fRegister && m_MyDrcMessageList != null) return;
            if (!fRegister && m_MyDrcMessageList == null) return;
            if (m_MyDrcMessageList == null) m_MyDrcMessageList = new AQDrcMessageList();

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.TIMETABLE_CMD.ToString(), OnTimeTableCmd);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

            // Dropping the list marks this view model as unregistered, which lets a later call
            // register it again.
            if (!fRegister) m_MyDrcMessageList = null;
        }

        /// <summary>
        /// The schedule entries listen to RACE_CMD, so CLOSE releases the heat it names.
        /// </summary>
        private void RegisterScheduleEntries()
        {
            foreach (MvvmExtCstScheduleOneEntry race in RaceContext.ScheduleEntries)
                race.RegisterMyDrcMessages(true);
        }

        /// <summary>
        /// Stops this time table: a new one (new meet) takes over the messages and the name.
        /// </summary>
        public void UnregisterMessages()
        {
            RegisterMyDrcMessages(false);
            TestScripts.Instance.RemoveMe(this);
            // A newer time table that has stored itself under the same name keeps its entry.
            if (Misc.GetFromDictionnary("TimeTableViewModel") == this)
                Misc.AddToDictionnary("TimeTableViewModel", null);
        }

        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            UnregisterMessages();
        }

        /// <summary>
        /// OPEN_SELECTED_HEAT selects the given heat, SELECT_NEXT_ROUND the heat after it,
        /// ROUND_SELECTED opens the selected heat; any other command (a reload) refreshes the list.
        /// </summary>
        private void OnTimeTableCmd(long cmd, long param, object data, object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
            // Null when data is not a heat; then the first two commands fall through to the reload
            // branch.
            MvvmExtCstCompOneHeat heat = data as MvvmExtCstCompOneHeat;
            if (cmd == (long)TT_CMD.OPEN_SELECTED_HEAT && heat != null)
                SelectHeat(heat);
            else if (cmd == (long)RACE_CMD.SELECT_NEXT_ROUND && heat != null)
                SelectHeat(DetermineNextHeat(heat));
            else if (cmd == (long)RACE_CMD.ROUND_SELECTED)
                OpenHeat(SelectedHeat.Value, false);
            else
            {
                // Entries added since the last load are registered for RACE_CMD, and the
                // RaceContext change makes the bindings read the list again.
                RegisterScheduleEntries();
                NotifyPropertyChanged("RaceContext");
            }
        }
        #endregion

        #region Commands
        private void OnButtons(object o)
        {
            // A parameter that is not a string gives null, which matches no case, so nothing
            // happens.
            string command = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, command);
            switch (command)
            {
                case "OpenHeat":
                    OpenHeat(SelectedHeat.Value, false);
                    break;
                case "CloseHeat":
                    CloseHeat();
                    break;
                case "NewRace":
                    OpenRaceForm(null);
                    break;
                case "EditRace":
                    // Editing needs a selected race, while NewRace passes null to get an empty
                    // form.
                    if (SelectedRace.Value != null)
                        OpenRaceForm(SelectedRace.Value);
                    break;
                case "EditStartList":
                    OpenStartListForm(SelectedHeat.Value);
                    break;
                case "StartListChanged":
                    // Nothing happens when no heat is selected.
                    SelectedHeat.Value?.UpdateCompetitorsList();
                    break;
            }
        }

        private void OnShortCutsCommand(object o)
        {
            string command = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, command);
            // The heat being timed takes precedence over the heat selected in the list.
            MvvmExtCstCompOneHeat current = TimingEventsManager.Instance.CurrentHeat ?? SelectedHeat.Value;
            switch (command)
            {
                case "OpenNextHeat":
                    // With no current heat, timing starts at the first heat of the schedule.
                    // Example: races A (heats A1, A2) and B (heat B1); from A2 the next heat is
                    // B1, and from B1 it is null, so OpenHeat does nothing.
                    OpenHeat(current == null ? FirstHeat(SortedRaces()) : DetermineNextHeat(current), false);
                    break;
                case "OpenNextRace":
                    // Skips the remaining heats of the current race: from A1 in the example above,
                    // this opens B1.
                    OpenHeat(current == null ? FirstHeat(SortedRaces()) : FirstHeatAfter(current.GetRaceParent()), false);
                    break;
            }
        }
        #endregion

        #region Schedule order
        private List<MvvmExtCstScheduleOneEntry> SortedRaces()
        {
            TimingParams prm = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams;
            // A sort column of 0 means SortId; any other value is cast straight to the comparer's
            // column. The direction is cast to ListSortDirection, where 0 is ascending and 1
            // descending.
            RaceComparer comparer = new RaceComparer
            {
                m_column = prm.ScheduleRaceSortCol == 0 ? RaceComparer.ColumnList.SortId : (RaceComparer.ColumnList)prm.ScheduleRaceSortCol,
                m_direction = (ListSortDirection)prm.ScheduleRaceSortDir
            };
            // The sort is done on a new list, so the order of the context's map is left as it is.
            List<MvvmExtCstScheduleOneEntry> races = RaceContext.ScheduleEntries.Values.ToList();
            races.Sort(comparer);
            return races;
        }

        private List<MvvmExtCstCompOneHeat> SortedHeats(MvvmExtCstScheduleOneEntry race)
        {
            TimingParams prm = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams;
            HeatComparer comparer = new HeatComparer
            {
                m_column = prm.ScheduleHeatSortCol == 0 ? HeatComparer.ColumnList.SortId : (HeatComparer.ColumnList)prm.ScheduleHeatSortCol,
                m_direction = (ListSortDirection)prm.ScheduleHeatSortDir
            };
            List<MvvmExtCstCompOneHeat> heats = race.Heats.Values.ToList();
            heats.Sort(comparer);
            return heats;
        }

        private MvvmExtCstCompOneHeat FirstHeat(IEnumerable<MvvmExtCstScheduleOneEntry> races)
        {
            // Takes the first sorted heat of each race in order and skips races that have no
            // heats; the result is null when no race has a heat.
            return races.Select(r => SortedHeats(r).FirstOrDefault()).FirstOrDefault(h => h != null);
        }

        /// <summary>
        /// First heat of the races that follow race in the time table order, or null.
        /// </summary>
        private MvvmExtCstCompOneHeat FirstHeatAfter(MvvmExtCstScheduleOneEntry race)
        {
            List<MvvmExtCstScheduleOneEntry> races = SortedRaces();
            // For the last race, Skip passes every race and the result is null. When the race is
            // not in the list, IndexOf gives -1 and Skip(0) starts from the first race.
            return FirstHeat(races.Skip(races.IndexOf(race) + 1));
        }

        /// <summary>
        /// The heat after heat in its race, else the first heat of the next race, else null.
        /// </summary>
        public MvvmExtCstCompOneHeat DetermineNextHeat(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
                return null;
            MvvmExtCstScheduleOneEntry race = heat.GetRaceParent();
            List<MvvmExtCstCompOneHeat> heats = SortedHeats(race);
            // Example: sorted heats [h1, h2, h3] and heat h3 give index 2; since 3 < 3 is false,
            // the first heat of a following race is returned. A heat missing from its own race's
            // list gives -1 and ends up in the same place.
            int index = heats.IndexOf(heat);
            if (index >= 0 && index + 1 < heats.Count)
                return heats[index + 1];
            return FirstHeatAfter(race);
        }
        #endregion

        #region Heat actions
        private void SelectHeat(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
                return;
            // The race is selected before the heat, so the heat always belongs to the selected
            // race.
            SelectedRace.Value = heat.GetRaceParent();
            SelectedHeat.Value = heat;
        }

        /// <summary>
        /// Opens heat for timing: a started heat is resumed, any other is opened anew. The race
        /// screen goes to the timing tab.
        /// </summary>
        public void OpenHeat(MvvmExtCstCompOneHeat heat, bool force)
        {
            try
            {
                if (heat == null)
                    return;
                SelectHeat(heat);
                // The heat timed so far stops being the current one.
                MvvmExtCstCompOneHeat previous = TimingEventsManager.Instance.CurrentHeat;
                // Reopening the current heat leaves it current.
                if (previous != null && previous != heat)
                    previous.SetCurrentHeat(false);
                // A heat whose status is Started is resumed so its timing goes on; any other
                // status opens the heat anew.
                RACE_CMD cmd = heat.ExtHeatStatus.Value == RacesStatus.Started ? RACE_CMD.RESUME : RACE_CMD.OPEN_HEAT;

                // Every RACE_CMD listener is told the heat goes online. Then each timing view
                // found by name opens it directly; force reaches only the timing view, and the
                // laps view always gets 0.
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_CMD.ToString(), (long)RACE_CMD.OPEN_ONLINE, 0, heat, this);
                (Misc.GetFromDictionnary("TimingViewModel") as TimingViewModel)?.CmdOpenHeat((long)cmd, force ? 1 : 0, heat, null);
                (Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel)?.CmdOpenHeat((long)cmd, 0, heat, null);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failing open leaves the selection
                // already made.
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Closes the heat being timed (or the selected one): the schedule entries release it on
        /// CLOSE, then the timing view lets it go on CLOSED.
        /// </summary>
        public void CloseHeat()
        {
            // Uses the same precedence as the shortcuts: the heat being timed, else the selected
            // one.
            MvvmExtCstCompOneHeat heat = TimingEventsManager.Instance.CurrentHeat ?? SelectedHeat.Value;
            if (heat == null)
                return;
            // CLOSE is posted before CLOSED, so the schedule entries release the heat before the
            // timing view lets it go.
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_CMD.ToString(), (long)RACE_CMD.CLOSE, 0, heat, this);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_CMD.ToString(), (long)RACE_CMD.CLOSED, 0, heat, this);
        }

        /// <summary>
        /// Opens the race form, empty for a new race or filled with race to edit it, then reloads
        /// the race list.
        /// </summary>
        private void OpenRaceForm(MvvmExtCstScheduleOneEntry race)
        {
            // Without a race the form starts empty, which is how a new race is added.
            AddRaceFormView view = new AddRaceFormView();
            if (race != null)
                ((AddRaceFormViewModel)view.DataContext).OnNewRaceWindowOpen(race);
            // The form reports back through ButtonsCommand. The list is reloaded as soon as this
            // call returns.
            AQPopupsAccess.Instance.CreateMyPopup(view, this, "ButtonsCommand");
            RegisterScheduleEntries();
            NotifyPropertyChanged("RaceContext");
        }

        /// <summary>
        /// Opens the start-list form on heat; it reports each change as "StartListChanged".
        /// </summary>
        private void OpenStartListForm(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
                return;
            // The heat is set on the form's view model before the form is shown, so it opens on
            // that heat's start list.
            AddSwimmerFormView view = new AddSwimmerFormView();
            ((AddSwimmerFormViewModel)view.DataContext).SelectedHeat.Value = heat;
            AQPopupsAccess.Instance.CreateMyPopup(view, this, "ButtonsCommand");
        }
        #endregion
    }
}
