/*
 * Base for managers: subclasses implement PreInit, Startup and Shutdown and set _status, and may
 * override the empty response and save-data hooks.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

public abstract class AbstractManager : MonoBehaviour, IManager
{

	protected TManagerStatus _status;
	public TManagerStatus Status { get { return _status; } }

#region LifeCycle

	public abstract void PreInit();
	public abstract void Startup();
	public abstract void Shutdown();

#endregion

	public virtual void OnAPIResponse (JSONObject json)
	{
	}

	public virtual void AppendSaveData (JSONObject saveData)
	{
	}


}
