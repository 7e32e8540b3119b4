/*
 * Most tests boot the game against the GameBoot.WithServer server, and one uses the
 * ManagerReplyTests Loopback. They drive the platform's entry points the way plugins and pages
 * would: portal API events, SendMessage by method name, finger taps and key presses. Results are
 * checked through labels, PlayerPrefs, captured console output, events recorded by the server and
 * the loaded scene name. Output, Shows and PressBack are the shared helpers, and tests not booting
 * a server call Engine.Reset first.
 */
#define DEBUG_BUILD
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform's services around the game: the portal sign-in, Facebook, analytics and logging,
/// build and version, push tokens, and the splash and boot progress.
/// </summary>
public class PlatformTests
{
	/// <summary>What the program writes to the console while the action runs.</summary>
	internal static string Output(Action action)
	{
		// Kept so the finally block restores the console even if the action throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// The synchronized wrapper serializes writes from more than one thread into the one
		// StringWriter.
		Console.SetOut(TextWriter.Synchronized(output));
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		// Read after the restore; if nothing was written, this is an empty string.
		return output.ToString();
	}

	[Fact]
	public void PortalReadyForAGuestShowsInactiveAndTheButtonOpensTheWindow()
	{
		GameBoot.WithServer(server =>
		{
			Managers managers = GameBoot.Boot(server.Url);
			// Set beforehand so the test can see that the user change removes it.
			PlayerPrefs.SetString("no_sync", "1");
			GameObject portal = new GameObject("Kongregate");
			portal.AddComponent<DontDestroyOnLoad>();
			// The managers reference is wired by hand, as the scene would do.
			portal.AddComponent<SolleviaGameObject>().managers = managers;
			SolleviaButton button = new GameObject("SolleviaButton").AddComponent<SolleviaButton>();
			button.activeLabel = button.gameObject.AddComponent<tk2dTextMesh>();
			// One zero-length frame lets the new components run before any events fire.
			Engine.Step(0f);

			KongregateAPI api = KongregateAPI.GetAPI();
			api.FireEvent(KongregateAPI.ReadyEvent);
			button.OnSolleviaButton();
			// For a guest, ready followed by a user change leaves the label at "Inactive" in red.
			// It also clears no_sync and sollevia_done and carries the boot on to HomeScreen.
			api.FireEvent("SOLLEVIA_API_EVENT_USER_CHANGED");

			Assert.Equal("Inactive", button.activeLabel.text);
			Assert.Equal(Color.red, button.activeLabel.color);
			Assert.True(api.WindowOpened);
			Assert.False(PlayerPrefs.HasKey("no_sync"));
			Assert.False(PlayerPrefs.HasKey("sollevia_done"));
			Assert.True(GameBoot.Reaches("HomeScreen"));
		});
	}

	[Fact]
	public void ReplyForcingThePortalSignInOpensItsWindowOnceTheMessageIsClosed()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			new GameObject("Kongregate").AddComponent<SolleviaGameObject>();
			KongregateAPI api = KongregateAPI.GetAPI();
			api.FireEvent(KongregateAPI.ReadyEvent);

