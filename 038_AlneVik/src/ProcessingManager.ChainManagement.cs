using System;
using System.Collections.Generic;

namespace AlneVik
{
	public partial class ProcessingManager
	{
		/// <summary>
		/// The managing loop: hands data and jobs added after a chain's start on to its input file,
		/// reads the progress the helper writes to the output file and passes it on, and ends a
		/// chain when it is finished, canceled or failed, or when its helper process is gone.
		/// </summary>
		private void manageProcessingChains()
		{
			Dictionary<string, int> writtenInputVersions = new Dictionary<string, int>();
			while (myManagerContinueWorking)
			{
				System.Threading.Thread.Sleep(myTickIntervalForManagingLoop);
				for (int i = myContainerOfActiveProcessingChains.Count - 1; i >= 0; i--)
				{
					ProcessingChain chain;
					try
					{
						chain = myContainerOfActiveProcessingChains.getAt(i);
					}
					catch (ArgumentOutOfRangeException) // removed meanwhile by an abort
					{
						continue;
					}
					try
					{
						manageProcessingChain(chain, writtenInputVersions);
					}
					catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
					{
						// the helper is writing the file just now; read it on the next tick
					}
				}
			}
		}

		private void manageProcessingChain(ProcessingChain chain, Dictionary<string, int> writtenInputVersions)
		{
			int writtenVersion;
			if (!writtenInputVersions.TryGetValue(chain.getName(), out writtenVersion) || writtenVersion != chain.getInputVersion())
			{
				writtenInputVersions[chain.getName()] = chain.getInputVersion();
				chain.saveToXmlFile(chain.getPathToInputFile());
			}

			System.Diagnostics.Process proc = getCorrespondingProcess(chain);
			bool processAlive = isProcessAlive(proc);
			ProcessingProgressEvent progress = chain.getProgressEvent();
			if (chain.getPathToOutputFile().FileExists())
			{
				ProcessingChain result = ProcessingChain.fromXmlFile(chain.getPathToOutputFile());
				if (result != null && !progress.Equals(result.getProgressEvent()))
				{
					progress.copy(result.getProgressEvent());
					if (null != myProgressEventHandler)
						myProgressEventHandler(this, new ProcessingProgressEvent(progress));
				}
			}
			if (!chain.isFinished() && !processAlive)
			{
				progress.ChainState = ProcessingState.Error;
				progress.ExceptionMessage = "The processing application ended before the chain was finished";
			}
			if (chain.isFinished())
			{
				myContainerOfActiveProcessingChains.remove(chain);
				writtenInputVersions.Remove(chain.getName());
				removeProcessFromContainer(proc);
				if (null != myChainFinishedEventHandler)
					myChainFinishedEventHandler(this, new ProcessingProgressEvent(progress));
			}
		}
	}
}
