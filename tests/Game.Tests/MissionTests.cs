using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Tyrant.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission screen's popups: a mission's details, its speech, and the start of its battle. The
/// mission map is not in the code: the tests send its events as it would.
/// </summary>
public class MissionTests
{
	[Fact]
	public void DetailsShowTheMissionAndStepToTheNextOne()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.Completions[1] = new JsonObject { ["number"] = 2, ["complete"] = 4, ["star1"] = 1, ["star2"] = 1, ["star3"] = 0 };
			MissionScreen.Open();
			Managers.Initialization.ForceRefresh();
			Assert.True(Engine.RunUntil(() => Managers.Player.HasCompletedMission(1), 10f));
			MissionDetailPopup popup = MissionScreen.Build<MissionDetailPopup>();
			MissionScreen.HidePopups(popup);

			Messenger<Mission>.Broadcast("MISSION_SELECTED", Managers.Mission.MissionByID(1));
			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal("First Contact", popup.TitleTextSlot.text);
			Assert.Equal("20", popup.GoldTextSlot.text);
			Assert.Equal("1", popup.EnergyTextSlot.text);
			Assert.True(popup.OneStar.EarnedStar.activeSelf);
			Assert.True(popup.TwoStar.EarnedStar.activeSelf);
			Assert.False(popup.ThreeStar.EarnedStar.activeSelf);
			Assert.False(popup.Star2RewardLabel.gameObject.activeSelf);
			Assert.True(popup.Star3RewardLabel.gameObject.activeSelf);
			Assert.Equal("Level 4", popup.LevelLabel.text);
			Assert.Equal(40f, popup.LevelBar.Fill.dimensions.x, 3);
			Assert.False(MissionScreen.Get<tk2dButton>(popup, "PrevArrow").gameObject.activeSelf);
			Assert.True(MissionScreen.Get<tk2dButton>(popup, "NextArrow").gameObject.activeSelf);

			popup.OnNextArrowTapped();
			Assert.Equal("Hold the Line", popup.TitleTextSlot.text);
			Assert.Equal("30", popup.GoldTextSlot.text);
			Assert.False(popup.OneStar.EarnedStar.activeSelf);
			Assert.Equal(string.Empty, popup.LevelLabel.text);
			Assert.True(MissionScreen.Get<tk2dButton>(popup, "PrevArrow").gameObject.activeSelf);
			Assert.False(MissionScreen.Get<tk2dButton>(popup, "NextArrow").gameObject.activeSelf);
		});
	}

	[Fact]
	public void SpeechPlaysItsLinesOnceThenTheDetailsOpen()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			Managers.Player.TutorialSetting = -1;
			MissionScreen.Open();
			MissionSpeechPopup speech = MissionScreen.Build<MissionSpeechPopup>();
			MissionDetailPopup details = MissionScreen.Build<MissionDetailPopup>();
			MissionScreen.HidePopups(speech);
			MissionScreen.HidePopups(details);
			Mission ended = null;
			Messenger<Mission>.AddListener("MISSION_SPEECH_ENDED", m => ended = m);
			Mission mission = Managers.Mission.MissionByID(1);

			Messenger<Mission>.Broadcast("MISSION_CURRENT_CHANGED", mission);
			Assert.True(speech.gameObject.activeSelf);
			Assert.Equal("Captain", speech.TitleTextSlot.text);
			Assert.Equal("Raiders ahead. Hold formation.", speech.DetailTextSlot.text.Trim());
			speech.OKButtonTapped();
			Assert.Equal("Warlord", speech.TitleTextSlot.text);
			Assert.Equal("This outpost is ours now.", speech.DetailTextSlot.text.Trim());
			speech.OKButtonTapped();

			Assert.False(speech.gameObject.activeSelf);
			Assert.Same(mission, ended);
			Assert.True(details.gameObject.activeSelf);
			Assert.Equal("First Contact", details.TitleTextSlot.text);

			details.ClosePopup();
			Messenger<Mission>.Broadcast("MISSION_CURRENT_CHANGED", mission);
			Assert.False(speech.gameObject.activeSelf);
		});
	}

	[Fact]
	public void BattleButtonStartsTheMissionAndSpendsItsEnergy()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			MissionScreen.Open();
			MissionDetailPopup popup = MissionScreen.Build<MissionDetailPopup>();
			Messenger<Mission>.Broadcast("MISSION_SELECTED", Managers.Mission.MissionByID(1));

			popup.BattleButtonTapped();
			Assert.Equal(TCombatType.Mission, Managers.Combat.CombatType);
			BattleUIController battle = MissionScreen.BattleScreen();
			Assert.True(Engine.RunUntil(() => MissionScreen.Hand(battle).Length == 3, 20f));

			Assert.Equal(9, player.Energy);
			Assert.Equal(9, Managers.Player.Energy);
			Assert.Equal("Warlord", battle.EnemyArea.PlayerNameLabel.text);
			Assert.Equal("Captain", battle.PlayerArea.Commander.NameLabel.text);
			Assert.Equal("2", battle.PlayerArea.DeckPanel.DeckCountLabel.text);
			Assert.Equal("2", battle.EnemyArea.DeckPanel.DeckCountLabel.text);
		});
	}

	[Fact]
	public void TooLittleEnergyOpensTheRefillPopupInstead()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			player.Energy = 1;
			MissionScreen.Open();
			Managers.Initialization.ForceRefresh();
			Assert.True(Engine.RunUntil(() => Managers.Player.Energy == 1, 10f));
			MissionDetailPopup popup = MissionScreen.Build<MissionDetailPopup>();
			MissionScreen.HidePopups(popup);
			Messenger<Mission>.Broadcast("MISSION_SELECTED", Managers.Mission.MissionByID(2));

			popup.BattleButtonTapped();
			Assert.True(popup.RefillPopup.gameObject.activeSelf);
			Assert.Equal("2 Energy", popup.RefillPopup.EnergyNeededLabel.text);
			Assert.False(popup.gameObject.activeSelf);
			Engine.Step(0.1f);
			Assert.Equal("MissionScreen", Application.loadedLevelName);
		});
	}
}

