/*
 * Unity component with empty Start and Update hooks; it does nothing.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Utils;


public class TutorialMapped : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
