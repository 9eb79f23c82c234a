using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// Show the UI for a combiner, called from a BattleCombinerMap.
public class BattleCombinerHud : WorldDependent {
	/// Combiner technique buttons and triggers.
	public List<DeployTechniqueButton> DeployAbilityButtons;

	/// Who is this HUD for?
	public TileEntity CombinerEntity { get; private set; }

	/// Fiddle with the UI.
	[SerializeField] private UILabel CombinerName;
	/// Fiddle with the UI.
	[SerializeField] private UILabel TechniqueName;
	[SerializeField] private UILabel TechniqueDescription;
	/// Fiddle with the UI.
	[SerializeField] private UILabel TechniqueCooldown;
	[SerializeField] private GameObject Tooltip;

	[SerializeField] private UISlider healthBar;
	/// Takes damage first, then animates down to value of healthBar
	[SerializeField] private UISlider damageHealthBar;
	
	const float DAMAGE_DELAY = 0.5f;
	const float DAMAGE_MODIFIER = 0.25f;
	private float damagePauseTime = 0f;

	[SerializeField] private TroopStarComponent Stars;
	[SerializeField] private WeakTextureUISpriteLink portrait;

	[SerializeField] private GameObject DeployAnimation;

	/// Was this combiner just deployed?
	private bool hasBeenAlive = false;

	/// Current level we are at.
	private CombinerLevelTemplate levelTemplate = null;

	/// Current star level we are at.
	private CombinerStarLevelTemplate starLevelTemplate = null;

	/// Current stats for this combiner.
	private CombinerIdentity identity = null;

	/// Call when one of buttons are pressed
	public System.Action<BattleDeployButton> OnClick;

	/// <summary>
	///   Wake up and get ready to show our button.
	/// </summary>
	private void Awake() {
		if (healthBar != null) {
			// Starts full with the trailing bar empty until Setup copies the current health into
			// it.
			healthBar.value = 1f;
		}
		if (damageHealthBar != null) {
			damageHealthBar.value = 0f;
		}
	} // Awake 


	/// <summary>
	///   Set which combiner we are showing for and prepare our UI.
	/// </summary>
	public void Setup(TileEntity combiner) {
		GameObjectUtils.SetAllActive(false, DeployAbilityButtons.ToArray());
		
		CombinerEntity = combiner;

		if (CombinerEntity != null) {
			// These subscriptions are removed in OnDestroy; calling Setup twice with different
			// entities would leave the earlier ones attached.
			CombinerEntity.Status.HealthChanged += HandleHealthChanged;
			CombinerEntity.Owner.OwnedEntityReceivedAttack += HandleOwnedEntityReceivedAttack;
			// In case it was already injured before setup
			HandleHealthChanged(CombinerEntity.Status);

			// Limit damage bar to current health value in case the object has been injured since BattleDeployHud was created.
			if (damageHealthBar && healthBar) {
				// Runs after the health sync so the trailing bar starts at current health and does
				// not animate old damage.
				damageHealthBar.value = healthBar.value;
			}

			levelTemplate = CombinerEntity.Template as CombinerLevelTemplate;
			if (levelTemplate != null) {
				starLevelTemplate = CombinerUtils.GetStarLevelTemplate(levelTemplate);
				identity = levelTemplate.combiner;

				// The UI is only filled when both the star level and identity resolve; otherwise
				// the buttons stay hidden.
				if (starLevelTemplate != null && identity != null) {
					SetupCombiner();
				}
			}
		}
	} // Setup


	/// Called every frame.
	private void Update() {
		// The trailing bar only drains after the pause set by the last hit has passed.
		if (damageHealthBar && healthBar && damageHealthBar.value > healthBar.value && Time.time > damagePauseTime) {
			// It drains a quarter of the bar per second, e.g. from 0.8 to 0.5 takes 1.2 seconds,
			// and never goes below health.
			float damageFraction = damageHealthBar.value - Time.deltaTime * DAMAGE_MODIFIER;
			damageHealthBar.value = Mathf.Max(healthBar.value, damageFraction);
		}
	}


	/// <summary>
	///   Called when this object is destroyed.
	/// </summary>
	private void OnDestroy() {
		if (CombinerEntity != null) {
			CombinerEntity.Status.HealthChanged -= HandleHealthChanged;
			CombinerEntity.Owner.OwnedEntityReceivedAttack -= HandleOwnedEntityReceivedAttack;
		}
	} // OnDestroy 


