using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using raksha;
using UnityEngine;

/// <summary>
/// Loads the game's assets. A config asset (UnityAsset) is named by its id, which is its path in
/// Resources; an asset that is not there is looked for in the loaded asset bundles. A sprite asset
/// is "atlas path/sprite name": the atlas is the prefab at the path (with a UIAtlas), the sprite
/// is named in it. Loaded assets are kept until released or the cache is cleaned.
/// </summary>
public class ResourceLoader : MonoBehaviour
{
	private static ResourceLoader instance;

	private readonly Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

	private readonly List<AssetBundle> bundles = new List<AssetBundle>();

	private int slowLoadsBlockedUntilFrame;

	public static ResourceLoader Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("ResourceLoader");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ResourceLoader>();
			}
			return instance;
		}
	}

	public static bool HasInstance()
	{
		return instance;
	}

	public static T Instantiate<T>(T original) where T : UnityEngine.Object
	{
		return UnityEngine.Object.Instantiate(original);
	}

	public UnityEngine.Object Load(UnityAsset asset)
	{
		return asset == null ? null : Load(asset.id);
	}

	public UnityEngine.Object Load(string assetId)
	{
		return Load<UnityEngine.Object>(assetId);
	}

	public T Load<T>(UnityAsset asset) where T : UnityEngine.Object
	{
		return asset == null ? null : Load<T>(asset.id);
	}

	public T Load<T>(string assetId) where T : UnityEngine.Object
	{
		if (string.IsNullOrEmpty(assetId))
		{
			return null;
		}
		UnityEngine.Object loaded;
		if (!cache.TryGetValue(assetId, out loaded) || !loaded)
		{
			loaded = Resources.Load(assetId, typeof(T));
			foreach (AssetBundle bundle in bundles)
			{
				if (loaded)
				{
					break;
				}
				AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetId);
				loaded = request.asset;
			}
			if (!loaded)
			{
				Logger.WarnCh(LogChannels.Asset, "Asset not found: " + assetId + " (" + typeof(T).Name + ")");
				return null;
			}
			cache[assetId] = loaded;
		}
		return loaded as T;
	}

	/// <summary>
	/// The asset that the current game config names, else the one the baked config names.
	/// </summary>
	public UnityEngine.Object LoadWithFallback(Func<GameConfig, UnityAsset> getAsset)
	{
		return LoadWithFallback<GameConfig, UnityAsset>(getAsset);
	}

	public UnityEngine.Object LoadWithFallback<TConfig, TAsset>(Func<TConfig, TAsset> getAsset) where TConfig : RakshaDatabase where TAsset : UnityAsset
	{
		UnityEngine.Object loaded = null;
		TConfig current = Config.Shared as TConfig;
		if (current != null)
		{
			loaded = Load(getAsset(current));
		}
		TConfig baked = Config.SharedBaked as TConfig;
		if (!loaded && baked != null && baked != current)
		{
			loaded = Load(getAsset(baked));
		}
		return loaded;
	}

	/// <summary>
	/// Puts the sprite the asset names into the sprite widget.
	/// </summary>
	public void LoadInto(UISprite sprite, UnityAsset asset, bool makePixelPerfect = false, Action onLoaded = null)
	{
		if (asset != null)
		{
			LoadSpriteInto(sprite, asset.id, makePixelPerfect, onLoaded);
		}
	}

	/// <summary>
	/// Puts the scaling sprite's image into the widget, keeping its bounds in view in a scaling widget.
	/// </summary>
	public void LoadInto(UISprite sprite, ScalingSprite scalingSprite, bool makePixelPerfect = false, Action onLoaded = null)
	{
		if (scalingSprite != null && sprite is UIScalingSprite)
		{
			LoadUrlOrAssetIntoWithBounds((UIScalingSprite)sprite, null, scalingSprite.sprite_id, scalingSprite.bounds, makePixelPerfect, onLoaded);
		}
		else if (scalingSprite != null)
		{
			LoadSpriteInto(sprite, scalingSprite.sprite_id, makePixelPerfect, onLoaded);
		}
	}

	/// <summary>
	/// Puts an image into the widget: the asset when one is named, else the image at the URL. The
	/// bounds (a normalised rectangle of the image, from its top left) stay in view when it is
	/// cropped.
	/// </summary>
	public void LoadUrlOrAssetIntoWithBounds(UIScalingSprite sprite, string url, string assetId, com.torvinex.wolf.config.Bounds bounds, bool makePixelPerfect, Action onLoaded)
	{
		if (!sprite)
		{
			return;
		}
		if (bounds != null && bounds.min != null && bounds.size != null)
		{
			sprite.Center = new Rect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
		}
		if (string.IsNullOrEmpty(assetId) && !string.IsNullOrEmpty(url))
		{
			using (WWW www = new WWW(url))
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					Logger.WarnCh(LogChannels.Asset, "Image not loaded from " + url + ": " + www.error);
					return;
				}
			}
		}
		LoadSpriteInto(sprite, assetId, makePixelPerfect, onLoaded);
	}

	private void LoadSpriteInto(UISprite sprite, string assetId, bool makePixelPerfect, Action onLoaded)
	{
		if (!sprite || string.IsNullOrEmpty(assetId))
		{
			return;
		}
		int split = assetId.LastIndexOf('/');
		if (split > 0)
		{
			GameObject atlasPrefab = Load<GameObject>(assetId.Substring(0, split));
			UIAtlas atlas = atlasPrefab ? atlasPrefab.GetComponent<UIAtlas>() : null;
			if (atlas)
			{
				sprite.atlas = atlas;
			}
		}
		sprite.spriteName = assetId.Substring(split + 1);
		UISpriteData data = makePixelPerfect ? sprite.GetAtlasSprite() : null;
		if (data != null)
		{
			sprite.width = data.width;
			sprite.height = data.height;
		}
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>
	/// A copy of the prefab the asset names, under the parent at the local position.
	/// </summary>
	public GameObject LoadInto(Transform parent, UnityAsset asset, Vector3 localPosition)
	{
		GameObject prefab = Load<GameObject>(asset);
		if (!prefab)
		{
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (parent)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	public T LoadInto<T>(Transform parent, UnityAsset asset, Vector3 localPosition) where T : Component
	{
		GameObject go = LoadInto(parent, asset, localPosition);
		return go ? go.GetComponent<T>() : null;
	}

	/// <summary>
	/// Loads the asset the config names (else the baked config's) behind the loading overlay, and
	/// hands it to onLoaded.
	/// </summary>
	public Coroutine LoadAsyncWithTransition(Func<GameConfig, UnityAsset> getAsset, Action<UnityEngine.Object> onLoaded)
	{
		Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
		UnityAsset asset = Config.Shared != null ? getAsset(Config.Shared) : null;
		if (asset == null && Config.SharedBaked != null)
		{
			asset = getAsset(Config.SharedBaked);
		}
		return LoadAsync<UnityEngine.Object>(asset == null ? null : asset.id, loaded =>
		{
			transition.Release();
			if (onLoaded != null)
			{
				onLoaded(loaded);
			}
		}, null);
	}

	public Coroutine LoadAsync(string assetId, Action<UnityEngine.Object> onLoaded)
	{
		return LoadAsync<UnityEngine.Object>(assetId, onLoaded, null);
	}

	/// <summary>
	/// Loads over the next frames (after any block on slow loads), reporting progress, then hands
	/// the asset (null when missing) to onLoaded.
	/// </summary>
	public Coroutine LoadAsync<T>(string assetId, Action<T> onLoaded, Action<float> onProgress) where T : UnityEngine.Object
	{
		return StartCoroutine(LoadAsyncTask(assetId, onLoaded, onProgress));
	}

	private IEnumerator LoadAsyncTask<T>(string assetId, Action<T> onLoaded, Action<float> onProgress) where T : UnityEngine.Object
	{
		while (Time.frameCount < slowLoadsBlockedUntilFrame)
		{
			yield return null;
		}
		if (onProgress != null)
		{
			onProgress(0f);
		}
		yield return null;
		T asset = Load<T>(assetId);
		if (onProgress != null)
		{
			onProgress(1f);
		}
		if (onLoaded != null)
		{
			onLoaded(asset);
		}
	}

	/// <summary>
	/// Holds back asynchronous loads for the next frames, while something must stay smooth.
	/// </summary>
	public void BlockSlowLoads(int frames)
	{
		slowLoadsBlockedUntilFrame = Mathf.Max(slowLoadsBlockedUntilFrame, Time.frameCount + frames);
	}

	/// <summary>
	/// Loads the named bundles one by one; progress gives the share of all bundles, the share of
	/// the current one, and its name.
	/// </summary>
	public Coroutine LoadBundlesAsync(string[] bundleNames, Action<float, float, string> onProgress, Action<string> onError = null)
	{
		return StartCoroutine(LoadBundlesTask(bundleNames, onProgress, onError));
	}

	private IEnumerator LoadBundlesTask(string[] bundleNames, Action<float, float, string> onProgress, Action<string> onError)
	{
		BundleLoader.AssetBundleStatus[] states = BundleLoader.GetBundleStates(bundleNames);
		for (int i = 0; i < states.Length; i++)
		{
			BundleLoader.AssetBundleStatus status = states[i];
			int index = i;
			Action<float> progress = p =>
			{
				if (onProgress != null)
				{
					onProgress((index + p) / states.Length, p, status.Name);
				}
			};
			status.Progress += progress;
			if (onError != null)
			{
				status.Error += onError;
			}
			yield return StartCoroutine(status.LoadOrWaitLoad(false));
			status.Progress -= progress;
			if (onError != null)
			{
				status.Error -= onError;
			}
			if (status.IsLoaded && !bundles.Contains(status.AssetBundle))
			{
				bundles.Add(status.AssetBundle);
			}
		}
		if (onProgress != null)
		{
			onProgress(1f, 1f, string.Empty);
		}
	}

	/// <summary>
	/// Loads the bundle that holds the asset the config names, if it is in one.
	/// </summary>
	public Coroutine PreloadBySingleAssetId(Func<GameConfig, string> getAssetId, Action<float, float, string> onProgress)
	{
		string assetId = Config.Shared != null ? getAssetId(Config.Shared) : null;
		string bundleName = string.IsNullOrEmpty(assetId) ? null : GetBestMatchAssetBundleName(assetId);
		return LoadBundlesAsync(bundleName == null ? new string[0] : new[] { bundleName }, onProgress);
	}

	/// <summary>
	/// The bundle whose name the asset's id starts with (its folder), the longest such; null when
	/// no bundle holds it.
	/// </summary>
	public string GetBestMatchAssetBundleName(string assetId)
	{
		if (Config.Shared == null || string.IsNullOrEmpty(assetId))
		{
			return null;
		}
		string best = null;
		foreach (UnityAssetBundle bundle in Config.Shared.unityAssetBundles)
		{
			string folder = bundle.id.Replace(".assetbundle", string.Empty);
			if (assetId.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase) && (best == null || bundle.id.Length > best.Length))
			{
				best = bundle.id;
			}
		}
		return best;
	}

	/// <summary>
	/// Loads a sound ahead of its first use; this player has no audio, so only its presence is checked.
	/// </summary>
	public void LoadAudio(string soundId, UnityAsset asset, bool keep)
	{
		if (asset != null && !string.IsNullOrEmpty(asset.id))
		{
			Logger.DebugCh(LogChannels.Audio, "Audio " + soundId + " from " + asset.id);
		}
	}

	public AsyncOperation LoadSceneAsync(string sceneName)
	{
		Logger.InfoCh(LogChannels.Asset, "Loading scene " + sceneName);
		return Application.LoadLevelAsync(sceneName);
	}

	/// <summary>
	/// Forgets a loaded asset, so that it can be unloaded.
	/// </summary>
	public void Release(UnityEngine.Object resource)
	{
		if (!resource)
		{
			return;
		}
		List<string> keys = new List<string>();
		foreach (KeyValuePair<string, UnityEngine.Object> entry in cache)
		{
			if (entry.Value == resource)
			{
				keys.Add(entry.Key);
			}
		}
		foreach (string key in keys)
		{
			cache.Remove(key);
		}
	}

	public void CleanCache()
	{
		cache.Clear();
		Resources.UnloadUnusedAssets();
	}
}
