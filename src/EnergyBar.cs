using UnityEngine;

/// <summary>
/// Shows the player's energy against its maximum, as a bar and as "energy/max".
/// </summary>
[AddComponentMenu("Tyrant/UI/Energy Bar")]
public class EnergyBar : MonoBehaviour
{
	public ProgressBar Bar;
	public tk2dTextMesh Label;

	public void Refresh()
	{
		int energy = Managers.Player.Energy;
		int max = Managers.Player.MaxEnergy;

		Bar.SetValue(energy, max);
		Label.text = energy + "/" + max;
	}
}
