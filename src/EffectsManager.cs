/*
 * Loads visual effects (combat and map backgrounds, skill, ability and monster effects) either
 * from Resources through a folder chosen by effect type, or asynchronously from asset bundles, and
 * then silences their particles when the platform's quality tier is below the caller's minimum.
 * GetRandomInstance picks a name from a fixed list and hands it to GetInstance. The bundle path
 * can show a loading spinner, waits for the matching asset, substitutes a Resources background
 * when the asset is missing and passes the result to the caller's callback. Both paths end in
 * EnsureQuality, which compares against the static GetPlatformQuality.
 */
using UnityEngine;

/// <summary>
/// Contains Skill FX and Battle Backgrounds. This class instantiates effects from resources or
/// asset bundles and scales their particles to the device quality.
/// </summary>
public class EffectsManager : GameManager
{
    #region Consts
    /// <summary>
    /// Tiers compare numerically, and GetPlatformQuality returns only LOW or HIGH, so a minimum of
    /// MED strips particles on exactly the same devices as a minimum of HIGH.
    /// </summary>
    public const int QUALITY_LOW = 1;
    public const int QUALITY_MED = 2;
    public const int QUALITY_HIGH = 3;
    #endregion

    #region Props
    #region Asset Handling
    /// <summary>
    /// The instance passed to this callback can be null when the bundle asset is missing and no
    /// background fallback applies.
    /// </summary>
    public delegate void CallbackInstance(string name, Transform instance);
    
    /// <summary>
    /// Entry 0 of the combat and map lists is the fallback used by ReturnBundleInstance, so
    /// reordering these lists changes that fallback.
    /// </summary>
    string[] _combatBackgrounds = new string[] {"combatbg_prologue", "CombatBGSnow", "CombatBGJungle", "CombatBGDesert", "CombatBGLava"};
    string[] _mapBackgrounds = new string[] {"Map1", "Map2", "Map3", "Map4"};
    string[] _skills = new string[] {"Armored", "Heal", "Counter", "Leech", "Pierce", "Poison", "Strike", "Wall", "Weaken", "Rally"};
    #endregion
    #endregion

    #region Constructors
    public EffectsManager():base()
    {
    }
    #endregion

