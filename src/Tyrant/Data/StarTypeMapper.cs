/*
 * Maps each "star_type" element under the root to a StarType holding its id, name and description,
 * returned as a flat list in XML order.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class StarTypeMapper : IDataMapper
	{			
		public StarTypeMapper() : base() { }
		
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("star_type"))
			{
                xmlObjects.Add(Map(node as XmlElement) as StarType);
			}
			
			return xmlObjects;
		}
		
		public XmlObject Map(XmlElement element)
		{
            return new StarType
			{
				ID = element.NodeToInt("id"),
				Name = element.NodeToString("name"),
				Desc = element.NodeToString("desc")
			};
        }
    }
}
