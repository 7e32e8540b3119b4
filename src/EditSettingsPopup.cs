using UnityEngine;

/// <summary>
/// The guild leader's settings: the guild's message, its recruitment status (open, invite-only or
/// closed) and the minimum level to join. It opens on the guild's settings and saves all three at
/// once; the guild screen shows them when the server's reply is in.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Edit Settings Popup")]
public class EditSettingsPopup : Popup
{
	private static readonly string[] _recruitmentStatusNames = { "Open", "Invite-only", "Closed" };

	public TextEditField messageField;
	public tk2dTextMesh recruitmentStatusLabel;
	public tk2dTextMesh minLevelLabel;

	private int _recruitmentStatus;
	private int _minLevel;

	public override void OpenPopup()
	{
		ServiceGuildData guild = Managers.Guild.myGuildData;
		messageField.textField.text = guild.message;
		_recruitmentStatus = guild.recruitmentStatus;
		_minLevel = guild.minLevel;
		ShowSettings();
		base.OpenPopup();
	}

	public void RecruitmentStatusTapped()
	{
		_recruitmentStatus = (_recruitmentStatus + 1) % _recruitmentStatusNames.Length;
		ShowSettings();
	}

	public void MinLevelUpTapped()
	{
		_minLevel = Mathf.Min(_minLevel + 1, Managers.Guild.myGuildData.maxLevel);
		ShowSettings();
	}

	public void MinLevelDownTapped()
	{
		_minLevel = Mathf.Max(_minLevel - 1, 0);
		ShowSettings();
	}

	/// <summary>
	/// Sends the message as the field shows it, without the blinking cursor.
	/// </summary>
	public void SaveTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Managers.Guild.saveSettings(messageField.textField.text.Replace(KeyboardUtil.CURSOR_INDICATOR, string.Empty), _recruitmentStatus, _minLevel);
		ClosePopup();
	}

	private void ShowSettings()
	{
		recruitmentStatusLabel.text = "Recruitment: " + _recruitmentStatusNames[_recruitmentStatus];
		minLevelLabel.text = "Minimum Level " + _minLevel;
	}
}
