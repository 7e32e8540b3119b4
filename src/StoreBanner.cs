using UnityEngine;

/// <summary>
/// The banner over the store's tiles: shown while the store has a banner, hidden when it has none.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Banner")]
public class StoreBanner : MonoBehaviour
{
	public void UpdateElement(ServiceStoreBannerData data)
	{
		gameObject.SetActive(data != null);
	}
}
