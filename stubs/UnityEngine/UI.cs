// Stand-in for the Unity engine (UnityEngine.UI): the uGUI Text label, holding its text.
// Not the engine's code; written from what the game calls.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
