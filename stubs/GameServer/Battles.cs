// Stands in for the game's server: the opponents it found and the battles clients saved, kept for replays and event standings.
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace gameserver
{
	/// <summary>
	/// A saved battle's result (with its replay), and the defender's village and troops as they
	/// were attacked.
	/// </summary>
	public class SavedBattle
	{
		public BattleResultTO Result;
		public VillageLayout DefenderVillage;
		public TroopLevelsTO DefenderTroops;
	}

	/// <summary>
	/// The opponents found, as they were found, by battle id, and the saved battles, oldest
	/// first.
	/// </summary>
	public class Battles
	{
		private readonly Dictionary<string, PlayerTO> opponentsByBattle = new Dictionary<string, PlayerTO>();
		private readonly List<SavedBattle> saved = new List<SavedBattle>();

		/// <summary>
		/// A copy of the opponent as it is now, kept for the battle's replay.
		/// </summary>
		public PlayerTO Found(string battleId, PlayerTO opponent)
		{
			PlayerTO copy = ProtoItem.FromBytes<PlayerTO>(opponent.ToBytes());
			lock (this)
			{
				opponentsByBattle[battleId] = copy;
			}
			return copy;
		}

		/// <summary>
		/// Keeps the result with the defender as found for it, else as it is now (defender may be
		/// null, for a battle against no account).
		/// </summary>
		public void Save(BattleResultTO result, PlayerTO defender)
		{
			lock (this)
			{
				PlayerTO found;
				if (opponentsByBattle.TryGetValue(result.battleId, out found))
				{
					defender = found;
				}
				saved.RemoveAll(battle => !string.IsNullOrEmpty(result.battleId) && battle.Result.battleId == result.battleId);
				saved.Add(new SavedBattle
				{
					Result = result,
					DefenderVillage = defender == null ? null : defender.villageLayout,
					DefenderTroops = defender == null ? null : defender.troops
				});
			}
		}

		public SavedBattle Find(string battleId)
		{
			lock (this)
			{
				return string.IsNullOrEmpty(battleId) ? null : saved.Find(battle => battle.Result.battleId == battleId);
			}
		}

		public List<SavedBattle> All()
		{
			lock (this)
			{
				return new List<SavedBattle>(saved);
			}
		}

		public List<BattleResultTO> Saved()
		{
			lock (this)
			{
				return saved.ConvertAll(battle => battle.Result);
			}
		}
	}
}
