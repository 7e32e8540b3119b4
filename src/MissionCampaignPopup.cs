/*
 * Drives a campaign popup with two views. The main view is for choosing a difficulty, seeing
 * rewards and starting. The inner view shows a running campaign's progress, enemy, squad and
 * reserve slots. OpenPopup or a "CAMPAIGN_UPDATED" message stores the campaign in _campaign and
 * calls Refresh. Refresh redraws both views and restarts a LocalTimer that calls UpdateTime on
 * each tick to update the countdown. The selected difficulty is kept on setupPopup.Difficulty.
 * RefreshMain reads it for highlights, locking and the reward set, and it also sets up the setup
 * popup that opens from Start or Edit.
 */
using UnityEngine;
using Tyrant.Data;
using DorvaDex;

public class MissionCampaignPopup : Popup {
	const string _popupTitle = "Campaign";
	[SerializeField] GameObject mainView;
	[SerializeField] GameObject innerView;
	
	[SerializeField] AudioClip MissionTappedSound;
	
	[SerializeField] WebLoadingSprite banner;
	[SerializeField] RewardsTurnAboutPanel rewardSpinner;
	[SerializeField] tk2dButton enterButton;
	[SerializeField] tk2dButton startButton;
	[SerializeField] tk2dButton level1Button;
	[SerializeField] tk2dButton level2Button;
	[SerializeField] tk2dButton level3Button;
	[SerializeField] tk2dSprite buttonOverlay;
	[SerializeField] tk2dSprite level1Highlight;
	[SerializeField] tk2dSprite level2Highlight;
	[SerializeField] tk2dSprite level3Highlight;
	
	[SerializeField] tk2dSprite levelIcon;
	[SerializeField] ProgressBar progressBar;
	[SerializeField] tk2dSlicedSprite progressFill;
	[SerializeField] GameObject progressCommanders;
	[SerializeField] tk2dSprite[] progressImages;
	[SerializeField] tk2dSprite myCard;
	[SerializeField] tk2dSprite[] squadImages;
	public string alertIconOn ;
	public string alertIconOff ;

	[SerializeField] tk2dSprite[] reserveSpots;
	[SerializeField] InventoryCard enemyCard;
	[SerializeField] tk2dTextMesh descLabel;
	[SerializeField] tk2dButton editButton;
	[SerializeField] tk2dButton battleButton;
	[SerializeField] tk2dButton webLink;

	[SerializeField] tk2dTextMesh mainTime;
	[SerializeField] ProgressBar mainBar;
	[SerializeField] tk2dTextMesh innerTime;
	[SerializeField] ProgressBar innerBar;
	/// <summary>
	/// Created lazily by the first Refresh and then reused; stays null until a campaign has been
	/// refreshed.
	/// </summary>
	LocalTimer _timer = null;
		
	[SerializeField] CampaignSetupPopup setupPopup;
	[SerializeField] RaidDescriptionPopup descPopup;
	[SerializeField] EnergyRefillPopup RefillPopup;
	
	/// <summary>
	/// The campaign currently shown; null until OpenPopup, and every refresh path returns early
	/// while it is null.
	/// </summary>
	ServiceCampaignData _campaign = null;
    public float refreshInterval = 1.0f;

    /// <summary>
    /// Subscribes for the object's whole life, so the popup redraws even while closed once it holds
    /// a campaign; OnDestroy removes the same handler.
    /// </summary>
    void Awake() {
        Messenger.AddListener("CAMPAIGN_UPDATED", OnCampaignUpdate);
    }

    void OnDestroy() {
        Messenger.RemoveListener("CAMPAIGN_UPDATED", OnCampaignUpdate);
    }
	
	/// <summary>
	/// Net effect is the main view shown and the inner view hidden, titled with the generic
	/// campaign title.
	/// </summary>
	void Start () {
		GoInner();
		GoMain();
	}
	
	/// <summary>
	/// Maps difficulty 1, 2 or 3 to a display name; any other number gives an empty string, as do
	/// the three mappers below.
	/// </summary>
	public static string MapDifficultyName(int num)
    {
        string icon = string.Empty;
        switch (num)
        {
            case 1: icon = "Normal"; break;
            case 2: icon = "Heroic"; break;
            case 3: icon = "Mythic"; break;
        }
		return icon;
    }

