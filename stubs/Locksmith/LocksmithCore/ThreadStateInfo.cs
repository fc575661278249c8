// Stand-in for the product library namespace LocksmithCore: ThreadStateInfo (called by the web app; written from its callers).
using System.Threading;

namespace LocksmithCore
{
    /// <summary>Counts queued work items down; WaitForAllThreads blocks until each has checked in.</summary>
    public class ThreadStateInfo
    {
        private readonly object sync = new object();
        private int remaining;

        public ThreadStateInfo(int totalThreads, bool canceled)
        {
            remaining = totalThreads;
            Canceled = canceled;
        }

        public bool Canceled { get; }

        public void ThreadsFinishedCheck()
        {
            lock (sync)
            {
                if (remaining > 0 && --remaining == 0)
                {
                    Monitor.PulseAll(sync);
                }
            }
        }

        public void WaitForAllThreads()
        {
            lock (sync)
            {
                while (remaining > 0)
                {
                    Monitor.Wait(sync);
                }
            }
        }
    }
}
