/*
 * Defines a component whose only member, Start, has an empty body.
 */
using UnityEngine;
using System;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Exception")]
public class TutorialException : MonoBehaviour
{
	private void Start()
	{
	}
}
