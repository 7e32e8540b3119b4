/*
 * StartMission opens the mission screen, sets the combat type and the current mission, and
 * navigates to the battle screen. WaitForChoice then waits up to 30 seconds until the player has
 * cards to tap or the outcome panel shows. The battle tests play through the real screen against
 * GameServer.Server and check both the client's labels and the server's player. The last two build
 * a field and a card alone to check panning and effects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A mission battle on the battle screen, against the server stand-in, which fights it card by card.
/// </summary>
public class BattleTests
{
	static BattleUIController StartMission(int missionID)
	{
		MissionScreen.Open();
		Managers.Combat.CombatType = TCombatType.Mission;
		Managers.Player.CurrentMission = Managers.Mission.MissionByID(missionID);
		Managers.ScreenMgr.NavigateTo(TScreen.Battle);
		return MissionScreen.BattleScreen();
	}

	static bool WaitForChoice(BattleUIController battle)
	{
		return Engine.RunUntil(() => battle.OutcomePanel.activeSelf || battle.PlayerArea.HandPopup.gameObject.activeSelf && MissionScreen.Hand(battle).Length > 0, 30f);
	}

	[Fact]
	public void BattleIsPlayedCardByCardToItsRewards()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			BattleUIController battle = StartMission(1);
			bool usedAbility = false;
			// At most 20 rounds are played, so a battle that does not end still stops the loop.
			for (int turn = 0; turn < 20; turn++)
			{
				Assert.True(WaitForChoice(battle));
				if (battle.OutcomePanel.activeSelf)
				{
					break;
				}
				// The ability is used once, the first time the hand shows abilities; every other
				// round plays the first card.
				if (!usedAbility && battle.PlayerArea.HandPopup.IsShowingAbilities)
				{
					battle.PlayerArea.HandPopup.Ability1Tapped();
					usedAbility = true;
				}
				else
				{
					MissionScreen.Hand(battle)[0].OnTapped();
				}
			}
			// The gold label is filled after the outcome, so this wait makes sure the rewards are
			// in.
			Assert.True(Engine.RunUntil(() => battle.GoldLabel.text.Length > 0, 10f));

			Assert.True(usedAbility);
			Assert.Contains(server.Events, e => e.Message == "playAbility");
			Assert.Equal("Victory!", battle.OutcomeLabel.text);
			Assert.False(battle.EnemyArea.Commander.gameObject.activeSelf);
			Assert.True(battle.EnemyArea.HealthBar.Gauge.scale.y < 0.5f);
			// The enemy card with ID 7 is searched among inactive children too, and its attack
			// label reads 2 at the end.
			CombatCard avenger = battle.EnemyArea.Field.GetComponentsInChildren<CombatCard>(true).Single(c => c.CardID == 7);
			Assert.Equal("2", avenger.AttackLabel.text);

			// Victory raises gold to 1020, against the 1000 shown after the surrender below.
			Assert.Equal(1020, player.Gold);
			Assert.Equal("1020", battle.GoldLabel.text);
			// The reward popup shows a frame after the outcome.
			Engine.Step(0.05f);
			Assert.True(battle.RewardPopup.gameObject.activeSelf);
			Assert.Equal(new[] { 4 }, MissionScreen.Rewards(battle));
			// Card 4 is the reward, so the inventory now holds two of it.
			Assert.Equal(2, Managers.Deck.GetInventoryForCard(4).Quantity);
			Assert.Equal(1, Managers.Player.GetMissionCompletion(1).Star1);
			Assert.True(Managers.Player.HasCompletedMission(1));

			battle.OutcomeTapped();
			Assert.True(MissionScreen.Reaches("MissionScreen"));
		});
	}

	[Fact]
	public void BackOffersToSurrenderAndSurrenderLosesTheBattle()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			BattleUIController battle = StartMission(1);
			Assert.True(WaitForChoice(battle));

			// Back on the battle screen does not leave it but opens the surrender popup.
			Managers.ScreenMgr.NavigateBack();
			Assert.True(battle.SurrenderPopup.gameObject.activeSelf);
			battle.SurrenderPopup.OKButtonTapped();
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 10f));

			Assert.Equal("Defeat", battle.OutcomeLabel.text);
			Assert.Equal("1000", battle.GoldLabel.text);
			Assert.False(player.Battle.Winner);
			Assert.False(Managers.Player.HasCompletedMission(1));
			// A lost battle keeps the player on the battle screen, with no gold won and the
			// mission not completed.
			Assert.Equal("BattleScreen", Application.loadedLevelName);
		});
	}

	[Fact]
	public void StartRefusedByTheServerShowsItsMessage()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// With no energy the server refuses the start; its message goes to the outcome label
			// and neither side keeps a battle.
			player.Energy = 0;
			BattleUIController battle = StartMission(1);
			Assert.True(Engine.RunUntil(() => battle.OutcomePanel.activeSelf, 10f));

			Assert.Equal("Not enough energy", battle.OutcomeLabel.text);
			Assert.Null(Managers.Combat.BattleData);
			Assert.Null(player.Battle);
		});
	}

	[Fact]
	public void FieldScrolledLeftPansACardNearTheRightEdgeIntoView()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			CombatFieldPanel field = MissionScreen.Build<CombatFieldPanel>();
			CombatCard card = MissionScreen.Build<CombatCard>();
			card.LoadCard(Managers.Card.GetCardByID(1));
			card.transform.parent = field.transform;
			card.transform.localPosition = new Vector3(1200f, 0f, 0f);
			// The card sits at local x 1200 in a field already scrolled to -300.
			field.transform.localPosition = new Vector3(-300f, 0f, 0f);

			field.PanTo(card);
			Engine.Step(0.05f);
			// After one frame the card's world x is exactly 780, so the pan finishes within that
			// frame.
			Assert.Equal(780f, card.transform.position.x);
		});
	}

	[Fact]
	public void CardEffectIsPlacedOnTheCardUntilItsDurationEnds()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			CombatCard card = MissionScreen.Build<CombatCard>();

			// A one second effect is placed as a child of the card at once and is gone within
			// three seconds.
			card.DoEffect(new CombatEffect { EffectName = "BasicAttackTarget", Duration = 1f });
			Assert.NotNull(card.transform.Find("BasicAttackTarget(Clone)"));
			Assert.True(Engine.RunUntil(() => card.transform.Find("BasicAttackTarget(Clone)") == null, 3f));
		});
	}
}
