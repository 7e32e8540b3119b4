using System;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Utils;
using UnityEngine;
using DorvaDex.Data;

namespace Tyrant.Data
{
	/// <summary>
	/// Card型
	/// </summary>
	[Serializable()]
	public class Card : XmlObject
	{
		/// <summary>
		/// Name and Skills are set up so a fresh card has an empty name and an empty skill list
		/// rather than nulls.
		/// </summary>
		public Card() : base() 
		{
			Name = string.Empty;
			Skills = new List<CardSkill>();
		}

		#region Mapped properties

		/// <summary>
		/// カードのレベル
		/// </summary>
		public int Level { get; set; }

		/// <summary>
		/// Parent of this card if a different level of it already exists
		/// </summary>
		public int ParentID { get; set; }

		/// <summary>
		/// 前進先のID
		/// </summary>
        public int UpgradeParentID { get; set; }

        public int NextUpgradeID { get; set; }

        public int TotalUpgrades { get; set; }

		/// <summary>
		/// Picture Name
		/// </summary>
		public string Picture { get; set; }

        /// <summary>
        /// Which AssetBundle we should get this card art from
        /// </summary>
        public int BundleID { get; set; }

		/// <summary>
		/// Attack of this card
		/// </summary>
		public int Attack { get; set; }

		/// <summary>
		/// Health (defense) of this card
		/// </summary>
		public int Health { get; set; }

		/// <summary>
		/// Cost of this card
		/// </summary>
		public int Cost { get; set; }
		
		/// <summary>
		/// Reserve cost of ewuipping this card
		/// </summary>
		public int Reserve { get; set; }

		/// <summary>
		/// Whether the card is unique
		/// </summary>
		public bool IsUnique { get; set; }
		
		/// <summary>
		/// Fusion level of this card
		/// </summary>
		public int FusionLevel { get; set; }

		/// <summary>
		/// Rarity of this card
		/// </summary>
		public int Rarity { get; set; }

		/// <summary>
		/// Gold Cost of this card
		/// </summary>
		public int GoldCost { get; set; }
		
		/// <summary>
		/// Guild Point Cost of this card
		/// </summary>
		public int GuildPointCost { get; set; }
		
		public int FortressType { get; set; }
							
		/// <summary>
		/// Faction of this card
		/// </summary>
		public int Type { get; set; }

		/// <summary>
		/// Type of card this is (Commander, Assault, etc)
		/// </summary>
		/// <value>The type of the card.</value>
		public int CardType { get; set; }
		/// <summary>
		/// Set this card belongs to
		/// </summary>
		public int CardSet { get; set; }
		public int CardSubType { get; set; }
		
		public bool CapExclude { get; set; }
		
		public bool NoSalvage { get; set; }
		
		public int BaseCommanderID { get; set; }
		
		/// <summary>
		/// Ordered List of learned skills.
		/// </summary>        
		public List<CardSkill> Skills { get; set; }
		#endregion

		#region Extended properties
		/// <summary>
		/// 1000 - 2000 and 25000 - 30000
		/// </summary>
		/// <value><c>true</c> if this instance is commander; otherwise, <c>false</c>.</value>
		public bool IsCommander 
		{ 
			get 
			{ 
				// Upper bounds are exclusive, so ID 2000 is a structure and ID 30000 an assault
				// card.
				return (ID >= 1000 && ID < 2000) || (ID >= 25000 && ID < 30000);
			} 
		}
		

		public bool IsDominion 
		{ 
			get 
			{ 
				// Both ends are inclusive here: 50000 and 51000 are both Dominion.
				return ID >= 50000 && ID <= 51000;
			} 
		}
						
		/// <summary>
		/// 2000 - 3000 and 8000 - 10000 and 17000 - 25000
		/// </summary>
		/// <value><c>true</c> if this instance is structure; otherwise, <c>false</c>.</value>
		public bool IsStructure 
		{ 
			get 
			{ 
				// Dominion IDs count as structures, although they lie inside the 30000+ assault
				// band.
				return ((ID >= 2000 && ID < 3000) || 
					(ID >= 8000 && ID < 10000) ||
					(ID >= 17000 && ID < 25000) ||
					this.IsDominion);
			} 
		}

