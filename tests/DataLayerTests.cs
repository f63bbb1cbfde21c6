using System;
using System.IO;
using System.Linq;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The generated QuantumAQ data layer (005) as the program joins it: a D2f file class, its root
    /// collections and the MvvmCst proxies over them, on the engine stand-in.
    /// </summary>
    public class DataLayerTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "SyreDorData" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void CompetitorSavedAndUnloadedIsReadBackAfterReopen()
        {
            string path = Path.Combine(m_Dir, "DRCCompetitors");
            var file = new D2fQuantumAQ_FT_COMPETITORS();
            Assert.True(file.Open(path, "A1_0", "A2_0", "LF#", "Competitors", true, null, 0, 0) >= 0);
            MvvmCstCompetitor competitor = file.CompetitorsStringMapMvvm.CreateItem(7UL);
            competitor.Name.Value = "Smith";
            competitor.CompetitorId.Value = 7;
            competitor.Save();
            Assert.True(file.UnLoad());
            file.Dispose();

            var reopened = new D2fQuantumAQ_FT_COMPETITORS();
            Assert.True(reopened.Open(path, "A1_0", "A2_0", "LF#", "Competitors", false, null, 0, 0) >= 0);
            var competitors = reopened.CompetitorsStringMapMvvm;
            Assert.Equal(1, competitors.Count);
            Assert.True(competitors.ContainsKey(7UL));
            Assert.Equal("Smith", competitors[7UL].Name.Value);
            Assert.Equal(7, competitors[7UL].CompetitorId.Value);
            reopened.UnLoad();
            reopened.Dispose();
        }

        [Fact]
        public void GlobalsParameterWrittenWithAutoCommitIsReadBackAndAbsentOneKeepsItsDefault()
        {
            string path = Path.Combine(m_Dir, "Globals");
            var file = new D2fQuantumAQ_FT_GLOBALS();
            Assert.True(file.Open(path, "A1_0", "A2_0", "LF#", "Globals", true, null, 0, 0) >= 0);
            var parameters = file.ParametersMvvm;
            parameters.SetDrcDataMode(DrcDataMode.RAMMirror, true, true, true);
            parameters["CurrentLanguage"].Value.Value = "French";
            file.UnLoad();
            file.Dispose();

            var reopened = new D2fQuantumAQ_FT_GLOBALS();
            reopened.Open(path, "A1_0", "A2_0", "LF#", "Globals", true, null, 0, 0);
            var readBack = reopened.ParametersMvvm;
            Assert.Equal("French", readBack["CurrentLanguage"].Value.Value);
            Assert.False(readBack.ContainsKey("TimeZone"));
            Assert.Equal(10, reopened.PoolConfigMvvm.NbLanes.Value);
            Assert.Equal(50, reopened.PoolConfigMvvm.PoolLength.Value);
            reopened.UnLoad();
            reopened.Dispose();
        }

        [Fact]
        public void RaceHeatsCreatedByIndexerAreEnumeratedInKeyOrder()
        {
            var file = new D2fQuantumAQ_FT_RACES();
            Assert.True(file.Open(Path.Combine(m_Dir, "DRCRaces.data"), "A1_0", "A2_1", "LF#", "Races", true, null, 1024, 1024) >= 0);
            var entries = file.ScheduleEntriesMvvm;
            entries.SetDrcDataMode(DrcDataMode.RAMMirror, true, true, true);
            MvvmCstScheduleOneEntry race = entries["01-1"];
            race.RaceId.Value = "01";
            race.Heats["2"].HeatId.Value = "2";
            race.Heats["1"].HeatId.Value = "1";

            Assert.Equal(new[] { "1", "2" }, race.Heats.Keys.ToArray());
            Assert.Equal(new[] { "1", "2" }, entries.m_DrcCollection["01-1"].Heats.Select(h => h.HeatId).ToArray());
            Assert.Equal("01", entries.m_DrcCollection["01-1"].RaceId);
            file.UnLoad();
            file.Dispose();
        }

        [Fact]
        public void RawPulseAddedAndRemovedKeepsCount()
        {
            var file = new D2fQuantumAQ_FT_RAW_PULSES();
            Assert.True(file.Open(Path.Combine(m_Dir, "RawPulses"), "A1_0", "A2_0", "LF#", "PoolEvents", true, null, 0, 0) >= 0);
            var pulses = file.PoolEventsMvvm;
            pulses.SetDrcDataMode(DrcDataMode.Master, true, true, true);
            pulses[1UL].SeqID.Value = 1u;
            pulses[2UL].SeqID.Value = 2u;
            Assert.Equal(2, pulses.Count);

            Assert.True(pulses.Remove(1UL));
            Assert.Equal(1, pulses.Count);
            Assert.False(pulses.ContainsKey(1UL));
            Assert.Equal(1, pulses.m_DrcCollection.Count);
            Assert.Equal(2u, pulses.m_DrcCollection[2UL].SeqID);
            file.UnLoad();
            file.Dispose();
        }
    }
}
