using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// View for one troop entity. It keeps a main and an optional alt sub view and shows exactly one of
/// them. It follows the entity's projected position and orientation each frame. It also owns the
/// deploy, damage and death effects, speech bubbles, the defender marker and the technique-ready
/// overlay.
/// </summary>
public sealed class TroopViewComponent : ViewComponent {

	public const string SFX_ASC = "change_asc";
	public const string SFX_DES = "change_des";
	public const string SFX_BEAM_UP = "beam_up";
	public const string SFX_COMBINER_ASC = "change_combiner_asc";
	public const string SFX_COMBINER_BEAM_UP = "combiner_beam_up";
	public const string COMBINER_IMPACT_SFX_ID = "combiner_deploy_impact";

	[SerializeField]
	private Transform scaleNode;
	private bool spawningState;
	private Vector3 originalScale;

	[SerializeField]
	private float destroyDelayOnDeath = -1.0f;

	private Transform Transform;

	private HashSet<GameObject> occupiedDamageNodes;
	private bool deathPlayed;

	public TroopSubViewComponent MainSubView;
	public TroopSubViewComponent AltSubView;

	/// <summary>
	/// The current sub view component.
	/// </summary>
	public TroopSubViewComponent activeSubView { get; private set; }
	
	[SerializeField]
	private float LerpFallbackFactor = 0.25f;
    [SerializeField]
    private float OrientationLerpRotationFactor = 0.125f;

	private TechniqueTapController tapController;

	/// <summary>
	/// Handles troop view stuff that doesn't relate to the sub view such as gameobjects that are spawnned separately
	/// </summary>
	private TroopViewAnimationComponent animationComponent;

	/// <summary>
	/// This gameObject holds a reference to another GameObject whose position it should constantly track.
	/// </summary>
	private GameObject transformToFollow;

	/// <summary>
	/// Reference to a gameobject that should follow the referenced gameobject.
	/// </summary>
	private GameObject trackingOverlay;

	/// <summary>
	/// The speech bubble currently shown for this troop.
	/// </summary>
	SpeechBubble activeSpeechBubble;

	public override bool Removable {
		get {
			return Entity == null || Entity.Status.Alive;
		}
	}

	public bool PlayEventSounds {
		get; set;
	}

	private bool fullyDead;
	private GameObject defensiveTroopMarker;

	public Action<String> OnSoundEvent;

	private bool? _isCombiner ;

	/// <summary>
	/// The result is cached only once an Entity exists. Before that, false is returned uncached, so
	/// a later call can still work it out. SetCombiner overrides it at any time.
	/// </summary>
	private bool IsCombiner() {

		if(_isCombiner != null) {
			return (bool)_isCombiner;
		}

		if(Entity != null) {
			(_isCombiner) = Entity.TemplateAsCombiner != null;
			return (bool)_isCombiner;
		}

		return false;
	}

	// For External Snapshot mode we need to be able to specify this too.
	public void SetCombiner(bool isCombiner) {
		_isCombiner = isCombiner;
	}

	/// <summary>
	/// MainSubView is guaranteed non-null from here on. This lets SetActiveSubview always fall back
	/// to a main view.
	/// </summary>
	private void Awake() {
		if (MainSubView == null) {
			Logger.Warn("No main sub view component on " + gameObject);
			MainSubView = gameObject.AddComponent<TroopSubViewComponent>();
		}
		SetActiveSubview(true);

		Transform = transform;

		if(scaleNode == null) {
			scaleNode = transform;
		}
		originalScale = scaleNode.localScale;

		if (MainSubView != null) {
			MainSubView.OnSoundEvent += SoundEventHandler;
		}
		if (AltSubView != null) {
			AltSubView.OnSoundEvent += SoundEventHandler;
		}
	}

	public void SetAnimationParameter(string paramName, bool value) {
		if (activeSubView && activeSubView.modelAnimator)
			activeSubView.modelAnimator.SetBoolIfExists(paramName, value);
	}

