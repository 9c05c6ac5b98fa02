/*
 * Records a Pagoda articulating step that takes no settings but carries two result values: a count
 * of corresponding points and their average distance. Both values start at zero and can be changed
 * through the internal setters. serializeToXml writes them under a JobArticulating root.
 * deserializeFromXmlNode creates a job with the parameterless constructor and then writes the
 * parsed values straight into its fields.
 */
using SO_Text;
using System;
using System.Linq;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaArticulating : ProcessingJob
    {
        /// <summary>
        /// Stays 0 until setNumberOfCorrespondingPoints or deserialization assigns it, so a freshly
        /// constructed job serializes this element as 0.
        /// </summary>
        int myNumberOfCorrespondingPoints = 0;
        float myAverageDistanceBetweenCorrespondingPoints = 0;

        public ProcessingJob_PagodaArticulating() : base()
        {
        }

        internal static new string getJobXmlName()
        {
            return "JobArticulating";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();

            // Root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobArticulating");
            // Child node for this 
            XmlNode numCorrespondingPointsNode = doc.CreateElement("NumberOfCorrespondingPoints");
            // The int and the float are formatted with NumericalSerializer.Culture so that they
            // match the culture deserializeFromXmlNode parses with.
            numCorrespondingPointsNode.InnerText = Convert.ToString(myNumberOfCorrespondingPoints, NumericalSerializer.Culture);
            XmlNode avgCorrespondingPointsDistanceNode = doc.CreateElement("AverageDistanceBetweenCorrespondingPoints");
            avgCorrespondingPointsDistanceNode.InnerText = Convert.ToString(myAverageDistanceBetweenCorrespondingPoints, NumericalSerializer.Culture);

            // Build doc from inside out
            rootNode.AppendChild(numCorrespondingPointsNode);
            rootNode.AppendChild(avgCorrespondingPointsDistanceNode);
            doc.AppendChild(rootNode);

            return doc;
        }

        internal static new ProcessingJob_PagodaArticulating deserializeFromXmlNode(XmlNode node)
        {
            // Loop through nodes: Should find number of correspondences and avg distance
            int numCorrespondingPoints = 0;
            float avgCorrespondingPointsDistance = 0;

            // Elements are matched by name in any order. A missing one leaves 0, a repeated one
            // keeps the last value, and text that does not parse as the expected int or float
            // makes Convert throw.
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "NumberOfCorrespondingPoints"))
                    numCorrespondingPoints = Convert.ToInt32(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "AverageDistanceBetweenCorrespondingPoints"))
                    avgCorrespondingPointsDistance = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
            }

            ProcessingJob_PagodaArticulating articulatingJob = new ProcessingJob_PagodaArticulating();
            // The fields are private but can be assigned here because this static method belongs
            // to the same class. The constructor takes no arguments for them.
            articulatingJob.myNumberOfCorrespondingPoints = numCorrespondingPoints;
            articulatingJob.myAverageDistanceBetweenCorrespondingPoints = avgCorrespondingPointsDistance;
            return articulatingJob;
        }

        public override string getName()
        {
            return "Articulating...";
        }

        internal override bool isPagodaArticulating()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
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
