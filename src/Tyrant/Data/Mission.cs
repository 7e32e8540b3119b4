/*
 * Plain data holder for a mission read through the XmlObject base: location, costs and rewards,
 * required event and mission, two speech lists, an enemy card deck, and art and combat asset
 * names. Every property except Picture sits on a private field whose setter assigns only when the
 * new value differs, so setting an equal value does nothing, and no setter has any other effect.
 * Nothing here fills the values; they keep their defaults (0, false or null) until a caller sets
 * them.
 */
namespace Tyrant.Data
{
	
	public class Mission : DorvaDex.Data.XmlObject
	{
		public Mission()
		{
		}
		
		/// <summary>
		/// Auto-property with no backing field, unlike the rest of the class; it starts null.
		/// </summary>
		public string Picture
		{
			get;
			set;
		}
		
		int locationID;
		
		public int LocationID
		{
			get{ return this.locationID; }
			set
			{
				if( this.locationID != value )
				{
					this.locationID = value;
				}
			}
		}
		
		int numToComplete;
		
		public int NumToComplete
		{
			get{ return this.numToComplete; }
			set
			{
				if( this.numToComplete != value )
				{
					this.numToComplete = value;
				}
			}
		}
		
		int x;
		
		public int X
		{
			get{ return this.x; }
			set
			{
				if( this.x != value )
				{
					this.x = value;
				}
			}
		}
		
		int y;
		
		public int Y
		{
			get{ return this.y; }
			set
			{
				if( this.y != value )
				{
					this.y = value;
				}
			}
		}
		
		int xP;
		
		public int XP
		{
			get{ return this.xP; }
			set
			{
				if( this.xP != value )
				{
					this.xP = value;
				}
			}
		}
		
		int energy;
		
		public int Energy
		{
			get{ return this.energy; }
			set
			{
				if( this.energy != value )
				{
					this.energy = value;
				}
			}
		}
		
		int money;
		
		public int Money
		{
			get{ return this.money; }
			set
			{
				if( this.money != value )
				{
					this.money = value;
				}
			}
		}
		
		int itemID;
		
		public int ItemID
		{
			get{ return this.itemID; }
			set
			{
				if( this.itemID != value )
				{
					this.itemID = value;
				}
			}
		}
		
		int commanderID;
		
		public int CommanderID
		{
			get{ return this.commanderID; }
			set
			{
				if( this.commanderID != value )
				{
					this.commanderID = value;
				}
			}
		}
		
		int missionType;
		
		public int MissionType
		{
			get{ return this.missionType; }
			set
			{
				if( this.missionType != value )
				{
					this.missionType = value;
				}
			}
		}
		
		/// <summary>
		/// Start and end are kept as 64-bit values, and nothing here checks that EndTime comes
		/// after StartTime.
		/// </summary>
		long startTime;
		
		public long StartTime
		{
			get{ return this.startTime; }
			set
			{
				if( this.startTime != value )
				{
					this.startTime = value;
				}
			}
		}
		
		long endTime;
		
		public long EndTime
		{
			get{ return this.endTime; }
			set
			{
				if( this.endTime != value )
				{
					this.endTime = value;
				}
			}
		}
		
		int reqEventID;
		
		public int ReqEventID
		{
			get{ return this.reqEventID; }
			set
			{
				if( this.reqEventID != value )
				{
					this.reqEventID = value;
				}
			}
		}
		
		int reqEventPhase;
		
		public int ReqEventPhase
		{
			get{ return this.reqEventPhase; }
			set
			{
				if( this.reqEventPhase != value )
				{
					this.reqEventPhase = value;
				}
			}
		}
		
		/// <summary>
		/// Speech and SpeechComplete are separate lists. Setting one never touches the other, and
		/// both start null.
		/// </summary>
		System.Collections.Generic.List<MissionSpeechLine> speech;
		
		public System.Collections.Generic.List<MissionSpeechLine> Speech
		{
			get{ return this.speech; }
			set
			{
				// For list properties the comparison is by reference, so assigning a new list with
				// the same lines still replaces the stored one.
				if( this.speech != value )
				{
					this.speech = value;
				}
			}
		}
		
