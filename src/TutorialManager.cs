using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;
using Tyrant.Data;

/// <summary>
/// Runs the tutorials of the tutorial data file. Screens report what happens through SendEvent;
/// each event is kept as a flag (the latest value per event, key and popup) and matched against
/// the flag requirements of the steps and of each tutorial's completion. Steps run in file order:
/// the next step starts once its requirements hold and the current step's message, if it needs
/// one, was confirmed.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Tutorial Manager")]
public class TutorialManager : GameManager
{
	/// <summary>
	/// The message bubble on the tutorial layer; carries a tk2dCameraAnchor. Its button calls
	/// MessageTapped.
	/// </summary>
	public GameObject MessageBox;
	/// <summary>
	/// The message text, a child of MessageBox; RepositionMessage offsets it inside the anchor.
	/// </summary>
	public tk2dTextMesh MessageText;
	/// <summary>
	/// The hand that shows a drag from one element to another (arrows with a target).
	/// </summary>
	public TutorialDragPrompt DragPrompt;

	private List<Tutorial> _tutorials = new List<Tutorial>();
	private List<Tutorial> _completed = new List<Tutorial>();
	private List<TutorialFlaqReq> _flags = new List<TutorialFlaqReq>();
	private Tutorial _tutorial;
	private int _stepIndex = -1;
	private bool _stepShown;

	private tk2dBaseSprite.Anchor _messageAnchor;
	private Vector3 _messageTextPosition;

	/// <summary>
	/// True while a tutorial of the file is unfinished and the player has not turned tutorials off.
	/// </summary>
	public bool InTutorial
	{
		get { return _tutorial != null; }
	}

	private TutorialStep CurrentStep
	{
		get { return _stepIndex >= 0 ? _tutorial.Steps[_stepIndex] : null; }
	}

