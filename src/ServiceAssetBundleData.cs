/*
 * Asset bundle record read from a service JSON object. Create is the factory override that builds
 * a new instance from that JSON.
 */
using System;
using DorvaDex.Data;

using UnityEngine;

public class ServiceAssetBundleData : ServiceData
{	
    public ServiceAssetBundleData() {}

    public ServiceAssetBundleData(JSONObject json)
    {

        this.id = JSONUtils.ToJSONInt(json, "id", 0);
        this.name = JSONUtils.ToJSONString(json, "bundle_name", "bundle1.unity3d");
        this.version = JSONUtils.ToJSONInt(json, "version", 1);
        // Preload is true only when the value equals 1.
        this.preload = JSONUtils.ToJSONInt(json, "preload", 1) == 1;
        // Escaped slashes are unescaped, so "a\/b.unity3d" becomes "a/b.unity3d".
        this.name = this.name.Replace("\\/", "/");
    }

    public int id { get; set; }
    public string name { get; set; }
    public int version { get; set; }
    public bool preload { get; set; }

    public override DorvaDex.Data.ServiceData Create(JSONObject json)
    {
        return new ServiceAssetBundleData(json);
    }
}
