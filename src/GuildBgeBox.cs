/*
 * Fills one row of the battleground effect list with the effect's picture, name and cost. A tap
 * plays a sound and passes the effect ID to the owning GuildBgePopup, which then shows that
 * effect's details.
 */
using UnityEngine;
using DorvaDex.Data;

public class GuildBgeBox : SwipeElement {
	[SerializeField]
	private WebLoadingSprite	bgePicture;       
	[SerializeField]
	private tk2dTextMesh		nameLabel;
	[SerializeField]
	private tk2dTextMesh		itemCost;       
	[SerializeField]
	private AudioClip			itemButtonSound;
	[SerializeField]
	private GuildBgePopup		mainPanel;

    protected ServiceGuildBattlegroundData   _bge;

	public override void UpdateElement(int index, DataObject data) {
		_index = index;

		_bge = data as ServiceGuildBattlegroundData;
		bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/" + _bge.webPicture, true);

		nameLabel.text = _bge.name;
		itemCost.text = _bge.costAmount.ToString("#,##0");
	}

	public void onItemTapped() {
		Managers.Audio.PlaySound(itemButtonSound);
		mainPanel.SelectEffect(_bge.id);
	}
}
