/*
 * Shows or hides a HUD by driving one 0-to-1 value: SetVisible either sets VisiblityAnimation at
 * once or tweens it over 1.5 seconds, and the setter turns that value into panel alpha and anchor
 * offsets. Any running tween is killed first so two calls don't fight.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public abstract class BaseHudUi : MonoBehaviour {
	public const float HudVisibleAnimationTime = 1.5f;

	private Tweener tween;

	[SerializeField]
	protected List<UIAnchor> screenAnchors;

	private UIPanel panel;

	public bool CanExit = true;

	public virtual void Close() {
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void SetVisible(bool visible, bool animated = false) {
		if (tween != null) {
			tween.Kill();
			tween = null;
		}

		var visibleAni = visible ? 1f : 0f;
		// A repeat call with the same visibility does nothing, but a value left midway by a killed
		// tween differs from both ends, so it still proceeds.
		if (visibleAni == VisiblityAnimation)
			return;

		if (animated) {
			var tp = new TweenParms();
			// The tween reaches the property through this name string, so the string must match
			// the property name.
			tp.Prop("VisiblityAnimation", visibleAni);
			tp.Ease(visible ? EaseType.EaseOutCubic : EaseType.EaseInOutSine);

			tween = HOTween.To(this, HudVisibleAnimationTime, tp);
		}
		else {
			VisiblityAnimation = visibleAni;
		}
	}

	/// Animate the hud when it is used or hidden
	public float VisiblityAnimation {
		get { return _visibiltyAni; }
		set {
			_visibiltyAni = value;
			if (panel == null) {
				// VisibilityAnimation was nuking the Root UI because we didn't properly account for the fact that this HUD may be underneath the RootUI, or may be a RootUI itself.
				panel = UIPanel.Find(transform, false);
				// The found panel is cached, but the root UI's panel is discarded so that fading
				// this HUD never dims the whole UI.
				if (panel && panel.gameObject == RootUI.Instance.gameObject) {
					panel = null;
				}
			}
				
			if (panel) {
				panel.alpha = Mathf.Min(1f, value);
			}

			if (screenAnchors != null) {
				foreach (UIAnchor anchor in screenAnchors) {
					if (anchor) {
						// At 0 each anchor sits off its edge; at 1 it sits at zero. For example,
						// TopLeft at 0.5 gives (-12.5, 12.5).
						anchor.pixelOffset = Vector2.Lerp(GetAnchorOffset(anchor.side), Vector2.zero, value);
						anchor.enabled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Corners move on both axes, so BottomRight with the default amount gives (25, -25); sides not
	/// listed, such as Center, give zero.
	/// </summary>
	protected Vector2 GetAnchorOffset(UIAnchor.Side anchor, float amount = 25f) {
		Vector2 offset = Vector2.zero;
		switch (anchor) {
		case UIAnchor.Side.Bottom:
			offset.y = -amount;
			break;
		case UIAnchor.Side.BottomLeft:
		case UIAnchor.Side.BottomRight:
			offset.y = -amount * 1f;
			break;
		case UIAnchor.Side.Top:
			offset.y = amount;
			break;
		case UIAnchor.Side.TopLeft:
		case UIAnchor.Side.TopRight:
			offset.y = amount * 1f;
			break;
		}
		switch (anchor) {
		case UIAnchor.Side.BottomLeft:
		case UIAnchor.Side.Left:
		case UIAnchor.Side.TopLeft:
			offset.x = -amount;
			break;
		case UIAnchor.Side.TopRight:
		case UIAnchor.Side.Right:
		case UIAnchor.Side.BottomRight:
			offset.x = amount;
			break;
		}
		return offset;
	}

	private float _visibiltyAni = 1f;
}
