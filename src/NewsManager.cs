using System.Collections.Generic;
using UnityEngine;
using DorvaDex;

/// <summary>
/// Tells whether the init reply brought news the player has not had yet: the highest news id is
/// compared with the one remembered in PlayerPrefs ("news_id"), which then takes the new id, so the
/// same news counts as new only until the next init reply. Also announces the init reply's special
/// events.
/// </summary>
[AddComponentMenu("Tyrant/Managers/News Manager")]
public class NewsManager : AbstractManager
{
	private const string LAST_NEWS_KEY = "news_id";

	public bool isNew { get; private set; }

	public override void PreInit()
	{
	}

	public override void Startup()
	{
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		Messenger.AddListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);

		OnInitialDataUpdated();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		Messenger.RemoveListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);

		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Special events that came with an init reply are announced once, on the first screen that
	/// checks for announcements (their popup reads them as it opens), and then cleared from that
	/// reply.
	/// </summary>
	private void OnAnnouncementCheck()
	{
		List<ServiceEventBannerData> events = Managers.Initialization.LastResponse.EventBanners;
		if (events != null && events.Count > 0)
		{
			Messenger.Broadcast("SPECIAL_EVENT_AVAILABLE");
			Managers.Initialization.clearSpecialEvent();
		}
	}

	private void OnInitialDataUpdated()
	{
		UpdateNews(Managers.Initialization.LastResponse.News);
	}

	private void UpdateNews(List<ServiceNewsData> news)
	{
		int latestID = 0;
		foreach (ServiceNewsData item in news)
		{
			latestID = Mathf.Max(latestID, item.ID);
		}

		int seenID = PlayerPrefs.GetInt(LAST_NEWS_KEY, 0);
		isNew = latestID > seenID;
		if (isNew)
		{
			PlayerPrefs.SetInt(LAST_NEWS_KEY, latestID);
		}
	}
}
