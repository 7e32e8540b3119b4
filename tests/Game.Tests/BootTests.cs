using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, as the host joins it, against the game server stand-in on a loopback port.
/// </summary>
public class BootTests
{
	static void WithServer(Action<GameServer.Server> test)
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		try
		{
			test(server);
		}
		finally
		{
			server.Stop();
		}
	}

	static bool Reaches(string scene)
	{
		return Engine.RunUntil(() => Application.loadedLevelName == scene, 120f);
	}

	[Fact]
	public void BootReachesHomeScreenWithThePlayersData()
	{
		WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			Assert.True(Reaches("HomeScreen"));
			GameServer.Player player = server.FindPlayer(PlayerPrefs.GetString("user_id"));
			Assert.Equal(player.Gold, Managers.Player.Gold);
			Assert.Equal(player.Name, Managers.Player.PlayerName);
			Assert.NotEmpty(Managers.Card.GetAllCards());
			Assert.NotEmpty(Managers.Deck.Inventory);
		});
	}

	[Fact]
	public void SecondBootReusesTheCredentials()
	{
		WithServer(server =>
		{
			string dataPath = GameBoot.NewDataPath();
			GameBoot.Boot(server.Url, dataPath);
			Assert.True(Reaches("HomeScreen"));
			string userId = PlayerPrefs.GetString("user_id");

			GameBoot.Boot(server.Url, dataPath);
			Assert.True(Reaches("HomeScreen"));
			Assert.Equal(userId, PlayerPrefs.GetString("user_id"));
			Assert.Equal(userId, server.Events.Last(e => e.Message == "getUserAccount").UserId);
		});
	}

	[Fact]
	public void DeadServerLeadsToLostConnection()
	{
		WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			Assert.True(Engine.RunUntil(() => Managers.Authentication.Status == TManagerStatus.Started, 60f));
			server.Stop();
			Assert.True(Reaches("LostConnection"));
		});
	}

	[Fact]
	public void ChangedVersionLeadsToResetScreen()
	{
		WithServer(server =>
		{
			GameBoot.Boot(server.Url);
			Assert.True(Engine.RunUntil(() => Managers.Authentication.Status == TManagerStatus.Started, 60f));
			server.Version = "2";
			Assert.True(Reaches("ResetScreen"));
		});
	}
}
