using System;
using System.IO;
using raksha;
using UnityEngine;

/// <summary>
/// Holds one config database. On creation it takes the saved copy from the cache (unless the cache
/// has expired) or else the baked copy shipped in Resources; Set replaces it, SetAndSave also writes
/// the cache. The data is registered on the root so templates resolve their references through it.
/// </summary>
public class ConfigHandle<T> where T : RakshaDatabase, new()
{
	protected readonly RakshaRoot root;

	protected T _data;

	private T bakedConfig;

	private bool bakedLoaded;

	public event Action ConfigChanged;

	public ConfigHandle(RakshaRoot root)
	{
		this.root = root;
		T loaded = LoadCache();
		if (loaded == null)
		{
			loaded = LoadBaked(root);
		}
		if (loaded != null)
		{
			Set(loaded);
		}
	}

	public virtual string Name
	{
		get { return typeof(T).Name; }
	}

	public T Data
	{
		get { return _data; }
	}

	public bool HasData
	{
		get { return _data != null; }
	}

	/// <summary>
	/// The copy shipped with the app, read once on its own root so that it never replaces the
	/// current data in lookups.
	/// </summary>
	public T BakedConfig
	{
		get
		{
			if (!bakedLoaded)
			{
				bakedLoaded = true;
				bakedConfig = LoadBaked(new RakshaRoot());
			}
			return bakedConfig;
		}
	}

	/// <summary>
	/// The version of the data held, sent to the server so it sends a newer config only when there is one.
	/// </summary>
	public string VersionForServer
	{
		get { return _data != null ? _data.GetVersion() : null; }
	}

	public virtual string GetBakedResourcePath()
	{
		return "configs/" + Name;
	}

	/// <summary>
	/// Null when the config is never cached.
	/// </summary>
	public virtual string GetCachePath()
	{
		return Path.Combine(Application.persistentDataPath, Name + ".bytes");
	}

	protected virtual bool IsCacheExpired()
	{
		return false;
	}

	public virtual void Set(T config)
	{
		_data = config;
		if (_data != null)
		{
			_data.RegisterToRoot(root);
		}
		if (ConfigChanged != null)
		{
			ConfigChanged();
		}
	}

	/// <summary>
	/// A null config (none sent) keeps the current one.
	/// </summary>
	public void SetAndSave(T config)
	{
		if (config == null)
		{
			return;
		}
		Set(config);
		string path = GetCachePath();
		if (path == null)
		{
			return;
		}
		try
		{
			File.WriteAllBytes(path, config.ToBytes());
			Logger.InfoCh("config", "Saved " + Name + " " + config.GetVersion());
		}
		catch (Exception e)
		{
			Logger.WarnCh("config", "Could not save " + Name + " to " + path + ": " + e.Message);
		}
	}

	private T LoadCache()
	{
		string path = GetCachePath();
		if (path == null || !File.Exists(path))
		{
			return null;
		}
		if (IsCacheExpired())
		{
			Logger.InfoCh("config", "Cached " + Name + " has expired");
			File.Delete(path);
			return null;
		}
		try
		{
			T config = ProtoInput.FromBytes<T>(File.ReadAllBytes(path), root);
			Logger.InfoCh("config", "Loaded cached " + Name + " " + config.GetVersion());
			return config;
		}
		catch (Exception e)
		{
			Logger.WarnCh("config", "Could not read cached " + Name + ": " + e.Message);
			return null;
		}
	}

	private T LoadBaked(RakshaRoot into)
	{
		TextAsset asset = Resources.Load<TextAsset>(GetBakedResourcePath());
		if (asset == null)
		{
			Logger.InfoCh("config", "No baked " + Name + " at " + GetBakedResourcePath());
			return null;
		}
		T config = ProtoInput.FromBytes<T>(asset.bytes, into);
		config.RegisterToRoot(into);
		return config;
	}
}
