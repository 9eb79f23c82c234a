/*
 * While attached, makes the entity act for the producer's owner by setting AssumedOwner. Removal
 * restores its real Owner. Both steps clear the navigation target so it picks a new one. A null
 * producer owner makes both steps no-ops. CastData must be set before parenting.
 */
using com.torvinex.wolf.config;

public class SwitchOwnerEffect : EntityEffect
{
    EntityOwner TargetOwner;

    public SwitchOwnerEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        TargetOwner = this.CastData.Producer.Owner;
        if (TargetOwner != null)
        {
            Entity.AssumedOwner = TargetOwner;
            Navigation.SetTargetEntity(null, false, false);
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (TargetOwner != null)
        {
            Entity.AssumedOwner = Entity.Owner;
            Navigation.SetTargetEntity(null, false, false);
        }
    }
    public static bool CanApply(CastData castData)
    {
        return castData.Target.Abilities.HasAbilities;
    }
}
