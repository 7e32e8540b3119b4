/*
 * Resolves a basic attack: after the base action handling, the target card takes the action's
 * value as damage and is killed through its owner's area once its health reaches zero. Separate
 * overrides play the actor and target effects, the latter with a random hit sound.
 */
using UnityEngine;

public class CombatSkillAttack : CombatSkill
{
    public CombatSkillAttack(BattleUIController controller, string skillID) : base(controller, skillID) { }

    protected override void DoActionOnCard(ServiceCombatActionData action, CombatCard actor, CombatCard target)
    {
        base.DoActionOnCard(action, actor, target);

        if( target == null )
        {
            Debug.LogWarning("skill attack target not found");
            return;
        }

        int uniqueID = target.UniqueID;

        // A negative unique ID also lowers the opponent area's health by the same amount, and the
        // card still takes the damage below.
        if( uniqueID < 0 )
        {
            _controller.OpponentArea.AdjustHealth(- action.Value);
        }

        int remainingHealth = target.TakeDamage(action.Value);

        // Zero counts as dead, so damage of exactly 50 on 50 health kills the card.
        if ( remainingHealth <= 0 )
        {
            _controller.GetOwnerArea(uniqueID).KillCard(uniqueID);
        }
    }

    protected override void PlayActorAnimation(CombatCard actor)
    {
        if (actor == null)
        {
            Debug.LogError("skill attack actor animation, actor not found");
            return;
        }

        // The flipped effect plays on the enemy's turn.
        CombatEffect effect = new CombatEffect{ SkillID = _skillID, Amount = 0, EffectName = (_controller.IsEnemyTurn ? "BasicAttackActorFlipped" : "BasicAttackActor"), Duration= 1.0f, LoopForever = false, PlayImmediate = false };
        actor.DoEffect(effect);
    }

    protected override void PlayTargetAnimation(CombatCard target)
    {
        if (target == null)
        {
            Debug.LogError("skill attack target animation, target not found");
            return;
        }

        CombatEffect effect = new CombatEffect{ SkillID = _skillID, Amount = 0, EffectName = "BasicAttackTarget", Duration= 1.0f, LoopForever = false, PlayImmediate = false };
        target.DoEffect(effect);

        // The integer overload excludes the maximum, so this picks 1 to 4, giving "mgun01" to
        // "mgun04".
        int randomSound = Random.Range (1, 5);
        Managers.Audio.PlaySound ("mgun0" + randomSound.ToString());
    }
}