		System.Collections.Generic.List<MissionSpeechLine> speechComplete;
		
		public System.Collections.Generic.List<MissionSpeechLine> SpeechComplete
		{
			get{ return this.speechComplete; }
			set
			{
				if( this.speechComplete != value )
				{
					this.speechComplete = value;
				}
			}
		}
		
		string banter;
		
		public string Banter
		{
			get{ return this.banter; }
			set
			{
				// Strings compare by value, so assigning an equal string held in a different
				// instance keeps the old instance.
				if( this.banter != value )
				{
					this.banter = value;
				}
			}
		}
		
		/// <summary>
		/// Holds Card objects from this namespace rather than IDs; ToString reports only its Count.
		/// </summary>
		System.Collections.Generic.List<Card> deck;
		
		public System.Collections.Generic.List<Card> Deck
		{
			get{ return this.deck; }
			set
			{
				if( this.deck != value )
				{
					this.deck = value;
				}
			}
		}
		
		/// <summary>
		/// Starts null like the other lists; ToString reads its Count.
		/// </summary>
		System.Collections.Generic.List<MissionReward> rewards;
		
		public System.Collections.Generic.List<MissionReward> Rewards
		{
			get{ return this.rewards; }
			set
			{
				if( this.rewards != value )
				{
					this.rewards = value;
				}
			}
		}
		
		int reqMissionID;
		
		public int ReqMissionID
		{
			get{ return this.reqMissionID; }
			set
			{
				if( this.reqMissionID != value )
				{
					this.reqMissionID = value;
				}
			}
		}
		
		string combatBG;
		
		public string CombatBG
		{
			get{ return this.combatBG; }
			set
			{
				if( this.combatBG != value )
				{
					this.combatBG = value;
				}
			}
		}
		
		int combatBundle;
		
		public int CombatBundle
		{
			get{ return this.combatBundle; }
			set
			{
				if( this.combatBundle != value )
				{
					this.combatBundle = value;
				}
			}
		}
		
		string monster;
		
		public string Monster
		{
			get{ return this.monster; }
			set
			{
				if( this.monster != value )
				{
					this.monster = value;
				}
			}
		}
		
		int monsterBundle;
		
		public int MonsterBundle
		{
			get{ return this.monsterBundle; }
			set
			{
				if( this.monsterBundle != value )
				{
					this.monsterBundle = value;
				}
			}
		}
		
		/// <summary>
		/// Starts false until a caller sets it.
		/// </summary>
		bool flipMonsterX;
		
		public bool FlipMonsterX
		{
			get{ return this.flipMonsterX; }
			set
			{
				if( this.flipMonsterX != value )
				{
					this.flipMonsterX = value;
				}
			}
		}
		
		int destinationID;
		
		public int DestinationID
		{
			get{ return this.destinationID; }
			set
			{
				if( this.destinationID != value )
				{
					this.destinationID = value;
				}
			}
		}
		
		string splashImage;
		
		public string SplashImage
		{
			get{ return this.splashImage; }
			set
			{
				if( this.splashImage != value )
				{
					this.splashImage = value;
				}
			}
		}
		
		string splashText;
		
		public string SplashText
		{
			get{ return this.splashText; }
			set
			{
				if( this.splashText != value )
				{
					this.splashText = value;
				}
			}
		}
		
		/// <summary>
		/// Prints fourteen values, with the lists shown by count. ItemID, MissionType, the times,
		/// event requirements, SpeechComplete, the combat, monster, destination and splash fields
		/// are left out. Speech, Deck and Rewards must be non-null before calling, since their
		/// Count is read directly. A null Banter or Picture prints as empty.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Mission: Picture={0}, LocationID={1}, NumToComplete={2}, X={3}, Y={4}, XP={5}, Energy={6}, Money={7}, CommanderID={8}, Speech={9}, Banter={10}, Deck={11}, Rewards={12}, ReqMissionID={13}]", this.Picture, this.LocationID, this.NumToComplete, this.X, this.Y, this.XP, this.Energy, this.Money, this.CommanderID, this.Speech.Count, this.Banter, this.Deck.Count, this.Rewards.Count, this.ReqMissionID);
		}
	}
}