    public static string MapDifficultyMessage(int num)
    {
        string icon = string.Empty;
        switch (num)
        {
            case 1: icon = "With careful planning, you will overcome your foes."; break;
            case 2: icon = "Your enemies are stronger, but the rewards are more powerful."; break;
            case 3: icon = "The enemy force is overwhelming, but the rewards for victory are colossal!"; break;
        }
		return icon;
    }

    public static string MapDifficultyIcon(int num)
    {
        string icon = string.Empty;
        switch (num) {
            case 1: icon = "campaign_difficulty_easy"; break;
            case 2: icon = "campaign_difficulty_normal"; break;
            case 3: icon = "campaign_difficulty_hard"; break;
        }
        return icon;
    }

    public static string MapDifficultyFill(int num)
    {
        string icon = string.Empty;
        switch (num) {
            case 1: icon = "campaign_difficulty_easy_fill"; break;
            case 2: icon = "campaign_progress_fill"; break;
            case 3: icon = "campaign_difficulty_hard_fill"; break;
        }
        return icon;
    }

	/// <summary>
	/// A popup reopened on the same campaign ID keeps the difficulty the player last picked, while
	/// a different campaign resets it. A started campaign always shows its own Level. An unstarted
	/// one suggests the next uncompleted difficulty: LevelCompleted 0 gives 1, 2 gives 3, and 3 or
	/// more stays on 3.
	/// </summary>
	public void OpenPopup(ServiceCampaignData data) {
		bool newCampaign = (_campaign == null || _campaign.ID != data.ID);
		_campaign = data;		
		
		base.OpenPopup();
		
		if (_campaign.HasStarted) {
			GoInner();
			setupPopup.Difficulty = _campaign.Level;
		} else {
			GoMain();
			if (newCampaign)
			{
				// Adjust difficulty to suit player's progress
				if (_campaign.LevelCompleted < 3) {
					setupPopup.Difficulty = (_campaign.LevelCompleted + 1);
				} else {
					// If they've been through all 3 difficulties, keep them on the hardest one since they're replaying at this point.
					setupPopup.Difficulty = 3;
				}
			}
		}
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so the description opens automatically
		// only the first time and the stored 1 suppresses it afterwards.
		if (PlayerPrefs.GetInt("campaign_desc") == 0) {
			OpenDesc();
			PlayerPrefs.SetInt("campaign_desc", 1);
		}
		
		Refresh();
	}

    /// <summary>
    /// Swaps in the fresh copy from the mission manager by ID, since the stored reference is not
    /// updated in place.
    /// </summary>
    void OnCampaignUpdate() {
        if (_campaign == null) return;
        // update our campaign data from the collection
        _campaign = Managers.Mission.GetCampaignByID(_campaign.ID);
        Refresh();
    }
	
	public void Refresh() {
		if (_campaign == null) return;
		
		RefreshMain();
		RefreshInner();
		
		// An EndTime of 0 marks a campaign with no deadline, so both countdown bars are hidden.
		mainBar.gameObject.SetActive(_campaign.EndTime > 0);
		innerBar.gameObject.SetActive(_campaign.EndTime > 0);
		
		if (string.IsNullOrEmpty(_campaign.webLink))
		{
			webLink.gameObject.SetActive(false);
		}
		else
		{
			webLink.gameObject.SetActive(true);
		}

        // The timer component is added once and reused; every refresh starts it again, since
        // UpdateTime stops it once a campaign's time is up.
        if (_timer == null) {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
        }
        _timer.StartTimer();
        UpdateTime();
    }

    /// <summary>
    /// Example: StartTime 1000, EndTime 4600 and GameTime 2800 give 1800 seconds left, and both
    /// bars are set to 1800 of 3600. Casting to int limits the bar values to int range.
    /// </summary>
    void UpdateTime() {
        if (_campaign.EndTime >= DorvaDex.AbstractManagers.GameTime.seconds)
        {
            long secondsleft = _campaign.EndTime - DorvaDex.AbstractManagers.GameTime.seconds;
            string timeText = FormatUtils.TimeConcise(secondsleft) + " left";
            mainBar.SetValue((int)secondsleft, (int)(_campaign.EndTime - _campaign.StartTime));
            mainTime.text = timeText;
            innerBar.SetValue((int)secondsleft, (int)(_campaign.EndTime - _campaign.StartTime));
            innerTime.text = timeText;
        }
        else
        {
            // An EndTime of 0 means no deadline, so no time shows.
            mainTime.text = _campaign.EndTime > 0 ? "Time's up!" : string.Empty;
            innerTime.text = mainTime.text;
            // With no time left to count, the timer stops until the next Refresh starts it again.
            _timer.StopTimer();
        }
    }
	
