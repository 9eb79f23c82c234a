using System;
using UnityEngine;

/// <summary>
/// Measures frames per second over half-second spans and reports each measure.
/// </summary>
public class SwitchableFpsRecorder : MonoBehaviour
{
	private const float Span = 0.5f;

	private float spanStart;

	private int frames;

	public float Fps { get; private set; }

	public event Action<float> OnFpsUpdated;

	private void Update()
	{
		frames++;
		float now = Time.realtimeSinceStartup;
		if (now - spanStart >= Span)
		{
			Fps = frames / (now - spanStart);
			frames = 0;
			spanStart = now;
			if (OnFpsUpdated != null)
			{
				OnFpsUpdated(Fps);
			}
		}
	}
}
