using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// An editing aid in a scene for a timed path kept in the config (a shuttle's landing or launch):
/// its provider finds the path and places this object where the path is drawn.
/// </summary>
public class PathDescription : MonoBehaviour
{
	/// <summary>
	/// Finds a timed path in the config of one canvas layout.
	/// </summary>
	[Serializable]
	public class PathProvider
	{
		public string canvasLayoutConfigId;

		public virtual TimedPath GetPath()
		{
			return null;
		}

		public virtual void FixPosition(Transform transform)
		{
		}
	}

	public PathProvider Provider;
}
