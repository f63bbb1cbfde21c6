using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.IOs;
using SyreDor.ViewModels;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The data jobs through the program's own data access (DRCAccessGlobals / GlobalsContext,
    /// DRCAccessRace / RaceContext, DRCAccessCompetitors / CompetitorsContext, the pulse file of
    /// TimingEvents) on the engine stand-in.
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class DataAccessTests : IDisposable
    {
        private readonly ProgramData m_Data = new ProgramData();

        public void Dispose()
        {
            m_Data.Dispose();
        }

        private string NewPath(string name)
        {
            string dir = Path.Combine(m_Data.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// An edit of a meet's parameter is pending until the timing screen's Apply saves it or its
        /// Cancel drops it (TimingParamViewModel itself names WPF types).
        /// </summary>
        [Fact]
        public void MeetTimingParameterIsPendingUntilSavedAndReadBackAfterTheMeetFileIsReopened()
        {
            DRCAccessGlobals access = DRCAccessGlobals.Instance;
            string meet = NewPath("Globals");
            int shared = access.GlobalsCtx.TimingParams.ReactionHalfWindow;
            try
            {
                access.ChangeDrcFile(meet);
                GlobalsContext ctx = access.CurrentMeetGlobalsCtx;
                Assert.False(ctx.Params.IsDirty);
                ctx.TimingParams.ReactionHalfWindow = shared + 3;
                Assert.True(ctx.Params.IsDirty);
                ctx.Params.Cancel(true);
                Assert.Equal(shared, ctx.TimingParams.ReactionHalfWindow);
                ctx.TimingParams.ReactionHalfWindow = shared + 7;
                ctx.Params.Save();
                access.CurrentMeetGlobalsCtx = null;
                Assert.Same(access.GlobalsCtx, access.CurrentMeetGlobalsCtx);

                access.ChangeDrcFile(meet);
                Assert.Equal(shared + 7, access.CurrentMeetGlobalsCtx.TimingParams.ReactionHalfWindow);
                Assert.Equal(shared, access.GlobalsCtx.TimingParams.ReactionHalfWindow);
            }
            finally
            {
                access.CurrentMeetGlobalsCtx = null;
            }
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// The race-parameters form's Apply (its constructor reads the heat being timed, through the WPF shell):
        /// the arm times it writes are kept in the meet's file.
        /// </summary>
        [Fact]
        public void ArmTimesAppliedByTheRaceParametersFormAreReadBackAfterTheMeetFileIsReopened()
        {
            DRCAccessGlobals access = DRCAccessGlobals.Instance;
            string meet = NewPath("Globals");
            try
            {
                access.ChangeDrcFile(meet);
                var form = (EditRaceParametersFormViewModel)FormatterServices.GetUninitializedObject(typeof(EditRaceParametersFormViewModel));
                form.StartArmTime = new CustomDataWrapper<int> { Value = 12 };
                form.ArmTime = new CustomDataWrapper<int> { Value = 25 };
                form.SelectedDistance = new CustomDataWrapper<MvvmExtCstDistance>();
                form.NoSplits = new CustomDataWrapper<bool>();
                Invoke(form, "ApplyChanges");
                access.CurrentMeetGlobalsCtx = null;

                access.ChangeDrcFile(meet);
                Assert.Equal(12, access.CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m);
                Assert.Equal(25, access.CurrentMeetGlobalsCtx.TimingParams.ArmTime50m);
            }
            finally
            {
                access.CurrentMeetGlobalsCtx = null;
            }
        }

        /// <summary>
        /// A Swimify event imported by the SITB device (built as SitbSwimifyImportTests builds it) sets the meet's
        /// first heat offset to 0, kept in the meet's file.
        /// </summary>
        [Fact]
        public void FirstHeatOffsetSetByAnImportIsReadBackAfterTheMeetFileIsReopened()
        {
            DRCAccessGlobals access = DRCAccessGlobals.Instance;
            string meet = NewPath("Globals");
            try
            {
                access.ChangeDrcFile(meet);
                Assert.Equal(1, access.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset);
                var sitb = (IOSCB_SITB)FormatterServices.GetUninitializedObject(typeof(IOSCB_SITB));
                Invoke(sitb, "CreateEvent", new ScheduleElem { EventID = 7, RoundID = 10, RoundText = "Heats", Distance = 100, StyleId = 1, StyleName = "Freestyle", CategoryID = 1, CategoryName = "Open" });
                access.CurrentMeetGlobalsCtx = null;

                access.ChangeDrcFile(meet);
                Assert.Equal(0, access.CurrentMeetGlobalsCtx.TimingParams.FirstHeatOffset);
            }
            finally
            {
                access.CurrentMeetGlobalsCtx = null;
            }
        }

        /// <summary>
        /// A new meet as MeetManagerViewModel.CreateNewMeet makes it (that method names App): the
        /// files Globals.d2 and the last meet's Competitors.d2 copied while both files are open.
        /// </summary>
        [Fact]
        public void NewMeetGetsTheGlobalSettingsAndTheLastMeetsCompetitors()
        {
            DRCAccessGlobals globals = DRCAccessGlobals.Instance;
            DRCAccessCompetitors competitors = DRCAccessCompetitors.Instance;
            string lastMeet = Path.GetDirectoryName(NewPath("Competitors"));
            string newMeet = Path.GetDirectoryName(NewPath("Globals"));
            try
            {
                globals.GlobalsCtx.TimingParams.ReactionHalfWindow = 77;
                competitors.ChangeDrcFile(Path.Combine(lastMeet, "Competitors"));
                competitors.CompetitorsContext.CreateOneCompetitor().Name.Value = "Smith";
                competitors.CompetitorsContext.CreateOneCompetitor().Name.Value = "Jones";
                competitors.CompetitorsContext.Competitors.Save(DrcCommitFlags.All);
                // The shared settings are written once their burst of changes is over, before a user gets to create a meet.
                System.Threading.Thread.Sleep(1000);

                File.Copy(Path.Combine(m_Data.Folder, "Globals.d2"), Path.Combine(newMeet, "Globals.d2"));
                File.Copy(Path.Combine(lastMeet, "Competitors.d2"), Path.Combine(newMeet, "Competitors.d2"));
                globals.ChangeDrcFile(Path.Combine(newMeet, "Globals"));
                competitors.ChangeDrcFile(Path.Combine(newMeet, "Competitors"));

                Assert.Equal(77, globals.CurrentMeetGlobalsCtx.TimingParams.ReactionHalfWindow);
                Assert.Equal(new[] { "Smith", "Jones" }, competitors.CompetitorsContext.Competitors.Select(c => c.Name.Value).ToArray());
            }
            finally
            {
                globals.CurrentMeetGlobalsCtx = null;
                competitors.ChangeDrcFile(Path.Combine(m_Data.Folder, "DRCCompetitors"));
            }
        }

        [Fact]
        public void AbsentParameterIsReadWithItsDefaultAndKeptWithIt()
        {
            DRCAccessGlobals access = DRCAccessGlobals.Instance;
            try
            {
                access.ChangeDrcFile(NewPath("Globals"));
                GlobalsContext ctx = access.CurrentMeetGlobalsCtx;
                Assert.False(ctx.Params.ContainsKey("AbsentParameter"));

                Assert.Equal(42, ctx.GetParameter("AbsentParameter", 42));
                Assert.False(ctx.Params.IsDirty);
                Assert.Equal("42", ctx.Params["AbsentParameter"].Value.Value);
                Assert.Equal(42, ctx.GetParameter("AbsentParameter", 5));
            }
            finally
            {
                access.CurrentMeetGlobalsCtx = null;
            }
        }

        /// <summary>
        /// The race file and its context as DRCAccessRace.ChangeDrcFile opens and initializes them
        /// (that method itself names App, which can't load under Mono).
        /// </summary>
        private static RaceContext OpenRaces(string path, out MvvmExtQuantumAQFT_RACES file)
        {
            file = new MvvmExtQuantumAQFT_RACES();
            Assert.True(file.Open(path, "A1_0", "A2_1", "LF#", "Races", true, null, 1024, 1024) >= 0);
            var ctx = new RaceContext();
            ctx.Initialize(file, path, false);
            return ctx;
        }

        private static void CloseRaces(RaceContext ctx, MvvmExtQuantumAQFT_RACES file)
        {
            ctx.ScheduleEntries = null;
            ctx.Dispose();
            file.Data.UnLoad();
            file.Data.Dispose();
        }

        /// <summary>
        /// Races through RaceContext; their heats through the race's record proxy, as the program's
        /// own heat object (MvvmExtCstCompOneHeat) builds a WPF collection view when made.
        /// </summary>
        [Fact]
        public void RacesAndHeatsCreatedByGetOrCreateAreReadBackInKeyOrder()
        {
            string path = NewPath("DRCRaces.data");
            RaceContext ctx = OpenRaces(path, out MvvmExtQuantumAQFT_RACES file);
            ctx.CreateScheduleEntry("02-1").RaceId.Value = "02";
            MvvmExtCstScheduleOneEntry race = ctx.CreateScheduleEntry("01-1");
            race.RaceId.Value = "01";
            race.Data.Heats["2"].HeatId.Value = "2";
            race.Data.Heats["1"].HeatId.Value = "1";
            ctx.ScheduleEntries.Save(DrcCommitFlags.All);
            CloseRaces(ctx, file);

            ctx = OpenRaces(path, out file);
            try
            {
                Assert.Equal(new[] { "01-1", "02-1" }, ctx.ScheduleEntries.Keys.ToArray());
                Assert.Equal(new[] { "01", "02" }, ctx.ScheduleEntries.Select(r => r.RaceId.Value).ToArray());
                Assert.Equal(new[] { "1", "2" }, ctx.GetOneRace("01-1").Data.Heats.Select(h => h.HeatId.Value).ToArray());
                Assert.Empty(ctx.GetOneRace("02-1").Data.Heats);
                Assert.Null(ctx.GetOneHeat("01-1", "3"));
                Assert.Null(ctx.GetOneRace("03-1"));
            }
            finally
            {
                CloseRaces(ctx, file);
            }
        }

        /// <summary>
        /// The race form's Ok editing race 3 round 0 into race 4, played by its own steps (AddRaceFormViewModel.OnButtons
        /// logs through the WPF shell): the entry copied to the new key, looked up there, the old key removed.
        /// </summary>
        [Fact]
        public void RaceWhoseNumberIsEditedKeepsItsHeats()
        {
            RaceContext races = DRCAccessRace.Instance.RaceContext;
            MvvmExtCstScheduleOneEntry race = races.CreateScheduleEntry("3-0");
            race.RaceId.Value = "3";
            race.Data.Heats["1"].HeatId.Value = "1";
            race.Data.Heats["2"].HeatId.Value = "2";
            race.Time.Value = "10:15:00";
            // Text that is neither a time nor a number of seconds leaves the race time as it was.
            race.Time.Value = "not a time";
            Assert.Equal(new TimeSpan(10, 15, 0), race.DateAndTime.Value.TimeOfDay);
            Assert.Equal(race.DateAndTime.Value.ToLongTimeString(), race.Time.Value);
            races.ScheduleEntries.Save(DrcCommitFlags.All);

            races.ScheduleEntries.CopyTo(race.RaceAndRoundID, "4-0");
            Assert.Equal(race.Time.Value, races.ScheduleEntries["4-0"].Time.Value);
            races.ScheduleEntries["4-0"].RaceId.Value = "4";
            races.ScheduleEntries.Remove("3-0");
            races.ScheduleEntries.Save();

            Assert.Equal(new[] { "4-0" }, races.ScheduleEntries.Keys.ToArray());
            Assert.Equal(new[] { "1", "2" }, races.GetOneRace("4-0").Data.Heats.Select(h => h.HeatId.Value).ToArray());
        }

        /// <summary>
        /// The schedule commits each value as it is set; the races file gets a burst of them once it is over.
        /// </summary>
        [Fact]
        public void RacesSetOnTheAutoCommittedScheduleReachTheFileAfterTheirBurst()
        {
            string path = NewPath("DRCRaces.data");
            RaceContext ctx = OpenRaces(path, out MvvmExtQuantumAQFT_RACES file);
            try
            {
                for (int i = 1; i <= 40; i++)
                    ctx.CreateScheduleEntry(i + "-0").RaceId.Value = i.ToString();
                System.Threading.Thread.Sleep(1000);

                RaceContext readBack = OpenRaces(path, out MvvmExtQuantumAQFT_RACES readBackFile);
                Assert.Equal(Enumerable.Range(1, 40).Select(i => i.ToString()).OrderBy(i => i + "-0", StringComparer.Ordinal),
                             readBack.ScheduleEntries.Select(r => r.RaceId.Value));
                CloseRaces(readBack, readBackFile);
            }
            finally
            {
                CloseRaces(ctx, file);
            }
        }

        [Fact]
        public void CompetitorCreatedAndNamedIsReadBackAfterTheFileIsReopened()
        {
            DRCAccessCompetitors access = DRCAccessCompetitors.Instance;
            string file = NewPath("DRCCompetitors");
            try
            {
                access.ChangeDrcFile(file);
                MvvmExtCstCompetitor competitor = access.CompetitorsContext.CreateOneCompetitor();
                competitor.Name.Value = "Smith";
                access.CompetitorsContext.Competitors.Save(DrcCommitFlags.All);
                access.CompetitorsContext = null;

                access.ChangeDrcFile(file);
                MvvmExtCstCompetitor readBack = access.CompetitorsContext.Competitors.Single();
                Assert.Equal(1, readBack.CompetitorId.Value);
                Assert.Equal("Smith", readBack.Name.Value);
            }
            finally
            {
                access.ChangeDrcFile(Path.Combine(m_Data.Folder, "DRCCompetitors"));
            }
        }

        [Fact]
        public void NewCompetitorTakesTheFirstFreeId()
        {
            DRCAccessCompetitors access = DRCAccessCompetitors.Instance;
            try
            {
                access.ChangeDrcFile(NewPath("DRCCompetitors"));
                CompetitorsContext ctx = access.CompetitorsContext;
                ctx.CreateOneCompetitor();
                ctx.CreateOneCompetitor();
                ctx.CreateOneCompetitor();
                Assert.True(ctx.Competitors.Remove(2UL));

                Assert.Equal(2, ctx.CreateOneCompetitor().CompetitorId.Value);
                Assert.Equal(4, ctx.CreateOneCompetitor().CompetitorId.Value);
            }
            finally
            {
                access.ChangeDrcFile(Path.Combine(m_Data.Folder, "DRCCompetitors"));
            }
        }

        /// <summary>
        /// The pulse file as TimingEvents opens it, stored and removed as AddRawPulse and
        /// RemoveBackupPulseDRC do (TimingEvents itself reads a WPF type in its constructor).
        /// </summary>
        [Fact]
        public void PulseStoredInThePulseFileIsCountedAndRemoved()
        {
            var file = new MvvmExtQuantumAQFT_RAW_PULSES();
            Assert.True(file.Open(NewPath("Evt-1-1-1"), "A1_0", "A2_0", "LF#", "PoolEvents", true, null, 1024, 1024) >= 0);
            try
            {
                MvvmExtCstPoolEventsOnePulseObsMapBin pulses = file.MyPoolEventMvvmTree;
                MvvmExtCstPoolEventsOnePulse first = pulses.CreateNewPulse();
                first.Lane.Value = 3;
                MvvmExtCstPoolEventsOnePulse second = pulses.CreateNewPulse();
                Assert.NotEqual(first.SeqID.Value, second.SeqID.Value);
                Assert.Equal(2, pulses.Count);
                Assert.Equal(3, pulses[first.SeqID.Value].Lane.Value);

                // Two armed start pulses, as after a restarted heat: the start is the latest.
                var events = (TimingEvents)FormatterServices.GetUninitializedObject(typeof(TimingEvents));
                events.DrcFile = file;
                foreach (MvvmExtCstPoolEventsOnePulse start in pulses)
                {
                    start.Armed.Value = true;
                    start.TimeOfPulse.Value = new DradeZa.Drc.StTime(DradeZa.Drc.StPrecision.Us, start.SeqID.Value);
                }
                events.RefreshStartTime();
                Assert.Equal(second.SeqID.Value, events.StartSeqId);

                Assert.True(pulses.Remove((ulong)first.SeqID.Value));
                Assert.False(pulses.ContainsKey(first.SeqID.Value));
                Assert.Equal(second.SeqID.Value, Assert.Single(pulses).SeqID.Value);
            }
            finally
            {
                file.MyPoolEventMvvmTree = null;
                file.Data.UnLoad();
                file.Data.Dispose();
            }
        }
    }
}
