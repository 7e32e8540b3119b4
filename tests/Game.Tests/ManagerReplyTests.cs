/*
 * Some tests feed a reply straight into a response class such as InitResponse or APIResponse.
 * Others make a manager send a request to the Loopback, whose Replies map is keyed by message
 * name. The tests then check the manager's state and the Messenger broadcasts. Round trips are
 * waited out with Engine.RunUntil, which steps frames for up to 10 seconds. Each test disposes its
 * Loopback through using, which closes the listener.
 */
using System.Collections.Generic;
using System.Globalization;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Each manager's handling of replies, through the reply classes: a reply in, the manager's state
/// and its broadcast out. The managers are created as at boot but not started (the start-up
/// coroutine is stopped), so only the calls under test reach the loopback listener.
/// </summary>
public class ManagerReplyTests
{
	/// <summary>
	/// Card 1 is owned three times and card 2 once, and one deck holds two of card 1. The purchase
	/// reply reuses this fragment, so it carries the inventory too.
	/// </summary>
	const string Cards = "\"user_cards\":{\"1\":{\"num_owned\":3,\"is_locked\":0},\"2\":{\"num_owned\":1,\"is_locked\":0}}," +
		"\"user_decks\":[{\"deck_id\":1,\"name\":\"Deck\",\"commander_id\":1000,\"dominion_id\":0,\"cards\":{\"1\":\"2\"}}]";

	/// <summary>
	/// Picks a free port, boots the managers against it and stops their coroutines at once. The
	/// caller owns the returned Loopback and must dispose it. PlatformTests also uses this.
	/// </summary>
	internal static Loopback Start()
	{
		Loopback server = new Loopback();
		GameBoot.Boot(server.Url).StopAllCoroutines();
		return server;
	}

	[Fact]
	public void UserDataReachesThePlayer()
	{
		using (Start())
		{
			int heard = 0;
			Messenger.AddListener("PLAYER_DATA_UPDATED", () => heard++);
			// The Reply helper's user_data supplies the values checked below (name Ace, gold
			// "150", war_bonds 7, salvage_points 30). Its top-level time of 5000 is what sets
			// GameTime.seconds.
			new InitResponse(new JSONObject(Loopback.Reply("init", "\"arena_battle_info\":{\"battles_fought\":2},\"store_upgrades\":{}")));
			Assert.Equal("Ace", Managers.Player.PlayerName);
			Assert.Equal(150, Managers.Player.Gold);
			Assert.Equal(7, Managers.Player.WarBonds);
			Assert.Equal(30, Managers.Player.SalvagePoints);
			Assert.True(heard > 0);
			Assert.Equal(5000, DorvaDex.AbstractManagers.GameTime.seconds);
			// Even an empty store_upgrades object yields a non-null DeckSlotWBUpgrade.
			Assert.NotNull(new BuyUpgradeResponse(new JSONObject(Loopback.Reply("buyUpgrade", "\"store_upgrades\":{}"))).DeckSlotWBUpgrade);
		}
	}

	[Fact]
	public void CardsReachTheInventory()
	{
		using (Start())
		{
			int heard = 0;
			Messenger.AddListener("CARD_INVENTORY_UPDATED", () => heard++);
			new APIResponse(new JSONObject(Loopback.Reply("getUserCards", Cards)));
			Assert.Equal(1, heard);
			Assert.Equal(3, Managers.Deck.GetInventoryForCard(1).Quantity);
			// An unknown card id still returns an inventory entry with quantity 0, not null, since
			// Quantity is read without a null check.
			Assert.Equal(0, Managers.Deck.GetInventoryForCard(9).Quantity);
		}
	}

	[Fact]
	public void StoreRefreshAndPurchaseBroadcast()
	{
		using (Loopback server = Start())
		{
			// Keys must equal the message name, because Loopback looks up the message query
			// parameter first.
			server.Replies["getStoreData"] = Loopback.Reply("getStoreData", "\"store_packs\":[{\"id\":4,\"name\":\"Pack\",\"gold_cost\":100,\"wb_cost\":0}]");
			server.Replies["buyPackGold"] = Loopback.Reply("buyPackGold", "\"new_cards\":[1],\"wb_energy_cost\":10," + Cards);
			bool refreshed = false;
			BuyResponse bought = null;
			Messenger.AddListener("STORE_ITEMS_UPDATED", () => refreshed = true);
			Messenger<BuyResponse>.AddListener("STORE_PURCHASE", r => bought = r);

			Managers.Store.Refresh();
			// The reply comes back over frames, so the flag is polled until it is set or 10
			// seconds pass.
			Assert.True(Engine.RunUntil(() => refreshed, 10f));
			Assert.Equal("Pack", Managers.Store.GetStorePack(4).Name);

			Managers.Store.BuyPackGold(4);
			Assert.True(Engine.RunUntil(() => bought != null, 10f));
			Assert.True(server.Received("buyPackGold"));
			// Gold equals the reply's user_data value of 150. It is not 150 minus the pack's
			// gold_cost of 100, so the player's state comes from the reply.
			Assert.Equal(150, Managers.Player.Gold);
			Assert.Equal(10, bought.WBEnergyCost);
		}
	}