		/// <summary>
		/// 3000 - 4000
		/// </summary>
		/// <value><c>true</c> if this instance is action; otherwise, <c>false</c>.</value>
		public bool IsAction 
		{ 
			get { return ID >= 3000 && ID < 4000; } 
		}

		/// <summary>
		/// 0 - 1000, 4000 - 8000, 10000 - 17000 and 30000+, excluding Dominion
		/// </summary>
		/// <value><c>true</c> if this instance is assualt; otherwise, <c>false</c>.</value>
		public bool IsAssault 
		{ 
			get 
			{ 
				// With Dominion excluded, every ID, including negatives, falls in exactly one of
				// commander, structure, action or assault.
				return	((ID < 1000 || 
					(ID >= 4000 && ID < 8000) ||
					(ID >= 10000 && ID < 17000) ||
					(ID >= 30000)) && 
					!this.IsDominion);
			} 
		}		

		/// <summary>
		/// Rarity of the card, descriptive.
		/// </summary>
		/// <value>The rarity description.</value>
		public string RarityDescription
		{
			get 
			{
                // Rarities outside 1–6, such as 0, fall back to "common".
                switch (Rarity)
                {
                    case 1: return "common";
                    case 2: return "uncommon";
                    case 3: return "rare";
                    case 4: return "legendary";
					case 5: return "vindicator";
					case 6: return "mythic";
                    default: return "common";
                }
            }
		}
		
		public string RarityDescriptionCamelCase
		{
			get 
			{
                // These labels are not the capitalized forms of the ones above: rarity 2 is "Rare"
                // here but "uncommon" there. Changing case does not convert one into the other.
                switch (Rarity)
                {
                    case 1: return "Common";
                    case 2: return "Rare";
                    case 3: return "Epic";
                    case 4: return "Legendary";
					case 5: return "Vindicator";
					case 6: return "Mythic";
                    default: return "Common";
                }
            }
		}
		
		public bool UsesHealth
		{
			// Only action cards go without health; every other category uses it.
			get { return !this.IsAction; }
		}
		
		public bool HasDelay
		{
			// Any positive Cost counts as a delay; 0 or below means none.
			get { return this.Cost > 0; }
		}
		
		/// <summary>
		/// Commander * 100000000 + Rarity * 10000000 + faction sort ID * 1000000 + ID
		/// </summary>
		/// <value>The sort field.</value>
		public int SortField
		{
			// Example: a commander with rarity 4, faction sort ID 2 and ID 1005 gives 100000000 +
			// 40000000 + 2000000 + 1005 = 142001005. IDs of 1000000 or more would spill into the
			// faction digit.
			get { return ((IsCommander ? 100000000 : 0) + (Rarity * 10000000) + (FactionToSortID() * 1000000) + ID); }
		}
		#endregion

		public int FactionToSortID()
		{
			// Reorders factions for sorting. A Type not matched here is returned unchanged and
			// sorts by its own value.
			switch(Type)
			{
				case (int)Faction.Imperial://1 is Imperial Faction
					return 2;
				case (int)Faction.Raider: //2 is Raider
					return 3;
				case 3: //3 is Bloodthirsty
					return 1;
				case 4: //4 is Xeno
					return 5;
				case 5: //5 is Righteous
					return 4;
				default:
					return Type;
			}
		}

		public override string ToString()
		{
            // Skills prints through List's ToString, which shows the type name, not the skills.
            return base.ToString() + String.Format("[Card: Level={0}, UpgradeParentID={1}, Picture={2}, Attack={3}, Health={4}, Cost={5}, Reserve={6}, IsUnique={7}, Rarity={8}, GoldCost={9}, Type={10}, CardSet={11}, Skills={12}]", Level, UpgradeParentID, Picture, Attack, Health, Cost, Reserve, IsUnique, Rarity, GoldCost, Type, CardSet, Skills);
		}
	}
}
