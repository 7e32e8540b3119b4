/*
 * Holds a star's ID and its list of requirement entries. ToString passes the list itself to
 * string.Format, so it prints the list's type name, not its entries.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;

	public class MissionStar
	{
		public MissionStar ()
		{
		}
		
		int id;
		
		public int ID
		{
			get{ return this.id; }
			set
			{
				if( this.id != value )
				{
					this.id = value;
				}
			}
		}
		
		List<MissionStarReq> reqs;
		
		public List<MissionStarReq> Reqs
		{
			get{ return this.reqs; }
			set
			{
				if( this.reqs != value )
				{
					this.reqs = value;
				}
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[MissionStar: ID={0}, Reqs={1}]", ID, Reqs);
		}
	}
}
