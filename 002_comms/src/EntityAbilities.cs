using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// feature component for an entity that knows about what abilities it is using right now.
/// </summary>
public partial class EntityAbilities : EntityComponent
{
    /// <summary>
    /// what ability is currently active, if any
    /// </summary>
    AbilityState activeState = null;

    /// <summary>
    /// Raised before the state begins its cast, so listeners hear of the start before any instant
    /// cast completes.
    /// </summary>
    public event Action<AbilityTemplate, CastData> OnStartCast = delegate { };

    /// <summary>
    /// Raised from outside through OnCastedAbility, not by this class's own casting path.
    /// </summary>
    public event Action<AbilityTemplate, CastData> Casted = delegate { };

    /// <summary>
    /// Raised only when a state that was actually casting gets cancelled; cancelling an idle state
    /// stays silent.
    /// </summary>
    public event Action<AbilityTemplate> OnCancelCast = delegate { };

    /// <summary>
    /// what is my primary attack ability?
    /// </summary>
    public AbilityTemplate PrimaryAbility { get; private set; }

    // the actual state of all of the abilities that I can access.
    public List<AbilityState> AbilityStates { get; private set; }

    /// <summary>
    /// Used instead of AbilityStates only when defenders melee is on and the target is an enemy
    /// unit.
    /// </summary>
    public List<AbilityState> DefensiveTroopAbilityStates { get; private set; }

    /// <summary>
    /// Stays null unless the troop identity names a defensive ranged ability; tried before the
    /// melee states in auto cast.
    /// </summary>
    public AbilityState DefensiveTroopRangedAbilityState { get; private set; }

    /// <summary>
    /// Raised after the state is in AbilityStates, so a listener can already find it there.
    /// </summary>
    public event Action<AbilityState> AbilityStateAdded = delegate {};

    /// <summary>
    /// Raised before the state leaves AbilityStates, so a listener can still find it there.
    /// </summary>
    public event Action<AbilityState> AbilityStateRemoved = delegate {};

    // what my cast speed multiplier is (from morale)
    public float CastSpeedMultiplier = 1.0f;
    
    /// <summary>
    /// When false, no target is ever picked automatically; queued and forced casts still go
    /// through.
    /// </summary>
    public bool CanAutoCast = true;

    public EntityAbilities()
    {
        // Both lists are built here so Tick and the count checks never see null, even before
        // SetParent.
        this.AbilityStates = new List<AbilityState>();
        this.DefensiveTroopAbilityStates = new List<AbilityState>();
    }

    /// <summary>
    /// when my parent gets set, adjust my values as necessary.
    /// </summary>
    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        // if this is a troop, it's a bit complicated.
        if (this.TemplateAsTroop != null) {
        
            // Every link in the chain is checked because any troop may lack an upgrade path,
            // identity or ranged ability.
            if (this.TemplateAsTroop.troopUpgradePath != null &&
                this.TemplateAsTroop.troopUpgradePath.troopIdentity != null &&
                this.TemplateAsTroop.troopUpgradePath.troopIdentity.defensiveRangedAbility != null)
            {
                // The ranged state reports finishes through the same handlers as the rest, so it
                // must become activeState to count.
                this.DefensiveTroopRangedAbilityState = new AbilityState(this.TemplateAsTroop.troopUpgradePath.troopIdentity.defensiveRangedAbility);
                this.DefensiveTroopRangedAbilityState.CastFinished = this.OnCastFinished;
                this.DefensiveTroopRangedAbilityState.PostCastFinished = this.OnPostCastFinished;
                this.DefensiveTroopRangedAbilityState.SetParent(this.Entity);
            }
        
            // look first and see if it has abilities against enemy troops.
            if (TroopUtils.GetAbilitiesVsEnemyTroops(this.TemplateAsTroop).Length > 0) {
                foreach (AbilityTemplate template in TroopUtils.GetAbilitiesVsEnemyTroops(this.TemplateAsTroop))
                {
                    if (template == null)
                        continue;

                    AddDefensiveTroopAbilityState(template);
                }
            }
            // if none were added, do our default behavior.
            if (this.DefensiveTroopAbilityStates.Count == 0 && 
                      Config.Shared.battleConfig.fallbackDefensiveTroopAbility != null) {
                // A fallback is used only when the troop yields no usable ability of its own, and
                // only if the config sets one.
                this.AddDefensiveTroopAbilityState(Config.Shared.battleConfig.fallbackDefensiveTroopAbility);
            }

        }