			// force_sollevia_login 1 opens a single popup titled "Invalid Credentials". The portal
			// window opens only once that popup is closed.
			new APIResponse(new JSONObject(Loopback.Reply("update", "\"force_sollevia_login\":1")));
			Assert.True(Managers.Authentication.ForcedSolleviaLogin);
			Popup info = (Popup)UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Single();
			Assert.Equal("Invalid Credentials", info.TitleTextSlot.text);
			Assert.False(api.WindowOpened);
			info.CloseButtonTapped();
			Assert.True(api.WindowOpened);
		});
	}

	[Fact]
	public void PageSigningInAnotherUserOnceReadyResetsTheGame()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			GameObject page = new GameObject("SolleviaJS");
			SolleviaJSGameObject js = page.AddComponent<SolleviaJSGameObject>();
			// The private managers field is set by reflection to the scene's Managers object.
			typeof(SolleviaJSGameObject).GetField("managers", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(js, UnityEngine.Object.FindObjectOfType(typeof(Managers)));

			// The payload is "id|name|token", so userId becomes 7. The first sign-in keeps the
			// game on HomeScreen.
			page.SendMessage("OnKongregateAPILoaded", "7|ace|token7");
			Assert.Equal(7, SolleviaJSGameObject.userId);
			Assert.True(SolleviaJSGameObject.IsEverLogged);
			Assert.Equal("HomeScreen", Application.loadedLevelName);

			// A different user signing in afterwards takes the game to ResetScreen.
			page.SendMessage("OnKongregateUserSignedIn", "8|bea|token8");
			Assert.Equal("bea", SolleviaJSGameObject.username);
			Assert.True(GameBoot.Reaches("ResetScreen"));
		});
	}

	[Fact]
	public void FacebookInitEndsTheStartup()
	{
		GameBoot.WithServer(server =>
		{
			// The whole boot runs inside Output, so its "FB init" log line is captured.
			string output = Output(() => GameBoot.BootHome(server));
			Assert.Contains("[Log] FB init", output);
		});
	}

	[Fact]
	public void AnalyticsEventsAreRecordedOnTheServer()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			Managers.Analytics.LogEvent("buyFortressRepair", new Dictionary<string, object> { { "cost", 5 } });
			// The flag true is recorded as sub_category "1", and 4 as item_id "4".
			Managers.Analytics.addClientEvent("openStore", true, 4);
			Assert.True(Engine.RunUntil(() => server.Events.Any(e => e["category"] == "openStore"), 30f));

			List<GameServer.ServerEvent> events = server.Events.Where(e => e.Message == "recordEvent").ToList();
			// This tutorial event comes from the boot, not from the two calls above.
			Assert.Contains(events, e => e["category"] == "tutorial" && e["item_id"] == "10");
			// The int 5 in the dictionary is recorded as the string "5".
			Assert.Equal("5", events.Single(e => e["category"] == "buyFortressRepair")["cost"]);
			GameServer.ServerEvent open = events.Single(e => e["category"] == "openStore");
			Assert.Equal("1", open["sub_category"]);
			Assert.Equal("4", open["item_id"]);
		});
	}

	[Fact]
	public void LoggingWritesOnlyTheListedTiersAndChannels()
	{
		using (ManagerReplyTests.Start())
		{
			LoggingManager logging = Managers.Logging;
			// Only the Default tier and the Network channel are listed. The Network error prints,
			// while the Assets message is dropped even though its tier matches.
			logging.ActiveTiers = new[] { TTier.Default };
			logging.ActiveChannels = new[] { TChannel.Network };
			string output = Output(() =>
			{
				logging.Log(TTier.Default, TChannel.Network, TVerbosity.Error, "server lost");
				logging.Log(TTier.Default, TChannel.Assets, TVerbosity.Normal, "bundle loaded");
				SLog.Default.Exception("save failed", new IOException("disk full"));
			});
			Assert.Contains("[Error] server lost", output);
			// SLog's exception line includes the tier in brackets and the exception type name.
			Assert.Contains("[Error] [Default]save failed. Exception IOException", output);
			Assert.DoesNotContain("bundle loaded", output);
		}
	}

	[Fact]
	public void BuildInfoHidesItselfOutsideDevMode()
	{
		// No server is booted here, so the engine is reset by hand.
		Engine.Reset();
		BuildInfo info = new GameObject("BuildInfo").AddComponent<BuildInfo>();
		Assert.True(Engine.RunUntil(() => !info.gameObject.activeSelf, 1f));
	}

	[Fact]
	public void VersionCheckAnnouncesTheServersVersion()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			int heard = 0;
			Messenger.AddListener("VERSION_UPDATED", () => heard++);
			// The reply arrives over frames. VERSION_UPDATED fires exactly once, and the game
			// stays on HomeScreen.
			Managers.Initialization.GetVersion();
			Assert.True(Engine.RunUntil(() => heard == 1, 30f));
			Assert.Equal("1", Managers.Initialization.LastVersionResponse.Response.Version);
			Assert.Equal("HomeScreen", Application.loadedLevelName);
		});
	}

	[Fact]
	public void PushTokensFromThePluginReachTheServer()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			// The Android and iOS push callbacks are called by method name, as the native plugins
			// would. They are recorded as platform Droid and iOS respectively.
			Managers.Initialization.gameObject.SendMessage("registrationSucceededEvent", "droid-token");
			Managers.Initialization.gameObject.SendMessage("onRegisterNotificationSuccess", "ios-token");
			Assert.True(Engine.RunUntil(() => server.Events.Count(e => e.Message == "setDeviceToken") == 2, 30f));

			List<GameServer.ServerEvent> tokens = server.Events.Where(e => e.Message == "setDeviceToken").ToList();
			Assert.Contains(tokens, e => e["platform"] == "Droid" && e["device_token"] == "droid-token");
			Assert.Contains(tokens, e => e["platform"] == "iOS" && e["device_token"] == "ios-token");
		});
	}

	[Fact]
	public void TapFadesTheSplashScreenOut()
	{
		Engine.Reset();
		SplashScreen splash = new GameObject("Splash").AddComponent<SplashScreen>();
		splash.image = new GameObject("Image").AddComponent<tk2dSprite>();
		splash.image.transform.parent = splash.transform;
		// A tap with finger 0 fades the splash out. It deactivates within one second, leaving the
		// image opaque black.
		FingerGestures.FireFingerTap(0, Vector2.zero);
		Assert.True(Engine.RunUntil(() => !splash.gameObject.activeSelf, 1f));
		Assert.Equal(new Color(0f, 0f, 0f, 1f), splash.image.color);
	}

	[Fact]
	public void ScreenLoaderLoadsTheBootScene()
	{
		Engine.Reset();
		new GameObject("Loader").AddComponent<ScreenLoader>();
		// A single zero-length frame is enough for the loader to load BootLoader.
		Engine.Step(0f);
		Assert.Equal("BootLoader", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressBarFollowsTheStartupTo100()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			GameObject bar = new GameObject("InitProgress");
			// Inactive while being wired, so the InitProgressBar has its progress set when it
			// first runs. The fill starts at 0 and must reach FullWidth within 60 seconds.
			bar.SetActive(false);
			ProgressBar progress = bar.AddComponent<ProgressBar>();
			progress.Fill = bar.AddComponent<tk2dSlicedSprite>();
			bar.AddComponent<InitProgressBar>().progress = progress;
			bar.SetActive(true);
			Assert.Equal(0f, progress.Fill.dimensions.x);
			Assert.True(Engine.RunUntil(() => progress.Fill.dimensions.x == progress.FullWidth, 60f));
		});
	}

	/// <summary>Steps frames until the screen has loaded and shows, for ten seconds at most.</summary>
	static bool Shows(TScreen screen)
	{
		return Engine.RunUntil(() => Managers.ScreenMgr.CurrentScreen == screen, 10f);
	}

	/// <summary>Presses the back key for one frame.</summary>
	static void PressBack()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.Step(0.05f);
		Engine.Step(0.05f);
	}

	[Fact]
	public void BackKeyClosesTheTopLayerFirstThenGoesHomeThenAsksToQuit()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			ScreenManager screens = Managers.ScreenMgr;
			Assert.True(Shows(TScreen.Home));
			Managers.Tutorial.SendEvent("nav", "deck");
			screens.NavigateTo(TScreen.Mission);
			Assert.True(Shows(TScreen.Mission));
			// Three layers are opened: a Say popup, the card detail and the ability detail. Back
			// closes them in that order, then leaves Mission for Home, then asks to quit.
			screens.Say("Title", "Some text");
			screens.cardDetailPopup.ShowDetail(1);
			screens.abilityDetailPopup.gameObject.SetActive(true);

			PressBack();
			Assert.False(screens.IsPopupOpen);
			Assert.True(screens.cardDetailPopup.isOpen);
			PressBack();
			Assert.False(screens.cardDetailPopup.isOpen);
			Assert.True(screens.abilityDetailPopup.isOpen);
			PressBack();
			Assert.False(screens.abilityDetailPopup.isOpen);
			Assert.Equal("MissionScreen", Application.loadedLevelName);
			PressBack();
			Assert.True(Shows(TScreen.Home));
			PressBack();
			Assert.Equal("Quit out of the game?", screens.confirmPopup.DetailTextSlot.text.Trim());
			// Confirming the quit prompt sets Engine.QuitRequested.
			screens.confirmPopup.OKTapped();
			Assert.True(Engine.QuitRequested);
		});
	}
}
