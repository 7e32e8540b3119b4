using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as a new process would, on a server at the given URL: fresh engine and
/// statics, AppInfo pointed at the server, and the boot scene as the host loads it. Frames are
/// stepped by the test.
/// </summary>
static class GameBoot
{
	static readonly string SourceResources = Resources.Root;

	public static string NewDataPath()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static Managers Boot(string serverUrl, string dataPath = null)
	{
		Engine.Reset();
		((IDictionary)typeof(Messenger).Assembly.GetType("MessengerInternal").GetField("eventTable").GetValue(null)).Clear();
		typeof(GameManager).GetField("_service", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		string resources = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(SourceResources, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(resources, Path.GetRelativePath(SourceResources, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string appInfo = File.ReadAllText(Path.Combine(SourceResources, "AppInfo.json")).Replace("http://127.0.0.1:8642/", serverUrl);
		File.WriteAllText(Path.Combine(resources, "AppInfo.json"), appInfo);
		Resources.Root = resources;
		Application.persistentDataPath = dataPath ?? NewDataPath();

		return BootScene.Load();
	}

	/// <summary>Runs the test against the game server stand-in on a free loopback port.</summary>
	public static void WithServer(Action<GameServer.Server> test)
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		try
		{
			test(server);
		}
		finally
		{
			server.Stop();
		}
	}

	/// <summary>Steps frames until the scene is loaded, for two minutes of game time at most.</summary>
	public static bool Reaches(string scene)
	{
		return Engine.RunUntil(() => Application.loadedLevelName == scene, 120f);
	}

	/// <summary>Boots on the server stand-in as the host does, up to the home screen; the server's player.</summary>
	public static GameServer.Player BootHome(GameServer.Server server, string dataPath = null)
	{
		Boot(server.Url, dataPath);
		Xunit.Assert.True(Reaches("HomeScreen"));
		return server.FindPlayer(PlayerPrefs.GetString("user_id"));
	}
}
