// Stand-in for the Synapse.Utils utility library: AppUtil.LogDebug writes a debug line to the log.
// Not the library's code; written from what the game calls.
using UnityEngine;

namespace Synapse.Utils
{
    public static class AppUtil
    {
        public static void LogDebug(string message)
        {
            Debug.Log(message);
        }
    }
}
