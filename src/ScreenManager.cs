/*
 * Drives screen changes, popups and the shared overlays for the game. Startup shows the loading
 * state and asks for Home. WaitForReady then calls BecameReady, which replays that held request
 * through NavigateTo. NavigateTo picks a scene name and its parameters, starts the fade to black
 * and runs LoadScreen, which waits for the fade, flushes caches, loads the scene, fades back and
 * ends in LoadScreenComplete, where _curScreen takes over _nextScreen. Open and Close keep modal
 * and regular popups on two stacks and show the top one again when the active popup goes. A
 * navigation held back by a completed achievement is stored and replayed from Close once both
 * stacks are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using DorvaDex;

[AddComponentMenu("Tyrant/Managers/Screen Manager")]
public class ScreenManager : GameManager
{
    /// <summary>
    /// Seconds for each fade to or from black, passed to iTween as "time".
    /// </summary>
    public float LoadingFadeTime = 2f;
    public Transform LoadingBG;
    public tk2dSlicedSprite ShadowBG;
    public tk2dSlicedSprite FadeToBlackBG;
    public GameObject TutorialShadow;
    public NavBar MainNav;
    public Popup DefaultInfoPopup;
    public ConfirmPopup confirmPopup;
    public BattleReportsPopup NewReportsPopup;
    public EventPopup SpecialEventPopup;
    public GiftPackagePopup GiftPopup;
    [SerializeField] private GuildQuestPopup guildQuestPopup;
    public NewCardPopup newCardPopup;
    public CardDetailPopup cardDetailPopup;
    public AbilityDetailPopup abilityDetailPopup;
    /// <summary>
    /// Extra seconds WaitForReady keeps the loading state up after the managers report ready,
    /// before BecameReady runs.
    /// </summary>
    public float MinLoadingSeconds = 2f;
    public bool AutoSnapToWholePixels = true;
    /// <summary>
    /// Seconds between automatic whole-pixel snaps; the timer is stopped during each snap and
    /// restarted after it.
    /// </summary>
    public float AutoSnapInterval = 3f;
    public float TutorialLayer = -1200;
    public float NotificationLayer = -1250;
    public float NotificationDisplayTime = 1f;
    public float NotificationFadeTime = .5f;
    public NotificationDisplay NotifyTemplate;
    public KeyboardUtil keyboard;
    private float _screenWidth;
    private float _screenHeight;
    /// <summary>
    /// True while a fade tween runs; LoadScreen waits on it before loading the scene and again
    /// before finishing.
    /// </summary>
    private bool isFading = false;
    /// <summary>
    /// The screen last finished by LoadScreenComplete; _nextScreen holds the requested screen from
    /// NavigateTo until LoadScreenComplete copies it here and resets it to None.
    /// </summary>
    private TScreen _curScreen = TScreen.None;
    private TScreen _nextScreen = TScreen.None;
    /// <summary>
    /// Set by ShowLoading in Startup and cleared by HideLoading; while it is set, NavigateTo only
    /// records the request.
    /// </summary>
    private bool _isLoading = false;
    /// <summary>
    /// Screen, force flag and param, in that order, of a navigation held back by a completed
    /// achievement; Close casts them back by index.
    /// </summary>
    private ArrayList _queuedNavigate;
    /// <summary>
    /// Regular and modal popups waiting under the active one. ResetPopups creates both, so Startup
    /// must run before Open or Close.
    /// </summary>
    private Stack _popupQueue;
    private Stack _popupModalQueue;
    /// <summary>
    /// The popup now shown; null means none, which is what IsPopupOpen reports.
    /// </summary>
    private Popup _activePopup;
    private Popup _defaultInfoInstance;
    private Popup _battleReportsInstance;
    private Popup _specialEventInstance;
    private Popup _giftPackageInstance;
    /// <summary>
    /// Created only when AutoSnapToWholePixels is set at Startup.
    /// </summary>
    private LocalTimer _timerSnapper;
    private tk2dCamera _cam;
    private Dictionary<string, string> _params;
    private bool _switchingScreens;
    private bool _uiLocked;
    /// <summary>
    /// Camera position before the first shake; it stays set afterwards, so later shakes return to
    /// that same rest position.
    /// </summary>
    private Vector3? origPos;

    public float ScreenWidth
    {
        get { return _screenWidth; }
        set { _screenWidth = value; }
    }

    public float ScreenHeight
    {
        get { return _screenHeight; }
        set { _screenHeight = value; }
    }

    public bool SwitchingScreens
    {
		// Set true at the start of every NavigateTo call, including calls that return early, and
		// set false only in LoadScreenComplete.
		get { return _switchingScreens; }
        private set { _switchingScreens = value; }
    }

    public bool IsPopupOpen
    {
        get { return _activePopup != null; }
    }

    public Dictionary<string, string> ScreenParams
    {
        set { _params = value; }
        get { return _params; }
    }

    public tk2dCamera ActiveCamera
    {
        get { return _cam; }
    }

    public TScreen CurrentScreen
    {
        get { return _curScreen; }
    }

    public bool IsUILocked
    {
        get { return _uiLocked; }
    }

    private void Awake()
    {
        // Found here because Startup reads its ScaledResolution for ScreenWidth and ScreenHeight.
        _cam = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
    }

    public override void Startup()
    {
        // Creates the popup stacks that Open, Close and DequeuePopup use.
        ResetPopups();
        ScreenWidth = _cam.ScaledResolution.x;
        ScreenHeight = _cam.ScaledResolution.y;

        // register with the event controller
        Messenger.AddListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
        Messenger.AddListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);
        Messenger.AddListener("GIFT_PACKAGE_AVAILABLE", OnGiftAvailable);

        // Add the snap timer
        if (AutoSnapToWholePixels)
        {
            _timerSnapper = gameObject.AddComponent<LocalTimer>();
            _timerSnapper.Interval = AutoSnapInterval;
            _timerSnapper.NotifyMethod = "OnSnapToWholePixels";
            _timerSnapper.StartTimer();
        }

        // hide the UI while loading
        HideShadow();
        HideNav();
        // Setting _isLoading here makes the NavigateTo below store Home in _nextScreen and return
        // false.
        ShowLoading();
        // The home screen is asked for now and opened once the managers are ready.
        NavigateTo(TScreen.Home);
        StartCoroutine(WaitForReady());

        _status = TManagerStatus.Started;
        // Update skips polling until this is set.
        keyboard = new KeyboardUtil();
    }

    void Update()
    {
        if (keyboard != null)
        {
            keyboard.Update();
        }
    }
    
    public override void Shutdown()
    {
        //remove event listeners
        Messenger.RemoveListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
        Messenger.RemoveListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);
        Messenger.RemoveListener("GIFT_PACKAGE_AVAILABLE", OnGiftAvailable);

        // Clearing both screens lets a later Startup open Home again instead of skipping it as the
        // current screen.
        _isLoading = false;
        isFading = false;
        _curScreen = TScreen.None;
        _nextScreen = TScreen.None;
        HideShadow();
        HideFadeToBlack();
        HideLoading();
        HideNav();
        UnlockUI();
        // Startup adds a new snap timer, so this one goes.
        if (_timerSnapper != null)
        {
            Destroy(_timerSnapper);
        }
        _status = TManagerStatus.Shutdown;
    }

    private void OnEventAvailable()
    {
        // Each of these three handlers makes its popup from the template on first use and reopens
        // the same instance afterwards.
        if (_specialEventInstance == null)
        {
            _specialEventInstance = Instantiate(SpecialEventPopup) as Popup;
        }

        _specialEventInstance.OpenPopup();
    }

    private void OnReportsAvailable()
    {
        if (_battleReportsInstance == null)
        {
            _battleReportsInstance = Instantiate(NewReportsPopup) as Popup;
        }

        _battleReportsInstance.OpenPopup();
    }

    private void OnGiftAvailable()
    {
        if (_giftPackageInstance == null)
        {
            _giftPackageInstance = Instantiate(GiftPopup) as Popup;
        }

        _giftPackageInstance.OpenPopup();
    }

    public void OpenGuildQuest(int id)
    {
        guildQuestPopup.OpenQuestData(id);
    }

    IEnumerator WaitForReady()
    {
        // Polls once per frame, then holds MinLoadingSeconds more, so loading lasts at least that
        // long after readiness.
        while (!DorvaDex.AbstractManagers.IsReady)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(MinLoadingSeconds);

        BecameReady();
    }

    public void BecameReady()
    {
		// HideLoading must run first: it clears _isLoading, without which NavigateTo would return
		// false again.
		HideLoading();
        if (_nextScreen != TScreen.None)
        {
            NavigateTo(_nextScreen);
        }
    }

    void OnSnapToWholePixels()
    {
        // Stops the timer before snapping; SnapToWholePixels restarts it when auto-snap is on, so
        // each interval counts from the end of a snap.
        _timerSnapper.StopTimer();

        SnapToWholePixels();
    }

    public void SnapToWholePixels()
    {
        // Walks every Transform found and passes its local position through ToWholeVector,
        // skipping objects tagged "No Snap".
        foreach (Transform t in FindObjectsOfType(typeof(Transform)) as Transform[])
        {
            if (t.gameObject.tag != "No Snap")
            {
                t.localPosition = t.localPosition.ToWholeVector();
            }
        }

        if (AutoSnapToWholePixels)
        {
            _timerSnapper.StartTimer();
        }
    }

    public void NavigateBack()
    {
        // In battle the back press goes to BACK_BUTTON_PRESSED listeners; in a tutorial or on Home
        // it asks to quit through confirmPopup; anywhere else it goes Home.
        if (_curScreen == TScreen.Battle)
        {
            Messenger.Broadcast("BACK_BUTTON_PRESSED");
            return;
        }

        if (Managers.Tutorial.InTutorial || _curScreen == TScreen.Home)
        {
            confirmPopup.setConfirmCallback(ConfirmedQuit);
            confirmPopup.OpenPopup("Quit Application", "Quit out of the game?");
            return;
        }

        NavigateTo(TScreen.Home);
    }

    public void ConfirmedQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Changes to the new Screen by loading its scene.
    /// </summary>
    /// <param name="screen">The new screen to load</param>
    /// <param name="force">True to force a reload even if the same screen is loaded</param>
    /// <returns>True if the new screen is begining to load, false if not</returns>
    public bool NavigateTo(TScreen screen, bool force = false, string param = "")
    {
        // show the loading screen
        Debug.Log("current level: " + Application.loadedLevelName + ", loading level: " + screen);

        // Store Screen info for the MainLoading Callback
        _nextScreen = screen;

        // Set before any early return below and left set until a LoadScreenComplete runs; a new
        // request also drops any stored one.
        SwitchingScreens = true;
        _queuedNavigate = null;

        // Don't navigate if waiting for completed achievement animation
        if (Managers.Achievement.HasCompleted && !Managers.Tutorial.InTutorial && Application.loadedLevelName != "BootLoader")
        {
            // While a completed achievement is pending outside the tutorial and the BootLoader
            // scene, the achievement is broadcast and this request stored for Close to replay.
            Managers.Achievement.BroadcastCompleted();
            _queuedNavigate = new ArrayList();
            _queuedNavigate.Add(screen);
            _queuedNavigate.Add(force);
            _queuedNavigate.Add(param);

            return false;
        }

        // Before readiness, or while loading is up, only _nextScreen keeps the request, and
        // BecameReady replays it.
        if(_isLoading || ! DorvaDex.AbstractManagers.IsReady)
        {
            Debug.Log("waiting for screen load...");
            return false;
        }

        // Asking for the screen already shown does nothing unless force is true;
        // NavigateTo(TScreen.Home, true) from Home reloads HomeScreen.
        if (!force && _curScreen == screen)
        {
            return false;
        }

        Messenger.Broadcast("SCREEN_NAVIGATING_AWAY");

        // close any open popups
        ResetPopups();

        // Sets isFading, which LoadScreen waits on before it swaps scenes.
        ShowFadeToBlack();

        // load the screen
        _params = new Dictionary<string, string>();
        // Each case sets nav visibility and music, adds any parameters and starts LoadScreen. Some
        // screens share a scene and differ only by parameter: EditDeck loads HomeScreen with
        // edit=1, and Fusion and Dominion load UpgradeScreen with their own key.
        switch (_nextScreen)
        {
		case TScreen.Home:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            StartCoroutine(LoadScreen("HomeScreen"));
            break;

        case TScreen.EditDeck:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            _params.Add("edit", "1");
            StartCoroutine(LoadScreen("HomeScreen"));
            break;

        case TScreen.Commander:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            StartCoroutine(LoadScreen("CommanderScreen"));
            break;

        case TScreen.Mission:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            if(!string.IsNullOrEmpty(param))
			{
				_params.Add("campaign", param);
			}
			
            StartCoroutine(LoadScreen("MissionScreen"));
            break;

        case TScreen.Battle:
            HideNav();

            // A param of "boss" picks boss music; any other value picks combat music.
            if (param == "boss")
                Managers.Audio.PlayBossMusic();
            else
                Managers.Audio.PlayCombatMusic();

            StartCoroutine(LoadScreen("BattleScreen"));
			break;
				
        case TScreen.Hunting:
            ShowNav();
			Managers.Audio.PlayDefaultMusic();
            StartCoroutine(LoadScreen("HuntingScreen"));
			break;
				
        case TScreen.Store:
            ShowNav();
			Managers.Audio.PlayDefaultMusic();
			if(!string.IsNullOrEmpty(param))
			{
				_params.Add("item_id", param);
			}
			
            StartCoroutine(LoadScreen("StoreScreen"));
			break;
				
        case TScreen.Upgrade:
            ShowNav();
			Managers.Audio.PlayDefaultMusic();
            StartCoroutine(LoadScreen("UpgradeScreen"));
			break;
				
        case TScreen.Fusion:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            // Fusion, Dominion and Guild add their key even when param is empty, unlike Mission,
            // Store and Conquest.
            _params.Add("fusion", param);
            StartCoroutine(LoadScreen("UpgradeScreen"));
            break;

        case TScreen.Dominion:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
            _params.Add("dominion", param);
            StartCoroutine(LoadScreen("UpgradeScreen"));
            break;
				
        case TScreen.Guild:
            ShowNav();
			Managers.Audio.PlayDefaultMusic();
			_params.Add("guild", param);
            StartCoroutine(LoadScreen("GuildScreen"));
			break;

        case TScreen.Conquest:
            ShowNav();
            Managers.Audio.PlayDefaultMusic();
			
			if(!string.IsNullOrEmpty(param))
			{
				_params.Add("conquest_zone", param);
			}
			
            StartCoroutine(LoadScreen("ConquestScreen"));
			break;

        // Sandbox, DebugScreen and ResetScreen leave the nav bar as it was.
        case TScreen.Sandbox:
            StartCoroutine(LoadScreen("SandboxScreen"));
			break;
				
        case TScreen.DebugScreen:
            StartCoroutine(LoadScreen("DebugScreen"));
			break;

        case TScreen.ResetScreen:
            StartCoroutine(LoadScreen("ResetScreen"));
            break;
            
        case TScreen.LostConnection:
            HideNav();
            StartCoroutine(LoadScreen("LostConnection"));
            break;
        }

        // True means only that loading began; the screen becomes current in LoadScreenComplete.
        return true;
    }

    IEnumerator LoadScreen(string screenName)
    {
        // Stays locked until LoadScreenComplete unlocks it.
        MainNav.IsLocked = true;

        // Waits for the fade to black started in NavigateTo before swapping scenes.
        while (isFading)
        {
            yield return 0;
        }

        while (!DorvaDex.AbstractManagers.IsReady)
        {
            yield return 0;
        }

        // dump the cache before anything
        DorvaDex.AbstractManagers.AssetBundles.FlushMemory();
        Managers.Sprite.FlushReferenceCounts();
        Resources.UnloadUnusedAssets();

        // Unity finishes this load on the next frame, which is why anchors are bound only after
        // the first yield below.
        SceneManager.LoadScene(screenName);

        // Sets isFading at once, so the loop below runs at least one frame and always binds the
        // anchors.
        HideFadeToBlack();

        bool needAnchors = true;
        while (isFading)
        {
            yield return 0;
            if (needAnchors)
            {
                BindCameraAnchors();
                needAnchors = false;
            }
        }

        LoadScreenComplete();
    }

    void LoadScreenComplete()
    {
        SwitchingScreens = false;

        // Snaps the new scene's transforms at once instead of waiting for the timer.
        SnapToWholePixels();
        Managers.Initialization.Refresh();
        // The button name is the enum name plus "Screen": TScreen.Store selects "StoreScreen",
        // EditDeck selects "EditDeckScreen".
        MainNav.SelectButton(_nextScreen + "Screen");
        if (_nextScreen == TScreen.Mission)
        {
            MainNav.SetMissionHighlight(false);
        }
        else if (_nextScreen == TScreen.Hunting)
        {
            MainNav.SetHuntingHighlight(false);
        }
        else if (_nextScreen == TScreen.Guild)
        {
            MainNav.SetGuildHighlight(false);
        }

        MainNav.IsLocked = false;
        UnlockUI();

        PagedGrid.CheckForTop(true);
        Messenger.Broadcast("SCREEN_LOADED");

        // Only these screens check for announcements and broadcast a completed achievement.
        if (_nextScreen == TScreen.Home || _nextScreen == TScreen.EditDeck ||
            _nextScreen == TScreen.Mission || _nextScreen == TScreen.Hunting ||
            _nextScreen == TScreen.Store || _nextScreen == TScreen.Upgrade ||
            _nextScreen == TScreen.Fusion)
        {
            Messenger.Broadcast("ANNOUNCEMENT_CHECK");

            if (Managers.Achievement.HasCompleted && !Managers.Tutorial.InTutorial)
            {
                Managers.Achievement.BroadcastCompleted();
            }
        }

        // Must run before _curScreen is overwritten, since it tests the screen being left: going
        // from Battle to Conquest after a guild quest fight reopens the quest popup.
        if (Managers.Combat.CombatType == TCombatType.GuildQuest && _curScreen == TScreen.Battle && _nextScreen != TScreen.Battle)
        {
            guildQuestPopup.ReopenQuest();
        }

        _curScreen = _nextScreen;
        _nextScreen = TScreen.None;
    }

    private void BindCameraAnchors()
    {
        // Points every camera anchor in the new scene at the tk2d camera found in Awake, then
        // announces SCREEN_ANCHORED.
        foreach (tk2dCameraAnchor anchor in FindObjectsOfType(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor[])
        {
            anchor.AnchorCamera = _cam.GetComponent<Camera>();
        }

        Messenger.Broadcast("SCREEN_ANCHORED");
    }

    private void ShowLoading()
    {
        _isLoading = true;
    }

    private void HideLoading()
    {
        _isLoading = false;
        // The loading background is destroyed on the first hide and set to null, so later calls
        // only clear the flag.
        if (LoadingBG != null)
        {
            Destroy(LoadingBG.gameObject);
            LoadingBG = null;
        }
    }

    private void ShowFadeToBlack()
    {
        // If the overlay is already opaque no tween starts; FadeToBlackComplete clears isFading at
        // once and, alpha being 1, leaves the overlay active.
        if (FadeToBlackBG.color.a == 1f)
        {
            FadeToBlackComplete();
            return;
        }
        FadeToBlackBG.gameObject.SetActive(true);
        isFading = true;

        // iTween runs a value from 0 to 1 over LoadingFadeTime, calling FadeToBlackCallBack by
        // name each update to set the alpha and FadeToBlackComplete at the end.
        Hashtable data = new Hashtable();
        data.Add("from", 0);
        data.Add("to", 1);
        data.Add("time", LoadingFadeTime);
        data.Add("onupdate", "FadeToBlackCallBack");
        data.Add("oncomplete", "FadeToBlackComplete");
        iTween.ValueTo(gameObject, data);
    }

    private void HideFadeToBlack()
    {
        // The overlay is turned on and the tween runs from opaque to clear, with isFading set
        // before it starts.
        FadeToBlackBG.gameObject.SetActive(true);
        isFading = true;

        Hashtable data = new Hashtable();
        data.Add("from", 1);
        data.Add("to", 0);
        data.Add("time", LoadingFadeTime);
        data.Add("onupdate", "FadeToBlackCallBack");
        data.Add("oncomplete", "FadeToBlackComplete");
        iTween.ValueTo(gameObject, data);
    }

    private void FadeToBlackCallBack(float newValue)
    {
        Color col = new Color(0f, 0f, 0f, newValue);
        FadeToBlackBG.color = col;
    }

    private void FadeToBlackComplete()
    {
        isFading = false;
        // The overlay is turned off only after a fade to fully clear; after a fade to black it
        // stays up.
        if (FadeToBlackBG.color.a == 0f)
        {
            FadeToBlackBG.gameObject.SetActive(false);
        }
    }

    public void UnlockUI()
    {
        _uiLocked = false;

        // Enables every button and swipe element found, whether or not LockUI turned it off.
        foreach (tk2dButton b in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
        {
            b.enabled = true;
        }

        foreach (SwipeElement s in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[])
        {
            s.buttonEnabled = true;
        }
    }

    public void LockUI(List<GameObject> exceptions = null)
    {
        _uiLocked = true;

        foreach (tk2dButton b in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
        {
            b.enabled = false;
        }

        foreach (SwipeElement s in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[])
        {
            s.buttonEnabled = false;
        }

        // Without exceptions everything stays off.
        if (exceptions == null)
        {
            return;
        }

        // Each listed object and all its children get their buttons and swipe elements back on;
        // null entries are skipped.
        foreach (GameObject exception in exceptions)
        {
            if (exception == null)
            {
                continue;
            }

            tk2dButton[] buttons = exception.GetComponentsInChildren<tk2dButton>();
            SwipeElement[] swipes = exception.GetComponentsInChildren<SwipeElement>();

            foreach (tk2dButton b in buttons)
            {
                b.enabled = true;
            }

            foreach (SwipeElement s in swipes)
            {
                s.buttonEnabled = true;
            }
        }
    }

    public void ShowNav()
    {
        MainNav.gameObject.SetActive(true);
    }

    public void HideNav()
    {
        MainNav.gameObject.SetActive(false);
    }

    private void ResetPopups()
    {
        // New stacks drop every queued popup; only the active one receives ClosePopup.
        _popupQueue = new Stack();
        _popupModalQueue = new Stack();

        if (_activePopup != null)
        {
            _activePopup.ClosePopup();
        }

        _activePopup = null;
        HideShadow();
    }

    public int GetTopmostLayer()
    {
        // Gives the z for the next popup: 20 below the active popup's z, or 40 below the shadow's
        // when none is open, as an int. A popup at -100 gives -120; a shadow at -100 gives -140.
        if (_activePopup != null)
        {
            return Convert.ToInt32(_activePopup.transform.position.z - 20f);
        }

        return Convert.ToInt32(ShadowBG.transform.position.z - 40f);
    }

    public void ShowShadow()
    {
        ShadowBG.gameObject.SetActive(true);
    }

    public void HideShadow()
    {
        ShadowBG.gameObject.SetActive(false);
    }

    public void Open(Popup popup)
    {
        // A popup whose priority is at least the active one's is pushed and shown in its place.
        // Otherwise the active one is taken off, the new one opened, then the old one opened
        // again; with active priority 5 and new priority 2, the new popup is stacked and the
        // priority 5 popup ends up shown over it.
        if (_activePopup == null || _activePopup.priority <= popup.priority)
        {
            if (popup.IsModal)
            {
                // add to the modal queue
                _popupModalQueue.Push(popup);
            }
            else
            {
                // add to the regular queue
                _popupQueue.Push(popup);
            }
            
            ReplacePopup(popup);
        }
        else
        {
            // record the active popup
            Popup pop = _activePopup;

            // dequeue active popup
            DequeuePopup(pop);

            // open the popup
            Open(popup);

            // requeue the popup
            Open(pop);
        }

        PagedGrid.CheckForTop(true);
    }

    /// <summary>
    /// HidePopup also hides the shadow; DisplayPopup turns it on again if the new popup is modal.
    /// </summary>
    private void ReplacePopup(Popup popup)
    {
        if (_activePopup != null)
        {
            HidePopup(_activePopup);
        }

        DisplayPopup(popup);
    }

    private void DisplayPopup(Popup popup)
    {
        if (popup.IsModal)
        {
            ShowShadow();
        }

        // Runs before _activePopup changes, so GetTopmostLayer still measures from the popup
        // beneath.
        Center(popup);
        BringToFront(popup);
        _activePopup = popup;
    }

    public void Close(Popup popup)
    {
        if (popup == null)
        {
            return;
        }

        // DequeuePopup then shows whichever popup is now on top of the stacks.
        HidePopup(popup);
        DequeuePopup(popup);
        PagedGrid.CheckForTop(true);

        // execute queued navigate
        if (_queuedNavigate != null && _popupQueue.Count == 0 && _popupModalQueue.Count == 0)
        {
            // Runs only once both stacks are empty.
            NavigateTo((TScreen)_queuedNavigate[0], (bool)_queuedNavigate[1], (string)_queuedNavigate[2]);
        }
    }

    public void CloseActivePopup()
    {
        Close(_activePopup);
    }

    private void HidePopup(Popup popup)
    {
        popup.Hide();
        HideShadow();
    }

    private void DequeuePopup(Popup popup)
    {
        // Pops one entry, from the modal stack for a modal popup or else from the regular one,
        // then shows the top of the modal stack, checked first, or else the top of the regular
        // stack. If that top is the popup just closed, it calls itself again to pop that entry
        // too.
        _activePopup = null;

        if (popup.IsModal && _popupModalQueue.Count > 0)
        {
            // pop the modal
            _popupModalQueue.Pop();
        }
        else if (_popupQueue.Count > 0)
        {
            // pop regular
            _popupQueue.Pop();
        }

        if (_popupModalQueue.Count > 0)
        {
            // reshow the top of the modal stack
            Popup pop = _popupModalQueue.Peek() as Popup;
            if (pop == popup || pop == null)
            {
                // ignore this popup, do it again
                DequeuePopup(pop);
            }
            else
            {
                DisplayPopup(pop);
            }
        }
        else if (_popupQueue.Count > 0)
        {
            // reshow the top of the regular stack
            Popup pop = _popupQueue.Peek() as Popup;

            if (pop == popup || pop == null)
            {
                // ignore this popup, do it again
                DequeuePopup(pop);
            }
            else
            {
                DisplayPopup(pop);
            }
        }
    }

    public void Say(string message)
    {
        Say(string.Empty, message);
    }

    public void Say(string title, string message)
    {
        Say(title, message, null);
    }

    public void Say(string title, string message, Callback closeCallback)
    {
        // Does nothing without a template; otherwise one instance is made on first use and reused,
        // and the shorter overloads pass an empty title and a null callback.
        if (DefaultInfoPopup == null)
        {
            return;
        }

        if (_defaultInfoInstance == null)
        {
            _defaultInfoInstance = Instantiate(DefaultInfoPopup) as Popup;
        }

        _defaultInfoInstance.OpenPopup(title, message, closeCallback);
    }

    private void Center(Popup popup)
    {
        // A popup without an anchor gets one at MiddleCenter. The anchor camera is then set again
        // from the tk2dCamera found at call time, and the anchor is enabled and applied at once.
        tk2dCameraAnchor anchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
        if (anchor == null)
        {
            anchor = popup.gameObject.AddComponent<tk2dCameraAnchor>();
            anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
            anchor.AnchorCamera = ActiveCamera.GetComponent<Camera>();
        }

        anchor.AnchorCamera = (FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).GetComponent<Camera>();
        anchor.enabled = true;
        anchor.ForceUpdateTransform();
    }

    private void BringToFront(Popup popup)
    {
        // Keeps x and y and moves the popup to the z from GetTopmostLayer, passed through
        // ToWholeVector.
        int frontmost = GetTopmostLayer();
        popup.ShowAt(new Vector3(popup.transform.position.x, popup.transform.position.y, frontmost).ToWholeVector());
    }

    public void Notify(string message)
    {
        // Removes any notification already showing; the new one sits at half the camera's native
        // width and half ScreenHeight, on NotificationLayer.
        foreach (NotificationDisplay nd in FindObjectsOfType(typeof(NotificationDisplay)))
        {
            Destroy(nd.gameObject);
        }

        NotificationDisplay disp = Instantiate(NotifyTemplate) as NotificationDisplay;
        disp.transform.position = new Vector3(ActiveCamera.nativeResolutionWidth / 2, ScreenHeight / 2, NotificationLayer);
        disp.Notify(message, NotificationDisplayTime, NotificationFadeTime);
    }

    public void ShakeScreen(float amount, float time)
    {
        // Taken only on the first shake and kept, so repeated or overlapping shakes return to the
        // same rest position.
        if(origPos == null)
            origPos = ActiveCamera.transform.position;

        Hashtable data = new Hashtable();
        // Shakes all three axes by amount over time seconds; at the end iTween calls
        // ShakeScreenComplete on this object.
        data.Add("amount", Vector3.one * amount);
        data.Add("time", time);
        data.Add("oncomplete", "ShakeScreenComplete");
        data.Add("oncompletetarget", gameObject);
        iTween.ShakePosition(ActiveCamera.gameObject, data);
    }

    private void ShakeScreenComplete()
    {
        iTween[] tweens = ActiveCamera.GetComponents<iTween>();
        // The position is restored only when exactly one iTween is left on the camera; with more,
        // another tween is still running and the camera is left alone.
        if (tweens == null || tweens.Length == 1)
        {
            if(origPos != null)
                ActiveCamera.transform.position = (Vector3)origPos;
        }
    }

}
