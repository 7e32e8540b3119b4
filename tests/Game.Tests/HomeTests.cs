/*
 * Drives the home screen end to end against a test server: each test boots the game with GameBoot,
 * builds the screen's objects with BuildHome, then acts through tap handlers, Messenger broadcasts
 * and synthetic FingerGestures drags. Engine.Step advances one short frame so queued work lands,
 * and Engine.RunUntil waits up to ten seconds for server round trips. Assertions check the
 * widgets, the client managers, the server's player record and the server's logged events.
 * BuildHome must be called after BootHome, since the screen reads the booted state when it wakes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The home screen's jobs, on the program booted as the host does, with the screen's objects placed
/// as its scene would: the deck above the inventory (screen y 500-700 and 0-300), cards 100 apart.
/// </summary>
public class HomeTests
{
	static Transform Node(Transform parent, string name, Vector3 position)
	{
		// The parent is set before localPosition, so the position is taken in the parent's space.
		// Otherwise, reparenting keeps the world position and shifts the local one.
		Transform node = new GameObject(name).transform;
		node.parent = parent;
		node.localPosition = position;
		return node;
	}

	internal static void Collider(Component target, Vector3 center, Vector3 size)
	{
		// Box sizes are in the target's local units. For example, the deck's box (center 550,100,
		// size 1100,200) on a panel at y 500 spans x 0 to 1100 and y 500 to 700.
		BoxCollider box = target.gameObject.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	internal static PagedGrid Grid(Transform parent, string name, GridElement template, int cols = 4)
	{
		// The grid copies the given template for each entry and lays entries out in rows of cols,
		// which defaults to 4.
		PagedGrid grid = BootScene.Add<PagedGrid>(parent, name);
		grid.ElementTemplate = template;
		grid.gridCols = cols;
		return grid;
	}

	/// <summary>A grid entry showing a card or an item.</summary>
	internal static GridCard GridCardTemplate(Transform prefabs)
	{
		GridCard entry = BootScene.Add<GridCard>(prefabs, "GridCard");
		// The slots are assigned by field name through BootScene.Set, not by direct assignment.
		BootScene.Set(entry, "cardSlot", BootScene.Card<InventoryCard>(entry.transform, "Card"));
		ItemElement item = BootScene.Add<ItemElement>(entry.transform, "Item");
		item.itemImage = BootScene.Add<tk2dSprite>(item.transform, "Image");
		item.nameLabel = BootScene.Label(item.transform, "Name");
		item.quantityLabel = BootScene.Label(item.transform, "Quantity");
		BootScene.Set(entry, "itemSlot", item);
		return entry;
	}

	internal static GeneralFilterPopup FilterPopupTemplate(Transform prefabs)
	{
		GeneralFilterPopup popup = BootScene.Add<GeneralFilterPopup>(prefabs, "FilterPopup");
		GridElement icon = BootScene.Add<GridElement>(prefabs, "FilterIcon");
		// Six filter settings, each with its own panel; the panel's setting_id matches the string
		// used to find it later, such as "faction".
		string[] settings = { "rarity", "type", "faction", "skill", "cost", "fusion" };
		FilterSettingPanel[] panels = new FilterSettingPanel[settings.Length];
		for (int i = 0; i < settings.Length; i++)
		{
			panels[i] = BootScene.Add<FilterSettingPanel>(popup.transform, settings[i]);
			panels[i].setting_id = settings[i];
			panels[i].settingName = BootScene.Label(panels[i].transform, "Name");
			// All six icon grids share the one FilterIcon template.
			panels[i].iconGrid = Grid(panels[i].transform, "Icons", icon);
		}
		BootScene.Set(popup, "settingPanels", panels);
		FilterSearchPanel search = BootScene.Add<FilterSearchPanel>(popup.transform, "Search");
		// The search panel gets its own id, outside the six settings above.
		search.setting_id = "search";
		BootScene.Set(search, "searchSlot", BootScene.Label(search.transform, "Text"));
		BootScene.Set(popup, "searchPanel", search);
		return popup;
	}

	/// <summary>The display of the filter in use, with the button that opens the filter popup.</summary>
	internal static GeneralFilterDisplay FilterDisplay(Transform parent)
	{
		GeneralFilterDisplay display = BootScene.Add<GeneralFilterDisplay>(parent, "Filter");
		display.button = BootScene.Add<tk2dButton>(display.transform, "Sort").gameObject;
		display.buttonLabel = BootScene.Label(display.button.transform, "Label");
		return display;
	}

	/// <summary>The home screen's objects, wired before they wake, as a loaded scene's are.</summary>
	internal static HomeUIController BuildHome()
	{
		Transform prefabs = BootScene.Prefabs();
		InventoryCard card = BootScene.Card<InventoryCard>(prefabs, "InventoryCard");
		// An 80 by 100 box on the inventory card template lets a drag start on any copy of the
		// card.
		Collider(card, Vector3.zero, new Vector3(80f, 100f, 1f));

		GameObject root = new GameObject("HomeScreen");
		// Components added to an inactive object do not wake until it is activated. Every field is
		// therefore assigned before their startup code reads it.
		root.SetActive(false);
		HomeUIController home = root.AddComponent<HomeUIController>();
		home.HomeView = Node(root.transform, "HomeView", Vector3.zero);
		home.EditCommander = BootScene.Add<tk2dSprite>(home.HomeView, "EditCommander");
		home.MusicSettingButton = BootScene.Add<tk2dSprite>(home.HomeView, "Music");
		home.SoundSettingButton = BootScene.Add<tk2dSprite>(home.HomeView, "Sound");
		home.FullscreenSettingButton = BootScene.Add<tk2dSprite>(home.HomeView, "Fullscreen");
		BootScene.Set(home, "GPGButtons", Node(home.HomeView, "GPG", Vector3.zero).gameObject);
		BootScene.Set(home, "QuestsButton", BootScene.Add<tk2dButton>(home.HomeView, "Quests"));
		home.newsPopup = BootScene.Add<Popup>(root.transform, "NewsPopup", false);
		home.DeckSelectPopup = BootScene.Add<Popup>(root.transform, "DeckSelectPopup", false);
		home.inventoryPopup = BootScene.Add<InventoryPopup>(root.transform, "InventoryPopup", false);
		home.inventoryPopup.ItemGrid = Grid(home.inventoryPopup.transform, "Items", GridCardTemplate(prefabs));
		home.cardRewardPopup = BootScene.Add<CardRewardPopup>(root.transform, "CardRewardPopup", false);
		home.cardRewardPopup.RewardGrid = Grid(home.cardRewardPopup.transform, "Rewards", GridCardTemplate(prefabs));
		home.cardRewardPopup.PackSprite = BootScene.Add<tk2dSprite>(home.cardRewardPopup.transform, "Pack");
		home.cardRewardPopup.BuyAgainButton = BootScene.Add<tk2dButton>(home.cardRewardPopup.transform, "BuyAgain").gameObject;

		DeckPanel deck = BootScene.Add<DeckPanel>(root.transform, "Deck");
		// The deck sits above the inventory: its box covers y 500 to 700, while the inventory's
		// box covers y 0 to 300.
		deck.transform.localPosition = new Vector3(0f, 500f, 0f);
		Collider(deck, new Vector3(550f, 100f, 0f), new Vector3(1100f, 200f, 1f));
		deck.CardTemplate = BootScene.Card<UICard>(prefabs, "DeckCard").transform;
		deck.CardAnchor = Node(deck.transform, "Cards", new Vector3(100f, 100f, -10f));
		// Each deck card steps 80 right and 12 nearer the camera from the anchor; inventory cards
		// step 100.
		deck.CardOffset = new Vector3(80f, 0f, -12f);
		deck.CommanderCard = BootScene.Card<UICard>(deck.transform, "Commander");
		deck.CommanderCard.transform.localPosition = new Vector3(1000f, 100f, -10f);
		home.Deck = deck;

		InventoryPanel inventory = BootScene.Add<InventoryPanel>(root.transform, "Inventory");
		Collider(inventory, new Vector3(550f, 150f, 0f), new Vector3(1100f, 300f, 1f));
		inventory.CardTemplate = card.transform;
		inventory.CardAnchor = Node(inventory.transform, "Cards", new Vector3(100f, 100f, -10f));
		inventory.CardOffset = new Vector3(100f, 0f, -12f);
		inventory.cardCountLabel = BootScene.Label(inventory.transform, "Count");
		inventory.FilterSettingsTemplate = FilterPopupTemplate(prefabs);
		inventory.CurrentFilter = FilterDisplay(inventory.transform);
		// The inventory panel and the home controller hold the same deck panel.
		inventory.Deck = deck;
		home.Inventory = inventory;

		root.SetActive(true);
		// One frame after activation lets the woken components finish their first update before a
		// test inspects them.
		Engine.Step(0.05f);
		return home;
	}

	/// <summary>The cards the inventory panel shows, by card id.</summary>
	static int[] Shown(CardPanel panel)
	{
		// Every UICard under the panel is counted, so a deck's commander card appears alongside
		// its cards.
		return panel.GetComponentsInChildren<UICard>().Select(c => c.CardID).ToArray();
	}

	/// <summary>Drags the inventory's card onto the deck, as the finger would; the card lands a frame later.</summary>
	static void DragToDeck(HomeUIController home, int cardID)
	{
		// Starts from the world position of the first shown copy; First throws if the card is not
		// shown.
		Vector3 from = home.Inventory.GetComponentsInChildren<InventoryCard>().First(c => c.CardID == cardID).transform.position;
		// (300, 600) lies inside the deck's box, which spans x 0 to 1100 and y 500 to 700.
		Vector2 start = new Vector2(from.x, from.y), to = new Vector2(300f, 600f);
		FingerGestures.FireFingerDragBegin(0, start, start);
		// Finger 0 throughout; the move's delta is the whole distance from start to target.
		FingerGestures.FireFingerDragMove(0, to, to - start);
		FingerGestures.FireFingerDragEnd(0, to);
		Engine.Step(0.05f);
	}

	[Fact]
	public void HomeShowsTheActiveDeckNewsAndSettings()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			HomeUIController home = BuildHome();

			// Right after boot, deck 1 is loaded in Home mode.
			Assert.Equal(TDeckMode.Home, home.Deck.Mode);
			Assert.Equal(1, home.Deck.DeckID);
			Assert.Equal("Captain", home.Deck.CommanderCard.NameLabel.text);
			// Sorted ids keep duplicates: two copies of card 1, then 3, 4, 5, and commander 1000.
			Assert.Equal(new[] { 1, 1, 3, 4, 5, 1000 }, Shown(home.Deck).OrderBy(id => id).ToArray());
			Transform cards = home.Deck.CardAnchor;
			// Each card is placed on the anchor child named "slot " plus its UniqueID.
			Assert.All(cards.GetComponentsInChildren<UICard>(), c => Assert.Equal(cards.Find("slot " + c.UniqueID).position, c.transform.position));
			Assert.True(home.newsPopup.gameObject.activeSelf);
			// The news popup opens on its own at startup and is closed before the other taps.
			home.newsPopup.CloseButtonTapped();

			// One tap turns music off, shown by the setting, the button sprite and a notification.
			home.MusicSettingTapped();
			Assert.False(Managers.Player.MusicSetting);
			Assert.Equal("button_music_off", home.MusicSettingButton.CurrentSprite.name);
			Assert.Equal("Music Disabled", ((NotificationDisplay)Object.FindObjectOfType(typeof(NotificationDisplay))).Message.text);

			home.OnEditCommander();
			Assert.True(GameBoot.Reaches("CommanderScreen"));
		});
	}

	[Fact]
	public void GooglePlayGamesRefusingTheSignInHidesTheQuests()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			// The flag is set before BuildHome, so the quests button starts active.
			PlayerPrefs.SetInt("QuestsEnabled", 1);
			HomeUIController home = BuildHome();
			GameObject quests = home.transform.Find("HomeView/Quests").gameObject;
			Assert.True(quests.activeSelf);

			home.GPGTapped();
			Engine.Step(0.05f);
			// The refused sign-in is recorded as 3 under GPGStartup.
			Assert.Equal(3, PlayerPrefs.GetInt("GPGStartup"));
			// With the key deleted, QuestsTapped both hides the quests button and writes 3 again
			// by itself.
			PlayerPrefs.DeleteKey("GPGStartup");
			home.QuestsTapped();
			Assert.False(quests.activeSelf);
			Assert.Equal(3, PlayerPrefs.GetInt("GPGStartup"));
		});
	}

	[Fact]
	public void DeckEditedByDragIsSavedOnCommitAndWhenLeaving()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			HomeUIController home = BuildHome();
			home.newsPopup.CloseButtonTapped();
			home.EditDeckTapped();
			Engine.Step(0.05f);
			Assert.Equal(TDeckMode.Edit, home.Deck.Mode);
			// In Edit mode the inventory lists cards 1 and 3, with a count label of 8/100.
			Assert.Equal(new[] { 1, 3 }, Shown(home.Inventory));
			Assert.Equal("8/100", home.Inventory.cardCountLabel.text);
			home.Inventory.transform.position = new Vector3(0f, 0f, 20f);

			DragToDeck(home, 1);
			Assert.Equal(new[] { 3 }, Shown(home.Inventory));
			// CardCount leaves out the commander: five cards plus the dragged copy make 6.
			Assert.Equal(6, home.Deck.CardCount);
			home.CommitDeckTapped();
			Assert.Equal(TDeckMode.Home, home.Deck.Mode);
			// Server decks map card id to quantity: card 1 goes from 2 copies to 3 once the commit
			// is saved.
			Assert.True(Engine.RunUntil(() => player.Decks[0].Cards[1] == 3, 10f));
			Assert.Equal(3, Managers.Deck.GetDeckByID(1).Cards.Find(c => c.CardID == 1).Quantity);

			home.EditDeckTapped();
			Engine.Step(0.05f);
			DragToDeck(home, 3);
			// Leaving for the commander screen saves the edit without a commit: card 3 goes from 1
			// copy to 2.
			home.OnEditCommander();
			Assert.True(Engine.RunUntil(() => player.Decks[0].Cards[3] == 2, 10f));
		});
	}

	[Fact]
	public void SwappingToAnEmptyDeckEditsItAndToAFullOneMakesItActive()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			HomeUIController home = BuildHome();
			home.newsPopup.CloseButtonTapped();

			// Swapping to empty deck 2 opens it in Edit mode, not Home mode.
			Messenger<int>.Broadcast("DECK_SWAPPED", 2);
			Engine.Step(0.05f);
			Assert.Equal(2, home.Deck.DeckID);
			Assert.Equal(TDeckMode.Edit, home.Deck.Mode);
			// Dropping card 1000 on the deck makes it the commander rather than a deck card.
			DragToDeck(home, 1000);
			DragToDeck(home, 3);
			Assert.Equal(1000, home.Deck.CommanderID);
			home.CommitDeckTapped();
			// Committing makes deck 2 active both locally and on the server, with one copy of card
			// 3.
			Assert.True(Engine.RunUntil(() => Managers.Deck.CurrentDeckID == 2, 10f));
			Assert.Equal(2, player.ActiveDeck);
			Assert.Equal(1, player.Decks[1].Cards[3]);

			// Swapping back to deck 1 switches the active deck directly. The server logs
			// setActiveDeck with deck_id "1".
			Messenger<int>.Broadcast("DECK_SWAPPED", 1);
			Assert.True(Engine.RunUntil(() => Managers.Deck.CurrentDeckID == 1, 10f));
			Assert.Equal(1, player.ActiveDeck);
			Assert.Equal("1", server.Events.Last(e => e.Message == "setActiveDeck")["deck_id"]);
		});
	}

	[Fact]
	public void FiltersAndNameSearchNarrowTheCollection()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			HomeUIController home = BuildHome();
			home.newsPopup.CloseButtonTapped();
			home.EditDeckTapped();
			Engine.Step(0.05f);
			Assert.Equal(new[] { 1, 3 }, Shown(home.Inventory));

			home.Inventory.OpenFilterSettingsTapped();
			Engine.Step(0.05f);
			GeneralFilterPopup filters = (GeneralFilterPopup)Object.FindObjectOfType(typeof(GeneralFilterPopup));
			// Selecting faction "1" leaves only card 1; the button label counts one active filter.
			filters.GetComponentsInChildren<FilterSettingPanel>().First(p => p.setting_id == "faction").toggleSelection("1");
			filters.ClosePopup();
			Assert.Equal(new[] { 1 }, Shown(home.Inventory));
			Assert.Equal("Sort (1)", home.Inventory.CurrentFilter.buttonLabel.text);

			home.Inventory.OpenFilterSettingsTapped();
			// Filters are reset before the search, so only the name search "Sco" applies; it keeps
			// card 3 and still counts as one filter.
			home.Inventory.ResetFilters();
			filters.GetComponentInChildren<FilterSearchPanel>().onSearchTextTapped();
			TouchScreenKeyboard.Last.Submit("Sco");
			Engine.Step(0.05f);
			filters.ClosePopup();
			Assert.Equal(new[] { 3 }, Shown(home.Inventory));
			Assert.Equal("Sort (1)", home.Inventory.CurrentFilter.buttonLabel.text);

			home.Inventory.OpenFilterSettingsTapped();
			home.Inventory.ResetFilters();
			filters.ClosePopup();
			Assert.Equal(new[] { 1, 3 }, Shown(home.Inventory));
			// With no filter active, the sort button is hidden.
			Assert.False(home.Inventory.CurrentFilter.button.activeSelf);
		});
	}

	[Fact]
	public void OpeningAnItemShowsTheCardItGave()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// Two of item 2 are given before the screen is built, so the item list shows a
			// quantity of 2.
			player.Items[2] = 2;
			HomeUIController home = BuildHome();
			home.newsPopup.CloseButtonTapped();

			home.ItemsTapped();
			Assert.True(Engine.RunUntil(() => home.inventoryPopup.GetComponentsInChildren<ItemElement>().Length == 1, 10f));
			ItemElement crate = home.inventoryPopup.GetComponentInChildren<ItemElement>();
			Assert.Equal("Recruit Crate", crate.nameLabel.text);
			Assert.Equal("2", crate.quantityLabel.text);

			// Using the item closes the inventory popup. The reward popup then shows the one card
			// it gave, with no items and no buy-again button.
			home.inventoryPopup.UseItem(2);
			Assert.False(home.inventoryPopup.gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => home.cardRewardPopup.GetComponentsInChildren<InventoryCard>().Length == 1, 10f));
			Assert.Equal("Recruit", home.cardRewardPopup.GetComponentInChildren<InventoryCard>().NameLabel.text);
			Assert.Empty(home.cardRewardPopup.GetComponentsInChildren<ItemElement>());
			Assert.False(home.cardRewardPopup.BuyAgainButton.activeSelf);
			// Server and client agree: one item left, and four copies of card 1.
			Assert.Equal(1, player.Items[2]);
			Assert.Equal(4, player.Cards[1]);
			Assert.Equal(1, Managers.Item.GetNumOwned(2));
			Assert.Equal(4, Managers.Deck.GetInventoryForCard(1).Quantity);
		});
	}

	[Fact]
	public void FullDeckRefusesCardsAndDeckWithoutCommanderIsNotSaved()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			HomeUIController home = BuildHome();
			home.newsPopup.CloseButtonTapped();
			// A limit of 5 equals the deck's current five cards, so the drag is refused and the
			// inventory is unchanged.
			home.Deck.MaxCards = 5;
			home.EditDeckTapped();
			Engine.Step(0.05f);
			DragToDeck(home, 1);
			Assert.Equal(5, home.Deck.CardCount);
			Assert.Equal(new[] { 1, 3 }, Shown(home.Inventory));

			// After swapping to deck 3, the commit opens the only popup in the scene, titled "Edit
			// Deck". The deck stays in Edit mode and no setDeckCards event reaches the server.
			Messenger<int>.Broadcast("DECK_SWAPPED", 3);
			home.CommitDeckTapped();
			Popup info = (Popup)Object.FindObjectsOfType(typeof(Popup)).Single();
			Assert.Equal("Edit Deck", info.TitleTextSlot.text);
			Assert.Equal(TDeckMode.Edit, home.Deck.Mode);
			Assert.DoesNotContain(server.Events, e => e.Message == "setDeckCards");
		});
	}

	static string Text(Component root, string path)
	{
		// Throws if the path is missing or its object has no text mesh.
		return root.transform.Find(path).GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void CardDetailShowsThePickedCardAndFollowsItsLinks()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			// The picked card lives outside any panel; only its CardID is set.
			UICard picked = new GameObject("Picked").AddComponent<UICard>();
			picked.CardID = 8;
			Messenger<UICard>.Broadcast("CARD_DETAIL_SELECTED", picked);
			CardDetailPopup detail = Managers.ScreenMgr.cardDetailPopup;
			Assert.True(detail.isOpen);
			Assert.Equal("Beacon", Text(detail, "DetailPanel/CardTitleSlot"));
			// The popup fills title, owned count and first skill text; the second skill row is
			// hidden.
			Assert.Equal("Owned: 0", Text(detail, "DetailPanel/InventoryQuantitySlot"));
			Assert.Equal("Summons a card when played.", Text(detail, "DetailPanel/Skill0/Text"));
			Assert.False(detail.transform.Find("DetailPanel/Skill1").gameObject.activeSelf);

			// A frame passes before the link boxes are read, so they are built.
			Engine.Step(0.05f);
			CardFusionDetailBox link = detail.GetComponentsInChildren<CardFusionDetailBox>().Single();
			Assert.Equal("Summons", Text(link, "Type"));
			// Tapping the "Summons" link shows the summoned card, Scout, in the same popup.
			link.OnTap();
			Assert.Equal("Scout", Text(detail, "DetailPanel/CardTitleSlot"));

			Engine.Step(0.05f);
			link = detail.GetComponentsInChildren<CardFusionDetailBox>().Single();
			Assert.Equal("Fuses Into", Text(link, "Type"));
			Assert.Equal("Warden", Text(link, "Name"));
			// A "Fuses Into" link closes the popup and opens the upgrade screen with the target's
			// name as its fusion parameter.
			link.OnTap();
			Assert.False(detail.isOpen);
			Assert.True(GameBoot.Reaches("UpgradeScreen"));
			Assert.Equal("Warden", Managers.ScreenMgr.ScreenParams["fusion"]);
		});
	}
}
