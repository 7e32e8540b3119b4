using UnityEngine;

/// <summary>
/// The daily bonus: every reply's envelope sets the streak day and the bonus time (ServiceBasicData),
/// and UseDailyBonus claims today's bonus.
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
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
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
