/*
 * Turns the server's initial-login JSON into one object holding the player's profile, collection,
 * store, event, energy and client-setup values. The JSON constructor reads each key in turn. Most
 * collections are created empty before their HasField check, so they are non-null even when the
 * key is absent. PromoItems, StoreBanner, GiftPackage, EventBanners, CurrentEvent and PvpEvent
 * stay null unless their key is present. Keyed JSON objects for cards and items are walked
 * alongside their keys list to recover integer IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;

public class InitResponse : APIResponse {
    /// <summary>
    /// Only Cards is created here, so an instance made this way has null UserData, Decks and
    /// MissionCompletions.
    /// </summary>
    public InitResponse() {
        Cards = new List<ServiceCardData>();
    }

    public InitResponse(JSONObject json)
        : base(json) {
        // user_data is read without a presence check; ServiceUserData receives whatever GetField
        // returns for it.
        this.UserData = new ServiceUserData(json.GetField("user_data"));

        // Numeric values are stored as their number and every other type as its string, e.g. {"a":
        // 3, "b": "x"} maps a to 3 and b to "x". Hashtable.Add throws ArgumentException if the
        // same key is added twice.
        ExperimentVariables = new Hashtable();
        if (json.HasField("exp_variables")) {
            JSONObject expVariablesObj = json.GetField("exp_variables");
            foreach (JSONObject e in expVariablesObj.list) {
                if (e.type == JSONObject.Type.NUMBER) {
                    ExperimentVariables.Add(e.Key, e.n);
                } else {
                    ExperimentVariables.Add(e.Key, e.str);
                }
            }
        }

        // try to populate card data
        Cards = new List<ServiceCardData>();
        if (json.HasField("user_cards")) {
            // The index walks list and keys in parallel and is advanced even for skipped entries
            // so each card stays paired with its own key. For {"101": {...}, "205": {...}} the IDs
            // are 101 and 205. Convert.ToInt32 throws FormatException on a non-numeric key.
            int cardIndex = 0;
            JSONObject cards = json.GetField("user_cards");
            foreach (JSONObject card in cards.list) {
                if (card) {
                    this.Cards.Add(new ServiceCardData(Convert.ToInt32(cards.keys[cardIndex]), card));
                }
                cardIndex++;
            }
        }

        this.Decks = new List<ServiceDeckData>();
        if (json.HasField("user_decks")) {
            // try to populate the decks
            foreach (JSONObject deckObj in json.GetField("user_decks").list) {
                if (deckObj) {
                    this.Decks.Add(new ServiceDeckData(deckObj));
                }
            }
        }

        Items = new List<ServiceItemData>();
        if (json.HasField("user_items")) {
            int itemIndex = 0;
            JSONObject items = json.GetField("user_items");
            foreach (JSONObject item in items.list) {
                // Entries with a null Key are skipped, but itemIndex still advances so later items
                // keep their matching key.
                if (item.Key != null) {
                    this.Items.Add(new ServiceItemData(Convert.ToInt32(items.keys[itemIndex]), item));
                }
                itemIndex++;
            }
        }

        // Read without a HasField check, unlike the surrounding collections.
        this.MissionCompletions = json.ToJSONList<ServiceMissionCompletionData>("mission_completions");

        StorePacks = new List<ServiceStorePackData>();
        if (json.HasField("store_packs")) {
            foreach (JSONObject pack in json.GetField("store_packs").list) {
                if (pack) {
                    StorePacks.Add(new ServiceStorePackData(pack));
                }
            }
        }

        if (json.HasField("store_promos")) {
            // PromoItems stays null when store_promos is absent, unlike StorePacks, which is
            // always a list.
            this.PromoItems = json.ToJSONList<ServicePromoItemData>("store_promos");
        }

        if (json.HasField("store_banner")) {
            this.StoreBanner = new ServiceStoreBannerData(json.GetField("store_banner"));
        }

        if (json.HasField("gift_package")) {
            GiftPackage = new ServiceRewardData(json.GetField("gift_package"));
        }

        // GOLD MULTIPLIER MISSIONS
        if (json.HasField("gold_multiplier_missions")) {
            JSONObject multiplierMissions = json.GetField("gold_multiplier_missions");
            // The multiplier is kept as a string and the end time as a long; both keep their
            // defaults (null and 0) when the key is absent.
            this.GoldMultiplerMissions = multiplierMissions.ToJSONString("multiplier");
            this.MissionMultiplerEndTime = multiplierMissions.ToJSONLong("end_time");
        }

        this.MaxEnergy = json.ToJSONInt("max_energy");
        this.MaxBattleEnergy = json.ToJSONInt("max_battle_energy");
        this.MaxStamina = json.ToJSONInt("max_stamina");
        this.WarBondEnergyCost = json.ToJSONInt("wb_energy_cost");
        this.WarBondBattleEnergyCost = json.ToJSONInt("wb_battle_energy_cost");
        this.WarBondStaminaCost = json.ToJSONInt("wb_stamina_cost");
        this.WarBondShieldCost = json.ToJSONInt("wb_shield_cost");
        this.WarBondFortressRepairCost = json.ToJSONInt("wb_fortress_repair_cost");
        // This is the only limit read with 1 as the second argument, the value used when the key
        // is missing.
        this.CommanderSalvageMultiplier = json.ToJSONInt("com_sp_mult", 1);

        this.Star2Reward = json.ToJSONInt("star2_reward");
        this.Star3Reward = json.ToJSONInt("star3_reward");

        // Both file names fall back to the second argument when the key is missing.
        this.TutorialFile = json.ToJSONString("tutorial_file", "tutorial1.xml");
        this.MissionFile = json.ToJSONString("mission_file", "missions.xml");

        // Both upgrades are created empty first so they are non-null whether or not store_upgrades
        // supplies them.
        this.DeckSlotWBUpgrade = new ServiceUpgradeData();
        this.DeckSlotGoldUpgrade = new ServiceUpgradeData();
        if (json.HasField("store_upgrades")) {
            JSONObject storeUpgradesObj = json.GetField("store_upgrades");
            // Only the entry under key "2" is read. If store_upgrades exists without it, the node
            // is empty and both upgrades stay empty.
            storeUpgradesObj.TryGetField("2", out JSONObject deckSlotUpgradesObj);
            if (deckSlotUpgradesObj.HasField("wb")) {
                this.DeckSlotWBUpgrade = new ServiceUpgradeData(deckSlotUpgradesObj.GetField("wb"));
            }
            if (deckSlotUpgradesObj.HasField("gold")) {
                this.DeckSlotGoldUpgrade = new ServiceUpgradeData(deckSlotUpgradesObj.GetField("gold"));
            }
        }
        // arena_battle_info is read unconditionally, with no HasField check.
        this.ArenaBattleInfo = new ServiceArenaBattleInfoData(json.GetField("arena_battle_info"));
        rivalsRefreshCost = json.ToJSONInt("gold_rivals_cost");

        this.reports = new List<DataObject>();
        if (json.HasField("latest_reports") )
        {
            foreach(JSONObject i in json.GetField("latest_reports").list)
            {
                // Only report entries that carry a "data" field are kept.
                if (i.HasField("data"))
                    reports.Add(new ServiceReportData(i));
            }
        }

        if (json.HasField("event_popups")) {
            this.EventBanners = json.ToJSONList<ServiceEventBannerData>("event_popups");
        }

        if (json.HasField("event_popup")) {
            this.CurrentEvent = new ServiceEventData(json.GetField("event_popup"));
        }

        if (json.HasField("active_brawl_data")) {
            // The whole response is passed, not the active_brawl_data node; the key only decides
            // whether PvpEvent is created.
            this.PvpEvent = new ServicePvpEventData(json);
        }

        this.News = new List<ServiceNewsData>();
        if (json.HasField("news")) {
            JSONObject newsObj = json.GetField("news");
            foreach (JSONObject e in newsObj.list) {
                if (e) {
                    this.News.Add(new ServiceNewsData(e));
                }
            }
        }

        this.assetBundles = new List<ServiceAssetBundleData>();
        if (json.HasField("asset_bundles")) {
            int assetBundleIndex = 0;
            JSONObject assetBundlesObj = json.GetField("asset_bundles");
            foreach (JSONObject assetBundle in assetBundlesObj.list) {
                if (assetBundle) {
                    this.assetBundles.Add(new ServiceAssetBundleData(assetBundle));
                }
                assetBundleIndex++;
            }
        }

        this.LatestClientVersion = json.ToJSONInt("client_version");
        this.iTunesAppID = json.ToJSONString("iTunesAppId");
        uaAppID = json.ToJSONString("ua_app_key");
        uaAppSecret = json.ToJSONString("ua_app_secret");

        gcmSenderID = json.ToJSONString("gcm_sender_id");

        // Only the exact value 1 sets the flag: 0 or 2 both give false.
        battleToResume = json.ToJSONInt("battle_to_resume") == 1;
    }

    public ServiceUserData UserData { get; set; }

    public List<ServiceCardData> Cards { get; set; }

    public List<ServiceItemData> Items { get; set; }

    public List<ServiceMissionCompletionData> MissionCompletions { get; set; }

    public List<ServiceStorePackData> StorePacks { get; set; }

    public List<ServicePromoItemData> PromoItems { get; set; }

    public ServiceStoreBannerData StoreBanner { get; set; }

    public List<ServiceNewsData> News { get; set; }

    public ServiceRewardData GiftPackage { get; set; }

    public int MaxEnergy { get; set; }

    public int WarBondEnergyCost { get; set; }

    public int WarBondBattleEnergyCost { get; set; }

    public int WarBondStaminaCost { get; set; }

    public int WarBondShieldCost { get; set; }

    public int WarBondFortressRepairCost { get; set; }

    public int CommanderSalvageMultiplier { get; set; }

    public List<ServiceEventBannerData> EventBanners { get; set; }

    public ServiceEventData CurrentEvent { get; set; }

    public ServicePvpEventData PvpEvent { get; set; }

    public int Star2Reward { get; set; }

    public int Star3Reward { get; set; }

    public int MaxBattleEnergy { get; set; }

    public int MaxStamina { get; set; }

    public string GoldMultiplerMissions { get; private set; }

    public long MissionMultiplerEndTime { get; private set; }

    public string TutorialFile { get; set; }

    public string MissionFile { get; set; }

    public ServiceUpgradeData DeckSlotWBUpgrade { get; set; }

    public ServiceUpgradeData DeckSlotGoldUpgrade { get; set; }

    public ServiceArenaBattleInfoData ArenaBattleInfo { get; set; }

    public string iTunesAppID { get; set; }

    public int LatestClientVersion { get; set; }

    public List<DataObject> reports { get; set; }

    public int rivalsRefreshCost { get; set; }

    public bool battleToResume { get; set; }

    public Hashtable ExperimentVariables { get; set; }

    public List<ServiceAssetBundleData> assetBundles { get; set; }

    public string uaAppID { get; set; }

    public string uaAppSecret { get; set; }

    public string gcmSenderID { get; set; }

    /// <summary>
    /// Needs the JSON constructor to have run. With the parameterless constructor UserData is null
    /// and this call throws.
    /// </summary>
    public override string ToString() {
        return string.Format("[InitResponse: UserData={0}, Cards={1}, Decks={2}, MissionCompletions={3}]", 
                             UserData.ToString(), Cards.Count, Decks.Count, MissionCompletions.Count);
    }
}
