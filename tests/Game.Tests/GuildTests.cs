/*
 * Tests the guild screen against the game server's guilds. Each test boots to the home screen,
 * puts the player in a guild on the server through LeadWolves or Join, drives the controller
 * directly, and waits with Engine.RunUntil for the reply to show. Confirm checks and accepts the
 * confirm popup, Shown flattens a popup's wrapped text to one line, and Said looks for a message
 * in the store screen's info popup. GuildScreen builds the screen's objects under an inactive root
 * and links them to the controller, private fields by name, then activates the root, hides the
 * popups and runs one frame, so the controller starts with everything set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild screen's jobs, on the program booted as the host does, against the server stand-in's
/// guilds: Iron Wolves (Vex, Mora, Rook; open), Night Owls (Kira; invite-only), Stone Guard (Brann;
/// minimum level 10), and Tarn and Tasha looking for a guild.
/// </summary>
public class GuildTests
{
	/// <summary>
	/// The player leads Iron Wolves, whose leader Vex steps down to officer, and the client knows.
	/// </summary>
	internal static GameServer.Guild LeadWolves(GameServer.Server server, GameServer.Player player)
	{
		// Vex is the guild's first member; lowering him to officer first leaves the player as the
		// only leader.
		server.Guilds[0].Members[0].Rank = GameServer.Guild.Officer;
		return Join(server, player, GameServer.Guild.Leader);
	}

	/// <summary>
	/// The player joins Iron Wolves at that rank, and the client knows.
	/// </summary>
	static GameServer.Guild Join(GameServer.Server server, GameServer.Player player, int rank)
	{
		GameServer.Guild wolves = server.Guilds[0];
		wolves.Add(player, rank);
		// The server was changed directly, so updateGuild must fetch it; IsInGuild turns true only
		// once the reply arrives.
		Managers.Guild.updateGuild();
		Assert.True(Engine.RunUntil(() => Managers.Guild.IsInGuild, 10f));
		return wolves;
	}

	/// <summary>
	/// The popup's message as one line, as it shows wrapped.
	/// </summary>
	internal static string Shown(Popup popup)
	{
		// Splitting on spaces and newlines and dropping empty pieces turns "Slot Health:\n40  /
		// 100" into "Slot Health: 40 / 100".
		return string.Join(" ", popup.DetailTextSlot.text.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries));
	}

	internal static bool Said(string message)
	{
		// Info is null when no info popup is open, which counts as not said.
		return StoreScreen.Info() != null && Shown(StoreScreen.Info()) == message;
	}

	static void Confirm(GuildScreen screen, string message)
	{
		Assert.True(screen.Controller.confirmPopup.gameObject.activeSelf);
		Assert.Equal(message, Shown(screen.Controller.confirmPopup));
		// OKTapped sends the confirmed request, so callers wait for its reply after this.
		screen.Controller.confirmPopup.OKTapped();
	}

	[Fact]
	public void MyGuildShowsItsOverviewAndHelp()
	{
		GameBoot.WithServer(server =>
		{
			LeadWolves(server, GameBoot.BootHome(server));
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			Assert.True(guild.inGuildFrame.activeSelf);
			Assert.False(guild.noGuildFrame.activeSelf);
			Assert.True(screen.Tab("myGuildInfo").activeSelf);
			Assert.Equal("Iron Wolves", guild.guildNameLabel.text);
			// The rating shows with a thousands separator, and the member count includes the
			// player alongside the three members.
			Assert.Equal("3,700", guild.ratingLabel.text);
			Assert.Equal("500", guild.guildPointsLabel.text);
			Assert.Equal("40", guild.guildSuppliesLabel.text);
			Assert.Equal("repair", guild.guildSuppliesIcon.CurrentSprite.name);
			Assert.Equal("Members: 4/50", guild.membersLabel.text);
			Assert.Equal("Recruitment: Open", guild.recruitmentStatusLabel.text);
			Assert.Equal("Minimum Level 0", guild.minRatingLabel.text);
			Assert.True(guild.editSettingsButton.gameObject.activeSelf);
			Assert.True(screen.DonateButton.gameObject.activeSelf);
			Assert.StartsWith("Universal Time:\n", guild.timeLabel.text);

			guild.RatingTapped();
			Assert.StartsWith("Guild Rating is earned", Shown(StoreScreen.Info()));
		});
	}

	[Fact]
	public void MembersAreSortedByRankRatingPointsAndActivity()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GameServer.Guild wolves = server.Guilds[0];
			// Points and activity are set on the server before joining, so the member list reads
			// them when it loads.
			wolves.Members[0].PointsEarned = 5;
			wolves.Members[1].PointsEarned = 10;
			wolves.Members[2].PointsEarned = 30;
			wolves.Members[0].Player.LastActive = GameServer.Server.Now - 5000;
			wolves.Members[2].Player.LastActive = GameServer.Server.Now - 100;
			LeadWolves(server, player);
			GuildScreen screen = GuildScreen.Open();
			string me = player.Name;

			screen.Controller.onMembersTapped();
			Assert.True(Engine.RunUntil(() => screen.Members().Length == 4, 10f));
			// Sorted by rank first: the player as leader, the two officers, then Rook as a plain
			// member.
			Assert.Equal(new[] { me, "Mora", "Vex", "Rook" }, screen.MemberNames());
			// The active sort's button is white and the others grey, as the checks after the
			// activity sort show.
			Assert.Equal(Color.white, screen.SortButtons[0].color);
			screen.Controller.OnSortRating();
			Engine.Step(0.05f);
			// By rating, highest first; Vex's row shows Level 12 in its trophy label.
			Assert.Equal(new[] { "Vex", "Mora", "Rook", me }, screen.MemberNames());
			Assert.Equal("Level 12", screen.Members()[0].trophyLabel.text);
			screen.Controller.OnSortPoints();
			Engine.Step(0.05f);
			// By points earned: Rook's 30, Mora's 10, Vex's 5, then the player.
			Assert.Equal(new[] { "Rook", "Mora", "Vex", me }, screen.MemberNames());
			Assert.Equal("30", screen.Members()[0].gpLabel.text);
			screen.Controller.OnSortActivity();
			Engine.Step(0.05f);
			// By activity, most recent first: the player and Rook, last active 100 before now,
			// show "on"; Vex, 5000 before now, and Mora show "off".
			Assert.Equal(new[] { me, "Rook", "Vex", "Mora" }, screen.MemberNames());
			Assert.Equal(new[] { "on", "on", "off", "off" }, screen.Members().Select(m => m.alertIconSprite.CurrentSprite.name).ToArray());
			Assert.Equal(Color.grey, screen.SortButtons[0].color);
			Assert.Equal(Color.white, screen.SortButtons[3].color);
		});
	}

	[Fact]
	public void AMembersProfileLeadsToKickingAndPromoting()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GameServer.Guild wolves = LeadWolves(server, player);
			GuildScreen screen = GuildScreen.Open();
			screen.Controller.onMembersTapped();
			Assert.True(Engine.RunUntil(() => screen.Members().Length == 4, 10f));
			MemberProfilePopup profile = screen.Controller.profilePopup;

			screen.Member("Rook").OnTapped();
			Assert.True(profile.gameObject.activeSelf);
			Assert.Equal("Rook", profile.TitleTextSlot.text);
			Assert.Equal("Member", profile.rankLabel.text);
			// The profile's level loads after it opens, so the test waits for it.
			Assert.True(Engine.RunUntil(() => profile.levelLabel.text == "Level 5", 10f));
			Assert.Equal("900", profile.ratingLabel.text);
			profile.KickTapped();
			Confirm(screen, "Remove Rook from your guild?");
			// The member list reloads with three rows after the kick.
			Assert.True(Engine.RunUntil(() => screen.Members().Length == 3, 10f));
			Assert.DoesNotContain(wolves.Members, m => m.Player.Name == "Rook");

			screen.Member("Mora").OnTapped();
			Assert.Equal("Officer", profile.rankLabel.text);
			profile.PromoteTapped();
			Confirm(screen, "Make Mora the new Guild Leader?");
			// Handing over leadership drops the player to officer, which hides the edit-settings
			// button.
			Assert.True(Engine.RunUntil(() => !screen.Controller.editSettingsButton.gameObject.activeSelf, 10f));
			Assert.Equal(GameServer.Guild.Leader, wolves.Members.Single(m => m.Player.Name == "Mora").Rank);
			Assert.Equal(GameServer.Guild.Officer, wolves.Find(player).Rank);
			Assert.Equal(GuildManager.RANK_OFFICER, Managers.Guild.getMyRank());
		});
	}

	[Fact]
	public void APlainMemberMayNotInviteNorKickNorTouchTheLeader()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GameServer.Guild wolves = Join(server, player, GameServer.Guild.Member);
			GuildScreen screen = GuildScreen.Open();
			screen.Controller.onRecruitsTapped();
			// The two players looking for a guild are listed as recruits.
			Assert.True(Engine.RunUntil(() => screen.Recruits().Length == 2, 10f));
			screen.Recruits()[0].OnTapped();
			// A plain member's tap on a recruit stops on the client with a message, and no confirm
			// opens.
			Assert.True(Said("You do not have Recruitment privileges."));
			Assert.False(screen.Controller.confirmPopup.gameObject.activeSelf);
			StoreScreen.Info().CloseButtonTapped();

			screen.Controller.onMembersTapped();
			Assert.True(Engine.RunUntil(() => screen.Members().Length == 4, 10f));
			screen.Member("Rook").OnTapped();
			screen.Controller.profilePopup.KickTapped();
			Confirm(screen, "Remove Rook from your guild?");
			// The kick passes the confirm but the server refuses it, leaving four members.
			Assert.True(Engine.RunUntil(() => Said("You can not kick this member"), 10f));
			Assert.Equal(4, wolves.Members.Count);
			StoreScreen.Info().CloseButtonTapped();

			// On the leader's profile, neither kick nor promote opens a confirm; the last check
			// shows no invite or rank request was sent in the whole test.
			screen.Member("Vex").OnTapped();
			screen.Controller.profilePopup.KickTapped();
			screen.Member("Vex").OnTapped();
			screen.Controller.profilePopup.PromoteTapped();
			Assert.False(screen.Controller.confirmPopup.gameObject.activeSelf);
			Assert.DoesNotContain(server.Events, e => e.Message == "sendFactionInvite" || e.Message == "setMemberRank");
		});
	}

	[Fact]
	public void ChatIsTypedSentAndShownInTheLog()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			LeadWolves(server, player);
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			// The join notice follows the name after a colour code.
			Assert.True(Engine.RunUntil(() => guild.chatLog.text.Contains(player.Name + "^C707070FF has joined the guild."), 10f));

			guild.onChatInputTapped();
			// Text set on the on-screen keyboard reaches the chat label on the next step.
			TouchScreenKeyboard.Last.text = "Attack at [dawn]^";
			Engine.Step(0.05f);
			Assert.StartsWith("Attack at [dawn]^", guild.chatLabel.text);
			// On sending, the brackets are stripped and the caret doubled, so "Attack at [dawn]^"
			// goes out as "Attack at dawn^^"; afterwards the label goes back to its hint.
			TouchScreenKeyboard.Last.Submit("Attack at [dawn]^");
			Assert.True(Engine.RunUntil(() => guild.chatLog.text.Contains(player.Name + "^CffffffFF: Attack at dawn^^\n"), 10f));
			Assert.Equal("Attack at dawn^^", server.Events.Last(e => e.Message == "sendFactionMessage")["chat"]);
			Assert.Equal("Type chat...", guild.chatLabel.text);
		});
	}

	[Fact]
	public void RecruitsAreSearchedByNameAndInvited()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Guild wolves = LeadWolves(server, GameBoot.BootHome(server));
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			guild.onRecruitsTapped();
			Assert.True(Engine.RunUntil(() => screen.Recruits().Length == 2, 10f));
			Assert.Equal(new[] { "Tarn", "Tasha" }, screen.Recruits().Select(r => r.nameLabel.text).ToArray());

			guild.onSearchTextTapped();
			// The search text comes from the keyboard, shows in the search slot, and is sent as
			// the name filter; "tar" matches only Tarn.
			TouchScreenKeyboard.Last.text = "tar";
			Engine.Step(0.05f);
			guild.onSearchButtonTapped();
			Assert.Equal("tar", guild.RecruitSearchSlot.text);
			Assert.True(Engine.RunUntil(() => screen.Recruits().Length == 1, 10f));
			Assert.Equal("tar", server.Events.Last(e => e.Message == "getUsersLFG")["name"]);

			screen.Recruits()[0].OnTapped();
			Confirm(screen, "Invite Tarn to your guild?");
			Assert.True(Engine.RunUntil(() => Said("Invitation sent to Tarn"), 10f));
			// Inviting adds the recruit's id to the guild's invites on the server, and the recruit
			// stays listed afterwards.
			Assert.Contains("906", wolves.Invites);
			Engine.Step(0.05f);
			Assert.Single(screen.Recruits());

			guild.onSearchTextTapped();
			TouchScreenKeyboard.Last.text = "nobody";
			Engine.Step(0.05f);
			guild.onSearchButtonTapped();
			// A name with no match empties the list.
			Assert.True(Engine.RunUntil(() => screen.Recruits().Length == 0, 10f));
		});
	}

	[Fact]
	public void RankingsListTheGuildsOfEachBoard()
	{
		GameBoot.WithServer(server =>
		{
			LeadWolves(server, GameBoot.BootHome(server));
			GuildScreen screen = GuildScreen.Open();
			screen.Controller.onTopGuildListTapped();
			Assert.True(Engine.RunUntil(() => screen.Guilds(screen.Controller.topGuildsList).Length == 3, 10f));
			// The top list numbers the guilds by their position on the board.
			Assert.Equal(new[] { "1. Iron Wolves", "2. Night Owls", "3. Stone Guard" }, screen.GuildNames(screen.Controller.topGuildsList));
			Assert.Equal("4/50 members", GuildScreen.Text(screen.Guilds(screen.Controller.topGuildsList)[0], "numMembersLabel"));

			// Each of these boards reorders the list and shows its own score in the rating label;
			// its button turns white and the overall button, index 0, grey.
			Action[] boards = { screen.Controller.OnWarRank, screen.Controller.OnRaidRank, screen.Controller.OnConquestRank };
			string[][] ranked = { new[] { "1. Night Owls", "2. Iron Wolves" }, new[] { "1. Iron Wolves", "2. Night Owls" }, new[] { "1. Night Owls", "2. Iron Wolves" } };
			string[] firstRating = { "300", "3", "90" };
			for (int board = 0; board < boards.Length; board++)
			{
				boards[board]();
				Assert.True(Engine.RunUntil(() => screen.GuildNames(screen.Controller.topGuildsList).SequenceEqual(ranked[board]), 10f));
				Assert.Equal(firstRating[board], GuildScreen.Text(screen.Guilds(screen.Controller.topGuildsList)[0], "ratingLabel"));
				Assert.Equal(Color.white, screen.RankingButtons[board + 1].color);
				Assert.Equal(Color.grey, screen.RankingButtons[0].color);
			}
		});
	}

	[Fact]
	public void WithoutAGuildTheRecruitingGuildsAndAnInviteAreListedAndAccepted()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// The invite is added on the server before the screen opens.
			server.Guilds[1].Invites.Add(player.UserId);
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			Assert.False(Managers.Guild.IsInGuild);
			Assert.True(guild.noGuildFrame.activeSelf);
			Assert.False(guild.inGuildFrame.activeSelf);
			Assert.True(screen.Tab("noGuildInfo").activeSelf);

			guild.onNoGuildListTapped();
			Assert.True(Engine.RunUntil(() => screen.Guilds(guild.recruitingGuildsList).Length == 2, 10f));
			// Night Owls is invite-only, so only the open guilds are listed; Stone Guard is listed
			// despite its minimum level.
			Assert.Equal(new[] { "Iron Wolves", "Stone Guard" }, screen.GuildNames(guild.recruitingGuildsList));
			screen.Guilds(guild.recruitingGuildsList)[1].onJoinTapped();
			Confirm(screen, "Join Stone Guard?");
			// Stone Guard's minimum level is enforced by the server after the confirm, not before
			// it.
			Assert.True(Engine.RunUntil(() => Said("You need to be level 10 to join"), 10f));
			StoreScreen.Info().CloseButtonTapped();

			guild.onNoGuildInvitesTapped();
			Assert.True(Engine.RunUntil(() => screen.Guilds(guild.inviteGuildsList).Length == 1, 10f));
			GuildBox invite = screen.Guilds(guild.inviteGuildsList)[0];
			Assert.Equal("Night Owls", GuildScreen.Text(invite, "nameLabel"));
			invite.onAcceptTapped();
			Confirm(screen, "Join Night Owls?");
			Assert.True(Engine.RunUntil(() => guild.inGuildFrame.activeSelf, 10f));
			Assert.Equal("Night Owls", guild.guildNameLabel.text);
			Assert.Same(server.Guilds[1], server.GuildOf(player));
			// Accepting joins the inviting guild and clears its invite.
			Assert.Empty(server.Guilds[1].Invites);
		});
	}

	[Fact]
	public void AGuildIsCreatedUnderANameNoOtherHas()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			List<string> refused = new List<string>();
			// Both refusals come through GUILD_NAME_FAILED; sorting them makes the check
			// independent of which reply arrives first.
			Messenger<string>.AddListener("GUILD_NAME_FAILED", refused.Add);
			// A blank name is refused, and so is a name matching Iron Wolves except for case.
			Managers.Guild.createGuild(" ");
			Managers.Guild.createGuild("iron wolves");
			Assert.True(Engine.RunUntil(() => refused.Count == 2, 10f));
			Assert.Equal(new[] { "Please enter a guild name", "That guild name is taken" }, refused.OrderBy(r => r).ToArray());
			Assert.False(Managers.Guild.IsInGuild);

			Managers.Guild.createGuild("Ember");
			Assert.True(Engine.RunUntil(() => Managers.Guild.IsInGuild, 10f));
			Assert.Equal("Ember", Managers.Guild.myGuildData.name);
			Assert.Equal(GuildManager.RANK_LEADER, Managers.Guild.getMyRank());
			Assert.Equal("Ember", server.GuildOf(player).Name);
		});
	}

	[Fact]
	public void TheLeaderEditsTheGuildsSettings()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Guild wolves = LeadWolves(server, GameBoot.BootHome(server));
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			EditSettingsPopup settings = guild.editSettingsPopup;
			guild.onEditSettings();
			Assert.True(settings.gameObject.activeSelf);
			Assert.Equal("Recruitment: Open", settings.recruitmentStatusLabel.text);

			settings.messageField.TextboxTapped();
			TouchScreenKeyboard.Last.text = "War at nine";
			Engine.Step(0.05f);
			// Toggles recruitment from Open to Invite-only, kept on the server as status 1.
			settings.RecruitmentStatusTapped();
			// The minimum level starts at 0 and doesn't go below it, so one down and three ups
			// give 3.
			settings.MinLevelDownTapped();
			for (int i = 0; i < 3; i++) settings.MinLevelUpTapped();
			Assert.Equal("Minimum Level 3", settings.minLevelLabel.text);
			settings.SaveTapped();
			// Saving closes the popup at once; the screen's labels change only after the server
			// replies.
			Assert.False(settings.gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => guild.messageLabel.text == "War at nine", 10f));
			Assert.Equal("Recruitment: Invite-only", guild.recruitmentStatusLabel.text);
			Assert.Equal("Minimum Level 3", guild.minRatingLabel.text);
			Assert.Equal(1, wolves.RecruitmentStatus);
			Assert.Equal(3, wolves.MinLevel);
		});
	}

	[Fact]
	public void LeavingShowsTheScreenWithoutAGuildFromWhichOneIsJoined()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GameServer.Guild wolves = LeadWolves(server, player);
			GuildScreen screen = GuildScreen.Open();
			GuildController guild = screen.Controller;
			guild.leaveGuild();
			Confirm(screen, "Are you sure you want to leave this guild?");
			Assert.True(Engine.RunUntil(() => guild.noGuildFrame.activeSelf, 10f));
			Assert.False(guild.inGuildFrame.activeSelf);
			Assert.Null(server.GuildOf(player));
			// Leadership passes back to Vex when the player leaves.
			Assert.Equal("Vex", wolves.LeaderPlayer.Name);

			guild.onNoGuildListTapped();
			Assert.True(Engine.RunUntil(() => screen.Guilds(guild.recruitingGuildsList).Length == 2, 10f));
			screen.Guilds(guild.recruitingGuildsList)[0].onJoinTapped();
			Confirm(screen, "Join Iron Wolves?");
			Assert.True(Engine.RunUntil(() => guild.inGuildFrame.activeSelf, 10f));
			Assert.Equal(GameServer.Guild.Member, wolves.Find(player).Rank);
			// Rejoining is as a plain member, so the settings button stays hidden.
			Assert.False(guild.editSettingsButton.gameObject.activeSelf);
		});
	}

	[Fact]
	public void GoldDonatedBecomesGuildPoints()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			GameServer.Guild wolves = LeadWolves(server, player);
			GuildScreen screen = GuildScreen.Open();
			screen.Controller.OnDonateButton();
			Assert.True(screen.Donate.gameObject.activeSelf);
			// Each tap adds 100, so two taps give 200.
			screen.Donate.MoreTapped();
			screen.Donate.MoreTapped();
			Assert.Equal("200", screen.Donate.amountLabel.text);
			screen.Donate.DonateTapped();
			// 200 gold makes 20 guild points, 500 becoming 520, and the player's gold falls by 200
			// to 800.
			Assert.True(Engine.RunUntil(() => screen.Controller.guildPointsLabel.text == "520", 10f));
			Assert.Equal(800, player.Gold);
			Assert.Equal(800, Managers.Player.Gold);
			Assert.Equal(20, wolves.Find(player).PointsEarned);
			Assert.True(Engine.RunUntil(() => screen.Controller.chatLog.text.Contains("donated gold to the guild, for 20 points."), 10f));
		});
	}
}

/// <summary>
/// The guild screen's objects as its scene would hold them: each tab button showing its panel, the
/// member and recruit lists (five rows), the guild lists, and the popups closed.
/// </summary>
class GuildScreen
{
	/// <summary>
	/// The first three ids belong to the frame shown without a guild and the rest to the in-guild
	/// frame, by their index when the tabs are built.
	/// </summary>
	static readonly string[] TabIds = { "noGuildInfo", "noGuildList", "noGuildInvites", "myGuildInfo", "membersPanel", "topGuildList", "recruitsPanel", "warsPanel" };

	public GuildController Controller;
	public List<TabButton> Tabs = new List<TabButton>();
	public List<tk2dSprite> SortButtons;
	public List<tk2dSprite> RankingButtons;
	public tk2dButton DonateButton;
	public DonatePopup Donate;
	public FortressController Fortress;

	public static GuildScreen Open()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Guild);
		Assert.True(MissionScreen.Reaches("GuildScreen"));
		return Build();
	}

	/// <summary>
	/// The screen's objects, once its scene is loaded.
	/// </summary>
	public static GuildScreen Build()
	{
		GuildScreen screen = new GuildScreen();
		Transform prefabs = BootScene.Prefabs();
		GameObject root = new GameObject("GuildScreen");
		// The root stays inactive so the controller wakes only after all its fields are filled,
		// when the root is activated.
		root.SetActive(false);
		GuildController guild = screen.Controller = root.AddComponent<GuildController>();
		guild.inGuildFrame = new GameObject("InGuild");
		guild.noGuildFrame = new GameObject("NoGuild");
		guild.inGuildFrame.transform.parent = guild.noGuildFrame.transform.parent = root.transform;
		foreach (string id in TabIds)
		{
			TabButton tab = BootScene.Add<TabButton>((Array.IndexOf(TabIds, id) < 3 ? guild.noGuildFrame : guild.inGuildFrame).transform, id);
			tab.buttonID = id;
			tab.tabPanel = new GameObject(id + "Panel");
			tab.tabPanel.transform.parent = tab.transform;
			screen.Tabs.Add(tab);
		}
		// tabs and the other fields set this way are private, so they are set by name.
		BootScene.Set(guild, "tabs", screen.Tabs);
		BootScene.Set(guild, "sortButtons", screen.SortButtons = Buttons(guild.inGuildFrame.transform, "Sort"));
		BootScene.Set(guild, "rankingButtons", screen.RankingButtons = Buttons(guild.inGuildFrame.transform, "Ranking"));
		// The fortress sits under the wars tab's panel, so it shows only while that tab is
		// selected.
		BootScene.Set(guild, "fortressPanel", screen.Fortress = WarsTab.Fortress(screen.Tab("warsPanel").transform, prefabs));

		Transform info = screen.Tab("myGuildInfo").transform;
		guild.guildNameLabel = BootScene.Label(info, "Name");
		guild.ratingLabel = BootScene.Label(info, "Rating");
		guild.guildPointsLabel = BootScene.Label(info, "Points");
		guild.guildSuppliesLabel = BootScene.Label(info, "Supplies");
		guild.guildSuppliesIcon = BootScene.Add<tk2dSprite>(info, "SuppliesIcon");
		guild.membersLabel = BootScene.Label(info, "Members");
		guild.messageLabel = BootScene.Label(info, "Message");
		guild.recruitmentStatusLabel = BootScene.Label(info, "Recruitment");
		guild.minRatingLabel = BootScene.Label(info, "MinLevel");
		guild.chatLog = BootScene.Label(info, "ChatLog");
		guild.chatButton = new GameObject("ChatButton");
		guild.chatInput = new GameObject("ChatInput");
		guild.chatLabel = BootScene.Label(info, "ChatLabel");
		guild.timeLabel = BootScene.Label(info, "Time");
		guild.editSettingsButton = BootScene.Add<tk2dButton>(info, "EditSettings");
		BootScene.Set(guild, "donateButton", screen.DonateButton = BootScene.Add<tk2dButton>(info, "Donate"));

		guild.memberList = Members(screen.Tab("membersPanel").transform, prefabs, guild, true);
		guild.recruitsList = Members(screen.Tab("recruitsPanel").transform, prefabs, guild, false);
		guild.RecruitSearchSlot = BootScene.Label(screen.Tab("recruitsPanel").transform, "Search");
		GuildBox guildBox = BootScene.Add<GuildBox>(prefabs, "GuildBox");
		BootScene.Labels(guildBox, "nameLabel", "ratingLabel", "leaderNameLabel", "numMembersLabel");
		BootScene.Set(guildBox, "guildController", guild);
		guild.topGuildsList = Guilds(screen.Tab("topGuildList").transform, guildBox);
		guild.recruitingGuildsList = Guilds(screen.Tab("noGuildList").transform, guildBox);
		guild.inviteGuildsList = Guilds(screen.Tab("noGuildInvites").transform, guildBox);

		guild.confirmPopup = BootScene.TextPopup<ConfirmPopup>(root.transform, "Confirm");
		MemberProfilePopup profile = guild.profilePopup = BootScene.TextPopup<MemberProfilePopup>(root.transform, "Profile");
		profile.guildController = guild;
		profile.rankLabel = BootScene.Label(profile.transform, "Rank");
		profile.levelLabel = BootScene.Label(profile.transform, "Level");
		profile.ratingLabel = BootScene.Label(profile.transform, "Rating");
		profile.starsLabel = BootScene.Label(profile.transform, "Stars");
		EditSettingsPopup settings = guild.editSettingsPopup = BootScene.TextPopup<EditSettingsPopup>(root.transform, "Settings");
		settings.messageField = BootScene.Add<TextEditField>(settings.transform, "Message");
		settings.messageField.textField = BootScene.Label(settings.messageField.transform, "Text");
		settings.recruitmentStatusLabel = BootScene.Label(settings.transform, "Recruitment");
		settings.minLevelLabel = BootScene.Label(settings.transform, "MinLevel");
		screen.Donate = BootScene.TextPopup<DonatePopup>(root.transform, "Donate");
		screen.Donate.amountLabel = BootScene.Label(screen.Donate.transform, "Amount");
		BootScene.Set(guild, "donatePopup", screen.Donate);

		root.SetActive(true);
		// Popups are hidden after activation and one step runs the controller's first frame.
		MissionScreen.HidePopups(root.transform);
		Engine.Step(0.05f);
		return screen;
	}

	static List<tk2dSprite> Buttons(Transform parent, string name)
	{
		// Four sprite buttons per group; the sort group is read as rank, rating, points and
		// activity, and the rankings group as overall, war, raid and conquest.
		return Enumerable.Range(0, 4).Select(i => BootScene.Add<tk2dSprite>(parent, name + i)).ToList();
	}

	static MemberList Members(Transform parent, Transform prefabs, GuildController guild, bool isMember)
	{
		MemberBox box = BootScene.Add<MemberBox>(prefabs, "MemberBox");
		box.guildController = guild;
		// isMember tells member rows from recruit rows; both lists use this same row layout.
		box.isMember = isMember;
		box.portrait = BootScene.Add<tk2dSprite>(box.transform, "Portrait");
		box.nameLabel = BootScene.Label(box.transform, "Name");
		box.trophyLabel = BootScene.Label(box.transform, "Level");
		box.gpLabel = BootScene.Label(box.transform, "Points");
		box.alertIconSprite = BootScene.Add<tk2dSprite>(box.transform, "Alert");
		box.alertIconOn = "on";
		box.alertIconOff = "off";
		box.LevelIconsCenter = BootScene.Add<tk2dSprite>(box.transform, "LevelIcons").transform;
		box.LevelIconTemplate = BootScene.Add<tk2dSprite>(prefabs, "LevelIcon");
		box.LevelIconOnSprite = "pip_on";
		box.LevelIconOffSprite = "pip_off";
		MemberList list = BootScene.Add<MemberList>(parent, "Members");
		list.ElementTemplate = box;
		list.gridRows = 5;
		return list;
	}

	static GuildList Guilds(Transform parent, GuildBox template)
	{
		GuildList list = BootScene.Add<GuildList>(parent, "Guilds");
		list.ElementTemplate = template;
		list.gridRows = 5;
		// The none label lets the list show when it has no guilds.
		BootScene.Set(list, "none", BootScene.Label(list.transform, "None"));
		return list;
	}

	public GameObject Tab(string id)
	{
		// Single fails on an id that isn't among the tabs.
		return Tabs.Single(t => t.buttonID == id).tabPanel;
	}

	public MemberBox[] Members()
	{
		return Controller.memberList.GetComponentsInChildren<MemberBox>();
	}

	public MemberBox[] Recruits()
	{
		return Controller.recruitsList.GetComponentsInChildren<MemberBox>();
	}

	public string[] MemberNames()
	{
		return Members().Select(m => m.nameLabel.text).ToArray();
	}

	public MemberBox Member(string name)
	{
		return Members().Single(m => m.nameLabel.text == name);
	}

	public GuildBox[] Guilds(GuildList list)
	{
		return list.GetComponentsInChildren<GuildBox>();
	}

	public string[] GuildNames(GuildList list)
	{
		return Guilds(list).Select(g => Text(g, "nameLabel")).ToArray();
	}

	public static string Text(GuildBox box, string label)
	{
		return MissionScreen.Get<tk2dTextMesh>(box, label).text;
	}
}