	/// <summary>
	/// Builds the main view. A started campaign shows only the Enter button. An unstarted one shows
	/// Start plus the three difficulty buttons.
	/// </summary>
	void RefreshMain() {
		banner.SetSprite(TSprite.UI, "banner_news_sample", _campaign.WebBanner);
		
		bool started = _campaign.HasStarted;
		
		enterButton.gameObject.SetActive(started);
		startButton.gameObject.SetActive(!started);
		level1Button.gameObject.SetActive(!started);
		level2Button.gameObject.SetActive(!started);
		level3Button.gameObject.SetActive(!started);
		
		level1Highlight.gameObject.SetActive(setupPopup.Difficulty == 1);
		level2Highlight.gameObject.SetActive(setupPopup.Difficulty == 2);
		level3Highlight.gameObject.SetActive(setupPopup.Difficulty == 3);
		
		// Level 2 looks available once one difficulty is completed, and level 3 once two are;
		// otherwise they are greyed, but they can still be tapped.
		level2Button.GetComponent<tk2dSprite>().color = _campaign.LevelCompleted > 0 ? Color.white : Color.grey;
		level3Button.GetComponent<tk2dSprite>().color = _campaign.LevelCompleted > 1 ? Color.white : Color.grey;
		
        // A difficulty is playable only up to one past the highest completed. With LevelCompleted
        // 1, difficulties 1 and 2 are open and 3 locks Start behind the overlay.
        bool difficultyLocked = setupPopup.Difficulty > (_campaign.LevelCompleted + 1);
        startButton.enabled = !difficultyLocked;
        buttonOverlay.gameObject.SetActive(difficultyLocked);
		
		rewardSpinner.gameObject.SetActive(true);
		rewardSpinner.DisableGestures = false;
		// Rewards is indexed by difficulty minus one, so it needs an entry for each selectable
		// difficulty.
		rewardSpinner.SetData(_campaign.Rewards[setupPopup.Difficulty-1], (_campaign.LevelCompleted + 1));
	}

