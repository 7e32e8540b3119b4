using UnityEngine;

/// <summary>
/// A guild member's profile, opened from the member list: the name and guild rank at once, the
/// level, rating and stars once the server's profile has come. Kick and promote close it and hand
/// on to the guild screen, which asks for a confirmation fitting the member's rank.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Member Profile Popup")]
public class MemberProfilePopup : Popup
{
	public GuildController guildController;
	public tk2dTextMesh rankLabel;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh starsLabel;

	protected override void Awake()
	{
		Messenger.AddListener("GET_PROFILE_DATA", OnProfileData);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener("GET_PROFILE_DATA", OnProfileData);
	}

	public void setMember(string userID, string memberName)
	{
		TitleText = memberName;
		rankLabel.text = Managers.Guild.getRankName(Managers.Guild.getRank(userID));
		levelLabel.text = ratingLabel.text = starsLabel.text = string.Empty;
		Managers.Guild.getMemberProfile(userID);
	}

	/// <summary>
	/// A refused request leaves no profile, and the labels stay empty.
	/// </summary>
	private void OnProfileData()
	{
		ServiceProfileData profile = Managers.Guild.memberProfileData;
		if (profile != null)
		{
			levelLabel.text = "Level " + profile.level;
			ratingLabel.text = profile.rating.ToString("#,##0");
			starsLabel.text = profile.starCount.ToString("#,##0");
		}
	}

	public void KickTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		guildController.kickUser();
	}

	public void PromoteTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		guildController.promoteUser();
	}
}
