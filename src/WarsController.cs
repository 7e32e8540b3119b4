/*
 * Rebuilds the guild wars screen each time the guild manager broadcasts an update. It picks the
 * event phase from the current game time, fills in points, rank and rewards, and shows the war
 * between our guild and an opponent. Two LocalTimer components are added on first need: one calls
 * UpdateTime to count down the event and war bars, the other polls for fresh data while the
 * defender ID is "0". When a countdown runs out, the screen is hidden or rebuilt. Store purchase
 * results open a card reward popup or show the failure message.
 */
using UnityEngine;
using System;

/// <summary>
/// Displays the guild wars data
/// </summary>
[AddComponentMenu ("Tyrant/Guild/Wars Controller")]
public class WarsController : MonoBehaviour
{
    public GameObject defaultView;
    public GameObject warView;

    /// <summary>
    /// Once set, this flag is never cleared, so the banner picture is requested only for the first
    /// update.
    /// </summary>
    private bool _imgLoading = false;

    public tk2dTextMesh eventLabel;
    public tk2dTextMesh eventPointsLabel;
    public tk2dTextMesh memberPointsLabel;
    public tk2dTextMesh ourRankLabel;
    public WarRewardsGrid rewardsGrid;

    public Popup warPopup;
    public Popup rankPopup;
    public CardRewardPopup packPopup;
    public tk2dButton battleButton;

    public tk2dButton warButton;
    public tk2dButton claimButton;
    public tk2dButton rankButton;
    public tk2dTextMesh buttonLabel;

    /// <summary>
    /// Sets the main button's label and whether tapping it sends a start-war request first.
    /// </summary>
    private bool _activeWar = false;

    public tk2dTextMesh time;
    public ProgressBar timeBar;
    public tk2dTextMesh wartime;
    public ProgressBar wartimeBar;
    public float refreshInterval;
    private LocalTimer _timer;

    /// <summary>
    /// These times use the same seconds as Managers.GameTime.seconds; while _warTime is 0, no war
    /// countdown runs.
    /// </summary>
    private long _eventTime;
    private long _startTime;
    private long _decayTime;
    private long _warTime;
    private long _warstartTime;

    public float pollInterval;
    private LocalTimer _poller;
    /// <summary>
    /// A value of -1 means polling is not armed, a positive value counts the polls left, and 0
    /// stops the poller at the next update.
    /// </summary>
    private int _pollCount;

    public tk2dTextMesh statusLabel;
    public tk2dTextMesh waitingLabel;
    public tk2dTextMesh noneLabel;

    public tk2dTextMesh ourDamageLabel;
    public tk2dTextMesh ourNameLabel;
    public WarMemberList ourMembersList;

    public tk2dTextMesh enemyDamageLabel;
    public tk2dTextMesh enemyNameLabel;
    public WarMemberList enemyMembersList;

    void Awake()
    {
        Messenger.AddListener("GUILD_WARS_UPDATED", onGuildWarsUpdated);
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
    }

    void OnDestroy()
    {
        // Errors during removal are swallowed so destruction carries on.
        try
        {
            Messenger.RemoveListener("GUILD_WARS_UPDATED", onGuildWarsUpdated);
            Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
        }
        catch
        {
            // ignore
        }
    }

    void Start()
    {
        // Null empties the grid and both lists before any data arrives.
        rewardsGrid.Refresh(null);
        ourMembersList.Refresh(null);
        enemyMembersList.Refresh(null);

        UpdateButton();

        // This is true only if SetActiveWar or an update ran before Start.
        if (_activeWar)
        {
            warPopup.OpenPopup(string.Empty, string.Empty, OnClosePopup);
            rewardsGrid.buttonEnabled = false;
        }

        HideDisplays();
    }
    
    private void HideDisplays()
    {
        timeBar.gameObject.SetActive(false);
        warButton.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(false);
        rankButton.gameObject.SetActive(false);
        eventPointsLabel.gameObject.SetActive(false);
        memberPointsLabel.gameObject.SetActive(false);
        ourRankLabel.gameObject.SetActive(false);
        statusLabel.text = string.Empty;
        statusLabel.gameObject.SetActive(false);
        waitingLabel.gameObject.SetActive(false);
        noneLabel.gameObject.SetActive(false);
        wartimeBar.gameObject.SetActive(false);
        battleButton.gameObject.SetActive(false);

        ourNameLabel.gameObject.SetActive(false);
        ourDamageLabel.gameObject.SetActive(false);
        enemyNameLabel.gameObject.SetActive(false);
        enemyDamageLabel.gameObject.SetActive(false);
    }