	[Fact]
	public void DailyBonusUsedOrFailed()
	{
		using (Loopback server = Start())
		{
			UseDailyBonusResponse used = null;
			string failed = null;
			Messenger<UseDailyBonusResponse>.AddListener("DAILY_BONUS_USED", r => used = r);
			Messenger<string>.AddListener("DAILY_BONUS_FAILED", m => failed = m);

			server.Replies["useDailyBonus"] = Loopback.Reply("useDailyBonus", "\"daily_bonus\":3");
			Managers.Reward.UseDailyBonus();
			Assert.True(Engine.RunUntil(() => used != null, 10f));

			// This reply replaces the earlier one under the same key. result false with a
			// result_message must lead to the DAILY_BONUS_FAILED broadcast instead.
			server.Replies["useDailyBonus"] = "{\"result\":false,\"result_message\":[\"Already claimed\"],\"version\":\"1\",\"request\":{\"message\":\"useDailyBonus\",\"product_id\":0},\"user_data\":{}}";
			Managers.Reward.UseDailyBonus();
			Assert.True(Engine.RunUntil(() => failed != null, 10f));
		}
	}

	[Fact]
	public void AchievementsAreDispatched()
	{
		using (Start())
		{
			List<DataObject> updated = null;
			Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_UPDATED", list => updated = list);
			new APIResponse(new JSONObject(Loopback.Reply("getUserAchievements",
				"\"user_achievements\":[{\"id\":1,\"name\":\"First\"}],\"completed_achievements\":[{\"id\":2,\"name\":\"Done\"}]")));
			// Only the one entry in user_achievements is broadcast. The completed list sets
			// HasCompleted, and BroadcastCompleted clears it.
			Assert.Single(updated);
			Assert.True(Managers.Achievement.HasCompleted);
			Managers.Achievement.BroadcastCompleted();
			Assert.False(Managers.Achievement.HasCompleted);
		}
	}

	[Fact]
	public void CampaignsWithoutSomeRewardsAreKept()
	{
		using (Start())
		{
			new APIResponse(new JSONObject(Loopback.Reply("init",
				"\"current_campaigns\":[{\"id\":1},{\"id\":2,\"rewards\":{\"1\":{\"card\":{\"6\":{\"amount\":1}}},\"2\":{\"mini_pack\":{\"3\":{\"amount\":1}}}}}]")));
			// Campaign 1 has no rewards and its first slot is null. Campaign 2's reward keys "1"
			// and "2" land at indexes 0 and 1, giving card 6 and mini pack 3.
			Assert.Null(Managers.Mission.GetCampaignByID(1).Rewards[0]);
			Assert.Equal(6, Managers.Mission.GetCampaignByID(2).Rewards[0][0].card);
			Assert.Equal(3, Managers.Mission.GetCampaignByID(2).Rewards[1][0].miniPackID);
		}
	}

	[Fact]
	public void GuildCardsAreCountedBeforeTheFortressArrives()
	{
		using (Start())
		{
			// The handler is called directly, with a faction that has cards but no fortress data.
			Managers.Guild.onGuildUpdated(new APIResponse(new JSONObject(Loopback.Reply("updateFaction",
				"\"faction\":{\"faction_cards\":{\"70001\":{\"num_owned\":2}}}"))));
			Assert.Equal(2, Managers.Guild.getNumCardOwned(70001));
		}
	}

	[Fact]
	public void ArenaStartBroadcastsItsReply()
	{
		using (Loopback server = Start())
		{
			server.Replies["startArena"] = Loopback.Reply("startArena", "");
			StartArenaResponse started = null;
			Messenger<StartArenaResponse>.AddListener("ARENA_STARTED", r => started = r);
			Managers.Combat.StartArena();
			Assert.True(Engine.RunUntil(() => started != null, 10f));
			Assert.Equal(TCombatType.Arena, Managers.Combat.CombatType);
		}
	}

	[Fact]
	public void DataListenerRunsItsCallsWhenAFieldGrows()
	{
		using (Start())
		{
			JsonUtility.FromJsonOverwrite("{\"useJSONDataBlob\":true}", Managers.Data);
			GameObject go = new GameObject("Listener");
			go.SetActive(false);
			GaugeBar gauge = go.AddComponent<GaugeBar>();
			gauge.Fill = go.AddComponent<tk2dSlicedSprite>();
			APIResponseListener listener = go.AddComponent<APIResponseListener>();
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// Condition type 1 watches user_data.gold. onIncrease sets the gauge to 0.25 and calls
			// PlayerPrefs.SetInt("seen", x), where the int parameter's rawValue is empty. The
			// culture is switched to de-DE, whose decimal separator is a comma, during this setup.
			JsonUtility.FromJsonOverwrite("{\"field\":\"user_data\",\"triggerConditions\":[],\"condition\":{\"type\":1,\"field\":\"gold\"}," +
				"\"onChange\":[],\"onDecrease\":[],\"onNoChange\":[],\"onIncrease\":[{\"name\":\"SetValue\",\"parameters\":[{\"_type\":2,\"rawValue\":\"0.25\"}]}," +
				"{\"classNameForStatic\":\"UnityEngine.PlayerPrefs\",\"name\":\"SetInt\",\"parameters\":[{\"_type\":3,\"rawValue\":\"seen\"},{\"_type\":1,\"rawValue\":\"\"}]}]}", listener);
			CultureInfo.CurrentCulture = culture;
			// Activation comes only after the listener is fully configured and the culture is
			// restored.
			go.SetActive(true);

			// The reply's gold of 150 counts as an increase, so both calls run. The fill ends 25
			// wide, and seen is stored as 0 rather than the default 7.
			new APIResponse(new JSONObject(Loopback.Reply("update", "")));
			Assert.Equal(25f, gauge.Fill.dimensions.x);
			Assert.Equal(0, PlayerPrefs.GetInt("seen", 7));
		}
	}
}
