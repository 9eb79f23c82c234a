/*
 * Runs the battle deploy HUD. It builds the troop, technique, boost and combiner buttons from the
 * attacker's state, and it keeps at most one selectable troop button selected. A short tap on the
 * world is tried, in order, as a unit pick, a technique target, a troop, a boost and then the
 * combiner; each attempt goes through DeployFromButton, and a brief negative-feedback object
 * appears when nothing deploys. Pressing a button starts a drag: a preview is kept per button and
 * the drag deploys on release. Start subscribes to director, attacker-state and pause events and
 * applies the current stage. Each Update rebuilds invalidated bars, polls whether boosts and the
 * combiner are still spendable, counts ready abilities and handles taps.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleDeployer : WorldDependent
{
	public BattleManaBar ManaBar;

	public List<DeployTroopButton> DeployTroopButtons;
	public List<DeployTechniqueButton> DeployTechniqueButtons;
	public TechniqueInfoTip TechniqueInfoTip;
	public TechniqueInfoTip TroopInfoTip;

	public GameObject SelectBoostContainer;
	public GameObject DeployBoostContainer;
	public GameObject DeployTip;
	public GameObject TargetTip;

    public BooleanSwitcher BattleInProgressSwitcher = null;

	public DeployBoostButton DeployBoostButton;
	public DeployCombinerButton DeployCombinerButton;

	/// <summary>
	/// Sound event posted when the combiner troop pre-deploys.
	/// </summary>
	const string COMBINER_DEPLOY = "combiner_deploy_start";

	/// <summary>
	/// Set in Start. CanSelectButton and UpdateSelectedTroopTechnique dereference it without a
	/// check, so they depend on Start having run; Update tolerates null.
	/// </summary>
	BattleDirector director;
	/// <summary>
	/// Last seen value of director.HasDeployedTroops(), so the deploy tip is hidden only on the
	/// false-to-true change.
	/// </summary>
	bool hasDeployedSomething = false;
	/// <summary>
	/// Index into GetAvailableBoosts(). NextBoost and PrevBoost can push it out of range;
	/// RefreshBoostButton wraps it back.
	/// </summary>
	int selectedBoostIndex = 0;
	public GameObject ChangeTroopButton;

	/// <summary>
	/// When null, tap selection of units, technique targeting and the info-tip updates in
	/// SetSelectedTroop are all skipped.
	/// </summary>
	public TechniqueTapController techniqueTapController = null;

	[SerializeField]
	GameObject DeployModeOverlay = null;
	[SerializeField]
	GameObject TargetModeOverlay = null;

	[SerializeField]
	BattleCombinerHud CombinerHud = null;
	[SerializeField]
	GameObject[] showOnCombinerMode = null;
	[SerializeField]
	GameObject[] hideOnCombinerMode = null;

	/// <summary>
	/// Last applied target-mode state, so the overlays are switched only when it changes.
	/// </summary>
	bool targetModeEnabled = false;

	/// <summary>
	/// Both flags start true, so the first Update rebuilds both bars even though Start has already
	/// built the troop buttons. ChangeTroopsClicked sets the troop flag again.
	/// </summary>
	bool spellBarInvalidated = true;
	bool troopBarInvalidated = true;
	/// <summary>
	/// Reset when a troop or a troop-bound ability deploys. CheckAbilities plays the "abilities
	/// ready" voice only once this passes 2 seconds.
	/// </summary>
	float timeSinceAbilitiesVoice = 0.0f;

	/// <summary>
	/// One preview per button. Finished entries are set to null rather than removed, and a null
	/// entry is ignored by RemoveDeployVFX.
	/// </summary>
	Dictionary<BattleDeployButton, DeployRadiusView> deployVFX = new Dictionary<BattleDeployButton, DeployRadiusView>();

	/// <summary>
	/// At most one feedback instance exists. It lives while negativeClickTime counts down from 0.3
	/// seconds, and its prefab is loaded once on first use.
	/// </summary>
	GameObject negativeClickFeedback = null;
	float negativeClickTime = 0f;
	Object negativeClickPrefab = null;

	CombinerCamera combinerCam;

	void Start()
	{
		director = World.FindComponent<BattleDirector>();
		// Subscriptions come before HandleStageChanged(director.Stage), so the HUD matches the
		// director's current stage without waiting for a StageChanged event.
		director.StageChanged += HandleStageChanged;
		director.OnDeployableClassIdsSet += OnClassIdsSet;
		director.OnCastleDestroyed += CastleDestroyed;
		this.hasDeployedSomething = false;

		if (WorldView.Current)
		{
			// The iso camera may be dragged only while the touch is not blocked by UI.
			WorldView.Current.Camera.IsDraggableHandle = IsoCameraDraggable;
		}

		this.HandleStageChanged(director.Stage);
		this.BuildTroopButtons();
		BuildBoostButton();
		BuildCombinerButton();

		if (ManaBar)
		{
			ManaBar.Populate(World);
		}

		if (ChangeTroopButton != null)
		{
			if (GameFeatures.Instance.Debug_ChangeTroopsInBattle)
			{
				ChangeTroopButton.SetActive(true);
			}
			else
			{
				ChangeTroopButton.SetActive(false);
			}
		}

		// The HUD starts in deploy mode; UpdateSelectedTroopTechnique switches these overlays when
		// a technique unit is selected.
		GameObjectUtils.SetActiveIfExists(TargetModeOverlay, false);
		GameObjectUtils.SetActiveIfExists(DeployModeOverlay, true);

		World.AttackerState.CombinerTroopPreDeployed		+= OnCombinerTroopPreDeployed;
		World.AttackerState.CombinerTroopKilled		+= OnCombinerTroopKilled;
		World.PauseChanged += HandlePauseChanged;

		// Passing true treats a combiner at or below 0.001 health as absent. A living combiner
		// therefore resumes its camera and skips the deploy animation.
		var combiner = GetCombinerEntity(true);

		if (CombinerHud != null)
		{
			// If the combiner troop is alive, do not show the animation.
			CombinerHud.ShowDeployAnimation(combiner == null);
		}
		
		// If combiner troop has been deployed
		if (combiner != null)
		{
			OnCombinerTroopDeployed(combiner);
		}
		else
		{
			// With a null entity the non-combiner layout is applied but the troop selection is
			// left alone.
			OnCombinerTroopKilled(null);
		}
	}

	void HandlePauseChanged(bool paused)
	{
		// Only an unpause makes the combiner camera recheck its state.
		if (!paused && combinerCam != null) {
			combinerCam.CheckState();
		}
	}

	//Initial setup for combiner
	void CombinerSetUp(TileEntity entity)
	{
		// Set the deploy info in the combiner tile
		if (CombinerHud != null)
		{
			// Combiner HUD clicks go through the same handler as every other deploy button, so
			// selection stays exclusive across them.
			CombinerHud.OnClick = OnDeployButtonClick;
			CombinerHud.Setup(entity);
		}

		if(DeployBoostContainer != null)
		{
			// The boost container stays hidden while the combiner is on the field;
			// OnCombinerTroopKilled may bring it back.
			DeployBoostContainer.SetActive(false);
		}
		
		GameObjectUtils.SetAllActive(true, showOnCombinerMode);
		GameObjectUtils.SetAllActive(false, hideOnCombinerMode);
	}

	//When combiner has just been deployed but is not yet interactable
	void OnCombinerTroopPreDeployed(TileEntity entity)
	{
		// A fresh deploy starts the camera task and plays the deploy sound.
		// OnCombinerTroopDeployed, used from Start for a combiner that is already alive, resumes
		// the task instead.
		CombinerSetUp(entity);
		StartCombinerCam(entity);
		Sound.PostEvent(COMBINER_DEPLOY);
	}

	//when combiner is on battlefield, but was paused
	void OnCombinerTroopDeployed(TileEntity entity)
	{
		CombinerSetUp(entity);
		ResumeCombinerCam(entity);
	}

	void StartCombinerCam(TileEntity entity)
	{
		// AddMissingComponent reuses an existing CombinerCamera on this GameObject, so repeated
		// deploys share one camera component.
		combinerCam = NGUITools.AddMissingComponent<CombinerCamera>(gameObject);
		combinerCam.StartCameraTask(entity); 
	}

	void ResumeCombinerCam(TileEntity entity) {
		combinerCam = NGUITools.AddMissingComponent<CombinerCamera>(gameObject);
		combinerCam.ResumeCameraTask(entity);
	}

	void OnCombinerTroopKilled(TileEntity entity)
	{
		GameObjectUtils.SetAllActive(false, showOnCombinerMode);
		GameObjectUtils.SetAllActive(true, hideOnCombinerMode);

		if (DeployBoostContainer != null)
		{
			// The boost container returns only if a boost button exists, holds a boost, and the
			// attacker can still spend one.
			DeployBoostContainer.SetActive(this.DeployBoostButton != null
				&& this.DeployBoostButton.HasBoost
				&& World.AttackerState.CanSpendBoost());
		}

		if (entity != null)
		{
			// Only a real kill reselects a troop button; the call from Start passes null.
			this.SelectNextTroopButton(null);
		}
	}

	void CastleDestroyed()
	{
		// Passing null leaves target mode.
		UpdateSelectedTroopTechnique(null);
		WorldView.Current.RemoveAllTickRateMultipliers();
	}

	void Update()
	{
		if(this.spellBarInvalidated)
		{
			this.BuildSpellBar();
		}

		if(this.troopBarInvalidated)
		{
			this.BuildTroopButtons();
		}

		// With no director the cached value is reused, so no transition is seen.
		var currentHasDeployedSomething = director == null ? hasDeployedSomething : director.HasDeployedTroops();
		if (currentHasDeployedSomething != hasDeployedSomething)
		{
			hasDeployedSomething = currentHasDeployedSomething;
			if (hasDeployedSomething)
			{
				GameObjectUtils.SetActiveIfExists(DeployTip, false);
			}
		}

		// While nothing is deployed, the tip shows only when no prompt is current and the user is
		// not the defender of a campaign level. After the first deploy this block stops running
		// and the tip stays hidden.
		if (!currentHasDeployedSomething && Session.Exists && Session.Instance.Prompts != null)
		{
			bool show = Session.Instance.Prompts.GetCurrent() == null && !UserIsDefending();
			GameObjectUtils.SetActiveIfExists(DeployTip, show);
		}
        //Disable boost button if we can no longer use a boost
        if (this.DeployBoostContainer != null && this.DeployBoostContainer.activeSelf)
		{
			// Once boosts can no longer be spent the container is hidden here; only
			// RefreshBoostButton or a combiner kill shows it again.
			if (World.AttackerState == null || !World.AttackerState.CanSpendBoost())
			{
				this.DeployBoostContainer.SetActive(false);
			}
		}
		if (this.DeployCombinerButton != null)
		{
			// if we've used our only combiner, deactivate the deploy combiner button
			if (World.AttackerState == null || !World.AttackerState.CanSpendCombiner(null))
			{
				GameObjectUtils.SetActiveIfExists(this.DeployCombinerButton, false);
			}
		}
		CheckAbilities();

		UpdateTapHandler();

		timeSinceAbilitiesVoice += Time.deltaTime;

		// Counts the feedback's lifetime down and destroys it at zero, so the next failed tap
		// creates a new instance.
		if (negativeClickFeedback != null)
		{
			negativeClickTime -= Time.deltaTime;

			if (negativeClickTime <= 0f)
			{
				Destroy(negativeClickFeedback);
				negativeClickFeedback = null;
			}
		}
	}

	private bool UserIsDefending ()
	{
		// True only for a campaign level whose node marks the user as the defender; every missing
		// step yields false.
		if (World != null && World.Setup != null)
		{
			CampaignNode node = World.Setup.GetCampaignNode();

			if (node != null && node.campaignLevel != null && node.campaignLevel.userIsDefender)
			{
				return true;
			}
		}

		return false;
	}

	void UpdateTapHandler()
	{
		// A press counts only if it did not start on UI. Without `pressing` the release is
		// ignored, though the timer and flag are still reset below.
		if(Input.GetMouseButtonDown(0))
		{
			if(!SARootUI.IsTouchHittingUI())
			{
                pressing = true;
                mouseDownTime += Time.time;
                mouseDownPosition = Input.mousePosition;
            }
        }

		if(Input.GetMouseButtonUp(0))
		{
			if(pressing)
			{
				Vector3 mouseUpPosition = Input.mousePosition;
				float mouseDownDistance = (mouseUpPosition - mouseDownPosition).magnitude;
				// A tap is a release closer than Deploy_ThresholdDist to the press point in screen
				// space and sooner than Deploy_ThresholdTime, while no shuttle is entering. With
				// thresholds of 20 and 0.5, a press at (100,100) released at (110,105) after 0.3 s
				// has distance about 11.2 and is a tap.
				if(mouseDownDistance < GameFeatures.Instance.Deploy_ThresholdDist &&
				   Time.time - mouseDownTime < GameFeatures.Instance.Deploy_ThresholdTime &&
				   (WorldView.Current == null || !WorldView.Current.IsShuttleEnterring()))
				{
					//Tap has occurred
					bool deployed = false;
					bool triedToDeploy = false;
					// Tapping near a unit with a ready ability selects that unit. Setting both
					// flags stops every later step, including the combiner.
					if(!deployed && GameFeatures.Instance.TechniqueTap_Enabled && TryToSelectTroopAtMousePoint())
					{
						triedToDeploy = deployed = true;
					}

					TryDeployTechnique(ref deployed, ref triedToDeploy);

					//Only deploy troops if we have not already deployed a technique
					if (!triedToDeploy) 
					{
						// A tap that was not a technique use clears any selected unit.
						if (techniqueTapController != null && techniqueTapController.GetSelectedUnit() != null)
						{
							SetSelectedTroop(null);
						}

						if (!deployed)
						{
							foreach(var btn in DeployTroopButtons)
							{
								if(btn.Selected && !btn.HaveSpent)
								{
									if(DeployFromButton(btn, false))
									{
										// After a troop deploys, technique buttons of the same
										// template are repositioned.
										foreach(var btn2 in DeployTechniqueButtons)
										{
											if(btn.TroopTemplate == btn2.TroopTemplate)
											{
												btn2.Reposition();
											}
										}

										deployed = true;
										break;
									}
								}
							}
						}

						if (!deployed && this.DeployBoostButton != null && this.DeployBoostButton.Selected)
						{
							if(DeployFromButton(this.DeployBoostButton, false))
							{
								this.SelectNextTroopButton(null);
								deployed = true;
							}
						}
					}

					// The combiner is tried outside the triedToDeploy block, so it is still
					// attempted after a failed technique cast.
					if (!deployed && this.DeployCombinerButton != null && this.DeployCombinerButton.Selected)
					{
						if(DeployFromButton(this.DeployCombinerButton, false))
						{
							this.SelectNextTroopButton(null);
							deployed = true;
						}
					}

					// Feedback appears only once the battle has started. A live instance is
					// reused: its timer resets to 0.3 s and it moves to the tap's world position.
					if (!deployed && director != null && director.Stage != BattleDirectorStage.NotStarted)
					{
						if (negativeClickFeedback == null)
						{
							if(negativeClickPrefab == null && Config.Shared.uiConfig.negativeClickFeedback != null)
							{
								negativeClickPrefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.negativeClickFeedback);
							}

							if(negativeClickPrefab != null)
							{
								negativeClickFeedback = Instantiate(negativeClickPrefab) as GameObject;
							}
						}

						if (negativeClickFeedback != null)
						{
							negativeClickTime = 0.3f;

							Vector3 pos = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition);
							negativeClickFeedback.transform.position = TileViewUtils.ModelToView(pos);
						}
					}
				}
			}

			mouseDownTime = 0f;
			pressing = false;
		}
	}

	void TryDeployTechnique(ref bool deployed, ref bool triedToDeploy)
	{
		// Works only when a unit is selected and the tap lands on a valid target for its
		// technique.
		if(!deployed && techniqueTapController != null && techniqueTapController.GetSelectedUnit() != null)
		{
			TileEntity selectedUnit = techniqueTapController.GetSelectedUnit();
			TechniqueTemplate selectedTechniqueTemplate = techniqueTapController.GetSelectedTechniqueTemplate();

			if(techniqueTapController.IsValidTargetAtMousePoint(World))
			{
				List<DeployTechniqueButton> techniqueButtons = DeployTechniqueButtons;

				// When the combiner is the selected unit, its abilities are found among the
				// combiner HUD's buttons instead of the bar.
				if (this.CombinerHud != null && this.CombinerHud.CombinerEntity == selectedUnit)
					techniqueButtons = this.CombinerHud.DeployAbilityButtons;

				foreach(var btn in techniqueButtons)
				{
					// Every button matching both the unit and the technique is tried; a success
					// clears the unit selection.
					if (btn != null && btn.TroopEntity == selectedUnit && btn.Technique == selectedTechniqueTemplate)
					{
						triedToDeploy = true;
						if(DeployFromButton(btn, false))
						{
							deployed = true;
							SetSelectedTroop(null);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// With btn null, every technique button whose template equals troopTemplate is selected. With
	/// btn given, only that button can be selected, and only if its template matches. It returns
	/// the entity of the first selected button in list order and drives target mode from it.
	/// </summary>
	TileEntity SelectTechniqueButton(TroopTemplate troopTemplate, BattleDeployButton btn)
	{
		TileEntity firstTechnique = null;
		bool oneSelected = false;

		if(DeployTechniqueButtons != null)
		{
			foreach(var deployBtn in DeployTechniqueButtons)
			{
				deployBtn.SetSelection(((btn == null || btn == deployBtn)  && troopTemplate == deployBtn.TroopTemplate));
				// Once any button is selected the flag stays true, so firstTechnique takes the
				// first selected button's entity.
				oneSelected = deployBtn.Selected ? true : oneSelected;
				if(oneSelected && firstTechnique == null)
				{
					firstTechnique = deployBtn.TroopEntity;
				}
			}
		}

		UpdateSelectedTroopTechnique(firstTechnique);

		return firstTechnique;
	}

	/// <summary>
	/// Selects the technique buttons for the troop's template. Both info tips show the resulting
	/// entity, or are hidden when no button ends up selected.
	/// </summary>
	void SetSelectedTroop(TileEntity troop)
	{
		if (techniqueTapController != null)
		{
			TroopTemplate template = troop == null ? null : troop.TemplateAsTroop;
			TileEntity techniqueEntity = SelectTechniqueButton(template, null);

			if(TroopInfoTip != null)
			{
				if(techniqueEntity == null)
				{
					TroopInfoTip.gameObject.SetActive(false);
				}
				else
				{
					TroopInfoTip.gameObject.SetActive(true);
					TroopInfoTip.SetTroop(techniqueEntity.TemplateAsTroop, true);
				}
			}

			if(this.TechniqueInfoTip != null)
			{
				if(techniqueEntity == null)
				{
					this.TechniqueInfoTip.gameObject.SetActive(false);
				}
				else
				{
					this.TechniqueInfoTip.gameObject.SetActive(true);
					this.TechniqueInfoTip.SetTroopTechnique(techniqueEntity);
				}
			}
		}
		if (combinerCam) {
			// Clears the combiner camera's technique focus after any change to the unit selection.
			combinerCam.OnTechniqueButton(null);
		}
	}

	void HandleStageChanged (BattleDirectorStage stage)
	{
		if(BattleInProgressSwitcher)
		{
			BattleInProgressSwitcher.SetSwitch(stage != BattleDirectorStage.NotStarted);
		}

		// Before the battle the boost button opens the boost selector. Once the stage is Running
		// it deploys like the other buttons, and other stages change only the switcher.
		if(stage == BattleDirectorStage.NotStarted)
		{
			if (this.DeployBoostButton != null)
				this.DeployBoostButton.OnClick = ChangeBoost;
		}
		else if(stage == BattleDirectorStage.Running)
		{
			if (SelectBoostContainer != null)
				SelectBoostContainer.SetActive(false);

			if (this.DeployBoostButton != null)
			{
				this.DeployBoostButton.OnClick = OnDeployButtonClick;
				this.DeployBoostButton.OnPress = OnDeployButtonPress;
			}

			Session.Instance.Profile.Squads.UpdateBattleSetups();

			if (ManaBar)
			{
				ManaBar.WinFromCastleDestroy = director.WinFromCastleDestroy;
			}
		}
	}

	bool IsoCameraDraggable()
	{
		return !RootUI.IsTouchBlockedByUI();
	}


	/// <summary>
	/// Non-troop buttons are always selectable. A troop button needs a template and must be
	/// unspent, and its class must be in DeployableClassIds. A null or empty list places no class
	/// limit: with list {a}, a troop of class b is rejected.
	/// </summary>
	bool CanSelectButton(BattleDeployButton btn)
	{
		var troopButton = btn as DeployTroopButton;
		if (troopButton == null)
		{
			return true;
		}

		if (btn.TroopTemplate != null && !btn.HaveSpent)
		{
			if (director.DeployableClassIds == null || director.DeployableClassIds.Count == 0)
			{
				return true;
			}

			var troop = btn.TroopTemplate;
			var troopClass = TroopUtils.GetTroopClass(troop);
			if (director.DeployableClassIds.Contains(troopClass.id))
			{
				return true;
			}
		}

		return false;
	}

	void BuildTroopButtons()
	{
		troopBarInvalidated = false;

		TroopShuttle shuttle = World.AttackerState.Shuttle;
		// Key.Key is the troop template, Key.Value its level, and Value is whether the shuttle
		// index is above zero; that flag is the same for every entry.
		var opts = new List<KeyValuePair<KeyValuePair<TroopTemplate, int>, bool>>();
		if (shuttle != null)
		{
			if (Session.HasProfile)
			{
				shuttle.UpdateTroops(Session.Instance.Profile);
			}
			foreach (var kv in shuttle.GetTroopsAndLevels())
			{
				var o = new KeyValuePair<KeyValuePair<TroopTemplate, int>, bool>(kv, shuttle.GetIndex() > 0);
				opts.Add(o);
			}
		}

		var found = false;
		// Button i shows shuttle entry i and surplus buttons are hidden. The first button passing
		// CanSelectButton is selected and every other one is deselected.
		for (var i = 0; i < this.DeployTroopButtons.Count; i++)
		{
			var btn = this.DeployTroopButtons[i];
			if (i < opts.Count)
			{
				btn.gameObject.SetActive(true);
				btn.SetTroop(opts[i].Key.Key, i, opts[i].Value, opts[i].Key.Value);
				btn.OnClick = OnDeployButtonClick;
				btn.OnPress = OnDeployButtonPress;
			}
			else
			{
				btn.gameObject.SetActive(false);
			}

			if (!found && CanSelectButton(btn))
			{
				btn.SetSelection(true);
				found = true;
			}
			else
			{
				btn.SetSelection(false);
			}
		}

		DeployTechniqueButton techniqueButton = null;

		// Technique buttons follow the troop buttons' indices and are shown only for troops whose
		// template has a technique.
		for(int i = 0; i < this.DeployTechniqueButtons.Count; i++)
		{
			techniqueButton = this.DeployTechniqueButtons[i];
			if(i < opts.Count)
			{
				var kv = opts[i];
				var troopEntry = kv.Key;
				if (EntityConfigUtils.GetTechnique(troopEntry.Key) != null)
				{				
					techniqueButton.gameObject.SetActive(true);
					techniqueButton.SetTroop(opts[i].Key.Key, i, opts[i].Key.Value);
					techniqueButton.OnClick = OnDeployButtonClick;
					techniqueButton.OnPress = OnDeployButtonPress;
					// Pressing a technique button enters or leaves target mode through
					// UpdateSelectedTroopTechnique.
					techniqueButton.TechniquePressChanged = UpdateSelectedTroopTechnique;
				}
				else
				{
					techniqueButton.gameObject.SetActive(false);
				}
			}
			else
			{
				techniqueButton.gameObject.SetActive(false);
			}
		}
	}

	void BuildBoostButton()
	{
		// Restores the index of the last boost used, if it is still available.
		var available = World.AttackerState.GetAvailableBoosts();
		var last_booster = Session.Instance.Profile.Boosts.GetLastUsedBoost();
		if (last_booster != null)
		{
			for (var i = 0; i < available.Count; i++)
			{
				var b = available[i];
				if (b.boost == last_booster)
				{
					this.selectedBoostIndex = i;
					break;
				}
			}
		}

		// With fewer than two boosts there is nothing to choose, so the selector container is
		// hidden.
		if (available == null || available.Count < 2) {
			if (SelectBoostContainer != null) SelectBoostContainer.SetActive(false);
		}

		RefreshBoostButton();
	}

	TileEntity GetCombinerEntity(bool ignoreIfDead)
	{
		// Get the combiner
		var combinerTemplate = (this.DeployCombinerButton == null) ? null : this.DeployCombinerButton.Combiner;
		if (combinerTemplate != null)
		{
			// Looks the combiner up among offensive units by its template id; with ignoreIfDead,
			// health at or below 0.001 counts as absent.
			var entity = World.GetOffensiveUnitById(combinerTemplate.id);
			if (entity != null)
			{
				var hp = entity.Status.Health;
				if (!ignoreIfDead || hp > 0.001f)
				{
					return entity;
				}
			}
		}

		return null;
	}

	void BuildCombinerButton()
	{
		if (this.DeployCombinerButton != null)
		{
			var active = false;
			// The button shows only when the Combiners feature flag is on and the attacker has a
			// combiner template.
			if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.Combiners))
			{
				// Set the combiner
				var combinerTemplate = World.AttackerState.Combiner;
				if (combinerTemplate != null)
				{	
					this.DeployCombinerButton.SetCombiner(World, combinerTemplate);
					this.DeployCombinerButton.OnClick = OnDeployButtonClick;
					this.DeployCombinerButton.OnPress = OnDeployButtonPress;
					active = true;
				}
			}
			this.DeployCombinerButton.gameObject.SetActive(active);
		}
	}

	public void ChangeBoost(BattleDeployButton btn)
	{
		// Bound as the boost button's click only before the battle starts.
		BoostSelectorDialog.Show(OnBoostSelected);
	}

	void OnBoostSelected(BattleBoost boost)
	{
		var available = World.AttackerState.GetAvailableBoosts();
		// If the chosen boost is not in the list, the index keeps its old value.
		for (var i = 0; i < available.Count; i++)
		{
			var b = available[i];
			if (b.boost == boost)
			{
				this.selectedBoostIndex = i;
				break;
			}
		}

		this.RefreshBoostButton();
	}

	public void NextBoost()
	{
		this.selectedBoostIndex++;
		this.RefreshBoostButton();
	}

	public void PrevBoost()
	{
		this.selectedBoostIndex--;
		this.RefreshBoostButton();
	}

	void RefreshBoostButton()
	{
		var available = World.AttackerState.GetAvailableBoosts();


		// Returns early and hides the container when no boost can be used; selectedBoostIndex is
		// then left as it was.
		if (available.Count == 0 || !World.AttackerState.CanSpendBoost())
		{
			if (this.DeployBoostContainer != null) this.DeployBoostContainer.SetActive(false);
			return;
		}

		// Wraps by one step. With 3 boosts, index 3 becomes 0 and index -1 becomes 2.
		if (this.selectedBoostIndex >= available.Count)
		{
			this.selectedBoostIndex = 0;
		}

		if (this.selectedBoostIndex < 0)
		{
			this.selectedBoostIndex = available.Count - 1;
		}

		var boost = available[this.selectedBoostIndex];
		if (this.DeployBoostContainer != null) this.DeployBoostContainer.SetActive(true);
		if (this.DeployBoostButton != null) this.DeployBoostButton.SetBoost(this.World, boost.boost);

		if (Session.HasProfile) {
			// The selected boost's id is recorded in the squads' battle setups.
			Session.Instance.Profile.Squads.UpdateBattleSetups(boost.boost.id);
		}
	}

	void BuildSpellBar()
	{
		this.spellBarInvalidated = false;

		if (ManaBar)
		{
			ManaBar.Populate(World);
		}
	}

	void OnDeployButtonClick(BattleDeployButton btn)
	{
		// Boost and combiner buttons become selected only if they were the clicked button and can
		// deploy, so clicking anything else deselects them.
		if (this.DeployBoostButton != null) this.DeployBoostButton.SetSelection(btn == this.DeployBoostButton && this.DeployBoostButton.CanDeploy());
		if (this.DeployTroopButtons != null)
		{
			// A clicked non-troop button passes CanSelectButton, so every troop button is
			// deselected. A click on an unselectable troop button leaves the troop selection
			// unchanged.
			if (CanSelectButton(btn))
			{
				foreach (var b in this.DeployTroopButtons)
				{
					b.SetSelection(btn == b);
				}
			}
		}

		if(this.DeployTechniqueButtons != null && CanSelectButton(btn))
		{
			// For a clicked troop button no technique button equals btn, so every technique button
			// is deselected and target mode ends.
			SelectTechniqueButton(btn.TroopTemplate, btn);
		}

		if (this.DeployCombinerButton != null) this.DeployCombinerButton.SetSelection(btn == this.DeployCombinerButton && this.DeployCombinerButton.CanDeploy());
		if (this.CombinerHud != null) this.CombinerHud.SetSelection(btn);
		if (combinerCam) {
			combinerCam.OnTechniqueButton(btn as DeployTechniqueButton);
		}
	}

	/// <summary>
	/// A press on a deploy button starts a drag: its preview follows the pointer (a technique's
	/// marks its unit), and the release deploys at the pointer, unless it ends over the HUD, which
	/// cancels it.
	/// </summary>
	void OnDeployButtonPress(BattleDeployButton btn, bool pressed)
	{
		if (pressed)
		{
			// Any earlier preview for this button is cancelled before the new one is stored, so
			// each button has at most one.
			RemoveDeployVFX(btn, false);
			deployVFX[btn] = CreateDeployVFX(btn);
		}
		else if (!CanSelectButton(btn) || btn.DeployBlockedByUI(false))
		{
			RemoveDeployVFX(btn, false);
		}
		else
		{
			DeployFromButton(btn, true);
		}
	}

	DeployRadiusView CreateDeployVFX(BattleDeployButton btn)
	{
		// Returns null when there is no world view or the button cannot deploy. The null is still
		// stored and later ignored.
		if (!WorldView.Current || btn.HaveSpent || !btn.CanDeploy() || !CanSelectButton(btn))
		{
			return null;
		}

		var techniqueButton = btn as DeployTechniqueButton;
		if (techniqueButton != null)
		{
			// A technique preview marks its unit's centre rather than a deploy radius.
			return techniqueButton.TroopEntity == null ? null : DeployTroopTargetView.Create(techniqueButton.TroopEntity.CenterPosition);
		}
		if (btn == this.DeployBoostButton)
		{
			return DeployBoostRadiusView.Create(this.DeployBoostButton.Boost);
		}
		if (btn == this.DeployCombinerButton)
		{
			return DeployTroopRadiusView.Create(this.DeployCombinerButton.Combiner);
		}
		return DeployTroopRadiusView.Create(btn.TroopTemplate);
	}

	bool DeployFromButton(BattleDeployButton btn, bool withOffset)
	{
		Logger.LogCh("troops", "Attempting to deploy from " + btn);

		if (Session.Exists)
		{
			// The current prompt can veto any deploy.
			var prompt = Session.Instance.Prompts.GetCurrent();
			if (prompt != null && prompt.BlocksDeployment())
			{
				Logger.LogCh("troops", "Blocked by " + prompt);

				return false;
			}
		}

		Vector2 deployPosition;
		if (WorldView.Current) 
		{
			Vector3 v = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, withOffset);
			deployPosition = new Vector2(v.x, v.y);
		} else {
			// With no world view a fixed point is used in place of the pointer.
			deployPosition = new Vector2(20.0f, 20.0f);
		}

		// The second argument is true for taps and false for drags.
		bool ret = btn.TryDeploy(deployPosition, !withOffset);
		Logger.LogCh("troops", "Deploy success: " + ret);
		RemoveDeployVFX(btn, ret);

		if (ret) {
			if (ChangeTroopButton != null)
			{
				ChangeTroopButton.SetActive(false);
			}
			
			//Only select a new troop if it is a troop or normal ability
			var troopAbility = btn is DeployTechniqueButton && (btn as DeployTechniqueButton).TroopTemplate == null;
			if(btn is DeployTroopButton || !troopAbility) 
			{
				SelectNextTroopButton(btn as DeployTroopButton);
				timeSinceAbilitiesVoice = 0f;
			}
		}
		

		return ret;
	}

	void SelectNextTroopButton(DeployTroopButton justDeployed)
	{
		// Scans from the just-deployed button to the end, then wraps around to the start. With 4
		// buttons and index 2, the order is 2, 3, 0, 1, and the first selectable button is
		// selected; a button that is still selectable therefore stays selected.
		var startIdx = justDeployed != null ? this.DeployTroopButtons.IndexOf(justDeployed) : 0;
		if (startIdx == -1) startIdx = 0;

		var found = false;
		for (var i = startIdx; i < this.DeployTroopButtons.Count; i++)
		{
			found = TrySelectTroopButton(this.DeployTroopButtons[i], found);
		}

		for (var i = 0; i < startIdx; i++)
		{
			found = TrySelectTroopButton(this.DeployTroopButtons[i], found);
		}

		// The boost button is always deselected afterwards.
		if (this.DeployBoostButton != null) this.DeployBoostButton.SetSelection(false);
	}

	/// <summary>
	/// Threads the "already selected" flag: only the first selectable button in scan order is
	/// selected, and every later one is deselected. A null button passes the flag through.
	/// </summary>
	bool TrySelectTroopButton(DeployTroopButton button, bool selected)
	{
		if (button == null) return selected;
		if (!selected && CanSelectButton(button))
		{
			button.SetSelection(true);
			return true;
		}
		else
		{
			button.SetSelection(false);
			return selected;
		}
	}

	public void ChangeTroopsClicked()
	{
		WorldSetup setup = World.Setup;

		BattleSetupTroopSelector squadSelector = BattleSetupTroopSelector.Show(setup.TroopsAvailable, setup.Shuttle, null, 0, null);
		// On confirm the selection is copied into the world setup and the attacker state is told.
		// The troop bar is rebuilt on the next Update, and PvP battles tag the analytics event
		// with their battle id.
		squadSelector.OnConfirm = () =>
		{
			squadSelector.PopulateToBattleWorldSetup(setup);
			World.AttackerState.SetupTroopChanged();

			troopBarInvalidated = true;

			Dictionary<string, string> eventProperties = null;
			if (setup is PVPWorldSetup)
			{
				eventProperties = new Dictionary<string, string>();
				eventProperties.Add("transaction_id", (setup as PVPWorldSetup).battleId);
			}
			Analytics.TrackEvent("pvp.troop.select", eventProperties);
		};
		Analytics.TrackEvent("app.view", "app_funnel_page", "battle_select_troop");
	}

	private void CheckAbilities()
	{
		TileEntity cheapestTroopAbility = null;
		int cheapestAbilityManaCost = int.MaxValue;

		bool newlyReady = false;
		int oldAbilitiesReady = abilitiesReady;
		// abilitiesReady keeps its value between frames, so the voice fires only when the count
		// goes from 0 to above 0 and more than 2 seconds have passed since the last deploy.
		abilitiesReady = 0;
		foreach(var btn in DeployTechniqueButtons)
		{
			if(btn.CanDoAbility(null))
			{
				abilitiesReady++;
				// We need to figure out which of our 'currently available' abilities is the cheapest
				if (btn.TroopEntity != null &&
					btn.TroopEntity.Technique != null)
				{
					// Picks the cheapest ready ability; ties keep the earlier button. For costs 30
					// and 20, the 20 is chosen.
					if (cheapestTroopAbility == null ||
						btn.TroopEntity.Technique.GetManaCost() < cheapestAbilityManaCost)
					{
						cheapestAbilityManaCost = btn.TroopEntity.Technique.GetManaCost();
						cheapestTroopAbility = btn.TroopEntity;
					}
				}
			}
			else
			{
				 // A spent button that cannot act has its preview cancelled.
				 if (btn.HaveSpent)
				 {
				 	RemoveDeployVFX(btn, false);
				 }
			}
		}

		if(oldAbilitiesReady == 0 && abilitiesReady > 0)
		{
			newlyReady = true;
		}

		if(newlyReady && timeSinceAbilitiesVoice > 2.0f)
		{
			FactionUtils.PostSoundEvent("abilities_ready", true);
		}
		
		// With auto-select on and no unit selected, the cheapest ready unit is selected.
		if(cheapestTroopAbility != null && GameFeatures.Instance.TechniqueTap_AutoSelect &&
		   techniqueTapController != null && techniqueTapController.GetSelectedUnit() == null)
		{
			SetSelectedTroop(cheapestTroopAbility);
		}
	}

	private void RemoveDeployVFX(BattleDeployButton btn, bool deployed)
	{
		// Finishes a live preview as deployed or cancelled and nulls its entry, keeping the key,
		// so a repeated call does nothing.
		if(btn != null && deployVFX.ContainsKey(btn) && deployVFX[btn] != null)
		{
			if(deployed)
			{
				deployVFX[btn].Deployed();
			}
			else
			{
				deployVFX[btn].Cancelled();
			}
			deployVFX[btn] = null;
		}
	}

	private bool TryToSelectTroopAtMousePoint()
	{
		if (techniqueTapController != null)
		{
			Vector3 mousePosition3D = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition);

			TileEntity closestEntity = null;
			float closestSqrDist = float.MaxValue;
			
			// Finds the ready unit nearest the tap by squared distance in deploy space.
			foreach(var btn in DeployTechniqueButtons)
			{
				if(btn.CanDoAbility(null))
				{
					TileEntity troopEntity = btn.TroopEntity;

					float distance = (troopEntity.CenterPosition - mousePosition3D).sqrMagnitude;
					if(distance < closestSqrDist)
					{
						closestSqrDist = distance;
						closestEntity = troopEntity;
					}
				}
			}

			if(closestEntity != null)
			{
				float selectRadius = GameFeatures.Instance.TechniqueTap_SelectRadius;
				// Compared squared: a radius of 2 accepts squared distances below 4.
				if(closestSqrDist < selectRadius * selectRadius)
				{
					TileEntity currentlySelected = techniqueTapController.GetSelectedUnit();
					if(currentlySelected != null)
					{
						if(currentlySelected.Technique.HasTechnique())
						{
							// If the current selection's technique can target allies, it returns
							// false so the tap can go to TryDeployTechnique as a cast on that
							// ally.
							if(currentlySelected.Technique.CanTargetAllies())
							{
								return false;
							}
						}
					}

					SetSelectedTroop(closestEntity);
					return true;
				}
			}
		}
		return false;
	}

	private void UpdateSelectedTroopTechnique(TileEntity selectedTroop)
	{
		// Any non-null troop enters target mode. The info tip is shown here but not hidden on
		// null.
		bool enableTargetMode = selectedTroop != null;

		if(selectedTroop != null && this.TechniqueInfoTip != null)
		{
			this.TechniqueInfoTip.SetTroopTechnique(selectedTroop);
			this.TechniqueInfoTip.gameObject.SetActive(true);
		}

		if(targetModeEnabled != enableTargetMode)
		{
			targetModeEnabled = enableTargetMode;
			GameObjectUtils.SetActiveIfExists(TargetModeOverlay, targetModeEnabled);
			GameObjectUtils.SetActiveIfExists(TargetTip, targetModeEnabled);
			GameObjectUtils.SetActiveIfExists(DeployModeOverlay, !targetModeEnabled);
		}
		// The director is told on every call, even when the overlays did not change.
		director.DraggingSpellChange(enableTargetMode);

	}

	private void OnClassIdsSet()
	{
		// Allowed troop classes changed, so the troop selection is recomputed from the first
		// button.
		SelectNextTroopButton(null);
	}

	private float mouseDownTime = 0f;
	private bool pressing = false;
	private Vector3 mouseDownPosition;
	/// <summary>
	/// Count of ready abilities from the previous CheckAbilities call.
	/// </summary>
	private int abilitiesReady = 0;
}