/// <summary>
/// Does what the mission and battle scenes would: goes to the screen and puts a controller or popup
/// on objects with every widget it names (each field of an object or component type, filled with
/// one made for it, three of each array, templates inactive; a field of a type above it in the
/// build is given that one).
/// </summary>
static class MissionScreen
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static void Open()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Mission);
		Assert.True(Reaches("MissionScreen"));
	}

	/// <summary>
	/// The scene is loaded and the screen manager done with the change.
	/// </summary>
	public static bool Reaches(string scene)
	{
		return GameBoot.Reaches(scene) && Engine.RunUntil(() => !Managers.ScreenMgr.SwitchingScreens, 10f);
	}

	public static T Build<T>() where T : Component
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.SetActive(false);
		T built = (T)Make(typeof(T), root, new List<Component>());
		root.SetActive(true);
		return built;
	}

	/// <summary>
	/// Hides every popup under root, as a screen's scene does once it has woken.
	/// </summary>
	public static void HidePopups(Component root)
	{
		foreach (Popup popup in root.GetComponentsInChildren<Popup>())
		{
			popup.Hide();
		}
	}

	/// <summary>
	/// The battle screen, once its scene is reached, with the battle speed at 4x, its popups hidden
	/// and its reward popup showing cards, after its first frame, whose Start starts the battle.
	/// </summary>
	public static BattleUIController BattleScreen()
	{
		Assert.True(Reaches("BattleScreen"));
		Managers.Player.CombatSpeedSetting = 4;
		BattleUIController battle = Build<BattleUIController>();
		battle.RewardPopup.RewardGrid.ElementTemplate = Build<GridCard>();
		HidePopups(battle);
		Engine.Step(0.05f);
		return battle;
	}

	/// <summary>
	/// The cards of the player's hand while it is shown to pick from.
	/// </summary>
	public static CombatCard[] Hand(BattleUIController battle)
	{
		return battle.PlayerArea.HandPopup.GetComponentsInChildren<CombatCard>();
	}

	/// <summary>
	/// The cards that the battle outcome's reward popup shows.
	/// </summary>
	public static int[] Rewards(BattleUIController battle)
	{
		return battle.RewardPopup.RewardGrid.GetComponentsInChildren<InventoryCard>().Select(c => c.CardID).ToArray();
	}

	public static TField Get<TField>(object owner, string name)
	{
		return (TField)Field(owner.GetType(), name).GetValue(owner);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, Fields);
			if (field != null) return field;
		}
		throw new ArgumentException(name);
	}

	static object Make(Type type, GameObject parent, List<Component> above)
	{
		if (type == typeof(GameObject) || type == typeof(Transform))
		{
			GameObject child = new GameObject("object");
			child.transform.parent = parent.transform;
			return type == typeof(GameObject) ? (object)child : child.transform;
		}
		GameObject go = new GameObject(type.Name);
		go.transform.parent = parent.transform;
		if (type == typeof(TextLabel) || type == typeof(tk2dButton))
		{
			go.AddComponent(type == typeof(TextLabel) ? typeof(tk2dTextMesh) : typeof(tk2dSprite));
		}
		Component component = go.AddComponent(type);
		if (type.Assembly != typeof(Popup).Assembly)
		{
			return component;
		}
		above.Add(component);
		for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(Fields))
			{
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
				{
					object value = Widget(field.FieldType, go, above);
					if (value != null) field.SetValue(component, value);
					if (value is Component && field.Name.EndsWith("Template")) ((Component)value).gameObject.SetActive(false);
				}
			}
		}
		above.Remove(component);
		return component;
	}

	static object Widget(Type type, GameObject parent, List<Component> above)
	{
		if (type.IsArray && IsWidget(type.GetElementType()))
		{
			Array array = Array.CreateInstance(type.GetElementType(), 3);
			for (int i = 0; i < 3; i++) array.SetValue(Make(type.GetElementType(), parent, above), i);
			return array;
		}
		if (!IsWidget(type))
		{
			return null;
		}
		return above.FirstOrDefault(type.IsInstanceOfType) ?? Make(type, parent, above);
	}

	static bool IsWidget(Type type)
	{
		return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
	}
}
