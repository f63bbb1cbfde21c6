/*
 * Builds the dashboard context menu, forwards paged messages to the socket, and turns a received
 * SITBMsg_Schedule into rounds, categories, styles, distances, schedule entries, records, heats
 * and competitors in the race and meet-globals contexts. A start-list import queues every schedule
 * entry in RacesToImportQueue. ImportNextStartList then dequeues one race and sends an
 * ask-schedule request for its event and round. ImportSchedule keeps the schedule disconnected
 * while it writes, and it reconnects and posts a timetable reload only once that queue is empty.
 * ProgressInit and ProgressOneStep share CurrentProgressStep, MaxProgressValue, Progressing and
 * Progress to drive the progress bar, and StopImportProcess empties the queue and stops progress.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.IOs
{
    internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        //CreateContextMenu methods need to return a list of menu item
        public ObservableCollection<WPFMenuItem> CreateContextMenu()
        {
            // Items are added in a fixed order, and the Quantum state switch below finds them by
            // position (0 On, 1 Off, 2 Send Results, 3 Summary), so changing the order of the
            // additions changes which item gets the tick.
            var menuitempublics = new ObservableCollection<WPFMenuItem>();

            // In Quantum mode every item uses the same SendCommand, and only the CommandParameter
            // string tells the commands apart.
            if (Mode == SITB_Mode.Quantum)
            {

                var tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_On", "On"))
                    { Command = SendCommand, CommandParameter = "On" };
                menuitempublics.Add(tmp);
                tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_Off", "Off"))
                    { Command = SendCommand, CommandParameter = "Off" };
                menuitempublics.Add(tmp);
                tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_Results", "Send Results"))
                    { Command = SendCommand, CommandParameter = "SendResults" };
                menuitempublics.Add(tmp);
                tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_Summary", "Summary"))
                    { Command = SendCommand, CommandParameter = "Summary" };
                menuitempublics.Add(tmp);
                tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_LanePres", "Lane Presentation"))
                    { Command = SendCommand, CommandParameter = "LanePresentation" };
                menuitempublics.Add(tmp);
                tmp = new WPFMenuItem(TranslateProvider.GetTranslation("SCBSITB_Menu_Podium", "Podium"))
                    { Command = SendCommand, CommandParameter = "Podium" };
                menuitempublics.Add(tmp);

                // Icons are cleared first so that at most the item matching the current state
                // carries the tick.
                foreach (var mi in menuitempublics)
                {
                    mi.IconUrl = "";
                }

                // Only four states mark an item; Lane Presentation and Podium are never ticked,
                // and any other state leaves every icon empty.
                switch (IOState)
                {
                    case IODSCommand.RESULTS: menuitempublics[2].IconUrl = "/Images/Misc/Tick.png"; break;
                    case IODSCommand.ON: menuitempublics[0].IconUrl = "/Images/Misc/Tick.png"; break;
                    case IODSCommand.OFF: menuitempublics[1].IconUrl = "/Images/Misc/Tick.png"; break;
                    case IODSCommand.SUMMARY: menuitempublics[3].IconUrl = "/Images/Misc/Tick.png"; break;
                }

                if (DayTimeEnabled)
                {
                    var dayTimeItem = menuitempublics.FirstOrDefault(p => (p.CommandParameter != null) && (p.CommandParameter.ToString() == "DayTime"));
                    if (dayTimeItem != null)
                    {
                        dayTimeItem.IconUrl = "/Images/Misc/Tick.png";
                    }
                }
            }
            else
            {
                // Any mode other than Quantum and DH_Swimify returns an empty menu.
                if (Mode == SITB_Mode.DH_Swimify)
                {
                    // With the null-conditional operator, a null m_Socket gives null, which is not
                    // equal to 0, so the import commands are still offered when there is no
                    // socket.
                    if (m_Socket?.NbClientsConnected == 0)
                    {
                        var tmp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSwimifyDashBoard_NoClients", "No client connected"));
                        menuitempublics.Add(tmp);
                    }
                    else
                    {
                        // The four import commands share SendCommand and are told apart by their
                        // parameter strings.
                        WPFMenuItem tmp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSwimifyDashBoard_ImportMeet", "Import schedule")){ Command = SendCommand, CommandParameter = "ImportSchedule" };
                        menuitempublics.Add(tmp);
                        tmp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSwimifyDashBoard_RefreshStartListRace", "Import selected Race")) { Command = SendCommand, CommandParameter = "RefreshStartList_Race" };
                        menuitempublics.Add(tmp);
                        tmp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSwimifyDashBoard_ImportSchedule", "Import schedule ONLY")) { Command = SendCommand, CommandParameter = "ImportScheduleOnly" };
                        menuitempublics.Add(tmp);
                        tmp = new WPFMenuItem(TranslateProvider.GetTranslation("IOSetupDHSwimifyDashBoard_ResendHeat", "Resend Heat")) { Command = SendCommand, CommandParameter = "ResendHeat" };
                        menuitempublics.Add(tmp);
                    }

                    foreach (var mi in menuitempublics)
                    {
                        mi.IconUrl = "";
                    }

                }
            }
            return menuitempublics;
        }

        /// <summary>
        /// A null page clears the screen; otherwise only the first message of the page is sent.
        /// </summary>
        void IOPagingUser.SendPage(IOOnePage page)
        {
            if (page == null)
            {
                ClearScreen();
            }
            else
            {
                if (page.Msgs.Count() > 0)
                {
                    // The as cast gives null when MsgObj is not a SITB_MsgBase, and that null is
                    // passed on to SendMessageToSocket.
                    this.SendMessageToSocket(page.Msgs.FirstOrDefault().MsgObj as SITB_MsgBase);
                }
            }
        }

        #region For IOPaging usage
        /// <summary>
        /// Explicit interface implementations keep the paging state reachable only through
        /// IOPagingUser.
        /// </summary>
        CustomDataWrapper<int> IOPagingUser.CurrentPageId { get; set; }

        CustomDataWrapper<IOOnePage> IOPagingUser.CurrentPage { get; set; }

        CustomDataWrapper<int> IOPagingUser.LoopProgress { get; set; }

        CustomDataWrapper<IOPaging.LoopStatus> IOPagingUser.LoopStatus { get; set; }
        #endregion
        /// <summary>
        /// Each event in the schedule is written in turn: event and round first, then records, then
        /// heats, then a partial update of the entry.
        /// </summary>
        private void ImportSchedule(SITBMsg_Schedule schedule)
        {
            var nbEvents = schedule.Events.Count();

            // The schedule stays disconnected during the bulk writes and is reconnected below only
            // when no queued races remain.
            DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();

            foreach (var ev in schedule.Events)
            {
                // Entries with EventID 0 are skipped entirely.
                if (ev.EventID != 0)
                {
                    MvvmExtCstScheduleOneEntry mvvmEv = CreateEvent(ev);

                    if (ev.Records?.Count > 0)
                    {
                        CreateRecords(mvvmEv, ev);
                    }

                    if (ev.Heats.Count > 0)
                    {
                        foreach (var heat in ev.Heats)
                        {
                            this.CreateHeat(mvvmEv, heat);
                        }
                    }
                    mvvmEv.UpdatePartial();
                }
            }

            // During a queued start-list import the schedule is left disconnected, and only a
            // reply processed once the queue is empty reconnects it and triggers the reload.
            if (RacesToImportQueue.Count == 0)
            {
                DRCAccessRace.Instance.RaceContext.ScheduleConnect();
            }

            //Force updates events etc...
            if (RacesToImportQueue.Count == 0)
            {
                // Posts a TIMETABLE_CMD reload with this instance as sender and the current method
                // name as source, so that events and timetable views pick up the new data.
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.TIMETABLE_CMD.ToString(), 0, 0, null, null, DradeZa.Drc.DrcCmd.CMD_RELOAD, MethodBase.GetCurrentMethod().Name, this);
            }
        }

        /// <summary>
        /// Depends on CreateEvent having already set the category, distance and style ids on
        /// mvvmEv, because each record copies them.
        /// </summary>
        private void CreateRecords(MvvmExtCstScheduleOneEntry mvvmEv, ScheduleElem ev)
        {
            for (int ii = 0; ii < ev.Records.Count; ii++)
            {
                // Each record key is built from the event entry and the record's index in the
                // list.
                var KeyRec = MvvmExtCstRecordEntry.KeyFromRace(mvvmEv, ii);
                var rec = MvvmRecords[KeyRec];

                rec.idCat.Value = mvvmEv.CategoryId.Value;
                rec.idLen.Value = mvvmEv.DistanceId.Value;
                rec.IdStyle.Value = mvvmEv.StyleId.Value;
                rec.idRec.Value = ii;
                // Record times are stored at hundredth precision.
                rec.Time.Value = new StTime(StPrecision.Hundredth,ev.Records[ii].Time, null);
                if (ev.Records[ii].Splits.Count > 0)
                {
                    // Each split's first two elements are joined by a space, and the splits are
                    // joined by semicolons; for example splits ["50","25.10"] and ["100","52.30"]
                    // become "50 25.10;100 52.30".
                    rec.SplitAsString = String.Join(";", ev.Records[ii].Splits.Select(r => (r[0] + " " + r[1])));

                }
                else
                {
                    rec.SplitAsString = "";
                }
            }
        }

        private void CreateHeat(MvvmExtCstScheduleOneEntry mvvmEv, HeatElem heat)
        {
            //Check heatId or create it
            GlobalsContext glbCtxt = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            int hId;
            // If HeatNumber is not an integer, TryParse leaves hId at 0, and heat "0" of the event
            // is used.
            int.TryParse(heat.HeatNumber, out hId);
            string heatName = glbCtxt.GetRoundTextFromHeatId(mvvmEv.RoundId.Value, hId, true);
           
            // Heats are keyed by the heat number written with the invariant culture.
            MvvmExtCstCompOneHeat mvvmheat = mvvmEv.Heats[hId.ToString(CultureInfo.InvariantCulture)];

            //Skip if official
            if (mvvmheat.ExtHeatStatus.Value == RacesStatus.Official)
            {
                // Official heats are left completely untouched, including their competitor data.
                return;
            }

            // Only idle heats are wiped: every competitor id is set to 0, so lanes missing from
            // the new start list end up empty; other non-official heats keep old ids in any lane
            // the start list does not mention.
            if (mvvmheat.ExtHeatStatus.Value == RacesStatus.Idle)
            {
                //Clear All results so they may be overwritten with a new start list
                mvvmheat.ReorderLanes();
                foreach (var lane in mvvmheat.LaneResults)
                {
                    foreach (var id in lane.CompetitorId)
                    {
                        id.CompetitorId.Value = 0;
                    }
                }
            }
            mvvmheat.HeatId.Value = hId.ToString(CultureInfo.InvariantCulture);
            mvvmheat.SortId.Value = heat.Order;
            // The external HeatID is kept as a heat parameter, separate from the local heat number
            // in HeatId.
            mvvmheat.Params[HeatParams.HeatId.ToString()].str.Value = heat.HeatID.ToString();

            mvvmheat.ImportedFrom = "SWIMIFY";

            // Start-list lanes are matched by lane number, and lanes that the heat does not have
            // are ignored.
            foreach (var jsonlane in heat.StartList)
            {
                MvvmExtCstCompOneLane lane = mvvmheat.LaneResults.FirstOrDefault(l => l.Lane.Value == jsonlane.Lane);

                if (lane != null)
                {
                    // A lane counts as a relay when it lists any relay competitors.
                    var relaycount = jsonlane.RelayCompetitors.Count();

                    lane.LHandicap.Value = jsonlane.Handicap;
                    if (relaycount == 0)
                    {
                        // NON RELAY
                        int compId = jsonlane.CompetitorID;
                        // Competitors are looked up by the id cast to ulong; the null check skips
                        // the detail update when the lookup gives nothing, but the lane is
                        // assigned the id anyway.
                        var comp = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[(ulong) compId];
                        if (comp != null)
                        {
                            comp.Name.Value = jsonlane.Name;
                            comp.Nation.Value = jsonlane.Nation;
                            comp.Club.Value = jsonlane.Club;
                            comp.CategoryId.Value = jsonlane.CategoryID;
                            comp.BirthYear.Value = jsonlane.Birthyear.ToString();
                            comp.CompetitorId.Value = compId;
                        }

                        if (lane != null)
                        {
                            // Slot 0 holds the individual swimmer, or the relay team in the branch
                            // below.
                            lane.CompetitorId[0].CompetitorId.Value = compId;
                        }
                    }
                    else
                    {
                        // RELAY
                        int compId = jsonlane.CompetitorID;
                        var comp = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[(ulong) compId];
                        if (comp != null)
                        {
                            // Only the name is updated for a relay team entry.
                            comp.Name.Value = jsonlane.Name;
                        }

                        if (lane != null)
                        {
                            lane.CompetitorId[0].CompetitorId.Value = compId;
                        }

                        foreach (var rc in jsonlane.RelayCompetitors)
                        {
                            var relayCompId = rc.CompetitorID;
                            var relayComp = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors[(ulong) relayCompId];
                            if (relayComp != null)
                            {
                                relayComp.Name.Value = rc.Name;
                                relayComp.Nation.Value = rc.Nation;
                                relayComp.Club.Value = rc.Club;
                                relayComp.CategoryId.Value = rc.CategoryID;
                                relayComp.BirthYear.Value = rc.Birthyear.ToString();
                            }

                            if (lane != null)
                            {
                                // Relay swimmers go into the slot given by their Order, in the
                                // same collection whose slot 0 holds the team.
                                lane.CompetitorId[(ulong) rc.Order].CompetitorId.Value = relayCompId;
                            }
                        }
                    }

                    // Competitor lists and lap names are refreshed after each lane so that
                    // displayed names follow the ids just written.
                    mvvmheat.UpdateCompetitorsList();
                    foreach (var lr in mvvmheat.LaneResults)
                    {
                        foreach (var lap in lr.Laps)
                        {
                            lap.UpdateCompetitorName();
                        }
                    }

                    // The heat and the competitors are saved after every matched lane, so if a
                    // later lane throws, the lanes before it are already saved.
                    mvvmheat.Save(DrcCommitFlags.CommitChilds);
                    DRCAccessCompetitors.Instance.CompetitorsContext.Competitors.Save(DrcCommitFlags.CommitChilds);
                }
            }
        }

        /// <summary>
        /// These properties read the singletons on every access, so they always point at the
        /// current race context and meet globals.
        /// </summary>
        MvvmExtCstScheduleOneEntryObsMapString MvvmSchedule => DRCAccessRace.Instance.RaceContext.ScheduleEntries;
        
        MvvmExtCstRecordEntryObsMapString MvvmRecords => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records;
        MvvmExtCstRoundObsMapBin MvvmRounds => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Rounds;

        MvvmExtCstCategoryObsMapBin MvvmCat => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories;

        MvvmExtCstStyleObsMapBin MvvmStyle => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles;
        MvvmExtCstDistanceObsMapBin MvvmDistance => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances;

        MvvmExtCstScheduleOneEntry CreateEvent(ScheduleElem ev)
        {
            // Each event import resets the first-heat offset to 0 and saves that parameter.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset = 0;
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Params[TimingParams.TimingParamsEnum.FirstHeatOffset.ToString()].Save();

            GlobalsContext gextDrc = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            // Clear previous entries (if first event)
            if (MvvmSchedule.Count() == 0)
            {
                MvvmRounds.Clear();
                MvvmRecords.Clear();
                MvvmCat.Clear();
                MvvmDistance.Clear();
            }

            // Add Or get Round Entry

            ulong rId = (ulong) ev.RoundID;

            // RoundName is always overwritten, but OneRoundName and ShortRoundName are filled only
            // when empty, so names already set there survive a re-import.
            if (!MvvmRounds.ContainsKey(rId))
            {
                MvvmRounds.CreateItem(rId);
            }

            MvvmRounds[rId].RoundName.Value = ev.RoundText;
            if (String.IsNullOrEmpty(MvvmRounds[rId].OneRoundName.Value))
            {
                MvvmRounds[rId].OneRoundName.Value = ev.RoundText;
            }

            if (String.IsNullOrEmpty(MvvmRounds[rId].ShortRoundName.Value))
            {
                MvvmRounds[rId].ShortRoundName.Value = ev.RoundText;
            }
            // Add Or get Event Entry
            var key = ev.EventID +"-" + rId;
            var tmpEv = MvvmSchedule[key];

            tmpEv.RaceId.Value = ev.EventID.ToString();
            tmpEv.RoundId.Value = ev.RoundID;
            
            // StartTime is parsed with the current culture, and only its time of day is kept; a
            // string that fails to parse leaves Time unchanged.
            if ( System.DateTime.TryParse(ev.StartTime, out var sdate))
            {
                tmpEv.Time.Value = sdate.TimeOfDay.ToString();
            }

            ulong catId = (ulong) ev.CategoryID;
            if (!MvvmCat.ContainsKey(catId))
            {
                MvvmCat.CreateItem(catId);
            }

            // The category name is used for both the full name and the abbreviation; styles below
            // do the same.
            MvvmCat[catId].Category.Value = ev.CategoryName;
            MvvmCat[catId].CategoryAbbrev.Value = ev.CategoryName;

            tmpEv.SortId.Value = ev.Order;

            ulong styleId = (ulong) ev.StyleId;
            if (!MvvmStyle.ContainsKey(styleId))
            {
                MvvmStyle.CreateItem(styleId);
            }

            MvvmStyle[styleId].Style.Value = ev.StyleName;
            MvvmStyle[styleId].StyleAbbrev.Value = ev.StyleName;

            //Get or Create Distance
            tmpEv.DistanceId.Value = gextDrc.GetDistanceId(ev.Distance.ToString(CultureInfo.InvariantCulture), $"{ev.RelaySwimmer}");


            tmpEv.StyleId.Value = ev.StyleId;

            tmpEv.IsStartInWater = ev.StartInWater;
            tmpEv.CategoryId.Value = (int) catId;

            return tmpEv;
        }

        /// <summary>
        /// Active only when ActivateAtStartup is exactly 1.
        /// </summary>
        public bool IsActive()
        {
            if (Parent.ActivateAtStartup.Value == 1)
                return true;
            else
            {
                return false;
            }
        }

        public bool CanImportCompetitions()
        {
            return false;
        }

        public bool CanImportStartList()
        {
            return true;
        }

        public bool CanStopImportProcess()
        {
            return true;
        }

        /// <summary>
        /// Sets the stop flag, drops all queued races and ends progress; the return value is the
        /// flag just set, so it is true.
        /// </summary>
        public bool StopImportProcess()
        {
            m_StopImportProcessHasBeenSet = true;
            this.RacesToImportQueue.Clear();
            this.Progressing.Value = false;
            return m_StopImportProcessHasBeenSet;
        }

        /// <summary>
        /// Requests the whole schedule with EventID -1 and returns true without waiting for the
        /// reply.
        /// </summary>
        public bool ImportCompetition(DHImportOption op, string raceAndRoundId, string heatId)
        {
            SITBMsg_AskSchedule msg = new SITBMsg_AskSchedule();
            msg.EventID = -1;

            SendMessageToSocket(msg);
            return true;
        }

        /// <summary>
        /// Queues every schedule entry, sizes the progress bar to that count and starts the first
        /// request; the call itself returns false.
        /// </summary>
        public bool ImportStartList(DHImportOption op, string raceAndRoundId, string heatId)
        {

            foreach (MvvmExtCstScheduleOneEntry ev in MvvmSchedule)
            {
                RacesToImportQueue.Enqueue(ev);
            }

            ProgressInit(RacesToImportQueue.Count);

            ImportNextStartList();

            return false;
        }

        /// <summary>
        /// Asks for one event and round with its start list and records, then advances progress by
        /// one step.
        /// </summary>
        public bool ImportStartList(DHImportOption op, MvvmExtCstScheduleOneEntry ev, MvvmExtCstCompOneHeat ht)
        {
            SITBMsg_AskSchedule msg = new SITBMsg_AskSchedule();
            msg.EventID = ev.RaceIdAsInt;
            msg.RoundID = ev.RoundId.Value;
            msg.IncludeStartList = true;
            msg.IncludeRecords = true;
            SendMessageToSocket(msg);
            ProgressOneStep();
            return true;
        }

        /// <summary>
        /// Each race taken from the queue counts two progress steps: one here and one in the
        /// overload that sends its request.
        /// </summary>
        internal void ImportNextStartList()
        {
            if (RacesToImportQueue.Count > 0)
            {
                ProgressOneStep();
                ImportStartList(DHImportOption.ImportOneRace, RacesToImportQueue.Dequeue(), null);
            }
            else
            {
                // An empty queue resets progress to 0 and then clears Progressing, which
                // ProgressInit had set to true.
                ProgressInit(0);
                this.Progressing.Value = false;
            }
        }

        #region UnimplementedImportFunctions

        public Exception[] GetExceptionArray()
        {
            return new Exception[0];
        }
       
        #endregion

        /// <summary>
        /// Does nothing unless a progress run is active; newVal, when given, sets the absolute step
        /// instead of adding one.
        /// </summary>
        public void ProgressOneStep(int newVal = -1)
        {
            if (this.Progressing.Value)
            {
                //in case we already know our progress step ... we want to avoid Progress bar freezing
                if (newVal != -1)
                {
                    CurrentProgressStep = newVal;
                }
                else
                {
                    CurrentProgressStep++;
                }

                // Integer percentage: step 3 of 8 gives 300 / 8 = 37.
                Progress.Value = 100 * CurrentProgressStep / MaxProgressValue;

                // Reaching the maximum ends the run, so later calls have no effect until
                // ProgressInit runs again.
                if (CurrentProgressStep == MaxProgressValue)
                {
                    this.Progressing.Value = false;
                }

                // UI events are pumped only when the percentage is a multiple of 5, so the bar
                // repaints during long imports without pumping on every step.
                if (Progress.Value % 5 == 0)
                {
                    SyreDor.App.DoEvents();
                }
            }
        }

        /// <summary>
        /// Always starts a run, even for a maximum of 0, which returns early before the percentage
        /// division.
        /// </summary>
        public void ProgressInit(int MaxValue)
        {
            this.CurrentProgressStep = 0;
            this.MaxProgressValue = MaxValue;
            Progressing.Value = true;
            if (MaxValue == 0)
            {
                Progress.Value = 0;
                return;
            }
            Progress.Value = 100 * CurrentProgressStep / MaxProgressValue;
        }
    }
}
