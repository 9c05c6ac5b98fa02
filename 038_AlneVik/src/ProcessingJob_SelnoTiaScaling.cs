/*
 * Holds a scaling factor and an optional reference point as one job of a processing chain, and
 * converts it to and from a JobScaling XML element. Numbers go through NumericalSerializer.Culture
 * in both directions, so writing and reading use the same number format.
 */
using RaltaTor;
using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    /// <summary>
    /// Scales the current mesh by a factor. The reference point (the sensor centre) is kept with
    /// the job and written to XML.
    /// </summary>
    public class ProcessingJob_SelnoTiaScaling : ProcessingJob
    {
        private float myScalingFactor;
        private Point3D myReferencePoint;

        /// <summary>
        /// Without a reference point the job serializes the factor alone.
        /// </summary>
        public ProcessingJob_SelnoTiaScaling(float scalingFactor) : this(scalingFactor, null) { }

        public ProcessingJob_SelnoTiaScaling(float scalingFactor, Point3D referencePoint) : base()
        {
            myScalingFactor = scalingFactor;
            myReferencePoint = referencePoint;
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("JobScaling");
            XmlNode factorNode = doc.CreateElement("ScalingFactor");
            factorNode.InnerText = Convert.ToString(myScalingFactor, NumericalSerializer.Culture);
            rootNode.AppendChild(factorNode);
            // The point is written as x, y and z joined by single spaces, for example (1, 2, 3) as
            // "1 2 3". A null point writes no element.
            if (myReferencePoint != null)
            {
                XmlNode pointNode = doc.CreateElement("ReferencePoint");
                pointNode.InnerText = string.Join(" ", Convert.ToString(myReferencePoint.X, NumericalSerializer.Culture),
                    Convert.ToString(myReferencePoint.Y, NumericalSerializer.Culture), Convert.ToString(myReferencePoint.Z, NumericalSerializer.Culture));
                rootNode.AppendChild(pointNode);
            }
            doc.AppendChild(rootNode);
            return doc;
        }

        internal static ProcessingJob_SelnoTiaScaling deserializeFromXmlNode(XmlNode node)
        {
            // Missing elements fall back to factor 1 and no reference point. Unknown children are
            // ignored, and a repeated element overrides an earlier one.
            float factor = 1.0f;
            Point3D point = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (String.Equals(child.Name, "ScalingFactor"))
                    factor = Convert.ToSingle(child.InnerText, NumericalSerializer.Culture);
                if (String.Equals(child.Name, "ReferencePoint"))
                {
                    // Splitting on single spaces expects the three fields serializeToXml writes.
                    // Fewer fields make the index access throw an IndexOutOfRangeException.
                    string[] xyz = child.InnerText.Split(' ');
                    point = new Point3D(Convert.ToSingle(xyz[0], NumericalSerializer.Culture), Convert.ToSingle(xyz[1], NumericalSerializer.Culture), Convert.ToSingle(xyz[2], NumericalSerializer.Culture));
                }
            }
            return new ProcessingJob_SelnoTiaScaling(factor, point);
        }

        internal override bool isSelnoTiaScaling() { return true; }
        public override bool isSelnoTiaJob() { return true; }
        public float getScalingFactor() { return myScalingFactor; }
        public Point3D getReferencePoint() { return myReferencePoint; }
        public override string getName() { return "Scaling..."; }
    }
}
