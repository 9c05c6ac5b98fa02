using System;
using System.Collections.Generic;
using System.Threading;

namespace AlneVik
{
    public partial class ProcessingChainExecuter
    {
        /// <summary>
        /// Runs a chain on this thread: imports its 3D data, then runs its jobs one by one. When
        /// progress goes to the chain file, the chain's input file is read again until the main
        /// program has started the jobs, and the data added meanwhile is imported too. Ends with
        /// the chain Finished, Canceled or Error and tells the listeners.
        /// </summary>
        public void executeProcessingChain(ProcessingChain chainToExecute)
        {
            if (bBusy)
                throw new Exception("Cannot execute the processing chain " + chainToExecute.getName() + " because another chain is running");
            bBusy = true;
            try
            {
                reset();
                myCurrentChain = chainToExecute;
                myInputDataLocation = myLogProgressToFile ? InputDataLocation.ChainDescriptionFile : InputDataLocation.Memory;
                ProcessingProgressEvent progress = myCurrentChain.getProgressEvent();
                progress.reset();
                progress.ChainState = ProcessingState.Importing;

                List<ProcessingJob> jobs = importAll();
                foreach (ProcessingJob job in jobs)
                    executeJob(job);

                if (!bAbortCurrentComputaion)
                {
                    progress.ChainState = ProcessingState.Finished;
                    progress.ChainProgress = 100;
                    progress.JobProgress = 100;
                    progress.Message = "Finished";
                }
                else if (progress.ChainState != ProcessingState.Error)
                {
                    progress.ChainState = ProcessingState.Canceled;
                }
                if (myLogProgressToFile)
                    writeChainDescriptionFile();
                if (myChainFinishedEventHandler != null)
                    myChainFinishedEventHandler(this, new ProcessingProgressEvent(progress));
            }
            finally
            {
                bBusy = false;
            }
        }

        /// <summary>
        /// Imports the chain's data and returns its jobs. Imported data leaves the chain, so the
        /// chain file shows what is still to come. A file that fails to import stops the chain
        /// with Error when it was added with abortOnError, else it is skipped.
        /// </summary>
        private List<ProcessingJob> importAll()
        {
            HashSet<string> imported = new HashSet<string>();
            ProcessingChain source = myCurrentChain;
            while (true)
            {
                List<SO_3DData> dataToImport = new List<SO_3DData>();
                for (int i = 0; i < source.count3DData(); i++)
                    if (!imported.Contains(source.get3DData(i).getFilePath().Path))
                        dataToImport.Add(source.get3DData(i));
                for (int i = 0; i < dataToImport.Count && !bAbortCurrentComputaion; i++)
                {
                    SO_3DData data = dataToImport[i];
                    imported.Add(data.getFilePath().Path);
                    myCurrentChain.getProgressEvent().Message = "Importing " + data.getFilePath().Path;
                    try
                    {
                        myPagodaProcessor.import3DData(data);
                    }
                    catch (Exception e)
                    {
                        if (data.getAbortOnError())
                        {
                            bAbortCurrentComputaion = true;
                            myCurrentChain.getProgressEvent().ChainState = ProcessingState.Error;
                            myCurrentChain.getProgressEvent().ExceptionMessage = String.Format("Exception: {0} - Trace: {1}", e.Message, e.StackTrace);
                        }
                    }
                    removeFromChain(data);
                    updateChainProgress(null, 100 * (i + 1) / dataToImport.Count);
                }
                if (bAbortCurrentComputaion || source.isJobsStarted() || myInputDataLocation != InputDataLocation.ChainDescriptionFile)
                    break;
                Thread.Sleep(mySuccessiveImportingTickIntervalInMilliSeconds);
                source = ProcessingChain.fromXmlFile(myCurrentChain.getPathToInputFile()) ?? source;
            }
            List<ProcessingJob> jobs = new List<ProcessingJob>();
            for (int i = 0; i < source.countJobs(); i++)
                jobs.Add(source.getJob(i));
            if (source != myCurrentChain)
            {
                myCurrentChain.clearJobs();
                foreach (ProcessingJob job in jobs)
                    myCurrentChain.addProcessingJob(job);
            }
            return jobs;
        }

        private void removeFromChain(SO_3DData data)
        {
            for (int i = 0; i < myCurrentChain.count3DData(); i++)
            {
                if (myCurrentChain.get3DData(i).getFilePath().Path == data.getFilePath().Path)
                {
                    myCurrentChain.remove3DData(i);
                    return;
                }
            }
        }
    }
}