	/// <summary>
	/// Builds the inner view. A started campaign shows either a plain progress bar or one portrait
	/// per progress level. The enemy card and the player's squad follow, shown whether or not the
	/// campaign has started.
	/// </summary>
	void RefreshInner() {
		if (_campaign.HasStarted) {
            // level icons
            levelIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(levelIcon, TSprite.UI, MapDifficultyIcon(_campaign.Level));
            
            // level percent bar
             if (_campaign.MaxProgress > progressImages.Length) {
                progressBar.gameObject.SetActive(true);
                progressBar.SetValue(_campaign.Progress, _campaign.MaxProgress);
                Managers.Sprite.SwapSprite(progressFill, TSprite.UI, MapDifficultyFill(_campaign.Level));
			    progressCommanders.SetActive(false);
             } else {
                // commander percent map
                progressBar.gameObject.SetActive(false);
			    progressCommanders.SetActive(true);
                int l = progressImages.Length;
                for (int i = 0; i < l; ++i) {
                    // ProgressCommanders is keyed from 1 while the image slots count from 0; slots
                    // with no commander are hidden.
                    int lvl = i + 1;
				    if (_campaign.ProgressCommanders.ContainsKey(lvl)) {
					    progressImages[i].gameObject.SetActive(true);
					    Card card = Managers.Card.GetCardByID(_campaign.ProgressCommanders[lvl]);
					    Managers.Sprite.SwapSprite(progressImages[i], TSprite.Card, card.Picture, card.BundleID);
					    // Compared against the slot index i, not the key. Example with Progress 2:
					    // slots 0 and 1 are grey with the kill mark, slot 2 is full colour as the
					    // current foe, and later slots are half-transparent grey.
					    if (i <= _campaign.Progress ) {
                            // Check if this commander is dead.
                            bool hasDied = i < _campaign.Progress;
                            if (hasDied) {
						        progressImages[i].color = Color.grey;
                            } else {
						        progressImages[i].color = Color.white;    
                            }
                            SetKilledOverlay(progressImages[i], hasDied);
					    } else {
						    progressImages[i].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                            SetKilledOverlay(progressImages[i], false);
					    }
				    } else {
					    progressImages[i].gameObject.SetActive(false);
				    }
                }
             }
			editButton.gameObject.SetActive(true);
			battleButton.gameObject.SetActive(true);
			
		} else {
			levelIcon.gameObject.SetActive(false);
			progressBar.gameObject.SetActive(false);
			progressCommanders.SetActive(false);
			editButton.gameObject.SetActive(false);
			battleButton.gameObject.SetActive(false);
		}
		
		// Display enemy card.
		if (_campaign.EnemyCard == 0) {
			enemyCard.gameObject.SetActive(false);
			descLabel.text = string.Empty;
		} else {
			enemyCard.gameObject.SetActive(true);
			enemyCard.LoadCard(_campaign.EnemyCard);
			descLabel.text = _campaign.EnemyDesc;
		}

		// Display squad
		if (_campaign.Commander == 0) {
			myCard.gameObject.SetActive(false);
			int l2 = squadImages.Length;
			for (int i = 0; i < l2; ++i) {
				squadImages[i].gameObject.SetActive(false);
			}
            for (int i = 0; i < reserveSpots.Length; ++i) {
                reserveSpots[i].gameObject.SetActive(false);
            }
		} else {
			myCard.gameObject.SetActive(true);
			Card commander = Managers.Card.GetCardByID(_campaign.Commander);
			Managers.Sprite.SwapSprite(myCard, TSprite.Card, commander.Picture, commander.BundleID);
			int cardCount = 0;
			// Each card entry fills as many slots as its Quantity. For example, A×2 then B×3 with
			// four slots gives A, A, B, B, and the extra B is dropped because the count stops at
			// squadImages.Length.
			foreach (ServiceCardData data in _campaign.Cards) {
				int q = data.Quantity;
				Card card = Managers.Card.GetCardByID(data.CardID);
				
				for (int i = 0; i < q; ++i) {
					if (cardCount < squadImages.Length) {
						Managers.Sprite.SwapSprite(squadImages[cardCount], TSprite.Card, card.Picture, card.BundleID);
						squadImages[cardCount].gameObject.SetActive(true);
						cardCount = cardCount + 1;
					}
				}
			}
			for (int i = cardCount; i < squadImages.Length; ++i) {
				squadImages[i].gameObject.SetActive(false);
			}
			
			// Setup the hand alert icons
            int maxHandSize = Mathf.Min(_campaign.MaxReserves, reserveSpots.Length);
            
            // handSpots is sized by the reserves that have a spot on the popup, so every entry
            // gets a sprite.
            tk2dSprite[] handSpots = new tk2dSprite[maxHandSize];
            
            // maxHandSize is already capped at reserveSpots.Length, so this always equals
            // maxHandSize.
            cardCount = maxHandSize > reserveSpots.Length ? reserveSpots.Length : maxHandSize;
            for (int i = 0; i < reserveSpots.Length; ++i) {
                if (i < cardCount)
                {
                    reserveSpots[i].gameObject.SetActive(true);

                    int index;
                    // Places reserve spot 0 in the centre, odd spots one step further left each
                    // time and even spots one step further right. Example with 4 spots: centre 2,
                    // so spots 0, 1, 2 and 3 land at 2, 1, 3 and 0, and handSpots becomes spots 3,
                    // 1, 0, 2. With 3 spots it becomes spots 1, 0, 2. Every index from 0 to
                    // maxHandSize-1 is filled exactly once.
                    int center = Mathf.FloorToInt(maxHandSize/2);
                    if (i == 0)
                    {
                        index = center;
                    }
                    else
                    {
                        if (i % 2 == 0)
                        { 
                            //even
                            index = center + (i/2);
                        }
                        else
                        {
                            // odd
                            index = center - Mathf.FloorToInt(i/2) - 1; 
                        }
                    }
                    handSpots[index] = reserveSpots[i];
                }
                else
                {
                    reserveSpots[i].gameObject.SetActive(false);
                }
            }

            // Sums the quantities of all reserve cards, so one entry with Quantity 2 lights two
            // slots.
            int myHandCount = 0;
            foreach (ServiceCardData reserveCard in _campaign.Reserves)
            {
                myHandCount += reserveCard.Quantity;
			}
            // Lights handSpots in order from index 0. With the 4-spot layout above and 2 reserves,
            // spots 3 and 1 show alertIconOn and the others show alertIconOff.
            for (int i = 0; i < handSpots.Length; ++i)
            {
                if (i < myHandCount)
                {
                    Managers.Sprite.SwapSprite(handSpots[i], TSprite.UI, alertIconOn);
                }
                else
                {
                    Managers.Sprite.SwapSprite(handSpots[i], TSprite.UI, alertIconOff);
                }
            }
		}
	}