	public void SetAnimationTrigger(string paramName) {
		if (activeSubView && activeSubView.modelAnimator)
			activeSubView.modelAnimator.SetTriggerIfExists(paramName);
	}

	bool _altForm ;
	public bool IsInAltForm { get { return _altForm; }}

	/// <summary>
	/// Passing the current alt flag as the "main" argument flips the form. Alt form switches to
	/// main, and main form switches to alt.
	/// </summary>
	public void ToggleActiveSubview(bool playSound) {
		SetActiveSubview(IsInAltForm, playSound);
	}

	/// <summary>
	/// main=true selects MainSubView. If alt is requested with no AltSubView, main stays visible
	/// while IsInAltForm still reports true.
	/// </summary>
	internal void SetActiveSubview(bool main, bool playSound = false)
	{
		// Precalc
		_altForm = ! main;


		// Kill VFX.
		TroopSubViewComponent old = activeSubView;
		if (activeSubView != null) {
			activeSubView.StopVFX();
			activeSubView.DisableStateSaver();
		}

		// Update subview
		if (!main && AltSubView != null) {		
			activeSubView = AltSubView;
		} else {
			activeSubView = MainSubView;
		}

		// Start VFX on new form.
		if(activeSubView != null) {
			// The new view takes over the old view's facing so the swap does not snap the model's
			// rotation.
			if (old != null) {
				activeSubView.transform.localRotation = old.transform.localRotation;
			}
			activeSubView.StartVFX();
		} 

		// Enable subview gameobject, disable other one
		// so now default is main, be careful its not confusingly named still.
		MainSubView.SetActiveIfExists(activeSubView == MainSubView);
		AltSubView.SetActiveIfExists(!main);

		if (activeSubView != null) {
			activeSubView.EnableStateSaver();
		}

		// clear changeform state on each sub view... bit hacky!
		if(MainSubView && MainSubView.modelAnimator)
			MainSubView.modelAnimator.SetBoolIfExists("invertChangeforms", false);

		// Every switch resets invertChangeforms on both animators: false on main, true on alt.
		if(AltSubView && AltSubView.modelAnimator)
			AltSubView.modelAnimator.SetBoolIfExists("invertChangeforms", true);
		
		// SubviewChanged callback as TurretSubViewComponent.Start() would not happen on this frame
		if (SubviewChanged != null) {
			SubviewChanged();
		}
	}

	public event Action SubviewChanged;

	private bool switchSubViewAfterChangeFormAnimation;

	public override void OnInit() {
		// While spawning, Update leaves orientation alone until the entity is no longer busy with
		// its abilities.
		spawningState = true;

		occupiedDamageNodes = new HashSet<GameObject>();

		Entity.World.PauseChanged += HandlePauseChanged;
		if (GameFeatures.Instance.Display_BattleEffects) {
			Entity.Status.ReceivedAttack += HandleReceivedAttack;
		}

		if (Entity != null) {			
			// can't move rigidbody kinematically while in a collider or it no longer collides
			// set position not using projected position before animationHandler.OnInit() - which will call Navigation.OnInit()
			Transform.position = Entity.ProjectedViewPosition;

			Quaternion orientation = Entity.ProjectedViewOrientation;
			if (AppUtils.IsValid(orientation)) {
				activeSubView.transform.rotation = orientation;
			}

			Entity.Status.HealthChanged += HandleHealthChanged;
		}

		if (MainSubView != null) {
			MainSubView.SetEntity(Entity);
		}

		if (AltSubView != null) {
			AltSubView.SetEntity(Entity);
		}

		// Funky hack to use this extension method.
		animationComponent = gameObject.AddMissingComponent<TroopViewAnimationComponent>();
		animationComponent.OnInit(Entity, this);

		// VFX sets are assigned before form change setup, which may already start an entrance
		// change form.
		SetUpScale();
		SetUpFormChange();

		// An ugly interface leak, but shouldn't regress anything.
		tapController = RootUI.Instance.GetComponentInChildren<TechniqueTapController>();

		SetUpSpeechBubbles();

		// The marker is shown only for the defending owner outside peaceful worlds. It is parented
		// at zero local offset so it moves with the troop.
		if (Entity != null && Entity.World != null && Entity.World.Setup != null && !Entity.World.Setup.IsPeaceful && Entity.Owner != null
			&& Entity.Owner.Faction != null && Entity.Owner == Entity.World.DefensiveOwner) {
			UnityAsset defensiveTroopMarkerAsset = Entity.Owner.Faction.defensiveTroopMarker;
			if (defensiveTroopMarkerAsset != null) {
				UnityEngine.Object defensiveTroopMarkerPrefab = ResourceLoader.Instance.Load(defensiveTroopMarkerAsset);
				if (defensiveTroopMarkerPrefab) {
					defensiveTroopMarker = UnityEngine.Object.Instantiate(defensiveTroopMarkerPrefab) as GameObject;
					defensiveTroopMarker.transform.SetParent(transform);
					defensiveTroopMarker.transform.localPosition = Vector3.zero;
				}
			}	
		}

		DeployVFX();
	}

