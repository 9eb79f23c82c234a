/*
 * Draws an entity's battle feedback: one overlay per effect template, effect sounds, a health bar,
 * a mana bar and a targeting overlay. OnInit subscribes to the entity's effect and status events
 * when battle effects are displayed, replays effects already present and may build a troop health
 * bar at once. Each handler first tests `this`, Unity's destroyed-object check, so events that
 * arrive after this component is gone do nothing. Overlays live in overlaysByEffect until their
 * effect is removed or the entity dies or is released. OnRelease stops effect sounds, unsubscribes
 * and detaches the mana source.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class EntityStatusView : ViewComponent
{
	/// <summary>
	/// Passed negated to GetHealthBarOffset, so the mana bar sits this far below the health bar's
	/// offset.
	/// </summary>
	const float healthBarsOffsetGap = 0.225f;

	HealthBar healthBar;
	HealthBar manaBar;
	
	ManaDisplayable manaDisplayable;

	TargetedOverlay targetedOverlay;

	EntityStatus.HighlightMode currentTargetMode;

	public override void OnInit ()
	{
		base.OnInit ();
		if (GameFeatures.Instance.Display_BattleEffects)
		{
			Entity.Effects.EffectAdded += HandleEffectAdded;
			Entity.Effects.EffectRemoved += HandleEffectRemoved;
			Entity.Status.ManaDisplayDelegateChanged += UpdateManaDisplayDelegate;
			Entity.Status.TargetedFromUIChanged += HandleTargetedFromUIChanged;
			Entity.Status.HealthChanged += HandleHealthChanged;
			// Effects added before this view existed raised no event, so they are fed through the
			// handler here to get their overlays and sounds.
			foreach(var effect in Entity.Effects.List)
			{
				HandleEffectAdded(Entity.Effects, effect);
			}
			
			if (GameFeatures.Instance.Battle_HealthBar
				&& Entity.TemplateAsTroop != null
				&& GameFeatures.Instance.UI_HealthBarAlwaysForTroops
				&& Entity.World.BattleSetup != null
				&& Entity.TemplateAsTroop.hp > 0)
			{
				CreateHealthBar();
			}
		}
		// Runs whatever the feature flag, so a mana bar can still appear when the subscriptions
		// above were skipped; later delegate changes are then not seen.
		UpdateManaDisplayDelegate(Entity.Status.ManaDisplay);
	}
	
	void HandleEffectAdded(EntityEffects status, EntityEffect effect)
	{
		if (!this)
		{
			return;
		}
		
		EffectTemplate effectTemplate = effect.EffectTemplate;
		if (effectTemplate == null)
		{
			return;
		}
		
		// Overlays are keyed by template, so a second effect of the same template adds no second
		// overlay, though its sound still plays below.
		if (!overlaysByEffect.ContainsKey(effectTemplate))
		{
			UnityAsset overlayAsset = null;
			
			// A feedback group takes priority: when it is set but has no vfx for this entity's
			// layer, the plain overlay is not used as a fallback.
			if (effectTemplate.feedbackGroup != null)
			{
				FeedbackLayer targetLayer = EntityTemplateCommonUtils.GetFeedbackLayer(status.Template);
				if (targetLayer != null)
				{
					FeedbackItem feedback = ArrayUtils.Find(effectTemplate.feedbackGroup.feedbacks, delegate(FeedbackItem a) { return a.feedbackLayer == targetLayer; });
					if (feedback != null && feedback.vfx != null)
					{
						overlayAsset = feedback.vfx;
					}
				}
			}
			else if (effectTemplate.overlay != null)
			{
				overlayAsset = effectTemplate.overlay;
			}
	
			if (overlayAsset != null)
			{
				// The model is spawned at the entity's current position, then attached so it
				// follows the transform.
				var model = EntityModelFactory.Instance.GetModelForAsset(overlayAsset, transform.position);
				if (model != null)
				{
					var overlay = (model as MonoBehaviour).gameObject;
					overlaysByEffect[effectTemplate] = overlay;
					Attachment.AttachTo(overlay, transform);
				}
			}
		}

		// play sound
		if (!string.IsNullOrEmpty(effectTemplate.soundKey))
		{
			Sound.PostEvent(effectTemplate.soundKey, gameObject);
		}
	}

	void HandleEffectRemoved(EntityEffects status, EntityEffect effect)
	{
		if (!this)
		{
			return;
		}
		
		EffectTemplate effectTemplate = effect.EffectTemplate;
		if (effectTemplate == null)
		{
			return;
		}
		
		// Removing by template drops the single overlay shared by every effect with that template.
		if (overlaysByEffect.ContainsKey(effectTemplate))
		{
			RemoveEffectOverlay(overlaysByEffect[effectTemplate]);
			overlaysByEffect.Remove(effectTemplate);
		}

		// stop sound
		StopEffectSound(effect);
	}

	void StopEffectSound(EntityEffect effect)
	{
		if (effect != null
			&& effect.EffectTemplate != null
			&& !string.IsNullOrEmpty(effect.EffectTemplate.soundKey))
		{
			Sound.PostStopEvent(effect.EffectTemplate.soundKey, gameObject);
		}
	}

	void RemoveAllEffectOverlays()
	{
		foreach (var overlay in overlaysByEffect.Values)
		{
			RemoveEffectOverlay(overlay);
		}
		overlaysByEffect.Clear();
	}

	void RemoveEffectOverlay(GameObject go)
	{
		VFXFadeOut.FadeOrDestroy(go);
	}
	
	void HandleHealthChanged(EntityStatus status)
	{
		if (this)
		{
			UpdateHealth();
		}
	}
	
	void UpdateManaDisplayDelegate(ManaDisplayable display)
	{
		if (!this)
		{
			return;
		}

		// Unhooks the previous source first so only one source drives HandleManaChanged.
		if (manaDisplayable != null)
		{
			manaDisplayable.ManaChanged -= HandleManaChanged;
		}

		manaDisplayable = display;

		if (manaDisplayable != null)
		{
			manaDisplayable.ManaChanged += HandleManaChanged;
			// A bar is built only if one already exists or the new source holds some mana, so
			// entities with empty mana get no bar.
			if (manaBar || manaDisplayable.Mana > 0)
			{
				HandleManaChanged();
			}
		}
		else if(manaBar)
		{
			Destroy(manaBar.gameObject);
			manaBar = null;
		}
	}

	void HandleManaChanged()
	{
		if (!this)
		{
			return;
		}
		
		UpdateMana();
	}

	/// <summary>
	/// Units scale by their troop view's healthBarSize and, when enabled, by where their max HP
	/// falls among the attacking shuttle's troops. Example: shuttle HP from 100 to 500, this
	/// template 300, UI_HealthBarMinHPScale 0.5: InverseLerp gives 0.5, Lerp(0.5, 1, 0.5) gives
	/// 0.75. With no shuttle troops maxHP stays 0 and no HP scaling applies.
	/// </summary>
	float GetHealthBarSize()
	{
		var size = 1.0f;

		if (Entity.IsUnit)
		{
			var tView = GetTroopViewConfig();
			if (tView != null)
			{
				size = tView.healthBarSize;
			}

			if (GameFeatures.Instance.UI_HealthBarDecreaseWithMaxHP)
			{
				int maxHP = 0;
				int minHP = int.MaxValue;

				WorldAttackerState attackerState = Entity.World.AttackerState;
				if (attackerState != null && attackerState.Shuttle != null)
				{
					List<TroopTemplate> troops = attackerState.Shuttle.GetTroops();
					foreach (TroopTemplate tmpl in troops)
					{
						maxHP = Mathf.Max(maxHP, tmpl.hp);
						minHP = Mathf.Min(minHP, tmpl.hp);
					}
				}
				
				if (maxHP > 0)
				{
					float ratio = Mathf.InverseLerp(minHP, maxHP, Entity.Template.hp);
					float HPScale = Mathf.Lerp(GameFeatures.Instance.UI_HealthBarMinHPScale, 1.0f, ratio);
					size *= HPScale;
				}
			}
		}

		return size * GameFeatures.Instance.UI_HealthBarScale;
	}
	
	/// <summary>
	/// Non-units get 2.1 plus difference; units get 5.2 plus difference, replaced by the troop
	/// view's healthBarOffset plus difference divided by scaleFactor when one exists. Example:
	/// scaleFactor 2 and difference -0.225 adds -0.1125.
	/// </summary>
	float GetHealthBarOffset(float difference = 0.0f)
	{
		float offset = 2.1f + difference;

		if (Entity.IsUnit)
		{
			offset += 3.1f;
			var tView = GetTroopViewConfig();
			if (tView != null && tView.scaleFactor != 0)
			{
				offset = tView.healthBarOffset + difference / tView.scaleFactor;
			}
		}

		return offset;
	}

	void UpdateHealth()
	{
		// The health bar is built lazily on the first health change when bars are enabled.
		if(!healthBar && GameFeatures.Instance.Battle_HealthBar)
		{
			CreateHealthBar();
		}
		
		if (healthBar)
		{
			var health = Entity.Status.HealthRatio;
			healthBar.Set(health);
		}
	}
	
	void CreateHealthBar()
	{

		// Hide enemy healthbars for combiner
		if (Entity.Template is CombinerLevelTemplate && Entity.Owner == Entity.World.OffensiveOwner)
		{
			return;
		}

		healthBar = HealthBar.Create(transform, GetHealthBarOffset());

		var tView = GetTroopViewConfig();
		if (tView != null)
		{
			// Width carries the computed size, and all three axes are divided by the troop view's
			// scaleFactor.
			healthBar.transform.localScale = new Vector3(GetHealthBarSize() / tView.scaleFactor, 1.0f / tView.scaleFactor, 1.0f / tView.scaleFactor);
		}

		if(healthBar && !Entity.Owner.IsUserPlayer())
		{
			healthBar.SetEnemy();
		}
	}

	TroopView GetTroopViewConfig()
	{
		TroopView tView = null;
		if (Entity.Template is TroopTemplate)
		{
			tView = TroopUtils.GetView(Entity.TemplateAsTroop);
		}
		else if (Entity.Template is CombinerLevelTemplate)
		{
			tView = TroopUtils.GetView(Entity.TemplateAsCombiner);
		}
		return tView;
	}

	void UpdateMana()
	{
		// Without a mana source there is nothing to show, and no bar is created.
		if (manaDisplayable == null)
		{
			return;
		}
		
		if (!manaBar && GameFeatures.Instance.Battle_HealthBar)
		{
			manaBar = HealthBar.Create(transform, GetHealthBarOffset( - healthBarsOffsetGap));
			manaBar.transform.localScale = new Vector3(GetHealthBarSize(), 1.0f, 1.0f);
			manaBar.SetMana();
			UpdateHealth(); // refresh health bar offset
		}
		
		if (manaBar)
		{
			var maxMana = manaDisplayable.MaxMana;
			if (maxMana > 0)
			{
				// Example: 30 mana of 40 sets the bar to 0.75; only a ratio of 1 or more marks it
				// full.
				float mana = manaDisplayable.Mana / maxMana;
				manaBar.Set(mana);
				if (mana >= 1)
				{
					manaBar.SetManaFull();
				}
			}
		}
	}

	void HandleTargetedFromUIChanged(TileEntity entity, EntityStatus.HighlightMode targetMode, EntityStatus.HighlightTargeter targeter)
	{	
		if (!this)
		{
			return;
		}

		// None hides the overlay; switching between Targetable and Targeted hides the old overlay
		// so one of the new kind is built.
		switch(targetMode)
		{
		case EntityStatus.HighlightMode.None:
			if (targetedOverlay)
			{
				targetedOverlay.Hide();
				targetedOverlay = null;
			}
			break;
		case EntityStatus.HighlightMode.Targetable:
		case EntityStatus.HighlightMode.Targeted:
			if (targetedOverlay && targetMode != currentTargetMode)
			{
				targetedOverlay.Hide();
				targetedOverlay = null;
			}
			if (!targetedOverlay)
			{
				Vector3 offset;
				int width = 1;
				// Units get an overlay raised by this entity's physical radius; other entities sit
				// at the origin and buildings span their tile width.
				if (entity.IsUnit)
				{
					offset = new Vector3(1.0f, 2.0f + EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template), -1.0f);
				}
				else 
				{
					offset = Vector3.zero;
					if (entity.Template is BuildingTemplate)
					{
						width = (entity.Template as BuildingTemplate).width;
					}
				}
				switch (targetMode)
				{
				case EntityStatus.HighlightMode.Targetable:
					targetedOverlay = TargetedOverlay.CreateForTargetable(transform, offset, width, targeter == EntityStatus.HighlightTargeter.Troop);
					break;
				case EntityStatus.HighlightMode.Targeted:
					targetedOverlay = TargetedOverlay.CreateForTargeted(transform, offset, width, targeter == EntityStatus.HighlightTargeter.Troop);
					break;
				}
			}
			break;
		}
		// Stored so the next call can tell whether the mode changed.
		currentTargetMode = targetMode;
	}

	/// <summary>
	/// Dead entities lose their overlays and both bars; event subscriptions stay until OnRelease.
	/// </summary>
	public override void OnKilled()
	{
		base.OnKilled();
		RemoveAllEffectOverlays();

		if (healthBar)
		{
			Destroy(healthBar.gameObject);
			healthBar = null;
		}

		if(manaBar)
		{
			Destroy(manaBar.gameObject);
			manaBar = null;
		}
	}

	public override void OnRelease()
	{
		base.OnRelease();
		RemoveAllEffectOverlays();

		if (Entity != null)
		{
			// Sounds of effects still active are stopped before the handlers are unhooked.
			foreach (var effect in Entity.Effects.List)
			{
				StopEffectSound(effect);
			}

			Entity.Effects.EffectAdded -= HandleEffectAdded;
			Entity.Effects.EffectRemoved -= HandleEffectRemoved;
			Entity.Status.ManaDisplayDelegateChanged -= UpdateManaDisplayDelegate;
			Entity.Status.HealthChanged -= HandleHealthChanged;
			Entity.Status.TargetedFromUIChanged -= HandleTargetedFromUIChanged;
		}
		// Null unhooks ManaChanged from the current source and destroys any mana bar.
		UpdateManaDisplayDelegate(null);
	}

	Dictionary<EffectTemplate, GameObject> overlaysByEffect = new Dictionary<EffectTemplate, GameObject>();
}
