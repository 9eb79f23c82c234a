/*
 * Puts the entity to sleep while attached: it is busy locked, and its collider and targetability
 * are released. Removal reverses each step if the entity still exists.
 */
using com.torvinex.wolf.config;
public class EntitySleepEffect : EntityEffect
{
    public EntitySleepEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        // The lock is keyed on the Status object rather than this effect, so OnRemoved must
        // release it with that same object.
        parent.Status.AddBusyLocker(parent.Status);
        Entity.Position.ReleaseCollider();
        parent.Status.ReleaseTargetable();
    }

   public override void OnRemoved()
    {
        base.OnRemoved();
        if (Entity != null)
        {
            Entity.Status.RemoveBusyLocker(Entity.Status);
            Entity.Position.RetainCollider();
            Entity.Status.RetainTargetable();
        }
    }
}
