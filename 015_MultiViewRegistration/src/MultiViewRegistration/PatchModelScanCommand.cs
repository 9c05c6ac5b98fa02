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
		/// Patch radius: points of the model scan closer than this to the impression scan give way
		/// to it.
		/// </summary>
		private const float PATCH_RADIUS = 0.3f;

		/// <param name="modelScan"> The model scan to patch. </param>
		/// <param name="impressionScan"> The impression scan the patches come from. </param>
		/// <param name="modelScanTrafos"> The registration of the model scan (first scan's). </param>
		/// <param name="impScanTrafos"> The registration of the impression scan (first scan's). </param>
		/// <param name="asyncProgressHandler"> Receives the progress in [0, 1]; returns false to stop. </param>
		/// <param name="userParams"> Handed to asyncProgressHandler. </param>
		public PatchModelScanCommand(PCMRegistrationObjectDesc modelScan, PCMRegistrationObjectDesc impressionScan,
			List<Matrix4f> modelScanTrafos, List<Matrix4f> impScanTrafos,
			PCMRegistrationObjectDesc.HybridScanAsyncProgressEventHandler asyncProgressHandler, object userParams)
		{
			m_modelScan = modelScan;
			m_impressionScan = impressionScan;
			m_modelScanTrafos = modelScanTrafos;
			m_impScanTrafos = impScanTrafos;
			m_asyncProgressHandler = asyncProgressHandler;
			m_userParams = userParams;
			m_lastProgress = 0.0f;
		}

		/// <summary>
		/// Moves both scans' PCMs (in the cache) by their registration, then removes from the
		/// model scan's PCMs the points that the impression scan covers, so that its patches take
		/// their place. The model scan's PCM files are overwritten.
		/// </summary>
		public override unsafe void Execute(ManualResetEventSlim abortFlag)
		{
			ApplyTrafo(m_modelScan, m_modelScanTrafos);
			ApplyTrafo(m_impressionScan, m_impScanTrafos);
			if (!m_asyncProgressHandler(0.4f, m_userParams))
				return;
			List<string> modelFiles = new List<string>();
			m_modelScan.AddFileNamesToList(modelFiles);
			m_modelScan.Subtract(new List<PCMRegistrationObjectDesc> { m_impressionScan }, PATCH_RADIUS, modelFiles, abortFlag,
				(p, userParams) => OnHybridScanMergeProgressEvent(p / 100.0f, abortFlag), null);
			// The model scan is read again from its patched files.
			m_modelScan.RemoveFilesFromCache();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Moves each PCM of the object (in the cache) by its scan's registration: its trafo becomes
		/// the registration after its own trafo.
		/// </summary>
		private static unsafe void ApplyTrafo(PCMRegistrationObjectDesc desc, List<Matrix4f> trafos)
		{
			desc.LoadFilesIntoCache();
			List<string> fileNames = new List<string>();
			desc.AddFileNamesToList(fileNames);
			for (int i = 0; i < fileNames.Count; i++)
			{
				PCMCache.CacheEntry entry = PCMCache.Instance().ReadWriteLock(fileNames[i]);
				try
				{
					MatchPCMsCommand.updateScanTrafoInPcm(entry.Load(), Matrix4f.Multiply(trafos[i], PCMRegistrationObjectDesc.MillimetreTrafo(entry.Data)));
				}
				finally
				{
					PCMCache.Instance().ReadWriteUnlock(fileNames[i]);
				}
			}
		}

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
