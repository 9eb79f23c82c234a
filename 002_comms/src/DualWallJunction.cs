/*
 * Lets callers show or hide an optional wall extension object.
 */
using UnityEngine;

public class DualWallJunction : MonoBehaviour {
	public GameObject extension;

	public void SetExtensionShown(bool shown)
	{
		GameObjectUtils.SetActiveIfExists (extension, shown);
	}
}