    #region IManager override
    /// <summary>
	/// Marks the manager as started.
	/// </summary>
    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }
    
    /// <summary>
	/// Called when the manager finishes.
	/// </summary>
    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Instantiates an effect, loading it from the resource location that matches the TEffect type.
    /// </summary>
	public Transform GetInstance(TEffect effectType, string name, int minQuality = EffectsManager.QUALITY_LOW)
    {
        Transform gObj;
        // Each case prefixes the name with its type's folder, so a name must match a prefab in
        // that folder; when nothing matches, Resources.Load returns null, which Instantiate does
        // not accept.
        switch (effectType)
        {
            case TEffect.CombatBG:
                gObj = (Transform) Instantiate(Resources.Load("GFX/FX/CombatBG/" + name, typeof (Transform)));
                break;
            case TEffect.MapBG:
                gObj = (Transform) Instantiate(Resources.Load("GFX/FX/MapBG_wide/Prefabs/" + name, typeof (Transform)));
                break;
            case TEffect.Skill:
                gObj = (Transform) Instantiate(Resources.Load("cardFX/" + name, typeof (Transform)));
                break;
            case TEffect.Ability:
                gObj = (Transform) Instantiate(Resources.Load("abilityFX/" + name, typeof (Transform)));
                break;
            case TEffect.Monster:
                gObj = (Transform) Instantiate(Resources.Load("GFX/FX/map_monsters/" + name, typeof (Transform)));
                break;
            default:
                // An unhandled type yields null, which EnsureQuality skips, so the caller receives
                // null.
                gObj = null;
                break;
        }
        EnsureQuality(gObj, minQuality);
		return gObj;
	}

    /// <summary>
    /// Gets a random instance without needing to know its name ahead of time.
    /// </summary>
    public Transform GetRandomInstance(TEffect effectType, int minQuality = EffectsManager.QUALITY_LOW)
    {
        string name;
        switch (effectType)
        {
            case TEffect.CombatBG:
                // The integer Random.Range excludes its upper bound, so five combat backgrounds
                // give an index from 0 to 4.
                name = _combatBackgrounds[Random.Range(0, _combatBackgrounds.Length)];
                break;
            case TEffect.MapBG:
                name = _mapBackgrounds[Random.Range(0, _mapBackgrounds.Length)];
                break;
            case TEffect.Skill:
                name = _skills[Random.Range(0, _skills.Length)];
                break;
            case TEffect.Monster:
                // Monster effects have a single fixed name, so the choice is never random.
                name = "Miasma";
                break;
            default:
                // A type without a name list (Ability) has no effect to pick.
                return null;
        }
        return GetInstance(effectType, name, minQuality);
    }
    
    /// <summary>
    /// Loads an effect from an asset bundle and passes the instance to the callback.
    /// </summary>
    public void GetBundleInstance(TEffect effectType, string name, int bundle, CallbackInstance callback, int minQuality = EffectsManager.QUALITY_LOW)
    {
        // Passing no loading parent means no spinner is shown.
        GetBundleInstance(effectType, name, bundle, null, callback, minQuality);
    }
    
    public void GetBundleInstance(TEffect effectType, string name, int bundle, Transform loadingParent, CallbackInstance callback, int minQuality = EffectsManager.QUALITY_LOW)
    {
        Transform loadingSym = null;
        // The spinner appears only when the bundle is not yet loaded and a parent was given to
        // hold it.
        if (!DorvaDex.AbstractManagers.AssetBundles.isBundleLoaded(bundle) && loadingParent != null)
        {
            loadingSym = (Transform) Instantiate(Resources.Load<Transform>("UI/Gears"));
            loadingSym.parent = loadingParent;
            // This is set after parenting, so it places the spinner at the world origin, not at
            // the parent's origin.
            loadingSym.position = Vector3.zero;
        }
        DorvaDex.AbstractManagers.AssetBundles.loadBundle(bundle, false);
		// The loader's callback is checked against the requested name, so only the matching asset
		// removes the spinner and triggers the return.
		DorvaDex.AbstractManagers.AssetBundles.loadAsset(name, bundle, (string assetName, Transform effect) => {
			if (name == assetName)
            {
                if (loadingSym != null)
                    Destroy(loadingSym.gameObject);
                ReturnBundleInstance(effectType, name, effect, callback, minQuality);
            }
		});
    }
    
    void ReturnBundleInstance(TEffect effectType, string name, Transform effect, CallbackInstance callback, int minQuality = EffectsManager.QUALITY_LOW)
    {
        // When the bundle gave no asset, backgrounds fall back to the first listed Resources
        // prefab, and all other types stay null.
        if (effect == null)
        {
            switch (effectType)
            {
                case TEffect.CombatBG:
                    effect = GetInstance(effectType, _combatBackgrounds[0], minQuality);
                    break;
                case TEffect.MapBG:
                    effect = GetInstance(effectType, _mapBackgrounds[0], minQuality);
                    break;
                case TEffect.Skill:
                    effect = null;
                    break;
                case TEffect.Monster:
                    effect = null;
                    break;
                default:
                    effect = null;
                    break;
            }
        }
        EnsureQuality(effect, minQuality);

        // Exceptions thrown by the callback are logged and swallowed, so they never reach the
        // asset-bundle loader.
        try {
            callback(name, effect);
        }
        catch (System.Exception err) {
            Debug.Log("callback error: " + err);
			// If the callback throws, the instance is hidden, not destroyed; a missing effect has
			// nothing to hide.
			if (effect != null)
				effect.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Stops particle effects on the given instance when the device quality is below minQuality.
    /// </summary>
    public void EnsureQuality(Transform effect, int minQuality = EffectsManager.QUALITY_LOW)
    {
        EnsureFXQuality(effect, minQuality);
    }
    
    public static void EnsureFXQuality(Transform effect, int minQuality = EffectsManager.QUALITY_LOW)
    {
        // For example, a LOW device (1) asked for HIGH (3) has 1 < 3, so its particles are
        // stripped; the default minimum of LOW never strips anything, because the platform tier is
        // always at least 1.
        if (effect != null && GetPlatformQuality() < minQuality)
        {
            ParticleSystem[] sys = effect.gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem fx in sys)
            {
                // Stop halts emission, and Clear removes particles that are already alive, so the
                // effect vanishes at once.
                fx.Stop();
                fx.Clear();
            }
            // Legacy particle emitters have no Stop/Clear pair here and are simply disabled.
            ParticleEmitter[] emitters = effect.gameObject.GetComponentsInChildren<ParticleEmitter>();
            foreach (ParticleEmitter fx in emitters)
            {
                fx.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// This instance wrapper returns the same value as the static check.
    /// </summary>
    public int GetDeviceQuality()
    {
        return EffectsManager.GetPlatformQuality();
    }
    public static int GetPlatformQuality()
    {
        // The editor always reports HIGH, so particle stripping never shows up when running in the
        // editor.
        if (Application.isEditor) {
            return EffectsManager.QUALITY_HIGH;
        }
        string graphicsDeviceName = SystemInfo.graphicsDeviceName;
        // Only GPU names starting with one of these prefixes count as HIGH; every other device,
        // including newer unlisted ones, falls through to LOW.
        if (graphicsDeviceName.StartsWith("PowerVR SGX 54") || graphicsDeviceName.StartsWith("Adreno (TM) 3") || graphicsDeviceName.StartsWith("Adreno 4") || graphicsDeviceName.StartsWith("Adreno (TM) 5") || graphicsDeviceName.StartsWith("NVIDIA Tegra 3") || graphicsDeviceName.StartsWith("Mali-4") || graphicsDeviceName.StartsWith("Mali-T6") || graphicsDeviceName.StartsWith("Mali-T7"))
        {
            return EffectsManager.QUALITY_HIGH;
        }
        return EffectsManager.QUALITY_LOW;
    }
    #endregion
}
