using System.Collections.Generic;

/// <summary>
/// Fills a table from a list of items, one cell per item made by the handler; items can be added
/// at the beginning later.
/// </summary>
public class SATableScalablePopulator<T> : SATablePopulatorInterface
{
	private readonly SAPooledUITable table;
	private readonly SATablePopulateCellHandle<T> handle;
	private readonly List<T> items;

	public SATableScalablePopulator(SAPooledUITable table, SATablePopulateCellHandle<T> handle, IEnumerable<T> items)
	{
		this.table = table;
		this.handle = handle;
		this.items = new List<T>(items);
	}

	public void Init()
	{
		for (int i = 0; i < items.Count; i++)
		{
			table.AddCell(handle(table, items[i], i));
		}
	}

	public void PreUpdateCells()
	{
		table.RemoveAll();
	}

	public void InsertAtBeginning(T item)
	{
		items.Insert(0, item);
		table.Refresh(true);
	}
}
