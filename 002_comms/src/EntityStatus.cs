using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Health, busy state and targetability of an entity, and the path every hit takes: the attacker's
/// effects shape the attack it produces, the target's effects the attack it receives, then the
/// health changes and a kill removes the entity.
/// </summary>
public class EntityStatus : EntityComponent
{
	public enum HighlightMode
	{
		None,
		Targetable,
		Targeted
	}

	public enum HighlightTargeter
	{
		Troop,
		Technique
	}

	private readonly List<object> busyLockers = new List<object>();
	private int targetableReleases;
	private ManaDisplayable manaDisplay;

	public event Action<EntityStatus> HealthChanged;

	public event Action<EntityStatus, AttackData> ReceivedAttack;

	public event Action<EntityStatus> Killed;

	public event Action<ManaDisplayable> ManaDisplayDelegateChanged;

	public event Action<TileEntity, HighlightMode, HighlightTargeter> TargetedFromUIChanged;

	public EntityStatus(EntityTemplate template)
	{
		MaxHealth = template.hp;
		Health = MaxHealth;
	}

	public float MaxHealth { get; private set; }

	public float Health { get; private set; }

	public float HealthRatio
	{
		get { return MaxHealth <= 0f ? 0f : Health / MaxHealth; }
	}

	public bool Alive
	{
		get { return Health > 0f && !Entity.IsRemoved; }
	}

	public bool Dead
	{
		get { return !Alive; }
	}

	/// <summary>
	/// 0 while something (a sleep, a disruption) hides the entity from targeting.
	/// </summary>
	public int TargetableHealth
	{
		get { return targetableReleases > 0 ? 0 : Mathf.CeilToInt(Health); }
	}

	/// <summary>
	/// How much an enemy should care about this entity; 0 for what cannot be fought (the owner's
	/// own entity, the dead). Bigger bodies weigh more.
	/// </summary>
	public float Threat
	{
		get
		{
			if (MaxHealth <= 0f || Health <= 0f)
			{
				return 0f;
			}
			return Mathf.Max(EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template), 0.1f);
		}
	}

	/// <summary>
	/// Entities spawned by others (minions, summons) give no mana when they fall.
	/// </summary>
	public bool BlockMana
	{
		get { return Entity.ParentEntity != null && Entity.ParentEntity != Entity.Owner.Entity; }
	}

	public bool Busy
	{
		get { return busyLockers.Count > 0; }
	}

	/// <summary>
	/// Busy because of anything other than the asker itself.
	/// </summary>
	public bool BusyFor(object asker)
	{
		for (int i = 0; i < busyLockers.Count; i++)
		{
			if (busyLockers[i] != asker)
			{
				return true;
			}
		}
		return false;
	}

	public void AddBusyLocker(object locker)
	{
		busyLockers.Add(locker);
	}

	public void RemoveBusyLocker(object locker)
	{
		busyLockers.Remove(locker);
	}

	public void ReleaseTargetable()
	{
		targetableReleases++;
	}

	public void RetainTargetable()
	{
		if (targetableReleases > 0)
		{
			targetableReleases--;
		}
	}

	public ManaDisplayable ManaDisplay
	{
		get { return manaDisplay; }
		set
		{
			manaDisplay = value;
			if (ManaDisplayDelegateChanged != null)
			{
				ManaDisplayDelegateChanged(value);
			}
		}
	}

	public void SetTargetedFromUI(HighlightMode mode, HighlightTargeter targeter)
	{
		if (TargetedFromUIChanged != null)
		{
			TargetedFromUIChanged(Entity, mode, targeter);
		}
	}

	public void SetHealth(float health)
	{
		Health = Mathf.Clamp(health, 0f, MaxHealth);
		if (HealthChanged != null)
		{
			HealthChanged(this);
		}
	}

	/// <summary>
	/// A unit that is about to be hit turns to face the attacker, unless it is busy fighting.
	/// </summary>
	public void ReactToAttackStart(CastData castData, AbilityTemplate ability)
	{
		if (castData.Producer != null && castData.Producer != Entity && Entity.IsUnit && !Busy && Entity.TargetEntity == null)
		{
			Position.FacePosition(castData.Producer.CenterPosition);
		}
	}

	/// <summary>
	/// The attacker's own damage multiplier and its effects shape the attack before it lands.
	/// </summary>
	public void ProduceAttack(AttackData attack)
	{
		float multiplier = 1f;
		if (Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.damageMultiplier > 0f)
		{
			multiplier = Entity.TemplateAsTroop.damageMultiplier;
		}
		else if (Entity.TemplateAsCombiner != null && Entity.TemplateAsCombiner.damageMultiplier > 0f)
		{
			multiplier = Entity.TemplateAsCombiner.damageMultiplier;
		}
		attack.Damage *= multiplier;
		List<EntityEffect> effects = Effects.Sorted();
		for (int i = 0; i < effects.Count; i++)
		{
			effects[i].ProduceAttack(attack);
		}
		attack.ReceiveOnTarget();
	}

	/// <summary>
	/// Negative damage heals, up to the maximum. A hit that empties the health kills.
	/// </summary>
	public void ReceiveAttack(AttackData attack)
	{
		if (Dead)
		{
			return;
		}
		List<EntityEffect> effects = Effects.Sorted();
		for (int i = 0; i < effects.Count; i++)
		{
			effects[i].ReceiveAttack(attack);
		}
		Health = Mathf.Clamp(Health - attack.Damage, 0f, MaxHealth);
		Owner.OnOwnedEntityReceivedAttack(attack);
		if (ReceivedAttack != null)
		{
			ReceivedAttack(this, attack);
		}
		if (HealthChanged != null)
		{
			HealthChanged(this);
		}
		if (Health <= 0f)
		{
			Kill(attack);
		}
	}

	private void Kill(AttackData attack)
	{
		if (World.WorldSession.RecordDeterminismLogs && Entity.Id >= 0)
		{
			World.WorldSession.RecordLog("KILL " + Entity.DeterministicString());
		}
		BuildingTemplate building = Entity.TemplateAsBuilding;
		if (building != null && building.mana > 0 && World.AttackerState != null)
		{
			World.AttackerState.GiveOffMana(Entity, building.mana);
		}
		Owner.OnOwnedEntityKilled(Entity);
		if (Killed != null)
		{
			Killed(this);
		}
		Entity.Remove();
	}

	public override void PopulateViewComponents(GameObject go)
	{
		go.AddComponent<EntityStatusView>();
	}
}
