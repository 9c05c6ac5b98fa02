using System;
using System.Collections.Generic;
using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// Runs the registration's long jobs one after another on a background thread. Regular commands
	/// run in the order they were added, high-priority commands before them; each command gets an
	/// id, and the subscribers learn the id of every command that has run. Abort drops the waiting
	/// commands and sets the abort flag of the one running.
	/// </summary>
	public class BackgroundThreadControl
	{
		/// <summary>
		/// A job for the background thread.
		/// </summary>
		public abstract class Command
		{
			public int Id { get; internal set; } = -1;

			public abstract void Execute(ManualResetEventSlim abortFlag);
		}

		/// <summary>
		/// A job that runs after the jobs added before it.
		/// </summary>
		public abstract class RegularCommand : Command
		{
		}

		/// <summary>
		/// A job that runs before the waiting regular jobs.
		/// </summary>
		public abstract class HighPriorityCommand : Command
		{
		}

		/// <summary>
		/// Moves the given task to the given workflow item on its UI thread, once the jobs added
		/// before have run.
		/// </summary>
		public class GotoWorkflowItem : RegularCommand
		{
			public int NextItem { get; set; }
			public RegistrationTask Task { get; set; }

			public override void Execute(ManualResetEventSlim abortFlag)
			{
				if (!abortFlag.IsSet)
					Task.AsyncGotoWorkflowItem(NextItem, RegistrationTask.Reason.TriggeredByWorkflowItem);
			}
		}

		private readonly LinkedList<Command> m_queue = new LinkedList<Command>();
		private readonly ManualResetEventSlim m_abortFlag = new ManualResetEventSlim(false);
		private readonly ManualResetEventSlim m_idle = new ManualResetEventSlim(true);
		private Thread m_thread;
		private int m_nextId;
		private event Action<int> CommandExecuted;

		public void SubscribeCommandExecuted(Action<int> handler)
		{
			CommandExecuted += handler;
		}

		public void UnsubscribeCommandExecuted(Action<int> handler)
		{
			CommandExecuted -= handler;
		}

		/// <summary>
		/// Queues a command; returns its id.
		/// </summary>
		public int AddCommand(Command cmd)
		{
			lock (m_queue)
			{
				cmd.Id = m_nextId++;
				if (cmd is HighPriorityCommand)
					m_queue.AddFirst(cmd);
				else
					m_queue.AddLast(cmd);
				m_idle.Reset();
				if (m_thread == null)
				{
					m_thread = new Thread(Run) { IsBackground = true, Name = "MVR background" };
					m_thread.Start();
				}
				Monitor.PulseAll(m_queue);
			}
			return cmd.Id;
		}

		/// <summary>
		/// Drops the waiting commands and asks the running one to stop.
		/// </summary>
		public void Abort()
		{
			lock (m_queue)
			{
				m_queue.Clear();
				m_abortFlag.Set();
			}
		}

		/// <summary>
		/// Blocks until no command waits or runs.
		/// </summary>
		public void WaitUntilIdle()
		{
			m_idle.Wait();
		}

		private void Run()
		{
			while (true)
			{
				Command cmd;
				lock (m_queue)
				{
					while (m_queue.Count == 0)
					{
						m_idle.Set();
						Monitor.Wait(m_queue);
					}
					// An abort concerns the commands queued or running when it came, not this one.
					m_abortFlag.Reset();
					cmd = m_queue.First.Value;
					m_queue.RemoveFirst();
				}
				try
				{
					cmd.Execute(m_abortFlag);
				}
				catch (Exception e)
				{
					ManagedGlobals.logger.Error("Background command {0} failed: {1}", cmd.GetType().Name, e);
				}
				CommandExecuted?.Invoke(cmd.Id);
			}
		}
	}
}
