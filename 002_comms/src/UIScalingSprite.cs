/*
 * An NGUI sprite with three drawing modes. ScaleToFillAuto crops the atlas sprite's UVs so the
 * widget is filled without stretching while the Center rect, given in sprite fractions, stays in
 * view. ScaleToFit shrinks the drawn quad to keep the sprite's aspect ratio, and Disabled draws as
 * a plain sprite. ApplyMask renders the sprite through maskBaker with a mask texture into a
 * temporary render texture, reads it back into a new texture for an AutoReleaseTextureSprite, and
 * records the atlas, sprite name and mode before and after. UnbakeMask and ReapplyBakedMask swap
 * between those records, and the serialization callbacks unbake before saving and reapply after
 * loading.
 */
using UnityEngine;

public class UIScalingSprite : UISprite, ISerializationCallbackReceiver
{
    public enum ScalingMode
    {
        Disabled,
        ScaleToFillAuto,
        ScaleToFit,
    }

    public ScalingMode Mode = ScalingMode.ScaleToFillAuto;
    /// <summary>
    /// Given as fractions of the sprite. Its y is flipped in ScalingFill, so it counts from the
    /// opposite edge to the UV rect.
    /// </summary>
    public Rect Center = new Rect(0.1f, 0f, 0.8f, 0.8f);
    
    /// <summary>
    /// When set, vertex colours encode each corner's 0/1 position in red and green, with alpha in
    /// the alpha channel, instead of the tint.
    /// </summary>
    public bool ColoursAreRelativeUVs;

    public Texture2D mask;
	
	[CmsAssetReference(typeof(Texture2D))]
	public string maskAsset;
	
	public Material maskBaker;
	
	/// <summary>
	/// Set while a baked texture is in use, and cleared by UnbakeMask.
	/// </summary>
	bool isMaskBaked;

    /// <summary>
    /// State from before baking, restored by UnbakeMask.
    /// </summary>
    ScalingMode unbakedMode;
	UIAtlas unbakedAtlas;
	string unbakedSpriteName;

    /// <summary>
    /// State right after baking, which UnbakeMask compares against and ReapplyBakedMask restores.
    /// </summary>
    ScalingMode bakedMode;
	UIAtlas bakedAtlas;
	string bakedSpriteName;

    public void CopySpriteFrom(UIScalingSprite source) {
        Center = source.Center;
        Mode = source.Mode;
        spriteName = source.spriteName;
    }

    /// <summary>
    /// Sprite's dimensions used for drawing. X = left, Y = bottom, Z = right, W = top.
    /// </summary>

    public override Vector4 drawingDimensions {
        get {
            UISpriteData sp = GetAtlasSprite();
                 
            if (sp != null && Mode == ScalingMode.ScaleToFit) {
                Vector2 pv = pivotOffset;

                float x0, y0, x1, y1;
                
                // Add usable sides
                int width =  mWidth;
                int height = mHeight;
                
                // The longer axis is shrunk to the sprite's aspect ratio. For example, a 200x100
                // widget with a 50x50 sprite gives wMulti 4 and hMulti 2, so width becomes 200 *
                // 2/4 = 100, making 100x100.
                float wMulti = ((float)(mWidth) / (float)(sp.width));
                float hMulti =  ((float)(mHeight) / (float)(sp.height));
                
                if(wMulti > hMulti)
                {
                    width = Mathf.RoundToInt(width * (hMulti / wMulti));
                }
                else
                {
                    height = Mathf.RoundToInt(height * (wMulti / hMulti));
                }
                
                x0 = -pv.x * width;
                y0 = -pv.y * height;
                
                x1 = x0 + width;
                y1 = y0 + height;
                
                // The sprite border, scaled by the atlas pixel size, keeps the draw region lerp
                // from collapsing the bordered edges.
                UnityEngine.Vector4 padding = border * atlas.pixelSize;

                float paddingWidth = padding.x + padding.z;
                float paddingHeight = padding.y + padding.w;
                
                var dimensions = new Vector4(
                    Mathf.Lerp(x0, x1 - paddingWidth, mDrawRegion.x ),
                    Mathf.Lerp(y0, y1 - paddingHeight, mDrawRegion.y ),
                    Mathf.Lerp(x0 + paddingWidth, x1, mDrawRegion.z ),
                    Mathf.Lerp(y0 + paddingHeight, y1, mDrawRegion.w));
                
                return dimensions;
            }
            return base.drawingDimensions;
        }
    }

