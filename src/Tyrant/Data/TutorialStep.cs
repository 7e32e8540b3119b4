/*
 * Holds one tutorial step: its message, whether the message needs confirming and whether it has
 * been confirmed, its flag requirements, and the arrows and highlights to show. PreReqSatisfied
 * folds the requirements' Satisfied flags into one answer, and the lists start null until set.
 */
namespace Tyrant.Data
{
	using System.Collections.Generic;
	
	public class TutorialStep : DorvaDex.Data.XmlObject
	{
		public TutorialStep()
		{
		}

		string message;
		
		public string Message
		{
			get{ return this.message; }
			set
			{
				if( this.message != value )
				{
					this.message = value;
				}
			}
		}

		bool messageConfirmRequired;
		
		public bool MessageConfirmRequired
		{
			get{ return this.messageConfirmRequired; }
			set
			{
				if( this.messageConfirmRequired != value )
				{
					this.messageConfirmRequired = value;
				}
			}
		}

		List<TutorialFlaqReq> requirements;
		
		public List<TutorialFlaqReq> Requirements
		{
			get{ return this.requirements; }
			set
			{
				if( this.requirements != value )
				{
					this.requirements = value;
				}
			}
		}

		List<TutorialArrow> arrows;
		
		public List<TutorialArrow> Arrows
		{
			get{ return this.arrows; }
			set
			{
				if( this.arrows != value )
				{
					this.arrows = value;
				}
			}
		}

		List<TutorialHighlight> highlights;
		
		public List<TutorialHighlight> Highlights
		{
			get{ return this.highlights; }
			set
			{
				if( this.highlights != value )
				{
					this.highlights = value;
				}
			}
		}

		bool messageConfirmed;
		
		public bool MessageConfirmed
		{
			get{ return this.messageConfirmed; }
			set
			{
				if( this.messageConfirmed != value )
				{
					this.messageConfirmed = value;
				}
			}
		}


		/// <summary>
		/// True only when every requirement is satisfied, and an empty list gives true. A null
		/// Requirements throws, since the loop reads it directly.
		/// </summary>
		public bool PreReqSatisfied
		{
			get
			{
				foreach( TutorialFlaqReq req in this.Requirements )
				{
					if( req.Satisfied == false ) return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Passes the three lists themselves, so they print as type names rather than entries;
		/// MessageConfirmed is not shown.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[TutorialStep: Message={0}, Confirm={1}, Requirements={2}, Arrows={3}, Highlights={4}]", this.Message, this.MessageConfirmRequired, this.Requirements, this.Arrows, this.Highlights);
		}
	}
}
