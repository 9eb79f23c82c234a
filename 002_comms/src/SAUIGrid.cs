using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling grid whose cells are its own children: Add puts a cell in, Reposition lays all of
/// them out in order along the grid's direction.
/// </summary>
public class SAUIGrid : SAUIGridBase
{
	private readonly List<GameObject> cells = new List<GameObject>();

	public IList<GameObject> Cells
	{
		get { return cells; }
	}

	/// <summary>
	/// A copy of the prefab, made a cell of the grid.
	/// </summary>
	public GameObject AddChild(GameObject prefab)
	{
		EnsureGrid();
		GameObject cell = NGUITools.AddChild(ScrollView.gameObject, prefab);
		cell.SetActive(true);
		Add(cell);
		return cell;
	}

	public T AddChild<T>(T prefab) where T : Component
	{
		return AddChild(prefab.gameObject).GetComponent<T>();
	}

	public void Add(GameObject cell)
	{
		EnsureGrid();
		EnsureScrollParent(cell.transform);
		if (!cells.Contains(cell))
		{
			cells.Add(cell);
		}
		Reposition();
	}

	public void Reposition()
	{
		cells.RemoveAll(c => !c);
		Vector3 pos = Vector3.zero;
		float direction = Reversed ? -1f : 1f;
		for (int i = 0; i < cells.Count; i++)
		{
			if (!cells[i].activeSelf)
			{
				continue;
			}
			Bounds b = GetBounds(cells[i].transform);
			PlaceElement(cells[i], b, pos);
			if (BeginningIndex < 0)
			{
				BeginningIndex = i;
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
	}

	public override void RemoveAll()
	{
		foreach (GameObject cell in cells)
		{
			if (cell)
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
}
