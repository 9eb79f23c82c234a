/*
 * One troop slot of a shuttle on the troop-select screen. Setup binds the slot to a shuttle and an
 * index, and enables it only when a shuttle is given. Each troop change goes through
 * UpdateTroopStatus, which resets every indicator and then pushes the troop to the clamps, the VFX
 * switcher, the 3D container and the info overlay. Once a 3D container is attached, Update keeps
 * the slot over the troop's position on screen.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShuttleTroopSlot : BaseTroopSlot
{
	[SerializeField]
	private GameObject empty;

	[SerializeField]
	private GameObject hover;

	[SerializeField]
	private GameObject troopPresent;

	[SerializeField]
	private GameObject allTroopsPresent;

	[SerializeField]
	private GameObject disabled;

	[SerializeField]
	private GameObject containsTroop;

	[SerializeField]
	private TroopSelectorVfxSwitcher vfxSwitcher;

	private List<ShuttleTroopSlot> allSlots;

	private Troop3DContainer troop3DContainer;

	[SerializeField]
	private BattleSelectedTroopOverlay infoOverlayPrefab;

	private BattleSelectedTroopOverlay infoOverlay;

	private int index;

	private TroopShuttle shuttle;

	/// <summary>
	/// Passed to the VFX switcher. It is true after Empty and false after SetTroop.
	/// </summary>
	private bool hideIconOnEmpty;

	public Action<ShuttleTroopSlot> ShuttleTroopChanged;

	/// <summary>
	/// False while the slot's troop cannot be used yet under the return-time rule. Update only
	/// moves it from false to true.
	/// </summary>
	private bool isAvailable = true;

	private void Start()
	{
	}

	public void Setup(TroopShuttle shuttle, int slotIndex)
	{
		this.shuttle = shuttle;
		index = slotIndex;
		// The overlay is created once per slot and kept through later Setup calls.
		if (infoOverlay == null && infoOverlayPrefab != null && shuttle != null)
		{
			infoOverlay = (ResourceLoader.Instantiate(infoOverlayPrefab) as BattleSelectedTroopOverlay);
			if (infoOverlay != null)
			{
				if (troop3DContainer != null)
				{
					infoOverlay.Track(troop3DContainer);
				}
				infoOverlay.Setup(null, slotIndex, shuttle.GetNumberSlots());
			}
		}
		base.enabled = (shuttle != null);
		GameObjectUtils.SetActiveIfExists(disabled, !base.enabled);
		// With no shuttle, or an index at or past the shuttle's slot count, the slot is shown with
		// all state indicators off.
		if (shuttle != null && slotIndex < shuttle.GetNumberSlots())
		{
			DoSetup();
		}
		else
		{
			DisableStates();
		}
	}

	public void SetupFX()
	{
		// Each TroopChanged event from the base slot plays the warp sound. ShuttleWidget calls
		// this after the initial fill.
		base.TroopChanged += TriggerTroopFX;
	}

	public void SetTroop3DContainer(Troop3DContainer troop3DContainer)
	{
		this.troop3DContainer = troop3DContainer;
		if (troop3DContainer)
		{
			isAvailable = IsTroopAvailable();
			troop3DContainer.SetupTroop(base.TroopTemplate, !isAvailable);
		}
		troop3DContainer.TapIntercept = OnShuttleTroopChanged;
		TroopSelectorVfxSwitcher switcher = troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
		if (switcher)
		{
			vfxSwitcher = switcher;
			SetupVfxSwitcher();
		}
		if (infoOverlay != null)
		{
			infoOverlay.Track(troop3DContainer);
		}
	}

	private void Update()
	{
		if (troop3DContainer && DialogBackgroundSceneView<TroopSelectView>.Instance)
		{
			Camera camera = DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera();
			// Projects the 3D troop into the scene camera's viewport, then back out through the UI
			// camera, so the slot sits over the troop on screen.
			Vector3 position = camera.WorldToViewportPoint(troop3DContainer.transform.position);
			Vector3 position2 = RootUI.Instance.Camera.cachedCamera.ViewportToWorldPoint(position);
			if (position2 != base.transform.position)
			{
				base.transform.position = position2;
			}
			// Availability is re-checked only while the troop is unavailable, so the visuals
			// rebuild once, when the troop becomes usable.
			if (!isAvailable && IsTroopAvailable())
			{
				isAvailable = IsTroopAvailable();
				UpdateTroopStatus();
			}
		}
	}

	private void DoSetup()
	{
		if (clampsController)
		{
			clampsController.SetClamps(false, false);
		}
		UpdateTroopStatus();
	}

	public bool HasTroop()
	{
		return base.TroopTemplate != null;
	}

	private void DisableStates()
	{
		if (clampsController)
		{
			clampsController.SetClamps(true, false);
		}
		SetHovering(null);
		GameObjectUtils.SetActiveIfExists(empty, active: false);
		GameObjectUtils.SetActiveIfExists(troopPresent, active: false);
		GameObjectUtils.SetActiveIfExists(allTroopsPresent, active: false);
	}

	public override void SetTroop(TroopTemplate troop, bool manualDrop)
	{
		hideIconOnEmpty = false;
		base.SetTroop(troop, manualDrop);
		UpdateTroopStatus();
	}

	public void Empty()
	{
		hideIconOnEmpty = true;
		base.SetTroop(null, manualDrop: true);
		UpdateTroopStatus();
	}

	private void SetupVfxSwitcher()
	{
		if (vfxSwitcher)
		{
			vfxSwitcher.Setup(base.TroopTemplate, hideIconOnEmpty);
		}
	}

	private void TriggerTroopFX()
	{
		Sound.PostEvent(TroopUtils.WARP_SFX);
	}

	private void UpdateTroopStatus()
	{
		bool hasTroop = HasTroop();
		// DisableStates sets the clamps and hides every indicator, so the calls below must come
		// after it to decide the final state.
		DisableStates();
		if (clampsController)
		{
			clampsController.SetClamps(hasTroop, true);
		}
		SetupVfxSwitcher();
		if (hasTroop)
		{
			isAvailable = IsTroopAvailable();
			GameObjectUtils.SetActiveIfExists(troopPresent, active: true);
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(empty, active: true);
		}
		if (troop3DContainer)
		{
			troop3DContainer.SetupTroop(base.TroopTemplate, !isAvailable, true, false, false, "battleselect");
		}
		if (infoOverlay != null)
		{
			infoOverlay.Setup(base.TroopTemplate, index, shuttle.GetNumberSlots());
		}
	}

	private bool IsTroopAvailable()
	{
		// An empty slot counts as available, and so does any troop when return time is switched
		// off. Otherwise the troop's upgrade path decides.
		return base.TroopTemplate == null || !TroopReturnTimeUtil.IsReturnTimeEnabled() || TroopReturnTimeUtil.CanTroopBeUsed(base.TroopTemplate.troopUpgradePath);
	}

	public override void SetHovering(TroopTemplate troopTemplate)
	{
		// CanAccept here accepts any troop, so the hover fades in, over half a second, whenever a
		// troop is given.
		if (!CanAccept(troopTemplate))
		{
			troopTemplate = null;
		}
		if (hover)
		{
			TweenAlpha.Begin(hover, 0.5f, (troopTemplate != null) ? 1f : 0f);
		}
	}

	public void CancelSelecton()
	{
		SetTroop(null, manualDrop: true);
	}

	public override bool CanAccept(TroopTemplate troop)
	{
		return true;
	}

	private void OnShuttleTroopChanged()
	{
		if (ShuttleTroopChanged != null)
		{
			ShuttleTroopChanged(this);
		}
	}
}
