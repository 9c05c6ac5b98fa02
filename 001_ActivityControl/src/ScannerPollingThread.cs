/*
 * Runs subclass-defined polling on a background STA thread. startPolling calls preStartPolling and
 * starts pollLoop. pollLoop calls pollAction about every 200 ms until it returns false or
 * stopPolling sets the abort event. stopPolling joins the thread and then calls postStopPolling.
 * One static mutex, shared by every instance, serializes starting, the state queries and each
 * pollAction call, so polls of different instances never overlap.
 */
using MelbeRix;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Tools;
using UnitsNet;

namespace ActivityControl
{
    /// <summary>
    /// The thread polling event that checks the
    /// stage/user controls for events and for the movement feedback 
    /// </summary>
    public abstract class ScannerPollingThread
    {
        public event EventHandler ButtonClick;

        protected MotorControl.MotorControllerCard m_Card;
        /// <summary>
        /// Set by stopPolling and reset by startPolling. pollLoop waits on it between polls.
        /// </summary>
        private ManualResetEventSlim m_abortPolling = new ManualResetEventSlim(false, 0);
        private Thread m_pollingThread;
        /// <summary>
        /// Set by the polling thread when it exits; true before the first start.
        /// </summary>
        private bool m_pollingFinished = true;

        private static Mutex s_mutex = new Mutex();

        public ScannerPollingThread(MotorControl.MotorControllerCard card)
        {
            m_Card = card;
            m_pollingThread = null;
        }

        /// <summary>
        /// Begins the polling process
        /// </summary>
        public void startPolling()
        {
            // Every exit path releases the mutex before leaving, including the early return and
            // the rethrow.
            s_mutex.WaitOne();
            if (m_pollingThread != null)
            {
                s_mutex.ReleaseMutex();
                // A second start without stopPolling asserts and starts nothing.
                Trace.Assert(false, "startPolling was called without calling stopCalling previously");
                return;
            }

            try
            {
                preStartPolling();
            }
            catch
            {
                s_mutex.ReleaseMutex();
                throw;
            }

            m_abortPolling.Reset();
            m_pollingFinished = false;

            var ts = new ThreadStart(pollLoop);
            m_pollingThread = new Thread(ts);
            m_pollingThread.IsBackground = true;
            m_pollingThread.Name = "PollingForTouchscreenActionThread";
            m_pollingThread.ApartmentState = ApartmentState.STA;
            m_pollingThread.Start();

            s_mutex.ReleaseMutex();
        }

        protected abstract void preStartPolling();

        public virtual void stopPolling()
        {
            // Also works without a prior start: the Join is skipped and postStopPolling still
            // runs. The mutex is not taken here, so Join waits for a running pollAction to finish.
            m_abortPolling.Set();
            if (m_pollingThread != null)
                m_pollingThread.Join();

            m_pollingThread = null;

            postStopPolling();
        }
        public bool isPollingThreadRunning()
        {
            s_mutex.WaitOne();
            bool ret = (m_pollingThread != null);
            s_mutex.ReleaseMutex();
            return ret;
        }

        public bool willContinuePolling()
        {
            s_mutex.WaitOne();
            bool ret = m_pollingThread != null && !m_abortPolling.IsSet && !m_pollingFinished;
            s_mutex.ReleaseMutex();

            return ret;
        }
        protected abstract void postStopPolling();
        protected abstract bool pollAction();

        /// <summary>
        /// Handlers run on the calling thread, which is the polling thread when this is called from
        /// pollAction.
        /// </summary>
        protected void SignalClickedEvent(object sender, EventArgs e)
        {
            if (ButtonClick != null) ButtonClick(sender, e);
        }

        private void pollLoop()
        {
            while (true)
            {
                // Wait returns true as soon as the abort event is set and ends the loop without
                // another pollAction. Otherwise it times out after 200 ms.
                if (m_abortPolling.Wait(TimeSpan.FromMilliseconds(200)))
                {
                    m_pollingFinished = true;
                    return;
                }
                s_mutex.WaitOne();
                // pollAction runs while holding the static mutex. When it returns false, polling
                // ends and willContinuePolling reports false, though m_pollingThread stays set
                // until stopPolling.
                if (!pollAction())
                {
                    m_pollingFinished = true;
                    s_mutex.ReleaseMutex();
                    return;
                }

                s_mutex.ReleaseMutex();

                Thread.Yield();
            }
        }
    }


}
