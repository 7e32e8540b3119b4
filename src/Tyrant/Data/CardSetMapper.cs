using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps card_set children of the root into CardSets with id, name, icon and visible flag.
	/// </summary>
	public class CardSetMapper : IDataMapper
	{
		public CardSetMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("card_set"))
			{
				xmlObjects.Add(Map(node as XmlElement) as CardSet);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			return new CardSet
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				Icon = element.NodeToString("icon"),
				// An absent visible tag leaves the set hidden.
				Visible = element.NodeToBool("visible", false)
			};
		}
	}
}