	private void SetUpScale() {
		TroopView view = TroopUtils.GetView(Entity.Template);
		if (view != null) {
			// Scaling is based on the scale captured in Awake, so repeated init does not compound.
			// For example, original 1 with factor 1.5 always gives 1.5.
			scaleNode.localScale = originalScale * view.scaleFactor;
			VFXSetTemplate main, alt;
			if (GetVFXTemplate(out main, out alt))
			{
				if (MainSubView != null) {
					MainSubView.SetVFXSet(main, activeSubView == MainSubView);
				}
				if (AltSubView != null) {
					AltSubView.SetVFXSet(alt, activeSubView == AltSubView);
				}
			}
		}
	}

	/// <summary>
	/// Combiners only get a main set. Returns false when neither set exists, and then no sub view's
	/// set is touched.
	/// </summary>
	private bool GetVFXTemplate(out VFXSetTemplate main, out VFXSetTemplate alt) {
		main = null;
		alt = null;
		TroopTemplate troop = Entity.TemplateAsTroop;
		if (troop != null) {
			main = TroopUtils.GetMainVFXSet(troop);
			alt = TroopUtils.GetAltVFXSet(troop);
		} else if (Entity.Template is CombinerLevelTemplate) {
			var combiner = Entity.Template as CombinerLevelTemplate;
			main = TroopUtils.GetMainVFXSet(combiner);
		}
		return main != null || alt != null;
	}

	private void SetUpFormChange() {
		if (Entity.FormChange != null)
		{
			// For Troops
			if (Entity.TemplateAsTroop != null)
			{
				if (Entity.FormChange.CanChangeForm && !CanChangeForm(Entity.TemplateAsTroop))
				{
					Logger.WarnCh("anim", Entity.TemplateAsTroop.id + " requires changeform, but view does not provide one", this);
				}

				// For troops.
				Entity.FormChange.ChangedForm += HandleChangedForm;
			}

			// For Combiners
			if(Entity.Template is CombinerLevelTemplate && Entity.FormChange.CanChangeForm) {
				Entity.FormChange.ChangedForm += HandleCombinerChangedForm;
			}
		}

		// An entering troop whose entrance defines a change form starts toward alt form. The 0.001
		// duration makes the countdown end on the next update.
		if (Entity.IsEnterring() && Entity.TemplateAsTroop != null) {
			// If we're judging by callstack, maybe this is a bit confusing and costly, but nicer than trying to duplicate.
			EntranceTemplate entrance = TroopUtils.GetEntrance(Entity.TemplateAsTroop);
			if (entrance != null && entrance.changeForm != null)
			{
				HandleChangedForm(entrance.changeForm, true, false, true, 0.001f);
			}
		}
	}

