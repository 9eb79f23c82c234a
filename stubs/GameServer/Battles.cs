// Stands in for the game's server: the battles clients saved, kept for replays and event standings.
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace gameserver
{
	/// <summary>
	/// A saved battle's result (with its replay) and the defender's village as it was attacked.
	/// </summary>
	public class SavedBattle
	{
		public BattleResultTO Result;
		public VillageLayout DefenderVillage;
	}

	/// <summary>
	/// The saved battles by battle id, oldest first. Lock on the server's Players while reading or
	/// changing them.
	/// </summary>
	public class Battles
	{
		private readonly List<SavedBattle> saved = new List<SavedBattle>();

		public void Save(BattleResultTO result, VillageLayout defenderVillage)
		{
			saved.RemoveAll(battle => battle.Result.battleId == result.battleId);
			saved.Add(new SavedBattle { Result = result, DefenderVillage = defenderVillage });
		}

		public SavedBattle Find(string battleId)
		{
			return saved.Find(battle => battle.Result.battleId == battleId);
		}

		public List<SavedBattle> All()
		{
			return new List<SavedBattle>(saved);
		}
	}
}
