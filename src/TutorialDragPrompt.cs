using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Drag Prompt")]
public class TutorialDragPrompt : MonoBehaviour
{
	public Animation TapAnimation;
	public ParticleSystem TapParticles;
	public float DragDelay = 0.25f;
	public float DragSpeed = 1f;

	// tracked for animation looping
	protected TutorialElement _lastActor;
	protected TutorialElement _lastTarget;
	
	private void Start()
	{
	}

	// note: only searches active elements of script TutorialElement
	private TutorialElement ElementByID(string elementID)
	{
		TutorialElement[] activeElements = FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		
		foreach (TutorialElement e in activeElements)
		{
			if (e.ElementID == elementID) return e;
		}
		
		return null;
	}

	// prompt the player to drag the card
	public bool Prompt(string actorID, string targetID)
	{
		TutorialElement actor = ElementByID(actorID);
		TutorialElement target = ElementByID(targetID);

		if (actor == null)
		{
			_lastActor = null;
			Debug.LogWarning("unknown tutorial element: " + actorID);
			return false;
		}

		if (target == null)
		{
			_lastTarget = null;
			Debug.LogWarning("unknown tutorial element: " + targetID);
			return false;
		}

		// A missing actor returns before the target is looked up for tracking, so _lastTarget
		// keeps its old value in that case.
		return AnimatePrompt(actor, target);
	}

	public bool AnimatePrompt(TutorialElement actor, TutorialElement target)
	{
		// Returning false here ends the loop driven by OnPromptComplete.
		if (actor == null || target == null)
		{
			return false;
		}

		// track last actor/target for animation looping
		_lastActor = actor;
		_lastTarget = target;

		// play once
		TapAnimation.Play();
		TapParticles.Play();
		
		// start at actor
		float z = Managers.ScreenMgr.TutorialLayer + 20;
		transform.position = new Vector3(actor.transform.position.x, actor.transform.position.y, z);
		
		// configure iTween args to animate to target position
		Hashtable args = new Hashtable();
		
		args.Add("x", target.transform.position.x);
		args.Add("y", target.transform.position.y);
		args.Add("z", z);
		args.Add("time", DragSpeed);
		// Each loop waits DragDelay seconds at the actor before moving, then takes DragSpeed
		// seconds to reach the target.
		args.Add("delay", DragDelay);
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "OnPromptComplete");

		// iTween move using args
		iTween.MoveTo(gameObject, args);

		return true;
	}

	// iTween callback to animate last positions
	private void OnPromptComplete()
	{
		// Restarts the same drag, so the prompt loops until both tracked elements are cleared or
		// the object is destroyed.
		AnimatePrompt(_lastActor, _lastTarget);
	}

}
