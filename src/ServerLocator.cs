/*
 * Returns DevUrl when Managers.App.DevMode is set, otherwise LiveUrl.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Server Locator")]
public class ServerLocator : MonoBehaviour
{
    public string DevUrl = "http://dev.appserver.example/";
    public string LiveUrl = "http://live.appserver.example/";

    public string SynapseServerUrl
    {
        get { return Managers.App.DevMode ? DevUrl : LiveUrl; }
    }
}
