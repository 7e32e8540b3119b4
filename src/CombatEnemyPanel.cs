using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Enemy Panel")]
public class CombatEnemyPanel : CombatArea
{
	/// <summary>
	/// перестановка ника если пачка присутствует (иначе баннер закрывает лабел ника)
	/// </summary>
	public GameObject solleviaButton;
	private int normPos = 25;
	private int solleviaPos = 65;
	
	public override void DrawCard( int cardUID, int cardID )
	{
		base.DrawCard( cardUID, cardID );	
		Debug.Log( "enemy panel draw card: " + cardUID + ", " + cardID );
	}
	
	public override void DisplayHand ()
	{
		HandPopup.ShowTimeRemaining = true;
		HandPopup.ShowHand();
	}
	
	public override void HideHand()
	{
		HandPopup.HideHand();
	}
	
	protected override void Start ()
	{
		base.Start();
		
		// Holds the label's local position; only y and z are reused, x is replaced.
		Vector3 initScale = PlayerNameLabel.transform.localPosition;
		
		// Checked once at Start, so activating solleviaButton later leaves the name label where it is.
		if(solleviaButton.activeSelf)
		{
			// Shifted right to 65 so the banner shown with solleviaButton does not cover the name; 25
			// otherwise.
			PlayerNameLabel.transform.localPosition = new Vector3(solleviaPos,initScale.y,initScale.z);
		}
		else
		{
			PlayerNameLabel.transform.localPosition = new Vector3(normPos, initScale.y,initScale.z);
		}
	}
	
	
}
