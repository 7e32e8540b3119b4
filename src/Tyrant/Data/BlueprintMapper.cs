using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps blueprint children of the root: the card a blueprint makes, its requirement, and the
	/// (id, number) pairs of what it uses.
	/// </summary>
	public class BlueprintMapper : IDataMapper
	{
		public BlueprintMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("blueprint"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Blueprint);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			var blueprint = new Blueprint();

			blueprint.ID = element.NodeToInt("id");
			blueprint.Name = element.NodeToString("name");
			blueprint.card = element.NodeToInt("card");
			blueprint.req = element.NodeToInt("req");

			// One pair per resource element, in document order; unlike RecipeMapper the number is
			// kept as one count, not expanded per level.
			foreach (XmlNode resourceNode in element.SelectAllNodes("resource"))
			{
				blueprint.resources.Add(new KeyValuePair<int, int>(resourceNode.OwnAttributeToInt("id"), resourceNode.OwnAttributeToInt("number")));
			}

			return blueprint;
		}
	}
}
