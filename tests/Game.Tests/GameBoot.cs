using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts up what the boot scene holds, as the host does: a tk2dCamera and the Managers object.
/// Frames are stepped by the test.
/// </summary>
static class GameBoot
{
	public static Managers Boot()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		new GameObject("Camera").AddComponent<tk2dCamera>();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<DontDestroyOnLoad>();
		return managers.AddComponent<Managers>();
	}
}
