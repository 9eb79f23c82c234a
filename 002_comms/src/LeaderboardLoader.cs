using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A leaderboard read from the server page by page into a table: the first page is asked for
/// when the board is shown, the next one when the table fills its cells near the end of what has
/// come, until a page comes back short.
/// </summary>
public abstract class LeaderboardLoader<T> : BaseLeaderboardLoader
{
	/// <summary>
	/// Cells from the end of the loaded rows that ask for the next page when filled.
	/// </summary>
	protected const int NextRequestOffset = 5;

	public SAPooledUITable Table;
	public LeaderboardItem Prefab;
	[SerializeField] private int requestCount = 30;

	protected readonly List<T> Items = new List<T>();

	private int nextOffset;
	private bool requesting;
	private bool loaded;
	private bool reachedEnd;
	private bool wantsNextPage;

	/// <summary>
	/// Rows asked for in one page.
	/// </summary>
	protected int RequestCount
	{
		get { return requestCount; }
	}

	/// <summary>
	/// Names the board in analytics events.
	/// </summary>
	public virtual string trackingTag
	{
		get { return "leaderboard_" + Type; }
	}

	public virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
		if (!loaded && !requesting)
		{
			RequestPage();
		}
	}

	/// <summary>
	/// LateUpdate, as loaders have Updates of their own.
	/// </summary>
	private void LateUpdate()
	{
		if (wantsNextPage && !requesting && !reachedEnd)
		{
			wantsNextPage = false;
			RequestPage();
		}
	}

	/// <summary>
	/// Asks the server for rows from the offset on; the answer comes back in RecieveNextRequest,
	/// or OnOffline.
	/// </summary>
	protected abstract void SendNextRequest(int offset);

	protected abstract GameObject PopulateTableCell(SAPooledUITable table, T item, int cellIndex);

	/// <summary>
	/// How far the server's offset moves for a page: one per row.
	/// </summary>
	protected virtual int GetNextOffsetFor(List<T> list)
	{
		return list.Count;
	}

	private void RequestPage()
	{
		requesting = true;
		SendNextRequest(nextOffset);
	}

	protected void RecieveNextRequest(List<T> list)
	{
		requesting = false;
		loaded = true;
		int offsetStep = GetNextOffsetFor(list);
		nextOffset += offsetStep;
		reachedEnd = offsetStep < RequestCount;
		Items.AddRange(list);
		Repopulate();
		TriggerLoaded();
	}

	protected void OnOffline()
	{
		requesting = false;
		TriggerFailed();
	}

	/// <summary>
	/// Called by PopulateTableCell for each cell it fills: a cell near the end of the loaded rows
	/// asks for the next page.
	/// </summary>
	protected void OnPopulatedCellIndex(int cellIndex)
	{
		if (!reachedEnd && cellIndex >= Items.Count - NextRequestOffset)
		{
			wantsNextPage = true;
		}
	}

	protected void Repopulate()
	{
		if (Table)
		{
			Table.Populate<T>(PopulateTableCell, Items);
		}
	}

	public override void AddItems(IList queue)
	{
		foreach (object item in queue)
		{
			if (item is T)
			{
				Items.Add((T)item);
			}
		}
		loaded = true;
		Repopulate();
	}

	public override void Clear()
	{
		Items.Clear();
		nextOffset = 0;
		loaded = false;
		reachedEnd = false;
		wantsNextPage = false;
		if (Table)
		{
			Table.RemoveAll();
		}
		if (isActiveAndEnabled && !requesting)
		{
			RequestPage();
		}
	}

	public override bool HasLoaded()
	{
		return loaded;
	}

	public int Count
	{
		get { return Items.Count; }
	}
}
