/*
 * Builds Recipe objects from "fusion_recipe" elements. Each recipe is keyed by its card_id, and
 * its resources become (card ID, number) pairs sorted by number through CompareValues.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class RecipeMapper : IDataMapper
	{			
		public RecipeMapper() : base() { }
		
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("fusion_recipe"))
			{
        		Recipe recipe = Map(node as XmlElement) as Recipe;
                xmlObjects.Add(recipe);
			}
			
			return xmlObjects;
		}
		
		public XmlObject Map(XmlElement element)
		{
			Recipe recipe = new Recipe();

            recipe.ID = element.NodeToInt("card_id");
            recipe.requiredCard = element.NodeToInt("card_req", 0);
            recipe.type = element.NodeToInt("fusion_type", 0);
            recipe.resources = new List<KeyValuePair<int, int>>();
			
			foreach (XmlNode resourceNode in element.SelectAllNodes("resource"))
			{
					int cardId = resourceNode.OwnAttributeToInt("card_id");
					int reqs = resourceNode.OwnAttributeToInt("number");
				
					// Type 2 keeps one pair with the full count; other types expand it, so number
					// 3 for card 500 yields (500,1), (500,2), (500,3).
					if(recipe.type == 2)//mutation can use any card of same requirement as card
					{
						recipe.resources.Add(new KeyValuePair<int, int>(cardId, reqs));
					}
					else //typical fusion must send a specific card per level of fusion
					{
						for(int x = 1; x <= reqs; x++)
						{
							recipe.resources.Add(new KeyValuePair<int, int>(cardId, x));
						}	
					}
			
               	// A resource flagged with display_req overrides the card_req value; if several are
               	// flagged, the last one read wins.
               	if(resourceNode.OwnAttributeToInt("display_req") > 0)
               	{
               		recipe.requiredCard = resourceNode.OwnAttributeToInt("card_id");
               	}
			}
            // List.Sort is not stable, so pairs with equal numbers may end up in any relative
            // order.
            recipe.resources.Sort(CompareValues);
			

            return recipe;
        }
		
        private static int CompareValues(KeyValuePair<int, int> a, KeyValuePair<int, int> b)
        {
            return a.Value.CompareTo(b.Value);
        }
    }
}