	// Call on init.
	private void SetUpSpeechBubbles() {
		if(Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.troopUpgradePath != null && Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null && Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality != null) {
			TroopPersonalityTemplate personality = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality;
			SpeechBubbleGroupTemplate[] speechBubbleGroupTemplates = personality.speechBubbleGroups;
            		foreach(var bubble in speechBubbleGroupTemplates) {
				// exception on each right now, they don't require activation
				if(bubble.trigger != null) {
					// && binds tighter than ||, so this reads as (canvas flag matches user player
					// && peaceful) || (battle flag matches not peaceful).
					if((Entity.World.Owners.UserOwner != null && Entity.World.Owners.UserOwner.IsUserPlayer()) == bubble.trigger.canvas && Entity.World.Setup.IsPeaceful || (!Entity.World.Setup.IsPeaceful ==  bubble.trigger.battle)) {
						Entity.World.Triggers.AddTrigger(ShowSpeechBubble, bubble.trigger.events, bubble);
					}
				}
			}
		}
	}

	/// <summary>
	/// The trigger can fire after the troop is gone, so everything is re-checked here. Only one
	/// bubble is shown at a time.
	/// </summary>
	void ShowSpeechBubble (WorldEvent worldEvent, object context) {
		// Not ideal, the trigger may fire after the troop is gone, so check the gameobject and the entity are still there.
		if (this && Entity != null && !Entity.IsRemoved && Entity.Status.Alive && activeSpeechBubble == null) {
			if(worldEvent is WorldBackFromBattleEvent) {
				var nav = Entity.FindComponent<CanvasTroopNav>();
				if(nav == null || ! nav.IsBackFromBattle) {
					return;
				}
			}
			activeSpeechBubble = Session.Instance.SpeechBubbles.TryShow(context as SpeechBubbleGroupTemplate, transform);
		}
	}

	/// <summary>
	/// Threshold i maps to damage node i, and each node gets at most one effect, never removed on
	/// healing. With thresholds {0.66, 0.33}, ratio 0.5 lights node 0 and ratio 0.2 lights both.
	/// </summary>
	void HandleHealthChanged(EntityStatus status)
	{
		var template = TroopUtils.GetMainVFXSet(status.TemplateAsTroop);
		if (template == null || template.vfx == null) { return; }

		int nodeID = 0;
		foreach (float at in Config.Globals.vfxDamageHealthThresholds) {
			float threshold = at;
			if (status.HealthRatio < threshold)
			{
				// Search for VFX
				var left = ArrayUtils.Find(template.vfx,
					a => a.vfxType == VFXNodeType.VFX_DAMAGE);
				if (left != null && left.vfxEffect != null)
				{
					// Attach effect to free node
					ICollection<GameObject> nodes = MainSubView.VFXNodeHolder != null ? MainSubView.VFXNodeHolder.FxNodes : null;
					GameObject leftNode = VFXUtils.GetNodeOfType(nodes, VFXNodeType.VFX_DAMAGE, nodeID);
					if (leftNode != null && !occupiedDamageNodes.Contains(leftNode))
					{
						// Construct VFX
						var leftDamage = ResourceLoader.Instance.Load(left.vfxEffect);
						if (leftDamage)
						{
							GameObject effect = UnityEngine.Object.Instantiate(
								leftDamage, leftNode.transform.position,
								leftNode.transform.rotation) as GameObject;
							effect.transform.SetParent(leftNode.transform);
							occupiedDamageNodes.Add(leftNode);
						}
					}
				}
			}
			nodeID++;
		}
	}

