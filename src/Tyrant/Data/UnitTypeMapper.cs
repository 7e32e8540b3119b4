/*
 * Maps each "unitType" element under the root to a UnitType with id, name and image name, returned
 * as a flat list in XML order.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class UnitTypeMapper : IDataMapper
	{		public UnitTypeMapper() : base() { }
		
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("unitType"))
			{
                xmlObjects.Add(Map(node as XmlElement) as UnitType);
			}
			
			return xmlObjects;
		}
		
		public XmlObject Map(XmlElement element)
		{
            return new UnitType
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				Image = element.NodeToString("image")
			};
		}
	}
}
