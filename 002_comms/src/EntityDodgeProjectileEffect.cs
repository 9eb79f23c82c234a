/*
 * A stun whose knockback is computed from the dodge settings. The distance is drawn from the
 * template's dodge knockback range. For troops with a distance beyond 0.01, it is scaled by the
 * scout multiplier, the dodge animation plays, and the entity turns to face the producer. Busy
 * locking and the push itself come from EntityStunEffect.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;


public class EntityDodgeProjectileEffect : EntityStunEffect
{
    public EntityDodgeProjectileEffect(EffectTemplate template) : base(template)
    {
    }

    protected override void CalculateKnockback(TileEntity parent)
    {
        DodgeProjectileEffect dodge = EffectTemplate.dodgeProjectileEffect;
        knockbackDistance = World.Random.GetValue(dodge.knockback);
        // Unlike the base stun, which tests for exactly zero, distances within 0.01 of zero skip
        // scaling, animation and facing.
        if (parent.TemplateAsTroop != null && Math.Abs(knockbackDistance) > 0.01f)
        {
            knockbackDistance *= GameFeatures.Instance.Separation_KnockbackScoutMultiplier;
            Entity.TriggerAnimationEvent(dodge.animation);
            Vector3 producerCenter = CastData.Producer.Position.Center;
            Position.FacePosition(producerCenter);
        }
    }

    public static bool CanApply(CastData castData)
    {
        return (castData.Target.Abilities.HasAbilities || EntityTemplateCommonUtils.GetSpeed(castData.Target.Template) > 0) && (!castData.Target.Navigation.IsEngagedInTroopOnTroop() || castData.Target.Owner == castData.World.DefensiveOwner);
    }

}
