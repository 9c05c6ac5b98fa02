using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;
using SO.Logging;

namespace MultiViewRegistration
{
	internal class ReduceConfsCommand : BackgroundThreadControl.RegularCommand
	{
		/// <summary>
		/// Callback for reporting progress.
		/// </summary>
		/// <param name="progress"> Progress percentage </param>
		/// <param name="userParams"> User parameter </param>
		public delegate void ProgressEventHandler(int progress, object userParams);

		/// <param name="mainObj"> The object whose confidences are reduced. </param>
		/// <param name="objs"> The objects near which they are reduced. </param>
		/// <param name="updateRadius"> Only points closer than this to objs are changed. </param>
		/// <param name="sigma"> Width of the fall-off of the reduction. </param>
		/// <param name="suffix"> Suffix of the written PCMs (see Execute). </param>
		/// <param name="minProgress"> Progress reported when starting. </param>
		/// <param name="maxProgress"> Progress reported when done. </param>
		/// <param name="progressHandler"> Receives the progress; may be null. </param>
		/// <param name="cbUserParams"> Handed to progressHandler. </param>
		public ReduceConfsCommand(PCMRegistrationObjectDesc mainObj, List<PCMRegistrationObjectDesc> objs,
			float updateRadius, float sigma, string suffix, int minProgress, int maxProgress,
			ProgressEventHandler progressHandler, object cbUserParams)
		{
			m_mainObj = mainObj;
			m_objs = objs;
			m_updateRadius = updateRadius;
			m_sigma = sigma;
			m_suffix = suffix;
			m_minProgress = minProgress;
			m_maxProgress = maxProgress;
			m_progressHandler = progressHandler;
			m_cbUserParams = cbUserParams;
		}

		/// <summary>
		/// Executes this command in the thread of the background thread implicitly.
		/// </summary>
		/// <param name="abortFlag">
		/// Parameter for cancelling the command.
		/// </param>
		public override void Execute(ManualResetEventSlim abortFlag)
		{
			// one combinied list has entries corresponding to all files
			List<string> combinedPCMs = null;
			// A null suffix means no output list is passed; an empty suffix keeps the original
			// file names; any other suffix is inserted before a forced .PCM extension, for example
			// a/b.pcm with suffix _r becomes a/b_r.PCM.
			if (m_suffix != null)
			{
				combinedPCMs = new List<string>();
				m_mainObj.AddFileNamesToList(combinedPCMs);
				if (m_suffix.Length != 0)
				{
					for (int i = 0; i < combinedPCMs.Count; ++i)
						combinedPCMs[i] =
							Path.Combine(
								Path.GetDirectoryName(combinedPCMs[i]),
								Path.GetFileNameWithoutExtension(combinedPCMs[i]) + m_suffix +
								".PCM");
				}
			}

			// now reduce confs
			var sw = Stopwatch.StartNew();
			m_mainObj.ReduceConfsByDistance(m_objs, m_sigma, m_updateRadius, combinedPCMs,
				abortFlag, reportProgress, m_cbUserParams);
			// The cached files are dropped after reduction to free memory, also when it was
			// aborted.
			m_mainObj.RemoveFilesFromCache();
			var logger = ManagedGlobals.logger;
			logger.Debug("ReduceConfsCommand took {0} msecs", sw.Elapsed.TotalMilliseconds);
			GC.KeepAlive(this);
		}

		private void reportProgress(float progress, object userParams)
		{
			if (m_progressHandler == null)
			{
				GC.KeepAlive(this);
				return;
			}

			int thisMin = m_minProgress;
			// Maps 0 to 1 into the min to max range and rounds it, for example min 20, max 60 and
			// progress 0.5 give 40.
			int thisProgress = (int)Math.Round(((m_maxProgress - thisMin) * progress) + thisMin);
			m_progressHandler(thisProgress, m_cbUserParams);
			GC.KeepAlive(this);
		}

		private PCMRegistrationObjectDesc m_mainObj;
		private List<PCMRegistrationObjectDesc> m_objs;

		private float m_updateRadius, m_sigma;

		private string m_suffix;

		private int m_minProgress, m_maxProgress;

		private ProgressEventHandler m_progressHandler;

		private object m_cbUserParams;
	}
}