    public void SetActiveWar(bool setting)
    {
        _activeWar = setting;
        UpdateButton();
    }

    public void onGuildWarsUpdated()
    {
        ServiceGuildWarsEventData data = Managers.Guild.warsEventData;
        HideDisplays();

        // Phases are tested from latest to earliest. Past decay time, only the coming-soon text
        // shows. Past end time, claiming is offered. Past the no-new-war time, starting is
        // blocked. Otherwise the war button shows. For example, with end 1000, decay 2000 and now
        // 1500, the claim branch runs.
        if (data.eventDecayTime < Managers.GameTime.seconds)
        {
            eventLabel.text = "Next Guild War\nComing Soon!";
            return;
        }
        else if (data.eventEndTime < Managers.GameTime.seconds)
        {
            if (data.claimedReward)
                statusLabel.text = "You already claimed your reward";
            else
            {
                statusLabel.text = "The War is Over\nNow Claim Rewards!";
                claimButton.gameObject.SetActive(true);
            }
        }
        else if (data.noNewWarTime < Managers.GameTime.seconds)
        {
            statusLabel.text = "There is not enough time left to start a new war";
        }
        else
        {
            warButton.gameObject.SetActive(true);
        }


        // This runs for every phase except decay, which returned early.
        timeBar.gameObject.SetActive(true);
        rankButton.gameObject.SetActive(true);
        eventPointsLabel.gameObject.SetActive(true);
        memberPointsLabel.gameObject.SetActive(true);
        ourRankLabel.gameObject.SetActive(true);
        statusLabel.gameObject.SetActive(true);

        if (!_imgLoading)
        {
            Managers.Sprite.LoadWebSprite(
                data.webPicture,  
                new SpriteManager.CallbackSprite(BannerLoaded),
                true);
            _imgLoading = true;
        }

        _eventTime = data.eventEndTime;
        _startTime = data.eventStartTime;
        _decayTime = data.eventDecayTime;

        // The countdown timer is added once and reused by later updates.
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer();
        }

        UpdateTime();

        // The format groups thousands, so 12345 shows as 12,345.
        eventPointsLabel.text = data.eventPoints.ToString("#,##0");
        memberPointsLabel.text = data.myPoints.ToString("#,##0");
        ourRankLabel.text = "Rank: #" + data.ourRank;

        // Display rewards
        rewardsGrid.Refresh(data.rewards);
        
        // Display active war?
        ServiceGuildWarData warData = Managers.Guild.guildWarData;
        // A war whose end time is set and already reached counts as no war. A warEndTime of 0 means
        // no end time yet, so that war is still shown.
        if (warData == null || 
            (warData.warEndTime > 0L && 
            warData.warEndTime <= Managers.GameTime.seconds))
        {
            _activeWar = false;
            noneLabel.gameObject.SetActive(true);
            UpdateButton();
            // Disarms polling so that a later waiting state starts a fresh count.
            _pollCount = -1;
            if (_poller != null)
                _poller.StopTimer();
            return;
        }

        _activeWar = true;
        UpdateButton();

        statusLabel.text = warData.message;

        ourNameLabel.gameObject.SetActive(true);
        ourDamageLabel.gameObject.SetActive(true);
        
        // We count as the attacker when our guild ID matches; otherwise we count as the defender.
        if (Managers.Guild.ID == warData.attackerID)
        {
            ourNameLabel.text = warData.attackerName;
            ourDamageLabel.text = warData.attackerPoints.ToString("#,##0");
            ourMembersList.Refresh(warData.attackers);
        }
        else
        {
            ourNameLabel.text = warData.defenderName;
            ourDamageLabel.text = warData.defenderPoints.ToString("#,##0");
            ourMembersList.Refresh(warData.defenders);
        }

