using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

/// <summary>
/// Hands the achievement lists that replies carry to the UI, holds completed achievements until
/// they are shown, and claims finished ones.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Achievement Manager")]
public class AchievementManager : GameManager
{
	/// <summary>
	/// Completed achievements from replies, kept until BroadcastCompleted hands them out.
	/// </summary>
	private List<DataObject> _completed = new List<DataObject>();

	/// <summary>
	/// While true, ScreenManager defers navigation and calls BroadcastCompleted instead.
	/// </summary>
	public bool HasCompleted
	{
		get { return _completed.Count > 0; }
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Called while a reply is parsed (user_achievements); the list goes straight to the
	/// achievement grid.
	/// </summary>
	public void UpdateAchievements(List<DataObject> achievements)
	{
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_UPDATED", achievements);
	}

	/// <summary>
	/// Called while a reply is parsed (completed_achievements); they add up until shown.
	/// </summary>
	public void UpdateCompleted(List<DataObject> completed)
	{
		_completed.AddRange(completed);
	}

	/// <summary>
	/// Hands the pending completed achievements out and clears them, so HasCompleted turns false
	/// and the deferred navigation can go ahead once the display closes.
	/// </summary>
	public void BroadcastCompleted()
	{
		List<DataObject> completed = _completed;
		_completed = new List<DataObject>();
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", completed);
	}

	public void completeAchievement(int achievementID)
	{
		StartCoroutine(Service.completeAchievement(achievementID, OnAchievementCompleted));
	}

	/// <summary>
	/// The updated lists and rewards were already applied while the reply was parsed; only a
	/// refusal is left to show.
	/// </summary>
	private void OnAchievementCompleted(APIResponse response)
	{
		if (!response.Response.Result)
		{
			Managers.ScreenMgr.Say("Achievement", response.Response.ResultMessage);
		}
	}

	/// <summary>
	/// The service call takes no callback; the reply comes back through OnAPIResponse.
	/// </summary>
	public void GetGuildQuestContributions()
	{
		StartCoroutine(Service.GetGuildQuestContributions());
	}

	public override void OnAPIResponse(JSONObject json)
	{
		if (json.HasField("faction_quest_contributions"))
		{
			Messenger<List<ServiceGuildQuestMemberData>>.Broadcast("QUEST_CONTRIBUTIONS_LOADED", json.ToJSONList<ServiceGuildQuestMemberData>("faction_quest_contributions"));
		}
	}
}
