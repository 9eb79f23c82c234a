using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads images by URL once and keeps them: later asks for the same URL get the texture at
/// once. A download that fails leaves no texture.
/// </summary>
public class CachedURLImageLoader : MonoBehaviour
{
	private static CachedURLImageLoader instance;

	private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	public static CachedURLImageLoader Instance
	{
		get
		{
			if (!instance)
			{
				instance = AppUtils.GetOrCreateStaticGameObject<CachedURLImageLoader>("CachedURLImageLoader");
			}
			return instance;
		}
	}

	public Texture2D GetTexture(string url)
	{
		Texture2D texture;
		textures.TryGetValue(url ?? string.Empty, out texture);
		return texture;
	}

	/// <summary>
	/// Downloads the image, then calls back with its URL.
	/// </summary>
	public void Load(string url, Action<string> onLoaded)
	{
		StartCoroutine(LoadAndCallBack(url, onLoaded));
	}

	public Coroutine LoadCoroutine(string url)
	{
		return StartCoroutine(Download(url));
	}

	private IEnumerator LoadAndCallBack(string url, Action<string> onLoaded)
	{
		yield return StartCoroutine(Download(url));
		if (onLoaded != null)
		{
			onLoaded(url);
		}
	}

	private IEnumerator Download(string url)
	{
		if (string.IsNullOrEmpty(url) || textures.ContainsKey(url))
		{
			yield break;
		}
		using (WWW www = new WWW(url))
		{
			while (!www.isDone)
			{
				yield return null;
			}
			if (!string.IsNullOrEmpty(www.error))
			{
				Logger.WarnCh("news", "Image " + url + " not loaded: " + www.error);
				yield break;
			}
			Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false, false);
			texture.name = url;
			textures[url] = texture;
		}
	}
}
