using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The space bridge scene behind its dialog: the camera rig (which Offset moves sideways) and the
/// place where a chest's reward appears.
/// </summary>
public class SpaceBridgeView : DialogBackgroundSceneView<SpaceBridgeView>
{
	public Transform CameraRig;
	public Camera SceneCamera;
	public Transform RewardAnchor;

	private Vector3 rigOrigin;
	private Vector3 offset;

	protected override void Awake()
	{
		if (CameraRig)
		{
			rigOrigin = CameraRig.localPosition;
		}
		base.Awake();
	}

	public Vector3 Offset
	{
		get { return offset; }
		set
		{
			offset = value;
			if (CameraRig)
			{
				CameraRig.localPosition = rigOrigin + offset;
			}
		}
	}

	protected override List<Camera> GetCameras()
	{
		List<Camera> cameras = new List<Camera>();
		if (SceneCamera)
		{
			cameras.Add(SceneCamera);
		}
		return cameras;
	}
}
