/*
 * Carries a collision check step with one setting, the maximum allowed penetration, and one
 * result, the calculated penetration distance. The setting comes in through the constructor. The
 * result starts at 0 and is changed through setCalculatedPenetrationDistance or restored during
 * deserialization. serializeToXml writes both values under a JobRemoveJawCollision root with
 * NumericalSerializer.Culture, and deserializeFromXmlNode parses them back by element name with
 * the same culture.
 */
using SO_Text;
using System;
using System.Linq;
using System.Xml;

namespace AlneVik
{
    /// <summary>
    /// This pipeline job handles collision checking against the registered model (called jaw)
    /// from the previous matching job.
    /// </summary>
    public class ProcessingJob_RemoveJawCollision : ProcessingJob
    {
        /// <summary>
        /// Both fields are internal, so other code in the assembly can read or assign them without
        /// going through the getters and the setter below.
        /// </summary>
        internal float myMaximumAllowedPenetration;
        internal float myCalculatedPenetrationDistance;

        public ProcessingJob_RemoveJawCollision(float maximumAllowedPenetration) : base()
        {
            this.myMaximumAllowedPenetration = maximumAllowedPenetration;
        }

        internal static new string getJobXmlName()
        {
            return "JobRemoveJawCollision";
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            // Root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobRemoveJawCollision");

            // Prepare child node
            XmlNode radiusNode = doc.CreateElement("MaximumAllowedPenetration");
            radiusNode.InnerText = Convert.ToString(myMaximumAllowedPenetration, NumericalSerializer.Culture);

            // The result value is written even if it was never set, in which case the element
            // holds 0.
            XmlNode distanceNode = doc.CreateElement("CalculatedDistance");
            distanceNode.InnerText = Convert.ToString(myCalculatedPenetrationDistance, NumericalSerializer.Culture);

            // Attach child node to root
            rootNode.AppendChild(radiusNode);
            rootNode.AppendChild(distanceNode);

            // Build up document
            doc.AppendChild(rootNode); // Again, root object is nested in base pipeline document!

            return doc;
        }

        internal static new ProcessingJob_RemoveJawCollision deserializeFromXmlNode(XmlNode node)
        {
            float maximumAllowedPenetration = 0;
            // Holds the value read from CalculatedDistance. It is copied into
            // myCalculatedPenetrationDistance after construction, because the constructor takes
            // only the penetration limit.
            float collisionAreaSize = 0;
            // Loop through nodes: Should find maximum allowed penetration and calculated distance
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "MaximumAllowedPenetration"))
                    maximumAllowedPenetration = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
                if (String.Equals(currentNode.Name, "CalculatedDistance"))
                    collisionAreaSize= Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);

            }

            ProcessingJob_RemoveJawCollision removeCollisionJob = new ProcessingJob_RemoveJawCollision(maximumAllowedPenetration);
            removeCollisionJob.myCalculatedPenetrationDistance = collisionAreaSize;
            return removeCollisionJob;
        }

        public override string getName()
        {
            return "Collision checking...";
        }

        internal override bool isPagodaRemoveJawCollision()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getMaximumAllowedPenetration()
        {
            return myMaximumAllowedPenetration;
        }

        public float getCalculatedPenetrationDistance()
        {
            return myCalculatedPenetrationDistance;
        }

        internal void setCalculatedPenetrationDistance(float f)
        {
            myCalculatedPenetrationDistance = f;
        }
    } /* End of class ProcessingJob_RemoveJawCollision */
}
