/*
 * Shows one troop or enemy model inside a container in the 3D UI and drives its form changes and
 * animation triggers. Setup decides whether the requested view differs from the current one; if so
 * it clears the old model and starts LoadTroop, which fetches the prefab synchronously or
 * asynchronously, instantiates it under the container only if the view is still current, and hands
 * it to SetupLoadedTroop. That step scales and relayers the model, prepares the main and alt
 * subview animators, and caches them for the trigger, speed and state queries below. Form changes
 * are requested through HandleTap or SetChangeFormState and carried out by Update via
 * TryUpdateForm and ChangeForm. A shader action that needs the main subview can be queued and is
 * run by Update once that subview is active.
 */
using System;
using System.Collections;
using System.ComponentModel;
using UnityEngine;
using Holoville.HOTween;

[ClassIntent(@"Component for troop and enemy Prefabs used in 3d Shop UI that selects the correct replacement model from TroopModelData")]
public class Troop3DContainer : MonoBehaviour, PrefabSymbolic
{
    [SymbolInternal]
    [SerializeField]
    private GameObject container;

    [SymbolInternal]
    [SerializeField]
    public Transform CameraFocusNode;

    /// <summary>
    /// Part of the reload key in Setup: changing only this flag for the same troop rebuilds the
    /// model.
    /// </summary>
    public bool IsHoloShaderAndLocked { get; private set; }
    /// <summary>
    /// The instantiated prefab under the container; destroyed whenever Setup reloads and in
    /// OnDestroy.
    /// </summary>
    public GameObject loadedTroop { get; private set; }

    /// <summary>
    /// Filled in SetupLoadedTroop from every Animator under each subview, inactive ones included;
    /// main ones get the UI base controller, alt ones do not.
    /// </summary>
    private Animator[] mainAnimators;
    private Animator[] altAnimators;

    public bool HasTroop
    {
        get { return this.currentView != null; }
    }

    public IEntity3DView CurrentView
    {
        get { return this.currentView; }
    }

    /// <summary>
    /// Set by Setup before loading starts, so LoadTroop can compare against it and drop results for
    /// a view that was replaced meanwhile.
    /// </summary>
    private IEntity3DView currentView;
    private TroopViewComponent troopViewComponent;

    /// <summary>
    /// Invoked by LoadTroop one frame after a load that had a prefab asset.
    /// </summary>
    public Action TroopLoaded;
    /// <summary>
    /// When set, replaces the default form toggle in HandleTap.
    /// </summary>
    public Action TapIntercept;

    /// <summary>
    /// Desired form plus a latch: TryUpdateForm fires one change when the target differs from the
    /// current form and sets changeInProgress, which only HandleTap and SetChangeFormState clear
    /// again.
    /// </summary>
    private bool targetVehicle = false;
    private bool changeInProgress = false;
    private bool forceLowLod = false;
    /// <summary>
    /// Holds at most one pending action; a later queue replaces an earlier one.
    /// </summary>
    private Action queuedTroopMainViewAction = null;

    public int? NumIdleAnims;      // Will only be set on build (2d circle standard view) scene - used to loop the same number of break out animations the full 3d view is using.
	// Used by teamCircleView and Battleground - not real time battle. If true, prevents switching to alt form for a fixed (not state machine) duration due to an animation event. This only effects updatefingertouches for player team.ALWAYS true when animations events used. In 2d Animation events used for build Battle view only.
    public bool MainHasAnimationEvents;

    /// <summary>
    /// Falls back to this object as the container and empties it, so only a model loaded here sits
    /// inside.
    /// </summary>
    private void Awake()
    {
        if (!this.container)
        {
            this.container = this.gameObject;
        }

        GameObjectUtils.DestroyChildren(this.container, false);
    }

    /// <summary>
    /// Wraps a troop template in a TroopEntity3DView and takes the general Setup path.
    /// </summary>
    public void SetupTroop(com.torvinex.wolf.config.TroopTemplate troop, bool isHoloShaderAndLocked, bool lowLod = false, bool transformFromAlt = false, bool instant = false, string setAnimationTriggerAfterLoad = null)
    {
        Setup(new TroopEntity3DView(troop), isHoloShaderAndLocked, lowLod, transformFromAlt, instant, setAnimationTriggerAfterLoad);
    }

