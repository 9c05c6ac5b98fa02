/*
 * Holds the inputs of a Pagoda subtraction step: two file paths, one for the minuend STL and one
 * for the subtrahend STL, and three numeric limits for distance tolerance, normal difference and
 * triangle count. serializeToXml writes the three numbers and then the two paths as child elements
 * of a JobSubtraction root. deserializeFromXmlNode reads them back by name and hands them to the
 * constructor. The getters return the stored values, including the FilePath objects themselves.
 */
using SO_Text;
using System;
using System.Xml;
using BelvoVex;

namespace AlneVik
{
    public class ProcessingJob_PagodaSubtraction : ProcessingJob
    {
        private float myDistanceTolerance;
        private float myMaxAllowdNormalDiff;
        private int myMinNumOfTriangles;

        private FilePath myPathToMinuendStl;
        private FilePath myPathToSubtrahendStl;

        /// <summary>
        /// Paths come first and numbers after, while the XML lists the numbers first.
        /// deserializeFromXmlNode bridges the two orders by name, so the argument order here is
        /// what every caller has to follow.
        /// </summary>
        public ProcessingJob_PagodaSubtraction(FilePath pathToMinuend, FilePath pathToSubtrahend, float fDistanceTolerance, float fMaxNormalDev, int iMinNumTriangles) : base()
        {
            myDistanceTolerance = fDistanceTolerance;
            myMaxAllowdNormalDiff = fMaxNormalDev;
            myMinNumOfTriangles = iMinNumTriangles;

            myPathToMinuendStl = pathToMinuend;
            myPathToSubtrahendStl = pathToSubtrahend;
        }

        internal static new string getJobXmlName()
        {
            return "JobSubtraction";
        }

        internal override XmlDocument serializeToXml()
        {
            //create doc
            XmlDocument doc = new XmlDocument();

			//root node (job itself)
			XmlNode rootNode = doc.CreateElement("JobSubtraction");

            XmlNode distanceNode = doc.CreateElement("DistanceTolerance");
            distanceNode.InnerText = Convert.ToString(myDistanceTolerance, NumericalSerializer.Culture);
            XmlNode maxAllowedNormalDiffNode = doc.CreateElement("MaxAllowedNormalDiff");
            maxAllowedNormalDiffNode.InnerText = Convert.ToString(myMaxAllowdNormalDiff, NumericalSerializer.Culture);
            XmlNode minNumOfTriangles = doc.CreateElement("MinNumOfTriangles");
            minNumOfTriangles.InnerText = Convert.ToString(myMinNumOfTriangles, NumericalSerializer.Culture);

            XmlNode pathToMinuendStlNode = doc.CreateElement("PathToMinuend");
            // Reads Path from each stored FilePath, so both paths have to be set before this
            // method is called.
            pathToMinuendStlNode.InnerText = myPathToMinuendStl.Path;
            XmlNode pathToSubtrahendStlNode = doc.CreateElement("PathToSubtrahend");
            pathToSubtrahendStlNode.InnerText = myPathToSubtrahendStl.Path;

            rootNode.AppendChild(distanceNode);
            rootNode.AppendChild(maxAllowedNormalDiffNode);
            rootNode.AppendChild(minNumOfTriangles);

            rootNode.AppendChild(pathToMinuendStlNode);
            rootNode.AppendChild(pathToSubtrahendStlNode);

            doc.AppendChild(rootNode); //again, root object is nested in base pipeline document!

            // GC.KeepAlive keeps this instance reachable up to this point in the method.
            GC.KeepAlive(this);

			return doc;
        }

        internal static new ProcessingJob_PagodaSubtraction deserializeFromXmlNode(XmlNode node)
        {
            FilePath pathToMinuend;
            FilePath pathToSubtrahend;

            float distanceTolerance = 0;
            float maxAllowedNormalDiff = 0;
            int minNumOfTriangles = 0;
            // Paths start as null and stay null when their element is missing, and that null is
            // passed on to the constructor as it is.
            pathToSubtrahend = null;
            pathToMinuend = null;
            // Each child is tested against all five names. An element name that appears twice
            // leaves the last value, and text that does not parse as a float or int makes Convert
            // throw.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "DistanceTolerance"))
                    distanceTolerance = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
                if (String.Equals(currentNode.Name, "MaxAllowedNormalDiff"))
                    maxAllowedNormalDiff = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
                if (String.Equals(currentNode.Name, "MinNumOfTriangles"))
                    minNumOfTriangles = Convert.ToInt32(currentNode.InnerText, NumericalSerializer.Culture);
                if (String.Equals(currentNode.Name, "PathToMinuend"))                
                    pathToMinuend = new FilePath(currentNode.InnerText);
                if (String.Equals(currentNode.Name, "PathToSubtrahend"))
                    pathToSubtrahend = new FilePath(currentNode.InnerText);

            }

            ProcessingJob_PagodaSubtraction job = new ProcessingJob_PagodaSubtraction(pathToMinuend, pathToSubtrahend, distanceTolerance, maxAllowedNormalDiff, minNumOfTriangles);
            return job;
        }

        internal override bool isPagodaSubtraction()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getDistanceTolerance()
        {
            return myDistanceTolerance;
        }

        public float getMaxAllowedNormalDiff()
        {
            return myMaxAllowdNormalDiff;
        }

        public int getMinNumOfTriangles()
        {
            return myMinNumOfTriangles;
        }

        public FilePath getPathToMinuendStl()
        {
            return myPathToMinuendStl;
        }

        public FilePath getPathToSubtrahendStl()
        {
            return myPathToSubtrahendStl;
        }

        public override string getName()
        {
            return "Subtracting...";
        }
    }
}
