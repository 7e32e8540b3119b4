// Stand-in for the Facebook SDK for Unity (FB.Init with InitDelegate/HideUnityDelegate, global
// namespace as in SDK 6 and earlier): Init answers on the next frame by calling the init delegate;
// nobody is ever logged in and nothing else is done. Not the plug-in's code; written from what the
// game calls.
public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public sealed class FB
{
    private FB()
    {
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
    {
        if (onInitComplete != null)
        {
            UnityEngine.Engine.NextFrame(() => onInitComplete());
        }
    }
}
