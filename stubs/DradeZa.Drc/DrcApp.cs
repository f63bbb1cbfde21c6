// Stand-in for the DRC runtime's DrcApp (DradeZa.Drc): tasks, one-shot / repeating timers and the message bus, all
// run on the DRC proc thread (the UI thread once StApp.Start ran, else a thread of its own); DRC_CALL_THREAD_BCKG runs
// on a background thread. Also the runtime's log, tick count and licence check (no licence server: no key is accepted).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace DradeZa.Drc
{
    public static class DrcApp
    {
        private class Entry
        {
            public StNetTask Task;
            public long P1, P2;
            public object Data, Sender;
            public DrcCmd Cmd;
            public Timer Timer;
            public bool Repeat;
            public volatile bool Cancelled, Queued;
        }

        private static readonly object s_Lock = new object();
        private static readonly List<Entry> s_Pending = new List<Entry>();
        private static readonly Dictionary<int, KeyValuePair<string, StNetTask>> s_Messages = new Dictionary<int, KeyValuePair<string, StNetTask>>();
        private static int s_NextMessId;
        private static long s_TasksRun, s_MessPosted, s_MessDelivered;

        private static SynchronizationContext s_ProcContext;
        private static int s_ProcThreadId, s_OwnThreadId;
        private static BlockingCollection<Action> s_ProcQueue;
        [ThreadStatic] private static bool t_IsBckg;

        internal static bool Licensed { get; private set; }
        internal static string AppName { get; set; }

        /// <summary>The runtime's licence check. The stand-in has no licence server: every key is refused.</summary>
        public static bool SetSoldSoftDongle(ulong key)
        {
            Licensed = false;
            Log("DRC licence: soft dongle refused");
            return Licensed;
        }

        public static ulong TickCountFromBoot
        {
            get { return (ulong)(Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000)); }
        }

        public static string GetAppName()
        {
            var entry = Assembly.GetEntryAssembly();
            return AppName ?? (entry != null ? entry.GetName().Name : Process.GetCurrentProcess().ProcessName);
        }

        /// <summary>The root path of the DRC configuration; the stand-in has none, so callers use their own default.</summary>
        public static string GetRootPathDef()
        {
            return string.Empty;
        }

        public static void Log(string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            Trace.WriteLine(string.Format("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, GetAppName(), text));
        }

        public static StThread.DrcStThreadEnum CurrentStThread()
        {
            if (IsProcThread) return StThread.DrcStThreadEnum.DRC_PROC;
            return t_IsBckg ? StThread.DrcStThreadEnum.DRC_BCKG : StThread.DrcStThreadEnum.DRC_EXTERN;
        }

        /// <summary>Queues the task; it runs later on the thread that cmd selects.</summary>
        public static void Task(StNetTask task, long p1 = 0, long p2 = 0, object data = null, object sender = null, DrcCmd cmd = DrcCmd.DRC_CMD_Nothing)
        {
            var e = new Entry { Task = task, P1 = p1, P2 = p2, Data = data, Sender = sender, Cmd = cmd };
            lock (s_Lock) s_Pending.Add(e);
            Dispatch(e);
        }

        /// <summary>Runs the task on the thread that cmd selects and returns when it is done.</summary>
        public static void CallTh(StNetTask task, long p1 = 0, long p2 = 0, object data = null, object sender = null, DrcCmd cmd = DrcCmd.DRC_CMD_Nothing)
        {
            RunAndWait(() => task(p1, p2, data, sender), cmd);
        }

        /// <summary>Runs the task once after delayMs, then every periodMs when periodMs > 0, until Remove.</summary>
        public static void Timer(StNetTask task, long p1, long p2, object data, long delayMs, long periodMs = 0, DrcCmd cmd = DrcCmd.DRC_CMD_Nothing)
        {
            var e = new Entry { Task = task, P1 = p1, P2 = p2, Data = data, Cmd = cmd, Repeat = periodMs > 0 };
            lock (s_Lock)
            {
                s_Pending.Add(e);
                e.Timer = new Timer(_ => Dispatch(e), null, Math.Max(0, delayMs), periodMs > 0 ? periodMs : System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>Cancels every timer and queued task of this callback (same method on the same object).</summary>
        public static void Remove(StNetTask task)
        {
            lock (s_Lock)
                foreach (var e in s_Pending.Where(e => e.Task == task).ToList())
                    Cancel(e);
        }

        public static void RemoveAllTasks()
        {
            lock (s_Lock)
                foreach (var e in s_Pending.ToList())
                    Cancel(e);
        }

        public static int RegMess(string name, StNetTask task)
        {
            lock (s_Lock)
            {
                s_Messages.Add(++s_NextMessId, new KeyValuePair<string, StNetTask>(name, task));
                return s_NextMessId;
            }
        }

        public static void UnRegMess(int id)
        {
            lock (s_Lock) s_Messages.Remove(id);
        }

        public static void UnRegAllMess(string name)
        {
            lock (s_Lock)
                foreach (int id in s_Messages.Where(m => m.Value.Key == name).Select(m => m.Key).ToList())
                    s_Messages.Remove(id);
        }

        /// <summary>Queues the message; every handler registered under name then gets it on the proc thread.</summary>
        public static void PostMess(string name, long cmd, long param, object data, object sender, DrcCmd mode = DrcCmd.DRC_CMD_Nothing)
        {
            Interlocked.Increment(ref s_MessPosted);
            Task((c, p, d, s) => Deliver(name, c, p, d, s), cmd, param, data, sender, mode);
        }

        /// <summary>Delivers the message to every handler registered under name on the proc thread and waits for them.</summary>
        public static void SendMess(string name, long cmd, long param, object data, object sender, DrcCmd mode = DrcCmd.DRC_CMD_Nothing)
        {
            Interlocked.Increment(ref s_MessPosted);
            RunAndWait(() => Deliver(name, cmd, param, data, sender), mode);
        }

        /// <summary>Writes the registered messages and the pending tasks to the log.</summary>
        public static void Browse()
        {
            lock (s_Lock)
            {
                foreach (var m in s_Messages)
                    Log("DRC message #{0} '{1}' -> {2}", m.Key, m.Value.Key, Name(m.Value.Value));
                foreach (var e in s_Pending)
                    Log("DRC {0} {1} ({2})", e.Timer != null ? "timer" : "task", Name(e.Task), e.Cmd);
            }
        }

        public static void DisplayStatistics()
        {
            lock (s_Lock)
                Log("DRC statistics: {0} tasks run, {1} pending, {2} messages posted, {3} delivered, {4} registered",
                    Interlocked.Read(ref s_TasksRun), s_Pending.Count, Interlocked.Read(ref s_MessPosted),
                    Interlocked.Read(ref s_MessDelivered), s_Messages.Count);
        }

        internal static void AttachProcThread(SynchronizationContext context)
        {
            if (context == null) return;
            s_ProcContext = context;
            s_ProcThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        internal static void DetachProcThread()
        {
            s_ProcContext = null;
            s_ProcThreadId = 0;
        }

        private static bool IsProcThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == (s_ProcContext != null ? s_ProcThreadId : s_OwnThreadId); }
        }

        private static void Deliver(string name, long cmd, long param, object data, object sender)
        {
            List<StNetTask> handlers;
            lock (s_Lock)
                handlers = s_Messages.Where(m => m.Value.Key == name).OrderBy(m => m.Key).Select(m => m.Value.Value).ToList();
            foreach (var h in handlers)
            {
                Interlocked.Increment(ref s_MessDelivered);
                try
                {
                    h(cmd, param, data, sender);
                }
                catch (Exception ex)
                {
                    Log("DRC message '{0}' handler {1} failed: {2}", name, Name(h), ex);
                }
            }
        }

        private static void Cancel(Entry e)
        {
            e.Cancelled = true;
            if (e.Timer != null) e.Timer.Dispose();
            s_Pending.Remove(e);
        }

        private static void Dispatch(Entry e)
        {
            if (e.Cancelled || e.Queued) return;
            e.Queued = true;
            Post(() =>
            {
                e.Queued = false;
                if (e.Cancelled) return;
                if (!e.Repeat)
                    lock (s_Lock) Cancel(e);
                Interlocked.Increment(ref s_TasksRun);
                try
                {
                    e.Task(e.P1, e.P2, e.Data, e.Sender);
                }
                catch (Exception ex)
                {
                    Log("DRC task {0} failed: {1}", Name(e.Task), ex);
                }
            }, e.Cmd);
        }

        private static void RunAndWait(Action action, DrcCmd cmd)
        {
            if (((cmd & DrcCmd.DRC_CALL_THREAD_BCKG) != 0) != IsProcThread)
            {
                action();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    finally { done.Set(); }
                }, cmd);
                done.Wait();
            }
            if (error != null) error.Throw();
        }

        private static void Post(Action action, DrcCmd cmd)
        {
            if ((cmd & DrcCmd.DRC_CALL_THREAD_BCKG) != 0)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    t_IsBckg = true;
                    try { action(); }
                    finally { t_IsBckg = false; }
                });
                return;
            }
            var context = s_ProcContext;
            if (context != null)
            {
                context.Post(_ => action(), null);
                return;
            }
            lock (s_Lock)
            {
                if (s_ProcQueue == null)
                {
                    s_ProcQueue = new BlockingCollection<Action>();
                    var queue = s_ProcQueue;
                    var thread = new Thread(() =>
                    {
                        foreach (var a in queue.GetConsumingEnumerable())
                            a();
                    }) { IsBackground = true, Name = "DRC proc" };
                    thread.Start();
                    s_OwnThreadId = thread.ManagedThreadId;
                }
                s_ProcQueue.Add(action);
            }
        }

        private static string Name(StNetTask task)
        {
            return task == null ? "null" : task.Method.DeclaringType?.Name + "." + task.Method.Name;
        }
    }
}
