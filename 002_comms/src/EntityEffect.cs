/*
 * Base for effects attached to a TileEntity. SetParent draws a duration from the template and
 * scales it by the cast modifier. Tick counts it down and removes the effect from the entity's
 * effect list when it runs out. Subclasses override the no-op hooks to adjust attacks, mana,
 * resistances, stat summaries or a multiplier; each default returns its input unchanged. View and
 * layout population are sealed as empty.
 */
using com.torvinex.wolf.config;
using UnityEngine;


public abstract class EntityEffect : EntityComponent
{
    /// <summary>
    /// Read in SetParent, so it must be assigned before the effect is parented for the cast
    /// modifier to scale the duration.
    /// </summary>
    public CastData CastData;
    public int SortSubIndex;

    public EntityEffect(EffectTemplate effectTemplate)
    {
        EffectTemplate = effectTemplate;
    }
    
    public float timeLeft { get; protected set; }
    public EffectTemplate EffectTemplate { get; protected set; }
    
    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        if (EffectTemplate != null)
        {
            // With a null template timeLeft stays 0 and Tick never removes the effect, so such
            // effects must call Remove themselves.
            timeLeft = World.Random.GetValue(EffectTemplate.effectTime);
            if (CastData != null && CastData.Modifier != null)
            {
                timeLeft *= CastData.Modifier.effectTimeMultiplier;
            }
        }        
    }

    public virtual int Priority
    {
        get { return EffectTemplate == null ? 0 : EffectTemplate.priority; }
    }

    public string StackKey { get { return EffectTemplate == null ? null : EffectTemplate.stackKey; } }


    public override void Tick(float deltaTime)
    {
        // Only a positive timeLeft counts down: 0.5 left with a 0.6 step becomes -0.1 and the
        // effect is removed; zero or negative means no expiry.
        if (timeLeft > 0)
        {
            timeLeft -= deltaTime;
            if (timeLeft <= 0)
            {
                Remove();
            }
        }
    }

    /// <summary>
    /// A value of zero or below stops the expiry countdown entirely.
    /// </summary>
    public virtual void SetTimeLeft(float value)
    {
        timeLeft = value;
    }

    public void Remove()
    {
        Effects.RemoveEffect(this);
    }
    
    public sealed override void PopulateViewComponents(GameObject go)
    {
    }

    public sealed override void PopulateFromLayoutTO(LayoutEntity to)
    {
    }

    public sealed override void PopulateToLayoutTO(LayoutEntity to)
    {
    }

    public virtual void ProduceAttack(AttackData attackData)
    {
    }

    public virtual void ReceiveAttack(AttackData attackData)
    {
    }

    public virtual int GetManaProduced(int current)
    {
        return current;
    }
    public virtual float GetResistance(string resistType, float currentResistance)
    {
        return currentResistance;
    }

    public virtual float GetEffectResistance(string effectStackKey, float currentResistance)
    {
        return currentResistance;
    }

    public virtual void ApplyToEntityStatSetting(EntityStatSettings settings)
    {

    }

    public virtual void ApplyMultiplier(float multiplier)
    {

    }
}
