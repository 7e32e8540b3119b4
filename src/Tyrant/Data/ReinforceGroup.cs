/*
 * Holds a group as a list of card IDs, created empty so callers can add without a null check.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;

	public class ReinforceGroup : DorvaDex.Data.XmlObject
	{
		public ReinforceGroup()
		{
			this.cards = new List<int>();
		}
		
		public List<int> cards
		{
			get;
			set;
		}
	}
}
