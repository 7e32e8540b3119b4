/*
 * Tests for the upgrade screen, the dominion card and the fusion vault, plus the buyback of
 * salvaged cards, all run against a booted client talking to an in-process server. Each test boots
 * to the home screen, changes the server's player state, and waits with Engine.RunUntil for the
 * client to catch up. The dominion and vault screens are built by hand from prefabs. Each builder
 * keeps the root inactive until every serialized field is set, and only then lets the objects
 * wake. Assertions check both sides: the server player's cards, points and decks, and the client
 * managers' inventory, deck and buyback data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The upgrade screen's jobs (the dominion card, the fusion vault) and the buyback of a salvaged
/// card, on the program booted as the host does, with the screen's objects placed as its scene
/// would.
/// </summary>
public class UpgradeTests
{
	/// <summary>
	/// Creates a named empty object under the parent, so the Find paths used in Active resolve
	/// relative to the screen root.
	/// </summary>
	static GameObject Node(Transform parent, string name)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = parent;
		return node;
	}

	/// <summary>The cards a grid shows, by card id.</summary>
	static int[] Shown(Component grid)
	{
		// Only InventoryCard components under the grid are read, so the result follows the grid's
		// child order.
		return grid.GetComponentsInChildren<InventoryCard>().Select(c => c.CardID).ToArray();
	}

	/// <summary>
	/// Gives the player the card on the server, and the client learns it as the player puts it in
	/// the active deck (or leaves it beside the deck's dominion).
	/// </summary>
	static void GiveDominion(GameServer.Player player, int cardID, int deckDominion)
	{
		player.Cards[cardID] = 1;
		// Resends deck 1 with its current cards and the given dominion, so the round trip makes
		// the client reload inventory that includes the new card.
		Managers.Deck.SetDeckCards(1, 1000, deckDominion, Managers.Deck.GetDeckByID(1).Cards, true);
		// Waits up to 10 seconds for the client inventory to report exactly one copy; a false
		// result fails the test instead of letting later steps run on stale data.
		Assert.True(Engine.RunUntil(() => Managers.Deck.GetInventoryForCard(cardID).Quantity == 1, 10f));
		Navigate(TScreen.Dominion);
	}

	/// <summary>Goes from the home screen, once it shows, to the screen, and waits until it shows.</summary>
	static void Navigate(TScreen screen)
	{
		// Navigation starts from the home screen, so a caller that has just booted must first wait
		// for it to appear.
		Assert.True(Engine.RunUntil(() => Managers.ScreenMgr.CurrentScreen == TScreen.Home, 10f));
		Managers.ScreenMgr.NavigateTo(screen);
		Assert.True(Engine.RunUntil(() => Managers.ScreenMgr.CurrentScreen == screen, 10f));
	}

	/// <summary>
	/// The dominion screen's objects, wired before they wake: the recipe panel with the fusion
	/// panel's grid, and the upgrade panel with the dominion card and the upgrade view.
	/// </summary>
	static DominionController BuildDominion()
	{
		Transform prefabs = BootScene.Prefabs();
		GameObject root = new GameObject("Dominion");
		root.SetActive(false);
		DominionController dominion = root.AddComponent<DominionController>();
		GameObject recipes = Node(root.transform, "RecipePanel"), upgrades = Node(root.transform, "NoRecipePanel");
		FusionPanel fusion = BootScene.Add<FusionPanel>(recipes.transform, "FusionPanel");
		fusion.RecipeGrid = HomeTests.Grid(fusion.transform, "Recipes", HomeTests.GridCardTemplate(prefabs));
		fusion.ResultCard = BootScene.Card<InventoryCard>(fusion.transform, "Result");
		fusion.FusionFX = Node(fusion.transform, "FX");
		// These string names must match the controller's field names, because BootScene.Set
		// assigns fields by name.
		BootScene.Set(dominion, "fusionPanel", fusion);
		BootScene.Set(dominion, "recipePanel", recipes);
		BootScene.Set(dominion, "noRecipePanel", upgrades);
		BootScene.Set(dominion, "dominionCard", BootScene.Card<InventoryCard>(upgrades.transform, "DominionCard"));
		BootScene.Set(dominion, "upgradeFX", Node(upgrades.transform, "UpgradeFX"));
		BootScene.Set(dominion, "resetButton", BootScene.Add<tk2dButton>(root.transform, "Reset").gameObject);
		BootScene.Set(dominion, "viewNextButtons", new[] { BootScene.Add<tk2dButton>(root.transform, "Next").gameObject });
		DominionUpgradeController upgrade = BootScene.Add<DominionUpgradeController>(upgrades.transform, "Upgrade");
		// The upgrade controller and the dominion controller each hold a reference to the other,
		// so both links are set before activation.
		BootScene.Set(upgrade, "dominion", dominion);
		BootScene.Set(dominion, "upgradeController", upgrade);
		root.SetActive(true);
		// One short step lets Start-time code run, which fills the panels from the deck's current
		// dominion.
		Engine.Step(0.05f);
		return dominion;
	}

	static bool Active(Component root, string path)
	{
		// Reads activeSelf rather than activeInHierarchy, so it reports the object's own flag even
		// when a parent is hidden.
		return root.transform.Find(path).gameObject.activeSelf;
	}

	[Fact]
	public void DominionCardIsResetForShardsAndUpgradedWithThem()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GiveDominion(player, 50003, 50003);
			DominionController dominion = BuildDominion();
			Assert.Equal(50003, dominion.DominionCardID);
			// With 50003 as the deck's dominion, the recipe panel is hidden and the upgrade panel
			// shows the card with Reset and Next.
			Assert.False(Active(dominion, "RecipePanel"));
			Assert.True(Active(dominion, "NoRecipePanel"));
			Assert.Equal(50003, dominion.GetComponentsInChildren<InventoryCard>().Single(c => c.name == "DominionCard").CardID);
			Assert.True(Active(dominion, "Reset"));
			Assert.True(Active(dominion, "Next"));

			dominion.OnTapReset();
			ConfirmPopup confirm = Managers.ScreenMgr.confirmPopup;
			Assert.True(confirm.gameObject.activeSelf);
			Assert.Equal("Reset your Dominion card? You will regain x3 Dominion Shards.", GuildTests.Shown(confirm));
			// Confirming sends the reset. The test expects the dominion to drop from 50003 to
			// 50002, three shards on the server, and the client's card 60001 quantity to be 3.
			confirm.OKTapped();
			Assert.True(Engine.RunUntil(() => dominion.DominionCardID == 50002, 10f));
			Assert.Equal(3, player.Cards[GameServer.Server.DominionShard]);
			Assert.Equal(50002, player.Decks[0].DominionId);
			Assert.Equal(3, Managers.Deck.GetInventoryForCard(60001).Quantity);
			Assert.Equal(50002, Managers.Deck.GetDeckByID(1).DominionID);

			// Upgrading spends the three shards again. The shard count falls from 3 to 0, 50003
			// returns as dominion, and the client holds no 50002.
			dominion.GetComponentInChildren<DominionUpgradeController>().OnTapUpgrade();
			Assert.True(Engine.RunUntil(() => dominion.DominionCardID == 50003, 10f));
			Assert.Equal(0, player.Cards[GameServer.Server.DominionShard]);
			Assert.Equal(1, player.Cards[50003]);
			Assert.Equal(0, Managers.Deck.GetInventoryForCard(50002).Quantity);
			Assert.Equal(50003, dominion.GetComponentsInChildren<InventoryCard>().Single(c => c.name == "DominionCard").CardID);
		});
	}

	[Fact]
	public void DominionScreenShowsTheDecksDominionRecipesCyclesAndSaysWhatCannotBeDone()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// The player owns 50002, but the deck's dominion stays 50001, so the screen opens on
			// 50001 with its recipe grid showing 50004.
			GiveDominion(player, 50002, 50001);
			DominionController dominion = BuildDominion();
			Assert.Equal(50001, dominion.DominionCardID);
			Assert.True(Active(dominion, "RecipePanel"));
			Assert.Equal(new[] { 50004 }, Shown(dominion.GetComponentInChildren<FusionPanel>().RecipeGrid));
			Assert.False(Active(dominion, "Reset"));
			// Reset is hidden for 50001, yet the tap is still refused with a message rather than a
			// popup.
			dominion.OnTapReset();
			Assert.True(GuildTests.Said("You cannot reset this Dominion card."));

			// SendMessage calls CycleDominionCard by name on the root's components, reaching it
			// whether or not the method is public.
			dominion.gameObject.SendMessage("CycleDominionCard");
			Assert.Equal(50002, dominion.DominionCardID);
			Assert.True(Active(dominion, "NoRecipePanel"));
			Assert.True(Active(dominion, "Reset"));
			dominion.OnTapReset();
			// Even on 50002, whose Reset button is visible, the reset is refused here.
			Assert.True(GuildTests.Said("You cannot reset this Dominion card."));

			dominion.GetComponentInChildren<DominionUpgradeController>().OnTapUpgrade();
			// With zero shards, the upgrade fails with this message, leaves the card and ownership
			// unchanged, and no respecDominionCard request reaches the server.
			Assert.True(Engine.RunUntil(() => GuildTests.Said("Not enough Dominion Shards"), 10f));
			Assert.Equal(50002, dominion.DominionCardID);
			Assert.Equal(1, player.Cards[50002]);
			Assert.DoesNotContain(server.Events, e => e.Message == "respecDominionCard");
		});
	}

	/// <summary>
	/// The fusion vault popup of the upgrade screen, awake and then closed, with the filter popup as
	/// a prefab that its grid copies; its recipe cards are 100 apart and can be tapped.
	/// </summary>
	static FusionVaultPopup BuildVault()
	{
		Transform prefabs = BootScene.Prefabs();
		GridCard entry = HomeTests.GridCardTemplate(prefabs);
		HomeTests.Collider(entry.transform.Find("Card"), Vector3.zero, new Vector3(80f, 100f, 1f));

		GameObject root = new GameObject("UpgradeScreen");
		root.SetActive(false);
		FusionVaultPopup vault = BootScene.Add<FusionVaultPopup>(root.transform, "FusionVaultPopup");
		vault.fvault = BootScene.Add<FusionVaultGrid>(vault.transform, "Grid");
		vault.fvault.ElementTemplate = entry;
		vault.fvault.FilterSettings = HomeTests.FilterPopupTemplate(prefabs);
		vault.fvault.CurrentFilter = HomeTests.FilterDisplay(vault.transform);
		BootScene.Set(vault.fvault, "searchSlot", BootScene.Label(vault.transform, "Search"));
		root.SetActive(true);
		Engine.Step(0.05f);
		// Hidden after waking, so ShowFusionVault later has a closed popup to open.
		vault.gameObject.SetActive(false);
		return vault;
	}

	[Fact]
	public void FusionVaultIsSearchedFilteredShowsACardsDetailAndTheRecipesOfALinkedCard()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			Navigate(TScreen.Fusion);
			FusionVaultPopup vault = BuildVault();
			Assert.Equal(3, vault.fvault.gridRows);
			Assert.Equal(6, vault.fvault.gridCols);

			// After opening, the grid is expected to list cards 6 and 50004 in that order.
			vault.ShowFusionVault();
			Engine.Step(0.05f);
			Assert.True(vault.gameObject.activeSelf);
			Assert.Equal(new[] { 6, 50004 }, Shown(vault.fvault));

			vault.fvault.onSearchTextTapped();
			// Submitting "Cit" narrows the grid to 50004, whose detail title is Citadel.
			TouchScreenKeyboard.Last.Submit("Cit");
			Engine.Step(0.05f);
			Assert.Equal(new[] { 50004 }, Shown(vault.fvault));

			Vector3 at = vault.fvault.GetComponentInChildren<InventoryCard>().transform.position;
			FingerGestures.FireFingerTap(0, new Vector2(at.x, at.y));
			CardDetailPopup detail = Managers.ScreenMgr.cardDetailPopup;
			Assert.True(detail.isOpen);
			Assert.Equal("Citadel", detail.transform.Find("DetailPanel/CardTitleSlot").GetComponent<tk2dTextMesh>().text);

			// Switches the open detail with the value 3; exactly one fusion detail box, labelled
			// Fuses Into, is then expected.
			Messenger<int>.Broadcast("SWITCH_CARD_DETAIL", 3);
			Engine.Step(0.05f);
			CardFusionDetailBox link = detail.GetComponentsInChildren<CardFusionDetailBox>().Single();
			Assert.Equal("Fuses Into", link.transform.Find("Type").GetComponent<tk2dTextMesh>().text);
			// Tapping the link closes the detail and leaves the vault showing only card 6.
			link.OnTap();
			Engine.Step(0.05f);
			Assert.False(detail.isOpen);
			Assert.Equal(new[] { 6 }, Shown(vault.fvault));

			vault.fvault.onSearchTextTapped();
			// The keyboard is cancelled before the filter popup opens.
			TouchScreenKeyboard.Last.Cancel();
			vault.fvault.OpenFilterSettingsTapped();
			Engine.Step(0.05f);
			GeneralFilterPopup filters = (GeneralFilterPopup)Object.FindObjectOfType(typeof(GeneralFilterPopup));
			// Toggling faction value "1" and closing the popup keeps card 6, and the filter button
			// then reads Sort (1).
			filters.GetComponentsInChildren<FilterSettingPanel>().First(p => p.setting_id == "faction").toggleSelection("1");
			filters.ClosePopup();
			Engine.Step(0.05f);
			Assert.Equal(new[] { 6 }, Shown(vault.fvault));
			Assert.Equal("Sort (1)", vault.fvault.CurrentFilter.buttonLabel.text);
		});
	}

	[Fact]
	public void ASalvagedCardIsBoughtBackForItsCost()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.SalvagePoints = 100;
			// Two salvaged copies of card 4 are offered; Refresh makes the client fetch them.
			player.Buybacks.Add(new GameServer.Buyback { CardId = 4, Number = 2 });
			Managers.Store.Refresh();
			Assert.True(Engine.RunUntil(() => Managers.Buyback.GetBuybackData().Count == 1, 10f));
			// The cost of one copy is 60, so the buyback leaves 100 - 60 = 40 points.
			Assert.Equal(60, Managers.Card.GetBuybackCost(Managers.Card.GetCardByID(4), 1));

			Managers.Buyback.BuybackCard(4, 1);
			NewCardPopup popup = Managers.ScreenMgr.newCardPopup;
			Assert.True(Engine.RunUntil(() => popup.gameObject.activeSelf, 10f));
			Assert.Equal(4, popup.Card.CardID);
			Assert.Equal(40, player.SalvagePoints);
			Assert.Equal(2, player.Cards[4]);
			Assert.Equal(2, Managers.Deck.GetInventoryForCard(4).Quantity);
			// One of the two buyback copies remains after buying one.
			Assert.Equal(1, Managers.Buyback.GetBuybackData().Single().Number);
		});
	}

	[Fact]
	public void ADiscountedBuybackCostsWhatTheSalvageGaveAndTooFewPointsAreRefused()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.SalvagePoints = 10;
			// The discount ends an hour after the server's current time, which keeps it active for
			// the whole test.
			player.Buybacks.Add(new GameServer.Buyback { CardId = 4, Number = 1, DiscountEndTime = GameServer.Server.Now + 3600 });
			Managers.Store.Refresh();
			Assert.True(Engine.RunUntil(() => Managers.Buyback.IsDiscountActive(4), 10f));
			// The discounted cost is 15, which is more than the 10 points held.
			Assert.Equal(15, Managers.Card.GetBuybackCost(Managers.Card.GetCardByID(4), 1));

			Managers.Buyback.BuybackCard(4, 1);
			Assert.True(Engine.RunUntil(() => server.Events.Any(e => e.Message == "buybackCard"), 10f));
			// A condition that never holds makes RunUntil run the full half second, giving any
			// late reply time to open the popup before the test asserts that it stayed closed.
			Engine.RunUntil(() => false, 0.5f);
			Assert.False(Managers.ScreenMgr.newCardPopup.gameObject.activeSelf);
			Assert.Equal(10, player.SalvagePoints);

			// With exactly 15 points the purchase succeeds and leaves 0. The only buyback entry,
			// with Number 1, is removed on both server and client.
			player.SalvagePoints = 15;
			Managers.Buyback.BuybackCard(4, 1);
			Assert.True(Engine.RunUntil(() => Managers.ScreenMgr.newCardPopup.gameObject.activeSelf, 10f));
			Assert.Equal(0, player.SalvagePoints);
			Assert.Empty(player.Buybacks);
			Assert.Empty(Managers.Buyback.GetBuybackData());
		});
	}
}
