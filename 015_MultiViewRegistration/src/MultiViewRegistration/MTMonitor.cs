using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// Monitor.Enter that logs who waits for a lock, so that waits between the UI and the
	/// background thread can be followed in the log.
	/// </summary>
	public static class MTMonitor
	{
		public static void Enter(object lockObject, string who)
		{
			if (!Monitor.TryEnter(lockObject))
			{
				ManagedGlobals.logger.Debug("{0} waits for a lock.", who);
				Monitor.Enter(lockObject);
			}
		}
	}
}
