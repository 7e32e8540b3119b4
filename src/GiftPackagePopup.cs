using UnityEngine;

/// <summary>
/// Tells the player a gift package is waiting; ScreenManager opens it on GIFT_PACKAGE_AVAILABLE.
/// </summary>
[AddComponentMenu("Tyrant/UI/Gift Package Popup")]
public class GiftPackagePopup : Popup
{
}
