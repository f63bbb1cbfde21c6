/*
 * Builds the scoreboard message data for a heat: paged summary lists, lane lists for the online or
 * results display, and the heat and event headers. ConstructSummaryPages runs only in the SUMMARY
 * state. It takes the race's summary list, asks m_IOPaging to create enough pages, and fills each
 * page with one SITBMsg_SummaryList. Each of those lists carries an event header from
 * ConstructEventHeader, and paging starts once every page is filled. ConstructLanes picks its
 * branch from IOState, or from RESULTS when forced. When no heat is given, both header builders
 * fall back to the results heat and then to the online heat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Drc.Data.QuantumAQ;
using SyreDor.Class;
using SyreDor.Interfaces;
using SyreDor.ViewModels;
using SyreDor.ExtensionMethod;

namespace SyreDor.IOs
{
    internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        #region Messages Dashboards Paging Managment


        /// <summary>
        /// Build Sumamry pages
        /// </summary>
        /// <param name="heat">Base heat</param>
        private void ConstructSummaryPages(MvvmExtCstCompOneHeat heat)
        {
            // In any other state the method returns before touching m_IOPaging, so summary pages
            // are built only while the IO is in SUMMARY mode.
            if (IOState != IODSCommand.SUMMARY)
                return;

            // ToList materialises the summary once, so the page count and the loop below both work
            // on the same entries.
            var Summary = heat.GetRaceParent().SummaryList().ToList();

            var nbOfLanesPerPage = Param.SummaryNbLinesPerPage;
            var pageDuration = Param.SummaryPageHoldTime;

            // A setting of zero puts every entry on a single page; for example, 10 summary entries
            // give 10 lines per page. When the summary is empty the value stays 0, but the loop
            // never runs, so nothing is divided by it.
            if (nbOfLanesPerPage == 0)
                nbOfLanesPerPage = Summary.Count();

            // The returned page count is kept so the loop can check a page index before using it
            // with Pages.
            var nbOfPages = m_IOPaging.CreateRequiredPages(Summary.Count(), nbOfLanesPerPage);
            m_IOPaging.PageDuration = pageDuration;
            // LoopNb defaults to 1. Index 0 replaces it with 0, while indices 1 to 3 keep 1 and
            // choose how the loop finishes.
            m_IOPaging.LoopNb = 1;

            var intLoopMode = Param.SummaryLoopModeIndex;
            // The loop settings change only when the parameter holds an int; any other value, or
            // an index outside 0 to 3, leaves the defaults above in place.
            if (intLoopMode is int loopModeIndex)
            {
                switch (loopModeIndex)
                {
                    case 0:
                        m_IOPaging.LoopNb = 0;
                        break;
                    case 1:
                        m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithFirst;
                        break;
                    case 2:
                        m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithLast;
                        break;
                    case 3:
                        m_IOPaging.LoopMode = IOPaging.PagingLoopMode.FinishWithClear;
                        break;

                    default:
                        break;
                }
            }

            // c1 is the zero-based index of the current summary entry and p is its page index.
            // Starting p at -1 makes the first entry always open a new message.
            int c1 = -1;
            int p = -1;
            int c2 = 0;
            SITBMsg_SummaryList results = null;
            foreach (var l in Summary)
            {
                c1++;
                int oldp = p;
                // Integer division maps each entry to a page. With 4 lines per page, entries 0 to
                // 3 land on page 0, and entry 5 gives 5 / 4 = 1, so page 1.
                p = (int)((c1) / nbOfLanesPerPage);
                c2 = (int)((c1) % nbOfLanesPerPage);
                // A new message starts only when the page index changes. Later entries are added
                // to results until the next page boundary.
                if (oldp != p)
                {
                    results = new SITBMsg_SummaryList();
                    results.Lanes = new List<LaneElem>();
                    results.EvHeader = ConstructEventHeader(heat);
                    var oneMsg = new IOOnePageMsg() { MsgObj = results };
                    // A message whose page index is not below nbOfPages is still filled but is not
                    // attached to any page.
                    if (p < nbOfPages)
                        m_IOPaging.Pages[p].Msgs.Add(oneMsg);
                }

                var laneElem = new LaneElem();
                laneElem.Ln = l.Lane.Value;
                // A lane without a competitor name first gets UpdateCompetitorData(-1) called,
                // before any competitor field is read.
                if (l.CompetitorName.Value == null)
                {
                    l.UpdateCompetitorData(-1);
                }
                laneElem.Name = l.CompetitorName.Value;
                laneElem.ScbName = l.CompetitorScbName.Value;
                laneElem.Nat = l.CompetitorNation.Value;
                laneElem.Club = l.CompetitorClub.Value;
                laneElem.Cat = l.CompetitorCategory.Value;
                laneElem.Hcp = l.LHandicap.Value;
                laneElem.Born = l.CompetitorBirthYear.Value;

                laneElem.Time = l.FinishTimeStr.Trim();

                // Only the lane ranked first carries the record type as its note.
                if (l.Rank.Value == 1)
                {
                    laneElem.Note = l.RecordType.Value;
                }
                // Lanes with OK status show SummaryRank, which differs from the heat Rank used by
                // ConstructLanes. Every other lane gets the abbreviated status text and no rank.
                if (l.GetCompetitorStatus() == CompetitorStatus.OK)
                {
                    laneElem.Rk = l.SummaryRank.Value.ToString();
                }
                else
                {
                    laneElem.Stat = l.StatusDescAbbrev.Value;    // short Desc status result
                }

                // For relays (more than one swimmer), the team name replaces both names. Swimmers
                // gets exactly nb entries, with an empty string for a missing leg so positions
                // stay aligned. For example, four legs with leg 3 missing give A, B, "", D.
                var nb = heat.GetRaceParent().DistanceInfo.NbOfRelays.Value;
                if (nb > 1)
                {
                    laneElem.Name = l.TeamName.Value;
                    laneElem.ScbName = l.TeamName.Value;
                    laneElem.Swimmers = new List<string>();
                    for (int i = 1; i <= nb; i++)
                    {
                        var competitor = l.GetCompetitor(i);
                        if (competitor != null)
                        {
                            laneElem.Swimmers.Add(competitor.Name.Value);
                        }
                        else
                        {
                            laneElem.Swimmers.Add("");
                        }
                    }
                }

                results.Lanes.Add(laneElem);
                c2++;
            }

            // Paging is started only after all pages hold their messages.
            m_IOPaging.Command(IOPaging.LoopCommand.Start);

        }

        #endregion



        #region Data construction methods

        /// <summary>
        /// Extract from heat lane datas used by differents scoreboards
        /// </summary>
        /// <param name="heat">Heat in which the datas are going to be extracted</param>
        /// <param name="fOfficial">Force official mode (for result messages)</param>
        /// <returns>List of lanes</returns>
        private List<LaneElem> ConstructLanes(MvvmExtCstCompOneHeat heat, bool fOfficial = false)
        {
            // Setting fOfficial sends the call down the RESULTS branch whatever the current IO
            // state is.
            IODSCommand customIOState = IOState;
            if (fOfficial)
            {
                customIOState = IODSCommand.RESULTS;
            }
            List<LaneElem> liLn = new List<LaneElem>();
            switch (customIOState)
            {
                case IODSCommand.ON:

                    // Only this branch falls back to the online heat, and it returns null when
                    // there is none.
                    if (heat == null)
                    {
                        heat = GetOnlineHeat();
                        if (heat == null)
                            return null;
                    }

                    var sortLane = LaneSort.ByLane;

                    // Lanes come in lane-number order. Every lane produces one element, so the
                    // list length matches the number of lanes returned.
                    foreach (var l in heat.GetLanesInOrder(sortLane))
                    {
                        var laneElem = new LaneElem();
                        laneElem.Ln = l.Lane.Value;
                        if (l.IsLaneON.Value)
                        {
                            laneElem.Name = l.CompetitorName.Value;
                            laneElem.ScbName = l.CompetitorScbName.Value;
                            laneElem.Nat = l.CompetitorNation.Value;
                            laneElem.Club = l.CompetitorClub.Value;
                            laneElem.Cat = l.CompetitorCategory.Value;
                            laneElem.Hcp = l.LHandicap.Value;
                            laneElem.Born = l.CompetitorBirthYear.Value;

                            var nb = heat.GetRaceParent().DistanceInfo.NbOfRelays.Value;
                            if (nb > 1)
                            {
                                laneElem.Name = l.TeamName.Value;
                                laneElem.ScbName = l.TeamName.Value;
                                laneElem.Swimmers = new List<string>();
                                for (int i = 1; i <= nb; i++)
                                {
                                    var competitor = l.GetCompetitor(i);
                                    if (competitor != null)
                                    {
                                        laneElem.Swimmers.Add(competitor.Name.Value);
                                    }
                                    else
                                    {
                                        laneElem.Swimmers.Add("");
                                    }
                                }
                            }

                            liLn.Add(laneElem);
                        }
                        else
                        {
                            // A lane that is off keeps only its lane number and the status
                            // "Unused".
                            laneElem.Stat = "Unused";
                            liLn.Add(laneElem);
                        }
                    }
                    break;

                case IODSCommand.RESULTS:
                    // Results have no fallback heat, so a null heat gives null rather than an
                    // empty list.
                    if (heat == null)
                        return null;
                    var sortRank = LaneSort.FinalRankWithDSQs;

                    // FinalRankWithDSQs ordering puts the elements in final-rank order, and
                    // disqualified lanes are included in the list.
                    foreach (var l in heat.GetLanesInOrder(sortRank))
                    {
                        var laneElem = new LaneElem();
                        laneElem.Ln = l.Lane.Value;

                        laneElem.Name = l.CompetitorName.Value;
                        laneElem.ScbName = l.CompetitorScbName.Value;
                        laneElem.Nat = l.CompetitorNation.Value;
                        laneElem.Club = l.CompetitorClub.Value;
                        laneElem.Cat = l.CompetitorCategory.Value;
                        laneElem.Hcp = l.LHandicap.Value;
                        laneElem.Born = l.CompetitorBirthYear.Value;

                        laneElem.Time = l.FinishTimeStr.Trim();

                        if (l.Rank.Value == 1)
                        {
                            laneElem.Note = l.RecordType.Value;
                        }
                        if (l.GetCompetitorStatus() == CompetitorStatus.OK)
                        {
                            // The rank shown here is the heat rank, whereas summary pages use
                            // SummaryRank.
                            laneElem.Rk = l.Rank.Value.ToString();
                        }
                        else
                        {
                            laneElem.Stat = l.StatusDescAbbrev.Value;    // short Desc status result
                        }

                        var nb = heat.GetRaceParent().DistanceInfo.NbOfRelays.Value;
                        if (nb > 1)
                        {
                            laneElem.Name = l.TeamName.Value;
                            laneElem.ScbName = l.TeamName.Value;
                            laneElem.Swimmers = new List<string>();
                            for (int i = 1; i <= nb; i++)
                            {
                                var competitor = l.GetCompetitor(i);
                                if (competitor != null)
                                {
                                    laneElem.Swimmers.Add(competitor.Name.Value);
                                }
                                else
                                {
                                    laneElem.Swimmers.Add("");
                                }
                            }
                        }

                        liLn.Add(laneElem);

                    }
                    break;
                // Any state other than ON or RESULTS returns an empty list, not null.
                default:
                    break;
            }

            return liLn;
        }

        /// <summary>
        /// Create the heat header message
        /// </summary>
        /// <param name="heat">Lane to extract heat header data</param>
        /// <returns>Heat header structure</returns>
        private HeatHeaderElem ConstructHeatHeader(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
            {
                // The results heat is preferred; the online heat is used only when no results heat
                // exists. Null is returned only when neither exists.
                heat = GetResultsHeat() ?? GetOnlineHeat();
                if (heat == null)
                    return null;
            }
            var heatHeader = new HeatHeaderElem();

            heatHeader.Number = heat.HeatStr;
            // HeatID is set only when the stored HeatId parameter parses as an integer. Otherwise
            // it keeps the default value of HeatHeaderElem.
            if (Int32.TryParse(heat.Params[HeatParams.HeatId.ToString()].str.Value, out int heatId))
                heatHeader.HeatID = heatId;
            // Each race status maps to a one-letter code, and Idle maps to an empty string. A
            // status not listed leaves Stat unassigned.
            switch (heat.ExtHeatStatus.Value)
            {
                case RacesStatus.Idle:
                    heatHeader.Stat = "";
                    break;
                case RacesStatus.WaitingForStart:
                    heatHeader.Stat = "W";
                    break;
                case RacesStatus.Started:
                    heatHeader.Stat = "S";
                    break;
                case RacesStatus.Finished:
                    heatHeader.Stat = "F";
                    break;
                case RacesStatus.Official:
                    heatHeader.Stat = "O";
                    break;
                case RacesStatus.Unfinished:
                    heatHeader.Stat = "U";
                    break;

                default:
                    break;
            }

            return heatHeader;
        }

        /// <summary>
        /// Create the event header message
        /// </summary>
        /// <param name="heat">Lane to extract event header data</param>
        /// <returns>Event header structure</returns>
        private EvHeaderElem ConstructEventHeader(MvvmExtCstCompOneHeat heat)
        {
            if (heat == null)
            {
                heat = GetResultsHeat() ?? GetOnlineHeat();
                if (heat == null)
                    return null;
            }

            MvvmExtCstScheduleOneEntry eventHead = heat.GetRaceParent();
            var EventHeader = new EvHeaderElem();
            // The null-conditional operator gives a null CompName when no meet is current.
            EventHeader.CompName = MeetManagerViewModel.m_CurrentMeet?.Name.Value;
            EventHeader.Number = eventHead.RaceId.Value;
            EventHeader.Round = eventHead.RoundsString.Value;
            EventHeader.RoundID = eventHead.RoundId.Value;
            EventHeader.Date = eventHead.Date.Value;
            EventHeader.Time = eventHead.Time.Value;
            EventHeader.Dist = eventHead.DistanceString.Value;
            EventHeader.Stroke = eventHead.StyleString.Value;
            EventHeader.Cat = eventHead.CategoryString.Value;
            EventHeader.ScbTitle = heat.GetTitle(HeatTitle.ScbTitle);
            // Heats counts every heat of the race, while Laps comes from this heat's lap
            // information.
            EventHeader.Heats = eventHead.Heats.Count();
            EventHeader.Laps = heat.LapsInfo.GetNbOfLaps();
            // Swimmers carries the relay count, so 1 means an individual event.
            EventHeader.Swimmers = eventHead.DistanceInfo.NbOfRelays.Value;
            EventHeader.Records = new List<RecordElem>();
            // The heat is switched to Store mode while RecordsNoRefresh is read, and it is put
            // back into Tempo mode after the loop.
            heat.SetDrcDataMode(DradeZa.Drc.DataDirectAcces.DrcDataMode.Store);
            foreach (MvvmExtCstRecordEntry record in heat.RecordsNoRefresh)
            {
                var recordItem = new RecordElem
                {
                    Name = record.Type,
                    Time = record.Time.Value.AQFormated().Trim()
                };
                // Splits stays null for a record without lap distances.
                if (record.LapDistances.Count() > 0)
                {
                    recordItem.Splits = new List<string[]>();
                    // Splits pair lap distances with lap times by index, up to the shorter list.
                    // For example, 4 distances and 3 times give 3 splits of the form [distance,
                    // formatted time].
                    for (int i = 0; i < Math.Min(record.LapDistances.Count(), record.LapTimes.Count()); i++)
                    {
                        var split = new string[] {
                        record.LapDistances[i].LapDistance.Value.ToString(),
                        record.LapTimes[i].LapTime.Value.AQFormated().Trim() };
                        recordItem.Splits.Add(split);
                    }
                }
                EventHeader.Records.Add(recordItem);
            }
            heat.SetDrcDataMode(DradeZa.Drc.DataDirectAcces.DrcDataMode.Tempo, true, true, true);
            return EventHeader;
        }







        #endregion

    }
}
