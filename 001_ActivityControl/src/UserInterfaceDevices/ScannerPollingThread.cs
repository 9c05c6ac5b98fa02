/*
 * Runs a background STA thread that calls pollAction about every 200 ms until stopPolling sets the
 * abort event or pollAction returns false. Subclasses supply the setup, action and teardown hooks.
 */
namespace ActivityControl.UserInterfaceDevices
{
	using System;
	using System.Threading;

	public abstract class ScannerPollingThread : IScannerPollingThread
	{
		/// <summary>
		/// Static, so pollAction calls and start checks are serialized across every instance of
		/// every subclass.
		/// </summary>
		private static readonly Mutex s_mutex = new Mutex();

		private readonly ManualResetEventSlim m_abortPolling = new ManualResetEventSlim(false, 0);
		private bool m_pollingFinished = true;
		private Thread m_pollingThread;

		public ScannerPollingThread()
		{

		}

		public event EventHandler StartButtonClick;

		public void OnStartButtonClicked(EventArgs args)
		{
			this.StartButtonClick?.Invoke(this, args);
		}

		/// <summary>
		/// Not guarded by the mutex. It joins the thread before postStopPolling, so teardown never
		/// overlaps a poll.
		/// </summary>
		public virtual void stopPolling()
		{
			this.m_abortPolling.Set();
			this.m_pollingThread?.Join();
			this.m_pollingThread = null;
			this.postStopPolling();
		}

		public bool isPollingThreadRunning()
		{
			s_mutex.WaitOne();
			var ret = this.m_pollingThread != null;
			s_mutex.ReleaseMutex();
			return ret;
		}

		public bool willContinuePolling()
		{
			s_mutex.WaitOne();
			var ret = this.m_pollingThread != null && !this.m_abortPolling.IsSet && !this.m_pollingFinished;
			s_mutex.ReleaseMutex();
			return ret;
		}

		/// <summary>
		/// A second start without stopPolling fails a Trace.Assert and returns. If preStartPolling
		/// throws, the mutex is released and no thread is created.
		/// </summary>
		public void startPolling()
		{
			s_mutex.WaitOne();
			if (this.m_pollingThread != null)
			{
				s_mutex.ReleaseMutex();
				System.Diagnostics.Trace.Assert(false, "startPolling was called without calling stopCalling previously");
				return;
			}
			try
			{
				this.preStartPolling();
			}
			catch
			{
				s_mutex.ReleaseMutex();
				throw;
			}

			this.m_abortPolling.Reset();
			this.m_pollingFinished = false;
			var workerThread = new ThreadStart(this.pollLoop);
			this.m_pollingThread = new Thread(workerThread)
			{
				IsBackground = true,
				Name = "PollingForTouchscreenActionThread"
			};
			this.m_pollingThread.SetApartmentState(ApartmentState.STA);
			this.m_pollingThread.Start();
			s_mutex.ReleaseMutex();
		}

		private void pollLoop()
		{
			while (true)
			{
				// The abort event also wakes this wait early, so stopPolling returns within one
				// poll.
				if (this.m_abortPolling.Wait(TimeSpan.FromMilliseconds(200)))
				{
					this.m_pollingFinished = true;
					return;
				}
				s_mutex.WaitOne();
				// A false result ends the loop, but m_pollingThread stays set, so stopPolling is
				// still needed before startPolling.
				if (!this.pollAction())
				{
					this.m_pollingFinished = true;
					s_mutex.ReleaseMutex();
					return;
				}
				s_mutex.ReleaseMutex();

				Thread.Yield();
			}
		}

		protected abstract void preStartPolling();
		protected abstract bool pollAction();
		protected abstract void postStopPolling();
	}
}
