using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    /// <summary>
    /// Thinning step with a single tolerance value.
    /// </summary>
    public class ProcessingJob_PagodaThinning : ProcessingJob
    {
        private float m_tolerance;

        public ProcessingJob_PagodaThinning(float tolerance) : base()
        {
            m_tolerance = tolerance;
        }

        /// <summary>
        /// Must equal the root element name written by serializeToXml for loading to pick this
        /// class.
        /// </summary>
        internal static new string getJobXmlName()
        {
            return "JobThinning";
        }

        internal override XmlDocument serializeToXml()
        {
            // Create empty xml document
            XmlDocument doc = new XmlDocument();
            // Root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobThinning");

            // Prepare child nodes and convert number values
            XmlNode radiusNode = doc.CreateElement("Tolerance");
            radiusNode.InnerText = Convert.ToString(m_tolerance, NumericalSerializer.Culture);

            // Attach child nodes to root
            rootNode.AppendChild(radiusNode);

            // Build up document
            doc.AppendChild(rootNode); // Again, root object is nested in base pipeline document!

            return doc;
        }

        internal static new ProcessingJob_PagodaThinning deserializeFromXmlNode(XmlNode node)
        {
            // Loop through nodes: Should find tolerance
            float tolerance = 0.010f;
            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                var currentNode = node.ChildNodes.Item(i);
                // Later duplicates win and unknown elements are ignored.
                if (String.Equals(currentNode.Name, "Tolerance"))
                    tolerance = Convert.ToSingle(currentNode.InnerText, NumericalSerializer.Culture);
            }

            // Build thinning job object and restore information 
            ProcessingJob_PagodaThinning thinningJob = new ProcessingJob_PagodaThinning(tolerance);
            return thinningJob;
        }

        internal override bool isPagodaThinning()
        {
            return true;
        }

        public override bool isPagodaJob()
        {
            return true;
        }

        public float getTolerance()
        {
            return this.m_tolerance;
        }

        public override string getName()
        {
            return "Thinning...";
        }
    }
}
