/*
 * Card set record adding an icon name and a visibility flag to XmlObject.
 */
using DorvaDex.Data;
using UnityEngine;

namespace Tyrant.Data
{
	public class CardSet : XmlObject
	{
		public CardSet() : base() { }
				
		#region Mapped properties
		public string Icon { get; set; }
				
		public bool Visible { get; set; }
		#endregion
	}
}
