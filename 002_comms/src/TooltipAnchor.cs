/*
 * Clicking loads the configured tooltip prefab, adds it to the shared overlay in place of any
 * tooltip this anchor showed before, fills its texts, and only then places it, since
 * UpdatePosition needs the new tooltip to exist.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Shows a tooltip when its object is clicked: the default tooltip prefab with the translations of
/// TooltipKey ("-title" and "-desc"), placed beside the anchor as Position says.
/// </summary>
public class TooltipAnchor : MonoBehaviour, Symbolic
{
	public enum TooltipPosition
	{
		None,
		Above,
		Below,
		Left,
		Right
	}

	/// <summary>
	/// Distance added along one axis of the tooltip's local position; with Above, the tooltip sits
	/// 100 units above the anchor.
	/// </summary>
	private const float Offset = 100f;

	public string TooltipKey;
	public TooltipPosition Position = TooltipPosition.Above;
	public bool CtaEnabled;

	public Tooltip DisplayedTooltip { get; protected set; }

	void OnClick()
	{
		ShowTooltip();
	}

	public virtual void ShowTooltip()
	{
		if (string.IsNullOrEmpty(TooltipKey))
		{
			return;
		}
		UnityAsset asset = Config.Shared.uiConfig.defaultTooltipPrefab;
		GameObject prefab = asset == null ? null : ResourceLoader.Instance.Load(asset) as GameObject;
		if (!prefab)
		{
			Logger.WarnCh("config", "Failed to load tooltip due to prefab being null.");
			return;
		}
		TooltipOverlay overlay = TooltipOverlay.Show();
		// Each anchor keeps at most one tooltip; the earlier one is destroyed before the new one
		// is added.
		if (DisplayedTooltip)
		{
			Destroy(DisplayedTooltip.gameObject);
		}
		DisplayedTooltip = NGUITools.AddChild(overlay.gameObject, prefab).GetComponent<Tooltip>();
		if (DisplayedTooltip)
		{
			// The empty CTA text hides the button here, so the next step decides its visibility
			// from CtaEnabled alone.
			DisplayedTooltip.SetUpTextDirectly(Lang.Tran(TooltipKey + "-title", null), Lang.Tran(TooltipKey + "-desc", null), string.Empty);
			if (DisplayedTooltip.CtaButton)
			{
				DisplayedTooltip.CtaButton.gameObject.SetActive(CtaEnabled);
			}
			UpdatePosition();
		}
	}

	/// <summary>
	/// Moves the shown tooltip beside the anchor.
	/// </summary>
	protected void UpdatePosition()
	{
		if (!DisplayedTooltip)
		{
			return;
		}
		Vector3 offset = Vector3.zero;
		switch (Position)
		{
		case TooltipPosition.Above:
			offset.y = Offset;
			break;
		case TooltipPosition.Below:
			offset.y = -Offset;
			break;
		case TooltipPosition.Left:
			offset.x = -Offset;
			break;
		case TooltipPosition.Right:
			offset.x = Offset;
			break;
		}
		DisplayedTooltip.transform.position = transform.position;
		// The world position is copied first, then the offset is added in the overlay's local
		// space; None leaves the tooltip on the anchor.
		DisplayedTooltip.transform.localPosition += offset;
	}
}
