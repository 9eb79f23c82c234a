// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas; builds its quad, draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	protected UISpriteData mSprite;

	public float fillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
			}
		}
	}

	/// <summary>
	/// The sprite's borders in pixels: x left, y bottom, z right, w top.
	/// </summary>
	public Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp == null ? new Vector4(0f, 0f, 0f, 0f) : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}

	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null)
		{
			mSprite = mAtlas.GetSprite(mSpriteName);
		}
		return mSprite;
	}

	/// <summary>
	/// Appends the sprite's quad: corners from bottom-left going clockwise, their atlas UVs and colours.
	/// </summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null)
		{
			return;
		}
		Vector4 v = drawingDimensions;
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		Rect rect = new Rect(sp.x, sp.y, sp.width, sp.height);
		if (mAtlas.texture != null)
		{
			rect = NGUIMath.ConvertToTexCoords(rect, mAtlas.texture.width, mAtlas.texture.height);
		}
		uvs.Add(new Vector2(rect.xMin, rect.yMin));
		uvs.Add(new Vector2(rect.xMin, rect.yMax));
		uvs.Add(new Vector2(rect.xMax, rect.yMax));
		uvs.Add(new Vector2(rect.xMax, rect.yMin));

		Color c = color;
		c.a = finalAlpha;
		Color32 col = (Color32)(mAtlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}
}
