using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

/// <summary>
/// The recipes of one kind in a grid, each shown by the card it makes: the dominion recipes, or
/// for an upgrade every recipe; and the card a fusion gave, shown with its effect.
/// </summary>
[AddComponentMenu("Tyrant/Upgrades/Fusion Panel")]
public class FusionPanel : MonoBehaviour
{
	public PagedGrid RecipeGrid;
	public UICard ResultCard;
	public GameObject FusionFX;

	private RecipeType _recipeType;

	public void HideFX()
	{
		FusionFX.SetActive(false);
	}

	public void SetRecipeType(RecipeType type)
	{
		_recipeType = type;
	}

	public void Refresh()
	{
		RecipeGrid.RefreshData(DataObject.convertDataList(GetRecipes()));
	}

	/// <summary>
	/// The recipes shown that take the card.
	/// </summary>
	public int GetNumRecipesWithCard(int cardID)
	{
		return GetRecipes().FindAll(r => r.resources.Exists(c => c.Key == cardID)).Count;
	}

	public void ShowCard(int cardID)
	{
		FusionFX.SetActive(true);
		ResultCard.LoadCard(cardID);
		ResultCard.Show();
	}

	private List<Recipe> GetRecipes()
	{
		if (_recipeType == RecipeType.Dominion)
		{
			return Managers.Fusion.GetRecipesByType(FusionManager.RECIPE_TYPE_RELEVANT_DOMINIONS);
		}
		return Managers.Fusion.GetAllRecipes();
	}
}
