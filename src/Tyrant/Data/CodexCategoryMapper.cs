using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps codex_category children of the root into CodexCategories with id, name and picture.
	/// </summary>
	public class CodexCategoryMapper : IDataMapper
	{
		public CodexCategoryMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("codex_category"))
			{
				xmlObjects.Add(Map(node as XmlElement) as CodexCategory);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			return new CodexCategory
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				picture = element.NodeToString("picture")
			};
		}
	}
}
