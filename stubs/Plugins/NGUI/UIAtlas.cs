// Stand-in for NGUI's UIAtlas: a texture and the named sprites cut from it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Texture2D texture;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;
	public bool premultipliedAlpha;

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		return spriteList.Find(sprite => sprite.name == name);
	}
}