	/// <summary>
	/// Undoes the subscriptions made in OnInit and SetUpFormChange, and the speech bubble triggers.
	/// </summary>
	public override void OnRelease()
	{
		base.OnRelease();
		if (Entity != null) {
			Entity.Status.ReceivedAttack -= HandleReceivedAttack;
			Entity.World.PauseChanged -= HandlePauseChanged;
			Entity.Status.HealthChanged -= HandleHealthChanged;

			if (Entity.World != null) {
				Entity.World.Triggers.RemoveTrigger(ShowSpeechBubble);
			}

			if (Entity.FormChange != null)
			{
				if (Entity.TemplateAsTroop != null)
				{
					if (Entity.FormChange.CanChangeForm && !CanChangeForm(Entity.TemplateAsTroop))
					{
						Logger.WarnCh("anim", Entity.TemplateAsTroop.id + " requires changeform, but view does not provide one", this);
					}

					// For troops.
					Entity.FormChange.ChangedForm -= HandleChangedForm;
				}

				// For combiners
				if(Entity.Template is CombinerLevelTemplate) {
					Entity.FormChange.ChangedForm -= HandleCombinerChangedForm;
				}
			}
		}

		if(animationComponent) {
			animationComponent.OnRelease();
		}

		if (troopOverlay != null)
		{
			Destroy(troopOverlay);
			troopOverlay = null;
		}
	}

	/// <summary>
	/// A removed shuttle troop destroys its whole object. Otherwise updates stop after death or
	/// while paused, but the tracking overlay keeps following.
	/// </summary>
	private void Update() {
		if (Entity != null && Entity.IsRemoved && Entity.Navigation is ShuttleNavigation) {
			Destroy(gameObject);
		} else if (Entity != null && !deathPlayed && !Entity.IsRemoved && !Entity.World.Paused) {
			UpdateFormChange(Time.deltaTime);
			// Slide towards viewposition.			
			Vector3 viewPosition = Entity.ProjectedViewPosition;
			bool positionChanged = viewPosition != Transform.position;
			Vector3 orgMove = viewPosition - Transform.position;
			float lerpMove = orgMove.sqrMagnitude;
			// 25 is a squared distance, so the limit is 5 units. Within it the view closes 25% of
			// the gap per frame (a gap of 4 moves 1); beyond it the view snaps.
			if (lerpMove <= 25) {
				Transform.position += orgMove * LerpFallbackFactor;
			} else {
				Transform.position = viewPosition;
			}

			if (spawningState) {
				if (!Entity.Status.BusyFor(Entity.Abilities)) {
					spawningState = false;
				}
			} else {
				Transform viewTransform = activeSubView.Transform;
				Quaternion orientation = Entity.ProjectedViewOrientation;
				if (AppUtils.IsValid(orientation)) {
                    // When the root rotation is far from the target (dot below 0.95), the sub view
                    // eases 12.5% toward it per frame. Otherwise it is set directly.
                    if(Quaternion.Dot(Transform.rotation, orientation) < 0.95f) {
                        orientation = Quaternion.Slerp(viewTransform.rotation, orientation, OrientationLerpRotationFactor);
                    }
					viewTransform.rotation = orientation;
				}
			}

			activeSubView.UpdateVFX(positionChanged);
			// This runs after the orientation is applied because it changes model rotation.
			activeSubView.UpdateAnimation(); // this affects model-rotation!

			if (GameFeatures.Instance.TechniqueTap_HighlightTroopWhenReady) { 
				UpdateTechniqueReadyVisualisation(viewPosition);
			}
		}

		MoveTrackingOverlay();
	}

	/// <summary>
	/// Keep track of the overlay visualising that we're eligable to tap on this troop to deploy our technique.
	/// </summary>
	private GameObject troopOverlay;
	private bool prevShow;
	/// <summary>
	/// The overlay is built on first need and positioned every frame. prevShow makes teardown run
	/// only on the shown-to-hidden transition.
	/// </summary>
	private void UpdateTechniqueReadyVisualisation(Vector3 pos) { 
		// Do we need the visualisation?
		bool show = false;

		// Precheck, is any of the overlays enabled, b/c we only need to determine the need of the overlay once (since it implies tapping is active).
		if (Entity != null &&
			Entity.Status.Alive && Entity.World != null && Entity.World.AttackerState != null &&
			Entity.Owner == Entity.World.OffensiveOwner && tapController != null)
		{
			// What makes the troop tappable?
			show = Entity.World.AttackerState.HasEnoughManaForTechnique(Entity);
			
			// No unit selected, so tapping possible.
			show &= tapController.GetSelectedUnit() == null;
			
			// We're in deploy mode, so tapping allowed world-wide.
			show &= Entity.World.MayDeployTechnique();
			
			// Does the unit hide the overlay right now? E.g, runners close to the castle ground.
			show &= Entity.Navigation == null || ! Entity.Navigation.ShoudlHideOverlay();
		}

		if (show)
		{
			// Construct it, if needed.
			if (troopOverlay == null && tapController != null)
			{
				GameObject tappableOverlay = tapController.BuildingOverlayPrefab;
				if (tappableOverlay != null)
				{
					troopOverlay = Instantiate(tappableOverlay);
				}
			}

			// Position it.
			if (troopOverlay != null)
			{
				troopOverlay.transform.position = pos;
			}

			prevShow = true;
		}
		else if(prevShow)
		{
			prevShow = false;

			// Remove it, if needed.
			if (troopOverlay != null)
			{
				Destroy(troopOverlay);
				troopOverlay = null;
			}
		}
		
	}

