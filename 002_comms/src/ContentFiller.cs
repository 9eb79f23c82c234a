using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a set of symbols with a list of data, one symbol per item: symbols made in a grid as
/// needed, or a fixed row of symbols where those left over are hidden.
/// </summary>
public static class ContentFiller
{
	/// <summary>
	/// One symbol of the grid per item, made from the prefab when the list of symbols runs short;
	/// symbols left over are hidden.
	/// </summary>
	public static void ContentFill<TSymbol, TData>(SAUIGrid grid, TSymbol prefab, List<TSymbol> symbols, IEnumerable<TData> data, Action<TSymbol, TData> fill) where TSymbol : Component
	{
		int index = 0;
		foreach (TData item in data)
		{
			if (index >= symbols.Count)
			{
				symbols.Add(grid.AddChild(prefab));
			}
			TSymbol symbol = symbols[index++];
			symbol.gameObject.SetActive(true);
			fill(symbol, item);
		}
		for (int i = index; i < symbols.Count; i++)
		{
			if (symbols[i])
			{
				symbols[i].gameObject.SetActive(false);
			}
		}
		grid.Reposition();
	}

	/// <summary>
	/// The first symbols shown and filled in order, one per item; the rest hidden. Items beyond
	/// the symbols are not shown.
	/// </summary>
	public static void ContentActivate<TSymbol, TData>(TSymbol[] symbols, IList<TData> data, Action<TSymbol, TData> fill) where TSymbol : Component
	{
		if (symbols == null)
		{
			return;
		}
		for (int i = 0; i < symbols.Length; i++)
		{
			if (!symbols[i])
			{
				continue;
			}
			bool used = data != null && i < data.Count;
			symbols[i].gameObject.SetActive(used);
			if (used)
			{
				fill(symbols[i], data[i]);
			}
		}
	}
}
