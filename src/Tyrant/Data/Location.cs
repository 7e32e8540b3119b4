/*
 * Map location record with a background name and bundle, effect coordinates, a nav string, a
 * required mission, and per-phase map names and bundles keyed by integer; the constructor leaves
 * both dictionaries null.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class Location : XmlObject
	{
		public Location() : base() { }
		
		#region Mapped properties
		public string MapBG { get; set; }
		public int MapBundle { get; set; }
		public int EffectX { get; set; }
		public int EffectY { get; set; }
		public string Nav { get; set; }
		
		public int ReqMissionID { get; set; }
		
		public Dictionary<int, string> PhaseMaps { get; set; }
		
		public Dictionary<int, int> PhaseBundles { get; set; }
		#endregion
	}
}
