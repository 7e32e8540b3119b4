// Stand-in for the Unity engine (UnityEngine): Application, Debug, Input, KeyCode, Screen, SystemInfo,
// Caching, TouchScreenKeyboard, RuntimePlatform and the attributes the scripts carry.
// Not the engine's code; written from what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentPath;

        /// <summary>Where PlayerPrefs and the game's files go. Default: $UNITY_PERSISTENT_DATA_PATH, else
        /// ~/.local/share/unity3d/UnityStandIn (or $XDG_DATA_HOME/unity3d/UnityStandIn). Settable by the host/tests.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(env))
                    {
                        var data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                        if (string.IsNullOrEmpty(data))
                            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                        env = Path.Combine(data, "unity3d", "UnityStandIn");
                    }
                    persistentPath = env;
                }
                try { Directory.CreateDirectory(persistentPath); } catch (Exception) { }
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        /// <summary>The folder above Resources.Root (the scripts' folder), standing for the Assets folder.</summary>
        public static string dataPath
        {
            get
            {
                var root = Resources.Root;
                return root != null ? Path.GetDirectoryName(root.TrimEnd('/', '\\')) : AppContext.BaseDirectory;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string unityVersion { get { return "5.6.7f1"; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.activeSceneName; } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>Sets Engine.QuitRequested; OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        private static void Write(string level, object message)
        {
            lock (gate) Console.Out.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Reports the keys that the host or a test presses with PressKey.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<KeyCode, bool>> pending = new List<KeyValuePair<KeyCode, bool>>();

        // The key goes down (true) or up (false) at the start of the next frame.
        private static void SetKey(KeyCode key, bool down) { lock (pending) pending.Add(new KeyValuePair<KeyCode, bool>(key, down)); }

        /// <summary>Test/host hook: the key is down during the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key) { SetKey(key, true); SetKey(key, false); }

        public static bool GetKeyDown(KeyCode key) { return downThisFrame.Contains(key); }

        // Applies the queued changes for the new frame; a press and a release queued together are
        // split: the release waits for the following frame.
        internal static void NextFrame()
        {
            downThisFrame.Clear();
            lock (pending)
            {
                int i = 0;
                var touched = new HashSet<KeyCode>();
                for (; i < pending.Count; i++)
                {
                    var p = pending[i];
                    if (touched.Contains(p.Key)) break;
                    touched.Add(p.Key);
                    if (p.Value && held.Add(p.Key)) downThisFrame.Add(p.Key);
                    if (!p.Value) held.Remove(p.Key);
                }
                pending.RemoveRange(0, i);
            }
        }

        internal static void ResetState()
        {
            held.Clear(); downThisFrame.Clear();
            lock (pending) pending.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>Fixed at 1024x768 unless the host/tests set another size.</summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static bool fullScreen { get; set; }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        /// <summary>SHA-1 of /etc/machine-id (or the machine name) and the user name: stable on a machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    string machine = Environment.MachineName;
                    try { if (File.Exists("/etc/machine-id")) machine = File.ReadAllText("/etc/machine-id").Trim(); }
                    catch (Exception) { }
                    using (var sha = SHA1.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(machine + "/" + Environment.UserName));
                        var sb = new StringBuilder();
                        foreach (var b in hash) sb.Append(b.ToString("x2"));
                        deviceId = sb.ToString();
                    }
                }
                return deviceId;
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
    }

    public static class Caching
    {
        public static int expirationDelay { get; set; }
        public static bool CleanCache() { return true; }
        public static bool IsVersionCached(string url, int version) { return false; }
        public static bool MarkAsUsed(string url, int version) { return false; }
    }

    /// <summary>The on-screen keyboard. Open returns one that is active; a test types with text and
    /// finishes it with Submit or Cancel.</summary>
    public sealed class TouchScreenKeyboard
    {
        /// <summary>Test hook: the keyboard most recently opened.</summary>
        public static TouchScreenKeyboard Last { get; internal set; }

        public static TouchScreenKeyboard Open(string text)
        {
            var k = new TouchScreenKeyboard { text = text ?? string.Empty, active = true };
            Last = k;
            return k;
        }

        public string text { get; set; }
        public bool active { get; private set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }

        /// <summary>Test hook: finish typing with this text.</summary>
        public void Submit(string finalText) { text = finalText; active = false; done = true; }

        /// <summary>Test hook: close the keyboard cancelled.</summary>
        public void Cancel() { active = false; done = true; wasCanceled = true; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
