using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Row of a guild quest's contributions: a member's quest battles won and fought today and
/// yesterday.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Guild Quest Member Box")]
public class GuildQuestMemberBox : GridElement
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh todayLabel;
	public tk2dTextMesh yesterdayLabel;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		ServiceGuildQuestMemberData member = data as ServiceGuildQuestMemberData;
		nameLabel.text = member.name;
		todayLabel.text = member.wins + "/" + member.battles;
		yesterdayLabel.text = member.lastWins + "/" + member.lastBattles;
	}
}