    public void Setup(IEntity3DView troop, bool isHoloShaderAndLocked, bool lowLod = false, bool transformFromAlt = false, bool instant = false, string setAnimationTriggerAfterLoad = null)
    {
        // Reloads when nothing is shown, the new view is null, the troop id differs, or the holo
        // flag differs; troop is tested for null before TroopId is read. Example: same id and same
        // flag with trigger "victory" skips loading and only fires the trigger on active main
        // animators.
        if (this.currentView == null || troop == null || troop.TroopId != this.currentView.TroopId || this.IsHoloShaderAndLocked != isHoloShaderAndLocked)
        {
            // Stored before the coroutine starts; the coroutine reads it in GetUiPrefabAsset
            // before its first yield, so it sees this value.
            this.forceLowLod = lowLod;
            if (loadedTroop != null)
            {
                UnityEngine.Object.Destroy(loadedTroop);
                loadedTroop = null;
            }
            GameObjectUtils.DestroyChildren(this.container, false);

            this.currentView = troop;
            this.IsHoloShaderAndLocked = isHoloShaderAndLocked;

            // The coroutine runs on Session rather than this component, so it keeps going after
            // this container is destroyed; the later this != null test uses Unity's overloaded
            // null check to catch that.
            Session.Instance.StartCoroutine(this.LoadTroop(troop, transformFromAlt, instant, setAnimationTriggerAfterLoad));
        }
        else if (!string.IsNullOrEmpty(setAnimationTriggerAfterLoad))   // If we're already loaded, but we're passing an animation tigger, fire
            this.SetAnimationTrigger(setAnimationTriggerAfterLoad);
    }

    void Update()
    {
        // Runs every frame, so a form request takes effect on the next Update.
        TryUpdateForm();

        if (queuedTroopMainViewAction != null && troopViewComponent != null && troopViewComponent.MainSubView != null && 
            troopViewComponent != null && troopViewComponent.MainSubView.isActiveAndEnabled)
        {
            queuedTroopMainViewAction();
            queuedTroopMainViewAction = null;
        }
    }

