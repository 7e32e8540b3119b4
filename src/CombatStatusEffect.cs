/// <summary>
/// What a status flag does to a card while the status lasts (DoEffect, with the status's value) and
/// when it ends (StopEffect). The base changes nothing, so a status the battle screen does not know
/// shows no effect; a status with an effect of its own (such as CombatStatusEffectAvengeAttack)
/// overrides these.
/// </summary>
public class CombatStatusEffect
{
	protected BattleUIController _controller;
	protected string _statusFlag;
	protected string _skillID;

	public CombatStatusEffect(BattleUIController controller, string statusFlag, string skillID)
	{
		_controller = controller;
		_statusFlag = statusFlag;
		_skillID = skillID;
	}

	public virtual void DoEffect(CombatCard target, int statusValue)
	{
	}

	public virtual void StopEffect(CombatCard target, int statusValue)
	{
	}
}
