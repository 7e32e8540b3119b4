using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as a new process would, on a server at the given URL: fresh engine and
/// statics, AppInfo pointed at the server, and the boot scene's objects as the host puts them up
/// (host/BootLoader.json holds the scene's values). Frames are stepped by the test.
/// </summary>
static class GameBoot
{
	static readonly string SourceResources = Resources.Root;
	static readonly string Repo = Path.GetDirectoryName(Path.GetDirectoryName(SourceResources));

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
		Directory.CreateDirectory(resources);
		string appInfo = File.ReadAllText(Path.Combine(SourceResources, "AppInfo.json")).Replace("http://127.0.0.1:8642/", serverUrl);
		File.WriteAllText(Path.Combine(resources, "AppInfo.json"), appInfo);
		Resources.Root = resources;
		Application.persistentDataPath = dataPath ?? NewDataPath();

		SceneManager.LoadScene("BootLoader");
		Engine.Step(0f);
		new GameObject("Camera").AddComponent<tk2dCamera>();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<DontDestroyOnLoad>();
		Managers result = managers.AddComponent<Managers>();
		using (JsonDocument scene = JsonDocument.Parse(File.ReadAllText(Path.Combine(Repo, "host", "BootLoader.json"))))
		{
			foreach (JsonProperty component in scene.RootElement.EnumerateObject())
			{
				JsonUtility.FromJsonOverwrite(component.Value.GetRawText(), managers.GetComponent(typeof(Managers).Assembly.GetType(component.Name)));
			}
		}
		return result;
	}
}
