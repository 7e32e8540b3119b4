using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DorvaDex;

/// <summary>
/// Puts sprites on tk2d widgets by name: from the built-in collection of the sprite's kind, from an
/// asset bundle, or from an image on the web. It also counts how many sprites use each asset
/// bundle, so a bundle is unloaded once nothing shows its sprites.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Sprite Manager")]
public class SpriteManager : AbstractManager
{
	public delegate void CallbackSprite(GameObject sprite);

	private static readonly string[] ImageExtensions = { ".jpg", ".png", ".bmp", ".gif", ".swf" };

	/// <summary>
	/// The built-in collections' sprite names, one lookup per TSprite kind (set in the Inspector).
	/// </summary>
	public SpriteLookup UISprites;
	public SpriteLookup CardSprites;

	private Dictionary<int, int> _referenceCounts = new Dictionary<int, int>();

	public override void PreInit()
	{
	}

	public override void Startup()
	{
		// The lookups' names are stored in lists that only Deserialize turns into the table.
		if (UISprites != null)
		{
			UISprites.Deserialize();
		}
		if (CardSprites != null)
		{
			CardSprites.Deserialize();
		}

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Keys are lower-case sprite names; empty for a kind without a lookup.
	/// </summary>
	public Dictionary<string, SpriteInfo> GetSpritesOfType(TSprite type)
	{
		SpriteLookup lookup = GetLookup(type);
		return lookup != null ? lookup.getSprites() : new Dictionary<string, SpriteInfo>();
	}

	#region Swapping

	public void SwapSprite(tk2dBaseSprite sprite, TSprite type, string name)
	{
		SwapSprite(sprite, type, name, 0);
	}

	/// <summary>
	/// The name may carry an image extension ("icon_victory.png" is the sprite "icon_victory").
	/// A name not in the kind's built-in collection is looked up in the sprite's own collection;
	/// with a bundleID above 0 the sprite then takes the collection of that name from the asset
	/// bundle once the bundle has loaded.
	/// </summary>
	public void SwapSprite(tk2dBaseSprite sprite, TSprite type, string name, int bundleID)
	{
		string spriteName = StripExtension(name);
		SpriteLookup lookup = GetLookup(type);
		SpriteInfo info = lookup != null ? lookup.Lookup(spriteName.ToLower()) : null;

		if (info != null && info.CollectionData != null)
		{
			sprite.SetSprite(info.CollectionData, info.CollectionData.GetSpriteIdByName(info.Name));
			return;
		}

		sprite.SetSprite(spriteName);
		if (bundleID > 0)
		{
			AbstractManagers.AssetBundles.loadBundle(bundleID);
			AbstractManagers.AssetBundles.LoadAsset<tk2dSpriteCollectionData>(spriteName, bundleID, delegate(tk2dSpriteCollectionData collection)
			{
				if (collection != null)
				{
					sprite.SetSprite(collection, collection.GetSpriteIdByName(spriteName));
				}
			});
		}
	}

	private SpriteLookup GetLookup(TSprite type)
	{
		return type == TSprite.Card ? CardSprites : UISprites;
	}

	private static string StripExtension(string name)
	{
		foreach (string extension in ImageExtensions)
		{
			if (name.ToLower().EndsWith(extension))
			{
				return name.Substring(0, name.Length - extension.Length);
			}
		}
		return name;
	}

	#endregion

	#region Bundle reference counts

	public void incrementReferenceCount(int id)
	{
		int count;
		_referenceCounts.TryGetValue(id, out count);
		_referenceCounts[id] = count + 1;
	}

	/// <summary>
	/// The last user of a bundle unloads it. A bundle not counted since the last flush is left
	/// alone (sprites of a screen being left go after their bundles were flushed).
	/// </summary>
	public void decrementReferenceCount(int id)
	{
		int count;
		if (!_referenceCounts.TryGetValue(id, out count))
		{
			return;
		}
		if (count > 1)
		{
			_referenceCounts[id] = count - 1;
			return;
		}
		_referenceCounts.Remove(id);
		AbstractManagers.AssetBundles.UnloadBundle(id);
	}

	/// <summary>
	/// Forgets every count; called when all bundles have just been flushed.
	/// </summary>
	public void FlushReferenceCounts()
	{
		_referenceCounts.Clear();
	}

	#endregion

	#region Web sprites

	/// <summary>
	/// Downloads the image and hands back a new active object named after the image, with a
	/// tk2dSprite showing it; the sprite's collection is on an object of its own, for the caller to
	/// destroy with it. With fromImageServer the image is a path under AppInfo.ImageUrl, otherwise a
	/// full url. Nothing is called back when the download fails.
	/// </summary>
	public void LoadWebSprite(string image, CallbackSprite callback, bool fromImageServer)
	{
		StartCoroutine(LoadSprite(ImageUrl(image, fromImageServer), image, callback, null));
	}

	/// <summary>
	/// As LoadWebSprite, but a downloaded image is kept under persistentDataPath and later loads
	/// read it from there.
	/// </summary>
	public void LoadCachedSprite(string image, CallbackSprite callback, bool fromImageServer)
	{
		string cachePath = Path.Combine(Path.Combine(Application.persistentDataPath, "sprites"), image.Replace('/', '_'));
		if (File.Exists(cachePath))
		{
			StartCoroutine(LoadSprite("file://" + cachePath, image, callback, null));
		}
		else
		{
			StartCoroutine(LoadSprite(ImageUrl(image, fromImageServer), image, callback, cachePath));
		}
	}

	private static string ImageUrl(string image, bool fromImageServer)
	{
		return fromImageServer ? AppInfo.ImageUrl + image : image;
	}

	private IEnumerator LoadSprite(string url, string image, CallbackSprite callback, string cachePath)
	{
		WWW www = AbstractManagers.WWW.Begin(url);
		yield return www;
		if (www.error != null)
		{
			Debug.LogError("could not load sprite " + url + ": " + www.error);
			yield break;
		}

		if (cachePath != null)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
			File.WriteAllBytes(cachePath, www.bytes);
		}

		// The collection holds the one image as its only sprite, named after the image.
		tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
		definition.name = image;
		tk2dSpriteCollectionData collection = new GameObject(image + " collection").AddComponent<tk2dSpriteCollectionData>();
		collection.spriteDefinitions = new tk2dSpriteDefinition[] { definition };

		GameObject spriteObject = new GameObject(image);
		spriteObject.AddComponent<tk2dSprite>().SetSprite(collection, 0);
		callback(spriteObject);
	}

	#endregion
}
