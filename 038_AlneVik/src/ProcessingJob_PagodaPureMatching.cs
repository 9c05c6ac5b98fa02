/*
 * Describes a Pagoda matching step with two settings, a search radius factor and a flag for
 * writing the Trafo back to the PCM file, plus two result values: the number of corresponding
 * points and their average distance. Only the settings go through the constructor. The results
 * start at zero and are changed through the internal setters, or restored by
 * deserializeFromXmlNode after construction. serializeToXml writes all four values as child
 * elements of a JobPureMatching root, and deserializeFromXmlNode reads them back by name.
 */
using SO_Text;
using System;
using System.Linq;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaPureMatching : ProcessingJob
    {
        float mySearchRadiusFactor;
        /// <summary>
        /// Written to XML as the literal text TRUE or FALSE in the WriteTrafoBackToPCMFile element.
        /// </summary>
        bool mySaveTrafoBackToPCM;

        /// <summary>
        /// These are result fields rather than settings: they are not constructor parameters, so a
        /// new job holds 0 and 0 until they are set.
        /// </summary>
        int myNumberOfCorrespondingPoints = 0;
        float myAverageDistanceBetweenCorrespondingPoints = 0;

        public ProcessingJob_PagodaPureMatching(float searchRadiusFactor, bool saveTrafoBackToPCM) : base()
        {
            mySearchRadiusFactor = searchRadiusFactor;
            mySaveTrafoBackToPCM = saveTrafoBackToPCM;
        }

        internal static new string getJobXmlName()
        {
            return "JobPureMatching";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();

            // Root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobPureMatching");
            // Child node for this 
            XmlNode searchRadiusFactorNode = doc.CreateElement("SearchRadiusFactor");
            searchRadiusFactorNode.InnerText = Convert.ToString(mySearchRadiusFactor, NumericalSerializer.Culture);
            XmlNode numCorrespondingPointsNode = doc.CreateElement("NumberOfCorrespondingPoints");
            numCorrespondingPointsNode.InnerText = Convert.ToString(myNumberOfCorrespondingPoints, NumericalSerializer.Culture);
            XmlNode avgCorrespondingPointsDistanceNode = doc.CreateElement("AverageDistanceBetweenCorrespondingPoints");
            avgCorrespondingPointsDistanceNode.InnerText = Convert.ToString(myAverageDistanceBetweenCorrespondingPoints, NumericalSerializer.Culture);
            XmlNode writeBackNode = doc.CreateElement("WriteTrafoBackToPCMFile");
            // Uppercase text is written, but reading compares case-insensitively, so true, True
            // and TRUE all restore as true.
            writeBackNode.InnerText = mySaveTrafoBackToPCM ? "TRUE" : "FALSE";

            // Build doc from inside out
            rootNode.AppendChild(searchRadiusFactorNode);
            rootNode.AppendChild(writeBackNode);
            rootNode.AppendChild(numCorrespondingPointsNode);
            rootNode.AppendChild(avgCorrespondingPointsDistanceNode);
            doc.AppendChild(rootNode);

            return doc;
        }

        internal static new ProcessingJob_PagodaPureMatching deserializeFromXmlNode(XmlNode node)
        {
            // Loop through nodes: Should find number of correspondences and avg distance
            float searchRadiusFactor = 0;
            int numCorrespondingPoints = 0;
            float avgCorrespondingPointsDistance = 0;
            // Any element text other than TRUE in some casing, such as 1 or yes, leaves the flag
            // false, as does a missing element.
            bool saveBack = false;

            // Every child is tested against all four names. A repeated element keeps its last
            // value, and a number that does not parse makes Convert throw.
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "SearchRadiusFactor"))
                    searchRadiusFactor = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "NumberOfCorrespondingPoints"))
                    numCorrespondingPoints = Convert.ToInt32(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "AverageDistanceBetweenCorrespondingPoints"))
                    avgCorrespondingPointsDistance = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "WriteTrafoBackToPCMFile"))
                    saveBack = currentNode.InnerText.ToUpperInvariant().Equals("TRUE");
            }

            ProcessingJob_PagodaPureMatching matchingJob = new ProcessingJob_PagodaPureMatching(searchRadiusFactor, saveBack);
            // The result values are assigned directly to the private fields after construction,
            // with the same effect the internal setters would have.
            matchingJob.myNumberOfCorrespondingPoints = numCorrespondingPoints;
            matchingJob.myAverageDistanceBetweenCorrespondingPoints = avgCorrespondingPointsDistance;
            return matchingJob;
        }

        public override string getName()
        {
            return "Matching...";
        }

        internal override bool isPagodaPureMatching()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getSearchRadiusFactor()
        {
            return mySearchRadiusFactor;
        }

        public bool isTrafoToBeWrittenToPCMFile()
        {
            return mySaveTrafoBackToPCM;
        }

        public int getNumberOfCorrespondingPoints()
        {
            return myNumberOfCorrespondingPoints;
        }

        public float getAverageDistanceBetweenCorrespondingPoints()
        {
            return myAverageDistanceBetweenCorrespondingPoints;
        }

        internal void setNumberOfCorrespondingPoints(int num)
        {
            myNumberOfCorrespondingPoints = num;
        }

        internal void setAverageDistanceBetweenCorrespondingPoints(float f)
        {
            myAverageDistanceBetweenCorrespondingPoints = f;
        }
    }
}
