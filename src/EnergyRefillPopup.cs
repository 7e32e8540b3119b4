using UnityEngine;

/// <summary>
/// Opened instead of a mission or campaign when the player's energy is short; it tells how much the
/// player needs, e.g. "3 Energy", and fills the energy up for the War Bond price the store keeps.
/// </summary>
[AddComponentMenu("Tyrant/Missions/Energy Refill Popup")]
public class EnergyRefillPopup : Popup
{
	public tk2dTextMesh EnergyNeededLabel;
	public tk2dTextMesh CostLabel;

	public string EnergyNeeded
	{
		set { EnergyNeededLabel.text = value; }
	}

	public override void OpenPopup()
	{
		CostLabel.text = Managers.Store.EnergyRefillCost.ToString();
		base.OpenPopup();
	}

	public void RefillTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		Managers.Store.BuyEnergyRefill();
	}
}
