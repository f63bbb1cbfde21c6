using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using SyreDor.ViewModels;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// Issue 14: the timer's rolling times reach the program. SynchroViewModel (it reads StTimerShell, a WPF Window)
    /// is played by its own steps: the harness rolling time it starts and its end-of-period handler feeding the presets.
    /// </summary>
    public class TimerStandInTests
    {
        [Fact]
        public void HarnessRollingTimeFeedsTheSynchroPresetsWithTheTimerDayTime()
        {
            var timer = new QuantumTimer("DradeZa.Quantum.UILib", TfConnectionType.Tcp, 5, true);
            try
            {
                new TfSynchronization(timer).ImmediateSynchronizationAt(new StTime(StPrecision.Us, 36012345000L));
                var delays = new List<NextPulseElem>
                {
                    new NextPulseElem { DeltaString = "30s", Delay = 30 * 1000, Modulo = 30 * 1000 },
                    new NextPulseElem { DeltaString = "1:00", Delay = 60 * 1000, Modulo = 30 * 1000 },
                };
                timer.OnRollingTimeEndPeriodUI += (s, e) =>
                {
                    if (e.RollingTimeId == TfRollTimeID.TfrtHarness)
                        foreach (var o in delays)
                            o.AppUpdateInfo(e.RollingTimeValue);
                };

                var dayTime = new TfRollingTime(timer, TfRollTimeID.TfrtHarness);
                dayTime.NewState(TfRtNewState.TfrtStoppedAllWays);
                dayTime.NewRollingTime(TfRtStartMode.TfrtStartContinue, TfRtCountDirection.TfrtCountUp, new StTime(StPrecision.TwoDecimal, "0.0"),
                                       true, new StTime(StPrecision.TwoDecimal, "1.0"), 2, new TfOutputID[0]);
                Stopwatch wait = Stopwatch.StartNew();
                while (wait.ElapsedMilliseconds < 5000 && delays.Any(o => o.DisplayValue.Value == null))
                    Thread.Sleep(20);

                Assert.Equal("  30s: (10:00:30)", delays[0].DisplayValue.Value);
                Assert.Equal(" 1:00: (10:01:00)", delays[1].DisplayValue.Value);
            }
            finally
            {
                timer.Stop();
            }
        }
    }
}
