/*
 * An exception naming the missing child node and its parent, and keeping both for callers; it
 * refuses a null parent and a null or empty name.
 */
using System;
using System.Xml;

namespace SO_Text
{
	public class XmlNodeNotFoundException : Exception
	{
		public XmlNodeNotFoundException(XmlNode parent, string nameOfNodeToSearchFor)
			: base(string.Format("A \"{0}\" node was not found{1}",
			                     (null == nameOfNodeToSearchFor) ? "" : nameOfNodeToSearchFor,
			                     (null == parent) ? "" : string.Format(" under the {0} node", parent.Name)))
		{
			// The message is built in the base call before these checks, so its null guards only
			// keep formatting from failing; the checks then throw ArgumentNullException instead of
			// creating the exception.
			if (null == parent)
				throw new ArgumentNullException("parent", "A parent node must be associated with every XmlNodeNotFoundException");
			if ((null == nameOfNodeToSearchFor) || (1 > nameOfNodeToSearchFor.Length))
				throw new ArgumentNullException("nameOfNodeToSearchFor", "A name of the node sought must be associated with every XmlNodeNotFoundException");
			myParent = parent;
			myNameOfNodeToSearchFor = nameOfNodeToSearchFor;
		}

		public XmlNode Parent { get { return (myParent); } }
		public string NameOfNodeToSearchFor { get { return (myNameOfNodeToSearchFor); } }

		protected XmlNode myParent;
		protected string myNameOfNodeToSearchFor;
	}
}
