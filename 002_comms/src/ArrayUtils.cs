using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for the arrays that records hold. A null array counts as empty; the ref methods replace
/// the array with a new one.
/// </summary>
public static class ArrayUtils
{
	public static void AddToArray<T>(ref T[] array, T item)
	{
		int length = array == null ? 0 : array.Length;
		T[] result = new T[length + 1];
		if (length > 0)
		{
			Array.Copy(array, result, length);
		}
		result[length] = item;
		array = result;
	}

	public static void AddToArray<T>(ref T[] array, IEnumerable<T> items)
	{
		List<T> result = new List<T>();
		if (array != null)
		{
			result.AddRange(array);
		}
		if (items != null)
		{
			result.AddRange(items);
		}
		array = result.ToArray();
	}

	/// <summary>
	/// Removes every element equal to item.
	/// </summary>
	public static void RemoveFromArray<T>(ref T[] array, T item)
	{
		if (array == null)
		{
			return;
		}
		List<T> result = new List<T>(array);
		result.RemoveAll(e => EqualityComparer<T>.Default.Equals(e, item));
		array = result.ToArray();
	}

	public static void ClearArray<T>(ref T[] array)
	{
		array = new T[0];
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return IndexOf(array, item) >= 0;
	}

	public static int IndexOf<T>(T[] array, T item)
	{
		return array == null ? -1 : Array.IndexOf(array, item);
	}

	/// <summary>
	/// The first element that matches, else the default value.
	/// </summary>
	public static T Find<T>(T[] array, Func<T, bool> match)
	{
		if (array != null)
		{
			foreach (T e in array)
			{
				if (match(e))
				{
					return e;
				}
			}
		}
		return default(T);
	}

	public static T[] FindAll<T>(T[] array, Func<T, bool> match)
	{
		List<T> result = new List<T>();
		if (array != null)
		{
			foreach (T e in array)
			{
				if (match(e))
				{
					result.Add(e);
				}
			}
		}
		return result.ToArray();
	}

	public static bool Exists<T>(T[] array, Func<T, bool> match)
	{
		if (array != null)
		{
			foreach (T e in array)
			{
				if (match(e))
				{
					return true;
				}
			}
		}
		return false;
	}

	public static void ForEach<T>(T[] array, Action<T> action)
	{
		if (array != null)
		{
			foreach (T e in array)
			{
				action(e);
			}
		}
	}
}
