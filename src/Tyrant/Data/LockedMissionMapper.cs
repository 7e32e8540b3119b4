using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Reuses MissionMapper's element mapping; only the root child tag differs, "locked_mission"
	/// instead of "mission".
	/// </summary>
	public class LockedMissionMapper : MissionMapper
	{
		public LockedMissionMapper() : base() { }

		public override List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("locked_mission"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Mission);
			}

			return xmlObjects;
		}
	}
}
