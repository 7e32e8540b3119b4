using System;
using System.Collections.Generic;
using System.Linq;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The store's jobs, on the program booted as the host does, with the store screen's objects
/// placed as its scene would: the tiles in a grid of 2 rows of 4, the popups closed, the reward
/// popup and the War Bond popup as prefabs that the controller copies.
/// </summary>
public class StoreTests
{
	[Fact]
	public void StoreShowsPacksTheWarBondTilePromosAndTheBalance()
	{
		GameBoot.WithServer(server =>
		{
			// BootHome returns the server's Player, so the tests can read and change its balances
			// directly.
			GameServer.Player player = GameBoot.BootHome(server);
			WithSkus(() =>
			{
				StoreScreen store = StoreScreen.Open();
				StoreGridBox[] tiles = store.Tiles();
				// The order is the grid's. Other tests here use index 4 as the discounted promo
				// card, 5 as the gacha box, 6 as the multi-gacha box and 7 as the bundle.
				Assert.Equal(new[] { "Core Pack", "Core Crate", "Elite Pack", "Get War Bonds", "Warden", "Supply Box", "Veteran Boxes", "Starter Bundle" },
					tiles.Select(t => t.titleLabel.text).ToArray());
				Assert.Equal("100", tiles[0].costLabel.text);
				Assert.Equal("icon_gold", tiles[0].costIcon.CurrentSprite.name);
				Assert.Equal("20", tiles[2].costLabel.text);
				Assert.Equal("icon_warbond", tiles[2].costIcon.CurrentSprite.name);
				// The War Bond tile shows no cost icon, unlike the gold and War Bond packs before
				// it.
				Assert.False(tiles[3].costIcon.gameObject.activeSelf);
				Assert.True(tiles[4].discountRibbon.gameObject.activeSelf);
				Assert.Equal("20% off", tiles[4].discountLabel.text);
				Assert.Equal(6, tiles[4].cardDetails.CardID);
				Assert.True(tiles[7].timeLeftRibbon.gameObject.activeSelf);
				// The bundle's price comes from the billing SKU "bundle_starter" set in WithSkus.
				// It shows only after that query returns, so the test waits for it.
				Assert.True(Engine.RunUntil(() => tiles[7].bundleCostLabel.text == "$4.99", 10f));
				// The image is cached first so the tile's web picture can load from the cache.
				AssetBundleTests.CacheImages("wb_art");
				tiles[7].UpdateElement(7, new WarBondData { WarBondAmount = 100, WarBondCost = "$0.99", WebPicture = "wb_art" });
				// With a WebPicture the bundle cost label is hidden.
				Assert.False(tiles[7].bundleCostLabel.gameObject.activeSelf);
				// The tile is reused with an icon instead of a picture, while the picture
				// requested above may still be loading.
				tiles[7].UpdateElement(7, new WarBondData { WarBondAmount = 550, WarBondCost = "$4.99", WarBondIcon = "graphic_wb_3" });
				// The condition never holds, so this only runs the engine for half a second. Its
				// result is not asserted.
				Engine.RunUntil(() => false, 0.5f);
				// After that wait no "wb_art" child exists, so a load started for the earlier
				// element has not landed on the reused tile.
				Assert.Null(tiles[7].image.transform.Find("wb_art"));
				tiles[7].UpdateElement(7, new WarBondData { WarBondAmount = 100, WarBondCost = "$0.99", WebPicture = "wb_art" });
				// Given the WebPicture again, the art does appear as a child named after it.
				Assert.True(Engine.RunUntil(() => tiles[7].image.transform.Find("wb_art") != null, 10f));
				Assert.False(store.Banner.gameObject.activeSelf);
				// The label shows the cards owned over the maximum, here 8 of 100.
				Assert.Equal("Cards:\n8/100", store.CardCount.text);
				Assert.Equal("50", store.WarBondCount.text);

				// The balance is changed on the server only; the label follows after
				// Managers.Store.Refresh, once the new value has come in.
				player.WarBonds = 75;
				Managers.Store.Refresh();
				Assert.True(Engine.RunUntil(() => store.WarBondCount.text == "75", 10f));
			});
		});
	}

