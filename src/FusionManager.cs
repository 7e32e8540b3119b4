/*
 * Loads fusion recipes from the "fusiondata" entry of the data manager and answers queries about
 * them: by type, id or ingredient card, visibility and craftability against the deck inventory,
 * and one-step direct-fusion links between cards. Startup runs LoadData as a coroutine, and the
 * manager reports Started only after the recipes are parsed and the card manager has inherited
 * card sets. Direct-fusion answers are memoized for the life of the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DorvaDex.Data;
using Tyrant.Data;

using DorvaDex;

//! \ingroup GameManager
[AddComponentMenu("Tyrant/Managers/Fusion Manager")]
public class FusionManager : GameManager
{
	List<Recipe> _recipes;
	StaticDataProvider<Recipe, RecipeMapper> _recipeDS;

	/// <summary>
	/// Memos from card id to the recipe it feeds by direct fusion, and from recipe id to its first
	/// ingredient; 0 is stored when nothing matches, so a miss is searched only once.
	/// </summary>
	Dictionary<int, int> nextDirectFusions = new Dictionary<int, int>();
	Dictionary<int, int> prevDirectFusions = new Dictionary<int, int>();

	public override void Startup()
	{
		_status = TManagerStatus.Initializing;
		
		StartCoroutine(LoadData(AbstractManagers.Data.GetData("fusiondata"), OnDataLoaded));
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	IEnumerator LoadData(string fusionData, Callback callback)
	{
		Debug.Log("fusion data starting to load...");
		
		yield return 0;
		//init data source
		_recipeDS = new StaticDataProvider<Recipe, RecipeMapper>(fusionData);
		// A null result from SelectAll becomes an empty list, so the queries below iterate no
		// recipes rather than null.
		_recipes = _recipeDS.SelectAll() ?? new List<Recipe>();
		
		yield return 0;
		Managers.Card.InheritCardSets();
		callback();
	}

	void OnDataLoaded()
	{
		Debug.Log ("fusion recipes loaded");
		_status = TManagerStatus.Started;
	}

	//--------------------------------------
	//		API METHODS
	//--------------------------------------

	public const int RECIPE_TYPE_RELEVANT_DOMINIONS = 50;
	public List<Recipe> GetAllRecipes()
	{
		return _recipes ?? new List<Recipe>();
	}
	public List<Recipe> GetRecipesByType(int recipeType)
	{
		List<Recipe> resultRecipes = new List<Recipe>();

		foreach(var recipe in _recipes)
		{
			if (recipeType == RECIPE_TYPE_RELEVANT_DOMINIONS)
			{
				// The recipes that make a dominion card, whatever their own type.
				Card card = Managers.Card.GetCardByID(recipe.ID);
				if (card != null && card.IsDominion)
				{
					resultRecipes.Add(recipe);
				}
			}
			else if ((int)recipe.type == recipeType)
			{
				resultRecipes.Add (recipe);
				continue;
			}
		}
		
		return resultRecipes;
	}
	
	public Recipe GetRecipeByID(int card_id)
	{
		return _recipeDS.FindByID(card_id);
	}
	/// <summary>
	/// A recipe counts when one of its resources has this card id as Key and that Key is above 0,
	/// so ids of 0 or below never match; GetRecipeByResource applies the same test but returns only
	/// the first match.
	/// </summary>
	public List<Recipe> GetAllRecipesByResource(int card_id)
	{
		return _recipes.FindAll(r => 
		                        r.resources.Find(c => c.Key == card_id).Key > 0
		                        );
	}
	public Recipe GetRecipeByResource(int card_id)
	{
		return _recipes.Find(r => 
		                     r.resources.Find(c => c.Key == card_id).Key > 0
		                     );
	}
	/// <summary>
	/// Beyond the required card, a recipe is visible only when the player owns at least one earlier
	/// upgrade of some ingredient; a recipe with no resources is never visible.
	/// </summary>
	public bool CanSee(Recipe recipe)
	{
		//if there isn't a GE with the requirements then you can't see it
		if (recipe.requiredCard != 0 && Managers.Deck.GetInventoryForCard 
		    (recipe.requiredCard).Quantity <= 0 ) return false;
		
		foreach (var res in recipe.resources)
		{
			var previpgrades = Managers.Card.GetPrevUpgrades(res.Key);
			foreach(var prev in previpgrades)
			{
				if (Managers.Deck.GetInventoryForCard(prev).Quantity > 0) return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// This and CanMakeConfirm both require every ingredient's owned count to reach its Value,
	/// reading inventory through different deck calls; an empty resource list passes.
	/// </summary>
	public bool CanMakeSurely(Recipe recipe)
	{
		foreach (var res in recipe.resources)
		{
			if ((int)Managers.Deck.GetNumInInventory(res.Key) < res.Value) 
				return false;
		}
		return true;
	}

	public bool CanMakeConfirm(Recipe recipe)
	{
		foreach (var res in recipe.resources)
		{
			var prevenhanced = Managers.Deck.GetInventoryForCard(res.Key).Quantity;
			if (prevenhanced < res.Value) return false;
		}
		
		return true;
	}

	public int GetNextDirectFusion(int cardID)
	{
		if (nextDirectFusions.ContainsKey(cardID))
			return nextDirectFusions[cardID];
		else
		{
			// Takes the first direct-fusion recipe listing cardID as an ingredient: if recipe 500
			// is a direct fusion from card 120, GetNextDirectFusion(120) gives 500 and
			// GetPrevDirectFusion(500) gives 120.
			Recipe result = _recipes.Find(r => r.resources.Find(c => c.Key == cardID && r.IsDirectFusion()).Key > 0);
			int res = 0;
			if (result != null) res = result.ID;
			nextDirectFusions[cardID] = res;

			return res;
		}
	}

	public int GetPrevDirectFusion(int cardID)
	{
		if (prevDirectFusions.ContainsKey(cardID))
			return prevDirectFusions[cardID];
		else
		{
			Recipe result = _recipes.Find(r => r.ID == cardID && r.IsDirectFusion());
			int res = 0;
			if (result != null) res = result.resources[0].Key;
			prevDirectFusions[cardID] = res;
			return res;
		}
	}
}
