/*
 * Overrides the navigation preferences with the template's list while attached. On removal the
 * override is recomputed from the other preference effects still present. It is cleared when none
 * remain. CanApply limits the effect to targets that have abilities.
 */
using com.torvinex.wolf.config;


public class EntityPreferenceEffect : EntityEffect
{
    public EntityPreferenceEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        // EffectTemplate is dereferenced here, so this effect needs a non-null template.
        if (Navigation != null && EffectTemplate.preferenceEffect != null)
        {
            Navigation.OverridePreferences = EffectTemplate.preferenceEffect.preferences;
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (Navigation != null)
        {
            // Falls back to the latest preference effect still active, or clears the override.
            string[] preferences = null;
            foreach (EntityEffect effect in Effects.List)
            {
                // Each match overwrites the previous one, so the last matching effect in list
                // order wins.
                if (effect != this && effect is EntityPreferenceEffect && effect.EffectTemplate.preferenceEffect != null)
                {
                    preferences = effect.EffectTemplate.preferenceEffect.preferences;
                }
            }
            Navigation.OverridePreferences = preferences;
        }
    }

    public static bool CanApply(CastData castData)
    {
        return castData.Target.Abilities.HasAbilities;
    }
}