	[Fact]
	public void AGoldPackShowsItsCardsAndIsBoughtAgainFromEitherRewardPopup()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			StoreScreen store = StoreScreen.Open();
			// Core Pack costs 100 gold: 1000 becomes 900, and 8 owned cards become 11.
			store.Tiles()[0].OnTapped();
			Assert.True(Engine.RunUntil(() => store.PackPopup.gameObject.activeSelf, 10f));
			Assert.Equal(900, player.Gold);
			// The pack gives three cards, so three of the four card slots are shown.
			Assert.Equal(new[] { true, true, true, false }, store.PackPopup.CardSlots.Select(s => s.gameObject.activeSelf).ToArray());
			Assert.Equal("tyrantpack", store.PackPopup.PackSprite.CurrentSprite.name);
			Assert.Equal("100", store.PackPopup.BuyAgainCostLabel.text);
			Assert.Equal("icon_gold", store.PackPopup.BuyAgainCurrencyIcon.CurrentSprite.name);
			Assert.Equal(11, Managers.Deck.GetTotalCardsOwned());

			store.PackPopup.BuyAgainTapped();
			// Buy again spends another 100 gold (900 to 800) and leaves the pack popup open.
			Assert.True(Engine.RunUntil(() => player.Gold == 800 && store.PackPopup.gameObject.activeSelf, 10f));

