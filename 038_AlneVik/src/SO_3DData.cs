/*
 * Describes one 3D data file for a processing chain and converts it to and from a Data3D XML
 * element, with one child per setting. The internal index starts at -1 and changes only through
 * setInternalPagodaIndex, so -1 means not yet imported, and it is never serialized.
 * SO_3DDataContainer keeps these entries in import order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BelvoVex;
using RaltaTor;
using SO_Text;

namespace AlneVik
{
    /// <summary>
    /// One file of 3D data (a PCM measurement or a mesh) that a processing chain imports, with the
    /// way it is to be imported and, once imported, its index inside the scan processor.
    /// </summary>
    public class SO_3DData
    {
        public enum Classification
        {
            _NONE,
            UNKNOWN_CLASS,
            Initial,
            ClassifiedNone,
            ClassifyTarget,
            PointCloud,
            OriginalLowerJaw,
            OriginalUpperJaw
        }

        FilePath myFilePath;
        bool myAbortOnError;
        int mySkipFactor;
        Classification myClassification;
        SimpleTrafo myOutputTransformation;
        bool myUseColor;
        int myInternalPagodaIndex;

        public SO_3DData(FilePath filePath, bool abortOnError, int skipFactor, Classification classification, SimpleTrafo outputTransformation, bool useColor)
        {
            myFilePath = filePath;
            myAbortOnError = abortOnError;
            mySkipFactor = skipFactor;
            myClassification = classification;
            myOutputTransformation = outputTransformation;
            myUseColor = useColor;
            myInternalPagodaIndex = -1;
        }

        public FilePath getFilePath() { return myFilePath; }
        public bool getAbortOnError() { return myAbortOnError; }
        public int getSkipFactor() { return mySkipFactor; }
        public Classification getClassification() { return myClassification; }
        public SimpleTrafo getOutputTransformation() { return myOutputTransformation; }
        public bool getUseColor() { return myUseColor; }
        internal int getInternalPagodaIndex() { return myInternalPagodaIndex; }
        internal void setInternalPagodaIndex(int index) { myInternalPagodaIndex = index; }

        internal XmlNode serializeToXml(XmlDocument doc)
        {
            XmlNode node = doc.CreateElement("Data3D");
            append(doc, node, "Path", myFilePath.Path);
            // bool.ToString writes True or False, which bool.Parse reads back regardless of case.
            append(doc, node, "AbortOnError", myAbortOnError.ToString());
            append(doc, node, "SkipFactor", Convert.ToString(mySkipFactor, NumericalSerializer.Culture));
            // Classification is stored by member name. Renaming a member breaks reading existing
            // XML, while reordering members does not.
            append(doc, node, "Classification", myClassification.ToString());
            // A null transformation writes no element, and reading then leaves it null.
            if (myOutputTransformation != null)
                append(doc, node, "OutputTransformation", myOutputTransformation.ToString());
            append(doc, node, "UseColor", myUseColor.ToString());
            return node;
        }

        internal static SO_3DData deserializeFromXmlNode(XmlNode node)
        {
            string path = null;
            // Defaults for absent elements are abort on error, skip factor 1, class _NONE, no
            // transformation and no color. Unknown element names are skipped.
            bool abortOnError = true, useColor = false;
            int skipFactor = 1;
            Classification classification = Classification._NONE;
            SimpleTrafo trafo = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "Path": path = child.InnerText; break;
                    case "AbortOnError": abortOnError = bool.Parse(child.InnerText); break;
                    case "SkipFactor": skipFactor = Convert.ToInt32(child.InnerText, NumericalSerializer.Culture); break;
                    // Enum.Parse here is case-sensitive and throws on a name that is not a member.
                    case "Classification": classification = (Classification)Enum.Parse(typeof(Classification), child.InnerText); break;
                    case "OutputTransformation":
                        trafo = SimpleTrafo.FromString(child.InnerText); break;
                    case "UseColor": useColor = bool.Parse(child.InnerText); break;
                }
            }
            // Path is the only setting without a default.
            if (path == null)
                throw new Exception("A Data3D element of the processing chain has no Path");
            return new SO_3DData(new FilePath(path), abortOnError, skipFactor, classification, trafo, useColor);
        }

        /// <summary>
        /// Adds one child element with the given text. doc has to be the document that owns parent.
        /// </summary>
        static void append(XmlDocument doc, XmlNode parent, string name, string text)
        {
            XmlNode child = doc.CreateElement(name);
            child.InnerText = text;
            parent.AppendChild(child);
        }
    }

    /// <summary>
    /// The 3D data a processor currently holds, in import order.
    /// </summary>
    public class SO_3DDataContainer : List<SO_3DData>
    {
        /// <summary>
        /// Plain indexer access, which throws ArgumentOutOfRangeException for an index outside 0 to
        /// Count-1.
        /// </summary>
        public SO_3DData getAt(int i) { return this[i]; }
    }
}
