/*
 * Serializable record of one skill on a card: a string skill identifier, short-named integer and
 * string parameters, and a Trigger string. The constants name the trigger values defined here, but
 * the Trigger setter accepts any string.
 */
using System;

namespace Tyrant.Data
{
	[Serializable()]
	public class CardSkill
	{
		public CardSkill() : base()
		{
		}

        public const string TRIGGER_NONE = "";
        public const string TRIGGER_ON_PLAY = "play";
        public const string TRIGGER_ON_ACTIVATE = "activate";
        public const string TRIGGER_ON_DEATH = "death";
        public const string TRIGGER_ON_ATTACKED = "attacked";

		#region Mapped properties
		public string SkillID { get; set; }
		
		public int X { get; set; }
		public int Y { get; set; }
		
		public int N { get; set; }
		public int C { get; set; }
		
		public string S { get; set; }
		public string S2 { get; set; }

		public int All { get; set; }
		public int CardID { get; set; }
		
		public string Trigger { get; set; }
		#endregion
	}
}
