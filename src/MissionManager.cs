/*
 * Holds the static mission data and the server's campaign list, and answers which missions,
 * locations and campaigns are open now. Startup subscribes to INITIAL_DATA_UPDATED, copies star
 * rewards and the gold multiplier from the last init response, and starts LoadData. LoadData
 * parses the "missionsdata" XML over several frames and marks the manager Started through
 * OnDataLoaded. The viability checks combine location, prerequisite mission, time window and event
 * state, measured against AbstractManagers.GameTime. Campaign starts and deck changes are sent to
 * the service as coroutines, the campaign list itself arrives through UpdateCampaigns, and the
 * local commander and deck kept by StartCampaign are cleared on Shutdown.
 */
using DorvaDex;
using DorvaDex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Mission Manager")]
public class MissionManager : GameManager
{
	public const int MAX_LEVEL = 10;

	private StaticDataProvider<global::Tyrant.Data.Mission, MissionMapper> _MissionDS;

	private StaticDataProvider<global::Tyrant.Data.Mission, LockedMissionMapper> _LockedMissionDS;

	private StaticDataProvider<global::Tyrant.Data.Mission, PortalMissionMapper> _PortalMissionDS;

	private StaticDataProvider<Location, LocationMapper> _LocationDS;

	private StaticDataProvider<StarType, StarTypeMapper> _StarTypeDS;

	private List<global::Tyrant.Data.Mission> _Missions;

	private List<global::Tyrant.Data.Mission> _LockedMissions;

	private List<global::Tyrant.Data.Mission> _PortalMissions;

	private List<Location> _Locations;

	private List<StarType> _StarTypes;

	public int star2reward;

	public int star3reward;

	public double GoldMultiplier;

	public long MultiplierEndTime;

	public HashSet<int> DisplayedMissionDialog = new HashSet<int>();

	private List<ServiceCardData> _newCards;

	private List<ServiceCampaignData> _campaigns;

	/// <summary>
	/// Read-once: the getter returns the pending list and clears it, so a second read returns null
	/// until a new list is set.
	/// </summary>
	public List<ServiceCardData> newCards
	{
		get
		{
			List<ServiceCardData> nums = this._newCards;
			this._newCards = null;
			return nums;
		}
		set
		{
			this._newCards = value;
		}
	}

	public int localCampaignCommander
	{
		get;
		private set;
	}

	public List<int> localCampaignDeck
	{
		get;
		private set;
	}

	public List<int> localCampaignReserves
	{
		get;
		private set;
	}

	/// <summary>
	/// A campaign counts as active when it has started and either has no end time (0) or ends after
	/// the current game time; a null list gives false. For example, EndTime 0 stays active, while
	/// EndTime 500 is over at seconds 500.
	/// </summary>
	public bool IsCampaignActive
	{
		get
		{
			if (this._campaigns != null)
			{
				long seconds = AbstractManagers.GameTime.seconds;
				foreach (ServiceCampaignData _campaign in this._campaigns)
				{
					if (!_campaign.HasStarted || _campaign.EndTime != 0 && _campaign.EndTime <= seconds)
					{
						continue;
					}
					return true;
				}
			}
			return false;
		}
	}

	public MissionManager()
	{
	}

	public void ClearLocalCampaignDeck()
	{
		this.localCampaignCommander = 0;
		this.localCampaignDeck = null;
		this.localCampaignReserves = null;
	}

	public ServiceCampaignData GetCampaignByID(int id)
	{
		ServiceCampaignData campaign = this._campaigns.Find((ServiceCampaignData c) => c.ID == id);
		return campaign;
	}

	public List<ServiceCampaignData> GetCampaignMissions(int locationID)
	{
		List<ServiceCampaignData> list;
		// Before any campaign list has arrived, the result is null rather than an empty list.
		if (this._campaigns == null)
		{
			list = null;
		}
		else
		{
			list = (
				from c in this._campaigns
				where this.IsViableCampaign(c, locationID)
				select c).ToList<ServiceCampaignData>();
		}
		return list;
	}

	public List<Location> GetLocations()
	{
		List<Location> locations = new List<Location>();
		foreach (Location _location in this._Locations)
		{
			// A location with no required mission is always listed. One that requires a mission is
			// listed only when it has at least one viable mission, and monster missions don't
			// count because includeMonsters is false here.
			if (_location.ReqMissionID != 0 && this.GetMissions(_location.ID, false).Count <= 0)
			{
				continue;
			}
			locations.Add(_location);
		}
		return locations;
	}

	public List<global::Tyrant.Data.Mission> GetLockedMissions(int locationID)
	{
		return (
			from m in this._LockedMissions
			where this.IsViableMission(m, locationID, false)
			select m).ToList<global::Tyrant.Data.Mission>();
	}

