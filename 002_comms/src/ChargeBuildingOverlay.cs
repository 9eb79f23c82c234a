/*
 * Shows a building's charge state over the world view. The icon sprite and the tint are picked by
 * the charge count. Each frame, the fill and a countdown label follow the time left on the current
 * charge. Create loads the prefab and tracks an entity. Start subscribes to the charge component's
 * Changed event, and OnDestroy unsubscribes from it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.wolf.config;


/// <summary>
/// Charge building overlay.
/// </summary>
public class ChargeBuildingOverlay : CanvasBuildingOverlayUI
{
	[SerializeField] private GameObject display = null;
	[SerializeField] private UILabel timeLeftLbl = null;
	[SerializeField] private GameObject timeLeftContainer = null;

	[SerializeField] private UISprite fillSprite = null;
	[SerializeField] private UISprite iconSprite = null;

	[SerializeField] private List<string> iconSpriteNames = null;
	[SerializeField] private List<Color> chargeColors = null;

	/// <summary>
	/// Set in Start from the tracked entity. It stays null when nothing is tracked, and then Update
	/// does nothing.
	/// </summary>
	private EntityBuildingCharges charges = null;

	protected override void Start() 
	{
		base.Start();

		if (TrackingEntity != null)
		{
			charges = TrackingEntity.FindComponent<EntityBuildingCharges>();
			if (charges == null)
			{
				// Without a charge component there is nothing to show, so the overlay removes
				// itself before it subscribes to anything.
				UnityEngine.Object.Destroy(this.gameObject);
				return;
			}
		
			charges.Changed += HandleChargeChanged;
			// Called once directly so the icon and colors are right before the first Changed event
			// arrives.
			HandleChargeChanged();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (charges != null)
		{
			charges.Changed -= HandleChargeChanged;
		}
	}

	private void HandleChargeChanged()
	{
		// The charge count indexes the color list, clamped to its ends. With three colors, 5
		// charges uses the third color and -1 uses the first. An empty or missing list gives
		// Color.clear.
		Color color = chargeColors == null || chargeColors.Count <= 0 ? Color.clear :
			chargeColors[Mathf.Clamp(charges.Charges, 0, chargeColors.Count-1)];

		// Update icon
		if (iconSprite != null)
		{
			// Update sprite name
			if (iconSpriteNames != null && iconSpriteNames.Count > 0)
			{
				iconSprite.spriteName = iconSpriteNames[Mathf.Clamp(charges.Charges, 0, iconSpriteNames.Count-1)];
			}

			iconSprite.color = color;
		}

		if (fillSprite)
		{
			fillSprite.color = color;
		}
	}
		
	protected void Update()
	{
		if (charges == null)
			return;

		if (charges.Building.WorkInProgress)
		{
			GameObjectUtils.SetActiveIfExists(display, false);
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(display, true);

			TimeSpan timeLeft = charges.GetChargeTimeRemaining();
			BuildingCharge currentCharge = charges.GetCurrentCharge();

			// Update fill
			if (fillSprite)
			{
				if (currentCharge != null && currentCharge.durationSeconds > 0)
				{
					// The fill is time left over total duration, so it drains toward zero: 30 s
					// left of 120 s gives 0.25.
					fillSprite.fillAmount = (float)timeLeft.TotalSeconds / (float)currentCharge.durationSeconds;
				}
				else
				{
					fillSprite.fillAmount = 0;
				}
			}

			if (currentCharge != null)
			{
				// Update time
				PopulateUtil.Populate(timeLeftLbl, DateUtils.CreateFriendlyTimeSpanString(timeLeft, string.Empty, false));
				GameObjectUtils.SetActiveIfExists(timeLeftContainer, true);
			}
			else
			{
				// Hid time
				PopulateUtil.Populate(timeLeftLbl, string.Empty);
				GameObjectUtils.SetActiveIfExists(timeLeftContainer, false);
			}
		}
	}

	protected override void OnPressAction(bool pressed)
	{
		if (pressed && charges != null)
		{
			var editor = charges.World.Editor;
			if (editor != null)
			{
				editor.Select(charges.Entity);
			}
		}
	}

	public static ChargeBuildingOverlay Create(TileEntity entity)
	{
		var prefab = ResourceLoader.Instance.Load(Config.UIConfig.chargeBuildingOverlayUI);

		if (prefab)
		{
			// Returns null without logging when the prefab fails to load. When the prefab lacks
			// this component, it logs an error and returns null.
			var chargeUI = WorldView.Current.AddOverlayUiPrefab<ChargeBuildingOverlay>(prefab);

			if (chargeUI != null)
			{
				chargeUI.Track(entity);
			}
			else
			{
				Logger.Error(ErrorCodes.ResourceMissing, "Not ChargeBuildingOverlay.");
			}

			return chargeUI;
		}

		return null;
	}

}
