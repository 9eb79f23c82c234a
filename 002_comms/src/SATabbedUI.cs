using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tab buttons, each with the page it shows: clicking a tab (or SetActiveTab) shows its
/// page, hides the others, marks its button down and raises TabChanged with its index.
/// </summary>
public class SATabbedUI : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public List<ButtonSymbol> Tabs = new List<ButtonSymbol>();

	[SymbolInternal]
	public List<GameObject> Pages = new List<GameObject>();

	public int DefaultTabIndex;

	public event Action<int> TabChanged;

	public int ActiveTabIndex { get; private set; }

	void Awake()
	{
		ActiveTabIndex = -1;
		for (int i = 0; i < Tabs.Count; i++)
		{
			int index = i;
			if (Tabs[i])
			{
				Tabs[i].OnClick += b => SetActiveTab(index);
			}
		}
	}

	/// <summary>
	/// An index outside the tabs falls back to DefaultTabIndex.
	/// </summary>
	public void SetActiveTab(int index)
	{
		if (index < 0 || index >= Tabs.Count)
		{
			index = DefaultTabIndex;
		}
		ActiveTabIndex = index;
		for (int i = 0; i < Tabs.Count; i++)
		{
			if (Tabs[i])
			{
				Tabs[i].SetState(i == index ? ButtonSymbol.ButtonState.Down : ButtonSymbol.ButtonState.Normal);
			}
			if (i < Pages.Count && Pages[i])
			{
				Pages[i].SetActive(i == index);
			}
		}
		if (TabChanged != null)
		{
			TabChanged(index);
		}
	}
}
