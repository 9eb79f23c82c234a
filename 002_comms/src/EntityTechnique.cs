using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A unit's technique (its special move, paid for with mana): the navigation of the technique's
/// kind takes over the unit until it is complete, then the unit's own navigation comes back and the
/// technique cools down. Each use makes the next dearer.
/// </summary>
public class EntityTechnique : EntityComponent
{
	private TechniqueTemplate currentTechnique;
	private EntityNavigation ownNavigation;
	private TechniqueNavigation techniqueNavigation;
	private float cooldownLeft;

	public event Action OnStartTechnique;

	public event Action OnEndTechnique;

	public int TechniqueLevel { get; private set; }

	public int NumTimesTechniqueDone { get; set; }

	/// <summary>
	/// Where the unit was when the technique started.
	/// </summary>
	public Vector3 StartingPosition { get; private set; }

	public EntityTechnique()
	{
		TechniqueLevel = 1;
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		if (currentTechnique == null)
		{
			TechniqueTemplate[] available = GetAvailableTechniques();
			currentTechnique = available.Length > 0 ? available[0] : null;
		}
	}

	private TechniqueTemplate[] GetAvailableTechniques()
	{
		if (TemplateAsTroop != null)
		{
			TechniqueTemplate technique = EntityConfigUtils.GetTechnique(TemplateAsTroop);
			return technique == null ? new TechniqueTemplate[0] : new TechniqueTemplate[] { technique };
		}
		CombinerLevelTemplate combiner = Entity.TemplateAsCombiner;
		if (combiner != null)
		{
			CombinerStarLevelTemplate starLevel = combiner.GetStarLevelTemplate();
			if (starLevel != null)
			{
				return Array.FindAll(starLevel.techniques, t => t != null);
			}
		}
		return new TechniqueTemplate[0];
	}

	public bool HasTechnique()
	{
		return currentTechnique != null;
	}

	public TechniqueTemplate GetTechniqueTemplate()
	{
		return currentTechnique;
	}

	public override void PopulateViewComponents(GameObject go)
	{
		go.AddComponent<EntityTechniqueView>().SetTechnique(this);
	}

	public TechniqueLevelTemplate GetTechniqueLevelTemplate()
	{
		return currentTechnique == null ? null : EntityConfigUtils.GetTechniqueLevelTemplate(currentTechnique, TechniqueLevel);
	}

	/// <summary>
	/// False when the unit has no technique of that id; the current one is then kept.
	/// </summary>
	public bool SetCurrentTechnique(string techniqueId)
	{
		TechniqueTemplate technique = Array.Find(GetAvailableTechniques(), t => t.id == techniqueId);
		if (technique == null)
		{
			return false;
		}
		currentTechnique = technique;
		return true;
	}

	public void SetTechniqueLevel(int level)
	{
		TechniqueLevel = Mathf.Max(1, level);
	}

	/// <summary>
	/// The base cost, raised by the added cost for every earlier use.
	/// </summary>
	public int GetManaCost()
	{
		if (currentTechnique == null)
		{
			return 0;
		}
		return currentTechnique.techniqueCost + currentTechnique.addedCost * NumTimesTechniqueDone * GameFeatures.Instance.Technique_CostRise;
	}

	public bool TechniqueIsInProgress()
	{
		return techniqueNavigation != null;
	}

	public bool CanDoTechnique(int mana, string techniqueId)
	{
		TechniqueTemplate technique = string.IsNullOrEmpty(techniqueId) ? currentTechnique : Array.Find(GetAvailableTechniques(), t => t.id == techniqueId);
		return technique != null && !TechniqueIsInProgress() && cooldownLeft <= 0f && Status.Alive && mana >= GetManaCost();
	}

	/// <summary>
	/// Share of the cooldown still to run, 0 when the technique is ready.
	/// </summary>
	public float GetCooldownPercent(string techniqueId)
	{
		if (currentTechnique == null || currentTechnique.id != techniqueId || currentTechnique.cooldownSeconds <= 0f)
		{
			return 0f;
		}
		return Mathf.Clamp01(cooldownLeft / currentTechnique.cooldownSeconds);
	}

	/// <summary>
	/// Techniques whose ability reaches friends are aimed at the unit's own side.
	/// </summary>
	public bool CanTargetAllies()
	{
		AbilityTemplate ability = currentTechnique == null ? null : currentTechnique.abilityToCast;
		return ability != null && ArrayUtils.Contains(ability.targets, AbilityTargets.Friendly);
	}

	public void StartTechnique(float x, float y)
	{
		if (currentTechnique == null || TechniqueIsInProgress())
		{
			return;
		}
		StartingPosition = CenterPosition;
		if (currentTechnique.abilityToPreCast != null)
		{
			Abilities.CastCustomAbilityImmediately(currentTechnique.abilityToPreCast, CastData.CreateSelfCast(Entity));
		}
		if (Entity.FormChange != null && currentTechnique.changeForm != null)
		{
			Entity.FormChange.ChangeForm(currentTechnique.changeForm, true, true, false);
		}
		if (OnStartTechnique != null)
		{
			OnStartTechnique();
		}
		techniqueNavigation = CreateNavigation(currentTechnique);
		if (techniqueNavigation == null)
		{
			// A technique without a movement of its own is one cast at the aimed point.
			TileEntity target = Navigation == null ? null : Navigation.FindTargetForAbility(currentTechnique.abilityToCast, 0f, false, new Vector3(x, y, 0f));
			if (currentTechnique.abilityToCast != null)
			{
				Abilities.CastCustomAbility(currentTechnique.abilityToCast, new CastData(Entity, target ?? Entity, target == null ? new Vector3(x, y, 0f) : target.CenterPosition));
			}
			FinishTechnique();
			return;
		}
		ownNavigation = Navigation;
		Abilities.CancelCurrent();
		Entity.AddComponent(techniqueNavigation, Abilities);
		techniqueNavigation.StartTechnique(new Vector2(x, y), currentTechnique);
	}

	private static TechniqueNavigation CreateNavigation(TechniqueTemplate technique)
	{
		if (technique is TechniqueGunner)
		{
			return new EntityGunnerNavigation();
		}
		if (technique is TechniqueHealer)
		{
			return new EntityHealerNavigation();
		}
		if (technique is TechniqueScout)
		{
			return new EntityScoutNavigation();
		}
		if (technique is TechniqueAir)
		{
			return new EntityFighterJetNavigation();
		}
		return null;
	}

	public override void Tick(float deltaTime)
	{
		if (cooldownLeft > 0f)
		{
			cooldownLeft -= deltaTime;
		}
		if (techniqueNavigation != null && techniqueNavigation.IsComplete())
		{
			techniqueNavigation.EndTechnique();
			techniqueNavigation = null;
			if (ownNavigation != null && !Entity.IsRemoved)
			{
				Entity.AddComponent(ownNavigation, Abilities);
				ownNavigation.SetTargetEntity(null);
			}
			ownNavigation = null;
			FinishTechnique();
		}
	}

	private void FinishTechnique()
	{
		NumTimesTechniqueDone++;
		cooldownLeft = currentTechnique.cooldownSeconds;
		if (Entity.FormChange != null && currentTechnique.changeForm != null)
		{
			Entity.FormChange.ChangeForm(currentTechnique.changeForm, false, true, false);
		}
		if (OnEndTechnique != null)
		{
			OnEndTechnique();
		}
	}
}
