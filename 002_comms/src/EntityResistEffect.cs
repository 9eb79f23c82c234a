/*
 * Has two roles. When attached, it rolls a chance per listed effect stack key, using modifier as
 * the probability; on success it strips every effect with that key. While attached, it adjusts
 * resistance values asked through GetResistance and GetEffectResistance, multiplying or adding the
 * same modifier value.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;


public class EntityResistEffect : EntityEffect
{
    ResistEffect resistEffect;

    public EntityResistEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
        resistEffect = effectTemplate.resistEffect;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        if (resistEffect != null && resistEffect.effectStackKeys.Length > 0)
        {
            foreach (string key in resistEffect.effectStackKeys)
            {
                if (World.Random.Chance(resistEffect.modifier))
                {
                    var effects = Effects.List;
                    // Walks backwards so removals do not shift unvisited entries; the bounds check
                    // skips indices left past the end if a removal shrinks the list by more than
                    // one.
                    for (int k = effects.Count - 1;  k >= 0;  --k)
                    {
                        if (k >= effects.Count)
                            continue;
                        var effect = effects[k];
                        if (effect.StackKey == key)
                            Effects.RemoveEffect(effect);
                    }
                }
            }
        }
    }

    public override float GetResistance(string resistType, float currentResistance)
    {
        if (resistEffect != null && ArrayUtils.Contains(resistEffect.resistTypes, resistType))
        {
            // Resistance 0.5 with modifier 0.5 becomes 0.25 when multiplicative or 1.0 when
            // additive; no clamp is applied.
            if (resistEffect.multiplicative)
            {
                currentResistance *= resistEffect.modifier;
            }
            else
            {
                currentResistance += resistEffect.modifier;
            }
        }
        return currentResistance;
    }

    public override float GetEffectResistance(string effectStackKey, float currentResistance)
    {
        if (resistEffect != null && ArrayUtils.Contains(resistEffect.effectStackKeys, effectStackKey))
        {
            if (resistEffect.multiplicative)
            {
                currentResistance *= resistEffect.modifier;
            }
            else
            {
                currentResistance += resistEffect.modifier;
            }
        }
        return currentResistance;
    }
}