	/// <summary>
	///   Setup this combiner.
	/// </summary>
	private void SetupCombiner() {
		if (CombinerName != null) {
			// Set the name
			CombinerName.text = Lang.Tran(EntityTemplateCommonUtils.GetName(levelTemplate), null);
		}
		UpdateSelectedTechnique(null);

		// Show the stars
		if (Stars != null) {
			Stars.SetStars(levelTemplate.stars);
		}
		

		if (portrait) {
			portrait.MainTextureGUID = identity.battleHUDSprite_id;
			portrait.Repopulate();
		}

		// Setup the techniques.
		for (int i = 0; i < starLevelTemplate.techniques.Length; ++ i) {
			// Extra techniques beyond the available buttons are ignored, and null entries leave
			// their button hidden.
			if (i < DeployAbilityButtons.Count) {
				DeployTechniqueButton battleDeployButton = DeployAbilityButtons[i];
				TechniqueTemplate technique = starLevelTemplate.techniques[i];
				if (technique != null) {
					GameObjectUtils.SetActiveIfExists(battleDeployButton, true);
					if (battleDeployButton != null) {
						battleDeployButton.TechniquePressChanged = UpdateSelectedTechnique;
						battleDeployButton.SetCombiner(levelTemplate, technique);
						// Clicks are routed through here only if OnClick was set before Setup.
						if (OnClick != null) {
							battleDeployButton.OnClick = OnSelectTechnique;
						}
					}
				}
			}
		}
	} // SetupCombiner 


	public void SetSelection(BattleDeployButton btn) {
		for (int i = 0; i < DeployAbilityButtons.Count; ++ i) {
			DeployTechniqueButton deployTechniqueButton = DeployAbilityButtons[i];
			if (deployTechniqueButton != null) {
				// Exactly the passed button becomes selected; passing null clears all.
				deployTechniqueButton.SetSelection(btn == deployTechniqueButton);
			}
		}
	}
	
	private void OnSelectTechnique(BattleDeployButton btn) {
		var deployButton = btn as DeployTechniqueButton;
		// Assumes the button is a DeployTechniqueButton; any other type throws here.
		var ability = deployButton.Technique;
		
		if(ability != null) {
			// The tooltip is shown only when the pressed button was not already selected, so a
			// second press hides it.
			GameObjectUtils.SetActiveIfExists(Tooltip, !deployButton.Selected);

			if (TechniqueName != null) {
				TechniqueName.text = Lang.Tran(ability.name);
			}

			if (TechniqueDescription != null) {
				TechniqueDescription.text = EntityStatDisplayUtils.TranslateDescription(ability, levelTemplate);
			}

			if (TechniqueCooldown != null) {
				TechniqueCooldown.text = StringUtils.AddCommasToNumber(ability.cooldownSeconds);
			}
		}
		
		if (OnClick != null) {
			OnClick(btn);
		}
	}


	/// <summary>
	///   Called when the button may need to be updated due to selection.
	/// </summary>
	private void UpdateSelectedTechnique(TileEntity selected) {
		GameObjectUtils.SetActiveIfExists(Tooltip, false);
	} 

	/// <summary>
	///   Called when our combiner takes in injury.
	/// </summary>
	private void HandleHealthChanged(EntityStatus status) {
		if (status != null && healthBar != null) {
			// Track that we were alive at some point.
			hasBeenAlive = status.Alive ? true : hasBeenAlive;

			// Display update
			if (hasBeenAlive) {
				float fraction = status.HealthRatio;
				healthBar.value = fraction;
			}
		}
	}

	private void HandleOwnedEntityReceivedAttack(AttackData attackData) {
		if (attackData != null) {
			// Hits the combiner deals itself do not reset the pause; any other attack on the
			// owner's entities delays the trailing bar by half a second.
			if (attackData.Attacker != CombinerEntity) {
				damagePauseTime = Time.time + DAMAGE_DELAY;
			}
		}
	}

	/// When combiner deployed, play animation on deploy button (if has one)
	public void ShowDeployAnimation(bool state) {
		GameObjectUtils.SetActiveIfExists(DeployAnimation, state);
	}
}
