/*
 * Drives a HUD button that deploys one troop template into the battle and shows its technique
 * tooltip. SetTroop fills the labels, portrait, class icon, tooltip and faction overlays. It also
 * resets a button spent earlier and spends it again if the attacker already used this troop.
 * TryDeploy rejects blocked tiles, finds a deployable position near the tap, spends the button,
 * queues the deploy with the technique level and may spawn an entrance visualiser. Spend shrinks
 * the button, slides it to its deployed position and then deactivates it. The tooltip opens on
 * press and closes on a left mouse release.
 */
using UnityEngine;
using System;
using System.Linq;

using com.torvinex.wolf.config;

public class DeployTroopButton : BattleDeployButton, Symbolic
{
    /// <summary>
    /// A group of overlays is switched on only when the named faction's seeded troops include one
    /// on the same upgrade path as this button's troop. The faction name is compared ignoring case.
    /// </summary>
    [Serializable]
    public class FactionOverlay
    {
        public string FactionName;
        public GameObject[] Overlays;
    }

    /// <summary>
    /// While set, Update closes the tooltip on any left mouse release.
    /// </summary>
    private bool toolTipVisible = false;

    [SerializeField] private ButtonSymbol ToolTipButton;
    [SerializeField] private GameObject toolTip;
    [SerializeField] private UILabel toolTipHeader;
    [SerializeField] private UILabel toolTipBody;

    public UIScalingSprite TroopSprite;
    public UISprite TroopClassSprite;
    
    public GameObject DeployEffectPrefab;

    public Animation SpentAnimation;
    
    public GameObject[] InternalReadyToDragOverlays;
    public GameObject[] InternalDraggingOverlays;
    public FactionOverlay[] InternalFactionOverlays;
    public GameObject SelectedOverlay;
    
    // New elements
    [SerializeField] private UILabel NameLabel;
    [SerializeField] private UILabel LevelLabel;

    /// <summary>
    /// Passed to the deploy input and used to pick the tooltip's level description.
    /// </summary>
    private int techniqueLevel;
    
    public GameObject CancelButton;
    
    BattleDirector director;

    /// <summary>
    /// Overlays start in the ready-to-drag state and the tooltip starts hidden.
    /// </summary>
    void Start()
    {
        GameObjectUtils.SetAllActive(true, InternalReadyToDragOverlays);
        GameObjectUtils.SetAllActive(false, InternalDraggingOverlays);

        if (ToolTipButton != null)
        {
            ToolTipButton.OnPress += HandleOnPress;
        }

        HideTooltip();
    }

    /// <summary>
    /// CalculateOffsets runs once, from the first SetTroop, so deployedPos is measured from the
    /// layout position before Spend moves the button.
    /// </summary>
    bool hasCalculatedOffsets = false;

    float deployedScale;
    Vector3 deployedPos;

    public void SetTroop(TroopTemplate temp, int index, bool reinforcement, int techniqueLevel)
    {
        TroopTemplate = temp;
        this.techniqueLevel = techniqueLevel;

        if(CancelButton)
        {
            CancelButton.SetActive(false);
        }

        // A spent button is reused here. It is re-enabled, reactivated and snapped by
        // zero-duration tweens to full scale and back to its layout position. Example: layout y 20
        // and offset -50 give deployedPos y -30, and -30 minus -50 returns 20.
        if(HaveSpent)
        {
            HaveSpent = false;
            Button.Enable();
            gameObject.SetActive(true);
            TweenScale.Begin(gameObject, 0f, Vector3.one);
            TweenPosition.Begin(gameObject, 0f, new Vector3(deployedPos.x, deployedPos.y - GameFeatures.Instance.Hud_DeployedTroopButtonPositionVertical, deployedPos.z), false);
            if (TroopSprite != null)
            {
                TroopSprite.color = Color.white;
            }
        }

        SetText(string.Empty, 0);

        if (NameLabel != null)
        {
            if (TroopTemplate != null)
            {
                NameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(TroopTemplate));
            }
            else
            {
                NameLabel.text = string.Empty;
            }
        }

        if (LevelLabel != null)
        {
            LevelLabel.text = TroopTemplate == null ? string.Empty : Lang.Tran("power-n-short", "Power", "" + TroopUtils.GetTroopPower(TroopTemplate).ToString(), "Pwr [Power]");
        }

        SetupTooltip();

