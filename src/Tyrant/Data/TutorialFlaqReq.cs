/*
 * Describes one tutorial flag requirement as ID, key, value and popup strings plus a Satisfied
 * flag. Equals compares requirements field by field, except that a Value holding a plus sign
 * matches any value at least that number.
 */
namespace Tyrant.Data
{
	using System;

	public class TutorialFlaqReq
	{
		public TutorialFlaqReq ()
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

		string key;
		
		public string Key
		{
			get{ return this.key; }
			set
			{
				if( this.key != value )
				{
					this.key = value;
				}
			}
		}

		string value;
		
		public string Value
		{
			get{ return this.value; }
			set
			{
				if( this.value != value )
				{
					this.value = value;
				}
			}
		}

		string popup;
		
		public string Popup
		{
			get{ return this.popup; }
			set
			{
				if( this.popup != value )
				{
					this.popup = value;
				}
			}
		}

		bool satisfied;
		
		public bool Satisfied
		{
			get{ return this.satisfied; }
			set
			{
				if( this.satisfied != value )
				{
					this.satisfied = value;
				}
			}
		}

		public override string ToString()
		{
			return string.Format("[TutorialFlaqReq: ID={0}, Key={1}, Value={2}, Popup={3}]", this.ID, this.Key, this.value, this.Popup);
		}

		public override bool Equals (object obj)
		{
			TutorialFlaqReq v = obj as TutorialFlaqReq;
			if( v == null ) return false;


			bool idMatch = this.ID == v.ID;
			bool keyMatch = this.Key == v.Key;
			bool valueMatch = this.Value == v.Value;

			// When the values differ, a plus sign on either side turns the test into a threshold.
			// Example: "3+" matches "3" or "5" but not "2". This side is checked first, and the
			// Value being tested must be non-null, since Contains is called on it.
			if( !valueMatch )
			{
				if( this.Value.Contains( "+" ) )
				{
					int pFLAQValue = 0;
					string cleanedUpString = this.Value.Replace( "+", string.Empty );
					// TryParse leaves 0 on failure, so non-numeric text compares as 0. Example:
					// "3+" against "5+" parses the other side as 0, and 0 >= 3 is false.
					int.TryParse( cleanedUpString, out pFLAQValue );

					int jFLAQValue = 0;
					int.TryParse( v.Value, out jFLAQValue );

					valueMatch = jFLAQValue >= pFLAQValue;
				}
				else if( v.Value.Contains( "+" ) )
				{
					int pFLAQValue = 0;
					int.TryParse( this.Value, out pFLAQValue );

					int jFLAQValue = 0;
					string cleanedUpString = v.Value.Replace( "+", string.Empty );
					int.TryParse( cleanedUpString, out jFLAQValue );
					valueMatch = pFLAQValue >= jFLAQValue;
				}
			}
			// Satisfied is not compared, so a satisfied copy and an unsatisfied copy are equal.
			bool popupMatch = this.Popup == v.Popup;

			return idMatch && keyMatch && valueMatch && popupMatch;
		}
	}
}
