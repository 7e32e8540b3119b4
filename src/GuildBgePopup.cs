/*
 * Lets the guild pick a battleground effect from a grid and buy it with supply items.
 * OnGuildUpdated rebuilds everything: the selected effect's details, the buy button, the countdown
 * and the grid. It runs when the popup opens, when a grid row selects an effect, when a guild
 * update message arrives, and when a cooldown ends. While an effect is active or cooling down, a
 * LocalTimer calls UpdateTime by name every refreshInterval seconds. OnBuy asks for confirmation
 * before it replaces an unexpired effect.
 */
using UnityEngine;
using Tyrant;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class GuildBgePopup : Popup {
	[SerializeField]
	private tk2dSprite			iconTotal;
	[SerializeField]
	private tk2dSprite			iconCost;
    [SerializeField]
    private tk2dTextMesh        pickInstr;
	[SerializeField]
	private tk2dTextMesh		itemTotal;		
	[SerializeField]
	private tk2dTextMesh		itemCost;       
	[SerializeField]
	private tk2dTextMesh		nameLabel;
	[SerializeField]
	private tk2dTextMesh		descLabel;
	[SerializeField]
	private tk2dTextMesh		durationLabel;
	[SerializeField]
	private tk2dTextMesh		cooldownLabel;
	[SerializeField]
	private tk2dTextMesh		usedLabel;
	[SerializeField]
	private tk2dButton      	buyButton;
	[SerializeField]
	private AudioClip			SuccessSound;
	[SerializeField]
	private WebLoadingSprite	bgePicture;       
	[SerializeField]
	private SwipeGrid			effectsGrid;
    [SerializeField]
    private ConfirmPopup        confirmPopup;
    [SerializeField]
    private tk2dTextMesh        time;
    [SerializeField]
    private ProgressBar         timeBar;
    private LocalTimer          _timer;

    public float refreshInterval = 1.0f;

	/// <summary>
	/// This is only a starting value. Each OnGuildUpdated call overwrites it from the guild data.
	/// </summary>
	private int _supplyItem = 4001;

	private int _selectedBGE;
	private int _prevEffect;
    private bool _buyState;

	protected override void Awake() {
		base.Awake();
		// The listener is added here and removed in OnDestroy, so guild updates redraw the popup
		// even while it is closed.
		Messenger.AddListener("MY_GUILD_UPDATED", OnGuildUpdated);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		Messenger.RemoveListener("MY_GUILD_UPDATED", OnGuildUpdated);
	}
	
	public void OpenBgePopup(bool buyState) {
        _buyState = buyState;
		// With no active effect, the previous selection is kept. That may be 0, which shows the
		// pick instructions.
		if(Managers.Guild.myGuildData.activeBGE > 0) {
			_selectedBGE = Managers.Guild.myGuildData.activeBGE;
		}
		OnGuildUpdated();
		OpenPopup();
	}

	public void OnGuildUpdated() {
		_supplyItem = Managers.Guild.myGuildData.supplyItem;
        // A supply item of 0 returns before the timer is created and before the grid is refreshed.
        if (_supplyItem == 0) {
            return;
        }

        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
        }

        // With nothing selected, only the instructions show and the countdown stops.
        if (_selectedBGE == 0) {
            pickInstr.gameObject.SetActive(true);

            bgePicture.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(false);
            descLabel.gameObject.SetActive(false);
            durationLabel.gameObject.SetActive(false);
            cooldownLabel.gameObject.SetActive(false);
            usedLabel.gameObject.SetActive(false);
            itemCost.gameObject.SetActive(false);
            itemTotal.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
            timeBar.gameObject.SetActive(false);

            _timer.StopTimer();
        } else {
            pickInstr.gameObject.SetActive(false);

            bgePicture.gameObject.SetActive(true);
            nameLabel.gameObject.SetActive(true);
            descLabel.gameObject.SetActive(true);
            durationLabel.gameObject.SetActive(true);
            cooldownLabel.gameObject.SetActive(true);
            usedLabel.gameObject.SetActive(true);
            itemCost.gameObject.SetActive(true);
            itemTotal.gameObject.SetActive(true);

            var data = Managers.Guild.GetBGEData(_selectedBGE);

            bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/" + data.webPicture, true);
            nameLabel.text = data.name;
            descLabel.text = data.desc;
            durationLabel.text = "Duration: " + FormatUtils.TimeConcise(data.duration);
            cooldownLabel.text = "Cooldown: " + FormatUtils.TimeConcise(data.cooldown);
            usedLabel.text = "Used: " + data.numUsed + "/" + data.numAvailable;

            itemCost.text = data.costAmount.ToString("#,##0");
            var numItem = Managers.Guild.getNumItem(_supplyItem);
            itemTotal.text = numItem.ToString("#,##0");

            var coord = Managers.Guild.guildWarData;
            // The guild counts as at war when war data exists and its defender ID is not "0".
            // During the effect plus its cooldown, buying is hidden and the countdown runs.
            // Afterwards, buying shows only when the guild is at war and the popup was opened in
            // buy state.
            var inWar = coord != null && coord.defenderID != "0";
            if (inWar && GameTime.seconds < (data.starttime + data.duration + data.cooldown))
            {
                buyButton.gameObject.SetActive(false);
                timeBar.gameObject.SetActive(true);

                _timer.StartTimer();
                UpdateTime();
            }
            else
            {
                buyButton.gameObject.SetActive(inWar && _buyState);
                timeBar.gameObject.SetActive(false);

                _timer.StopTimer();
            }

            var iconName = Managers.Item.GetItemByID(_supplyItem).picture;
            Managers.Sprite.SwapSprite(iconTotal, TSprite.UI, iconName, 0);
            iconName = Managers.Item.GetItemByID(data.costItem).picture;
            Managers.Sprite.SwapSprite(iconCost, TSprite.UI, iconName, 0);
        }

		effectsGrid.RefreshData(DataObject.convertDataList<ServiceGuildBattlegroundData>(Managers.Guild.myGuildData.battlegrounds));
	}

    private void UpdateTime()
    {
        var data = Managers.Guild.GetBGEData(_selectedBGE);
        var cur = GameTime.seconds;
        // The countdown has two phases. For example, start 1000, duration 300 and cooldown 600
        // give: at 1200, "Active for" 100 s on a 300 bar; at 1500, "Available in" 400 s on a 600
        // bar.
        var end = data.starttime + data.duration;
        var ava = data.starttime + data.duration + data.cooldown;
        if(cur < end) {
            long delta = (long)end - cur;
            timeBar.SetValue((int)delta, (int)(end - data.starttime));
            time.text = "Active for " + FormatUtils.TimeConcise(delta);
        } else if(cur < ava) {
            long delta = (long)ava - cur;
            timeBar.SetValue((int)delta, (int)(ava - end));
            time.text = "Available in " + FormatUtils.TimeConcise(delta);
        } else {
            // Once the cooldown has passed, the full redraw reaches the branch that stops the
            // timer and can show the buy button.
            OnGuildUpdated();
        }
    }

	public void SelectEffect(int bgeID) {
		_selectedBGE = bgeID;
		OnGuildUpdated();
	}

	public void OnBuy() {
		var data = Managers.Guild.GetBGEData(_selectedBGE);
		// The check compares the supply item count with the effect's cost amount.
		if(Managers.Guild.getNumItem(_supplyItem) < data.costAmount) {
			Managers.ScreenMgr.Say(string.Empty, "You need more Guild Supplies for that.  Earn more by completing Quests for your Guild.");
			return;
		}

		_prevEffect = 0;
		// An effect that has not passed its end time is recorded, so the confirm popup appears and
		// the purchase names the effect being replaced.
		if(GameTime.seconds < Managers.Guild.myGuildData.activeBGEend) {
			_prevEffect = Managers.Guild.myGuildData.activeBGE;
		}
		
		if (_prevEffect == 0) {
			OnConfirmBuy();
		} else {
			confirmPopup.setConfirmCallback(OnConfirmBuy);
			confirmPopup.OpenPopup("Override Effect", "Purchasing a new effect will replace the existing effect. Are you sure?");
		}
	}

	private void OnConfirmBuy() {
		// _prevEffect is set in OnBuy and read here, including when this runs later as the confirm
		// callback.
		Managers.Guild.BuyGuildBGE(_selectedBGE, _prevEffect);
		Managers.Audio.PlaySound(SuccessSound);
	}
}
