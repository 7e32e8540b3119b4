/*
 * Keeps the attached object alive across scene loads by marking it in Awake.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Immortal")]
public class Immortal : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(this);
    }

    void Update() {
    }
}
