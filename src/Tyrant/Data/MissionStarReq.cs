/*
 * Pairs a star type ID with an amount, both ints starting at 0, with change-only setters and a
 * ToString that prints both; nothing checks their range.
 */
namespace Tyrant.Data
{
	public class MissionStarReq
	{
		public MissionStarReq ()
		{
		}
		
		int starTypeID;
		
		public int StarTypeID
		{
			get{ return this.starTypeID; }
			set
			{
				if( this.starTypeID != value )
				{
					this.starTypeID = value;
				}
			}
		}
		
		int amount;
		
		public int Amount
		{
			get{ return this.amount; }
			set
			{
				if( this.amount != value )
				{
					this.amount = value;
				}
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[MissionStarReq: StarTypeID={0}, Amount={1}]", StarTypeID, Amount);
		}
	}
}