    private IEnumerator LoadTroop(IEntity3DView loadingTroop, bool transformFromAlt, bool instant, string setAnimationTriggerAfterLoad)
    {
        if (loadingTroop != null)
        {
            // A null view or null asset ends the coroutine without firing TroopLoaded.
            var prefabAsset = loadingTroop.GetUiPrefabAsset(forceLowLod);
            if (prefabAsset != null)
            {
                if (instant)
                {
                    //Load right now
                    UnityEngine.Object prefab = ResourceLoader.Instance.Load(prefabAsset.id);
                    if (prefab != null)
                    {
                        //during the async operation the loadingTroop may be changed again, so I'm checking this here to ensure that we don't instantiate the wrong one!
                        if (loadingTroop == this.currentView)
                        {
                            // Only fills an empty slot; Setup clears loadedTroop before starting,
                            // so a second result for the same view is dropped.
                            if (this.loadedTroop == null)
                            {
                                if (this != null)
                                {
                                    if (container != null)
                                    {
                                        Transform t = container.transform;
                                        // Placed at the container's world position with identity
                                        // rotation and then parented; SetupLoadedTroop resets the
                                        // local rotation afterwards.
                                        this.loadedTroop = Instantiate(prefab, t.transform.position, Quaternion.identity) as GameObject;
                                        this.loadedTroop.transform.parent = t;
                                        this.SetupLoadedTroop(transformFromAlt, loadingTroop, setAnimationTriggerAfterLoad);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Wait for async 
                    yield return ResourceLoader.Instance.LoadAsync<UnityEngine.Object>(prefabAsset.id, (prefab) =>
                    {
                        if (prefab)
                        {
                            // Same staleness checks as the instant path, evaluated when the async
                            // callback arrives.
                            if (loadingTroop == this.currentView)
                            {
                                if (this.loadedTroop == null)
                                {
                                    if (this != null)
                                    {
                                        if (container != null)
                                        {
                                            Transform t = container.transform;
                                            this.loadedTroop = Instantiate(prefab, t.transform.position, Quaternion.identity) as GameObject;
                                            this.loadedTroop.transform.parent = t;

                                            SetupLoadedTroop(transformFromAlt, loadingTroop, setAnimationTriggerAfterLoad);
                                        }
                                    }
                                }
                            }
                        }
                    }, (progress) =>
                    {
                        if (loadingTroop == this.currentView)
                        {
                        }
                    });
                }

                // One frame is yielded before TroopLoaded, which fires whether or not an instance
                // was created.
                yield return null;
                if (TroopLoaded != null)
                    TroopLoaded();
            }
        }
    }

    private void SetupLoadedTroop(bool transformFromAlt, IEntity3DView troopTemplate, string setAnimationTriggerAfterLoad)
    {
        // Reset so a value from the previous model does not carry over; the main animator loop
        // below recomputes it.
        this.MainHasAnimationEvents = false;    // Reset to default value
        this.loadedTroop.transform.localRotation = Quaternion.identity;

        // Uniform scale from the view, e.g. 1.2 gives (1.2, 1.2, 1.2).
        float scale = this.currentView.GetUi3DPortraitScale();
        loadedTroop.transform.localScale = new Vector3(scale, scale, scale);

        if (this.IsHoloShaderAndLocked)
        {
            // Turn off any animations for the holo model
            var animation = this.loadedTroop.GetComponentInChildren<Animation>();
            if (animation != null)
            {
                var anims = this.loadedTroop.GetComponentsInChildren<Animation>();
                foreach (var anim in anims)
                {
                    anim.Stop();
                }
            }
        }
        else
        {
            var attachmentView = this.loadedTroop.GetComponent<AttachmentViewComponent>();
            if (attachmentView != null)
            {
                // Attachments are set up only for unlocked models.
                attachmentView.SetUpFromTroopTemplate(troopTemplate);
            }
        }

        // Includes inactive children, so every part, active or not, takes the container's layer.
        foreach (Transform childTransforms in this.loadedTroop.GetComponentsInChildren<Transform>(true))
        {
            childTransforms.gameObject.layer = container.layer;
        }

        this.troopViewComponent = this.loadedTroop.GetComponent<TroopViewComponent>();

        if (this.troopViewComponent != null)
        {
            this.troopViewComponent.SetCombiner(troopTemplate.AsTroopTemplate == null); // Check if template is Enemy or Troop, Enemies don't need combined.
            this.troopViewComponent.PlayEventSounds = true;
            // Falls back to the baked config's animator when the shared config has none.
            RuntimeAnimatorController uiController = ResourceLoader.Instance.Load<RuntimeAnimatorController>(Config.Shared.uiConfig.troopUiAnimator ?? Config.SharedBaked.uiConfig.troopUiAnimator);
            // Lets a subview switch push numIdleAnims into the newly active main animator.
            this.troopViewComponent.SubviewChanged += HandleTroopSubviewChanged;

            if (this.troopViewComponent.MainSubView)
            {
                this.mainAnimators = troopViewComponent.MainSubView.GetComponentsInChildren<Animator>(true);
                if (this.mainAnimators != null)
                {
                    foreach (var anim in this.mainAnimators)
                    {
                        Troop3DContainer.SetupAnimator(anim, uiController);

                        if (anim.isActiveAndEnabled)
                        {
                            // if the animator was already initialised, re-init it so parameters are applied from the assigned overriden animatorController.
                            if (!anim.isInitialized)
                            {
                                anim.Rebind();
                            }

                            // Main animators start in their own form and alt ones get enterAsOther
                            // true; unlocked is false for holo-locked models.
                            anim.SetBoolIfExists("enterAsOther", false);
                            anim.SetBoolIfExists("unlocked", !IsHoloShaderAndLocked);
                            UpdateNumIdleAnims();
                            // Update(0) applies the new parameters at once without advancing time.
                            anim.Update(0);
                        }

                        // Ends true if any main animator has a clip with events.
                        MainHasAnimationEvents = CheckForAnimationEvents(anim) ? true : MainHasAnimationEvents;  // If any of the animators use events
                    }
                }

                if (this.IsHoloShaderAndLocked)
                {
                    SetChildRenderersToLockedMaterial(this.troopViewComponent.MainSubView);
                }
            }

            if (this.troopViewComponent.AltSubView)
            {
                this.altAnimators = troopViewComponent.AltSubView.GetComponentsInChildren<Animator>(true);
                if (this.altAnimators != null)
                {
                    foreach (Animator anim in this.altAnimators)
                    {
                        Troop3DContainer.SetupAnimator(anim);

                        if (anim.isActiveAndEnabled)
                        {
                            // if the animator was already initialised, re-init it so parameters are applied from the assigned overriden animatorController.
                            if (!anim.isInitialized)
                            {
                                anim.Rebind();
                            }

                            anim.SetBoolIfExists("enterAsOther", true);
                            anim.SetBoolIfExists("unlocked", !IsHoloShaderAndLocked);
                            anim.Update(0);
                        }
                    }
                }

                if (this.IsHoloShaderAndLocked)
                {
                    SetChildRenderersToLockedMaterial(this.troopViewComponent.AltSubView);
                }
            }

            if (transformFromAlt)
            {
                StartCoroutine(TransformFromAlt(this.troopViewComponent));
            }
            // Trigger
            if (!string.IsNullOrEmpty(setAnimationTriggerAfterLoad))
            {
                // Main animators are read again before the trigger fires; SetAnimationTrigger
                // skips any that are inactive.
                this.mainAnimators = troopViewComponent.MainSubView.GetComponentsInChildren<Animator>(true);
                this.SetAnimationTrigger(setAnimationTriggerAfterLoad);
            }
        }
    }

    /// <summary>
    /// True as soon as one clip of the runtime controller has an event; an animator with no
    /// controller counts as having none.
    /// </summary>
    bool CheckForAnimationEvents(Animator anim)
    {
        RuntimeAnimatorController rac = anim.runtimeAnimatorController;
        if (rac != null)
        {
            foreach (var clip in rac.animationClips)
            {
                if (clip.events.Length > 0)
                    return true;
            }
        }
        return false;
    }

    void HandleTroopSubviewChanged()
    {
        UpdateNumIdleAnims();
    }

    /// <summary>
    /// Applies only when a NumIdleAnims value was given and the main subview is the active one with
    /// a model animator.
    /// </summary>
    void UpdateNumIdleAnims()
    {
        if (this && troopViewComponent && troopViewComponent.MainSubView == troopViewComponent.activeSubView && troopViewComponent.MainSubView && 
            troopViewComponent.MainSubView.modelAnimator && NumIdleAnims != null)
        {
            troopViewComponent.MainSubView.modelAnimator.SetIntIfExists("numIdleAnims", NumIdleAnims.Value);
        }
    }

    /// <summary>
    /// With an alt subview the view is switched via SetActiveSubview, held for 2 s (0.5 s for air
    /// techniques), then ChangeForm(true) fires uiTap on the alt animators; without one, the main
    /// animators get the spacebridge trigger instead.
    /// </summary>
    IEnumerator TransformFromAlt(TroopViewComponent troopView)
    {
        if (troopView != null)
        {
            if (troopView.AltSubView != null)
            {
                bool isFlyer = false;
                float secondsToWait = 2f; // await with no animation

                troopView.SetActiveSubview(false, false);
                if (this.currentView != null && this.currentView.GetTechnique() != null && this.currentView.GetTechnique() is com.torvinex.wolf.config.TechniqueAir)
                {
                    // Flyers start one unit lower; the sequence below holds them there for 0.5 s
                    // and then raises them to the origin over 1.5 s.
                    troopView.transform.localPosition = new Vector3(0, -1, 0);
                    secondsToWait = 0.5f; // quicker wait if flying
                    isFlyer = true;
                }

                yield return new WaitForSeconds(secondsToWait);

                if (isFlyer && troopView != null)
                {
                    Sequence seq = new Sequence();
                    // Tweening to the position it already has acts as a hold before the rise.
                    seq.Append(HOTween.To(troopView.transform, .5f, "localPosition", new Vector3(0, -1, 0)));
                    seq.Append(HOTween.To(troopView.transform, 1.5f, "localPosition", new Vector3(0, 0, 0)));
                    seq.Play();
                }

                this.ChangeForm(true);
            }
            else
            {
                if (this.mainAnimators != null)
                {
                    // trigger animation to transform back to human
                    foreach (var anim in this.mainAnimators)
                    {
                        if (anim)
                        {
                            anim.SetTriggerIfExists("spacebridge");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the remote shader to the main subview's object now if it exists, otherwise leaves
    /// the action for Update to run once the main subview is active and enabled.
    /// </summary>
    void SetChildRenderersToLockedMaterial(UnityEngine.Component go)
    {
        Action setShaderAction = () =>
        {
            MaterialUtils.SetRemoteShader(troopViewComponent.MainSubView.gameObject);
        };

        if (this.troopViewComponent != null && this.troopViewComponent.MainSubView != null)
        {
            setShaderAction();
        }
        else
        {
            queuedTroopMainViewAction = setShaderAction;
        }
    }

    /// <summary>
    /// A UIController named in AnimatorControllerAlternatives takes priority; otherwise, when a
    /// base controller is given and the current one is an override controller, a copy of the
    /// override is rebased onto it so the shared asset stays unmodified. With neither, the animator
    /// is left as is.
    /// </summary>
    static void SetupAnimator(Animator anim, RuntimeAnimatorController baseController = null)
    {
        AnimatorControllerAlternatives controllerAlts = anim.GetComponent<AnimatorControllerAlternatives>();
        if (controllerAlts && !string.IsNullOrEmpty(controllerAlts.UIController))
        {
            //Mostly used as base controller for character creator
            anim.runtimeAnimatorController = controllerAlts.GetController(TroopSubViewComponent.AnimatorControllerType.UI);
        }
		else if (baseController != null && anim.runtimeAnimatorController is AnimatorOverrideController)
		{
			AnimatorOverrideController controllerSource = anim.runtimeAnimatorController as AnimatorOverrideController;
			AnimatorOverrideController controllerCopy = Instantiate<AnimatorOverrideController>(controllerSource);
			controllerCopy.runtimeAnimatorController = baseController;

			anim.runtimeAnimatorController = controllerCopy;
        }
    }

    private bool IsCurrentlyVehicle()
    {
        return this.troopViewComponent && this.troopViewComponent.IsInAltForm;
    }

    /// <summary>
    /// The default path sets the target to the opposite of the current form and clears the latch;
    /// the change happens in the next Update.
    /// </summary>
    public void HandleTap()
    {
        if(TapIntercept != null)
        {
            TapIntercept();
        }
        else
        {
            this.targetVehicle = !this.IsCurrentlyVehicle();
            this.changeInProgress = false;
        }
    }

    private bool CanChangeForm()
    {
        return this.troopViewComponent != null && this.troopViewComponent.CanChangeForm(this.currentView);
    }

    /// <summary>
    /// Ignored when the view component refuses a form change for the current view.
    /// </summary>
    public void SetChangeFormState(bool asVehicle)
    {
        if(this.CanChangeForm())
        {
            this.targetVehicle = asVehicle;
            this.changeInProgress = false;
        }
    }

    private void TryUpdateForm()
    {
        if (!changeInProgress && this.troopViewComponent && CanChangeForm())
        {
            // Example: model in vehicle form with targetVehicle false gives ChangeForm(true),
            // which taps the alt animators.
            if (targetVehicle != IsCurrentlyVehicle())
            {
                changeInProgress = true;
                ChangeForm(!targetVehicle);
            }
        }
    }

    /// <summary>
    /// vehicleToRobot picks which animator set gets uiTap: alt when leaving vehicle form, main
    /// otherwise. The form-change sound is posted here when MainHasAnimationEvents was false before
    /// the triggers or PlayEventSounds is off.
    /// </summary>
    private void ChangeForm(bool vehicleToRobot)
    {
		bool isMainHasAnimationEvents = MainHasAnimationEvents;	// Calculate before we fire animation which can modify variable
		if (vehicleToRobot)
        {
			if (this.altAnimators != null)
            {
                foreach (var anim in this.altAnimators)
                {
                    if (anim)
                    {
                        anim.SetTriggerIfExists("uiTap");
                    }
                }
            }
        }
        else
        {
			if (this.mainAnimators != null)
			{
				foreach (var anim in this.mainAnimators)
				{
					if (anim)
					{
						anim.SetTriggerIfExists("uiTap");
					}
				}
			}
		}
		// If animators have events they fire events to change forms (handled by Unity component)
		if ((this.troopViewComponent != null && !isMainHasAnimationEvents) || !this.troopViewComponent.PlayEventSounds) // Only play sound if both are false
        {
            // But play event sounds nonetheless
            Sound.PostEvent(this.troopViewComponent.GetFormChangeSFXEventName(!vehicleToRobot));
        }
    }

    /// <summary>
    /// Zeroes idleRandom where that float parameter exists, then fires levelledUp on each main
    /// animator.
    /// </summary>
    public void PlayLevelledUp()
    {
        if (this.mainAnimators != null)
        {
            foreach (var animator in this.mainAnimators)
            {
                if (animator.HasParam("idleRandom", AnimatorControllerParameterType.Float))
                {
                    animator.SetFloat("idleRandom", 0);
                }

                // play levelled up animation
                if (animator)
                {
                    animator.SetTriggerIfExists("levelledUp");
                }
            }
        }
    }

    public void PlayVictory()
    {
        this.SetAnimationTrigger("victory");
    }

    /// <summary>
    /// Only main animators that are active and enabled receive the trigger; alt animators never do.
    /// </summary>
    public void SetAnimationTrigger(string param)
    {
        if (this.mainAnimators != null)
        {
            foreach (var animator in this.mainAnimators)
            {
                // only play if they're currently active
                if (animator && animator.isActiveAndEnabled)
                {
                    animator.SetTriggerIfExists(param);
                }
            }
        }
    }

    /// <summary>
    /// True if any main animator reports the named animation playing.
    /// </summary>
    public bool IsAnimationPlaying(string param)
    {
        if (this.mainAnimators != null)
        {
            foreach (var animator in this.mainAnimators)
            {
                if (animator)
                {
                    bool playing = animator.IsAnimationPlaying(param);

                    if (playing)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True only while some main animator declares a bool is_transforming and it is set.
    /// </summary>
    public bool IsTransforming
    {
        get
        {
            if (this.mainAnimators != null)
            {
                foreach (var animator in this.mainAnimators)
                {
                    if (animator && animator.HasParam("is_transforming", AnimatorControllerParameterType.Bool) && animator.GetBool("is_transforming"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Starts 1.5 above the container; in alt form half the subview's local offset is added, e.g. a
    /// flyer at local y -1 ends 1.0 up, while non-air techniques use 0.5 up. A child whose name
    /// ends in _chest01 overrides all of these.
    /// </summary>
    public Vector3 GetBodyCentre()
    {
        Vector3 result = this.transform.position + Vector3.up*1.5f;
        if (this.troopViewComponent != null && this.troopViewComponent.IsInAltForm)
        {
            result += this.troopViewComponent.transform.localPosition*.5f;
            if (this.currentView != null && this.currentView.GetTechnique() != null && !(this.currentView.GetTechnique() is com.torvinex.wolf.config.TechniqueAir))
            {
                result = this.transform.position + Vector3.up*.5f;
            }
        }

        if (this.loadedTroop != null)
        {
            var children = this.loadedTroop.GetComponentsInChildren<Transform>();
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].name.EndsWith("_chest01"))
                {
                    result = children[i].position;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Affects only main animators; alt animators keep their speed.
    /// </summary>
    public void SetSpeed(float speed)
    {
        if(mainAnimators != null)
        {
            foreach(var anim in mainAnimators)
            {
                if(anim)
					anim.speed = speed;
            }
        }
    }

    void OnDestroy()
    {
        //Make sure to destroy the troop instance if it exists
        //if you unparent something and destroy the parents dont get called apparently... so this will stop lots of super high res units sticking around in memory forever
        if (loadedTroop != null)
        {
            UnityEngine.Object.Destroy(loadedTroop);
            loadedTroop = null;
        }

        GameObjectUtils.DestroyChildren(this.container, false);
    }

    /// <summary>
    /// Null until a loaded model with a TroopViewComponent has been set up.
    /// </summary>
    public TroopViewComponent GetTroop()
    {
        return this.troopViewComponent;
    }
}
