/*
 * Guide record holding trigger requirements and steps; the constructor leaves both lists null.
 */
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
	public class Guide : XmlObject
	{
		public Guide() : base() { }
		#region Mapped properties
		public List<TutorialFlaqReq> Triggers { get; set; }
		public List<TutorialStep> Steps { get; set; }
		#endregion
		
	}
}
