using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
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
    /// Tests that install the program's data singletons (DRCAccessGlobals, DRCAccessRace, ...) run one at a time.
    /// </summary>
    [CollectionDefinition("DRCAccessGlobals")]
    public class DrcAccessGlobalsCollection
    {
    }

    /// <summary>
    /// The program's Globals data singleton over a temp folder. Its constructor reads App.DRCSwimmingDataFolder (App is a WPF
    /// Application, not loadable under Mono), so it is made without it and opened by its own OpenGlobals.
    /// </summary>
    internal sealed class ProgramDataFolder : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "SyreDorH9" + Guid.NewGuid().ToString("N"));

        public ProgramDataFolder()
        {
            Directory.CreateDirectory(Dir);
            var globals = Make<DRCAccessGlobals>();
            Set(globals, "GlobalsDrcFileName", new CustomDataWrapper<string> { Value = Path.Combine(Dir, "Globals") });
            Set(globals, "GlobalsDrcFile", new MvvmExtQuantumAQFT_GLOBALS());
            Set(globals, "CurrentMeetDrcFileName", new CustomDataWrapper<string>());
            globals.OpenGlobals();
            typeof(DRCAccessGlobals).GetField("m_Instance", Any).SetValue(null, globals);
        }

        public GlobalsContext Ctx { get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }

        public void Dispose()
        {
            var globals = (DRCAccessGlobals)typeof(DRCAccessGlobals).GetField("m_Instance", Any).GetValue(null);
            var file = (MvvmExtQuantumAQFT_GLOBALS)Get(globals, "GlobalsDrcFile");
            file.UnLoad();
            file.Data.Dispose();
            typeof(DRCAccessGlobals).GetField("m_Instance", Any).SetValue(null, null);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        private static T Make<T>() where T : ADrcContextManager
        {
            var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            typeof(ADrcContextManager).GetConstructor(Any, null, Type.EmptyTypes, null).Invoke(obj, null);
            return obj;
        }

        private static PropertyInfo Prop(object obj, string name)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            throw new MissingMemberException(obj.GetType().Name, name);
        }

        private static void Set(object obj, string name, object value) { Prop(obj, name).SetValue(obj, value, null); }

        private static object Get(object obj, string name) { return Prop(obj, name).GetValue(obj, null); }
    }

    /// <summary>
    /// Issue 4: the program's time texts (StTimeExt at the meet's precision), its message list and task poster, and a
    /// cancelled delayed task (the scoreboard page loop's timer).
    /// </summary>
    [Collection("DRCAccessGlobals")]
    public class TimeAndMessageTests : IDisposable
    {
        private readonly ProgramDataFolder m_Data = new ProgramDataFolder();

        public void Dispose()
        {
            m_Data.Dispose();
        }

        [Fact]
        public void TimesAreFormattedAtTheMeetPrecision()
        {
            m_Data.Ctx.TimingParams.Precision = "1/100";
            Assert.Equal("1:05.43", new StTime(2, 65432198L).AQFormated());
            Assert.Equal("-0.43", new StTime(2, -432198L).AQDeltaFormated());
            Assert.Equal("25:01:01.50", new StTime(2, 90061509000L).AQFormated());

            m_Data.Ctx.TimingParams.Precision = "1/1000";
            Assert.Equal("1:05.432", new StTime(2, 65432198L).AQFormated());
            Assert.Equal("-0.432", new StTime(2, -432198L).AQDeltaFormated());
        }

        [Fact]
        public void TypedDigitsAreReadAtTheMeetPrecisionAndTimeTextAsWritten()
        {
            m_Data.Ctx.TimingParams.Precision = "1/100";
            StTime time = new StTime(StPrecision.Cs).FormatMyTimeString("12345");
            Assert.Equal(8345L, time.SignedTime);
            Assert.Equal("1:23.45", time.AQFormated());

            StTime negative = new StTime(StPrecision.Cs).FormatMyTimeString("_-12345_");
            Assert.True(negative.Negative);
            Assert.Equal("-1:23.45", negative.AQFormated());

            StTime overDay = new StTime(StPrecision.Cs).FormatMyTimeString("25:00:01.5");
            Assert.Equal(9000150L, overDay.SignedTime);
            Assert.Equal("25:00:01.50", overDay.AQFormated());

            m_Data.Ctx.TimingParams.Precision = "1/1000";
            Assert.Equal(12345L, new StTime(StPrecision.Ms).FormatMyTimeString("12345").SignedTime);
        }

        [Fact]
        public void PostedMessageReachesTheLastHandlerRegisteredUnderItsNameUntilUnregistered()
        {
            string name = "H9Msg" + Guid.NewGuid().ToString("N");
            var got = new List<string>();
            var list = new AQDrcMessageList();
            list.RegUnregOneMess(true, name, (c, p, d, s) => { lock (got) got.Add("old"); });
            list.RegUnregOneMess(true, name, (c, p, d, s) => { lock (got) got.Add("new " + c + " " + p + " " + d); });

            AQTasksAccess.Instance.AQPostMessage(name, 7, 8, "data", this);
            Flush();
            lock (got) Assert.Equal(new[] { "new 7 8 data" }, got);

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
            paging.Pages[0].Duration.Value = 0.1;

            // Commands come from the UI thread, which is the DRC proc thread the page timer runs on.
            OnProcThread(() => paging.Command(IOPaging.LoopCommand.Start));
            OnProcThread(() => paging.Command(IOPaging.LoopCommand.Stop));
            Thread.Sleep(400);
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
            DrcApp.Task((a, b, c, d) => done.Set());
            Assert.True(done.Wait(3000));
        }

        private sealed class PageOwner : IOPagingUser
        {
            private readonly List<IOOnePage> m_Sent = new List<IOOnePage>();

            public CustomDataWrapper<int> CurrentPageId { get; set; } = new CustomDataWrapper<int>();
            public CustomDataWrapper<IOOnePage> CurrentPage { get; set; } = new CustomDataWrapper<IOOnePage>();
            public CustomDataWrapper<int> LoopProgress { get; set; } = new CustomDataWrapper<int>();
            public CustomDataWrapper<IOPaging.LoopStatus> LoopStatus { get; set; } = new CustomDataWrapper<IOPaging.LoopStatus>();

            public void SendPage(IOOnePage page)
            {
                lock (m_Sent) m_Sent.Add(page);
            }

            public int[] Shown()
            {
                lock (m_Sent) return m_Sent.ConvertAll(p => p == null ? -1 : p.PageId.Value).ToArray();
            }
        }
    }
}
