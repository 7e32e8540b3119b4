/*
 * Builds one SynapseBundle per bundle id from the asset bundle records in API responses, and keeps
 * a separate index from asset name to bundle id. Callers load bundles, assets and scenes by id.
 * Each call resolves the id through getBundle and then starts that bundle's own coroutine on this
 * component, so the loading work runs on this MonoBehaviour. When reference tracking is on,
 * LateUpdate hands WaitBeforeUnload to every bundle's CheckReferences each frame and counts the
 * bundles that report loaded. Unity's cache expiry comes from PlayerPrefs at Startup, and a server
 * value can replace it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleManager : AbstractManager {
    /// <summary>
    /// 150 days × 86,400 seconds per day = 12,960,000 seconds. This is the default for
    /// "cache_delay" when neither PlayerPrefs nor the response supplies a value.
    /// </summary>
    private const int oneHundredFiftyDaysOfSeconds = 12960000;

    /// <summary>
    /// Keyed by ServiceAssetBundleData.id. setupBundle adds an entry only when the id is new, so
    /// for a repeated id the first record wins. Only Shutdown replaces the whole map.
    /// </summary>
    private Dictionary<int, SynapseBundle> bundleMap = new Dictionary<int, SynapseBundle>();
    /// <summary>
    /// Asset name to bundle id, rebuilt from each "bundle_index" field. GetBundleIndex answers 0
    /// for names not present, and AssetPrefab reads 0 as "load from Resources".
    /// </summary>
    private Dictionary<string, int> bundleIndexMap = new Dictionary<string, int>();

    [SerializeField]
    bool UseAssetBundleReferenceTracking;

    [SerializeField]
    bool _isUsingAssetBundleCacheDelay = false;
    
    /// <summary>
    /// Only read in LateUpdate, and only while UseAssetBundleReferenceTracking is set.
    /// </summary>
    [SerializeField]
    float WaitBeforeUnload = 5f;

    /// <summary>
    /// The last list FieldValue wrote in OnAPIResponse; LoadBundles also reassigns it.
    /// </summary>
    List<ServiceAssetBundleData> _assetBundles;

    public bool IsUsingAssetBundleCacheDelay {
        get {
            return _isUsingAssetBundleCacheDelay;
        }
    }

    public override void PreInit() {
        if (bundleIndexMap == null) {
            bundleIndexMap = new Dictionary<string, int>();
        }
    }

    public override void Startup() {
        if (_isUsingAssetBundleCacheDelay) {
            // GetInt returns the stored value, or the 150-day default on first run. Writing it
            // straight back persists that default, so every later Startup reads the same number.
            int cacheDelay = PlayerPrefs.GetInt("cache_delay", oneHundredFiftyDaysOfSeconds);
            PlayerPrefs.SetInt("cache_delay", cacheDelay);
            Caching.expirationDelay = cacheDelay;
            Debug.Log("new cache delay: " + cacheDelay); 
        }

        _status = TManagerStatus.Started;
    }

    public override void Shutdown() {
        // Bundles are unloaded before the map is swapped for an empty one. After this, ids are
        // unknown to getBundle until a new asset_bundles response sets them up again.
        FlushMemory();
        bundleMap = new Dictionary<int, SynapseBundle>();
        _status = TManagerStatus.Shutdown;
    }

    [SerializeField]
    private int numLoadedBundles = 0;

    public Action<int, AssetBundle> ProcessAssetBundle;
    public Action<int> UnloadAssetBundle;

    void LateUpdate() {
        // Reset every frame, so it stays 0 whenever reference tracking is off. It is serialized
        // only so the count is visible on the component.
        numLoadedBundles = 0;
        if (UseAssetBundleReferenceTracking) {
            foreach (var pair in bundleMap) {
                pair.Value.CheckReferences(WaitBeforeUnload);
                if (pair.Value.isLoaded()) {
                    numLoadedBundles++;
                }
            }
        }
    }

    public override void OnAPIResponse(JSONObject json) {
        if (json.HasField("clear_asset_bundles")) {
            // Caching.CleanCache runs before this response's bundles are set up, so any preload
            // started below cannot find previously cached copies.
            Caching.CleanCache();
        }

        // Only when FieldValue reports success is the list it wrote into _assetBundles set up.
        if (json.FieldValue<ServiceAssetBundleData>("asset_bundles", ref _assetBundles)) {
            LoadBundles(_assetBundles);
        }

		JSONObject indexObj;
		if (json.TryGetField("bundle_index", out indexObj)) {
			// The index is cleared, not merged, so names missing from the new index return 0
			// afterwards. If a name appears twice, the ContainsKey check keeps its first bundle
			// id.
			bundleIndexMap.Clear();
			foreach (JSONObject e in indexObj.list) {
                string bundleKey = e.ToJSONString ("name", string.Empty);
                int bundleVal = e.ToJSONInt ("bundle", 0);
				if (!bundleIndexMap.ContainsKey (bundleKey)) {
					bundleIndexMap.Add (bundleKey, bundleVal);
				}
			}
		}

        // Applies only when the delay feature is enabled. Saving to PlayerPrefs makes Startup use
        // this value on the next launch.
        if (_isUsingAssetBundleCacheDelay && json.HasField("asset_bundle_cache_delay")) {
            int cacheDelay = json.ToJSONInt("asset_bundle_cache_delay", oneHundredFiftyDaysOfSeconds);
            PlayerPrefs.SetInt("cache_delay", cacheDelay);
            Caching.expirationDelay = cacheDelay;
            Debug.Log("new cache delay: " + cacheDelay);
        }
    }

    void LoadBundles(List<ServiceAssetBundleData> assetBundles) {
        _assetBundles = assetBundles;
        foreach (var data in _assetBundles) {
            setupBundle(data);
        }
    }

    /// <summary>
    /// Always reads false and the setter discards its value, so every check on it below falls
    /// through to the real bundle path.
    /// </summary>
    static public bool SimulateAssetBundlesInEditor {
        get {
            return false;
        }
        set {
        }
    }

    /// <summary>
    /// Creates the bundle only for a new id. Preload records then start Coroutine_LoadBundle(true),
    /// unless the bundle already reports loaded, so re-sending a loaded preload bundle starts
    /// nothing.
    /// </summary>
    public void setupBundle(ServiceAssetBundleData data) {
        if (!bundleMap.ContainsKey(data.id)) {
            SynapseBundle b = new SynapseBundle(data);
            bundleMap[data.id] = b;
        }

        if (data.preload &&
            bundleMap.ContainsKey(data.id) &&
            bundleMap[data.id] != null &&
            !bundleMap[data.id].isLoaded()) {
            StartCoroutine(bundleMap[data.id].Coroutine_LoadBundle(true));
        }
    }

    /// <summary>
    /// Unknown ids are logged with the id and return null. Every per-id method except UnloadBundle
    /// goes through here, so a bad id turns each of them into a logged no-op (or null or false).
    /// </summary>
    SynapseBundle getBundle(int bundleID) {
        if (!bundleMap.ContainsKey(bundleID)) {
            _Log<SLog.Assets>.Error((int)SLog.Assets.err_bundle_id_not_in_map, bundleID);
            return null;
        }
        return bundleMap[bundleID];
    }

    /// <summary>
    /// Starts a load only while the bundle reports not loaded. loadFromFile chooses
    /// TryLoadBundleFromFile over the download coroutine.
    /// </summary>
    public void loadBundle(int bundleID, bool loadFromFile = false) {
        if (SimulateAssetBundlesInEditor) {
            return;
        }

        SynapseBundle bundle = getBundle(bundleID);
        if (bundle == null) {
            return;
        }
        if (!bundle.isLoaded()) {
            if (loadFromFile) {
                StartCoroutine(bundle.TryLoadBundleFromFile());
            }
            else {
                StartCoroutine(bundle.Coroutine_LoadBundle());
            }
        }
    }

    /// <summary>
    /// Does not load the bundle itself; AssetPrefab calls loadBundle just before this. The callback
    /// is whatever Coroutine_LoadAsset invokes.
    /// </summary>
    public void loadAsset(string name, int bundleID, SynapseBundle.CallbackAsset callback) {
        SynapseBundle bundle = getBundle(bundleID);
        if (bundle == null) {
            return;
        }
        StartCoroutine(bundle.Coroutine_LoadAsset(name, callback));
    }

    public void LoadAsset<T>(string name, int bundleID, Action<T> OnLoaded) where T : UnityEngine.Object {
        SynapseBundle bundle = getBundle(bundleID);
        if (bundle == null) {
            return;
        }

        if (!SimulateAssetBundlesInEditor) {
            StartCoroutine(bundle.LoadAsset(name,OnLoaded));        
        }

    }

    /// <summary>
    /// Returns the started Coroutine, so a caller's coroutine can yield on it until the scene load
    /// finishes. Returns null for an unknown id. isAdditive picks Additive over Single.
    /// </summary>
    public UnityEngine.YieldInstruction LoadScene(string name, int bundleID, bool isAdditive) {
        SynapseBundle bundle = getBundle(bundleID);
        if (bundle == null) {
            return null;
        }

        if (SimulateAssetBundlesInEditor) {
            return null;
        }
        return StartCoroutine(bundle.LoadScene(name, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single));
    }

    #region Unloading Assetbundles
    public bool isBundleLoaded(int bundleID) {
        if (SimulateAssetBundlesInEditor) {
            return true;
        }

        SynapseBundle bundle = getBundle(bundleID);
        if (bundle == null) {
            return false;
        }

        return bundle.isLoaded();
    }

    /// <summary>
    /// Unloads directly, ignoring reference counts. The entry stays in bundleMap, so loadBundle can
    /// load the same id again. Unlike getBundle, an unknown id here is silent.
    /// </summary>
    public void UnloadBundle(int bundle_id) {
        if (this.bundleMap.ContainsKey(bundle_id)) {
            Debug.Log("Unloading bundle" + bundle_id);
            SynapseBundle bundle = this.bundleMap[bundle_id];
            bundle.unload();
        }
    }

    /// <summary>
    /// The counts are kept inside each SynapseBundle. They only feed the per-frame CheckReferences
    /// pass when UseAssetBundleReferenceTracking is set.
    /// </summary>
    public void IncrementReferenceCount(int bundle_id) {
        SynapseBundle bundle = getBundle(bundle_id);
        if (bundle != null) {
            bundle.incrementReferenceCount();
        }
    }

    public void DecrementReferenceCount(int bundle_id) {
        SynapseBundle bundle = getBundle(bundle_id);
        if (bundle != null) {
            bundle.decrementReferenceCount();
        }
    }

    public void FlushMemory() {
        //get all the bundles, and dispose memory + kill them
        foreach (var pair in this.bundleMap) {
            pair.Value.unload();
        }        
    }
    
    public bool HasBundleIndex(string assetName) {
        return bundleIndexMap.ContainsKey(assetName);
    }

    /// <summary>
    /// An unknown name gives 0 rather than an error; callers treat 0 as "no bundle".
    /// </summary>
    public int GetBundleIndex(string assetName) {
        if (bundleIndexMap.ContainsKey(assetName)) {
            return bundleIndexMap[assetName];
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// Searches every subfolder but writes to the root of persistentDataPath by file name alone.
    /// For example, "a/x.bundle" and "b/x.bundle" both target persistentDataPath/x.bundle.
    /// File.Copy without the overwrite flag throws IOException when the destination already exists,
    /// and that ends the loop at that file.
    /// </summary>
    public static void CopyBundlesFromStreamingAssetsToPersistentData() {
        string[] pfiles = Directory.GetFiles(Application.streamingAssetsPath, "*", SearchOption.AllDirectories);
        for (int i = 0; i < pfiles.Length; i++) {
            string sourcePath = pfiles[i];
            string destinationPath = Path.Combine(Application.persistentDataPath, Path.GetFileName(pfiles[i]));
            File.Copy(sourcePath, destinationPath);
        }
    }

    /// <summary>
    /// Maps the runtime platform to a bundle folder name. Both web players share "WebPlayer", each
    /// editor shares its player's name, and any platform not listed returns null.
    /// </summary>
    public static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
        case RuntimePlatform.Android:
            return "Android";
        case RuntimePlatform.IPhonePlayer:
            return "iOS";
        case RuntimePlatform.WebGLPlayer:
            return "WebGL";
        case (RuntimePlatform.OSXWebPlayer):
        case (RuntimePlatform.WindowsWebPlayer):
            return "WebPlayer";
        case (RuntimePlatform.WindowsPlayer):
        case (RuntimePlatform.WindowsEditor):
            return "Windows";
        case (RuntimePlatform.OSXEditor):
        case (RuntimePlatform.OSXPlayer):
            return "OSX";
        default:
            return null;
        }
    }

}
