/*
 * Holds two float settings for a Pagoda artefact filtering step and converts them to and from an
 * XML fragment. serializeToXml writes each value as a child element of a JobPagArtefactFiltering
 * root. deserializeFromXmlNode rebuilds a new job by reading the same element names back, so the
 * names used in both methods must stay identical. The type check methods let pipeline code
 * recognize this job without a cast, and the getters return the values passed to the constructor.
 */
using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaArtefactFiltering : ProcessingJob
    {
        float myArtefactFilteringTestRayDistance;
        float myArtefactFilteringAreaEnlargementSize;

        public ProcessingJob_PagodaArtefactFiltering(float artefactFilteringTestRayDistance, float artefactFilteringAreaEnlargementSize) : base()
        {
            myArtefactFilteringTestRayDistance = artefactFilteringTestRayDistance;
            myArtefactFilteringAreaEnlargementSize = artefactFilteringAreaEnlargementSize;
        }

        /// <summary>
        /// Declared static with new, so it hides the base class member rather than overriding it;
        /// which one runs depends on the type named at the call site.
        /// </summary>
        internal static new string getJobXmlName()
        {
            return "JobPagArtefactFiltering";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            //root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobPagArtefactFiltering");

            //prepare child nodes and convert number values
            XmlNode testRayDistanceNode = doc.CreateElement("TestDistance");
            XmlNode areaEnlargementNode = doc.CreateElement("AreaEnlargement");
            // Both floats are formatted with NumericalSerializer.Culture, and
            // deserializeFromXmlNode parses them with the same culture, so the decimal separator
            // written is the one expected when reading, whatever the machine's locale.
            testRayDistanceNode.InnerText = Convert.ToString(myArtefactFilteringTestRayDistance, NumericalSerializer.Culture);
            areaEnlargementNode.InnerText = Convert.ToString(myArtefactFilteringAreaEnlargementSize, NumericalSerializer.Culture);

            //attach child nodes to root
            rootNode.AppendChild(testRayDistanceNode);
            rootNode.AppendChild(areaEnlargementNode);

            //build up document
            doc.AppendChild(rootNode); //again, root object is nested in base pipeline document!

            return doc;
        }

        internal static new ProcessingJob_PagodaArtefactFiltering deserializeFromXmlNode(XmlNode node)
        {
            //loop through
            float testRayDist = 0f;
            float areaEnl = 0f;

            // Child order does not matter, because every child is checked by name. Unknown names
            // are skipped, a repeated element overwrites the earlier value, a missing one leaves
            // 0, and text that is not a number makes Convert.ToSingle throw.
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "TestDistance"))
                    testRayDist = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "AreaEnlargement"))
                    areaEnl = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

            }

            ProcessingJob_PagodaArtefactFiltering artefactFilteringJob = new ProcessingJob_PagodaArtefactFiltering(testRayDist, areaEnl);
            return artefactFilteringJob;
        }

        public override string getName()
        {
            return "Filtering...";
        }

        internal override bool isPagodaArtefactFiltering()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getArtefactFilteringTestRayDistance()
        {
            return myArtefactFilteringTestRayDistance;
        }

        public float getArtefactFilteringAreaEnlargementSize()
        {
            return myArtefactFilteringAreaEnlargementSize;
        }
    } /* End of class ProcessingJob_PagodaArtefactFiltering */
}
