using System.Collections.Generic;
using comms;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A board of alliances (honour, wars won, the player's own alliances) from the server's
/// leaderboard, page by page. Tapping a row opens the alliance's profile; others are searched for.
/// </summary>
public class AllianceLeaderboardLoader : LeaderboardLoader<Alliance>
{
	private readonly Dictionary<Alliance, long> scores = new Dictionary<Alliance, long>();

	protected override void SendNextRequest(int offset)
	{
		GetLeaderboardCommand command = new GetLeaderboardCommand
		{
			Type = Type,
			Offset = offset,
			Count = RequestCount
		};
		command.Execute(resp =>
		{
			if (!this)
			{
				return;
			}
			if (resp.leaderboard == null || resp.leaderboard.leaderboard == null)
			{
				OnOffline();
				return;
			}
			List<Alliance> page = new List<Alliance>();
			foreach (AllianceSearchTO item in resp.leaderboard.leaderboard.allianceItems)
			{
				if (item == null || item.alliance == null)
				{
					continue;
				}
				Alliance alliance = Session.Instance.Alliances.PopulateFromTO(item.alliance, true);
				scores[alliance] = Type == com.torvinex.wolf.config.LeaderboardType.AllianceWarsGlobal ? item.alliance.warsWon : item.alliance.honor;
				page.Add(alliance);
			}
			RecieveNextRequest(page);
		}, OnOffline);
	}

	protected override GameObject PopulateTableCell(SAPooledUITable table, Alliance alliance, int cellIndex)
	{
		LeaderboardItem row = table.GetPooledInstance(Prefab);
		row.SetLeaderboardType(Type);
		long score;
		scores.TryGetValue(alliance, out score);
		row.Populate(cellIndex, alliance, score);
		row.Clicked -= OnRowClicked;
		row.Clicked += OnRowClicked;
		OnPopulatedCellIndex(cellIndex);
		return row.gameObject;
	}

	private void OnRowClicked(LeaderboardItem row)
	{
		Alliance alliance = row.Item as Alliance;
		if (alliance != null)
		{
			AllianceProfileDialog.Show(alliance);
		}
	}

	public override void Clear()
	{
		scores.Clear();
		base.Clear();
	}

	public override bool HasSearchFeature()
	{
		return true;
	}

	/// <summary>
	/// Alliances off the board are found by name.
	/// </summary>
	public override void OnSearchClicked()
	{
		SearchAllianceDialog.Show();
	}
}