        // A defender ID of "0" is treated as no opponent yet, so the screen shows the waiting
        // label and polls.
        if (warData.defenderID == "0")
        {
            waitingLabel.gameObject.SetActive(true);
            
            if (_poller == null)
            {
                _poller = gameObject.AddComponent<LocalTimer>();
                _poller.Interval = pollInterval;
                _poller.NotifyMethod = "OnRefresh";
                _pollCount = -1;
            }
            // The first waiting update arms 15 polls. Each OnRefresh uses up one poll, and the
            // updates that follow restart the timer. An update that finds the count at 0 stops it.
            if (_pollCount < 0)
            {
                _pollCount = 15;
                _poller.StartTimer();
            }
            else if (_pollCount == 0)
            {
                _poller.StopTimer();
            }
            else
            {
                _poller.StartTimer();
            }
        }
        else
        {
            // With an opponent, polling stops and the enemy side is filled from the other half of
            // the war data.
            battleButton.gameObject.SetActive(true);
                
            _pollCount = -1;
            if (_poller != null)
                _poller.StopTimer();

            enemyNameLabel.gameObject.SetActive(true);
            enemyDamageLabel.gameObject.SetActive(true);

            if (Managers.Guild.ID == warData.attackerID)
            {
                enemyNameLabel.text = warData.defenderName;
                enemyDamageLabel.text = warData.defenderPoints.ToString("#,##0");
                enemyMembersList.Refresh(warData.defenders);
            }
            else
            {
                enemyNameLabel.text = warData.attackerName;
                enemyDamageLabel.text = warData.attackerPoints.ToString("#,##0");
                enemyMembersList.Refresh(warData.attackers);
            }

            wartimeBar.gameObject.SetActive(true);
            // A _warTime above 0 turns on the war countdown in UpdateTime.
            _warTime = warData.warEndTime;
            _warstartTime = warData.warStartTime;

            UpdateTime();

        }
    }

    void BannerLoaded(GameObject sprite)
    {
        sprite.transform.parent = eventLabel.transform;
        sprite.transform.localPosition = new Vector3(0, 0, -5);
    }

    /// <summary>
    /// Each bar gets the remaining and total seconds, both cast to int.
    /// </summary>
    void UpdateTime()
    {
        long diff;

        // Before the event ends, the bar measures from start to end; after that, from end to
        // decay. For example, start 0, end 3600 and now 600 give 3000 of 3600.
        if (_eventTime > Managers.GameTime.seconds)
        {
            diff = _eventTime - Managers.GameTime.seconds;
            timeBar.SetValue((int)diff, (int)(_eventTime - _startTime));
            time.text = FormatUtils.TimeConcise(diff) + " left";
        }
        else
        {
            diff = _decayTime - Managers.GameTime.seconds;
            timeBar.SetValue((int)diff, (int)(_decayTime - _eventTime));
            time.text = FormatUtils.TimeConcise(diff) + " left";

            if (diff <= 0)
                HideDisplays();
        }

        if (_warTime > 0L)
        {
            diff = _warTime - Managers.GameTime.seconds;
            wartimeBar.SetValue((int)diff, (int)(_warTime - _warstartTime));
            wartime.text = FormatUtils.TimeConcise(diff) + " left";

            // _warTime is cleared first so this branch won't fire again. The rebuild then treats
            // the ended war as no war.
            if (diff <= 0)
            {
                _warTime = 0L;
                ourMembersList.Refresh(null);
                enemyMembersList.Refresh(null);
                onGuildWarsUpdated();
            }
        }
    }

    void UpdateButton()
    {
        if (_activeWar)
        {
            buttonLabel.text = "View War";
        }
        else
        {
            buttonLabel.text = "Start War";
        }
    }

    /// <summary>
    /// If no war is active, a start request is sent. The popup opens either way, and the rewards
    /// grid buttons stay disabled until it closes.
    /// </summary>
    public void OnButton()
    {
        UpdateButton();

        if (!_activeWar)
            Managers.Guild.startWar();

        warPopup.OpenPopup(string.Empty, string.Empty, OnClosePopup);
        rewardsGrid.buttonEnabled = false;
    }

    public void OnClosePopup()
    {
        rewardsGrid.buttonEnabled = true;
    }

    public void onRankingsTapped()
    {
        rankPopup.OpenPopup();
    }

    public void onTappedBattle()
    {
        Managers.Combat.CombatType = TCombatType.GuildWar;
        Managers.ScreenMgr.NavigateTo(TScreen.Battle);
    }

    public void OnRefresh()
    {
        // Each poll uses up one count before asking for fresh war data.
        _pollCount--;
        Managers.Guild.updateWars();
    }

    public void OnClaimButton()
    {
        // The claim button is hidden and the claimed text shown before the store request goes out.
        claimButton.gameObject.SetActive(false);
        statusLabel.text = "You already claimed your reward";
        Managers.Store.claimWarRewards();
    }

    void OnPurchase(BuyResponse response)
    {
        if (response.Response.Result)
        {
            // Reuses a card reward popup already in the scene, or else instantiates one from the
            // assigned prefab. The field is then replaced by the popup that was used.
            UnityEngine.Object popup = FindObjectOfType(typeof(CardRewardPopup));
            if (popup == null)
            {
                packPopup = Instantiate(packPopup) as CardRewardPopup;
            }
            else
            {
                packPopup = popup as CardRewardPopup;
            }

            packPopup.OpenPopupWithCards(response.NewCards, "tyrantpack");
        }
        else
        {
            Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
        }
    }
}