			store.PackPopup.ClosePopup();
			store.Tiles()[1].OnTapped();
			// The crate opens a copy of the reward popup, which is made when needed, so the test
			// waits for a copy holding 5 cards.
			Assert.True(Engine.RunUntil(() => store.RewardPopup() != null && store.RewardPopup().GetComponentsInChildren<InventoryCard>().Length == 5, 10f));
			CardRewardPopup reward = store.RewardPopup();
			Assert.True(reward.BuyAgainButton.activeSelf);
			reward.BuyAgainTapped();
			// Two crate buys take the remaining 800 gold to 0.
			Assert.True(Engine.RunUntil(() => player.Gold == 0 && store.RewardPopup() != null, 10f));
			// 8 starting cards, plus 3 and 3 from the packs, plus 5 and 5 from the crates, make
			// 24. The card with key 50001 is left out of the sum.
			Assert.Equal(24, player.Cards.Where(c => c.Key != 50001).Sum(c => c.Value));
		});
	}

	[Fact]
	public void AWarBondPackIsConfirmedFirstAndTooFewWarBondsOpenTheWarBondPopup()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			StoreScreen store = StoreScreen.Open();
			store.Tiles()[2].OnTapped();
			// A War Bond pack does not buy at once; its tap opens the info popup to confirm.
			Assert.True(store.InfoPopup.gameObject.activeSelf);
			Assert.Equal("Elite Pack", store.InfoPopup.TitleTextSlot.text);
			Assert.Equal("20", store.InfoPopup.CostLabel.text);
			Assert.Equal("icon_warbond", store.InfoPopup.CostIcon.CurrentSprite.name);

			store.InfoPopup.ConfirmTapped();
			Assert.True(Engine.RunUntil(() => store.PackPopup.gameObject.activeSelf, 10f));
			// The pack costs 20 War Bonds: 50 becomes 30, on the server and on the label.
			Assert.Equal(30, player.WarBonds);
			Assert.Equal("30", store.WarBondCount.text);
			Assert.Equal("icon_warbond", store.PackPopup.BuyAgainCurrencyIcon.CurrentSprite.name);
			store.PackPopup.ClosePopup();

			player.WarBonds = 10;
			Managers.Store.Refresh();
			// The next tap must see the lowered balance, so the test waits until the manager holds
			// it.
			Assert.True(Engine.RunUntil(() => Managers.Player.WarBonds == 10, 10f));
			store.Tiles()[2].OnTapped();
			store.InfoPopup.ConfirmTapped();
			BuyWarBondPopup warBonds = (BuyWarBondPopup)UnityEngine.Object.FindObjectOfType(typeof(BuyWarBondPopup));
			Assert.True(warBonds.NeededLabel.gameObject.activeSelf);
			// The pack costs 20 and the player holds 10, so 10 more are needed.
			Assert.Equal("You need 10 more War Bonds", warBonds.NeededLabel.text);
			Engine.Step(0.1f);
			// Only the first purchase reached the server; the refused one sent no buyPackTokens.
			Assert.Single(server.Events, e => e.Message == "buyPackTokens");
			Assert.Equal(10, player.WarBonds);
		});
	}

	[Fact]
	public void APromoCardAGachaDrawAndAMultiGachaDrawAreBoughtThroughTheirPopups()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			StoreScreen store = StoreScreen.Open();
			// There is no promo with id 999, so no popup opens.
			store.Controller.BuyPromoItem(999);
			Assert.False(store.InfoPopup.gameObject.activeSelf);
			store.Tiles()[4].OnTapped();
			Assert.True(store.InfoPopup.CardSlot.gameObject.activeSelf);
			Assert.Equal(6, store.InfoPopup.CardSlot.CardID);
			Assert.Equal("500", store.InfoPopup.CostLabel.text);
			store.InfoPopup.ConfirmTapped();
			// Confirming the promo opens the confirm popup with the bought card once the reply
			// arrives.
			Assert.True(Engine.RunUntil(() => store.ConfirmPopup.gameObject.activeSelf, 10f));
			Assert.Equal("Warden", store.ConfirmPopup.TitleTextSlot.text);
			Assert.Equal(6, store.ConfirmPopup.CardSlot.CardID);
			Assert.Equal("500", store.ConfirmPopup.BuyAgainCostLabel.text);
			// The promo card costs 500 gold: 1000 becomes 500, and one of card 6 is added.
			Assert.Equal(500, player.Gold);
			Assert.Equal(1, player.Cards[6]);
			store.ConfirmPopup.ClosePopup();

			store.Tiles()[5].OnTapped();
			Assert.True(store.GachaPopup.gameObject.activeSelf);
			// Opening the gacha box opens its popup directly, and it counts 3 of 3 draws left.
			Assert.Equal("3/3 left", store.GachaPopup.LeftLabel.text);
			Assert.Equal("10", store.GachaPopup.CostLabel.text);
			store.GachaPopup.BuyTapped();
			Assert.True(Engine.RunUntil(() => store.ConfirmPopup.gameObject.activeSelf, 10f));
			// A draw costs 10 War Bonds: 50 becomes 40, and it gives card 4 or card 5.
			Assert.Equal(40, player.WarBonds);
			Assert.Contains(store.ConfirmPopup.CardSlot.CardID, new[] { 4, 5 });
			store.ConfirmPopup.BuyAgainTapped();
			// Buy again draws once more, from 40 to 30.
			Assert.True(Engine.RunUntil(() => player.WarBonds == 30 && store.ConfirmPopup.gameObject.activeSelf, 10f));
			store.ConfirmPopup.ClosePopup();
			store.Tiles()[5].OnTapped();
			// Two draws of three are used, so reopening shows 1/3 left.
			Assert.Equal("1/3 left", store.GachaPopup.LeftLabel.text);
			store.GachaPopup.ClosePopup();

			store.Tiles()[6].OnTapped();
			Assert.True(store.MultiGachaPopup.gameObject.activeSelf);
			Assert.Equal("2/2 left", store.MultiGachaPopup.LeftLabel.text);
			store.MultiGachaPopup.BuyTapped();
			Assert.True(Engine.RunUntil(() => store.ConfirmPopup.gameObject.activeSelf, 10f));
			// The multi-gacha draw costs 15 War Bonds: 30 becomes 15.
			Assert.Equal(15, player.WarBonds);
			store.ConfirmPopup.BuyAgainTapped();
			// The second draw uses the last 15, so the balance reaches 0.
			Assert.True(Engine.RunUntil(() => Managers.Player.WarBonds == 0, 10f));
			// Both draws are recorded in the box's first row, one for each of its two entries.
			Assert.Equal(new[] { 1, 1 }, player.Draws[GameServer.Server.VeteranBoxes][0].Values.ToArray());
			store.ConfirmPopup.ClosePopup();
			store.Tiles()[6].OnTapped();
			Engine.Step(0.05f);
			// Reopened after both draws, the popup counts 1/1 left and shows Warden.
			Assert.Equal("1/1 left", store.MultiGachaPopup.LeftLabel.text);
			Assert.Equal("Warden", store.MultiGachaPopup.GetComponentInChildren<InventoryCard>().NameLabel.text);

			// A row with no cards before the row being drawn: the draws counted are that row's.
			store.MultiGachaPopup.OpenPopup(store.Controller, GameServer.Server.VeteranBoxes, new ServiceMultiGachaData(new JSONObject(
				"{\"subbox\":[{\"card\":[{\"id\":1,\"count\":1}]},{\"card\":[]},{\"card\":[{\"id\":6,\"count\":2}]}]," +
				"\"cards_received\":{\"1\":{\"1\":\"1\"},\"2\":{},\"3\":{\"6\":\"1\"}}}")));
			// Row 1 holds one card 1 and has received it, and row 2 holds no cards. Row 3 holds
			// two of card 6 and has received one, which gives 1/2 left.
			Assert.Equal("1/2 left", store.MultiGachaPopup.LeftLabel.text);
		});
	}

	[Fact]
	public void WarBondsAndBundlesBoughtWithMoneyArriveOnlyWhenTheBillingPays()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			WithSkus(() =>
			{
				StoreScreen store = StoreScreen.Open();
				// The three SKUs from WithSkus must be loaded before the War Bond popup can list
				// its packs.
				Assert.True(Engine.RunUntil(() => Managers.IAP.Items != null && Managers.IAP.Items.Count == 3, 10f));
				store.Tiles()[3].OnTapped();
				BuyWarBondPopup popup = (BuyWarBondPopup)UnityEngine.Object.FindObjectOfType(typeof(BuyWarBondPopup));
				// Opened from its tile, the War Bond popup shows no "needed" line, unlike when a
				// balance falls short.
				Assert.False(popup.NeededLabel.gameObject.activeSelf);
				// The popup's grid fills on the next frame.
				Engine.Step(0.05f);
				StoreGridBox[] packs = popup.GetComponentsInChildren<StoreGridBox>();
				Assert.Equal(new[] { "100", "550" }, packs.Select(t => t.titleLabel.text).ToArray());
				Assert.Equal("$0.99", packs[0].costLabel.text);

				packs[0].OnTapped();
				// TestPays is still false, so billing fails. The store shows the failure and never
				// asks the server to verify a purchase.
				Assert.True(Engine.RunUntil(() => StoreScreen.Said("Purchase Failed"), 10f));
				Assert.Equal(50, player.WarBonds);
				Assert.DoesNotContain(server.Events, e => e.Message == "verifyPurchase");
				StoreScreen.Info().ClosePopup();

				// From here billing pays, until WithSkus resets it.
				GoogleIAB.TestPays = true;
				packs[0].OnTapped();
				// 50 War Bonds plus the 100 pack make 150.
				Assert.True(Engine.RunUntil(() => Managers.Player.WarBonds == 150, 10f));
				Assert.Equal(150, player.WarBonds);
				// popup == null uses Unity's equality, which is true once the popup object is
				// destroyed.
				Assert.True(Engine.RunUntil(() => store.WarBondCount.text == "150" && popup == null, 10f));

				store.Tiles()[7].OnTapped();
				Assert.Equal("$4.99", store.InfoPopup.CostLabel.text);
				// A bundle is priced in money, so the info popup shows the billing price with no
				// currency icon.
				Assert.False(store.InfoPopup.CostIcon.gameObject.activeSelf);
				Engine.Step(0.05f);
				Assert.Equal(2, store.InfoPopup.GetComponentsInChildren<InventoryCard>().Length);
				store.InfoPopup.ConfirmTapped();
				Assert.True(Engine.RunUntil(() => store.PackPopup.gameObject.activeSelf, 10f));
				// Confirming the bundle buys it through billing. It adds 50 War Bonds (150 to 200)
				// and cards 6 and 4.
				Assert.Equal(200, player.WarBonds);
				Assert.Equal(new[] { 6, 4 }, store.PackPopup.CardSlots.Take(2).Select(s => s.CardID).ToArray());
				// A bundle cannot be bought again from the pack popup.
				Assert.False(store.PackPopup.BuyAgainButton.activeSelf);
				// The test waits until the store's promos include the bundle's promo.
				Assert.True(Engine.RunUntil(() => Managers.Store.GetPromoItem(GameServer.Server.BundlePromo) != null, 10f));
			});
		});
	}

	[Fact]
	public void AFullCollectionRefusesAPackAndOffersToSalvageItsCommons()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// The player owns 8 cards, and a pack adds 3, so a cap of 9 is exceeded.
			player.MaxCards = 9;
			StoreScreen store = StoreScreen.Open();
			store.Tiles()[0].OnTapped();
			Assert.True(Engine.RunUntil(() => store.TooManyCards.gameObject.activeSelf, 10f));
			Assert.Equal("Your collection is full", store.TooManyCards.DetailTextSlot.text.Trim());
			Assert.True(store.SalvageButton.gameObject.activeSelf);
			// The refused pack spends no gold.
			Assert.Equal(1000, player.Gold);

			store.Controller.SalvageMultiTapped();
			// Choosing to salvage closes the full-collection popup and opens the salvage popup in
			// its multi-card form.
			Assert.False(store.TooManyCards.gameObject.activeSelf);
			Assert.True(store.Salvage.multiOkButton.gameObject.activeSelf);
			Assert.EndsWith("Common cards for 5 SP?", store.Salvage.DetailTextSlot.text.Trim());
			store.Controller.SalvageConfirmTapped();
			// Salvaging the commons gives 5 salvage points and removes cards 1 and 3.
			Assert.True(Engine.RunUntil(() => Managers.Player.SalvagePoints == 5, 10f));
			Assert.False(player.Cards.ContainsKey(1) || player.Cards.ContainsKey(3));
			Assert.Equal(0, Managers.Deck.GetSalvageCommonsCount());
			// Deck 0 keeps only cards 4 and 5.
			Assert.Equal(new[] { 4, 5 }, player.Decks[0].Cards.Keys.OrderBy(c => c).ToArray());
		});
	}

	[Fact]
	public void DropRatesOpenOnlyTheLinkThatAReplyGave()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			StoreScreen store = StoreScreen.Open();
			// Before any reply has given a drop-rate link, tapping opens nothing.
			Assert.DoesNotContain("OpenURL", PlatformTests.Output(store.Controller.OnTapViewDropRates));

			// A dispatched API response that carries store_drop_rate_link makes the next tap open
			// that link.
			DorvaDex.AbstractManagers.DispatchAPIResponse(new JSONObject("{\"store_drop_rate_link\":\"https://drop-rates.example/store\"}"));
			Assert.Contains("OpenURL https://drop-rates.example/store", PlatformTests.Output(store.Controller.OnTapViewDropRates));
		});
	}

	[Fact]
	public void TheRefillPopupFillsTheEnergyForWarBonds()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.Energy = 1;
			MissionScreen.Open();
			EnergyRefillPopup popup = MissionScreen.Build<EnergyRefillPopup>();
			// The popup is hidden and given what is needed before it opens; its cost label reads
			// 10.
			popup.Hide();
			popup.EnergyNeeded = "2 Energy";
			popup.OpenPopup();
			Assert.Equal("10", popup.CostLabel.text);

			popup.RefillTapped();
			// The tap closes the popup at once, before the server replies.
			Assert.False(popup.gameObject.activeSelf);
			// The refill costs 10 War Bonds (50 to 40) and fills energy from 1 to 10.
			Assert.True(Engine.RunUntil(() => player.Energy == 10 && Managers.Player.WarBonds == 40, 10f));
			Assert.Equal(10, Managers.Player.Energy);
			Assert.Equal(40, player.WarBonds);
		});
	}

	[Fact]
	public void ARefillWithTooFewWarBondsIsRefusedWithTheServersMessage()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.WarBonds = 5;
			player.Energy = 1;
			// 5 War Bonds are fewer than the refill's 10. The server refuses, and its message is
			// shown in the info popup.
			Managers.Store.BuyEnergyRefill();
			Assert.True(Engine.RunUntil(() => StoreScreen.Said("Not enough War Bonds"), 10f));
			// Neither the server's energy nor the client's War Bonds change.
			Assert.Equal(1, player.Energy);
			Assert.Equal(5, Managers.Player.WarBonds);
		});
	}

	/// <summary>
	/// Runs the test with the billing stand-in offering the War Bond packs and the bundle (from the
	/// store's next refresh of them on), and leaves it unpaid and empty again.
	/// </summary>
	static void WithSkus(Action test)
	{
		// The three SKUs are the two War Bond packs and the bundle, with the prices the tests
		// check on the tiles.
		GoogleIAB.TestSkus = new List<GoogleSkuInfo>
		{
			new GoogleSkuInfo("wb_100", "$0.99"), new GoogleSkuInfo("wb_550", "$4.99"), new GoogleSkuInfo("bundle_starter", "$4.99")
		};
		try
		{
			test();
		}
		finally
		{
			// The finally block resets billing even when an assertion throws, so later tests see
			// it unpaid and empty.
			GoogleIAB.TestPays = false;
			GoogleIAB.TestSkus = new List<GoogleSkuInfo>();
		}
	}
}

