using UnityEngine;

/// <summary>
/// The player's achievements: the list (rows are AchievementBox) and the detail of the row tapped,
/// whose row shows as selected. Opening it asks the server for the current list.
/// </summary>
[AddComponentMenu("Tyrant/UI/Achievement Popup")]
public class AchievementPopup : Popup
{
	public AchievementList List;
	public tk2dTextMesh NameLabel;
	public tk2dTextMesh DescriptionLabel;

	/// <summary>
	/// The achievement_id of the selected row; 0 while none is.
	/// </summary>
	private int _selectedID;

	public override void OpenPopup()
	{
		List.Refresh();
		base.OpenPopup();
	}

	public int getSelectedAchievement()
	{
		return _selectedID;
	}

	/// <summary>
	/// Shows the achievement in the detail and redraws the rows, so the selection moves to its row.
	/// </summary>
	public void LoadAchievement(ServiceAchievementData achievement)
	{
		_selectedID = achievement.achievement_id;
		NameLabel.text = achievement.name;
		DescriptionLabel.text = achievement.description;
		List.ForceUpdate();
	}
}
