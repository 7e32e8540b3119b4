using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps codex_entry children of the root into CodexEntries: the title and text, the category
	/// ID, and the mission that must be completed first (0 for none).
	/// </summary>
	public class CodexEntryMapper : IDataMapper
	{
		public CodexEntryMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("codex_entry"))
			{
				xmlObjects.Add(Map(node as XmlElement) as CodexEntry);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			return new CodexEntry
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				Desc = element.NodeToString("desc"),
				category = element.NodeToInt("category"),
				requireMission = element.NodeToInt("require_mission")
			};
		}
	}
}
