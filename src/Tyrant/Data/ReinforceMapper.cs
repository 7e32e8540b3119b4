/*
 * Maps each "reinforce_group" element to a ReinforceGroup whose ID is the commander_id and whose
 * cards list holds one integer per card node.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class ReinforceMapper : IDataMapper
	{			
		public ReinforceMapper() : base() { }
		
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("reinforce_group"))
			{
        		ReinforceGroup reinforceGroup = Map(node as XmlElement) as ReinforceGroup;
                xmlObjects.Add(reinforceGroup);
			}
			
			return xmlObjects;
		}
		
		public XmlObject Map(XmlElement element)
		{
			ReinforceGroup reinforceGroup = new ReinforceGroup();

            reinforceGroup.ID = element.NodeToInt("commander_id");
            reinforceGroup.cards = new List<int>();
			
			foreach (XmlNode cardNode in element.SelectAllNodes("card"))
			{
				// Each card node's own text is read as the integer, not a child element or
				// attribute.
				reinforceGroup.cards.Add(cardNode.OwnNodeToInt(0));
			}

            return reinforceGroup;
        }
    }
}
