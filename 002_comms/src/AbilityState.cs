using System;
using com.torvinex.wolf.config;

/// <summary>
/// an class that represents someone's current state of an ability.
/// </summary>
public class AbilityState : EntityComponent, ManaDisplayable
{
    public Action<AbilityState, CastData> CastFinished = delegate {};
    
    public Action<AbilityState, CastData> PostCastFinished = delegate {};
    
    public bool CanAutoCast;
    
    public bool OneTimeCast;
    
    public float cooldownLeft = 0;
    
    CastData castData = null;

    private static readonly int ManaMultiplier = 100;
    
    /// <summary>
    /// construct me with an ability.
    /// </summary>
    /// 
    /// <param name="ability">Ability.</param>
    public AbilityState(AbilityTemplate ability)
    {
        this.Ability = ability;

        // Abilities tagged ManualCast are never picked by auto cast.
        CanAutoCast = !ArrayUtils.Contains(ability.tags, AbilityTag.ManualCast);
    }
    
    public event Action<AbilityState> StateChanged = delegate {};

    public event Action<AbilityState> CastStarted = delegate {};
    
    public event Action<AbilityState> CastCancelled = delegate {};
    
    public event Action<AbilityState> PreCastFinish = delegate {};
    
    public event Action ManaChanged = delegate {};
    
    /// <summary>
    /// what ability do I represent the state of?
    /// </summary>
    public AbilityTemplate Ability { get; private set; }

    /// <summary>
    /// how long do I have left to cast?
    /// </summary>
    public float preCastingLeft = -1;
    
    /// <summary>
    /// how long do I have left to post cast?
    /// </summary>
    public float postCastingLeft = -1;
    
    /// <summary>
    /// how much longer do we wait before we can take turns again?
    /// </summary>
    public float takeTurnsPostCast = -1;
    
    /// <summary>
    /// Which step of castTimes the state is on; once it passes the end, the ability goes on
    /// cooldown.
    /// </summary>
    private int castIndex = 0;
    private int postCastIndex = 0;

    bool finishedPostCast = true;
    
