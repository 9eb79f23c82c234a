/*
 * Shows a troop template's details. Show loads the prefab and stores the template. Start, which
 * Unity runs after Show returns, fills the header (name, power, class, level bar and stars), the
 * bio tab, and the info tab (ability name, description, level, icon and four stats) before calling
 * the base Start. Most widgets are filled only when assigned, and parts that depend on a troop
 * class or technique are hidden when that class or technique is missing. The workshop and 3D view
 * buttons open other dialogs for the same template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopInfoDialog : BaseDialog
{	
	[Serializable]
	private struct HeaderContent
	{
		public UILabel nameLabel;
		public TroopSelectorGridItem troopSelector;
		[SymbolInternal] public TroopStarComponent troopStarComponent;
		public BarSymbol barSymbol;
		public UILabel currentLevel;
		public UILabel nextLevel;
		public UILabel powerAmount;

		[SymbolInternal] public UISprite troopClassIcon;
		public UILabel troopClassName;
        public UILabel troopClassDescription;
	}
	
	[Serializable]
	private struct BioTab
	{
		public UILabel description;
	}

	[Serializable]
	private struct InfoTab
	{
		public UILabel abilityTitle;
        public UILabel abilityDescription;
		public UILabel abilityLevel;
		public UIScalingSprite abilityIcon;
		
		public StatsUpgradeComponents statsUpgradeComponents;
	}
	
	/// <summary>
	/// Four stat rows, each filled by ModifyStatsUpgradeComponents with a value and no before-value
	/// or arrow.
	/// </summary>
	[Serializable]
	private struct StatsUpgradeComponents
	{
		public StatUpgradeSymbol health;
		public StatUpgradeSymbol damageSec;
		public StatUpgradeSymbol range;
		public StatUpgradeSymbol speed;
	}

	[SerializeField] private SATabbedUI tabs;

	[SerializeField] private HeaderContent headerContent;
	[SerializeField] private BioTab bioTab;
	[SerializeField] private InfoTab infoTab;

    /// <summary>
    /// Set by Show right after the prefab is added; every setup step in Start reads it.
    /// </summary>
    private TroopTemplate template;

	public static TroopInfoDialog Show(TroopTemplate troop)
	{
		var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.troopInfoDialog) as GameObject;
		var dialog = RootUI.AddDialogPrefab<TroopInfoDialog>(prefab);

		dialog.template = troop;

		return (dialog);
	}

	/// <summary>
	/// The troop's workshop upgrade: its next stage, or the one under way.
	/// </summary>
	public void WorkshopClicked()
	{
		WeaponUpgradeDialog.Show(template.troopUpgradePath);
	}

	/// <summary>
	/// The troop in 3D, among the player's troops.
	/// </summary>
	public void ViewClicked()
	{
		CharacterDetailDialog.Show(template, Session.Instance.Profile.Troops.GetTroopsUnlocked());
	}

	protected override void Start()
	{
        SetupTroopProfileImage(headerContent.troopSelector);
		
		SetUpLabels();
		SetUpTroopClassIcon();
		SetUpTechniqueIcon();
		SetUpStatsUpgradeComponents();
		
		SetUpProgressBar();
		SetUpStars();
		
		base.Start();
	}

	//	Set the image in the troop selector grid item equal to the player troop
	private void SetupTroopProfileImage(TroopSelectorGridItem troopUI)
	{
		troopUI.Setup(this.template, null, new TroopSelectorGridItemParameters());
		// Names the grid item by its power counted down from 1,000,000 and padded to seven digits.
		// For example, power 2500 gives 0997500, so names compared as text put stronger troops
		// first.
		troopUI.name = (1000000 - TroopUtils.GetTroopPower(this.template)).ToString("0000000");
	}
	
	private void SetUpLabels()
	{
		//	Set the troop name
		if (headerContent.nameLabel != null)
		{
			headerContent.nameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(template));
		}

        if (headerContent.powerAmount != null)
        {
            headerContent.powerAmount.text = TroopUtils.GetTroopPower(this.template).ToString();
        }

		if (bioTab.description != null)
		{
			bioTab.description.text = Lang.Tran(TroopUtils.GetDescriptionLong(this.template));
		}

		if (infoTab.abilityTitle != null)
		{
			TechniqueTemplate titleTechnique = EntityConfigUtils.GetTechnique(this.template);
			// The title is empty when the troop has no technique.
			infoTab.abilityTitle.text = titleTechnique != null ? Lang.Tran(titleTechnique.name) : string.Empty;
		}
		
		//	Set the ability description
		if (infoTab.abilityDescription != null)
		{
			TechniqueTemplate technique = EntityConfigUtils.GetTechnique(template);
			// A null level falls back to level 1 for the description. The level label below shows
			// nothing in that case.
			int? level = ConfigUtils.GetUsersCurrentTechniqueLevel(template);
			TechniqueLevelTemplate techniqueLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, level ?? 1);

			infoTab.abilityDescription.text = EntityStatDisplayUtils.TranslateDescription(technique, techniqueLevel, template);
		}

		//	Set the ability level
		if (infoTab.abilityLevel != null)
		{
			infoTab.abilityLevel.text = GetCurrentTechniqueLevelString( );
		}
	}

	//	Set the technique's current level
	private string GetCurrentTechniqueLevelString()
	{
		int? level = ConfigUtils.GetUsersCurrentTechniqueLevel(template);
		if (level != null)
		{
			return Lang.Tran("technique-upgrade-level", new Dictionary<string, string> { { "level", level.Value.ToString() } }, "Level [level]");
		}

		return string.Empty;
	}
	
	private void SetUpTroopClassIcon()
	{
		// This needs a template, a troop class and a class icon. Otherwise the class icon, name
		// and description are all hidden.
		bool hasTroopClass = template != null && TroopUtils.GetTroopClass(template) != null && TroopUtils.GetTroopClass(template).icon != null;
		GameObjectUtils.SetActiveIfExists(headerContent.troopClassIcon, hasTroopClass);
		GameObjectUtils.SetActiveIfExists(headerContent.troopClassName, hasTroopClass);
        GameObjectUtils.SetActiveIfExists(headerContent.troopClassDescription, hasTroopClass);

        if(hasTroopClass)
        {
            TroopClass tc = TroopUtils.GetTroopClass(template);
            if(headerContent.troopClassName != null)
            {
                headerContent.troopClassName.text = Lang.Tran(tc.name);
            }
            if(headerContent.troopClassDescription != null)
            {
                headerContent.troopClassDescription.text = Lang.TranDesc(tc.name);
            }
            ResourceLoader.Instance.LoadInto(headerContent.troopClassIcon, tc.icon, true);
        }
	}
	
	private void SetUpTechniqueIcon()
	{
		bool hasTechnique = template != null && EntityConfigUtils.GetTechnique(template) != null && EntityConfigUtils.GetTechnique(template).icon != null;
		GameObjectUtils.SetActiveIfExists(infoTab.abilityIcon, hasTechnique);
		
		//	Set the ability technique icon
		if (hasTechnique)
		{
			ResourceLoader.Instance.LoadInto(infoTab.abilityIcon, EntityConfigUtils.GetTechnique(template).icon, false);
		}
	}

	private void SetUpStatsUpgradeComponents()
	{
		string netDamagePostfix = string.Empty;
		if (template != null)
		{
			EntityCombatAbilitiesTemplate combatAbilitiesTemplate = EntityTemplateCommonUtils.GetCombatAbilities(template);
			if (combatAbilitiesTemplate != null)
			{
				if (combatAbilitiesTemplate.abilities != null && combatAbilitiesTemplate.abilities.Length > 0)
				{
					EntityOffensiveAbilityTemplate offensiveAbilitiesTemplate = combatAbilitiesTemplate.abilities[0];
					// A negative minimum damage marks a healer, and its damage stat is renamed to
					// health per second. Only the first ability is checked.
					if (offensiveAbilitiesTemplate != null && offensiveAbilitiesTemplate.damage != null && offensiveAbilitiesTemplate.damage.min < 0f)
					{
						// this is a healer!
						netDamagePostfix = Lang.Tran("troop-info-hps", "HEALTH PER SECOND");
					}
				}
			}

			ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.health, StringUtils.AddCommasToNumber(template.hp));
			// The damage row shows the template's damage multiplier to one decimal. For
			// non-healers the name override is empty, so the row keeps its own name.
			ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.damageSec, StringUtils.AddCommasToNumber(template.damageMultiplier, 1), netDamagePostfix);
			ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.range, GetRangeDescriptionText());
			ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.speed, StringUtils.AddCommasToNumber(TroopUtils.GetSpeed(template), 1));
		}
	}
	
	//	Set up the StatUpgradeSymbol
	private void ModifyStatsUpgradeComponents(StatUpgradeSymbol symbol, string value, string optionalName = "")
	{
		//	Set the stat name where passed
		if (!string.IsNullOrEmpty(optionalName))
		{
			symbol.StatName = optionalName;
		}

		// Only the current value is shown, with no before-value and no arrow.
		symbol.StatBeforeValue = string.Empty;
		symbol.StatAfterValue = value;
		symbol.DisplayArrowSprite = false;
	}

	private string GetRangeDescriptionText()
	{
		TroopClass troopClass = TroopUtils.GetTroopClass(template);
		if (troopClass == null)
		{
			return string.Empty;
		}
		// The range description's text form builds the lookup key and is also the fallback text.
		string key = troopClass.rangeDescription.ToString();
		return Lang.Tran("troop-range-description-" + key, key);
	}

    private void SetUpProgressBar()
	{
		// Levels of 0 or less are shown one higher, so stored level 0 shows as 1. The next level
		// below is shifted the same way so the two numbers stay consistent.
		int level = template.level <= 0 ? template.level + 1 : template.level;
		headerContent.currentLevel.text = level.ToString();
		
		// This branch needs a next level to exist and the max-level cap not to be reached.
		// Otherwise the next level is blank and the bar is empty.
		if (TroopUtils.GetNextLevel(template) != null && TroopUtils.IsTroopAtMaxLevelCap(template) == false)
		{
			UserProfile profile = Session.Instance.Profile;
			PlayerTroops playerTroops = profile.Troops;
			com.torvinex.wolf.model.TroopLevelTO playerTroopLevel = playerTroops.GetTroopLevelByUpgradePathId(template.troopUpgradePath_id);
			
			int nextLevel = template.level <= 0 ? TroopUtils.GetNextLevel(template).level + 1 : TroopUtils.GetNextLevel(template).level;
			headerContent.nextLevel.text = nextLevel.ToString();
			
			// The XP comes from the player's progress on this troop's upgrade path, not from the
			// template.
			int playerCurrentXp = TroopUtils.GetEffectiveXp(playerTroopLevel);
			int nextLevelXp = TroopUtils.GetNextLevel(template).xpRequired;
			//	Avoid dividing by zero
			nextLevelXp = Math.Max(nextLevelXp, 1);
			
			// For example, 150 XP toward a level needing 600 XP gives 0.25 of a full bar of 1.0.
			float progress = (float)playerCurrentXp / (float)nextLevelXp;
			headerContent.barSymbol.SetValue(progress, 1.0f);
		}
		else
		{
			headerContent.nextLevel.text = string.Empty;
			headerContent.barSymbol.SetValue(0, 1.0f);
		}
	}
	
	private void SetUpStars()
	{
		// Stars are drawn only when the star component is assigned. When a template is set, they
		// come from the template itself.
		if (headerContent.troopStarComponent != null)
		{
			if (template != null)
			{
				headerContent.troopStarComponent.SetTroop(template, false);
			}
			else
			{
				TroopUpgradePath troopUpgradePath = template.troopUpgradePath;
				if(troopUpgradePath != null)
				{
					headerContent.troopStarComponent.SetStars(troopUpgradePath.troopStars, false);
				}
			}
		}
	}
}
