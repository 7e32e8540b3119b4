using UnityEngine;

/// <summary>
/// Announces a special event; ScreenManager opens it on SPECIAL_EVENT_AVAILABLE.
/// </summary>
[AddComponentMenu("Tyrant/UI/Event Popup")]
public class EventPopup : Popup
{
}
