/*
 * Holds the player's guild state on the client and drives the guild server calls. Each public
 * action starts a service coroutine whose response reaches onGuildUpdated or a dedicated handler,
 * which replaces only the parts of the state that the response carries and broadcasts a Messenger
 * event for each of them so views can refresh. Chat is an append-only buffer: prev_activity_ids
 * remembers every activity id already taken, so repeated responses add no duplicates, and its last
 * entry is sent as the cursor for the next fetch. Startup must run before updateGuild or
 * sendFactionChat, because they read that list.
 */
using UnityEngine;
using System.Collections.Generic;

using DorvaDex;
using DorvaDex.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Managers/Guild Manager")]
public class GuildManager : GameManager
{
	/// <summary>
	/// Rank values as the server sends them; getRankName knows only these three and returns an
	/// empty string for anything else, including the -1 that getRank gives for non-members.
	/// </summary>
	public const int RANK_MEMBER = 1;
	public const int RANK_OFFICER = 21;
	public const int RANK_LEADER = 31;
	
	public List<ServiceGuildData> topGuilds { get; private set; }
	public List<ServiceGuildMemberData> recruitsList { get; private set; }
	public ServiceGuildData myGuildData { get; set; }
	public ServiceProfileData memberProfileData { get; private set; }
	public ServiceGuildWarData guildWarData { get; set; }
	public ServiceGuildWarsEventData warsEventData { get; set; }
	public List<ServiceFortressSlotData> fortressSlots { get; private set; }
	public List<ServiceGuildData> guildInvites { get; private set; }
	public List<ServiceGuildMessageData> guildMessages { get; private set; }
	public List<ServiceGuildWarRankData> warLeaderboard { get; private set; }
	public List<ServiceGuildQuestData> guildQuestData { get; set; }
	
	public bool donationsEnabled { get; private set; }
	public bool suppliesEnabled { get; private set; }

	public string ID
	{
		get
		{
			// With no guild data the id reads as "0", which IsInGuild treats as not in a guild.
			if (myGuildData == null) return "0";
			return myGuildData.guild_id;
		}
	}

	public bool IsInGuild
	{
		get
		{
			// No guild data, which ID reads as "0", or the id "0" means no guild.
			return ID != "0";
		}
	}
	
	public bool IsWarEventActive
	{
		get
		{
			// Both window bounds are strict: with start 100 and decay 200 the event is active for
			// times 101 through 199, and only while the reward is unclaimed.
			long currT = AbstractManagers.GameTime.seconds;
			return warsEventData != null && warsEventData.eventStartTime < currT && warsEventData.eventDecayTime > currT && !warsEventData.claimedReward;
		}
	}

	public int BattleCost
	{
		get
		{
			// Without war event data a battle is priced at 1.
			if (warsEventData != null)
			{
				return warsEventData.battleCost;
			}
			return 1;
		}
	}

	/// <summary>
	/// Activity ids already merged into guildMessages, in arrival order; the last entry is the
	/// newest and is sent as the cursor by updateGuild and sendFactionChat.
	/// </summary>
	List<long> prev_activity_ids;

	#region Server API Calls
	
