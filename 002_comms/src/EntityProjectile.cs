/*
 * Moves a projectile from where it was targeted toward a point near its target entity, and applies
 * its payload damage when it is removed. SetTargetEntity runs InitTargetting to pick an offset aim
 * point, SetStartVelocity to derive the travel time, and ConsiderMissing to possibly push the aim
 * point aside. Each Tick then runs a landmine's fuse, drifts a dodged projectile for half a
 * second, or re-aims homing shots and advances until timeToTarget runs out, after which the
 * projectile is removed. OnRemoved deals damage unless the shot was dodged or missed, and events
 * report new travel targets, spawn positions and removal.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityProjectile : EntityNavigation
{
    public event Action<Vector3> OnUpdateTravelTarget;
    public event Action<Vector3> OnUpdateSpawnPosition;
    public event Action<bool, bool> OnProjectileRemoved;
    private const float DegToRad = 0.0174533f;
    private bool hasCheckedDodge = false;
    private bool hasBeenDodged = false;
    private bool haveTrackedOnce = false;
    private bool tracking = false;
    private bool hasMissed = false;
    private Vector3 offset;
    private Vector3 targetOffset;
    /// <summary>
    /// Landmine arrival radius, squared: 3 units at first, narrowed to 1 after the first two
    /// checks.
    /// </summary>
    private float mineDistanceSq = 3 * 3;
    private bool atDestination = false;
    private int mineCheckCount = 0;
    private bool projectileWithinProximity = false;
    private float timeAlive = 0.0f;

    public VFXNodeType VfxNode;

    public Vector3 startPosition { get; private set; }
    public ProjectileTemplate projTemplate { get; private set; }

    public float timeToTarget { get; private set; }

    public float initialTimeToTarget { get; private set; }

    public Vector3 SpawnPosition { get; private set; }
    public int ShotCount { get; set; }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        projTemplate = Template as ProjectileTemplate;
        tracking = projTemplate.projectileType == ProjectileType.HomingMissile;
        projectileWithinProximity = false;

        // A zero-length tick at attach time runs the per-tick checks without advancing any timer.
        Tick(0f);
    }

    private void ConsiderMissing()
    {
        ProjectileTemplate projTemplate = Entity.Template as ProjectileTemplate;
        // missChance is the probability of a miss. The new aim point lies 5 units beyond the old
        // one along the flight line, plus a sideways push whose length comes from missRadius, to
        // the left or right with equal chance.
        if (projTemplate != null && World.Random.Range(0f, 1f) < projTemplate.missChance)
        {
            // Also turns off homing and dodge checks, and cancels the payload in OnRemoved.
            hasMissed = true;
            Vector3 dir = (targetPosition - Entity.CenterPosition);
            Vector3 missDir = dir.normalized * 5;
            // Crossing with the z axis gives a direction perpendicular to the flight line within
            // the x-y plane.
            Vector3 missSide = Vector3.Cross(missDir, new Vector3(0, 0, 1)).normalized * World.Random.GetValue(projTemplate.missRadius);
            if (World.Random.Range(0f, 1f) < 0.5f) { missSide *= -1; }

            targetPosition = targetPosition + missDir + missSide;
        }
    }

    public override void SetTargetEntity(TileEntity value, bool soft = false, bool highPriority = false)
    {
        base.SetTargetEntity(value, soft);
        // The order matters: InitTargetting sets startPosition and the aim point that
        // SetStartVelocity measures, and the miss shift comes last, so timeToTarget reflects the
        // distance to the unshifted aim point.
        if (value != null)
        {
            InitTargetting();
            SetStartVelocity();
            ConsiderMissing();
        }
    }

    public override void Tick(float deltaTime)
    {
        // This is a landmine, no more processing required.
        ProjectileTemplate pTemp = Entity.Template as ProjectileTemplate;
        if(pTemp != null && pTemp.isLandmine)
        {
            if (!atDestination)
            {
                // Arrival is measured from the aim point; once a mine arrives it never moves
                // again.
                Vector3 dist = targetPosition - Entity.CenterPosition;
                if (dist.sqrMagnitude < mineDistanceSq)
                {
                    atDestination = true;
                }
                mineCheckCount++;
                // Optimization, only do this for the first two ticks
                if(mineCheckCount > 1)
                {
                    mineDistanceSq = 1;
                }
            }
            if (atDestination)
            {
                timeAlive += deltaTime;
                // The fuse runs only after arrival; the tick returns early, so the mine skips all
                // normal flight handling.
                if (timeAlive > pTemp.landmineExplodeTime)
                {
                    RemoveProjectile();
                }
                return;
            }
        }
        // A dodged shot keeps its last velocity for 0.5 s and is then removed; OnRemoved skips
        // damage because of the dodge flag.
        if (hasBeenDodged)
        {
            Entity.Position.Translate(Velocity);
            timeAlive += deltaTime;
            if (timeAlive > 0.5f)
            {
                RemoveProjectile();
            }
        }
        else if (TargetEntity != null)
        {
            float proximityResponseTime = GameFeatures.Instance.Separation_ProjectileWithinProximityTimeToTarget;
            // Fires only once, the first time the remaining flight time drops below the configured
            // threshold.
            if (timeToTarget < proximityResponseTime && !projectileWithinProximity)
            {
                projectileWithinProximity = true;
                ProjectileWithinProximity();
            }
            //This fixes the issue where a projectile will spawn at, and within the collision radius of, a new target that has just been swapped. but not yet tracked.
            //this causes the projectile to ignore all collision and tracking targeting and hit the target
            if (!haveTrackedOnce)
            {
                InitTargetting();
                ApplyNavigation(deltaTime);
            }
            else
            {
                /** Set travel target if tracking projectile type */
                if (tracking && !hasMissed)
                {
                    // Homing shots re-aim every tick at the target's current center plus the
                    // offsets chosen once in InitTargetting.
                    Vector3 newTarget = TargetEntity.CenterPosition + offset + targetOffset;
                    UpdateTravelTarget(newTarget);
                }
                ApplyNavigation(deltaTime);
                if (tracking && !hasMissed && !hasCheckedDodge)
                {
                    // If the entity can dodge, we want to keep checking
                    if (TargetEntity.CanDodge())
                    {
                        Vector3 currentTarget = TargetEntity.CenterPosition;
                        // The dodge roll happens only once, when a dodging target is within 4
                        // units (16 squared).
                        if ((currentTarget - Entity.CenterPosition).sqrMagnitude < 4 * 4) 
                        {
                            CheckDodge();
                        }
                    }
                }
                // Flight is over when the timer expires; snapping to the aim point corrects any
                // overshoot or shortfall left by fixed-length steps.
                if (!Travelling)
                {
                    // This might not be on target, so let's set that
                    Position.SetCenterPosition(targetPosition);
                    // Remove the projectile
                    if (!pTemp.isLandmine)
                    {
                        RemoveProjectile();
                    }
                }
            }
        }
    }

    private void CheckDodge()
    {
        hasCheckedDodge = true;
        if (TargetEntity != null && TargetEntity.TryDodge(Entity))
        {
            hasBeenDodged = true;
        }
    }
    
    /// <summary>
    /// Builds the aim offset from up to three optional parts: a rotation of the shooter-to-target
    /// vector, a stretch along it, and a random jitter of up to ±targetOffset on each axis. Example
    /// rotation: vector (10,0) at 90 degrees becomes (0,10), giving offset (-10,10).
    /// </summary>
    private void InitTargetting()
    {
        haveTrackedOnce = true;
        startPosition = CenterPosition;
        offset = Vector3.zero;
        float r = projTemplate.targetOffset;
        float offsetDeg = projTemplate.targetOffsetDegrees;
        if (offsetDeg != 0.0f)
        {
            float theta = projTemplate.fixedDegree ? offsetDeg : World.Random.Range(-offsetDeg, offsetDeg);
            var v = TargetEntity.CenterPosition - CenterPosition;

            float sinT = Mathf.Sin(DegToRad * theta);
            float cosT = Mathf.Cos(DegToRad * theta);
            var rotatedV = new Vector3((v.x * cosT) - (v.y * sinT), (v.x * sinT) + (v.y * cosT));
            offset = rotatedV - v;
        }

        float dist = projTemplate.targetOffsetLinear;
        if (dist != 0.0f)
        {
            float linear = projTemplate.fixedLinear ? dist : World.Random.Range(-dist, dist);
            var v = TargetEntity.CenterPosition - CenterPosition;
            // A negative stretch longer than the distance would flip the aim behind the shooter,
            // so it is limited to 80% of the distance: distance 2 and stretch -3 give -1.6, aiming
            // 0.4 units out.
            if (linear < 0 && (v).sqrMagnitude < linear*linear)
                linear = v.magnitude * -.8f;
            var newV = v + linear * v.normalized;
            offset += newV - v;
        }

        if (r > 0.0f)
        {
            offset += new Vector3(World.Random.Range(-r, r), World.Random.Range(-r, r));
        }

        // The externally set targetOffset is added on top of the offsets chosen here.
        Vector3 newTarget = TargetEntity.CenterPosition + offset + targetOffset;
        UpdateTravelTarget(newTarget);
    }

    public override void OnRemoved()
    {
        // Damage is dealt at the projectile's own center, with the caster's modifier carried over;
        // the removal event fires whether or not damage was dealt.
        if(!hasBeenDodged && !hasMissed)
        {
            ProjectileTemplate projectile = Template as ProjectileTemplate;

            if (AbilityCaster.HasDamage(projectile.payloadDamage))
            {
                CastData data = new CastData(Entity, Entity.TargetEntity, Entity.CenterPosition);
                if (Entity.CastingModifier != null)
                {
                    data.Modifier = Entity.CastingModifier;
                }
                Caster.DoDamage(data, projectile.payloadDamage, 0);
            }
        }

        if(OnProjectileRemoved != null)
            OnProjectileRemoved(hasBeenDodged, hasMissed);
    }

    private void SetStartVelocity()
    {
        // Not travelling at all when the aim point equals the start.
        Travelling = targetPosition != startPosition;
        Velocity = Vector3.ClampMagnitude(targetPosition - startPosition, ApeMath.Round(WalkSpeed * 0.1f, 3));
        // The first facing uses a fixed 0.1 time step, because no frame time is available here.
        Entity.Position.FaceVector(Velocity, true);

        float dist = Vector3.Distance(targetPosition, startPosition);
        // Example: 6 units at speed 3 gives 2 seconds; a zero WalkSpeed gives an infinite time.
        float time = dist / WalkSpeed;
        timeToTarget = time;
        initialTimeToTarget = time;
    }

    protected override void ApplyNavigation(float deltaTime)
    {
        if (Travelling)
        {
            // Arrival is decided by time, not position. Each step moves along the line from the
            // fixed start to the current aim point, so homing re-aims change the direction but not
            // the timer.
            timeToTarget -= deltaTime;
            Travelling = timeToTarget > 0;
            Velocity = Vector3.ClampMagnitude(targetPosition - startPosition, ApeMath.Round(WalkSpeed * deltaTime, 3));
            Position.Translate(Velocity);
        }
    }
    
    public override void PopulateViewComponents(GameObject go)
	{
        go.AddComponent<ProjectileViewComponent>();
	}

    private void UpdateTravelTarget(Vector3 newPos)
    {
        SetTravelTarget(newPos);
        if (OnUpdateTravelTarget != null)
        {
            OnUpdateTravelTarget(newPos);
        }
    }

    public void SetSpawnPosition(Vector3 newPos)
    {
        SpawnPosition = newPos;
        if (OnUpdateSpawnPosition != null)
        {
            OnUpdateSpawnPosition(newPos);
        }
    }

    public void SetTargetOffset(Vector3 targetOffset)
    {
        this.targetOffset = targetOffset;
    }

    private void RemoveProjectile()
    {
        // Health is zeroed before removal, so the entity is dead when the removal handlers run.
        Entity.Status.SetHealth(0);
        Entity.Remove();
    }

    private void ProjectileWithinProximity()
    {
        CastData data = new CastData(Entity, TargetEntity, targetPosition);
        if (Entity.CastingModifier != null)
        {
            data.Modifier = Entity.CastingModifier;
        }
        // We use this to callback.
        Entity.ProjectileWithinProximity(data);
    }
}
