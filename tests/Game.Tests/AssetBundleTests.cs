/*
 * Each test boots home, asks for assets through AssetPrefab, SpriteManager, the effects manager or
 * AbstractManagers.AssetBundles, and waits with Engine.RunUntil for the callbacks. Loaded prefabs
 * appear as children carrying Unity's (Clone) suffix, and most checks read those names. Bundle
 * loads are waited on for up to 30 seconds, while a Resources load and random effect picks are
 * checked at once. The later tests cover unloading a bundle once no sprite shows it, cached web
 * images, and client errors carried on analytics events.
 */
using System.Linq;
using DorvaDex;
using UnityEngine;
using Xunit;

/// <summary>
/// Asset bundles as the init reply of the server stand-in lists them (data/bundle1.unity3d), loaded
/// by the widgets and managers that show their assets.
/// </summary>
public class AssetBundleTests
{
	[Fact]
	public void AssetsComeFromTheBundlesTheInitReplyLists()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			AssetPrefab background = new GameObject("Background").AddComponent<AssetPrefab>();
			// Three bundle-backed requests go out together, and the wait below needs all three to
			// land.
			background.LoadAsset("CombatBGSnow", 0);
			tk2dSprite picture = new GameObject("Picture").AddComponent<tk2dSprite>();
			Managers.Sprite.SwapSprite(picture, TSprite.Card, "warlord", 1);
			Transform effect = null;
			Managers.Effects.GetBundleInstance(TEffect.Skill, "Strike", 1, (name, instance) => effect = instance);

