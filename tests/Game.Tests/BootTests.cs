/*
 * Most tests boot against the server's URL inside GameBoot.WithServer, either all the way home or
 * only until authentication has started. Some then change the server, by stopping it or raising
 * its version, and check which scene the game reaches. Other tests reboot on the same data path,
 * destroy the managers, or check the boot scene's popups and notifications.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, as the host joins it, against the game server stand-in on a loopback port.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootReachesHomeScreenWithThePlayersData()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			Assert.Equal(player.Gold, Managers.Player.Gold);
			Assert.Equal(player.Name, Managers.Player.PlayerName);
			Assert.NotEmpty(Managers.Card.GetAllCards());
			Assert.NotEmpty(Managers.Deck.Inventory);
		});
	}

	[Fact]
	public void SecondBootReusesTheCredentials()
	{
		GameBoot.WithServer(server =>
		{
			// Both boots use the same data path, and the user_id stored by the first must still be
			// there after the second.
			string dataPath = GameBoot.NewDataPath();
			GameBoot.BootHome(server, dataPath);
			string userId = PlayerPrefs.GetString("user_id");

			GameBoot.BootHome(server, dataPath);
			Assert.Equal(userId, PlayerPrefs.GetString("user_id"));
			Assert.Equal(userId, server.Events.Last(e => e.Message == "getUserAccount").UserId);
		});
	}

	[Fact]
	public void DeadServerLeadsToLostConnection()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			Assert.True(Engine.RunUntil(() => Managers.Authentication.Status == TManagerStatus.Started, 60f));
			// Stopping the server once authentication has started must lead to the LostConnection
			// scene.
			server.Stop();
			Assert.True(GameBoot.Reaches("LostConnection"));
		});
	}

	[Fact]
	public void DestroyAllManagersClearsThemAndTheirObject()
	{
		using (ManagerReplyTests.Start())
		{
			Managers managers = (Managers)UnityEngine.Object.FindObjectOfType(typeof(Managers));
			managers.DestroyAllManagers();
			Engine.Step(0.05f);
			Assert.Null(Managers.Popup);
			Assert.Null(Managers.ScreenMgr);
			// The Managers object is destroyed after the frame; Unity's == null is true for a
			// destroyed object.
			Assert.True(managers == null);
		}
	}

	[Fact]
	public void ChangedVersionLeadsToResetScreen()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			Assert.True(Engine.RunUntil(() => Managers.Authentication.Status == TManagerStatus.Started, 60f));
			// A version change seen after authentication leads to the reset screen.
			server.Version = "2";
			Assert.True(GameBoot.Reaches("ResetScreen"));
		});
	}

	[Fact]
	public void SayAndNotifyShowOnTheBootScenesPopups()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			bool closed = false;
			Managers.ScreenMgr.Say("Title", "Some text", () => closed = true);
			// Say shows the only Popup in the scene, and closing it runs the callback and leaves
			// no popup open.
			Popup info = (Popup)UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Single();
			Assert.True(Managers.ScreenMgr.IsPopupOpen);
			Assert.Equal("Title", info.TitleTextSlot.text);
			Assert.Equal("Some text", info.DetailTextSlot.text.Trim());
			info.CloseButtonTapped();
			Assert.True(closed);
			Assert.False(Managers.ScreenMgr.IsPopupOpen);

			Managers.ScreenMgr.Notify("Music Enabled");
			NotificationDisplay note = (NotificationDisplay)UnityEngine.Object.FindObjectOfType(typeof(NotificationDisplay));
			Assert.Equal("Music Enabled", note.Message.text);
			// The notification destroys itself within five seconds, and a second Notify makes a
			// new one.
			Assert.True(Engine.RunUntil(() => note == null, 5f));
			Managers.ScreenMgr.Notify("Sound Enabled");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(NotificationDisplay)));

			// The new reports message opens a BattleReportsPopup, which is then the only popup in
			// the scene.
			Messenger.Broadcast("NEW_REPORTS_AVAILABLE");
			Assert.IsType<BattleReportsPopup>(UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Single());
		});
	}
}
