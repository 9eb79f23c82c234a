/*
 * Holds a world's current HUD and camera actions and raises a change event on every assignment,
 * even when the value is unchanged. RegisterActions routes session actions of the four types to
 * the primary world's bridge, while SetHud builds a HUD action locally.
 */
using System;
using com.torvinex.wolf.config;

public class WorldDisplayBridge : TileWorldComponent
{
	public event System.Action<SetHudAction> HudChanged;
	public event System.Action<PanCameraAction> PanningChanged;
	public event System.Action<LockCameraAction> CameraLockingChanged;
	public event System.Action<ZoomCameraAction> CameraZoomingChanged;
	
	private SetHudAction _hud;
	private PanCameraAction _panning;
	private LockCameraAction _locking;
	private ZoomCameraAction _zooming;
		
	public SetHudAction Hud 
	{
		get
		{
			return _hud;
		}
		set 
		{
			_hud = value;
			if (HudChanged != null)
			{
				HudChanged(value);
			}
		}
	}
	
	/// <summary>
	/// The HUD and camera actions set what the world being played shows.
	/// </summary>
	public static void RegisterActions(SessionActions actions)
	{
		// Each handler assigns through the property setter, so the matching event fires. When
		// there is no primary world, the action is dropped.
		actions.Handle<SetHudAction>(action => Primary(bridge => bridge.Hud = action));
		actions.Handle<PanCameraAction>(action => Primary(bridge => bridge.Panning = action));
		actions.Handle<LockCameraAction>(action => Primary(bridge => bridge.CameraLocking = action));
		actions.Handle<ZoomCameraAction>(action => Primary(bridge => bridge.CameraZooming = action));
	}

	/// <summary>
	/// Calls set on the primary world's DisplayBridge only when TileWorld.Primary is not null.
	/// </summary>
	private static void Primary(System.Action<WorldDisplayBridge> set)
	{
		if (TileWorld.Primary != null)
		{
			set(TileWorld.Primary.DisplayBridge);
		}
	}

	/// <summary>
	/// canExit defaults to true and hidden to false. The new action is assigned through Hud, so
	/// HudChanged fires.
	/// </summary>
	public void SetHud(HudType type, bool canExit = true, bool hidden = false)
	{
		SetHudAction hud = new SetHudAction(Config.Root);
		hud.canExit = canExit;
		hud.type = type;
		hud.hidden = hidden;
		this.Hud = hud;
	}
	
	public PanCameraAction Panning 
	{
		get
		{
			return _panning;
		}
		set 
		{
			_panning = value;
			if (PanningChanged != null)
			{
				PanningChanged(value);
			}
		}
	}
	
	public LockCameraAction CameraLocking 
	{
		get
		{
			return _locking;
		}
		set 
		{
			_locking = value;
			if (CameraLockingChanged != null)
			{
				CameraLockingChanged(value);
			}
		}
	}
	
	public ZoomCameraAction CameraZooming 
	{
		get
		{
			return _zooming;
		}
		set 
		{
			_zooming = value;
			if (CameraZoomingChanged != null)
			{
				CameraZoomingChanged(value);
			}
		}
	}
}
