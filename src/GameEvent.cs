/// <summary>
/// Defines string constants used as event names, each set to the exact text of its own field name,
/// so a received string maps back to its field by name. The values are distinct because field names
/// are unique. Being const, they are copied into every assembly that references them at compile
/// time, so changing a value requires recompiling those assemblies too. Matching a string against
/// them with == is ordinal and case-sensitive.
/// </summary>
public static class GameEvent
{
	/// <summary>
	/// MISSION_RESULTS and MISSION_COMPLETED are separate texts, so code that matches one does not
	/// receive the other.
	/// </summary>
	public const string MISSION_RESULTS = "MISSION_RESULTS";
	public const string MISSIONS_UPDATED = "MISSIONS_UPDATED";
	public const string LOCATION_UPDATED = "LOCATION_UPDATED";
	public const string LOCATION_UNLOCKED = "LOCATION_UNLOCKED";
	public const string MISSION_COMPLETED = "MISSION_COMPLETED";
	public const string CAMPAIGN_UPDATED = "CAMPAIGN_UPDATED";
	public const string BUYBACK_DATA_UPDATED = "BUYBACK_DATA_UPDATED";
	public const string ON_ITEM_OPENED = "ON_ITEM_OPENED";
	/// <summary>
	/// Deck and card-selection names; "deck_updated" in lower case would not equal DECK_UPDATED,
	/// since comparison is case-sensitive.
	/// </summary>
	public const string COMMANDER_UPDATED = "COMMANDER_UPDATED";
	public const string CARD_INVENTORY_UPDATED = "CARD_INVENTORY_UPDATED";
	public const string DECK_UPDATED = "DECK_UPDATED";
	public const string INVENTORY_CARD_SELECTED = "INVENTORY_CARD_SELECTED";
	public const string DECK_SLOT_SELECTED = "DECK_SLOT_SELECTED";
	public const string DECK_SWAPPED = "DECK_SWAPPED";
	public const string ABILITY_DETAIL_SELECTED = "ABILITY_DETAIL_SELECTED";
	public const string CARD_DETAIL_SELECTED = "CARD_DETAIL_SELECTED";
	/// <summary>
	/// COMBAT_CARD_DETAIL_SELECTED sits here with the detail names rather than with the later
	/// COMBAT_ block, so a search of that block alone misses it.
	/// </summary>
	public const string COMBAT_CARD_DETAIL_SELECTED = "COMBAT_CARD_DETAIL_SELECTED";
	public const string SWITCH_CARD_DETAIL = "SWITCH_CARD_DETAIL";
	public const string CLOSE_DETAIL_POPUP = "CLOSE_DETAIL_POPUP";
	public const string PLAY_COMBAT_CARD = "PLAY_COMBAT_CARD";
	public const string ACTIVATE_ABILITY = "ACTIVATE_ABILITY";
	/// <summary>
	/// These two names differ only in their last word; using the constants rather than typed
	/// literals keeps them apart.
	/// </summary>
	public const string ACHIEVEMENTS_UPDATED = "ACHIEVEMENTS_UPDATED";
	public const string ACHIEVEMENTS_COMPLETED = "ACHIEVEMENTS_COMPLETED";
	public const string QUEST_CONTRIBUTIONS_LOADED = "QUEST_CONTRIBUTIONS_LOADED";
	public const string GUILD_LIST_UPDATED = "GUILD_LIST_UPDATED";
	public const string MY_GUILD_UPDATED = "MY_GUILD_UPDATED";
	/// <summary>
	/// GUILD_NAME_FAILED has no matching success name in this class, unlike SET_PLAYER_NAME below.
	/// </summary>
	public const string GUILD_NAME_FAILED = "GUILD_NAME_FAILED";
	public const string RECRUITS_UPDATED = "RECRUITS_UPDATED";
	public const string GUILD_INVITES_UPDATED = "GUILD_INVITES_UPDATED";
	public const string GUILD_CHAT_UPDATED = "GUILD_CHAT_UPDATED";
	public const string GUILD_WARS_UPDATED = "GUILD_WARS_UPDATED";
	public const string GUILD_FORTRESS_UPDATED = "GUILD_FORTRESS_UPDATED";
	public const string WAR_RANKINGS_UPDATED = "WAR_RANKINGS_UPDATED";
	public const string GET_PROFILE_DATA = "GET_PROFILE_DATA";
	public const string RAID_DATA_UPDATED = "RAID_DATA_UPDATED";
	/// <summary>
	/// Every store name here begins with STORE_ except ITEM_INVENTORY_UPDATED, so a prefix check on
	/// STORE_ would miss that one.
	/// </summary>
	public const string STORE_PURCHASE = "STORE_PURCHASE";
	public const string STORE_ITEMS_UPDATED = "STORE_ITEMS_UPDATED";
	public const string STORE_REFILL_PURCHASE = "STORE_REFILL_PURCHASE";
	public const string STORE_WB_ITEM_SELECTED = "STORE_WB_ITEM_SELECTED";
	public const string STORE_UPGRADE_PURCHASE = "STORE_UPGRADE_PURCHASE";
	public const string ITEM_INVENTORY_UPDATED = "ITEM_INVENTORY_UPDATED";
	public const string STORE_GRID_READY = "STORE_GRID_READY";
	public const string NEW_CARDS_EARNED = "NEW_CARDS_EARNED";
	public const string NEW_CARDS_DATA = "NEW_CARDS_DATA";
	/// <summary>
	/// Six IAP_ names run from identifier retrieval to purchase results; IAP_PURCHASE_SUCCESS and
	/// IAP_ITEM_PURCHASED are distinct strings.
	/// </summary>
	public const string IAP_IDENTIFIERS_RETRIEVED = "IAP_IDENTIFIERS_RETRIEVED";
	public const string IAP_ITEMS_UPDATED = "IAP_ITEMS_UPDATED";
	public const string IAP_PURCHASE_SUCCESS = "IAP_PURCHASE_SUCCESS";
	public const string IAP_PURCHASE_FAILED = "IAP_PURCHASE_FAILED";
	public const string IAP_INITIALIZED = "IAP_INITIALIZED";
	public const string IAP_ITEM_PURCHASED = "IAP_ITEM_PURCHASED";
	/// <summary>
	/// Upgrade and salvage each report their outcome through a SUCCESS name and a FAILED name
	/// rather than one name with a flag.
	/// </summary>
	public const string UPGRADE_CARD_SUCCESS = "UPGRADE_CARD_SUCCESS";
	public const string UPGRADE_CARD_FAILED = "UPGRADE_CARD_FAILED";
	public const string SALVAGE_CARD_SUCCESS = "SALVAGE_CARD_SUCCESS";
	public const string SALVAGE_CARD_FAILED = "SALVAGE_CARD_FAILED";
	public const string SHOW_FUSION_VAULT_WITH = "SHOW_FUSION_VAULT_WITH";
	public const string DOMINION_CARD_UPDATED = "DOMINION_CARD_UPDATED";
	public const string VIEW_FUSION = "VIEW_FUSION";
	public const string PLAYER_CURRENCY_UPDATED = "PLAYER_CURRENCY_UPDATED";
	public const string BACK_BUTTON_PRESSED = "BACK_BUTTON_PRESSED";
	/// <summary>
	/// Ten COMBAT_ names follow; surrender has three of them: requested, confirmed and canceled.
	/// </summary>
	public const string COMBAT_STARTED = "COMBAT_STARTED";
	public const string COMBAT_UPDATED = "COMBAT_UPDATED";
	public const string COMBAT_BANTER_COMPLETE = "COMBAT_BANTER_COMPLETE";
	public const string COMBAT_CARD_SELECTED = "COMBAT_CARD_SELECTED";
	public const string COMBAT_SURRENDER_REQUESTED = "COMBAT_SURRENDER_REQUESTED";
	public const string COMBAT_SURRENDER_CONFIRMED = "COMBAT_SURRENDER_CONFIRMED";
	public const string COMBAT_SURRENDER_CANCELED = "COMBAT_SURRENDER_CANCELED";
	public const string COMBAT_OUTCOME_CONFIRMED = "COMBAT_OUTCOME_CONFIRMED";
	public const string COMBAT_ERROR = "COMBAT_ERROR";
	public const string COMBAT_ESCALATE_POLLING = "COMBAT_ESCALATE_POLLING";
	public const string PLAYER_SETTING_UPDATED = "PLAYER_SETTING_UPDATED";
	public const string PLAYER_DATA_UPDATED = "PLAYER_DATA_UPDATED";
	public const string PLAYER_BATTLE_INFO_UPDATED = "PLAYER_BATTLE_INFO_UPDATED";
	public const string HUNTING_RIVALS_UPDATED = "HUNTING_RIVALS_UPDATED";
	public const string BATTLE_REPORTS_UPDATED = "BATTLE_REPORTS_UPDATED";
	public const string PVP_BRAWL_UPDATED = "PVP_BRAWL_UPDATED";
	/// <summary>
	/// ARENA_STARTED, ARENA_UPDATED and ARENA_CANCELED are three distinct strings.
	/// </summary>
	public const string ARENA_STARTED = "ARENA_STARTED";
	public const string ARENA_UPDATED = "ARENA_UPDATED";
	public const string ARENA_CANCELED = "ARENA_CANCELED";
	public const string CONQUEST_DATA_UPDATED = "CONQUEST_DATA_UPDATED";
	public const string CONQUEST_RANKINGS_LOADED = "CONQUEST_RANKINGS_LOADED";
	public const string RANKINGS_RETRIEVED = "RANKINGS_RETRIEVED";
	public const string RANKINGS_SORT_SELECTED = "RANKINGS_SORT_SELECTED";
	public const string ANNOUNCEMENT_CHECK = "ANNOUNCEMENT_CHECK";
	public const string NEW_REPORTS_AVAILABLE = "NEW_REPORTS_AVAILABLE";
	public const string SPECIAL_EVENT_AVAILABLE = "SPECIAL_EVENT_AVAILABLE";
	public const string GIFT_PACKAGE_AVAILABLE = "GIFT_PACKAGE_AVAILABLE";
	/// <summary>
	/// Screen lifecycle names: navigating away, loaded and anchored.
	/// </summary>
	public const string SCREEN_NAVIGATING_AWAY = "SCREEN_NAVIGATING_AWAY";
	public const string SCREEN_LOADED = "SCREEN_LOADED";
	public const string SCREEN_ANCHORED = "SCREEN_ANCHORED";
	public const string INITIAL_DATA_UPDATED = "INITIAL_DATA_UPDATED";
	public const string NEW_API_VERSION_DETECTED = "NEW_API_VERSION_DETECTED";
	public const string VERSION_UPDATED = "VERSION_UPDATED";
	/// <summary>
	/// Setting the player name reports its outcome through two names, one for success and one for
	/// failure.
	/// </summary>
	public const string SET_PLAYER_NAME_SUCCESS = "SET_PLAYER_NAME_SUCCESS";
	public const string SET_PLAYER_NAME_FAILED = "SET_PLAYER_NAME_FAILED";
	public const string TUTORIAL_HIGHLIGHT_ELEMENT = "TUTORIAL_HIGHLIGHT_ELEMENT";
	public const string TUTORIAL_DESELECT_ALL = "TUTORIAL_DESELECT_ALL";
	public const string OPEN_BUY_WARBONDS = "OPEN_BUY_WARBONDS";
}
