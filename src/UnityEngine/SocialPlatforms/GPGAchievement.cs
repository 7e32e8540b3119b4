/*
 * Declares internal enums for achievement states and standard versus incremental kinds.
 */
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	internal enum GPGACState
	{
		State_Unlocked,
		State_Revealed,
		State_Hidden
	}

	internal enum GPGACType
	{
		Type_Standard,
		Type_Incremental
	}
}
