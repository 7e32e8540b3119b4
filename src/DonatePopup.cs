using UnityEngine;

/// <summary>
/// Gold given to the guild, which turns it into guild points: the amount goes up and down by a
/// step, from none to all the player's gold.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Donate Popup")]
public class DonatePopup : Popup
{
	public int step = 100;
	public tk2dTextMesh amountLabel;

	private int _amount;

	public override void OpenPopup()
	{
		_amount = 0;
		amountLabel.text = "0";
		base.OpenPopup();
	}

	public void MoreTapped()
	{
		_amount = Mathf.Min(_amount + step, Managers.Player.Gold);
		amountLabel.text = _amount.ToString("#,##0");
	}

	public void LessTapped()
	{
		_amount = Mathf.Max(_amount - step, 0);
		amountLabel.text = _amount.ToString("#,##0");
	}

	public void DonateTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		Managers.Guild.donateGold(_amount);
	}
}
