using UnityEngine;

/// <summary>
/// The view of a building: its model's sub view, which plays its animations and holds its effect
/// nodes.
/// </summary>
public class BuildingViewComponent : ViewComponent
{
	public BuildingSubViewComponent ActiveSubView { get; private set; }

	/// <summary>
	/// Shakes the camera looking at the buildings, as a heavy hit does: each step of the scale
	/// shakes twice as far.
	/// </summary>
	public static void DoShake(ScreenShakeScale scale)
	{
		if (WorldView.Current != null && WorldView.Current.Camera != null)
		{
			WorldView.Current.Camera.Shake(0.3f, 0.1f * (1 << (int)scale));
		}
	}

	public override void OnInit()
	{
		ActiveSubView = GetComponentInChildren<BuildingSubViewComponent>();
		if (ActiveSubView != null)
		{
			ActiveSubView.Entity = Entity;
		}
		transform.position = Entity.ViewPosition;
	}

	public override void OnUpdate()
	{
		if (ActiveSubView != null)
		{
			ActiveSubView.OnUpdate();
		}
	}
}