        // Runs for every entity, troop or not, and rebuilds AbilityStates from the parent's
        // current abilities.
        SetParentAbilities(parent);
        
        // A variant change rebuilds the abilities, while the defensive states built above are
        // kept.
        parent.OnVariantChanged += this.HandleVariantChanged;
    }

    // How far away must you be to use my primary ability?
    public float PrimaryRange
    {
        get
        {
            // A missing ability or range reads as 0, which IsTargetInRangeForAbility treats as out
            // of range.
            return (this.PrimaryAbility == null || this.PrimaryAbility.range == null) ? 0 : this.PrimaryAbility.range.max;
        }
    }

    public bool RequiresLineOfSight() {
        bool requiresLineOfSight = false;

        // Follows the ability most likely to be used next, not the one being cast now.
        AbilityTemplate curr = GetBestAbilityToUseRightNow();

        if (curr != null)
            requiresLineOfSight = curr.requiresLineOfSight;

        return requiresLineOfSight;
    }

    // am I trying to cast anything right now?
    public bool Casting
    {
        get
        {
            // A state counts as casting through its wind-up, its follow-through and its
            // turn-taking wait.
            return this.activeState != null && this.activeState.Casting;
        }
    }

    // how many seconds left on the current ability cast.
    public float CastingLeft {
        get
        {
            // 0 when idle; the state itself uses -1 as its idle value.
            return this.activeState == null ? 0 : this.activeState.preCastingLeft;
        }
    }

    // how many seconds left on the current ability post cast.
    public float PostCastingLeft
    {
        get
        {
            return this.activeState == null ? 0 : this.activeState.postCastingLeft;
        }
    }

    /// <summary>
    /// client has ordered me to stop.
    /// </summary>
    public void CancelCurrent()
    {
        if (this.activeState != null)
        {
            CancelUseState(this.activeState);
        }
    }

    // do I have abilities?
    public bool HasAbilities
    {
        get
        {
            return this.AbilityStates.Count > 0;
        }
    }

    /// <summary>
    /// add an AbilityState to our Abilities.
    /// </summary>
    /// <param name="ability">Ability.</param>
    private AbilityState AddAbilityState(AbilityTemplate ability)
    {
        // make the ability state...
        AbilityState state = new AbilityState(ability);
        state.CastFinished = OnCastFinished;
        state.PostCastFinished = OnPostCastFinished;

        // bind it with us.
        state.SetParent(this.Entity);

        // add the AbilityState.
        AddAbilityState(state);

        // return the state in case they wanna check it out.
        return state;
    }

    /// <summary>
    /// add an AbilityState to our DefensiveTroopAbilityStates.
    /// </summary>
    /// <param name="ability">Ability.</param>
    private AbilityState AddDefensiveTroopAbilityState(AbilityTemplate ability)
    {
        // make the ability state...
        AbilityState state = new AbilityState(ability);
        state.CastFinished = OnCastFinished;
        state.PostCastFinished = OnPostCastFinished;

        // add and bind them.
        this.DefensiveTroopAbilityStates.Add(state);
        state.SetParent(this.Entity);

        // return the state in case they wanna check it out.
        return state;
    }

    /// <summary>
    /// the prototype of this entity was slightly transformed into something new.
    /// this TileEntity is (basically identical) however and the AbilityStates can be safely retained
    /// </summary>
    void HandleVariantChanged(EntityVariantTemplate variant)
    {
        // Cleared first so the rebuild picks a primary from the new variant rather than keeping
        // the old one.
        this.PrimaryAbility = null;
        this.SetParentAbilities(this.Entity);
    }

    /// <summary>
    /// set this parent's abilities to be this Abilities.
    /// </summary>
    void SetParentAbilities(TileEntity parent)
    {
        // remove all of the abilities that I used to have...
        ClearAbilityStates();

        // re-do the set.
        AbilityTemplate[] otherAbilityTemplates = parent.GetAbilities();
        
        foreach (AbilityTemplate template in otherAbilityTemplates)
        {
            if (template == null)
                continue;
            
            AddAbilityState(template);
            
            // if there are multiple, use the one that's marked.
            if (this.PrimaryAbility == null || ArrayUtils.Contains(template.tags, AbilityTag.Primary))
            {
                this.PrimaryAbility = template;
            }
        }
    }

    /// <summary>
    /// remove my Abilities.
    /// </summary>
    void ClearAbilityStates()
    {
        // clear out all of my old states, letting anyone know they were removed.
        if (this.AbilityStateRemoved != null)
            foreach (AbilityState state in this.AbilityStates)
                this.AbilityStateRemoved(state);
        
        // Listeners have already been told about every state, so the list can be cleared
        // afterwards.
        this.AbilityStates.Clear();
    }

    /// <summary>
    /// add an Ability to my state
    /// </summary>
    void AddAbilityState(AbilityState state)
    {
        this.AbilityStates.Add(state);
        
        // fire AbilityStateAdded.
        if (this.AbilityStateAdded != null)
            this.AbilityStateAdded(state);
    }

    /// <summary>
    /// remove an Ability state from myself.
    /// </summary>
    void RemoveAbilityState(AbilityState state)
    {
        // fire AbilityStateRemoved.
        if (this.AbilityStateRemoved != null)
            this.AbilityStateRemoved(state);
        
        this.AbilityStates.Remove(state);
    }

    public void OverridePrimaryAbility(AbilityTemplate ability)
    {
        // Read before the states are cleared so its timers can carry over to the new state; it is
        // null if there is no primary state.
        AbilityState originalAbilityState = this.FindAbilityState(this.PrimaryAbility);
        // If a client is subscribed to the Action OnManaDisplayChanged, he will reference this object at least while
        // he is currently the owner of it, so we need to clear the reference to avoid a null reference exception:
        if(this.Status.ManaDisplay is AbilityState)
        {
            foreach(var state in this.AbilityStates)
            {
                if(this.Status.ManaDisplay == state)
                {
                    this.Status.ManaDisplay = null;
                    break;
                }
            }
        }
        // The current cast is cancelled first so that nothing stays active on a state that is
        // being thrown away.
        this.CancelCurrent();
        this.ClearAbilityStates();
        AbilityState abilityState = this.AddAbilityState(ability);
        this.PrimaryAbility = ability;
        // Cooldown and recovery carry over, so swapping the primary cannot be used to skip a wait.
        if (originalAbilityState != null)
        {
            abilityState.cooldownLeft = originalAbilityState.cooldownLeft;
            abilityState.postCastingLeft = originalAbilityState.postCastingLeft;
            abilityState.takeTurnsPostCast = originalAbilityState.takeTurnsPostCast;
        }
    }

    // can I use an ability right now?
    public bool CanUse(AbilityTemplate ability)
    {
        AbilityState as_i_have = FindAbilityState(ability);

        // Only states in AbilityStates count; defensive states are never found here.
        return as_i_have != null && !as_i_have.Casting && as_i_have.cooldownLeft <= 0;
    }

    /// <summary>
    /// is the target in the right range for the ability?
    /// </summary>
    public bool IsTargetInRangeForAbility(TileEntity target, AbilityTemplate ability, bool defaultReturn = false, float overrideMaxRange = -1)
    {
        bool result = defaultReturn;
        FloatRange range = ability.range;

        if (range != null && range.max > 0) {

            // if we need an overrideMaxRange, use that.
            float maxRange = range.max;

            // The override can only widen the range, never shrink it; the default of -1 leaves it
            // as it is.
            if (overrideMaxRange > maxRange) {
                maxRange = overrideMaxRange;
            }

            if (target != null) {
                float distance = this.Position.GetDistanceFromOuterToOuter(target);

                // A min of 0 or less means no minimum. Example: min 2, max 6, distance 1.5 gives
                // false.
                result = (range.min <= 0 || distance >= range.min) && distance <= maxRange;
            }
        }

        // I might intersect the line of sight to the target.
        if (result && ability.requiresLineOfSight && ability.range != null)
        {
            // trace a line
            result = HasLineOfSight(target, out targetOffset);
        }

        return result;
    }

    public bool IsTargetPositionInRangeForAbility(Vector3 position, AbilityTemplate ability, bool defaultReturn = false)
    {
        bool result = defaultReturn;
        FloatRange range = ability.range;

        if (range != null && range.max > 0)
        {
            // Measured from our center, unlike the outer-to-outer edge distance used for entities.
            float distance = (this.Position.CenterPosition - position).magnitude;

            result = (range.min <= 0 || distance >= range.min) && distance <= range.max;
        }

        return result;
    }

    /// <summary>
    /// tick, allowing any triggered abilities to proc and more.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        // An entity with no abilities never ticks its defensive states or its queued ability,
        // since it returns here.
        int abilityCount = this.AbilityStates.Count;

        if (abilityCount == 0)
            return;

        // apply this speed multiplier
        deltaTime *= CastSpeedMultiplier;

        // feature components will receive call to tick after statuses, so we can trust this is current
        bool busy = Status.BusyFor(this);

        // cancel any abilities that this component should not be casting
        if (this.activeState != null && this.activeState.postCastingLeft <= 0)
        {
            // A cast is dropped only before its follow-through starts; once the hit is out, the
            // recovery plays on.
            if (busy || !this.activeState.TargetIsTargetable)
            {
                this.CancelUseState(this.activeState);
            }
        }

        // may cast an ability if not busy
        if (!busy)
        {
            this.TryAutoCastAbility();
        }

        // allow all abilities to update, going backwards in case they want to remove themselves.
        for (int i = this.AbilityStates.Count - 1; i >= 0; i --)
        {
            AbilityState ability = this.AbilityStates[i];
            ability.Tick(deltaTime);
        }

        // also go through all of our DefensiveTroopAbilityStates.
        for (int i = this.DefensiveTroopAbilityStates.Count - 1; i >= 0; i --)
        {
            AbilityState ability = this.DefensiveTroopAbilityStates[i];
            ability.Tick(deltaTime);
        }

        // update the DefensiveTroopRangedAbilityState too.
        if (this.DefensiveTroopRangedAbilityState != null) {
            this.DefensiveTroopRangedAbilityState.Tick(deltaTime);
        }

        // handle any queued instant abilities
        if (this.queuedInstantAbility != null)
        {
            TileEntity target = null;

            if (this.Entity.Navigation != null)
            {
                target = this.Entity.Navigation.FindTargetForAbility(this.queuedInstantAbility);
            }

            if (target == null)
            {
                // If no target is found, the ability is cast on the entity itself.
                target = this.Entity;
            }
            else
            {
                this.Entity.Position.FacePosition(target.CenterPosition);
            }

            this.CastCustomAbility(this.queuedInstantAbility, new CastData(this.Entity, target, target.CenterPosition));
            // Cleared after the cast starts, so at most one queued ability fires per tick and a
            // new queue replaces an old one.
            this.queuedInstantAbility = null;
        }
    }

    void TryAutoCastAbility(AbilityState prevAbility = null)
    {
        // Dummies can't cast abilities
        if (!CanAutoCast)
        {
            return;
        }

        // We don't have anything to cast on
        TileEntity target = this.TargetEntity;
        if (target == null || !target.Targetable)
        {
            return;
        }

        // I'm not currently busy casting anything
        if (this.activeState != null)
        {
            return;
        }

        // what abilities will we look through for options.
        List<AbilityState> abilityList = this.AbilityStates;

        // if defenders melee is true, do some other stuff.
        if (GameFeatures.Instance.Battle_DefendersMelee) {

            // sometimes, this object does not even OWN itself... it can be owned by null as well.
            // we can avoid that check by also making sure that our owners are different.

            if (this.Owner != target.Owner && 
                this.TemplateAsTroop != null &&
                target.IsUnit 
                ) {

                // make up a fake abilityList to use.
                abilityList = new List<AbilityState>();

                if (this.DefensiveTroopRangedAbilityState != null) {
                    abilityList.Add(this.DefensiveTroopRangedAbilityState);
                }
                if (this.DefensiveTroopAbilityStates.Count > 0) {
                    abilityList.AddRange(this.DefensiveTroopAbilityStates);
                }
            }
        }

        int abilityCount = abilityList.Count;

        for (int i = 0; i < abilityCount; i++)
        {
            AbilityState abilityState = abilityList[i];

            if (!abilityState.CanAutoCast)
            {
                continue;
            }

            AbilityTemplate ability = abilityState.Ability;

            float overrideMaxRange = -1;

            // Only the ability that just finished gets its outer max range, so a target drifting
            // just out of range is still hit again.
            if (abilityState == prevAbility && ability != null && ability.range != null) {
                overrideMaxRange = ability.outerMaxRange;
            }

            if (IsTargetInRangeForAbility(target, ability, false, overrideMaxRange) && this.CanCastToTarget(target, ability))
            {
                bool autoCastRoll = this.World.Random.Chance(ability.chanceToChoose);

                // The last candidate always fires if it is in range, so an in-range target never
                // goes without an attack. Earlier ones fire only on their chance roll.
                if (autoCastRoll || i == abilityCount - 1)
                {
                    this.Position.FaceToTarget();
                    this.StartUseState(abilityState, this.TargetEntity);
                }
            }

            // Stops at the first cast that actually started; a cast that was not usable leaves the
            // loop going.
            if (this.activeState != null)
                break;
        }
    }

    /// <summary>
    /// get the ability state for the entity's current ability.
    /// </summary>
    public AbilityState GetActiveState()
    {
        return this.activeState;
    }

    /// <summary>
    /// find an ability state in the array given the ability to search for.
    /// </summary>
    AbilityState FindAbilityState(AbilityTemplate ability)
    {
        // Returns the first match, or null when the template is absent.
        return this.AbilityStates.Find((a) => { return a.Ability == ability; });
    }

    /// <summary>
    /// cancel this use state if it is casting.
    /// </summary>
    void CancelUseState(AbilityState state)
    {
        if (state.Casting)
        {
            state.Cancel();

            // remove the pointer if it was active.
            if (this.activeState == state)
            {
                this.activeState = null;
                // The busy lock is released only if this state held it; cancelling some other
                // state leaves the lock alone.
                Status.RemoveBusyLocker(Abilities);
            }

            // if one time only... remove it.
            if (state.OneTimeCast && this.AbilityStates.Contains(state))
            {
                this.RemoveAbilityState(state);
            }

            // tell any listeners that I canceled that cast.
            if (this.OnCancelCast != null)
                this.OnCancelCast(state.Ability);
        }
    }

    /// <summary>
    /// Written by the line-of-sight check and read by the next StartUseState, so the range check
    /// must run before it.
    /// </summary>
    private Vector3 targetOffset = Vector3.zero;

    /// <summary>
    /// start using this state.
    /// </summary>
    void StartUseState(AbilityState state, TileEntity target)
    {
        if (state.UsableNow)
        {
            // The cast point is halfway between caster and target.
            Vector3 middlePosition = Vector3.Lerp(this.CenterPosition, target.CenterPosition, 0.5f);

            CastData castData = new CastData(this.Entity, target, middlePosition, targetOffset);

            StartUseState(state, castData);
        }

        
    }

    void StartUseState(AbilityState state, CastData castData)
    {
        if (state.UsableNow)
        {
            // cancel any ability that I might currently be casting.
            if (this.activeState != null)
            {
                // The old state is cancelled directly, so OnCancelCast is not raised and no
                // one-time state is removed.
                this.activeState.Cancel();
            }

            this.activeState = state;
            // Locked before StartCast, since a zero wind-up can finish and unlock within the call
            // itself.
            Status.AddBusyLocker(Abilities);
            
            state.StartCast(castData);

            this.OnStartCastAbility(state.Ability, castData);
        }
    }

    void OnCastFinished(AbilityState state, CastData castData)
    {
        if (this.activeState == state)
        {
            // Only the active state may deliver its effect; a stray finish is only logged.
            this.Caster.Cast(state.Ability, castData, false);
        }
        else
        {
            this.Logger.Warn("Ability state finished casting where it is not active.");
        }
    }

    public bool ReevaluateTarget(AbilityTemplate currentAbility)
    {
        bool retarget = false;
        if (currentAbility != null)
        {
            bool changedTarget = false;
            // Closest-enemy retargeting always recomputes the best ability, even when
            // reevaluateTarget is off.
            var doReevaluateTarget = currentAbility.reevaluateTarget ||
                                     currentAbility.postCastRetarget == PostCastRetargetStrategy.ClosestEnemy;
            if (doReevaluateTarget)
            {
                //Re-evaluate target
                var newAbilityTemplate = GetBestAbilityToUseRightNow();
                changedTarget = newAbilityTemplate != currentAbility;
                currentAbility = newAbilityTemplate;

                retarget = true;
            }
            else if(currentAbility.postCastRetarget == PostCastRetargetStrategy.RetargetOnly)
            {
                retarget = true;
            }

            if (retarget)
            {
                //Re-evaluate target
                this.Navigation.FindAndSetTargetNav(currentAbility, changedTarget);
            }
        }

        return retarget;
    }

    void OnPostCastFinished(AbilityState state, CastData castData)
    {
        if (this.activeState == state)
        {
            // Cleared and unlocked before retargeting so the auto cast below is able to pick a new
            // state.
            activeState = null;
            Status.RemoveBusyLocker(Abilities);

            // if this state was one time use only... remove it.
            if (state.OneTimeCast)
            {
                this.RemoveAbilityState(state);
            }

            //Only if we're not busy reevaluate what we are looking for (if we are busy, we will reevaluate later)
            if (!Status.BusyFor(this))
            {
                this.ReevaluateTarget(state.Ability);

                //Check if we have instant casts queued up and try to cast them
                TryAutoCastAbility(state);
            }

            // If the auto cast above started some other state, this one's cast sequence starts
            // over next time.
            if (state != activeState && state != null)
            {
                state.ResetCastIndices();
            }
        }
        else
        {
            this.Logger.Warn("Ability state " + state.Ability.id + " finished post casting where it is not active.");
        }
    }

    public override void PopulateViewComponents(GameObject go)
    {
        go.AddComponent<EntityAbilityView>();
    }

    public bool CanCastToTarget(TileEntity target, AbilityTemplate ability)
    {
        return ability != null && CanCastToTarget(target, ability.targets, ability.targetableFlags, ability.nonTargetableFlags);
    }

    public bool CanCastToTarget(TileEntity target, ICollection<AbilityTargets> targetTypes, ICollection<String> requiredTags = null, ICollection<String> requiredNotTags = null)
    {
        if (target == null || !target.Targetable)
        {
            return false;
        }

        return MatchesTargetOwnerRequirements(target, targetTypes)
        && MatchesTargetableTags(target, requiredTags)
        && MatchesNotTargetableTags(target, requiredNotTags);
    }

    public bool MatchesTargetOwnerRequirements(TileEntity target, ICollection<AbilityTargets> targetTypes)
    {
        bool match = true;
        // Enemies are never matched with Friendly or Self, and an empty target list allows any
        // enemy.
        bool enemy = this.AssumedOwner.IsEnemy(target);

        if (enemy)
        {
            if (targetTypes.Count != 0 && !targetTypes.Contains(AbilityTargets.Enemy))
            {
                match = false;
            }

            if (this.Entity == target)
            {
                match = false;
            }
        }
        else if (this.Entity == target)
        {
            // A non-enemy target is accepted only if Friendly (or Self, for the entity itself) is
            // listed, so an empty list rejects allies.
            if (targetTypes.Contains(AbilityTargets.Self))
            {
                match = true;
            }
            else
            {
                match = false;
            }
        }
        else if (!targetTypes.Contains(AbilityTargets.Friendly))
        {
            match = false;
        }

        return match;
    }

    public bool MatchesTargetableTags(TileEntity target, ICollection<String> requiredTags)
    {
        return target.HasAnyOptionalTag(requiredTags);
    }

    public bool MatchesNotTargetableTags(TileEntity target, ICollection<String> requiredNotTags)
    {
        // A null or empty excluded list excludes nothing.
        return requiredNotTags == null || requiredNotTags.Count == 0 || !target.HasAnyOptionalTag(requiredNotTags);
    }

    /// <summary>
    /// force-try to cast this ability.
    /// </summary>
    public void TryCastAbility(AbilityTemplate ability, CastData castData)
    {
        bool found = false;

        // Only AbilityStates are searched; a template that is not there is cast once as a
        // temporary state.
        for (int i = this.AbilityStates.Count - 1; i >= 0; i--)
        {
            AbilityState state = this.AbilityStates[i];

            if (state.Ability == ability)
            {
                found = true;

                StartUseState(state, castData);
                break;
            }
        }

        // if it was not there, create a new added state, and use that.
        if (!found)
        {
            CastCustomAbility(ability, castData);
        }
    }

    /// <summary>
    /// cast this non-original ability.
    /// </summary>
    public void CastCustomAbility(AbilityTemplate ability, CastData castData, Action<AbilityState,CastData> castCompleteCallback = null, 
                                  Action<AbilityState> castCancelledCallback = null)
    {
        // add it as a state, then activate that state.
        AbilityState newState = this.AddAbilityState(ability);

        // make sure this ability is removed after it is used. 
        newState.OneTimeCast = true;

        if (castCompleteCallback != null)
        {
            // The callback is added after the owner's handler, so the owner clears activeState
            // first.
            newState.PostCastFinished += castCompleteCallback;
        }

        if (castCancelledCallback != null)
        {
            newState.CastCancelled += castCancelledCallback;
        }

        StartUseState(newState, castData);
    }

    public void CastCustomAbilityImmediately(AbilityTemplate ability, CastData castData)
    {
        this.OnStartCastAbility(ability, castData);
        // Skips the state machine entirely: no wind-up, no busy lock, no cooldown.
        this.Caster.Cast(ability, castData, false);
    }

    public void CastProjectileWithinProximityAbility(AbilityTemplate ability, CastData castData)
    {
        this.OnStartCastAbility(ability, castData);
        this.Caster.Cast(ability, castData, true);
    }

    void OnStartCastAbility(AbilityTemplate ability, CastData castData)
    {
        if (this.OnStartCast != null)
            this.OnStartCast(ability, castData);
    }

    public void OnCastedAbility(AbilityTemplate ability, CastData castData)
    {
        if (this.Casted != null)
            this.Casted(ability, castData);
    }

    public void OpposingTurnFinished(TileEntity attacker)
    {
        // Only the entity we are targeting can end our turn wait; waits from anyone else are left
        // as they are.
        if (attacker != null && attacker == this.TargetEntity)
        {
            foreach (AbilityState state in AbilityStates)
            {
                state.takeTurnsPostCast = 0;
            }

            foreach (AbilityState state in DefensiveTroopAbilityStates)
            {
                state.takeTurnsPostCast = 0;
            }
        }
    }

    /// <summary>
    /// reset my activeState.
    /// </summary>
    public void ResetState()
    {
        CancelCurrent();

        if (this.activeState != null)
        {
            // Here activeState is set only if CancelCurrent did not clear it, which happens when
            // it was no longer casting.
            this.activeState.Cancel();
            this.activeState = null;
        }
    }

    public float GetPathfindingRange()
    {
        float foundRange = 0;

        foreach(var ability in this.AbilityStates)
        {
            // Takes the range of the first ability under 10s of cooldown, or of the last one if
            // none is.
            if(ability.Ability != null && ability.Ability.range != null)
                foundRange = ability.Ability.range.max;
            else foundRange = 0;

            if(ability.cooldownLeft < 10)
                break;
        }

        return foundRange;
    }

    AbilityTemplate queuedInstantAbility = null;

    public void QueueInstantAbility(AbilityTemplate abilityToQueue)
    {
        this.queuedInstantAbility = abilityToQueue;
    }

    public bool IsStateRangedDefensiveAbility(AbilityState state)
    {
        return state == this.DefensiveTroopRangedAbilityState;
    }

    public AbilityTemplate GetBestAbilityToUseRightNow()
    {
        AbilityTemplate bestOption = this.PrimaryAbility;

        AbilityTemplate fallback = bestOption;
        float minCoodownLeft = float.MaxValue;

        for (int i = 0; i < this.AbilityStates.Count; i++)
        {
            AbilityState option = this.AbilityStates[i];

            // The 0.01s margin counts an almost-ready primary as ready.
            if (option.Ability == bestOption && option.cooldownLeft <= 0.01f)
            {
                return bestOption; //primary ability is ready to use
            }

            if(option.cooldownLeft < minCoodownLeft)
            {
                minCoodownLeft = option.cooldownLeft;
                fallback = option.Ability;
            }
        }

        // Returns the primary if the list is empty; ties keep the earlier state.
        return fallback; //something has to be used, find the one that is cooled down the soonest
    }
}