	private void HandlePauseChanged(bool paused)
	{
		if (AltSubView != null)
		{
			AltSubView.Pause(paused);
		}
		if (MainSubView != null)
		{
			MainSubView.Pause(paused);
		}
	}
	

	// Spawn deployVFX
	private void DeployVFX() {
		TroopView view = TroopUtils.GetView(Entity.Template);
		if (view != null && view.deployVFX != null)
		{
			if (transformToFollow == null)
			{
				transformToFollow = gameObject;
			}
			Model model = EntityModelFactory.Instance.GetModelForAsset(view.deployVFX, transformToFollow.transform.position);
			if(model != null) {
				trackingOverlay = model.gameObject;

				if(Entity.Template is CombinerLevelTemplate) {
					PostSoundEvent(COMBINER_IMPACT_SFX_ID);
				}
			}
		}
	}

	// Tips the troop over and removes its overlays.
	IEnumerator FallbackDeath() {

		// Stop animation
		activeSubView.StopAnimation();

		// Fall over backwards if still upright
		if (Transform.up.y > 0.1f) {
			Quaternion angle = Transform.localRotation;
			for(int amount = 0; amount < 90; amount += 5) {
				Transform.localRotation = angle * Quaternion.AngleAxis(amount, new Vector3(-1.0f, 0.0f, 0.0f));
				yield return null;
			}
		}

		if (troopOverlay != null)
		{
			Destroy(troopOverlay);
			troopOverlay = null;
		}

		if(defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}
	}

	/// <summary>
	/// The death sequence runs once. A negative serialized delay defers to the view's
	/// deathRemovalDelay. With no positive delay, or an inactive object (which cannot run
	/// coroutines), death completes immediately.
	/// </summary>
	public override void OnKilled()
	{
		base.OnKilled();
		activeSubView.OnKilled();

		if (!deathPlayed)
		{
			// do death animation
			if (activeSubView.modelAnimator) {
				activeSubView.modelAnimator.SetBoolIfExists("Defeated", true);
			}

			float delay = destroyDelayOnDeath;
			if (delay < 0)
			{
				TroopView view = TroopUtils.GetView(Entity.Template);
				if (view != null && view.deathRemovalDelay > 0)
				{
					delay = view.deathRemovalDelay;
				}
			}
			if (delay > 0 && isActiveAndEnabled)
			{
				StartCoroutine(DestroyDelayed(delay));
			}
			else
			{
				RemoveOverlaysAndAddDeathFX();
				CompleteDeath();
			}

			deathPlayed = true;
		}

		if (troopOverlay != null)
		{
			Destroy(troopOverlay);
			troopOverlay = null;
		}

		if(defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}
	}
	
	/// <summary>
	/// Overlays go and the death effect starts at once. The body moves offscreen only after the
	/// delay.
	/// </summary>
	private IEnumerator DestroyDelayed(float delay) {
		RemoveOverlaysAndAddDeathFX();

		yield return new WaitForSeconds(delay);
		CompleteDeath();
	}

