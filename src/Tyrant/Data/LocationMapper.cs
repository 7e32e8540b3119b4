using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// Maps location children of the root into Locations: the map background and its asset bundle,
	/// the effect position, the nav name, the mission that unlocks the location, and a map per
	/// event phase.
	/// </summary>
	public class LocationMapper : IDataMapper
	{
		public LocationMapper() : base() { }

		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();

			foreach (XmlNode node in doc.DocumentElement.SelectNodes("location"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Location);
			}

			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			var location = new Location();
			var xmlNode = element as XmlNode;

			location.ID = xmlNode.NodeToInt("id");
			location.Name = xmlNode.NodeToString("name");

			location.MapBG = xmlNode.NodeToString("map_bg");
			location.MapBundle = xmlNode.AttributeToInt("map_bg", "asset_bundle");
			location.EffectX = xmlNode.NodeToInt("effect_x");
			location.EffectY = xmlNode.NodeToInt("effect_y");
			location.Nav = xmlNode.NodeToString("nav");

			// 0 means the location needs no mission.
			location.ReqMissionID = xmlNode.NodeToInt("req");

			// <phase_map phase_id="2" asset_bundle="1">map name</phase_map>, one per event phase. A
			// repeated phase keeps the last entry.
			location.PhaseMaps = new Dictionary<int, string>();
			location.PhaseBundles = new Dictionary<int, int>();
			foreach (XmlNode phaseNode in element.SelectAllNodes("phase_map"))
			{
				int phaseID = phaseNode.OwnAttributeToInt("phase_id");
				location.PhaseMaps[phaseID] = phaseNode.OwnNodeToString(string.Empty);
				location.PhaseBundles[phaseID] = phaseNode.OwnAttributeToInt("asset_bundle");
			}

			return location;
		}
	}
}
