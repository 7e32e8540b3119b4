using UnityEngine;

/// <summary>
/// The main navigation bar. Each button is a TabButton whose buttonID is the name of the screen it
/// opens, e.g. "MissionScreen".
/// </summary>
[AddComponentMenu("Tyrant/UI/Nav Bar")]
public class NavBar : MonoBehaviour
{
	public TabButton[] Buttons;
	public GameObject MissionHighlight;
	public GameObject HuntingHighlight;
	public GameObject GuildHighlight;

	/// <summary>
	/// While locked, the nav buttons ignore taps.
	/// </summary>
	public bool IsLocked
	{
		set
		{
			foreach (TabButton button in Buttons)
			{
				button.GetComponent<tk2dButton>().enabled = !value;
			}
		}
	}

	/// <summary>
	/// Shows the button with that name as selected and every other one as not; a name no button
	/// has, such as "BattleScreen", leaves none selected.
	/// </summary>
	public void SelectButton(string name)
	{
		foreach (TabButton button in Buttons)
		{
			button.setSelected(button.buttonID == name);
		}
	}

	public void SetMissionHighlight(bool on)
	{
		MissionHighlight.SetActive(on);
	}

	public void SetHuntingHighlight(bool on)
	{
		HuntingHighlight.SetActive(on);
	}

	public void SetGuildHighlight(bool on)
	{
		GuildHighlight.SetActive(on);
	}
}