/// <summary>
/// The store screen as its scene would hold it: the controller and every widget it names.
/// </summary>
class StoreScreen
{
	public StoreController Controller;
	public StoreGrid Grid;
	public StoreBanner Banner;
	public tk2dTextMesh CardCount;
	public tk2dTextMesh WarBondCount;
	public StoreInfoPopup InfoPopup;
	public StorePackPopup PackPopup;
	public StoreConfirmPopup ConfirmPopup;
	public GachaPopup GachaPopup;
	public MultiGachaPopup MultiGachaPopup;
	public Popup TooManyCards;
	public tk2dButton SalvageButton;
	public ConfirmSalvagePopup Salvage;

	/// <summary>
	/// Goes to the store screen, puts its objects in place and lets the store's refresh come in.
	/// </summary>
	public static StoreScreen Open()
	{
		// The screen manager must reach the store screen before its objects are built.
		Managers.ScreenMgr.NavigateTo(TScreen.Store);
		Assert.True(MissionScreen.Reaches("StoreScreen"));
		StoreScreen screen = new StoreScreen();
		Transform prefabs = BootScene.Prefabs();
		GameObject root = new GameObject("StoreScreen");
		// Unity does not wake components on an inactive object, so the controller and popups wake
		// only when every field has been set.
		root.SetActive(false);
		Transform ui = root.transform;
		StoreController store = screen.Controller = root.AddComponent<StoreController>();

		// The one tile template sits under the prefabs. The store grid and the War Bond popup's
		// grid both copy it.
		StoreGridBox tile = Tile(prefabs, store);
		screen.Grid = TileGrid(ui, tile);
		// BootScene.Set fills the controller's field of that name.
		BootScene.Set(store, "storeGrid", screen.Grid);
		BootScene.Set(store, "storeBanner", screen.Banner = BootScene.Add<StoreBanner>(ui, "Banner"));
		BootScene.Set(store, "PackPanel", BootScene.Add<StorePackPanel>(ui, "Packs"));
		BootScene.Set(store, "PromoPanel", BootScene.Add<StorePromoPanel>(ui, "Promos"));
		BootScene.Set(store, "cardCountLabel", screen.CardCount = BootScene.Label(ui, "CardCount"));
		BootScene.Set(store, "wbLabel", screen.WarBondCount = BootScene.Label(ui, "WarBonds"));

		StoreInfoPopup info = screen.InfoPopup = Popup<StoreInfoPopup>(ui);
		info.Picture = BootScene.Add<WebLoadingSprite>(info.transform, "Picture");
		info.CostLabel = BootScene.Label(info.transform, "Cost");
		info.CostIcon = BootScene.Add<tk2dSprite>(info.transform, "CostIcon");
		info.CardGrid = CardGrid(info.transform, prefabs);
		info.CardSlot = BootScene.Card<InventoryCard>(info.transform, "Card");
		BootScene.Set(store, "storeInfoPopup", info);

		// The pack and confirm popups get a buy-again button, with its cost label and currency
		// icon under it.
		StorePackPopup pack = screen.PackPopup = BuyAgain(Popup<StorePackPopup>(ui));
		pack.CardSlots = Enumerable.Range(0, 4).Select(i => (UICard)BootScene.Card<InventoryCard>(pack.transform, "Card" + i)).ToArray();
		pack.PackSprite = BootScene.Add<tk2dSprite>(pack.transform, "Pack");
		BootScene.Set(store, "ConfirmMultiPopup", pack);

		StoreConfirmPopup confirm = screen.ConfirmPopup = BuyAgain(Popup<StoreConfirmPopup>(ui));
		confirm.CardSlot = BootScene.Card<InventoryCard>(confirm.transform, "Card");
		confirm.ItemSprite = BootScene.Add<tk2dSprite>(confirm.transform, "Item");
		BootScene.Set(store, "ConfirmSinglePopup", confirm);

		BootScene.Set(store, "gachaPopup", screen.GachaPopup = Gacha(Popup<GachaPopup>(ui), prefabs));
		BootScene.Set(store, "multiGachaPopup", screen.MultiGachaPopup = Gacha(Popup<MultiGachaPopup>(ui), prefabs));

		// The War Bond popup and the reward popup sit under the prefabs and are not shown
		// themselves; the controller copies them.
		BuyWarBondPopup warBonds = Popup<BuyWarBondPopup>(prefabs);
		warBonds.WarBondGrid = TileGrid(warBonds.transform, tile);
		warBonds.NeededLabel = BootScene.Label(warBonds.transform, "Needed");
		BootScene.Set(store, "WarBondPopup", warBonds);

		CardRewardPopup reward = Popup<CardRewardPopup>(prefabs);
		reward.RewardGrid = CardGrid(reward.transform, prefabs);
		reward.PackSprite = BootScene.Add<tk2dSprite>(reward.transform, "Pack");
		reward.BuyAgainButton = BootScene.Add<tk2dButton>(reward.transform, "BuyAgain").gameObject;
		BootScene.Set(store, "manyPackPopup", reward);

		screen.TooManyCards = Popup<Popup>(ui);
		screen.SalvageButton = BootScene.Add<tk2dButton>(screen.TooManyCards.transform, "SalvageMulti", false);
		BootScene.Set(store, "tooManyCards", screen.TooManyCards);
		BootScene.Set(store, "salvageMultiButton", screen.SalvageButton);
		ConfirmSalvagePopup salvage = screen.Salvage = Popup<ConfirmSalvagePopup>(ui);
		// The salvage popup holds a sliced sprite on its own object as well as the one on its
		// header.
		salvage.gameObject.AddComponent<tk2dSlicedSprite>();
		salvage.header = BootScene.Add<tk2dSlicedSprite>(salvage.transform, "Header").gameObject;
		salvage.HeaderNameSlot = BootScene.Label(salvage.transform, "HeaderName");
		salvage.defaultOkButton = BootScene.Add<tk2dButton>(salvage.transform, "Ok");
		salvage.multiOkButton = BootScene.Add<tk2dButton>(salvage.transform, "MultiOk");
		BootScene.Set(store, "ConfirmSalvage", salvage);

		// Activating the root wakes everything built above. The screen's popups are closed
		// afterwards, as its scene would start.
		root.SetActive(true);
		MissionScreen.HidePopups(root.transform);
		// The store is ready once its 3 packs have loaded and the grid shows 8 tiles.
		Assert.True(Engine.RunUntil(() => Managers.Store.StorePacks.Count == 3 && screen.Tiles().Length == 8, 10f));
		return screen;
	}

