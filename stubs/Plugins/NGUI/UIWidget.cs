// Stand-in for NGUI's UIWidget: a rectangle of the UI with its colour, alpha, pivot and size; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected Material mMat;

	/// <summary>
	/// Part of the rectangle that is drawn, as fractions: x left, y bottom, z right, w top.
	/// </summary>
	protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public bool autoResizeBoxCollider;

	UIPanel mPanel;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	/// <summary>
	/// The widget's alpha times its panel's.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			UIPanel p = panel;
			return p != null ? alpha * p.alpha : alpha;
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>
	/// Where the pivot sits in the rectangle: 0 at the left or bottom, 1 at the right or top.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			float x = mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft ? 0f
				: mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight ? 1f : 0.5f;
			float y = mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight ? 0f
				: mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			if (autoResizeBoxCollider)
			{
				ResizeCollider();
			}
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = value;
			if (autoResizeBoxCollider)
			{
				ResizeCollider();
			}
		}
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	/// <summary>
	/// The nearest panel on this object or above it.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = UIPanel.Find(transform);
			}
			return mPanel;
		}
	}

	/// <summary>
	/// Drawn rectangle around the pivot: x left, y bottom, z right, w top.
	/// </summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 pv = pivotOffset;
			float x0 = -pv.x * mWidth;
			float y0 = -pv.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector4(
				Mathf.Lerp(x0, x1, mDrawRegion.x),
				Mathf.Lerp(y0, y1, mDrawRegion.y),
				Mathf.Lerp(x0, x1, mDrawRegion.z),
				Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	/// <summary>
	/// The widget's rectangle in its own space.
	/// </summary>
	public Bounds CalculateBounds()
	{
		Vector2 pv = pivotOffset;
		float x0 = -pv.x * mWidth;
		float y0 = -pv.y * mHeight;
		return new Bounds(new Vector3(x0 + mWidth * 0.5f, y0 + mHeight * 0.5f, 0f), new Vector3(mWidth, mHeight, 0f));
	}

	/// <summary>
	/// Finds the panel above this widget, adding one at the top of its hierarchy when there is none.
	/// </summary>
	public UIPanel CreatePanel()
	{
		if (mPanel == null && enabled && gameObject.activeInHierarchy)
		{
			mPanel = UIPanel.Find(transform, true, gameObject.layer);
		}
		return mPanel;
	}

	public void ResizeCollider()
	{
	}

	/// <summary>
	/// Fits the widget's rectangle, in its parent's space, to the anchor targets.
	/// </summary>
	public override void UpdateAnchors()
	{
		Transform parent = transform.parent;
		Vector2 pv = pivotOffset;
		Vector3 pos = transform.localPosition;
		float left = pos.x - pv.x * mWidth;
		float bottom = pos.y - pv.y * mHeight;
		float right = left + mWidth;
		float top = bottom + mHeight;
		if (leftAnchor.target != null)
		{
			left = NGUIMath.RectIn(leftAnchor.target, parent).x + leftAnchor.absolute;
		}
		if (bottomAnchor.target != null)
		{
			bottom = NGUIMath.RectIn(bottomAnchor.target, parent).y + bottomAnchor.absolute;
		}
		if (rightAnchor.target != null)
		{
			right = NGUIMath.RectIn(rightAnchor.target, parent).z + rightAnchor.absolute;
		}
		if (topAnchor.target != null)
		{
			top = NGUIMath.RectIn(topAnchor.target, parent).w + topAnchor.absolute;
		}
		mWidth = Mathf.RoundToInt(right - left);
		mHeight = Mathf.RoundToInt(top - bottom);
		transform.localPosition = new Vector3(left + pv.x * mWidth, bottom + pv.y * mHeight, pos.z);
		if (autoResizeBoxCollider)
		{
			ResizeCollider();
		}
	}

	public void UpdateRect()
	{
		UpdateAnchors();
	}

	protected void Start()
	{
		OnStart();
	}

	protected virtual void OnStart()
	{
	}
}
