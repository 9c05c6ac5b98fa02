using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using Tools;
using BelvoVex;

namespace AlneVik
{
	public partial class ProcessingManager
	{
		public EventHandler myProgressEventHandler;
		public EventHandler myChainFinishedEventHandler;

		private int myTickIntervalForManagingLoop;
		private bool myManagerContinueWorking;
		private ProcessingChainContainer myContainerOfActiveProcessingChains;
		private System.Collections.ArrayList myProcessContainer;
		private FilePath myFilePathToProcessing3dApp;
		private System.Threading.Thread myManagingThread;
		private int myNumberOfSimultaneousChains;

		[DllImport("kernel32.dll")]
		private static extern uint GetCurrentProcessId();

		/// <summary>
		/// Requires the helper executable to exist, and starts the managing thread right away,
		/// polling every 100 ms.
		/// </summary>
		public ProcessingManager(FilePath filePathToProcessing3dApp)
		{
			if (filePathToProcessing3dApp.FileExists() == false)
			{
				throw new Exception(String.Format("Creating an instance of ProcessingManager failed because the specified 3D Processing application {0} does not exist",filePathToProcessing3dApp.Path));
			}
			myProcessContainer = new System.Collections.ArrayList();
			myFilePathToProcessing3dApp = filePathToProcessing3dApp;
			myContainerOfActiveProcessingChains = new ProcessingChainContainer();
			myTickIntervalForManagingLoop = 100;
			myManagerContinueWorking = true;
			myManagingThread = Tools.Threading.CreateNamedThread("SOProcessingManagerThread",new System.Threading.ThreadStart(manageProcessingChains));
			myManagingThread.Start();
		}

