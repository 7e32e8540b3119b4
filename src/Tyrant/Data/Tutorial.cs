/*
 * Holds a tutorial as a list of completion requirements and a list of steps; both start null, and
 * setters assign only when given a different list reference.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;
	
	public class Tutorial : DorvaDex.Data.XmlObject
	{
		public Tutorial()
		{
		}

		List<TutorialFlaqReq> completion;
		
		public List<TutorialFlaqReq> Completion
		{
			get{ return this.completion; }
			set
			{
				if( this.completion != value )
				{
					this.completion = value;
				}
			}
		}

		List<TutorialStep> steps;
		
		public List<TutorialStep> Steps
		{
			get{ return this.steps; }
			set
			{
				if( this.steps != value )
				{
					this.steps = value;
				}
			}
		}

	}
}
