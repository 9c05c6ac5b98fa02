using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace MultiViewRegistration
{
	/// <summary>
	/// Subtracts objects from an object's PCMs on the background thread.
	/// </summary>
	internal class SubtractPCMsCommand : BackgroundThreadControl.RegularCommand
	{
		/// <summary>
		/// How the points to subtract are found.
		/// </summary>
		public enum Mode
		{
			/// <summary>Points closer than the radius to a point of the subtrahends.</summary>
			ByDistance
		}

		public delegate void ProgressEventHandler(int progress, object userParams);

		private readonly PCMRegistrationObjectDesc m_mainObj;
		private readonly List<PCMRegistrationObjectDesc> m_objs;
		private readonly float m_radius;
		private readonly Mode m_mode;
		private readonly string m_suffix;
		private readonly int m_minProgress, m_maxProgress;
		private readonly ProgressEventHandler m_progressHandler;
		private readonly object m_cbUserParams;

		/// <param name="suffix"> The results go to the main object's file names with this suffix
		/// (and the extension .PCM); null or empty overwrites its files. </param>
		public SubtractPCMsCommand(PCMRegistrationObjectDesc mainObj, List<PCMRegistrationObjectDesc> objs, float radius,
			Mode mode, string suffix, int minProgress, int maxProgress, ProgressEventHandler progressHandler, object cbUserParams)
		{
			m_mainObj = mainObj;
			m_objs = objs;
			m_radius = radius;
			m_mode = mode;
			m_suffix = suffix;
			m_minProgress = minProgress;
			m_maxProgress = maxProgress;
			m_progressHandler = progressHandler;
			m_cbUserParams = cbUserParams;
		}

		public override void Execute(ManualResetEventSlim abortFlag)
		{
			List<string> destFileNames = new List<string>();
			m_mainObj.AddFileNamesToList(destFileNames);
			if (!string.IsNullOrEmpty(m_suffix))
			{
				for (int i = 0; i < destFileNames.Count; ++i)
					destFileNames[i] = Path.Combine(Path.GetDirectoryName(destFileNames[i]),
						Path.GetFileNameWithoutExtension(destFileNames[i]) + m_suffix + ".PCM");
			}
			m_mainObj.SubtractByDistance(m_objs, m_radius, destFileNames, abortFlag, ReportProgress, m_cbUserParams);
			if (abortFlag.IsSet)
				return;
			// The subtracted object stays in the cache for the commands after this one.
			List<string> fileNames = new List<string>();
			m_mainObj.AddFileNamesToList(fileNames);
			for (int i = 0; i < fileNames.Count; ++i)
			{
				PCMCache.CacheEntry entry = PCMCache.Instance().ReadWriteLock(fileNames[i]);
				try
				{
					entry.Data.Classification = PcmStorage.PcmFile.Read(destFileNames[i]).Classification;
				}
				finally
				{
					PCMCache.Instance().ReadWriteUnlock(fileNames[i]);
				}
			}
			GC.KeepAlive(this);
		}

		/// <param name="progress"> In percent. </param>
		private void ReportProgress(float progress, object userParams)
		{
			if (m_progressHandler != null)
				m_progressHandler((int)Math.Round(m_minProgress + (m_maxProgress - m_minProgress) * progress / 100.0f), userParams);
		}
	}
}