        if (Highlight)
        {
            // Highlight keys are one-based, so index 0 gives troop-deploy-1.
            Highlight.SetHighlightKey("troop-deploy-" + (index + 1));
        }

        // HaveSpent is always false at this point after the reset above, so this depends only on
        // having a template.
        if (!HaveSpent && TroopTemplate != null)
        {
            if (TroopSprite != null && TroopTemplate.troopUpgradePath != null && TroopTemplate.troopUpgradePath.troopIdentity != null)
            {
                TroopSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
                ResourceLoader.Instance.LoadInto(TroopSprite, TroopTemplate.troopUpgradePath.troopIdentity.portraitSprite, false);
            }

            if (TroopClassSprite != null)
            {
                if (TroopTemplate != null && TroopUtils.GetTroopClass(TroopTemplate) != null)
                {
                    ResourceLoader.Instance.LoadInto(TroopClassSprite, TroopUtils.GetTroopClass(TroopTemplate).icon, false);
                }
            }

            if(TroopTemplate.troopUpgradePath != null && TroopTemplate.troopUpgradePath.troopIdentity != null)
            {
                TroopIdentityTemplate id = TroopTemplate.troopUpgradePath.troopIdentity;
                ResourceLoader.Instance.LoadAudio(id.id, TroopUtils.GetTroopDepolySFXAsset(id.id), true);
            }
        }

        // The tooltip button appears only for troops that have a technique.
        GameObjectUtils.SetActiveIfExists(ToolTipButton, TroopTemplate != null && EntityConfigUtils.GetTechnique(TroopTemplate) != null);

        if (TroopTemplate != null && TroopTemplate.troopUpgradePath != null)
        {
            TroopClass troopClass = TroopUtils.GetTroopClass(TroopTemplate);

            // The class name and description are preferred. Without a named class, the troop's own
            // name and description fill slots 1 and 2.
            if (troopClass != null && troopClass.name != null)
            {
                SetText(Lang.Tran(troopClass.name), 1);
                SetText(Lang.TranDesc(troopClass.name), 2);
            }
            else
            {
                SetText(Lang.Tran(EntityTemplateCommonUtils.GetName(TroopTemplate)), 1);
                SetText(Lang.Tran(EntityTemplateCommonUtils.GetDescription(TroopTemplate)), 2);
            }
        }

        if (!hasCalculatedOffsets)
        {
            CalculateOffsets();
        }

        if (TroopTemplate != null)
        {
            TileWorld tileWorld = TileWorld.Primary;
            WorldAttackerState tileMatchAttacker = tileWorld.AttackerState;

            // A troop already spent in this battle is spent again, which tweens the button away
            // and deactivates it.
            if (tileMatchAttacker.HasSpentTroop(TroopTemplate))
                Spend();
        }

