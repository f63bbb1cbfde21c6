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
    /// screen sets it) in the Globals file of the data-access fixture.
    /// </summary>
    [Collection("DRC data access")]
    public class TimingJobTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "SyreDorSimu" + Guid.NewGuid().ToString("N"));

        public TimingJobTests(DrcDataAccessFixture data)
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// PlaySimulatorFile's steps without the shell window it reads (StTimerShell, a WPF Window):
        /// the start time, the file read, the planning of the pulses.
        /// </summary>
        private static void Play(SimulatorSW simulator, string file)
        {
            StTime start = new StTime(StPrecision.StUs100);
            start.Now();
            typeof(SimulatorSW).GetField("m_InitialTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(simulator, start);
            simulator.LoadSimulatorFile(file);
            typeof(SimulatorSW).GetMethod("GenerateMessages", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(simulator, new object[] { false });
        }

        [Fact]
        public void SimulatorFilePulsesArePlayedOnTheTimerAtTheirTimes()
        {
            string file = Path.Combine(m_Dir, "Race.txt");
            File.WriteAllLines(file, new[]
            {
                "// start, then lane 1 touches armed after 0.5 s and lane 2 unarmed 1 s after the start",
                "Name=H10",
                "R;0;0;0",
                "START;1;0;S",
                "LANE;1;1;+T",
                "LANE;1;2;=t",
            });
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig.SetEightLanes();
            var timer = new QuantumTimer("SyreDor.Tests", TfConnectionType.Tcp, 5, false);
            var pulses = new List<Tuple<TfInputID, bool, long>>();
            timer.OnArmedInputUI += (s, e) => { lock (pulses) pulses.Add(Tuple.Create(e.InputID, true, e.DayTimeAtPulse.SignedTime1mus)); };
            timer.OnNotArmedInputUI += (s, e) => { lock (pulses) pulses.Add(Tuple.Create(e.InputID, false, e.DayTimeAtPulse.SignedTime1mus)); };
            var simulator = new SimulatorSW(timer);

            Play(simulator, file);
            Assert.Equal("H10", simulator.Name);
            Stopwatch wait = Stopwatch.StartNew();
            while (wait.ElapsedMilliseconds < 5000 && pulses.Count < 3)
                Thread.Sleep(20);
            Thread.Sleep(100);

            lock (pulses)
            {
                Assert.Equal(new[] { Tuple.Create(TfInputID.StartHA1, true), Tuple.Create((TfInputID)9, true), Tuple.Create((TfInputID)10, false) },
                             pulses.Select(p => Tuple.Create(p.Item1, p.Item2)).ToArray());
                Assert.InRange(pulses[1].Item3 - pulses[0].Item3, 400000L, 700000L);
                Assert.InRange(pulses[2].Item3 - pulses[1].Item3, 400000L, 700000L);
            }
        }
    }
}
