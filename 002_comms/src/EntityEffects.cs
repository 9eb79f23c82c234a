using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The timed effects on an entity. Effects sharing a stack key do not stack: the one of higher
/// priority stays, and an equal one replaces the old.
/// </summary>
public class EntityEffects : EntityComponent
{
	public readonly List<EntityEffect> List = new List<EntityEffect>();

	private readonly List<EntityEffect> sorted = new List<EntityEffect>();
	private bool sortedValid;
	private int addCount;

	public event Action<EntityEffects, EntityEffect> EffectAdded;

	public event Action<EntityEffects, EntityEffect> EffectRemoved;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		foreach (EffectTemplate passive in Entity.GetPassiveEffects())
		{
			if (passive != null)
			{
				EffectsCaster.SelfCast(Entity, passive);
			}
		}
	}

	public void AddEffect(EntityEffect effect)
	{
		string stackKey = effect.StackKey;
		if (!string.IsNullOrEmpty(stackKey))
		{
			EntityEffect existing = List.Find(e => e.StackKey == stackKey);
			if (existing != null)
			{
				if (existing.Priority > effect.Priority)
				{
					return;
				}
				RemoveEffect(existing);
			}
		}
		effect.SortSubIndex = addCount++;
		List.Add(effect);
		sortedValid = false;
		effect.SetParent(Entity);
		if (EffectAdded != null)
		{
			EffectAdded(this, effect);
		}
	}

	public void RemoveEffect(EntityEffect effect)
	{
		if (List.Remove(effect))
		{
			sortedValid = false;
			effect.OnRemoved();
			if (EffectRemoved != null)
			{
				EffectRemoved(this, effect);
			}
		}
	}

	/// <summary>
	/// Highest priority first, then in the order they were added.
	/// </summary>
	public List<EntityEffect> Sorted()
	{
		if (!sortedValid)
		{
			sorted.Clear();
			sorted.AddRange(List);
			sorted.Sort((a, b) => a.Priority != b.Priority ? b.Priority - a.Priority : a.SortSubIndex - b.SortSubIndex);
			sortedValid = true;
		}
		return new List<EntityEffect>(sorted);
	}

	public float GetResistance(string resistType)
	{
		float resistance = 0f;
		foreach (EntityEffect effect in Sorted())
		{
			resistance = effect.GetResistance(resistType, resistance);
		}
		return resistance;
	}

	public float GetEffectResistance(string effectStackKey)
	{
		float resistance = 0f;
		foreach (EntityEffect effect in Sorted())
		{
			resistance = effect.GetEffectResistance(effectStackKey, resistance);
		}
		return resistance;
	}

	public int GetManaProduced(int mana)
	{
		foreach (EntityEffect effect in Sorted())
		{
			mana = effect.GetManaProduced(mana);
		}
		return mana;
	}

	/// <summary>
	/// Effects tick on a copy, since an effect may run out and leave the list while ticking.
	/// </summary>
	public override void Tick(float deltaTime)
	{
		if (List.Count > 0)
		{
			foreach (EntityEffect effect in List.ToArray())
			{
				if (List.Contains(effect))
				{
					effect.Tick(deltaTime);
				}
			}
		}
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		foreach (EntityEffect effect in List.ToArray())
		{
			RemoveEffect(effect);
		}
	}
}
