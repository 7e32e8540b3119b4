using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class SynapseBundle
{
    public SynapseBundle( ServiceAssetBundleData data )
    {
        this.data = data;
    }

	public string Name
	{
		get { return data.name; }
	}
	
	protected AssetBundle			assetBundle;
	protected int					refCount;
	protected ServiceAssetBundleData	data;
	protected bool					loading = false;
	protected bool					precaching = false;

	// This flag is set to true if refCount was ever decremented
	// it is used to handle the case where we preload an assetbundle but decide not to ever use it;
	// in this case we don't want it unloaded just because we never incremented it.
	// This is set false once the references have been checked
	public bool					_hasBeenDecremented = false;
	protected float				_lastRefModTime;

	public bool isLoading()
	{
		return loading;
	}

	public bool isLoaded()
	{
		return assetBundle != null;
	}
	
	/// <summary>
	/// Returns at once if a load is already running, so a second caller does not wait for that load
	/// to finish.
	/// </summary>
	public IEnumerator Coroutine_LoadBundle( bool precache = false )
	{
		// A precache asked for while a normal load runs leaves that load keeping its bundle.
		if( !loading || !precache )
			precaching = precache;
		if( loading )
			yield break;

		string url = Path.Combine( AppInfo.AssetUrl, data.name );
		bool fromCache = Caching.IsVersionCached( url, (int)data.version );
		float downloadStartTime = Time.time;
		
		loading = true;
		// The cache is keyed by url and version, so raising data.version makes the bundle download
		// again instead of using the cached copy.
		WWW www = DorvaDex.AbstractManagers.WWW.LoadFromCacheOrDownload( url, (int)data.version, 0u );
		
		yield return www;		
		
		assetBundle = www.assetBundle;
		if( assetBundle != null )
		{
			if( precaching )
			{
				// for precached networked asset load ( dlc )
				assetBundle.Unload( true );
			}
			else if( DorvaDex.AbstractManagers.AssetBundles.ProcessAssetBundle != null )
			{
				DorvaDex.AbstractManagers.AssetBundles.ProcessAssetBundle( data.id, assetBundle );
			}
		}
		// Cleared even when no bundle came back, so a later call can try again.
		loading = false;

		if( DorvaDex.AbstractManagers.AssetBundles.IsUsingAssetBundleCacheDelay )
		{
			Caching.MarkAsUsed( url, (int)data.version );
		}
	}

	// First tries to load from the documents directory (e.g. DLC)
	// Next tries to load from streamingAssets
	// If file not found, fall back on normal network call
	public IEnumerator TryLoadBundleFromFile() 
	{
		// Does nothing while a load runs or a bundle is held. The persistent data copy is tried
		// before the streaming assets copy, so a copy written there takes precedence over the one
		// shipped with the build.
		if( loading || assetBundle != null )
			yield break;
		
		string relativePath = Path.Combine( "AssetBundles", data.name );
		
		string dataPath = Path.Combine( Application.persistentDataPath, relativePath );
		string streamingPath = Path.Combine( Application.streamingAssetsPath, relativePath );

		string editorDataPath = "<editor path not searched on platform>";
		
		yield return LoadBundleFromFile( dataPath );

		if( assetBundle != null )
		{		
			yield break;
		}
		
		yield return LoadBundleFromFile( streamingPath );
		
		if( assetBundle != null )
		{				
			yield break;
		}

		// Uses a normal load, not a precache, so the downloaded bundle is kept and processed.
		yield return Coroutine_LoadBundle(false);	// fall back and try to download it
	}
	
	private IEnumerator NoOp()
	{
		yield break;
	}
	
	private IEnumerator LoadBundleFromFile( string path )
	{
		// Set during the read so that overlapping load calls return early.
		loading = true;
		WWW www = new WWW( path );
		yield return www;
		assetBundle = www.assetBundle;
		loading = false;
	}

	
	// delete the whole asset bundle
	public void unload()
	{
		// Does nothing when no bundle is held, so UnloadAssetBundle is only reported for a bundle
		// that was loaded.
		if( assetBundle == null )
			return;
		
		assetBundle.Unload(true);
		assetBundle = null;
		refCount = 0;
		_lastRefModTime = Time.time;
		
		if( DorvaDex.AbstractManagers.AssetBundles.UnloadAssetBundle != null )
		{
			DorvaDex.AbstractManagers.AssetBundles.UnloadAssetBundle( data.id );
		}
	}
	
	// delete it as soon as done with it
	public IEnumerator Coroutine_LoadAsset( string name, CallbackAsset callback )
	{
		// Keeps polling every frame for as long as no bundle is set.
		while( assetBundle == null ) {
			yield return 0;
		}
		
		var request = assetBundle.LoadAsset( name, typeof(GameObject) );
		// If the asset is missing, the callback is never called.
		if( request == null ) {
			yield break;
		}

		var obj = UnityEngine.Object.Instantiate( request ) as GameObject;
		if( obj == null ) {
			yield break;
		}

		// Shader Fix for Android/iOS
		var renderers = obj.transform.GetComponentsInChildren<Renderer>(true);
		foreach( var renderer in renderers )
		{
			if( renderer != null )
			{
				for( int i = 0; i < renderer.materials.Length; i++ )
				{
					CheckForLocalShaderReplacement( ref renderer.sharedMaterials[i], renderer.sharedMaterials[i] );
				}
			}
		}

		// Track refCount ourselves
		obj.AddComponent<SynapseBundleRefTracker>().Init(this);
		
		// A callback exception is logged and not rethrown, so the coroutine still ends normally.
		try {
			callback( name, obj.transform );
		} catch( Exception e )
		{
			// The failed instance is destroyed, so its tracker gives its bundle reference back.
			Debug.LogError( "asset callback error: " + e );
			UnityEngine.Object.Destroy( obj );
		}
	}

	/// <summary>
	/// Only shaders whose names start with one of these prefixes are looked up again by the same
	/// name. For example, "Mobile/Diffuse" matches because its first 7 characters equal "Mobile/".
	/// Returns true only when a shader was found and assigned.
	/// </summary>
	public static bool CheckForLocalShaderReplacement( ref Material mat, UnityEngine.Object context = null )
	{
		if( mat != null && mat.shader != null &&
			( String.Compare(mat.shader.name, 0, "tk2d/", 0, 5) == 0 ||
			 String.Compare(mat.shader.name, 0, "Custom/", 0, 7) == 0 ||
			 String.Compare(mat.shader.name, 0, "Particles/", 0, 10) == 0 ||
			 String.Compare(mat.shader.name, 0, "Unlit/", 0, 6) == 0 ||
			 String.Compare(mat.shader.name, 0, "Mobile/", 0, 7) == 0 ||
			 String.Compare(mat.shader.name, 0, "Transparent/", 0, 12) == 0 ) )
		{
			// before failing try normal shaders
			Shader shader = Shader.Find( mat.shader.name );
			if( shader != null )
			{
				Debug.LogWarning(mat.shader.name + " found " + shader.name, context );
				mat.shader = shader;
				return true;
			}
			else
			{
				Debug.LogError( mat.shader.name + " found no matching shader", context);
			}
		}
		return false;
	}
	
	public IEnumerator LoadAsset<T>( string name, Action<T> OnLoaded ) where T : UnityEngine.Object
	{
		while( assetBundle == null ) {
			yield return null;
		}
		
		var request = assetBundle.LoadAssetAsync<T>( name );
		while( !request.isDone )
			yield return null;

		// OnLoaded gets null when the asset is missing or is not a T.
		if( request.asset == null ) {
			OnLoaded( null );
			yield break;
		}

		OnLoaded( request.asset as T );
	}
	
	public IEnumerator LoadScene( string name, UnityEngine.SceneManagement.LoadSceneMode mode )
	{
		while( assetBundle == null ) {
			yield return null;
		}
		
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( name, mode );
	}
	
	public void releaseAsset()
	{
	}
	
	public void incrementReferenceCount()
	{
		refCount+=1;
		_lastRefModTime = Time.time;
	}
	
	public void decrementReferenceCount()
	{
		// Not clamped, so the count can go below zero. CheckReferences treats any value of zero or
		// less as unused.
		refCount-=1;
		_hasBeenDecremented = true;
		_lastRefModTime = Time.time;
	}	

	// New function gives the asset bundle a little space
	public void CheckReferences( float minTime = 0f )
	{
		if( _hasBeenDecremented )
		{
			if( Time.time - _lastRefModTime > minTime )
			{
				if( refCount <= 0 ){
					unload();
					refCount = 0;
				}
				_hasBeenDecremented = false;
			}
		}
	}

	public delegate void CallbackAsset( string assetName, Transform asset );

	/// <summary>
	/// Each instantiated object holds one reference and gives it back when it is destroyed.
	/// </summary>
	class SynapseBundleRefTracker : MonoBehaviour
	{
		SynapseBundle _bundle;
		
		public void Init( SynapseBundle bundle )
		{
			_bundle = bundle;
			if( _bundle != null )
			{
				_bundle.incrementReferenceCount();
			}
		}
		
		void OnDestroy()
		{
			if( _bundle != null )
			{
				_bundle.decrementReferenceCount();
			}
		}
	}
}
