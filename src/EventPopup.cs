using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Announces a special event; ScreenManager opens it on SPECIAL_EVENT_AVAILABLE. It shows the
/// picture of the first of the last init reply's event popups and keeps that event, as the
/// same popup is opened again later on that screen (the news button), after the init reply's
/// events were cleared; the copy goes with its scene. Without an event to show it is hidden, as
/// the copy that ScreenManager makes is active.
/// </summary>
[AddComponentMenu("Tyrant/UI/Event Popup")]
public class EventPopup : Popup
{
	public tk2dSprite Picture;

	private ServiceEventBannerData _event;

	public override void OpenPopup()
	{
		List<ServiceEventBannerData> events = Managers.Initialization.LastResponse.EventBanners;
		if (events != null && events.Count > 0)
		{
			_event = events[0];
			Managers.Sprite.SwapSprite(Picture, TSprite.UI, _event.LocalPicture);
		}
		if (_event != null)
		{
			base.OpenPopup();
		}
		else
		{
			Hide();
		}
	}
}