    /// <summary>
    /// The overlay is built only once per portrait and found later by its child name. Renaming it
    /// or the lookup string would create a new overlay on every refresh.
    /// </summary>
    void SetKilledOverlay(tk2dSprite image, bool visible) {
        Transform killed = image.transform.Find("killed_overlay");
        if (killed == null) {
            // Cloning the portrait gives the overlay the same sprite setup. Its colour is then
            // reset to white so the mark does not take on the portrait's grey tint.
            tk2dSprite clone = Instantiate(image) as tk2dSprite;
            Managers.Sprite.SwapSprite(clone, TSprite.UI, "bloody_x");
            clone.gameObject.name = "killed_overlay";
            killed = clone.transform;
            killed.parent = image.transform;
            killed.localPosition = new Vector3(0, 0, -1);
            killed.localScale = Vector3.one;
            clone.scale = Vector3.one;
            clone.color = Color.white;
        }
        killed.gameObject.SetActive(visible);
    }

	public void GoMain() {
		setTitle(_popupTitle);
		mainView.SetActive(true);
		innerView.SetActive(false);
	}
	
	/// <summary>
	/// The title becomes the campaign name only when a campaign is loaded; otherwise the previous
	/// title stays.
	/// </summary>
	public void GoInner() {
		if (_campaign != null)
		{
			setTitle(_campaign.Name);
		}
		mainView.SetActive(false);
		innerView.SetActive(true);
	}
	
	/// <summary>
	/// With too little energy the refill popup opens, labelled with the campaign's full energy
	/// cost, not the shortfall.
	/// </summary>
	public void StartTapped() {
		Managers.Audio.PlaySound(MissionTappedSound);
		if (Managers.Player.Energy >= _campaign.Energy) {
			setupPopup.OpenPopup(_campaign);	
		} else {
			int num = _campaign.Energy;
            RefillPopup.EnergyNeeded = string.Format("{0} Energy", num);
			RefillPopup.OpenPopup();
		}
	}
	
	public void SetEasy() {
		SetDifficulty(1);
	}
	public void SetMedium() {
		SetDifficulty(2);
	}
	public void SetHard() {
		SetDifficulty(3);
	}
	
	/// <summary>
	/// Tapping a different difficulty selects it and redraws. Tapping the one already selected
	/// shows its name and description instead, such as "Heroic difficulty" and its message for 2.
	/// </summary>
	void SetDifficulty(int difficulty) {
		if (setupPopup.Difficulty != difficulty) {		
			setupPopup.Difficulty = difficulty;
			Refresh();
		} else {
			string message = MapDifficultyName(difficulty) + " difficulty\n\n" + MapDifficultyMessage(difficulty);
			Managers.ScreenMgr.Say(message);
		}
	}
	
	public void OpenDesc() {
		if (_campaign == null) return;
		
		// The portrait is the commander stored under the final progress level, the key equal to
		// MaxProgress.
		Card commander = Managers.Card.GetCardByID(_campaign.ProgressCommanders[_campaign.MaxProgress]);
		descPopup.HeaderName = _campaign.Name;
		descPopup.Open(_campaign.Desc, _campaign.LevelDesc, commander.Picture, commander.BundleID);
	}
	
	public void WebLinkTapped() {
		if (_campaign == null) return;
		Application.OpenURL(_campaign.webLink);
	}

	public void EditTapped() {
		Managers.Audio.PlaySound(MissionTappedSound);
		setupPopup.OpenPopup(_campaign);
	}
	
	/// <summary>
	/// The combat manager needs the type and campaign ID before the battle screen opens.
	/// </summary>
	public void BattleTapped() {
		Managers.Combat.CombatType = TCombatType.Campaign;
		Managers.Combat.intID = _campaign.ID;
		Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, string.Empty);
	}
}
