/*
 * Helpers over System.Xml. They look up direct children by name, read and write element text
 * through XPath relative to the document element, and update attributes while creating missing
 * nodes. They also emit nodes through an XmlWriter after turning stored entity text back into
 * characters. Reads throw a general Exception naming the missing path, and the child search comes
 * in both a null-returning and a throwing form.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SO_Text
{
	public class SO_XML
	{
		/// <summary>
		/// Matches only direct children, by exact case-sensitive name after trimming the sought
		/// name; the first match wins, and null input gives null.
		/// </summary>
		public static XmlNode SearchChildren(XmlNode parentNode, string nameOfNodeToSearchFor)
		{
			if ((null == parentNode) || (null == nameOfNodeToSearchFor))
				return (null);
			nameOfNodeToSearchFor = nameOfNodeToSearchFor.Trim();
			for (XmlNode child = parentNode.FirstChild; null != child; child = child.NextSibling)
				if (nameOfNodeToSearchFor.Equals(child.Name))
					return (child);
			return (null);
		}

		/// <summary>
		/// The same search, but null arguments and a missing child raise exceptions, so a returned
		/// node is never null.
		/// </summary>
		public static XmlNode SearchChildrenWithThrow(XmlNode parentNode, string nameOfNodeToSearchFor)
		{
			if (null == parentNode)
				throw new ArgumentNullException("parentNode",
					"An XML node must be provided under which to search for children nodes");
			if (null == nameOfNodeToSearchFor)
				throw new ArgumentNullException("nameOfNodeToSearchFor",
					"The name of a child node to search for must be provided");

			XmlNode matchingNode = SearchChildren(parentNode, nameOfNodeToSearchFor);
			if (null == matchingNode)
				throw new XmlNodeNotFoundException(parentNode, nameOfNodeToSearchFor);
			return (matchingNode);
		}

		/// <summary>
		/// Appends the new element as the last child of the document element; nodeName is used as
		/// an element name, not as a path.
		/// </summary>
		public static void AddNode(XmlDocument xmlDoc, string nodeName, string nodeValue)
		{
			XmlElement root = xmlDoc.DocumentElement;
			XmlElement node = xmlDoc.CreateElement(nodeName);
			node.InnerText = nodeValue;
			root.AppendChild(node);
		}

		/// <summary>
		/// nodeName is an XPath relative to the document element; the new child goes under its
		/// first match, or directly under the root when nothing matches.
		/// </summary>
		public static void AppendChildNode(XmlDocument xmlDoc, string nodeName, string childNodeName,
			string childNodeValue)
		{
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode node = root.SelectSingleNode(nodeName);
			XmlNode newNode = xmlDoc.CreateElement(childNodeName);
			newNode.InnerText = childNodeValue;
			if (node != null)
			{
				node.AppendChild(newNode);
			}
			else
			{
				root.AppendChild(newNode);
			}
		}
		/// <summary>
		/// Only the first matching node is changed, and a missing node raises an exception rather
		/// than being created.
		/// </summary>
		public static void UpdateNodeValue(XmlDocument xmlDoc, string nodeName, string nodeValue)
		{
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode node = root.SelectSingleNode(nodeName);
			if (null != node)
				node.InnerText = nodeValue;
			else
				throw new Exception("Can´t find '" + nodeName + "' in '" + xmlDoc.Name + "'");
		}

		/// <summary>
		/// Sets the text of nodeName/childNodeName, creating the parent under the root and then the
		/// child when either is absent.
		/// </summary>
		public static void UpdateChildNodeValue(XmlDocument xmlDoc, string nodeName, string childNodeName, string childNodeValue)
		{
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode node = root.SelectSingleNode(nodeName);
			// If node is existing
			if (node != null)
			{
				// Check if new node is existing
				XmlNode newNode = node.SelectSingleNode(childNodeName);
				// If new node is existing update
				if (newNode != null)
				{
					newNode.InnerText = childNodeValue;
				}
				else
				{
					// Add new Node
					AppendChildNode(xmlDoc, nodeName, childNodeName, childNodeValue);
				}
			}
			// Otherwise node will be created
			else
			{
				// Add new parent node
				// Add new child node
				AppendChildNode(xmlDoc, root.Name, nodeName, "");
				node = root.SelectSingleNode(nodeName);
				XmlNode newNode = node.SelectSingleNode(childNodeName);
				if (newNode != null)
				{
					newNode.InnerText = childNodeValue;
				}
				else
				{
					// Add new Node
					AppendChildNode(xmlDoc, nodeName, childNodeName, childNodeValue);
				}
			}
		}

		/// <summary>
		/// InnerText joins the text of all descendants of the first match, not only its own text
		/// node.
		/// </summary>
		public static string GetNodeValue(XmlDocument xmlDoc, string xmlNode)
		{
			string value = "";
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode node = root.SelectSingleNode(xmlNode);
			if (null != node)
				value = node.InnerText;
			else
				throw new Exception("Can´t find '" + xmlNode + "' in '" + xmlDoc.Name + "'");
			return (value);
		}

		public static string GetChildNodeValue(XmlDocument xmlDoc, string xmlNode, string childNodeName)
		{
			string value = "";
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode node = root.SelectSingleNode(xmlNode);
			if (node != null)
			{
				XmlNode child = node.SelectSingleNode(childNodeName);
				if (null != child)
					value = child.InnerText;
				else
					throw new Exception("Can´t find '" + childNodeName + "' in '" + xmlDoc.Name + "'");
			}
			else
				throw new Exception("Can´t find '" + xmlNode + "' in '" + xmlDoc.Name + "'");
			return (value);
		}

		/// <summary>
		/// Collects the text of every child matching childNodeName under the first match of
		/// xmlNode. An empty result raises an exception, so an empty array is never returned.
		/// </summary>
		public static string[] GetValuesFromMultipleChildNodes(XmlDocument xmlDoc, string xmlNode, string childNodeName)
		{
			List<string> values = new List<string>();
			XmlNode root = xmlDoc.DocumentElement;
			XmlNode parentNode = root.SelectSingleNode(xmlNode);
			XmlNodeList allChildren = parentNode.SelectNodes(childNodeName);

			foreach (XmlNode child in allChildren)
			{
				if (null != child)
				{
					values.Add(child.InnerText);
				}
				else
					throw new Exception("Can´t find '" + childNodeName + "' in '" + xmlDoc.Name + "'");
			}
			
			if (values.Count > 0)
				return (values.ToArray());
			else
				throw new Exception("Can´t find '" + xmlNode + "' in '" + xmlDoc.Name + "'");
		}

		/// <summary>
		/// Like the method above, but selects directly under the root; no matches is an error, not
		/// an empty array.
		/// </summary>
		public static string[] GetValuesFromMultipleNodes(XmlDocument xmlDoc, string xmlNode)
		{
			List<string> values = new List<string>();
			XmlNode root = xmlDoc.DocumentElement;
			XmlNodeList nodelist=root.SelectNodes(xmlNode);
			
			foreach (XmlNode node in nodelist)
			{
				values.Add(node.InnerText);
			}
			
			if (values.Count > 0)
				return (values.ToArray());
			else
				throw new Exception("Can´t find '" + xmlNode + "' in '" + xmlDoc.Name + "'");
		}

		/// <summary>
		/// Sets an attribute on the first direct child of the given name, creating the child and
		/// the attribute when missing. Returns whether anything in the document changed.
		/// </summary>
		public static bool UpdateAttribute(XmlDocument currentDoc, XmlNode parentNode,
			string nameOfNodeToUpdate, string attributeName,
			string newValue)
		{
			if ((null == currentDoc) || (null == parentNode))
				return (false);

			// Stays false only when the child and attribute both exist and the attribute already
			// holds newValue.
			bool checkedOutOfFile = false;
			nameOfNodeToUpdate = nameOfNodeToUpdate.Trim();
			XmlNode childNode = SearchChildren(parentNode, nameOfNodeToUpdate);
				// returns the first node with a matching name
			if (null == childNode)
			{
				XmlElement newElement = currentDoc.CreateElement(nameOfNodeToUpdate);
				parentNode.AppendChild(newElement);
				checkedOutOfFile = true;
				childNode = newElement;
			}
			attributeName = attributeName.Trim();
			XmlNode itemWithAttributeToWrite = childNode.Attributes.GetNamedItem(attributeName);
			if (null == itemWithAttributeToWrite)
			{
				XmlAttribute newAttribute = currentDoc.CreateAttribute(attributeName);
				childNode.Attributes.Append(newAttribute);
				checkedOutOfFile = true;
				itemWithAttributeToWrite = newAttribute;
			}
			// A freshly created attribute has an empty value, so it is written unless newValue is
			// also empty.
			if (!itemWithAttributeToWrite.Value.Equals(newValue))
			{
				itemWithAttributeToWrite.Value = newValue;
				checkedOutOfFile = true;
			}
			return (checkedOutOfFile);
		}

		/// <summary>
		/// Always writes a full start and end tag pair, so an empty value still produces
		/// &lt;name&gt;&lt;/name&gt;.
		/// </summary>
		public static void WriteElementExplicitly(XmlWriter writer, string name, string value, 
			XmlAttributeCollection attributes)
		{
			if ((null == writer) || (null == name))
				return;
			writer.WriteStartElement(name);
			if (null != attributes)
				foreach (XmlAttribute att in attributes)
					writer.WriteAttributeString(att.Name, att.Value);
			// A literal "&quot;" in the value is turned back into a quote; the writer then escapes
			// text as usual.
			writer.WriteString((null == value) 
								? "" 
							   	:value.Replace("&quot;", "\""));
			writer.WriteFullEndElement();
		}

		/// <summary>
		/// Flattens the node: child elements are not written, only their combined text.
		/// </summary>
		public static void WriteNodeExplicitly(XmlWriter writer, XmlNode nodeToWrite)
		{
			if (null == nodeToWrite)
				return;
			WriteElementExplicitly(writer, nodeToWrite.Name, nodeToWrite.InnerText, nodeToWrite.Attributes);
		}

		/// <summary>
		/// Markers that RemoveCDataTags uses to find a CDATA section inside text.
		/// </summary>
		private static string ourCDataOpeningTag = "<![CDATA[";
		private static string ourCDataClosingTag = "]]>";
		/// <summary>
		/// Writes the node and its subtree recursively. Text and CDATA nodes become escaped text;
		/// every other node is written as an element named after it, with its attributes and
		/// children.
		/// </summary>
		public static void WriteNodeAndChildrenExplicitly(XmlWriter writer, XmlNode nodeToWrite)
		{
			if ((null == writer) || (null == nodeToWrite))
				return;
			if (null == nodeToWrite.Name)
				return;
			// Text and CDATA nodes pass these checks because their names are "#text" and
			// "#cdata-section".
			if (1 > nodeToWrite.Name.Length)
				return;
			if ((XmlNodeType.CDATA == nodeToWrite.NodeType)
				|| (XmlNodeType.Text == nodeToWrite.NodeType))
			{
				string currentValueToWrite = nodeToWrite.Value;
				if (XmlNodeType.CDATA == nodeToWrite.NodeType)
					currentValueToWrite = RemoveCDataTags(currentValueToWrite);
				// Stored entity text is changed back to characters before writing. "&amp;#013;" is
				// replaced first, so "&amp;#013;" becomes "\r" and not "&\r". The writer escapes
				// '<', '>' and '&' itself.
				writer.WriteString
				(
					currentValueToWrite
						.Replace("&amp;#013;", "\r")
						.Replace("&#013;", "\r")
						.Replace("&amp;#010;", "\n")
						.Replace("&#010;", "\n")
						.Replace("&quot;", "\"")
						.Replace("apos;", "'")
						.Replace("&amp;'", "'")
						.Replace("&amp;lt;", "&lt;")
						.Replace("&amp;#013;", "\r")
						.Replace("&amp;gt;", "&gt;")
				);
				return;
			}
			writer.WriteStartElement(nodeToWrite.Name);
			if (null != nodeToWrite.Attributes)
				foreach (XmlAttribute attribute in nodeToWrite.Attributes)
					writer.WriteAttributeString(attribute.Name, attribute.Value);
			for (XmlNode currentChild = nodeToWrite.FirstChild;
			     null != currentChild;
			     currentChild = currentChild.NextSibling)
			{
				WriteNodeAndChildrenExplicitly(writer, currentChild);
				// Flushing after each child pushes output to the underlying stream as the tree is
				// walked.
				writer.Flush();
			}
			writer.WriteFullEndElement();
		}

		/// <summary>
		/// Maps one character to the five predefined XML escapes or to numeric references for tab,
		/// line feed, vertical tab, form feed and carriage return; any other character comes back
		/// as itself.
		/// </summary>
		public static string CharToXmlString(char c)
		{
			if ('"' == c)
				return ("&quot;");
			else if ('&' == c)
				return ("&amp;");
			else if ('\'' == c)
				return ("&apos;");
			else if ('<' == c)
				return ("&lt;");
			else if ('>' == c)
				return ("&gt;");
			else if ('\x0009' == c)
				return ("&#009;");
			else if ('\x000A' == c)
				return ("&#010;");
			else if ('\x000B' == c)
				return ("&#011;");
			else if ('\x000C' == c)
				return ("&#012;");
			else if ('\x000D' == c)
				return ("&#013;");
			return (c.ToString());
		}

		/// <summary>
		/// Unwraps the first CDATA section, escaping '&lt;' and '&gt;' inside it, then recurses so
		/// later sections are unwrapped too; "a&lt;![CDATA[&lt;b&gt;]]&gt;c" becomes
		/// "a&amp;lt;b&amp;gt;c". A closing marker found before the opening one leaves the text
		/// unchanged.
		/// </summary>
		public static string RemoveCDataTags(string expressionToFilter)
		{
			if (null == expressionToFilter)
				return (null);
			int cdataTagLoc = expressionToFilter.IndexOf(ourCDataOpeningTag);
			// A tag at any index, including 0, is unwrapped.
			if (0 <= cdataTagLoc)
			{
				int closeCDataTagLoc = expressionToFilter.IndexOf(ourCDataClosingTag);
				if (closeCDataTagLoc > cdataTagLoc)
				{//Only support this for one nest at the moment.
					return (RemoveCDataTags(expressionToFilter.Substring(0, cdataTagLoc)
					                        + expressionToFilter.Substring
						                        (cdataTagLoc + ourCDataOpeningTag.Length,
						                         closeCDataTagLoc - (cdataTagLoc + ourCDataOpeningTag.Length))
						                        .Replace("apos;", "'")
						                        .Replace("<", "&lt;")
						                        .Replace(">", "&gt;")
					                        + expressionToFilter.Substring
						                        (closeCDataTagLoc + ourCDataClosingTag.Length)));
				}
			}
			return (expressionToFilter);
		}

		/// <summary>
		/// The element is created but not attached to the document tree.
		/// </summary>
		public static XmlElement CreateNodeWithAttribute(XmlDocument doc, string nodeName,
			string attributeName, string attributeValue)
		{
			XmlElement newNode = doc.CreateElement(nodeName);
			newNode.SetAttribute(attributeName, attributeValue);
			return (newNode);
		}

		/// <summary>
		/// Returns defaultValue when the path under parent matches nothing; otherwise convert
		/// receives the matched node's Value.
		/// </summary>
		public static T XmlValueOrDefault<T>(XmlNode parent, string nodeName, Func<string, T> convert, T defaultValue)
		{
			var currentNode = parent.SelectSingleNode(nodeName);
			if (currentNode == null) return defaultValue;
			return convert(currentNode.Value);
		}

		/// <summary>
		/// Falls back to defaultValue when either the node or the attribute is missing; exceptions
		/// from convert are not caught.
		/// </summary>
		public static T XmlAttributeValueOrDefault<T>(XmlNode parent, string nodeName, string attributeName,  Func<string, T> convert, T defaultValue)
		{
			var currentNode = parent.SelectSingleNode(nodeName);
			if (currentNode == null) return defaultValue;
			var attribute = currentNode.Attributes[attributeName];
			if (attribute == null) return defaultValue;
			return convert(attribute.Value);
		}
		
		public static T XmlAttributeValueOrDefault<T>(XmlNode node, string attributeName,  Func<string, T> convert, T defaultValue)
		{
			var attribute = node.Attributes[attributeName];
			if (attribute == null) return defaultValue;
			return convert(attribute.Value);
		}

		/// <summary>
		/// A null node and a missing sub node both return the default.
		/// </summary>
		public static string GetSubNodeInnerText(XmlNode node, string subNodeName, string defaultInnerText)
		{
			if (node == null) 
				return defaultInnerText;
			var subNode = node.SelectSingleNode(subNodeName);
			if (subNode == null)
				return defaultInnerText;

			return subNode.InnerText;
		}
	}
}
