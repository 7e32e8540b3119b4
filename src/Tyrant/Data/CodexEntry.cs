/*
 * Codex entry record holding its category number and a required mission number.
 */
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class CodexEntry : XmlObject
	{
		public CodexEntry() : base() { }
		
		#region Mapped properties
		public int category { get; set; }		
		public int requireMission { get; set; }
		#endregion
	}
}
