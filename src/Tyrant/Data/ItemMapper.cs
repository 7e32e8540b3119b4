using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps item children of the root into Items. The icon's asset bundle is an attribute of the
	/// icon element, as MissionMapper reads combatBG and monster.
	/// </summary>
	public class ItemMapper : IDataMapper
	{
		public ItemMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("item"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Item);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			var item = new Item();
			var xmlNode = element as XmlNode;

			item.ID = xmlNode.NodeToInt("id");
			item.Name = xmlNode.NodeToString("name");
			item.Desc = xmlNode.NodeToString("desc");

			item.Icon = xmlNode.NodeToString("icon");
			item.Bundle = xmlNode.AttributeToInt("icon", "asset_bundle");
			item.picture = xmlNode.NodeToString("picture");
			item.pictureLG = xmlNode.NodeToString("picture_lg");
			item.webPicture = xmlNode.NodeToString("web_picture");

			// 0 means the item gives no card.
			item.giveCard = xmlNode.NodeToInt("give_card");
			item.Usable = xmlNode.NodeToBool("usable");
			item.ShowInInventory = xmlNode.NodeToBool("show_in_inventory");
			item.ConsumeAmount = xmlNode.NodeToInt("consume_amount");

			return item;
		}
	}
}
