using UnityEngine;

/// <summary>
/// Opened instead of a mission or campaign when the player's energy is short; it tells how much the
/// player needs, e.g. "3 Energy".
/// </summary>
[AddComponentMenu("Tyrant/Missions/Energy Refill Popup")]
public class EnergyRefillPopup : Popup
{
	public tk2dTextMesh EnergyNeededLabel;

	public string EnergyNeeded
	{
		set { EnergyNeededLabel.text = value; }
	}
}
