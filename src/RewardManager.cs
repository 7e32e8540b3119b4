using UnityEngine;

/// <summary>
/// The daily bonus: every reply's envelope sets the streak day and the bonus time (ServiceBasicData),
/// and UseDailyBonus claims today's bonus. Also announces the init reply's gift package.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Reward Manager")]
public class RewardManager : GameManager
{
	private long _bonusTime;

	/// <summary>
	/// Counts from 1: the day of the streak whose bonus is offered.
	/// </summary>
	public int DailyBonusConsecutiveDays { get; set; }

	public override void Startup()
	{
		Messenger.AddListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("ANNOUNCEMENT_CHECK", OnAnnouncementCheck);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// A gift package that came with an init reply is announced once, on the first screen that
	/// checks for announcements (its popup reads it as it opens), and then cleared from that reply.
	/// </summary>
	private void OnAnnouncementCheck()
	{
		if (Managers.Initialization.LastResponse.GiftPackage != null)
		{
			Messenger.Broadcast("GIFT_PACKAGE_AVAILABLE");
			Managers.Initialization.clearGiftPackage();
		}
	}

	public void setBonusTime(long time)
	{
		_bonusTime = time;
	}

	/// <summary>
	/// The reply is an APIResponse, so the cards and user data it brings are already applied when
	/// the popup hears of it.
	/// </summary>
	public void UseDailyBonus()
	{
		StartCoroutine(Service.UseDailyBonus(OnDailyBonusUsed));
	}

	private void OnDailyBonusUsed(UseDailyBonusResponse response)
	{
		if (response.Response.Result)
		{
			Messenger<UseDailyBonusResponse>.Broadcast("DAILY_BONUS_USED", response);
		}
		else
		{
			Messenger<string>.Broadcast("DAILY_BONUS_FAILED", response.Response.ResultMessage);
		}
	}
}
