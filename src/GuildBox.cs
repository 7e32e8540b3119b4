/*
 * Fills one row of a guild list with the guild's name, rating, leader, an icon for its ranking
 * type, and its member count. The guild ID saved in UpdateElement is what the join and accept
 * buttons use: each opens the controller's shared confirm popup, and the confirm callback sends
 * that ID.
 */
using UnityEngine;
using DorvaDex.Data;

public class GuildBox : GridElement {
	[SerializeField]
	private tk2dTextMesh	nameLabel;
	[SerializeField]
	private tk2dTextMesh	ratingLabel;
	[SerializeField]
	private tk2dTextMesh	leaderNameLabel;
	[SerializeField]
	private tk2dTextMesh	numMembersLabel;
	[SerializeField]
	private tk2dSprite		trophyIcon;
	[SerializeField]
	private tk2dSprite		warIcon;
	[SerializeField]
	private tk2dSprite		raidIcon;
	[SerializeField]
	private tk2dSprite		conquestIcon;
	[SerializeField]
	private tk2dButton		applyButton;
	[SerializeField]
	private tk2dButton		acceptButton;
	[SerializeField]
	private GuildController	guildController;

	private string		guild_id;

	public override void UpdateElement(int index, DataObject data) {
		_index = index;

		ServiceGuildData	guildData = data as ServiceGuildData;

		guild_id = guildData.guild_id;
		
		// A positive rank is put in front of the name, so rank 3 and name Foo give "3. Foo".
		if (guildData.rank > 0) {
			nameLabel.text = "" + guildData.rank + ". " + guildData.name;
		} else {
			nameLabel.text = "" + guildData.name;
		}
		leaderNameLabel.text	= "Leader: " + guildData.leaderName;
		ratingLabel.text		= guildData.totalRating.ToString("#,##0");

		// Ranking types 0 to 3 each show exactly one of the four icons. Icons may be unassigned,
		// so each one is null-checked. Any other type leaves the icons and the member label as
		// they were.
		switch (guildData.rankType) {
			case 0 : // Apex
				if (trophyIcon != null) {
					trophyIcon.gameObject.SetActive(true);
				}
				
				if (warIcon != null) {
					warIcon.gameObject.SetActive(false);
				}

				if (raidIcon != null) {
					raidIcon.gameObject.SetActive(false);
				}

				if (conquestIcon != null) {
					conquestIcon.gameObject.SetActive(false);
				}
				
				// Only type 0 shows the member count, for example "12/30 members". The other types
				// clear the label.
				numMembersLabel.text	= "" + guildData.numMembers + "/" + guildData.maxMembers + " members";
				break;
			case 1 : // War
				if (trophyIcon != null) {
					trophyIcon.gameObject.SetActive(false);
				}
				
				if (warIcon != null) {
					warIcon.gameObject.SetActive(true);
				}

				if (raidIcon != null) {
					raidIcon.gameObject.SetActive(false);
				}

				if (conquestIcon != null) {
					conquestIcon.gameObject.SetActive(false);
				}

				numMembersLabel.text	= string.Empty;
				break;
			case 2 : // Raid
				if (trophyIcon != null) {
					trophyIcon.gameObject.SetActive(false);
				}
				
				if (warIcon != null) {
					warIcon.gameObject.SetActive(false);
				}

				if (raidIcon != null) {
					raidIcon.gameObject.SetActive(true);
				}

				if (conquestIcon != null) {
					conquestIcon.gameObject.SetActive(false);
				}
				
				numMembersLabel.text	= string.Empty;
				break;
			case 3 : // Conquest
				if (trophyIcon != null) {
					trophyIcon.gameObject.SetActive(false);
				}
				
				if (warIcon != null) {
					warIcon.gameObject.SetActive(false);
				}

				if (raidIcon != null) {
					raidIcon.gameObject.SetActive(false);
				}

				if (conquestIcon != null) {
					conquestIcon.gameObject.SetActive(true);
				}
				
				numMembersLabel.text	= string.Empty;
				break;
		}
	}

	public void onJoinTapped() {
		guildController.confirmPopup.setConfirmCallback(onConfirmJoin);
		// The prompt uses the displayed name, rank prefix included, so it reads "Join 3. Foo?".
		guildController.confirmPopup.OpenPopup("Join", "Join " + nameLabel.text + "?");
	}

	public void onAcceptTapped() {
		guildController.confirmPopup.setConfirmCallback(onConfirmAccept);
		guildController.confirmPopup.OpenPopup("Accept Invite", "Join " + nameLabel.text + "?");
	}

	public void onConfirmJoin() {
		Managers.Guild.joinGuild(guild_id);
	}

	public void onConfirmAccept() {
		Managers.Guild.acceptGuildInvite(guild_id);
	}
}
