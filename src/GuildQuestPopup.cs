/*
 * A popup that shows one guild quest: its rewards, commander portrait, completion progress and a
 * countdown bar. OpenQuestData fetches the quest and fills the labels through RefreshDisplay
 * before the popup opens. A LocalTimer created on the first refresh calls UpdateTime every
 * refreshInterval seconds, so the countdown ticks while the popup stays up.
 */
using UnityEngine;

public class GuildQuestPopup : Popup
{
    public float refreshInterval = 1.0f;

    [SerializeField] private tk2dTextMesh titleLabel;
    [SerializeField] private tk2dTextMesh descLabel;

	[SerializeField] private tk2dTextMesh goldReward;
	[SerializeField] private tk2dTextMesh gpReward;
	[SerializeField] private tk2dTextMesh itemReward;
    [SerializeField] private tk2dTextMesh energyCost;
    [SerializeField] private tk2dButton battleButton;
    [SerializeField] private tk2dTextMesh completed;
    [SerializeField] private tk2dSprite portrait;
	[SerializeField] private tk2dTextMesh completions;
	[SerializeField] private ProgressBar completionBar;
    [SerializeField] private EnergyBar energyBar;
	[SerializeField] private tk2dTextMesh time;
	[SerializeField] private ProgressBar timeBar;

    private LocalTimer _timer;
    private long _questStartTime;
    private long _questEndTime;
    
    [SerializeField] private Popup detailsPopup;

    private ServiceGuildQuestData _data;
    
    public void OpenQuestData(int id)
    {
        // If the id matches no quest, the popup is closed and nothing is drawn.
        _data = Managers.Guild.GetQuest(id);
        if (_data == null)
        {
            ClosePopup();
            return;
        }
        RefreshDisplay();
        this.OpenPopup();
    }

    public void ReopenQuest()
    {
        // Fetches the current quest again by id; _data must already be set by an earlier
        // OpenQuestData.
        this.OpenQuestData(_data.questID);
    }
    
    public void RefreshDisplay ()
	{
        this.titleLabel.text = _data.name;
        this.descLabel.text = _data.desc;
        this.goldReward.text = _data.goldReward.ToString();
        this.gpReward.text = _data.gpReward.ToString();
        this.energyCost.text = _data.energyCost.ToString();
        // A reward item id of 0 means no item, so its label is hidden.
        if (_data.rewardItem == 0)
        {
            this.itemReward.gameObject.SetActive(false);
        }
        else
        {
            this.itemReward.gameObject.SetActive(true);
            this.itemReward.text = _data.rewardItemAmount.ToString();
        }

        Tyrant.Data.Card commander = Managers.Card.GetCardByID(_data.commanderID);
        Managers.Sprite.SwapSprite(portrait, TSprite.Card, commander.Picture, commander.BundleID);
        
        if (_data.isComplete == true)
        {
            this.completed.gameObject.SetActive(true);
            this.battleButton.gameObject.SetActive(false);
        }
        else
        {
            this.completed.gameObject.SetActive(false);
            this.battleButton.gameObject.SetActive(true);
        }
        
        this.completionBar.SetValue((int)_data.progress, (int)_data.toComplete);
        this.energyBar.Refresh();

        _questStartTime = _data.startTime;
        _questEndTime = _data.endTime;
        
        // One timer per popup instance; later refreshes only reset the start and end times that it
        // reads.
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = this.refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer();
        }
        
        UpdateTime();
    }
 
    void UpdateTime()
    {
        // The bar shows the remaining time out of the quest's full duration. With start 1000, end
        // 4600 and now 2800, 1800 of 3600 remains.
        long timeLeft = _questEndTime - DorvaDex.AbstractManagers.GameTime.seconds;
        timeBar.SetValue((int)timeLeft, (int)(_questEndTime - _questStartTime));
        time.text = FormatUtils.TimeConcise(timeLeft) + " left";
    }
    
    public void OpenDetails()
    {
        this.detailsPopup.OpenPopup();
    }
    
    public void OnBattleButton()
    {
        // The combat type and quest id are set before navigating so the battle screen knows which
        // quest to run.
        Managers.Combat.CombatType = TCombatType.GuildQuest;
        Managers.Combat.intID = _data.questID;
        Managers.ScreenMgr.NavigateTo(TScreen.Battle);
    }
}
