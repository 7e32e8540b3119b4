using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The achievement popup, as the scene holds it, on the server stand-in's achievements.
/// </summary>
public class AchievementTests
{
	/// <summary>The popup with its list of two rows, wired before they wake.</summary>
	static AchievementPopup BuildPopup()
	{
		Transform prefabs = BootScene.Prefabs();
		GameObject root = new GameObject("Achievements");
		// Kept inactive so the components added below only wake when the root is activated at the
		// end, after every field they read has been set.
		root.SetActive(false);
		AchievementPopup popup = BootScene.Add<AchievementPopup>(root.transform, "Popup");
		popup.NameLabel = BootScene.Label(popup.transform, "Name");
		popup.DescriptionLabel = BootScene.Label(popup.transform, "Description");
		// The row template sits under the prefabs holder, not under the list, so Rows counts only
		// the copies the list makes from it.
		AchievementBox row = BootScene.Add<AchievementBox>(prefabs, "Row");
		row.gameObject.AddComponent<tk2dSlicedSprite>();
		row.icon = BootScene.Add<tk2dSprite>(row.transform, "Icon");
		row.nameLabel = BootScene.Label(row.transform, "Name");
		row.descLabel = BootScene.Label(row.transform, "Description");
		row.completeButton = BootScene.Add<tk2dButton>(row.transform, "Claim");
		row.progressBar = BootScene.Bar(row.transform, "Progress");
		row.achievementPopup = popup;
		popup.List = BootScene.Add<AchievementList>(popup.transform, "List");
		popup.List.ElementTemplate = row;
		popup.List.gridRows = 2;
		root.SetActive(true);
		return popup;
	}

	static AchievementBox[] Rows(AchievementPopup popup)
	{
		return popup.List.GetComponentsInChildren<AchievementBox>();
	}

	[Fact]
	public void ListShowsProgressAndAReachedOneIsClaimedOnce()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			Managers.Player.TutorialSetting = -1;
			// Achievement 1 is recorded as complete, so the first row offers its claim button and
			// the second row does not.
			player.Completions[1] = new JsonObject { ["number"] = 1, ["complete"] = 1 };
			AchievementPopup popup = BuildPopup();
			popup.OpenPopup();
			Assert.True(Engine.RunUntil(() => Rows(popup).Length == 2, 10f));
			AchievementBox[] rows = Rows(popup);
			Assert.Equal("^CFFFFFFFFFirst Victory", rows[0].nameLabel.text);
			Assert.True(rows[0].completeButton.gameObject.activeSelf);
			Assert.False(rows[1].completeButton.gameObject.activeSelf);
			Assert.Equal(10f, rows[1].progressBar.Fill.dimensions.x);

			rows[1].OnTappedButton();
			Assert.Equal("Veteran", popup.NameLabel.text);
			Assert.Equal("scale9_objectiverow_on", rows[1].GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
			Assert.Equal("scale9_objectiverow_off", rows[0].GetComponent<tk2dSlicedSprite>().CurrentSprite.name);

			int gold = player.Gold;
			rows[0].onCompleteTapped();
			Assert.True(Engine.RunUntil(() => !rows[0].completeButton.gameObject.activeSelf, 10f));
			Assert.Equal(gold + 100, player.Gold);
			Assert.Equal(gold + 100, Managers.Player.Gold);

			rows[0].onCompleteTapped();
			// FindObjectsOfType also returns objects of Popup subclasses, so the exact type test
			// keeps only the plain info popup.
			Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType(typeof(Popup)).Any(p => p.GetType() == typeof(Popup)), 10f));
			Popup info = (Popup)Object.FindObjectsOfType(typeof(Popup)).Single(p => p.GetType() == typeof(Popup));
			Assert.Equal("Not completed yet", info.DetailTextSlot.text.Trim());
			info.CloseButtonTapped();
			popup.CloseButtonTapped();

			// A reply's completed achievements hold the next navigation until their display closes.
			List<DataObject> completed = null;
			Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", list =>
			{
				completed = list;
				Managers.ScreenMgr.Say("Achievement", ((ServiceAchievementData)list[0]).name);
			});
			new APIResponse(new JSONObject("{\"version\":\"1\",\"request\":{},\"completed_achievements\":[{\"achievement_id\":2,\"name\":\"Veteran\"}]}"));
			// While the completed list is held, NavigateTo answers false, and the scene stays on
			// HomeScreen even after a step.
			Assert.False(Managers.ScreenMgr.NavigateTo(TScreen.Mission));
			Assert.Single(completed);
			Engine.Step(0.05f);
			Assert.Equal("HomeScreen", Application.loadedLevelName);
			info.CloseButtonTapped();
			Assert.True(GameBoot.Reaches("MissionScreen"));
		});
	}
}