	/// <summary>
	/// The tiles shown, in the grid's order.
	/// </summary>
	public StoreGridBox[] Tiles()
	{
		// Without includeInactive, Unity returns only active tiles, so hidden ones are left out.
		return Grid.GetComponentsInChildren<StoreGridBox>();
	}

	/// <summary>
	/// The copy of the reward popup that is open, or null.
	/// </summary>
	public CardRewardPopup RewardPopup()
	{
		// FindObjectOfType returns only an active object, so this is null while no copy of the
		// popup is open.
		return (CardRewardPopup)UnityEngine.Object.FindObjectOfType(typeof(CardRewardPopup));
	}

	/// <summary>
	/// The boot scene's info popup while it is open, or null.
	/// </summary>
	public static Popup Info()
	{
		// Unity names a copy with a suffix after the prefab's name, so the match is on the name's
		// start. Only an open one counts.
		return UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Cast<Popup>().FirstOrDefault(p => p.name.StartsWith("InfoPopup") && p.gameObject.activeSelf);
	}

	/// <summary>
	/// Whether the info popup is open with that title or message.
	/// </summary>
	public static bool Said(string text)
	{
		Popup info = Info();
		// The detail text is trimmed before it is compared, but the title is not.
		return info != null && (info.TitleTextSlot.text == text || info.DetailTextSlot.text.Trim() == text);
	}

