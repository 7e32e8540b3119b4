/*
 * Lets the player pick a combat speed of 1x, 2x or 4x. Each tap plays a sound, stores the choice
 * in the player settings and then updates the toggle button's sprite to match.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Speed Panel")]
public class CombatSpeedPanel : MonoBehaviour
{
	public AudioClip ButtonTappedSound;

	public tk2dSprite Speed1xButton;

	public tk2dSprite Speed2xButton;

	public tk2dSprite Speed4xButton;

	public tk2dSprite SpeedToggleButton;

	private tk2dButton _speed1xButton;

	private tk2dButton _speed2xButton;

	private tk2dButton _speed4xButton;

	private void Awake()
	{
	}

	private void Start()
	{
		// Makes the toggle sprite match the saved setting as soon as the panel starts.
		this.RefreshSettingState();
	}

	private void Update()
	{
	}

	private void ChangeSpeed(int speed)
	{
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		Managers.Player.CombatSpeedSetting = speed;
		this.RefreshSettingState();
	}

	public void Speed1xTapped()
	{
		this.ChangeSpeed(1);
	}

	public void Speed2xTapped()
	{
		this.ChangeSpeed(2);
	}

	public void Speed4xTapped()
	{
		this.ChangeSpeed(4);
	}

	public void SpeedToggleTapped()
	{
		// Cycles 1x to 2x to 4x and back to 1x. Any stored value other than 2 or 4 counts as 1x,
		// so the next tap sets 2x.
		int combatSpeedSetting = Managers.Player.CombatSpeedSetting;
		if (combatSpeedSetting != 2)
		{
			if (combatSpeedSetting != 4)
			{
				this.ChangeSpeed(2);
			}
			else
			{
				this.ChangeSpeed(1);
			}
		}
		else
		{
			this.ChangeSpeed(4);
		}
	}

	private void RefreshSettingState()
	{
		string text = string.Empty;
		int combatSpeedSetting = Managers.Player.CombatSpeedSetting;
		if (combatSpeedSetting != 2)
		{
			if (combatSpeedSetting != 4)
			{
				// Any setting other than 2 or 4 shows the 1x sprite.
				text = "speed_1x_selected";
			}
			else
			{
				text = "speed_4x_selected";
			}
		}
		else
		{
			text = "speed_2x_selected";
		}
		Managers.Sprite.SwapSprite(this.SpeedToggleButton, TSprite.UI, text, 0);
	}
}