	public List<global::Tyrant.Data.Mission> GetMissions(int locationID, bool includeMonsters = true)
	{
		return (
			from m in this._Missions
			where this.IsViableMission(m, locationID, includeMonsters)
			select m).ToList<global::Tyrant.Data.Mission>();
	}

	public List<global::Tyrant.Data.Mission> GetPortalMissions(int locationID)
	{
		return (
			from m in this._PortalMissions
			where this.IsViableMission(m, locationID, false)
			select m).ToList<global::Tyrant.Data.Mission>();
	}

	public StarType GetStarType(int starTypeID)
	{
		StarType vt;
		vt = this._StarTypes.FirstOrDefault<StarType>((StarType st) => st.ID == starTypeID);
		return vt;
	}

	public int getCurrentLocation()
	{
		// Falls back to location 1 when none has been saved, which includes after PlayerPrefs has
		// been wiped.
		int num = 1;
		if (PlayerPrefs.HasKey("location_id"))
		{
			num = PlayerPrefs.GetInt("location_id");
		}
		return num;
	}

	private IEnumerator LoadData(string xmlData, Callback callback)
	{
		UnityEngine.Debug.Log("missions starting to load...");
		XmlDocument doc = XMLParser.ToXmlDoc(xmlData);
		// Each yield hands control back to Unity for a frame, so the parse and the five selections
		// are spread over several frames.
		yield return null;
		this._MissionDS = new StaticDataProvider<global::Tyrant.Data.Mission, MissionMapper>(doc);
		this._LockedMissionDS = new StaticDataProvider<global::Tyrant.Data.Mission, LockedMissionMapper>(doc);
		this._PortalMissionDS = new StaticDataProvider<global::Tyrant.Data.Mission, PortalMissionMapper>(doc);
		this._LocationDS = new StaticDataProvider<Location, LocationMapper>(doc);
		this._StarTypeDS = new StaticDataProvider<StarType, StarTypeMapper>(doc);
		// A null selection is replaced with an empty list, so the lookups and LINQ queries never
		// enumerate null.
		this._Missions = this._MissionDS.SelectAll() ?? new List<global::Tyrant.Data.Mission>();
		yield return null;
		this._LockedMissions = this._LockedMissionDS.SelectAll() ?? new List<global::Tyrant.Data.Mission>();
		yield return null;
		this._PortalMissions = this._PortalMissionDS.SelectAll() ?? new List<global::Tyrant.Data.Mission>();
		yield return null;
		this._Locations = this._LocationDS.SelectAll() ?? new List<Location>();
		yield return null;
		this._StarTypes = this._StarTypeDS.SelectAll() ?? new List<StarType>();
		// The broadcast runs before the callback, so MISSIONS_UPDATED listeners run while the
		// status is still Initializing.
		Messenger.Broadcast("MISSIONS_UPDATED");
		callback();
	}

	public Location LocationByID(int id)
	{
		Location location = this._Locations.FirstOrDefault<Location>((Location l) => l.ID == id);
		return location;
	}

	public global::Tyrant.Data.Mission MissionByID(int id)
	{
		// FirstOrDefault gives null for an unknown ID, and only regular missions are searched, not
		// locked or portal ones.
		global::Tyrant.Data.Mission mission = this._Missions.FirstOrDefault<global::Tyrant.Data.Mission>((global::Tyrant.Data.Mission m) => m.ID == id);
		return mission;
	}

	/// <summary>
	/// The reply's current_campaigns were applied as it was parsed (UpdateCampaigns); a start or
	/// deck the server refused leaves the campaigns as they were, and its message is shown.
	/// </summary>
	private void OnCampaignUpdated(APIResponse response)
	{
		if (!response.Response.Result)
		{
			Managers.ScreenMgr.Say(response.Response.ResultMessage);
		}
	}

	private void OnDataLoaded()
	{
		UnityEngine.Debug.Log("missions loaded");
		this._status = TManagerStatus.Started;
	}

	private void OnInitialDataUpdated()
	{
		InitResponse lastResponse = Managers.Initialization.LastResponse;
		this.star2reward = lastResponse.Star2Reward;
		this.star3reward = lastResponse.Star3Reward;
		this.GoldMultiplier = Convert.ToDouble(lastResponse.GoldMultiplerMissions);
		this.MultiplierEndTime = lastResponse.MissionMultiplerEndTime;
	}

