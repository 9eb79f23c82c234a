// Stand-in for NGUI's UIPanel: groups the widgets under it with a shared alpha, depth and clip region; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public int depth;
	public int sortingOrder;
	public bool widgetsAreStatic;
	public bool alwaysOnScreen;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	/// <summary>
	/// Clip rectangle in the panel's space: x and y its centre, z and w its width and height.
	/// </summary>
	public Vector4 baseClipRegion;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void Refresh()
	{
	}

	public void Invalidate(bool includeChildren)
	{
	}

	/// <summary>
	/// Fits the clip region's sides to the anchor targets.
	/// </summary>
	public override void UpdateAnchors()
	{
		float left = baseClipRegion.x - baseClipRegion.z * 0.5f;
		float right = baseClipRegion.x + baseClipRegion.z * 0.5f;
		float bottom = baseClipRegion.y - baseClipRegion.w * 0.5f;
		float top = baseClipRegion.y + baseClipRegion.w * 0.5f;
		if (leftAnchor.target != null)
		{
			left = NGUIMath.RectIn(leftAnchor.target, transform).x + leftAnchor.absolute;
		}
		if (bottomAnchor.target != null)
		{
			bottom = NGUIMath.RectIn(bottomAnchor.target, transform).y + bottomAnchor.absolute;
		}
		if (rightAnchor.target != null)
		{
			right = NGUIMath.RectIn(rightAnchor.target, transform).z + rightAnchor.absolute;
		}
		if (topAnchor.target != null)
		{
			top = NGUIMath.RectIn(topAnchor.target, transform).w + topAnchor.absolute;
		}
		baseClipRegion = new Vector4((left + right) * 0.5f, (bottom + top) * 0.5f, right - left, top - bottom);
	}

	/// <summary>
	/// The nearest panel on trans or above it; with createIfMissing, one is added at the top of the
	/// hierarchy when there is none.
	/// </summary>
	public static UIPanel Find(Transform trans, bool createIfMissing = false, int layer = -1)
	{
		Transform top = null;
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null)
			{
				return panel;
			}
			top = t;
		}
		if (createIfMissing && top != null)
		{
			UIPanel panel = top.gameObject.AddComponent<UIPanel>();
			if (layer >= 0)
			{
				top.gameObject.layer = layer;
			}
			return panel;
		}
		return null;
	}
}
