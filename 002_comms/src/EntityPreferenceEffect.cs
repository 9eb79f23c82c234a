using com.torvinex.wolf.config;


/// <summary>
/// Overrides the navigation preferences while the effect lasts.
/// </summary>
public class EntityPreferenceEffect : EntityEffect
{
    public EntityPreferenceEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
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
            // Clears the override outright, so an earlier preference effect that is still active
            // loses its override too.
            Navigation.OverridePreferences = null;
        }
    }

    public static bool CanApply(CastData castData)
    {
        return castData.Target.Abilities.HasAbilities;
    }
}
