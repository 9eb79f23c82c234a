using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Shows a TileWorld: an EntityView for each entity, the camera over the ground, overlays over
/// entities. It also runs the world: each frame the world gets the frame's time, scaled by the tick
/// rate multipliers (slow motion while aiming, fast forward...).
/// </summary>
public class WorldView : BaseSceneView
{
	public static WorldView Current { get; private set; }

	private static bool ready;

	private readonly Dictionary<TileEntity, EntityView> views = new Dictionary<TileEntity, EntityView>();
	private readonly Dictionary<TickRateModifier, float> tickRateMultipliers = new Dictionary<TickRateModifier, float>();
	private GameObject background;
	private Vector3? pressedAt;
	private TilePosition grab;

	public TileWorld World { get; private set; }

	public EntityModelFactory EntityModelFactory { get; private set; }

	public ProjectileFactory ProjectileFactory { get; private set; }

	/// <summary>
	/// Whether the shuttle takes off when the player leaves this world.
	/// </summary>
	public bool ShuttleShouldDepart;

	public static void ClearCurrent()
	{
		ready = false;
		if (Current)
		{
			Destroy(Current.gameObject);
		}
		Current = null;
	}

	public static bool IsReady()
	{
		return ready && Current;
	}

	/// <summary>
	/// Builds the view of the primary world.
	/// </summary>
	public static void LoadWorldView()
	{
		GameObject go = new GameObject("WorldView");
		WorldView view = go.AddComponent<WorldView>();
		view.Show(TileWorld.Primary);
	}

	/// <summary>
	/// Loads the asset bundles the world's setup asks for; progress is reported overall, for the
	/// bundle loading, and with the bundle's name.
	/// </summary>
	public static IEnumerator PreLoadBundlesTask(TileWorld world, Action<float, float, string> onProgress)
	{
		GetBundlesVisitor visitor = new GetBundlesVisitor();
		world.Setup.GetRequiredAssetBundles(visitor);
		if (visitor.BundleNames.Count > 0)
		{
			yield return ResourceLoader.Instance.LoadBundlesAsync(visitor.BundleNames.ToArray(), onProgress);
		}
	}

	private void Show(TileWorld world)
	{
		Current = this;
		World = world;

		GameObject cameraObject = new GameObject("IsoCamera");
		cameraObject.transform.parent = transform;
		cameraObject.AddComponent<Camera>();
		Camera = cameraObject.AddComponent<IsoCamera>();

		GameObject models = new GameObject("Models");
		models.transform.parent = transform;
		EntityModelFactory = models.AddComponent<EntityModelFactory>();
		ProjectileFactory = new ProjectileFactory(transform);

		background = new GameObject("Background");
		background.transform.parent = transform;

		foreach (TileEntity entity in world.Entities.Entities.ToArray())
		{
			CreateView(entity);
		}
		world.Entities.Added += CreateView;
		world.DisplayBridge.HudChanged += HandleHudChanged;

		TileEntity castle = world.DefensiveOwner != null ? world.DefensiveOwner.Castle : null;
		Vector2 center = castle != null ? new Vector2(castle.CenterPosition.x, castle.CenterPosition.y) : new Vector2(world.Setup.Width * 0.5f, world.Setup.Height * 0.5f);
		Camera.HardPanToPosition(center.x, center.y, 0f, null);
		// The primary world's components are promoted again now that this view shows it, so those
		// that work on the view (the camera tracker) take to this one.
		if (TileWorld.Primary == world)
		{
			TileWorld.Primary = null;
			TileWorld.Primary = world;
		}
		ready = true;
	}

	private void CreateView(TileEntity entity)
	{
		if (Session.IsHeadless || !entity.ViewRepresentable || views.ContainsKey(entity))
		{
			return;
		}
		GameObject go = new GameObject(entity.ToString());
		go.transform.parent = transform;
		EntityView view = go.AddComponent<EntityView>();
		view.SetEntity(entity);
	}

	/// <summary>
	/// The battle HUD comes up the first time the world asks for it (headless worlds get none, like
	/// their entities); each request then sets whether it offers the exit and shows it (fading in)
	/// or hides it.
	/// </summary>
	private void HandleHudChanged(SetHudAction hud)
	{
		if (hud.type == HudType.BATTLE_HUD && !Session.IsHeadless)
		{
			if (!HudUi)
			{
				HudUi = BattleHud.Show();
			}
			HudUi.CanExit = hud.canExit;
			HudUi.SetVisible(!hud.hidden, !hud.hidden);
		}
	}

	public void AddEntityView(EntityView view)
	{
		if (view.Entity != null)
		{
			views[view.Entity] = view;
		}
	}

