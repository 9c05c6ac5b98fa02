/*
 * Base type for processing jobs. fromXml builds the concrete job from a job element by its exact
 * element name. Virtual is… flags, all false here, let callers such as PagodaProcessor.setJob pick
 * a branch before casting, and each subclass overrides only the flags that fit it. Every job also
 * carries a progress value that starts at -1.
 */
using BelvoVex;
using System;
using System.Xml;

namespace AlneVik
{
    public abstract class ProcessingJob
    {
        int myProgress;

        public abstract string getName();
        internal abstract XmlDocument serializeToXml();

        /// <summary>
        /// Compares the node name with each known job element name in turn, case-sensitively, and
        /// passes the whole node to the matching type's deserializer; a name that matches none of
        /// them, including one that differs only in letter case, throws.
        /// </summary>
        public static ProcessingJob fromXml(XmlNode jobNode)
        {
            String localFromXmlScanJobName = "JobPureMatching";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaPureMatching.deserializeFromXmlNode(jobNode);
            }
            localFromXmlScanJobName = "JobPureMeshing";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaPureMeshing.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobHoleFilling";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaHoleFilling.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobScaling";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_SelnoTiaScaling.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobTransforming";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_SelnoTiaTransforming.deserializeFromXmlNode(jobNode);
            }
            localFromXmlScanJobName = "JobExporting";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_Exporting.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobPagArtefactFiltering";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaArtefactFiltering.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobPagStrongArtefactFiltering";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaStrongArtefactFiltering.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobArticulating";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaArticulating.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobRemoveJawCollision";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_RemoveJawCollision.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobSubtraction";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaSubtraction.deserializeFromXmlNode(jobNode);
            }

            localFromXmlScanJobName = "JobThinning";
            if (String.Equals(jobNode.Name, localFromXmlScanJobName))
            {
                return ProcessingJob_PagodaThinning.deserializeFromXmlNode(jobNode);
            }

            throw new Exception(String.Format("The job type \"{0}\" is invalid", jobNode.Name));
        }

        public ProcessingJob()
        {
            // Progress starts at -1 until setProgress is called; setProgress stores any value
            // without a range check.
            myProgress = -1;
        }

        internal void setProgress(int progress)
        {
            myProgress = progress;
        }

        internal int getProgress()
        {
            return myProgress;
        }

        /// <summary>
        /// Kind flags used for dispatch in PagodaProcessor.setJob; a job that overrides none of
        /// them falls through every branch there and changes no parameters.
        /// </summary>
        internal virtual bool isPagodaPureMeshing() { return false; }
        internal virtual bool isPagodaPureMatching() { return false; }
        internal virtual bool isPagodaHoleFilling() { return false; }
        internal virtual bool isPagodaArticulating() { return false; }
        internal virtual bool isPagodaArtefactFiltering() { return false; }
        internal virtual bool isPagodaStrongArtefactFiltering() { return false; }
        internal virtual bool isPagodaThinning() { return false; }
        internal virtual bool isPagodaRemoveJawCollision() { return false; }
        internal virtual bool isPagodaSubtraction() { return false; }

        internal virtual bool isSelnoTiaScaling() { return false; }
        internal virtual bool isSelnoTiaTransforming() { return false; }
        internal virtual bool isSelnoTiaArtefactFiltering() { return false; }

        internal virtual bool isExport() { return false; }

        /// <summary>
        /// Broader grouping flags, public unlike the kind flags; the pure meshing job, for one,
        /// overrides isPagodaJob as well as its kind flag.
        /// </summary>
        public virtual bool isPagodaJob() { return false; }
        public virtual bool isSelnoTiaJob() { return false; }
        public virtual bool isOnlySTLJob() { return false; }
        public virtual bool isOnlyMSHJob() { return false; }
        public virtual bool isOnlyPCMJob() { return false; }
    }
}
