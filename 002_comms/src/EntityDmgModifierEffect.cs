/*
 * Changes attack damage as it passes through the effect hooks. One modifier applies to attacks the
 * entity produces and another to attacks it receives; either may be null. DoModification filters
 * by damage sign, damage type and target tags, then adds or multiplies. It may also cast trigger
 * abilities. ApplyToEntityStatSetting copies a multiplicative production modifier into the stat
 * summary.
 */
using System.Linq;



using UnityEngine;
using com.torvinex.wolf.config;

public class EntityDmgModifierEffect : EntityEffect
{
    DamageModifierEffect ProductionModifier;
    DamageModifierEffect ReceivingModifier;
    /// <summary>
    /// True only while trigger abilities are being cast, so any attack those casts route back
    /// through this same instance passes unmodified instead of recursing.
    /// </summary>
    bool locked;

    public EntityDmgModifierEffect(EffectTemplate effectTemplate, DamageModifierEffect productionModifier, DamageModifierEffect receivingModifier) : base(effectTemplate)
    {
        ProductionModifier = productionModifier;
        ReceivingModifier = receivingModifier;
    }

    public override void ProduceAttack(AttackData attackData)
    {
        DoModification(ProductionModifier, attackData);
    }

    public override void ReceiveAttack(AttackData attackData)
    {
        DoModification(ReceivingModifier, attackData);
    }

    void DoModification(DamageModifierEffect modifier, AttackData attackData)
    {
        if (modifier != null && !locked)
        {
            // Non-negative damage ignores a NEGATIVE modifier and negative damage ignores a
            // POSITIVE one; any other direction applies to both signs.
            if (attackData.Damage >= 0f)
            {
                if (modifier.direction == DamageModifierDirection.NEGATIVE)
                {
                    return;
                }
            }
            else if (modifier.direction == DamageModifierDirection.POSITIVE)
            {
                return;
            }

            if (MatchesDamageType(modifier, attackData) && MatchesTargetType(modifier, attackData))
            {
                #region calculate
                float newDamage = default(float);
                if (modifier.additive)
                {
                    newDamage = attackData.Damage + modifier.value;
                    // The sum is kept on the RawDamage side of zero: Damage 5, value -8 and
                    // RawDamage 10 gives -3, clamped to 0; with RawDamage 0 or below the result is
                    // capped at 0 instead.
                    if (attackData.RawDamage > 0f)
                    {
                        newDamage = Mathf.Max(0f, newDamage);
                    }
                    else
                    {
                        newDamage = Mathf.Min(0f, newDamage);
                    }
                }
                else
                {
                    // No clamp here: value 1.5 turns 10 into 15, and a negative value flips the
                    // sign.
                    newDamage = attackData.Damage * modifier.value;
                }
                #endregion
                attackData.Damage = newDamage;
                // Inherited attacks never trigger abilities; the new cast targets the attack's
                // target and carries this effect's cast modifier when one exists.
                if (modifier.triggerAbilities.Length > 0 && !attackData.Inherited)
                {
                    locked = true;
                    CastData castData = new CastData(attackData.Attacker, attackData.Target, attackData.Target.CenterPosition);
                    if (this.CastData != null)
                    {
                        castData.Modifier = this.CastData.Modifier;
                    }
                    foreach (AbilityTemplate abilityTemplate in modifier.triggerAbilities)
                    {
                        Caster.Cast(abilityTemplate, castData, false);
                    }
                    locked = false;
                }
            }
        }
    }

    bool MatchesDamageType(DamageModifierEffect modifier, AttackData attackData)
    {
        // An empty damageTypes list matches every type.
        return modifier.damageTypes.Length == 0 || ArrayUtils.Contains(modifier.damageTypes, attackData.Type);
    }

    bool MatchesTargetType(DamageModifierEffect modifier, AttackData attackData)
    {
        // An empty targetTypes list matches any target; otherwise at least one tag of the target's
        // template must be listed.
        return modifier.targetTypes.Length == 0 || EntityTemplateCommonUtils.GetTags(attackData.Target.Template).Any((t) =>
            {
                return ArrayUtils.Contains(modifier.targetTypes, t);
            });
    }

    public override void ApplyToEntityStatSetting(EntityStatSettings settings)
    {
        base.ApplyToEntityStatSetting(settings);

        // Additive modifiers and the receiving modifier are not reflected in EffDmgMulti.
        if (ProductionModifier != null && !ProductionModifier.additive)
        {
            settings.EffDmgMulti *= ProductionModifier.value;
        }
    }
}
