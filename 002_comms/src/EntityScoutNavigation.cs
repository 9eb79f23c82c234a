/*
 * Runs a scout technique: picks a target for the technique's ability near the chosen point, drives
 * a vehicle sub-navigator toward it, and casts once in range or once it steps into a wall tile. It
 * then heads back toward where it started, capped by returnDistance, and reports complete when
 * close. StartTechnique must run first, because it sets technique and creates the sub-navigator
 * that Tick and DoNavigation use. Each Tick records the start once, drives through DoNavigation,
 * and checks whether the step entered a wall tile; blockedByWall then forces the cast and switches
 * the return to a direct route.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityScoutNavigation : TechniqueNavigation
{
    /// <summary>
    /// Two phase flags: the first is set by the cast callback, the second once the return point is
    /// reached, which is what IsComplete reports.
    /// </summary>
    bool doneSpecialAttack = false;
    bool donePostSpecialAttack = false;
    Vector3? startPos = null;
    TechniqueScout technique;

    bool blockedByWall = false;

    private float timeTurning = 0;

    private bool prevLeft;

    public override bool IsComplete()
    {
        return donePostSpecialAttack;
    }

	public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech)
	{
		base.StartTechnique(targetPosition, tech);

        // technique must be set before FindSpecialAttackTarget, which reads its ability.
        technique = tech as TechniqueScout;

        FindSpecialAttackTarget(targetPosition);

        _vehicleSubNavigation = new VehicleSubNavigationPathed();
        _vehicleSubNavigation.Init(Entity);
        _vehicleSubNavigation.SetTechnique(tech);
    }

    private VehicleSubNavigation _vehicleSubNavigation;

	public override void EndTechnique()
	{
	}

	public override void Tick(float deltaTime)
	{
        // The start is recorded on the first tick. The aim is then reset to the target's center,
        // replacing the point beyond it chosen in FindSpecialAttackTarget.
        if (startPos==null)
        {
            startPos = Position.Center;
            if (TargetEntity != null)
            {
                targetPosition = TargetEntity.CenterPosition;
                _vehicleSubNavigation.SetTargetPosition(targetPosition);
            }
        }
        Vector3 startPosition = Entity.CenterPosition;
        TileContainer startTile = Entity.World.Tiles.Get(startPosition.x, startPosition.y);

        if (TargetEntity!=null)
        {
            DoNavigation(deltaTime);
            
            TileContainer endTile = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
            // Entering a wall tile blocks the scout. For a diagonal step, both corner tiles are
            // also checked: from (3,4) to (4,5) it tests (4,5), then (4,4), then (3,5). Once set,
            // blockedByWall stays true.
            if (endTile != startTile && endTile != null)
            {
                TileEntity wallSegment = endTile.GetWallSegment();
                if (wallSegment != null)
                {
                    blockedByWall = true;
                }
                else if (endTile.X != startTile.X && endTile.Y != startTile.Y)
                {
                    // Check endTile.X, startTile.Y
                    TileContainer wallCheckTile = Entity.World.Tiles.Get(endTile.X, startTile.Y);
                    wallSegment = wallCheckTile.GetWallSegment();
                    if (wallSegment == null)
                    {
                        // Check startTile.X, endTile.Y intstead
                        wallCheckTile = Entity.World.Tiles.Get(startTile.X, endTile.Y);
                        wallSegment = wallCheckTile.GetWallSegment();
                        if (wallSegment != null)
                        {
                            blockedByWall = true;
                        }
                    }
                    else
                    {
                        blockedByWall = true;
                    }
                }
            }

        }
	}

	protected override void ApplyNavigation(float deltaTime)
	{
        DoNavigation(deltaTime);
	}

	private bool DoNavigation(float deltaTime)
	{
        if (TargetEntity == null || !TargetEntity.Targetable)
        {
            // Until the special attack is done, a lost or untargetable target is replaced by one
            // near the scout's current position.
            if (!doneSpecialAttack)
            {
                FindSpecialAttackTarget(Entity.CenterPosition);
                _vehicleSubNavigation.SetTargetPosition(targetPosition);
            }
        }
        if (!doneSpecialAttack && ShouldCastSpecial() && !Busy)
        {
            // Being inside a wall tile counts as in range. The return path is planned right after
            // the cast is requested, without waiting for the callback that marks the attack done.
            if (Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast, true) || blockedByWall)
            {
                if (Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast))
                {
                        Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition), delegate(AbilityState a, CastData b)
                        {
                            doneSpecialAttack = true;
                        });
                        CalcReturnPath();
                }
            }
        }
        else if (doneSpecialAttack && !donePostSpecialAttack)
        {
            // We're heading back to our base
            if ((targetPosition - Position.Center).sqrMagnitude < 2f)
            {
                donePostSpecialAttack = true;
                return false;
            }
        }

        bool result = _vehicleSubNavigation.Drive(deltaTime);
        Travelling = !ReachedTargetPosition();
        return result;
	}

    private void CalcReturnPath()
    {
        Vector3 currentPos = Entity.Position.Center;
        Vector3 startTargetPos = startPos.Value;
        Vector3 returnVector = startTargetPos - currentPos;
        float length = returnVector.magnitude;
        // Example: start 10 units back and returnDistance 4 give a point 4 units toward the start.
        float maxLength = technique.returnDistance;
        if (maxLength < length)
        {
            returnVector = returnVector.normalized * maxLength;
        }
        targetPosition = currentPos + returnVector;

        // Unless blocked by a wall, the route first circles a building (the target, or the nearest
        // building found below) and then goes to the return point; a blocked scout goes straight
        // back.
        if (!blockedByWall && TargetEntity != null)
        {
            _vehicleSubNavigation.CutPathAtCurrent();
            var tb = TargetEntity.TemplateAsBuilding;
            if (tb != null)
            {
                CalculatePathFromBuilding(TargetEntity, tb);
            }
            else
            {
                Vector3 test = Entity.CenterPosition + Entity.Position.Facing * 3;
                TileEntity entity = null;
                // Searches for the nearest building center within 3 units of a point 3 units ahead
                // along the scout's facing.
                float lowestDist = 3 * 3;
                var entities = World.Entities.Entities;
                for (int x = entities.Count - 1; x >= 0; x--)
                {
                    TileEntity e = entities[x];
                    if (e != null && e.TemplateAsBuilding != null)
                    {
                        float distance = (e.CenterPosition - test).sqrMagnitude;
                        if(distance < lowestDist)
                        {
                            lowestDist = distance;
                            entity = e;
                        }
                    }
                }
                if (entity != null)
                {
                    CalculatePathFromBuilding(entity, entity.TemplateAsBuilding);
                }
            }
            _vehicleSubNavigation.AppendTargetPosition(targetPosition);
        }
        else
        {
            _vehicleSubNavigation.SetTargetPosition(targetPosition);
        }
    }

    private void CalculatePathFromBuilding(TileEntity entity, BuildingTemplate building)
    {
        // Lays points around the footprint's edge on a (width+1) by (height+1) grid: first row,
        // far column, last row backwards, then first column backwards. Width 2 and height 2 give 3
        // + 2 + 2 + 1 = 8 points.
        List<Vector3> path = new List<Vector3>();
        int tWidth = building.width + 1;
        int tHeight = building.height + 1;
        for (int x = 0; x < tWidth; x++)
        {
            path.Add(new Vector2(entity.Position.TopLeft.x + x, entity.Position.TopLeft.y));
        }
        for (int y = 1; y < tHeight; y++)
        {
            path.Add(new Vector2(entity.Position.TopLeft.x + tWidth - 1, entity.Position.TopLeft.y + y));
        }
        for (int x = tWidth - 2; x >= 0; x--)
        {
            path.Add(new Vector2(entity.Position.TopLeft.x + x, entity.Position.TopLeft.y + tHeight - 1));
        }
        for (int y = tHeight - 2; y >= 1; y--)
        {
            path.Add(new Vector2(entity.Position.TopLeft.x, entity.Position.TopLeft.y + y));
        }
        // Find the closest point on this vehicle path to the current position of the vehicle.
        float closestDist = float.MaxValue;

        // This is the index of the point closest to the current position
        int pointIdx = 1;
        for (int i = 0; i < path.Count; i++)
        {
            float dist = (path[i] - Entity.CenterPosition).sqrMagnitude;
            if (dist < closestDist)
            {
                closestDist = dist;
                pointIdx = i;
            }
        }
        // The loop is appended once, starting from the point nearest the scout, so it joins the
        // circuit where it already is.
        for (int check = 0; check < path.Count; check++)
        {
            Vector3 targetPosition = path[(check + pointIdx) % path.Count];
            _vehicleSubNavigation.AppendTargetPosition(targetPosition);
        }
    }

    private bool ShouldCastSpecial()
    {
        if (blockedByWall)
            return true;
        // We know where we are going, figure out if we're within appropriate range and force the cast
        return (CenterPosition - targetPosition).magnitude < 3.0f;
    }
	private void FindSpecialAttackTarget(Vector3 position)
	{
        // This attempts to target a building that is within close proximity to position.
        TileEntity specialAttackTarget = FindTargetForAbility(technique.abilityToCast, 0, true, position);
        SetTargetEntity(specialAttackTarget);
        if (TargetEntity != null)
        {
            Vector3 center = Entity.CenterPosition;
            Vector3 targetPos = TargetEntity.CenterPosition;
            Vector3 directionVector = targetPos - center;
            Vector3 directionNormal = directionVector.normalized;
            directionNormal *= TargetEntity.Position.PhysicalRadius;

            // The aim lies beyond the target's center by its physical radius along the approach
            // line: from (0,0) to a target at (6,0) with radius 1 gives (7,0).
            targetPosition = center + directionVector + directionNormal;
        }
	}

    protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
    {
        if (!Busy)
        {
            // When not busy, the sub-navigator supplies the drawn position, because it is what
            // actually drives the movement.
            return _vehicleSubNavigation.GetProjectedViewPosition(deltaTime);
        }
        else
            return base.GetProjectedViewPosInternal(deltaTime);
    }
}
