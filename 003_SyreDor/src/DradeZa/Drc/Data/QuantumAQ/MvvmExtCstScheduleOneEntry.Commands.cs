/*
 * Adds the schedule entry's working behaviour on top of its stored fields: status flags computed
 * from its heats, display strings looked up by id in the meet-wide tables of
 * DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx, a string-driven shortcut command, importing
 * heat results from another meet, race-message handling and a ranked result summary. ConstructExt
 * builds the custom wrappers, calls UpdatePartial once, and then subscribes the OnHandle* methods.
 * From then on, a change to CategoryId, StyleId, DistanceId or RoundId refreshes the matching
 * strings, and edits to the Time or Date text are written back into DateAndTime. RaceContextMenu
 * builds menu items whose "ImportFrom:<meet>" parameters travel through ShortCutsCommand to
 * ImportHeatsResultFrom.
 */
using SyreDor;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using BaseView = DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public sealed partial class MvvmExtCstScheduleOneEntry : IDrcEditableObject
    {
       

        #region ExtData

        //List of DRCWrapper define ONLY for this client
        private AQDrcMessageList m_MyDrcMessageList;

        #region AM CstScheduleOneEntry
        public bool IsSelected
        {
            get; set;
        }


        /// <summary>
        /// True only when there is at least one heat and every heat is Official; an empty Heats map
        /// gives false, whereas All alone would return true.
        /// </summary>
        public bool IsEventCompleted
        {
            get
            {
                if (Heats.Count != 0)
                {
                    return Heats.All(h => h.ExtHeatStatus.Value == RacesStatus.Official );
                }
                return false;
            }
        }
        /// <summary>
        /// True as soon as any heat has left Idle; with no heats it is false. Both flags are
        /// computed on each read, so UpdateFromHeatStatus must be called to refresh bindings.
        /// </summary>
        public bool IsEventInProgress
        {
            get
            {
                return Heats.Any(h => h.ExtHeatStatus.Value != RacesStatus.Idle);
            }
        }

        /// <summary>
        /// Create a context menu to import heats from a teminated event
        /// </summary>
        public ObservableCollection<WPFMenuItem> RaceContextMenu
        {
            get
            {
                ObservableCollection<WPFMenuItem> context = new ObservableCollection<WPFMenuItem>();
                WPFMenuItem importMenu = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_ImportRaceResults_MN", "Import heats results from a previous meet"));
                importMenu.Command = this.ShortCutsCommand;
                importMenu.CommandParameter = "ImportRaceResults";
                context.Add(importMenu);
                // Scans each meet folder under MeetsDirectory to find other meets that recorded
                // this same race and round.
                IEnumerable<string> folders = Directory.EnumerateDirectories(MeetManagerViewModel.MeetsDirectory);
                bool meetFound = false;
                foreach (string folder in folders)
                {
                    // Folders whose names end in "Private" are never offered as an import source.
                    if (folder.EndsWith("Private"))
                        continue;
                    string folderevt = Path.Combine(folder, "RawPulses");
                    if (Directory.Exists(folderevt))
                    {
                        // Skips the meet that is currently open, so a meet is never offered as a
                        // source for itself.
                        if (folder == this.GetFileParent().GetCompetitionFolder())
                        {
                            continue;
                        }
                        // A meet qualifies when its RawPulses folder holds at least one file
                        // matching the "Evt-<race>-<round>-*" pattern, built from the RaceId and
                        // RoundId wrappers.
                        int meetFileCount = Directory.EnumerateFiles(folderevt, String.Format("Evt-{0}-{1}-*", this.RaceId, this.RoundId)).Count();
                        if (meetFileCount > 0)
                        {
                            meetFound = true;
                            WPFMenuItem meetItem = new WPFMenuItem(Path.GetFileName(folder));
                            meetItem.Command = this.ShortCutsCommand;
                            // The folder name is carried after the "ImportFrom:" prefix;
                            // OnShortCutsCommand splits it off again and passes it to
                            // ImportHeatsResultFrom.
                            meetItem.CommandParameter = "ImportFrom:" + Path.GetFileName(folder);
                            importMenu.Children.Add(meetItem);
                        }
                    }
                }
                // With no qualifying meet, the import item is removed and an empty collection is
                // returned. The item's own "ImportRaceResults" parameter falls to the default case
                // of the command and does nothing.
                if (!meetFound)
                    context.Remove(importMenu);
                return context;
            }
        }

        /// <summary>
        /// Call this after a heat status changes; the two computed flags raise no change
        /// notification on their own.
        /// </summary>
        public void UpdateFromHeatStatus()
        {
            this.NotifyPropertyChanged("IsEventInProgress");
            this.NotifyPropertyChanged("IsEventCompleted");
        }

        public string RaceAndRoundID
        {
            get
            {
                // Example: RaceId "12A" and RoundId 2 give "12A-2". ImportHeatsResultFrom uses
                // this key to find the same race in another meet's file.
                return RaceId.Value + "-" + RoundId.Value.ToString();
            }
        }

        public int RaceIdAsInt
        {
            get
            {
                // Takes the longest leading part of RaceId that parses as an integer, dropping one
                // trailing character per pass: "12A" fails, then "12" gives 12.
                string IDRace = RaceId.Value;
                int currentPos = IDRace.Length;
                int val = 0;
                while (currentPos > 0)
                {
                    // The post-decrement passes the current length to Substring before shrinking
                    // it. If no prefix parses, as with "A12", or RaceId is empty, val ends as 0.
                    if ((Int32.TryParse(IDRace.Substring(0, currentPos--), out val)))
                        break;
                }
                return val;
            }
        }
        public MvvmExtCstDistance DistanceInfo
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances[(ulong)DistanceId.Value];
            }
        }

        #region CustomsDW

        /// <summary>
        /// Time and Date hold text forms of DateAndTime; editing them triggers OnHandleTimeChanged
        /// or OnHandleDateChanged.
        /// </summary>
        public CustomDataWrapper<string> Time { get; private set; }

        public CustomDataWrapper<string> Date { get; private set; }

        /// <summary>
        /// These display wrappers are created directly in ConstructExt rather than through
        /// AddCustomDW, so OnSave, OnCancel and OnClear do not iterate them; they are refilled from
        /// the global tables instead.
        /// </summary>
        public CustomDataWrapper<string> StyleAbbrevString { get; private set; }
        public CustomDataWrapper<string> StyleString { get; private set; }

        public CustomDataWrapper<string> DistanceString { get; private set; }
        public CustomDataWrapper<int> DistanceValue { get; private set; }

        public CustomDataWrapper<string> CategoryString { get; private set; }
        public CustomDataWrapper<string> CategoryAbbrevString { get; private set; }

        public CustomDataWrapper<string> RoundsString { get; private set; }
        public CustomDataWrapper<string> OneRoundString { get; private set; }
        public CustomDataWrapper<string> RoundsAbbrevString { get; private set; }

        public CustomDataWrapper<bool> IsCurrentRace { get; private set; }

        public bool IsStartInWater
        {
            // The parameter is stored as text; only the exact bool.TrueString text reads as true.
            // Unlike SetParam, these accessors do not create the key first.
            get { return Params[HeatParams.IsStartInWater.ToString()].str.Value == bool.TrueString; }
            set { Params[HeatParams.IsStartInWater.ToString()].str.Value= value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool TPDisabledForSplits
        {
            get { return Params[HeatParams.TPDisabledForSplits.ToString()].str.Value == bool.TrueString; }
            set { Params[HeatParams.TPDisabledForSplits.ToString()].str.Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Meet-wide configuration, so every schedule entry returns the same object.
        /// </summary>
        public MvvmExtCstPoolConfig MyPoolConfig
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Built in ConstructExt with CanShortCutsCommand and OnShortCutsCommand; its parameter is
        /// a command string.
        /// </summary>
        public StCommand ShortCutsCommand { get; private set; }
        private void OnShortCutsCommand(object obj)
        {
            string sCommand = obj as string;
            if (sCommand.StartsWith("ImportFrom:"))
            {
                // Takes the text after the first colon, up to any second colon, as the meet folder
                // name.
                string strMeet = sCommand.Split(':')[1];
                ImportHeatsResultFrom(strMeet);
                return;
            }
            switch (obj as string)
            {
                // Only "ShowContextMenu" triggers an action here; every other string,
                // "ImportFromPreviousMeet" included, is ignored.
                case "ShowContextMenu":
                    OpenRaceContextMenu();
                    break;
                case "ImportFromPreviousMeet":
                default:
                    break;
            }
        }

        private void ImportHeatsResultFrom(string folderSrc)
        {
            string folder = Path.Combine(folderSrc);
            // Opens the source meet's "Races" file through a temporary DRCAccessRaceTemp, which is
            // closed on both exit paths.
            string folder2= Path.Combine(MeetManagerViewModel.MeetsDirectory, folder,"Races");
            DRCAccessRaceTemp outgoingDrc = new DRCAccessRaceTemp();
            outgoingDrc.ChangeDrcFile(folder2);

            MvvmExtCstScheduleOneEntry outRace = outgoingDrc.RaceContext.GetOneRace(RaceAndRoundID);
            // The source meet has no race with the same race-round key, so nothing is copied.
            if (outRace == null)
            {
                outgoingDrc.Close();
                return;
            }
            // Heats are paired by position. Example: a source with 3 heats and this race with 2
            // copies only the first 2, and extra heats on either side stay untouched.
            for (int i = 0; i < Math.Min(outRace.Heats.Count(), Heats.Count()); i++)
            {
                MvvmExtCstCompOneHeat heatFrom = outRace.Heats.ElementAt(i);
                MvvmExtCstCompOneHeat heatTo = Heats.ElementAt(i);
                // The source heat is assigned to the target's file parent before PasteHeatResults
                // is called, so this order must be kept.
                heatTo.GetFileParent().CopyResultsFromHeat = heatFrom;
                heatTo.PasteHeatResults();
                // Each source timing event is closed after its paste, and both references are
                // cleared before the next pair.
                heatFrom.MyTimingEvent.Close();
                heatFrom.MyTimingEvent = null;
                heatTo.MyTimingEvent = null;
            }
            outgoingDrc.Close();
        }

        void  OpenRaceContextMenu()
        {
            try
            {
                SmallTimeTableView view = BaseView.Misc.GetFromDictionnary("SmallTimeTableView") as SmallTimeTableView;
                if (view != null)
                {
                    DataGrid dg = view.FindName("TimeTable_RaceList") as DataGrid;
                    if (dg != null)
                    {
                        // Finds this entry's grid row by its position in the grid's Items. IndexOf
                        // gives -1 when the entry is absent; ElementAt(-1) then throws, and the
                        // catch below logs it.
                        int rowIndex = dg.Items.IndexOf(this);
                        List<UIElement> rowList = dg.FindChildren(typeof(DataGridRow)).ToList();
                        if (rowIndex < rowList.Count())
                        {
                            DataGridRow row = rowList.ElementAt(rowIndex) as DataGridRow;
                            Button btn = row.FindChild<Button>("ContextMenuButton");

                            if (btn != null && btn.ContextMenu != null)
                            {
                                // Anchors the button's own context menu to the button and opens it
                                // on its right side.
                                btn.ContextMenu.PlacementTarget = btn;
                                btn.ContextMenu.Placement = PlacementMode.Right;
                                btn.ContextMenu.IsOpen = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged with the type and method name; the menu simply does
                // not open.
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
            return;
        }

        /// <summary>
        /// The shortcut command is always executable.
        /// </summary>
        private bool CanShortCutsCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Register or unregister Quantum AQ specific messages for the schedule
        /// </summary>
        /// <param name="fRegister">true to register, false to unregister</param>
        /// 
        public void RegisterMyDrcMessages(bool fRegister)
        {
            // The two guards make repeated calls harmless: registering while a list exists, or
            // unregistering when none exists, returns at once.
            if(fRegister && (m_MyDrcMessageList != null) )
            {
                return;
            }
            if(!fRegister && (m_MyDrcMessageList == null) )
            {
                return;
            }
            if(m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }
            // The same call registers or unregisters OnRaceCmd for RACE_CMD, depending on
            // fRegister.
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.RACE_CMD.ToString(), OnRaceCmd);
            // Dropping the list on unregister lets a later register build a fresh one.
            if (!fRegister)
                m_MyDrcMessageList = null;
            // This debug line is written on every call that passes the guards, registrations
            // included.
            AQDebugAccess.Instance.DebugMessage(DebugCategory.None, "Ne sais pas comment UnRegMess pour MvvmExtCstScheduleOneEntry !!!! ");
        }
        #endregion ExtData

        #region Handlers

        /// <summary>
        /// Handles a race command message; a close command releases the concerned heat as current heat
        /// </summary>
        /// <param name="cmd">the race command</param>
        /// <param name="dummy2">unused</param>
        /// <param name="heat">the concerned heat</param>
        /// <param name="param2">unused</param>
        private void OnRaceCmd(long cmd, long dummy2, object heat, object param2)
        {
            RACE_CMD command = (RACE_CMD)cmd;
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
            if (heat != null)
            {
                // Only a CLOSE command acts; it calls SetCurrentHeat(false, true) on the heat
                // passed with the message, and other commands are ignored.
                MvvmExtCstCompOneHeat concernedHeat = heat as MvvmExtCstCompOneHeat;
                switch (command)
                {
                    case RACE_CMD.CLOSE:
                        concernedHeat.SetCurrentHeat(false, true);
                        break;
                    default:
                        // just ignore command
                        break;
                }
            }
            // Logged even when no heat came with the message.
            AQDebugAccess.Instance.DebugMessage(DebugCategory.MeetMgmt, "Race {0}  set to {1}", RaceId.Value, IsCurrentRace.Value);
        }
        #endregion Handlers


        #region DataPropertyChanged
        /// <summary>
        /// Refresh the round strings when the round reference changes.
        /// </summary>
        private void OnHandleRoundChanged(PropertyChangedEventArgs a)
        {
            // Unlike the other handlers, this returns only for a "DataMode" change while MVVM
            // notification is inactive. A "Value" change, a "DataMode" change with notification
            // active, or any other name such as "IsDirty" refreshes the round strings.
            if ((a.PropertyName != "Value") && (a.PropertyName == "DataMode" && !IsMvvmNotificationActive))
            {
                return;
            }

            GlobalsContext globalContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // The round is looked up by RoundId cast to ulong without the Count check that
            // UpdatePartial applies.
            RoundsString.Value = globalContext.Rounds[(ulong)this.RoundId.Value].RoundName.Value;
            RoundsAbbrevString.Value = globalContext.Rounds[(ulong)this.RoundId.Value].ShortRoundName.Value;
            OneRoundString.Value = globalContext.Rounds[(ulong)this.RoundId.Value].OneRoundName.Value;
        }
        private void OnHandleDistanceChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }
            GlobalsContext globalContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // Both the text and the numeric distance come from the same global distance entry.
            MvvmExtCstDistance dist = globalContext.Distances[(ulong)this.DistanceId.Value];

            DistanceString.Value = dist.DistanceStr.Value;
            DistanceValue.Value = dist.Distance.Value;
        }


        /// <summary>
        /// Refresh the style strings when the style reference changes.
        /// </summary>
        private void OnHandleStyleChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }
            GlobalsContext globalContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // Only a change of the id's "Value" refreshes the strings; other property
            // notifications are ignored, as in the distance and category handlers.
            MvvmExtCstStyle style = globalContext.Styles[(ulong)this.StyleId.Value];

            StyleString.Value = style.Style.Value;
            StyleAbbrevString.Value = style.StyleAbbrev.Value;
        }

        /// <summary>
        /// Refresh the category strings when the category reference changes.
        /// </summary>
        private void OnHandleCategoryChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }
            GlobalsContext globalContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // Full and abbreviated category names come from one entry of the global category
            // table.
            this.CategoryString.Value = globalContext.Categories[(ulong)this.CategoryId.Value].Category.Value;
            this.CategoryAbbrevString.Value = globalContext.Categories[(ulong)this.CategoryId.Value].CategoryAbbrev.Value;
        }
        /// <summary>
        /// Code added to convert a string into a DateTime
        /// </summary>
        private void OnHandleDateChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }
            try
            {
                // Only the day is taken from the typed text, parsed with the current culture; the
                // time of day stays. Example: DateAndTime at 14:30:05 and a new date give that
                // date at 14:30:05. Milliseconds are dropped.
                DateTime dateFromStr = System.DateTime.Parse(this.Date.Value, CultureInfo.CurrentCulture.DateTimeFormat);
                DateTime initialDate = this.DateAndTime.Value;
                DateTime blockDate = new DateTime(dateFromStr.Year, dateFromStr.Month, dateFromStr.Day,
                    initialDate.Hour, initialDate.Minute, initialDate.Second);
                this.DateAndTime.Value = blockDate;
            }
            catch (Exception ex)
            {
                // On a parse failure DateAndTime is unchanged and the Date text keeps what was
                // typed.
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        /// <summary>
        /// Code added to convert a string into a DateTime
        /// </summary>
        private void OnHandleTimeChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }
            try
            {
                DateTime dateOfEntry;
                int relativeTimeInSeconds;
                // Accepts a clock time first, for example "14:30:05".
                if (!DateTime.TryParse(this.Time.Value, out dateOfEntry))
                {
                    if (!int.TryParse(this.Time.Value, out relativeTimeInSeconds))
                    {
                        // Neither a time nor a number of seconds: the race time stays and its
                        // text is shown again.
                        this.Time.Value = this.DateAndTime.Value.ToLongTimeString();
                        return;
                    }
                    // A failed TryParse leaves dateOfEntry at DateTime.MinValue, so a number is
                    // read as seconds after midnight. For example, "90" gives 00:01:30, and
                    // "90000" wraps to 01:00:00 because only hour, minute and second are used.
                    dateOfEntry = dateOfEntry.AddSeconds(relativeTimeInSeconds);
                }
                // Keeps the calendar day of DateAndTime and replaces only the time of day.
                DateTime to = new DateTime(
                    this.DateAndTime.Value.Year,
                    this.DateAndTime.Value.Month,
                    this.DateAndTime.Value.Day,
                    dateOfEntry.Hour,
                    dateOfEntry.Minute,
                    dateOfEntry.Second
                    );
                // Errors here, such as a negative seconds count, are swallowed by the empty catch
                // without logging, leaving DateAndTime as it was.
                this.DateAndTime.Value = to;
                // Rewrites Time in normalized long-time form; this write goes back through the
                // Time subscription made in ConstructExt.
                this.Time.Value = this.DateAndTime.Value.ToLongTimeString();
            }
            catch (Exception)
            {
            }
        }
        #endregion DataPropertyChanged

        /// <summary>
        /// Set custom values from references
        /// </summary>
        public void UpdatePartial()
        {
            // Fills every display string from the global tables. ConstructExt calls it once,
            // before subscribing the change handlers.
            GlobalsContext globalContext = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // A table is used only when its Count exceeds the id. For example, with 4 rounds and
            // RoundId 4 the round strings keep their previous values, which are empty at
            // construction.
            if (globalContext.Rounds.Count > RoundId.Value) {
                MvvmExtCstRound round = globalContext.Rounds[(ulong)RoundId.Value];
                RoundsString.Value = round.RoundName.Value;
                RoundsAbbrevString.Value = round.ShortRoundName.Value;
                OneRoundString.Value = round.OneRoundName.Value;
            }
            if (globalContext.Distances.Count() > DistanceId.Value)
            {
                DistanceString.Value = globalContext.Distances[(ulong)DistanceId.Value].DistanceStr.Value;
                DistanceValue.Value = globalContext.Distances[(ulong)DistanceId.Value].Distance.Value;
            }
            if (globalContext.Styles.Count() > StyleId.Value)
            {
                MvvmExtCstStyle style = globalContext.Styles[(ulong)StyleId.Value];
                StyleString.Value = style.Style.Value;
                StyleAbbrevString.Value = style.StyleAbbrev.Value;
            }
            if (globalContext.Categories.Count() > CategoryId.Value)
            {
                CategoryString.Value = globalContext.Categories[(ulong)CategoryId.Value].Category.Value;
                CategoryAbbrevString.Value = globalContext.Categories[(ulong)CategoryId.Value].CategoryAbbrev.Value;
            }
        }

        /// <summary>
        /// Order the lane following the result of the race
        /// On each laps, the lane is checked and the best are set in a SortedSet
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MvvmExtCstCompOneLane> SummaryList()
        {
            // Collects every lane of every heat, ranks the finishers, then appends DSQ, DNS and
            // DNF lanes in that order without ranking them.
            List<MvvmExtCstCompOneLane> result = new List<MvvmExtCstCompOneLane>();
            if (Heats.Count == 0)
            {
                // Without heats the summary is empty.
                return result;
            }
            foreach (var heat in Heats)
            {
                // Each heat is refreshed before its lanes are read, so the ranking uses current
                // lap data.
                heat.RefreshAllPartial();
                result.AddRange(heat.LaneResults);
            }
            // The finish lap comes from the first heat and is applied to the lanes of all heats.
            int finalLap = Heats.ElementAt(0).LapsInfo.GetFinishLapInfo().Lap;
            // A finisher must have reached the finish lap, have a nonzero rank and an official
            // pulse there; finishers are sorted by ascending net time. The query is deferred, so
            // it runs again at ToList below.
            IOrderedEnumerable<MvvmExtCstCompOneLane> finishedAthletesList = result.Where(lane => lane.Laps.Count >= finalLap && lane.GetLap(finalLap).Rank.Value != 0 && lane.GetLap(finalLap).OfficialTimePulse != null).OrderBy(lane => lane.GetLap(finalLap).OfficialTimePulse.NetTime.Value);
            string previousTime = "";
            int sharedRank = 0;
            int rank = 1;
            foreach (var lane in finishedAthletesList)
            {
                lane.UpdateCompetitorData(-1);
                string currentTime = lane.GetLap(finalLap).OfficialTimePulse.NetTimeStr.Value;
                // Ties are judged on the displayed net-time text. Example: 30.10, 30.10 and 30.50
                // give running ranks 1, 2 and 3 with sharedRank 0, 1 and 0, so the summary ranks
                // are 1, 1 and 3.
                if (currentTime == previousTime)
                {
                    sharedRank++;
                }
                else
                {
                    sharedRank = 0;
                }
                lane.SummaryRank.Value = rank - sharedRank;
                previousTime = currentTime;
                rank++;
            }
            var finishTimeList = finishedAthletesList.ToList();
            // Disqualified, non-starting and non-finishing lanes follow the finishers in that
            // order, keeping their existing SummaryRank.
            IEnumerable<MvvmExtCstCompOneLane> blockedAthletesHSList = result.Where(lane => lane.StatusId.Value == (uint)CompetitorStatus.DSQ);
            finishTimeList.AddRange(blockedAthletesHSList);
            IEnumerable<MvvmExtCstCompOneLane> blockedAthletesSCList = result.Where(lane => lane.StatusId.Value == (uint)CompetitorStatus.DNS);
            finishTimeList.AddRange(blockedAthletesSCList);
            IEnumerable <MvvmExtCstCompOneLane> blockedAthletesSToList = result.Where(lane => lane.StatusId.Value == (uint)CompetitorStatus.DNF);
            finishTimeList.AddRange(blockedAthletesSToList);
            return finishTimeList;
        }

        /// <summary>
        /// Returns the same race-round key as RaceAndRoundID.
        /// </summary>
        public string RaceString()
        {
            return RaceAndRoundID;
        }

        public MvvmExtQuantumAQFT_RACES GetFileParent()
        {
            // Walks two levels up: the entry's Parent should be the map holding schedule entries,
            // and that map's Parent is the races file. If either cast fails, the result is null.
            MvvmExtCstScheduleOneEntryObsMapString map = null;
            if (Parent != null)
            {
                map = Parent as MvvmExtCstScheduleOneEntryObsMapString;
            }
            if (map != null)
            {
                return map.Parent as MvvmExtQuantumAQFT_RACES;
            }

            return null;
        }

        public void SetParam(string prm, string value)
        {
            // A missing key is created before it is written, so SetParam also works for new
            // parameters.
            if (!Params.ContainsKey(prm))
            {
                Params.CreateItem(prm);
            }
            Params[prm].str.Value = value;
        }
        public string GetParam(string prm)
        {
            // A missing key reads as an empty string instead of an error.
            if (!Params.ContainsKey(prm))
            {
                return "";
            }
            return Params[prm].str.Value;
        }
    }//classe
} //namespace
