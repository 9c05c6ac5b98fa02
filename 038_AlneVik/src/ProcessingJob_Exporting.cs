using BelvoVex;
using SO_Text;
using System;
using System.Xml;

namespace AlneVik
{
    /// <summary>
    /// This class represents a processing job for exporting data in the processing pipeline.
    /// </summary>
    public class ProcessingJob_Exporting : ProcessingJob
    {
        /// <summary>
        /// The first path is required; serializeToXml dereferences it without a null check.
        /// </summary>
        public FilePath myExportPath;
		/// <summary>
		/// The second path is optional; it is null when the one-path constructor is used, and then
		/// it is not written.
		/// </summary>
		public FilePath myExportPath2;

		public ProcessingJob_Exporting(FilePath path, FilePath path2) : base()
        {
            myExportPath = path;
			myExportPath2 = path2;
        }

		public ProcessingJob_Exporting(FilePath path) : base()
		{
			myExportPath = path;
			this.myExportPath2 = null;
		}

		/// <summary>
		/// Must equal the root element name written by serializeToXml for loading to pick this
		/// class.
		/// </summary>
		internal static new string getJobXmlName()
        {
            return "JobExporting";
        }

        internal override XmlDocument serializeToXml()
        {
            //create doc
            XmlDocument doc = new XmlDocument();

            //root node (job itself)
            XmlNode rootNode = doc.CreateElement("JobExporting");

            //prepare child node and convert number value
            XmlNode pathNode = doc.CreateElement("Path");
            pathNode.InnerText = myExportPath.Path;

            //attach child nodes to root object
            rootNode.AppendChild(pathNode);

			// Path2 is written only when present; on load, its absence selects the one-path
			// constructor and keeps the second path null.
			if (null != myExportPath2)
			{
				XmlNode path2Node = doc.CreateElement("Path2");
				path2Node.InnerText = myExportPath2.Path;
				rootNode.AppendChild(path2Node);
			}

			// Build up document
			doc.AppendChild(rootNode);//again, root object is nested in base pipeline document!

            // Keeps this object reachable until the document is fully built.
            GC.KeepAlive(this);

			return doc;
        }

        /// <summary>
        /// A missing Path element leaves pathString null, and that null is still passed to
        /// FilePath.
        /// </summary>
        internal static new ProcessingJob_Exporting deserializeFromXmlNode(XmlNode node)
        {
            //loop through child nodes: one for the export data
            string pathString = null;
			string path2String = null;
			for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode currentNode = node.ChildNodes.Item(i);
                if (String.Equals(currentNode.Name, "Path"))
                    pathString = currentNode.InnerText;
				if (String.Equals(currentNode.Name, "Path2"))
					path2String = currentNode.InnerText;
			}

			// Even an empty Path2 element yields a non-null string and so a second FilePath.
			if (null != path2String)
			{
				return new ProcessingJob_Exporting(new FilePath(pathString), new FilePath(path2String));
			}

            return new ProcessingJob_Exporting(new FilePath(pathString));
        }

        public override string getName()
        {
            return "Exporting...";
        }

        override internal bool isExport()
        {
            return true;
        }

        public FilePath getExportPath()
        {
            return myExportPath;
        }

		public FilePath getExportPath2()
		{
			return myExportPath2;
		}
	} /* End of class ProcessingJob_Exporting */
}
