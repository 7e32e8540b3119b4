/*
 * Shows details for a single mission and is driven by messages. Selecting a mission fills in its
 * commander, description, gold with any active multiplier, stars, level and energy cost. A locked
 * selection closes the popup. The end of a mission speech reopens the details if the player has
 * enough energy. Arrows step to the mission with the next or previous ID, and Battle either starts
 * combat or opens the energy refill popup.
 */
using UnityEngine;
using Tyrant.Data;
using DorvaDex;

[AddComponentMenu("Tyrant/Missions/Mission Detail Popup")]
public class MissionDetailPopup : Popup 
{
	public tk2dSprite CommanderPicture;
	public tk2dSprite CardIconSlot;
	public tk2dSprite ComponentIconSlot;
	public tk2dTextMesh GoldTextSlot;
	public tk2dTextMesh EnergyTextSlot;
	public tk2dTextMesh ComponentTextSlot;

	public tk2dButton BattleButton;
	public tk2dButton CloseButton;
	
	public EnergyRefillPopup RefillPopup;
	
	public StarRewardDisplay OneStar;
	public StarRewardDisplay TwoStar;
	public StarRewardDisplay ThreeStar;
	public tk2dTextMesh LevelLabel;
	public tk2dTextMesh Star2RewardLabel;
	public tk2dTextMesh Star3RewardLabel;
	public GaugeBar LevelBar;
	
	public tk2dTextMesh descLabel;
	public Transform descPanel;
	
	[SerializeField]
	protected tk2dButton PrevArrow;
	[SerializeField]
	protected tk2dButton NextArrow;
	
	/// <summary>
	/// The mission on display; ClosePopup sets it back to null so the same mission can be opened
	/// again.
	/// </summary>
	Mission _currentMission;
	Card _currentCommander;
	
	protected override void Awake()
	{
		base.Awake();
		
		Messenger<Mission>.AddListener("MISSION_SELECTED", OnMissionSelected);
		Messenger<Mission>.AddListener("MISSION_LOCKED_SELECTED", OnMissionLockedSelected);
		Messenger<Mission>.AddListener("MISSION_SPEECH_ENDED", OnMissionSpeechEnded);
	}

	protected override void Start() 
	{
		base.Start();
	}
	
	protected override void Update() 
	{
		base.Update();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		Messenger<Mission>.RemoveListener("MISSION_SELECTED", OnMissionSelected);
		Messenger<Mission>.RemoveListener("MISSION_LOCKED_SELECTED", OnMissionLockedSelected);
		Messenger<Mission>.RemoveListener("MISSION_SPEECH_ENDED", OnMissionSpeechEnded);
	}

	private void OnMissionSelected(Mission mission)
	{
		Debug.LogWarning("mission selected: " + mission.ID);
		
		// Selecting the mission already on display does nothing, so repeated messages do not
		// rebuild or move the popup.
		if (_currentMission != null && _currentMission.ID == mission.ID)
			return;

		// Must run before the assignment below, because ClosePopup sets _currentMission to null.
		ClosePopup();
		
		_currentMission = mission;
		_currentCommander = Managers.Card.GetCardByID(mission.CommanderID);
		
		OpenPopup(_currentMission.Name, _currentMission.Desc);
		
		SetupArrows();
		
		Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture, _currentCommander.BundleID);
		
		bool completed = Managers.Player.HasCompletedMission(mission.ID);

		// Card Icon Slot
		if (completed) {
			CardIconSlot.gameObject.SetActive(false);
		} else {
			CardIconSlot.gameObject.SetActive(true);
		}
		
		// Message Stuff
		if (mission.Desc != null && mission.Desc.Length > 0) {
			descLabel.text = mission.Desc;
			descLabel.Commit();
			descPanel.gameObject.SetActive(true);
			// Moves the popup 200 units down from where it currently is.
			transform.position = new Vector3(transform.position.x, transform.position.y-200, transform.position.z);
		} else {
			descPanel.gameObject.SetActive(false);
		}
		
		// set gold reward
		if (Managers.Mission.GoldMultiplier > 0 && Managers.Mission.MultiplierEndTime > DorvaDex.AbstractManagers.GameTime.seconds)
        {
            GoldTextSlot.text = Mathf.Ceil(_currentMission.Rewards[0].Gold * (float)Managers.Mission.GoldMultiplier).ToString();
        } else {
            GoldTextSlot.text = _currentMission.Rewards[0].Gold.ToString();
        }
		
		// A mission with no completion record uses an empty record, so all stars and the level
		// show as unearned.
		var comp = Managers.Player.GetMissionCompletion(mission.ID) ?? new ServiceMissionCompletionData();

