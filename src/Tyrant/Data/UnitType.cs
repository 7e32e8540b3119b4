/*
 * Adds one string, an image name, to the XmlObject base, set only when it changes.
 */
namespace Tyrant.Data
{
	public class UnitType : DorvaDex.Data.XmlObject
	{
		public UnitType()
		{
		}

		string image;
		
		public string Image
		{
			get{ return this.image; }
			set
			{
				if( this.image != value )
				{
					this.image = value;
				}
			}
		}

	}
}
