/*
 * Passes when the session profile's inventory owns the configured chest, ignoring the context
 * passed in. The attach and detach methods hook the recheck action to the inventory's change event
 * so the requirement is re-evaluated on inventory changes. Detaching needs the same delegate
 * instance that was attached.
 */
using com.torvinex.wolf.config;

/// <summary>
/// Predicate for checking if is open.
/// NOTE: this does not count closed chests.
/// </summary>
public class ChestPredicate : Predicate<ChestRequirement>
{
    public ChestPredicate(ChestRequirement requirement) : base (requirement) {}

    public override bool Evaluate(RequirementContext context)
    {
        var profile = Session.Instance.Profile;
        return profile.Inventory.FindOwnedChest(template.clientChest) != null;
    }

    public override void AttachUserRecheck(System.Action recheck)
    {
        var profile = Session.Instance.Profile;
        profile.Inventory.InventoryChanged += recheck;
    }

    public override void DetachUserRecheck(System.Action recheck)
    {
        var profile = Session.Instance.Profile;
        profile.Inventory.InventoryChanged -= recheck;
    }
}
