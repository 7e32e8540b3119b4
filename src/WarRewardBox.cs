using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// One reward tier of the war event: the rank it is for and the card it gives.
/// </summary>
[AddComponentMenu("Tyrant/Guild/War Reward Box")]
public class WarRewardBox : SwipeElement
{
	public tk2dTextMesh rankLabel;
	public InventoryCard card;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		ServiceWarRewardData reward = data as ServiceWarRewardData;
		rankLabel.text = "Top " + reward.rank;
		card.LoadCard(reward.card);
	}
}
