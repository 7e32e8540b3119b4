/*
 * Each test boots to the home screen inside GameBoot.WithServer, builds the arena pieces it needs
 * with MissionScreen.Build, and drives them by calling their tap handlers directly.
 * Engine.RunUntil advances frames until a condition holds or the time limit runs out, so its
 * result is asserted wherever an outcome must arrive. The server's Events list records the
 * requests it receives and is used to count or find calls. Two helpers count arena polls and read
 * the popup that the screen manager holds as open.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The arena (its matchmaking and battle, the player's standing, the choice of a name), the battle
/// reports announced after a screen loads, and the sort of the ranking tables, against the server
/// stand-in. The arena's scene is not in the code: the tests put its controller and panels on
/// objects as it would.
/// </summary>
public class ArenaTests
{
	/// <summary>
	/// Counts the updateArena requests the server has received so far; the matchmaking test
	/// compares this count before and after cancelling.
	/// </summary>
	static int Polls(GameServer.Server server)
	{
		return server.Events.Count(e => e.Message == "updateArena");
	}

	static Popup ActivePopup()
	{
		// Reads ScreenMgr's _activePopup field, so a test can check which popup is in front.
		return MissionScreen.Get<Popup>(Managers.ScreenMgr, "_activePopup");
	}

	[Fact]
	public void MatchmakingPollsUntilAMatchAndItsBattleStarts()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// With two polls needed for a match, the first search can be cancelled after one poll,
			// and the second search then takes two more.
			server.ArenaPollsToMatch = 2;
			ArenaController arena = MissionScreen.Build<ArenaController>();
			// One frame lets the controller start; the test then waits for its getArenaData
			// request before tapping Battle.
			Engine.Step(0.05f);
			Assert.True(Engine.RunUntil(() => server.Events.Exists(e => e.Message == "getArenaData"), 10f));

			arena.BattleTapped();
			Assert.True(Engine.RunUntil(() => Polls(server) == 1, 10f));
			Assert.Same(arena.MatchmakingDisplay, ActivePopup());
			arena.MatchmakingDisplay.CancelTapped();
			// The cancel counts as received once the server's player shows ArenaPolls of -1.
			Assert.True(Engine.RunUntil(() => player.ArenaPolls == -1, 10f));
			// The condition never holds, so this just runs six seconds of frames; the poll count
			// staying at 1 shows the cancel stopped polling.
			Engine.RunUntil(() => false, 6f);
			Assert.Equal(1, Polls(server));
			Assert.False(arena.MatchmakingDisplay.gameObject.activeSelf);

			arena.BattleTapped();
			Assert.Equal(TCombatType.Arena, Managers.Combat.CombatType);
			Assert.True(MissionScreen.Reaches("BattleScreen"));
			// The one poll from the cancelled search plus the two the server needs for a match
			// gives 3.
			Assert.Equal(3, Polls(server));
			BattleUIController battle = MissionScreen.BattleScreen();
			Assert.True(Engine.RunUntil(() => MissionScreen.Hand(battle).Length == 3, 20f));
			Assert.Equal(player.Battle.Id, Managers.Combat.BattleID);
			Assert.Equal("Warlord", battle.EnemyArea.PlayerNameLabel.text);

			MissionScreen.Hand(battle)[0].OnTapped();
			// Playing the first of the three cards must reach the server as the player's first
			// turn.
			Assert.True(Engine.RunUntil(() => player.Battle.PlayerTurns == 1, 10f));
		});
	}

	[Fact]
	public void StandingShowsTheRewardedBattlesLeftOrTomorrowsGold()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// Rating, battles fought and battles rewarded are set on the server's player before
			// the panel asks for arena data, so the reply carries them.
			player.Rating = 1200;
			player.BattlesFought = 3;
			player.BattlesRewarded = 10;
			BattleInfoPanel panel = MissionScreen.Build<BattleInfoPanel>();

			Managers.Combat.GetArenaData();
			Assert.True(Engine.RunUntil(() => panel.RewardsText.text == "3 of 10 battles", 10f));
			Assert.Equal("Player " + player.UserId, panel.PlayerName.text);
			Assert.Equal("1200", panel.ArenaRating.text);
			// For 3 of 10 the rewards bar is 35 wide, compared to three decimal places.
			Assert.Equal(35f, panel.RewardsBar.dimensions.x, 3);

			// Once battles fought pass the rewarded count, 11 against 10, the text switches and
			// the bar is hidden.
			player.BattlesFought = 11;
			Managers.Combat.GetArenaData();
			Assert.True(Engine.RunUntil(() => panel.RewardsText.text == "More Gold tomorrow", 10f));
			Assert.False(panel.RewardsBar.gameObject.activeSelf);
		});
	}

	[Fact]
	public void ArenaAsksForANameUntilTheServerTakesOne()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// The server grants one name change, and ForceRefresh must bring it to the client
			// before the arena is built, because the arena opens the name popup after one frame
			// without a tap.
			player.NameChanges = 1;
			Managers.Initialization.ForceRefresh();
			Assert.True(Engine.RunUntil(() => Managers.Player.NameChanges == 1, 10f));
			ArenaController arena = MissionScreen.Build<ArenaController>();
			Engine.Step(0.05f);
			PlayerNamePopup popup = arena.SelectPlayerName;
			Assert.Same(popup, ActivePopup());

			popup.OKTapped();
			// OK with an empty field keeps the popup open and shows the prompt; the text is
			// compared trimmed.
			Assert.True(Engine.RunUntil(() => popup.DetailTextSlot.text.Trim() == "Please enter a name", 10f));
			Assert.Same(popup, ActivePopup());

			// Tapping the field opens the on-screen keyboard; its text is set directly, and one
			// frame lets the field take it up before OK.
			popup.NameField.TextboxTapped();
			TouchScreenKeyboard.Last.text = "Zed";
			Engine.Step(0.05f);
			popup.OKTapped();
			Assert.True(Engine.RunUntil(() => Managers.Player.PlayerName == "Zed", 10f));
			Assert.False(popup.gameObject.activeSelf);
			Assert.Equal("Zed", player.Name);
			// The server took the name, so the popup closes, both sides hold Zed and the client's
			// count of name changes falls to 0.
			Assert.Equal(0, Managers.Player.NameChanges);
		});
	}

	[Fact]
	public void NewReportsAreAnnouncedOnceAndListed()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// A winner of 1 reads as the player's win and 0 as a loss, as the listed lines below
			// show.
			player.Reports.Add(new JsonObject { ["data"] = new JsonObject { ["enemy_name"] = "Vex", ["winner"] = 1 } });
			player.Reports.Add(new JsonObject { ["data"] = new JsonObject { ["enemy_name"] = "Mora", ["winner"] = 0 } });
			Managers.Initialization.ForceRefresh();
			// The refresh must hand both reports to the client before the mission screen opens,
			// which is where they are announced.
			Assert.True(Engine.RunUntil(() => Managers.Initialization.LastResponse.reports?.Count == 2, 10f));

			MissionScreen.Open();
			BattleReportsPopup popup = ActivePopup() as BattleReportsPopup;
			Assert.NotNull(popup);
			Assert.True(Engine.RunUntil(() => popup.TitleTextSlot.text == "2 Battle Reports", 10f));
			Assert.Equal("You defeated Vex You were defeated by Mora", GuildTests.Shown(popup));
			// Announcing clears the reports from the last init response so they are not shown
			// again, and the server counts both as read.
			Assert.Null(Managers.Initialization.LastResponse.reports);
			Assert.Equal(2, player.ReportsRead);
		});
	}

	[Fact]
	public void SortButtonsOfABoardCheckTheSortTapped()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			TableSortButton[] buttons = { MissionScreen.Build<TableSortButton>(), MissionScreen.Build<TableSortButton>(), MissionScreen.Build<TableSortButton>() };
			// Two buttons share the weekly board and one is on the monthly board.
			string[][] sorts = { new[] { "weekly", "rating" }, new[] { "weekly", "wins" }, new[] { "monthly", "wins" } };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].BoardID = sorts[i][0];
				buttons[i].SortField = sorts[i][1];
			}

			buttons[1].Tapped();
			// Tapping a weekly button checks it and unchecks the other weekly button while the
			// monthly one stays checked, so check marks are kept per board.
			Assert.Equal(new[] { false, true, true }, buttons.Select(b => b.CheckMark.gameObject.activeSelf));
			buttons[0].Tapped();
			Assert.Equal(new[] { true, false, true }, buttons.Select(b => b.CheckMark.gameObject.activeSelf));
		});
	}
}
