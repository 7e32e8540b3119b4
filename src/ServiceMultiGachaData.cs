using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// A prize draw with several rows; each card is expanded into one entry per copy so the UI can mark
/// copies used one by one.
/// </summary>
public class ServiceMultiGachaData : ServiceData
{
	public List<List<DataObject>> ExpandedCards = null;

	public ServiceMultiGachaData()
	{
	}
	
	public ServiceMultiGachaData(JSONObject json)
	{
		Map(json);
	}
	
	public int ID
	{
		get; set;
	}
	
	public string Name
	{
		get; set;
	}
	
	public string WebBanner
	{
		get; set;
	}
	
	public long StartTime
	{
		get; set;
	}
	
	public long EndTime
	{
		get; set;
	}

	public int Cost
	{
		get; set;
	}

	public int activeRow
	{
		get; set;
	}

	public override void Map(JSONObject json)
	{
		base.Map(json);
		ID = JSONUtils.ToJSONInt(json, "id");
		Name = JSONUtils.ToJSONString(json, "name");
		WebBanner = JSONUtils.ToJSONString(json, "web_banner");
		EndTime = JSONUtils.ToJSONLong(json, "end_time");
		StartTime = JSONUtils.ToJSONLong(json, "start_time");
		Cost = JSONUtils.ToJSONInt(json, "wb_cost");

		// Pre-expand the data for the UI so it has access to a list of cards
		ExpandedCards = new List<List<DataObject>>();

		// First part: get the cards for the subbox
		JSONObject cardsField = json.GetField("subbox");
		// With no subbox the draw keeps an empty ExpandedCards and activeRow stays 0.
		if (cardsField == null) return;
		int numRows = cardsField.list.Count;
		for (int i = 0; i < numRows; ++i)
		{
			JSONObject groupBoxJson = (JSONObject)cardsField.list[i];
			JSONObject rowJson = groupBoxJson.GetField("card");

			// A row with no cards adds an empty list, so each row keeps the server's row index.
			if (rowJson != null && rowJson.list.Count > 0) // next rows don't have a group box
			{
				// Actual cards in subbox
				List<DataObject> cardList = new List<DataObject>();

				foreach (JSONObject cardJson in rowJson.list)
				{
					int cardId = JSONUtils.ToJSONInt(cardJson, "id");
					int maxCount = JSONUtils.ToJSONInt(cardJson, "count");
					
					for (int j = 0; j < maxCount; ++j)
					{
						ServiceCardData data = new ServiceCardData();
						data.CardID = cardId;
						// A card with count 3 yields entries with Quantity 1, 2 and 3; each counts
						// as used once NumUsed reaches its own Quantity.
						data.Quantity = j + 1; // represents # used index
						cardList.Add (data);
					}
				}
				
				ExpandedCards.Add (cardList);
			}
			else
			{
				ExpandedCards.Add (new List<DataObject>());
			}
		}

		// Second part: Match cards_received with the subbox info to calculate progress
		cardsField = json.GetField("cards_received");
		// cards_received is read unchecked and must exist whenever subbox does.
		numRows = cardsField.list.Count;

		int lastCompleteRow = -1; // 0-index

		for (int i = 0; i < numRows; ++i)
		{
			int groupBoxId = System.Convert.ToInt32(cardsField.keys[i]);
			// Server row keys start at 1, so key "2" maps to ExpandedCards[1].
			groupBoxId -= 1; // 0-index
			JSONObject groupBoxJson = (JSONObject)cardsField.list[i];

			if (groupBoxJson != null && groupBoxJson.keys.Count > 0)
			{
				int cardIndex = 0;
				int completedRow = 0;
				foreach (JSONObject cardJson in groupBoxJson.list)
				{
					int usedNum = System.Convert.ToInt32(cardJson.str);

					// Iterate through json Subbox and cards received in the order they are in in the json object
					foreach (DataObject data in ExpandedCards[groupBoxId])
					{
						ServiceCardData cardComp = data as ServiceCardData;
						int compCardId = cardComp.CardID;
						// Matching is by the key at the same position as the value being read, so
						// keys and list must stay in step.
						if (compCardId.ToString() == groupBoxJson.keys[cardIndex].ToString())
						{
							cardComp.NumUsed = usedNum;
							if (cardComp.NumUsed >= cardComp.Quantity)
							{
								completedRow += 1;
							}
						}
					}
					
					cardIndex += 1;
				}

				// Update last complete row
				if (completedRow >= ExpandedCards[groupBoxId].Count)
				{
					if (groupBoxId > lastCompleteRow)
					{
						lastCompleteRow = groupBoxId;
					}
				}
			}
		}

		// With no complete row this is 0; after rows 0 and 1 it is 2, which can equal the row
		// count once all are done. A row with no cards has nothing to draw and is passed over.
		activeRow = lastCompleteRow + 1; // should be the next incomplete row
		while (activeRow < ExpandedCards.Count && ExpandedCards[activeRow].Count == 0) activeRow++;
	}
}
