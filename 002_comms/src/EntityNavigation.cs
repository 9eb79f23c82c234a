/*
 * Holds an entity's current target and travel state, picks targets by scoring candidates, and
 * moves the entity toward a target point. FindAndSetTargetNav calls FindTarget, which tries the
 * preferred (or currently best) ability through FindTargetForAbility and then falls back to the
 * entity's other abilities, and finally stores both the target and the ability. Movement starts
 * with SetTravelTarget, which sets targetPosition and Travelling; ApplyNavigation then moves at
 * most WalkSpeed*deltaTime per call and clears Travelling on arrival. View helpers extrapolate
 * position and facing between ticks, and subclasses override the virtual hooks for their own
 * movement and attack handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityNavigation : EntityComponent
{
    public float WalkSpeedMultiplier = 1;

    public override TileEntity TargetEntity
    {
        get
        {
            return _targetEntity;
        }
    }

    protected TileEntity _targetEntity = null;
    protected AbilityTemplate _targetingAbility;
    protected string[] _overridePreferences;
    /// <summary>
    /// Taken from the highPriority argument whenever the target actually changes. While set, a soft
    /// SetTargetEntity call cannot replace a target that the primary ability can still be cast at.
    /// </summary>
    private bool highPrioTarget = false;

    public AbilityTemplate TargetingAbility
    {
        get
        {
            return _targetingAbility;
        }

    }

    private bool _travelling = false;
    /// <summary>
    /// Displacement applied in one ApplyNavigation call, not a per-second rate; it is zeroed
    /// whenever the entity is not travelling.
    /// </summary>
    public Vector3 Velocity { get; protected set; }
    public Vector3 VelocityAsUnitsPerSecond {
        get
        {
			return Velocity * 10.039216f;
        }
    }

    public string[] PrimaryPreferences
    {
        get
        {
            // A non-null override wins even when it is an empty array, whereas
            // FindTargetForAbility falls back to the ability's preferences for an empty override.
            // The result is null when there is no abilities component or no primary ability.
            return _overridePreferences ?? ((Abilities != null && Abilities.PrimaryAbility != null) ? Abilities.PrimaryAbility.preferences : null);
        }
    }

    public float CalculateSpeedInUnitsPerSecond()
    {
        return Travelling ? VelocityAsUnitsPerSecond.magnitude : 0;
    }

    public void SetTargetingAbility(AbilityTemplate usedAbility)
    {
        _targetingAbility = usedAbility;
    }

    /// <summary>
    /// Does nothing when the value is already the target, so the priority flag and the targeting
    /// ability are kept. Any real change clears _targetingAbility, so a caller that wants to record
    /// an ability must call SetTargetingAbility afterwards.
    /// </summary>
    public virtual void SetTargetEntity(TileEntity value, bool soft = false, bool highPriority = false)
    {
        if (_targetEntity != value)
        {
            if (soft)
            {
                // A soft request gives way only while the current high-priority target is still
                // castable by the primary ability; once it is not, the soft request replaces it.
                if (highPrioTarget && Abilities.CanCastToTarget(_targetEntity, Abilities.PrimaryAbility))
                {
                    return;
                }
            }
            _targetEntity = value;
            highPrioTarget = highPriority;
            _targetingAbility = null;
        }
    }

    public bool IsCurrentTargetHighPriority()
    {
        return highPrioTarget;
    }


    public string[] OverridePreferences
    {
        get
        {
            return _overridePreferences;
        }
        set
        {
            _overridePreferences = value;
            // Subclasses are notified on every assignment, even when the same array is assigned
            // again.
            OnPreferenceOverrideChanged();
        }
    }

    protected virtual void OnPreferenceOverrideChanged()
    {
    }

    public Vector3 targetPosition
    {
        get; protected set;
    }

    public virtual void SetTravelTarget(Vector3 v)
    {
        Travelling = true;
        targetPosition = v;
        // The entity turns toward the new point at once, before it has moved at all.
        Position.FacePosition(targetPosition);
        TileLogger.LogNav(this, delegate
        {
            return "SetTravelTarget " + v;
        });
    }

    public void StopTravelling()
    {
        Travelling = false;
        TileLogger.LogNav(this, delegate
        {
            return "StopTravelling";
        });
    }

    public virtual bool Travelling
    {
        get
        {
            return _travelling;
        }
        set
        {
            _travelling = value;
        }
    }

    public virtual bool ShoudlHideOverlay()
    { return false; }

    public virtual bool ReachedTargetPosition()
    {
        // Arrival tolerance is the physical radius clamped to 0.1..0.5, so radius 2 gives 0.5 and
        // radius 0.05 gives 0.1.
        return Position.IsInRange(targetPosition, Mathf.Clamp(Position.PhysicalRadius, 0.1f, 0.5f));
    }

	protected virtual void ApplyNavigation(float deltaTime)
	{
        if (Entity != null && Travelling)
        {
            // The step is the remaining vector capped at WalkSpeed*deltaTime, rounded to three
            // decimals. With speed 2 and deltaTime 0.1 the cap is 0.2, so a remaining 0.15 is
            // covered exactly and the entity does not overshoot.
            Velocity = Vector3.ClampMagnitude(targetPosition - Position.Center, ApeMath.Round(WalkSpeed * deltaTime, 3));
            Position.Translate(Velocity);
            // Re-evaluated after every move, so travel stops on the call that brings the entity
            // within the tolerance.
            Travelling = !ReachedTargetPosition();
        }
        else
        {
            Velocity = Vector3.zero;
        }
	}

    public Vector3 GetProjectedViewPosition()
    {
        float deltaTime = Entity.GetViewTimeSinceFrame();
        return GetProjectedViewPosInternal(deltaTime);
    }

    protected virtual Vector3 GetProjectedViewPosInternal(float deltaTime)
    {
        // Between ticks the view advances by the same capped step for the elapsed view time; busy
        // or stationary entities are drawn at their model position.
        if(Travelling && !Busy)
        {
            Vector3 velocityThisFrame = Vector3.ClampMagnitude(targetPosition - Position.Center, ApeMath.Round(WalkSpeed * deltaTime, 3));
            return TileViewUtils.ModelToView(CenterPosition + velocityThisFrame);
        }
        return TileViewUtils.ModelToView(CenterPosition);
    }

    public Quaternion GetProjectedViewOrientation()
    {
        float deltaTime = Entity.GetViewTimeSinceFrame();
        return GetProjectedViewOrientationInternal(deltaTime);
    }

    protected virtual Quaternion GetProjectedViewOrientationInternal(float deltaTime)
    {
        Vector3 LastModelFacing = TileViewUtils.ModelToView(Position.LastFacing);
        Vector3 ModelFacing = TileViewUtils.ModelToView(Position.Facing);
        Quaternion viewPosition;
        if (LastModelFacing != Vector3.zero)
        {
            Quaternion fromRotation = Quaternion.LookRotation(LastModelFacing);
            if (ModelFacing != Vector3.zero)
            {
                Quaternion toRotation = Quaternion.LookRotation(ModelFacing);
                // Blends from the previous facing to the current one by the fraction of a tick
                // that has elapsed in the view.
                viewPosition = Quaternion.Slerp(fromRotation, toRotation, deltaTime / TileWorld.Primary.TickDeltaTime);
            }
            else
            {
                viewPosition = new Quaternion(0, 0, 0, 0);
            }
        }
        else
        {
            if (ModelFacing != Vector3.zero)
            {
                viewPosition = Quaternion.LookRotation(ModelFacing);
            }
            else
            {
                viewPosition = new Quaternion(0, 0, 0, 0);
            }
        }
        return viewPosition;
    }

    public virtual float WalkSpeed
    {
        get
        {
            return EntityTemplateCommonUtils.GetSpeed(Template) * WalkSpeedMultiplier;
        }
    }

    public virtual void NearbyObstacleDestroyed(TileEntity entity, float distance)
    {
    }

	/// <summary>
	/// Returns null when no ability finds a target. In that case usedAbility keeps the preferred
	/// ability.
	/// </summary>
	public virtual TileEntity FindTarget(AbilityTemplate preferAbility, ref AbilityTemplate usedAbility)
	{
        // If not provided, assume that we want the best ability to use right now
        if (preferAbility == null)
        {
            preferAbility = Abilities.GetBestAbilityToUseRightNow();
        }

        TileEntity target = FindTargetForAbility(preferAbility);
        AbilityTemplate abilityToUse = preferAbility;
        usedAbility = abilityToUse;
        // target returned is of the preferred ability, if none, we try other abilities
        if (target == null)
        {
            AbilityTemplate[] abilities = Entity.GetAbilities();
            // Stops at the first ability, in array order, that yields a target, or as soon as the
            // entity or its template becomes null. The preferred ability is skipped because it was
            // already tried.
            for (int i = 0; Entity != null && Entity.Template != null && target == null && i < abilities.Length; i++)
            {
                abilityToUse = abilities[i];
                if (abilityToUse != preferAbility)
                {
                    target = FindTargetForAbility(abilityToUse);

                    if (target != null)
                    {
                        usedAbility = abilityToUse;
                    }
                }
            }
        }
        TileLogger.Log(this, delegate
        {
            return " EntityNavigation.FindTarget using ability " + (abilityToUse == null ? "NONE" : abilityToUse.id)
             + "(preferAbility " + (preferAbility == null ? "NONE" : preferAbility.id) + ") target " + target;
        });
        return target;
    }

    public virtual void FindAndSetTargetNav(AbilityTemplate preferAbility, bool force = false)
    {
        AbilityTemplate usedAbility = preferAbility;
        TileEntity target = FindTarget(preferAbility, ref usedAbility);
        // The target must be set first, because SetTargetEntity clears the targeting ability;
        // swapping these two calls would lose the ability.
        SetTargetEntity(target);
        SetTargetingAbility(usedAbility);
    }

    /// <summary>
    /// Scans every world entity from last to first and keeps the lowest score. A candidate needs
    /// non-zero threat and must be castable. Because the comparison is strict, ties keep the
    /// later-indexed entity found first.
    /// </summary>
    public virtual TileEntity FindTargetForAbility(AbilityTemplate ability, float lookAhead = 0.0f, bool deprioritiseSelf = false, Vector3? focusPosition = null, List<TileEntity> toExclude = null, float overrideRangeSq = -1)
    {
        if (ability == null)
            return null;

        string[] preferences = ability.preferences;
        // The override applies only when it has at least one entry.
        if (Navigation != null && Navigation.OverridePreferences != null && Navigation.OverridePreferences.Length > 0)
            preferences = Navigation.OverridePreferences;
        bool hasPreference = preferences != null && preferences.Length > 0;
        TileEntity bestEntity = null;
        float bestDistance = float.MaxValue;
        Vector3 focusPos = Position.Center; 

        // An explicit focus position beats lookAhead. lookAhead shifts the focus along the
        // movement direction; a zero velocity normalises to zero, so it then adds nothing.
        if (focusPosition != null) {
            focusPos = focusPosition.Value;
        }
        else if (lookAhead != 0) {
            focusPos += Velocity.normalized * lookAhead;
        }

        TileEntity current;
        List<TileEntity> entities = World.Entities.Entities;
        for(int i = entities.Count - 1; i >= 0; i--)
        {
            current = entities[i];
            float threat = current.Status.Threat;
            if (threat != 0 && Entity.Abilities.CanCastToTarget(current, ability))
            {
                if (toExclude != null && toExclude.Contains(current))
                {
                    continue;
                }
                // Squared distance to target, weighted by the threat
                // so the largest nearest target will be chosen
                float dist = (focusPos - current.CenterPosition).sqrMagnitude - threat * 0.25f;

                // If a limit on distance has been imposed, then skip over anything outside of it
                if (overrideRangeSq > 0 && dist > overrideRangeSq)
                    continue;

                //Pick preference target if exists, otherwise nearest
                if (hasPreference && TargetMatchesPreference(current, preferences))
                {
                    // This bonus outweighs ordinary squared distances, so a matching candidate
                    // beats any non-matching one unless that one is also boosted.
                    dist -= 100000;
                }

                // This is for abilities like SIEGE that should deprioritise the gun that cast it over other, furthere away guns.
                if (deprioritiseSelf && current == Entity)
                {
                    dist += 100000;
                }

                // This is for abilities that want to target the most damaged entities
                if (ability.damagedTargetBias > 0)
                {
                    // A value made negative by threat or preference keeps its sign through the
                    // root, so such a candidate still ranks ahead of the others.
                    dist = Mathf.Sign(dist) * Mathf.Sqrt(Mathf.Abs(dist));
                    // Example: health ratio 0.5 gives 1 - 0.25 = 0.75; with bias 4 the score drops
                    // by 3, so a rooted distance of 3 becomes 0.
                    float healthRatio = current.Status.HealthRatio;
                    float deprioritisation = 1 - healthRatio * healthRatio;
                    // A ratio of 1 or more gives zero or less, which skips the candidate entirely.
                    if (deprioritisation <= 0)
                        continue; // Don't consider entities at full health
                    dist -= deprioritisation * ability.damagedTargetBias;
                }

                if (dist < bestDistance)
                {
                    bestEntity = current;
                    bestDistance = dist;
                }
            }
        }
        
        return bestEntity;
    }

    public bool TargetMatchesPreference(TileEntity target, ICollection<string> preferences)
    {
        return target.HasAnyOptionalTag(preferences);
    }

    protected void AnnounceWhenAttackedByTroop()
    {
        // First remove any previous handler, to ensure we only ever have one instance of it subbed to the event
        Status.ReceivedAttack -= HandleReceivedAttack;
        // Now subscribe it
        Status.ReceivedAttack += HandleReceivedAttack;
    }

    private void HandleReceivedAttack(EntityStatus status, AttackData attack)
    {
        OnReceivedAttack(status, attack);
    }

    protected virtual void OnReceivedAttack(EntityStatus status, AttackData attack)
    {
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        // We must unsubscribe from events contained in this
        Status.ReceivedAttack -= HandleReceivedAttack;
    }

    protected virtual void RenderDebugPath(List<Vector3> path)
    {
    }

    protected virtual void RenderDebugPath(List<Vector2> path)
    {
    }

    public void SetVelocity(Vector3 vel)
    {
        Velocity = vel;
    }

    public virtual void ResetNavigation()
    {
    }

    public virtual bool IsTargetable()
    {
        return true;
    }

    /// <summary>
    /// Runs the same search as FindTarget using the currently best ability, but stores neither the
    /// target nor the ability.
    /// </summary>
    public virtual TileEntity PredictTargetForUi()
    {
        AbilityTemplate usedAbility = null;
        return FindTarget(null, ref usedAbility);
    }

    public virtual void CelebrateEndOfBattle()
    {
    }

    public bool IsEngagedInTroopOnTroop()
    {
        // True only for a troop whose target is a troop with a different owner.
        if (Entity.TemplateAsTroop != null && TargetEntity != null && TargetEntity.Owner != Entity.Owner)
        {
            if (TargetEntity.TemplateAsTroop != null)
            {
                return true;
            }
        }
        return false;
    }
    public virtual void HandleGravity(float deltaTime)
    {
        // We don't do any of this by default thanks!
    }

    /// <summary>
    /// Once CheapenWalls sets this, nothing in this class clears it again.
    /// </summary>
    protected bool wallsAreCheaper = false;

    public void CheapenWalls()
    {
        wallsAreCheaper = true;
    }
}
