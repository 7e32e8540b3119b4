/*
 * Record with level and rarity numbers, salvage and SP cost values, two integer-keyed dictionaries
 * and an item cost pair; the empty constructor leaves both dictionaries null until assigned.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
	public class CardLevel : DorvaDex.Data.XmlObject
	{
		public CardLevel() : base()
		{
		}
		
		public int Level { get; set; }
		
		public int Rarity { get; set; }
		
		public int Salvage { get; set; }
		
		public int SPCost { get; set; }

        public Dictionary<int, int> BuybackCost { get; set; }
		
		public Dictionary<int, int> FusionSalvage { get; set; }
		
		public KeyValuePair<int, int> ItemCost { get; set; } // <id, count>
		
	}
}
