using UnityEngine;

/// <summary>
/// The dominion screen's upgrade view: its button upgrades the dominion card shown, through the
/// store manager, whose reply makes the screen show the upgraded card (UPGRADE_CARD_SUCCESS).
/// </summary>
[AddComponentMenu("Tyrant/Upgrades/Dominion Upgrade Controller")]
public class DominionUpgradeController : MonoBehaviour
{
	[SerializeField]
	private DominionController dominion;

	public void OnTapUpgrade()
	{
		Managers.Store.UpgradeDominionCard(dominion.DominionCardID);
	}
}
