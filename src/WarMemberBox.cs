using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Row of a war member list: the member's name, war points, and battles won and lost attacking.
/// </summary>
[AddComponentMenu("Tyrant/Guild/War Member Box")]
public class WarMemberBox : SwipeElement
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh pointsLabel;
	public tk2dTextMesh recordLabel;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		ServiceGuildWarMemberData member = data as ServiceGuildWarMemberData;
		nameLabel.text = member.name;
		pointsLabel.text = member.points.ToString("#,##0");
		recordLabel.text = member.wins + " - " + member.losses;
	}
}
