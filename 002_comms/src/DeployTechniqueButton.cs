/*
 * Drives a HUD button that casts a technique for a troop or combiner already in the battle.
 * SetTroop or SetCombiner picks the template and technique. FixedUpdate then keeps re-finding the
 * live unit by template id, watches troops for death and refreshes availability, the mana cost
 * label and the cooldown fill. CanDoAbility is the shared check used for enabling, selecting and
 * casting. TryDeploy queues the technique on the world's input provider and deselects the button.
 * While the technique-tap feature is on, selection is also mirrored into a TechniqueTapController
 * found under RootUI.
 */
using UnityEngine;
using System;

using com.torvinex.wolf.config;

public class DeployTechniqueButton : BattleDeployButton, Symbolic
{
    public UILabel TransformPointLabel;

    public UIScalingSprite TroopSprite;
    public UILabel LevelLabel;

    public GameObject SelectedOverlay;

    public TileEntity TroopEntity { get; private set; }
    public TechniqueTemplate Technique { get; private set; }

    /// <summary>
    /// Invoked with null after a technique is queued, and when a selected troop's unit dies.
    /// </summary>
    public Action<TileEntity> TechniquePressChanged;

    /// <summary>
    /// CalculateOffsets reads the current local position. If it ran after a tween had moved the
    /// button, all three positions would be measured from the moved spot instead of the layout
    /// spot.
    /// </summary>
    private bool hasCalculatedOffsets = false;

    private float deployedScale;
    private float availableScale;
    private Vector3 deployedPos;
    private Vector3 availablePos;
    private Vector3 startingPos;
    /// <summary>
    /// Cached result of CanDoAbility(null), refreshed by CheckAbilityDeployable. It decides whether
    /// selection is allowed, which position the button slides to, the icon tint and the ready
    /// effect.
    /// </summary>
    private bool abilityDeployable;

    /// <summary>
    /// Once set, UpdateTechniqueAvailability stops, so the disabled button is never re-enabled and
    /// stays shifted aside.
    /// </summary>
    private bool isDead;

    /// <summary>
    /// Set when FixedUpdate finds a troop entity. Death is only checked after this, so a troop that
    /// never appeared is not treated as dead.
    /// </summary>
    private bool wasAlive;

    private TechniqueTapController techniqueTapController;

    public override bool TryDeploy(Vector2 tile, bool withVisualisation)
    {
        // A tap counts only if the technique is usable at all; the tapped point is checked next.
        if (CanDoDragOutAbility())
        {
            TileWorld tileWorld = TileWorld.Primary;

            // The tapped tile is used as is. Unlike troop and combiner deploys, there is no search
            // for a nearby position.
            Vector2? pos = new Vector2?(tile);

            // For techniques that do not target a location, this also requires a valid target
            // entity near the tap and within range.
            if (CanDoAbility(new Vector3(pos.Value.x, pos.Value.y)))
            {
                string entityConfigId = string.Empty;
                EntityTemplate entityTemplate = TroopEntity.Template;

                bool isCombiner = false;

                // The unit's template picks the input. A troop template queues a troop technique
                // and a combiner level template queues a combiner technique. Any other template
                // leaves the id empty, so nothing is queued and false is returned.
                if (entityTemplate is TroopTemplate)
                {
                    entityConfigId = (entityTemplate as TroopTemplate).id;
                }
                else if (entityTemplate is CombinerLevelTemplate)
                {
                    entityConfigId = (entityTemplate as CombinerLevelTemplate).id;
                    isCombiner = true;
                }

                if (!string.IsNullOrEmpty(entityConfigId))
                {
                    if (!isCombiner)
                    {
                        InputProvider inputProvider = tileWorld.InputProvider;
                        inputProvider.AddTechnique(entityConfigId, pos.Value.x, pos.Value.y, Technique.id);
                    }
                    else
                    {
                        InputProvider inputProvider = tileWorld.InputProvider;
                        inputProvider.AddCombinerTechnique(entityConfigId, pos.Value.x, pos.Value.y, Technique.id);
                    }


                    // The button is enabled again only when CheckAbilityDeployable next finds
                    // CanDoAbility true, at the earliest on the following fixed step.
                    SetSelection(false);
                    Button.Disable();

                    if (TechniquePressChanged != null)
                        TechniquePressChanged(null);

                    return true;
                }
            }
        }

        return false;
    }