			// Waits up to 30 seconds for the background's asset, the card sprite's collection and
			// the effect instance all together.
			Assert.True(Engine.RunUntil(() => background.IsAssetLoaded("CombatBGSnow") && picture.Collection != null && effect != null, 30f));
			Assert.Equal("CombatBGSnow(Clone)", background.transform.GetChild(0).name);
			Assert.Equal("warlord", picture.Collection.name);
			Assert.Equal("Strike(Clone)", effect.name);
			// The effect instance is handed over active in the hierarchy.
			Assert.True(effect.gameObject.activeInHierarchy);
		});
	}

	[Fact]
	public void AssetInNoBundleComesFromResources()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			AssetPrefab background = new GameObject("Background").AddComponent<AssetPrefab>();
			bool shown = false;
			background.SetCallback(() => shown = true);
			// CombatBGLava is in no listed bundle, so the given path under Resources is used; the
			// callback has already run when LoadAsset returns, with no frame stepped.
			background.LoadAsset("CombatBGLava", 0, "GFX/FX/CombatBG/");
			Assert.True(shown);
			Assert.Equal("CombatBGLava(Clone)", background.transform.GetChild(0).name);
		});
	}

	[Fact]
	public void RandomEffectsAreTheirTypesOwn()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			// Each random pick comes from its own type's assets; CombatBG names are matched
			// without regard to case, and the monster pick is Miasma.
			Assert.StartsWith("CombatBG", Managers.Effects.GetRandomInstance(TEffect.CombatBG).name, System.StringComparison.OrdinalIgnoreCase);
			Assert.StartsWith("Map", Managers.Effects.GetRandomInstance(TEffect.MapBG).name);
			Assert.Equal("Miasma(Clone)", Managers.Effects.GetRandomInstance(TEffect.Monster).name);
			Assert.NotNull(Managers.Effects.GetRandomInstance(TEffect.Skill));
		});
	}

	[Fact]
	public void AssetMissingFromTheBundleLeavesTheSpriteAsItWas()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			tk2dSprite picture = new GameObject("Picture").AddComponent<tk2dSprite>();
			bool answered = false;
			tk2dSpriteCollectionData found = null;
			// captain is not in bundle 1, so the swap leaves the sprite alone and a direct load of
			// the same asset answers with null.
			Managers.Sprite.SwapSprite(picture, TSprite.Card, "captain", 1);
			AbstractManagers.AssetBundles.LoadAsset<tk2dSpriteCollectionData>("captain", 1, collection =>
			{
				answered = true;
				found = collection;
			});

			Assert.True(Engine.RunUntil(() => answered, 30f));
			Assert.Null(found);
			Assert.Null(picture.Collection);
			// The sprite keeps no collection and still names its current sprite captain.
			Assert.Equal("captain", picture.CurrentSprite.name);
		});
	}

	[Fact]
	public void LastSpriteShowingABundleUnloadsIt()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			tk2dSprite picture = new GameObject("Picture").AddComponent<tk2dSprite>();
			AssetBundleSprite bundleSprite = picture.gameObject.AddComponent<AssetBundleSprite>();
			bundleSprite.updateSprite("warlord", 1);
			tk2dSpriteCollectionData loaded = null;
			// Bundle 1 is loaded and set up by hand before the warlord collection is asked for.
			AbstractManagers.AssetBundles.loadBundle(1);
			AbstractManagers.AssetBundles.setupBundle(new ServiceAssetBundleData { id = 1, name = "bundle1.unity3d", version = 1, preload = true });
			AbstractManagers.AssetBundles.LoadAsset<tk2dSpriteCollectionData>("warlord", 1, collection => loaded = collection);
			Assert.True(Engine.RunUntil(() => loaded != null, 30f));

			// handleSpriteLoaded gives the collection to the sprite, so bundleSprite now shows an
			// asset from bundle 1.
			bundleSprite.handleSpriteLoaded("warlord", loaded);
			Assert.Same(loaded, picture.Collection);
			AssetBundleSprite pending = new GameObject("Pending").AddComponent<AssetBundleSprite>();
			pending.updateSprite("warlord", 1);
			// A sprite destroyed while still asking for warlord does not unload the bundle,
			// because bundleSprite still shows it.
			Object.Destroy(pending.gameObject);
			Engine.Step(0.05f);
			Assert.True(AbstractManagers.AssetBundles.isBundleLoaded(1));
			// After switching to bundle 2, destroying the last sprite that showed bundle 1 leaves
			// nothing on it, and it unloads after one frame.
			bundleSprite.updateSprite("warlord", 2);
			Object.Destroy(picture.gameObject);
			Engine.Step(0.05f);
			Assert.False(AbstractManagers.AssetBundles.isBundleLoaded(1));
		});
	}

	/// <summary>
	/// Puts each image in the sprite cache that SpriteManager.LoadCachedSprite reads, so that it
	/// loads without an image server.
	/// </summary>
	public static void CacheImages(params string[] images)
	{
		// Images go to the sprites folder under persistentDataPath; CreateDirectory does nothing
		// if the folder already exists.
		string cache = System.IO.Path.Combine(Application.persistentDataPath, "sprites");
		System.IO.Directory.CreateDirectory(cache);
		foreach (string image in images)
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(cache, image), new byte[1]);
	}

	[Fact]
	public void WebSpriteShowsTheLastImageAskedForAndDropsTheRest()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			CacheImages("a.png", "b.png", "c.png", "d.png");
			WebLoadingSprite picture = new GameObject("Picture").AddComponent<WebLoadingSprite>();
			WebLoadingSprite gone = new GameObject("Gone").AddComponent<WebLoadingSprite>();
			System.Collections.IEnumerator DestroyWhileLoading()
			{
				// Destroyed in the frame that asks for its image, so the image lands after the destroy.
				yield return null;
				gone.SetSprite(TSprite.UI, "", "c.png");
				Object.Destroy(gone.gameObject);
			}
			Managers.Sprite.StartCoroutine(DestroyWhileLoading());
			// a.png is asked for and then replaced by b.png before either arrives; only the last
			// request is shown.
			picture.SetSprite(TSprite.UI, "", "a.png");
			picture.SetSprite(TSprite.UI, "", "b.png");
			// The images are read from the sprite cache within the first frames.
			Engine.RunUntil(() => false, 1f);
			// The picture's own sprite plus one child named for the image: b.png only, with no
			// a.png left behind.
			Assert.Equal(new[] { "Picture", "b.png" }, picture.GetComponentsInChildren<tk2dSprite>().Select(s => s.name));

			// Blank pixel and d.png alternate twice, and the repeated request for d.png must still
			// leave a single child.
			picture.SetSprite(TSprite.UI, "blank_pixel", null);
			picture.SetSprite(TSprite.UI, "", "d.png");
			picture.SetSprite(TSprite.UI, "blank_pixel", null);
			picture.SetSprite(TSprite.UI, "", "d.png");
			Engine.RunUntil(() => false, 1f);
			Assert.Equal(new[] { "Picture", "d.png" }, picture.GetComponentsInChildren<tk2dSprite>().Select(s => s.name));
			// Among all loaded collections named for a .png, only d.png's remains, so the
			// collections for a, b and c were dropped and d.png's was made once.
			Assert.Equal(new[] { "d.png collection" }, Object.FindObjectsOfType(typeof(tk2dSpriteCollectionData)).Select(c => c.name).Where(n => n.EndsWith(".png collection")));
		});
	}

	[Fact]
	public void UnknownBundleIsReportedOnTheNextRequestOnly()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			// Bundle 99 is not in the init reply's list, so asking for it queues a client error
			// with code 1 and the ID as intData.
			AbstractManagers.AssetBundles.loadBundle(99);
			// The message holds a quote, a backslash and a newline, so their escaping shows in the
			// JSON below.
			ErrorReporting.ReportError(ErrorReporting.Code.NETWORK_ERROR, 0, "no \"reply\" from C:\\data\n");
			Managers.Analytics.logCortexEvent("first", "0", "0");
			Managers.Analytics.logCortexEvent("second", "0", "0");
			// Waits until the second event has reached the server, so both are in its event list.
			Assert.True(Engine.RunUntil(() => server.Events.Any(e => e["category"] == "second"), 30f));

			// Both pending errors go out with the first analytics event in the order they
			// occurred, with the network error as code 2.
			Assert.Equal("[{\"code\":1,\"intData\":99,\"stringData\":\"\"},{\"code\":2,\"intData\":0,\"stringData\":\"no \\\"reply\\\" from C:\\\\data\\n\"}]", server.Events.Single(e => e["category"] == "first")["client_errors"]);
			// They are sent only once, so the next event carries an empty client_errors.
			Assert.Equal("", server.Events.Single(e => e["category"] == "second")["client_errors"]);
		});
	}
}
