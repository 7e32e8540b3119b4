using System.Collections.Generic;

/// <summary>
/// The platform's real-money store (Managers.IAP): the War Bond packs on sale and buying one.
/// </summary>
public interface IPurchaseManager
{
	List<WarBondData> Items { get; }
	bool IsTransactionPending { get; }
	void Purchase(string identifier);
	void RefreshItems();
}
