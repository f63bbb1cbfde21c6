/*
 * Plays simulator files on a QuantumTimer through SimulatorSW and checks which inputs fire,
 * whether they are armed, and their spacing. Play runs the program's play steps in order: it
 * stores the start time in a private field, loads the file, and calls the private
 * GenerateMessages. The test writes its files into the per-test ProgramData folder and sets an
 * eight-lane pool. It then records armed, unarmed and time-stamp events from timer threads and
 * polls for them before asserting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using SyreDor.DataAccess;
using SyreDor.Simulator;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The simulator playing a file on a timer, over an eight-lane pool (as the pool configuration
    /// screen sets it) in the Globals file of the data-access singletons.
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class TimingJobTests : IDisposable
    {
        /// <summary>
        /// Made per test and disposed in Dispose; its Folder holds the simulator file the test
        /// writes.
        /// </summary>
        private readonly ProgramData m_Data = new ProgramData();

        public void Dispose()
        {
            m_Data.Dispose();
        }

        /// <summary>
        /// PlaySimulatorFile's steps without the shell window it reads (StTimerShell, a WPF Window):
        /// the start time, the file read, the planning of the pulses.
        /// </summary>
        private static void Play(SimulatorSW simulator, string file)
        {
            StTime start = new StTime(StPrecision.StUs100);
            start.Now();
            // The start time is stored before the file is read and the pulses are planned, so they
            // are planned from now.
            typeof(SimulatorSW).GetField("m_InitialTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(simulator, start);
            simulator.LoadSimulatorFile(file);
            typeof(SimulatorSW).GetMethod("GenerateMessages", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(simulator, new object[] { false });
        }

        [Fact]
        public void SimulatorFilePulsesArePlayedOnTheTimerAtTheirTimes()
        {
            string file = Path.Combine(m_Data.Folder, "Race.txt");
            File.WriteAllLines(file, new[]
            {
                "// start, lane 1 touches armed and lane 3's platform 0.5 s after it, lane 2 touches unarmed after 1 s;",
                "// a line with too few fields is skipped",
                "Name=Simulation",
                "R;0;0;0",
                "START;1;0;S",
                "LANE;1",
                "LANE;1;1;+T",
                "LANE;1;2;=t",
                "LANE;1;3;+P",
            });
            // The eight-lane layout decides which timer inputs the LANE lines map to; the expected
            // inputs below hold for it.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig.SetEightLanes();
            var timer = new QuantumTimer("SyreDor.Tests", TfConnectionType.Tcp, 5, false);
            var pulses = new List<Tuple<TfInputID, bool, long>>();
            timer.OnArmedInputUI += (s, e) => { lock (pulses) pulses.Add(Tuple.Create(e.InputID, true, e.DayTimeAtPulse.SignedTime1mus)); };
            timer.OnNotArmedInputUI += (s, e) => { lock (pulses) pulses.Add(Tuple.Create(e.InputID, false, e.DayTimeAtPulse.SignedTime1mus)); };
            var platforms = new List<Tuple<TfTsInputID, long>>();
            timer.OnTimeStampInputUI += (s, e) => { lock (platforms) platforms.Add(Tuple.Create(e.InputID, e.DayTimeAtPulse.SignedTime1mus)); };
            var simulator = new SimulatorSW(timer);

            Play(simulator, file);
            Assert.Equal("Simulation", simulator.Name);
            Stopwatch wait = Stopwatch.StartNew();
            // Three pulses (the start and two touches) and one platform time stamp are expected;
            // this polls for up to 5 s.
            while (wait.ElapsedMilliseconds < 5000 && pulses.Count + platforms.Count < 4)
                Thread.Sleep(20);
            // The extra 100 ms lets any unexpected late event arrive, so the exact lists asserted
            // below would include it.
            Thread.Sleep(100);

            lock (pulses)
            {
                // The start arrives armed on StartHA1, lane 1's touch armed on input 9, and lane
                // 2's touch unarmed on input 10.
                Assert.Equal(new[] { Tuple.Create(TfInputID.StartHA1, true), Tuple.Create((TfInputID)9, true), Tuple.Create((TfInputID)10, false) },
                             pulses.Select(p => Tuple.Create(p.Item1, p.Item2)).ToArray());
                // Lane 1 touches 0.5 s after the start, lane 2 0.5 s after lane 1, and the
                // platform 0.5 s after the start; the 400–900 ms windows allow for scheduling
                // delay.
                Assert.InRange(pulses[1].Item3 - pulses[0].Item3, 400000L, 900000L);
                Assert.InRange(pulses[2].Item3 - pulses[1].Item3, 400000L, 900000L);
                Assert.Equal((TfTsInputID)3, platforms.Single().Item1);
                Assert.InRange(platforms[0].Item2 - pulses[0].Item3, 400000L, 900000L);
                // Cleared so the second play's pulses are counted from zero; the same timer and
                // handlers are reused.
                pulses.Clear();
            }

            // An event without time flags comes after the file's default delay (R: on, low, high in ms).
            File.WriteAllLines(file, new[] { "R;0;250;250", "START;1;0;S", "LANE;1;1;T", "LANE;1;2;+T" });
            Play(new SimulatorSW(timer), file);
            wait.Restart();
            while (wait.ElapsedMilliseconds < 5000 && pulses.Count < 3)
                Thread.Sleep(20);
            lock (pulses)
                Assert.InRange(pulses.Single(p => p.Item1 == (TfInputID)10).Item3 - pulses.Single(p => p.Item1 == (TfInputID)9).Item3, 150000L, 400000L);
        }
    }
}
