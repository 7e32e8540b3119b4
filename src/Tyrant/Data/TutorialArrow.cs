/*
 * Links an arrow ID to an optional target ID, each a string with a change-only setter.
 */
namespace Tyrant.Data
{
	public class TutorialArrow
	{
		public TutorialArrow()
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

		string targetID;
		
		public string TargetID
		{
			get{ return this.targetID; }
			set
			{
				if( this.targetID != value )
				{
					this.targetID = value;
				}
			}
		}

		/// <summary>
		/// False for both a null and an empty TargetID, so an empty string counts as having no
		/// target.
		/// </summary>
		public bool HasTarget
		{
			get{ return (!string.IsNullOrEmpty( this.targetID )); }
		}
		
		public override string ToString()
		{
			return string.Format("[TutorialArrow: ID={0}, TargetID={1}]", this.ID, this.TargetID);
		}
	}
}
