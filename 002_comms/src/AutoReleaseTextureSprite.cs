using UnityEngine;

/// <summary>
/// Shows a whole texture (a baked mask, a 3D snapshot) in the sprite it sits on, through an atlas
/// of its own, and releases the texture when the sprite shows something else or it goes.
/// </summary>
public class AutoReleaseTextureSprite : GenericAutoRelease<Texture, UISprite>
{
	private const string SpriteName = "texture";

	private UIAtlas atlas;

	protected override void SetOnContainer(UISprite container, Texture resource)
	{
		if (!atlas)
		{
			atlas = gameObject.AddComponent<UIAtlas>();
		}
		atlas.texture = resource as Texture2D;
		atlas.spriteList.Clear();
		atlas.spriteList.Add(new UISpriteData { name = SpriteName, width = resource.width, height = resource.height });
		container.atlas = atlas;
		container.spriteName = SpriteName;
	}

	protected override bool ShouldDestroy(UISprite container, Texture resource)
	{
		return container && resource && (container.atlas != atlas || container.spriteName != SpriteName);
	}
}