	public bool IsViableCampaign(ServiceCampaignData c, int locationID)
	{
		bool hasStarted;
		bool flag = c.Location == locationID;
		long seconds = AbstractManagers.GameTime.seconds;
		// A campaign is open only strictly between StartTime and EndTime, but an EndTime of 0
		// counts as open whatever StartTime is. For example, with StartTime 100 and EndTime 200 it
		// is open at 150 and closed at 100 or 200; with EndTime 0 it is open even at 50.
		hasStarted = (c.StartTime < seconds ? c.EndTime > seconds : false);
		if (c.EndTime == 0)
		{
			hasStarted = true;
		}
		return (flag ? hasStarted : false);
	}

	public bool IsViableMission(global::Tyrant.Data.Mission m, int locationID, bool includeMonsters = false)
	{
		if (m == null || m.LocationID != locationID)
		{
			return false;
		}
		// A mission is unlocked when it has no prerequisite or the player has completed it; when
		// includeMonsters is true, a mission with a Monster passes this gate instead.
		bool flag = (m.ReqMissionID == 0 ? true : Managers.Player.HasCompletedMission(m.ReqMissionID));
		// A StartTime or EndTime of 0 means no bound. Otherwise the mission opens once game time
		// passes StartTime and closes once it passes EndTime, so at seconds equal to EndTime it is
		// still open.
		bool seconds = (m.StartTime == 0 ? true : AbstractManagers.GameTime.seconds > m.StartTime);
		bool flag1 = (m.EndTime != 0 ? AbstractManagers.GameTime.seconds > m.EndTime : false);
		// An event or phase requirement of 0 is ignored; otherwise InitializationManager must
		// report the event running and the phase passed.
		bool flag2 = (m.ReqEventID == 0 ? true : Managers.Initialization.IsEventGoing(m.ReqEventID));
		bool flag3 = (m.ReqEventPhase == 0 ? true : Managers.Initialization.IsPhasePassed(m.ReqEventPhase));
		bool monster = (includeMonsters ? !string.IsNullOrEmpty(m.Monster) : false);
		if (flag || monster)
		{
			if (seconds && !flag1)
			{
				return (flag2 ? flag3 : false);
			}
		}
		return false;
	}

	public global::Tyrant.Data.Mission NextMission(int lastMissionID)
	{
		foreach (global::Tyrant.Data.Mission _mission in this._Missions)
		{
			// Returns the first mission in data order that requires lastMissionID and whose ID
			// lies within 9 of it. For example, after 105, mission 106 requiring 105 matches,
			// while mission 120 requiring 105 is skipped.
			if (lastMissionID != _mission.ReqMissionID || Mathf.Abs(_mission.ID - lastMissionID) >= 10)
			{
				continue;
			}
			return _mission;
		}
		return null;
	}

	public override void Shutdown()
	{
		// Removes the listener that Startup added and drops the local campaign deck, so a later
		// Startup begins from a clean state.
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", new Callback(this.OnInitialDataUpdated));
		this.ClearLocalCampaignDeck();
		this._status = TManagerStatus.Shutdown;
	}

	public void setCurrentLocation(int location_id)
	{
		PlayerPrefs.SetInt("location_id", location_id);
	}

	public void SetCampaignDeck(int id, List<int> cards)
	{
		base.StartCoroutine(GameManager._service.SetCampaignDeck(id, cards, new APICallback(this.OnCampaignUpdated)));
	}

	public void StartCampaign(int id, int difficulty, int commander, List<int> cards, List<int> reserves)
	{
		// The commander, deck and reserves are kept locally before the request is sent, and they
		// stay set even if the server refuses the start.
		this.localCampaignCommander = commander;
		this.localCampaignDeck = cards;
		this.localCampaignReserves = reserves;
		base.StartCoroutine(GameManager._service.StartNewCampaign(id, difficulty, commander, cards, reserves, new APICallback(this.OnCampaignUpdated)));
	}

	public override void Startup()
	{
		Messenger.AddListener("INITIAL_DATA_UPDATED", new Callback(this.OnInitialDataUpdated));
		this._status = TManagerStatus.Initializing;
		// OnInitialDataUpdated is called directly as well as subscribed, so the reward and
		// multiplier fields are filled from the current init response without waiting for the next
		// broadcast.
		this.OnInitialDataUpdated();
		base.StartCoroutine(this.LoadData(AbstractManagers.Data.GetData("missionsdata"), new Callback(this.OnDataLoaded)));
	}

	public void UpdateCampaigns(List<ServiceCampaignData> campaigns)
	{
		// Replaces the whole list; passing null makes IsCampaignActive false and makes
		// GetCampaignMissions return null.
		this._campaigns = campaigns;
		Messenger.Broadcast("CAMPAIGN_UPDATED");
	}
}
