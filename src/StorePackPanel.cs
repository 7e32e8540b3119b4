using UnityEngine;

/// <summary>
/// The store scene's panel of packs; the store controller keeps a reference to it and uses it no
/// further.
/// </summary>
[AddComponentMenu("Tyrant/Store/Store Pack Panel")]
public class StorePackPanel : MonoBehaviour
{
}