    /// <summary>
    /// For a troop's technique, looked up from the troop's config; the level label shows
    /// techniqueLevel. The unit itself is found later in FixedUpdate. Until then CanDoAbility fails
    /// and CheckAbilityDeployable leaves the button disabled.
    /// </summary>
    public void SetTroop(TroopTemplate temp, int index, int techniqueLevel)
    {
        TroopTemplate = temp;
        this.Technique = EntityConfigUtils.GetTechnique(TroopTemplate);

        // Cooldown System
        GameObjectUtils.SetActiveIfExists(cooldownSprite, false);

        CheckAbilityDeployable();
        SetSelection(false);

        // Offset calculations should happen just once, after deploy time (before deploy positions would be skewed)
        if (!hasCalculatedOffsets)
        {
            // Snapping to startingPos means the first Reposition tween slides the button in from
            // that offscreen offset.
            CalculateOffsets();
            // Force positioning so we don't have the slides intro
            gameObject.transform.localPosition = startingPos;
        }

        // ICON
        if (Technique.icon != null && TroopSprite != null)
        {
            ResourceLoader.Instance.LoadInto(TroopSprite, Technique.icon, false);
        }

        // LEVEL for troop;
        GameObjectUtils.SetActiveIfExists(LevelLabel, true);

        if (LevelLabel != null)
        {
            LevelLabel.text = techniqueLevel.ToString();
        }
    }



    /// <summary>
    /// For a combiner, the technique is passed in directly. No offsets are calculated and the level
    /// label is hidden. FixedUpdate's reposition, tint and death handling require TroopTemplate, so
    /// none of it applies to a combiner button.
    /// </summary>
    public void SetCombiner(CombinerLevelTemplate combinerTemplate, TechniqueTemplate technique)
    {
        this.combinerTemplate = combinerTemplate;
        this.Technique = technique;

        // Cooldown System
        GameObjectUtils.SetActiveIfExists(cooldownSprite, false);

        CheckAbilityDeployable();
        SetSelection(false);

        // ICON
        if (technique.icon != null && TroopSprite != null)
        {
            ResourceLoader.Instance.LoadInto(TroopSprite, technique.icon, false);
        }

        // LEVEL for troop;
        GameObjectUtils.SetActiveIfExists(LevelLabel, false);
    }


    [SerializeField] private UISprite cooldownSprite;

    /// <summary>
    /// Starts at -1 so the first cost read is written to the label, unless the cost is itself -1;
    /// afterwards the label is rewritten only when the cost changes.
    /// </summary>
    private int cachedManaCost = -1;

    /// <summary>
    /// Searched once under RootUI and cached. A failed search is retried on the next call.
    /// </summary>
    private TechniqueTapController GetTapController()
    {
        if (techniqueTapController == null)
        {
            techniqueTapController = RootUI.Instance.GetComponentInChildren<TechniqueTapController>();
        }

        return techniqueTapController;
    }

    /// <summary>
    /// Selecting an already selected button, or one whose ability is not deployable, passes false
    /// to the base, so a second press deselects. Example: Selected false, selected true and
    /// abilityDeployable true gives true, while Selected true gives false whatever is requested.
    /// </summary>
    public override void SetSelection(bool selected)
    {
        bool willSelect = false;

        if (!Selected)
        {
            willSelect = selected && abilityDeployable;
        }

        base.SetSelection(willSelect);

        if (SelectedOverlay != null)
        {
            bool isActive = Selected;
            TileWorld tileWorld = TileWorld.Primary;

            // HACK this class is instaniated in a new context during a rematch
            //   and I have to force it into inactive state according
            //   to the state of TileWorld that is running in the primary context
            if (tileWorld != null && tileWorld.Paused)
            {
                isActive = false;
            }

            SelectedOverlay.gameObject.SetActive(isActive);
        }

        TechniqueTapController tapController = GetTapController();

        // A selected, usable button registers its unit and technique with the tap controller.
        // Deselecting clears the controller only if it still holds this button's pair, so another
        // button's registration is left alone.
        if (tapController != null && GameFeatures.Instance.TechniqueTap_Enabled)
        {
            if (Selected && CanDoAbility(null))
            {
                tapController.SetSelectedUnit(TroopEntity, Technique);
            }
            else if (tapController.GetSelectedUnit() == TroopEntity && tapController.GetSelectedTechniqueTemplate() == Technique)
            {
                tapController.SetSelectedUnit(null, null);
            }
        }
    }

