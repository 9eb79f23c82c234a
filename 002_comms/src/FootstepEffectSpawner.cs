using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches a walker's foot nodes and reports each step: a foot that comes down to the ground
/// after being lifted.
/// </summary>
public class FootstepEffectSpawner : MonoBehaviour
{
	/// <summary>
	/// A foot this near the ground (view height) stands on it.
	/// </summary>
	public float GroundHeight = 0.15f;

	/// <summary>
	/// A foot must rise this far over the ground before its next landing counts.
	/// </summary>
	public float LiftHeight = 0.3f;

	public event Action<GameObject> OnSpawnVFX;

	private readonly List<GameObject> feet = new List<GameObject>();
	private readonly List<bool> lifted = new List<bool>();

	public void AddFoot(GameObject foot)
	{
		if (foot != null && !feet.Contains(foot))
		{
			feet.Add(foot);
			lifted.Add(false);
		}
	}

	public void ClearFeet()
	{
		feet.Clear();
		lifted.Clear();
	}

	void LateUpdate()
	{
		for (int i = 0; i < feet.Count; i++)
		{
			GameObject foot = feet[i];
			if (foot == null)
			{
				continue;
			}
			float height = foot.transform.position.y;
			if (height > LiftHeight)
			{
				lifted[i] = true;
			}
			else if (lifted[i] && height <= GroundHeight)
			{
				lifted[i] = false;
				if (OnSpawnVFX != null)
				{
					OnSpawnVFX(foot);
				}
			}
		}
	}
}