		/// <summary>
		/// Clears the loop flag, then kills every helper process this manager started.
		/// </summary>
		public void terminate()
		{
			myManagerContinueWorking = false;
			killProcessApps();
		}
		public void killProcessApps()
		{
			// Processes that have already exited or were never started throw
			// InvalidOperationException, which is ignored, so the loop reaches every entry.
			for (int i = 0; i < myProcessContainer.Count; i++)
			{
				System.Diagnostics.Process proc = (System.Diagnostics.Process)myProcessContainer[i];
				try
				{
					if (proc.HasExited == false)
						proc.Kill();
				}
				catch (InvalidOperationException)
				{
				}
			}
		}
		public void startProcessingChain(ProcessingChain chainToStart)
		{
			if (chainToStart == null)
			{
				throw new Exception("Failed to start ProcessingChain. Chain is equals nullptr!");
			}
			// A chain that is already active is left running; no second helper is started for it.
			if (myContainerOfActiveProcessingChains.get(chainToStart) != null)
			{
				return;
			}
			// Stale input and output files are deleted so the output watch cannot pick up a result
			// from an earlier run.
			if (chainToStart.getPathToInputFile().FileExists())
			{
				System.IO.File.Delete(chainToStart.getPathToInputFile().Path);
			}
			if (chainToStart.getPathToOutputFile().FileExists())
			{
				System.IO.File.Delete(chainToStart.getPathToOutputFile().Path);
			}
			Monitoring.add(Monitoring.ProjectEvent.SCANARIO_EXTERNAL_PROCESSING3D, chainToStart.getName());
			chainToStart.serializeToXml().Save(chainToStart.getPathToInputFile().Path);
			// The chain is registered before the process starts, so a failing Start leaves the
			// chain counted as active.
			myContainerOfActiveProcessingChains.add(chainToStart);
			System.Diagnostics.Process proc = new System.Diagnostics.Process();
			proc.StartInfo = new System.Diagnostics.ProcessStartInfo(myFilePathToProcessing3dApp.Path);
			uint ppid = GetCurrentProcessId();
			// The input path is quoted to survive spaces, and the parent process id is passed to
			// the helper.
			proc.StartInfo.Arguments = String.Format("\"{0}\" PPID:{1}", chainToStart.getPathToInputFile().Path, ppid.ToString());
			if (SystemSettings.Instance.ScannerMode.ToUpperInvariant().Contains("SO_PROC_SHOW_STARTUP_MESSAGEBOX"))
			{
				proc.StartInfo.Arguments += " LAUNCH_DEBUGGER_AT_START";
			}
			// getCorrespondingProcess later finds this process by searching its arguments for the
			// input path.
			myProcessContainer.Add(proc);
			proc.Start();
		}
		public bool isChainAlive(ProcessingChain chainToCheck)
		{
			if (chainToCheck == null)
			{
				return false;
			}

			for (int i = 0; i < myContainerOfActiveProcessingChains.Count; i++)
			{
				ProcessingChain chain = myContainerOfActiveProcessingChains.getAt(i);
				if (String.Equals(chainToCheck.getName(), chain.getName()))
				{
					return true;
				}
			}
			return false;
		}
		public bool isChainProcessing(ProcessingChain chainToCheck)
		{
			if (chainToCheck == null)
			{
				return false;
			}

			for (int i = 0; i < myContainerOfActiveProcessingChains.Count; i++)
			{
				ProcessingChain chain = myContainerOfActiveProcessingChains.getAt(i);
				// This tests the state of the argument, not of the stored chain whose name
				// matched.
				if (String.Equals(chainToCheck.getName(), chain.getName()) && chainToCheck.getProgressEvent().ChainState == ProcessingState.Working)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Does nothing for null or inactive chains; when the kill throws anything but
		/// InvalidOperationException, the chain stays registered.
		/// </summary>
		public void abortProcessingChain(ProcessingChain chainToAbort)
		{
			if (chainToAbort == null)
			{
				return;
			}
			if (myContainerOfActiveProcessingChains.get(chainToAbort) == null)
			{
				return;
			}
			System.Diagnostics.Process proc = getCorrespondingProcess(chainToAbort);
			// A process whose state cannot be queried counts as alive here, but the check below
			// then treats it as gone.
			bool processIsAlive = isProcessAlive(proc);
			try
			{
				if (proc == null || proc.HasExited == true)
				{
					processIsAlive = false;
				}
			}
			catch (InvalidOperationException) // process not present
			{
				processIsAlive = false;
			}
			if (processIsAlive == true)
			{
				try
				{
					proc.Kill();
					processIsAlive = false;
				}
				catch (InvalidOperationException) // process not present
				{
					processIsAlive = false;
				}
				catch (Exception) // process failed to abort
				{
					processIsAlive = true;
				}
			}
			if (processIsAlive == false)
			{
				// Observers get the chain's own progress event, marked Canceled with a message,
				// before it is unregistered.
				chainToAbort.getProgressEvent().ChainState = ProcessingState.Canceled;
				if (null != myChainFinishedEventHandler)
				{
					ProcessingProgressEvent prog = chainToAbort.getProgressEvent();
					prog.ExceptionMessage = "The corresponding process was canceled";
					prog.ChainState = ProcessingState.Canceled;
					myChainFinishedEventHandler(this, prog);
				}
				myContainerOfActiveProcessingChains.remove(chainToAbort);
				removeProcessFromContainer(proc);
			}
		}
		public void abortAllChains()
		{
			if (myContainerOfActiveProcessingChains != null)
			{
				// Each successful abort removes the chain at the current index; a chain that fails
				// to be killed stays registered and is skipped.
				int index = 0;
				while (myContainerOfActiveProcessingChains.Count > index)
				{
					int countBefore = myContainerOfActiveProcessingChains.Count;
					abortProcessingChain(myContainerOfActiveProcessingChains.getAt(index));
					if (myContainerOfActiveProcessingChains.Count == countBefore)
					{
						index++;
					}
				}
			}
		}
		public int countActiveChains()
		{
			return myContainerOfActiveProcessingChains.Count;
		}
		public void setNumberOfSimultaneousChains(int numOfChains)
		{
			myNumberOfSimultaneousChains = numOfChains;
		}
		public int getNumberOfSimultaneousChains()
		{
			return myNumberOfSimultaneousChains;
		}
		/// <summary>
		/// Integer average of the active chains' progress, e.g. 30, 45 and 50 give 125 / 3 = 41; 0
		/// when none are active.
		/// </summary>
		public int getOverallProgress()
		{
			int overallProgress = 0;
			int count = 0;
			for (int i = 0; i < myContainerOfActiveProcessingChains.Count; i++)
			{
				ProcessingChain chain = myContainerOfActiveProcessingChains.getAt(i);
				overallProgress += chain.getProgressEvent().ChainProgress;
				count++;
			}
			if (count == 0)
			{
				return 0;
			}
			else
			{
				return overallProgress / count;
			}
		}
		/// <summary>
		/// Takes the 3D data out of every chain, waits until each live helper's output file shows
		/// no 3D data left or the chain is no longer active, then puts the data back in its old
		/// order.
		/// </summary>
		public void reload3DDataFiles(ProcessingChain[] chains)
		{
			List<SO_3DData[]> list3DData = new List<SO_3DData[]>();
			for (int i = 0; i < chains.Length; i++)
			{
				ProcessingChain chain = chains[i];
				System.Diagnostics.Debug.Assert(isChainAlive(chain));
				int numData = chain.count3DData();
				SO_3DData[] tempList = new SO_3DData[numData];
				for (int j = 0; j < numData; j++)
				{
					// Always reads index 0 because RemoveFirst shifts the rest forward.
					tempList[j] = chain.get3DData(0);
					chain.RemoveFirst();
				}
				list3DData.Add(tempList);
			}
			for (int i = 0; i < chains.Length; i++)
			{
				ProcessingChain chain = chains[i];
				if (isChainAlive(chain) == false)
				{
					continue;
				}
				while (true)
				{
					// Polls every 300 ms with no timeout.
					System.Threading.Thread.Sleep(300);
					ProcessingChain check = ProcessingChain.fromXmlFile(chain.getPathToOutputFile());
					Debug.Assert(check != null);
					if (check.count3DData() == 0 || (isChainAlive(chain) == false))
					{
						break;
					}
				}
			}
			for (int i = 0; i < chains.Length; i++)
			{
				SO_3DData[] tempList = list3DData[i];
				for (int j = 0; j < tempList.Length; j++)
				{
					chains[i].add3DData(tempList[j]);
				}
			}
		}
		private System.Diagnostics.Process getCorrespondingProcess(ProcessingChain chain)
		{
			for (int i = 0; i < myProcessContainer.Count; i++)
			{
				System.Diagnostics.Process theProc = (System.Diagnostics.Process)myProcessContainer[i];
				// Matched by substring, so one input path that contains another can match the
				// wrong process.
				if (theProc.StartInfo.Arguments.Contains(chain.getPathToInputFile().Path))
					return theProc;
			}
			return null;
		}
		private void removeProcessFromContainer(System.Diagnostics.Process process)
		{
			// Compares references, and only processes started here are held.
			for (int i = 0; i < myProcessContainer.Count; i++)
			{
				if (myProcessContainer[i] == process)
				{
					myProcessContainer.RemoveAt(i);
				}
			}
		}
		private bool isProcessAlive(System.Diagnostics.Process process)
		{
			bool isAlive = false;
			if (process != null)
			{
				try
				{
					isAlive = process.HasExited == false;
				}
				catch (InvalidOperationException) // process not present
				{
					isAlive = true;
				}
			}
			return isAlive;
		}
	}
}
