/*
 * Acts as a lock held by a flag instead of by the calling thread, so Exit may come from a thread
 * other than the one that called Enter. Enter polls every 50 ms, releasing the monitor while it
 * sleeps so that Exit can clear the flag.
 */
using System.Threading;

namespace SO
{
    public class CrossThreadMonitor
    {
        private bool m_locked = false;

        public void Enter()
        {
            Monitor.Enter(this);

            // Enter is not reentrant: a second Enter without an Exit keeps polling until some
            // thread calls Exit.
            while (m_locked)
            {
                Monitor.Exit(this);
                Thread.Sleep(50);
                Monitor.Enter(this);
            }
            m_locked = true;

            Monitor.Exit(this);
        }

        public bool TryEnter()
        {
            Monitor.Enter(this);

            if (m_locked)
            {
                Monitor.Exit(this);
                return false;
            }
            m_locked = true;

            Monitor.Exit(this);

            return true;
        }

        public void Exit()
        {
            Monitor.Enter(this);

            m_locked = false;

            Monitor.Exit(this);
        }
    }
}