	public void RemoveEntityView(EntityView view)
	{
		EntityView known;
		if (view.Entity != null && views.TryGetValue(view.Entity, out known) && known == view)
		{
			views.Remove(view.Entity);
		}
	}

	public EntityView FindView(TileEntity entity)
	{
		EntityView view;
		return entity != null && views.TryGetValue(entity, out view) ? view : null;
	}

	/// <summary>
	/// Removes every entity view, leaving the world itself as it is.
	/// </summary>
	public void Clear()
	{
		foreach (EntityView view in new List<EntityView>(views.Values))
		{
			if (view)
			{
				Destroy(view.gameObject);
			}
		}
		views.Clear();
	}

	public void DestroyBackground()
	{
		if (background)
		{
			Destroy(background);
		}
	}

	/// <summary>
	/// Arriving in the view is the world session's to play out.
	/// </summary>
	public override IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
	{
		return World.WorldSession.OnWorldViewArrival(this, flightPlan);
	}

	/// <summary>
	/// The ground point (in world coordinates) at the middle of the screen.
	/// </summary>
	public Vector3 GetGroundPointFromScreenCenter()
	{
		return TileViewUtils.ViewToModel(Camera.ScreenToGroundPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f)));
	}

	public bool IsShuttleEnterring()
	{
		foreach (TileEntity entity in World.Entities.Entities)
		{
			ShuttleNavigation shuttle = entity.Navigation as ShuttleNavigation;
			if (shuttle != null && shuttle.Travelling && shuttle.state != ShuttleNavigation.State.LaunchingToLeave)
			{
				return true;
			}
		}
		return false;
	}

	public float TickRate
	{
		get
		{
			float rate = 1f;
			foreach (float multiplier in tickRateMultipliers.Values)
			{
				rate *= multiplier;
			}
			return rate;
		}
	}

	public void AddTickRateMultiplier(TickRateModifier modifier, float multiplier)
	{
		tickRateMultipliers[modifier] = multiplier;
	}

	public void RemoveTickRateMultiplier(TickRateModifier modifier)
	{
		tickRateMultipliers.Remove(modifier);
	}

	public void RemoveAllTickRateMultipliers()
	{
		tickRateMultipliers.Clear();
	}

	/// <summary>
	/// Back to normal speed, whatever was slowing or speeding the world.
	/// </summary>
	public void RevertTickRate()
	{
		RemoveAllTickRateMultipliers();
	}

	void Update()
	{
		if (World != null)
		{
			World.Tick(Time.deltaTime * TickRate);
			if (World.Editor != null)
			{
				UpdateTouch(World.Editor);
			}
		}
	}

	/// <summary>
	/// The player's touch on the home world, unless it lands on the interface or a dialog: a tap
	/// selects the building under it, or clears the selection on bare ground; in edit mode a drag
	/// that starts on the selected building moves it with the pointer, where it fits.
	/// </summary>
	private void UpdateTouch(WorldEditor editor)
	{
		Vector3 point = World.Inputs.GetDeployPositionFromView(this, Input.mousePosition);
		TilePosition tile = new TilePosition(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.y));
		TileContainer container = World.Tiles.Get(tile.x, tile.y);
		TileEntity touched = container == null ? null : container.GetContainedBuilding();
		if (Input.GetMouseButtonDown(0) && !RootUI.IsTouchBlockedByUI())
		{
			pressedAt = Input.mousePosition;
			bool grabbed = touched != null && editor.EditMode && editor.Selections.Count > 0 && editor.Selections[0].Entity == touched;
			grab = grabbed ? new TilePosition(touched.Position.TopLeft.x - tile.x, touched.Position.TopLeft.y - tile.y) : null;
		}
		else if (pressedAt.HasValue && Input.GetMouseButton(0) && grab != null)
		{
			editor.MoveSelection(new TilePosition(tile.x + grab.x, tile.y + grab.y));
		}
		else if (pressedAt.HasValue && Input.GetMouseButtonUp(0))
		{
			if ((Input.mousePosition - pressedAt.Value).magnitude < GameFeatures.Instance.Deploy_ThresholdDist)
			{
				if (touched == null)
				{
					editor.ClearSelection();
				}
				else
				{
					editor.Select(touched);
				}
			}
			pressedAt = null;
		}
	}

	protected override void OnDestroy()
	{
		if (World != null)
		{
			World.Entities.Added -= CreateView;
			World.DisplayBridge.HudChanged -= HandleHudChanged;
		}
		if (Current == this)
		{
			Current = null;
			ready = false;
		}
		base.OnDestroy();
	}
}
