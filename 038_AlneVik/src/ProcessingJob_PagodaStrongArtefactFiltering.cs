/*
 * Holds three settings for a Pagoda strong artefact filtering step, a spike angle, a count of
 * spike neighbor rings and an area enlargement for smoothing, and converts them to and from an XML
 * fragment with a JobPagStrongArtefactFiltering root. serializeToXml writes each setting as a
 * child element formatted with NumericalSerializer.Culture. deserializeFromXmlNode reads them back
 * by name with the same culture and passes them to the constructor. The getters return the stored
 * values unchanged.
 */
using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    public class ProcessingJob_PagodaStrongArtefactFiltering : ProcessingJob
    {
        float myStrongArtefactFilteringSpikeAngle;
        int myStrongArtefactFilteringSpikeNeighborRings;
        float myStrongArtefactFilteringAreaEnlargementForSmoothing;

        /// <summary>
        /// Arguments are stored without checks. The order is angle, ring count, area enlargement,
        /// and deserializeFromXmlNode follows that order when calling this constructor.
        /// </summary>
        public ProcessingJob_PagodaStrongArtefactFiltering(float filteringSpikeAngle, int filteringSpikeNeighborRings, float filteringAreaEnlargementForSmoothing) : base()
        {
            myStrongArtefactFilteringSpikeAngle = filteringSpikeAngle;
            myStrongArtefactFilteringSpikeNeighborRings = filteringSpikeNeighborRings;
            myStrongArtefactFilteringAreaEnlargementForSmoothing = filteringAreaEnlargementForSmoothing;
        }

        internal static new string getJobXmlName()
        {
            return "JobPagStrongArtefactFiltering";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            //root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobPagStrongArtefactFiltering");

            //prepare child nodes and convert number values
            XmlNode spikeAngleNode = doc.CreateElement("SpikeAngle");
            XmlNode spikeRingsNode = doc.CreateElement("SpikeNeighborRings");
            // The plain artefact filtering job uses the same AreaEnlargement element name for a
            // different field. Each job's deserializeFromXmlNode reads only the children of the
            // node it is given.
            XmlNode areaEnlargementNode = doc.CreateElement("AreaEnlargement");
            spikeAngleNode.InnerText = Convert.ToString(myStrongArtefactFilteringSpikeAngle, NumericalSerializer.Culture);
            spikeRingsNode.InnerText = Convert.ToString(myStrongArtefactFilteringSpikeNeighborRings, NumericalSerializer.Culture);
            areaEnlargementNode.InnerText = Convert.ToString(myStrongArtefactFilteringAreaEnlargementForSmoothing, NumericalSerializer.Culture);

            //attach child nodes to root
            rootNode.AppendChild(spikeAngleNode);
            rootNode.AppendChild(spikeRingsNode);
            rootNode.AppendChild(areaEnlargementNode);

            //build up document
            doc.AppendChild(rootNode); //again, root object is nested in base pipeline document!

            return doc;
        }

        internal static new ProcessingJob_PagodaStrongArtefactFiltering deserializeFromXmlNode(XmlNode node)
        {
            //loop through
            float spikeAngle = 0.0f;
            int spikeRings = 0;
            float areaEnl = 0.0f;

            // Child elements may come in any order. Unknown names are ignored, a duplicate
            // overwrites the earlier value, a missing one keeps 0, and non-numeric text makes
            // Convert throw a FormatException.
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "SpikeAngle"))
                    spikeAngle = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "SpikeNeighborRings"))
                    spikeRings = Convert.ToInt32(currentNode.InnerText, NumericalSerializer.Culture);

                if (String.Equals(currentNode.Name, "AreaEnlargement"))
                    areaEnl = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

            }

            ProcessingJob_PagodaStrongArtefactFiltering strongArtefactFilteringJob = new ProcessingJob_PagodaStrongArtefactFiltering(spikeAngle, spikeRings, areaEnl);
            return strongArtefactFilteringJob;
        }

        public override string getName()
        {
            // Returns the same text as the plain artefact filtering job, so this label cannot tell
            // the two apart; isPagodaStrongArtefactFiltering does.
            return "Filtering...";
        }

        internal override bool isPagodaStrongArtefactFiltering()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getStrongArtefactFilteringSpikeAngle()
        {
            return myStrongArtefactFilteringSpikeAngle;
        }

        public int getStrongArtefactFilteringSpikeNeighborRings()
        {
            return myStrongArtefactFilteringSpikeNeighborRings;
        }

        public float getStrongArtefactFilteringAreaEnlargementForSmoothing()
        {
            return myStrongArtefactFilteringAreaEnlargementForSmoothing;
        }
    } /* End of class ProcessingJob_PagodaStrongArtefactFiltering */
}
