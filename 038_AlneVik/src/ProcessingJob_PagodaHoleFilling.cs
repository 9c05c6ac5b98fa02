/*
 * Holds the limits for a Pagoda hole filling step, a maximum area and a maximum count of hole
 * border points, and converts them to and from an XML fragment with a JobHoleFilling root.
 * serializeToXml writes both values with NumericalSerializer.Culture. deserializeFromXmlNode reads
 * them back by element name with the same culture, then builds a new job through the constructor.
 * The getters return exactly what the constructor received.
 */
using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaHoleFilling : ProcessingJob
    {
        float myMaximumAreaSizeToBeFilled;
        int myMaxHoleBorderPoints;

        /// <summary>
        /// No range check is made on either argument, so a border point count of -1 is stored as
        /// given.
        /// </summary>
        public ProcessingJob_PagodaHoleFilling(float fMaxArea, int maxHoleBorderPoints) : base()
        {
            myMaximumAreaSizeToBeFilled = fMaxArea;
            myMaxHoleBorderPoints = maxHoleBorderPoints;
        }

        /// <summary>
        /// Static and marked new, so it hides the base class method; the string returned here
        /// matches the root element name that serializeToXml writes out literally, and the two must
        /// be changed together.
        /// </summary>
        internal static new string getJobXmlName()
        {
            return "JobHoleFilling";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            // Root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobHoleFilling");

            // Prepare child nodes and convert number values
            XmlNode maxHoleSizeNode = doc.CreateElement("MaxAreaToBeFilled");
            XmlNode maxBorderNode = doc.CreateElement("MaxHoleBorderPoints");
            maxHoleSizeNode.InnerText = Convert.ToString(myMaximumAreaSizeToBeFilled, NumericalSerializer.Culture);
            maxBorderNode.InnerText = Convert.ToString(myMaxHoleBorderPoints, NumericalSerializer.Culture);

            // Attach child nodes to root
            rootNode.AppendChild(maxHoleSizeNode);
            rootNode.AppendChild(maxBorderNode);

            // Build up document
            doc.AppendChild(rootNode); // Again, root object is nested in base pipeline document!

            return doc;
        }

        internal static new ProcessingJob_PagodaHoleFilling deserializeFromXmlNode(XmlNode node)
        {
            // Loop through nodes: Should find max area size and max hole border points
            float maximumAreaSize = 0;
            int maxHoleBorderPoints = -1; //default value indicates no given max number of hole border points

            // Each child can match only one name, so the else-if gives the same result as two
            // separate ifs. An element that appears twice overwrites the first value.
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "MaxAreaToBeFilled"))
                    maximumAreaSize = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
                else if (String.Equals(currentNode.Name, "MaxHoleBorderPoints"))
                    maxHoleBorderPoints = Convert.ToInt32(currentNode.InnerText, NumericalSerializer.Culture);
            }

            // A fragment without MaxAreaToBeFilled yields an area limit of 0, while a missing
            // MaxHoleBorderPoints yields -1, so a fragment holding only the area still loads.
            ProcessingJob_PagodaHoleFilling matchingJob = new ProcessingJob_PagodaHoleFilling(maximumAreaSize, maxHoleBorderPoints);

            return matchingJob;
        }

        internal override bool isPagodaHoleFilling()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getMaximumAreaSizeToBeFilled()
        {
            return myMaximumAreaSizeToBeFilled;
        }

        public int getMaxHoleBorderPoints()
        {
            return myMaxHoleBorderPoints;
        }

        public override string getName()
        {
            return "Hole filling...";
        }
    } /* End of class ProcessingJob_PagodaHoleFilling */
}
