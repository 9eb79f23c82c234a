using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D scene of the troop screens (squad selection, post-battle): a row of troop stands, of
/// which SetUp shows as many as needed, and the scene's camera.
/// </summary>
public class TroopSelectView : DialogBackgroundSceneView<TroopSelectView>
{
	public Camera SceneCamera;
	public List<Troop3DContainer> TroopContainers = new List<Troop3DContainer>();

	private int activeCount;

	public void SetUp(int count)
	{
		activeCount = Mathf.Min(count, TroopContainers.Count);
		for (int i = 0; i < TroopContainers.Count; i++)
		{
			if (TroopContainers[i])
			{
				TroopContainers[i].gameObject.SetActive(i < activeCount);
			}
		}
	}

	public List<Troop3DContainer> GetActiveTroopContainers()
	{
		return TroopContainers.GetRange(0, activeCount);
	}

	public Camera GetCamera()
	{
		return SceneCamera;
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
