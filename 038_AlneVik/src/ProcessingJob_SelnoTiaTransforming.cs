/*
 * Wraps a SimpleTrafo as a processing-chain job and round-trips it through a JobTransforming
 * element. It relies on SimpleTrafo.ToString and SimpleTrafo.FromString sharing one text format.
 */
using RaltaTor;
using System;
using System.Xml;

namespace AlneVik
{
    /// <summary>
    /// Transforms the current mesh by a 4x4 matrix.
    /// </summary>
    public class ProcessingJob_SelnoTiaTransforming : ProcessingJob
    {
        private SimpleTrafo myTransformation;

        public ProcessingJob_SelnoTiaTransforming(SimpleTrafo transformation) : base()
        {
            myTransformation = transformation;
        }

        internal override XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateElement("JobTransforming");
            XmlNode trafoNode = doc.CreateElement("Transformation");
            // The whole matrix is stored as the single text content of the Transformation element.
            trafoNode.InnerText = myTransformation.ToString();
            rootNode.AppendChild(trafoNode);
            doc.AppendChild(rootNode);
            return doc;
        }

        internal static ProcessingJob_SelnoTiaTransforming deserializeFromXmlNode(XmlNode node)
        {
            // The first Transformation child wins and later ones are never read. An element
            // without any such child is rejected with an exception rather than given a default
            // transform.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (String.Equals(child.Name, "Transformation"))
                    return new ProcessingJob_SelnoTiaTransforming(SimpleTrafo.FromString(child.InnerText));
            }
            throw new Exception("The transforming job has no Transformation");
        }

        internal override bool isSelnoTiaTransforming() { return true; }
        public override bool isSelnoTiaJob() { return true; }
        public SimpleTrafo getTransformation() { return myTransformation; }
        public override string getName() { return "Transforming..."; }
    }
}
