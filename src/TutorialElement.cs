/*
 * Highlightable tutorial target: Awake subscribes to the highlight and deselect-all messages and
 * starts deactivated, and OnDestroy removes both listeners. A highlight message whose id equals
 * ElementID activates the attached highlight and, when OverrideMessagePosition is set, moves the
 * tutorial message to MessagePosition plus MessageOffset.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Element")]
public class TutorialElement : MonoBehaviour
{
	public string ElementID;
	public TPromptOrientation Orientation;
	public TutorialHighlight Highlight;
	public bool MirrorHand; //only for hand, item, unit

	public tk2dBaseSprite.Anchor MessagePosition = tk2dBaseSprite.Anchor.UpperCenter; //only for middle-floor elements.
	public bool OverrideMessagePosition;
	public Vector2 MessageOffset;


	private void Awake()
	{
		Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.AddListener("TUTORIAL_DESELECT_ALL", Deactivate);

		Deactivate();
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.RemoveListener("TUTORIAL_DESELECT_ALL", Deactivate);
	}

	private void OnHighlight(string id)
	{
		if (id == ElementID)
		{
			Activate();

			if (OverrideMessagePosition)
				Managers.Tutorial.RepositionMessage(MessagePosition, MessageOffset);
		}
	}

	public void Activate()
	{
		// Highlight may be unset, so both calls check it first.
		if (Highlight != null) Highlight.Activate();
	}

	public void Deactivate()
	{
		if (Highlight != null) Highlight.Deactivate();
	}
}
