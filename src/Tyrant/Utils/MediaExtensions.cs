/*
 * Finds the first audio or animation clip whose name matches case-insensitively, and returns null
 * for a null or empty array or when no clip matches.
 */
using System.Linq;
using Tyrant.Utils;
using UnityEngine;

namespace Tyrant.Utils
{
	public static class MediaExtensions
	{
		public static AudioClip GetByName(this AudioClip[] clips, string name)
		{
			if (clips == null || clips.Length == 0)
			{
				return null;
			}

			AudioClip clip=clips.FirstOrDefault(o => o.name.ToLower() == name.ToLower());
			return clip;
		}

		public static AnimationClip GetByName(this AnimationClip[] clips, string name)
		{
			if (clips == null || clips.Length == 0)
			{
				return null;
			}

			AnimationClip clip = clips.FirstOrDefault(o => o.name.ToLower() == name.ToLower());
			return clip;
		}
	}
}
