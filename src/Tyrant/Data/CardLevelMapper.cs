using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps card_level elements: the salvage, SP and item costs of one level of one rarity, and the
	/// buyback cost and salvage value per fusion level.
	/// </summary>
	public class CardLevelMapper : IDataMapper
	{
		public CardLevelMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("card_level"))
			{
				xmlObjects.Add(Map(node as XmlElement) as CardLevel);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			var cardLevel = new CardLevel();
			var xmlNode = element as XmlNode;

			cardLevel.Level = xmlNode.NodeToInt("level");
			cardLevel.Rarity = xmlNode.NodeToInt("rarity");
			cardLevel.Salvage = xmlNode.NodeToInt("salvage");
			cardLevel.SPCost = xmlNode.NodeToInt("sp_cost");

			// <item_cost id="item" count="n"/>; without it the pair stays (0, 0).
			cardLevel.ItemCost = new KeyValuePair<int, int>(xmlNode.AttributeToInt("item_cost", "id"), xmlNode.AttributeToInt("item_cost", "count"));

			// Both tables are keyed by the fusion_level attribute and hold the element's text, e.g.
			// <buyback_cost fusion_level="1">40</buyback_cost>. A repeated fusion level keeps the
			// last value.
			cardLevel.BuybackCost = new Dictionary<int, int>();
			foreach (XmlNode costNode in element.SelectAllNodes("buyback_cost"))
			{
				cardLevel.BuybackCost[costNode.OwnAttributeToInt("fusion_level")] = costNode.OwnNodeToInt(0);
			}

			cardLevel.FusionSalvage = new Dictionary<int, int>();
			foreach (XmlNode salvageNode in element.SelectAllNodes("fusion_salvage"))
			{
				cardLevel.FusionSalvage[salvageNode.OwnAttributeToInt("fusion_level")] = salvageNode.OwnNodeToInt(0);
			}

			return cardLevel;
		}
	}
}
