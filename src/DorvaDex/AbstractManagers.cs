using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine.SocialPlatforms.GameCenter;
using DorvaDex.Data;

namespace DorvaDex
{
	/// <summary>
	/// Singleton that creates each [Manager] property's component on its own GameObject, starts
	/// them stage by stage and shuts them down in reverse.
	/// </summary>
	public class AbstractManagers : MonoBehaviour
	{
		// Message properties
		protected static AbstractManagers 	instance;
		
		private int 	managersStartedCount;
		private int 	totalManagersCount;

		// Managers
		#region Managers

		[Manager(InitStageArg = 3)] public static AssetBundleManager 	AssetBundles 	{ get; private set; }

		[Manager] 					public static WWWManager			WWW				{ get; private set; }

		[Manager] 					public static TimeManager			GameTime		{ get; private set; }

		[Manager(InitStageArg = 2)] public static DataManager			Data			{ get; private set; }

		[Manager(InitStageArg = 0)] public static PopupManager			Popup			{ get; private set; }

        public static bool IsReady { get { return instance != null && instance.isReady; } }

		#endregion
		
		private bool 	isReady;
		
		private List<IManager> allManagers;
		
		
		// management utilities: group by init stage
		// stage 0: independent managers, don't require any init dependecy. Initialized in no specific order
		// stage 1+: dependent managers. Initialized in the order specified by their InitStageArg property
		// last stage: unassigned managers are initialized last, also in no specific order
		private List<List<IManager>> initializationOrder = null;
		
		#region Life Cycle

		protected void Awake()
		{
			// Set before anything else so the static accessors work during the steps below.
			instance = this;
			
			isReady = false;
			// reset all counters
			totalManagersCount = 0;
			managersStartedCount = 0;

            // Loading the asset runs its OnEnable, which sets AppInfo's static instance that every
            // AppInfo accessor reads.
            Resources.Load<AppInfo>("AppInfo");

			Messenger<string>.AddListener("CONNECTION_WWW_ERROR",       OnConnectionWWWError);
            Messenger<string>.AddListener("CONNECTION_BAD_RESPONSE",    OnConnectionBadResponse);

			// Logins begin before the startup coroutine, which holds until IsWaitingForLogins
			// turns false.
			BeginPlatformLogins();
			
			InitializeProperties();
			StartCoroutine( StartupManagers() );
		}

		private void OnDestroy()
		{
            Messenger<string>.RemoveListener("CONNECTION_WWW_ERROR", OnConnectionWWWError);
            Messenger<string>.RemoveListener("CONNECTION_BAD_RESPONSE", OnConnectionBadResponse);
		}

		#endregion

		#region Logins

		protected virtual string _UserID { get { return string.Empty; } }
		protected virtual string _Password { get { return string.Empty; } }

		public static string UserID { get { return instance._UserID; } }
		public static string Password { get { return instance._Password; } }

		//call platform specific login
		private void BeginPlatformLogins()
		{
#if UNITY_IOS
			BeginLogin_iPhone();
#elif UNITY_WEBPLAYER
			BeginLogin_Webplayer();
#elif UNITY_WEBGL
			BeginLogin_WebGL();
#else
			BeginLogin_Android();
#endif
		}

		private void OnGameCenterAuthComplete(bool success)
		{
		}

		protected virtual void BeginLogin_iPhone()
		{
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		    Social.localUser.Authenticate(OnGameCenterAuthComplete);
		}
		protected virtual void BeginLogin_Android()
		{

		}
        protected virtual void BeginLogin_Webplayer()
        {

        }

        protected virtual void BeginLogin_WebGL()
        {

        }

		/// <summary>
		/// Subclasses return true to hold manager startup until their logins finish.
		/// </summary>
		protected virtual bool IsWaitingForLogins		{ get { return false; } }

		#endregion


		#region Manager Startup
		

		public static void DispatchAPIResponse(JSONObject json)
		{
			// Responses that arrive before Awake are dropped.
			if( instance == null )
				return;
			for( int i = 0; i < instance.allManagers.Count; ++i )
			{
				instance.allManagers[i].OnAPIResponse(json);
			}
		}

