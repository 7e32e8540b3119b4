// Stand-in for the maker's native plug-in bridge (SynapsePlugin): ShowQuests would open the
// platform's quests screen; there is no platform here, so it only logs. Not the plug-in's code;
// written from what the game calls.
using UnityEngine;

public static class SynapsePlugin
{
    public static void ShowQuests()
    {
        Debug.Log("SynapsePlugin.ShowQuests: no quests screen on this platform");
    }
}
