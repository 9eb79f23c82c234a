using UnityEngine;

/// <summary>
/// Fixes an effect or overlay to a node of a model, so it moves with it; it keeps the place and
/// turn it had in the world when attached.
/// </summary>
public static class Attachment
{
	public static void AttachTo(this GameObject go, Transform parent)
	{
		if (go != null)
		{
			go.transform.SetParent(parent, true);
		}
	}
}
