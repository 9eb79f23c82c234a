/*
 * Disables the host entity while the effect is attached: it is marked busy, and its collider and
 * targetability are released. An EntityNavObstacle on the parent, if there is one, is told it was
 * disrupted. On removal those three changes are undone in the same form. Then every configured
 * on-destroy ability is cast with the entity as both producer and target, aimed at its center.
 */
using com.torvinex.wolf.config;



public class EntityDisruptionEffect : EntityEffect
{
    /// <summary>
    /// Stays null when the template or its abilityOnDestroyEffect is missing, and OnRemoved then
    /// casts nothing.
    /// </summary>
    AbilityTemplate[] abilities;
    public EntityDisruptionEffect(EffectTemplate template) : base(template)
    {
        if (template != null && template.abilityOnDestroyEffect != null)
        {
            abilities = template.abilityOnDestroyEffect.abilities;
        }
    }
    
    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
        this.Position.ReleaseCollider();
        Status.ReleaseTargetable();

        EntityNavObstacle navObstacle = parent.FindComponent<EntityNavObstacle>();
        if (navObstacle != null)
        {
            navObstacle.OnDisrupted();
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
        this.Position.RetainCollider();
        Status.RetainTargetable();

        if (abilities != null)
        {
            CastData castData = new CastData(this.Entity, this.Entity, this.CenterPosition);
            foreach (AbilityTemplate abilityTemplate in abilities)
            {
                this.Caster.Cast(abilityTemplate, castData, false);
            }
        }
    }
}
