/*
 * Channel-based logging in which each channel class derives from _Log<Channel>. Its static methods
 * prefix the message with the channel's type name and pass it to LogHelper.WriteLog as a deferred
 * string. WriteLog picks the Unity console in the editor or web player and stdout elsewhere. It
 * also appends to SLog.LogFilePath when that is set and the level is within SLog.LogFileLevel. The
 * level methods compile away without UNITY_EDITOR or DEBUG_BUILD. Error(code, intData,
 * stringData), however, is unconditional and records into ErrorReporting in every build.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Diagnostics;

namespace DorvaDex
{
	public partial class LogHelper
	{
		/// <summary>
		/// Declaration order sets the numeric values, from Off 0 to Spam 5, and the file filter
		/// compares by that order.
		/// </summary>
		public enum LogLevel
		{
			Off, 
			Exception,
			Error, 
			Warn, 
			Info, 
			Spam
		}

		/* Auto-hookup all channel classes.*/
		public static void SetAllChannelLogLevel(LogLevel level)
		{
			// GetNestedTypes returns only the public nested types of SLog.
			foreach(Type nested in typeof(global::SLog).GetNestedTypes())
			{
				ChannelLogLevel(nested, level);
			}
		}
		/* Source isn't needed because Unity already outputs the site of the Debug call. */
		public static void WriteLog(LogLevel level, Func<string> message, UnityEngine.Object context)
		{
			// In the editor or web player, the Off level matches no case and prints nothing.
			if(Application.isEditor || Application.isWebPlayer)
			{
				switch(level)
				{
					case LogLevel.Spam:
						// message() runs only inside a matching case, so unmatched levels skip
						// formatting entirely.
						UnityEngine.Debug.Log(message(), context);
						break;

					case LogLevel.Info:
						UnityEngine.Debug.Log(message(), context);
						break;

					case LogLevel.Warn:
						UnityEngine.Debug.LogWarning(message(), context);
						break;

					case LogLevel.Exception:
					case LogLevel.Error:
						UnityEngine.Debug.LogError(message(), context);
						break;
				}
			}
			else
			{
				/* log to console and file */
				switch(level)
				{
					case LogLevel.Spam:
						Console.WriteLine(message());
						break;
					case LogLevel.Info:
						Console.WriteLine(message());
						break;
					case LogLevel.Warn:
						Console.WriteLine(message());
						break;
					case LogLevel.Exception:
					case LogLevel.Error:
						// Even outside the editor, errors go to Debug.LogError rather than
						// Console.
						UnityEngine.Debug.LogError(message(), context);
						break;
				}			
				// message() is invoked again here, so the string is formatted twice. Off, being 0,
				// passes this test for any file level.
				if(global::SLog.LogFilePath != null && level <= global::SLog.LogFileLevel)
					System.IO.File.AppendAllText(global::SLog.LogFilePath, message() + "\n");
			}
		}
	}
	/// <summary>
	/// The self-referencing constraint makes typeof(Channel).Name the derived class name. For
	/// example, class Net : _Log&lt;Net&gt; logs "[Net]hello".
	/// </summary>
	public class _Log<Channel> where Channel : _Log<Channel>
	{
		private static void Log(LogHelper.LogLevel level, string msg, UnityEngine.Object context=null)
		{
			switch(level)
			{
				case LogHelper.LogLevel.Spam:
					// Spam gets a leading "#", as in "#[Net]hello".
					LogHelper.WriteLog(level, ()=>{ return string.Format("#[{0}]{1}", typeof(Channel).Name, msg); }, context);
					break;
				default:
					LogHelper.WriteLog(level, ()=>{ return string.Format("[{0}]{1}", typeof(Channel).Name, msg); } , context);
					break;
			}
		}

		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
		public static void Spam(string msg, UnityEngine.Object context = null) 
		{
			Log(LogHelper.LogLevel.Spam, msg, context); 
		}
		[Conditional("UNITY_EDITOR"),Conditional("DEBUG_BUILD")]
		public static void Spam(bool condition, string msg, UnityEngine.Object context = null)
		{
			if(condition)
				Spam(msg, context);
		}

		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
		public static void Info(string msg, UnityEngine.Object context = null) 
		{ 
			Log(LogHelper.LogLevel.Info, msg, context); 
		}
		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
	 	public static void Info(bool condition, string msg, UnityEngine.Object context = null)
		{
			if(condition)
				Info(msg, context);
		}
		[Conditional("UNITY_EDITOR"),Conditional("DEBUG_BUILD")]
		public static void Warn(string msg, UnityEngine.Object context = null) 
		{ 
			Log(LogHelper.LogLevel.Warn, msg, context);
		}
		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
		public static void Warn(bool condition, string msg, UnityEngine.Object context = null)
		{
			if(condition)
				Warn(msg, context);
		}
		[Conditional("UNITY_EDITOR"),Conditional("DEBUG_BUILD")]
		public static void Error(string msg, UnityEngine.Object context = null) 
		{ 
			Log(LogHelper.LogLevel.Error, msg, context);
		}
		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
		public static void Error(bool condition, string msg, UnityEngine.Object context = null)
		{
			if(condition)
				Error(msg, context);
		}
		/* Error with a code allows reporting to be filtered.*/
		public static void Error(int code, int intData, string stringData = null)
		{
			// Nothing is printed here. The record only enters the ErrorReporting list.
			ErrorReporting.ReportError(code, intData, stringData);
		}
		[Conditional("DEBUG_BUILD"), Conditional("UNITY_EDITOR")]
		public static void Exception(string msg, Exception ex, UnityEngine.Object context = null)
		{ 
			// An example output is "Load failed. Exception IOException: ...". A null ex throws
			// NullReferenceException.
			Log(LogHelper.LogLevel.Exception, string.Format("{0}. Exception {1}: {2}", msg, ex.GetType().Name, ex.ToString()), context); 
		}
	}
}
