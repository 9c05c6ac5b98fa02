using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace MultiViewRegistration {
	/// <summary>
	/// Command for patching a model scan prior to the scan merging.
	/// Only meant to be used within VestScanRegistrationTask.
	/// </summary>
	internal class PatchModelScanCommand : BackgroundThreadControl.RegularCommand
	{
		private PCMRegistrationObjectDesc m_modelScan, m_impressionScan;
		private List<Matrix4f> m_modelScanTrafos, m_impScanTrafos;

		private PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler m_asyncProgressHandler;
		private object m_userParams;
		private float m_lastProgress;

		/// <summary>
		/// Callback for progress event invokation.
		/// </summary>
		/// <param name="p"> Percentage </param>
		/// <param name="wrappedParams"> Wrapped user parameter (ManualResetEventSlim for active cancellation). </param>
		/// <returns>
		/// Whether the merge command shoud continue making progress.
		/// </returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool OnHybridScanMergeProgressEvent(float p, object wrappedParams)
		{
			// A set event means the merge has been cancelled; returning false stops the merge.
			if ((wrappedParams as ManualResetEventSlim).Wait(0)) {
				// Merge command wants to abort, meaning we need to as well
				GC.KeepAlive(this);
				return false;
			} else {

				float currProgress = m_lastProgress;
				const float RELATIVE_PROGRESS = 0.6f;
				// Maps merge progress into the range 0.4 to 1.0, for example p 0.5 gives 0.7, and
				// never reports less than before, so progress never goes backwards.
				float targetProgress = p * RELATIVE_PROGRESS + 0.4f;
				p = (currProgress > targetProgress) ? currProgress : targetProgress;
				m_lastProgress = p;

				bool result = m_asyncProgressHandler(p, m_userParams);
				GC.KeepAlive(this);
				return result;
			}
		}
	}
}
