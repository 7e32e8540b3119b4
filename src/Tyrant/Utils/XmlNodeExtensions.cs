using System.Collections;
using System.Globalization;
using System.Xml;

namespace Tyrant.Utils
{
	/// <summary>
	/// Readers for the static-data mappers. Node* read the text of the first child element with the
	/// given name, Attribute* an attribute of that child, OwnAttribute* and OwnNode* the node itself.
	/// A missing child or attribute, empty text, or text that does not parse gives the default.
	/// Text is read as is; ints and bools ignore surrounding white space.
	/// </summary>
	public static class XmlNodeExtensions
	{
		public static string NodeToString(this XmlNode node, string childName)
		{
			return NodeToString(node, childName, string.Empty);
		}

		public static string NodeToString(this XmlNode node, string childName, string defaultValue)
		{
			return TextOrDefault(FindChild(node, childName), defaultValue);
		}

		public static int NodeToInt(this XmlNode node, string childName)
		{
			return NodeToInt(node, childName, 0);
		}

		public static int NodeToInt(this XmlNode node, string childName, int defaultValue)
		{
			return ParseInt(TextOrDefault(FindChild(node, childName), null), defaultValue);
		}

		public static bool NodeToBool(this XmlNode node, string childName)
		{
			return NodeToBool(node, childName, false);
		}

		public static bool NodeToBool(this XmlNode node, string childName, bool defaultValue)
		{
			return ParseBool(TextOrDefault(FindChild(node, childName), null), defaultValue);
		}

		/// <summary>
		/// Null when the child or the attribute is missing.
		/// </summary>
		public static string AttributeToString(this XmlNode node, string childName, string attributeName)
		{
			return GetAttribute(FindChild(node, childName), attributeName);
		}

		public static int AttributeToInt(this XmlNode node, string childName, string attributeName)
		{
			return ParseInt(GetAttribute(FindChild(node, childName), attributeName), 0);
		}

		public static bool AttributeToBool(this XmlNode node, string childName, string attributeName)
		{
			return ParseBool(GetAttribute(FindChild(node, childName), attributeName), false);
		}

		/// <summary>
		/// Null when the attribute is missing; an empty attribute gives an empty string.
		/// </summary>
		public static string OwnAttributeToString(this XmlNode node, string attributeName)
		{
			return GetAttribute(node, attributeName);
		}

		public static int OwnAttributeToInt(this XmlNode node, string attributeName)
		{
			return OwnAttributeToInt(node, attributeName, 0);
		}

		public static int OwnAttributeToInt(this XmlNode node, string attributeName, int defaultValue)
		{
			return ParseInt(GetAttribute(node, attributeName), defaultValue);
		}

		public static string OwnNodeToString(this XmlNode node, string defaultValue)
		{
			return TextOrDefault(node, defaultValue);
		}

		public static int OwnNodeToInt(this XmlNode node, int defaultValue)
		{
			return ParseInt(TextOrDefault(node, null), defaultValue);
		}

		/// <summary>
		/// SelectNodes; a null node or no result gives an empty list, so the result can always be
		/// enumerated.
		/// </summary>
		public static XmlNodeList SelectAllNodes(this XmlNode node, string xpath)
		{
			XmlNodeList nodes = node != null ? node.SelectNodes(xpath) : null;
			return nodes ?? EmptyNodeList.Instance;
		}

		/// <summary>
		/// SelectSingleNode (null when nothing matches). A plain element name is looked up among the
		/// child elements directly instead of compiling an XPath expression.
		/// </summary>
		public static XmlNode OptimSelectSingleNode(this XmlNode node, string xpath)
		{
			if (node == null)
			{
				return null;
			}
			if (IsPlainName(xpath))
			{
				return FindChild(node, xpath);
			}
			return node.SelectSingleNode(xpath);
		}

		/// <summary>
		/// First child element with that name, as the XPath "name" would select it.
		/// </summary>
		private static XmlNode FindChild(XmlNode node, string childName)
		{
			if (node == null || string.IsNullOrEmpty(childName))
			{
				return null;
			}
			if (!IsPlainName(childName))
			{
				return node.SelectSingleNode(childName);
			}
			for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
			{
				if (child.NodeType == XmlNodeType.Element && child.LocalName == childName && child.NamespaceURI.Length == 0)
				{
					return child;
				}
			}
			return null;
		}

		private static bool IsPlainName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			foreach (char c in name)
			{
				if (!(char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.'))
				{
					return false;
				}
			}
			return name != "." && name != "..";
		}

		private static string TextOrDefault(XmlNode node, string defaultValue)
		{
			if (node == null)
			{
				return defaultValue;
			}
			string text = node.InnerText;
			return string.IsNullOrEmpty(text) ? defaultValue : text;
		}

		private static string GetAttribute(XmlNode node, string attributeName)
		{
			if (node == null || node.Attributes == null || attributeName == null)
			{
				return null;
			}
			XmlAttribute attribute = node.Attributes[attributeName];
			return attribute != null ? attribute.Value : null;
		}

		private static int ParseInt(string text, int defaultValue)
		{
			int value;
			if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return defaultValue;
		}

		/// <summary>
		/// "true"/"false" in any case, or an integer where anything but 0 is true.
		/// </summary>
		private static bool ParseBool(string text, bool defaultValue)
		{
			if (text == null)
			{
				return defaultValue;
			}
			text = text.Trim();
			bool flag;
			if (bool.TryParse(text, out flag))
			{
				return flag;
			}
			int number;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return number != 0;
			}
			return defaultValue;
		}

		private sealed class EmptyNodeList : XmlNodeList
		{
			public static readonly EmptyNodeList Instance = new EmptyNodeList();

			public override int Count
			{
				get { return 0; }
			}

			public override XmlNode Item(int index)
			{
				return null;
			}

			public override IEnumerator GetEnumerator()
			{
				return new XmlNode[0].GetEnumerator();
			}
		}
	}
}
