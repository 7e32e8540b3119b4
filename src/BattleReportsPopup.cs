using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

/// <summary>
/// Tells the player that new battle reports have come in; ScreenManager opens it on
/// NEW_REPORTS_AVAILABLE. As it opens it asks for the player's reports, then lists them, one line
/// each.
/// </summary>
[AddComponentMenu("Tyrant/UI/Battle Reports Popup")]
public class BattleReportsPopup : Popup
{
	public string TitleFormat = "{0} Battle Reports";
	public string WonFormat = "You defeated {0}";
	public string LostFormat = "You were defeated by {0}";

	protected override void Awake()
	{
		Messenger<List<DataObject>>.AddListener("BATTLE_REPORTS_UPDATED", OnReportsUpdated);
	}

	protected override void OnDestroy()
	{
		Messenger<List<DataObject>>.RemoveListener("BATTLE_REPORTS_UPDATED", OnReportsUpdated);
	}

	public override void OpenPopup()
	{
		base.OpenPopup();
		Managers.Stats.GetReportsData();
	}

	private void OnReportsUpdated(List<DataObject> reports)
	{
		List<string> lines = new List<string>();
		foreach (ServiceReportData report in reports)
		{
			lines.Add(string.Format(report.IsWinner ? WonFormat : LostFormat, report.EnemyName));
		}
		TitleText = string.Format(TitleFormat, reports.Count);
		DetailText = string.Join("\n", lines.ToArray());
	}
}
