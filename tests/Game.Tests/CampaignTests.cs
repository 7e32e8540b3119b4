/*
 * OpenCampaign opens the mission screen and builds the campaign popup. It fills in what a scene
 * would set (alert icon names, and a GridCard template with three slots for the reward spinner),
 * steps one frame and opens the server's campaign by GameServer.Server.CampaignId. Private fields
 * are read with MissionScreen.Get and set with BootScene.Set. The first test goes through
 * difficulty, squad setup, start and the countdown. The second starts a campaign directly, edits
 * its squad and fights its battles, and the last battle gives the reward card.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// A timed campaign on the mission screen: its popup (opened as the mission map would), its start
/// with a squad, its squad's edit and its battles, against the server stand-in's campaign.
/// </summary>
public class CampaignTests
{
	static MissionCampaignPopup OpenCampaign()
	{
		MissionScreen.Open();
		MissionCampaignPopup popup = MissionScreen.Build<MissionCampaignPopup>();
		MissionScreen.HidePopups(popup);
		popup.alertIconOn = "reserve_on";
		popup.alertIconOff = "reserve_off";
		RewardsTurnAboutPanel rewards = MissionScreen.Get<RewardsTurnAboutPanel>(popup, "rewardSpinner");
		BootScene.Set(rewards, "Template", MissionScreen.Build<GridCard>().transform);
		BootScene.Set(rewards, "numElements", 3);
		// One frame lets Unity run Start on the new objects before OpenPopup fills them.
		Engine.Step(0.05f);
		popup.OpenPopup(Managers.Mission.GetCampaignByID(GameServer.Server.CampaignId));
		return popup;
	}

	[Fact]
	public void CampaignShowsItsDifficultyAndStartsWithTheSquadChosen()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			MissionCampaignPopup popup = OpenCampaign();

			RaidDescriptionPopup desc = MissionScreen.Get<RaidDescriptionPopup>(popup, "descPopup");
			Assert.True(desc.gameObject.activeSelf);
			Assert.Equal("Siege of the Outpost", desc.HeaderNameSlot.text);
			Assert.Equal("Normal, Heroic and Mythic: each stronger, each richer.", desc.LevelDescLabel.text);
			Assert.True(MissionScreen.Get<GameObject>(popup, "mainView").activeSelf);
			// The description shows over the main view, with the first level highlighted and the
			// time left.
			Assert.True(MissionScreen.Get<tk2dSprite>(popup, "level1Highlight").gameObject.activeSelf);
			Assert.EndsWith(" left", MissionScreen.Get<tk2dTextMesh>(popup, "mainTime").text);
			Transform front = MissionScreen.Get<Transform[]>(MissionScreen.Get<RewardsTurnAboutPanel>(popup, "rewardSpinner"), "_elementSlots")[0];
			Assert.Equal("Scout", MissionScreen.Get<InventoryCard>(front.GetComponent<GridCard>(), "cardSlot").NameLabel.text);

			// Medium is highlighted but cannot be started: the start button is disabled and an
			// overlay covers it.
			popup.SetMedium();
			Assert.True(MissionScreen.Get<tk2dSprite>(popup, "level2Highlight").gameObject.activeSelf);
			Assert.False(MissionScreen.Get<tk2dButton>(popup, "startButton").enabled);
			Assert.True(MissionScreen.Get<tk2dSprite>(popup, "buttonOverlay").gameObject.activeSelf);
			popup.SetEasy();

			popup.StartTapped();
			CampaignSetupPopup setup = MissionScreen.Get<CampaignSetupPopup>(popup, "setupPopup");
			CampaignDeckPanel deck = MissionScreen.Get<CampaignDeckPanel>(setup, "Deck");
			Assert.True(setup.gameObject.activeSelf);
			Assert.Equal("Captain", deck.CommanderCard.NameLabel.text);
			Assert.Equal(5, deck.Cards.Count);
			// The setup holds the Captain as commander, five cards, and an energy cost of 2.
			Assert.Equal("2", MissionScreen.Get<tk2dTextMesh>(setup, "energyLabel").text);

			setup.StartTapped();
			ConfirmPopup confirm = MissionScreen.Get<ConfirmPopup>(setup, "confirmPopup");
			// The squad has fewer than 3 reserves, so starting asks first.
			Assert.Equal("Start Campaign with less than 3 Reserves?", confirm.TitleTextSlot.text);
			confirm.OKTapped();
			Assert.True(Engine.RunUntil(() => Managers.Mission.GetCampaignByID(1).HasStarted, 10f));

			GameServer.CampaignRun run = player.Campaigns[1];
			Assert.Equal(1, run.Level);
			Assert.Equal(0, run.Progress);
			// The deck sent counts each card ID: card 1 twice, and cards 3, 4 and 5 once each.
			Assert.Equal(new Dictionary<int, int> { { 1, 2 }, { 3, 1 }, { 4, 1 }, { 5, 1 } }, run.Deck);
			Assert.Equal(8, player.Energy);
			Assert.Equal(8, Managers.Player.Energy);
			Assert.True(MissionScreen.Get<GameObject>(popup, "innerView").activeSelf);
			Assert.True(MissionScreen.Get<tk2dButton>(popup, "battleButton").gameObject.activeSelf);
			Assert.True(MissionScreen.Get<tk2dSprite[]>(popup, "squadImages")[2].gameObject.activeSelf);

			// A copy of the current campaign under new IDs tests the clock: an end time one second
			// past reads Time's up! at once.
			JsonNode other = server.CurrentCampaigns(player)[0];
			other["id"] = 2;
			other["end_time"] = DorvaDex.AbstractManagers.GameTime.seconds - 1;
			popup.OpenPopup(new ServiceCampaignData(new JSONObject(other.ToJsonString())));
			tk2dTextMesh time = MissionScreen.Get<tk2dTextMesh>(popup, "mainTime");
			Assert.Equal("Time's up!", time.text);
			other["id"] = 3;
			// Two seconds ahead reads as time left, and the same label turns to Time's up! within
			// five seconds while frames run.
			other["end_time"] = DorvaDex.AbstractManagers.GameTime.seconds + 2;
			popup.OpenPopup(new ServiceCampaignData(new JSONObject(other.ToJsonString())));
			Assert.EndsWith(" left", time.text);
			Assert.True(Engine.RunUntil(() => time.text == "Time's up!", 5f));
		});
	}

	[Fact]
	public void CampaignSquadIsEditedAndItsBattlesFoughtWholeToTheRewardCard()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			PlayerPrefs.SetInt("campaign_desc", 1);
			// Started directly with the deck 1, 1, 3, 4, 5 and card 3 as the one reserve.
			Managers.Mission.StartCampaign(1, 1, 1000, new List<int> { 1, 1, 3, 4, 5 }, new List<int> { 3 });
			Assert.True(Engine.RunUntil(() => Managers.Mission.GetCampaignByID(1).HasStarted, 10f));
			MissionCampaignPopup popup = OpenCampaign();
			tk2dSprite[] spots = MissionScreen.Get<tk2dSprite[]>(popup, "reserveSpots");
			// Only two reserve spots are kept; with one reserve, Refresh lights the second and
			// leaves the first off.
			BootScene.Set(popup, "reserveSpots", new[] { spots[0], spots[1] });
			popup.Refresh();
			Assert.Equal("reserve_on", spots[1].CurrentSprite.name);
			Assert.Equal("reserve_off", spots[0].CurrentSprite.name);

			popup.EditTapped();
			CampaignSetupPopup setup = MissionScreen.Get<CampaignSetupPopup>(popup, "setupPopup");
			Assert.Equal("Continue", MissionScreen.Get<tk2dTextMesh>(setup, "buttonLabel").text);
			// The edit opens setup with Continue on its button and the reserve card 3 first in its
			// inventory.
			Assert.Equal(3, MissionScreen.Get<CampaignInventoryPanel>(setup, "Inventory").Slots[0].CardID);
			setup.StartTapped();
			Assert.True(Engine.RunUntil(() => server.Events.Exists(e => e.Message == "setCampaignDeck"), 10f));

			popup.BattleTapped();
			Assert.Equal(TCombatType.Campaign, Managers.Combat.CombatType);
			BattleUIController battle = MissionScreen.BattleScreen();
			// The campaign battle is fought to its end without any taps, within 60 seconds.
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 60f));

			Assert.Equal("Victory!", battle.OutcomeLabel.text);
			// A campaign win leaves gold at 1000.
			Assert.Equal("1000", battle.GoldLabel.text);
			Assert.Equal(1, player.Campaigns[1].Progress);
			Assert.Equal(1, Managers.Mission.GetCampaignByID(1).Progress);
			ServiceCardData killed = Assert.Single(Managers.Mission.GetCampaignByID(1).Killed);
			Assert.Equal(1, killed.CardID);
			// Card 1 was in the deck twice and both were killed, so it appears once with quantity
			// 2.
			Assert.Equal(2, killed.Quantity);

			// Progress is set one short of the last battle, so the next win ends the campaign.
			player.Campaigns[1].Progress = GameServer.Server.CampaignBattles - 1;
			battle.OutcomeTapped();
			Assert.True(MissionScreen.Reaches("MissionScreen"));
			Managers.ScreenMgr.NavigateTo(TScreen.Battle);
			battle = MissionScreen.BattleScreen();
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 60f));
			Engine.Step(0.05f);
			Assert.True(battle.RewardPopup.gameObject.activeSelf);
			Assert.Equal(new[] { 3 }, MissionScreen.Rewards(battle));
			// The final win gives card 3, which raises its count in the inventory to 3.
			Assert.Equal(3, Managers.Deck.GetInventoryForCard(3).Quantity);
		});
	}
}
