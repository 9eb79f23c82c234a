/*
 * Busy locks the entity for the whole duration and, when its position weight is positive, pushes
 * it away from the producer. SetParent picks the point to knock from and calls the overridable
 * CalculateKnockback for the distance. It turns that into a constant velocity spread over the
 * duration, and Tick applies the velocity with collisions.
 */
using com.torvinex.wolf.config;



using System;
using UnityEngine;

public class EntityStunEffect : EntityEffect
{
    protected float knockbackDistance;
    Vector3 knockFromPoint;
    Vector3 knockbackForce;

    public EntityStunEffect(EffectTemplate template) : base(template)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        if (Position.Weight > 0f)
        {
            // Relies on CastData with a Producer being set before parenting.
            knockFromPoint = this.CastData.Producer.CenterPosition;
            Vector3 a = CenterPosition - knockFromPoint;
            // A squared distance under 0.2 gives no usable direction, so the producer's parent is
            // used as origin when one exists.
            if (a.sqrMagnitude < 0.2f && this.CastData.Producer.ParentEntity != null)
            {
                knockFromPoint = this.CastData.Producer.ParentEntity.CenterPosition;
            }

            CalculateKnockback(parent);
            
            if (knockbackDistance != 0f)
            {
                // Uses timeLeft drawn by base.SetParent, hence the order: distance 2 over 0.5
                // seconds gives speed 4 per second.
                float value = knockbackDistance / timeLeft;
                knockbackForce = (CenterPosition - knockFromPoint).normalized * value;
            }
        }

        Status.AddBusyLocker(this);
    }

    protected virtual void CalculateKnockback(TileEntity parent)
    {
        knockbackDistance = World.Random.GetValue(EffectTemplate.stunEffect.knockback);
        if (parent.TemplateAsTroop != null && knockbackDistance != 0)
        {
            Entity.TriggerAnimationEvent("Flinch");
            knockbackDistance *= GameFeatures.Instance.Separation_KnockbackGlobalMultiplier;
        }
    }

    public override void Tick(float deltaTime)
    {
        // A move that collides reverses the force, so the entity bounces back instead of pressing
        // into the obstacle.
        if (knockbackDistance != 0f && Position.TranslateWithCollisions(knockbackForce * deltaTime, false, false, false))
        {
            knockbackForce *= -1f;
        }

        base.Tick(deltaTime);
    }
    
    public override void OnRemoved()
    {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
    }

    public static bool CanApply(CastData castData)
    {
        // Allowed for targets with abilities or positive speed, unless engaged in troop-on-troop
        // combat; the defensive owner's entities are exempt from that last condition.
        return (castData.Target.Abilities.HasAbilities || EntityTemplateCommonUtils.GetSpeed(castData.Target.Template)>0) && (!castData.Target.Navigation.IsEngagedInTroopOnTroop() || castData.Target.Owner == castData.World.DefensiveOwner);
    }
}
