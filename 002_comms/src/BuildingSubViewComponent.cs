/*
 * Drives a building model's animations: a legacy Animation for play, arm and disarm clips, an
 * optional child Animator that reacts to incoming attacks, and a "fill" clip used as a storage
 * meter. Awake caches the components and ensures an event hook exists; Start subscribes to attack
 * and resource events, which OnDestroy removes. Resource changes only set a target fraction, and
 * OnUpdate, which has to be called every frame by whoever owns this component, moves the fill clip
 * toward it. PlayAnimation and StopAnimation report starts and stops through AnimEventHook.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class BuildingSubViewComponent : MonoBehaviour {

	public Transform TurretNode;
	public VFXNodeHolder VFXNodeHolder;
	public TileEntity Entity;
	
	private Animation modelAnimation;
	private Animator animator;
	public AnimationEventHook AnimEventHook;
	private const string DAMAGE_RECEIVED_TRIGGER="DamageReceived";

	private const string HEALTH_RATIO_PARAMETER="HealthRatio";

	private bool useAnimator = true;

	private const float MAX_WAIT_IN_SECONDS = 5f;

    private EntityResourceStorage resourceStorage;
    com.torvinex.wolf.config.ResourceType resourceType;
    
    AnimationState fullnessAnim;
    private int resourceCap;
    
    /// <summary>
    /// Set when a new target arrives and cleared once the fill clip reaches it, or at once if there
    /// is no fill clip.
    /// </summary>
    bool isAnimatingFullness;
    /// <summary>
    /// Target position of the fill clip as a 0 to 1 fraction of resourceCap.
    /// </summary>
    float animatedFullnessTarget;

    /// <summary>
    /// Animator speed saved at the first of consecutive Pause(true) calls and restored by
    /// Pause(false).
    /// </summary>
    private float prePauseSpeed;
    private bool isPaused;

    void Awake() {
		modelAnimation = GetComponent<Animation>();
		animator = GetComponentInChildren<Animator>();
		if(animator != null) animator.logWarnings = false; //Disabled warnings cause when an animation is triggered while the Animator controller is still transitioning, there will be a warning. This fixes it because the code already checks for IsPlaying
		if(AnimEventHook == null)
		{
			AnimEventHook = AnimationEventHook.GetOrCreate(gameObject);
		}
	}

    /// <summary>
    /// Only total is used; type and delta are ignored. Example: 750 stored with a cap of 1000 gives
    /// a target of 0.75, and totals above the cap clamp to 1.
    /// </summary>
    void HandleResourceChanged(com.torvinex.wolf.config.ResourceType type, int total, int delta) {
        float newAmt = Mathf.Clamp01(total / (float) resourceCap);
        
        isAnimatingFullness = true;
        animatedFullnessTarget = newAmt;
    }
    
    /// <summary>
    /// Moves normalizedTime toward the target at 0.5 per second, so a full 0 to 1 sweep takes two
    /// seconds, and snaps to the target when a step would overshoot. When already exactly at the
    /// target the else branch runs, subtracts, then snaps back and ends the animation.
    /// </summary>
    public void OnUpdate() {
        // Manual lerp for building meter, because the full amount comes when the resource is put away, and transferred during this
        if(isAnimatingFullness) {
            if(fullnessAnim != null) {
                if(fullnessAnim.normalizedTime < animatedFullnessTarget) {
                    fullnessAnim.normalizedTime += Time.deltaTime * 0.5f;
                    
                    if(fullnessAnim.normalizedTime >= animatedFullnessTarget) {
                        fullnessAnim.normalizedTime = animatedFullnessTarget;
                        isAnimatingFullness = false;
                    }
                }
                else {
                    fullnessAnim.normalizedTime -= Time.deltaTime * 0.5f;
                    
                    if(fullnessAnim.normalizedTime <= animatedFullnessTarget) {
                        fullnessAnim.normalizedTime = animatedFullnessTarget;
                        isAnimatingFullness = false;
                    }
                }
            }
            else {
                isAnimatingFullness = false;
            }
        }
    }
    
	void Start () {
		if (this.Entity != null) {
			this.Entity.Status.ReceivedAttack += BuildingAttacked;
            
            if(EntityConfigUtils.IsWall(this.Entity.Template)) { //wall does not have these animations
                useAnimator=false;
            }
		}
        
        // The meter is set up only for buildings that store resources and whose model has a "fill"
        // clip.
        if (this.Entity != null && Entity.TemplateAsBuilding != null && Entity.TemplateAsBuilding.resourceStorageAmount > 0) {
            resourceCap = Entity.TemplateAsBuilding.resourceStorageAmount;
            
            if(modelAnimation != null) {
                fullnessAnim = modelAnimation["fill"];
                if(fullnessAnim != null) {
                    // Zero speed freezes the clip so its time acts purely as the meter position
                    // set from OnUpdate.
                    fullnessAnim.normalizedSpeed = 0f;
                    
                    resourceType = Entity.TemplateAsBuilding.resourceStorageType;
                    
                    resourceStorage = Entity.FindComponent<EntityResourceStorage>();
                    if (resourceStorage != null) {
                        resourceStorage.Resources.Changed += HandleResourceChanged;
                        // Called once with the current amount so the meter starts at the stored
                        // level rather than empty.
                        HandleResourceChanged(resourceType, resourceStorage.Resources.Get(resourceType), 0);
                    }
                }
            }
        }
    }

	void OnDestroy() {
		if (this.Entity != null) {
			this.Entity.Status.ReceivedAttack -= BuildingAttacked;
		}
        
        if (resourceStorage != null) {
            resourceStorage.Resources.Changed -= HandleResourceChanged;
        }
	}

	private void BuildingAttacked(EntityStatus status, AttackData data){
		
		// The bare this check skips the call when the Unity object has already been destroyed but
		// the event still fires.
		if (this && this.animator && this.useAnimator) {
			this.animator.SetTrigger (DAMAGE_RECEIVED_TRIGGER);			
			this.animator.SetFloat (HEALTH_RATIO_PARAMETER, this.Entity.Status.HealthRatio);
		}
	}

	/// <summary>
	/// False when the model has no Animation or no clip with this id.
	/// </summary>
	public bool IsPlayingAnimation(string animationId)
	{
		if(modelAnimation != null)
		{
			AnimationState state = modelAnimation[animationId];
			if(state != null)
			{
				return modelAnimation.IsPlaying(animationId);
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false without playing while the building is being built or upgraded. Otherwise
	/// returns true whenever the clip exists, even if it was already playing and so was not
	/// restarted; forceStart restarts it anyway. With randomTime the clip starts at a random phase
	/// from the world's UnSyncedRandom.
	/// </summary>
	public bool PlayAnimation(string animationId, WrapMode wrapMode, bool randomTime, AbilityTemplate ability, bool forceStart=false)
	{


        if(Entity != null && Entity.Building != null) {
            // If upgrading, cancel any currently playing animation
            if(Entity.Building.BeingUpgraded || Entity.Building.BeingBuilt) {
                StopAnimation();
                return false;
            }
        }

		bool success = false;
		
		if(modelAnimation != null)
		{
			AnimationState state = modelAnimation[animationId];
			if(state != null)
			{
				if(!modelAnimation.IsPlaying(animationId) || forceStart)
				{
					if(randomTime && this.Entity != null)
					{
						state.normalizedTime = Entity.World.UnSyncedRandom.Range(0f,1f);
					}
					
					state.wrapMode = wrapMode;
					modelAnimation.Play(animationId);
					// Fired only on an actual start or restart, not when the clip was already
					// running.
					AnimEventHook.TriggerAnimationStarted(animationId);
                }
				success = true;
			}
		}
		
		return success;
	}
	
	/// <summary>
	/// Plays the Arm clip forward with a 0.1 second cross fade and returns true; without an Arm
	/// clip it stops the current animation and returns false.
	/// </summary>
	public bool ArmAnimation()
	{
		bool hasArm = false;
        
        if(modelAnimation != null) {
            AnimationState state = modelAnimation["Arm"];
            if(state != null) {
                state.speed = 1.0f;
                
                Logger.DebugCh("anim", ConfigUtils.GetId(this.Entity.Template)+" "+Entity.Id+" cross fade to Arm");
                modelAnimation.CrossFade("Arm", 0.1f);
                
                hasArm = true;
            }
            else {
                StopAnimation();
            }
            
        }
		
		return hasArm;
	}
	
	/// <summary>
	/// Plays Arm backwards. If Arm is idle it starts from the end so it runs back to the start; if
	/// Arm is mid-play, flipping the speed reverses it from its current point. Without an Arm clip
	/// it cross fades to the default clip over 0.25 seconds unless that clip is already playing.
	/// </summary>
	public void DisarmAnimation()
	{
		if(modelAnimation != null)
		{
			AnimationState state = modelAnimation["Arm"];
			if(state != null)
			{
                state.speed = -1.0f;
                
                if(!modelAnimation.IsPlaying("Arm")) {
                    state.normalizedTime = 1.0f;
                    modelAnimation.Play("Arm");
                }
			}
			else {
                if(modelAnimation.clip != null) {
                    if( !modelAnimation.IsPlaying(modelAnimation.clip.name) ) {
                        modelAnimation.CrossFade(modelAnimation.clip.name, 0.25f);
                    }
                }
            }
		}
	}

	/// <summary>
	/// Does nothing while Attack is playing, so an attack is never cut short; otherwise rewinds
	/// every state and reports the stop through the hook.
	/// </summary>
	public void StopAnimation() {
		if(modelAnimation != null && modelAnimation.isPlaying) {
			if (!modelAnimation.IsPlaying("Attack")) {
				modelAnimation.Rewind ();
				AnimEventHook.TriggerAnimationStopped();
			}
		}
	}

	public void ForceDisableAnimation()
	{
		if(modelAnimation != null) modelAnimation.enabled = false;
		if(animator != null) animator.enabled = false;
	}

    /// <summary>
    /// Only the Animator is affected. The speed is saved only when not already paused, so a
    /// repeated Pause(true) does not overwrite the saved speed with zero.
    /// </summary>
    public void Pause(bool paused) {
        if(animator != null) {
            if( paused ) {
                if( !isPaused ) {
                    prePauseSpeed = animator.speed;
                }

                animator.speed = 0f;
                isPaused = true;
            }
            else {
                isPaused = false;

                animator.speed = prePauseSpeed;
            }
        }
    }
}
