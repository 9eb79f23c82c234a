/*
 * Pages of player leaderboard rows are fetched from the server and turned into pooled table rows.
 * SendNextRequest asks for RequestCount items from an offset and passes them to
 * RecieveNextRequest, or calls OnOffline when the reply lacks a board.
 */
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A board of players (honour, campaign level, the player's alliance's members) from the
/// server's leaderboard, page by page. Tapping a row opens the player's profile.
/// </summary>
public class PlayerLeaderboardLoader : LeaderboardLoader<PlayerLeaderBoardItemTO>
{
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
			// The reply can arrive after this loader is destroyed; Unity's destroyed check stops
			// it from touching a dead object.
			if (!this)
			{
				return;
			}
			if (resp.leaderboard == null || resp.leaderboard.leaderboard == null)
			{
				OnOffline();
				return;
			}
			RecieveNextRequest(new List<PlayerLeaderBoardItemTO>(resp.leaderboard.leaderboard.items));
		}, OnOffline);
	}

	protected override GameObject PopulateTableCell(SAPooledUITable table, PlayerLeaderBoardItemTO item, int cellIndex)
	{
		LeaderboardItem row = table.GetPooledInstance(Prefab);
		row.SetLeaderboardType(Type);
		// Server positions count from 1, so position 5 shows as 4; zero or below falls back to the
		// cell index.
		int position = item.position > 0 ? item.position - 1 : cellIndex;
		row.Populate(position, item.player, item.score);
		// Removing before adding keeps a reused pooled row at one handler.
		row.Clicked -= OnRowClicked;
		row.Clicked += OnRowClicked;
		OnPopulatedCellIndex(cellIndex);
		return row.gameObject;
	}

	private void OnRowClicked(LeaderboardItem row)
	{
		PlayerTO player = row.Item as PlayerTO;
		if (player != null && player.profile != null)
		{
			PlayerProfileDialog.Show(player);
		}
	}
}