    /// <summary>
    /// Fill the sprite mesh buffers by appending new vertices to the passed lists.
    /// </summary>

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
        // Only ScaleToFillAuto uses the custom fill; every other mode uses NGUI's own fill.
        if (Mode == ScalingMode.ScaleToFillAuto) {
            ScalingFill(verts, uvs, cols);
        }
        else {
            base.OnFill(verts, uvs, cols);
        }
    }

    protected void ScalingFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
        float w = mWidth;
        float h = mHeight;

        // The sprite is looked up lazily, and nothing is appended if the name is not in the atlas.
        if (mSprite == null) {
            mSprite = atlas.GetSprite(spriteName);
        }

        if (mSprite == null) {
            return;
        }

        int spriteWidth = mSprite.width;
        int spriteHeight = mSprite.height;

        Rect centerRect = Center;
        Vector2 c = centerRect.center;
        centerRect.center = new Vector2(c.x, 1-centerRect.center.y);

        float centerXPixels = centerRect.width * mSprite.width;
        float centerYPixels = centerRect.height * mSprite.height;

        // A widget smaller than the center area is scaled up so the center fits. For example, with
        // an 80x40 px center and a 40x40 widget, the scale is max(2, 1) = 2, giving 80x80.
        if (w < centerXPixels || h < centerYPixels) {
            // Shrink to fit size of mask
            float shrinkScale = Mathf.Max(centerXPixels / w, centerYPixels / h);

            w *= shrinkScale;
            h *= shrinkScale;
        }

        Rect rect = new Rect();
        rect.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);

        // Calculate aspect ratios
        float mSpriteRatio = spriteHeight / centerXPixels;
        // mSpriteRatio is the tallest height/width that keeps the full center width visible, and
        // mSpriteRatio2 is the flattest that keeps the full center height.
        float mSpriteRatio2 = centerYPixels / spriteWidth;
        float wantedRatio = h / w;

        // Horizontal or vertical cropping is needed
        if (w > spriteWidth || h > spriteHeight || (wantedRatio > mSpriteRatio || wantedRatio < mSpriteRatio2)) {
            float contentRatio = (spriteWidth / w);
            float contentRatio2 = (spriteHeight / h);

            bool isVertical;

            // Sprite is too small to fit
            if (wantedRatio > mSpriteRatio) {
                // A target taller than the sprite allows is cropped horizontally.
                isVertical = false;
            }
            else if (wantedRatio < mSpriteRatio2) {
                // A target flatter than the center allows is cropped vertically.
                isVertical = true;
            }
            // Scaling in both directions is needed
            else if (h > spriteHeight && w > spriteWidth) {
                isVertical = contentRatio < contentRatio2;
            }
            // Only vertical scaling is needed
            else if (h > spriteHeight) {
                isVertical = false;
            }
            // Only horizontal scaling is needed
            else {
                isVertical = true;
            }

            // Scaling in vertical direction
            if (isVertical) {
                // The full sprite width is used and the UV height is scaled to match. For example,
                // with a 100x100 sprite, w 200 and h 100 give contentHeight 50.
                float contentHeight = h * contentRatio;
                float paddingHeight = centerRect.yMin * spriteHeight;

                if (centerYPixels < contentHeight) {
                    // A band taller than the center is shifted in proportion to the center's
                    // offset within the spare space. A shorter band is centred on the center. For
                    // example, yMin 0.2 and height 0.6 on 100 px give padding 20 + (60 - 50) / 2 =
                    // 25.
                    paddingHeight -= centerRect.yMin / (1 - centerRect.height) * (contentHeight - centerYPixels);
                }
                else {
                    paddingHeight += (centerYPixels - contentHeight) * 0.5f;
                }

                rect.yMin = paddingHeight + mSprite.y;
                rect.yMax = paddingHeight + mSprite.y + contentHeight;
            }
            // Scaling in horizontal direction
            else {
                float contentWidth = w * contentRatio2;
                float paddingWidth = centerRect.xMin * spriteWidth;
                if (centerXPixels < contentWidth) {
                    paddingWidth -= centerRect.xMin / (1 - centerRect.width) * (contentWidth - centerXPixels);
                }
                else {
                    paddingWidth += (centerXPixels - contentWidth) * 0.5f;
                }

                rect.xMin = paddingWidth + mSprite.x;
                rect.xMax = paddingWidth + mSprite.x + contentWidth;
            }
        }
        else {
            // No cropping is needed, so a w×h pixel window is placed with the center kept
            // proportionally in place. The divisions are guarded against a center spanning the
            // full axis.
            float padding = centerRect.xMin * spriteWidth;
            float padding2 = centerRect.yMin * spriteHeight;

            if (centerRect.width < 1) {
                padding -= centerRect.xMin / (1 - centerRect.width) * (w - centerXPixels);
            }
            if (centerRect.height < 1) {
                padding2 -= centerRect.yMin / (1 - centerRect.height) * (h - centerYPixels);
            }

            rect.Set(mSprite.x + padding, mSprite.y + padding2, w, h);
        }
        // In this mode the quad corners come from the base dimensions; only the UVs are cropped.
        var v = drawingDimensions;

        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));

        if (atlas.texture != null) {
            // The pixel rect is converted to 0–1 texture coordinates for the UVs.
            rect = NGUIMath.ConvertToTexCoords(rect, atlas.texture.width, atlas.texture.height);
        }

        uvs.Add(new Vector2(rect.xMin, rect.yMin));
        uvs.Add(new Vector2(rect.xMin, rect.yMax));
        uvs.Add(new Vector2(rect.xMax, rect.yMax));
        uvs.Add(new Vector2(rect.xMax, rect.yMin));


        Color colF = color;
        colF.a = finalAlpha;

		if(ColoursAreRelativeUVs)
		{
	        // Uses alpha rather than finalAlpha, with the corners in the same order as the
	        // vertices.
	        byte col = (byte) Mathf.Clamp(Mathf.RoundToInt(alpha*255f), 0, 255);
	        cols.Add(new Color32(0,   0,   0,   col)); // BL - 0,0
	        cols.Add(new Color32(0,   255, 0,   col)); // TL - 0,1
	        cols.Add(new Color32(255, 255, 0,   col)); // TR - 1,1
	        cols.Add(new Color32(255, 0,   0,   col)); // BR - 1,0
		}
		else
		{
	        // A premultiplied atlas needs the colour premultiplied to blend correctly.
	        Color32 col = (Color32)(atlas.premultipliedAlpha ? NGUITools.ApplyPMA(colF) : colF);
	        cols.Add(col);
	        cols.Add(col);
	        cols.Add(col);
	        cols.Add(col);
		}

    }
	
	public void ApplyMask() {
		// Any earlier bake is undone first, so the recorded unbaked state is the real original.
		UnbakeMask();

		if (maskBaker) {
			Texture2D m = mask;
			bool releaseMask = false;

			// Falls back to loading maskAsset, and marks it for release once baking is done.
			if (!m && !string.IsNullOrEmpty(maskAsset)) {
				m = ResourceLoader.Instance.Load<Texture2D>(maskAsset);
				
				if (m) {
					releaseMask = true;
				}
			}
			
			if (m) {
				AutoReleaseTextureSprite textureSprite = GetComponent<AutoReleaseTextureSprite>();
				if (!textureSprite) textureSprite = gameObject.AddComponent<AutoReleaseTextureSprite>();
				Texture2D mainTexture = (Texture2D) atlas.texture;
				
				// dirty trick to view the verts without doing verts calculation ourselves
				BetterList<Vector2> uvs = new BetterList<Vector2>();
				// Fills throwaway lists only to get the UVs. uvs[0] is bottom-left and uvs[2] is
				// top-right, giving the sprite's origin and size in texture space.
				OnFill(new BetterList<Vector3>(), uvs, new BetterList<Color32>());
				
				if( uvs.size > 0 ) {
					Vector2 uv1 = uvs[0];
					Vector2 uv2 = uvs[2];
					
					Vector4 spriteUVRect = new Vector4( uv1.x, uv1.y, uv2.x-uv1.x, uv2.y-uv1.y );
					
					maskBaker.SetVector( "_SpriteUVRect", spriteUVRect );
					maskBaker.SetTexture( "_MainTex", mainTexture );
					maskBaker.SetTexture( "_MaskTex", m );
					
					// A temporary target at widget size, released again after the readback.
					RenderTexture mainTemp = RenderTexture.GetTemporary( width, height );
					
					mainTemp.DiscardContents();
					
					mainTemp.name = spriteName + "_masked_" + m.name;
					
					RenderTexture old = RenderTexture.active;
					// Must be active so that StupidReadTexture reads this target. The previous
					// target is restored afterwards.
					RenderTexture.active = mainTemp;
					
					GL.Clear(false, true, Color.clear);
					Graphics.Blit(material.mainTexture, mainTemp, maskBaker);
					
					Texture2D mainTexture2D = StupidReadTexture();
					
					RenderTexture.active = old;
					
					// The pre-bake state is saved before Mode is switched to Disabled, and the
					// baked state is captured after the switch.
					unbakedAtlas = atlas;
					unbakedSpriteName = spriteName;
					unbakedMode = Mode;
					isMaskBaked = true;
					
					textureSprite.Set( mainTexture2D );
					
					Mode = ScalingMode.Disabled;

					bakedAtlas = atlas;
					bakedSpriteName = spriteName;
					bakedMode = Mode;
					
					RenderTexture.ReleaseTemporary( mainTemp );
				}
			}
			
			if( releaseMask ) {
				ResourceLoader.Instance.Release( m );
			}
		}
	}
	
	private static Texture2D StupidReadTexture() {
		//Create the texture
		RenderTexture rtActive = RenderTexture.active;
		// Copies the active render texture's pixels into a new linear ARGB32 texture without
		// mipmaps, and Apply uploads them.
		Texture2D createTexture = new Texture2D(RenderTexture.active.width,rtActive.height, TextureFormat.ARGB32, false, true);
		
		// Read screen contents into the texture
		createTexture.ReadPixels(new Rect(0, 0, rtActive.width, rtActive.height),0,0);
		createTexture.Apply();
		
		return createTexture;
	}
	
	public void UnbakeMask() {
		if (isMaskBaked) {
            // The original state is restored only if mode, atlas and sprite still match the baked
            // values, but the flag is cleared either way.
            if (bakedMode == this.Mode && bakedAtlas == atlas && bakedSpriteName == spriteName)
            {
                Mode = unbakedMode;
                atlas = unbakedAtlas;
                spriteName = unbakedSpriteName;
            }
			
			isMaskBaked = false;
		}
	}
	
	private void ReapplyBakedMask() {
		// Reapplies only when not already baked and a baked atlas and sprite name were recorded.
		if( !isMaskBaked && bakedAtlas && !string.IsNullOrEmpty(bakedSpriteName))
        {
            Mode = bakedMode;
			atlas = bakedAtlas;
			spriteName = bakedSpriteName;
			
			isMaskBaked = true;
		}
	}
	
	/// <summary>
	/// Unbaking before serialization keeps the original atlas, sprite and mode in the saved data.
	/// </summary>
	public void OnBeforeSerialize() {
		UnbakeMask();
	}
	
	public void OnAfterDeserialize() {
		ReapplyBakedMask();
	}
}
