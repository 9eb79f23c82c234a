/*
 * Drives one troop model's animation, visual effects and footstep feedback in the tile world.
 * SetEntity binds a TileEntity, picks an animator controller variant and caches the controller's
 * parameter names and types. The Set* methods and UpdateAnimation check that cache before touching
 * the Animator, so parameters the controller lacks are skipped without error. UpdateAnimation
 * feeds navigation speed into speed parameters, while UpdateShuttleAnimation maps shuttle
 * navigation states to trigger names and spawns landing and launch effects on state changes.
 * SetVFXSet registers foot nodes with a FootstepEffectSpawner, whose callback spawns footstep
 * effects, walk sound and camera shake, and UpdateVFX starts or stops the trail effect when
 * movement starts or stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class TroopSubViewComponent : MonoBehaviour {
	/// <summary>
	/// Chooses which controller AnimatorControllerAlternatives supplies in InitModelAnimation;
	/// numbering starts at 1, so Battle is 2 and UI is 3.
	/// </summary>
	public enum AnimatorControllerType {
		Canvas = 1,
		Battle,
		UI,
	};

	private TileEntity entity;

	public Transform Transform { get; private set; }

	[SerializeField]
	public Animator modelAnimator;

	private AnimatorStateSaver animatorStateSaver;

	public const string CHANGEFORM_PARAM_NAME = "is_transforming";
	private const string PARAM_SPEED = "Speed";
	private const string PARAM_TRAVELLING = "Travelling";
	public const string PARAM_BATTLESELECT = "battleselect";
	public const string PARAM_COMBINE = "combine";
	public const string PARAM_UNCOMBINE = "uncombine";
	public const string PARAM_COMBINED = "combined";
	public const string PARAM_UNCOMBINED = "uncombined";

	public const string ANIM_WALK_SPEED_PARAM = "WalkSpeed";
	public const string ANIM_JOG_SPEED_PARAM = "JogSpeed";
	public const string ANIM_RUN_SPEED_PARAM = "RunSpeed";
	/// <summary>
	/// The three reference speeds are divisors in UpdateAnimation: at curSpeed 3.2571428 the
	/// JogSpeed parameter becomes 1.0, WalkSpeed about 1.98 and RunSpeed about 0.40.
	/// </summary>
	public const float	ANIM_WALK_SPEED = 1.6425002f; 
	public const float	ANIM_JOG_SPEED = 3.2571428f; 
	public const float	ANIM_RUN_SPEED = 8.1f;

	private string walkSFX = string.Empty;

	private const string ANIMATION_TAKEOFF = "takeoff";
	private const string ANIMATION_LANDING = "land";
	private const string ANIMATION_IDLE = "idle";
	private const string ANIMATION_HOVER = "fly";

	[SerializeField]
	public VFXNodeHolder VFXNodeHolder;
	private AnimationEventHook animationEventHook;

	/// <summary>
	/// Parameter name to type for the current controller; null means no usable animator, and then
	/// every parameter setter returns false without doing anything.
	/// </summary>
	Dictionary<string, AnimatorControllerParameterType> modelAnimatorParameters = null;
	bool animatorHasRunningParameter = false;
	/// <summary>
	/// Index into the cached parameter keys for the debug cycler; -1 means nothing has been
	/// triggered yet.
	/// </summary>
	int lastDebugAnimationTriggered = -1;
	/// <summary>
	/// Starting at float.MinValue makes the first UpdateAnimation call exceed the 0.1 change
	/// threshold, so speed parameters are always written once.
	/// </summary>
	float lastSpeed = float.MinValue;
	bool hasEverDoneInitialTransform;
	/// <summary>
	/// -1 marks the view scale factor as not yet loaded; UpdateAnimation fills it lazily on first
	/// use.
	/// </summary>
	float scaleFactor = -1;
	public Action<AnimationEvent> OnSoundEvent;

	public const string TRANSFORM_TO_MAIN_PARAM = "transform_to_main";
	public const string TRANSFORM_TO_ALT_PARAM = "transform_to_alt";
	public const string TRANSFORM_TO_ALT_SPEED_PARAM = "TransformToAltSpeed";
	public const string TRANSFORM_TO_MAIN_SPEED_PARAM = "TransformToMainSpeed";

	/// <summary>
	/// Last shuttle animation name and state, kept so triggers and launch or landing effects fire
	/// once per change rather than every update.
	/// </summary>
	string prevShuttleAnimation;
	ShuttleNavigation.State prevShuttleState;

	/// <summary>
	/// Animator speed saved by the first Pause(true); isPaused keeps a second pause call from
	/// overwriting it with 0.
	/// </summary>
	float prePauseSpeed;
	bool isPaused;

	VFXSetTemplate vfxSet;
	GameObject trailVFX;
	bool currentlyMoving = false;
	/// <summary>
	/// Stays null until StartVFX spawns the continual effects; StopContinualVFX handles the null
	/// case.
	/// </summary>
	List<GameObject> continualEffects;

	private ICollection<GameObject> fxNodes
	{
		get
		{
			if(VFXNodeHolder != null)
			{
				return VFXNodeHolder.FxNodes;
			}
			return null;
		}
	}
	/// <summary>
	/// Stop and CrossFade call animationEventHook without a null check, so they rely on Awake
	/// having created or found the hook.
	/// </summary>
	void Awake() {
		Transform = transform;
		animationEventHook = AnimationEventHook.GetOrCreate(gameObject);

		if (modelAnimator) {
			animatorStateSaver = modelAnimator.GetComponent<AnimatorStateSaver>();
		}
	}

	/// <summary>
	/// InitializeAnimatorParameters leaves the cache null while the object is inactive, so it is
	/// rebuilt here each time the object becomes active.
	/// </summary>
	void OnEnable()
	{
		if(modelAnimator != null && !modelAnimator.isInitialized)
		{
			modelAnimator.Rebind();
		}
		InitializeAnimatorParameters();
	}

	/// <summary>
	/// ent must not be null, since ent.World is read before the entity null check. Animation is
	/// updated at once so speed parameters match the new entity.
	/// </summary>
	public void SetEntity(TileEntity ent) {
		entity = ent;

		InitModelAnimation (ent.World.Setup.GetTroopsAnimatorControllerType ());
		TroopView view = entity == null ? null : TroopUtils.GetView(entity.Template);
		if (view != null)
		{
			walkSFX = view.walkSFX;
		}

		UpdateAnimation ();
	}
	/// <summary>
	/// When there is no alternatives component or no controller for the requested type, the
	/// existing controller is kept; either way the parameter cache is rebuilt to match whatever
	/// controller is now set.
	/// </summary>
	public void InitModelAnimation(AnimatorControllerType type) {
		if(modelAnimator == null) {
			modelAnimator = GetComponentInChildren<Animator>();
		}
		
		if(modelAnimator) {
			AnimatorControllerAlternatives allternatives = modelAnimator.GetComponent<AnimatorControllerAlternatives>();
			if (allternatives) {
				RuntimeAnimatorController controller = allternatives.GetController(type);
				if(controller != null) {
					modelAnimator.runtimeAnimatorController = controller;
				}
			}

			InitializeAnimatorParameters();
		}
		else {
			Logger.Warn ("Animator not found for " + entity + " - " + gameObject.name);
			modelAnimatorParameters = null;
		}
	}
	void InitializeAnimatorParameters() {
		// All three conditions are required: parameters cannot be read reliably from an inactive
		// animator or one without a controller, so the cache is cleared instead.
		if (modelAnimator != null && modelAnimator.gameObject.activeInHierarchy && modelAnimator.runtimeAnimatorController != null) {
			if(!modelAnimator.isInitialized)
			{
				// This should only trigger if controller has been changed after initial Awake.
				modelAnimator.Rebind();
			}

			modelAnimatorParameters = modelAnimator.parameters.ToDictionary(p => p.name, p => p.type);
		} else {
			modelAnimatorParameters = null;
		}
	}

	/// <summary>
	/// Debug helper that first turns off the previously chosen parameter (a no-op for triggers),
	/// then walks the key list forward or backward to the next trigger whose name starts with
	/// neither "transform" nor "random", and fires it.
	/// </summary>
	public void DebugCycleAnimationEvents(bool advance = true) {
		if (modelAnimatorParameters != null && modelAnimatorParameters.Count > 0) {
			if (lastDebugAnimationTriggered >= 0) {
				string oldParamName = modelAnimatorParameters.Keys.ElementAtClamped(lastDebugAnimationTriggered);
				SetAnimationBoolOrTrigger(oldParamName, false);
			}

			// Starting from -1 on the first call, a full lap cannot come back to -1, so the step
			// count ends the loop after every index has been tried if no trigger matches.
			int startIndex = lastDebugAnimationTriggered;
			string enteredParamName = null;
			bool found = false;
			int steps = 0;
			do {
				// Wrap-around example with 4 keys moving forward: index 3 becomes (3 + 1) % 4 = 0.
				lastDebugAnimationTriggered = (lastDebugAnimationTriggered + (advance ? 1 : -1)) % modelAnimatorParameters.Keys.Count;
				enteredParamName = modelAnimatorParameters.Keys.ElementAtClamped(lastDebugAnimationTriggered);
				AnimatorControllerParameterType type = modelAnimatorParameters[enteredParamName];
				if (!enteredParamName.StartsWith("transform") &&
					!enteredParamName.StartsWith("random") && 
					type == AnimatorControllerParameterType.Trigger) {
					found = true;
					break;
				}
			} while (startIndex != lastDebugAnimationTriggered && ++steps < modelAnimatorParameters.Keys.Count);
			
			// Back where we started!
			if (!found || startIndex == lastDebugAnimationTriggered) {
				Logger.DebugCh("asset", new object[] { this.entity + " couldn't find valid animation trigger" });
				return;
			}
			
			Logger.DebugCh("asset", new object[] { this.entity + " playing animation " + lastDebugAnimationTriggered + ": " + enteredParamName });
			
			FireAnimationTrigger(enteredParamName);
		}
	}

	/// <summary>
	/// Uses GUI.Label, so it has to run during an OnGUI pass; it reads the cache without a null
	/// check, so it depends on a trigger having been recorded by DebugCycleAnimationEvents.
	/// </summary>
	public void DebugDrawAnimationName() {
		if (lastDebugAnimationTriggered >= 0) {
			string oldParamName = modelAnimatorParameters.Keys.ElementAtClamped(lastDebugAnimationTriggered);
			
			Vector3 labelPoint = IsoCamera.Current.theCamera.WorldToScreenPoint(entity.ViewPosition);
			// Screen coordinates grow upward from the bottom while GUI coordinates grow downward
			// from the top, so y is flipped; x moves 80 pixels left to roughly centre the
			// 300-pixel-wide label.
			labelPoint.y = Screen.height - labelPoint.y;
			labelPoint.x -= 80;
			
			Color oldColor = GUI.color;
			GUI.color = Color.black;
			Rect labelRect = new Rect(labelPoint, new Vector2(300, 100));
			GUI.Label(labelRect, oldParamName);
			GUI.color = oldColor;
		}
	}

	public void FireAnimationTrigger(string paramName) {
		SetAnimationBoolOrTrigger(paramName, true);
	}

	/// <summary>
	/// Returns true only when the animator changed: a Trigger parameter set with false does nothing
	/// and returns false, a Bool takes either value, and Float or Int parameters only log a
	/// warning. Unknown names and a null cache also return false.
	/// </summary>
	public bool SetAnimationBoolOrTrigger(string paramName, bool paramValue) {
		bool didApplyAnimator = false;
		if (modelAnimatorParameters != null) {
			AnimatorControllerParameterType paramType;
			if (modelAnimatorParameters.TryGetValue(paramName, out paramType)) {
				switch (paramType) {
				case AnimatorControllerParameterType.Trigger:
					if (paramValue) {
						modelAnimator.SetTrigger(paramName);
						didApplyAnimator = true;
					}
					break;
				case AnimatorControllerParameterType.Bool:
					modelAnimator.SetBool(paramName, paramValue);
					didApplyAnimator = true;
					break;
				default:
					Logger.WarnCh("anim", new object[] { "Trying to trigger parameter " + paramName + " but it is a " + paramType, this.modelAnimator });
					break;
				}

				if (didApplyAnimator) {
					if (this.animationEventHook != null)
						this.animationEventHook.TriggerAnimationStarted(paramName);

					// We need to update the animator in case the animation speed is zero and we need to apply the animation in the next frame.
					modelAnimator.Update(0);
				}
			}
		}

		return didApplyAnimator;
	}

	/// <summary>
	/// Stricter variant that acts only when the name is a Trigger parameter, and gives no warning
	/// on a type mismatch.
	/// </summary>
	public bool SetAnimationTrigger(string paramName) {
		bool didApplyAnimator = false;
		AnimatorControllerParameterType paramType;
		if (modelAnimatorParameters != null && modelAnimatorParameters.TryGetValue(paramName, out paramType) && paramType == AnimatorControllerParameterType.Trigger) {
				modelAnimator.SetTrigger(paramName);
				didApplyAnimator = true;
				if (this.animationEventHook != null)
					this.animationEventHook.TriggerAnimationStarted(paramName);

				// We need to update the animator in case the animation speed is zero and we need to apply the animation in the next frame.
				modelAnimator.Update(0);
		}
		return didApplyAnimator;
	}
	
	/// <summary>
	/// Counterpart that acts only on Bool parameters; a name of another type returns false without
	/// a warning.
	/// </summary>
	public bool SetAnimationBool(string paramName, bool paramValue) {
		bool didApplyAnimator = false;
		AnimatorControllerParameterType paramType;
		if (modelAnimatorParameters != null && modelAnimatorParameters.TryGetValue(paramName, out paramType) && paramType == AnimatorControllerParameterType.Bool) {
			modelAnimator.SetBool(paramName, paramValue);
			didApplyAnimator = true;
			if (this.animationEventHook != null)
				this.animationEventHook.TriggerAnimationStarted(paramName);

			// We need to update the animator in case the animation speed is zero and we need to apply the animation in the next frame.
			modelAnimator.Update(0);
		}
		return didApplyAnimator;
	}

	/// <summary>
	/// Needs an entity, its navigation and a parameter cache; each speed parameter is written only
	/// if the controller defines it.
	/// </summary>
	public void UpdateAnimation() {
		if (entity != null && entity.Navigation != null && modelAnimatorParameters != null) {
			if (scaleFactor == -1) {
				var view = entity == null ? null : TroopUtils.GetView(entity.Template); 
				scaleFactor = (view == null) ? 1.0f : view.scaleFactor;
			}

			// Dividing by the view's scale factor converts world speed into the model's own units,
			// so a model with scale factor 2 moving at 4 units per second animates as if moving at
			// 2.
			float curSpeed = entity.Navigation.CalculateSpeedInUnitsPerSecond() / scaleFactor;
			// Changes of 0.1 or less are ignored: with lastSpeed 2.0, a new speed of 2.05 writes
			// nothing. The Travelling bool is refreshed only when this threshold is passed.
			if (Math.Abs(curSpeed - lastSpeed) > 0.1f)
			{
				lastSpeed = curSpeed;

				if (modelAnimatorParameters.ContainsKey(PARAM_SPEED))
				{
					modelAnimator.SetFloat(PARAM_SPEED, curSpeed);
				}

				if (modelAnimatorParameters.ContainsKey(PARAM_TRAVELLING))
				{
					modelAnimator.SetBool(PARAM_TRAVELLING, entity.Navigation.Travelling);
				}

				if (modelAnimatorParameters.ContainsKey(ANIM_WALK_SPEED_PARAM)) {
					modelAnimator.SetFloat(ANIM_WALK_SPEED_PARAM, curSpeed / ANIM_WALK_SPEED);
				}
				if (modelAnimatorParameters.ContainsKey(ANIM_JOG_SPEED_PARAM)) {
					modelAnimator.SetFloat(ANIM_JOG_SPEED_PARAM, curSpeed / ANIM_JOG_SPEED);
				}
				if (modelAnimatorParameters.ContainsKey(ANIM_RUN_SPEED_PARAM)) {
					modelAnimator.SetFloat(ANIM_RUN_SPEED_PARAM, curSpeed / ANIM_RUN_SPEED);
				}
			}
		}
	}

	public void DisableStateSaver() {
		if (animatorStateSaver) {
			animatorStateSaver.SetInUse(false);
		}
	}

	public void EnableStateSaver() {
		if (animatorStateSaver) {
			animatorStateSaver.SetInUse(true);
		}
	}

	/// <summary>
	/// Casts the entity's navigation to ShuttleNavigation, so calling this for a non-shuttle entity
	/// throws InvalidCastException.
	/// </summary>
	public void UpdateShuttleAnimation() {
		if(modelAnimator != null) {

			ShuttleNavigation shuttleNavigation = (ShuttleNavigation)entity.Navigation ;
			string newAnimationName = null;
			bool crossfade = false;

			switch(shuttleNavigation.state) {
			case ShuttleNavigation.State.EnteringToHoldingPosition:
				newAnimationName = ANIMATION_HOVER;
				break;
			case ShuttleNavigation.State.HoldingPosition:
				newAnimationName = ANIMATION_HOVER;
				break;
			case ShuttleNavigation.State.HoldingPositionToLand:
				newAnimationName = ANIMATION_LANDING;
				break;
			case ShuttleNavigation.State.EnteringToLand:
				newAnimationName = ANIMATION_HOVER;
				break;
			case ShuttleNavigation.State.Landed:
				newAnimationName = ANIMATION_LANDING;
				break;
			case ShuttleNavigation.State.LaunchingToLeave:
				newAnimationName = ANIMATION_TAKEOFF;
				break;
			case ShuttleNavigation.State.ReturningFromBattle:
				newAnimationName = ANIMATION_HOVER;
				break;
			case ShuttleNavigation.State.LandedAtHome:
				newAnimationName = ANIMATION_LANDING;
				break;
			}
			
			// States missing from the switch leave the name null, which reaches Stop and disables
			// the animator.
			if(newAnimationName != prevShuttleAnimation) {
				// Of the two states checked, only HoldingPositionToLand maps to the landing
				// animation, so the landing effect spawns on a change from fly to land in that
				// state, not on reaching Landed or LandedAtHome.
				if(newAnimationName == ANIMATION_LANDING) {
					// Do the landing VFX if we're landing for the first time
					if(shuttleNavigation.state == ShuttleNavigation.State.EnteringToLand ||
					   shuttleNavigation.state == ShuttleNavigation.State.HoldingPositionToLand) {
						SpawnStationaryVfx(entity.World.Setup.CanvasLayout.shuttleLandingVfx, TileViewUtils.ModelToView(shuttleNavigation.GetLandingSpot()));
					}
				}

				if(string.IsNullOrEmpty(newAnimationName)) {
					Stop();
				}
				else {
					if(crossfade) {
						CrossFade(newAnimationName);
					}
					else {
						SetAnimationBoolOrTrigger(newAnimationName, true);
					}
				}

				prevShuttleAnimation = newAnimationName;
			}

			// Check the cached state for changing VFX
			if(shuttleNavigation.state != prevShuttleState) {
				switch(shuttleNavigation.state) {
				case ShuttleNavigation.State.LaunchingToLeave:
					SpawnStationaryVfx(entity.World.Setup.CanvasLayout.shuttleLaunchVfx, TileViewUtils.ModelToView(shuttleNavigation.GetLandingSpot()));
					break;
				}

				prevShuttleState = shuttleNavigation.state;
			}
		}
	}

	/// <summary>
	/// The spawned instance is parented under the current world view and destroyed after 5 seconds;
	/// a null asset or a load that is not a GameObject spawns nothing.
	/// </summary>
	void SpawnStationaryVfx(UnityAsset asset, Vector3 position) {
		if(asset != null) {
			var prefab = ResourceLoader.Instance.Load(asset) as GameObject;
			if(prefab != null) {
				var instance = (GameObject)GameObject.Instantiate(prefab);
			
				instance.transform.parent = WorldView.Current.transform;
				instance.transform.position = position;

				GameObject.Destroy(instance, 5);
			}
		}
	}

	/// <summary>
	/// Resuming restores the saved speed; the Update(0) in both branches applies the change to the
	/// current pose at once.
	/// </summary>
	public void Pause(bool paused) {
		if(modelAnimator != null) {
			if(paused) {
				if(!isPaused) {
					prePauseSpeed = modelAnimator.speed;
				}
				modelAnimator.speed = 0;
				isPaused = true;

				modelAnimator.Update(0);
			}
			else {
				isPaused = false;
				modelAnimator.speed = prePauseSpeed;

				modelAnimator.Update(0);
			}
		}
	}

	public void StopAnimation()
	{
		Stop();
	}

	public void OnKilled()
	{
	}

	/// <summary>
	/// The speed parameter is clip length divided by the requested time, for example a 2-second
	/// clip in 0.5 seconds plays at 4x; without a troop identity it stays at 1. Peaceful worlds use
	/// the hero clip lengths.
	/// </summary>
	public void PlayChangeFormAnimation(float time, bool changingToAlt, bool forTechnique)
	{
		if (entity != null && modelAnimator != null)
		{
			float length = 1f;

			TroopTemplate troop = entity.TemplateAsTroop;
			if (troop != null && troop.troopUpgradePath != null && !string.IsNullOrEmpty(troop.troopUpgradePath.troopIdentity_id))
			{
				TroopIdentityTemplate troopIdentity = Config.SharedBaked.GetTroopIdentityById(troop.troopUpgradePath.troopIdentity_id);
				if (troopIdentity != null)
				{
					float animLength = 0;
					if (entity.World.Setup.IsPeaceful)
					{
						animLength = (changingToAlt) ? troopIdentity.transformToAltHeroAnimationLength : troopIdentity.transformToMainHeroAnimationLength;
					}
					else
					{
						animLength = (changingToAlt) ? troopIdentity.transformToAltAnimationLength : troopIdentity.transformToMainAnimationLength;
					}
					
					length = animLength / time;
				}
				else
				{
					Logger.WarnCh("anim", new object[] {"Failed to find baked troop identity for " +
											troop.troopUpgradePath.troopIdentity_id});
				}
			}
			// For techniques, only the change to the alternate form is further divided by the tick
			// rate, and only when that feature is enabled.
			if (forTechnique)
			{
				if (changingToAlt && GameFeatures.Instance.Technique_TickRateEnabled)
				{
					length /= GameFeatures.Instance.Technique_TickRate;
				}
			}

			// Sets the trigger directly, bypassing the parameter cache, so the controller must
			// define both transform triggers; ContainsTransformAnimations checks exactly that.
			TriggerChangeFormAnimation(changingToAlt);
			modelAnimator.SetFloat(changingToAlt ? TRANSFORM_TO_ALT_SPEED_PARAM : TRANSFORM_TO_MAIN_SPEED_PARAM, length);

			// Advancing by one frame's delta applies the trigger and new speed right away instead
			// of on the animator's next update.
			modelAnimator.Update(Time.deltaTime);
		}
	}

	public void TriggerChangeFormAnimation(bool changingToAlt)
	{
		if (changingToAlt)
		{
			modelAnimator.SetTrigger(TRANSFORM_TO_ALT_PARAM);
		}
		else
		{
			modelAnimator.SetTrigger(TRANSFORM_TO_MAIN_PARAM);
		}
	}

	public bool ContainsTransformAnimations()
	{
		return modelAnimator != null && modelAnimator.runtimeAnimatorController != null && modelAnimator.HasParam(TRANSFORM_TO_ALT_PARAM, AnimatorControllerParameterType.Trigger) &&
			modelAnimator.HasParam(TRANSFORM_TO_MAIN_PARAM, AnimatorControllerParameterType.Trigger);
	}

	public void StopVFX()
	{
		StopTrailVFX();
		StopContinualVFX();
	}
	void StopContinualVFX()
	{
		if (continualEffects == null)
			return;

		foreach (GameObject go in continualEffects)
		{
			VFXFadeOut.FadeOrDestroy(go);
		}

		continualEffects.Clear();
	}
	/// <summary>
	/// Adds at most one auto-releaser, so repeated stops do not stack releasers. The reference is
	/// not cleared; TrySpawnTrailEffect spawns again only once the trail object has been destroyed
	/// and compares equal to null.
	/// </summary>
	void StopTrailVFX()
	{
		if (trailVFX != null)
		{
			if (!trailVFX.GetComponent<VFXAutoReleaser>())
			{
				VFXAutoReleaser releaser = trailVFX.AddComponent<VFXAutoReleaser>();
				releaser.DestroyInSecs = Time.time + 1.0f;
			}
		}
	}
	/// <summary>
	/// Only the first spawned instance is tracked as the trail; any further instances from the same
	/// call are not kept.
	/// </summary>
	void TrySpawnTrailEffect()
	{
		if (trailVFX == null)
		{
			FactionConfig faction = entity.Owner.Faction;
			
			List<GameObject> vfxInstances = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.Traveling, faction, true);
			if (vfxInstances.Count > 0)
			{
				trailVFX = vfxInstances[0];
			}
		}
	}

	/// <summary>
	/// Existing effects are stopped before the set is replaced, so effects from the old set do not
	/// linger.
	/// </summary>
	public void SetVFXSet(VFXSetTemplate vfx, bool spawnImmeadiately)
	{
		StopVFX();
		vfxSet = vfx;
		CheckFXNodes(spawnImmeadiately);
	}

	/// <summary>
	/// Acts only when movement state changes, so calling it every frame with the same value spawns
	/// nothing extra.
	/// </summary>
	public void UpdateVFX(bool isMoving)
	{
		if (isMoving != currentlyMoving)
		{
			if (!isMoving)
			{
				StopTrailVFX();
			}
			else if (isMoving)
			{
				TrySpawnTrailEffect();
			}
			currentlyMoving = isMoving;
		}
	}
	
	/// <summary>
	/// Feet are cleared and re-registered from the current nodes. The footstep handler is
	/// subscribed only when the spawner is created here, so an existing spawner keeps its earlier
	/// subscription.
	/// </summary>
	void CheckFXNodes(bool spawnImmeadiately)
	{
		FootstepEffectSpawner stepSpawner = gameObject.GetComponent<FootstepEffectSpawner>();
		
		if (stepSpawner != null)
		{
			stepSpawner.ClearFeet();
		}
		
		if (fxNodes != null)
		{
			foreach(var node in fxNodes)
			{
				VFXNodeType nodeType = VFXNodeType.None;
				bool foundType = VFXUtils.GetNodeTypeFromNodeId(node.name, out nodeType);
				if (foundType)
				{
					if (nodeType == VFXNodeType.Foot)
					{
						if (stepSpawner == null)
						{
							stepSpawner = gameObject.AddComponent<FootstepEffectSpawner>();
							stepSpawner.OnSpawnVFX += SpawnFootstepVFX;
						}
						stepSpawner.AddFoot(node);
					}
				}
			}
			
			if (spawnImmeadiately)
			{
				StartVFX();
			}
		}
	}

	/// <summary>
	/// Does nothing without a VFX set; existing continual effects are removed first so that calling
	/// it twice does not duplicate them.
	/// </summary>
	public void StartVFX()
	{
		if (vfxSet == null)
			return;

		FactionConfig faction = null;
		if (entity != null)
			faction = entity.Owner.Faction;

		StopContinualVFX();

		continualEffects = VFXUtils.SpawnVFXForType(vfxSet, fxNodes, VFXNodeType.Continually, faction, false);
	}

	/// <summary>
	/// Looks up an effect and node matching the attack type, using the attacker's faction, and
	/// attaches the hit effect to that node so it follows the model.
	/// </summary>
	public void ReceivedAttack(EntityStatus status, AttackData attackData)
	{
		if (attackData != null)
		{
			FactionConfig faction = attackData.Attacker.Owner.Faction;
			
			UnityAsset vfxPrefab = null;
			GameObject spawnNode = null;
			
			if (VFXUtils.FindAssetAndNodeByString(vfxSet, fxNodes, attackData.Type, faction, out vfxPrefab, out spawnNode) == true)
			{
				Model hitVFXModel = EntityModelFactory.Instance.GetModelForAsset(vfxPrefab, spawnNode.transform.position, true);
				
				if (hitVFXModel != null)
				{
					Attachment.AttachTo(hitVFXModel.gameObject, spawnNode.transform);
				}
			}
		}
	}

	/// <summary>
	/// Footstep effects and walk sound appear only while the camera is below the configured height,
	/// but the camera shake check runs at any height.
	/// </summary>
	void SpawnFootstepVFX(GameObject node)
	{
		if ((WorldView.Current != null) && (WorldView.Current.Camera != null))
		{
			if (WorldView.Current.Camera.CameraHeight < GameFeatures.Instance.Camera_ShowFootStepVfx)
			{
				FactionConfig faction = entity.Owner.Faction;
				
				UnityAsset vfxPrefab = null;
				if (VFXUtils.FindAssetByType(vfxSet, fxNodes, VFXNodeType.Foot, faction, out vfxPrefab) == true)
				{
					Model footVFXModel = EntityModelFactory.Instance.GetModelForAsset(vfxPrefab, node.transform.position, true);
				}

				if (!string.IsNullOrEmpty(walkSFX))
				{
					Sound.PostEvent(walkSFX, node, false);
				}
			}

			float shakeTimeSeconds;
			float shakeAmount = 0;
			if (TroopUtils.GetShakeValue(entity, out shakeTimeSeconds, out shakeAmount))
				WorldView.Current.Camera.Shake(shakeTimeSeconds, shakeAmount);
		}
	}

	/// <summary>
	/// Reads the spawner from the parent object, so a parent must exist; clearing feet and removing
	/// the handler stop it from calling into this destroyed component.
	/// </summary>
	public void OnDestroy()
	{
		FootstepEffectSpawner stepSpawner = transform.parent.gameObject.GetComponent<FootstepEffectSpawner>();
		if (stepSpawner != null)
		{
			stepSpawner.ClearFeet();
			stepSpawner.OnSpawnVFX -= SpawnFootstepVFX;
		}
	}

	private void Play() {
		if(modelAnimator) {
			modelAnimator.enabled = true;
		}
		
		this.animationEventHook.TriggerAnimationStarted(string.Empty);
	}
	
	/// <summary>
	/// Disabling the Animator freezes the model in its current pose, which is how unmapped shuttle
	/// states and StopAnimation halt playback.
	/// </summary>
	private void Stop() {
		if(modelAnimator) {
			modelAnimator.enabled = false;
		}
		
		this.animationEventHook.TriggerAnimationStopped();
	}
	
	private void CrossFade(string targetAnimation) {
		this.animationEventHook.TriggerAnimationStarted(targetAnimation);
	}

	/// <summary>
	/// Forwards an animation event to OnSoundEvent subscribers; with no subscriber the event is
	/// dropped.
	/// </summary>
	public void MakeSound(AnimationEvent animationEvent)
	{
		if (OnSoundEvent != null)
			OnSoundEvent(animationEvent);
	}
}
