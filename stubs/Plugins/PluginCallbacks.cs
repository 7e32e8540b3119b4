// Shared helper of the plug-in stand-ins (no plug-in of its own): the native side of the billing,
// Facebook and alert plug-ins answers asynchronously, so the stand-ins queue their answers here and
// deliver them on the next frame, from a hidden object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginCallbacks : MonoBehaviour
{
    private static PluginCallbacks s_runner;
    private readonly Queue<Action> _queue = new Queue<Action>();

    /// <summary>Runs the action on the next frame.</summary>
    public static void Later(Action action)
    {
        if (s_runner == null)
        {
            var go = new GameObject("PluginCallbacks");
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<PluginCallbacks>();
        }
        s_runner._queue.Enqueue(action);
    }

    private void Update()
    {
        // What is queued while these run waits for the next frame.
        for (int n = _queue.Count; n > 0; n--)
        {
            _queue.Dequeue()();
        }
    }
}
