// Stand-in for the Unity engine (UnityEngine): AssetBundle, read from a bundle file in the stand-in's
// own plain format. Not the engine's code; written from what the game calls.
//
// A bundle file is UTF-8 text with one asset a line: the asset's name, then the names of the component
// types its object carries, separated by spaces ("warlord tk2dSpriteCollectionData"). Empty lines and
// lines starting with '#' are skipped. An asset is a blank placeholder: an empty GameObject of that name
// with those components, outside the scene as a prefab asset is (nothing finds, updates or unloads it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
        private readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        internal AssetBundle(byte[] file)
        {
            foreach (var line in Encoding.UTF8.GetString(file).Split('\n'))
            {
                var words = line.Trim().TrimStart('\uFEFF').Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !words[0].StartsWith("#") && !entries.ContainsKey(words[0]))
                    entries[words[0]] = words.Skip(1).ToArray();
            }
        }

        /// <summary>
        /// The named asset as a GameObject (type GameObject or Object) or as its component of that type;
        /// null when the bundle holds no such asset or it has no such component, or after Unload.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            string[] components;
            if (destroyed || name == null || !entries.TryGetValue(name, out components)) return null;
            GameObject asset;
            if (!loaded.TryGetValue(name, out asset))
            {
                asset = new GameObject(name);
                foreach (var typeName in components)
                {
                    var componentType = FindComponentType(typeName);
                    if (componentType != null) asset.AttachNew(componentType);
                    else Debug.LogWarning("AssetBundle: no component type " + typeName + " for " + name);
                }
                Engine.Forget(asset);
                loaded[name] = asset;
            }
            if (type == null || type.IsAssignableFrom(typeof(GameObject))) return asset;
            return typeof(Component).IsAssignableFrom(type) ? asset.GetComponent(type) : null;
        }

        /// <summary>Done on the next frame, with LoadAsset's answer.</summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return new AssetBundleRequest { asset = LoadAsset(name, typeof(T)) };
        }

        /// <summary>The bundle is gone (== null) afterwards; with true, the assets loaded from it too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in loaded.Values) Destroy(asset);
            loaded.Clear();
            destroyed = true;
        }

        private static Type FindComponentType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(name);
                if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return type;
            }
            return null;
        }
    }
}
