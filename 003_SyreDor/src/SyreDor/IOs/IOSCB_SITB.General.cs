/*
 * Drives the running time shown on a scoreboard or info board from race timing events. AC and
 * Split events stop the running time, show a net time, and schedule a restart after a hold period.
 * In LastArrival mode, the running time stops once no lane is still racing. Stopping and
 * restarting go through RollingTime.NewDestination, with m_ShouldBePCDest recording the intended
 * destination (0 stopped, 1 running). A restart is always removed before it is rescheduled, so at
 * most one is pending. InitRollingTimeFrame attaches the end-period handler and starts the rolling
 * time, or routes it away when the parent is not set to activate at startup.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        /// <summary>
        /// Only AC and Split subtypes are handled. The pool event for the pulse is found by
        /// PulseSeqId in the on-race timing events, and nothing happens if those events are null.
        /// </summary>
        private void DealWithRunningTime(IOData iodata)
        {
            int step = 0;

            IODSRaceEvent racetype = (IODSRaceEvent)iodata.Subtype;

            if (racetype != IODSRaceEvent.AC && racetype != IODSRaceEvent.Split) return;

            step++;

            uint pulse = iodata.PulseSeqId;

            TimingEvents te = TimingEventsManager.Instance.OnRaceTimingEvents;
            if (te == null) { return; }

            var mpu = te.MyPoolEventMvvmTree[pulse];

            IOSCB_SITBParams.RunningTimeModeEnum runningTimeMode;
            // The AC branch reads its hold time from Param whatever Mode is set, and it always
            // returns, so the mode-based logic below runs only for Split events.
            if (racetype == IODSRaceEvent.AC)
            {
                step = 10;

                // --- if First Reaction Time event --- //
                if (iodata.Rank == 1)
                {
                    CancelRunningTimeStop();
                    // With a positive hold time, the first reaction stops the running time and
                    // shows the stopped net time. For example, a hold of 3 becomes 3000 ms before
                    // the restart is scheduled.
                    if (((dynamic)Param).RunningTimeHoldTime > 0)
                    {
                        StopRunningTime(0, 0, null, null);
                        DisplayRunningTimeStopped(mpu);
                    }
                    int holdTime = ((dynamic)Param).RunningTimeHoldTime * 1000;

                    // Removing before scheduling keeps a single pending restart. With a hold of 0,
                    // any pending restart is cancelled and nothing here restarts the running time.
                    DrcApp.Remove(new StNetTask(RestartRunningTime));
                    if (holdTime > 0)
                    {
                        DrcApp.Timer(new StNetTask(RestartRunningTime), 0, 0, null, holdTime, 0, DrcCmd.runOneInWork);
                    }

                    AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, String.Format("**** TIMERAT : {0} {1}", GetType(), MethodInfo.GetCurrentMethod().Name));
                }
                AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, String.Format("**** TIMERAT : {0} {1}", GetType(), MethodInfo.GetCurrentMethod().Name));
                return;
            }
            // SCB mode takes its settings from SCBParam, and any other mode takes them from
            // DHParam.
            runningTimeMode = Mode == SITB_Mode.SCB ? SCBParam.RunningTimeMode : DHParam.RunningTimeMode;

            if (iodata.Rank == 1)
            {
                switch (runningTimeMode)
                {
                    // In ReactionTime mode, the first split shows the stopped time and records
                    // destination 0 without calling NewDestination itself.
                    case IOSCB_SITBParams.RunningTimeModeEnum.ReactionTime:
                        DisplayRunningTimeStopped(mpu);
                        m_ShouldBePCDest = 0;
                        CancelRunningTimeStop();
                        break;
                    case IOSCB_SITBParams.RunningTimeModeEnum.FirstSplit:
                    case IOSCB_SITBParams.RunningTimeModeEnum.NSplit:
                        {
                            // c'est le premier temps significatif reçu, on remet en route le running time (si configuré ainsi)
                            int RT_HoldTimeMs = Mode == SITB_Mode.SCB ? SCBParam.RunningTimeHoldTime : DHParam.RunningTimeHoldTime;
                            if (RT_HoldTimeMs > 0)
                            {
                                StopRunningTime(0, 0, null, this);
                                CancelRunningTimeStop();
                                DisplayRunningTimeStopped(mpu);
                            }

                            // The hold time is configured in seconds, so a setting of 2 schedules
                            // the restart after 2000 ms.
                            RT_HoldTimeMs *= 1000; // service en ms
                            DrcApp.Remove(new StNetTask(RestartRunningTime));
                            if (RT_HoldTimeMs > 0)
                            {
                                DrcApp.Timer(new StNetTask(RestartRunningTime), 0, 0, null, RT_HoldTimeMs, 0, DrcCmd.runOneInWork);
                            }
                        }
                        break;
                }
            }

            if (runningTimeMode == IOSCB_SITBParams.RunningTimeModeEnum.LastArrival)
            {
                HASide side = iodata.Heat.LapsInfo.GetFinishLapInfo().Side;
                bool runnningTimeStop = true;
                foreach (MvvmExtCstCompOneLane lane in iodata.Heat.LaneResults)
                {
                    // A lane keeps the running time going only while it is not Finished on the
                    // finish side, its competitor is OK, and it is not yet on the finish lap. A
                    // single such lane prevents the stop.
                    if (lane.GetLaneStatus(side) != LaneStatus.Finished &&
                        lane.GetCompetitorStatus() == CompetitorStatus.OK &&
                        lane.CurrentLap.Value != iodata.Heat.LapsInfo.GetFinishLapInfo().Lap)
                    {
                        runnningTimeStop = false;
                    }
                }
                if (runnningTimeStop)
                {
                    DrcApp.Remove(new StNetTask(RestartRunningTime));
                    StopRunningTime(0, 0, null, null);
                    // An RT message built with null is sent after the rolling time has been
                    // stopped.
                    SITBMsg_RT rt = new SITBMsg_RT(null);
                    SendMessageToSocket(rt);
                }
            }
        }
        /// <summary>
        /// Sends the pulse's net time, formatted and trimmed, only when EnableRunningTime is set.
        /// Any exception, including one from a missing pulse or time value, is logged rather than
        /// thrown.
        /// </summary>
        private void DisplayRunningTimeStopped(MvvmExtCstPoolEventsOnePulse pulse)
        {
            int step = 0;

            try
            {
                if (((dynamic)Param).EnableRunningTime)
                {
                    SITBMsg_RT rt = new SITBMsg_RT(null);
                    rt.RT = pulse.NetTime.Value.AQFormated().Trim();
                    SendMessageToSocket(rt);
                }
            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, step, e.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// The flag is set to 1 even when the IO is not ON, so the intent to run is recorded, but
        /// rerouting happens only while the IO state is ON.
        /// </summary>
        private void RestartRunningTime(long cmd, long par, object data, object sender)
        {
            m_ShouldBePCDest = 1;
            if (IOState == IODSCommand.ON)
            {
                RollingTime.NewDestination(1, TfRtWhenNewDest.IMMEDIATE);
            }
        }
        /// <summary>
        /// Stops unconditionally and at once, whatever the IO state.
        /// </summary>
        private void StopRunningTime(long cmd, long par, object data, object sender)
        {
            m_ShouldBePCDest = 0;
            RollingTime.NewDestination(0, TfRtWhenNewDest.IMMEDIATE);
        }
        private void ClearNetTime(long cmd, long par, object data, object sender)
        {
            int step = 0;

            try
            {
                step++;

            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, step, e.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Sends an RT message built from a newly constructed StTime.
        /// </summary>
        private void SetZeroDotZero()
        {
            SendMessageToSocket(new SITBMsg_RT(new StTime()));
        }
        /// <summary>
        /// Returns unless the IO is ON, then looks up the pulse for this event through the online
        /// heat's timing events.
        /// </summary>
        private void SendReactionTime(IOData iodata)
        {
            if (IOState != IODSCommand.ON)
                return;
            MvvmExtCstPoolEventsOnePulse pulse = this.GetCurrentTimingEvent().GetPulse(iodata.PulseSeqId);
            if (pulse == null) return;
        }
        /// <summary>
        /// Clearing is skipped unless the IO state is ON.
        /// </summary>
        private void ClearReactionTimes(long p1, long p2, object obj, object sender)
        {
            if (IOState != IODSCommand.ON)
                return;
            ClearNetTime(p1, p2, obj, sender);
        }
        /// <summary>
        /// Returns null when there is no online heat, so callers must handle a missing timing
        /// event.
        /// </summary>
        private TimingEvents GetCurrentTimingEvent()
        {
            var currentHeat = this.GetOnlineHeat();
            return currentHeat == null ? null : currentHeat.MyTimingEvent;
        }

        /// <summary>
        /// Returns 0 on every path, and does nothing when the timer service is not alive.
        /// </summary>
        public override int InitRollingTimeFrame()
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
                return 0;
            int step = 0;
            try
            {
                // When the parent does not activate at startup, the rolling time is sent to
                // destination 0, the end-period handler is detached, and the serial port
                // destination is re-registered with the false flag and the given frame format.
                if (Parent.ActivateAtStartup.Value == 0)
                {
                    RollingTime.NewDestination(0, TfRtWhenNewDest.IMMEDIATE);
                    StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;
                    StTimerShell.NewTimer.RtNewSerialPortDest(this.RollingTimeId, this.RollingTimeSerialPortId, false, "[SOH]{s.dc}[EOT]");
                    return 0;
                }

                //--- retirer l'affectation de l'event s'il y en a une //
                StTimerShell.NewTimer.OnRollingTimeEndPeriod -= m_RollingTimeHandler;

                //--- mettre l'affectation de l'event ---//
                StTimerShell.NewTimer.OnRollingTimeEndPeriod += m_RollingTimeHandler;

                // The removal just before the add keeps one subscription when this method runs
                // again. Only after that is the rolling time set to RUNNING.
                RollingTime.NewState(TfRtNewState.RUNNING);
            }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, step, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return 0;
        }
    }
}
