/*
 * Shows one prefab instance as a child of this object, taken either from an asset bundle through
 * AbstractManagers.AssetBundles or from Resources. LoadAsset clears the current instance, records
 * the requested name, and turns bundle id 0 into an index lookup. The bundle path finishes later
 * in OnLoadAsset; the Resources path instantiates and calls OnLoadAsset at once. OnLoadAsset keeps
 * an instance only if its name matches the latest request.
 */
using DorvaDex;
using System;
using UnityEngine;

public class AssetPrefab : MonoBehaviour {

    GameObject prefab = null;
    string expectedAssetName = string.Empty;
    /// <summary>
    /// Name of the instance actually attached. It is null while nothing is shown, even while a load
    /// is pending.
    /// </summary>
    string currentAsset = null;

    System.Action callback = null;

    public void ResetAsset() {
        ClearAsset();
        expectedAssetName = string.Empty;
        currentAsset = null;
        callback = null;
    }

    public void SetCallback(System.Action callback) {
        this.callback = callback;
    }

    public void ClearAsset() {
        if (prefab != null) {
            // Destroy only takes effect later in the frame, so the instance is unparented and
            // hidden first to drop it from this hierarchy at once.
            prefab.transform.parent = null;
            prefab.SetActive(false);
            GameObject.Destroy(prefab);
            prefab = null;
            currentAsset = null;
        }
    }

    public bool IsAssetLoaded(string assetName) {
        return currentAsset == assetName;
    }

    public void LoadAsset(string assetName, int bundleID, string localPrefix = "") {

        if (currentAsset == assetName ) {
            return;
        }

        ClearAsset();
        expectedAssetName = assetName;

        // A bundle id of 0 means "look the name up". If the name is not in the index it stays 0,
        // and the else branch loads from Resources.
        if (bundleID == 0) {
            bundleID = AbstractManagers.AssetBundles.GetBundleIndex(assetName);
        }

        if (bundleID > 0) {
            AbstractManagers.AssetBundles.loadBundle(bundleID);
            AbstractManagers.AssetBundles.loadAsset(assetName, bundleID, OnLoadAsset);
        }
        else {
            // The path is localPrefix + name; for example, "UI/" + "Chest" loads "UI/Chest".
            var obj = Resources.Load(localPrefix + assetName, typeof(Transform));
            Transform t = (Transform)Instantiate(obj, this.transform.position, this.transform.rotation);
            this.OnLoadAsset(assetName, t);
        }

    }

    void OnLoadAsset(string assetName, Transform t) {
        // Results that arrive for an older request fail this check and are destroyed, so a slow
        // load overtaken by a newer one never replaces it.
        if (assetName == expectedAssetName) {
            ClearAsset();
            prefab = t.gameObject;
            t.parent = this.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
            currentAsset = assetName;

            if (callback != null) {
                callback();
            }
        }
        else {
            //already loaded something else.
            Destroy(t.gameObject);
            return;
        }
    }
}
