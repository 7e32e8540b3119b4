/*
 * Drives one crate slot in the daily bonus popup. Tapping it broadcasts its BonusIndex, and reveal
 * broadcasts are ignored unless their index matches. The selected crate shows its reward and plays
 * its opening animations. When the front animation completes, it broadcasts an event that sets
 * _animComplete on every Reward. That releases the other crates' coroutines, which cross-fade to
 * an x-ray view with a dimmer reward. Fades use iTween value tweens whose update callbacks set
 * alpha on the reward icons and text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


[AddComponentMenu("Tyrant/Daily Bonus/Reward")]
public class Reward : MonoBehaviour
{
	/// <summary>
	/// Must equal the 0-based position the popup counts rewards with; the default of 1 is the
	/// second reward.
	/// </summary>
	public int BonusIndex = 1;
	public tk2dTextMesh RewardAmountSlot;
	public tk2dTextMesh RewardAmountShadowSlot;
	public tk2dSprite GoldSlot;
	public tk2dSprite WarBondSlot;
    public tk2dSprite SalvagePointSlot;
	public UICard CardSlot;
	public Transform HighlightSlot;
	public tk2dAnimatedSprite CrateBackAnim;
	public tk2dAnimatedSprite CrateFrontAnim;
	public tk2dSprite CrateFront;
	public tk2dSprite CrateXRay;
    /// <summary>
    /// Setting the amount also activates the text and its shadow and writes the same string to
    /// both, so they stay in step.
    /// </summary>
    public string RewardAmount { get { return RewardAmountSlot.text; } set { RewardAmountSlot.gameObject.SetActive(true); RewardAmountSlot.text = value; RewardAmountShadowSlot.gameObject.SetActive(true); RewardAmountShadowSlot.text = value; } }
	
	/// <summary>
	/// Set through the shared broadcast, so every crate learns when the selected crate's animation
	/// ends, whichever crate that is.
	/// </summary>
	protected bool _animComplete;
		
	void Awake ()
	{
		Messenger<int,ServiceBonusData>.AddListener("DAILY_BONUS_REVEALED_OTHER", OnRewardRevealedOther);
		Messenger<int,ServiceBonusData>.AddListener("DAILY_BONUS_REVEALED_SELECTED", OnRewardRevealedSelected);
		Messenger.AddListener("DAILY_BONUS_ANIM_COMPLETE", OnRewardRevealAnimComplete);

		HideAll();
		HighlightSlot.gameObject.SetActive(false);
		CrateXRay.gameObject.SetActive(false);
	}

    void Start()
    {
        // Alpha 0 keeps the amount and the currency icons invisible until a fade raises it.
        FadeInRewardCallback(0.0f);
    }
	
	void OnDestroy ()
	{
		Messenger<int,ServiceBonusData>.RemoveListener("DAILY_BONUS_REVEALED_OTHER", OnRewardRevealedOther);
		Messenger<int,ServiceBonusData>.RemoveListener("DAILY_BONUS_REVEALED_SELECTED", OnRewardRevealedSelected);
		Messenger.RemoveListener("DAILY_BONUS_ANIM_COMPLETE", OnRewardRevealAnimComplete);
	}
	
	private void OnRewardRevealedOther (int index, ServiceBonusData reward)
	{
		Debug.Log("bonus other revealed: " + index);
		// Every slot hears every reveal; only the slot with the matching index reacts.
		if (index != BonusIndex) return;
		StartCoroutine(DisplayXRay(reward));
	}
	
	private void OnRewardRevealedSelected (int index, ServiceBonusData reward)
	{
		Debug.Log("bonus selected revealed: " + index);
		if (index != BonusIndex) return;
		HideAll();
		DisplaySelected(reward);
	}
	
	private void HideAll ()
	{
		RewardAmountSlot.gameObject.SetActive(false);
		GoldSlot.gameObject.SetActive(false);
		WarBondSlot.gameObject.SetActive(false);
        SalvagePointSlot.gameObject.SetActive(false);
		CardSlot.Hide();
	}
	
	private void DisplaySelected (ServiceBonusData reward)
	{
		// Alpha is reset to 0 before the reward is made visible. After a 0.5 second delay it then
		// rises to 1 over 0.2 seconds.
		FadeInRewardCallback(0.0f);
		DisplayReward(reward);
		FadeInReward(0.2f, 0.5f, 1f);
		CrateFront.gameObject.SetActive(false);
		CrateXRay.gameObject.SetActive(false);
		HighlightSlot.gameObject.SetActive(true);
		// Only the front animation reports completion, and that report triggers the broadcast that
		// releases the other crates.
		CrateFrontAnim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate);
		CrateBackAnim.Play();
		CrateFrontAnim.Play();
	}
	
	private IEnumerator DisplayXRay (ServiceBonusData reward)
	{
		while (!_animComplete) yield return 0;
		// After a 0.3 second delay, over 1 second, the x-ray alpha goes from 0 to 1 while the
		// closed front goes from 1 to 0.
		FadeInXRay(1.0f, 0.3f);
		CrateXRay.gameObject.SetActive(true);
		CrateFront.gameObject.SetActive(true);
		CrateFrontAnim.gameObject.SetActive(false);
		CrateBackAnim.gameObject.SetActive(false);
        FadeInRewardCallback(0.0f);
		DisplayReward(reward);
        CardSlot.SetFade(0.7f);
		// Non-selected rewards stop at alpha 0.7 instead of 1, so they look dimmer than the
		// selected one.
		FadeInReward(1.0f, 0.5f, 0.7f);
	}
	
	private void DisplayReward (ServiceBonusData reward)
	{
		// Exactly one kind of reward is shown; a type outside these four leaves the slot hidden.
		if (reward.BonusType == ServiceBonusData.TBonus.Card)
		{
			CardSlot.LoadCard(reward.CardID);
			CardSlot.Show();
		}
		else if (reward.BonusType == ServiceBonusData.TBonus.Money)
		{
			RewardAmount = reward.Money.ToString();
			GoldSlot.gameObject.SetActive(true);
		}
		else if (reward.BonusType == ServiceBonusData.TBonus.Tokens)
		{
			RewardAmount = reward.Tokens.ToString();
			WarBondSlot.gameObject.SetActive(true);
		}
        else if (reward.BonusType == ServiceBonusData.TBonus.SalvagePoints)
        {
            RewardAmount = reward.SalvagePoints.ToString();
            SalvagePointSlot.gameObject.SetActive(true);
        }
	}
	
	public void RewardTapped ()
	{
		Debug.Log("reward tapped: " + BonusIndex);
		// The popup acts only on the first selection it receives.
		Messenger<int>.Broadcast("DAILY_BONUS_SELECTED", BonusIndex);
	}
	
	private void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// Every listening Reward receives this, including the crate that sent it.
		Messenger.Broadcast("DAILY_BONUS_ANIM_COMPLETE");
	}
	
	private void OnRewardRevealAnimComplete ()
	{
		_animComplete = true;
	}
	
	private void FadeInXRay (float speed, float delay)
	{
		Hashtable args = new Hashtable();
		args.Add("from", 0);
		args.Add("to", 1);
		args.Add("delay", delay);
		args.Add("time", speed);
		// iTween calls the method with this name on the GameObject at each update, so renaming the
		// callback breaks the fade.
		args.Add("onupdate", "FadeInXRayCallback");
		
		iTween.ValueTo(gameObject, args);
	}
	
	private void FadeInXRayCallback (float newValue )
	{
		Color currentColor = new Color(1,1,1,newValue);
		Color newColor = new Color(1,1,1,1-newValue);

		CrateXRay.color = currentColor;
		CrateFront.color = newColor;
	}
	
	private void FadeInReward (float speed, float delay, float to)
	{
		Hashtable args = new Hashtable();
		args.Add("from", 0);
		args.Add("to", to);
		args.Add("delay", delay);
		args.Add("time", speed);
		args.Add("onupdate", "FadeInRewardCallback");		
		iTween.ValueTo(gameObject, args);
	}
	
	private void FadeInRewardCallback (float newValue )
	{
		Color currentColor = new Color(1,1,1,newValue);
		// The shadow text is black at the same alpha as the main text.
		Color newColor = new Color(0,0,0,newValue);
		GoldSlot.color = currentColor;
		WarBondSlot.color = currentColor;
        SalvagePointSlot.color = currentColor;
		RewardAmountSlot.color = currentColor;
		RewardAmountShadowSlot.color = newColor;
	}
}
