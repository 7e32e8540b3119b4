/*
 * Status effect that, after the base effect runs, raises an active target card's attack by the
 * status value; stopping it only defers to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatStatusEffectAvengeAttack : CombatStatusEffect
{
    public CombatStatusEffectAvengeAttack(BattleUIController controller, string statusFlag, string skillID) : base(
        controller, statusFlag, skillID)
    {
    }

    public override void DoEffect(CombatCard target, int statusValue)
    {
        base.DoEffect(target, statusValue);
        if (target == null || !target.IsActive)
        {
            return;
        }

        // Zero or negative values leave attack unchanged.
        if (statusValue > 0)
        {
            target.BuffSetAttack(statusValue);
        }
    }

    public override void StopEffect(CombatCard target, int statusValue)
    {
        base.StopEffect(target, statusValue);
    }
}
