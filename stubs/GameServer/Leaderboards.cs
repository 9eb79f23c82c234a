// Stands in for the game's server: leaderboards ranked from what the players and alliances it keeps hold now.
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace gameserver
{
	/// <summary>
	/// Players rank by their honour or level, alliances by their members' honour, their level or
	/// the wars they won, and event standings by the event points their saved battles brought.
	/// </summary>
	internal static class Leaderboards
	{
		public static readonly LeaderboardType[] Dashboard = { LeaderboardType.PLAYER_HONOR, LeaderboardType.PVE_LEVEL, LeaderboardType.ALLIANCE_HONOR, LeaderboardType.ALLIANCE_LEVEL };
		public const int DashboardCount = 3;

		public static int Honour(Player player)
		{
			return player.State.profile.resources.Where(resource => resource.type == ResourceType.HONOUR).Sum(resource => resource.amount);
		}

		/// <summary>
		/// The alliance as shown to others: its honour is its members' honour.
		/// </summary>
		public static AllianceTO Info(Alliance alliance, Players players)
		{
			alliance.Info.memberCount = alliance.Members.Count;
			alliance.Info.honor = alliance.Members.Sum(clide => Honour(players.FindByClide(clide)));
			return alliance.Info;
		}

		/// <summary>
		/// count entries from offset (all of them for 0), and the asking player's own position
		/// (their alliance's, on alliance boards; 0 when not on the board).
		/// </summary>
		public static LeaderboardDataTO Get(Player me, LeaderboardType type, int offset, int count, Players players, Alliances alliances, Alliance mine)
		{
			LeaderboardDataTO board = new LeaderboardDataTO();
			board.type = type;
			switch (type)
			{
				case LeaderboardType.Alliances:
				case LeaderboardType.AllianceWarsGlobal:
				case LeaderboardType.ALLIANCE_HONOR:
				case LeaderboardType.ALLIANCE_LEVEL:
					List<Alliance> ranked = alliances.All()
						.OrderByDescending(alliance => type == LeaderboardType.ALLIANCE_LEVEL ? alliance.Info.level : type == LeaderboardType.AllianceWarsGlobal ? alliance.Info.warsWon : Info(alliance, players).honor)
						.ThenBy(alliance => alliance.Info.id, System.StringComparer.Ordinal).ToList();
					board.myPosition = ranked.IndexOf(mine) + 1;
					board.allianceItems = Page(ranked, offset, count).Select(alliance => new AllianceSearchTO { alliance = Info(alliance, players) }).ToArray();
					break;
				default:
					IEnumerable<Player> candidates = players.All();
					if (type == LeaderboardType.MyAllianceMembers)
					{
						candidates = mine == null ? new Player[0] : mine.Members.Select(players.FindByClide);
					}
					List<Player> order = candidates
						.OrderByDescending(player => Score(player, type))
						.ThenBy(player => player.Clide, System.StringComparer.Ordinal).ToList();
					board.myPosition = order.IndexOf(me) + 1;
					board.items = Page(order, offset, count).Select(player => new PlayerLeaderBoardItemTO
					{
						player = player.State,
						position = order.IndexOf(player) + 1,
						score = Score(player, type)
					}).ToArray();
					break;
			}
			return board;
		}

		/// <summary>
		/// The alliance's members ranked by the event points of the battles they saved.
		/// </summary>
		public static LeaderboardDataTO Contributions(Player me, Alliance alliance, Players players, Battles battles)
		{
			LeaderboardDataTO board = new LeaderboardDataTO();
			if (alliance == null)
			{
				return board;
			}
			List<Player> order = alliance.Members.Select(players.FindByClide)
				.OrderByDescending(player => EventPoints(player.Clide, battles))
				.ThenBy(player => player.Clide, System.StringComparer.Ordinal).ToList();
			board.myPosition = order.IndexOf(me) + 1;
			board.items = order.Select(player => new PlayerLeaderBoardItemTO
			{
				player = player.State,
				position = order.IndexOf(player) + 1,
				score = EventPoints(player.Clide, battles)
			}).ToArray();
			return board;
		}

		/// <summary>
		/// One tier of every alliance ranked by its members' event points, and the asking
		/// player's alliance's entry when asked for.
		/// </summary>
		public static void Tiers(RespAlliancePointsEventLeaderboard response, ReqAlliancePointsEventLeaderboard request, Alliance mine, Alliances alliances, Battles battles)
		{
			List<AllianceLeaderboardEntryTO> entries = alliances.All()
				.Select(alliance => new AllianceLeaderboardEntryTO { alliance = alliance.Info, score = alliance.Members.Sum(clide => EventPoints(clide, battles)) })
				.OrderByDescending(entry => entry.score)
				.ThenBy(entry => entry.alliance.id, System.StringComparer.Ordinal).ToList();
			response.tiers = new[] { new AllianceLeaderboardTierTO { tierNumber = 1, alliances = Page(entries, request.offset, request.count).ToArray() } };
			AllianceLeaderboardEntryTO own = mine == null ? null : entries.Find(entry => entry.alliance == mine.Info);
			if (request.returnMyPosition && own != null)
			{
				response.playerEntry = new MyAllianceLeaderboardEntryTO { entry = own, tierNumber = 1, rank = entries.IndexOf(own) + 1 };
			}
		}

		private static int Score(Player player, LeaderboardType type)
		{
			return type == LeaderboardType.PVE_LEVEL ? player.State.profile.level : Honour(player);
		}

		private static int EventPoints(string clide, Battles battles)
		{
			return battles.All().Where(battle => battle.Result.attackerClide == clide).Sum(battle => battle.Result.deltaEventPoints);
		}

		private static IEnumerable<T> Page<T>(List<T> ranked, int offset, int count)
		{
			return ranked.Skip(offset).Take(count > 0 ? count : ranked.Count);
		}
	}
}
