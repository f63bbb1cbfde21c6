// Stand-in for the DRC runtime's StTaskManager (DradeZa.Util3): a worker thread of the given priority that runs
// queued tasks one after the other, in order.
using System;
using System.Collections.Concurrent;
using System.Threading;
using DradeZa.Drc;

namespace DradeZa.Util3
{
    public class StTaskManager
    {
        private readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();

        public StTaskManager(ThreadPriority priority)
        {
            var thread = new Thread(() =>
            {
                foreach (var action in m_Queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Priority = priority, Name = "StTaskManager" };
            thread.Start();
        }

        public void Task(StNetTask task, long p1, long p2, object data, object sender)
        {
            m_Queue.Add(() =>
            {
                try
                {
                    task(p1, p2, data, sender);
                }
                catch (Exception ex)
                {
                    DrcApp.Log("StTaskManager task {0} failed: {1}", task.Method.Name, ex);
                }
            });
        }
    }
}
