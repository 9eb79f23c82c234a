using UnityEngine;

/// <summary>
/// While the object it is attached to is shown, the world view behind it is hidden.
/// </summary>
public class WorldDisabler : MonoBehaviour
{
	private GameObject hiddenWorld;

	public static WorldDisabler Attach(Transform target)
	{
		return target.gameObject.AddComponent<WorldDisabler>();
	}

	void OnEnable()
	{
		if (WorldView.Current && WorldView.Current.gameObject.activeSelf)
		{
			hiddenWorld = WorldView.Current.gameObject;
			hiddenWorld.SetActive(false);
		}
	}

	void OnDisable()
	{
		if (hiddenWorld)
		{
			hiddenWorld.SetActive(true);
		}
		hiddenWorld = null;
	}
}
