using UnityEngine;

/// <summary>
/// Describes a timed event such as a campaign: its text, the text of its difficulty levels and the
/// commander met at its end. The opener sets HeaderName.
/// </summary>
[AddComponentMenu("Tyrant/Missions/Raid Description Popup")]
public class RaidDescriptionPopup : Popup
{
	public tk2dTextMesh LevelDescLabel;
	public tk2dSprite CommanderPicture;

	public void Open(string desc, string levelDesc, string picture, int bundleID)
	{
		DetailText = desc;
		LevelDescLabel.text = levelDesc;
		Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, picture, bundleID);
		OpenPopup();
	}
}
