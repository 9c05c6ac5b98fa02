/*
 * Turns a ProcessingJob into a call on one processor method by testing the job's kind, then
 * follows the job through the processor's reported state until it finishes, fails or the volatile
 * abort flag is set. Every progress value goes through updateChainProgress, which notifies
 * myProgressEventHandler and, with file reporting on, saves the chain again, but only when the
 * chain says its progress changed. An error or any other unfinished end state also sets the abort
 * flag, so later executeJob calls return at once. reset clears that flag, both processors and the
 * current chain.
 */
using System.Threading;
using System.Xml;
using System;
using DalroTec;
using SO.Logging;
using SO_Reflection;
using BelvoVex;
using SO_Text;
using RaltaTor;
using Tools;

namespace AlneVik
{
    /// <summary>
    /// Runs one processing chain job by job, each on its own named thread, while the calling thread
    /// polls the worker and forwards progress. One PagodaProcessor and one SelnoTiaProcessor are
    /// reused for every job, so only one job may run at a time.
    /// </summary>
    public partial class ProcessingChainExecuter
    {
        #region public Members

        public ProcessingChainExecuter()
        {
            myLogProgressToFile = false; //useful in the case of debugging this class to change to true
            // Both processors must exist before reset runs, because reset calls clear on them.
            myPagodaProcessor = new PagodaProcessor();
            mySelnoTiaProcessor = new SelnoTiaProcessor();
            // Sleep period for every polling loop in executeJob.
            myJobExecutionTickIntervalInMilliSeconds = 200;
            mySuccessiveImportingTickIntervalInMilliSeconds = 400;

            bBusy = false;

            reset();
        }

        /// <summary>
        /// Takes effect from the next updateChainProgress call. From then on, each reported change
        /// rewrites the chain's output file.
        /// </summary>
        public void reportProgressViaFile(bool useFileBasedProgressReporting)
        {
            this.myLogProgressToFile = useFileBasedProgressReporting;
        }

        /// <summary> 
        /// Makes performing "outside" the ProcessingChainExecuter aborting the current processing chain.
        /// Method could be executed within the same chain while the current chain is busy.
        /// </summary>
        public void abort()
        {
            // The flag is volatile, so the polling loop in executeJob sees it within one tick even
            // when abort is called from another thread. The running job's processor is then told
            // to abort.
            bAbortCurrentComputaion = true;
        }
        #endregion


        #region private Member

        private PagodaProcessor myPagodaProcessor;
        private SelnoTiaProcessor mySelnoTiaProcessor;

        private bool myLogProgressToFile;

        /// <summary>
        /// Also set by executeJob after a job error or an unfinished end state. While it is true,
        /// executeJob does nothing.
        /// </summary>
        private volatile bool bAbortCurrentComputaion;
        private bool bBusy;
        private ProcessingChain myCurrentChain;
        private InputDataLocation myInputDataLocation;
        /// <summary>
        /// One progress update per poll, so with 200 ms a listener hears from a running job at most
        /// about five times a second.
        /// </summary>
        private int myJobExecutionTickIntervalInMilliSeconds;
        private int mySuccessiveImportingTickIntervalInMilliSeconds;

        /// <summary>
        /// Invoked on the thread running executeJob with the chain's progress event. A handler that
        /// keeps the event past the call can take a copy with ProcessingProgressEvent's copy
        /// constructor.
        /// </summary>
        public EventHandler myProgressEventHandler;        
        public EventHandler myChainFinishedEventHandler;


        /// <summary>
        /// After this call there is no current chain. updateChainProgress and
        /// writeChainDescriptionFile need one, so a chain must be set before the next job runs.
        /// </summary>
        void reset()
        {
            myInputDataLocation = InputDataLocation.Uninitialized;
            bAbortCurrentComputaion = false;

            myPagodaProcessor.clear();
            mySelnoTiaProcessor.clear();

            myCurrentChain = null;
        }

        /// <summary>
        /// The chain merges the job's percentage into its own progress and returns whether anything
        /// changed. Repeated equal values therefore cause no events and no file writes. A null job
        /// is passed while aborting to move the progress without a job. myCurrentChain must not be
        /// null here.
        /// </summary>
        private void updateChainProgress(ProcessingJob currentJob, int currentJobProgress)
        {            
            if (myCurrentChain.updateProgress(currentJob, currentJobProgress))
            {
                if (myProgressEventHandler != null)
                    myProgressEventHandler(this, myCurrentChain.getProgressEvent());

                if (myLogProgressToFile)
                    writeChainDescriptionFile();
            }
        }
        
