/*
 * Abstract base for the game's manager components: each one starts in Shutdown status, all of them
 * share one static service client, and every instance keeps that client's credentials current by
 * listening for CREDENTIALS_UPDATED from Awake until OnDestroy.
 */
using DorvaDex;
using DorvaDex.Data;

using UnityEngine;

//! \ingroup GameManager
//!  Base class for all GameManagers
[AddComponentMenu("Tyrant/Managers/Game Manager")]
public abstract class GameManager : MonoBehaviour, IManager
{
	protected TManagerStatus _status;
	
	public string DisplayName = "Manager";
	
	// =========================================
	
	public GameManager()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	protected static TyrantMobileService _service = null;
	
	protected static TyrantMobileService Service { get { return _service; } }
	
	public TManagerStatus Status { get { return _status; } }
	
	// =========================================
	
	public virtual void PreInit()
	{
		// The client is created once for all subclasses; later calls keep the existing instance.
		if (_service == null)
		{
			_service = new TyrantMobileService(AppInfo.SynapseServerUrl);
		}
	}
	
	public abstract void Startup();
	
	public abstract void Shutdown();

	// Handle Callbacks from base.Service
	public virtual void OnAPIResponse(JSONObject json) {}

	public virtual void AppendSaveData(JSONObject json) {}

	// Handle and forward lifecycle events
	protected virtual void Awake()
	{
		Messenger.AddListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
	}
	
	protected virtual void OnDestroy()
	{
		Messenger.RemoveListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
	}

	/// <summary>
	/// Creates the client first if no manager has run PreInit yet, so SetCredentials has a target.
	/// </summary>
	protected virtual void OnCredentialsUpdated()
	{
		if (_service == null)
		{
			PreInit();
		}
		_service.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
	}

}
