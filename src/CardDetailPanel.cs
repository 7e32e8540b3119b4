/*
 * Fills a card detail view: LoadCard writes the name, rarity and type line, attack, health and
 * owned count, shows one skill label per skill, rebuilds cardLinks and hides the fusion text.
 * CalculateCardLinks gathers summon targets, the ingredients of the recipe whose ID is the parent
 * card's ID, and each recipe that takes the fully upgraded card. SkillStatus, called after
 * LoadCard, relabels skills whose status flags mark them evolved; before any load it does nothing.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Tyrant.Data;

public class CardDetailPanel : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh CardTitleSlot;
	[SerializeField] private tk2dTextMesh CardDescriptionSlot;
	[SerializeField] private tk2dTextMesh InventoryQuantitySlot;
	[SerializeField] private tk2dTextMesh AttackSlot;
	[SerializeField] private tk2dTextMesh HealthSlot;
	[SerializeField] private SkillLabel[] SkillsSlots;
	[SerializeField] private tk2dTextMesh fusionInfo;
	[SerializeField] private tk2dButton cardButton;

	/// <summary>
	/// Card shown by the last LoadCard; null until then, which SkillStatus checks.
	/// </summary>
	private Tyrant.Data.Card card;
	private int oldParentID;


	//holds the data for the links that need to be added.
	public List<ServiceCardLinkData> cardLinks = new List<ServiceCardLinkData>();

	public string[] fuseFromArray
	{
		get;
		private set;
	}

	public string[] fuseIntoArray
	{
		get;
		private set;
	}


	void Awake()
	{
	}

	void Start()
	{
	}

	public void LoadCard(int card_id)
	{
		card = Managers.Card.GetCardByID(card_id);
		CardTitleSlot.text = card.Name;

		string desc = card.RarityDescriptionCamelCase + " " + Managers.Card.GetUnitTypeByID(card.Type).Name;
		if(card.CardSubType > 0)
		{
			UnitType ut = Managers.Card.GetUnitTypeByID(card.CardSubType);
			desc += "-" + ut.Name;
		}


		CardDescriptionSlot.text = desc;

		AttackSlot.text = "Attack: " + card.Attack;
		HealthSlot.text = "Health: " + card.Health;

		InventoryQuantitySlot.text = "Owned: "+Managers.Deck.GetInventoryForCard(card_id).Quantity;

		int skill_count = 0;
		// Slot i shows skill i: with 2 skills and 4 slots, slots 0 and 1 are filled and 2 and 3
		// hidden.
		foreach (var skillLabel in SkillsSlots)
		{
			if (card.Skills.Count > skill_count)
			{
				skillLabel.gameObject.SetActive(true);
				skillLabel.setSkill(card_id, card.Skills[skill_count], null);
			}
			else
			{
				skillLabel.gameObject.SetActive(false);
			}
			skill_count++;
		}

		CalculateCardLinks();

		fusionInfo.gameObject.SetActive(false);
	}

	private void CalculateCardLinks()
	{
		// A card sharing the previous ParentID keeps the old list; oldParentID starts at 0, so a
		// first card with ParentID 0 leaves cardLinks empty.
		if (card.ParentID == oldParentID)
		{
			return;
		}
		
		oldParentID = card.ParentID;

		cardLinks.Clear();

		// look for summons
		foreach (var cs in card.Skills)
		{
			if (cs.SkillID == "summon")
			{
				cardLinks.Add(new ServiceCardLinkData(cs.CardID, "Summons"));
			}
		}
		
		// look for upgrades if this card has a parent
		Tyrant.Data.Card parent = Managers.Card.GetCardByID(card.ParentID);
		Tyrant.Data.Card full = Managers.Card.GetFullCardUpgrade(card);
		
		// get recipes for this card
		List<Recipe> allRecipes = Managers.Fusion.GetAllRecipes();
		
		int id = 0;
		
		// loop through all of the recipes and grab only the ones that are relevant
		foreach (Recipe recipe in allRecipes)
		{
			// id holds the last key added, so only a key equal to the one just before it is
			// skipped.
			id = 0;
			
			// this recipe can be used to create the card
			if (recipe.ID == parent.ID)
			{
				// loop through all of the ingredients and add them to the ingred data
				foreach (KeyValuePair<int, int> needed in recipe.resources)
				{
					// don't double up on the recipe
					if (id != needed.Key)
					{
						cardLinks.Add(new ServiceCardLinkData (needed.Key, "Fuses From"));
						id = needed.Key;
					}
				}
			}
			
			id = 0;

			// After the first match id equals recipe.ID, so each recipe adds at most one "Fuses
			// Into" link.
			foreach (KeyValuePair<int, int> needed in recipe.resources)
			{
				// this card can be used in this recipee and this is new
				if (needed.Key == full.ID && id != recipe.ID)
				{
					cardLinks.Add(new ServiceCardLinkData (recipe.ID, "Fuses Into"));
					id = recipe.ID;
				}
			}
		}
		
	}

	/// <summary>
	/// Returns ingredient names of the recipe whose ID equals the parent's ID; the last match wins,
	/// and none gives an empty array.
	/// </summary>
	private string[] FusedFrom(Tyrant.Data.Card card)
	{
		Tyrant.Data.Card parent = Managers.Card.GetCardByID(card.ParentID);

		Recipe targetRecipe = null;
		List<Recipe> allRecipes = Managers.Fusion.GetAllRecipes();

		foreach (Recipe recipe in allRecipes)
		{
			if (recipe.ID == parent.ID)
			{
				targetRecipe = recipe;
			}
		}

		List<string> strList = new List<string>();
		if (targetRecipe != null)
		{
			foreach (KeyValuePair<int, int> needed in targetRecipe.resources)
			{
				strList.Add(Managers.Card.GetCardByID(needed.Key).Name);
			}
		}

		return strList.ToArray();
	}

	/// <summary>
	/// Returns one name per recipe listing the fully upgraded card as an ingredient, in recipe
	/// order.
	/// </summary>
	private string[] FusesInto(Tyrant.Data.Card card)
	{
		Tyrant.Data.Card cardFull = Managers.Card.GetFullCardUpgrade(card);
		List<string> strList = new List<string>();
		
		List<Recipe> allRecipes = Managers.Fusion.GetAllRecipes();
		
		foreach (Recipe recipe in allRecipes)
		{
			bool isOnList = false;
			
			foreach (KeyValuePair<int, int> need in recipe.resources)
			{
				if (need.Key == cardFull.ID)
				{
					isOnList = true;
				}
			}
			
			if (isOnList)
			{
				strList.Add(Managers.Card.GetCardByID(recipe.ID).Name);
			}
		}

		return strList.ToArray();
	}

	public void SkillStatus(List<DorvaDex.Data.DataObject> statusData)
	{
		if (card == null)
			return;

		foreach (DorvaDex.Data.DataObject sdo in statusData)
		{
			ServiceCombatStatusData ServiceCombatStatusData = sdo as ServiceCombatStatusData;

			// For a flag such as "abc_evolved_3", skillID is "abc" (before the first underscore)
			// and skillLevel is "3" (after the last); each slot holding that skill is relabelled
			// with the level.
			if (ServiceCombatStatusData.StatusFlag.IndexOf("evolved") != -1)
			{
				string fullString = ServiceCombatStatusData.StatusFlag;
				int firstIndex = fullString.IndexOf("_");
				int lastIndex = fullString.LastIndexOf("_");
				string skillID = fullString.Substring(0, firstIndex);
				string skillLevel = fullString.Substring(lastIndex + 1);

				int skill_count = 0;
				foreach (SkillLabel skillLabel in SkillsSlots)
				{
					if (card.Skills.Count > skill_count && card.Skills[skill_count].SkillID == skillID) // next card in parent spot for summon skills
					{
						skillLabel.setSkill(card.ID, card.Skills[skill_count], skillLevel);
					}
					skill_count++;
				}
			}
		}
	}
}
