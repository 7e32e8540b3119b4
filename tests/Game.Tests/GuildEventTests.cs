/*
 * Tests the guild events against the game server. Each test boots to the home screen with the
 * player leading Iron Wolves, changes server state directly (slot health, items, war timers,
 * points), then either asks the client to refresh or waits for its polling. Every check waits with
 * Engine.RunUntil and a game-time limit rather than a fixed delay. WarsTab builds the fortress and
 * wars panels with the templates and grid sizes their controllers read, and the helpers read
 * private fields by name through MissionScreen.Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild events' jobs (fortress, battleground effects, guild war, guild quests, raids and
/// conquest) on the program booted as the host does, the player leading Iron Wolves, against the
/// server stand-in's events; Night Owls is the guild that a war meets.
/// </summary>
public class GuildEventTests
{
	/// <summary>
	/// The guild is handed back through out, so tests can change it on the server.
	/// </summary>
	static GameServer.Player Boot(GameServer.Server server, out GameServer.Guild wolves)
	{
		GameServer.Player player = GameBoot.BootHome(server);
		wolves = GuildTests.LeadWolves(server, player);
		return player;
	}

	/// <summary>
	/// field names a private slot array on the controller: "slots" for the guild's own board,
	/// "enemySlots" for the opponent's.
	/// </summary>
	static FortressSlot[] Board(FortressController fortress, string field)
	{
		return MissionScreen.Get<FortressSlot[]>(fortress, field);
	}

	static float Health(FortressSlot slot)
	{
		// The health bar's fill width, rounded, stands for the slot's health; a repaired slot
		// reads 100 and a slot set to 60 reads 60.
		return Mathf.Round(MissionScreen.Get<GaugeBar>(slot, "healthBar").Fill.dimensions.x);
	}

	static T Get<T>(object owner, string field)
	{
		return MissionScreen.Get<T>(owner, field);
	}

	static bool Active(object owner, string field)
	{
		// Checks the component's own active flag, ignoring whether its parents are active.
		return Get<Component>(owner, field).gameObject.activeSelf;
	}

	/// <summary>
	/// Starts a war and waits for the client to hold its data.
	/// </summary>
	static void StartWar()
	{
		Managers.Guild.startWar();
		// startWar only sends the request; guildWarData is filled when the reply arrives, so
		// callers must wait for it before using war state.
		Assert.True(Engine.RunUntil(() => Managers.Guild.guildWarData != null, 10f));
	}

	/// <summary>
	/// The guild screen on its wars tab, once the guild's fortress shows.
	/// </summary>
	static GuildScreen WarsTabShown()
	{
		GuildScreen screen = GuildScreen.Open();
		screen.Controller.onWarsTapped();
		// Slot ID 21 in the third place shows the board has been filled from the guild's data.
		Assert.True(Engine.RunUntil(() => Board(screen.Fortress, "slots")[2].SlotID == 21, 10f));
		return screen;
	}

	[Fact]
	public void TheFortressShowsItsSlotsAndTakesAGuildCardBoughtUpgradedRemovedAndPlacedAgain()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			// Health is set on the server before the screen opens, so the first fill shows it.
			wolves.Slots[1].Health = 60;
			GuildScreen screen = WarsTabShown();
			FortressSlot[] slots = Board(screen.Fortress, "slots");
			Assert.Equal(new[] { 1, 2, 21 }, slots.Select(s => s.SlotID).ToArray());
			Assert.Equal("robotcore", Get<tk2dSprite>(slots[0], "image").CurrentSprite.name);
			// The first slot's button is disabled, so its card can't be changed by tapping.
			Assert.False(slots[0].GetComponent<tk2dButton>().enabled);
			// An image alpha of 0 means the slot holds no card.
			Assert.Equal(0f, Get<tk2dSprite>(slots[1], "image").color.a);
			Assert.Equal(60f, Health(slots[1]));
			// Only a damaged slot offers repair: slot 2 at 60 does, slot 21 does not.
			Assert.True(Active(slots[1], "repairButton"));
			Assert.False(Active(slots[2], "repairButton"));

			slots[1].OnTapButton();
			FortressPopup popup = Get<FortressPopup>(screen.Fortress, "fortressPopup");
			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal("500", popup.gpTotal.text);
			Assert.False(popup.buyButton.gameObject.activeSelf);
			// One step lets the grid lay out its cards before they are read.
			Engine.Step(0.05f);
			InventoryCard[] cards = popup.cardsGrid.GetComponentsInChildren<InventoryCard>();
			Assert.Equal(new[] { 70001, 70002, 70003 }, cards.Select(c => c.CardID).ToArray());
			Vector3 at = cards[0].transform.position;
			// Taps at the card's screen position through the gesture system, as a finger would.
			FingerGestures.FireFingerTap(0, new Vector2(at.x, at.y));
			Assert.Equal(70001, popup.newCardSlot.CardID);
			Assert.Equal("Equip", popup.buttonLabel.text);
			Assert.True(popup.gpCost.gameObject.activeSelf);
			// Equipping 70001 costs 100 guild points, so the 500 shown above become 400 on both
			// server and client.
			Assert.Equal("100", popup.gpCost.text);

			popup.OnBuy();
			Assert.True(Engine.RunUntil(() => slots[1].Card.CardID == 70001, 10f));
			Assert.Equal("watchtower", Get<tk2dSprite>(slots[1], "image").CurrentSprite.name);
			Assert.Equal(70001, wolves.Slots[1].CardId);
			Assert.Equal(400, wolves.Points);
			Assert.Equal(400, Managers.Guild.myGuildData.guildPoints);

			popup.CloseButtonTapped();
			slots[1].OnTapButton();
			// With 70001 in place, the popup offers the next card, 70002, as an upgrade costing
			// 150.
			Assert.Equal(70002, popup.newCardSlot.CardID);
			Assert.Equal("Upgrade", popup.buttonLabel.text);
			Assert.Equal("150", popup.gpCost.text);

			// The removed card stays with the guild as a fortress card, so equipping it again
			// shows no cost and points stay at 400.
			popup.OnRemove();
			Assert.True(Engine.RunUntil(() => Get<tk2dSprite>(slots[1], "image").color.a == 0f, 10f));
			Assert.Equal(0, wolves.Slots[1].CardId);
			popup.SelectCard(70001);
			Assert.False(popup.gpCost.gameObject.activeSelf);
			Assert.Equal("Equip", popup.buttonLabel.text);
			popup.OnBuy();
			Assert.True(Engine.RunUntil(() => wolves.Slots[1].CardId == 70001, 10f));
			Assert.Equal(400, wolves.Points);
			// FortressCards counts the guild's fortress cards by card ID.
			Assert.Equal(1, wolves.FortressCards[70001]);
		});
	}

	[Fact]
	public void AFortressSlotIsRepairedWithRepairKitsAndThenWithWarBonds()
	{
		GameBoot.WithServer(server =>
		{
			server.WarEvent = new GameServer.WarEvent();
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			wolves.Slots[1].Health = 40;
			player.Items[GameServer.Server.RepairItem] = 2;
			// Kits were added on the server, so getItems must refresh the client before the repair
			// popup reads the count.
			Managers.Item.getItems();
			Assert.True(Engine.RunUntil(() => Managers.Item.GetNumOwned(1) == 2, 10f));
			GuildScreen screen = WarsTabShown();
			FortressSlot slot = Board(screen.Fortress, "slots")[1];
			FortressRepairPopup repair = Get<FortressRepairPopup>(slot, "repairPopup");

			slot.OnTapRepair();
			Assert.True(repair.gameObject.activeSelf);
			// Health 40 of 100 at 25 per kit: two kits bring it to 90, so a full repair uses both
			// and stops short of 100.
			Assert.Equal("Slot Health: 40 / 100 Repair 25 Health per item", GuildTests.Shown(repair));
			Assert.Equal("\nuse 2", repair.itemLabel3.text);
			Assert.True(repair.buyButton1.gameObject.activeSelf);
			Assert.False(repair.buyButton2.gameObject.activeSelf);
			repair.OnRepairFull();
			Assert.True(Engine.RunUntil(() => Health(slot) == 90f, 10f));
			Assert.Equal(0, player.Items[1]);
			Assert.Equal(0, Managers.Item.GetNumOwned(1));

			slot.OnTapRepair();
			// With no kits left, the remaining 10 health is priced in War Bonds: 5.
			Assert.Equal("5", repair.wbCost3.text);
			Assert.False(repair.buyButton1.gameObject.activeSelf);
			repair.OnRepairFull();
			Assert.True(Engine.RunUntil(() => Health(slot) == 100f, 10f));
			Assert.Equal(45, player.WarBonds);
			Assert.Equal(45, Managers.Player.WarBonds);
			// The repair button hides once the slot is back to full health.
			Assert.False(Active(slot, "repairButton"));
		});
	}

	[Fact]
	public void ABattlegroundEffectIsBoughtOnlyInAWarAndAnotherReplacesItOnConfirmation()
	{
		GameBoot.WithServer(server =>
		{
			server.WarEvent = new GameServer.WarEvent();
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			wolves.Items[1] = 30;
			// updateGuild fetches the new item count; the wait below confirms the client holds 30
			// before the popup opens.
			Managers.Guild.updateGuild();
			// The box template gets the private fields its script reads, set by name, and the grid
			// copies it for each effect.
			GuildBgePopup popup = MissionScreen.Build<GuildBgePopup>();
			SwipeGrid grid = Get<SwipeGrid>(popup, "effectsGrid");
			GuildBgeBox box = BootScene.Add<GuildBgeBox>(BootScene.Prefabs(), "Effect");
			BootScene.Set(box, "bgePicture", BootScene.Add<WebLoadingSprite>(box.transform, "Picture"));
			BootScene.Set(box, "nameLabel", BootScene.Label(box.transform, "Name"));
			BootScene.Set(box, "itemCost", BootScene.Label(box.transform, "Cost"));
			BootScene.Set(box, "mainPanel", popup);
			grid.ElementTemplate = box;
			grid.gridCols = 2;
			Assert.True(Engine.RunUntil(() => Managers.Guild.getNumItem(1) == 30, 10f));

			popup.OpenBgePopup(true);
			Engine.Step(0.05f);
			GuildBgeBox[] boxes = grid.GetComponentsInChildren<GuildBgeBox>();
			Assert.Equal(new[] { "Fortify", "Onslaught" }, boxes.Select(b => Get<tk2dTextMesh>(b, "nameLabel").text).ToArray());
			Assert.True(Active(popup, "pickInstr"));
			boxes[0].onItemTapped();
			Assert.Equal("Fortify", Get<tk2dTextMesh>(popup, "nameLabel").text);
			Assert.Equal("Used: 0/3", Get<tk2dTextMesh>(popup, "usedLabel").text);
			Assert.Equal("30", Get<tk2dTextMesh>(popup, "itemTotal").text);
			// Outside a war the buy button stays hidden even with enough items.
			Assert.False(Active(popup, "buyButton"));

			StartWar();
			boxes[0].onItemTapped();
			Assert.True(Active(popup, "buyButton"));
			popup.OnBuy();
			// Buying Fortify takes 10 items, 30 down to 20, and the effect becomes active.
			Assert.True(Engine.RunUntil(() => Get<tk2dTextMesh>(popup, "itemTotal").text == "20", 10f));
			Assert.False(Active(popup, "buyButton"));
			Assert.StartsWith("Active for ", Get<tk2dTextMesh>(popup, "time").text);
			Assert.Equal(1, Managers.Guild.myGuildData.activeBGE);

			boxes[1].onItemTapped();
			popup.OnBuy();
			ConfirmPopup confirm = Get<ConfirmPopup>(popup, "confirmPopup");
			Assert.Equal("Override Effect", confirm.TitleTextSlot.text);
			// Buying while another effect is active only opens the confirm popup; no purchase of
			// effect 2 is sent until OK.
			Assert.DoesNotContain(server.Events, e => e.Message == "buyFactionBattlegroundEffect" && e["effect_id"] == "2");
			confirm.OKTapped();
			Assert.True(Engine.RunUntil(() => Managers.Guild.myGuildData.activeBGE == 2, 10f));
			// The purchase names the effect it replaces, and it spends the other 20 items, leaving
			// 0.
			Assert.Equal("1", server.Events.Last(e => e.Message == "buyFactionBattlegroundEffect")["previous_effect_id"]);
			Assert.Equal(0, wolves.Items[1]);
		});
	}

	[Fact]
	public void AWarIsStartedAndWaitsForTheGuildItMeets()
	{
		GameBoot.WithServer(server =>
		{
			server.WarEvent = new GameServer.WarEvent();
			// The server answers two war polls before it pairs Iron Wolves with an opponent.
			server.WarPollsToMatch = 2;
			Boot(server, out GameServer.Guild wolves);
			GuildScreen screen = GuildScreen.Open();
			// Before any war the fortress shows its event view, not its war view.
			Assert.True(Get<GameObject>(screen.Fortress, "eventView").activeSelf);
			Assert.False(Get<GameObject>(screen.Fortress, "warView").activeSelf);
			WarsController wars = WarsTab.Wars();
			screen.Controller.onWarsTapped();
			// The war button appears only after the wars data arrives.
			Assert.True(Engine.RunUntil(() => wars.warButton.gameObject.activeSelf, 10f));
			Assert.Equal("Start War", wars.buttonLabel.text);
			Assert.Equal("Rank: #1", wars.ourRankLabel.text);
			Assert.True(wars.noneLabel.gameObject.activeSelf);
			Engine.Step(0.05f);
			WarRewardBox[] tiers = wars.rewardsGrid.GetComponentsInChildren<WarRewardBox>();
			Assert.Equal(new[] { "Top 1", "Top 3", "Top 10" }, tiers.Select(t => t.rankLabel.text).ToArray());
			Assert.Equal("Warden", tiers[0].card.NameLabel.text);

			wars.OnButton();
			Assert.True(wars.warPopup.gameObject.activeSelf);
			// Once the war is started, the panel shows its waiting label while it polls for an
			// opponent.
			Assert.True(Engine.RunUntil(() => wars.waitingLabel.gameObject.activeSelf, 10f));
			Assert.Equal("View War", wars.buttonLabel.text);
			Assert.Equal("Iron Wolves", wars.ourNameLabel.text);
			// No defender exists on the server yet; one is set only after the polls.
			Assert.Null(wolves.War.Defender);
			Assert.True(Engine.RunUntil(() => wars.enemyNameLabel.text == "Night Owls", 30f));
			// Counts the updateFactionWar requests sent after fightFactionWar: exactly the two
			// polls the server was set to need.
			Assert.Equal(2, server.Events.SkipWhile(e => e.Message != "fightFactionWar").Count(e => e.Message == "updateFactionWar"));
			Assert.True(wars.battleButton.gameObject.activeSelf);
			Assert.False(wars.waitingLabel.gameObject.activeSelf);
			Engine.Step(0.05f);
			Assert.Equal(new[] { "Kira" }, wars.enemyMembersList.GetComponentsInChildren<WarMemberBox>().Select(m => m.nameLabel.text).ToArray());
			// The enemy board fills with the opponent's fortress, and its slots show no repair
			// button.
			Assert.True(Engine.RunUntil(() => Board(screen.Fortress, "enemySlots")[1].SlotID == 2, 10f));
			Assert.False(Active(Board(screen.Fortress, "enemySlots")[1], "repairButton"));

			// The war's end is moved to just after the server's current time, so once it passes
			// the refresh shows the panel without a war.
			wolves.War.End = GameServer.Server.Now + 1;
			Managers.Guild.updateWars();
			Assert.True(Engine.RunUntil(() => wars.noneLabel.gameObject.activeSelf, 10f));
			Assert.Equal("Start War", wars.buttonLabel.text);
		});
	}

	[Fact]
	public void AWarBattleAttacksTheEnemySlotTappedAndAgainFromTheWarsBattleButton()
	{
		GameBoot.WithServer(server =>
		{
			server.WarEvent = new GameServer.WarEvent();
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			StartWar();
			GuildScreen screen = GuildScreen.Open();
			FortressSlot[] enemy = Board(screen.Fortress, "enemySlots");
			Assert.True(Engine.RunUntil(() => enemy[1].SlotID == 2, 10f));

			// Tapping an enemy slot during a war starts a guild war battle against that slot.
			enemy[1].OnTapButton();
			Assert.Equal(TCombatType.GuildWar, Managers.Combat.CombatType);
			BattleUIController battle = MissionScreen.BattleScreen();
			// Battles get up to 60 seconds of game time to reach the outcome panel.
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 60f));
			Assert.Equal("Victory!", battle.OutcomeLabel.text);
			Assert.Equal("2", server.Events.Last(e => e.Message == "startFactionWarBattle")["slot_id"]);
			GameServer.Guild owls = server.Guilds[1];
			// A win takes 40 health off the Night Owls slot, leaving 60 here and 20 after the
			// second battle, and earns 10 war points for both the player and the attacking side.
			Assert.Equal(60, owls.Slots[1].Health);
			Assert.Equal(10, player.WarPoints);
			Assert.Equal(10, wolves.War.AttackerPoints);

			// Leaving the battle loads the guild scene again, so its objects are built afresh
			// rather than reused.
			battle.OutcomeTapped();
			Assert.True(MissionScreen.Reaches("GuildScreen"));
			screen = GuildScreen.Build();
			Assert.True(Get<GameObject>(screen.Fortress, "warView").activeSelf);
			Assert.True(Engine.RunUntil(() => Health(Board(screen.Fortress, "enemySlots")[1]) == 60f, 10f));

			// The wars panel's battle button attacks the same slot again.
			WarsTab.Wars().onTappedBattle();
			battle = MissionScreen.BattleScreen();
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 60f));
			Assert.Equal(20, owls.Slots[1].Health);
			Assert.Equal(2, wolves.War.Records[player].Wins);
			// Records are kept per player: two wins for the player and two defend losses for the
			// Night Owls leader.
			Assert.Equal(2, wolves.War.Records[owls.LeaderPlayer].DefendLosses);
		});
	}

	[Fact]
	public void WarRankingsAreLoadedAndTheRewardIsClaimedOnceTheEventIsOver()
	{
		GameBoot.WithServer(server =>
		{
			server.WarEvent = new GameServer.WarEvent();
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			StartWar();
			// The guild's total and the war's attacker points are both set to 30, so Iron Wolves
			// rank first.
			wolves.WarPoints = wolves.War.AttackerPoints = 30;
			server.Guilds[2].WarPoints = 20;
			int rankings = 0;
			// Both ranking requests raise the same message, so a counter tells the first reply
			// from the second.
			Messenger.AddListener("WAR_RANKINGS_UPDATED", () => rankings++);
			Managers.Guild.getWarRankings();
			Assert.True(Engine.RunUntil(() => rankings == 1, 10f));
			// The overall board: Iron Wolves at 30, Stone Guard at 20, then Night Owls.
			Assert.Equal(new[] { "Iron Wolves", "Stone Guard", "Night Owls" }, Managers.Guild.warLeaderboard.Select(g => g.name).ToArray());
			Assert.Equal(30, Managers.Guild.warLeaderboard[0].points);
			Managers.Guild.getWarMatchRankings();
			Assert.True(Engine.RunUntil(() => rankings == 2, 10f));
			// The match board lists only the two guilds in this war.
			Assert.Equal(new[] { "Iron Wolves", "Night Owls" }, Managers.Guild.warLeaderboard.Select(g => g.name).ToArray());

			// Ends both the event and the war a minute back, which makes the rewards claimable.
			server.WarEvent.End = wolves.War.End = GameServer.Server.Now - 60;
			WarsController wars = WarsTab.Wars();
			Managers.Guild.updateWars();
			Assert.True(Engine.RunUntil(() => wars.claimButton.gameObject.activeSelf, 10f));
			Assert.Equal("The War is Over\nNow Claim Rewards!", wars.statusLabel.text);
			wars.OnClaimButton();
			// The claim button hides as soon as it is tapped, before the reply.
			Assert.False(wars.claimButton.gameObject.activeSelf);
			CardRewardPopup reward = AnnouncementTests.Shown<CardRewardPopup>();
			Engine.Step(0.05f);
			Assert.Equal(new[] { 6 }, reward.RewardGrid.GetComponentsInChildren<InventoryCard>().Select(c => c.CardID).ToArray());
			Assert.Equal(1, player.Cards[6]);

			reward.CloseButtonTapped();
			// A second claim, sent through the store manager, is refused by the server and leaves
			// the card count at 1.
			Managers.Store.claimWarRewards();
			Assert.True(Engine.RunUntil(() => GuildTests.Said("You already claimed your reward"), 10f));
			Assert.Equal(1, player.Cards[6]);
		});
	}

	[Fact]
	public void AGuildQuestIsFoughtReopensAfterTheBattleAndListsItsContributions()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = Boot(server, out GameServer.Guild wolves);
			// Opens guild quest 1 from the screen manager directly.
			Managers.ScreenMgr.OpenGuildQuest(1);
			GuildQuestPopup quest = (GuildQuestPopup)Object.FindObjectOfType(typeof(GuildQuestPopup));
			Assert.NotNull(quest);
			Assert.Equal("Clear the Outpost", Get<tk2dTextMesh>(quest, "titleLabel").text);
			Assert.Equal("25", Get<tk2dTextMesh>(quest, "gpReward").text);
			Assert.Equal("5", Get<tk2dTextMesh>(quest, "itemReward").text);
			Assert.Equal("10/10", Get<EnergyBar>(quest, "energyBar").Label.text);
			Assert.Equal(0f, Get<ProgressBar>(quest, "completionBar").Fill.dimensions.x);

			quest.OnBattleButton();
			BattleUIController battle = MissionScreen.BattleScreen();
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 60f));
			Assert.Equal("Victory!", battle.OutcomeLabel.text);
			// The gold label after the win matches the player's server gold checked below.
			Assert.Equal("1030", battle.GoldLabel.text);
			Assert.Equal(1, wolves.QuestProgress(1));
			battle.OutcomeTapped();
			// Leaving the battle goes back to the home screen, where the quest popup shows again.
			Assert.True(MissionScreen.Reaches("HomeScreen"));
			Assert.True(quest.gameObject.activeSelf);
			// One progress point shows as a bar width of 33 after rounding, and the battle has
			// used one energy.
			Assert.Equal(33f, Mathf.Round(Get<ProgressBar>(quest, "completionBar").Fill.dimensions.x));
			Assert.Equal("9/10", Get<EnergyBar>(quest, "energyBar").Label.text);
			Assert.Equal(1030, player.Gold);

			quest.OpenDetails();
			GuildQuestDetailsPopup details = (GuildQuestDetailsPopup)Get<Popup>(quest, "detailsPopup");
			Assert.True(details.gameObject.activeSelf);
			// The contributions load after the details popup opens, so the wait lasts until the
			// none label hides.
			Assert.True(Engine.RunUntil(() => !Get<tk2dTextMesh>(details, "noneLabel").gameObject.activeSelf, 10f));
			Engine.Step(0.05f);
			// Picks the player's row by name; it counts one contribution today and none yesterday.
			GuildQuestMemberBox mine = details.GetComponentsInChildren<GuildQuestMemberBox>().Single(m => m.nameLabel.text == player.Name);
			Assert.Equal("1/1", mine.todayLabel.text);
			Assert.Equal("0/0", mine.yesterdayLabel.text);
		});
	}

	[Fact]
	public void ARunningRaidOpensTheGuildScreenOnTheWarsTabAndLoadsTheRaid()
	{
		GameBoot.WithServer(server =>
		{
			// A running raid makes the guild screen open on the wars tab and load the raid rather
			// than poll a war.
			server.Raid = new GameServer.GuildEvent { Name = "Titan Raid" };
			Boot(server, out GameServer.Guild wolves);
			Assert.True(Managers.Raid.IsRaidEventActive);
			int loaded = 0;
			Messenger.AddListener("RAID_DATA_UPDATED", () => loaded++);
			GuildScreen screen = GuildScreen.Open();
			Assert.True(screen.Tab("warsPanel").activeSelf);
			Assert.True(Get<GameObject>(screen.Fortress, "warView").activeSelf);
			Assert.True(Engine.RunUntil(() => loaded == 1, 10f));
			Assert.Contains(server.Events, e => e.Message == "getRaidInfo");
			// No war poll is sent while a raid is running.
			Assert.DoesNotContain(server.Events, e => e.Message == "updateFactionWar");
		});
	}

	[Fact]
	public void ARunningConquestOpensTheGuildScreenOnTheWarsTab()
	{
		GameBoot.WithServer(server =>
		{
			// A running conquest also opens the wars tab, but the war poll is still sent.
			server.Conquest = new GameServer.GuildEvent { Name = "Border Conquest" };
			Boot(server, out GameServer.Guild wolves);
			Assert.True(Managers.Conquest.IsConquestEventActive);
			GuildScreen screen = GuildScreen.Open();
			Assert.True(screen.Tab("warsPanel").activeSelf);
			Assert.False(screen.Tab("myGuildInfo").activeSelf);
			Assert.True(Engine.RunUntil(() => server.Events.Exists(e => e.Message == "updateFactionWar"), 10f));
		});
	}
}

/// <summary>
/// The guild screen's wars tab as its scene would hold it.
/// </summary>
static class WarsTab
{
	/// <summary>
	/// The fortress panel under the tab's panel: its views, both boards of three slots (each a
	/// button, with its card and repair popup, whose War Bond costs read a number before it first
	/// fills them), and the slot popup, whose grid's cards (100 apart) can be tapped; its popups
	/// hidden, as the scene leaves them.
	/// </summary>
	public static FortressController Fortress(Transform panel, Transform prefabs)
	{
		FortressController fortress = MissionScreen.Build<FortressController>();
		// The controller's parent is moved under the tab's panel, so the fortress is shown and
		// hidden along with that panel.
		fortress.transform.parent.parent = panel;
		foreach (FortressSlot slot in fortress.GetComponentsInChildren<FortressSlot>(true))
		{
			// Each slot gets a button and a card object, which the slot's tap and card display
			// use.
			slot.gameObject.AddComponent<tk2dButton>();
			BootScene.Set(slot, "card", BootScene.Add<FortressSlotCard>(slot.transform, "Card"));
			FortressRepairPopup repair = MissionScreen.Get<FortressRepairPopup>(slot, "repairPopup");
			repair.wbCost1.text = repair.wbCost2.text = repair.wbCost3.text = "0";
		}
		GridCard entry = HomeTests.GridCardTemplate(prefabs);
		// An 80 by 100 collider on the card part lets finger taps on grid cards hit them.
		HomeTests.Collider(entry.transform.Find("Card"), Vector3.zero, new Vector3(80f, 100f, 1f));
		FortressCardsGrid grid = MissionScreen.Get<FortressPopup>(fortress, "fortressPopup").cardsGrid;
		grid.ElementTemplate = entry;
		grid.gridCols = 4;
		MissionScreen.HidePopups(fortress);
		return fortress;
	}

	/// <summary>
	/// The war event's panel, its timers ticking each second: its reward tiers and member lists
	/// with their rows, and its popups hidden; after its first frame.
	/// </summary>
	public static WarsController Wars()
	{
		Transform prefabs = BootScene.Prefabs();
		WarsController wars = MissionScreen.Build<WarsController>();
		// Both intervals are one second, so refreshes and polls land well inside the tests' waits.
		wars.refreshInterval = wars.pollInterval = 1f;
		WarRewardBox tier = BootScene.Add<WarRewardBox>(prefabs, "RewardTier");
		tier.rankLabel = BootScene.Label(tier.transform, "Rank");
		tier.card = BootScene.Card<InventoryCard>(tier.transform, "Card");
		wars.rewardsGrid.ElementTemplate = tier;
		wars.rewardsGrid.gridCols = 3;
		WarMemberBox row = BootScene.Add<WarMemberBox>(prefabs, "WarMember");
		row.nameLabel = BootScene.Label(row.transform, "Name");
		row.pointsLabel = BootScene.Label(row.transform, "Points");
		row.recordLabel = BootScene.Label(row.transform, "Record");
		// Both member lists share the one row template, five rows each.
		foreach (WarMemberList list in new[] { wars.ourMembersList, wars.enemyMembersList })
		{
			list.ElementTemplate = row;
			list.gridRows = 5;
		}
		wars.packPopup.RewardGrid.ElementTemplate = HomeTests.GridCardTemplate(prefabs);
		MissionScreen.HidePopups(wars);
		Engine.Step(0.05f);
		return wars;
	}
}
