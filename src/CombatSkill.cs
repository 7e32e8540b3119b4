/// <summary>
/// How the battle screen plays the actions of one skill: the acting card's animation, then for each
/// target the target's animation and what the skill does to it. The base does nothing more, so a
/// skill the screen does not know plays without effect; a skill with an effect of its own (such as
/// CombatSkillAttack) overrides these.
/// </summary>
public class CombatSkill
{
	protected BattleUIController _controller;
	protected string _skillID;

	public CombatSkill(BattleUIController controller, string skillID)
	{
		_controller = controller;
		_skillID = skillID;
	}

	/// <summary>
	/// A card the screen does not hold (e.g. one already removed) is passed on as null.
	/// </summary>
	public void DoAction(ServiceCombatActionData action)
	{
		CombatCard actor = _controller.GetCard(action.CardUID);
		PlayActorAnimation(actor);
		foreach (int targetID in action.Targets)
		{
			DoActionOnCard(action, actor, _controller.GetCard(targetID));
		}
	}

	protected virtual void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
	{
		PlayTargetAnimation(target);
	}

	protected virtual void PlayActorAnimation(CombatCard actor)
	{
	}

	protected virtual void PlayTargetAnimation(CombatCard target)
	{
	}
}
