using System;
using BelvoVex;

namespace AlneVik
{
    /// <summary>
    /// State, progress and failure of the job a processor is running. The fields are read by the
    /// executer's thread while the worker thread writes them.
    /// </summary>
    public class ProcessorInfo
    {
        public volatile ProcessingState myState = ProcessingState.Initial;
        public int myProgress;
        public Exception myException;
    }

    /// <summary>
    /// Base of the processors that run the jobs of a chain on a worker thread.
    /// </summary>
    internal abstract class GenericProcessor
    {
        protected ProcessorInfo myInformation = new ProcessorInfo();
        protected SO_3DDataContainer myCurrent3DDataContainer = new SO_3DDataContainer();

        internal ProcessorInfo getInformation() { return myInformation; }

        internal virtual void abort() { }

        internal virtual void import3DData(SO_3DData so3DData) { myCurrent3DDataContainer.Add(so3DData); }
        internal virtual SO_3DData get3DData(int i) { return myCurrent3DDataContainer.getAt(i); }
        internal virtual int count3DData() { return myCurrent3DDataContainer.Count; }
        internal virtual void Remove(SO_3DData data) { myCurrent3DDataContainer.Remove(data); }
        internal abstract FilePath getLastProcessingResult();

        /// <summary>
        /// Drops the data and the state of the last job.
        /// </summary>
        internal virtual void clear()
        {
            myCurrent3DDataContainer = new SO_3DDataContainer();
            myInformation = new ProcessorInfo();
        }
    }
}
