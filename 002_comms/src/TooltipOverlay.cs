using UnityEngine;

/// <summary>
/// The layer tooltips are shown on, over the rest of the interface; a tap on it closes it with its
/// tooltips.
/// </summary>
public class TooltipOverlay : MonoBehaviour
{
	private static TooltipOverlay instance;

	public static TooltipOverlay Show()
	{
		if (!instance)
		{
			GameObject go = NGUITools.AddChild(RootUI.Instance.gameObject);
			go.name = "TooltipOverlay";
			go.AddComponent<UIPanel>().depth = 100;
			instance = go.AddComponent<TooltipOverlay>();
		}
		return instance;
	}

	void OnClick()
	{
		Destroy(gameObject);
	}
}
