/*
 * Holds one mission reward: gold, a list of card IDs as ints, and a list of stars, each behind a
 * setter that assigns only on change.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;
	
	public class MissionReward
	{
		public MissionReward()
		{
		}
		
		int gold;
		
		public int Gold
		{
			get{ return this.gold; }
			set
			{
				if( this.gold != value )
				{
					this.gold = value;
				}
			}
		}
		
		List<int> cards;
		
		public List<int> Cards
		{
			get{ return this.cards; }
			set
			{
				if( this.cards != value )
				{
					this.cards = value;
				}
			}
		}
		
		List<MissionStar> stars;
		
		public List<MissionStar> Stars
		{
			get{ return this.stars; }
			set
			{
				if( this.stars != value )
				{
					this.stars = value;
				}
			}
		}
		
		/// <summary>
		/// Shows only the first card ID and the first star, or "0" when a list is empty, so Cards
		/// and Stars must both be non-null. Example: Cards [7, 9] prints Cards=7.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[CardReward: Gold={0}, Cards={1}, Stars={2}]", 
			                      Gold, 
			                      (this.Cards.Count > 0) ? this.Cards[0].ToString() : "0",
			                      (this.Stars.Count > 0) ? this.Stars[0].ToString() : "0");
		}
	}
}
