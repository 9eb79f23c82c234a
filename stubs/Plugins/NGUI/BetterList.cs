// Stand-in for NGUI's BetterList: a growing list that exposes its item count as a field.
using System;

public class BetterList<T>
{
	T[] buffer = new T[8];
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length)
		{
			Array.Resize(ref buffer, size * 2);
		}
		buffer[size++] = item;
	}
}
