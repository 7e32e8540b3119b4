/*
 * Plays a commander speech sequence when the current mission changes. It shows one line at a time
 * and advances on OK. It closes when a mission is selected or the location changes. A mission's
 * speech appears at most once, because its ID is recorded in DisplayedMissionDialog before
 * display. Passing the last line closes the popup and broadcasts "MISSION_SPEECH_ENDED", which the
 * detail popup uses to open the mission.
 */
using UnityEngine;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Missions/Mission Speech Popup")]
public class MissionSpeechPopup : Popup 
{	
	public tk2dSprite CommanderPicture;
	
	/// <summary>
	/// Static, so every instance of this popup shares one current mission.
	/// </summary>
	static Mission _currentMission;
	int _speechIndex = 0;
	
	Card _currentCommander;
	
	protected override void Awake()
	{
		base.Awake();
		
		Messenger<Mission>.AddListener("MISSION_CURRENT_CHANGED", OnMissionChanged);
		Messenger<Mission>.AddListener("MISSION_SELECTED", OnMissionSelected);
		Messenger<Location>.AddListener("MISSION_LOCATION_CHANGED", OnLocationChanged);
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
		
		Messenger<Mission>.RemoveListener("MISSION_CURRENT_CHANGED", OnMissionChanged);
		Messenger<Mission>.RemoveListener("MISSION_SELECTED", OnMissionSelected);
		Messenger<Location>.RemoveListener("MISSION_LOCATION_CHANGED", OnLocationChanged);
	}
	
	private void OnLocationChanged(Location location)
	{
		ClosePopup();
	}

	private void OnMissionSelected(Mission mission)
	{
		ClosePopup();
	}
	
	/// <summary>
	/// The ID is recorded as soon as the checks pass, even when the mission has no speech lines, so
	/// its speech is never attempted again.
	/// </summary>
	public void OnMissionChanged(Mission mission)
	{
		if(Managers.Mission == null)
			return;
		
		// Don't show speech if we already have.
		if(Managers.Mission.DisplayedMissionDialog.Contains(mission.ID))
			return;

		// Don't show this if in tutorial because it shows up at awkward time.
		if(Managers.Tutorial.InTutorial)
			return;

		// Don't show if prereq not complete.
		if(!Managers.Player.HasCompletedMission(mission.ReqMissionID))
			return;
		
		_currentMission = mission;
		
		Managers.Mission.DisplayedMissionDialog.Add(mission.ID);
		
		_speechIndex = 0;
		if(_currentMission.Speech.Count > 0) {
			// A commander ID with no card falls back to an empty Card so the title and picture
			// calls still have an object.
			_currentCommander = Managers.Card.GetCardByID(_currentMission.Speech[_speechIndex].CommanderID) ?? new Card();
			
			OpenPopup(_currentCommander.Name, _currentMission.Speech[_speechIndex].Speech);
			
			Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture, _currentCommander.BundleID);
		}
	}
	
	private void RefreshDisplay()
	{
		_currentCommander = Managers.Card.GetCardByID(_currentMission.Speech[_speechIndex].CommanderID) ?? new Card();

		TitleText = _currentCommander.Name;
		DetailText = _currentMission.Speech[_speechIndex].Speech;
		
		Managers.Sprite.SwapSprite(CommanderPicture, TSprite.Card, _currentCommander.Picture, _currentCommander.BundleID);
	}
	
	/// <summary>
	/// Each tap moves to the next line. Once the index passes the last line, the popup closes and
	/// the broadcast lets a waiting detail popup take over.
	/// </summary>
	public void OKButtonTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		if (_currentMission == null) {
			ClosePopup();
			return;
		}
		
		_speechIndex++;
		if (_speechIndex >= _currentMission.Speech.Count) {
			ClosePopup();
			Messenger<Mission>.Broadcast("MISSION_SPEECH_ENDED", _currentMission);
			return;
		} 
		
		RefreshDisplay();
	}
	
	public override void ClosePopup()
	{
		base.ClosePopup();				
		Managers.Tutorial.SendEvent("popupOpen", string.Empty, "1", "dialog");
	}
}
