// Stand-in for NGUI's NGUIMath: widget bounds relative to a transform, and pixel to texture coordinates.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Bounds of the widgets under relativeTo, in relativeTo's space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, bool considerInactive)
	{
		bool any = false;
		float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;
		foreach (UIWidget w in relativeTo.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled)
			{
				continue;
			}
			Vector4 r = RectIn(w.transform, relativeTo);
			minX = any ? Mathf.Min(minX, r.x) : r.x;
			minY = any ? Mathf.Min(minY, r.y) : r.y;
			maxX = any ? Mathf.Max(maxX, r.z) : r.z;
			maxY = any ? Mathf.Max(maxY, r.w) : r.w;
			any = true;
		}
		return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f), new Vector3(maxX - minX, maxY - minY, 0f));
	}

	/// <summary>
	/// Pixel rectangle of an atlas as fractions of the texture's width and height.
	/// </summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0)
		{
			return rect;
		}
		return new Rect(rect.x / width, rect.y / height, rect.width / width, rect.height / height);
	}

	/// <summary>
	/// The rectangle of target (its widget's, its panel's clip region, or its position) in space's
	/// coordinates: x left, y bottom, z right, w top. Rotations are not applied.
	/// </summary>
	internal static Vector4 RectIn(Transform target, Transform space)
	{
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		UIWidget widget = target.GetComponent<UIWidget>();
		UIPanel panel = target.GetComponent<UIPanel>();
		if (widget != null)
		{
			Bounds b = widget.CalculateBounds();
			min = new Vector3(b.center.x - b.extents.x, b.center.y - b.extents.y, 0f);
			max = new Vector3(b.center.x + b.extents.x, b.center.y + b.extents.y, 0f);
		}
		else if (panel != null)
		{
			Vector4 c = panel.baseClipRegion;
			min = new Vector3(c.x - c.z * 0.5f, c.y - c.w * 0.5f, 0f);
			max = new Vector3(c.x + c.z * 0.5f, c.y + c.w * 0.5f, 0f);
		}
		min = FromWorld(space, ToWorld(target, min));
		max = FromWorld(space, ToWorld(target, max));
		return new Vector4(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
	}

	static Vector3 ToWorld(Transform t, Vector3 p)
	{
		for (; t != null; t = t.parent)
		{
			Vector3 s = t.localScale;
			Vector3 o = t.localPosition;
			p = new Vector3(p.x * s.x + o.x, p.y * s.y + o.y, p.z * s.z + o.z);
		}
		return p;
	}

	static Vector3 FromWorld(Transform t, Vector3 p)
	{
		Vector3 origin = ToWorld(t, Vector3.zero);
		Vector3 unit = ToWorld(t, Vector3.one);
		Vector3 scale = new Vector3(unit.x - origin.x, unit.y - origin.y, unit.z - origin.z);
		return new Vector3(Divide(p.x - origin.x, scale.x), Divide(p.y - origin.y, scale.y), Divide(p.z - origin.z, scale.z));
	}

	static float Divide(float a, float b)
	{
		return b == 0f ? 0f : a / b;
	}
}