    /// <summary>
    /// set the parent; this automagically binds the relationship.
    /// </summary>
    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
    }
    
    /// <summary>
    /// am I casting?
    /// </summary>
    public bool Casting {
        get {
            // Each phase counts down to 0 or below; -1 marks idle.
            return preCastingLeft > 0 || postCastingLeft > 0 || takeTurnsPostCast > 0;
        }
    }

    /// <summary>
    /// am I still pre casting?
    /// </summary>
    /// <value><c>true</c> if this instance is pre casting; otherwise, <c>false</c>.</value>
    public bool IsPreCasting
    {
        get
        {
            return preCastingLeft > 0;
        }
    }

    /// <summary>
    /// am I still post casting?
    /// </summary>
    public bool IsPostCasting
    {
        get
        {
            return postCastingLeft > 0;
        }
    }
    
    /// <summary>
    /// am I still waiting to take turns casting?
    /// </summary>
    public bool IsTakingTurnsCasting {
        get {
            return takeTurnsPostCast > 0;
        }
    }
    
    /// <summary>
    /// can I use this ability right now?
    /// </summary>
    public bool UsableNow {
        get {
            // Cancel sets the cooldown to -1, so a cancelled ability can be used again at once.
            return !Casting && cooldownLeft <= 0;
        }
    }

    
    /// <summary>
    /// start casting this state.
    /// </summary>
    public void StartCast(CastData castData)
    {
        finishedPostCast = true;
        this.castData = castData;
        finishedPostCast = false;

        // With animatesOncePerSequence, the target reacts only on the first step of a sequence or
        // after it wraps.
        if (!Ability.animatesOncePerSequence || castIndex == 0 || castIndex >= Ability.castTimes.Length)
        {
            if(castData != null && castData.Target != null && castData.Target.Status != null){
                EntityStatus realize = castData.Target.Status;
                realize.ReactToAttackStart(castData, Ability);
            }
        }
        
        // A wind-up left over keeps its remaining time and is not reset.
        if (preCastingLeft <= 0)
        preCastingLeft = GetCastTime(Ability);
        
        if (preCastingLeft <= 0)
        {
            FinishPreCast();
        }
        
        this.StateChanged(this);
        
        this.CastStarted(this);
    }
    
    /// <summary>
    /// cancel an ability state.
    /// </summary>
    public void Cancel()
    {
        ResetCastIndices();
        
        finishedPostCast = true;
        this.preCastingLeft = -1;
        this.postCastingLeft = -1;
        this.takeTurnsPostCast = -1;
        this.cooldownLeft = -1;
        
        // report that my state was changed.
        StateChanged(this);
        
        this.CastCancelled(this);

    }
    
    /// <summary>
    /// count my tick time down until it is usable again.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        if (preCastingLeft > 0) {
            preCastingLeft -= deltaTime;
            
            if (preCastingLeft <= 0) {
                FinishPreCast();
            }
        }
        else if (postCastingLeft > 0) {
            postCastingLeft -= deltaTime;
            
            // When our follow-through ends, the target we hit is freed from its turn wait.
            if (postCastingLeft <= 0 && castData != null && castData.Target != null && castData.Target.Abilities != null) {
                castData.Target.Abilities.OpposingTurnFinished(this.Entity);
            }
        }
        else if (takeTurnsPostCast > 0) {
            takeTurnsPostCast -= deltaTime;
        }
        
        CheckPostCastFinished();
        
        if (cooldownLeft > 0) {
            cooldownLeft -= deltaTime;

            if (ManaChanged != null)
                ManaChanged();
        }
    }
    
    /// <summary>
    /// is the target with which we are used on currently targetable?
    /// </summary>
    public bool TargetIsTargetable
    {
        get
        {
            // Throws if castData is null; after a finished post cast it is cleared.
            return this.castData.Target.Targetable || this.castData.Target == this.castData.Producer;
        }
    }
    
    /// <summary>
    /// finish my pre-casting.
    /// </summary>
    void FinishPreCast()
    {
        // usable again after this amount of time.
        postCastingLeft = GetPostCastTime(Ability);
        
        // we finish the cool.
        this.cooldownLeft = GetCooldown(Ability);

        // we cannot take any turns for this much longer, I am busy.
        this.takeTurnsPostCast = Ability.takeTurnsTimer;
        
        
        // do your thing, via gameplay system.
        this.CastFinished(this, castData);
        
        // with the new casting, check right away whether post casting is already done
        if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.NewCasting))
        {
            CheckPostCastFinished();
        }
        else if(postCastingLeft <= 0) // the ability was totally processed immediately in its CastFinished
        {
            finishedPostCast = true;
            FinishPostCast();
        }
        
        StateChanged(this);
        
        PreCastFinish(this);
    }
    
    /// <summary>
    /// check on whether post casting is finished now or not.
    /// </summary>
    void CheckPostCastFinished()
    {
        if (!finishedPostCast && !Casting)
        {
            finishedPostCast = true;
            FinishPostCast();
        }
    }
    
    /// <summary>
    /// finish the post casting part!.
    /// </summary>
    void FinishPostCast()
    {
        // store off to local variable in case listener stuff does crazy things with it.
        CastData toUse = castData;
        
        castData = null;

        // fire the post cast finished stuff :D
        this.PostCastFinished(this, toUse);

        StateChanged(this);
    }
    
    /// <summary>
    /// the current mana for this ability state. calculated by the opposite of the cooldown left.
    /// </summary>
    public int Mana
    {
        get
        {
            // Example: a cooldown of 3 with 1.2 left gives (3-1.2)*100 = 180 out of 300.
            return (int)((this.Ability.cooldown - this.cooldownLeft) * ManaMultiplier);
        }
    }

    /// <summary>
    /// the maximum mana for this ability state, or the total cooldown.
    /// </summary>
    public int MaxMana
    {
        get
        {
            return (int)(this.Ability.cooldown * ManaMultiplier);
        }
    }

    float GetCastTime(AbilityTemplate ability)
    {
        if (ability.castTimes != null && ability.castTimes.Length > 0)
        {
            // Wraps to the start once past the last cast time, so sequences repeat.
            if (ability.castTimes.Length <= castIndex)
            {
                castIndex = 0; 
            }
            
            float result = ability.castTimes[castIndex];
            
            ++castIndex;
            
            return result;
        }
        else
        {
            return ability.castTime;
        }
    }

    float GetPostCastTime(AbilityTemplate ability)
    {
        if (ability.postCastTimes != null && ability.postCastTimes.Length > 0)
        {
            if (ability.postCastTimes.Length > postCastIndex)
            {
                float result = ability.postCastTimes[postCastIndex];
                
                ++postCastIndex;
                
                return result;
            }
            else
            {
                // Restarts at 1 because entry 0 is being returned now.
                postCastIndex = 1;
                return ability.postCastTimes[0];
            }
        }
        else
        {
            return ability.postCastTime;
        }
    }
    
    float GetCooldown(AbilityTemplate ability)
    {
        // Checked after castIndex has moved on, so the cooldown applies only once the last step is
        // spent.
        if (ability.castTimes != null && ability.castTimes.Length > 0 && ability.castTimes.Length > castIndex)
        {
            return 0;
        }
        else
        {
            return ability.cooldown;
        }
    }

    public void ResetCastIndices()
    {
        this.castIndex = this.postCastIndex = 0;
    }
}
