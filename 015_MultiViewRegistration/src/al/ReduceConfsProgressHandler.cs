/*
 * Maps a sub-step's progress in [0, 1] onto its share of the overall range, hands it to an
 * optional callback and tells the caller whether to go on.
 */
using System.Runtime.InteropServices;
using System.Threading;
using MultiViewRegistration;

namespace al {
	internal class ReduceConfsProgressHandler {
		private ManualResetEventSlim m_abortFlag;
		private PCMRegistrationObjectDesc.ReductionProgressEventHandler m_progressHandler;
		private object m_userParams;
		private float m_minProgress;
		private float m_maxProgress;

		public ReduceConfsProgressHandler(ManualResetEventSlim abortFlag,
			PCMRegistrationObjectDesc.ReductionProgressEventHandler cb,
			object userParams, float minProgress, float maxProgress)
		{
			m_abortFlag = abortFlag;
			m_progressHandler = cb;
			m_userParams = userParams;
			m_minProgress = minProgress;
			m_maxProgress = maxProgress;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool reportProgressAndCheckAbortFlag(float p) {
			PCMRegistrationObjectDesc.ReductionProgressEventHandler theCb = m_progressHandler;
			if (theCb != null)
			{
				float minProgress = m_minProgress;
				// Linear map: with min 0.4 and max 1.0, p = 0.5 reports 0.7.
				theCb((m_maxProgress - minProgress) * p + minProgress, m_userParams);
			}

			ManualResetEventSlim abortFlag = m_abortFlag;
			// With no abort flag the work always goes on; otherwise it stops once the flag is set.
			return (abortFlag != null) ? !abortFlag.IsSet : true;
		}
	}

} // namespace al
