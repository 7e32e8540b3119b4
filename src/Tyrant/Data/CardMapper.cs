using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps card elements into Cards with their skills. The tags follow the names of the server's
	/// card data (APIResponse.loadExtraCardData): base_card is the first level of the card and
	/// defaults to the card itself, prev_card the level it upgrades from, and a missing rarity
	/// reads 1.
	/// </summary>
	public class CardMapper : IDataMapper
	{
		public CardMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("card"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Card);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			var card = new Card();
			var xmlNode = element as XmlNode;

			card.ID = xmlNode.NodeToInt("id");
			card.Name = xmlNode.NodeToString("name");
			card.Picture = xmlNode.NodeToString("picture");
			card.BundleID = xmlNode.AttributeToInt("picture", "asset_bundle");

			card.Attack = xmlNode.NodeToInt("attack");
			card.Health = xmlNode.NodeToInt("health");
			card.Cost = xmlNode.NodeToInt("cost");
			card.Reserve = xmlNode.NodeToInt("reserve");
			card.IsUnique = xmlNode.NodeToBool("unique");
			card.Rarity = xmlNode.NodeToInt("rarity", 1);

			card.Type = xmlNode.NodeToInt("type");
			card.CardType = xmlNode.NodeToInt("card_type");
			card.CardSubType = xmlNode.NodeToInt("sub_type");
			card.CardSet = xmlNode.NodeToInt("set");

			card.Level = xmlNode.NodeToInt("level");
			card.FusionLevel = xmlNode.NodeToInt("fusion_level");
			card.ParentID = xmlNode.NodeToInt("base_card", card.ID);
			card.UpgradeParentID = xmlNode.NodeToInt("prev_card");
			card.NextUpgradeID = xmlNode.NodeToInt("next_card");
			card.TotalUpgrades = xmlNode.NodeToInt("num_upgrades");

			card.GoldCost = xmlNode.NodeToInt("gold_sell_value");
			card.GuildPointCost = xmlNode.NodeToInt("gp_cost");
			card.FortressType = xmlNode.NodeToInt("fortress_type");
			card.CapExclude = xmlNode.NodeToBool("cap_exclude");
			card.NoSalvage = xmlNode.NodeToBool("no_salvage");
			card.BaseCommanderID = xmlNode.NodeToInt("base_commander");

			// One skill element per skill, its values in attributes, kept in document order.
			foreach (XmlNode skillNode in element.SelectAllNodes("skill"))
			{
				var skill = new CardSkill
				{
					SkillID = skillNode.OwnAttributeToString("id"),
					X = skillNode.OwnAttributeToInt("x"),
					Y = skillNode.OwnAttributeToInt("y"),
					N = skillNode.OwnAttributeToInt("n"),
					C = skillNode.OwnAttributeToInt("c"),
					S = skillNode.OwnAttributeToString("s"),
					S2 = skillNode.OwnAttributeToString("s2"),
					All = skillNode.OwnAttributeToInt("all"),
					CardID = skillNode.OwnAttributeToInt("card_id"),
					Trigger = skillNode.OwnAttributeToString("trigger") ?? CardSkill.TRIGGER_NONE
				};

				card.Skills.Add(skill);
			}

			return card;
		}
	}
}
