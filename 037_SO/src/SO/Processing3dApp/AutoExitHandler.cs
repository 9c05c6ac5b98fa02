using System;
using System.Diagnostics;
using System.Threading;

namespace SO.Processing3dApp
{
	/// <summary>
	/// Watches the parent process once a second and runs the exit action when it has ended, so
	/// the helper does not outlive the program that started it. Finish stops the watching.
	/// </summary>
	internal sealed class AutoExitHandler
	{
		private readonly Timer m_timer;
		private readonly Process m_parent;
		private readonly Action m_onParentExit;
		private int m_done;

		public AutoExitHandler(int parentProcessId, Action onParentExit)
		{
			m_onParentExit = onParentExit;
			try
			{
				m_parent = Process.GetProcessById(parentProcessId);
			}
			catch (ArgumentException) // no such process: the parent is gone already
			{
				m_parent = null;
			}
			m_timer = new Timer(_ => Check(), null, 0, 1000);
		}

		public void Finish()
		{
			Interlocked.Exchange(ref m_done, 1);
			m_timer.Dispose();
		}

		private void Check()
		{
			bool exited;
			try
			{
				exited = m_parent == null || m_parent.HasExited;
			}
			catch (InvalidOperationException)
			{
				exited = true;
			}
			if (exited && Interlocked.Exchange(ref m_done, 1) == 0)
			{
				m_timer.Dispose();
				m_onParentExit();
			}
		}
	}
}
