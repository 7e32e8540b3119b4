/*
 * Codex category record that adds only a picture name to XmlObject.
 */
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class CodexCategory : XmlObject
	{
		public CodexCategory() : base() { }
		#region Mapped properties
		public string picture { get; set; }
		#endregion
	}
}
