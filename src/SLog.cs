/*
 * Groups log categories as nested classes, each deriving _Log with itself as the type argument,
 * and holds static log file settings.
 */
using UnityEngine;
using DorvaDex;

public class SLog {
	public class Assets : _Log <Assets> {
		/// <summary>
		/// Reuses the shared asset bundle error code.
		/// </summary>
		public const int err_bundle_id_not_in_map = ErrorReporting.Code.ASSET_BUNDLE_ERROR;
	}
	public class Build : _Log <Build> { }
	public class Default : _Log <Default> { }
	public class Manager : _Log <Manager> { }
	public class Network : _Log <Network> { }
	public class ServerData : _Log <ServerData> { }
	public class MelronoInternal : _Log <MelronoInternal> { }
	public class Unity : _Log <Unity> { }
	public class Unknown : _Log <Unknown> { }
	
	public static string LogFilePath = null;
	public static LogHelper.LogLevel LogFileLevel;
}