	private void RemoveOverlaysAndAddDeathFX() {
		// Remove troop overlay
		if (troopOverlay != null)
		{
			Destroy(troopOverlay);
			troopOverlay = null;
		}

		if(defensiveTroopMarker != null) {
			Destroy(defensiveTroopMarker);
			defensiveTroopMarker = null;
		}

		// Remove tracking overlay
		if (trackingOverlay != null)
		{
			trackingOverlay = null;
		}
		
		// Spawn death overlay
		TroopView view = TroopUtils.GetView(Entity.Template);
		if (view != null && view.deathRemovalOverlay != null)
		{
			// Compute where to spawn effect
			if (activeSubView != null && activeSubView.VFXNodeHolder != null) {
				ICollection<GameObject> nodes = activeSubView.VFXNodeHolder.FxNodes;
				if(nodes != null) {
					foreach(GameObject gameObject in nodes) {
						// The death effect follows the first node named fx_ground, or this object
						// if there is none.
						if(gameObject.name.StartsWith("fx_ground")) {
							transformToFollow = gameObject;
							break;
						}
					}
				}
			}

			// Default.
			if (transformToFollow == null)
			{
				transformToFollow = gameObject;
			}

			Model model = EntityModelFactory.Instance.GetModelForAsset(view.deathRemovalOverlay, transformToFollow.transform.position);
			if (model != null) {
				trackingOverlay = model.gameObject;
			}
			
			// Post sound when the body disappears
			string beamUpSfx = IsCombiner() ? SFX_COMBINER_BEAM_UP : SFX_BEAM_UP;
			Sound.PostEvent(beamUpSfx, null);
		}
	}

	/// <summary>
	/// The body is moved offscreen rather than destroyed. fullyDead stops the tracking overlay from
	/// following it.
	/// </summary>
	private void CompleteDeath() {
		fullyDead = true;
		Transform.position = Constants.OFFSCREEN_LOCATION;
	}

	private void HandleReceivedAttack(EntityStatus status, AttackData attackData)
	{
		if (attackData.Damage > 0)
		{
			if (MainSubView != null) {
				// The sub view sees every damaging hit. Only the spawned effect below is
				// throttled.
				MainSubView.ReceivedAttack(status, attackData);
			}

			float now = Time.time;
			// At most one damage effect per 0.33 seconds per troop. Hits at 0.0, 0.2 and 0.4 spawn
			// effects at 0.0 and 0.4.
			if (now - lastReceivedAttackTime <= 0.33f)
			{
				return;
			}
			lastReceivedAttackTime = now;

			// We can only handle one currently.
			var asset = Config.Shared.globals.troopDamage;
			if (asset != null)
			{
				// Controlled and rolling timeout.
				if (WorldViewFilter.TryTrigger(WorldVFXType.Attacked, 10))
				{
                    Model model = EntityModelFactory.Instance.GetModelForAsset(asset, TileViewUtils.ModelToView(attackData.Position));
					if (model != null)
					{
						model.gameObject.AttachTo(transform);
					}
				}
			}
		}
	}

	private float lastReceivedAttackTime;

	public float formChangeTime;
	private void UpdateFormChange(float deltaTime) {
		if (formChangeTime > 0f) {
			if(GameFeatures.Instance.Technique_TickRateEnabled) {
				// With a tick rate, the countdown slows by that rate. For example, rate 2 and
				// delta 0.1 subtract 0.05.
				formChangeTime -= deltaTime / GameFeatures.Instance.Technique_TickRate;
			} else {
				formChangeTime -= deltaTime;
			}
			// The deferred sub view swap happens here, once, when the countdown crosses zero.
			if(formChangeTime <= 0.0f && switchSubViewAfterChangeFormAnimation) {
				SetActiveSubview(IsInAltForm);
			}
		}
	}

