/*
 * Holds six meshing settings, writes them as child elements of a JobPureMeshing element, and reads
 * them back from such an element. PagodaProcessor.setJob copies these settings into its
 * parameters. Numbers are written and parsed with NumericalSerializer.Culture, and booleans are
 * written as the words True and False.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaPureMeshing : ProcessingJob
    {
        /// <summary>
        /// The MarshalAs attributes matter only when this type is reached through interop, where
        /// each bool crosses as a one-byte value; managed callers see ordinary bools.
        /// </summary>
        public ProcessingJob_PagodaPureMeshing(float mergeRadiusFactor,
            float meshSearchRadFactor,
            [MarshalAs(UnmanagedType.U1)] bool bRelativeMode,
            int splitLimit,
            int smoothingFactor,
            [MarshalAs(UnmanagedType.U1)] bool includePoinClouds)
        {
            myMergeRadiusFactor = mergeRadiusFactor;
            myMeshSearchRadFac = meshSearchRadFactor;
            myUseRelativeMode = bRelativeMode;
            mySplitLimit = splitLimit;
            mySmoothingFactor = smoothingFactor;
            myIncludePointClouds = includePoinClouds;
        }

        /// <summary>
        /// Must equal the name fromXml checks for, or a serialized meshing job cannot be read back.
        /// </summary>
        internal static String getJobXmlName() { return "JobPureMeshing"; }
        internal override XmlDocument serializeToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The new document's only root is the job element, with one child element per setting,
            // in the same order as the constructor arguments.
            XmlNode jobNode = xmlDoc.CreateElement(getJobXmlName());
            {
                XmlNode mergeRadiusFactorNode = xmlDoc.CreateElement("MergeRadiusFactor");
                mergeRadiusFactorNode.InnerText = Convert.ToString(myMergeRadiusFactor, SO_Text.NumericalSerializer.Culture);
                jobNode.AppendChild(mergeRadiusFactorNode);
            }

            {
                XmlNode meshSearchRadiusFactor = xmlDoc.CreateElement("MeshSearchRadiusFactor");
                meshSearchRadiusFactor.InnerText = Convert.ToString(myMeshSearchRadFac, SO_Text.NumericalSerializer.Culture);
                jobNode.AppendChild(meshSearchRadiusFactor);
            }

            {
                XmlNode relativeMode = xmlDoc.CreateElement("RelativeMode");
                // Booleans are written as True or False; the reader accepts any letter case.
                relativeMode.InnerText = myUseRelativeMode ? "True" : "False";
                jobNode.AppendChild(relativeMode);
            }

            {
                XmlNode splitLimit = xmlDoc.CreateElement("SplitLimit");
                splitLimit.InnerText = Convert.ToString(mySplitLimit, SO_Text.NumericalSerializer.Culture);
                jobNode.AppendChild(splitLimit);
            }

            {
                XmlNode smoothingFactor = xmlDoc.CreateElement("SmoothingFactor");
                smoothingFactor.InnerText = Convert.ToString(mySmoothingFactor, SO_Text.NumericalSerializer.Culture);
                jobNode.AppendChild(smoothingFactor);
            }

            {
                XmlNode includePointClouds = xmlDoc.CreateElement("IncludePointClouds");
                includePointClouds.InnerText = myIncludePointClouds ? "True" : "False";
                jobNode.AppendChild(includePointClouds);
            }

            xmlDoc.AppendChild(jobNode);
            return xmlDoc;
        }
        internal static ProcessingJob_PagodaPureMeshing deserializeFromXmlNode(XmlNode node)
        {
            // Defaults used when a child element is missing: both factors 0, relative mode off,
            // split limit 1000, smoothing 1 and point clouds excluded.
            float mergeRadiusFactor = 0;
            float meshSearchRadFactor = 0;
            bool bRelativeMode = false;
            int splitLimit = 1000;
            int smoothingFactor = 1;
            bool includePointClouds = false;
            // Walks every child element. Unknown names are skipped, and a repeated name keeps its
            // last value. Number text that does not parse under NumericalSerializer.Culture makes
            // Convert throw, which aborts the whole read.
            for (Int32 i = 0; i < node.ChildNodes.Count; ++i)
            {
                var currNode = node.ChildNodes.Item(i);
                if (String.Equals(currNode.Name, "MergeRadiusFactor")) mergeRadiusFactor = Convert.ToSingle(currNode.InnerText, SO_Text.NumericalSerializer.Culture);
                if (String.Equals(currNode.Name, "MeshSearchRadiusFactor")) meshSearchRadFactor = Convert.ToSingle(currNode.InnerText, SO_Text.NumericalSerializer.Culture);
                // Any text other than TRUE in some letter case, such as yes or 1, reads as false.
                if (String.Equals(currNode.Name, "RelativeMode")) bRelativeMode = currNode.InnerText.ToUpperInvariant().Equals("TRUE") ? true : false;
                if (String.Equals(currNode.Name, "SplitLimit")) splitLimit = Convert.ToInt32(currNode.InnerText, SO_Text.NumericalSerializer.Culture);
                if (String.Equals(currNode.Name, "SmoothingFactor")) smoothingFactor = Convert.ToInt32(currNode.InnerText, SO_Text.NumericalSerializer.Culture);
                if (currNode.Name.Equals("IncludePointClouds"))
                {
                    if (currNode.InnerText.ToUpperInvariant().Equals("TRUE")) includePointClouds = true;
                    else includePointClouds = false;
                }
            }
            return new ProcessingJob_PagodaPureMeshing(mergeRadiusFactor,
                meshSearchRadFactor,
                bRelativeMode,
                splitLimit,
                smoothingFactor,
                includePointClouds);
        }
        public override string getName()
        {
            return "Meshing...";
        }

        /// <summary>
        /// Marks this job as pure meshing, which selects its branch in PagodaProcessor.setJob, and
        /// also as a Pagoda job.
        /// </summary>
        internal override bool isPagodaPureMeshing() { return true; }
        public override bool isPagodaJob() { return true; }

        public float getMergeRadiusFactor() { return myMergeRadiusFactor; }
        public float getMeshSearchRadiusFactor() { return myMeshSearchRadFac; }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isRelativeMode() { return myUseRelativeMode; }
        public int getSplitLimit() { return mySplitLimit; }
        public int getSmoothingFactor() { return mySmoothingFactor; }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool getIncludePointClouds()
        {
            return myIncludePointClouds;
        }
        float myMergeRadiusFactor;
        float myMeshSearchRadFac;
        bool myUseRelativeMode;
        int mySplitLimit;
        int mySmoothingFactor;
        bool myIncludePointClouds;
    }
}
