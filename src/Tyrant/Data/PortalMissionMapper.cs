/*
 * Reads "portal" elements instead of "mission" ones and reuses MissionMapper's element overload,
 * so each portal is mapped exactly like a mission and returned as a Mission.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class PortalMissionMapper : MissionMapper
	{			
		public PortalMissionMapper() : base() { }
		
		public override List<XmlObject> Map(XmlDocument doc)
        {
			var xmlObjects = new List<XmlObject>();
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("portal"))
			{
                xmlObjects.Add(Map(node as XmlElement) as Mission);
			}
			
			return xmlObjects;
        }
    }
}
