/*
 * FindPath turns the tile path from FindTilePath into points through the controls. FindTilePath
 * keeps one Node per reached tile in a dictionary and an open set ordered by cost plus
 * straight-line estimate, then by Order. Each pass takes the cheapest open node, stops on the goal
 * or on an accepted tile within GoalRange, and otherwise relaxes its eight neighbours. The path is
 * rebuilt by following Parent links from the found node, or from the nearest node, back to the
 * start, then reversed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* over the tile grid with eight neighbours. Ties are broken by the order tiles were reached, so
/// the same world gives the same path. A goal that cannot be reached gives the path to the nearest
/// tile that can.
/// </summary>
public static class PathFinder
{
	/// <summary>
	/// The length of a diagonal step, the square root of two, so a diagonal costs the same as the
	/// straight-line estimate of that step.
	/// </summary>
	private const float DIAGONAL = 1.41421356f;

	/// <summary>
	/// Tiles expanded before the search gives up and goes as near as it got.
	/// </summary>
	private const int MAX_EXPANSIONS = 6000;

	private class Node
	{
		public TileContainer Tile;
		public Node Parent;
		public float Cost;
		public float Estimate;
		/// <summary>
		/// Order is unique per node, so the SortedSet never treats two nodes with equal f as one
		/// and drops one of them.
		/// </summary>
		public int Order;
		/// <summary>
		/// A node is closed once taken from the open set; it is never reopened, even if a cheaper
		/// way to it is found later.
		/// </summary>
		public bool Closed;
	}

	public static List<Vector2> FindPath(TileMap tiles, TileContainer start, TileContainer goal, PathFinderControls controls)
	{
		List<Vector2> path = new List<Vector2>();
		foreach (TileContainer tile in FindTilePath(tiles, start, goal, controls))
		{
			path.Add(controls.GetPosition(tile));
		}
		return path;
	}

	/// <summary>
	/// The tiles of the path, without the start tile.
	/// </summary>
	public static List<TileContainer> FindTilePath(TileMap tiles, TileContainer start, TileContainer goal, PathFinderControls controls)
	{
		List<TileContainer> path = new List<TileContainer>();
		if (start == null || goal == null)
		{
			return path;
		}
		Dictionary<TileContainer, Node> nodes = new Dictionary<TileContainer, Node>();
		SortedSet<Node> open = new SortedSet<Node>(Comparer<Node>.Create((a, b) =>
		{
			float fa = a.Cost + a.Estimate;
			float fb = b.Cost + b.Estimate;
			if (fa != fb)
			{
				return fa < fb ? -1 : 1;
			}
			return a.Order - b.Order;
		}));
		int order = 0;
		Node first = new Node { Tile = start, Estimate = Distance(start, goal), Order = order++ };
		nodes[start] = first;
		open.Add(first);
		Node best = first;
		Node found = null;
		// A GoalRange of zero turns off the en-route stop, because the check below needs
		// goalRangeSq above zero.
		float goalRangeSq = controls.GoalRange * controls.GoalRange;
		int expansions = 0;
		while (open.Count > 0 && expansions < MAX_EXPANSIONS)
		{
			Node node = open.Min;
			open.Remove(node);
			node.Closed = true;
			expansions++;
			if (node.Tile == goal)
			{
				found = node;
				break;
			}
			float distanceSq = DistanceSq(node.Tile, goal);
			if (goalRangeSq > 0f && distanceSq <= goalRangeSq && controls.AcceptEnRouteTile(node.Tile, goal))
			{
				found = node;
				break;
			}
			// On equal estimates the node expanded first stays best.
			if (node.Estimate < best.Estimate)
			{
				best = node;
			}
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					if (dx == 0 && dy == 0)
					{
						continue;
					}
					TileContainer next = tiles.Get(node.Tile.X + dx, node.Tile.Y + dy);
					if (next == null)
					{
						continue;
					}
					float tileCost = controls.GetTileCost(next);
					if (tileCost >= float.MaxValue)
					{
						continue;
					}
					float cost = node.Cost + (dx != 0 && dy != 0 ? DIAGONAL : 1f) + tileCost + controls.GetPassingCost(node.Tile, next);
					Node existing;
					if (nodes.TryGetValue(next, out existing))
					{
						if (existing.Closed || existing.Cost <= cost)
						{
							continue;
						}
						// The node leaves the set before its cost changes, since its place in the
						// SortedSet depends on that cost.
						open.Remove(existing);
						existing.Cost = cost;
						existing.Parent = node;
						open.Add(existing);
					}
					else
					{
						Node created = new Node { Tile = next, Parent = node, Cost = cost, Estimate = Distance(next, goal), Order = order++ };
						nodes[next] = created;
						open.Add(created);
					}
				}
			}
		}
		Node end = found ?? best;
		// The walk stops at the start node, so the start tile is left out. When best is still the
		// start node, the path is empty.
		for (Node node = end; node != null && node != first; node = node.Parent)
		{
			path.Add(node.Tile);
		}
		path.Reverse();
		return path;
	}

	private static float Distance(TileContainer a, TileContainer b)
	{
		return Mathf.Sqrt(DistanceSq(a, b));
	}

	private static float DistanceSq(TileContainer a, TileContainer b)
	{
		float dx = a.X - b.X;
		float dy = a.Y - b.Y;
		return dx * dx + dy * dy;
	}
}
