/*
 * Multiplies walk and cast speed by the template factors while attached and divides them back out
 * on removal. A zero factor is skipped both ways. Products commute, so stacked effects can be
 * removed in any order: 0.5 then 2 gives 1.0, and removing the 0.5 leaves 2.
 * ApplyToEntityStatSetting applies the same factors to the stat summary.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntitySpeedEffect : EntityEffect
{
    SpeedEffect speedEffect;

	public EntitySpeedEffect(EffectTemplate effectTemplate) : base(effectTemplate)
	{
        speedEffect = effectTemplate.speedEffect;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        if (speedEffect != null)
        {
            // Skipping zero avoids zeroing the speed and the later division by zero.
            if (speedEffect.walkSpeedMulti != 0f)
            {
                Navigation.WalkSpeedMultiplier *= speedEffect.walkSpeedMulti;
            }
            if (speedEffect.castSpeedMulti != 0f)
            {
                Abilities.CastSpeedMultiplier *= speedEffect.castSpeedMulti;
            }
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (speedEffect != null)
        {
            if (speedEffect.walkSpeedMulti != 0f)
            {
                Navigation.WalkSpeedMultiplier /= speedEffect.walkSpeedMulti;
            }
            if (speedEffect.castSpeedMulti != 0f)
            {
                Abilities.CastSpeedMultiplier /= speedEffect.castSpeedMulti;
            }
        }
    }

    public static bool CanApply(CastData castData)
    {
        // Only targets with abilities can receive a speed effect.
        return castData.Target.Abilities.HasAbilities;
    }

    public override void ApplyToEntityStatSetting(EntityStatSettings settings)
    {
        base.ApplyToEntityStatSetting(settings);

        // speedEffect may be null, so it is checked here as in SetParent.
        if (speedEffect != null && speedEffect.castSpeedMulti != 0f)
        {
            settings.EffCastSpeedMulti *= speedEffect.castSpeedMulti;
        }

        if (speedEffect != null && speedEffect.walkSpeedMulti != 0f)
        {
            settings.EffWalkSpeedMulti *= speedEffect.walkSpeedMulti;
        }
    }
}
