using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Shows per-member quest contributions. The "none" label stays visible until the loaded event
/// arrives, and after it when no member has contributed.
/// </summary>
public class GuildQuestDetailsPopup : Popup
{
    [SerializeField] private tk2dTextMesh noneLabel;
    [SerializeField] private PagedGrid contributionList;

	private void Awake()
	{
		Messenger<List<ServiceGuildQuestMemberData>>.AddListener("QUEST_CONTRIBUTIONS_LOADED", OnContributionsLoaded);
	}

	private void OnDestroy()
	{
		Messenger<List<ServiceGuildQuestMemberData>>.RemoveListener("QUEST_CONTRIBUTIONS_LOADED", OnContributionsLoaded);
	}

	public override void OpenPopup()
	{
		// Resets to the empty state before each request so stale contributions are never shown.
		noneLabel.gameObject.SetActive(true);
		contributionList.gameObject.SetActive(false);
		Managers.Achievement.GetGuildQuestContributions();
		base.OpenPopup();
	}

	private void OnContributionsLoaded(List<ServiceGuildQuestMemberData> contributions)
	{
		noneLabel.gameObject.SetActive(contributions.Count == 0);
		contributionList.gameObject.SetActive(contributions.Count > 0);
		contributionList.RefreshData(DataObject.convertDataList(contributions));
	}
}
