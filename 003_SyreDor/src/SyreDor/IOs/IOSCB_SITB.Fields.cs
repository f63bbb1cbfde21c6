/*
 * Builds the display strings for one lane's grid cells (nation, club, handicap, rank, time, record
 * marker and lane number) and re-reads competitor data on the online and results heats. Most lane
 * formatters follow one pattern: they gate on ShouldWeDisplayName, pick the value from the lane
 * or, in relay heats, from its first competitor, and some pass right-to-left text through Reverse
 * when Param.AllowRTLConversion is set. Any exception is logged through Misc.LogException with the
 * method name and the iBranch step counter, and the caller then gets an empty string, so a failing
 * cell shows blank instead of breaking the grid.
 */
using SyreDor.Class;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using DorroTra;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        #region Functions

        #region FormatGrid

        private string FormatNation(MvvmExtCstCompOneLane mvvmLane)
        {
            // Step counter sent to the log on failure: 0 means the value was not yet chosen, 1
            // means the RTL step was reached.
            int iBranch = 0;
            try
            {
                string retour = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    // In a relay the lane stands for a team, so the nation comes from the
                    // competitor at index 0; if there is none, the cell stays empty.
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        MvvmExtCstCompetitor c = mvvmLane.GetCompetitor(0);
                        if (c != null)
                            retour = c.Nation.Value;
                    }
                    else
                        retour = mvvmLane.CompetitorNation.Value;
                }

                iBranch++;

                // Only the first character is tested: a value that starts with a right-to-left
                // character goes through Reverse as a whole, and one that starts with a Latin
                // letter is left unchanged even if it contains right-to-left text later.
                if (Param.AllowRTLConversion)
                {
                    if (!string.IsNullOrEmpty(retour))
                    {
                        if (IsRTL(retour[0]))
                        {
                            retour = Reverse(retour);
                        }
                    }
                }
                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatClub(MvvmExtCstCompOneLane mvvmLane)
        {
            int iBranch = 0;
            try
            {
                string retour = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    // Same relay rule as FormatNation: the club comes from competitor 0, and a
                    // missing competitor gives an empty cell.
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        MvvmExtCstCompetitor c = mvvmLane.GetCompetitor(0);
                        if (c != null)
                            retour = c.Club.Value;
                    }
                    else
                        retour = mvvmLane.CompetitorClub.Value;
                }

                iBranch++;

                if (Param.AllowRTLConversion)
                {
                    if (!string.IsNullOrEmpty(retour))
                    {
                        if (IsRTL(retour[0]))
                        {
                            retour = Reverse(retour);
                        }
                    }
                }

                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatHandicap(MvvmExtCstCompOneLane mvvmLane)
        {
            int iBranch = 0;
            try
            {
                string retour = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        MvvmExtCstCompetitor c = mvvmLane.GetCompetitor(0);
                        if (c != null)
                        {
                            // In a relay the competitor's own handicap wins, and the lane's
                            // LHandicap is used only when the competitor's handicap is empty.
                            retour = c.Handicap.Value;
                            if (string.IsNullOrEmpty(retour) && !string.IsNullOrEmpty(mvvmLane.LHandicap.Value))
                                retour = mvvmLane.LHandicap.Value;
                        }
                    }
                    else
                    {
                        // Outside relays the priority is reversed: lane first, then the first
                        // CompetitorId entry. An empty CompetitorId collection throws here, and
                        // that is logged as step 0 with an empty result.
                        retour = mvvmLane.LHandicap.Value;
                        if (string.IsNullOrEmpty(retour) && !string.IsNullOrEmpty(mvvmLane.CompetitorId[0].CompetitorHandicap))
                            retour = mvvmLane.CompetitorId[0].CompetitorHandicap;
                    }

                }

                iBranch++;

                if (Param.AllowRTLConversion)
                {
                    if (!string.IsNullOrEmpty(retour))
                    {
                        if (IsRTL(retour[0]))
                        {
                            retour = Reverse(retour);
                        }
                    }
                }

                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatRank(MvvmExtCstCompOneLane mvvmLane, bool fClear = false)
        {
            int iBranch = 0;
            try
            {
                string retour = "";

                // The rank is shown only while the current lap index passes CheckLimits against 0
                // to Laps.Count - 1; iBranch jumps to 10 inside that check so a logged failure
                // tells whether it was reached.
                int numLap = mvvmLane.CurrentLap.Value;

                iBranch++;

                if (!fClear)
                {
                    if (AQUtils.CheckLimits(numLap, 0, mvvmLane.Laps.Count - 1))
                    {
                        iBranch = 10;
                        // A rank of 0 or below means no rank yet, so the cell stays empty; for
                        // example, a rank of 2 with display allowed gives "2".
                        if (ShouldWeDisplayName(mvvmLane) && (mvvmLane.Rank.Value > 0))
                        {
                            retour = mvvmLane.Rank.Value.ToString();
                        }
                    }
                }

                iBranch++;

                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatRank(int rank)
        {
            try
            {
                // Zero gives a single space instead of an empty string. Any other value, negatives
                // included, is printed as is: 5 gives "5".
                if (rank == 0)
                {
                    return " ";
                }
                else
                {
                    return rank.ToString();
                }
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, 0, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatTime(MvvmExtCstCompOneLane mvvmLane, bool fClear, MvvmExtCstPoolEventsOnePulse pulse = null, StTime timeToShow = null)
        {
            int iBranch = 0;
            try
            {
                string retour = "";
                // A supplied timeToShow skips the lap and pulse lookup entirely; it is shown only
                // when display is allowed, fClear is false and the lane is on.
                if (timeToShow != null)
                {
                    if (ShouldWeDisplayName(mvvmLane) && !fClear)
                    {
                        if (mvvmLane.IsLaneON.Value)
                            retour = timeToShow.AQFormated().Trim();
                    }
                }
                else
                {
                    if (mvvmLane != null)
                    {
                        int numLap = mvvmLane.CurrentLap.Value;
                        if (AQUtils.CheckLimits(numLap, 0, mvvmLane.Laps.Count - 1))
                        {
                            iBranch = 10;
                            var etCube = mvvmLane.GetLap(numLap).Time[0].Item.Value;

                            iBranch++;

                            MvvmExtCstCompOneHeat oHeat = mvvmLane.GetHeatParent();
                            if (ShouldWeDisplayName(mvvmLane) && !fClear)
                            {
                                // Without an explicit pulse, the official time pulse of the lane's
                                // current lap is used.
                                if (pulse == null)
                                {
                                    pulse = mvvmLane.CurrentMvvmLap.OfficialTimePulse;
                                }

                                if (pulse != null && mvvmLane.IsLaneON.Value && pulse.IsOfficialTime.Value)
                                {
                                    // The official-time flag is refreshed only after it has
                                    // already been read as true, so this check relies on the
                                    // flag's value before the refresh.
                                    pulse.UpdateIsOfficialTime();

                                    StTime displayedTime = pulse.NetTime.Value;

                                    // Platform contacts are shown with delta formatting; every
                                    // other contact type gets the normal time format.
                                    if (pulse.ContactType.Value == Contact.Platform)
                                    {
                                        retour = displayedTime.AQDeltaFormated().Trim();
                                    }
                                    else
                                    {
                                        retour = displayedTime.AQFormated().Trim();
                                    }
                                }
                                else
                                {
                                    // With no official time to show, a lane whose status is
                                    // neither Normal nor DidFinished shows its refreshed status
                                    // abbreviation instead of a time.
                                    if (mvvmLane.StatusId.Value != SpecialCompetitorStatus.Normal && mvvmLane.StatusId.Value != SpecialCompetitorStatus.DidFinished)
                                    {
                                        mvvmLane.UpdateStatusStrings();
                                        retour = mvvmLane.StatusDescAbbrev.Value;
                                    }
                                }
                            }

                            // Even when clearing, a special status stays visible, so a lane with
                            // such a status keeps its abbreviation while the other lanes go blank.
                            if (ShouldWeDisplayName(mvvmLane) && (fClear) && (mvvmLane.StatusId.Value != SpecialCompetitorStatus.Normal && mvvmLane.StatusId.Value != SpecialCompetitorStatus.DidFinished))
                            {
                                mvvmLane.UpdateStatusStrings();
                                retour = mvvmLane.StatusDescAbbrev.Value;
                            }

                            // Runs on every call whose current lap is in range, whatever was
                            // displayed, and resets the heat's MyTimingEvent.
                            oHeat.MyTimingEvent = null;
                        }
                    }
                }
                iBranch++;

                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatRecordString(MvvmExtCstCompOneLane mvvmLane, bool fClear)
        {
            int iBranch = 0;
            string retour = "";
            try
            {
                if (AQUtils.CheckLimits(mvvmLane.CurrentLap.Value, 0, mvvmLane.Laps.Count - 1))
                {
                    iBranch = 10;
                    MvvmExtCstCompOneHeat oHeat = mvvmLane.GetHeatParent();

                    if (ShouldWeDisplayName(mvvmLane) && !fClear)
                    {
                        MvvmExtCstPoolEventsOnePulse pulse = mvvmLane.CurrentMvvmLap.OfficialTimePulse;

                        // The record type appears only for the winner at the finish: official
                        // pulse, lane on, rank 1, and current lap equal to the finish lap. For
                        // example, rank 1 on lap 3 of a heat whose finish lap is 4 gives an empty
                        // cell.
                        if (pulse != null && (mvvmLane.IsLaneON.Value && pulse.IsOfficialTime.Value
                            && mvvmLane.Rank.Value == 1 && mvvmLane.GetHeatParent().LapsInfo.GetFinishLapInfo().Lap == mvvmLane.CurrentLap.Value))
                        {
                            return mvvmLane.RecordType.Value;
                        }
                        else
                        {
                            return "";
                        }
                    }
                }
                // Reached when the lap is out of range, the name is hidden or fClear is set, and
                // then it returns the empty retour.
                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        private string FormatLane(MvvmExtCstCompOneLane mvvmLane)
        {
            int iBranch = 0;
            try
            {
                string retour = "";
                if (ShouldWeDisplayName(mvvmLane))
                {
                    // The lane number is shown as a plain integer whenever the name may be
                    // displayed; no RTL handling is needed for digits.
                    retour = mvvmLane.Lane.Value.ToString();
                }

                iBranch++;

                return retour;
            }
            catch (Exception E)
            {
                Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, iBranch, E.Message, EventLogEntryType.Error);
            }
            return "";
        }

        #endregion FormatGrid

        private void Refresh(long p1, long p2, object obj, object sender)
        {
        }

        private void RefreshCompetitorsNames()
        {
            // The online heat is optional and is skipped when absent, while a missing results heat
            // ends the method; the online lanes are always updated first.
            if (GetOnlineHeat() != null)
            {
                foreach (var mvvmLane in GetOnlineHeat().LaneResults)
                {
                    mvvmLane.UpdateCompetitorData(-1);
                }
            }
            if (GetResultsHeat() == null)
            {
                return;
            }
            // Each lane re-reads its competitor data with the argument -1, the same value used for
            // the online heat above.
            foreach (var mvvmLane in GetResultsHeat().LaneResults)
            {
                mvvmLane.UpdateCompetitorData(-1);
            }
        }
        #endregion Functions
    }
}