    /// <summary>
    /// All three positions keep the current x and z and add a vertical offset from GameFeatures:
    /// deployedPos when unusable, availablePos when ready and startingPos offscreen.
    /// </summary>
    private void CalculateOffsets()
    {
        Vector3 levelOffset = base.transform.localPosition;

        deployedPos = new Vector3(levelOffset.x, levelOffset.y + GameFeatures.Instance.Hud_TechniqueTroopButtonUnavailablePositionVertical, levelOffset.z);
        availablePos = new Vector3(levelOffset.x, levelOffset.y + GameFeatures.Instance.Hud_TechniqueTroopButtonAvailablePositionVertical, levelOffset.z);
        startingPos = new Vector3(levelOffset.x, levelOffset.y + GameFeatures.Instance.Hud_TechniqueTroopButtonOffscreenPositionVertical, levelOffset.z);

        hasCalculatedOffsets = true;
    }

    /// <summary>
    /// Runs each fixed step. While the unit is missing or removed it is re-fetched by template id,
    /// and for troops wasAlive is set and the button is repositioned and tinted at once. Troop
    /// buttons then watch for death. Every button updates its availability, the mana cost label and
    /// the cooldown fill.
    /// </summary>
    private void FixedUpdate()
    {
        // In the rare event that the button destroys the troop that was still not ready to cast the ability
        // we need to get the object reference again.
        if (TroopEntity == null || TroopEntity.IsRemoved)
        {
            TileWorld world = TileWorld.Primary;

            if(TroopTemplate != null)
            {
                TroopEntity = world.GetOffensiveUnitById(TroopTemplate.id);
            }
            else if(combinerTemplate != null)
            {
                TroopEntity = world.GetOffensiveUnitById(combinerTemplate.id);
            }

            if(TroopTemplate != null && TroopEntity != null && Technique != null)
            {
                wasAlive = true;

                Reposition();
                TintIcon();
            }
        }

        if (TroopTemplate != null)
        {
            if (!isDead)
            {
                if (wasAlive)
                {
                    // Losing the entity or falling to 0.001 health or less counts as dead.
                    bool isNowDead = TroopEntity == null || TroopEntity.Status.Health <= 0.001f;

                    // The monster just died
                    if (isNowDead)
                    {
                        isDead = true;

                        Button.Disable();

                        // Player's unit died while technique UI was showing
                        Vector3 pos = base.gameObject.transform.localPosition;
                        // Shifting x by 10000 moves the button aside without deactivating it, so
                        // FixedUpdate keeps running on it.
                        pos.x = pos.x - 10000;
                        base.gameObject.transform.localPosition = pos;

                        if (Selected && TechniquePressChanged != null)
                            TechniquePressChanged(null);
                    }
                }

            }
        }

        UpdateTechniqueAvailability();

        // Update transform cost if required
        EntityTechnique entityTechnique = null;

        if (TroopEntity != null && TroopEntity != null && TroopEntity.Technique != null)
        {
            entityTechnique = TroopEntity.Technique;
        }

        // The mana cost label is shown only while the unit has a technique component.
        GameObjectUtils.SetActiveIfExists(TransformPointLabel, entityTechnique != null);

        if (TransformPointLabel != null && entityTechnique != null)
        {
            int manaCost = entityTechnique.GetManaCost();
            if (manaCost != cachedManaCost)
            {
                cachedManaCost = manaCost;
                TransformPointLabel.text = StringUtils.AddCommasToNumber(entityTechnique.GetManaCost());
            }
        }

        // Update cooldown display
        if(cooldownSprite)
        {
            // With no technique or no entity technique the percentage is 0, which hides the
            // sprite.
            float percentage = Technique == null || entityTechnique == null ? 0.0f : entityTechnique.GetCooldownPercent(Technique.id);
            cooldownSprite.gameObject.SetActive( percentage > 0.0f );

            // A falling fill eases toward the target at five times frame time, while a rising fill
            // jumps straight to it. Example: fill 0.8, target 0.4 and a 0.02 step give a lerp
            // factor of 0.1 and a new fill of 0.76.
            if( percentage < cooldownSprite.fillAmount )
                cooldownSprite.fillAmount = Mathf.Lerp(cooldownSprite.fillAmount, percentage, Time.deltaTime*5);
            else
                cooldownSprite.fillAmount = percentage;
        }
    }

