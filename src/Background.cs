/*
 * Applies effect quality 3 when EffectQualityHigh is set, otherwise 2, to this object's transform
 * at Start.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Background")]
public class Background : MonoBehaviour
{
	public bool EffectQualityHigh = true;
	
	private void Start()
	{
		int quality = EffectQualityHigh ? 3 : 2;
		EffectsManager.EnsureFXQuality(transform, quality);
	}

	private void Update()
	{
	}
}
