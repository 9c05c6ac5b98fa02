using System;
using System.Threading;

namespace MultiViewRegistration {
	/// <summary>
	/// Command for pre-fetching PCMs.
	/// </summary>
	internal class PrefetchPCMsCommand : BackgroundThreadControl.RegularCommand
	{
		private PCMRegistrationObjectDesc m_desc;

		/// <summary>
		/// Executes this command in the thread of the background thread implicitly.
		/// </summary>
		/// <param name="abortFlag">
		/// Parameter for cancelling the command.
		/// </param>
		public override void Execute(ManualResetEventSlim abortFlag)
		{
			// Stops early when abortFlag is set.
			m_desc.LoadFilesIntoCache(abortFlag);
			GC.KeepAlive(this);
		}
	}
}
