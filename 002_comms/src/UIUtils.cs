using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for NGUI views: greying sprites out, settling anchors, keeping an interface object
/// across scene loads.
/// </summary>
public static class UIUtils
{
	private static readonly Dictionary<UISprite, Color> colorsBeforeGrayscale = new Dictionary<UISprite, Color>();

	private static GameObject persistedRoot;

	/// <summary>
	/// Tints the sprite to the grey of its own colour's brightness; CleanGrayscale gives the colour
	/// back.
	/// </summary>
	public static void Grayscale(UISprite sprite)
	{
		if (!sprite || colorsBeforeGrayscale.ContainsKey(sprite))
		{
			return;
		}
		Color color = sprite.color;
		colorsBeforeGrayscale[sprite] = color;
		float grey = color.r * 0.299f + color.g * 0.587f + color.b * 0.114f;
		sprite.color = new Color(grey, grey, grey, color.a);
	}

	public static void CleanGrayscale(UISprite sprite)
	{
		Color color;
		if (sprite && colorsBeforeGrayscale.TryGetValue(sprite, out color))
		{
			sprite.color = color;
		}
		colorsBeforeGrayscale.Remove(sprite);
	}

	public static void UnsetGrayscale(UISprite sprite)
	{
		CleanGrayscale(sprite);
	}

	public static void UpdateAllAnchors(GameObject go)
	{
		foreach (UIRect rect in go.GetComponentsInChildren<UIRect>())
		{
			rect.UpdateAnchors();
		}
	}

	/// <summary>
	/// Moves the object out of the scene's interface root to one that scene loads keep.
	/// </summary>
	public static void MakeUISceneLoadPersisted(GameObject go)
	{
		if (!persistedRoot)
		{
			persistedRoot = new GameObject("Persisted UI");
			Object.DontDestroyOnLoad(persistedRoot);
		}
		go.transform.parent = persistedRoot.transform;
	}
}
