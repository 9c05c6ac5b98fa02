/*
 * Reads and writes settings in an XmlDocument, where each setting lives in the Value attribute of
 * an element addressed by a slash-separated path. The document comes either from a file, read by
 * load and written back by save, or from a supplied XmlDocument, which cannot be loaded or saved.
 * Paths are turned into descendant:: XPath queries run from the document element, so lookups need
 * a document that already has a root. The get_Value, set_Value and TryReadValueFromXml members
 * find the element through getElement and then read or write its Value attribute, while createNode
 * builds the elements of a path that are missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BelvoVex
{
    public sealed class XmlInterface
    {
        /// <summary>
        /// Null when the instance wraps a supplied document, which makes load and save return
        /// false.
        /// </summary>
        private readonly string myPathToXmlFile;

        /// <summary>
        /// Drops one trailing slash and all spaces, and searches all descendants: "Main/ Window/"
        /// becomes "descendant::Main/Window". An empty path is out of range for the Substring call
        /// and throws.
        /// </summary>
        public static string getElementSearchPath (string pathToElement)
        {
            return ("descendant::" + (pathToElement.Substring (pathToElement.Length - 1, 1).Equals ("/") ? pathToElement.Substring (0, pathToElement.Length - 1) : pathToElement)).Replace (" ", "");
        }

        public XmlInterface (string pathToXmlFile)
        {
            Document = new XmlDocument ();
            myPathToXmlFile = pathToXmlFile;
        }

        public XmlInterface (XmlDocument document)
        {
            Document = document;
            myPathToXmlFile = null;
        }

        public XmlDocument Document { get; }

        public string get_Value (string pathToElement, bool bThrow)
        {
            return getValue (pathToElement, bThrow);
        }

        /// <summary>
        /// The fallback also replaces a Value attribute that exists but is empty, since the empty
        /// result is not told apart from a missing element.
        /// </summary>
        public string get_Value (string pathToElement, string fallback)
        {
            string str = getValue (pathToElement, false);
            if (str != "")
                return str;
            return fallback;
        }

        public string get_Value (string pathToElement)
        {
            return getValue (pathToElement, true);
        }

        public void set_Value (string pathToElement, string val)
        {
            setValue (pathToElement, val);
        }

        public bool load ()
        {
            if (myPathToXmlFile == null)
                return false;
            // Parse and file errors from XmlDocument.Load are not caught.
            Document.Load (myPathToXmlFile);
            return true;
        }

        public bool save ()
        {
            if (myPathToXmlFile == null)
                return false;
            // The read-only flag is cleared first so Save can overwrite the file; the call does
            // nothing when the file does not exist yet.
            SO_File.RemoveFileAttribute (new FilePath (myPathToXmlFile), System.IO.FileAttributes.ReadOnly);
            Document.Save (myPathToXmlFile);
            return true;
        }

        public XmlNode findNode (string pathToElement)
        {
            return Document.DocumentElement.SelectSingleNode (getElementSearchPath (pathToElement));
        }

        public XmlNode getElement (string pathToElement)
        {
            return getElement (pathToElement, false);
        }

        /// <summary>
        /// With bCreate, the element and any missing ancestors are created; otherwise a missing
        /// element yields null. Either way, the document must already have a root element.
        /// </summary>
        public XmlNode getElement (string pathToElement, bool bCreate)
        {
            if (Document == null)
                return (XmlNode)null;
            if (bCreate)
                return createNode (pathToElement);
            return Document.DocumentElement.SelectSingleNode (getElementSearchPath (pathToElement));
        }

        public static XmlAttribute getAttribute (XmlNode nodeOfInterest, string attributeName)
        {
            // Name matching is exact and case-sensitive, and the first attribute with that name is
            // returned.
            if (nodeOfInterest == null || attributeName == null || (nodeOfInterest.Attributes == null || attributeName.Length < 1))
                return (XmlAttribute)null;
            System.Collections.IEnumerator enumerator = nodeOfInterest.Attributes.GetEnumerator ();
            while (enumerator.MoveNext ())
            {
                XmlAttribute current = (XmlAttribute)enumerator.Current;
                if (current != null && current.Name != null && current.Name.Equals (attributeName))
                    return current;
            }
            return (XmlAttribute)null;
        }

        public bool createAttribute (XmlNode el, string attr, string value)
        {
            if (el == null)
                return false;
            if (attr == null || attr.Length == 0)
                return false;
            try
            {
                XmlAttribute attribute = Document.CreateAttribute (attr);
                // A null value is stored as an empty string; XmlAttributeCollection.Append
                // replaces any attribute of the same name.
                attribute.Value = value == null ? "" : value;
                el.Attributes.Append (attribute);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the existing element if the full path already matches. Otherwise it walks the
        /// segments with a growing prefix, reusing each element the prefix finds and creating
        /// missing ones under the last element found. For "A/B/C" with only A present, A is found,
        /// B is created under A and selected again, then C is created under B. Any exception, such
        /// as one for an invalid element name, yields null.
        /// </summary>
        public XmlNode createNode (string pathToElement)
        {
            if (pathToElement == null)
                return (XmlNode)null;
            if (pathToElement.Length == 0)
                return (XmlNode)null;
            try
            {
                XmlNode documentElement = Document.DocumentElement;
                XmlNode xmlNode = documentElement.SelectSingleNode (getElementSearchPath (pathToElement));
                if (xmlNode != null)
                    return xmlNode;
                string[] strArray = pathToElement.Split ('/');
                XmlNode node = documentElement;
                string xPath = "";
                for (int index = 0; index < strArray.Length; ++index)
                {
                    xPath += strArray[index];
                    xmlNode = documentElement.SelectSingleNode (getElementSearchPath (xPath));
                    if (xmlNode != null)
                    {
                        node = xmlNode;
                    }
                    else
                    {
                        XmlElement element = Document.CreateElement (strArray[index]);
                        node.AppendChild (element);
                        // The new element is selected again by its path so the next iteration uses
                        // it as the parent.
                        node = documentElement.SelectSingleNode (getElementSearchPath (xPath));
                    }
                    xPath += "/";
                }
                return node;
            }
            catch (Exception)
            {
                return (XmlNode)null;
            }
        }

        public bool TryReadValueFromXml (string pathToNode, ref double target)
        {
            XmlNode element = getElement (pathToNode);
            if (element == null)
                return false;

            target = ToDoubleCheck (element.Attributes["Value"].Value);
            return true;
        }

        private static double ToDoubleCheck (string str)
        {
            // A comma anywhere marks it as the decimal separator; otherwise a dot is used, so
            // "3,5" and "3.5" both read as 3.5.
            string str1 = ",";
            if (str.IndexOf (str1) < 0)
                return ToDouble (str, ".");

            return ToDouble (str, str1);
        }

        private static double ToDouble (string str, string Separator)
        {
            if (str != null)
                str = str.Trim ();
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo ();
            if (Separator == null)
                Separator = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            numberFormatInfo.NumberDecimalSeparator = Separator;
            // Spaces count as group separators, so "1 234,5" reads as 1234.5, and a blank string
            // reads as 0.
            numberFormatInfo.NumberGroupSeparator = " ";
            if (str.Equals (""))
                str = "0";
            return Convert.ToDouble (str, numberFormatInfo);
        }

        public bool TryReadValueFromXml (string pathToNode, ref uint target)
        {
            XmlNode element = getElement (pathToNode);
            if (element == null)
                return false;

            // Unlike the double overload, this parses with the current culture; a missing element
            // returns false and leaves target unchanged.
            target = Convert.ToUInt32 (element.Attributes["Value"].Value);
            return true;
        }

        public bool TryReadValueFromXml (string pathToNode, ref int target)
        {
            XmlNode element = getElement (pathToNode);
            if (element == null)
                return false;

            target = Convert.ToInt32 (element.Attributes["Value"].Value);
            return true;
        }

        public bool TryReadValueFromXml (string pathToNode, ref bool target)
        {
            XmlNode element = getElement (pathToNode);
            if (element == null)
                return false;

            target = Convert.ToBoolean (element.Attributes["Value"].Value);
            return true;
        }

        public bool TryReadValueFromXml (string pathToNode, ref string target)
        {
            XmlNode element = getElement (pathToNode);
            if (element == null)
                return false;

            target = element.Attributes["Value"].Value;
            return true;
        }

        /// <summary>
        /// A missing element and a missing Value attribute are each reported as an empty string,
        /// or, with bThrow, as an XmlException with a different message for each case.
        /// </summary>
        private string getValue (string pathToElement, bool bThrow)
        {
            XmlNode element = getElement (pathToElement);
            if (element == null)
            {
                if (!bThrow)
                    return "";
                throw new XmlException ("NoXmlElement: " + pathToElement);
            }
            XmlAttribute attribute = getAttribute (element, "Value");
            if (attribute != null)
                return attribute.Value;

            if (!bThrow)
                return "";

            throw new XmlException ("Could not find a Value attribute in the element '" + pathToElement + "'");
        }

        private void setValue (string pathToElement, string val)
        {
            // The element is not created here, so a path that does not exist throws; createNode or
            // getElement with bCreate can build it first.
            XmlNode element = getElement (pathToElement);
            if (element == null)
                throw new XmlException ("NoXmlElement: " + pathToElement);
            XmlAttribute attribute = getAttribute (element, "Value");
            // A missing Value attribute is added before the value is set.
            if (attribute == null)
                attribute = element.Attributes.Append (Document.CreateAttribute ("Value"));
            attribute.Value = val;
        }
    }
}
