using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Small helpers shared across the app: collection access that does not throw, quaternion checks,
/// fallbacks between asset tables, static objects, the sprint a config version belongs to.
/// </summary>
public static class AppUtils
{
	/// <summary>
	/// The dictionary's value for the key, added (new) when it has none.
	/// </summary>
	public static V Ensure<K, V>(this Dictionary<K, V> dictionary, K key) where V : new()
	{
		V value;
		if (!dictionary.TryGetValue(key, out value))
		{
			value = new V();
			dictionary[key] = value;
		}
		return value;
	}

	/// <summary>
	/// The element at the index, held to the collection's bounds: past the end gives the last,
	/// below zero the first; an empty collection gives the default.
	/// </summary>
	public static T ElementAtClamped<T>(this IEnumerable<T> source, int index)
	{
		int count = source.Count();
		if (count == 0)
		{
			return default(T);
		}
		return source.ElementAt(Mathf.Clamp(index, 0, count - 1));
	}

	/// <summary>
	/// False for a quaternion with a non-number or all-zero components.
	/// </summary>
	public static bool IsValid(Quaternion q)
	{
		if (float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w))
		{
			return false;
		}
		return q.x != 0f || q.y != 0f || q.z != 0f || q.w != 0f;
	}

	/// <summary>
	/// The main table's entry at the index, or the fallback table's when the main one has none
	/// there; indices are clamped to each table.
	/// </summary>
	public static UnityAsset GetFromMainOrFallback(UnityAsset[] main, UnityAsset[] fallback, int index)
	{
		UnityAsset asset = main == null ? null : main.ElementAtClamped(index);
		return asset ?? (fallback == null ? null : fallback.ElementAtClamped(index));
	}

	/// <summary>
	/// The component on the scene-lasting object of that name, made when there is none.
	/// </summary>
	public static T GetOrCreateStaticGameObject<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		if (!go)
		{
			go = new GameObject(name);
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		T component = go.GetComponent<T>();
		return component ? component : go.AddComponent<T>();
	}

	/// <summary>
	/// The sprint a version string names: its first number (0 when it has none).
	/// </summary>
	public static int GetSprintName(string version)
	{
		Match match = Regex.Match(version ?? string.Empty, @"\d+");
		return match.Success ? int.Parse(match.Value) : 0;
	}
}
