/*
 * Loads the string's Resources path as a TextAsset, or null if nothing loads.
 */
#region Usings

using UnityEngine;

#endregion

namespace Tyrant.Utils
{
	public static class ResourceLoader
	{
		public static TextAsset ToTextAsset(this string filename)
		{
			TextAsset textAsset=(TextAsset)Resources.Load(filename, typeof(TextAsset));
			return textAsset;
		}
	}
}
