/*
 * Finds JSON response override files under the persistent data folder and holds helpers for using
 * them. GetOverrideFiles creates the folder first, so GetFiles never fails on a missing directory.
 * ShouldOverride builds an API name from the path but returns false in every case. Process runs
 * only in the editor and has an empty body. SubstituteTime replaces time tokens with game seconds.
 */
using UnityEngine;
using System.IO;
using System;
using System.Diagnostics;
using DorvaDex.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using static DorvaDex.AbstractManagers;

public class ResponseOverrides 
{	
	private static string responseOverridePath = Application.persistentDataPath + @"/ResponseOverrides" ;

	public static string[] GetOverrideFiles()
	{
		Directory.CreateDirectory(responseOverridePath);
		return Directory.GetFiles(responseOverridePath, "*.json");
	}
	public static bool ShouldOverride(string file, string apiCall = null, bool? set=null)
	{
		// For ".../api/v1/user.json", the two GetDirectoryName calls reach ".../api". That gives
		// "api/user".
		string api_call = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(file))) + "/" + Path.GetFileNameWithoutExtension(file);
		bool ret = false;
		return ret;
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Process(JSONObject json)
	{
	}

	private static string SubstituteTime(string line)
	{
		// The match includes the surrounding quotes, so each replacement becomes a bare JSON
		// number. An empty digit group makes Int64.Parse throw FormatException.
		Match match = Regex.Match(line, @"""~NOW(?<sign>[+-])(?<seconds>[0-9]*)~""");
		List<Action> actions = new List<Action>();
		while (match.Success)
		{
			// grab time at call so we are not potentially handling over
			// hour or day boundaries.
			int index = match.Index;
			int length = match.Length;
			int direction = match.Groups["sign"].Captures[0].Value == "+" ? 1 : -1;
			long time = GameTime.seconds + direction * System.Int64.Parse(match.Groups["seconds"].Captures[0].Value);
			actions.Add( ()=>{
				line = line.Remove(index, length);
				line = line.Insert(index, time.ToString());
			});
			match = match.NextMatch();
		}
		// Replacing from last to first keeps earlier indexes valid even when the inserted number
		// has a different length.
		for(int i=actions.Count-1; i>=0; i--)
		{
			actions[i]();
		}
		return line;
	}
}
