/*
 * Runs the daily bonus popup. A reward slot broadcasts its index, and the first such broadcast
 * asks the reward manager to use the daily bonus. On success the popup plays sounds, broadcasts
 * one reveal per reward and shows the OK button. On failure it closes and reports the message. Day
 * markers are set in Awake from the consecutive-day count, message listeners live from Awake to
 * OnDestroy, and finger tap handling follows enable and disable.
 */
using UnityEngine;

using System.Linq;


[AddComponentMenu ("Tyrant/Daily Bonus/Daily Bonus Popup")]
public class DailyBonusPopup : Popup
{
	public tk2dButton OKButton;
	public AudioClip CrateTappedSound;
	public AudioClip BonusSuccessSound;
	public AudioClip BonusFailedSound;
	public Vector3 RewardOffset;
	public UICard DetailCard;
	public DailyBonusCategory[] Categories;
	public tk2dTextMesh Message;
			
	protected int _selectedIndex;
	protected UICard _detailCard;
	protected bool _bonusClaimed;
	protected bool _detailCardOpen;

    protected override void Awake ()
    {
        base.Awake();
        Messenger<int>.AddListener("DAILY_BONUS_SELECTED", OnDailyBonusSelected);
        Messenger<UseDailyBonusResponse>.AddListener("DAILY_BONUS_USED", OnDailyBonusUsed);
        Messenger<string>.AddListener("DAILY_BONUS_FAILED", OnDailyBonusFailed);
		
		OKButton.gameObject.SetActive(false);
	
		SetupDetailCard();
		SetupCategories();
    }

    protected override void OnDestroy ()
    {
        Messenger<int>.RemoveListener("DAILY_BONUS_SELECTED", OnDailyBonusSelected);
        Messenger<UseDailyBonusResponse>.RemoveListener("DAILY_BONUS_USED", OnDailyBonusUsed);
        Messenger<string>.RemoveListener("DAILY_BONUS_FAILED", OnDailyBonusFailed);
    }
	
	protected virtual void OnEnable()
	{
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	
	protected virtual void OnDisable()
	{
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}

	protected virtual void FingerGestures_OnFingerTap (int fingerIndex, Vector2 fingerPos)
	{
	}	
	
	private void SetupCategories(){
		// Converts the 1-based streak count to a 0-based index. With 3 consecutive days, day is 2:
		// categories 0 and 1 are checked, 2 is selected and the rest are deselected. Checked
		// categories keep whatever background they had.
		int day = Managers.Reward.DailyBonusConsecutiveDays-1;
		for(var i=0;i < Categories.Length;i++){
			Categories[i].Uncheck();
			
			if(i < day){
				Categories[i].CheckOff();
			}else if(i == day){
				Categories[i].Select();
			}
			else
				Categories[i].Deselect();
		}
	}
	
	private void SetupDetailCard()
	{
		// Clones the assigned card and keeps the copy hidden, leaving the original untouched.
		_detailCard = (UICard)Instantiate(DetailCard);
		_detailCard.Hide();
	}

    private void OnDailyBonusSelected (int index)
    {
		// The flag is set before the request is sent, so every later tap is ignored, even when the
		// request fails and the popup closes.
		if (_bonusClaimed) return;
		_bonusClaimed = true;
		_selectedIndex = index;
		Managers.Reward.UseDailyBonus();
    }
	
	private void OnDailyBonusUsed (UseDailyBonusResponse response)
	{
		// Make sure we load the next daily bonus next time
		Managers.Initialization.ForceRefresh();
		
		Managers.Audio.PlaySound(CrateTappedSound);
		Managers.Audio.PlaySound(BonusSuccessSound);
		
		RevealBonus(response.BonusResult);
		
		OKButton.gameObject.SetActive(true);
		Message.gameObject.SetActive(false);
	}
	
	private void OnDailyBonusFailed (string message)
	{
		Managers.Audio.PlaySound(BonusFailedSound);

		// Display error message
		ClosePopup();
		// The message is shown after ClosePopup has run.
		Managers.ScreenMgr.Say("Daily Bonus", message);
	}

	/// <summary>
	/// Numbers the rewards from 0 in list order. The entry matching the tapped index is broadcast
	/// as selected with result.Bonus, and every other entry is broadcast with its own data. Each
	/// Reward compares that number with its BonusIndex.
	/// </summary>
	private void RevealBonus (ServiceBonusResultData result)
	{
		int count = 0;
		foreach (ServiceBonusData reward in result.Rewards)
		{
			if (_selectedIndex == count)
			{
				Messenger<int,ServiceBonusData>.Broadcast("DAILY_BONUS_REVEALED_SELECTED", count, result.Bonus);
			}
			else
			{
				Messenger<int,ServiceBonusData>.Broadcast("DAILY_BONUS_REVEALED_OTHER", count, reward);
			}
			
			count++;
		}
	}

	public override void ClosePopup ()
	{
		base.ClosePopup();
		// The button sound plays after the base close, including when closing follows a failure.
		Managers.Audio.PlaySound(ButtonTappedSound);
	}
}
