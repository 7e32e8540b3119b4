/*
 * A news entry read through the XmlObject base, with date, title, picture and text all kept as
 * strings. Date is never parsed here, so any text is accepted.
 */
namespace Tyrant.Data
{
	public class NewsUpdate : DorvaDex.Data.XmlObject
	{
		public NewsUpdate()
		{
		}
		
		string date;
		
		public string Date
		{
			get{ return this.date; }
			set
			{
				if( this.date != value )
				{
					this.date = value;
				}
			}
		}
		
		string title;
		
		public string Title
		{
			get{ return this.title; }
			set
			{
				if( this.title != value )
				{
					this.title = value;
				}
			}
		}
		
		string picture;
		
		public string Picture
		{
			get{ return this.picture; }
			set
			{
				if( this.picture != value )
				{
					this.picture = value;
				}
			}
		}
		
		string text;
		
		public string Text
		{
			get{ return this.text; }
			set
			{
				if( this.text != value )
				{
					this.text = value;
				}
			}
		}
		
		/// <summary>
		/// Reads the backing fields rather than the properties, which gives the same values since
		/// the getters add nothing; null fields print as empty.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", this.date, this.title, this.picture, this.text);
		}
	}
}