		public static void GatherSaveData(JSONObject saveData)
		{
			for ( int i = 0; i < instance.allManagers.Count; ++i )
			{
				instance.allManagers[i].AppendSaveData(saveData);
			}
		}
		
		// Get/Create/Retrieve a manager given an attribute containing component definitions
		// Should only be accessed from/by InitializeProperties
		private IManager AcquireComponent(PropertyInfo p, ManagerAttribute attr)
		{
			IManager component = null;
			
			// handle custom hookup
			if( !string.IsNullOrEmpty(attr.CustomHookup) )
			{
				// Only non-public instance methods are searched for the hookup name.
				MethodInfo customHookup = GetType().GetMethod(attr.CustomHookup, BindingFlags.Instance | BindingFlags.NonPublic);
				// according to specifications, CustomHookup method does not take arguments and should have a non-void (object) return type
				component = customHookup.Invoke(this, null) as IManager;
			}
			
			// exit if custom hookup worked fine
			if( component != null )
				return component;
			
			// Either we don't have a customHook, or the customHook did not return a valid IManager
			// first check if it exists already in the component set
			// this may be the case when a manager object has been pre-instantiated in the editor
			component = GetComponent(p.PropertyType) as IManager;

			// otherwise create it
			if( component == null )
				component = gameObject.AddComponent(p.PropertyType) as IManager;
			
			// A component already on the GameObject is reused, so each manager type exists once.
			return component;
		}
		
		// Sort all managers into their proper initialization stages
		private void InitializeProperties()
		{
			// get all property info's in this script
			PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			
			// Rebuilt on every call; totalManagersCount is not reset here and is the progress
			// denominator.
			allManagers = new List<IManager>();
			initializationOrder = new List<List<IManager>>();
			// Managers without a stage are appended as the final stage, so they start after all
			// numbered stages and shut down first.
			List<IManager> unstageredManagers = new List<IManager>();
			
			foreach( PropertyInfo p in properties )
			{
				// verify that this property has a Manager attribute
				object[] atts = p.GetCustomAttributes(typeof(ManagerAttribute), true);
				ManagerAttribute attr = atts.Length > 0 ? atts[0] as ManagerAttribute : null;
				
				// PreInit runs as soon as each manager is created, before any manager's Startup.
				if( attr != null )
				{
					totalManagersCount += 1;
					// acquire an instance of the component and store it into the property's value
					IManager mgr = AcquireComponent(p, attr);
					allManagers.Add(mgr);
					p.DeclaringType.GetProperty(p.Name).SetValue(this, mgr, null);
					
					if( attr.InitStage != null )
					{
						// initialize stage if it has not been initialized already
						while( initializationOrder.Count <= attr.InitStage )
							initializationOrder.Add( new List<IManager>() );
						
						// The list is padded with empty stages so this index exists; a skipped
						// stage number stays an empty list and still costs two frames.
						initializationOrder[ attr.InitStage.Value ].Add(mgr);
					}
					else
					{
						unstageredManagers.Add(mgr);
					}
					
					// reset status
					mgr.PreInit();
				}
			}
			
			// last stage: stage all unstaged managers
			initializationOrder.Add(unstageredManagers);
        }

		#region Manager Startup Sequence

		/// <summary>
		/// Runs the whole sequence again from the first stage, calling Startup on every manager.
		/// </summary>
		public static void ForceStartup()
		{
			instance.isReady = false;
			instance.managersStartedCount = 0;
			instance.StartCoroutine( instance.StartupManagers() );
		}
		
		private IEnumerator StartupManagers()
		{
			// wait a frame to let everything cool down
			yield return null;
			
			// don't start managers until we are authorized to proceed by logins
			while( IsWaitingForLogins )
				yield return null;
			
			// Stages run one after another; a stage begins only once the previous batch has
			// finished.
			for( int i = 0; i < initializationOrder.Count; ++i )
			{
				yield return StartCoroutine( BatchStartupManagers( initializationOrder[i] ) );
			}
			
			isReady = true;
			
			// broadcast a message saying we're done
			Messenger.Broadcast("MANAGERS_BECAME_READY");
		}