        // Stars
        OneStar.Refresh(comp.IsCompleted ? 1 : 0);
        TwoStar.Refresh(comp.Star2);
        ThreeStar.Refresh(comp.Star3);
		
		// Star gold reward
		if (comp.Star2 > 0) {
			Star2RewardLabel.gameObject.SetActive(false);
		} else {
			Star2RewardLabel.text = "" + Managers.Mission.star2reward;
			Star2RewardLabel.gameObject.SetActive(true);
        }
        
		if (comp.Star3 > 0) {
			Star3RewardLabel.gameObject.SetActive(false);
		} else {
			Star3RewardLabel.text = "" + Managers.Mission.star3reward;
			Star3RewardLabel.gameObject.SetActive(true);
		}		
		
		// Star requirements
		string star2Req = string.Empty;
		string star3Req = string.Empty;
		foreach (var star in _currentMission.Rewards[0].Stars)
        {            
			if( star.ID == 2) {
                star2Req = GetStarReq(star);
			} else if (star.ID == 3) {
                star3Req = GetStarReq(star);
			}
		}
		
		// Progression
		LevelBar.Capacity = 10f;
        LevelBar.SetValue(comp.Level);
        if (comp.Level == 0)
        {
            LevelLabel.text = string.Empty;
        }
        else
        {
            LevelLabel.text = "Level " + comp.Level;
        }

		// Energy
		EnergyTextSlot.text = _currentMission.Energy.ToString();
	}
	
	private void OnMissionLockedSelected(Mission mission)
	{
		ClosePopup();
	}

	/// <summary>
	/// Follows the speech popup's "MISSION_SPEECH_ENDED" broadcast and opens the details only if
	/// the player can afford the mission.
	/// </summary>
	private void OnMissionSpeechEnded(Mission mission)
	{
		if (mission.Energy <= Managers.Player.Energy)
			OnMissionSelected(mission);
	}
	
	/// <summary>
	/// Joins the descriptions of all requirements with no separator, replacing "#amount" with each
	/// requirement's amount.
	/// </summary>
	private string GetStarReq(MissionStar star)
    {
        var str = string.Empty;
		foreach (var req in star.Reqs)
		{
			var type = Managers.Mission.GetStarType(req.StarTypeID);
			str += type.Desc.Replace("#amount", req.Amount.ToString());
		}
		return str;
	}
	
	public void BattleButtonTapped ()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		if (Managers.Player.Energy >= _currentMission.Energy) {
			Managers.Combat.CombatType = TCombatType.Mission;
			Managers.Player.CurrentMission = _currentMission;
            // Mission type 2 is passed to the battle screen as "boss"; every other type is passed
            // as "regular".
            string chanceEnounter = (_currentMission.MissionType == 2) ? "boss" : "regular";

			Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, chanceEnounter);
		} else {
			int num = _currentMission.Energy;
			ClosePopup();
            RefillPopup.EnergyNeeded = string.Format("{0} Energy", num);
			RefillPopup.OpenPopup();
		}
	}

	public override void OpenPopup()
	{
		base.OpenPopup();
		
		SetupArrows();
		Managers.Tutorial.SendEvent("popupOpen", string.Empty, "1", "missionPopup");
	}

	public override void ClosePopup() {
		base.ClosePopup();
		Managers.Audio.PlaySound(CloseTappedSound);
		_currentMission = null;
	}

	/// <summary>
	/// Neighbours are found purely by ID plus or minus one. Each arrow shows only if the mission
	/// manager accepts that neighbour for the current location.
	/// </summary>
	protected void SetupArrows()
	{
		Mission nextMission = Managers.Mission.MissionByID(_currentMission.ID + 1);
		Mission prevMission = Managers.Mission.MissionByID(_currentMission.ID - 1);
		
		NextArrow.gameObject.SetActive(Managers.Mission.IsViableMission(nextMission, _currentMission.LocationID));
		PrevArrow.gameObject.SetActive(Managers.Mission.IsViableMission(prevMission, _currentMission.LocationID));
	}
	
	/// <summary>
	/// The neighbour has a different ID, so it gets past the same-mission check and the popup is
	/// rebuilt for it.
	/// </summary>
	public void OnNextArrowTapped()
	{
		OnMissionSelected(Managers.Mission.MissionByID(_currentMission.ID + 1));
	}
	
	public void OnPrevArrowTapped()
	{
		OnMissionSelected(Managers.Mission.MissionByID(_currentMission.ID - 1));
	}
}