	public override void Startup()
	{
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		
		// Initialize history
		prev_activity_ids = new List<long>();
		// Seeding with 0 lets those calls read a last entry before any message has arrived.
		prev_activity_ids.Add(0);

		// The list must exist before this call, since it ends in onUpdateGuildNews, which reads
		// and extends it.
		OnInitialDataUpdated();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

		// Clean-up environment
		guildMessages = null;
		prev_activity_ids = null;

		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated()
	{
		onGuildUpdated(Managers.Initialization.LastResponse);
	}

	public void createGuild(string name)
	{
		StartCoroutine(Service.createGuild(name, onCreateGuild));
	}
	
	public void leaveGuild()
	{
		StartCoroutine(Service.leaveGuild(onLeaveGuild));
	}
	
	public int getRank(string user_id)
	{
		// Returns -1 both when no guild is loaded and when the user is not among its members.
		if (myGuildData == null)
			return -1;
		
		ServiceGuildMemberData member = myGuildData.getMemberData(user_id);
		
		if (member == null)
			return -1;
		
		return member.rank;
	}
	
	public int getMyRank()
	{
		return getRank(Managers.Authentication.UserID);
	}
	
	public string getRankName(int rank)
	{
		switch(rank)
		{
		case RANK_MEMBER: return "Member";
		case RANK_OFFICER: return "Officer";
		case RANK_LEADER: return "Leader";
		}
		return string.Empty;
	}
	
	public void saveSettings(string message, int recruitmentStatus, int minLevel)
	{
		StartCoroutine(Service.setGuildSettings(message, recruitmentStatus, minLevel, onGuildUpdated));
	}
	
	public void searchForGuild (string name)
	{
	}
	
	public void joinGuild(string guild_id)
	{
		StartCoroutine(Service.joinGuild(guild_id, onGuildUpdated));
	}
	
	public void acceptGuildInvite(string guild_id)
	{
		StartCoroutine(Service.acceptGuildInvite(guild_id, onGuildUpdated));
	}
	
	public void updateWars()
	{
		StartCoroutine(Service.updateFactionWar(onGuildUpdated));
	}

	public void startWar()
	{
		StartCoroutine(Service.startFactionWar(onGuildUpdated));
	}

	public void getWarRankings()
	{
		StartCoroutine(Service.getWarRankings(onGuildUpdated));
	}

	public void getWarMatchRankings()
	{
		StartCoroutine(Service.getWarMatchRankings(onGuildUpdated));
	}

	public void buyFactionCard(int slotID, int cardID)
	{
		StartCoroutine(Service.buyFactionCard(slotID, cardID, onGuildUpdated));
	}
	
	public void removeFactionCard(int slotID)
	{
		StartCoroutine(Service.removeFactionCard(slotID, onGuildUpdated));
	}
	
	public void donateGold(int amount)
	{
		StartCoroutine(Service.donateGoldToGuild(amount, onGuildUpdated));
	}

	public void BuyFortressRepair(int slotID, int percent, int number, int cost)
	{
		StartCoroutine(Service.buyFortressRepair(slotID, percent, number, onGuildUpdated));
		// The cost is only logged for analytics; the service call does not receive it.
		Managers.Analytics.LogEvent("buyFortressRepair", DataExtensions.WithParamVal("cost", cost));
	}

	public void loadTopGuilds()
	{
		StartCoroutine(Service.loadTopGuilds(onGuildUpdated));
	}
	
	public void loadWarRanking()
	{
		StartCoroutine(Service.loadWarRankings(onGuildUpdated));
	}

	public void loadLastRaidRanking()
	{
		StartCoroutine(Service.loadLastRaidRankings(onGuildUpdated));
	}

	public void loadLastConquestRanking()
	{
		StartCoroutine(Service.loadLastConquestRankings(onGuildUpdated));
	}
	
	public void loadRecruitingGuilds()
	{
		StartCoroutine(Service.loadRecruitingGuilds(onGuildUpdated));
	}
	
	public void loadRecruits(string search = "")
	{
		StartCoroutine(Service.loadRecruits(search, onGuildUpdated));
	}
	
	public void invitePlayer(string user_id)
	{
		StartCoroutine(Service.invitePlayer(user_id, onGuildUpdated));
	}
	
	public void kickPlayer(string user_id)
	{
		StartCoroutine(Service.kickPlayer(user_id, onGuildUpdated));
	}
	
	public void setMemberRank(string user_id, int rank)
	{
		StartCoroutine(Service.setMemberRank(user_id, rank, onGuildUpdated));
	}
	
	public void updateGuild()
	{		
		StartCoroutine(Service.updateGuild(prev_activity_ids[prev_activity_ids.Count-1], onGuildUpdated));
	}
	
	public void onGuildUpdated(APIResponse response)
	{
		Debug.Log("Guild Updated");
		
		// Each block replaces its state only when the response carries that field, so a partial
		// response leaves the rest untouched.
		if (response.guildList != null)
		{
			topGuilds = response.guildList;
			Messenger.Broadcast("GUILD_LIST_UPDATED");
		}
		
		if (response.myGuildData != null)
		{
			myGuildData = response.myGuildData;
			Messenger.Broadcast("MY_GUILD_UPDATED");
		}

		if (response.fortressSlots != null)
		{
			fortressSlots = response.fortressSlots;
			Messenger.Broadcast("GUILD_FORTRESS_UPDATED");
		}
		
		if(response.recruitsList != null)
		{
			recruitsList = response.recruitsList;
			Messenger.Broadcast("RECRUITS_UPDATED");
		}
		
		if(response.guildInvites != null)
		{
			guildInvites = response.guildInvites;
			Messenger.Broadcast("GUILD_INVITES_UPDATED");
		}

		if(response.warsEventData != null)
		{
			warsEventData = response.warsEventData;
			// War data is taken together with the event data, even when this response holds no war
			// data.
			guildWarData = response.guildWarData;
			Messenger.Broadcast("GUILD_WARS_UPDATED");
		}

		if(response.warLeaderboard != null)
		{
			warLeaderboard = response.warLeaderboard;
			Messenger.Broadcast("WAR_RANKINGS_UPDATED");
		}

		// Every guild response also goes through the chat merge and the result-message display.
		onUpdateGuildNews(response);
	}

	public int getNumCardUsed(int card_id)
	{
		if (myGuildData == null || myGuildData.factionCards == null || fortressSlots == null)
		return 0;

		// Counts the fortress slots that currently hold the card; with no guild data, faction
		// cards or slot list the count is 0.
		int canBeUsed = 0;
		foreach(var slot in fortressSlots)
		{
			if (slot.cardID == card_id) canBeUsed++;
		}

		return canBeUsed;
	}
	
	public int getNumCardOwned(int card_id)
	{
		if (myGuildData == null || myGuildData.factionCards == null)
		return 0;
		
		if (!myGuildData.factionCards.ContainsKey(card_id))
			return 0;
		
		int inventory = myGuildData.factionCards[card_id];	
		int usedCards = getNumCardUsed(card_id);
		
		// Owned minus slotted: with factionCards[7] = 3 and two slots holding card 7,
		// getNumCardOwned(7) returns 1.
		return inventory - usedCards;
	}
	
	public int getNumItem(int item_id)
	{	
		if (myGuildData == null || myGuildData.factionItems == null)
		return 0;
		
		if (!myGuildData.factionItems.ContainsKey(item_id))
			return 0;
		
		return myGuildData.factionItems[item_id];
	}

	public ServiceGuildQuestData GetQuest(int id)
	{
		if (guildQuestData == null) return null;
		return guildQuestData.Find(quest => quest.questID == id);
	}

	public ServiceGuildBattlegroundData GetBGEData(int id)
	{
		if (myGuildData == null || myGuildData.battlegrounds == null) return null;
		return myGuildData.battlegrounds.Find(effect => effect.id == id);
	}

	public void BuyGuildBGE(int newEffect, int prevEffect)
	{
		StartCoroutine(Service.BuyGuildBGE(newEffect, prevEffect, onGuildUpdated));
	}

	public void getMemberProfile(string user_id)
	{
		StartCoroutine(Service.getProfileData(user_id, onGetMemberProfile));
	}
	
	public void onGetMemberProfile(APIResponse response)
	{
		memberProfileData = response.profileData;
		Messenger.Broadcast("GET_PROFILE_DATA");
	}

	public void sendFactionChat(string message)
	{
		// Replies go only to onUpdateGuildNews, so guild state other than chat and the result
		// message is not refreshed.
		StartCoroutine(Service.sendFactionChat(message, prev_activity_ids[prev_activity_ids.Count-1], onUpdateGuildNews));
	}

	public void onUpdateGuildNews(APIResponse response)
	{		
		if (response.guildMessages != null)
		{
			if(guildMessages == null)
			{
				guildMessages = new List<ServiceGuildMessageData>();
			}
			
			// Copy messages into our buffer making sure that they arent duplicated
			foreach (ServiceGuildMessageData msg in response.guildMessages)
			{
				// A linear search of the history; an id seen before is skipped, so overlapping
				// responses add each message once.
				if (!prev_activity_ids.Contains(msg.activity_id))
				{
					guildMessages.Add(msg);
					prev_activity_ids.Add(msg.activity_id);
				}
			}
			
			Messenger.Broadcast("GUILD_CHAT_UPDATED");
		}
		
		// Any non-empty result message from the server is shown to the player under the Guild
		// title.
		if (response.Response.ResultMessage != null && response.Response.ResultMessage.Length > 0)
		{
			Managers.ScreenMgr.Say("Guild", response.Response.ResultMessage);
		}
	}
	
	/// <summary>
	/// The response's guild data is taken even when it is null, which makes ID read "0" and
	/// IsInGuild false after leaving; chat history is dropped with it.
	/// </summary>
	public void onLeaveGuild(APIResponse response)
	{
		// Update our guild data
		myGuildData = response.myGuildData;
		Messenger.Broadcast("MY_GUILD_UPDATED");
		
		// Clear our old guild chat
		guildMessages = null;

		// The server's message is shown only when leaving failed.
		if(!response.Response.Result)
		{
			Managers.ScreenMgr.Say("Guild", response.Response.ResultMessage);
		}
	}
	
	public void onCreateGuild(APIResponse response)
	{
		// On failure the guild data is left as is and the server message goes out with
		// GUILD_NAME_FAILED.
		if (response.Response.Result)
		{
			// The new guild was created, update our guild data
			myGuildData = response.myGuildData;
			Messenger.Broadcast("MY_GUILD_UPDATED");
		}
		else
		{
			// There was a problem creating the guild
			Messenger<string>.Broadcast("GUILD_NAME_FAILED", response.Response.ResultMessage);
		}
	}
	
	public string getGuildChat()
	{
		if (guildMessages == null) return string.Empty;
		
		string ret_string = string.Empty;

		foreach (ServiceGuildMessageData guildMessage in guildMessages)
		{
			// Each message is followed by a newline, so a non-empty result ends with one.
			ret_string += guildMessage.getMessage();
			ret_string += "\n";
		}
		return ret_string;
	}

	#endregion

	public override void OnAPIResponse(JSONObject json)
	{
		// A flag changes only when its field is present; the value 1 enables it, and any other
		// value, or the default 0, disables it.
		if(json.HasField("guild_donations_enabled"))
		{
			donationsEnabled = json.ToJSONInt("guild_donations_enabled", 0) == 1;
		}

		if(json.HasField("guild_supplies_enabled"))
		{
			suppliesEnabled = json.ToJSONInt("guild_supplies_enabled", 0) == 1;
		}
	}
}
