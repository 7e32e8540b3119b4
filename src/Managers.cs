/*
 * Acts as the static directory of the game's managers and holds startup back while a Sollevia
 * login is pending. RequireComponent makes Unity add each listed manager component to this
 * GameObject. Each static property tagged ManagerAttribute holds one manager, with InitStageArg or
 * CustomHookup as settings for that manager. isWaitingForSolleviaLoginAttempt is set by the
 * BeginLogin overrides and cleared by OnSolleviaLogged or OnSolleviaLoginFailed, which
 * SolleviaJSGameObject calls. Update turns an Escape press into one close or back step, and
 * OutputImageList writes reports that compare loaded card sprites with card picture names.
 */
using DorvaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Managers")]
[RequireComponent(typeof(CardManager))]
[RequireComponent(typeof(PlayerManager))]
[RequireComponent(typeof(MissionManager))]
[RequireComponent(typeof(CombatManager))]
[RequireComponent(typeof(SpriteManager))]
[RequireComponent(typeof(AudioManager))]
[RequireComponent(typeof(CodexManager))]
[RequireComponent(typeof(AssetBundleManager))]
[RequireComponent(typeof(ScreenManager))]
[RequireComponent(typeof(InitializationManager))]
[RequireComponent(typeof(TimeManager))]
[RequireComponent(typeof(NewsManager))]
[RequireComponent(typeof(EffectsManager))]
[RequireComponent(typeof(IAPManager))]
[RequireComponent(typeof(AchievementManager))]
[RequireComponent(typeof(StoreManager))]
[RequireComponent(typeof(StatsManager))]
[RequireComponent(typeof(AuthenticationManager))]
[RequireComponent(typeof(DeckManager))]
[RequireComponent(typeof(DataManager))]
[RequireComponent(typeof(RewardManager))]
[RequireComponent(typeof(LoggingManager))]
[RequireComponent(typeof(FusionManager))]
[RequireComponent(typeof(ItemManager))]
[RequireComponent(typeof(IAPMockManager))]
[RequireComponent(typeof(IAPAppleManager))]
[RequireComponent(typeof(IAPAmazonManager))]
[RequireComponent(typeof(IAPDroidManager))]
[RequireComponent(typeof(IAPWebManager))]
[RequireComponent(typeof(TutorialManager))]
[RequireComponent(typeof(AppManager))]
[RequireComponent(typeof(BuybackManager))]
public class Managers : AbstractManagers
{
	/// <summary>
	/// Static, so the pending-login state is shared across the process rather than held per
	/// instance; while it is true, IsWaitingForLogins stays true.
	/// </summary>
	private static bool isWaitingForSolleviaLoginAttempt;

