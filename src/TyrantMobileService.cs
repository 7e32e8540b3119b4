/*
 * Wraps each game server action as a Unity coroutine that sends one request through a shared
 * SynapseServer, waits for it, and passes the parsed reply to a caller-supplied callback. Most
 * methods build a Hashtable of arguments, send the action by name, wait on the returned WWW, check
 * the result with IsResponseValid, then wrap the JSON text in a typed response object. The others
 * build arguments and hand them to callAPI, which does the same wait, check and parse but returns
 * a generic APIResponse. Failures never reach a callback; they are reported only through Messenger
 * broadcasts. Nothing is sent until the caller starts the returned coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DorvaDex.Data;

public class TyrantMobileService : IGameService {
	/// <summary>
	/// The only state in the class. Every request from this instance goes through this object, so
	/// credentials set on it apply to all later calls.
	/// </summary>
	private SynapseServer _server;
	/// <summary>
	/// Leaves credentials unset. SetCredentials can attach them later.
	/// </summary>
	public TyrantMobileService(string url) {
		_server = new SynapseServer(url);
	}

	/// <summary>
	/// Same as the one-argument constructor followed by SetCredentials.
	/// </summary>
	public TyrantMobileService(string url, string userID, string password) {
		_server = new SynapseServer(url);
		SetCredentials(userID, password);
	}

	/// <summary>
	/// Forwards to the shared server object, so requests issued after this call use the new values.
	/// </summary>
	public void SetCredentials(string userID, string password) {
		_server.SetCredentials(userID, password);
	}

	/// <summary>
	/// Checks a finished request in two steps. A transport error is checked first, so a request
	/// with both an error and an empty body broadcasts only CONNECTION_WWW_ERROR. Callers stop
	/// without calling their callback when this returns false, so Messenger listeners for these two
	/// event names are the only place a failure is seen.
	/// </summary>
	private bool IsResponseValid(WWW www) {
		if (www.error != null) {
			Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
			return false;
		}
		else if (string.IsNullOrEmpty(www.text)) {
			Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Generic request path for the APICallback endpoints: it sends apiName with args, waits,
	/// validates, logs the body and hands an APIResponse to the callback. Unlike the typed methods,
	/// the callback is optional. With null, the reply is still parsed and then dropped, which
	/// GetGuildQuestContributions depends on.
	/// </summary>
	public IEnumerator callAPI(string apiName, Hashtable args, APICallback callback=null) {
		// As an iterator, this body does not run when callAPI is called; the request starts on the
		// first advance of the coroutine.
		WWW www = _server.CallAPI(apiName, args, true);
		// Unity resumes here only once the download has finished or failed, so error and text are
		// final from this point on.
		yield return www;
		if (!IsResponseValid(www)) {
			// The callback is skipped entirely on failure; IsResponseValid has already broadcast
			// the reason.
			yield break;
		}
		
		Debug.Log("API:" + apiName + " responded with: " + www.text);
		// No check is made here that the non-empty text is well-formed JSON; parsing is left to
		// JSONObject.
		APIResponse response = new APIResponse(new JSONObject(www.text));

		if (callback != null) {
			callback(response);
		}
	}

    /// <summary>
    /// Sends init with no arguments and measures the round trip with Time.realtimeSinceStartup,
    /// which keeps counting regardless of Time.timeScale.
    /// </summary>
    public IEnumerator InitGame(CallbackInitGame callback) {
        // Sampled just before the request, so the difference below covers sending, waiting and
        // receiving.
        float time = Time.realtimeSinceStartup;

        WWW www = _server.CallAPI("init", null, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        // Elapsed real seconds. For example, a start of 12.0 and a resume at 12.8 gives time=0.8.
        // The value is only computed and logged for successful requests.
        time = Time.realtimeSinceStartup - time;

        Debug.Log("init took time=" + time + ", responded with: " + www.text);
        InitResponse response = new InitResponse(new JSONObject(www.text));
        // Unlike callAPI, the typed methods call the callback without a null check, so callback
        // must not be null.
        callback(response);
    }

    /// <summary>
    /// Sends the platform and token with no callback. Success shows only in the log, and failure
    /// only through the broadcasts.
    /// </summary>
    public IEnumerator setDeviceToken(string platform, string deviceToken) {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("device_token", deviceToken);

        WWW www = _server.CallAPI("setDeviceToken", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        
        Debug.Log("set device token responded with: " + www.text);
    }


	/// <summary>
	/// Same flow as InitGame, but against the update action and without timing. It parses into
	/// InitResponse, so one callback type serves both methods.
	/// </summary>
	public IEnumerator UpdateGame(CallbackInitGame callback)
	{
		WWW www = _server.CallAPI("update", null, true);
		yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        Debug.Log("update responded with: " + www.text);
        InitResponse response = new InitResponse(new JSONObject(www.text));
	
		callback(response);
	}
	
	/// <summary>
	/// Sends one integer under value. SetUserFlagParams uses the same action with a bracketed list
	/// string instead.
	/// </summary>
	public IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag callback) {
		Hashtable args = new Hashtable();
		args.Add("flag", flag);
		args.Add("value", value);
		
		WWW www = _server.CallAPI("setUserFlag", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		SetUserFlagResponse response = new SetUserFlagResponse(new JSONObject(www.text));

        callback(response);
	}

    /// <summary>
    /// Serializes the list by hand into a bracketed, comma-separated string with no spaces, and
    /// sends it in the value field that SetUserFlag fills with a plain int.
    /// </summary>
    public IEnumerator SetUserFlagParams(string flag, List<int> values, CallbackSetUserFlag callback) {
        string constructed = "[";
        // first suppresses the comma before the first element. For 3, 5, 8 the string grows as [3,
        // then [3,5, then [3,5,8, and ends as [3,5,8]. An empty list gives [].
        bool first = true;
        // values must not be null. The loop enumerates it when the coroutine first runs, and a
        // null list throws there.
        foreach (int i in values) {
            if (first) {
                constructed += i.ToString();
                first = false;
            }
            else {
                constructed = constructed + "," + i; 
            }
        }
        constructed += "]";
        Hashtable args = new Hashtable();
        args.Add("flag", flag);
        // The server receives this literal text as a single string, not as separate values.
        args.Add("value", constructed);

        WWW www = _server.CallAPI("setUserFlag", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        SetUserFlagResponse response = new SetUserFlagResponse(new JSONObject(www.text));

        callback(response);
    }
	
	/// <summary>
	/// No arguments are sent, and the reply is parsed as UseDailyBonusResponse.
	/// </summary>
	public IEnumerator UseDailyBonus(CallbackUseDailyBonus callback) {
		WWW www = _server.CallAPI("useDailyBonus", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		UseDailyBonusResponse response = new UseDailyBonusResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Identifies the device with Unity's SystemInfo values and times the round trip the same way
	/// InitGame does.
	/// </summary>
	public IEnumerator GetUserAccount(CallbackGetUserAccount callback) {
		Hashtable args = new Hashtable();
		// These values are read when the coroutine first runs, not when the method is called, and
		// their contents depend on the platform.
		args.Add("udid",SystemInfo.deviceUniqueIdentifier);
		args.Add("device_type",SystemInfo.deviceModel);
		args.Add("os_version",SystemInfo.operatingSystem);
		
		float time = Time.realtimeSinceStartup;

		WWW www = _server.CallAPI("getUserAccount", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		// Only reached on success, so a failed request is never timed or logged here.
		time = Time.realtimeSinceStartup - time;
		
		Debug.Log("get user account took time=" + time + ", responded with: " + www.text);
		GetUserAccountResponse response = new GetUserAccountResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// No arguments are sent. The body is logged before it is parsed.
	/// </summary>
	public IEnumerator GetVersionNumber(CallbackGetVersionNumber callback) {
		WWW www = _server.CallAPI("getVersionNumber", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		Debug.Log("get version number responded with: " + www.text);
		GetVersionResponse response = new GetVersionResponse(new JSONObject(www.text));

		callback(response);
	}
	
	/// <summary>
	/// No arguments are sent. Unlike GetUserAccount, it is neither timed nor logged.
	/// </summary>
	public IEnumerator GetUserData(CallbackGetUserData callback) {		
		WWW www = _server.CallAPI("getUserData", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		GetUserDataResponse response = new GetUserDataResponse(new JSONObject(www.text));
		callback(response);
	}

    /// <summary>
    /// Records an event without waiting for a result. The coroutine ends once the request
    /// completes, and neither the error nor the body is examined, so a failure here triggers no
    /// broadcast.
    /// </summary>
    public IEnumerator LogEvent(string eventName, string subcat, string item_id) {
        Hashtable args = new Hashtable();
        args.Add("category", eventName);
        args.Add("sub_category", subcat);
        args.Add("item_id", item_id);

        WWW www = _server.CallAPI("recordEvent", args, true);
        yield return www;
    }

    /// <summary>
    /// Writes category into the caller's own Hashtable, which stays changed afterwards.
    /// Hashtable.Add throws ArgumentException if the table already has a category key. Both this
    /// and a null table fail when the coroutine first runs.
    /// </summary>
    public IEnumerator LogEvent(string eventName, Hashtable args) {
        args.Add("category", eventName);
        WWW www = _server.CallAPI("recordEvent", args, true);
        yield return www;
    }


	/// <summary>
	/// Besides the JSON, the response receives the realtime at which parsing starts.
	/// </summary>
	public IEnumerator GetCardData(CallbackGetCardsData callback) {
		WWW www = _server.CallAPI("getCardData", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		// Taken after the download has finished, so it marks when the card data arrived, not when
		// it was requested.
		float timeStamp = Time.realtimeSinceStartup;
		GetCardsDataResponse response = new GetCardsDataResponse(new JSONObject(www.text), timeStamp);
		callback(response);
	}
	
	/// <summary>
	/// Same wait-check-parse sequence, with the check written on one line.
	/// </summary>
	public IEnumerator GetUserCards(CallbackGetUserCards callback) {
		WWW www = _server.CallAPI("getUserCards", null, true);
		yield return www;
		if (!IsResponseValid(www)) { yield break; }

		GetUserCardsReponse response = new GetUserCardsReponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Fetches the deck list with no arguments.
	/// </summary>
	public IEnumerator GetUserDecks(CallbackGetUserDecks callback) {
		WWW www = _server.CallAPI("getUserDecks", null, true);
		yield return www;
		if (!IsResponseValid(www)) { yield break; }

		GetUserDecksReponse response = new GetUserDecksReponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Changes only the dominion of a deck. SetDeckCards sends the whole deck.
	/// </summary>
	public IEnumerator SetDeckDominion(int deckID, int dominionID, CallbackSetDeck callback) {
		Hashtable args = new Hashtable();
		args.Add("deck_id", deckID);
		args.Add("dominion_id", dominionID);
		
		WWW www = _server.CallAPI("setDeckDominion", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		SetDeckResponse response = new SetDeckResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Replaces a deck's contents. cards is turned into a string by
	/// FormatUtils.DeckStringFromCardList, and makeActive is sent as 1 or 0 under activeYN.
	/// </summary>
	public IEnumerator SetDeckCards(int deckID, int commanderID, int dominionID, List<int> cards, bool makeActive, CallbackSetDeck callback) {
		Hashtable args = new Hashtable();
		args.Add("deck_id", deckID);
		args.Add("commander_id", commanderID);
		args.Add("dominion_id", dominionID);
		args.Add("cards", FormatUtils.DeckStringFromCardList(cards));
		args.Add("activeYN", makeActive ? 1 : 0);

		WWW www = _server.CallAPI("setDeckCards", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		SetDeckResponse response = new SetDeckResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends only the deck id. The reply is parsed as SetActiveDeckResponse.
	/// </summary>
	public IEnumerator SetActiveDeck(int deckID, CallbackSetActiveDeck callback) {
		Hashtable args = new Hashtable();
		args.Add("deck_id", deckID);
		
		WWW www = _server.CallAPI("setActiveDeck", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		SetActiveDeckResponse response = new SetActiveDeckResponse(new JSONObject(www.text));	
		callback(response);
	}

	/// <summary>
	/// Same argument, response type and callback type as SetActiveDeck; only the action name
	/// differs.
	/// </summary>
	public IEnumerator SetDefenseDeck(int deckID, CallbackSetActiveDeck callback) {
		Hashtable args = new Hashtable();
		args.Add("deck_id", deckID);
		
		WWW www = _server.CallAPI("setDefenseDeck", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		SetActiveDeckResponse response = new SetActiveDeckResponse(new JSONObject(www.text));	
		callback(response);
	}

	/// <summary>
	/// Parses into StartBattleResponse, which StartHunting and StartRevenge also use, so one
	/// callback type covers all three battle starts.
	/// </summary>
	public IEnumerator StartMission(int missionID, CallbackStartBattle callback) {
		Hashtable args = new Hashtable();
		args.Add("mission_id", missionID);

		WWW www = _server.CallAPI("startMission", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends the action getHuntingTargets with no arguments.
	/// </summary>
	public IEnumerator GetHuntingRivals(CallbackGetRivals callback) {
		WWW www = _server.CallAPI("getHuntingTargets", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		GetRivalsResponse response = new GetRivalsResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Parses into GetRivalsResponse like GetHuntingRivals, so the same callback can handle both a
	/// plain fetch and a refresh.
	/// </summary>
	public IEnumerator BuyRivalsRefresh(CallbackGetRivals callback) {
		WWW www = _server.CallAPI("buyRivalsRefresh", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetRivalsResponse response = new GetRivalsResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// targetID is a string and is sent unchanged under target_user_id.
	/// </summary>
	public IEnumerator StartHunting(string targetID, CallbackStartBattle callback) {
		Hashtable args = new Hashtable();
		args.Add("target_user_id", targetID);

		WWW www = _server.CallAPI("startHuntingBattle", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// No arguments are sent; the reply is parsed as GetReportsResponse.
	/// </summary>
	public IEnumerator GetBattleReports(CallbackGetReports callback) {
		WWW www = _server.CallAPI("getBattleReports", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetReportsResponse response = new GetReportsResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Like StartHunting, but also sends timestamp unchanged as a string under reported_time.
	/// Nothing on this side parses or checks it.
	/// </summary>
	public IEnumerator StartRevenge(string targetID, string timestamp, CallbackStartBattle callback) {
		Hashtable args = new Hashtable();
		args.Add("target_user_id", targetID);
		args.Add("reported_time", timestamp);
		
		WWW www = _server.CallAPI("startRevengeBattle", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends the action consumeItem and parses with the store purchase response type. Its callback
	/// type is therefore the one BuyStorePromoGold and BuyStorePromoTokens use.
	/// </summary>
	public IEnumerator UseItem(int itemID, CallbackBuyStorePromoItem callback) {
		Hashtable args = new Hashtable();
		args.Add("item_id", itemID);
		
		WWW www = _server.CallAPI("consumeItem", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("UseItem: " + www.text);
		BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends getUserItems and parses into CraftItemResponse, the type CraftItem and UnlockCommander
	/// also return.
	/// </summary>
	public IEnumerator GetItems(CallbackCraftItem callback) {
		WWW www = _server.CallAPI("getUserItems", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));
		callback(response);
	}
		
	/// <summary>
	/// Sends the item id and parses the reply the same way as GetItems.
	/// </summary>
	public IEnumerator CraftItem(int itemID, CallbackCraftItem callback) {
		Hashtable args = new Hashtable();
		args.Add("item_id", itemID);
		
		WWW www = _server.CallAPI("craftItem", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// No arguments are sent. Each arena method has its own response and callback type.
	/// </summary>
	public IEnumerator StartArena(CallbackStartArena callback) {
        WWW www = _server.CallAPI("startArena", null, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        StartArenaResponse response = new StartArenaResponse(new JSONObject(www.text));
        callback(response);
    }


    /// <summary>
    /// Sends cancelArena with no arguments and parses into CancelArenaResponse.
    /// </summary>
    public IEnumerator CancelArena(CallbackCancelArena callback)
    {
		WWW www = _server.CallAPI("cancelArena", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		CancelArenaResponse response = new CancelArenaResponse(new JSONObject(www.text));
		callback(response);

	}

	/// <summary>
	/// Sends updateArena with no arguments and parses into UpdateArenaResponse.
	/// </summary>
	public IEnumerator UpdateArena(CallbackUpdateArena callback)
	{
		WWW www = _server.CallAPI("updateArena", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		UpdateArenaResponse response = new UpdateArenaResponse(new JSONObject(www.text));
		callback (response);
	}
		
	/// <summary>
	/// Sends name under the action setUserName and logs the reply before parsing.
	/// </summary>
	public IEnumerator SetPlayerName(string name, CallbackSetPlayerName callback)
	{	
		Hashtable args = new Hashtable();
		args.Add("name", name);
		
		WWW www = _server.CallAPI("setUserName", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("set player name responded with: " + www.text);
		
		SetPlayerNameResponse response = new SetPlayerNameResponse(new JSONObject(www.text));
		callback(response);
	}
	
			
	/// <summary>
	/// Sends getArenaData with no arguments and parses into GetArenaDataResponse.
	/// </summary>
	public IEnumerator GetArenaData(CallbackGetArenaData callback)
	{
		WWW www = _server.CallAPI("getArenaData", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		GetArenaDataResponse response = new GetArenaDataResponse(new JSONObject(www.text));
		callback (response);
	}
		
	/// <summary>
	/// board, period and rankType are sent unchanged as strings. Parsing uses GetRankingResponse,
	/// which the brawl leaderboard methods share.
	/// </summary>
	public IEnumerator GetBoardData(string board, string period, string rankType, CallbackGetRanking callback)
	{
		Hashtable args = new Hashtable();
		args.Add("board", board);
		args.Add("period", period);
		args.Add("rank_type", rankType);
		
		WWW www = _server.CallAPI("getBoardData", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetRankingResponse response = new GetRankingResponse(new JSONObject(www.text));
		callback (response);
	}


	/// <summary>
	/// Sends rewardID under quest_reward to the action handleQuestReward.
	/// </summary>
	public IEnumerator ClaimGoogleQuestRewards(string rewardID, CallbackQuestReward callback)
	{
		Hashtable args = new Hashtable();
		args.Add("quest_reward", rewardID);
		
		WWW www = _server.CallAPI("handleQuestReward", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		QuestRewardResponse response = new QuestRewardResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// hostID and battleID together identify the battle; battleID is a long. skipAnimations is sent
	/// as 1 or 0 under skip.
	/// </summary>
	public IEnumerator PlayCard(string hostID, long battleID, int cardUID, bool skipAnimations, CallbackPlayCard callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		args.Add("card_uid", cardUID);
		args.Add("skip", skipAnimations ? 1 : 0);
		
		WWW www = _server.CallAPI("playCard", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("play card responded with: " + www.text);
		
		PlayCardResponse response = new PlayCardResponse(new JSONObject(www.text));
		callback(response);
	}

	
	/// <summary>
	/// Same arguments and response type as PlayCard, with ability_id in place of card_uid, so both
	/// share CallbackPlayCard.
	/// </summary>
	public IEnumerator PlayAbility(string hostID, long battleID, int abilityID, bool skipAnimations, CallbackPlayCard callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		args.Add("ability_id", abilityID);
		args.Add("skip", skipAnimations ? 1 : 0);
		
		WWW www = _server.CallAPI("playAbility", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("play ability responded with: " + www.text);
		
		PlayCardResponse response = new PlayCardResponse(new JSONObject(www.text));
		callback(response);
	}


	/// <summary>
	/// Sends the same battle identifiers as PlayCard and logs the reply before parsing.
	/// </summary>
	public IEnumerator GetBattleResults(string hostID, long battleID, CallbackGetBattleResults callback)
	{
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		
		WWW www = _server.CallAPI("getBattleResults", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("battle results responded with: " + www.text);
		
		GetBattleResultsResponse response = new GetBattleResultsResponse(new JSONObject(www.text));
		callback(response);
	}


	/// <summary>
	/// Sends the same battle identifiers and parses into ForfeitBattleResponse.
	/// </summary>
	public IEnumerator ForfeitBattle(string hostID, long battleID, CallbackForfeitBattle callback) {
		Hashtable args = new Hashtable();
		args.Add("host_id", hostID);
		args.Add("battle_id", battleID);
		
		WWW www = _server.CallAPI("forfeitBattle", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		ForfeitBattleResponse response = new ForfeitBattleResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// BuyPackGold and BuyPackTokens send the same argument and parse the same response; only the
	/// action name differs.
	/// </summary>
	public IEnumerator BuyPackGold(int packID, CallbackBuyPack callback) {
		Hashtable args = new Hashtable();
		args.Add("pack_id", packID);
		
		WWW www = _server.CallAPI("buyPackGold", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same as BuyPackGold, sent to the action buyPackTokens.
	/// </summary>
	public IEnumerator BuyPackTokens(int packID, CallbackBuyPack callback) {
		Hashtable args = new Hashtable();
		args.Add("pack_id", packID);
		
		WWW www = _server.CallAPI("buyPackTokens", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// The three refill purchases take no arguments and parse into BuyRefillResponse, so one
	/// callback type serves them all.
	/// </summary>
	public IEnumerator BuyEnergyRefillTokens(CallbackBuyRefill callback) {
		WWW www = _server.CallAPI("buyEnergyRefillTokens", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same flow as BuyEnergyRefillTokens, sent to buyStaminaRefillTokens.
	/// </summary>
	public IEnumerator BuyStaminaRefillTokens(CallbackBuyRefill callback) {
		WWW www = _server.CallAPI("buyStaminaRefillTokens", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same flow as BuyEnergyRefillTokens, sent to buyBattleEnergyRefillTokens.
	/// </summary>
	public IEnumerator BuyBattleEnergyRefillTokens(CallbackBuyRefill callback) {
		WWW www = _server.CallAPI("buyBattleEnergyRefillTokens", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Not an iterator itself. The arguments are built as soon as this method is called, and the
	/// request goes out only when the returned callAPI coroutine is started. Every APICallback
	/// wrapper below behaves the same way.
	/// </summary>
	public IEnumerator BuyEventEnergyRefill(int type, string id, APICallback callback) {
		Hashtable args = new Hashtable();
		args.Add("event_type", type);
		args.Add("event_id", id);
		
		return callAPI("refillEventBattleEnergy", args, callback);
	}

	/// <summary>
	/// Parses into BuyRefillResponse like the refill purchases, so it shares their callback type.
	/// </summary>
	public IEnumerator BuyShield(CallbackBuyRefill callback) {
		WWW www = _server.CallAPI("buyShield", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// inDeck is an int passed as given, not converted from a bool.
	/// </summary>
	public IEnumerator UpgradeCard(int cardID, int inDeck, CallbackUpgradeCard callback) {
		Hashtable args = new Hashtable();
		args.Add("card_id", cardID);
		args.Add("in_deck", inDeck);
		
		WWW www = _server.CallAPI("upgradeCard", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		UpgradeCardResponse response = new UpgradeCardResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends one card id, logs the reply and parses into SalvageCardResponse.
	/// </summary>
	public IEnumerator SalvageCard(int cardID, CallbackSalvageCard callback) {
		Hashtable args = new Hashtable();
		args.Add("card_id", cardID);
		
		WWW www = _server.CallAPI("salvageCard", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("salvage card responded with: " + www.text);
		
		SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same argument and response type as UpgradeCard, without in_deck.
	/// </summary>
	public IEnumerator UpgradeDominionCard(int cardID, CallbackUpgradeCard callback) {
		Hashtable args = new Hashtable();
		args.Add("card_id", cardID);
		
		WWW www = _server.CallAPI("upgradeDominionCard", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		UpgradeCardResponse response = new UpgradeCardResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends the action respecDominionCard and parses into SalvageCardResponse, so it shares its
	/// callback type with the salvage calls and ResetCommanderCard.
	/// </summary>
	public IEnumerator ResetDominionCard(int cardID, CallbackSalvageCard callback) {
		Hashtable args = new Hashtable();
		args.Add("card_id", cardID);
		
		WWW www = _server.CallAPI("respecDominionCard", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("salvage card responded with: " + www.text);
		
		SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
		callback(response);
	}

    /// <summary>
    /// Same flow as ResetDominionCard, sent to resetCommanderCard.
    /// </summary>
    public IEnumerator ResetCommanderCard(int cardID, CallbackSalvageCard callback) {
        Hashtable args = new Hashtable();
        args.Add("card_id", cardID);

        WWW www = _server.CallAPI("resetCommanderCard", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        Debug.Log("salvage card responded with: " + www.text);

        SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
        callback(response);
    }


	/// <summary>
	/// Sends no card list; which cards are salvaged is decided by the server action
	/// salvageL1CommonCards.
	/// </summary>
	public IEnumerator SalvageMultipleCommon(CallbackSalvageCard callback) {
		WWW www = _server.CallAPI("salvageL1CommonCards", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same as SalvageMultipleCommon, sent to salvageL1RareCards.
	/// </summary>
	public IEnumerator SalvageMultipleRare(CallbackSalvageCard callback) {
		WWW www = _server.CallAPI("salvageL1RareCards", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// locked is sent as 1 or 0. The reply is parsed as a salvage response.
	/// </summary>
	public IEnumerator SalvageLock(int cardID, bool locked, CallbackSalvageCard callback) {
		Hashtable args = new Hashtable();
		args.Add("card_id", cardID);
		args.Add("locked", locked ? 1 : 0);
		
		WWW www = _server.CallAPI("setCardLock", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));
		callback(response);
	}

    /// <summary>
    /// Sends one card id and parses into UpgradeCardResponse like the upgrade calls.
    /// </summary>
    public IEnumerator FuseCard(int cardID, CallbackUpgradeCard callback) {
        Hashtable args = new Hashtable();
        args.Add("card_id", cardID);

        WWW www = _server.CallAPI("fuseCard", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        UpgradeCardResponse response = new UpgradeCardResponse(new JSONObject(www.text));
        callback(response);
    }

	/// <summary>
	/// The cardID parameter is sent under commander_id. The reply is parsed into CraftItemResponse.
	/// </summary>
	public IEnumerator UnlockCommander(int cardID, CallbackCraftItem callback) {
		Hashtable args = new Hashtable();
		args.Add("commander_id", cardID);
		
		WWW www = _server.CallAPI("unlockCommander", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends upgradeID under upgrade_id and parses into BuyUpgradeResponse.
	/// </summary>
	public IEnumerator BuyUpgrade(int upgradeID, CallbackBuyUpgrade callback) {
		Hashtable args = new Hashtable();
		args.Add("upgrade_id", upgradeID);
		
		WWW www = _server.CallAPI("buyUpgrade", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyUpgradeResponse response = new BuyUpgradeResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends item type, id and the cost the client expects, all as given. BuyStorePromoTokens sends
	/// the same fields to a different action.
	/// </summary>
	public IEnumerator BuyStorePromoGold(int itemType, int itemID, int expectedCost, CallbackBuyStorePromoItem callback) {
		Hashtable args = new Hashtable();
		args.Add("item_type", itemType);
		args.Add("item_id", itemID);
		args.Add("expected_cost", expectedCost);
		
		WWW www = _server.CallAPI("buyStorePromoGold", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Same fields as BuyStorePromoGold; the only other difference is that the reply is logged.
	/// </summary>
	public IEnumerator BuyStorePromoTokens(int itemType, int itemID, int expectedCost, CallbackBuyStorePromoItem callback) {
		Hashtable args = new Hashtable();
		args.Add("item_type", itemType);
		args.Add("item_id", itemID);
		args.Add("expected_cost", expectedCost);
		
		WWW www = _server.CallAPI("buyStorePromoTokens", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}

		Debug.Log("buy store promo tokens responded with: " + www.text);
		
		BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Goes to the same buyStorePromoTokens action as BuyStorePromoTokens. box_discount_id is the
	/// only extra field.
	/// </summary>
	public IEnumerator BuyStoreBoxDiscount(int itemType, int itemID, int expectedCost, int discountID, CallbackBuyStorePromoItem callback) {
		Hashtable args = new Hashtable();
		args.Add("item_type", itemType);
		args.Add("item_id", itemID);
		args.Add("expected_cost", expectedCost);
		args.Add("box_discount_id", discountID);
		
		WWW www = _server.CallAPI("buyStorePromoTokens", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Sends an empty Hashtable rather than null, unlike the other calls that take no arguments.
	/// </summary>
	public IEnumerator GetStoreData(CallbackGetStoreData callback) {
		Hashtable args = new Hashtable();
		WWW www = _server.CallAPI("getStoreData", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetStoreDataResponse response = new GetStoreDataResponse(new JSONObject(www.text));
		callback(response);
	}


	/// <summary>
	/// receiptData must contain at least one comma. Split cuts at every comma; the first part
	/// becomes receipt_data and the second becomes id_list, so for A,B,C only A and B are sent.
	/// Without a comma, indexing [1] throws IndexOutOfRangeException when the coroutine first runs.
	/// </summary>
	public IEnumerator VerifyPurchaseSollevia(string platform, string receiptData, string authToken, CallbackVerifyPurchase callback) {
		string[] recieptSplit = receiptData.Split(new[]{','});

		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", recieptSplit[0]);
		args.Add ("id_list",recieptSplit[1]);
		args.Add("sollevia_auth_token", authToken);
		
		Debug.Log("verify purchase.... " + receiptData);
		
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("verify purchase responded with: " + www.text);
		
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// The four VerifyPurchase variants all send platform and receipt_data to verifyPurchase and
	/// parse VerifyPurchaseResponse. They differ only in which extra fields they add.
	/// </summary>
	public IEnumerator VerifyPurchase(string platform, string receiptData, CallbackVerifyPurchase callback) {
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", receiptData);
		
		Debug.Log("verify purchase.... " + receiptData);
		
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("verify purchase responded with: " + www.text);
		
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}

	/// <summary>
	/// Adds signature to the base fields.
	/// </summary>
	public IEnumerator VerifyPurchase(string platform, string receiptData, string signature, CallbackVerifyPurchase callback) {
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", receiptData);
        args.Add("signature", signature);

        Debug.Log("*** Verifying purchase platform=" + platform + " receipt=" + receiptData + " sig=" + signature);

		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("verify purchase responded with: " + www.text);
		
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}


	/// <summary>
	/// Adds both token and signature. The log line includes the signature but not the token.
	/// </summary>
	public IEnumerator VerifyPurchase(string platform, string receiptData, string token,  string signature, CallbackVerifyPurchase callback) {
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		args.Add("receipt_data", receiptData);
		args.Add ("token", token);
		args.Add("signature", signature);
		
		Debug.Log("*** Verifying purchase platform=" + platform + " receipt=" + receiptData + " sig=" + signature);		
		
		WWW www = _server.CallAPI("verifyPurchase", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("verify purchase responded with: " + www.text);
		
		VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
		callback(response);
	}


	/// <summary>
	/// Sends only the platform and logs the reply before parsing.
	/// </summary>
	public IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers callback) {
		Hashtable args = new Hashtable();
		args.Add("platform", platform);
		
		WWW www = _server.CallAPI("getPurchaseIdentifiers", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		Debug.Log("get purchase identifiers responded with: " + www.text);
		
		GetPurchaseIdentifiersResponse response = new GetPurchaseIdentifiersResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends no battle identifiers and parses the reply directly as battle results, sharing that
	/// callback type with the other fight calls.
	/// </summary>
	public IEnumerator FightBrawlBattle(CallbackGetBattleResults callback) {
		WWW www = _server.CallAPI("fightBrawlBattle", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetBattleResultsResponse response = new GetBattleResultsResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// The three brawl leaderboard calls take no arguments and parse into GetRankingResponse, the
	/// same type GetBoardData returns.
	/// </summary>
	public IEnumerator GetBrawlLeaderboard(CallbackGetRanking callback) {
		WWW www = _server.CallAPI("getBrawlLeaderboard", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetRankingResponse response = new GetRankingResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends the action getPreviousBrawlTopLeaderboard.
	/// </summary>
	public IEnumerator GetLastBrawlLeaderboard(CallbackGetRanking callback) {
		WWW www = _server.CallAPI("getPreviousBrawlTopLeaderboard", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetRankingResponse response = new GetRankingResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Sends the action getBrawlMemberLeaderboard.
	/// </summary>
	public IEnumerator GetBrawlMemberLeaderboard(CallbackGetRanking callback) {
		WWW www = _server.CallAPI("getBrawlMemberLeaderboard", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetRankingResponse response = new GetRankingResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// Reward claims for brawl, raid, conquest and faction war all parse into BuyPackResponse and
	/// share CallbackBuyPack.
	/// </summary>
	public IEnumerator ClaimBrawlRewards(CallbackBuyPack callback) {
		WWW www = _server.CallAPI("claimBrawlRewards", null, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
		callback(response);
	}
	
	/// <summary>
	/// cards and reserves are both formatted by FormatUtils.DeckStringFromCardList at call time,
	/// since this method only builds arguments and returns callAPI.
	/// </summary>
	public IEnumerator StartNewCampaign(int campaign_id, int difficulty, int commander_id, List<int> cards, List<int> reserves, APICallback callback) {
		Hashtable args = new Hashtable();
		args.Add("campaign_id", campaign_id);
		args.Add("difficulty", difficulty);
		args.Add("commander_id", commander_id);
		args.Add("cards", FormatUtils.DeckStringFromCardList(cards));
		args.Add("reserves", FormatUtils.DeckStringFromCardList(reserves));
		
		return callAPI("startCampaign", args, callback);
	}

	/// <summary>
	/// Formats the card list immediately and defers the request to callAPI.
	/// </summary>
	public IEnumerator SetCampaignDeck(int campaign_id, List<int> cards, APICallback callback) {
		Hashtable args = new Hashtable();
		args.Add("campaign_id", campaign_id);
		args.Add("cards", FormatUtils.DeckStringFromCardList(cards));
		
		return callAPI("setCampaignDeck", args, callback);
	}

	/// <summary>
	/// Sends only campaign_id and parses the reply as battle results.
	/// </summary>
	public IEnumerator FightCampaignBattle(int campaign_id, CallbackGetBattleResults callback) {
		Hashtable args = new Hashtable();
		args.Add("campaign_id", campaign_id);
		
		WWW www = _server.CallAPI("fightCampaignBattle", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		GetBattleResultsResponse response = new GetBattleResultsResponse(new JSONObject(www.text));
		callback(response);		
	}

    /// <summary>
    /// raid_id is a string here but an int in getRaidLeaderboard and claimRaidRewards. Each is sent
    /// as given.
    /// </summary>
    public IEnumerator fightRaidBattle(string raid_id, int raid_level, CallbackGetBattleResults callback) {
        Hashtable args = new Hashtable();
        args.Add("raid_id", raid_id);
        args.Add("raid_level", raid_level);

        WWW www = _server.CallAPI("fightRaidBattle", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        GetBattleResultsResponse response = new GetBattleResultsResponse(new JSONObject(www.text));
        callback(response);
    }

    /// <summary>
    /// Sends the int raid id through the generic callAPI path.
    /// </summary>
    public IEnumerator getRaidLeaderboard(int raid_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("raid_id", raid_id);

        return callAPI("getRaidLeaderboard", args, callback);
    }

    /// <summary>
    /// An empty table is sent; no arguments are needed.
    /// </summary>
    public IEnumerator getRaidInfo(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getRaidInfo", args, callback);
    }

    /// <summary>
    /// An empty table is sent, like getRaidInfo.
    /// </summary>
    public IEnumerator getCurrentRaids(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getCurrentRaids", args, callback);
    }

	/// <summary>
	/// The method name is plural, but the action sent is claimRaidReward.
	/// </summary>
	public IEnumerator claimRaidRewards(int raid_id, CallbackBuyPack callback) {
		Hashtable args = new Hashtable();
		args.Add ("raid_id", raid_id);
		
		WWW www = _server.CallAPI("claimRaidReward", args, true);
		yield return www;
		if (!IsResponseValid(www)) {
			yield break;
		}
		
		BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
		callback(response);
	}


    /// <summary>
    /// Sends the action getConquestUpdate with no arguments.
    /// </summary>
    public IEnumerator updateConquestStatus(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getConquestUpdate", args, callback);
    }
    
    /// <summary>
    /// zone_id is a string here, while the other conquest methods take an int. The parsed result
    /// goes to the callback under the name param.
    /// </summary>
    public IEnumerator startConquestBattle(string zone_id, CallbackGetBattleResults callback) {
        Hashtable args = new Hashtable();
	args.Add("zone_id", zone_id);

	WWW www = _server.CallAPI("fightConquestBattle", args, true);
	yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
   
        GetBattleResultsResponse param = new GetBattleResultsResponse(new JSONObject(www.text));

        callback(param);
        
    }

    /// <summary>
    /// Sends both ids as ints through callAPI.
    /// </summary>
    public IEnumerator setConquestMarker(int zone_id, int marker_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("zone_id", zone_id);
        args.Add("marker_id", marker_id);

        return callAPI("setConquestMarker", args, callback);
    }

    /// <summary>
    /// The conquest ranking loaders differ only in action name and in whether an int zone_id is
    /// added.
    /// </summary>
    public IEnumerator loadConquestRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getConquestLeaderboard", args, callback);
    }

    /// <summary>
    /// Adds zone_id to the zone ranking request.
    /// </summary>
    public IEnumerator loadConquestZoneRankings(int zone_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("zone_id", zone_id);

        return callAPI("getConquestZoneRankings", args, callback);
    }

    /// <summary>
    /// Sends getConquestTopLeaderboard with no arguments.
    /// </summary>
    public IEnumerator loadConquestTopRanks(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getConquestTopLeaderboard", args, callback);
    }

    /// <summary>
    /// Adds zone_id to the zone top-leaderboard request.
    /// </summary>
    public IEnumerator loadConquestZoneTopRanks(int zone_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("zone_id", zone_id);

        return callAPI("getConquestZoneTopLeaderboard", args, callback);
    }

    /// <summary>
    /// Sends the action getGuildInfluenceLeaderboard.
    /// </summary>
    public IEnumerator loadConquestMemberInfluence(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getGuildInfluenceLeaderboard", args, callback);
    }

    /// <summary>
    /// Adds zone_id and sends getGuildZoneInfluenceLeaderboard.
    /// </summary>
    public IEnumerator loadConquestZoneMemberInfluence(int zone_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("zone_id", zone_id);

        return callAPI("getGuildZoneInfluenceLeaderboard", args, callback);
    }
        
    /// <summary>
    /// No arguments are sent; the reply is parsed as a pack response.
    /// </summary>
    public IEnumerator ClaimConquestRewards(CallbackBuyPack callback) {
        WWW www = _server.CallAPI("claimConquestReward", null, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        
        BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
        callback(response);
    }


    /// <summary>
    /// The guild methods map to server actions named for factions. The name goes under
    /// faction_name.
    /// </summary>
    public IEnumerator createGuild(string name, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("faction_name", name);

        return callAPI("createFaction", args, callback);
    }

    /// <summary>
    /// An empty table is sent.
    /// </summary>
    public IEnumerator leaveGuild(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("leaveFaction", args, callback);
    }

    /// <summary>
    /// The three settings are sent together in one setAllFactionSettings call.
    /// </summary>
    public IEnumerator setGuildSettings(string message, int recruitmentStatus, int minLevel, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("text", message);
        args.Add("recruitment_status", recruitmentStatus);
        args.Add("min_level", minLevel);

        return callAPI("setAllFactionSettings", args, callback);
    }

    /// <summary>
    /// Sends getTopFactions with no arguments.
    /// </summary>
    public IEnumerator loadTopGuilds(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getTopFactions", args, callback);
    }

    /// <summary>
    /// Sends getPreviousFactionWarTopLeaderboard. getWarRankings sends getFactionWarLeaderboard
    /// instead.
    /// </summary>
    public IEnumerator loadWarRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getPreviousFactionWarTopLeaderboard", args, callback);
    }

    /// <summary>
    /// Sends getPreviousRaidTopLeaderboard with no arguments.
    /// </summary>
    public IEnumerator loadLastRaidRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getPreviousRaidTopLeaderboard", args, callback);
    }

    /// <summary>
    /// Sends getPreviousConquestTopLeaderboard with no arguments.
    /// </summary>
    public IEnumerator loadLastConquestRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getPreviousConquestTopLeaderboard", args, callback);
    }

    /// <summary>
    /// Sends getRecruitingFactions with no arguments.
    /// </summary>
    public IEnumerator loadRecruitingGuilds(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getRecruitingFactions", args, callback);
    }

    /// <summary>
    /// search is checked as soon as this method is called, so a null value throws
    /// NullReferenceException right away. An empty string leaves out the name key, so the request
    /// carries no filter.
    /// </summary>
    public IEnumerator loadRecruits(string search, APICallback callback) {
        Hashtable args = new Hashtable();
        if (search.Length > 0) {
            args.Add("name", search);
        }

        return callAPI("getUsersLFG", args, callback);
    }

    /// <summary>
    /// The user id is sent under target_user_id, as in invitePlayer and kickPlayer.
    /// </summary>
    public IEnumerator getProfileData(string user_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);

        return callAPI("getProfileData", args, callback);
    }

    /// <summary>
    /// Sends the slot and card ids as ints.
    /// </summary>
    public IEnumerator buyFactionCard(int slotID, int cardID, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("slot_id", slotID);
        args.Add("card_id", cardID);

        return callAPI("buyFactionCard", args, callback);
    }

    /// <summary>
    /// Sends only the slot id.
    /// </summary>
    public IEnumerator removeFactionCard(int slotID, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("slot_id", slotID);

        return callAPI("removeFactionCard", args, callback);
    }

    /// <summary>
    /// The three ints are sent as given under slot_id, percent and number.
    /// </summary>
    public IEnumerator buyFortressRepair(int slotID, int percent, int number, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("slot_id", slotID);
        args.Add("percent", percent);
        args.Add("number", number);

        return callAPI("buyFortressSlotRepairTokens", args, callback);
    }

    /// <summary>
    /// Sends updateFactionWar with no arguments.
    /// </summary>
    public IEnumerator updateFactionWar(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("updateFactionWar", args, callback);
    }
    
    /// <summary>
    /// Sends the action fightFactionWar through the generic path; startWarBattle uses a typed one.
    /// </summary>
    public IEnumerator startFactionWar(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("fightFactionWar", args, callback);
    }
    
    /// <summary>
    /// slotID is a string here but an int in buyFactionCard and removeFactionCard.
    /// </summary>
    public IEnumerator startWarBattle(string slotID, CallbackGetBattleResults callback) {
        Hashtable args = new Hashtable();
        args.Add("slot_id", slotID);

        WWW www = _server.CallAPI("startFactionWarBattle", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        
        GetBattleResultsResponse param = new GetBattleResultsResponse(new JSONObject(www.text));        
        callback(param);
    }

    /// <summary>
    /// Sends getFactionWarLeaderboard with no arguments.
    /// </summary>
    public IEnumerator getWarRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getFactionWarLeaderboard", args, callback);
    }
    
    /// <summary>
    /// Sends getFactionWarMatchLeaderboard with no arguments.
    /// </summary>
    public IEnumerator getWarMatchRankings(APICallback callback) {
        Hashtable args = new Hashtable();

        return callAPI("getFactionWarMatchLeaderboard", args, callback);
    }

    /// <summary>
    /// Sends claimFactionWarRewards with no arguments and parses a pack response.
    /// </summary>
    public IEnumerator claimWarRewards(CallbackBuyPack callback) {
        WWW www = _server.CallAPI("claimFactionWarRewards", null, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }

        BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));
        callback(response);
    }

    /// <summary>
    /// Sends the user id to sendFactionInvite.
    /// </summary>
    public IEnumerator invitePlayer(string user_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);

        return callAPI("sendFactionInvite", args, callback);
    }

    /// <summary>
    /// Sends the user id to kickFactionMember.
    /// </summary>
    public IEnumerator kickPlayer(string user_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);

        return callAPI("kickFactionMember", args, callback);
    }

    /// <summary>
    /// The rank is an int passed as given.
    /// </summary>
    public IEnumerator setMemberRank(string user_id, int rank, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);
        args.Add("rank", rank);

        return callAPI("setMemberRank", args, callback);
    }

    /// <summary>
    /// The amount is an int sent unchanged; it is not checked here.
    /// </summary>
    public IEnumerator donateGoldToGuild(int amount, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("amount", amount);

        return callAPI("donateFactionGold", args, callback);
    }

    /// <summary>
    /// last_activity_id is a long, as in updateGuild and sendFactionChat.
    /// </summary>
    public IEnumerator getGuildNews(long last_activity_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("last_activity_id", last_activity_id);

        return callAPI("getFactionNews", args, callback);
    }

    /// <summary>
    /// Sends the same last_activity_id as getGuildNews, to the updateFaction action.
    /// </summary>
    public IEnumerator updateGuild(long last_activity_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("last_activity_id", last_activity_id);

        return callAPI("updateFaction", args, callback);
    }

    /// <summary>
    /// Sends the chat text together with the last activity id.
    /// </summary>
    public IEnumerator sendFactionChat(string message, long last_activity_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("chat", message);
        args.Add("last_activity_id", last_activity_id);

        return callAPI("sendFactionMessage", args, callback);
    }
    /// <summary>
    /// isSurge and fightAttackDeck arrive as ints and are sent as given, unlike the bool flags
    /// other methods convert to 1 or 0.
    /// </summary>
    public IEnumerator FightPracticeBattle(string id, int isSurge, int fightAttackDeck, CallbackGetBattleResults callback) { 
        Hashtable args = new Hashtable();
        args.Add("target_user_id", id);        args.Add("is_surge", isSurge);
        args.Add("fight_attack_deck", fightAttackDeck);
        
        WWW www = _server.CallAPI("fightPracticeBattle", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        
        GetBattleResultsResponse param = new GetBattleResultsResponse(new JSONObject(www.text));
        
        callback(param);
    }

    /// <summary>
    /// The int id is sent under quest_id, and the reply is parsed as battle results.
    /// </summary>
    public IEnumerator FightGuildQuest(int id, CallbackGetBattleResults callback) {
        Hashtable args = new Hashtable();
        args.Add("quest_id", id);

        WWW www = _server.CallAPI("fightFactionQuest", args, true);
        yield return www;
        if (!IsResponseValid(www)) {
            yield break;
        }
        
        GetBattleResultsResponse param = new GetBattleResultsResponse(new JSONObject(www.text));        
        callback(param);
    }

    /// <summary>
    /// joinGuild and acceptGuildInvite send the same faction_id field to different actions.
    /// </summary>
    public IEnumerator joinGuild(string guildID, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);

        return callAPI("joinFaction", args, callback);
    }

    /// <summary>
    /// Same field as joinGuild, sent to acceptFactionInvite.
    /// </summary>
    public IEnumerator acceptGuildInvite(string guildID, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);

        return callAPI("acceptFactionInvite", args, callback);
    }

    
    /// <summary>
    /// Sends the new and previous effect ids together.
    /// </summary>
    public IEnumerator BuyGuildBGE(int newEffect, int prevEffect, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("effect_id", newEffect);
        args.Add("previous_effect_id", prevEffect);
        
        return callAPI("buyFactionBattlegroundEffect", args, callback);
    }
    /// <summary>
    /// Passes a null callback, so callAPI sends, checks and logs the request, but the parsed reply
    /// reaches no caller.
    /// </summary>
    public IEnumerator GetGuildQuestContributions() {
        Hashtable args = new Hashtable();

        return callAPI("getFactionQuestContributions", args, null);
    }

    /// <summary>
    /// Sends only the achievement id.
    /// </summary>
    public IEnumerator completeAchievement(int achievement_id, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("achievement_id", achievement_id);

        return callAPI("completeAchievement", args, callback);
    }

    /// <summary>
    /// Sends the card id and a count as ints.
    /// </summary>
    public IEnumerator buybackCard(int card_id, int number, APICallback callback) {
        Hashtable args = new Hashtable();
        args.Add("card_id", card_id);
        args.Add("number", number);


        return callAPI("buybackCard", args, callback);
    }
}
