/*
 * Resends one heat to the SITB socket and switches the link between its display states. The resend
 * picks the results heat, or else the online heat, and sends three things in order: a start list,
 * the start pulse, and then live events lap by lap for every active lane. After each lap it
 * reports progress through `Progressing` and `Progress`. Shortcut commands are logged and
 * forwarded to `OnSendCommand`. `SetLinkOn` handles the ON, OFF, RESULTS and SUMMARY states; each
 * branch stops the paging loop first and copies `Enabled` into `Parent.LinkOn`.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Timers;
using SyreDor.Class;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.Core;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.IOs
{
    #region SITB
    internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        /// <summary>
        /// Has the same four-argument shape as `UpdateProgress`, which is handed to
        /// `DrcApp.CallTh`; none of the four arguments is read here.
        /// </summary>
        private void TaskResendHeat(long cmd, long param, object data, object sender)
        {
            MvvmExtCstCompOneHeat heat = GetResultsHeat();

            // If no results heat exists, the online heat is used; if neither exists, nothing is
            // sent. This return comes before the try block, so the finally step does not run.
            if (heat == null)
            {
                heat = GetOnlineHeat();
                if (heat == null)
                    return;
            }
            try
            {
                // A heat with no lane results sends nothing, but because this return is inside the
                // try block, the finally step still clears the timing event.
                if (heat.LaneResults.FirstOrDefault() == null) return;

                SITBMsg_StartList msg = new SITBMsg_StartList();
                msg.EvHeader = ConstructEventHeader(heat);
                msg.HeatHeader = ConstructHeatHeader(heat);
                msg.Lanes = ConstructLanes(heat, false);
                SendMessageToSocket(msg);

                // The loop below runs from lap 0 through `nbLaps` inclusive, so `nbLaps` = 3 gives
                // four passes. Lap 0 gets special handling for the second time slot.
                int nbLaps = heat.LapsInfo.GetNbOfLaps(HASide.None);

                var te = heat.MyTimingEvent;
                if (te != null)
                {
                    SITBMsg_Start msgStart = new SITBMsg_Start();

                    // The start message goes out only if the pulse at `StartSeqId` is found. Its
                    // `Type` is empty for a real pulse and "M" otherwise.
                    var pulse = te.GetPulse(te.StartSeqId);

                    if (pulse != null)
                    {
                        msgStart.Type = pulse.RealPulse.Value ? "" : "M";
                        msgStart.TS = pulse.TimeOfPulse.Value.AQFormated().Trim();
                        SendMessageToSocket(msgStart);
                    }
                }

                Progressing.Value = true;

                for (int l = 0; l <= nbLaps; l++)
                {
                    foreach (var ln in heat.LaneResults)
                    {
                        MvvmExtCstCompOneLane lane = (MvvmExtCstCompOneLane)ln;
                        if (lane.IsLaneON.Value)
                        {
                            // A lap only counts when the lane holds at least `l`+1 laps; for
                            // example, `l` = 3 needs `Laps.Count` >= 4.
                            MvvmExtCstCompOneLap lap = lane.GetLap(l);
                            if (lane.Laps.Count >= l + 1)
                            {
                                // Compares against the lane's last lap by reference. The result
                                // sets `Kind` to "F" on the final lap and "I" on any other lap.
                                bool lastlap = lap == lane.Laps.LastOrDefault();

                                // Slot 0 of the lap's times; zero means nothing was recorded. The
                                // value is used to look up the pulse whose fields fill the
                                // message.
                                uint t = lap.Time[0].Item.Value;
                                if (t > 0)
                                {
                                    SITBMsg_LiveEvent msg2 = new SITBMsg_LiveEvent();
                                    msg2.EventNumber = heat.GetRaceParent().RaceId.Value;
                                    msg2.HeatNumber = heat.HeatStr;

                                    // `HeadID` is set only when the heat's HeatId parameter parses
                                    // as an int; otherwise it keeps its default.
                                    if (int.TryParse(heat.Params[HeatParams.HeatId.ToString()].str.Value, out int result))
                                    {
                                        msg2.HeadID = result;
                                    }

                                    // te may be null here, as above; a heat without a timing
                                    // event yields no pulse, so nothing is sent.
                                    var pulse = te?.GetPulse(t);

                                    if (pulse != null)
                                    {
                                        // `Type` is "T" for a real pulse and "M" otherwise, and a
                                        // backup time overrides both with "B".
                                        msg2.Type = pulse.RealPulse.Value ? "T" : "M";
                                        if (pulse.IsBackupTime.Value)
                                            msg2.Type = "B";
                                        msg2.Dist = pulse.Distance.Value;
                                        msg2.Kind = lastlap ? "F" : "I";
                                        msg2.Lap = pulse.Lap.Value;
                                        msg2.Ln = pulse.Lane.Value;
                                        // `LT` stays null when `GetLapTime` returns null for that
                                        // lap.
                                        msg2.LT = lane.GetLapTime(pulse.Lap.Value)?.AQFormated().Trim();
                                        msg2.Rk = lap.Rank.Value.ToString();
                                        msg2.Stat = lane.StatusDescAbbrev.Value;
                                        msg2.Time = pulse.NetTimeStr.Value.Trim();
                                        SendMessageToSocket(msg2);
                                    }
                                }

                                // Slot 1 gives a second event. On lap 0 it is sent with `Kind` "R"
                                // and `Type` "P" for a platform contact or "T" otherwise; on later
                                // laps it has `Kind` "T" and `Type` "" or "M".
                                t = lap.Time[1].Item.Value;
                                if (t > 0)
                                {
                                    SITBMsg_LiveEvent msg3 = new SITBMsg_LiveEvent();
                                    msg3.EventNumber = heat.GetRaceParent().RaceId.Value;
                                    msg3.HeatNumber = heat.HeatStr;

                                    if (int.TryParse(heat.Params[HeatParams.HeatId.ToString()].str.Value, out int result))
                                    {
                                        msg3.HeadID = result;
                                    }

                                    var pulse = te?.GetPulse(t);
                                    if (pulse != null)
                                    {
                                        msg3.Type = pulse.RealPulse.Value ? "" : "M";
                                        msg3.Dist = pulse.Distance.Value;
                                        if (l == 0)
                                        {
                                            msg3.Kind = "R";
                                            msg3.Type = pulse.ContactType.Value == Contact.Platform ? "P" : "T";
                                        }
                                        else
                                        {
                                            msg3.Kind = "T";
                                        }
                                        msg3.Lap = pulse.Lap.Value;
                                        msg3.Ln = pulse.Lane.Value;
                                        msg3.Stat = lane.StatusDescAbbrev.Value;
                                        // This time uses `AQDeltaFormated`, while slot 0 events
                                        // send the pulse's `NetTimeStr` text.
                                        msg3.Time = pulse.NetTime.Value.AQDeltaFormated().Trim();
                                        SendMessageToSocket(msg3);
                                    }

                                    // Slots 2 to 4 are sent only when `SendBx` is set, and only
                                    // inside the slot 1 branch, so they go out only if slot 1 has
                                    // a time. `Type` is `j`-1, so slot 2 is sent as "1" and slot 4
                                    // as "3".
                                    if (Param.SendBx)
                                    {
                                        for (int j = 2; j < 5; j++) // BX1 BX2 BX3
                                        {
                                            t = lap.Time[j].Item.Value;
                                            if (t > 0)
                                            {
                                                msg3 = new SITBMsg_LiveEvent();
                                                msg3.EventNumber = heat.GetRaceParent().RaceId.Value;
                                                msg3.HeatNumber = heat.HeatStr;

                                                if (int.TryParse(heat.Params[HeatParams.HeatId.ToString()].str.Value, out int resultBx))
                                                {
                                                    msg3.HeadID = resultBx;
                                                }

                                                pulse = te?.GetPulse(t);

                                                if (pulse != null)
                                                {
                                                    msg3.Type = (j - 1).ToString();
                                                    msg3.Dist = pulse.Distance.Value;
                                                    msg3.Kind = lastlap ? "F" : "I";
                                                    msg3.Lap = pulse.Lap.Value;
                                                    msg3.Ln = pulse.Lane.Value;
                                                    msg3.Time = pulse.NetTime.Value.AQFormated().Trim();
                                                    SendMessageToSocket(msg3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                        }

                    }
                    // Runs once per lap after all lanes, through `DrcApp.CallTh`. With `nbLaps` =
                    // 4 and `l` = 2, `UpdateProgress` sets 50, and the last pass reaches 100.
                    DrcApp.CallTh(UpdateProgress, nbLaps, l, null, null);
                }

                // Builds an `IOData` for the heat with `LaneStatusChanged`; the instance is not
                // stored.
                new IOData(heat, IODType.RaceEvent, IODSRaceEvent.LaneStatusChanged);
                Progressing.Value = false;
            }

            catch (Exception exc)
            {
                // The exception is logged and not rethrown, so the caller gets no failure signal.
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, 0, exc.Message, EventLogEntryType.Error);
            }
            finally
            {
                // Runs on every path once inside the try block, including the early return for a
                // heat with no lanes.
                heat.MyTimingEvent = null;// just to make sure we free it.
            }
        }
        /// <summary>
        /// serial update method
        /// </summary>
        private void UpdateProgress(long l1, long l2, object o1, object o2)
        {
            // Integer percentage from `l2` out of `l1`, computed in long before the cast. For
            // example, `l1` = 4 and `l2` = 3 gives 75; `l1` <= 0 gives 100 to avoid dividing by
            // zero.
            Progress.Value = l1 > 0 ? (int)(100 * l2 / l1) : 100;
        }
        #region ShortCut => Real Time Screen Commands

        /// <summary>
        /// A null or non-string argument makes `cmd` null, so reading `Length` throws; the catch
        /// below logs that. Commands other than the three listed are logged and then ignored.
        /// </summary>
        public void OnShortCutsCommand(object o)
        {
            try
            {
                string cmd = o as string;

                if (cmd.Length == 0)
                {
                    return;
                }

                AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, cmd);

                switch (cmd)
                {
                    case "On":
                        OnSendCommand(cmd);
                        break;
                    case "Off":
                        OnSendCommand(cmd);
                        break;
                    case "SendResults":
                        OnSendCommand(cmd);
                        break;
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message.ToString(), EventLogEntryType.Error);
            }
        }
        #endregion
        #region Context Menu for Dashboard buttons

        /// <summary>
        /// A fresh menu is built by `CreateContextMenu` on every read; assignments are accepted and
        /// discarded.
        /// </summary>
        public ObservableCollection<WPFMenuItem> ContextMenu
        {
            get => CreateContextMenu();
            set
            {/* Nothing to do */ }
        }
        #endregion

        #region IODashboard Implementation
        /// <summary>
        /// Set by `SetLinkOn` to 1 for ON, 2 for OFF, or the `IOState` value for RESULTS and
        /// SUMMARY, and always mirrored into `Parent.LinkOn`.
        /// </summary>
        public CustomDataWrapper<int> Enabled { get; set; }

        public CustomDataWrapper<bool> IsIOActive { get; set; }

        public CustomDataWrapper<int> IsConnected { get; set; }

        public CustomDataWrapper<bool> IsBidirectional { get; set; }

        /// <summary>
        /// True while `TaskResendHeat` is sending laps; it is reset only when the resend reaches
        /// its end without an exception.
        /// </summary>
        public CustomDataWrapper<bool> Progressing { get; set; }

        /// <summary>
        /// Percentage written by `UpdateProgress` during a resend.
        /// </summary>
        public CustomDataWrapper<int> Progress { get; set; }

        public CustomDataWrapper<string> Name { get; set; }

        /// <summary>
        /// Set new state to the IO and send commands as required
        /// </summary>
        /// <param name="state">new state</param>
        public void SetLinkOn(int state)
        {
            // The int is cast straight to `IODSCommand`; a value matching none of the four
            // branches below changes nothing.
            IODSCommand newIOState = (IODSCommand)state;

            if (newIOState == IODSCommand.ON)
            {
                // The paging loop is stopped before any state change, so paged output does not run
                // alongside the new screen.
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);

                IOState = IODSCommand.ON;

                Enabled.Value = 1;

                Parent.LinkOn.Value = Enabled.Value;

                RefreshCompetitorsNames();

                // Only ON points the rolling time at `m_ShouldBePCDest`; RESULTS and SUMMARY set
                // destination 0.
                RollingTime.NewDestination(m_ShouldBePCDest, TfRtWhenNewDest.Replay);

                // This start list is built with a null heat, not the online heat.
                SITBMsg_StartList msg = new SITBMsg_StartList();
                msg.EvHeader = ConstructEventHeader(null);
                msg.HeatHeader = ConstructHeatHeader(null);
                msg.Lanes = ConstructLanes(null, false);
                SendMessageToSocket(msg);

                MvvmExtCstCompOneHeat heatInfo = GetOnlineHeat();

                // Restores the running-time display to match the online heat's status; statuses
                // not listed, or no online heat, leave it as it is.
                if (heatInfo != null)
                    switch (heatInfo.ExtHeatStatus.Value)
                    {
                        case RacesStatus.WaitingForStart:
                            SetZeroDotZero();
                            break;
                        case RacesStatus.Started:
                            RecoverRunningTime(GetCurrentTimingEvent().StartTime);
                            break;
                        case RacesStatus.Finished:
                        case RacesStatus.Official:
                            StopRunningTime(0, 0, null, null);
                            break;
                    }
                return;
            }

            if (newIOState == IODSCommand.OFF)
            {
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);

                // OFF clears the screen, then records the state and sets `Enabled` to 2.
                ClearScreen();

                IOState = newIOState;
                Enabled.Value = 2;

                Parent.LinkOn.Value = Enabled.Value;
                return;
            }

            if (newIOState == IODSCommand.RESULTS)
            {
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);

                IOState = newIOState;
                Enabled.Value = (int)IOState;
                Enabled.Value = (int)IOState;

                Parent.LinkOn.Value = Enabled.Value;

                RefreshCompetitorsNames();

                RollingTime.NewDestination(0, TfRtWhenNewDest.Replay);
                // The heat may still be null here and is passed to the builders as is; SUMMARY
                // instead returns when no heat is found.
                MvvmExtCstCompOneHeat heat = GetResultsHeat() ?? GetOnlineHeat();

                SITBMsg_ResultList msg = new SITBMsg_ResultList();
                msg.EvHeader = ConstructEventHeader(heat);
                msg.HeatHeader = ConstructHeatHeader(heat);
                msg.Lanes = ConstructLanes(heat, false);
                SendMessageToSocket(msg);
                return;
            }

            if (newIOState == IODSCommand.SUMMARY)
            {
                m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                ClearScreen();
                IOState = newIOState;
                Enabled.Value = (int)IOState;
                Enabled.Value = (int)IOState;
                Parent.LinkOn.Value = Enabled.Value;
                RefreshCompetitorsNames();
                RollingTime.NewDestination(0, TfRtWhenNewDest.Replay);
                MvvmExtCstCompOneHeat heat = GetResultsHeat() ?? GetOnlineHeat();
                // Summary pages need a heat. Without one, the state and `Enabled` are already
                // changed and the screen is already cleared, but no pages are built.
                if (heat == null)
                    return;
                ConstructSummaryPages(heat);
                return;
            }
        }
        #endregion
    }
    #endregion
}
