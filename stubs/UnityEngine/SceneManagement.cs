// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager. No scene content exists:
// loading a scene destroys the objects not kept by DontDestroyOnLoad, records the name and logs it.
// Not the engine's code; written from what the game calls.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        internal static string activeSceneName = string.Empty;

        internal static void ResetState() { activeSceneName = string.Empty; }

        /// <summary>Destroys (at the end of the frame) every root object not marked DontDestroyOnLoad,
        /// sets the loaded scene name and logs "LoadScene name". OnLevelWasLoaded follows after the destroys.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        internal static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("LoadScene " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : string.Empty));
            if (mode == LoadSceneMode.Single)
            {
                activeSceneName = sceneName;
                foreach (var go in Engine.LiveGameObjects())
                    if (go.transform.parentValue == null && !go.keepOnLoad) Object.Destroy(go);
            }
            Engine.SceneLoaded();
        }

        /// <summary>As LoadScene; the operation is done on the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }
    }
}
