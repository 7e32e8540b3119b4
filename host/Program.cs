// The start, standing in for the engine's launch of the first scene: loads "BootLoader", puts up its
// objects (a tk2dCamera and the "Managers" object with Managers and DontDestroyOnLoad; the scene's
// serialized values come from BootLoader.json) and steps frames in real time until Application.Quit
// or Ctrl-C.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main()
	{
		bool stop = false;
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };

		SceneManager.LoadScene("BootLoader");
		Engine.Step(0f);
		new GameObject("Camera").AddComponent<tk2dCamera>();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<DontDestroyOnLoad>();
		managers.AddComponent<Managers>();
		string scene = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BootLoader.json"));
		using (JsonDocument values = JsonDocument.Parse(scene))
		{
			foreach (JsonProperty component in values.RootElement.EnumerateObject())
			{
				JsonUtility.FromJsonOverwrite(component.Value.GetRawText(), managers.GetComponent(typeof(Managers).Assembly.GetType(component.Name)));
			}
		}

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (!stop && !Engine.QuitRequested)
		{
			Thread.Sleep(16);
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)(now - last));
			last = now;
		}
	}
}