        /// <summary>
        /// Blocks the calling thread until the job's thread ends, or until abort is seen and the
        /// processor has left Working.
        /// </summary>
        private void executeJob(ProcessingJob jobToExecute)
        {
            if (!bAbortCurrentComputaion)
            { 
                if (myLogProgressToFile)
                {
                    // With file reporting on, the chain's input file is parsed as XML and
                    // discarded, so a missing or malformed file throws here before any thread
                    // starts.
                    new XmlDocument().Load(myCurrentChain.getPathToInputFile().Path);
                }

                GenericProcessor newProcessor;
                string newThreadName;
                ThreadStart newThreadStart;

                ProcessorInfo myProcessorInformation = null;

                // The first kind test that matches wins. Each Pagoda branch hands the whole job to
                // the shared processor before its thread starts.
                if (jobToExecute.isPagodaPureMatching())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doFineMatching);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOFineMatchingThread";
                }

                else if (jobToExecute.isPagodaPureMeshing())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doMeshing);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOMeshingThread";
                }
                else if (jobToExecute.isPagodaHoleFilling())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doHoleFilling);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOHoleFillingThread";
                }
                else if (jobToExecute.isPagodaThinning())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doThinning);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOThinningThread";
                }
                else if (jobToExecute.isExport())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doExport);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOExportThread";
                }

                else if (jobToExecute.isSelnoTiaScaling())
                {
                    // The SelnoTia jobs do not get the job object; their parameter is copied into
                    // the processor before the thread starts, so the worker reads it at run time.
                    newThreadStart = new ThreadStart(mySelnoTiaProcessor.doScaling);

                    mySelnoTiaProcessor.setScalingFactor(((ProcessingJob_SelnoTiaScaling)jobToExecute).getScalingFactor()); //copy the job parameter

                    newProcessor = mySelnoTiaProcessor;
                    newThreadName = "SOScalingThread";
                }

                else if (jobToExecute.isSelnoTiaTransforming())
                {
                    newThreadStart = new ThreadStart(mySelnoTiaProcessor.doTransforming);

                    mySelnoTiaProcessor.setTransformation(((ProcessingJob_SelnoTiaTransforming)jobToExecute).getTransformation());

                    newProcessor = mySelnoTiaProcessor;
                    newThreadName = "SOTransformingThread";
                }

                else if (jobToExecute.isPagodaArticulating())
                {
                    myPagodaProcessor.setJob(jobToExecute); //job parameter for later use by the run method

                    newThreadStart = new ThreadStart(myPagodaProcessor.doArticulating);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOArticulatingThread";
                }
                else if (jobToExecute.isPagodaArtefactFiltering())
                {
                    myPagodaProcessor.setJob(jobToExecute);

                    newThreadStart = new ThreadStart(myPagodaProcessor.doArtefactFiltering);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOSelnoTiaArtefactFilteringThread";
                }
                else if (jobToExecute.isPagodaStrongArtefactFiltering())
                {
                    myPagodaProcessor.setJob(jobToExecute);

                    newThreadStart = new ThreadStart(myPagodaProcessor.doStrongArtefactFiltering);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOStrongArtefactFilteringThread";
                }
                else if (jobToExecute.isPagodaRemoveJawCollision())
                {
                    myPagodaProcessor.setJob(jobToExecute);

                    newThreadStart = new ThreadStart(myPagodaProcessor.doRemoveJawCollision);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SORemoveJawCollisionThread";
                }
                else if (jobToExecute.isPagodaSubtraction())
                {
                    myPagodaProcessor.setJob(jobToExecute);

                    newThreadStart = new ThreadStart(myPagodaProcessor.doSubtraction);
                    newProcessor = myPagodaProcessor;
                    newThreadName = "SOSubtractionThread";
                }
                else
                    throw new Exception(string.Format("Cannot execute the ProcessingJob {0} because the behavoir is not defined", jobToExecute.getName()));


                // Reports 0 % before the thread starts, so listeners see the job begin even if it
                // ends within one tick.
                updateChainProgress(jobToExecute, 0);
                Thread jobThread = Threading.CreateNamedThread(newThreadName, newThreadStart);
                jobThread.Start();


                //wait until the thread is running (a job that has already ended counts as started)
                if (!jobThread.IsAlive)
                {
                    // Sleeps at least one tick and repeats while the thread is still Unstarted. A
                    // thread that has already run to its end is no longer Unstarted, so the loop
                    // stops.
                    do
                    {
                        Thread.Sleep(myJobExecutionTickIntervalInMilliSeconds);
                    }
                    while ((jobThread.ThreadState & ThreadState.Unstarted) != 0);
                }

                // Read once here, so the state checks below have a value even when the thread
                // ended before the polling loop began.
                myProcessorInformation = newProcessor.getInformation();
                if (jobThread.IsAlive)
                {
                    // The liveness check follows the sleep, so both the end of the job and an
                    // abort are noticed up to one tick late.
                    while (!bAbortCurrentComputaion)
                    {
                        myProcessorInformation = newProcessor.getInformation();

                        if (myProcessorInformation.myState == ProcessingState.Working)
                        {
                            // The worker thread writes myProgress while it runs, so it is read
                            // with Volatile.Read. For example, a value of 40 becomes this job's
                            // progress in the chain.
                            updateChainProgress(jobToExecute, Volatile.Read(ref myProcessorInformation.myProgress));
                        }

                        Thread.Sleep(myJobExecutionTickIntervalInMilliSeconds);

                        if (!jobThread.IsAlive)
                        {
                            break;
                        }
                    }
                }

                // Abort takes priority over the processor's last state. The processor is asked to
                // stop, and the caller waits while it still reports Working.
                if (bAbortCurrentComputaion)
                {
                    newProcessor.abort();

                    // This is not the processor's progress. It rises by one per tick and stops at
                    // 100, so after three ticks listeners receive 3 with a Canceled chain state.
                    int procent = 0;

                    string myMessage = "Aborting...";
                    myCurrentChain.getProgressEvent().Message = myMessage;

                    // If the processor already left Working, the loop is skipped and the chain
                    // state is not set to Canceled.
                    if (newProcessor.getInformation().myState == ProcessingState.Working)
                    {
                        do
                        {
                            Thread.Sleep(myJobExecutionTickIntervalInMilliSeconds);
                            
                            if (procent < 100)
                                ++procent;

                            myCurrentChain.getProgressEvent().ChainState = ProcessingState.Canceled;
                            updateChainProgress(null, procent);
                        }
                        while (newProcessor.getInformation().myState == ProcessingState.Working);
                    }
                }
                else if (myProcessorInformation.myState == ProcessingState.Finished)
                {
                    // Forced to 100 % because the last poll may have seen a lower value.
                    updateChainProgress(jobToExecute, 100);
                }
                else if (myProcessorInformation.myState == ProcessingState.Error)
                {
                    bAbortCurrentComputaion = true; //if an error occured then the processing thread must stop.

                    // Only the progress event's fields are set here. No handler is invoked, and
                    // the worker's exception message and stack trace stay on the event.
                    myCurrentChain.getProgressEvent().ChainState = ProcessingState.Error;
                    myCurrentChain.getProgressEvent().ExceptionMessage = String.Format("Exception: {0} - Trace: {1}", 
                        Volatile.Read(ref myProcessorInformation.myException).Message, Volatile.Read(ref myProcessorInformation.myException).StackTrace);
                }                
                else
                {
                    // Any end state other than Finished or Error, Canceled for example, also stops
                    // the rest of the chain.
                    bAbortCurrentComputaion = true;
                }

                myProcessorInformation = newProcessor.getInformation(); //just copy current info
                GC.KeepAlive(this);
            }
        }

        private void writeChainDescriptionFile()
        {
            // Saves the whole chain to its output path. Throws when no chain is set.
            ProcessingChain chain = myCurrentChain;

            if (chain == null)
                throw new Exception("Cannot write a chain description file if no chain is defined");

            myCurrentChain.saveToXmlFile(chain.getPathToOutputFile());
            GC.KeepAlive(this);
        }
        #endregion
    }
}
