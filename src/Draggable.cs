using UnityEngine;

[AddComponentMenu("Tyrant/Behavior/Draggable")]
public class Draggable : MonoBehaviour {
    /// <summary>
    /// Matched by exact, case-sensitive string against a DropOutlet's ZoneID; empty array means no
    /// outlet accepts it.
    /// </summary>
    public string[] AllowedDropZones;
    public int zDragPos = -900;

    void Awake() {
    }

    // Use this for initialization
	void Start () {   	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