	public override void Startup()
	{
		_tutorials = new StaticDataProvider<Tutorial, TutorialMapper>(Managers.Data.GetData("tutorialdata")).SelectAll();

		// The bubble's position as laid out in the scene is where each new step's message goes.
		if (MessageBox != null)
		{
			_messageAnchor = MessageBox.GetComponent<tk2dCameraAnchor>().AnchorPoint;
			_messageTextPosition = MessageText.transform.localPosition;
		}

		Messenger.AddListener("PLAYER_SETTING_UPDATED", UpdateTutorial);
		UpdateTutorial();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", UpdateTutorial);
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// A step is active while its requirements hold, until its message is confirmed when it needs
	/// confirming.
	/// </summary>
	public bool IsStepActive()
	{
		TutorialStep step = CurrentStep;
		return step != null && step.PreReqSatisfied && !(step.MessageConfirmRequired && step.MessageConfirmed);
	}

	public void SendEvent(string eventName, string value)
	{
		SendEvent(eventName, string.Empty, value, string.Empty);
	}

	/// <summary>
	/// Replaces the value of the flag with this event name, key and popup, then moves the tutorial
	/// on.
	/// </summary>
	public void SendEvent(string eventName, string key, string value, string popup)
	{
		TutorialFlaqReq flag = _flags.Find(f => f.ID == eventName && f.Key == key && f.Popup == popup);
		if (flag == null)
		{
			flag = new TutorialFlaqReq() { ID = eventName, Key = key, Popup = popup };
			_flags.Add(flag);
		}
		flag.Value = value;

		Advance(false);
	}

	/// <summary>
	/// Re-evaluates the tutorial and shows the current step again, e.g. after the disable prompt
	/// was declined.
	/// </summary>
	public void UpdateTutorial()
	{
		Advance(true);
	}

	/// <summary>
	/// Handler of the message bubble's button: confirms the current message.
	/// </summary>
	public void MessageTapped()
	{
		TutorialStep step = CurrentStep;
		if (step != null)
		{
			step.MessageConfirmed = true;
		}
		Advance(true);
	}

	/// <summary>
	/// Places the message bubble at a screen anchor, with the text offset inside it.
	/// </summary>
	public void RepositionMessage(tk2dBaseSprite.Anchor anchor, Vector2 offset)
	{
		if (MessageBox == null)
		{
			return;
		}

		MessageBox.GetComponent<tk2dCameraAnchor>().AnchorPoint = anchor;
		MessageText.transform.localPosition = new Vector3(_messageTextPosition.x + offset.x, _messageTextPosition.y + offset.y, _messageTextPosition.z);
	}

	private void Advance(bool redisplay)
	{
		TutorialStep lastStep = CurrentStep;
		bool lastShown = _stepShown;

		// A completed tutorial is reported to the server under its name and the next one in the
		// file takes over.
		if (_tutorial != null && IsSatisfied(_tutorial.Completion))
		{
			string flag = _tutorial.Name;
			_completed.Add(_tutorial);
			_tutorial = null;
			StartCoroutine(Service.SetUserFlag(flag, 1, OnTutorialFlagSet));
		}

		if (_tutorial == null)
		{
			_stepIndex = -1;
			// A setting of -1 means the player turned the tutorial off.
			if (Managers.Player.TutorialSetting != -1)
			{
				_tutorial = _tutorials.Find(t => !_completed.Contains(t));
			}
		}
		else if (Managers.Player.TutorialSetting == -1)
		{
			_tutorial = null;
			_stepIndex = -1;
		}

		if (_tutorial != null)
		{
			List<TutorialStep> steps = _tutorial.Steps;
			while (_stepIndex + 1 < steps.Count && IsSatisfied(steps[_stepIndex + 1].Requirements)
				&& (_stepIndex < 0 || !steps[_stepIndex].MessageConfirmRequired || steps[_stepIndex].MessageConfirmed))
			{
				_stepIndex++;
			}

			if (_stepIndex >= 0)
			{
				IsSatisfied(steps[_stepIndex].Requirements);
			}
		}

		_stepShown = IsStepActive();
		if (redisplay || CurrentStep != lastStep || _stepShown != lastShown)
		{
			ShowStep();
		}
	}

	/// <summary>
	/// Marks each requirement against the flags; an empty list holds.
	/// </summary>
	private bool IsSatisfied(List<TutorialFlaqReq> requirements)
	{
		bool all = true;
		foreach (TutorialFlaqReq req in requirements)
		{
			req.Satisfied = _flags.Exists(f => req.Equals(f));
			all &= req.Satisfied;
		}
		return all;
	}

	/// <summary>
	/// Shows the current step's message and lights its highlights and arrows; elements that are not
	/// on screen stay dark.
	/// </summary>
	private void ShowStep()
	{
		Messenger.Broadcast("TUTORIAL_DESELECT_ALL");

		if (MessageBox != null)
		{
			MessageBox.SetActive(_stepShown);
		}
		if (DragPrompt != null)
		{
			DragPrompt.gameObject.SetActive(false);
		}

		if (!_stepShown)
		{
			return;
		}

		TutorialStep step = CurrentStep;
		if (MessageBox != null)
		{
			MessageText.text = step.Message;
			RepositionMessage(_messageAnchor, Vector2.zero);
		}

		// Qualified: a global TutorialHighlight component shares the name.
		foreach (Tyrant.Data.TutorialHighlight highlight in step.Highlights)
		{
			Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", highlight.ID);
		}

		// An arrow with a target is a drag from one element to the other; without one it points at
		// its element.
		foreach (TutorialArrow arrow in step.Arrows)
		{
			if (arrow.HasTarget && DragPrompt != null)
			{
				DragPrompt.gameObject.SetActive(true);
				DragPrompt.Prompt(arrow.ID, arrow.TargetID);
			}
			else
			{
				Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", arrow.ID);
			}
		}
	}

	/// <summary>
	/// The service calls its callback unconditionally; the reply carries nothing the tutorial uses.
	/// </summary>
	private void OnTutorialFlagSet(SetUserFlagResponse response)
	{
	}
}
