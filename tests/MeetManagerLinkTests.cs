/*
 * Each test writes meet-manager text files into the folder of a fresh ProgramData, runs one reader
 * or writer class on that folder, and checks either the program's shared data singletons or the
 * file that was written. Readers take the folder and true and report success with their return
 * value. Problems they find in a line go to their Errors list, so a read with a faulty line can
 * still return true. A file written early in a test stays in the folder for that test's later
 * steps.
 */
using System;
using System.IO;
using System.Linq;
using DradeZa.Drc.Data.QuantumAQ;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.IOs;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// Meet-manager links through the file classes their devices call: LST categories and competitors into the
    /// data files, the LST results file merged and written back, the LST import file check, the Hy-Tek record
    /// file and result line. Under Mono no IO setup slot and no heat can be built, so the device classes
    /// themselves (IODH_LstFiles, IODH_Hytek, IODH_Splash, IODH_SplashTCP, IODH_OSM6) run on Windows only.
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class MeetManagerLinkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class once per test, so each test gets its own ProgramData and Folder;
        /// Dispose releases it after the test.
        /// </summary>
        private readonly ProgramData m_Data = new ProgramData();
        public void Dispose()
        {
            m_Data.Dispose();
        }

        /// <summary>
        /// One array element becomes one line; in every call below, the first line is a header row.
        /// </summary>
        private void WriteLines(string file, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(m_Data.Folder, file), lines);
        }

        /// <summary>
        /// Every element gets round 1 and the fixed result text "1:05.43", which is why every row
        /// written from these elements shows that quoted text whatever its time.
        /// </summary>
        private static OneResultElem Result(string eventId, string heat, string lap, string lane, string time)
        {
            var elem = new OneResultElem();
            elem.SetField(OneResultElem.FieldPos.Event, eventId);
            elem.SetField(OneResultElem.FieldPos.Round, "1");
            elem.SetField(OneResultElem.FieldPos.Heat, heat);
            elem.SetField(OneResultElem.FieldPos.Lap, lap);
            elem.SetField(OneResultElem.FieldPos.Lane, lane);
            elem.SetField(OneResultElem.FieldPos.Time, time);
            elem.SetField(OneResultElem.FieldPos.Result, "1:05.43");
            return elem;
        }

        // ---------------------------------------------------------------- LST files

        [Fact]
        public void LstCompetitorsComeInWithTheirImportedCategory()
        {
            WriteLines("LSTCat.txt", "name;abbrev", "Open;OPEN", "Juniors;JUN");
            WriteLines("LSTConc.txt", "id;x;name;first;year;nation;cat;club", "7;0;Smith;Anna;2001;SUI;JUN;Geneve", "9;0;Muller;Eva;2002;GER;OPEN", "11;0;Short");

            // Categories are read before competitors so the competitors' category abbreviations
            // have categories to match.
            Assert.True(new LSTCategory().ReadFile(m_Data.Folder, true));
            var reader = new LSTCompetitor();
            Assert.True(reader.ReadFile(m_Data.Folder, true));

            MvvmExtCstCompetitorObsMapBin competitors = DRCAccessCompetitors.Instance.CompetitorsContext.Competitors;
            // Rows 7 and 9 become competitors keyed by their id, while the row "11;0;Short" has
            // too few fields and is not imported.
            Assert.Equal(new ulong[] { 7, 9 }, competitors.Keys.ToArray());
            // The stored name is the last name, a space, then the first name.
            Assert.Equal("Smith Anna", competitors[7UL].Name.Value);
            Assert.Equal("Geneve", competitors[7UL].Club.Value);
            // Here the category ids follow the data rows of LSTCat.txt: Open is row 0 and Juniors
            // (JUN) is row 1.
            Assert.Equal(1, competitors[7UL].CategoryId.Value);
            Assert.Equal(0, competitors[9UL].CategoryId.Value);
            // The short competitor row was dropped without any error being reported.
            Assert.Empty(reader.Errors);
        }

        [Fact]
        public void LstResultsFileIsReadMergedAndWrittenBackInKeyOrder()
        {
            string header = new OneResultElem().Header();
            // The two data rows are written out of key order: event 02 comes before event 01.
            WriteLines("LSTRslt.txt", header, "02;1;0;0;4;0;0;70000;\"1:10.00\";\"\";;\"\";\"\";;\"\";\"\";", "01;1;0;100;3;0;2;61000;\"1:01.00\";\"\";;\"\";\"\";;\"\";\"\";");
            var results = new LSTResults();
            Assert.True(results.ReadFile(m_Data.Folder, true));

            // The lane 3 element has the same key as the read row for event 01, so it replaces
            // that row (61000 becomes 65430, and the two fields Result leaves unset become empty);
            // the lane 5 element is added as a new row.
            results.MergeListWithNewElem(new[] { Result("01", "0", "100", "3", "65430"), Result("01", "0", "100", "5", "66000") }.ToList());
            Assert.True(results.WriteFile(m_Data.Folder));

            string[] lines = File.ReadAllLines(LSTResults.GetFileName(m_Data.Folder));
            // The rows come back sorted by key, so both event 01 rows come before the unchanged
            // event 02 row.
            Assert.Equal(new[]
            {
                header,
                "01;1;0;100;3;;;65430;\"1:05.43\";\"\";;\"\";\"\";;\"\";\"\";",
                "01;1;0;100;5;;;66000;\"1:05.43\";\"\";;\"\";\"\";;\"\";\"\";",
                "02;1;0;0;4;0;0;70000;\"1:10.00\";\"\";;\"\";\"\";;\"\";\"\";",
            }, lines);

            // Heat 1 lap 50 and heat 15 lap 0 of the same lane are two rows.
            results.MergeListWithNewElem(new[] { Result("03", "1", "50", "3", "1000"), Result("03", "15", "0", "3", "2000") }.ToList());
            Assert.True(results.WriteFile(m_Data.Folder));
            lines = File.ReadAllLines(LSTResults.GetFileName(m_Data.Folder));
            // Joining heat and lap digits would give 150 for both elements, so two distinct rows
            // show that heat and lap stay separate parts of the key.
            Assert.Contains("03;1;1;50;3;;;1000;\"1:05.43\";\"\";;\"\";\"\";;\"\";\"\";", lines);
            Assert.Contains("03;1;15;0;3;;;2000;\"1:05.43\";\"\";;\"\";\"\";;\"\";\"\";", lines);
        }

        [Fact]
        public void LstResultsLineRepeatedInTheFileIsReportedWithItsLineNumberAndShortLineSkipped()
        {
            WriteLines("LSTRslt.txt", new OneResultElem().Header(), "01;1;0;100;3;0;1;65430;x", "01;1;0", "01;1;0;100;3;0;1;65440;y");
            var results = new LSTResults();

            Assert.True(results.ReadFile(m_Data.Folder, true));

            LSTFileError error = Assert.Single(results.Errors);
            Assert.StartsWith("Line 4: ", error.ToString());
            Assert.True(results.WriteFile(m_Data.Folder));
            // The header plus one data row is written, because the repeated key is kept only once.
            Assert.Equal(2, File.ReadAllLines(LSTResults.GetFileName(m_Data.Folder)).Length);
        }

        [Fact]
        public void LstImportIsOfferedOnlyWhenTheRequiredFilesAreInTheFolder()
        {
            // Only each file's presence is checked here; a header line is enough content.
            foreach (string file in new[] { "LSTCat.txt", "LSTLong.txt", "LSTStyle.txt", "LSTRound.txt", "LSTRace.txt", "LSTConc.txt" })
                WriteLines(file, "header");

            // The result is a mask of missing files: 0 means ImportOneMeet needs nothing more.
            Assert.Equal(0, LSTDHFiles.TestRequiredFilesForImport(m_Data.Folder, DHImportOption.ImportOneMeet));
            Assert.Equal((int)LSTDHFileNamesMask.LSTStartList, LSTDHFiles.TestRequiredFilesForImport(m_Data.Folder, DHImportOption.ImportOneMeetAndStartList));
            File.Delete(Path.Combine(m_Data.Folder, "LSTStyle.txt"));
            // Missing files are ORed together, so the missing style file and the start list are
            // both reported.
            Assert.Equal((int)(LSTDHFileNamesMask.LSTStyle | LSTDHFileNamesMask.LSTStartList), LSTDHFiles.TestRequiredFilesForImport(m_Data.Folder, DHImportOption.ImportOneHeat));
        }

        // ---------------------------------------------------------------- Hy-Tek

        [Fact]
        public void HytekRecordFileSetsTheRecordTimeOfItsEventAndSkipsNoTime()
        {
            WriteLines("LSTRace.txt", "idx;round;heats;dist;style;cat;date;time", "001;1;0;4;5;\"\";\"\";\"\"", "002;1;0;2;1;\"\";\"\";\"\"");
            Assert.True(new LSTRace(false).ReadFile(m_Data.Folder, true));
            // Event 1 has a world record and a meet record (rec column 1), event 2 has no time
            // (NT), and event 9 has no race in LSTRace.txt.
            File.WriteAllLines(Path.Combine(m_Data.Folder, "Quantum.rec"), new[] { "event;rec;holder;time", "1;0;World;1:05.43", "2;0;World;NT", "9;0;World;59.00", "1;1;Meet;1:06.10" });

            var reader = new LSTHytekRecord(null, "");
            Assert.True(reader.ReadFile(m_Data.Folder, true));

            MvvmExtCstRecordEntryObsMapString records = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records;
            // Only race 001 (distance 4, style 5) gets records, one per rec column 0 and 1; event
            // 2's NT and event 9 produce no key.
            Assert.Equal(new[] { "4-5-0-0", "4-5-1-0" }, records.Keys.OrderBy(k => k).ToArray());
            // 1:05.43 is stored as 6543, that is 65.43 seconds in hundredths.
            Assert.Equal(6543, records["4-5-0-0"].Time.Value.Time);
            Assert.Equal(6610, records["4-5-1-0"].Time.Value.Time);
            Assert.Equal(1, records["4-5-1-0"].idRec.Value);
        }

        [Fact]
        public void HytekResultLineCarriesRankSplitsButtonsAndSignedRelayTakeover()
        {
            var lane = new HytekOneLaneResultElem { m_Rank = 2, m_Lane = 4, m_Status = CompetitorStatus.OK };
            lane.m_Splits.AddRange(new long[] { 30120, -1, 65430 });
            lane.m_Buttons.Add(65450);
            lane.m_Relays.AddRange(new long[] { -1230, 410, -1 });

            // Values are printed as seconds with two decimals (30120 gives 30.12), exactly -1
            // becomes a single space, and other negative values keep their sign (-1230 gives
            // -1.23).
            Assert.Equal("2;30.12; ;65.43;65.45; ; ;-1.23;0.41; ;", lane.ToString());
            // A DNS lane gives rank 0 and leaves every other field empty.
            Assert.Equal("0;;;;;;;;;;;", new HytekOneLaneResultElem { m_Status = CompetitorStatus.DNS }.ToString());
            Assert.StartsWith("Q;", new HytekOneLaneResultElem { m_Status = CompetitorStatus.DSQ }.ToString());
        }

        // ---------------------------------------------------------------- Splash by file

        [Fact]
        public void SplashRequestFileAsksTheNamesOfARaceAndIsAppendedAfterTheAnswerLines()
        {
            WriteLines("LSTRace.txt", "idx;round;heats;dist;style;cat;date;time", "001;1;0;4;5;\"\";\"\";\"\"");
            Assert.True(new LSTRace(false).ReadFile(m_Data.Folder, true));
            // Race 001 round 1 from LSTRace.txt is found under the key "001-1".
            MvvmExtCstScheduleOneEntry race = DRCAccessRace.Instance.RaceContext.GetOneRace("001-1");
            // The event id 17 set here is what the request's EVENTID field carries.
            race.Params[HeatParams.EventId.ToString()].str.Value = "17";
            var answer = new LSTSplashWrite();
            answer.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.DownloadEventOK));
            answer.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.Status, null, "READY"));
            Assert.True(answer.WriteFile(m_Data.Folder));
            // Neither the download confirmation nor the status makes the answer something to wait
            // for.
            Assert.False(answer.HasWaitableElement);

            var request = new LSTSplashWrite();
            request.AddOneElem(new SplashOneWriteElem(SplashOneWriteElem.ElemType.AskNames, race));
            Assert.True(request.WriteFile(m_Data.Folder));

            Assert.True(request.HasWaitableElement);
            // The request line is appended after the answer's first line, and the READY status
            // element left no line in this file.
            Assert.Equal(new[] { "DOWNLOAD EVENT;OK", "ASK NAMES;EVENTID=17" }, File.ReadAllLines(Path.Combine(m_Data.Folder, "splash_receive.txt")));
        }
    }
}