	[ManagerAttribute(InitStageArg=1)]
	public static ScreenManager ScreenMgr
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static AudioManager Audio
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=1)]
	public static SpriteManager Sprite
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static CombatAbilityManager Ability
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static CombatManager Combat
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static MissionManager Mission
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static PlayerManager Player
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=3)]
	public static CardManager Card
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static ItemManager Item
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static FusionManager Fusion
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static CodexManager Codex
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static AchievementManager Achievement
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static StoreManager Store
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static StatsManager Stats
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=1)]
	public static AuthenticationManager Authentication
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static DeckManager Deck
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static RewardManager Reward
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=1)]
	public static LoggingManager Logging
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=1)]
	public static AnalyticsManager Analytics
	{
		get;
		private set;
	}

	[ManagerAttribute(InitStageArg=2)]
	public static InitializationManager Initialization
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static NewsManager News
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static EffectsManager Effects
	{
		get;
		private set;
	}

	/// <summary>
	/// IAP is typed as the IPurchaseManager interface; its hookup names
	/// InitPlatformPurchaseManager, which picks the concrete component.
	/// </summary>
	[ManagerAttribute(CustomHookup="InitPlatformPurchaseManager")]
	public static IPurchaseManager IAP
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static TutorialManager Tutorial
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static AppManager App
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static GuildManager Guild
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static RaidManager Raid
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static ConquestManager Conquest
	{
		get;
		private set;
	}

	[ManagerAttribute]
	public static BuybackManager Buyback
	{
		get;
		private set;
	}

	protected override bool IsWaitingForLogins
	{
		get
		{
			// True when the base reports a pending login, or when a Sollevia login attempt has
			// started and neither callback has cleared it yet.
			return (base.IsWaitingForLogins ? true : Managers.isWaitingForSolleviaLoginAttempt);
		}
	}

	protected override string _UserID
	{
		get
		{
			return Managers.Authentication.UserID;
		}
	}

	protected override string _Password
	{
		get
		{
			return Managers.Authentication.Password;
		}
	}

	static Managers()
	{
		Managers.isWaitingForSolleviaLoginAttempt = false;
	}

	public Managers()
	{
	}

	protected override void BeginLogin_iPhone()
	{
		// The flag is raised before the base login begins, so the wait is in place from the start
		// of the iPhone login.
		Managers.isWaitingForSolleviaLoginAttempt = true;
		base.BeginLogin_iPhone();
	}

	protected override void BeginLogin_WebGL()
	{
		// Only the Sollevia web build waits for a Sollevia login; other WebGL builds leave the
		// flag unchanged.
		if (AppManager.IsSolleviaWebBuild)
		{
			Managers.isWaitingForSolleviaLoginAttempt = true;
		}
	}

	private IPurchaseManager InitPlatformPurchaseManager()
	{
		// AppInfo.IsAmazonBuild selects IAPAmazonManager; every other build gets IAPDroidManager.
		if (AppInfo.IsAmazonBuild)
		{
			return base.GetComponent<IAPAmazonManager>();
		}
		return base.GetComponent<IAPDroidManager>();
	}

	/// <summary>
	/// Called from SolleviaJSGameObject.OnKongregateAPILoaded once the user, guest or signed in, is
	/// known. Success and failure both end the wait.
	/// </summary>
	public void OnSolleviaLogged()
	{
		Managers.isWaitingForSolleviaLoginAttempt = false;
	}

	public void OnSolleviaLoginFailed()
	{
		Managers.isWaitingForSolleviaLoginAttempt = false;
	}

	private void Update()
	{
		// Unity also reports the Android back button as Escape; during a battle the press is
		// ignored.
		if (Input.GetKeyDown(KeyCode.Escape) && Managers.ScreenMgr.CurrentScreen != TScreen.Battle)
		{
			// The checks run in priority order and each action returns, so one press closes at
			// most one layer. An unlocked popup goes first, then the card detail, then the ability
			// detail; only when none of these is open does it navigate back. A locked UI skips the
			// popup branch and falls through to the later checks.
			if (Managers.ScreenMgr.IsPopupOpen && !Managers.ScreenMgr.IsUILocked)
			{
				Managers.ScreenMgr.CloseActivePopup();
				return;
			}
			if (Managers.ScreenMgr.cardDetailPopup.isOpen)
			{
				Managers.ScreenMgr.cardDetailPopup.CloseDetail();
				return;
			}
			if (!Managers.ScreenMgr.abilityDetailPopup.isOpen)
			{
				Managers.ScreenMgr.NavigateBack();
			}
			else
			{
				Managers.ScreenMgr.abilityDetailPopup.CloseDetail();
			}
		}
	}

	public static void OutputImageList()
	{
		// Both dictionaries act as sets with a dummy true value: strs holds loaded card sprite
		// names and strs1 holds used card picture names.
		Dictionary<string, bool> strs = new Dictionary<string, bool>();
		Dictionary<string, bool> strs1 = new Dictionary<string, bool>();
		string empty = string.Empty;
		Dictionary<string, SpriteInfo> spritesOfType = Managers.Sprite.GetSpritesOfType(TSprite.Card);
		// Builds a newline-separated list of each distinct card sprite name, in dictionary
		// enumeration order.
		foreach (KeyValuePair<string, SpriteInfo> keyValuePair in spritesOfType)
		{
			if (strs.ContainsKey(keyValuePair.Value.Name))
			{
				continue;
			}
			object[] name = new object[] { empty, keyValuePair.Value.Name, "\n" };
			empty = string.Concat(name);
			strs.Add(keyValuePair.Value.Name, true);
		}
		// Each of the four reports overwrites a fixed text file, so every run rewrites all four.
		System.IO.File.WriteAllText("/Users/devuser/Desktop/loaded_card_images.txt", empty);
		empty = string.Empty;
		List<Card> allCards = Managers.Card.GetAllCards();
		foreach (Card card in allCards)
		{
			// The picture name is lowercased, and its last four characters are dropped when they
			// appear in the extension list. For example, "Hero.PNG" becomes "hero.png", its ending
			// ".png" is found, and "hero" remains.
			string lower = card.Picture.ToLower();
			string str = ".jpg.png.bmp.gif.swf";
			string str1 = lower.Substring(lower.Length - 4, 4);
			if (str.IndexOf(str1) != -1)
			{
				lower = lower.Substring(0, lower.Length - 4);
			}
			if (strs1.ContainsKey(lower))
			{
				continue;
			}
			object[] objArray = new object[] { empty, lower, "\n" };
			empty = string.Concat(objArray);
			strs1.Add(lower, true);
		}
		System.IO.File.WriteAllText("/Users/devuser/Desktop/used_card_images.txt", empty);
		string empty1 = string.Empty;
		// Loaded sprite names with no matching used picture name go to the orphan-loaded file; the
		// next loop does the reverse for the orphan-used file.
		foreach (string key in strs.Keys)
		{
			if (strs1.ContainsKey(key))
			{
				continue;
			}
			object[] objArray1 = new object[] { empty1, key, "\n" };
			empty1 = string.Concat(objArray1);
		}
		System.IO.File.WriteAllText("/Users/devuser/Desktop/orphan_loaded_images.txt", empty1);
		empty1 = string.Empty;
		foreach (string str2 in strs1.Keys)
		{
			if (strs.ContainsKey(str2))
			{
				continue;
			}
			object[] objArray2 = new object[] { empty1, str2, "\n" };
			empty1 = string.Concat(objArray2);
		}
		System.IO.File.WriteAllText("/Users/devuser/Desktop/orphan_used_images.txt", empty1);
	}
}
