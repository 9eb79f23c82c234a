/*
 * Drives a battle HUD button that deploys one combiner into the tile world. SetCombiner must run
 * first. It stores the template, caches the world's attacker state and fills the labels and
 * portrait. It then either marks the button spent, if the attacker already used this combiner, or
 * preloads the combiner's deploy audio. TryDeploy rejects blocked tiles and finds a deployable
 * position near the tap. It then spends the button, queues a combiner deploy on the world's input
 * provider and can spawn an entrance visualiser. Update hides the effect holder while the owning
 * panel is partly faded.
 */
using UnityEngine;
using System;

using com.torvinex.wolf.config;

public class DeployCombinerButton : BattleDeployButton, Symbolic
{
    public UIScalingSprite BoostSprite;
    public GameObject EffectHolder;
    public ParticleSystem ReadyToSpendEffect;
    public GameObject TooltipHolder;

    /// <summary>
    /// Cached from the world in SetCombiner and overwritten from TileWorld.Primary in TryDeploy.
    /// While it is null, SetSelection and CanDeploy treat the combiner as unavailable.
    /// </summary>
    private WorldAttackerState attackerState; 

    /// <summary>
    /// Taken lazily from the portrait sprite's panel in Update, and retried every frame until the
    /// sprite reports one.
    /// </summary>
    private UIPanel ownerPanel;

    public GameObject BoostSelectedObject;
    public UILabel BoostNameLabel;

    /// <summary>
    /// Set only by SetCombiner. It is read by selection, the deploy checks, the queued input and
    /// the entrance visualiser.
    /// </summary>
    public CombinerLevelTemplate Combiner { get; private set; }

    public void SetCombiner(TileWorld world, CombinerLevelTemplate combiner)
    {
        Combiner = combiner;
        CombinerIdentity identity = combiner.combiner;

        attackerState = world.AttackerState;
        // Text slot 0 gets the translated combiner name and slot 1 a fixed translated description
        // key.
        SetText(Lang.Tran(EntityTemplateCommonUtils.GetName(combiner)), 0);
        SetText(Lang.Tran("battle-hud-combiner-deploy-description"), 1);
        if(Highlight)
        {
            Highlight.SetHighlightKey("combiner-deploy");
        }

        ResourceLoader.Instance.LoadInto(BoostSprite, identity.portraitSprite, true);

        GameObjectUtils.SetActiveIfExists(TooltipHolder, false);

        // Show the name of the combiner/boost instead of using the local tooltip
        if(BoostNameLabel != null)
        {
            BoostNameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(combiner), EntityTemplateCommonUtils.GetName(combiner));
        }

