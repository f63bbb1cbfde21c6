/*
 * Drives a QuantumTimer directly and checks what its rolling times give the program's callers.
 * Each test wires handlers to the timer's events, makes the calls the named caller makes, polls
 * for results, and asserts on what was recorded. Timer events arrive off the test thread, so
 * shared lists are locked and the counter uses Interlocked. Every test stops its timer in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using SyreDor.ViewModels;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The timer's rolling times reach the program. The program's callers (SynchroViewModel, TimerActions, the
    /// scoreboards) reach the timer through StTimerShell, a WPF Window: each is played by its own calls.
    /// </summary>
    public class TimerStandInTests
    {
        [Fact]
        public void HarnessRollingTimeFeedsTheSynchroPresetsWithTheTimerDayTime()
        {
            var timer = new QuantumTimer("DradeZa.Quantum.UILib", TfConnectionType.Tcp, 5, true);
            try
            {
                // Fixes the timer's day time at 36 012 345 000 µs, which is 10:00:12.345; both
                // expected preset times below are later 30 s boundaries, matching the presets'
                // Modulo.
                new TfSynchronization(timer).ImmediateSynchronizationAt(new StTime(StPrecision.Us, 36012345000L));
                var delays = new List<NextPulseElem>
                {
                    new NextPulseElem { DeltaString = "30s", Delay = 30 * 1000, Modulo = 30 * 1000 },
                    new NextPulseElem { DeltaString = "1:00", Delay = 60 * 1000, Modulo = 30 * 1000 },
                };
                // Only harness rolling-time reports reach the presets, and each report goes to
                // every preset; end periods of other rolling times are ignored.
                timer.OnRollingTimeEndPeriodUI += (s, e) =>
                {
                    if (e.RollingTimeId == TfRollTimeID.TfrtHarness)
                        foreach (var o in delays)
                            o.AppUpdateInfo(e.RollingTimeValue);
                };

                var dayTime = new TfRollingTime(timer, TfRollTimeID.TfrtHarness);
                // The harness rolling time is put in a stopped state first, then started counting
                // up from 0.0, so its period reports reach the handler above.
                dayTime.NewState(TfRtNewState.TfrtStoppedAllWays);
                dayTime.NewRollingTime(TfRtStartMode.TfrtStartContinue, TfRtCountDirection.TfrtCountUp, new StTime(StPrecision.TwoDecimal, "0.0"),
                                       true, new StTime(StPrecision.TwoDecimal, "1.0"), 2, new TfOutputID[0]);
                Stopwatch wait = Stopwatch.StartNew();
                // Polls every 20 ms until both presets have a display text or 5 s pass; on a
                // timeout the asserts below fail on null.
                while (wait.ElapsedMilliseconds < 5000 && delays.Any(o => o.DisplayValue.Value == null))
                    Thread.Sleep(20);

                // The delta text is right-aligned to five characters, followed by the day time in
                // brackets.
                Assert.Equal("  30s: (10:00:30)", delays[0].DisplayValue.Value);
                Assert.Equal(" 1:00: (10:01:00)", delays[1].DisplayValue.Value);
            }
            finally
            {
                timer.Stop();
            }
        }

        // Waits until the condition holds, 5 s at most.
        private static void Wait(Func<bool> done)
        {
            Stopwatch wait = Stopwatch.StartNew();
            while (wait.ElapsedMilliseconds < 5000 && !done())
                Thread.Sleep(20);
        }

        [Fact]
        public void RunningTimeHoldsAtTheLeadersTouchSetUpByItsLane()
        {
            var timer = new QuantumTimer("SyreDor.Tests", TfConnectionType.Tcp, 5, false);
            var values = new List<long>();
            var pulses = new List<long>();
            // Values are recorded in microseconds, and each list is locked on write because the
            // handlers run on timer threads.
            timer.OnRollingTimeEndPeriod += (s, e) => { lock (values) values.Add(e.RollingTimeValue.SignedTime1mus); };
            timer.OnArmedInputUI += (s, e) => { lock (pulses) pulses.Add(e.DayTimeAtPulse.SignedTime1mus); };
            try
            {
                // TimerActions.InitialiseRunningTime, the start, then the lane's StartLane: SetUpRTStop and its touchpad armed.
                var runningTime = new TfRollingTime(timer, 0);
                runningTime.NewState(TfRtNewState.AbortRt, TfInputID.S1_START);
                runningTime.NewRollingTime(TfRtStartMode.Automatic, TfRtCountDirection.Increasing, new StTime(2, "0.00"), true, new StTime(2, "0.1"), 1);
                runningTime.NewState(TfRtNewState.SetNewDestination, TfInputID.S1_START);
                // The start pulse is forced armed and enabled, so OnArmedInputUI reports it and it
                // becomes pulses[0].
                timer.SimulateInputPulse(TfInputID.S1_START, TfSimulationArmMode.Forced, TfSimulationEnableMode.Enabled);
                TfInputID touchPad = MvvmExtCstPoolConfig.GetInputId(HAId.HA1, ModuleID.M0, Contact.TouchPad);
                // The touchpad input becomes the running time's destination, replacing the last
                // one, and is armed so its own pulse is reported as pulses[1].
                runningTime.NewDestination(0, TfRtWhenNewDest.ReplaceLast, touchPad);
                timer.ArmDisarmOneInput(true, touchPad);
                // Three period reports show the running time counting before the touch.
                Wait(() => values.Count >= 3);

                timer.SimulateInputPulse(touchPad, TfSimulationArmMode.AutoArm, TfSimulationEnableMode.AutoEnable);
                Thread.Sleep(400);

                lock (values)
                {
                    Assert.True(values.Count >= 4);
                    // The last value equals touch time minus start time: a touch 1.2 s after the
                    // start leaves 1 200 000 µs, so counting stopped at the touch.
                    Assert.Equal(pulses[1] - pulses[0], values.Last());
                }
            }
            finally
            {
                timer.Stop();
            }
        }

        [Fact]
        public void AlphaScoreboardsStopStopsItsRunningTime()
        {
            var timer = new QuantumTimer("SyreDor.Tests", TfConnectionType.Tcp, 5, false);
            int reports = 0;
            // Interlocked is used because the handler runs on a timer thread while the test reads
            // the count.
            timer.OnRollingTimeEndPeriod += (s, e) => Interlocked.Increment(ref reports);
            try
            {
                // IOSCB_Alpha's SetReadyForStart and SetOneInputForRTStart, the start, then its StopRunningTime.
                var runningTime = new TfRollingTime(timer, TfRollTimeID.TF_SNT_ROLL_TIME_TWO);
                runningTime.NewRollingTime(TfRtStartMode.E_RT_START_WAITINPUT, TfRtCountDirection.E_RT_DIR_UP, new StTime(2, "0.00"), true, new StTime(2, "0.1"), 1);
                timer.ClearRtWaitInputs(TfRollTimeID.TF_SNT_ROLL_TIME_TWO, TfInputID.AQ_INP_NONE, TfRtClearWaitInput.AQ_CLEARALL_INPUTS);
                runningTime.NewState(TfRtNewState.E_RT_STATE_READY, TfInputID.S1_START);
                timer.SimulateInputPulse(TfInputID.S1_START, TfSimulationArmMode.Forced, TfSimulationEnableMode.Enabled);
                // Two reports show the running time is counting before it is stopped.
                Wait(() => reports >= 2);

                // Destination 0 on pulse received is the stop call, and the count is snapshotted
                // right after it.
                runningTime.NewDestination(0, TfRtWhenNewDest.E_RT_PULSE_RECEIVED, 0);
                int stoppedAt = reports;
                Thread.Sleep(400);

                // Any report in the 400 ms after the stop would raise the count past the snapshot
                // and fail here.
                Assert.Equal(stoppedAt, reports);
            }
            finally
            {
                timer.Stop();
            }
        }

        [Fact]
        public void RunningTimeRoutedToATimerSerialPortIsSentInItsFormat()
        {
            var timer = new QuantumTimer("SyreDor.Tests", TfConnectionType.Tcp, 5, false);
            var values = new List<StTime>();
            timer.OnRollingTimeEndPeriod += (s, e) => { lock (values) values.Add(e.RollingTimeValue); };
            try
            {
                // IOSCB_Calypso's InitRollingTimeFrame with UseTimerForRT (its default running-time format and mask),
                // then a running time started on S1.
                timer.RtNewSerialPortDest(TfRollTimeID.TF_SNT_ROLL_TIME_THREE, TfRedirectRTSerialPortID.S1, true, "[SOH][DC4]R02[STX][HOME]  [STX]   {mm:ss.d}  [EOT]");
                var runningTime = new TfRollingTime(timer, TfRollTimeID.TF_SNT_ROLL_TIME_THREE);
                runningTime.NewRollingTime(TfRtStartMode.OnEvent, TfRtCountDirection.CountUp, new StTime(2, "0.00"), true, new StTime(2, "0.1"), 1);
                runningTime.NewState(TfRtNewState.RtsFreeRunning, TfInputID.S1_START);
                timer.SimulateInputPulse(TfInputID.S1_START, TfSimulationArmMode.Forced, TfSimulationEnableMode.Enabled);
                Wait(() => values.Count >= 2);

                // Both collections are filled from timer threads, so both are locked while they
                // are read.
                lock (values)
                    lock (timer.SerialPortOutput)
                    {
                        // S1 output is collected under Com1; code page 28591 (ISO-8859-1) maps
                        // each byte to the character of the same code, so control bytes survive
                        // decoding.
                        string first = System.Text.Encoding.GetEncoding(28591).GetString(timer.SerialPortOutput[TfSerialPortID.Com1][0]);
                        // [SOH], [DC4], [STX] and [EOT] come out as control characters 1, 0x14, 2
                        // and 4. [HOME] stays as text, and {mm:ss.d} is filled with the first
                        // reported value in that format.
                        Assert.Equal("\u0001\u0014R02\u0002[HOME]  \u0002   " + values[0].ToString("mm:ss.d") + "  \u0004", first);
                    }
            }
            finally
            {
                timer.Stop();
            }
        }
    }
}
