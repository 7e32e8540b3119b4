/*
 * Keeps the buyback entries sent by the server, both as a list and keyed by card ID, and answers
 * discount checks from the map. UpdateData replaces both stores and broadcasts
 * "BUYBACK_DATA_UPDATED". BuybackCard remembers the card and count so its callback can show the
 * card popup on success.
 */
using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

public class BuybackManager : GameManager
{
	private int buybackCard;
	private int buybackNumber;

	private List<ServiceBuybackData> buybackList = new List<ServiceBuybackData>();
	private Dictionary<int, ServiceBuybackData> buybackMap = new Dictionary<int, ServiceBuybackData>();

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void UpdateData(List<ServiceBuybackData> buybackData)
	{
		// Keeps the caller's list object as given; GetBuybackData returns that same list.
		buybackList = buybackData;
		buybackMap.Clear();

		foreach (ServiceBuybackData serviceBuybackData in buybackData)
		{
			// Each CardID must be unique within a batch, since Dictionary.Add throws on a
			// duplicate key.
			buybackMap.Add(serviceBuybackData.CardID, serviceBuybackData);
		}

		Messenger.Broadcast("BUYBACK_DATA_UPDATED");
	}

	public List<ServiceBuybackData> GetBuybackData()
	{
		return buybackList;
	}
	
	public bool IsDiscountActive(int card_id)
	{
		if (!buybackMap.ContainsKey(card_id))
		{
			return false;
		}

		ServiceBuybackData data = buybackMap[card_id];
		return data.IsDiscountActive();
	}

	public void BuybackCard(int card_id, int number)
	{
		// Kept for OnBuybackCard; a second call made before the reply arrives overwrites them.
		buybackCard = card_id;
		buybackNumber = number;

		StartCoroutine(_service.buybackCard(card_id, number, OnBuybackCard));
	}

	void OnBuybackCard(APIResponse response)
	{
		if (response.Response.Result)
		{
			Managers.ScreenMgr.newCardPopup.ShowDetail(buybackCard, Vector3.zero, buybackNumber);
		}
	}
}
