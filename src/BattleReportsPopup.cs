using UnityEngine;

/// <summary>
/// Tells the player that new battle reports have come in; ScreenManager opens it on
/// NEW_REPORTS_AVAILABLE.
/// </summary>
[AddComponentMenu("Tyrant/UI/Battle Reports Popup")]
public class BattleReportsPopup : Popup
{
}
