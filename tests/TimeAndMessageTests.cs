/*
 * Checks how the program writes and reads time texts at the meet's precision, how posted messages
 * reach registered handlers, and that a stopped page loop leaves no page timer behind. xUnit makes
 * a fresh instance for each test, so each test gets its own ProgramData, disposed afterwards.
 * Precision lives in the shared current-meet globals, so each test sets it before formatting. Work
 * posted to the DRC proc thread is awaited through Flush, which TestScriptsTests also uses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.IOs;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The program's time texts (StTimeExt at the meet's precision), its message list and task poster, and a
    /// cancelled delayed task (the scoreboard page loop's timer).
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class TimeAndMessageTests : IDisposable
    {
        private readonly ProgramData m_Data = new ProgramData(racesAndCompetitors: false);

        public void Dispose()
        {
            m_Data.Dispose();
        }

        /// <summary>
        /// Read anew on each use from the process-wide singleton, so a precision set here stays for
        /// any later test that does not set its own.
        /// </summary>
        private static GlobalsContext Ctx { get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }

        [Fact]
        public void TimesAreFormattedAtTheMeetPrecision()
        {
            Ctx.TimingParams.Precision = "1/100";
            Assert.Equal("1:05.43", new StTime(2, 65432198L).AQFormated());
            Assert.Equal("-0.43", new StTime(2, -432198L).AQDeltaFormated());
            Assert.Equal("25:01:01.50", new StTime(2, 90061509000L).AQFormated());

            Ctx.TimingParams.Precision = "1/1000";
            Assert.Equal("1:05.432", new StTime(2, 65432198L).AQFormated());
            Assert.Equal("-0.432", new StTime(2, -432198L).AQDeltaFormated());
        }

        [Fact]
        public void TypedDigitsAreReadAtTheMeetPrecisionAndTimeTextAsWritten()
        {
            Ctx.TimingParams.Precision = "1/100";
            // At 1/100, typed digits are read from the right as hundredths, seconds and minutes:
            // "12345" becomes 1:23.45, which is 8345 hundredths.
            StTime time = new StTime(StPrecision.Cs).FormatMyTimeString("12345");
            Assert.Equal(8345L, time.SignedTime);
            Assert.Equal("1:23.45", time.AQFormated());

            StTime negative = new StTime(StPrecision.Cs).FormatMyTimeString("_-12345_");
            Assert.True(negative.Negative);
            Assert.Equal("-1:23.45", negative.AQFormated());
            StTime negativeText = new StTime(StPrecision.Cs).FormatMyTimeString("-1:23.45");
            Assert.True(negativeText.Negative);
            Assert.Equal("-1:23.45", negativeText.AQFormated());

            StTime overDay = new StTime(StPrecision.Cs).FormatMyTimeString("25:00:01.5");
            Assert.Equal(9000150L, overDay.SignedTime);
            Assert.Equal("25:00:01.50", overDay.AQFormated());
            // Text that yields no time returns the same instance unchanged, which Assert.Same
            // checks.
            Assert.Same(overDay, overDay.FormatMyTimeString("1:2x.45"));  // no time: the time kept
            Assert.Same(overDay, overDay.FormatMyTimeString("12x45"));

            Ctx.TimingParams.Precision = "1/1000";
            // At 1/1000 the same digits give 12345, so the meet precision decides how they are
            // split.
            Assert.Equal(12345L, new StTime(StPrecision.Ms).FormatMyTimeString("12345").SignedTime);
        }

        [Fact]
        public void PostedMessageReachesTheLastHandlerRegisteredUnderItsNameUntilUnregistered()
        {
            // A fresh name keeps this test's handlers apart from any name already registered with
            // the shared task poster.
            string name = "TestMsg" + Guid.NewGuid().ToString("N");
            var got = new List<string>();
            var list = new AQDrcMessageList();
            list.RegUnregOneMess(true, name, (c, p, d, s) => { lock (got) got.Add("old"); });
            // Registering again under the same name replaces the first handler, so only "new" is
            // recorded.
            list.RegUnregOneMess(true, name, (c, p, d, s) => { lock (got) got.Add("new " + c + " " + p + " " + d); });

            AQTasksAccess.Instance.AQPostMessage(name, 7, 8, "data", this);
            Flush();
            lock (got) Assert.Equal(new[] { "new 7 8 data" }, got);

            // Unregistering takes no handler; the post that follows must leave the list at its
            // single entry.
            list.RegUnregOneMess(false, name, null);
            AQTasksAccess.Instance.AQPostMessage(name, 9, 0, null, this);
            Flush();
            lock (got) Assert.Single(got);
        }

        [Fact]
        public void StoppedPageLoopsPendingPageTimerDoesNotFire()
        {
            var owner = new PageOwner();
            var paging = new IOPaging(owner) { LoopNb = 0 };
            paging.CreateRequiredPages(2, 1);
            for (int i = 0; i < 2; i++) paging.Pages[i].PageId.Value = i;
            // Page 0 gets a short duration, so a live loop would switch pages well within the 400
            // ms wait below.
            paging.Pages[0].Duration.Value = 0.1;

            // Commands come from the UI thread, which is the DRC proc thread the page timer runs on.
            OnProcThread(() => paging.Command(IOPaging.LoopCommand.Start));
            OnProcThread(() => paging.Command(IOPaging.LoopCommand.Stop));
            Thread.Sleep(400);
            // Only page 0 was sent, so the timer pending at Stop never fired.
            Assert.Equal(new[] { 0 }, owner.Shown());
            Assert.Equal(IOPaging.LoopStatus.Idle, owner.LoopStatus.Value);
        }

        private static void OnProcThread(Action action)
        {
            DrcApp.CallTh((a, b, c, d) => action());
        }

        /// <summary>Waits until the DRC proc thread has run everything posted before.</summary>
        internal static void Flush()
        {
            var done = new ManualResetEventSlim();
            // The task is queued behind everything posted earlier, so when it sets the event those
            // items have already run.
            DrcApp.Task((a, b, c, d) => done.Set());
            // Fails the test if the proc thread has not reached the task within 3000 ms.
            Assert.True(done.Wait(3000));
        }

        /// <summary>
        /// Records each page the loop sends, so a test can check which pages were shown.
        /// </summary>
        private sealed class PageOwner : IOPagingUser
        {
            private readonly List<IOOnePage> m_Sent = new List<IOOnePage>();

            public CustomDataWrapper<int> CurrentPageId { get; set; } = new CustomDataWrapper<int>();
            public CustomDataWrapper<IOOnePage> CurrentPage { get; set; } = new CustomDataWrapper<IOOnePage>();
            public CustomDataWrapper<int> LoopProgress { get; set; } = new CustomDataWrapper<int>();
            public CustomDataWrapper<IOPaging.LoopStatus> LoopStatus { get; set; } = new CustomDataWrapper<IOPaging.LoopStatus>();

            public void SendPage(IOOnePage page)
            {
                // Locked because SendPage and Shown can run on different threads.
                lock (m_Sent) m_Sent.Add(page);
            }

            public int[] Shown()
            {
                // A null page is recorded as -1, so a cleared page still shows up in the list.
                lock (m_Sent) return m_Sent.ConvertAll(p => p == null ? -1 : p.PageId.Value).ToArray();
            }
        }
    }
}
