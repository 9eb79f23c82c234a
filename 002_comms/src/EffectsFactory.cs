/*
 * Add checks each part of the template separately and attaches one effect per part that is
 * present, so a single cast can produce several effects. Stun and owner switch also need their
 * CanApply check on the cast. Sleep and owner switch are chosen by stackKey instead of by a
 * sub-template. Attach gives each effect a Clone of the cast data, scales it by the modifier's
 * damage multiplier, and adds it to the target.
 */
using com.torvinex.wolf.config;

/// <summary>
/// Turns an effect template into the effects it describes and puts them on the cast's target; one
/// template may carry several parts (a stun and a damage modifier, say).
/// </summary>
public class EffectsFactory : TileWorldComponent
{
	public void SelfCast(TileEntity entity, EffectTemplate template)
	{
		Add(CastData.CreateSelfCast(entity), template);
	}

	public void Add(CastData castData, EffectTemplate template)
	{
		TileEntity target = castData.Target;
		// A null template, no target, or a removed target produces no effects.
		if (template == null || target == null || target.IsRemoved)
		{
			return;
		}
		if (template.tickingEffect != null)
		{
			Attach(castData, new EntityTickerEffect(template));
		}
		if (template.stunEffect != null && EntityStunEffect.CanApply(castData))
		{
			Attach(castData, new EntityStunEffect(template));
		}
		if (template.disruptEffect != null)
		{
			Attach(castData, new EntityDisruptionEffect(template));
		}
		if (template.dodgeProjectileEffect != null)
		{
			Attach(castData, new EntityDodgeProjectileEffect(template));
		}
		if (template.preferenceEffect != null)
		{
			Attach(castData, new EntityPreferenceEffect(template));
		}
		if (template.modifyTagEffect != null)
		{
			Attach(castData, new EntityModifyTagEffect(template));
		}
		if (template.reflectDmgEffect != null)
		{
			Attach(castData, new EntityReflectDmgEffect(template));
		}
		if (template.resistEffect != null)
		{
			Attach(castData, new EntityResistEffect(template));
		}
		if (template.sleepingGuardEffect != null)
		{
			Attach(castData, new EntitySleepingGuardEffect(template));
		}
		if (template.speedEffect != null)
		{
			Attach(castData, new EntitySpeedEffect(template));
		}
		if (template.timedAbilityEffect != null)
		{
			Attach(castData, new EntityTimedAbilityEffect(template));
		}
		// Either modifier alone is enough, and both go into one effect.
		if (template.productionModifier != null || template.receivingModifier != null)
		{
			Attach(castData, new EntityDmgModifierEffect(template, template.productionModifier, template.receivingModifier));
		}
		if (template.stackKey == "sleep")
		{
			Attach(castData, new EntitySleepEffect(template));
		}
		if (template.stackKey == "switchOwner" && SwitchOwnerEffect.CanApply(castData))
		{
			Attach(castData, new SwitchOwnerEffect(template));
		}
	}

	private void Attach(CastData castData, EntityEffect effect)
	{
		effect.CastData = castData.Clone();
		// No modifier, or a multiplier of zero or less, leaves the effect unscaled.
		if (castData.Modifier != null && castData.Modifier.damageMultiplier > 0f)
		{
			effect.ApplyMultiplier(castData.Modifier.damageMultiplier);
		}
		castData.Target.Effects.AddEffect(effect);
	}
}
