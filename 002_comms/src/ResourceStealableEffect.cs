/*
 * Lets the offensive owner take stored resources from the entity. Each received attack transfers a
 * share equal to damage over current health, clamped to 0 through 1; 25 damage at 100 health moves
 * 25 percent. Removal transfers whatever remains. Priority returns -1000 instead of a template
 * value.
 */
using UnityEngine;

public class ResourceStealableEffect : EntityEffect
{
    EntityResourceStorage storage;
    public ResourceStealableEffect() : base(null)
    {
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        // Found once at parenting; without storage both transfers are skipped.
        storage = Entity.FindComponent<EntityResourceStorage>();
    }

    public override int Priority
    {
        get { return -1000; }
    }

    public override void ReceiveAttack(AttackData attackData)
    {
        if (storage != null)
        {
            float percentage = Mathf.Clamp(attackData.Damage / (float)Status.Health, 0, 1);
            storage.TransferResourcePercent(percentage, World.OffensiveOwner);
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        if (storage != null)
        {
            storage.TransferResourcePercent(1f, World.OffensiveOwner);
        }
    }
}
