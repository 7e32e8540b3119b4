/*
 * Data holder for a skill type read through the XmlObject base: its ID, animation, sound and
 * prefab names, description texts, status flag and icon, value strings, and a few bool switches.
 * Each property wraps a private field whose setter assigns only when the value differs, so setting
 * the same value twice is a no-op. No setter raises events or checks its input. Strings and the
 * attribute list start null, and bools false, until set.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;
	
	public class SkillType : DorvaDex.Data.XmlObject
	{
		public SkillType()
		{
		}
		
		string skillTypeID;
		
		public string SkillTypeID
		{
			get{ return this.skillTypeID; }
			set
			{
				// This setter reads the field without this., which still refers to the same
				// private field.
				if( skillTypeID != value )
				{
					skillTypeID = value;
				}
			}
		}

		string anim;
		
		public string Anim
		{
			get{ return this.anim; }
			set
			{
				if( this.anim != value )
				{
					this.anim = value;
				}
			}
		}

		/// <summary>
		/// Starts false; only this flag is kept alongside Anim, not alongside TargetAnim or
		/// LoopAnim.
		/// </summary>
		bool animFlipY;
		
		public bool AnimFlipY
		{
			get{ return this.animFlipY; }
			set
			{
				if( this.animFlipY != value )
				{
					this.animFlipY = value;
				}
			}
		}

		/// <summary>
		/// TargetAnim and LoopAnim are stored apart from Anim, so each can be set or left null on
		/// its own.
		/// </summary>
		string targetAnim;
		
		public string TargetAnim
		{
			get{ return this.targetAnim; }
			set
			{
				if( this.targetAnim != value )
				{
					this.targetAnim = value;
				}
			}
		}

		string loopAnim;
		
		public string LoopAnim
		{
			get{ return this.loopAnim; }
			set
			{
				if( this.loopAnim != value )
				{
					this.loopAnim = value;
				}
			}
		}

		string sound;
		
		public string Sound
		{
			get{ return this.sound; }
			set
			{
				if( this.sound != value )
				{
					this.sound = value;
				}
			}
		}

		string prefab;
		
		public string Prefab
		{
			get{ return this.prefab; }
			set
			{
				if( this.prefab != value )
				{
					this.prefab = value;
				}
			}
		}


		/// <summary>
		/// Kept apart from Prefab, so the two names can differ or either can stay null.
		/// </summary>
		string blockPrefab;
		
		public string BlockPrefab
		{
			get{ return this.blockPrefab; }
			set
			{
				if( this.blockPrefab != value )
				{
					this.blockPrefab = value;
				}
			}
		}


		bool genericVisualEffect;
		
		public bool GenericVisualEffect
		{
			get{ return this.genericVisualEffect; }
			set
			{
				if( this.genericVisualEffect != value )
				{
					this.genericVisualEffect = value;
				}
			}
		}

		/// <summary>
		/// CardValueCost and CardValuePassive are kept as strings; nothing here parses them into
		/// numbers.
		/// </summary>
		string cardValueCost;
		
		public string CardValueCost
		{
			get{ return this.cardValueCost; }
			set
			{
				if( this.cardValueCost != value )
				{
					this.cardValueCost = value;
				}
			}
		}

		string cardValuePassive;
		
		public string CardValuePassive
		{
			get{ return this.cardValuePassive; }
			set
			{
				if( this.cardValuePassive != value )
				{
					this.cardValuePassive = value;
				}
			}
		}

		/// <summary>
		/// DescAll, DescFaction and DescAllFaction are held side by side, and nothing in this class
		/// chooses between them.
		/// </summary>
		string descAll;
		
		public string DescAll
		{
			get{ return this.descAll; }
			set
			{
				if( this.descAll != value )
				{
					this.descAll = value;
				}
			}
		}

		string descFaction;
		
		public string DescFaction
		{
			get{ return this.descFaction; }
			set
			{
				if( this.descFaction != value )
				{
					this.descFaction = value;
				}
			}
		}

		string descAllFaction;
		
		public string DescAllFaction
		{
			get{ return this.descAllFaction; }
			set
			{
				if( this.descAllFaction != value )
				{
					this.descAllFaction = value;
				}
			}
		}

		string statusFlag;
		
		public string StatusFlag
		{
			get{ return this.statusFlag; }
			set
			{
				if( this.statusFlag != value )
				{
					this.statusFlag = value;
				}
			}
		}

		string statusIcon;
		
		public string StatusIcon
		{
			get{ return this.statusIcon; }
			set
			{
				if( this.statusIcon != value )
				{
					this.statusIcon = value;
				}
			}
		}

		string unitOverride;
		
		public string UnitOverride
		{
			get{ return this.unitOverride; }
			set
			{
				if( this.unitOverride != value )
				{
					this.unitOverride = value;
				}
			}
		}

		/// <summary>
		/// SabotageTarget and Hidden both start false until set.
		/// </summary>
		bool sabotageTarget;
		
		public bool SabotageTarget
		{
			get{ return this.sabotageTarget; }
			set
			{
				if( this.sabotageTarget != value )
				{
					this.sabotageTarget = value;
				}
			}
		}

		bool hidden;
		
		public bool Hidden
		{
			get{ return this.hidden; }
			set
			{
				if( this.hidden != value )
				{
					this.hidden = value;
				}
			}
		}

		/// <summary>
		/// The setter compares by reference, so a new list with the same entries still replaces the
		/// old one. The list starts null, so callers must check before iterating.
		/// </summary>
		List<string> enabledAttributes;
		
		public List<string> EnabledAttributes
		{
			get{ return this.enabledAttributes; }
			set
			{
				if( this.enabledAttributes != value )
				{
					this.enabledAttributes = value;
				}
			}
		}
	}
}
