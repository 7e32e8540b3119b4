using UnityEngine;

/// <summary>
/// Base of the game's popups. Opening and closing go through ScreenManager's popup stacks, which
/// place the popup in front (ShowAt) and take it down (Hide).
/// </summary>
[AddComponentMenu("Tyrant/UI/Popup")]
public class Popup : MonoBehaviour
{
	/// <summary>
	/// A modal popup darkens the screen behind it and is reshown before any regular popup.
	/// </summary>
	public bool IsModal = true;

	/// <summary>
	/// A popup opened while one of higher priority is active goes beneath that one.
	/// </summary>
	public int priority = 0;

	public GameObject header;
	public tk2dTextMesh HeaderNameSlot;
	public tk2dTextMesh TitleTextSlot;
	public TextLabel DetailTextSlot;
	public AudioClip ButtonTappedSound;
	public AudioClip CloseTappedSound;

	protected Callback _closeCallback;

	public string HeaderName
	{
		set { HeaderNameSlot.text = value; }
	}

	public string TitleText
	{
		set { TitleTextSlot.text = value; }
	}

	public string DetailText
	{
		set { DetailTextSlot.SetText(value); }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual void OpenPopup()
	{
		Managers.ScreenMgr.Open(this);
	}

	public void OpenPopup(string title, string message)
	{
		OpenPopup(title, message, null);
	}

	/// <summary>
	/// closeCallback runs once, after the popup has been closed through ClosePopup.
	/// </summary>
	public void OpenPopup(string title, string message, Callback closeCallback)
	{
		TitleText = title;
		DetailText = message;
		_closeCallback = closeCallback;
		OpenPopup();
	}

	public virtual void ClosePopup()
	{
		// Taken before closing, so a callback that reopens this popup keeps its new callback.
		Callback callback = _closeCallback;
		_closeCallback = null;

		Managers.ScreenMgr.Close(this);

		if (callback != null)
		{
			callback();
		}
	}

	public virtual void CloseButtonTapped()
	{
		ClosePopup();
	}

	public void setTitle(string title)
	{
		TitleText = title;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowAt(Vector3 position)
	{
		transform.position = position;
		gameObject.SetActive(true);
	}
}
