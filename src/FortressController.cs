using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fortress panel of the guild screen's wars tab. It shows the guild's fortress board and,
/// while a war is on, the opponent's; a tap on one of the guild's slots opens the slot's popup to
/// place a card, a tap on an opponent's slot attacks it in a guild war battle. The guild screen
/// opens it on its right-hand side, the war's, while a raid or a war event runs, or on the war
/// event itself.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Fortress Controller")]
public class FortressController : MonoBehaviour
{
	[SerializeField] private FortressSlot[] slots;
	[SerializeField] private FortressSlot[] enemySlots;
	[SerializeField] private FortressPopup fortressPopup;

	/// <summary>
	/// The views: the guild's fortress on the left, the war (the opponent's fortress) on the right,
	/// and the war event's standings and rewards.
	/// </summary>
	[SerializeField] private GameObject fortressView;
	[SerializeField] private GameObject warView;
	[SerializeField] private GameObject eventView;

	private void Awake()
	{
		Messenger.AddListener("GUILD_FORTRESS_UPDATED", OnFortressUpdated);
		Messenger.AddListener("GUILD_WARS_UPDATED", OnWarsUpdated);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("GUILD_FORTRESS_UPDATED", OnFortressUpdated);
		Messenger.RemoveListener("GUILD_WARS_UPDATED", OnWarsUpdated);
	}

	public void StartOnRight()
	{
		ShowView(warView);
	}

	public void onWarEventTapped()
	{
		ShowView(eventView);
	}

	private void ShowView(GameObject view)
	{
		fortressView.SetActive(view == fortressView);
		warView.SetActive(view == warView);
		eventView.SetActive(view == eventView);
	}

	/// <summary>
	/// The guild's slots, in the order the server lists them, with the guild's active
	/// battleground effect; the core (slot 1) takes no card, so its button is off.
	/// </summary>
	private void OnFortressUpdated()
	{
		ServiceGuildData guild = Managers.Guild.myGuildData;
		SetBoard(slots, Managers.Guild.fortressSlots, true, guild.activeBGE, guild.activeBGEend);
	}

	/// <summary>
	/// The opponent's slots, once the war has one.
	/// </summary>
	private void OnWarsUpdated()
	{
		ServiceGuildWarData war = Managers.Guild.guildWarData;
		if (war == null || war.defenderID == "0")
		{
			return;
		}
		if (Managers.Guild.ID == war.attackerID)
		{
			SetBoard(enemySlots, war.defenderFortressSlots, false, war.defenderBGE, war.defenderBGEend);
		}
		else
		{
			SetBoard(enemySlots, war.attackerFortressSlots, false, war.attackerBGE, war.attackerBGEend);
		}
	}

	private void SetBoard(FortressSlot[] board, List<ServiceFortressSlotData> data, bool isMyGuild, int bge, long bgeEnd)
	{
		int maxHealth = Managers.Guild.myGuildData.fortressSlotHealth;
		for (int i = 0; i < board.Length && i < data.Count; i++)
		{
			ServiceFortressSlotData slot = data[i];
			board[i].SetSlot(slot.slotID, slot.cardID, slot.health, maxHealth, isMyGuild, !isMyGuild || slot.slotID != 1, isMyGuild, bge, bgeEnd);
		}
	}

	/// <summary>
	/// The guild's slot opens for a card to be placed; the opponent's is attacked, the battle screen
	/// fighting it as a guild war battle.
	/// </summary>
	public void OnFortressTapped(int slotID, int cardID, bool isMyGuild)
	{
		if (isMyGuild)
		{
			fortressPopup.OpenSlot(slotID, cardID);
			return;
		}
		Managers.Combat.CombatType = TCombatType.GuildWar;
		Managers.Combat.intID = slotID;
		Managers.ScreenMgr.NavigateTo(TScreen.Battle);
	}
}
