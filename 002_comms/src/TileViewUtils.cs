using UnityEngine;

/// <summary>
/// Converts between model space (tiles: x and y on the ground, z up) and view space (Unity: x and
/// z on the ground, y up), and from views to positions on the UI.
/// </summary>
public static class TileViewUtils
{
	public static Vector3 ModelToView(Vector3 model)
	{
		return new Vector3(model.x, model.z, model.y);
	}

	public static Vector3 ModelToView(Vector2 model)
	{
		return new Vector3(model.x, 0f, model.y);
	}

	public static Vector3 ViewToModel(Vector3 view)
	{
		return new Vector3(view.x, view.z, view.y);
	}

	/// <summary>
	/// The point of the UI over a view position as the camera sees it: the UI spans the screen with
	/// its origin at the centre, and the UI element keeps its own depth.
	/// </summary>
	public static Vector3 UIPositionFromView(Camera camera, Vector3 viewPosition, Transform uiTransform)
	{
		Vector3 viewport = camera.WorldToViewportPoint(viewPosition);
		float z = uiTransform == null ? 0f : uiTransform.position.z;
		return new Vector3((viewport.x - 0.5f) * Screen.width, (viewport.y - 0.5f) * Screen.height, z);
	}

	/// <summary>
	/// The same, through the current world view's camera.
	/// </summary>
	public static Vector3 UIPositionFromWorldView(Vector3 viewPosition, Transform uiTransform)
	{
		IsoCamera camera = WorldView.Current != null ? WorldView.Current.Camera : IsoCamera.Current;
		if (camera == null || camera.theCamera == null)
		{
			return viewPosition;
		}
		return UIPositionFromView(camera.theCamera, viewPosition, uiTransform);
	}
}