    /// <summary>
    /// Recomputes availability and slides to the ready or unusable position over
    /// InternalSelectedScaleDuration; unlike the FixedUpdate path, it does not tint the icon.
    /// </summary>
    public void Reposition()
    {
        CheckAbilityDeployable();

        Vector3 newPos = abilityDeployable ? availablePos : deployedPos;

        TweenPosition.Begin(gameObject, InternalSelectedScaleDuration, newPos, false);
    }

    [SerializeField] private GameObject ReadyVFX;

    /// <summary>
    /// A null Button leaves only the cached flag updated.
    /// </summary>
    private void CheckAbilityDeployable()
    {
        abilityDeployable = CanDoAbility(null);

        if (Button != null)
        {
            if (abilityDeployable)
            {
                Button.Enable();
            }
            else
            {
                Button.Disable();
            }
        }
    }

    private CombinerLevelTemplate combinerTemplate;

    private void TintIcon()
    {
        if (TroopSprite != null)
        {
            if (abilityDeployable)
            {
                // Full colour when usable, half grey otherwise.
                TroopSprite.color = new Color(1.0f, 1.0f, 1.0f);
            }
            else
            {
                TroopSprite.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Effects fire only on a change of state. The ready effect follows the new state, and troop
    /// buttons also slide and re-tint, while combiner buttons keep their position.
    /// </summary>
    private void UpdateTechniqueAvailability()
    {
        if (!isDead)
        {
            bool oldState = abilityDeployable;

            CheckAbilityDeployable();

            if (abilityDeployable != oldState)
            {
                GameObjectUtils.SetActiveIfExists(ReadyVFX, abilityDeployable);

                if (TroopTemplate != null)
                {
                    Vector3 newPos = abilityDeployable ? availablePos : deployedPos;
                    TweenPosition.Begin(gameObject, InternalSelectedScaleDuration, newPos, false);

                    TintIcon();
                }
            }
        }
    }


    /// <summary>
    /// With a null position, only the unit, the world and mana are checked. With a position, a
    /// technique that does not target a location first finds a target entity near the point and
    /// measures from that entity's centre. The distance to the caster must not exceed
    /// techniqueRange, and the world must allow a technique there. Example: range 5 with the caster
    /// at (0,0) accepts (3,4) at distance 5 and rejects (3,5).
    /// </summary>
    public bool CanDoAbility(Vector3? position)
    {
        if (TroopEntity == null || TroopEntity.Status.Alive == false || TroopEntity.IsEnterring())
            return false;

        TileWorld world = TileWorld.Primary;

        if (world == null || world.AttackerState == null)
            return false;

        if (world.MayDeployTechnique() == false)
            return false;

        if (world.AttackerState.HasEnoughManaForTechnique(TroopEntity, Technique.id) == false)
            return false;

        if (position != null)
        {
            if (Technique.targetsLocation == false)
            {
                TileEntity tileEntity = TroopEntity.Navigation.FindTargetForAbility(Technique.abilityToCast, 0, false, position);

                if (tileEntity == null)
                    return false;

                position = tileEntity.CenterPosition;
            }

            float range = Technique.techniqueRange;
            float dist = (position.Value - TroopEntity.CenterPosition).magnitude;

            if (dist > range)
                return false;

            if (world.Inputs.CanDeployTechniqueAt(position.Value.x, position.Value.y) == false)
            {
                Debug.Log("can't deploy tech at " + position.Value);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The drag-out gate uses the position-free check; TryDeploy then checks the tapped point
    /// separately.
    /// </summary>
    bool CanDoDragOutAbility()
    {
        return CanDoAbility(null);
    }
}