	/// <summary>
	/// A popup of the screen is awake, then closed as the screen starts (see Open); one under
	/// prefabs wakes as it is copied.
	/// </summary>
	static T Popup<T>(Transform parent) where T : Popup
	{
		// Each popup is named after its type.
		return BootScene.TextPopup<T>(parent, typeof(T).Name);
	}

	static T BuyAgain<T>(T popup) where T : StorePurchasePopup
	{
		popup.BuyAgainButton = BootScene.Add<tk2dButton>(popup.transform, "BuyAgain").gameObject;
		popup.BuyAgainCostLabel = BootScene.Label(popup.BuyAgainButton.transform, "Cost");
		popup.BuyAgainCurrencyIcon = BootScene.Add<tk2dSprite>(popup.BuyAgainButton.transform, "Currency");
		return popup;
	}

	static T Gacha<T>(T popup, Transform prefabs) where T : GachaPopup
	{
		popup.CostLabel = BootScene.Label(popup.transform, "Cost");
		popup.LeftLabel = BootScene.Label(popup.transform, "Left");
		popup.CardGrid = CardGrid(popup.transform, prefabs);
		return popup;
	}

	static PagedGrid CardGrid(Transform parent, Transform prefabs)
	{
		return HomeTests.Grid(parent, "Cards", HomeTests.GridCardTemplate(prefabs), 5);
	}

