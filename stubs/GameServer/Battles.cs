// Stands in for the game's server: matchmaking, saved battles and their replays, visits.
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using raksha;

namespace gameserver
{
	/// <summary>
	/// Finds an opponent among the other accounts (or, with none, a copy of the starting player
	/// under a new clide), keeps the village it was found with and each saved battle, gives a
	/// saved battle back for a replay and another account's village for a visit.
	/// </summary>
	internal class Battles
	{
		private readonly Players players;
		private readonly Dictionary<string, PlayerTO> opponentsByBattle = new Dictionary<string, PlayerTO>();
		private readonly Dictionary<string, BattleResultTO> resultsByBattle = new Dictionary<string, BattleResultTO>();
		private readonly List<BattleResultTO> saved = new List<BattleResultTO>();

		public Battles(Players players)
		{
			this.players = players;
		}

		public RespFindPlayerToAttack FindOpponent(Player attacker, ReqFindPlayerToAttack request)
		{
			Player opponent = players.AnyOtherThan(attacker) ?? players.Create(null);
			PlayerToAttackTO found = new PlayerToAttackTO();
			lock (this)
			{
				found.battleId = Guid.NewGuid().ToString("N");
				found.battleType = request.battleType;
				found.battleZoneId = request.battleZoneId;
				found.player = Copy(opponent.State);
				found.villageSnapshotTimestamp = Players.Now();
				found.initialBattleSetup = request.battleSetup;
				opponentsByBattle[found.battleId] = found.player;
			}
			return new RespFindPlayerToAttack { playerToAttack = found };
		}

		/// <summary>
		/// Kept in the order saved; a battle with an id can be replayed.
		/// </summary>
		public void Save(BattleResultTO result)
		{
			if (result == null)
			{
				return;
			}
			lock (this)
			{
				saved.Add(result);
				if (!string.IsNullOrEmpty(result.battleId))
				{
					resultsByBattle[result.battleId] = result;
				}
			}
		}

		public List<BattleResultTO> Saved()
		{
			lock (this)
			{
				return new List<BattleResultTO>(saved);
			}
		}

		/// <summary>
		/// The saved battle with the village as it was found; null parts when the battle is not
		/// known.
		/// </summary>
		public RespReplay Replay(ReqReplay request)
		{
			RespReplay replay = new RespReplay();
			lock (this)
			{
				BattleResultTO result;
				PlayerTO opponent;
				if (request != null && resultsByBattle.TryGetValue(request.replayId, out result))
				{
					replay.battleResult = result;
					if (opponentsByBattle.TryGetValue(request.replayId, out opponent))
					{
						replay.villageLayout = opponent.villageLayout;
						replay.troopLevels = opponent.troops;
					}
				}
			}
			return replay;
		}

		public RespVisitPlayer Visit(ReqVisitPlayer request)
		{
			Player visited = request == null ? null : players.FindByClide(request.clide);
			return new RespVisitPlayer { player = visited == null ? null : Copy(visited.State) };
		}

		private static PlayerTO Copy(PlayerTO player)
		{
			return ProtoItem.FromBytes<PlayerTO>(player.ToBytes());
		}
	}
}
