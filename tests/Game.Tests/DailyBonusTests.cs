/*
 * Builds the daily bonus popup by hand and checks a claim made from it. BuildPopup wires the
 * popup, its day tiles and its crates while their root is inactive. Shown reads what a crate
 * reveals from whichever of its slots is active. The test opens the popup, taps a crate, waits
 * until every crate is revealed, and compares the tapped crate with what the player gained on the
 * server. It then rebuilds the popup and checks that a second claim on the same day is refused
 * with an info popup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily bonus popup, as the scene holds it, claiming the day's bonus from the server stand-in.
/// </summary>
public class DailyBonusTests
{
	/// <summary>The popup with five day tiles and four crates numbered from 0, wired before they wake.</summary>
	static DailyBonusPopup BuildPopup(out Reward[] crates)
	{
		Transform prefabs = BootScene.Prefabs();
		GameObject root = new GameObject("DailyBonus");
		// The root stays inactive while fields are filled, so the components wake only once every
		// reference is set; activating it at the end sets them off.
		root.SetActive(false);
		DailyBonusPopup popup = BootScene.Add<DailyBonusPopup>(root.transform, "Popup");
		popup.OKButton = BootScene.Add<tk2dButton>(popup.transform, "OK");
		popup.Message = BootScene.Label(popup.transform, "Message");
		popup.DetailCard = BootScene.Card<UICard>(prefabs, "DetailCard");
		// Five tiles, one per consecutive day; after a first claim only the first tile is expected
		// to show the selected background.
		popup.Categories = new DailyBonusCategory[5];
		for (int i = 0; i < popup.Categories.Length; i++)
		{
			DailyBonusCategory day = BootScene.Add<DailyBonusCategory>(popup.transform, "Day" + i);
			day.CheckMark = BootScene.Add<tk2dSprite>(day.transform, "Check");
			day.Background = BootScene.Add<tk2dSprite>(day.transform, "Background");
			day.BGSelectedSpriteName = "dailyrewardBG_on";
			popup.Categories[i] = day;
		}
		crates = new Reward[4];
		for (int i = 0; i < crates.Length; i++)
		{
			Reward crate = BootScene.Add<Reward>(popup.transform, "Crate" + i);
			// BonusIndex gives each crate its place from 0 to 3; the first claim taps crate 2 and
			// the second taps crate 0.
			crate.BonusIndex = i;
			crate.RewardAmountSlot = BootScene.Label(crate.transform, "Amount");
			crate.RewardAmountShadowSlot = BootScene.Label(crate.transform, "Shadow");
			crate.GoldSlot = BootScene.Add<tk2dSprite>(crate.transform, "Gold");
			crate.WarBondSlot = BootScene.Add<tk2dSprite>(crate.transform, "WarBond");
			crate.SalvagePointSlot = BootScene.Add<tk2dSprite>(crate.transform, "Salvage");
			crate.CardSlot = BootScene.Card<UICard>(crate.transform, "Card");
			crate.HighlightSlot = new GameObject("Highlight").transform;
			crate.HighlightSlot.parent = crate.transform;
			crate.CrateBackAnim = BootScene.Add<tk2dAnimatedSprite>(crate.transform, "Back");
			crate.CrateFrontAnim = BootScene.Add<tk2dAnimatedSprite>(crate.transform, "Front");
			crate.CrateFront = BootScene.Add<tk2dSprite>(crate.transform, "CrateFront");
			crate.CrateXRay = BootScene.Add<tk2dSprite>(crate.transform, "XRay");
			crates[i] = crate;
		}
		root.SetActive(true);
		return popup;
	}

	/// <summary>What a crate shows: "gold 100", "wb 2", "sp 25" or "card 3".</summary>
	static string Shown(Reward crate)
	{
		if (crate.CardSlot.gameObject.activeSelf)
		{
			return "card " + crate.CardSlot.CardID;
		}
		// A crate showing no card, gold or War Bond sprite counts as salvage, so it reads "sp"
		// plus its amount label.
		string kind = crate.GoldSlot.gameObject.activeSelf ? "gold" : crate.WarBondSlot.gameObject.activeSelf ? "wb" : "sp";
		return kind + " " + crate.RewardAmountSlot.text;
	}

	[Fact]
	public void CrateTapClaimsTheBonusOnceADayAndRevealsEveryCrate()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			int gold = player.Gold, warBonds = player.WarBonds, salvage = player.SalvagePoints;
			// Copies of the server's bonus card held before the claim, so a rise afterwards shows
			// the card was the prize.
			int scouts = player.Cards[GameServer.Server.BonusCard];
			Reward[] crates;
			DailyBonusPopup popup = BuildPopup(out crates);
			popup.OpenPopup();
			Assert.Equal(1, Managers.Reward.DailyBonusConsecutiveDays);
			Assert.Equal("dailyrewardBG_on", popup.Categories[0].Background.CurrentSprite.name);
			Assert.Equal("dailyrewardBG", popup.Categories[1].Background.CurrentSprite.name);
			// Init requests sent so far; the claim is expected to be followed by one more, checked
			// once the crates are revealed.
			int inits = server.Events.Count(e => e.Message == "init");

			crates[2].RewardTapped();
			// Unpicked crates end X-rayed and the picked one ends highlighted, so this waits up to
			// 10 seconds of game time until every crate is in one of those states.
			Assert.True(Engine.RunUntil(() => crates.All(c => c.CrateXRay.gameObject.activeSelf || c.HighlightSlot.gameObject.activeSelf), 10f));
			Assert.Equal(new[] { "gold 100", "wb 2", "card 3" }, new[] { Shown(crates[0]), Shown(crates[1]), Shown(crates[3]) });
			// The test does not fix the prize, so the expected text is rebuilt from whichever
			// balance rose; gold going from 1000 to 1100 gives "gold 100". If nothing rose the
			// result is "none", which no crate shows, so the next assert fails.
			string gained = player.Gold > gold ? "gold " + (player.Gold - gold) : player.WarBonds > warBonds ? "wb " + (player.WarBonds - warBonds)
				: player.SalvagePoints > salvage ? "sp " + (player.SalvagePoints - salvage) : player.Cards[GameServer.Server.BonusCard] > scouts ? "card 3" : "none";
			Assert.Equal(gained, Shown(crates[2]));
			Assert.True(crates[2].HighlightSlot.gameObject.activeSelf);
			Assert.True(popup.OKButton.gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => server.Events.Count(e => e.Message == "init") > inits, 10f));

			// Destroys the whole DailyBonus root; Unity destroys objects at the end of the frame,
			// so a step runs before the popup is rebuilt.
			Object.Destroy(popup.transform.parent.gameObject);
			Engine.Step(0.05f);
			popup = BuildPopup(out crates);
			popup.OpenPopup();
			crates[0].RewardTapped();
			// A second claim on the same day closes the bonus popup and leaves a popup open
			// instead.
			Assert.True(Engine.RunUntil(() => Managers.ScreenMgr.IsPopupOpen && !popup.gameObject.activeSelf, 10f));
			// Matching the exact type skips popups of derived types; Single fails unless exactly
			// one plain Popup exists.
			Popup info = (Popup)Object.FindObjectsOfType(typeof(Popup)).Single(p => p.GetType() == typeof(Popup));
			Assert.Equal("Daily Bonus", info.TitleTextSlot.text);
			Assert.Equal("Already claimed today", info.DetailTextSlot.text.Trim());
		});
	}
}