	static StoreGrid TileGrid(Transform parent, StoreGridBox tile)
	{
		StoreGrid grid = BootScene.Add<StoreGrid>(parent, "Tiles");
		grid.ElementTemplate = tile;
		// 2 rows of 4 give the 8 tiles that Open waits for.
		grid.gridRows = 2;
		grid.gridCols = 4;
		return grid;
	}

	/// <summary>
	/// A tile with every sprite and label it shows, the tutorial's marker and the card a promo shows.
	/// </summary>
	static StoreGridBox Tile(Transform prefabs, StoreController store)
	{
		StoreGridBox tile = BootScene.Add<tk2dSprite>(prefabs, "Tile").gameObject.AddComponent<StoreGridBox>();
		tile.gameObject.AddComponent<TutorialElement>();
		// Each name is both the child's name and the tile field that BootScene.Set fills.
		foreach (string sprite in new[] { "image", "wbIcon", "costIcon", "discountRibbon", "specialIcon", "timeLeftRibbon", "blackOut" })
		{
			BootScene.Set(tile, sprite, BootScene.Add<tk2dSprite>(tile.transform, sprite));
		}
		BootScene.Labels(tile, "titleLabel", "costLabel", "bundleCostLabel", "discountLabel", "timeLeftLabel");
		tile.cardDetails = BootScene.Card<InventoryCard>(tile.transform, "Card");
		tile.storeController = store;
		// The tile refreshes itself each second.
		tile.refreshInterval = 1f;
		return tile;
	}
}
