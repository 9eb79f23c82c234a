using UnityEngine;

/// <summary>
/// Shows in its sprite the image named by MainTextureGUID (an asset id), loaded only when asked
/// and not kept alive by the link.
/// </summary>
public class WeakTextureUISpriteLink : MonoBehaviour
{
	public string MainTextureGUID;

	public UISprite Sprite;

	public void Repopulate()
	{
		UISprite sprite = Sprite ? Sprite : GetComponent<UISprite>();
		if (sprite && !string.IsNullOrEmpty(MainTextureGUID))
		{
			sprite.spriteName = MainTextureGUID;
		}
	}
}
