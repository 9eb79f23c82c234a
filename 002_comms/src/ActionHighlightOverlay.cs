using UnityEngine;

/// <summary>
/// A pointer over something in the world, shown for LifeLeft seconds.
/// </summary>
public class ActionHighlightOverlay : MonoBehaviour
{
	public float LifeLeft;

	private TileEntity target;
	private Vector3 offset;

	public static ActionHighlightOverlay CreateForWorld(TileEntity target, Vector3 offset)
	{
		GameObject go = NGUITools.AddChild(RootUI.Instance.gameObject);
		go.name = "ActionHighlightOverlay";
		ActionHighlightOverlay overlay = go.AddComponent<ActionHighlightOverlay>();
		overlay.target = target;
		overlay.offset = offset;
		return overlay;
	}

	void Update()
	{
		LifeLeft -= Time.deltaTime;
		if (LifeLeft <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