        // Each overlay group is evaluated on its own, so several groups can be active for the same
        // troop.
        if (InternalFactionOverlays != null && TileWorld.Primary != null && TileWorld.Primary.OffensiveOwner != null && TileWorld.Primary.OffensiveOwner.Faction != null)
        {
            foreach (FactionOverlay faction in InternalFactionOverlays)
            {
                bool found = false;

                foreach (FactionConfig factionConfig in Config.Shared.factionConfigs)
                {
                    if (TroopTemplate != null && String.Compare(factionConfig.id, faction.FactionName, true) == 0 && ArrayUtils.Find(factionConfig.seededTroops, (t) => { return t.troopUpgradePath == TroopTemplate.troopUpgradePath; }) != null)
                    {
                        found = true;
                        break;
                    }
                }

                GameObjectUtils.SetAllActive(found, faction.Overlays);
            }
        }
    }

    /// <summary>
    /// deployedPos adds the vertical deploy offset to the current layout position; deployedScale is
    /// the size Spend shrinks to.
    /// </summary>
    void CalculateOffsets()
    {
        Vector3 levelOffset = base.transform.localPosition;

        deployedScale = GameFeatures.Instance.Hud_DeployedTroopButtonScale;
        deployedPos = new Vector3(levelOffset.x, levelOffset.y + GameFeatures.Instance.Hud_DeployedTroopButtonPositionVertical, levelOffset.z);

        hasCalculatedOffsets = true;
    }

    void Spend()
    {
        HaveSpent = true;

        Vector3 newScale = Vector3.one * deployedScale;
        TweenScale tweenScale = TweenScale.Begin(gameObject, InternalSelectedScaleDuration, newScale);
        tweenScale.method = UITweener.Method.EaseInOut;

        Vector3 newPos = deployedPos;
        // The object is deactivated only when the position tween finishes, so the shrink and slide
        // play out first.
        TweenPosition.Begin(gameObject, InternalSelectedScaleDuration, newPos, false).AddOnFinished(() => gameObject.SetActive(false));

        if (Button != null)
        {
            Button.Disable();
        }

        if (TroopSprite != null)
        {
            TroopSprite.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Returns true only when the troop was queued. The troop goes to the position found near the
    /// tap, which need not be the tapped tile.
    /// </summary>
    public override bool TryDeploy(Vector2 tile, bool withVisualisation)
    {
        if (!HaveSpent)
        {
            TileWorld tileWorld = TileWorld.Primary;

            InputProvider inputProvider = tileWorld.InputProvider;
            WorldAttackerState tileMatchAttacker = tileWorld.AttackerState;

            TileContainer container = tileWorld.Tiles.Get(tile.x, tile.y);

            if (container != null && container.GetWallOrBuildingOrObstacle() != null)
                return false;

            Vector2? pos = tileWorld.Inputs.GetDeployablePositionNear(tile.x, tile.y, TroopTemplate);

            if (tileMatchAttacker.CanSpendTroop(TroopTemplate) && pos.HasValue)
            {
                Spend();

                inputProvider.AddTroopDeploy(pos.Value.x, pos.Value.y, TroopTemplate, techniqueLevel);

                string soundEvent = TroopUtils.GetTroopDeploySoundEvent(TroopTemplate);
                if (!String.IsNullOrEmpty(soundEvent))
                    Sound.PostEvent(soundEvent);
                

                // Skipped on low-performance devices and when no visualiser asset is configured.
                if(withVisualisation && !WolfDevice.IsLowPerformance && Config.UIConfig.troopEntranceVisualiser != null)
                {
                    Model model = EntityModelFactory.Instance.GetModelForAsset(Config.UIConfig.troopEntranceVisualiser, null, false);

                    TroopEntranceVisualiser visualiser = model.GetComponent<TroopEntranceVisualiser>();
                    visualiser.SetEntityTemplate(TroopTemplate);
                    visualiser.SetDeployPosition(new Vector3(pos.Value.x, pos.Value.y, 0));
                    visualiser.Regenerate();
                    visualiser.Deployed();
                }
                

                return true;
            }
        }

        return false;
    }

    void Update()
    {
        UpdateToolTip();
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// Only a press is handled here; closing is left to UpdateToolTip.
    /// </summary>
    protected override void WasPressed(bool pressed)
    {
        if (pressed)
            ShowTooltip();
    }

    public override void SetSelection(bool selected)
    {
        base.SetSelection(selected);

        if (SelectedOverlay != null)
        {
            SelectedOverlay.gameObject.SetActive(Selected);
        }
    }

    public void ShowTooltip()
    {
        toolTipVisible = true;
        GameObjectUtils.SetActiveIfExists(toolTip, true);
    }

    public void SetupTooltip()
    {
        if (TroopTemplate != null && EntityConfigUtils.GetTechnique(TroopTemplate) != null && toolTip != null)
        {
            if(toolTipHeader != null)
            {
                toolTipHeader.text = Lang.Tran(EntityConfigUtils.GetTechnique(TroopTemplate).name);
            }

            if (toolTipBody != null)
            {
                TechniqueTemplate technique = EntityConfigUtils.GetTechnique(TroopTemplate);
                // Falls back to the technique's first level when nothing matches techniqueLevel,
                // or to null if the technique has no levels.
                TechniqueLevelTemplate techniqueLevelTemplate = (EntityConfigUtils.GetTechniqueLevelTemplate(technique, techniqueLevel) ?? technique.techniqueLevels.FirstOrDefault());
                toolTipBody.text = EntityStatDisplayUtils.TranslateDescription(technique, techniqueLevelTemplate, TroopTemplate);
            }
        }
    }

    public void HideTooltip()
    {
        GameObjectUtils.SetActiveIfExists(toolTip, false);
        toolTipVisible = false;
    }

    void UpdateToolTip()
    {
        // Any left mouse release anywhere closes the tooltip while it is visible.
        if (toolTipVisible && Input.GetMouseButtonUp(0))
        {
            HideTooltip();
        }
    }
}
