using UnityEngine;

/// <summary>
/// The store scene's panel of promos; the store controller keeps a reference to it and uses it no
/// further.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Promo Panel")]
public class StorePromoPanel : MonoBehaviour
{
}
