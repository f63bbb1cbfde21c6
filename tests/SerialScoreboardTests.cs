/*
 * Checks the parts of the serial scoreboard drivers that run without WPF: IOPaging's page loop,
 * the finish light's on/off handshake with its setup line, Alpha's fixed-width result line, the
 * Picolo text state machine, trigger-file line parsing and the serial settings list. PageBoard
 * stands in for the driver: it records every page IOPaging sends and holds the wrappers IOPaging
 * writes its loop state into. That lets a test assert both the order of the pages sent and the
 * final loop status. Timed tests use short page durations and poll against a deadline, then allow
 * a little slack to catch pages sent after the expected end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Converters;
using SyreDor.Interfaces;
using SyreDor.IOs;
using SyreDor.IOsParams;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// Scoreboards on serial lines: the parts of their jobs that run without WPF. Their frames leave through
    /// StTimerShell.NewTimer (a WPF Window) and their IO setup entries translate through TranslationManager
    /// (WPF design-mode check), so the frames themselves are followed on Windows only.
    /// </summary>
    public class SerialScoreboardTests
    {
        // Plays the scoreboard driver that IOPaging hands its pages to (IOSCB_Alpha, IOSCB_Calypso, IOSCB_SITB).
        private sealed class PageBoard : IOPagingUser
        {
            /// <summary>
            /// Pages arrive on another thread while the test thread polls, so every access locks on
            /// the list itself.
            /// </summary>
            public readonly List<IOOnePage> Sent = new List<IOOnePage>();

            public PageBoard()
            {
                // IOPaging writes page id, page, progress and status into these wrappers; the
                // tests read them back.
                CurrentPageId = new CustomDataWrapper<int>();
                CurrentPage = new CustomDataWrapper<IOOnePage>();
                LoopProgress = new CustomDataWrapper<int>();
                LoopStatus = new CustomDataWrapper<IOPaging.LoopStatus>();
            }

            public void SendPage(IOOnePage page)
            {
                // A null is recorded like any page; a FinishWithClear loop sends null to blank the
                // board.
                lock (Sent) Sent.Add(page);
            }

            public int Count { get { lock (Sent) return Sent.Count; } }

            public CustomDataWrapper<int> CurrentPageId { get; set; }
            public CustomDataWrapper<IOOnePage> CurrentPage { get; set; }
            public CustomDataWrapper<int> LoopProgress { get; set; }
            public CustomDataWrapper<IOPaging.LoopStatus> LoopStatus { get; set; }
        }

        /// <summary>
        /// The page count comes from CreateRequiredPages. Each page gets one distinct message, e.g.
        /// 41 lines at 20 per page gives the three pages the first loop test expects.
        /// </summary>
        private static IOPaging Summary(PageBoard board, int lines, int linesPerPage)
        {
            var paging = new IOPaging(board);
            int pages = paging.CreateRequiredPages(lines, linesPerPage);
            for (int i = 0; i < pages; i++)
                paging.Pages[i].Msgs.Add(new IOOnePageMsg { Msg = "page " + i });
            return paging;
        }

        /// <summary>
        /// An IO setup line with no serial port switched on: its Off handler (played here as the entry's ConstructExt
        /// wires it; the entry itself translates its type list through WPF) calls the driver's SetActive(false), which
        /// switches the line off again. It must end with the line off, not call itself without end.
        /// </summary>
        [Fact]
        public void IOLineWithoutSerialPortSwitchedOnEndsSwitchedOff()
        {
            // A unique name per run keeps this test's file apart from others.
            string path = Path.Combine(Path.GetTempPath(), "SyreDorIOSetup" + Guid.NewGuid().ToString("N"));
            var file = new MvvmExtQuantumAQFT_IOSETUP();
            // The test goes on only if Open returns zero or more.
            Assert.True(file.Open(path, "A1_0", "A2_0", "LF#", "IOSetup", true) >= 0);
            try
            {
                // The first IO entry of the freshly created file supplies the entry data.
                MvvmCstIOSetupOneEntry data = file.Data.IOsMvvm[0UL];
                // The entry wrapper is built without a constructor and linked both ways with its
                // data, as ConstructExt links them, but without its WPF translation.
                var line = (MvvmExtCstIOSetupOneEntry)FormatterServices.GetUninitializedObject(typeof(MvvmExtCstIOSetupOneEntry));
                typeof(MvvmExtCstIOSetupOneEntry).GetProperty("Data").SetValue(line, data);
                data.m_PartialExt = line;
                // The finish light is also built without a constructor; only Parent and IsIOActive
                // are given to it.
                var light = (IOSCB_FinishLight)FormatterServices.GetUninitializedObject(typeof(IOSCB_FinishLight));
                light.Parent = line;
                light.IsIOActive = new CustomDataWrapper<bool>();
                // Counts off-calls. The handler stops calling SetActive(false) after nine, so a
                // self-repeating off loop would end with offs at 10 rather than never ending.
                int offs = 0;
                line.ActivateAtStartup.PropertyChanged += (s, a) =>
                {
                    if (line.ActivateAtStartup.Value == 1)
                        light.SetActive(true);
                    else if (line.ActivateAtStartup.Value == 0 && ++offs < 10)
                        light.SetActive(false);
                };

                // This calls SetActive(true). With no serial port the driver puts the entry back
                // to 0, which runs the handler once more and calls SetActive(false); the asserts
                // require exactly one such call.
                line.ActivateAtStartup.Value = 1;

                Assert.Equal(1, offs);
                Assert.Equal(0, line.ActivateAtStartup.Value);
                Assert.False(light.IsIOActive.Value);
            }
            finally
            {
                // The data is unloaded and disposed before its ".d2" file is deleted.
                file.Data.UnLoad();
                file.Data.Dispose();
                File.Delete(path + ".d2");
            }
        }

        [Fact]
        public void OnePassSummaryLoopEndsFinishedWithTheBoardBlankedInClearModeOrOnItsLastPage()
        {
            var board = new PageBoard();
            // 41 lines at 20 per page makes 3 pages. Start sends page 0 at once, so progress reads
            // 33: one page out of three, as a whole percent.
            IOPaging paging = Summary(board, 41, 20);
            paging.PageDuration = 0.05;
            paging.LoopNb = 1;
            paging.LoopMode = IOPaging.PagingLoopMode.FinishWithClear;

            paging.Command(IOPaging.LoopCommand.Start);
            Assert.Same(paging.Pages[0], board.Sent[0]);
            Assert.Equal(IOPaging.LoopStatus.Running, board.LoopStatus.Value);
            Assert.Equal(33, board.LoopProgress.Value);

            var watch = Stopwatch.StartNew();
            // Waits for the fourth send, the blanking null, for at most 5 s. The extra 200 ms
            // would expose any send after it.
            while (board.Count < 4 && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);
            Thread.Sleep(200);

            // FinishWithClear: the three pages in order, then null to blank the board.
            Assert.Equal(new[] { paging.Pages[0], paging.Pages[1], paging.Pages[2], null }, board.Sent);
            Assert.Equal(IOPaging.LoopStatus.Finished, board.LoopStatus.Value);

            board = new PageBoard();
            paging = Summary(board, 41, 20);
            paging.PageDuration = 0.05;
            paging.LoopNb = 1;
            // FinishWithLast sends no null and leaves the last page up.
            paging.LoopMode = IOPaging.PagingLoopMode.FinishWithLast;
            paging.Command(IOPaging.LoopCommand.Start);
            watch.Restart();
            // No extra send marks the end here, so the wait is on the Finished status instead.
            while (board.LoopStatus.Value != IOPaging.LoopStatus.Finished && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);

            Assert.Equal(new[] { paging.Pages[0], paging.Pages[1], paging.Pages[2] }, board.Sent);
            Assert.Equal(IOPaging.LoopStatus.Finished, board.LoopStatus.Value);
        }

        [Fact]
        public void PausedSummaryResumesWithTheNextPageAndStopLeavesItIdle()
        {
            var board = new PageBoard();
            IOPaging paging = Summary(board, 3, 1);
            // Long enough that the page timer never advances during the test; only the commands
            // move the pages.
            paging.PageDuration = 30;

            paging.Command(IOPaging.LoopCommand.Start);
            paging.Command(IOPaging.LoopCommand.Pause);
            Assert.Equal(IOPaging.LoopStatus.Paused, board.LoopStatus.Value);

            // Continue sends the next page at once: page 1, with CurrentPageId 1.
            paging.Command(IOPaging.LoopCommand.Continue);
            Assert.Equal(new[] { paging.Pages[0], paging.Pages[1] }, board.Sent);
            Assert.Equal(1, board.CurrentPageId.Value);
            Assert.Equal(IOPaging.LoopStatus.Running, board.LoopStatus.Value);

            // Stop returns to Idle and resets progress to 0.
            paging.Command(IOPaging.LoopCommand.Stop);
            Assert.Equal(IOPaging.LoopStatus.Idle, board.LoopStatus.Value);
            Assert.Equal(0, board.LoopProgress.Value);
        }

        [Fact]
        public void SinglePageSummaryIsShownOnceAndFinishes()
        {
            var board = new PageBoard();
            // 8 lines at 10 per page fit on one page.
            IOPaging paging = Summary(board, 8, 10);
            paging.PageDuration = 0.01;
            paging.LoopMode = IOPaging.PagingLoopMode.FinishWithClear;

            paging.Command(IOPaging.LoopCommand.Start);
            // 100 ms is ten page durations. Even in FinishWithClear mode, a single page is sent
            // once and no blanking null follows.
            Thread.Sleep(100);

            Assert.Equal(new[] { paging.Pages[0] }, board.Sent);
            Assert.Equal(IOPaging.LoopStatus.Finished, board.LoopStatus.Value);
        }

        [Fact]
        public void AlphaResultLineKeepsItsColumnsWhateverTheFieldLengths()
        {
            // IOSCB_Alpha's default result mask, formatted as ConstructAndSendLines formats it.
            const string resultMask = "{0:L2} {1:L16} {2:L4} {3:R8} {4:L2}";
            // L width pads or cuts to the left-most characters, R width to the right-most. A
            // 10-character time in R8 loses its first two characters ("1:02:59.87" becomes
            // "02:59.87"), and L4 cuts "SWEDEN" to "SWED". Every line comes out 36 characters
            // wide.
            var layout = new StringTruncateFormatInfo();

            string shortName = string.Format(layout, resultMask, "1", "Ng", "SUI", "  59.87 ", "4");
            string longName = string.Format(layout, resultMask, "10", "Kowalczykiewicz-Brandt", "SWEDEN", "1:02:59.87", "10");

            Assert.Equal("1  Ng               SUI     59.87 4 ", shortName);
            Assert.Equal("10 Kowalczykiewicz- SWED 02:59.87 10", longName);
        }

        [Fact]
        public void PicoloTextGoesFromTitleThroughStartListAndRaceToAlternatingResultsAndStops()
        {
            // After ShowResultsNum, the timed commands alternate between ResultNum and ResultText
            // until Stop.
            var picolo = new PicoloTextStateMachine();

            Assert.Equal(PicoloTextState.Title, picolo.MoveNext(PicoloTextCommand.ShowTitle));
            Assert.Equal(PicoloTextState.StartList, picolo.MoveNext(PicoloTextCommand.After2Sec));
            Assert.Equal(PicoloTextState.InRace, picolo.MoveNext(PicoloTextCommand.After3Sec));
            Assert.Equal(PicoloTextState.ResultNum, picolo.MoveNext(PicoloTextCommand.ShowResultsNum));
            Assert.Equal(PicoloTextState.ResultText, picolo.MoveNext(PicoloTextCommand.After6Sec));
            Assert.Equal(PicoloTextState.ResultNum, picolo.MoveNext(PicoloTextCommand.After5Sec));
            Assert.Equal(PicoloTextState.Inactive, picolo.MoveNext(PicoloTextCommand.Stop));
        }

        [Fact]
        public void PicoloTextRejectsACommandOutOfTurnAndFallsBackToInactive()
        {
            var picolo = new PicoloTextStateMachine();
            picolo.MoveNext(PicoloTextCommand.ShowTitle);
            // ShowStart takes the machine from Title to StartList.
            picolo.MoveNext(PicoloTextCommand.ShowStart);

            // A command not allowed in the current state throws, with the state's name in the
            // message, and drops the machine to Inactive.
            var error = Assert.Throws<Exception>(() => picolo.MoveNext(PicoloTextCommand.ShowResultsNum));
            Assert.Contains("StartList", error.Message);
            Assert.Equal(PicoloTextState.Inactive, picolo.CurrentState);
            // Stop is refused in Inactive too; only ShowTitle restarts the sequence.
            Assert.Throws<Exception>(() => picolo.MoveNext(PicoloTextCommand.Stop));
            Assert.Equal(PicoloTextState.Title, picolo.MoveNext(PicoloTextCommand.ShowTitle));
        }

        [Fact]
        public void TriggerFileLineGivesConfigTriggerAndActionsAndALineWithoutSeparatorMatchesNothing()
        {
            // Fields are split on ';'; the spaces and quotes around each are trimmed.
            var line = new IO_RecordOuptutElem("\"1:Default\" ; \"AFTFINIS\" ; \"KI0 TI0 NR0\"");
            Assert.Equal("1:Default", line.ConfigName);
            Assert.Equal(IO_RecordOutput.EVENTLIST.AFTFINIS.ToString(), line.Trigger);
            Assert.Equal("KI0 TI0 NR0", line.Actions);

            // With only two fields, Actions stays null.
            var noActions = new IO_RecordOuptutElem("1:Default;CLEAR");
            Assert.Equal("CLEAR", noActions.Trigger);
            Assert.Null(noActions.Actions);

            // Without any ';' separator, no field is set.
            var malformed = new IO_RecordOuptutElem("1:Default AFTFINIS KI0");
            Assert.Null(malformed.ConfigName);
            Assert.Null(malformed.Trigger);
            Assert.Null(malformed.Actions);
        }

        [Fact]
        public void SerialSettingsValueListOffersEachSettingUnderItsOwnText()
        {
            // The list the property grid shows for the serial devices' (finish light included) settings.
            var items = new IOSCB_CalypsoParams.SerialPortSettingsCollection().GetValues();

            Assert.Equal(new[] { "9600,n,8,1", "19200,n,8,1", "38400,n,8,1", "57600,n,8,1", "115200,n,8,1" }, items.Select(i => (string)i.Value).ToArray());
            // Each entry's display name is its value itself.
            Assert.Equal(items.Select(i => i.Value), items.Select(i => (object)i.DisplayName));
        }
    }
}