	private void HandleChangedForm(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance, float animationDuration) {
		// Runs when the direction differs from the current form, or on a repeated to-main request
		// while a change is still counting down.
		if (toAltForm != IsInAltForm || (!toAltForm && !IsInAltForm && formChangeTime > 0.0f)) {
			// Force if there are no transform-animations for instance
			if(!activeSubView.ContainsTransformAnimations()) {
				SetActiveSubview(IsInAltForm);
			}
			// True when the active view is not yet the target, so the swap waits for the
			// countdown.
			switchSubViewAfterChangeFormAnimation = activeSubView != (!toAltForm ? MainSubView : AltSubView);
			formChangeTime = animationDuration;
			bool entranceOrEnterring = !Entity.IsEnterring();
			if (formChangeTime > 0f) {
				if(entranceOrEnterring) {
					PostSoundEvent (GetFormChangeSFXEventName (toAltForm));
				}
				activeSubView.PlayChangeFormAnimation(animationDuration, toAltForm, forTechnique);
			}
		}
	}

	private void HandleCombinerChangedForm(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance, float animationDuration) {
		// combiners dont use the parallel change-form which hides both the main and alt and 'does' it also once done.
		switchSubViewAfterChangeFormAnimation = false;

		// Combiners never swap sub view. They play the ascending sound whatever the direction.
		formChangeTime = animationDuration;
		if (formChangeTime > 0f)
		{
			// NOTE: Combiners always swap to Alt form
			PostSoundEvent(GetFormChangeSFXEventName(false));
			activeSubView.PlayChangeFormAnimation(formChangeTime, toAltForm, forTechnique);
		}
	}

	// For delaying the sound on the morph
	private IEnumerator PlayDelayedSoundEvent(float timeToWait, string soundToPlay) {
		yield return new WaitForSeconds(timeToWait);
		PostSoundEvent(soundToPlay);
	}

	/// <summary>
	/// The sound is attached to the troop outside battle or when the feature flag is on. Otherwise
	/// it plays with no source object.
	/// </summary>
	private void PostSoundEvent(string sfx) {
		if (this) {
			GameObject soundSource = null;
			// attach the sound to the troop only outside battle, unless the feature asks for it
			if((Entity != null && Entity.World != null && Entity.World.BattleSetup == null) || GameFeatures.Instance.Battle_Change_SFX_On_Troop) {
				soundSource = gameObject;
			}
			Sound.PostEvent(sfx, soundSource);
		}
	}
	
	void HandleSwappedForm(bool altForm)
	{
		SetActiveSubview(!altForm);
	}
	
	/// <summary>
	/// Both sub views must exist, and the troop's technique must define a change form.
	/// </summary>
	public bool CanChangeForm(TroopTemplate troop) {

		if (troop == null) {
			return false;
		}

		if(MainSubView == null || AltSubView == null) {
			return false;
		}

		TechniqueTemplate tech = EntityConfigUtils.GetTechnique(troop);
        return tech != null && tech.changeForm != null;
	}

	public bool CanChangeForm(IEntity3DView view) {
		if (view == null) {
			return false;
		}
		
		if(MainSubView == null || AltSubView == null) {
			return false;
		}
		
		TechniqueTemplate tech = view.GetTechnique();
		return tech != null && tech.changeForm != null;
	}

	private void SoundEventHandler(AnimationEvent animationEvent) {
		if (animationEvent == null) {
			return;
		}

		if (PlayEventSounds) {
			PostSoundEvent(animationEvent.stringParameter);
		}
	}

	/// Returns the sfx name depending on the change-form direction and if the troop is a combiner
	public string GetFormChangeSFXEventName(bool toAltForm) {
		// Combiners have their own ascending sound. Descending is shared.
		bool isCombiner = IsCombiner();
		if(!toAltForm) {
			return isCombiner ? SFX_COMBINER_ASC : SFX_ASC;
		} else {
			return SFX_DES;
		}
	}

    private void MoveTrackingOverlay()
    {
	    // Tracking stops once death completes, leaving the overlay where it was.
	    if(trackingOverlay != null && transformToFollow != null && !fullyDead) {
			trackingOverlay.transform.position = transformToFollow.transform.position;
	    }
    }
}
