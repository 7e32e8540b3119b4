// The start, standing in for the engine's launch of the first scene: loads "BootLoader" (BootScene)
// and steps frames in real time until Application.Quit or Ctrl-C.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main()
	{
		bool stop = false;
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };

		BootScene.Load();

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
