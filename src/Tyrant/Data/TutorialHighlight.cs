/*
 * Names one highlight by string ID; ToString prints it, showing nothing after ID= when unset.
 */
namespace Tyrant.Data
{
	public class TutorialHighlight
	{
		public TutorialHighlight()
		{
		}

		string id;
		
		public string ID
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

		public override string ToString()
		{
			return string.Format("[TutorialHighlight: ID={0}]", this.id);
		}
	}
}