		private IEnumerator BatchStartupManagers(List<IManager> stage)
		{
			// wait a frame to let everything settle after the previous stage
			yield return null;
			
			// start each manager in this block
			foreach( IManager manager in stage )
			{
				// All managers in a stage start in the same frame, so they must not depend on each
				// other.
				manager.Startup();
			}
			
			// wait until next frame to check for any failures
			yield return null;
			
			// group of managers that need to be started in this stage (before starting the next stage)
			List<IManager> managersToBeStarted = new List<IManager>(stage);
			
			// Monitor until managersToBeStarted is empty
			while( managersToBeStarted.Count > 0 )
			{
				// before going any further, check if there was a connection failure
				if( _connectionFailure )
					yield break;
				
				// remove all fully started components from the list
				for( int i = 0; i < managersToBeStarted.Count; ++i )
				{
					// RemoveAt(i--) keeps the index on the element that slid into the removed
					// slot.
					if( managersToBeStarted[i].Status == TManagerStatus.Started )
						managersToBeStarted.RemoveAt(i--);
				}
				
				// broadcast progress
				int progress = managersStartedCount + (stage.Count - managersToBeStarted.Count);
				// Example: 5 managers in total, 1 from earlier stages, a stage of 2 with 1 started
				// gives (1 + 1) / 5 * 100 = 40.
				Messenger<int>.Broadcast("INIT_PROGRESS", (int) ( ( progress / (float) totalManagersCount ) * 100 ));
				
				yield return null;
			}
			
			// Counted only after the whole stage has started, so progress never counts a stage
			// twice.
			managersStartedCount += stage.Count;

			_connectionFailure = false;
		}

		#endregion

		#region App Shutdown Sequence

		public static void ForceShutdown()
		{
			instance.StartCoroutine( instance.ShutdownManagers() );
		}

		private IEnumerator ShutdownManagers()
		{
			// Reverse of startup order, so managers stop before the managers they depend on.
			for( int i = initializationOrder.Count - 1; i >= 0; --i )
			{
				for( int j = initializationOrder[i].Count - 1; j >= 0; --j )
				{
					IManager manager = initializationOrder[i][j];
					
					if( manager.Status == TManagerStatus.Started )
					{
						manager.Shutdown();
					}
					
					// Waits for each manager to leave Started before the next one; a manager that
					// stays Started holds the rest.
					while( manager.Status == TManagerStatus.Started )
					{
						yield return 0;
					}
				}
			}

			// Cleared after shutdown so a later connection error can trigger handling again.
			_connectionFailure = false;

			// broadcast a message saying we're done
			Messenger.Broadcast("MANAGERS_SHUTDOWN");
		}

		#endregion

		private bool _connectionFailure = false;

		private void OnConnectionWWWError(string msg)
		{
			// Only the first error is handled; repeats are ignored until shutdown clears the flag.
			if(_connectionFailure) return;
			Debug.LogError("connection www error: " + msg );
			_connectionFailure = true;
			
			StartCoroutine( ShutdownManagers() );
			
			LoadLostConnectionScene();
		}

		
		private void OnConnectionBadResponse( string response )
		{
			if(_connectionFailure) return;
			Debug.LogError("connection bad response: " + response );
			_connectionFailure = true;
			
			StartCoroutine( ShutdownManagers() );
			
			LoadLostConnectionScene();
		}

		// loaded when the game wan't connect to any server
		private void LoadLostConnectionScene()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("LostConnection");
		}
		
		
		public void DestroyAllManagers()
		{
			// Cleared first so IsReady reports false and DispatchAPIResponse returns early.
			instance = null;
			
			// get all property info's in this script
			PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			
			foreach( PropertyInfo p in properties )
			{
				// verify that this property has a Manager attribute
				object[] atts = p.GetCustomAttributes(typeof(ManagerAttribute), true);
				ManagerAttribute attr = atts.Length > 0 ? atts[0] as ManagerAttribute : null;
				
				if( attr != null )
				{
					p.DeclaringType.GetProperty(p.Name).SetValue(this, null, null);
				}
			}
			
			// finally, destroy the game object to prevent further unexpected bugs
			Destroy( gameObject );
		}

		#endregion
		
	}
}
