using UnityEngine;
using DorvaDex;

/// <summary>
/// The build and server switches, kept in AppInfo: DevMode is AppInfo's, and StagingMode turns
/// AppInfo's staging server on or off (read by AppInfo.SynapseServerUrl).
/// </summary>
[AddComponentMenu("Tyrant/Managers/App Manager")]
public class AppManager : AbstractManager
{
	/// <summary>
	/// Only a Kongregate build (USE_KONGREGATE) made for WebGL.
	/// </summary>
	public static bool IsSolleviaWebBuild
	{
		get
		{
#if USE_KONGREGATE && UNITY_WEBGL
			return true;
#else
			return false;
#endif
		}
	}

	public bool DevMode
	{
		get { return AppInfo.DevMode; }
	}

	public bool StagingMode
	{
		get { return AppInfo.StagingMode; }
		set { AppInfo.EnableStagingMode(value); }
	}

	public override void PreInit()
	{
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
}
