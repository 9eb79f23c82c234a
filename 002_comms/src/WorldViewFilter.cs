using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps busy battles readable and cheap: of each kind of world effect, at most so many may start
/// within a rolling second; the rest are skipped.
/// </summary>
public static class WorldViewFilter
{
	public const float WINDOW_SECONDS = 1f;

	private static readonly Dictionary<WorldVFXType, Queue<float>> started = new Dictionary<WorldVFXType, Queue<float>>();

	/// <summary>
	/// True (and counted) when fewer than max effects of the type started in the last second.
	/// </summary>
	public static bool TryTrigger(WorldVFXType type, int max)
	{
		Queue<float> times;
		if (!started.TryGetValue(type, out times))
		{
			times = new Queue<float>();
			started[type] = times;
		}
		float now = Time.time;
		while (times.Count > 0 && now - times.Peek() >= WINDOW_SECONDS)
		{
			times.Dequeue();
		}
		if (times.Count >= max)
		{
			return false;
		}
		times.Enqueue(now);
		return true;
	}
}
