/*
 * Item record with icon and picture names, a bundle number, a card number to give, a consume
 * amount, and flags for usability and inventory display.
 */
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class Item : XmlObject
	{
		public Item() : base() { }
		#region Mapped properties
		public string Icon { get; set; }
		
		public int Bundle { get; set; }
		
		public string picture { get; set; }
		
		public string pictureLG { get; set; }
		
		public string webPicture { get; set; }
		
		public int giveCard { get; set; }
		
		public bool Usable { get; set; }
		
		public bool ShowInInventory { get; set; }
		
		public int ConsumeAmount { get; set; }
		#endregion
	}
}
