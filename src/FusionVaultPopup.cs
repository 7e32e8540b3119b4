using UnityEngine;

// popup for the fusion vault
[AddComponentMenu("Tyrant/Upgrades/Fusion Vault Popup")]
public class FusionVaultPopup : Popup
{
	public FusionVaultGrid fvault;
	
	void Awake()
	{
		// A card detail's fusion link shows that card's recipes here.
		Messenger<string>.AddListener("SHOW_FUSION_VAULT_WITH", ShowFusionVaultWith);

		if (PhoneDoubleSize.isPhone)
		{
			// have to scale it since this layout is designed for tablet
			fvault.transform.localPosition = new Vector3(fvault.transform.localPosition.x, 120f, fvault.transform.localPosition.z);
			// The phone layout is 1.5x larger, showing 2x4 = 8 cards per page instead of the
			// tablet's 3x6 = 18.
			fvault.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			
			fvault.gridRows = 2;
			fvault.gridCols = 4;
		}
		else
		{
			fvault.transform.localPosition = new Vector3(fvault.transform.localPosition.x, 175f, fvault.transform.localPosition.z);
			fvault.transform.localScale = Vector3.one;
			
			fvault.gridRows = 3;
			fvault.gridCols = 6;
		}	
	}
	
	// bring up fusion vault and show only available fusions
	public void ShowFusionVault()
	{
		// show the grid
		OpenPopup();
		fvault.Refresh();
	}

	// version for fusion echos popup
	public void ShowFusionVault(string[] names)
	{
		// show the grid
		OpenPopup();
		
		// select these card to show only
		fvault.SetCardsToShow(names);
		// The names must be set before Refresh, which uses them and then clears them.
		fvault.Refresh();
	}
	
	protected override void OnDestroy()
	{
		Messenger<string>.RemoveListener("SHOW_FUSION_VAULT_WITH", ShowFusionVaultWith);
		base.OnDestroy();
	}

	private void ShowFusionVaultWith(string name)
	{
		ShowFusionVault(new string[] { name });
	}

	// overwrite this so we can close the keyboard
	public override void ClosePopup()
	{
		// disable the keyboard
		fvault.onSearchForceCancel();
		// Close the keyboard first so it does not stay open over the screen behind.
		base.ClosePopup();
	}
}
