/*
 * Keeps the shared store of purchasable items and the pending-transaction flag for the platform
 * purchase managers that derive from it. A subclass asks for product identifiers through
 * GetPurchaseIdentifiers, which runs a service coroutine. That coroutine calls back into
 * OnPurchaseIdentifiersRetrieved, which passes a successful result to the subclass's
 * MapPurchaseIdentifiers to fill _items. Purchase verification results arrive at
 * OnReceiptVerified, which pushes the returned values into the player, store and deck managers,
 * broadcasts events and reports to analytics. GetSkuCost only finds prices after an item list has
 * been mapped.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IAPManager : GameManager
{
    /// <summary>
    /// Null until a subclass's MapPurchaseIdentifiers assigns it; GetSkuCost treats null as an
    /// empty list.
    /// </summary>
    protected List<WarBondData> _items;
    protected bool _isTransactionPending;

    public List<WarBondData> Items
    {
        get { return _items; }
    }

    public bool IsTransactionPending
    {
        get { return _isTransactionPending; }
    }

    #region IPlatformService requests

    protected virtual void GetPurchaseIdentifiers(string platform)
    {
        // Because this runs as a coroutine, OnPurchaseIdentifiersRetrieved fires some time after
        // this method returns, not during the call.
        StartCoroutine(GameManager._service.GetPurchaseIdentifiers(platform, OnPurchaseIdentifiersRetrieved));
    }

    /// <summary>
    /// Called only for a successful response; implementations decide how identifiers become entries
    /// in _items.
    /// </summary>
    protected abstract void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers);

    protected virtual void OnPurchaseIdentifiersRetrieved(GetPurchaseIdentifiersResponse response)
    {
        // On failure _items is left as it was, so a previously mapped list stays usable.
        if (response.Response.Result)
        {
            MapPurchaseIdentifiers(response.Identifiers);
        }
        else
        {
            Debug.Log("failed to retrieve purchase identifiers: " + response.Response.ResultMessage);
        }
    }

    protected abstract void VerifyPurchase(string platform, string receiptData);

    protected abstract void VerifyPurchase(string platform, string receiptData, string signature);

    /// <summary>
    /// Success path updates local state first and only then notifies listeners and analytics, so
    /// event handlers see the new values.
    /// </summary>
    protected virtual void OnReceiptVerified(VerifyPurchaseResponse response)
    {
        if (response.Response.Result)
        {
            Managers.Player.UpdateUserData(response.UserData);
            // Each limit, recharge time and cost is applied only when positive, so zero keeps the
            // current value; e.g. MaxEnergy 0 with MaxStamina 120 updates only stamina.
            if (response.MaxEnergy > 0)
            {
                Managers.Player.UpdateMaxEnergy(response.MaxEnergy);
            }

            if (response.MaxStamina > 0)
            {
                Managers.Player.UpdateMaxStamina(response.MaxStamina);
            }

            if (response.MaxBattleEnergy > 0)
            {
                Managers.Player.UpdateMaxBattleEnergy(response.MaxBattleEnergy);
            }

            if (response.EnergyRechargeTime > 0)
            {
                Managers.Player.UpdateEnergyRecharge(response.EnergyRechargeTime);
            }

            if (response.StaminaRechargeTime > 0)
            {
                Managers.Player.UpdateStaminaRecharge(response.StaminaRechargeTime);
            }

            if (response.BattleRechargeTime > 0)
            {
                Managers.Player.UpdateBattleRecharge(response.BattleRechargeTime);
            }

            if (response.WBEnergyCost > 0)
            {
                Managers.Store.UpdateEnergyCost(response.WBEnergyCost);
            }

            if (response.WBStaminaCost > 0)
            {
                Managers.Store.UpdateStaminaCost(response.WBStaminaCost);
            }

            if (response.WBBattleEnergyCost > 0)
            {
                Managers.Store.UpdateBattleEnergyCost(response.WBBattleEnergyCost);
            }

            if (response.WBFortressRepairCost > 0)
            {
                Managers.Store.UpdateFortressRepairCost(response.WBFortressRepairCost);
            }

            if (response.WBShieldCost > 0)
            {
                Managers.Store.UpdateShieldCost(response.WBShieldCost);
            }


            // Cards is read without a null check, so a successful response is expected to carry a
            // list; an empty list leaves the deck untouched.
            if (response.Cards.Count > 0)
            {
                Managers.Deck.UpdateInventory(response.Cards);
            }

            Messenger.Broadcast(GameEvent.IAP_PURCHASE_SUCCESS);

            Managers.Analytics.SendPaymentEvent(response.gross_amount, response.currency_code);      
            Managers.Analytics.SendSimpleAdXEvent(response.product_id, response.quantity_purchased, string.Empty);

            Managers.Analytics.FinishSaleSuccess(
                 response.transaction_id,
                                response.purchase_type,
                                response.hc,
                                response.sc,
                                response.sc2
            );

            if (response.Response.Result) {
                Messenger<VerifyPurchaseResponse>.Broadcast(GameEvent.IAP_ITEM_PURCHASED, response);    
            }

            // Store refresh comes last so it reflects every cost update above.
            Managers.Store.Refresh();
        }
        else
        {
            // Failure changes no player, store or deck state; listeners get the server message and
            // analytics closes the sale as failed.
            Messenger<string>.Broadcast(GameEvent.IAP_PURCHASE_FAILED, response.Response.ResultMessage);
            
            Managers.Analytics.FinishSaleFailed(response.Response.ResultMessage);
        }
    }

    #endregion

    #region Public

    /// <summary>
    /// Clears only the pending flag; the mapped item list is kept.
    /// </summary>
    public virtual void Reset()
    {
        _isTransactionPending = false;
    }

    /// <summary>
    /// Linear search by ProductID returning the first match's cost string; e.g. after mapping, a
    /// known SKU returns its cost string, while an unknown SKU or a null list returns null.
    /// </summary>
    public string GetSkuCost(string sku)
    {
        if (_items != null)
        {
            foreach (WarBondData warbond in _items)
            {
                if (warbond.ProductID == sku)
                {
                    return warbond.WarBondCost;
                }
            }
        }

        return null;
    }

    #endregion
}
