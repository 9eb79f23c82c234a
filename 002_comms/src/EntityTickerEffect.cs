/*
 * Fires on a fixed interval while attached: each interval casts the ticking abilities, then
 * applies the ticking damage to the entity itself. The damage is resolved and cached on the first
 * interval. A multiplier passed to ApplyMultiplier before that point scales it unless it is
 * percentage based. Elapsed time accumulates in waitedSecs across frames.
 */
using com.torvinex.wolf.config;
public class EntityTickerEffect : EntityEffect
{
    TickingEffect tickingEff;
    float waitedSecs;
    DamageInfo tickDamage;

    public EntityTickerEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
        tickingEff = effectTemplate.tickingEffect;
    }

    public override void Tick(float deltaTime)
    {
        waitedSecs += deltaTime;
        // At most one interval fires per frame and the remainder carries over: interval 1 and
        // steps of 0.7 give 0.7, then 1.4, which fires and leaves 0.4.
        if (waitedSecs >= tickingEff.intervalSeconds)
        {
            waitedSecs -= tickingEff.intervalSeconds;
            TriggerEffectTick();
        }
        
        // The base countdown runs after the interval check, so an interval due on the final frame
        // still fires before removal.
        base.Tick(deltaTime);
    }

    void TriggerEffectTick()
    {
        AbilityTemplate[] abilities = EffectTemplate.tickingEffect.abilities;
        if (abilities.Length > 0)
        {
            // With useOriginalCaster and stored cast data, the abilities reuse that data;
            // otherwise the entity casts on itself.
            CastData castData = tickingEff.useOriginalCaster && this.CastData != null ? this.CastData : CastData.CreateSelfCast(Entity);
            
            int i = 0;
            for (; i < abilities.Length; i++)
            {
                Caster.Cast(abilities[i], castData, false);
            }
        }

        // Cached after the first interval, so a later ApplyMultiplier does not change the damage.
        if (tickDamage == null)
        {
            tickDamage = EffectTemplate.tickingEffect.damage;

            #region apply damage multiplier if the damage is not percentage based
            // A copy is scaled so the shared template's DamageInfo stays untouched: min 4 and max
            // 6 with multiplier 1.5 become 6 and 9.
            if (tickDamage != null && !tickDamage.percentage && multiplierValue != 1f)
            {
                DamageInfo newDamageInfo = new DamageInfo();
                newDamageInfo.max = tickDamage.max;
                newDamageInfo.min = tickDamage.min;
                newDamageInfo.percentage = tickDamage.percentage;
                newDamageInfo.type = tickDamage.type;

                newDamageInfo.min *= multiplierValue;
                newDamageInfo.max *= multiplierValue;

                tickDamage = newDamageInfo;
            }
            #endregion
        }

        if (AbilityCaster.HasDamage(tickDamage))
        {
            // The entity damages itself, carrying the original cast modifier and combiner flag
            // when present.
            CastData castData = new CastData(Entity, Entity, Entity.CenterPosition);
            if (this.CastData != null)
            {
                castData.Modifier = this.CastData.Modifier;
                castData.IsCombiner = this.CastData.IsCombiner;
            }
            Caster.DoDamage(castData, tickDamage, 0f, tickingEff.showCombatText);
        }
    }

    /// <summary>
    /// The default of 1 leaves damage unscaled.
    /// </summary>
    float multiplierValue = 1f;
    public override void ApplyMultiplier(float multiplier)
    {
        multiplierValue = multiplier;
    }
}
