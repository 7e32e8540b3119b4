/*
 * Adds no members of its own; all its data comes from the XmlObject base.
 */
namespace Tyrant.Data
{
	public class StarType : DorvaDex.Data.XmlObject
	{
		public StarType()
		{
		}
	}
}
