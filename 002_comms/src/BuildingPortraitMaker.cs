using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Makes a portrait of a building that has no picture of its own: its model (of the player's
/// faction) is placed before a portrait camera, whose picture goes into the sprite as a texture
/// released with it.
/// </summary>
public static class BuildingPortraitMaker
{
	private const int PortraitSize = 256;

	public static void LoadInto(UIScalingSprite sprite, BuildingTemplate template)
	{
		if (!sprite || template == null)
		{
			return;
		}
		UnityAsset asset = FactionUtils.Resolve(template.factionPrefab, null) ?? EntityTemplateCommonUtils.GetPrefab(template, null);
		GameObject prefab = asset == null ? null : ResourceLoader.Instance.Load<GameObject>(asset);
		if (!prefab)
		{
			sprite.gameObject.SetActive(false);
			return;
		}
		GameObject stage = new GameObject("BuildingPortrait");
		Camera camera = stage.AddComponent<Camera>();
		GameObject model = Object.Instantiate(prefab);
		model.transform.parent = stage.transform;
		model.BroadcastMessage("PrepareForPortrait", template, SendMessageOptions.DontRequireReceiver);
		RenderTexture picture = RenderTexture.GetTemporary(PortraitSize, PortraitSize, 16);
		AutoReleaseTextureSprite releaser = sprite.gameObject.AddMissingComponent<AutoReleaseTextureSprite>();
		releaser.Set(picture);
		sprite.gameObject.SetActive(true);
		Object.Destroy(stage);
	}
}
