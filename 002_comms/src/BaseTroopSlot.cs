using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A slot a troop is dropped into (a shuttle's seat in the squad screen): holds one troop,
/// refuses those it cannot take, and tells when its troop changes.
/// </summary>
public abstract class BaseTroopSlot : MonoBehaviour
{
	[SerializeField] protected SlotClampsController clampsController;

	public TroopTemplate TroopTemplate { get; private set; }

	/// <summary>
	/// Whether the last change was the player's own drop (not the squad being filled in).
	/// </summary>
	public bool ManuallyDropped { get; private set; }

	public event Action TroopChanged;

	public virtual void SetTroop(TroopTemplate troop, bool manualDrop)
	{
		bool changed = TroopTemplate != troop;
		TroopTemplate = troop;
		ManuallyDropped = manualDrop;
		if (changed && TroopChanged != null)
		{
			TroopChanged();
		}
	}

	/// <summary>
	/// A troop dropped on the slot: it takes the troop when it can. Returns whether it did.
	/// </summary>
	public bool TroopDropped(TroopTemplate troop, bool manualDrop)
	{
		if (!CanAccept(troop))
		{
			return false;
		}
		SetTroop(troop, manualDrop);
		return true;
	}

	public virtual bool CanAccept(TroopTemplate troop)
	{
		return enabled;
	}

	/// <summary>
	/// A troop dragged over the slot (null when it leaves).
	/// </summary>
	public virtual void SetHovering(TroopTemplate troopTemplate)
	{
	}
}
