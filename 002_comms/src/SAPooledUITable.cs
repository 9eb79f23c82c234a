using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling table of cells made from prefabs and kept in a pool: Populate returns the cells of
/// the previous fill to the pool, asks the handler for one cell per item and lays them out in
/// order along the grid's direction.
/// </summary>
public class SAPooledUITable : SAUIGridBase
{
	/// <summary>
	/// Cells scrolled out of view stay active.
	/// </summary>
	public bool KeepInvisible;

	/// <summary>
	/// Every cell is made on Populate rather than as it scrolls into view.
	/// </summary>
	public bool GenerateAllCellsFromStart;

	private readonly List<GameObject> cells = new List<GameObject>();
	private readonly Dictionary<GameObject, List<GameObject>> freeCells = new Dictionary<GameObject, List<GameObject>>();
	private readonly Dictionary<GameObject, GameObject> prefabOfCell = new Dictionary<GameObject, GameObject>();

	private SATablePopulatorInterface populator;

	/// <summary>
	/// Raised after the cells are laid out again, as the cells in view may have changed.
	/// </summary>
	public event Action VisibleCellsChanged;

	/// <summary>
	/// The cells in view. The table is not scrolled by itself, so these are all its active cells.
	/// </summary>
	public IEnumerable<GameObject> VisibleCells
	{
		get
		{
			foreach (GameObject cell in cells)
			{
				if (cell && cell.activeInHierarchy)
				{
					yield return cell;
				}
			}
		}
	}

	public int CellCount
	{
		get { return cells.Count; }
	}

	/// <summary>
	/// A cell made from the prefab: a free one from the pool, or a new copy.
	/// </summary>
	public GameObject GetPooledInstance(GameObject prefab)
	{
		EnsureGrid();
		GameObject cell = null;
		List<GameObject> free;
		if (freeCells.TryGetValue(prefab, out free))
		{
			free.RemoveAll(c => !c);
			if (free.Count > 0)
			{
				cell = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
		}
		if (!cell)
		{
			cell = NGUITools.AddChild(ScrollView.gameObject, prefab);
			prefabOfCell[cell] = prefab;
		}
		cell.SetActive(true);
		return cell;
	}

	public T GetPooledInstance<T>(T prefab) where T : Component
	{
		return GetPooledInstance(prefab.gameObject).GetComponent<T>();
	}

	public void Populate<TCell, TData>(TCell prefab, IEnumerable<TData> data, Action<TCell, TData> fill) where TCell : Component
	{
		Populate<TData>((table, item, cellIndex) =>
		{
			TCell cell = table.GetPooledInstance(prefab);
			fill(cell, item);
			return cell.gameObject;
		}, data);
	}

	public SATableScalablePopulator<T> Populate<T>(SATablePopulateCellHandle<T> handle, IEnumerable<T> data)
	{
		SATableScalablePopulator<T> itemPopulator = new SATableScalablePopulator<T>(this, handle, data);
		SetPopulator(itemPopulator);
		return itemPopulator;
	}

	/// <summary>
	/// One cell per index, from 0 to count - 1.
	/// </summary>
	public void Populate(SATablePopulateSectionHandle handle, int count)
	{
		List<int> indices = new List<int>();
		for (int i = 0; i < count; i++)
		{
			indices.Add(i);
		}
		Populate<int>((table, item, cellIndex) => handle(table, item), indices);
	}

	private void SetPopulator(SATablePopulatorInterface newPopulator)
	{
		populator = newPopulator;
		Refresh(true);
	}

	/// <summary>
	/// Lays the cells out again; forced, it first makes them again from the populator's items.
	/// </summary>
	public void Refresh(bool forcedRedraw = true)
	{
		EnsureGrid();
		if (forcedRedraw && populator != null)
		{
			populator.PreUpdateCells();
			populator.Init();
		}
		Reposition();
	}

	/// <summary>
	/// Called by the populator for each cell it makes, in order.
	/// </summary>
	internal void AddCell(GameObject cell)
	{
		if (cell)
		{
			EnsureScrollParent(cell.transform);
			cells.Add(cell);
		}
	}

	/// <summary>
	/// Returns every cell to the pool.
	/// </summary>
	public override void RemoveAll()
	{
		foreach (GameObject cell in cells)
		{
			if (!cell)
			{
				continue;
			}
			cell.SetActive(false);
			GameObject prefab;
			if (prefabOfCell.TryGetValue(cell, out prefab))
			{
				List<GameObject> free;
				if (!freeCells.TryGetValue(prefab, out free))
				{
					free = new List<GameObject>();
					freeCells[prefab] = free;
				}
				free.Add(cell);
			}
			else
			{
				Destroy(cell);
			}
		}
		cells.Clear();
		BeginningIndex = -1;
		EndIndex = 0;
		BeginningPosition = new Vector3();
		EndPosition = new Vector3();
	}

	private void EnsureGrid()
	{
		if (!GridPanel)
		{
			InitGrid();
		}
	}

	private void Reposition()
	{
		Vector3 pos = Vector3.zero;
		float direction = Reversed ? -1f : 1f;
		cells.RemoveAll(c => !c);
		for (int i = 0; i < cells.Count; i++)
		{
			Bounds b = GetBounds(cells[i].transform);
			PlaceElement(cells[i], b, pos);
			if (i == 0)
			{
				BeginningIndex = 0;
				BeginningPosition = cells[i].transform.localPosition;
			}
			EndIndex = i;
			EndPosition = cells[i].transform.localPosition;
			if (Horizontal)
			{
				pos.x += direction * (b.extents.x * 2f + Padding);
			}
			else
			{
				pos.y -= direction * (b.extents.y * 2f + Padding);
			}
		}
		if (VisibleCellsChanged != null)
		{
			VisibleCellsChanged();
		}
	}
}
