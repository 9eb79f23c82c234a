using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blurs what the given cameras see behind the interface; the blur is drawn by the cameras, which
/// here draw nothing, so it keeps the cameras it blurs.
/// </summary>
public class CameraBackgroundUIBlur : MonoBehaviour
{
	private readonly List<Camera> cameras = new List<Camera>();

	public void SetCameras(List<Camera> cameras)
	{
		this.cameras.Clear();
		this.cameras.AddRange(cameras);
	}
}
