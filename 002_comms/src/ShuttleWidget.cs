/*
 * Builds the row of slots for one shuttle and reads it back. Setup names the shuttle, creates one
 * slot per shuttle slot and fills slots in order from the shuttle's current troops.
 * GetBattleTroops and PopulateToShuttle read the troops in the slots and skip empty slots.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShuttleWidget : MonoBehaviour
{
	[SerializeField]
	private UILabel shuttleName;

	[SerializeField]
	private ShuttleTroopSlot slotPrefab;

	[SerializeField]
	private GameObject slotsContainer;

	private TroopShuttle shuttle;

	[NonSerialized]
	public List<ShuttleTroopSlot> TroopSlots = new List<ShuttleTroopSlot>();

	public void Setup(TroopShuttle shuttle)
	{
		this.shuttle = shuttle;
		PopulateUtil.Populate(shuttleName, Lang.Tran(shuttle.template.name, null));
		List<TroopTemplate> troops = shuttle.GetTroops();
		for (int i = 0; i < shuttle.GetNumberSlots(); i++)
		{
			ShuttleTroopSlot slot = NGUITools.AddChild(slotsContainer, slotPrefab.gameObject).GetComponent<ShuttleTroopSlot>();
			TroopSlots.Add(slot);
			slot.Setup(shuttle, i);
			// Slots past the shuttle's troop count stay empty. With 4 slots and 2 troops, slots 2
			// and 3 get no troop.
			if (i < troops.Count)
			{
				TroopTemplate troop = troops[i];
				slot.TroopDropped(troop, true);
			}
			// Hooked after the pre-fill, so the warp-sound handler is attached only from this
			// point on.
			slot.SetupFX();
		}
		// Collider-less slots result: the box collider of each created slot is turned off.
		DisableSlotColliders();
	}

	private void DisableSlotColliders()
	{
		foreach (ShuttleTroopSlot troopSlot in TroopSlots)
		{
			if (troopSlot != null)
			{
				BoxCollider slotCollider = troopSlot.GetComponent<BoxCollider>();
				slotCollider.enabled = false;
			}
		}
	}

	public List<BattleTroopTO> GetBattleTroops()
	{
		List<BattleTroopTO> battleTroops = new List<BattleTroopTO>();
		foreach (ShuttleTroopSlot troopSlot in TroopSlots)
		{
			TroopTemplate troopTemplate = troopSlot.TroopTemplate;
			if (troopTemplate != null)
			{
				BattleTroopTO battleTroopTO = new BattleTroopTO();
				battleTroopTO.shuttleId = shuttle.template.id;
				battleTroopTO.troopConfigId = troopTemplate.id;
				battleTroops.Add(battleTroopTO);
			}
		}
		return battleTroops;
	}

	public void PopulateToShuttle(TroopShuttle troopShuttle)
	{
		// Cleared first so the shuttle's troops are rebuilt from the filled slots, in slot order.
		troopShuttle.ClearTroops();
		foreach (ShuttleTroopSlot troopSlot in TroopSlots)
		{
			TroopTemplate troopTemplate = troopSlot.TroopTemplate;
			if (troopTemplate != null)
			{
				int troopLevel = 0;
				if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					// Without a profile or troop data, the level stays 0.
					troopLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate);
				}
				troopShuttle.AddTroop(troopTemplate, troopLevel);
			}
		}
	}

	public TroopShuttle GetShuttle()
	{
		return shuttle;
	}
}
