using com.torvinex.wolf.config;

/// <summary>
/// Navigation for defensive buildings: they never move, they only keep a target for their primary
/// ability.
/// </summary>
public class EntityNavBuildingDefence : EntityNavigation
{
    private float delayLeft;
    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        // In a peaceful world the busy locker stops the Tick below from running at all.
        if (World.Setup.IsPeaceful)
        {
            Status.AddBusyLocker(this);
        }
    }

    public override void Tick(float deltaTime)
    {
        if (Busy || Abilities.PrimaryAbility == null)
            return;
        base.Tick(deltaTime);
        int numEnemies = World.Owners.GetEnemyEntitiesCount(AssumedOwner);
        if (numEnemies > 0)
        {
            delayLeft -= deltaTime;
            if (delayLeft <= 0)
            {
                TileEntity target = TargetEntity;
                // A valid target is kept until it dies, becomes untargetable or leaves range; only
                // then is a new search paid for.
                if (target == null || !target.Targetable || !Abilities.IsTargetInRangeForAbility(target, Abilities.PrimaryAbility))
                {
                    // Searches are rationed per cycle by Tiles; on a tick without a slot the delay
                    // stays spent, so the next tick tries again.
                    if (Tiles.HasCycleToSearchEntity())
                    {
                        // A random 0.25 to 1 second wait spreads the searches of many buildings
                        // across different ticks.
                        delayLeft = World.Random.Range(0.25f, 1f);
                        FindAndSetTarget();
                    }
                }
            }
        }
    }

    protected void FindAndSetTarget()
    {
        AbilityTemplate ability = Abilities.PrimaryAbility;
        string[] preferences = PrimaryPreferences;
        bool hasPreference = preferences != null && preferences.Length > 0;
        TileEntity bestEntity = null;
        float bestDistance = float.MaxValue;
        Tiles.ForEachEntityInRange(CenterPosition, ability.range, delegate(TileEntity other, float distance)
        {
            float othreat = other.Status.Threat;
            // Entities with zero threat are never chosen.
            if (othreat != 0 && Entity.Abilities.CanCastToTarget(other, ability))
            {
                // Subtract part of the threat from the distance to give the target some weight
                // so the largest nearest target will be chosen
                // We don't have squared distance as we are considering the threat radius in this function, so don't use the squared distance optimisation
                distance -= othreat * 0.25f;

                //Pick preference target if exists, otherwise nearest
                if (hasPreference && TargetMatchesPreference(other, preferences))
                {
                    // Plain distances here are small, so a 100 bonus makes any preferred target
                    // beat every unpreferred one in range.
                    distance -= 100;
                }

                if (distance < bestDistance)
                {
                    bestEntity = other;
                    bestDistance = distance;
                }
            }
            return true;
        }, true, Entity.Position.PhysicalRadius);
        // Marks this cycle's search slot as used, even when no target was found.
        Tiles.SearchedEntity();
        // May clear the target to null when nothing in range qualifies.
        SetTargetEntity(bestEntity);
    }
}
