/*
 * Describes a fusion recipe as a required card, a type and a list of int pairs; requiredCard is 0
 * and resources empty on construction.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;
	
	public class Recipe : DorvaDex.Data.XmlObject
	{
		public Recipe()
		{
			this.requiredCard = 0;
			
			this.resources = new List<KeyValuePair<int, int>>();
		}
		
		public int requiredCard
		{
			get;
			set;
		}
		
		public int type
		{
			get;
			set;
		}
		
		public List<KeyValuePair<int, int>> resources
		{
			get;
			set;
		}

		/// <summary>
		/// True for exactly two resource pairs with matching keys, and otherwise only when the card
		/// looked up by this ID is a commander. Example: [(10,1),(10,1)] returns true without the
		/// lookup.
		/// </summary>
		public bool IsDirectFusion()
		{
			if (this.resources.Count != 2) return false;

			return this.resources[0].Key == this.resources[1].Key || Managers.Card.GetCardByID(this.ID).IsCommander;
		}
	}
}
