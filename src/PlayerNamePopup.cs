using UnityEngine;

/// <summary>
/// Asks the player for the name that other players see; the arena opens it while the player has
/// not chosen one. It closes once the server took the name, and shows the server's message when it
/// refused it.
/// </summary>
[AddComponentMenu("Tyrant/Arena/Player Name Popup")]
public class PlayerNamePopup : Popup
{
	public TextEditField NameField;

	protected override void Awake()
	{
		Messenger.AddListener("SET_PLAYER_NAME_SUCCESS", OnNameSet);
		Messenger<string>.AddListener("SET_PLAYER_NAME_FAILED", OnNameRefused);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener("SET_PLAYER_NAME_SUCCESS", OnNameSet);
		Messenger<string>.RemoveListener("SET_PLAYER_NAME_FAILED", OnNameRefused);
	}

	/// <summary>
	/// Sends the name as the field shows it, without the blinking cursor.
	/// </summary>
	public void OKTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Managers.Authentication.SetPlayerName(NameField.textField.text.Replace(KeyboardUtil.CURSOR_INDICATOR, string.Empty));
	}

	private void OnNameSet()
	{
		ClosePopup();
	}

	private void OnNameRefused(string message)
	{
		DetailText = message;
	}
}
