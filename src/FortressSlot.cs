/*
 * Draws one fortress slot: its card or core image, health bar, dead overlay and repair button. For
 * the core slot, it also shows a battleground effect icon with a countdown. SetSlot stores the
 * slot state and redraws everything. OnTapRepair and OnTapButton pass that stored state on to the
 * repair popup and the fortress controller. A LocalTimer is added on first use and calls
 * UpdateTime by name every refreshInterval seconds while an effect runs.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;
using static DorvaDex.AbstractManagers;

public class FortressSlot : MonoBehaviour {
	private const string	CORE_IMG = "robotcore.jpg";
	private const int		CORE_BUNDLE = 1001;
	
	[SerializeField]
	private FortressController	controller;
	[SerializeField]
	private tk2dSprite			image;
	[SerializeField]
	private tk2dSprite			deadOverlay;
	[SerializeField]
	private GaugeBar			healthBar;
    [SerializeField]
	private WebLoadingSprite    bgePicture;  
	[SerializeField]
	private tk2dButton			repairButton;
	[SerializeField]
	private FortressRepairPopup	repairPopup;
    [SerializeField]
    private UICard              card;
    [SerializeField]
    private tk2dTextMesh        time;
    [SerializeField]
    private ProgressBar         timeBar;
    private LocalTimer          _timer;

	private int		_slotID;
	private int		_cardID;
	private int		_health;
	private int		_maxHealth;
	private bool	_isMyGuild;
    private int     _bge;
    private long    _bgeEnd;

	public UICard Card {
		get {
			return card;
		}
	}

	public int SlotID {
		get {
			return _slotID;
		}
	}

	private void Awake() {
		// The image starts fully transparent, so no picture shows until SetSlot chooses one.
		image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

    public float refreshInterval = 1.0f;

	public void SetSlot(int id, int card, int health, int maxHealth, bool isMyGuild, bool buttonEnabled, bool canRepair = true, int bge = 0, long bgeEnd = 0, bool bgeAlert = false) {
		_slotID   = id;
		_cardID   = card;
		_health   = health;
		_maxHealth = maxHealth;
		_isMyGuild = isMyGuild;
        _bge       = bge;
        _bgeEnd    = bgeEnd;

		// Slot 1 always shows the core image, whatever its card is. Any other slot with card 0
		// stays transparent.
		if (_slotID == 1) {
			image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			Managers.Sprite.SwapSprite(image, TSprite.Card, CORE_IMG, CORE_BUNDLE);
		} else if (_cardID == 0) {
			image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		} else {
			image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			Tyrant.Data.Card cardData = Managers.Card.GetCardByID(_cardID);
			Managers.Sprite.SwapSprite(image, TSprite.Card, cardData.Picture, cardData.BundleID);
		}

        if (bgePicture != null)
        {
            if (_timer == null)
            {
                _timer = gameObject.AddComponent<LocalTimer>();
                _timer.Interval = refreshInterval;
                // The timer invokes the method with this exact name, so renaming UpdateTime would
                // stop the countdown.
                _timer.NotifyMethod = "UpdateTime";
            }

            // The countdown runs only for slot 1, with an effect ID above zero that has not
            // reached its end time. Otherwise, the player's own guild sees an alert or blank icon,
            // other guilds see none, and the timer stops.
            if (_slotID == 1 && _bge > 0 && GameTime.seconds < _bgeEnd)
            {
                var bgeData = Managers.Guild.GetBGEData(_bge);
                bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/" + bgeData.webPicture, true);
                timeBar.gameObject.SetActive(true);

                _timer.StartTimer();
                UpdateTime();
            }
            else
            {
                if (_isMyGuild)
                {
                    if (bgeAlert)
                    {
                        bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/bge_exclamation.png", true);
                    }
                    else
                    {
                        bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/bge_blank.png", true);
                    }
                }
                else
                {
                    bgePicture.SetSprite(TSprite.UI, "blank_pixel", null, true);
                }
                timeBar.gameObject.SetActive(false);

                _timer.StopTimer();
            }
        }

		if (healthBar != null) {
			healthBar.Capacity = _maxHealth;
			healthBar.SetValue(_health);
		}

		if (deadOverlay != null) {
			// The dead overlay appears only at exactly zero health.
			deadOverlay.gameObject.SetActive(_health == 0);
		}

		if (repairButton != null) {
			// The repair button shows only when repair is allowed and the slot is below max
			// health.
			if (canRepair && _health < _maxHealth) {
				repairButton.gameObject.SetActive(true);
			} else {
				repairButton.gameObject.SetActive(false);
			}
		}

		if(Card != null) {
			Card.LoadCard(Managers.Card.GetCardByID(_cardID));
		}

		GetComponent<tk2dButton>().enabled = buttonEnabled;
	}

    private void UpdateTime()
    {
        var bgeData = Managers.Guild.GetBGEData(_bge);
        var cur = GameTime.seconds;
        var delta = _bgeEnd - cur;

        // For example, end 5000 and now 4880 fill the bar 120 of the effect's duration and show
        // 120 seconds left. Once the end time has passed, the icon is reset, the bar is hidden and
        // the timer stops.
        timeBar.SetValue((int)delta, bgeData.duration);
        time.text = FormatUtils.TimeConcise(delta) + " left";

        if(_bgeEnd < cur) {
            // reset
            bgePicture.SetSprite(TSprite.UI, "blank_pixel", "icons/bge_blank.png", true);
            timeBar.gameObject.SetActive(false);
            _timer.StopTimer();
        }
    }

	public void OnTapRepair() {
		repairPopup.OpenRepair(_slotID, _health, _maxHealth);
	}

	public void OnTapButton() {
		controller.OnFortressTapped(_slotID, _cardID, _isMyGuild);
	}
}