        if (combiner != null)
        {
            // A combiner the attacker has already spent starts disabled. Only an unspent one
            // preloads its deploy sound, keyed by its identity id.
            if(attackerState.HasSpentCombiner(combiner))
                Spend();
            else
            {
                CombinerIdentity id = combiner.combiner;
                if(id != null)
                    ResourceLoader.Instance.LoadAudio(id.id, CombinerUtils.GetCombinerDepolySFXAsset(id.id), true);
            }
        }           
    }

    void Update()
    {
        if (BoostSprite != null && ownerPanel == null)
        {
            ownerPanel = BoostSprite.panel;
        }

        if (EffectHolder != null && ownerPanel != null)
        {
            // Runs every frame. Any alpha below 0.99, for example 0.5 mid-fade, switches the
            // effect holder off, and it comes back once the panel is at full alpha.
            if (ownerPanel.alpha < 0.99f)
            {
                EffectHolder.SetActive(false);
            }
            else
            {
                EffectHolder.SetActive(true);
            }
        }
    }

    public void HideTooltip()
    {
        GameObjectUtils.SetActiveIfExists(TooltipHolder, false);
    }

    public override void SetSelection(bool selected)
    {
        // Selection only changes while the attacker can still spend this combiner. Otherwise the
        // tooltip and selected marker below just follow the current Selected value.
        if (this.attackerState != null && attackerState.CanSpendCombiner(this.Combiner))
        {
            // Acts as a toggle: an already selected button always becomes unselected, and an
            // unselected one takes the requested value. Example: Selected true with selected true
            // gives false, and Selected false with selected true gives true.
            Selected = (Selected ? false : selected);
            
            if (SelectedEffect)
            {
                SelectedEffect.enableEmission = selected;
            }

            // A scale of 0 or exactly 1 skips the tween. Otherwise the button eases to
            // InternalSelectedScale when selected and back to 1 when not, over
            // InternalSelectedScaleDuration.
            if (InternalSelectedScale > 0.0f && InternalSelectedScale != 1.0f)
            {
                Vector3 newScale = Vector3.one;

                if (Selected)
                    newScale *= InternalSelectedScale;

                TweenScale tweenScale = TweenScale.Begin(gameObject, InternalSelectedScaleDuration, newScale);
                tweenScale.method = UITweener.Method.EaseInOut;
            }
        }

        // Runs even when the block above is skipped, so the tooltip and marker always mirror
        // Selected.
        GameObjectUtils.SetActiveIfExists(TooltipHolder, Selected);
        GameObjectUtils.SetActiveIfExists(BoostSelectedObject, Selected);
    }

    public override bool CanDeploy()
    {
        return attackerState != null && attackerState.CanSpendCombiner(this.Combiner);
    }

    /// <summary>
    /// Returns true only when the combiner was actually queued. A tap on a wall, building or
    /// obstacle is refused outright. Otherwise the world looks for a deployable position near the
    /// tap, so the combiner can land on a neighbouring tile.
    /// </summary>
    public override bool TryDeploy(Vector2 tile, bool withVisualisation)
    {
        if (!HaveSpent)
        {
            TileWorld world = TileWorld.Primary;
            // Re-read from the primary world, replacing the reference cached by SetCombiner.
            attackerState = world.AttackerState;

            TileContainer container = world.Tiles.Get(tile.x, tile.y);

            if (container != null && container.GetWallOrBuildingOrObstacle() != null)
                return false;

            Vector2? pos = world.Inputs.GetDeployablePositionNear(tile.x, tile.y, this.Combiner);

            if (attackerState.CanSpendCombiner(this.Combiner) && pos.HasValue)
            {
                // Spend runs before the input is queued. It sets HaveSpent and disables the
                // button, so the check at the top of this method refuses any later tap.
                Spend();
                InputProvider inputProvider = world.InputProvider;
                // The deploy is recorded at the resolved position, not at the tapped tile.
                inputProvider.AddCombinerDeploy(pos.Value.x, pos.Value.y, this.Combiner);

                string soundEvent = CombinerUtils.GetDeploySoundEvent(this.Combiner);
                if (!String.IsNullOrEmpty(soundEvent))
                    Sound.PostEvent(soundEvent);

                if(withVisualisation) 
                    InitVisualisation(pos.Value);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing on low-performance devices, when no visualiser asset is configured, or when the
    /// factory returns no model. A model without the visualiser component is only moved.
    /// </summary>
    private void InitVisualisation(Vector2 pos)
    {
        if (WolfDevice.IsLowPerformance)
            return;

        if (Config.UIConfig.combinerEntranceVisualiser == null)
            return;

        Model model = EntityModelFactory.Instance.GetModelForAsset(Config.UIConfig.combinerEntranceVisualiser);

        if (!model)
            return;

        // The model is placed in view space, while the visualiser receives the raw tile position
        // with z set to 0.
        model.transform.position = TileViewUtils.ModelToView(pos);

        CombinerEntranceVisualiser visualiser = model.GetComponent<CombinerEntranceVisualiser>();

        if (visualiser)
        {
            visualiser.SetEntityTemplate(this.Combiner);
            visualiser.SetDeployPosition(new Vector3(pos.x, pos.y, 0f));
            visualiser.Regenerate();
            visualiser.Deployed();
        }
    }

    /// <summary>
    /// Within this class HaveSpent is never cleared again, so a spent combiner button stays
    /// disabled.
    /// </summary>
    void Spend()
    {
        HaveSpent = true;

        if (Button != null)
        {
            Button.Disable();
        }
    }
}
