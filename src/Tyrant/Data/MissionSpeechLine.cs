/*
 * Pairs a commander ID with one line of speech text; the setters assign only on change, and
 * ToString prints both values, with a null Speech showing as empty.
 */
namespace Tyrant.Data
{
	using UnityEngine;

	public class MissionSpeechLine
	{
		public MissionSpeechLine()
		{
		}
		
		int commanderID;
		
		public int CommanderID
		{
			get{ return this.commanderID; }
			set
			{
				if( this.commanderID != value )
				{
					this.commanderID = value;
				}
			}
		}
		
		string speech;
		
		public string Speech
		{
			get{ return this.speech; }
			set
			{
				if( this.speech != value )
				{
					this.speech = value;
				}
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[MissionSpeechLine: CommanderID={0}, Speech={1}]", CommanderID, Speech);
		}
	}
}
